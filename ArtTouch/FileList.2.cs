/*
 * Lists the files of one folder in an owner-drawn ListBox, each row showing a 24-pixel icon and a
 * name. Setting Path or Filter calls refreshFiles, which collects the matches for every
 * semicolon-separated pattern, sorts the full paths and wraps each one in a FileInformation item.
 * Icons are cached per file extension in a list kept for the control's lifetime, so an extension
 * already cached is not looked up again. fileList_DrawItem paints the rows, and SelectedFileInfo
 * and FileInfo cast items back to FileInformation.
 */
using System;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace ArtTouch
{
    public class FileList : ListBox
    {
        private string filter;
        /// <summary>
        /// Patterns split from the filter string; null until setFilter first runs, and until then
        /// refreshFiles adds nothing.
        /// </summary>
        private List<String> filters;
        private string path = String.Empty;
        /// <summary>
        /// Extension-to-icon cache shared by every refresh and never cleared, so changing folders
        /// reuses icons already looked up.
        /// </summary>
        List<KeyValuePair<string, System.Drawing.Icon>> icons =
          new List<KeyValuePair<string, System.Drawing.Icon>>();
        private System.ComponentModel.Container components = null;
        public FileList()
        {
            add_DrawItem();
            DrawMode = DrawMode.OwnerDrawVariable;
            ItemHeight = 24;
        }

        public string Filter
        {
            get
            {
                return filter;
            }
            set
            {
                filter = value;
                // A null value is stored but leaves the previous pattern list and the listed items
                // in place.
                if (value != null)
                {
                    setFilter(value);
                }
            }
        }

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

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void add_DrawItem()
        {
            this.DrawItem += new DrawItemEventHandler(fileList_DrawItem);
        }
        #endregion

        public FileInformation SelectedFileInfo()
        {
            if (this.SelectedIndex < 0)
                return null;

            return (FileInformation)this.SelectedItem;
        }
        public FileInformation FileInfo(int index)
        {
            // Only indices past the end give null; a negative index reaches the Items indexer,
            // which throws.
            if (index > this.Items.Count - 1)
                return null;

            return (FileInformation)this.Items[index];
        }

        public string Path
        {
            get
            {
                return path;
            }

            set
            {
                path = value;
                // Appends a backslash when the last character is not one: "C:\Pics" becomes
                // "C:\Pics\", while "C:\Pics\" and an empty string stay as they are.
                if (path.Length > 0)
                {
                    if (path.LastIndexOf("\\") < path.Length - 1)
                    {
                        path += "\\";
                    }
                }
                // Every assignment reloads the list, even when the value is unchanged.
                refreshFiles();
            }
        }

        public void Init()
        {
        }

        public void setFilter(string Filter)
        {
            if (filters != null)
            {
                filters.Clear();
            }

            // A new list is built on every call; "*.jpg;*.png" splits into the two patterns
            // "*.jpg" and "*.png".
            filters = new List<string>();

            foreach (string s in Filter.Split(new char[] { ';' }))
            {
                filters.Add(s);
            }

            refreshFiles();
        }

        private void refreshFiles()
        {
            // Clearing first means an empty path, a null pattern list or a failing directory read
            // all leave the control empty, since the empty catch below swallows the exception.
            this.Items.Clear();
            this.ItemHeight = 28;

            if (path.Length == 0)
                return;

            FileInformation qualifyingFile = null;

            try
            {
                List<String> qualifyingFiles = new List<string>();

                // A file matching two patterns is added once per pattern, so overlapping patterns
                // list it twice.
                foreach (string filterItem in filters)
                {
                    /// insert collected files into the front of the files
                    qualifyingFiles.InsertRange(0, Directory.GetFiles(path, filterItem));
                }

                ///now sort based on filename
                qualifyingFiles.Sort();

                for (int i = 0; i < (qualifyingFiles.Count); i++)
                {
                    qualifyingFile = new FileInformation();
                    qualifyingFile.FilePath = (qualifyingFiles[i]);
                    qualifyingFile.Text = qualifyingFile.ShortFileName;

                    // Find returns a default pair when no entry matches, and its null Value is how
                    // a cache miss is detected.
                    var icon = icons.Find(x =>  x.Key == qualifyingFile.FileExtension ).Value;

                    if (icon == null)
                    {
                        icon = qualifyingFile.AssociatedLargeIcon;
                        icons.Add(new KeyValuePair<string, System.Drawing.Icon>(
                            qualifyingFile.FileExtension, 
                            icon));
                    }

                    qualifyingFile.DisplayIcon = icon;

                    this.Items.Add(qualifyingFile);
                }
            }
            catch 
            {
                
            }
            finally
            {
                qualifyingFile = null;
            }
        }

        private void fileList_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Indices outside the current item range are ignored rather than used to index Items.
            if (e.Index < 0)
                return;

            DrawItemEventArgs ee = e;
            if (ee.Index >= this.Items.Count)
                return;

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            FileInformation fi = (FileInformation)this.Items[ee.Index];

            // Any drawing failure, such as a null DisplayIcon passed to DrawIcon, is swallowed,
            // leaving that row with only its background.
            try
            {
                // Selected rows get white text over the highlight that DrawBackground paints;
                // other rows get black.
                Brush fontBrush = (ee.State & DrawItemState.Selected) == DrawItemState.Selected ? Brushes.White : Brushes.Black;
                ee.DrawBackground();
                Rectangle r = ee.Bounds;
                // The icon box sits 1 pixel inside the row's top-left corner: with Bounds at (0,
                // 28) it spans (1, 29) to (25, 53), and the text starts at x = 1 + 24 + 5 = 30, y
                // = 31.
                Rectangle newRectImage = new Rectangle(r.X + 1, ee.Bounds.Y + 1, 24, 24);

                // Draw the icon represented by the item.  
                ee.Graphics.DrawIcon(fi.DisplayIcon, newRectImage);

                // Draw the item text. 
                ee.Graphics.DrawString(fi.Text, Font,
                    fontBrush, newRectImage.Left + newRectImage.Width + 5, newRectImage.Y + 2);

                // The focus rectangle is drawn only on the row that is currently selected.
                if (this.SelectedIndex == ee.Index)
                {
                    ee.DrawFocusRectangle();
                }

            }
            catch (Exception )
            {
            }
            finally
            {
                fi = null;
            }
        }
    }
}
