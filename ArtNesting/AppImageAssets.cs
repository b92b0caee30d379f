using System.Drawing;

/// <summary>
/// The nesting window's images and button texts. The images are not in the tree: blank
/// placeholders. The texts read under hidden names give the id as text (README).
/// </summary>
internal static class AppImageAssets
{
    private static Bitmap Blank() { return new Bitmap(16, 16); }

    public static Image GetOpenImage() { return Blank(); }
    public static Image GetManualNestImage() { return Blank(); }
    public static Image GetLeftImage() { return Blank(); }
    public static Image GetRightImage() { return Blank(); }
    public static Image GetCopyImage() { return Blank(); }
    public static Image GetDownImage() { return Blank(); }
    public static Image GetRailCutImage() { return Blank(); }
    public static Image GetNestImage() { return Blank(); }
    public static Image BmpAddRailCut() { return Blank(); }
    public static Image BmpRemRailCut() { return Blank(); }
    public static Icon icAddRailIcon() { return Icon.FromHandle(Blank().GetHicon()); }
    public static Icon icRemoveRailIcon() { return Icon.FromHandle(Blank().GetHicon()); }

    public static string GetFileMenuText() { return "File"; }
    public static string GetOpenText() { return "Open"; }
    public static string GetNestText() { return "Nest"; }

    // Obfuscated names: button texts and the resize cursor's bytes.
    public static string jl() { return "jl"; }
    public static string ib() { return "ib"; }
    public static string jv() { return "jv"; }
    public static string ii() { return "ii"; }
    public static byte[] ke() { return new byte[0]; }
}
