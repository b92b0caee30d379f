/*
 * Shows a folder tree whose nodes keep their full directory path in Tag and show only the folder
 * name. The constructor loads open and closed folder icons into a 24-pixel ImageList and picks a
 * starting root. Init, and the InitialPath and Path setters when the value changes, clear the tree
 * and hand a path to expandNodes. Children load lazily: selecting a node that has none reads its
 * subdirectories, and SelectedPath_Changed then reports the path. The fields path and initialPath
 * are shared state that both setters and the selection handler overwrite.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ArtTouch
{
    public partial class FolderList : TreeView
    {
        private System.ComponentModel.IContainer components;
        private ImageList imageList;

        public FolderList()
        {
            InitializeComponent();

            this.ImageList = imageList;
            this.FullRowSelect = true;
            // Keeps the selected node highlighted when the tree loses focus.
            this.HideSelection = false;

            System.Reflection.Assembly entryAssm = System.Reflection.Assembly.GetEntryAssembly();
            // Without an entry assembly the current directory is the start; otherwise it is the
            // drive root of the executable, e.g. "C:\" for one under "C:\Apps".
            if (entryAssm == null)
            {
                initialPath = System.Environment.CurrentDirectory;
            }
            else
            {
                initialPath = Directory.GetDirectoryRoot(entryAssm.Location);
            }

            // Image index 0 is the open folder and index 1 the closed one; nodes are made with
            // imageIndex 1 and selectedImageIndex 0, so the selected folder shows as open.
            imageList.Images.Add(IconReader.GetFolderIcon(IconReader.IconSize.Large, IconReader.FolderType.Open));
            imageList.Images.Add(IconReader.GetFolderIcon(IconReader.IconSize.Large, IconReader.FolderType.Closed));
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(24, 24);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.AfterSelect += new TreeViewEventHandler(FolderList_AfterSelect);
            this.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(FolderList_BeforeExpand);

        }
        #endregion

        #region easypublic events
        public delegate void FolderListEventHandler(string SelectedPath);

        /// <summary>
        /// Raised with the new path after a node is selected and on every Path assignment.
        /// </summary>
        public event FolderListEventHandler SelectedPath_Changed;
        #endregion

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

        /////////////////////////////////////////////////////////////////////////////////////////
        private string initialPath = String.Empty;
        public string InitialPath
        {
            get
            {
                return initialPath;
            }

            set
            {
                // string.Compare is case-sensitive, so a path differing only in letter case still
                // rebuilds the tree; an equal value keeps the existing nodes.
                if (string.Compare(value, initialPath) != 0)
                {
                    Nodes.Clear();
                    // path holds the previous root while expandNodes runs, and unlike the Path
                    // setter this one leaves it there afterwards.
                    path = initialPath;
                    expandNodes(value);
                }
                initialPath = value;
            }
        }


        private string path = String.Empty;
        public string Path
        {
            get
            {
                return path;
            }

            set
            {
                // Compared against initialPath rather than the current path, so assigning the root
                // value again does not rebuild the tree.
                if (string.Compare(value, initialPath) != 0)
                {
                    Nodes.Clear();
                    path = initialPath;
                    expandNodes(value);
                }
                // Setting Path also moves InitialPath, and the event fires even when the value was
                // unchanged.
                initialPath = value;
                path = value;
                if (SelectedPath_Changed != null)
                {
                    SelectedPath_Changed(initialPath);
                }
            }
        }

        public void Init()
        {
            Nodes.Clear();
            expandNodes(initialPath);
        }
        private void getSubDirectories(int index, string path)
        {
            // Read outside the try, so a missing or unreadable folder throws to the caller; only
            // failures while adding nodes are swallowed.
            string[] subDirectoryEntries = Directory.GetDirectories(path);
            int cnt = subDirectoryEntries.Length;
            string subdirectory = String.Empty;
            TreeNode node = null;

            try
            {
                for (int i = 0; i < cnt; i++)
                {
                    subdirectory = subDirectoryEntries[i];
                    // Skips any entry whose full path contains "Recycle" anywhere, matched
                    // case-sensitively, such as "C:\$Recycle.Bin".
                    if (subdirectory.IndexOf("Recycle") < 0)
                    {
                        if (Directory.Exists(path))
                        {
                            // Tag keeps the full path plus a trailing backslash, e.g.
                            // "C:\Pics\2020\", and Text becomes "2020" once that backslash is
                            // trimmed; nodes go under the top-level node at index.
                            node = new TreeNode(subdirectory + "\\", 1, 0);
                            node.Tag = node.Text;
                            node.Text = System.IO.Path.GetFileName((node.Tag as string).TrimEnd('\\'));
                            node.Name = node.Text;
                            Nodes[index].Nodes.Add(node);
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                node = null;
            }
        }

        private void expandChildNodes(TreeNode node)
        {
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The count is read once; expanding a child adds grandchildren rather than
                // siblings, so the bound stays valid.
                int noOfChildNodes = node.Nodes.Count;
                for (int nodeCnt = 0; nodeCnt < noOfChildNodes; nodeCnt++)
                {
                    UiPump.DoEvents();
                    expandNodes(node.Nodes[nodeCnt]);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Restored in finally so the wait cursor does not remain after a failure.
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        private void FolderList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            path = (String)e.Node.Tag;

            // Subdirectories load only for a node without children, so a folder that has none is
            // read again on each selection.
            if (e.Node.Nodes.Count == 0)
            {
                expandNodes(e.Node);
            }
            if (this.SelectedPath_Changed != null)
            {
                this.SelectedPath_Changed(this.path);
            }

        }
        void FolderList_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
        }
        private void FolderList_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
        }
        private void expandNodes(TreeNode node)
        {
            String path = node.Tag as string;
            // Directory.Exists returns false for a null Tag or a missing folder, which ends the
            // call without adding nodes.
            if (!Directory.Exists(path))
                return;

            if (String.Compare(path, "Recycle") == 0)
                return;
            if (String.Compare(path, "Recycled") == 0)
                return;
            if (String.Compare(path, "System Volume Information") == 0)
                return;

            TreeNode childNode = null;
            // A failure partway through keeps the children already added and drops the rest
            // silently.
            try
            {
                string[] subDirectoryEntries = Directory.GetDirectories(path);
                foreach (string subdirectory in subDirectoryEntries)
                {
                    childNode = new TreeNode(subdirectory, 1, 0);
                    // Here Tag is the path exactly as Directory.GetDirectories returned it,
                    // without the trailing backslash that getSubDirectories appends.
                    childNode.Tag = childNode.Text;
                    childNode.Text = System.IO.Path.GetFileName((childNode.Tag as string).TrimEnd('\\'));
                    childNode.Name = childNode.Text;
                    node.Nodes.Add(childNode);
                }
            }
            catch
            {
            }
            finally
            {
                childNode = null;
            }
        }
    }
}
