/*
 * Shows the page titles of an attached TabControl in a ListBox docked in this user control, and
 * keeps itself glued to the tab control's left edge with the same top and height. Selection flows
 * both ways: the tab control's SelectedIndexChanged sets the list's index, and the list's
 * SelectedIndexChanged handler wired in InitializeComponent sets the tab control's index. The
 * shared counter inSelectedIndex stops each side from echoing a change back. RepopulateListBox
 * rebuilds the list whenever pages are added, removed or renamed, or the tab control moves or
 * resizes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

namespace ArtControlLibrary
{
    /// <summary>
    /// The designer makes design-time clicks over list items hit the control, so
    /// listBox1_MouseClick can select them.
    /// </summary>
    [Designer(typeof(TabControlListBoxDesigner))]
    public class TabControlListBox : UserControl
    {
        private TabControl _AttachedControl;
        /// <summary>
        /// Nonzero while OnSizeChanged or OnLocationChanged is moving this control; moving it
        /// raises those same events again.
        /// </summary>
        private int inSizeChanged = 0;
        /// <summary>
        /// Nonzero while this code is itself changing a selection or rebuilding the list, so the
        /// other side's handler does not push the change back.
        /// </summary>
        private int inSelectedIndex = 0;
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.ListBox listBox1;

        public TabControl AttachedControl
        {
            get { return _AttachedControl; }
            // Handlers are detached from the old control before the new one is stored, so swapping
            // controls leaves nothing listening on the old one.
            set
            {
                if (_AttachedControl != null)
                {
                    _AttachedControl.SizeChanged -= new EventHandler(_AttachedControl_SizeChanged);
                    _AttachedControl.LocationChanged -= new EventHandler(_AttachedControl_SizeChanged);
                    _AttachedControl.ControlAdded -= new ControlEventHandler(_AttachedControl_ControlAdded);
                    _AttachedControl.ControlRemoved -= new ControlEventHandler(_AttachedControl_ControlRemoved);
                    _AttachedControl.SelectedIndexChanged -= new EventHandler( _AttachedControl_SelectedIndexChanged);
                }

                _AttachedControl = value;
                if (value != null)
                {
                    // Setting Height raises OnSizeChanged, which also aligns Left and Top with the
                    // new control.
                    this.Height = AttachedControl.Height;
                    _AttachedControl.SizeChanged += new EventHandler(_AttachedControl_SizeChanged);
                    _AttachedControl.LocationChanged += new EventHandler(_AttachedControl_SizeChanged);
                    _AttachedControl.ControlAdded += new ControlEventHandler(_AttachedControl_ControlAdded);
                    _AttachedControl.ControlRemoved += new ControlEventHandler(_AttachedControl_ControlRemoved);
                    _AttachedControl.SelectedIndexChanged += new EventHandler(_AttachedControl_SelectedIndexChanged);
                }
            }
        }

        /// <summary>
        /// Exceptions such as an index the list does not have are swallowed, and the counter is
        /// still restored.
        /// </summary>
        void _AttachedControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (inSelectedIndex == 0)
            {
                inSelectedIndex++;

                try
                {
                    listBox1.SelectedIndex = AttachedControl.SelectedIndex;
                }
                catch
                {
                }

                inSelectedIndex--;
            }
        }

        void listBox1_MouseClick(object sender, MouseEventArgs e)
        {
            // Only in design mode; at run time the ListBox selects on click by itself.
            if (DesignMode)
            {
                int index = listBox1.IndexFromPoint(e.Location);
                // IndexFromPoint gives -1 when the click is below the last item.
                if (index != -1)
                {
                    listBox1.SelectedIndex = index;
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            TabControl tc = AttachedControl;
            // Detaching and reattaching runs the setter again, which re-subscribes the handlers
            // and re-aligns this control once it is loaded.
            AttachedControl = null;
            AttachedControl = tc;

            RepopulateListBox();

            base.OnLoad(e);
        }

        /// <summary>
        /// Handles both SizeChanged and LocationChanged of the tab control.
        /// </summary>
        void _AttachedControl_SizeChanged(object sender, EventArgs e)
        {
            // Changing Height raises OnSizeChanged, which snaps Left, Height and Top back to the
            // tab control, so the extra pixel never remains. Example: tab control at Left 200,
            // this Width 120, gives Left 80.
            this.Height = this.Height + 1;
            
            RepopulateListBox();
        }

        void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            RepopulateListBox();
        }

        void _AttachedControl_ControlAdded(object sender, ControlEventArgs e)
        {
            RepopulateListBox();
        }

        private void _AttachedControl_ControlRemoved(object sender, ControlEventArgs e)
        {
            // Raised before the page leaves TabPages, so its entry is dropped by index here.
            e.Control.TextChanged -= new EventHandler(TabPage_TextChanged);
            RepopulateListBox();
            // After the rebuild the departing page is still listed, so its entry is taken out by
            // its index. Example: removing the second of three pages gives index 1 and leaves two
            // entries.
            if (e.Control is TabPage && _AttachedControl != null)
            {
                int index = _AttachedControl.TabPages.IndexOf((TabPage)e.Control);
                if (index != -1 && listBox1 != null && index < listBox1.Items.Count)
                {
                    listBox1.Items.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// A renamed page rebuilds the whole list so its entry shows the new text.
        /// </summary>
        private void TabPage_TextChanged(object sender, EventArgs e)
        {
            RepopulateListBox();
        }
      
        private void RepopulateListBox()
        {
            // With no control attached, reading TabPages throws and the list stays empty.
            try
            {
                // Clearing the list must not push -1 and then 0 to the tab control.
                inSelectedIndex++;
                listBox1.BeginUpdate();
                listBox1.Items.Clear();

                foreach (TabPage tp in _AttachedControl.TabPages)
                {
                    listBox1.Items.Add(tp.Text);
                    // Removing before adding keeps each page subscribed once however often the
                    // list is rebuilt.
                    tp.TextChanged -= new EventHandler(TabPage_TextChanged);
                    tp.TextChanged += new EventHandler(TabPage_TextChanged);
                }

                // Example: tab index 2 with four entries selects 2; tab index -1 selects 0. With
                // no pages the value is 0, which the empty list rejects, and the exception lands
                // in the catch.
                listBox1.SelectedIndex = Math.Max(0, Math.Min(_AttachedControl.SelectedIndex, listBox1.Items.Count));
            }
            catch
            {
            }
            finally
            {
                // listBox1 is made only by InitializeComponent, which no constructor calls.
                if (listBox1 != null)
                    listBox1.EndUpdate();
                // In finally so the counter returns to zero even when an exception was caught.
                inSelectedIndex--;
            }
        }

        /// <summary>
        /// Width is the only free dimension: the right edge stays on the tab control's left edge
        /// while Height and Top copy the tab control.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (_AttachedControl != null && inSizeChanged == 0)
            {
                inSizeChanged++;
                this.Left = _AttachedControl.Left - this.Width;
                this.Height = _AttachedControl.Height;
                this.Top = _AttachedControl.Top;
                inSizeChanged--;
            }
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Same alignment as OnSizeChanged, so a drag of this control snaps back next to the tab
        /// control.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            if (_AttachedControl != null && inSizeChanged == 0)
            {
                inSizeChanged++;
                this.Left = _AttachedControl.Left - this.Width;
                this.Height = _AttachedControl.Height;
                this.Top = _AttachedControl.Top;
                inSizeChanged--;
            }
            base.OnLocationChanged(e);
        }

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            // Outside design mode this message is answered with 1 and not passed on; in design
            // mode the base control handles it.
            if (m.Msg == 0x1328)
            {
                if (!this.DesignMode)
                {
                    m.Result = new IntPtr(1);//return 1 to let Windows know we're handling this
                    return;
                }
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// This and the following properties pass through to listBox1; setters swallow exceptions,
        /// getters do not.
        /// </summary>
        public int ItemHeight
        {
            get
            {              
                    return this.listBox1.ItemHeight;              
            }
            set
            {
                try
                {
                    this.listBox1.ItemHeight = value;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Font, BackColor, ForeColor and Text lack override, so they hide the UserControl members;
        /// code holding a Control reference reaches the base values, not the list's.
        /// </summary>
        public System.Drawing.Font Font
        {
            get
            {
                
                    return this.listBox1.Font;               
            }
            set
            {
                try
                {
                    this.listBox1.Font = value;
                }
                catch
                {
                }
            }
        }

        public System.Drawing.Color BackColor
        {
            get
            {
                
                    return this.listBox1.BackColor;                
            }
            set
            {
                try
                {
                    this.listBox1.BackColor = value;                
                }
                catch
                {
                }
            }
        }

        public System.Drawing.Color ForeColor
        {
            get
            {
                
                    return this.listBox1.ForeColor;                
            }
            set
            {
                try
                {
                    this.listBox1.ForeColor = value;               
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Setting this raises the list's SelectedIndexChanged, which also selects the matching tab
        /// page.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                
                    return this.listBox1.SelectedIndex;                
            }
            set
            {
                try
                {
                    this.listBox1.SelectedIndex = value;               
                }
                catch
                {
                }
            }
        }

        public object SelectedValue
        {
            get
            {               
                    return this.listBox1.SelectedValue;                
            }
            set
            {
                try
                {
                    this.listBox1.SelectedValue = value;              
                }
                catch
                {
                }
            }
        }

        public bool Sorted
        { 
            get
            {
                
                    return this.listBox1.Sorted;
                
            }
            set
            {
                try
                {
                    this.listBox1.Sorted = value;              
                }
                catch
                {
                }
            }
        }

        public string Text
        {
            get
            {
                
                    return this.listBox1.Text;
                
            }
            set
            {
                try
                {
                    this.listBox1.Text = value;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Child controls such as listBox1 are disposed by base.Dispose; components holds any
        /// non-visual components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

           
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                base.Dispose(disposing);
           
        }

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.IntegralHeight = false;
            this.listBox1.Location = new System.Drawing.Point(0, 0);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(150, 150);
            this.listBox1.TabIndex = 0;
            this.listBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listBox1_MouseClick);
            this.listBox1.SelectedIndexChanged += delegate(object sender, EventArgs e)
            {
                if (_AttachedControl == null)
                {
                    return;
                }

                if (inSelectedIndex == 0)
                {
                    inSelectedIndex++;

                    try
                    {
                        _AttachedControl.SelectedIndex = listBox1.SelectedIndex;
                    }
                    catch
                    {
                    }

                    inSelectedIndex--;
                }
            };
            // 
            // TabControlListBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.listBox1);
            this.Name = "TabControlListBox";
            this.ResumeLayout(false);

        }
    }
}
