using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace ArtTouch
{
    /// <summary>
    /// FolderList
    /// </summary>
    public partial class FolderList : TreeView
    {
        #region members

        /// <summary>
        /// FolderListEventHandler
        /// </summary>
        /// <param name="SelectedPath">The selected path.</param>
        public delegate void FolderListEventHandler(string SelectedPath);

        /// <summary>
        /// Occurs when [selected path_ changed].
        /// </summary>
        public event FolderListEventHandler SelectedPath_Changed;

        private System.ComponentModel.IContainer components;
        private ImageList imageList1;
        private string m_rootPath = string.Empty;
        private string m_selectedPath = string.Empty;
        #endregion

        #region control wrangling

        /// <summary>
        /// Constructor
        /// </summary>
        public FolderList()
            : base()
        {
            this.components = new System.ComponentModel.Container();
            this.imageList1 = new ImageList(this.components);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new Size(24, 24);
            this.imageList1.TransparentColor = Color.Transparent;

            // tree browser events
            AfterSelect += new TreeViewEventHandler(OnAfterSelect);
            BeforeExpand += new TreeViewCancelEventHandler(OnBeforeExpand);


            // image list
            ImageList = imageList1;

            FullRowSelect = true;
            HideSelection = false;
            // GetEntryAssembly can be null, for example when hosted from unmanaged code; the
            // current directory is then used instead.
            System.Reflection.Assembly assemb = System.Reflection.Assembly.GetEntryAssembly();

            if (assemb == null)
                m_rootPath = Environment.CurrentDirectory;
            else
                m_rootPath = Directory.GetDirectoryRoot(assemb.Location);

            // Image 0 is the open folder and image 1 the closed one. Nodes are built with (1, 0),
            // so they show closed normally and open when selected.
            imageList1.Images.Add(IconReader.GetFolderIcon(IconReader.IconSize.Large, IconReader.FolderType.Open));
            imageList1.Images.Add(IconReader.GetFolderIcon(IconReader.IconSize.Large, IconReader.FolderType.Closed));
        }

        /// <summary>
        /// required dispose function
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #endregion


        #region properties

        /// <summary>
        /// Gets or sets the Initial path.
        /// </summary>
        public string InitialPath
        {
            get { return m_rootPath; }
            set
            {

                // Rebuilds only when the path changes. The comparison is case-sensitive, so "C:\"
                // and "c:\" still rebuild.
                if (string.Compare(value, m_rootPath) != 0)
                {
                    Nodes.Clear();
                    m_selectedPath = m_rootPath;
                    FillExplorer(value);
                }
                m_rootPath = value;
            }
        }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        public string Path
        {
            get { return m_selectedPath; }
            set
            {
                if (string.Compare(value, m_rootPath) != 0)
                {
                    Nodes.Clear();
                    m_selectedPath = m_rootPath;
                    FillExplorer(value);
                }
                m_rootPath = value;
                m_selectedPath = value;
                // Raised on every set, even when the value matches the current root.
                if (SelectedPath_Changed != null)
                    SelectedPath_Changed(m_rootPath);
            }
        }
        #endregion

        #region public functions

        /// <summary>
        /// Initialize the control
        /// </summary>
        public void Init()
        {
            Nodes.Clear();
            FillExplorer(m_rootPath);
        }

        #endregion

        #region private functions

        /// <summary>
        /// Loads the sub directories of a directory into the root node at the given index.
        /// </summary>
        /// <param name="imgIndex">Index of the root node.</param>
        /// <param name="parentDir">The parent dir.</param>
        private void LoadDir(int imgIndex, string parentDir)
        {
            if (!Directory.Exists(parentDir))
                return;

            // This call is outside the try block, so errors such as denied access reach the
            // caller.
            string[] subDirs = Directory.GetDirectories(parentDir);
            int cnt = subDirs.Length;
            string file = string.Empty;
            TreeNode subDir = null;

            try
            {
                for (int i = 0; i < cnt; i++)
                {
                    file = subDirs[i];

                    // Any path containing this text is skipped, wherever it appears and only with
                    // this exact casing.
                    if (file.IndexOf("System Volume Information") >= 0)
                        continue;

                    if (!Directory.Exists(parentDir))
                        continue;

                    // Tag keeps the full path with a trailing backslash and Text only the last
                    // segment: "C:\Data\Logs" gives Tag "C:\Data\Logs\" and Text "Logs". Name
                    // matches Text so the node can be found by key.
                    subDir = new TreeNode(file + @"\", 1, 0);
                    subDir.Tag = subDir.Text;
                    subDir.Text = System.IO.Path.GetFileName((subDir.Tag as string).TrimEnd('\\'));
                    subDir.Name = subDir.Text;

                    // imgIndex must name an existing root node; otherwise the exception is
                    // swallowed and the loop stops.
                    Nodes[imgIndex].Nodes.Add(subDir);
                }
            }
            catch { }
            finally
            {
                subDir = null;
            }
        }

        /// <summary>
        /// Fills the sub directories of each child node.
        /// </summary>
        /// <param name="parent">The parent.</param>
        private void FillChildren(TreeNode parent)
        {
            // The wait cursor is restored in finally even when filling fails.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The count is taken once, so nodes added to the parent during the loop are not
                // visited.
                int getCount = parent.Nodes.Count;

                for (int i = 0; i < getCount; i++)
                {
                    // Lets pending messages run between folders so the window stays responsive
                    // during long scans.
                    Application.DoEvents();
                    FillSubDir(parent.Nodes[i]);
                }
            }
            catch (Exception) { }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Fills the sub dir.
        /// </summary>
        /// <param name="parent">The parent.</param>
        private void FillSubDir(TreeNode parent)
        {
            // A non-string Tag gives null, and Directory.Exists(null) is false, so such nodes are
            // skipped.
            string dir = parent.Tag as string;

            TreeNode node = null;
            string[] strDirs;

            if (!Directory.Exists(dir))
                return;

            if (String.Compare(dir, "System Volume Information") == 0)
                return;

            if (String.Compare(dir, @"%userprofile%\SendTo") == 0)
                return;
            if (String.Compare(dir, "NetHood") == 0)
                return;

            // An unreadable folder, such as one with denied access, keeps the children added so
            // far.
            try
            {
                strDirs = Directory.GetDirectories(dir);
                int getCount = strDirs.Length;

                for (int i = 0; i < getCount; i++)
                {
                    node = new TreeNode(strDirs[i], 1, 0);
                    // Tags set here have no trailing backslash, unlike those from LoadDir;
                    // GetDirectories accepts both forms.
                    node.Tag = node.Text;
                    node.Text = System.IO.Path.GetFileName(node.Text.TrimEnd('\\'));
                    node.Name = node.Text;

                    parent.Nodes.Add(node);
                }
            }
            catch { }
            finally
            {
                node = null;
            }
        } // FillTreeView

        /// <summary>
        /// Called when [before expand].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TreeViewCancelEventArgs"/> instance containing the event data.</param>
        private void OnBeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
        } // OnBeforeExpand

        /// <summary>
        /// Called when [after select].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TreeViewEventArgs"/> instance containing the event data.</param>
        private void OnAfterSelect(object sender, TreeViewEventArgs e)
        {
            m_selectedPath = (string)e.Node.Tag;
            // Only childless nodes are scanned, so a folder with subfolders is listed once. An
            // empty folder is rescanned on each selection.
            if (e.Node.Nodes.Count == 0)
            {
                FillSubDir(e.Node);
            }
            if (SelectedPath_Changed != null)
                SelectedPath_Changed(m_selectedPath);
        } // OnAfterSelect

        /// <summary>
        /// Called when a node is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TreeNodeMouseClickEventArgs"/> instance containing the event data.</param>
        private void OnNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
        } // OnNodeMouseClick

        #endregion
    }
}
