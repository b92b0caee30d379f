// Stand-in for Qios DevSuite (Qios.DevSuite.Components.Ribbon), a commercial WinForms library no registry
// serves: the ribbon. A QRibbon is a panel with a row of tab buttons, one per QRibbonPage among its
// controls; the active page fills the rest. A page lays its ribbon panels out in a row, each panel a
// frame around its items. Pages can be moved to another ribbon with Controls.Add, as a host merging the
// modules' ribbons does. No look and feel beyond that.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Qios.DevSuite.Components.Ribbon
{
    public class QRibbon : Panel, ISupportInitialize
    {
        private readonly FlowLayoutPanel tabStrip = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = false };
        private readonly Dictionary<QRibbonPage, Button> tabs = new Dictionary<QRibbonPage, Button>();
        private QRibbonPage activeTabPage;

        public QRibbon()
        {
            Controls.Add(tabStrip);
        }

        public Guid PersistGuid { get; set; }
        public Font LocalFont { get; set; }
        public Keys ActivateNextKey { get; set; }
        public Keys ActivatePreviousKey { get; set; }
        public QImageAlign BackgroundImageAlign { get; set; }
        public QColorScheme ColorScheme { get; } = new QColorScheme();
        public QColorScheme ChildCompositeColorScheme { get; } = new QColorScheme();
        public QFontScope FontScope { get; set; }
        public QShortcutScope ShortcutScope { get; set; }
        public QTabPageCloseBehavior TabPageCloseBehavior { get; set; }
        public QRibbonPageConfiguration DefaultPageConfiguration { get; } = new QRibbonPageConfiguration();

        /// <summary>The page shown. Setting it shows that page, hides the others and raises its Activated.</summary>
        public QRibbonPage ActiveTabPage
        {
            get { return activeTabPage; }
            set
            {
                if (activeTabPage == value)
                {
                    return;
                }
                activeTabPage = value;
                ShowActivePage();
                if (value != null && value.Parent == this)
                {
                    value.RaiseActivated();
                }
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            QRibbonPage page = e.Control as QRibbonPage;
            if (page == null)
            {
                return;
            }
            Button tab = new Button { AutoSize = true, Text = page.Text };
            tab.Click += (sender, args) => ActiveTabPage = page;
            page.TextChanged += OnPageTextChanged;
            tabs.Add(page, tab);
            tabStrip.Controls.Add(tab);
            page.Dock = DockStyle.Fill;
            if (activeTabPage == null || activeTabPage.Parent != this)
            {
                activeTabPage = page;
            }
            ShowActivePage();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            QRibbonPage page = e.Control as QRibbonPage;
            Button tab;
            if (page == null || !tabs.TryGetValue(page, out tab))
            {
                return;
            }
            page.TextChanged -= OnPageTextChanged;
            tabs.Remove(page);
            tabStrip.Controls.Remove(tab);
            tab.Dispose();
            page.Visible = true;
            if (activeTabPage == page)
            {
                activeTabPage = null;
                foreach (QRibbonPage other in tabs.Keys)
                {
                    activeTabPage = other;
                    break;
                }
                ShowActivePage();
            }
        }

        private void OnPageTextChanged(object sender, EventArgs e)
        {
            QRibbonPage page = (QRibbonPage)sender;
            tabs[page].Text = page.Text;
        }

        private void ShowActivePage()
        {
            foreach (QRibbonPage page in tabs.Keys)
            {
                page.Visible = page == activeTabPage;
            }
            if (activeTabPage != null && activeTabPage.Parent == this)
            {
                // Docking runs from the back: the filling page goes to the front, after the tab strip.
                activeTabPage.BringToFront();
            }
        }
    }

    public class QRibbonPageConfiguration
    {
        public QContentPartConfiguration DefaultPanelConfiguration { get; } = new QContentPartConfiguration();
    }

    /// <summary>A ribbon tab page: holds ribbon panels (Items) and shows their controls in a row.</summary>
    public class QRibbonPage : FlowLayoutPanel, ISupportInitialize
    {
        public QRibbonPage()
        {
            WrapContents = false;
            Items = new QPartCollection(null, Refill);
        }

        public QPartCollection Items { get; }
        public Guid PersistGuid { get; set; }
        public int ButtonOrder { get; set; }
        public int ManualSortIndex { get; set; }
        public string HotkeyText { get; set; }
        public QImageAlign BackgroundImageAlign { get; set; }
        public QTabButtonDockStyle ButtonDockStyle { get; set; }
        public QColorScheme ColorScheme { get; } = new QColorScheme();
        public QColorScheme ChildCompositeColorScheme { get; } = new QColorScheme();
        public QFontScope FontScope { get; set; }

        /// <summary>Raised when the page becomes the ribbon's active page.</summary>
        public event EventHandler Activated;

        internal void RaiseActivated()
        {
            Activated?.Invoke(this, EventArgs.Empty);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        private void Refill()
        {
            SuspendLayout();
            Controls.Clear();
            foreach (QCompositeItemBase item in Items)
            {
                Controls.Add(item.GetControl());
            }
            ResumeLayout();
        }
    }

    /// <summary>A ribbon panel: a titled frame around its items, laid out in a row.</summary>
    public class QRibbonPanel : QCompositeGroup
    {
        public int ManualSortIndex { get; set; }

        protected override Control CreateControl()
        {
            Control items = base.CreateControl();
            items.Location = new Point(3, 16);
            GroupBox frame = new GroupBox { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            frame.Controls.Add(items);
            return frame;
        }
    }

    public class QRibbonItem : QCompositeMenuItem
    {
    }

    public class QRibbonItemGroup : QCompositeGroup
    {
    }

    public class QRibbonItemBar : QCompositeGroup
    {
    }

    /// <summary>A separator between items: a thin sunken line.</summary>
    public class QRibbonSeparator : QCompositeItemBase
    {
        protected override Control CreateControl()
        {
            return new Label { AutoSize = false, BorderStyle = BorderStyle.Fixed3D, Size = new Size(2, 60) };
        }
    }

    /// <summary>An input box item: its title beside a text box (InputBox) the module reads and validates.</summary>
    public class QRibbonInputBoxItem : QCompositeItemBase
    {
        public TextBox InputBox { get; } = new TextBox();
        public Size ControlSize { get; set; }

        protected override Control CreateControl()
        {
            return new TitledControl(InputBox);
        }

        /// <summary>Shows its Text in a label before the hosted control.</summary>
        private sealed class TitledControl : FlowLayoutPanel
        {
            private readonly Label label = new Label { AutoSize = true };

            public TitledControl(Control hosted)
            {
                AutoSize = true;
                AutoSizeMode = AutoSizeMode.GrowAndShrink;
                WrapContents = false;
                Controls.Add(label);
                Controls.Add(hosted);
            }

            protected override void OnTextChanged(EventArgs e)
            {
                base.OnTextChanged(e);
                label.Text = Text;
            }
        }
    }
}
