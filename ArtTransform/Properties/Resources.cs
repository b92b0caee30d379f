using System.Drawing;

namespace ArtTransform.Properties
{
    /// <summary>
    /// The texts and button images of the transform module. The art is not in the source: each
    /// image is a blank placeholder, 32x32 for the large buttons and 16x16 for the rest.
    /// </summary>
    internal static class Resources
    {
        /// <summary>The quantity box of the linear copy dialog; {0} is the current quantity.</summary>
        internal static string CURRENT_VALUE_IS { get { return "{0}"; } }

        internal static string DLG_DYN_LINEAR { get { return "Linear Copy"; } }

        internal static string ERR_INVALID_VALUE { get { return "Invalid value."; } }

        internal static string ERR_LESS_THAN_ONE { get { return "The value must be one or more."; } }

        internal static string ERR_VALUE_NOT_INTEGER { get { return "The value must be a whole number."; } }

        internal static string HELPFILE_NAME { get { return "Help.chm"; } }

        internal static string HELPCTXT_DLG_DYN_LINEAR { get { return "Linear Copy"; } }

        internal static Bitmap ArrayCopy { get { return new Bitmap(16, 16); } }

        internal static Bitmap ClosedShapeCorrectSmall { get { return new Bitmap(16, 16); } }

        internal static Bitmap DeleteLarge { get { return new Bitmap(32, 32); } }

        internal static Bitmap DeleteSmall { get { return new Bitmap(16, 16); } }

        internal static Bitmap ExtentsLarge { get { return new Bitmap(32, 32); } }

        internal static Bitmap ExtentsSmall { get { return new Bitmap(16, 16); } }

        internal static Bitmap GroupLarge { get { return new Bitmap(32, 32); } }

        internal static Bitmap GroupSmall { get { return new Bitmap(16, 16); } }

        internal static Bitmap JoinEntitiesSmall { get { return new Bitmap(16, 16); } }

        internal static Bitmap LinearCopyLarge { get { return new Bitmap(32, 32); } }

        internal static Bitmap LinearCopySmall { get { return new Bitmap(16, 16); } }

        internal static Bitmap NegateAboveLarge { get { return new Bitmap(32, 32); } }

        internal static Bitmap NegateAboveSmall { get { return new Bitmap(16, 16); } }

        internal static Bitmap NegateBelowLarge { get { return new Bitmap(32, 32); } }

        internal static Bitmap NegateBelowSmall { get { return new Bitmap(16, 16); } }

        internal static Bitmap NegateShapesLarge { get { return new Bitmap(32, 32); } }

        internal static Bitmap NegateShapesSmall { get { return new Bitmap(16, 16); } }

        internal static Bitmap RemoveHierarchySmall { get { return new Bitmap(16, 16); } }

        internal static Bitmap RotateLarge { get { return new Bitmap(32, 32); } }

        internal static Bitmap RotateSmall { get { return new Bitmap(16, 16); } }

        internal static Bitmap ScaleLarge { get { return new Bitmap(32, 32); } }

        internal static Bitmap ScaleSmall { get { return new Bitmap(16, 16); } }

        internal static Bitmap ScaleToFeedrateSmall { get { return new Bitmap(16, 16); } }

        internal static Bitmap UngroupLarge { get { return new Bitmap(32, 32); } }

        internal static Bitmap UngroupSmall { get { return new Bitmap(16, 16); } }
    }
}
