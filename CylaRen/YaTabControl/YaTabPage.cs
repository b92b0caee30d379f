using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;
using System.Drawing.Design;
using CylaRen.YaTabControl.Design;

namespace CylaRen.YaTabControl
{
    /// <summary>
    /// A container control used as a tab page that always fills its parent: the constructor and the
    /// Dock setter both store DockStyle.Fill, ignoring any value assigned. It swaps in its nested
    /// ControlCollection through CreateControlsInstance, which rejects null children and any
    /// YaTabPage, so pages cannot be placed inside pages. ImageIndex starts at -1 and is stored
    /// without a range check.
    /// </summary>
    [Designer(typeof(YaTabPageDesigner))]
    public class YaTabPage : ContainerControl
    {
        public YaTabPage()
            : base()
        {
            base.Dock = DockStyle.Fill;
            _ImageIndex = -1;
        }

        public int ImageIndex
        {
            get { return _ImageIndex; }
            set { _ImageIndex = value; }
        }

        public override DockStyle Dock
        {
            get
            {
                return base.Dock;
            }
            set
            {
                // Assigning DockStyle.Top still stores Fill, so the page keeps filling its parent.
                base.Dock = DockStyle.Fill;
            }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                string text = value;
                base.Text = text;
            }
        }

        int _ImageIndex;

        public class ControlCollection : Control.ControlCollection
        {
            public ControlCollection(Control owner)
                : base(owner)
            {
                // The base constructor has already run with the owner before these checks.
                if (owner == null)
                    throw new ArgumentNullException("owner");

                // Only a YaTabPage owner is accepted; any other control throws ArgumentException.
                YaTabPage tabPage = owner as YaTabPage;
                if (tabPage == null)
                    throw new ArgumentException("Owner not YaTabPage", "owner");
            }

            public override void Add(Control value)
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                // Ordinary controls pass through to the base Add; only a YaTabPage is refused.
                YaTabPage tabPage = value as YaTabPage;
                if (tabPage != null)
                    throw new ArgumentException("Can't add YaTabPage", "value");

                base.Add(value);
            }
        }

        /// <summary>
        /// WinForms calls this to build the Controls collection, which is how the nesting rules
        /// take effect.
        /// </summary>
        protected override Control.ControlCollection CreateControlsInstance()
        {
            return new ControlCollection(this);
        }

    }
}
