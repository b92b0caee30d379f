using System.Drawing;

namespace CylaRen.Properties
{
    /// <summary>
    /// The machine front end's images. The art is not in the source: each is a blank 16x16
    /// placeholder, a new one on every read as a resource reader gives.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Blank()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap ArrayPattern { get { return Blank(); } }

        internal static Bitmap Auto { get { return Blank(); } }

        internal static Bitmap BitInfo { get { return Blank(); } }

        internal static Bitmap Blue_Arrow_Alt_Left_icon { get { return Blank(); } }

        internal static Bitmap Blueprint { get { return Blank(); } }

        internal static Bitmap Button_iconPAUSE { get { return Blank(); } }

        internal static Bitmap Button_icon__FF { get { return Blank(); } }

        internal static Bitmap Button_icon__PLAY { get { return Blank(); } }

        internal static Bitmap Button_icon__REPL { get { return Blank(); } }

        internal static Bitmap Button_icon__REW { get { return Blank(); } }

        internal static Bitmap Button_icon__RFLX { get { return Blank(); } }

        internal static Bitmap Control { get { return Blank(); } }

        internal static Bitmap Delete { get { return Blank(); } }

        internal static Bitmap Divide { get { return Blank(); } }

        internal static Bitmap DropDown1 { get { return Blank(); } }

        internal static Bitmap DropDown2 { get { return Blank(); } }

        internal static Bitmap Edit { get { return Blank(); } }

        internal static Bitmap Group { get { return Blank(); } }

        internal static Bitmap Keyboard_pic { get { return Blank(); } }

        internal static Bitmap Logo_small { get { return Blank(); } }

        internal static Bitmap Machine { get { return Blank(); } }

        internal static Bitmap MoveTo { get { return Blank(); } }

        internal static Bitmap MoveVia { get { return Blank(); } }

        internal static Bitmap Pattern { get { return Blank(); } }

        internal static Bitmap Reference { get { return Blank(); } }

        internal static Bitmap RotateTo { get { return Blank(); } }

        internal static Bitmap RotateVia { get { return Blank(); } }

        internal static Bitmap Safety { get { return Blank(); } }

        internal static Bitmap Select { get { return Blank(); } }

        internal static Bitmap SelectObjects { get { return Blank(); } }

        internal static Bitmap Settings { get { return Blank(); } }

        internal static Bitmap Transform { get { return Blank(); } }

        internal static Bitmap Ungroup { get { return Blank(); } }

        internal static Bitmap Updater { get { return Blank(); } }

        // The selection wizard reads its button images under these names.

        internal static Bitmap hj() { return Blank(); }

        internal static Bitmap hm() { return Blank(); }

        internal static Bitmap iv() { return Blank(); }

        internal static Bitmap ji() { return Blank(); }

        internal static Bitmap jk() { return Blank(); }

        internal static Bitmap jl() { return Blank(); }
    }
}
