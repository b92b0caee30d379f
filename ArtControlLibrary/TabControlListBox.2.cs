/*
 * Keeps a list box of tab page titles beside a TabControl and keeps the two selections in step.
 * Assigning AttachedControl subscribes to the tab control's size, location, page add/remove and
 * selection events. Each of those events either rebuilds the list through UpdateSizeLocation or
 * copies the selected index across. The selectionFlag counter stops a selection change from
 * echoing back, and the flag counter stops the realignment in OnSizeChanged and OnLocationChanged
 * from recursing. A designer lets clicks on list rows reach the control at design time, so pages
 * can be picked there as well.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace ArtControlLibrary
{
    /// <summary>
    /// The designer below decides which mouse positions the control itself handles while it is
    /// being edited on a form.
    /// </summary>
    [Designer(typeof(TabControlListBoxDesigner))]
    public class TabControlListBox : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Public so TabControlListBoxDesigner can hit-test its rows.
        /// </summary>
        public ListBox listBox1;
        /// <summary>
        /// The tab control mirrored by the list; while it is null, selection forwarding and
        /// realignment are skipped.
        /// </summary>
        private TabControl attachedControl;

        private void InitializeComponents()
        {
            this.listBox1 = new ListBox();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.Dock = DockStyle.Fill;
            this.listBox1.FormattingEnabled = true;
            // Turning off IntegralHeight lets the list take exactly the tab control's height
            // instead of snapping to whole rows.
            this.listBox1.IntegralHeight = false;
            this.listBox1.Location = new Point(0, 0);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new Size(150, 150);
            this.listBox1.TabIndex = 0;
            this.listBox1.MouseClick += listBox1_MouseClick;
            // Pushes the user's pick to the tab control. Setting attachedControl.SelectedIndex
            // raises its SelectedIndexChanged, and the nonzero selectionFlag makes
            // attachedControl_SelectedIndexChanged skip the copy back. A set the tab control
            // rejects is ignored.
            this.listBox1.SelectedIndexChanged += delegate
            {
                if (attachedControl == null)
                    return;

                if (selectionFlag == 0)
                {
                    selectionFlag++;
                    try { attachedControl.SelectedIndex = listBox1.SelectedIndex; }
                    catch { }
                    selectionFlag--;
                }
            };
            // 
            // TabControlListBox
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.listBox1);
            this.Name = "TabControlListBox";
            this.ResumeLayout(false);
        }

        public TabControl AttachedControl
        {
            get
            {
                return this.attachedControl;
            }
            set
            {
                // Unhooking from the previous control first stops its events from driving this
                // list, and assigning the same control again leaves one set of handlers, not two.
                if (this.attachedControl != null)
                {
                    attachedControl.SizeChanged -= attachedControl_SizeChanged;
                    attachedControl.LocationChanged -= attachedControl_SizeChanged;
                    attachedControl.ControlAdded -= attachedControl_TabPagesChanged;
                    attachedControl.ControlRemoved -= attachedControl_ControlRemoved;
                    attachedControl.SelectedIndexChanged -= attachedControl_SelectedIndexChanged;
                }
                this.attachedControl = value;
                if (value != null)
                {
                    // If the height differs, matching it raises OnSizeChanged, which also moves
                    // the list beside the new control.
                    this.Height = this.AttachedControl.Height;
                    attachedControl.SizeChanged += attachedControl_SizeChanged;
                    // A move uses the same handler as a resize because both need realignment and a
                    // rebuild.
                    attachedControl.LocationChanged += attachedControl_SizeChanged;
                    // Adding or removing a page refreshes the list.
                    attachedControl.ControlAdded += attachedControl_TabPagesChanged;
                    attachedControl.ControlRemoved += attachedControl_ControlRemoved;
                    attachedControl.SelectedIndexChanged += attachedControl_SelectedIndexChanged;
                }
            }
        }

        private void attachedControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while a copy from the list or a rebuild is in progress, so the list's own
            // change does not bounce back.
            if (selectionFlag == 0)
            {
                selectionFlag++;
                try { listBox1.SelectedIndex = attachedControl.SelectedIndex; }
                catch { } selectionFlag--;
            } 
        }


        void listBox1_MouseClick(object sender, MouseEventArgs e)
        {
            // At design time the designer passes clicks on rows through (see GetHitTest), and the
            // click is mapped to a row here; -1 means it fell outside every item.
            if (DesignMode)
            {
                int num = listBox1.IndexFromPoint(e.Location);
                if (num != -1)
                {
                    listBox1.SelectedIndex = num;
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Detaching and reattaching re-runs the setter, which drops and re-adds each
            // subscription once and copies the height, before the list is rebuilt.
            TabControl con = this.AttachedControl;
            this.AttachedControl = null;
            this.AttachedControl = con;
            UpdateSizeLocation();

            base.OnLoad(e);
        }

        void attachedControl_SizeChanged(object sender, EventArgs e)
        {
            // Growing the height by one always raises OnSizeChanged, which snaps Left, Top and
            // Height back to the tab control; this is how a move of the tab control, which resizes
            // nothing here, still repositions the list.
            this.Height = this.Height + 1;

            UpdateSizeLocation();
        }

        /// <summary>
        /// Also wired to each page's TextChanged in UpdateSizeLocation, so renaming a page rebuilds
        /// the list.
        /// </summary>
        void attachedControl_ControlRemoved(object sender, EventArgs e)
        {
            UpdateSizeLocation();
        }

        void attachedControl_TabPagesChanged(object sender, ControlEventArgs e)
        {
            UpdateSizeLocation();
        }


        /// <summary>
        /// Rebuilds the list from the pages that are still children of the tab control and
        /// reselects the tab control's current page. selectionFlag stays raised for the whole
        /// rebuild, so clearing and refilling the list pushes no index to the tab control. With no
        /// attached control the loop throws, the catch swallows it and the list is left empty.
        /// </summary>
        private void UpdateSizeLocation()
        {
            try
            {
                selectionFlag++;
                listBox1.BeginUpdate();

                listBox1.Items.Clear();

                foreach (TabPage p in AttachedControl.TabPages)
                {
                    // A page being removed is still in TabPages while ControlRemoved is raised,
                    // but no longer has the tab control as its parent.
                    if (p.Parent != attachedControl)
                        continue;
                    listBox1.Items.Add(p.Text);
                    // Removing before adding keeps one TextChanged subscription per page however
                    // often the list is rebuilt.
                    p.TextChanged -= attachedControl_ControlRemoved;
                    p.TextChanged += attachedControl_ControlRemoved;
                }
                // The index is clamped to at least 0. The upper bound is Count, not Count - 1, so
                // an out-of-range value throws and is caught below; EndUpdate still runs.
                listBox1.SelectedIndex = Math.Max(0, Math.Min(attachedControl.SelectedIndex, listBox1.Items.Count));
            }
            catch { }
            finally
            {
                // listBox1 is made only by InitializeComponents, which no constructor calls.
                if (listBox1 != null)
                    listBox1.EndUpdate();
                selectionFlag--;
            }
        }

        /// <summary>
        /// Reentrancy guard for OnSizeChanged and OnLocationChanged, because setting Left, Height
        /// and Top inside them raises them again.
        /// </summary>
        int flag = 0;
        /// <summary>
        /// Nonzero while a selection is copied in either direction or the list is rebuilt; both
        /// sync paths skip while it is set, which breaks the list-to-tab-to-list loop.
        /// </summary>
        int selectionFlag = 0;
        protected override void OnSizeChanged(EventArgs e)
        {
            if (attachedControl != null)
            {
                if (flag == 0)
                {
                    flag++;

                    // The list sits flush left of the tab control with the same top and height;
                    // for a tab control at Left 200 and a list 150 wide, Left becomes 50.
                    this.Left = attachedControl.Left - this.Width;
                    this.Height = attachedControl.Height;
                    this.Top = attachedControl.Top;

                    flag--;
                }
            }

            base.OnSizeChanged(e);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            if (attachedControl != null)
            {
                if (flag == 0)
                {
                    flag++;

                    // Same alignment as in OnSizeChanged, so moving the list on its own snaps it
                    // back beside the tab control.
                    this.Left = attachedControl.Left - this.Width;
                    this.Height = attachedControl.Height;
                    this.Top = attachedControl.Top;

                    flag--;
                }
            }

            base.OnLocationChanged(e);
        }

        private const int TCM_ADJUSTRECT = 0x1328;

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        /// <param name="m">The Windows <see cref="T:System.Windows.Forms.Message"></see> to process.</param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            // Outside the designer this message is answered with 1 and not passed on; in the
            // designer the default handling runs.
            if (m.Msg == TCM_ADJUSTRECT)
            {
                if (!this.DesignMode)
                {
                    m.Result = (IntPtr)1;
                    return;
                }
            }

            base.WndProc(ref m);
        }

        

        /// <summary>
        /// These properties forward to the inner list box; a setter whose value the list box
        /// rejects is ignored and leaves the old value in place.
        /// </summary>
        public Int32 ItemHeight
        {
            get
            {
                return listBox1.ItemHeight;
            }
            set
            {
                try { listBox1.ItemHeight = value; } catch { }
            }
        }

        public Font Font
        {
            get
            {
                return listBox1.Font;
            }
            set
            {
                try { listBox1.Font = value; } catch { }
            }
        }

        public Color BackColor
        {
            get
            {
                return listBox1.BackColor;
            }
            set
            {
                try { listBox1.BackColor = value; } catch { }
            }
        }
        public Color ForeColor
        {
            get
            {
                return listBox1.ForeColor;
            }
            set
            {
                try { listBox1.ForeColor = value; } catch { }
            }
        }
        /// <summary>
        /// Setting this raises the list box's SelectedIndexChanged, so it also moves the attached
        /// tab control unless a sync is already running.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return listBox1.SelectedIndex;
            }
            set
            {
                try { listBox1.SelectedIndex = value; } catch { }
            }
        }

        public object SelectedValue
        {
            get
            {
                return listBox1.SelectedValue;
            }
            set
            {
                try { listBox1.SelectedValue = value; } catch { }
            }
        }

        public bool Sorted
        {
            get
            {
                return listBox1.Sorted;
            }
            set
            {
                try { listBox1.Sorted = value; } catch { }
            }
        }

        public string Text
        {
            get
            {
                return listBox1.Text;
            }
            set
            {
                try { listBox1.Text = value; } catch { }
            }
        }
    }

    /// <summary>
    /// Makes the control take mouse input in the designer only over list rows, so clicking a row
    /// selects it, while other points get the base designer behaviour.
    /// </summary>
    public class TabControlListBoxDesigner : ControlDesigner
    {
        /// <summary>
        /// Set by OnMouseEnter and cleared by OnMouseLeave; clicks are passed through only while
        /// the pointer is over the control.
        /// </summary>
        private bool mouseEntered = false;
        private string hittedItem = string.Empty;

        protected override bool GetHitTest(Point point)
        {
            if (mouseEntered)
            {
                // The point arrives in screen coordinates; a border is left to the designer, so
                // with Width 150 only X from 4 to 146 qualifies.
                Point pt = Control.PointToClient(point);
                if (pt.X > 3 && pt.X <= Control.Width - 4)
                {
                    if (pt.Y > 3 && pt.Y <= Control.Height - 4)
                    {
                        TabControlListBox tab = Control as TabControlListBox;
                        if (tab != null)
                        {
                            if (tab.listBox1 != null)
                            {
                                int index = tab.listBox1.IndexFromPoint(pt);
                                if (index != -1)
                                    return true;
                            }
                         }
                    }
                }
            }
            return base.GetHitTest(point);
        }
        protected override void OnMouseEnter()
        {
            mouseEntered = true;
        }
        protected override void OnMouseLeave()
        {
            mouseEntered = false;
        }

        /// <summary>
        /// Draws hittedItem at (10, 10) over the control only when it is non-empty.
        /// </summary>
        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            if (hittedItem != String.Empty)
            {
                pe.Graphics.DrawString(hittedItem, this.Control.Font, Brushes.Black, 10, 10);
            }
        }
        protected override void PreFilterProperties(System.Collections.IDictionary properties)
        {
            base.PreFilterProperties(properties);
        }
    }
}
