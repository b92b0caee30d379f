// Stand-in for Qios DevSuite (Qios.DevSuite.Components), a commercial WinForms library no registry serves:
// the composite items a ribbon is built of. Each item keeps its settings and its child items, and draws
// as a plain WinForms control (a button, a label, a flow of child controls). A click on an item's button,
// or PerformActivate() from code, raises ItemActivated on the item and then on each part that holds it.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Qios.DevSuite.Components
{
    public delegate void QCompositeEventHandler(object sender, QCompositeEventArgs e);

    public class QCompositeEventArgs : EventArgs
    {
        public QCompositeEventArgs(QCompositeItemBase item)
        {
            Item = item;
        }

        /// <summary>The item that was activated.</summary>
        public QCompositeItemBase Item { get; }
    }

    /// <summary>
    /// The child items of a part or page. Adding an item makes the holder its parent and lays the
    /// holder's control out again.
    /// </summary>
    public class QPartCollection : Collection<QCompositeItemBase>
    {
        private readonly QCompositeItemBase parent;
        private readonly Action changed;

        internal QPartCollection(QCompositeItemBase parent, Action changed)
        {
            this.parent = parent;
            this.changed = changed;
        }

        protected override void InsertItem(int index, QCompositeItemBase item)
        {
            base.InsertItem(index, item);
            item.ParentItem = parent;
            changed();
        }

        protected override void SetItem(int index, QCompositeItemBase item)
        {
            this[index].ParentItem = null;
            base.SetItem(index, item);
            item.ParentItem = parent;
            changed();
        }

        protected override void RemoveItem(int index)
        {
            this[index].ParentItem = null;
            base.RemoveItem(index);
            changed();
        }

        protected override void ClearItems()
        {
            foreach (QCompositeItemBase item in this)
            {
                item.ParentItem = null;
            }
            base.ClearItems();
            changed();
        }
    }

    /// <summary>Base of every ribbon part: its settings, its control and its activation.</summary>
    public abstract class QCompositeItemBase
    {
        private Control control;
        private string title;
        private bool enabled = true;
        private bool visible = true;

        public QCompositeItemConfiguration Configuration { get; } = new QCompositeItemConfiguration();
        public QColorScheme ColorScheme { get; } = new QColorScheme();
        public string ToolTipText { get; set; }
        public string HotkeyText { get; set; }
        public string ItemName { get; set; }
        public Icon Icon { get; set; }
        public string IconResourceName { get; set; }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                if (control != null)
                {
                    control.Text = value;
                }
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                if (control != null)
                {
                    control.Enabled = value;
                }
            }
        }

        /// <summary>The part that holds this one (a group, bar or panel), or null.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (control != null)
                {
                    control.Visible = value;
                }
            }
        }

        internal QCompositeItemBase ParentItem { get; set; }

        public event QCompositeEventHandler ItemActivated;

        /// <summary>
        /// Activates the item as a click does: raises ItemActivated on it and then on each part that
        /// holds it. A disabled item does nothing.
        /// </summary>
        public void PerformActivate()
        {
            if (!enabled)
            {
                return;
            }
            QCompositeEventArgs e = new QCompositeEventArgs(this);
            for (QCompositeItemBase part = this; part != null; part = part.ParentItem)
            {
                part.ItemActivated?.Invoke(part, e);
            }
        }

        /// <summary>The control that draws this part, made on first use.</summary>
        internal Control GetControl()
        {
            if (control == null)
            {
                control = CreateControl();
                control.Enabled = enabled;
                control.Visible = visible;
                control.Text = title;
            }
            return control;
        }

        protected abstract Control CreateControl();
    }

    /// <summary>A command item: draws as a push button that shows Checked and activates on click.</summary>
    public class QCompositeMenuItem : QCompositeItemBase
    {
        private CheckBox button;
        private bool isChecked;

        public QCompositeMenuItemContentType ContentType { get; set; }
        public Shortcut Shortcut { get; set; }
        public string CheckedIconResourceName { get; set; }
        public string DisabledIconResourceName { get; set; }
        public QCommandUserRightBehavior UserRightBehavior { get; set; }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                if (button != null)
                {
                    button.Checked = value;
                }
            }
        }

        protected override Control CreateControl()
        {
            button = new CheckBox { Appearance = Appearance.Button, AutoCheck = false, AutoSize = true, Checked = isChecked };
            button.Click += (sender, e) => PerformActivate();
            return button;
        }
    }

    /// <summary>A text part: draws as a label.</summary>
    public class QCompositeText : QCompositeItemBase
    {
        protected override Control CreateControl()
        {
            return new Label { AutoSize = true };
        }
    }

    /// <summary>A part that holds items and draws them in a row, or a column when its Direction is Vertical.</summary>
    public class QCompositeGroup : QCompositeItemBase
    {
        private FlowLayoutPanel flow;

        public QCompositeGroup()
        {
            Items = new QPartCollection(this, Refill);
        }

        public QPartCollection Items { get; }

        protected override Control CreateControl()
        {
            flow = new PartFlowPanel(Configuration) { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false };
            Refill();
            return flow;
        }

        private void Refill()
        {
            if (flow == null)
            {
                return;
            }
            flow.SuspendLayout();
            flow.Controls.Clear();
            foreach (QCompositeItemBase item in Items)
            {
                flow.Controls.Add(item.GetControl());
            }
            flow.ResumeLayout();
        }

        /// <summary>Takes the direction from the configuration each time it lays out, as it may be set late.</summary>
        private sealed class PartFlowPanel : FlowLayoutPanel
        {
            private readonly QGroupPartConfiguration configuration;

            public PartFlowPanel(QGroupPartConfiguration configuration)
            {
                this.configuration = configuration;
            }

            protected override void OnLayout(LayoutEventArgs levent)
            {
                FlowDirection direction = configuration.Direction == QPartDirection.Vertical ? FlowDirection.TopDown : FlowDirection.LeftToRight;
                if (FlowDirection != direction)
                {
                    FlowDirection = direction;
                }
                base.OnLayout(levent);
            }
        }
    }
}
