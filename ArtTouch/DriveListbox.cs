/*
 * DriveListBox is an owner-drawn ComboBox that lists the machine's drives and keeps Path in step
 * with the selected drive. Init fills the list from DriveInfo.GetDrives and restores a remembered
 * index. Selection changes update that index and Path and raise SelectedDrive_Changed with the
 * chosen drive's path. Setting Path selects the matching item, which runs the same selection
 * handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ArtTouch
{
    public class DriveListBox : ComboBox
    {
        /// <summary>
        /// -1 means no remembered selection. The selection handler overwrites this value every time
        /// the selected value changes.
        /// </summary>
        private int _iInitialIndex = -1;
        private string _sPath = String.Empty;
        public delegate void DriveListEventHandler(string DriveSelected);

        public event DriveListEventHandler SelectedDrive_Changed;

        public DriveListBox()
        {
            InitializeBox();
            // Owner-draw mode hands item painting to DriveListBox_DrawItem, wired up in
            // InitializeBox.
            this.DrawMode = DrawMode.OwnerDrawVariable;
            this.ItemHeight = 30;
        }// constructor

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }// Dispose()

        private void InitializeBox()
        {
            this.DropDownWidth = 248;
            this.Font = new Font(ab.db(1588804650), 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ItemHeight = 30;
            this.Size = new System.Drawing.Size(248, 150);
            // The index is kept so that a later Init call restores it. _sPath follows the selected
            // item whether or not SelectedDrive_Changed has a subscriber.
            this.SelectedValueChanged += delegate(object sender, EventArgs e)
            {
                _iInitialIndex = this.SelectedIndex;
                if (this.SelectedItem != null)
                    _sPath = ((clsGraphicListItem)this.SelectedItem).Path;
                if (SelectedDrive_Changed != null)
                {
                    // This cast assumes the selection is not null. The null check above guards
                    // only the first _sPath assignment.
                    clsGraphicListItem item = (clsGraphicListItem)this.SelectedItem;
                    _sPath = item.Path;
                    SelectedDrive_Changed(item.Path);
                    item = null;
                }
            };
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DriveListBox_DrawItem);
        }// initialize Box()

        public string[] ListOfDrives
        {
            get
            {
                // Read fresh from the system on each get. Init itself does not use it; it reads
                // DriveInfo instead.
                return System.IO.Directory.GetLogicalDrives();
            }
        }// get

        public void Init()
        {
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            //populate
            PopulateListBox();
            //may populate or reset the index selected
            if (this.Items.Count > 0)
            {
                // An index of 0 or less, or past the last item, selects the first drive.
                if (_iInitialIndex > 0 && _iInitialIndex < this.Items.Count)
                    this.SelectedIndex = _iInitialIndex;
                else
                    this.SelectedIndex = 0;
            }
            // For example, with ItemHeight 30 the closed control is set to 60 pixels high.
            this.Height = this.ItemHeight * 2;
        }

        public int InitialSelectedIndex
        {
            set { _iInitialIndex = value; }
        }

        private void PopulateListBox()
        {
            #region Get Drives02
            this.Items.Clear();

            clsGraphicListItem _item = null;
            try
            {
                // If enumeration throws, the exception is swallowed. Drives added before the
                // failure stay in the list and the rest are skipped.
                System.IO.DriveInfo[] di = System.IO.DriveInfo.GetDrives();
                foreach (System.IO.DriveInfo d in di)
                {
                    _item = new clsGraphicListItem();
                    // Strips the trailing backslash for display only: "C:\" shows as "C:", while
                    // Path keeps "C:\".
                    _item.Text = d.Name.TrimEnd(new char[] { '\\' });
                    _item.Path = d.Name;
                    this.Items.Add(_item);
                }
            }
            catch (Exception) { }
            finally
            {
                _item = null;
            }

            #endregion
        }// PopulateListBox()

        private void DriveListBox_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            // Index is -1 when there is no item to paint, so nothing is drawn in that case.
            if (e.Index >= 0)
            {
                DrawDriveItem(e);//Not using sender
            }
        }// DriveListBox_DrawItem()

        private void DrawDriveItem(DrawItemEventArgs e)
        {
            Brush _fontColor;
            clsGraphicListItem _item = (clsGraphicListItem)this.Items[e.Index];

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            try
            {

                // Selected rows use white text to contrast with the highlight background that
                // DrawBackground paints.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    _fontColor = System.Drawing.Brushes.White;
                else
                    _fontColor = System.Drawing.Brushes.Black;

                e.DrawBackground();

                // The icon sits in a square ItemHeight pixels on each side. With ItemHeight 30 the
                // square spans X+2 to X+32, and the text starts at X+37.
                Rectangle _tempRect = new Rectangle(e.Bounds.X + 2, e.Bounds.Y, this.ItemHeight, this.ItemHeight);
                if (_item.ListIcon != null)
                    e.Graphics.DrawIcon(_item.ListIcon, _tempRect);
                e.Graphics.DrawString(_item.Text
                    , this.Font, _fontColor, _tempRect.Left + _tempRect.Width + 5, _tempRect.Y);
                if (this.SelectedIndex == e.Index)
                    e.DrawFocusRectangle();
            }
            catch (Exception) { }
            finally
            {
                _item = null;
            }

        }// DrawDriveItem() -- It draw the graphic component

        public string Path
        {
            get { return _sPath; }
            set 
            {
                string _sValue = value;
                clsGraphicListItem _item = null;

                // _sPath takes the new value even when no item matches, in which case the current
                // selection is left unchanged.
                _sPath = value;

                for(int i=0;i<Items.Count; i++)
                {
                    _item = (clsGraphicListItem)this.Items[i];
                    // A match requires the whole path to be equal, so "C:" does not select the
                    // item whose Path is "C:\".
                    if (_item.Path.CompareTo(_sValue) == 0)
                    {
                        // Changing the index runs the selection handler, which sets _sPath to the
                        // item's path and raises SelectedDrive_Changed if it has a subscriber.
                        SelectedIndex = i;
                        return;
                    }
                }
            }
        }
    }
}
