using System.Windows.Forms;

namespace ArtTouch
{
    public partial class FolderList
    {
        /// <summary>
        /// Builds the tree for a path: one root node for the path itself (Tag = the path), with its
        /// sub directories loaded below it, expanded.
        /// </summary>
        /// <param name="path">The path shown at the root.</param>
        private void FillExplorer(string path)
        {
            Nodes.Clear();
            if (string.IsNullOrEmpty(path))
                return;

            TreeNode root = new TreeNode(path, 0, 0);
            root.Tag = path;
            root.Name = path;
            Nodes.Add(root);

            LoadDir(0, path);
            root.Expand();
        }
    }
}
