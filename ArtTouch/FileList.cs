/*
 * Lists the files of one directory that match a set of semicolon-separated wildcard patterns, and
 * draws each file with its shell icon beside its short name. Setting Path or Filter rebuilds the
 * list through FillList, so the list only fills once both a path and a filter have been given.
 * Icons are looked up once per file extension and kept in a cache that lasts for the control's
 * lifetime. Each item is a FileInformation, and the DrawItem handler renders these items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Drawing.Drawing2D;

namespace ArtTouch
{
    /// <summary>
    /// FileList displays files and icons for the selected path and filter types
    /// </summary>
    public class FileList : ListBox
    {
        private Container components;
        private string m_fileFilter;
        private string m_path = string.Empty;
        private List<string> m_filters;
        private List<KeyValuePair<string, Icon>> m_dspFileImages = new List<KeyValuePair<string, Icon>>();

        /// <summary>
        /// Constructor
        /// </summary>
        public FileList()
        {
            this.components = new System.ComponentModel.Container();

            DrawMode = DrawMode.OwnerDrawVariable;
            this.ItemHeight = 24;

            // Index is -1 when the list is drawn with no items, so that call is skipped rather
            // than indexing Items.
            DrawItem += ((source, e) => { if (e.Index >= 0) { MyDrawItem(e); } });
        }

        /// <summary>
        /// Gets or sets the filter string for the file list
        /// </summary>
        public string Filter
        {
            get { return m_fileFilter; }
            set
            {
                m_fileFilter = value;
                if (value != null)
                    setFilter(value);
            }
        }

        #region control wrangling

        /// <summary>
        ///  required dispose function
        ///  Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        #region public functions

        /// <summary>
        /// Get the SelectedFileInfo
        /// </summary>
        public FileInformation SelectedFileInfo()
        {
            // With nothing selected this returns null instead of casting a missing item.
            if (SelectedIndex < 0)
                return null;
            return (FileInformation)SelectedItem;
        }

        /// <summary>
        /// Gets the file information at the given index
        /// </summary>
        /// <param name="index">Index of the item</param>
        public FileInformation FileInfo(int index)
        {
            // An index past the last item gives null rather than an exception.
            if (index > Items.Count - 1)
                return null;
            return (FileInformation)Items[index];
        }
        /// <summary>
        /// Path
        /// </summary>
        public string Path
        {
            get { return m_path; }
            set
            {
                // A null path falls back to the application's startup folder.
                if (value == null)
                    value = Application.StartupPath;

                m_path = value;
                // fix path for trailing \
                if (m_path.Length > 0)
                {
                    // A backslash is appended unless the path already ends with one. For example,
                    // "C:\Art" has its last backslash at 2, which is less than 5, so it becomes
                    // "C:\Art\". "C:\Art\" has its last at 6, which equals 6, so it is left alone.
                    if (m_path.LastIndexOf(@"\") < m_path.Length - 1)
                        m_path += @"\";
                }
                FillList();
            }
        }

        /// <summary>
        /// Initialize the view
        /// </summary>
        public void Init()
        {
        }

        /// <summary>
        /// Set the current file filter for the file list
        /// </summary>
        public void setFilter(string Filter) 
        {
            if (m_filters != null)
                m_filters.Clear();

            m_filters = new List<string>();
            // "*.png;*.jpg" becomes two patterns, each searched separately in FillList.
            string[] filters = Filter.Split(new char[] { ';' });

            foreach (string nFilter in filters)
                this.m_filters.Add(nFilter);

            FillList();
        }

        #endregion

        #region private functions

        /// <summary>
        /// Fills the list
        /// </summary>
        private void FillList()
        {
            Items.Clear();
            this.ItemHeight = 28;

            // An empty path leaves the list cleared and searches nothing.
            if (m_path.Length == 0)
                return;

            FileInformation fi = null;
            // Any exception here, including one for filters that were never set, is swallowed, so
            // the list keeps whatever items were added before the failure.
            try
            {
                List<string> files = new List<string>();

                foreach (string filter in m_filters)
                {
                    if (Directory.Exists(this.m_path))
                        files.InsertRange(0, Directory.GetFiles(this.m_path, filter));
                }
                files.Sort();
                for (int i = 0; i < files.Count; i++)
                {
                    fi = new FileInformation();
                    fi.FilePath = files[i];
                    fi.Text = fi.ShortFileName;

                    // Find returns a default pair with a null Value when the extension is not
                    // cached yet, so a null icon here means "look it up".
                    Icon image = m_dspFileImages.Find(delegate(KeyValuePair<string, Icon> pair) { return pair.Key == fi.FileExtension; }).Value;

                    if (image == null)
                    {
                        image = fi.AssociatedLargeIcon;
                        m_dspFileImages.Add(new KeyValuePair<string, Icon>(fi.FileExtension, image));
                    }
                    fi.DisplayIcon = image;
                    Items.Add(fi);
                }
            }
            catch { }
            finally
            {
                fi = null;
            }
        }

        /// <summary>
        /// MyDrawItem
        /// </summary>
        private void MyDrawItem(DrawItemEventArgs e)
        {
            if (e.Index >= Items.Count)
                return;

            Brush brush;

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            FileInformation fi = (FileInformation)Items[e.Index];

            try
            {
                // Selected rows draw white text on the highlight background that DrawBackground
                // paints. Other rows draw black text.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    brush = Brushes.White;
                }
                else
                {
                    brush = Brushes.Black;
                }
                    
                e.DrawBackground();

                // The icon is 24x24, inset by 1 pixel. With Bounds.X = 0 the icon spans 1 to 25,
                // and the text starts at 1 + 24 + 5 = 30, two pixels below the icon's top.
                Rectangle rect = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, 24, 24);
                e.Graphics.DrawIcon(fi.DisplayIcon, rect);
                e.Graphics.DrawString(fi.Text, this.Font, brush, rect.Left + rect.Width + 5, rect.Y + 2);

                if (this.SelectedIndex == e.Index)
                    e.DrawFocusRectangle();
            }
            catch (Exception) { }
            finally
            {
                fi = null;
            }
        }

        #endregion
    }
}
