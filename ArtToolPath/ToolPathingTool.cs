using System.Collections.Generic;
using ArtDataSet;
using CydeDor;
using SettingsData.Toolpathing;

namespace ArtToolPath
{
    /// <summary>
    /// Toolpathing of entities in the job database. Only what its callers need is here: the
    /// selection's toolpaths (the nesting's rail cuts, the toolpath module's APT), and bringing an
    /// entity's toolpaths up to date after its shape was edited (FormDraw.SaveShape).
    /// </summary>
    public class ToolPathingTool
    {
        private readonly ArtTSDataBase dataBase;

        /// <summary>
        /// A tool that toolpaths the selection of this database.
        /// </summary>
        public ToolPathingTool(ArtTSDataBase dataBase)
        {
            this.dataBase = dataBase;
        }

        /// <summary>
        /// Gives every selected closed shape, its holes first, a toolpath around its outline with
        /// the strategy and its lead-in and lead-out, and every selected open contour a toolpath
        /// along it (the rail cuts of the nesting are open contours cut along their line).
        /// </summary>
        public void ToolPathSelection(SettingsData.Toolpathing.ToolpathingStrategy strategy)
        {
            foreach (Entity entity in new List<Entity>(dataBase.Selection))
            {
                ClosedShape shape = entity as ClosedShape;
                if (shape != null)
                    foreach (ClosedShape s in new List<ClosedShape>(shape.Holes) { shape })
                        dataBase.AddToolPath(new ClosedToolPath(DSegment2D.Duplicate(s.RawSegments), s, new LeadinParameters(strategy.Leadin ?? new LeadinParameters()),
                            strategy.Leadout == null ? null : new LeadoutParameters(strategy.Leadout), 0, 0, s != shape) { Strategy = strategy }, s);
                OpenContour contour = entity as OpenContour;
                if (contour == null)
                    continue;
                LinearToolPath toolPath = new LinearToolPath(contour.Segments);
                toolPath.Strategy = strategy;
                dataBase.AddToolPath(toolPath, contour);
            }
        }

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
