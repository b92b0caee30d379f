using System;
using System.Collections.Generic;
using System.Linq;

namespace ArtDataSet
{
    /// <summary>
    /// What the display asks about a worksheet before it draws it: its groups, and whether any of
    /// it is on a visible layer.
    /// </summary>
    public partial class ArtTSDataBase
    {
        /// <summary>
        /// The IDs of the groups with a member on the sheet, each once.
        /// </summary>
        public IList<int> GetGroupList(int sheet)
        {
            List<int> list = new List<int>();
            foreach (Group group in this.Groups)
            {
                if (group.Entities.Any(e => e.SheetNumber == sheet))
                    list.Add(group.ID);
            }
            return list;
        }

        /// <summary>
        /// True when at least one of the sheet's shapes lies on a visible layer; a sheet whose
        /// layers are all hidden, or that has no shapes, shows nothing.
        /// </summary>
        public bool GetGroupSheetIsVisible(int sheet)
        {
            return this.EntitiesOnSheetNumber(sheet).Any(IsVisible);
        }
    }
}
