// Stand-in for Qios DevSuite (Qios.DevSuite.Components), a commercial WinForms library no registry serves:
// the part configurations the ribbon designers fill in. Plain settable values; the stand-in reads only
// Direction (how a group lays out its items).
using System.Drawing;

namespace Qios.DevSuite.Components
{
    public class QContentPartConfiguration
    {
        public QPartAlignment AlignmentHorizontal { get; set; }
        public QPartAlignment AlignmentVertical { get; set; }
        public QPartAlignment ContentAlignmentHorizontal { get; set; }
        public Size MaximumSize { get; set; }
        public Size MinimumSize { get; set; }
        public QMargin Margin { get; set; }
        public QPadding Padding { get; set; }
        public bool StretchHorizontal { get; set; }
        public bool StretchVertical { get; set; }
        public QTristateBool Visible { get; set; }
        public bool WrapText { get; set; }
    }

    public class QGroupPartConfiguration : QContentPartConfiguration
    {
        public QPartDirection Direction { get; set; }
    }

    public class QIconPartConfiguration : QContentPartConfiguration
    {
        public Size IconSize { get; set; }
    }

    public class QCaptionPartConfiguration : QContentPartConfiguration
    {
        public QContentPartConfiguration ShowDialogConfiguration { get; } = new QContentPartConfiguration();
    }

    /// <summary>
    /// Configuration of a composite item. One class serves items, groups, bars, panels and input boxes;
    /// each sets the parts it has.
    /// </summary>
    public class QCompositeItemConfiguration : QGroupPartConfiguration
    {
        public QContentPartConfiguration TitleConfiguration { get; } = new QContentPartConfiguration();
        public QIconPartConfiguration IconConfiguration { get; } = new QIconPartConfiguration();
        public QContentPartConfiguration ShortcutConfiguration { get; } = new QContentPartConfiguration();
        public QContentPartConfiguration ControlConfiguration { get; } = new QContentPartConfiguration();
        public QCaptionPartConfiguration CaptionConfiguration { get; } = new QCaptionPartConfiguration();
    }
}
