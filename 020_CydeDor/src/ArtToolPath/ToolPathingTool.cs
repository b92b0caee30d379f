using System.Collections.Generic;
using ArtDataSet;

namespace ArtToolPath
{
    /// <summary>
    /// Toolpathing of entities in the job database. Only what the drawing module calls is here:
    /// bringing an entity's toolpaths up to date after its shape was edited (FormDraw.SaveShape).
    /// </summary>
    public class ToolPathingTool
    {
        /// <summary>
        /// Marks the toolpaths of the entity for rebuilding from its new shape, rebuilds them and
        /// returns one message for each toolpath that no longer gives a usable path. An entity
        /// without toolpaths gives an empty list.
        /// </summary>
        public static List<string> ReToolpathEntity(Entity entity, ArtTSDataBase dataBase, bool showProgress)
        {
            List<string> issues = new List<string>();
            if (entity == null)
                return issues;

            entity.ToolpathsNeedUpdate = true;
            entity.UpdateToolPaths();

            IList<ToolPath> toolPaths = entity.GetToolPaths();
            for (int i = 0; i < toolPaths.Count; i++)
            {
                if (!toolPaths[i].CheckToolpathValidity())
                    issues.Add(string.Format("Toolpath {0} of shape {1} no longer fits the edited shape.", i + 1, entity.EntityID));
            }
            return issues;
        }
    }
}
