// Stand-in for Qios DevSuite (Qios.DevSuite.Components), a commercial WinForms library no registry serves:
// the enums and small value types the ribbon designers set. They are stored and not drawn.
// QPartAlignment carries the three spellings the callers use (Centered, Middle, Center) as one value.
namespace Qios.DevSuite.Components
{
    public enum QPartDirection
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum QPartAlignment
    {
        Near = 0,
        Centered = 1,
        Middle = 1,
        Center = 1,
        Far = 2
    }

    public enum QTristateBool
    {
        Undefined = 0,
        True = 1,
        False = 2
    }

    public enum QColorSchemeScope
    {
        Default = 0
    }

    public enum QCompositeMenuItemContentType
    {
        Default = 0,
        IconWithText = 1,
        TitleOnly = 2
    }

    public enum QCommandUserRightBehavior
    {
        UserLevel = 0
    }

    public enum QFontScope
    {
        Form = 0
    }

    public enum QImageAlign
    {
        ScaleToInnerBounds = 0
    }

    public enum QShortcutScope
    {
        None = 0
    }

    public enum QTabButtonDockStyle
    {
        Top = 0
    }

    public enum QTabPageCloseBehavior
    {
        None = 0
    }

    public struct QMargin
    {
        public readonly int Left;
        public readonly int Top;
        public readonly int Right;
        public readonly int Bottom;

        public QMargin(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public struct QPadding
    {
        public readonly int Left;
        public readonly int Top;
        public readonly int Right;
        public readonly int Bottom;

        public QPadding(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    /// <summary>Colour scheme of a part: only its scope is set.</summary>
    public class QColorScheme
    {
        public QColorSchemeScope Scope { get; set; }
    }
}
