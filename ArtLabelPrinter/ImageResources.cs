using System.Drawing;

namespace ArtLabelPrinter
{
    /// <summary>
    /// The label printer's images. The art is not in the source, so each one is a blank 16x16
    /// placeholder.
    /// </summary>
    internal static class ImageResources
    {
        private static Bitmap Blank()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap AlignCenter() { return Blank(); }
        internal static Bitmap AlignLeft() { return Blank(); }
        internal static Bitmap AlignRight() { return Blank(); }
        internal static Bitmap ArtToolBar_171_printer_label() { return Blank(); }
        internal static Bitmap ArtToolBar_267_Preview_parts() { return Blank(); }
        internal static Bitmap Barcode() { return Blank(); }
        internal static Bitmap Bold() { return Blank(); }
        internal static Bitmap Compass() { return Blank(); }
        internal static Bitmap CompassBackground() { return Blank(); }
        internal static Bitmap CompassBackground_Simple() { return Blank(); }
        internal static Bitmap DataFields() { return Blank(); }
        internal static Bitmap Fields() { return Blank(); }
        internal static Bitmap FontColor() { return Blank(); }
        internal static Bitmap Icon_Compass() { return Blank(); }
        internal static Bitmap Icon_Part_w_Outline() { return Blank(); }
        internal static Bitmap Icon_ScribeCompass() { return Blank(); }
        internal static Bitmap Italic() { return Blank(); }
        internal static Bitmap Nest() { return Blank(); }
        internal static Bitmap PageSetup() { return Blank(); }
        internal static Bitmap PartShape() { return Blank(); }
        internal static Bitmap Picture() { return Blank(); }
        internal static Bitmap Printer() { return Blank(); }
        internal static Bitmap Remnant() { return Blank(); }
        internal static Bitmap SheetStock() { return Blank(); }
        internal static Bitmap Sheet_Part() { return Blank(); }
        internal static Bitmap Sheet_Stock() { return Blank(); }
        internal static Bitmap TextTool() { return Blank(); }
        internal static Bitmap Underline() { return Blank(); }
        internal static Bitmap noImage() { return Blank(); }
        internal static Bitmap preview_sheets() { return Blank(); }
        internal static Bitmap resulting_sheet_list() { return Blank(); }
    }
}
