/*
 * Provides a file-open dialog that defers to the DynFileDialog base when useTouch is set, and
 * otherwise shows a standard OpenFileDialog configured from this object's public fields. In the
 * standard path, the FileOk handler copies the chosen names and filter back into this object, then
 * raises this object's own FileOk so its handlers can still cancel. The public fields take their
 * defaults from one static OpenFileDialog shared by all instances.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ArtTouch
{
    public class OpenFileDialogTouch : DynFileDialog
    {
        /// <summary>
        /// Read only by the field initializers below, so each new instance starts with a stock
        /// dialog's default values.
        /// </summary>
        private static OpenFileDialog sysOpenFileDialog = new OpenFileDialog();
        /// <summary>
        /// Holds the system dialog only during a ShowDialog call; a new one is created and disposed
        /// on each call.
        /// </summary>
        private OpenFileDialog openFileDialog = null;
        public OpenFileDialogTouch()
            : base()
        { ;}

        public bool AddExtension = OpenFileDialogTouch.sysOpenFileDialog.AddExtension;

        public bool AutoUpgradeEnabled = OpenFileDialogTouch.sysOpenFileDialog.AutoUpgradeEnabled;

        public bool CheckFileExists = OpenFileDialogTouch.sysOpenFileDialog.CheckFileExists;

        public bool CheckPathExists = OpenFileDialogTouch.sysOpenFileDialog.CheckPathExists;

        public string DefaultExt = OpenFileDialogTouch.sysOpenFileDialog.DefaultExt;

        public bool DereferenceLinks = OpenFileDialogTouch.sysOpenFileDialog.DereferenceLinks;


        /// <summary>
        /// Filled by the FileOk handler; null until a file is accepted in the standard path, and
        /// left unchanged when the dialog is cancelled.
        /// </summary>
        private string[] fileNames;
        public new string[] FileNames
        {
            get 
            {
                if (useTouch)
                    return base.FileNames;
                else
                    return fileNames;
            }
        }

        public bool Multiselect = OpenFileDialogTouch.sysOpenFileDialog.Multiselect;

        public bool ReadOnlyChecked = OpenFileDialogTouch.sysOpenFileDialog.ReadOnlyChecked;

        public bool ShowHelp = OpenFileDialogTouch.sysOpenFileDialog.ShowHelp;

        public bool ShowReadOnly = OpenFileDialogTouch.sysOpenFileDialog.ShowReadOnly;

        public bool SupportMultiDottedExtensions = OpenFileDialogTouch.sysOpenFileDialog.SupportMultiDottedExtensions;

        public bool ValidateNames = OpenFileDialogTouch.sysOpenFileDialog.ValidateNames;

        public string Title = OpenFileDialogTouch.sysOpenFileDialog.Title;

        protected override void Dispose(bool disposing)
        {
            if (useTouch)
                base.Dispose(disposing);
        }

        public new DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        public new DialogResult ShowDialog(IWin32Window window)
        {
            // Touch mode calls the parameterless base ShowDialog, so window is not passed on.
            if (useTouch)
                return base.ShowDialog();

            openFileDialog = new OpenFileDialog();
            openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler((object sender, System.ComponentModel.CancelEventArgs e) =>
            {
                OpenFileDialog o = (OpenFileDialog)sender;
                   // Copied before this object's FileOk is raised, so its handlers see the chosen
                   // file names and filter.
                   FileName = o.FileName;
                   Filter = o.Filter;
                   FilterIndex = o.FilterIndex;
                   fileNames = o.FileNames;
                   e.Cancel = false;
                   CancelEventArgs ee = new CancelEventArgs();
                   // A handler cancelling the new CancelEventArgs keeps the system dialog open.
                   base.OnFileOk(ee);
                   e.Cancel = ee.Cancel;
               });


            // Settings are copied at show time, so changes to the public fields while the dialog
            // is open take effect only on the next call.
            openFileDialog.AddExtension = this.AddExtension;
            openFileDialog.AutoUpgradeEnabled = this.AutoUpgradeEnabled;
            openFileDialog.CheckFileExists = this.CheckFileExists;
            openFileDialog.CheckPathExists = this.CheckPathExists;
            openFileDialog.DefaultExt = this.DefaultExt;
            openFileDialog.DereferenceLinks = this.DereferenceLinks;
            openFileDialog.FileName = this.FileName;
            openFileDialog.Filter = this.Filter;
            openFileDialog.FilterIndex = this.FilterIndex;
            openFileDialog.InitialDirectory = this.InitialDirectory;
            openFileDialog.Multiselect = this.Multiselect;
            openFileDialog.ReadOnlyChecked = this.ReadOnlyChecked;
            openFileDialog.RestoreDirectory = this.RestoreDirectory;
            openFileDialog.ShowHelp = this.ShowHelp;
            openFileDialog.ShowReadOnly = this.ShowReadOnly;
            openFileDialog.Site = this.Site;
            openFileDialog.SupportMultiDottedExtensions = this.SupportMultiDottedExtensions;
            openFileDialog.Tag = this.Tag;
            openFileDialog.Title = this.Title;
            openFileDialog.ValidateNames = this.ValidateNames;

            DialogResult result = openFileDialog.ShowDialog(window);
            // Disposed once it closes; results were already copied in FileOk, and after a cancel
            // the earlier values remain.
            openFileDialog.Dispose();
            return result;
        }

    }
}
