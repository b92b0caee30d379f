/*
 * A save dialog that has two modes. When useTouch is set, the inherited touch dialog is used.
 * Otherwise the public option fields are copied onto a new standard SaveFileDialog, which is shown
 * and then disposed. Its FileOk handler copies the chosen file name, filter and file names back
 * while the dialog is still open. FileNames then returns the inherited list or that captured copy,
 * depending on the mode.
 */
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace ArtTouch
{
    public partial class SaveFileDialogTouch : DynFileDialog
    {
        /// <summary>
        /// Shared by all instances and used only to give the option fields below their standard
        /// default values.
        /// </summary>
        static SaveFileDialog saveFileDialog = new SaveFileDialog();

        public bool AddExtension = saveFileDialog.AddExtension;
        public bool AutoUpgradeEnabled = saveFileDialog.AutoUpgradeEnabled;
        public bool CheckFileExists = saveFileDialog.CheckFileExists;
        public bool CheckPathExists = saveFileDialog.CheckPathExists;
        public string DefaultExt = saveFileDialog.DefaultExt;
        public bool DereferenceLinks = saveFileDialog.DereferenceLinks;
        public bool ShowHelp = saveFileDialog.ShowHelp;
        public bool SupportMultiDottedExtensions = saveFileDialog.SupportMultiDottedExtensions;
        public bool ValidateNames = saveFileDialog.ValidateNames;
        public string Title = saveFileDialog.Title;
        public bool OverwritePrimpt;
        public bool OverwritePrompt = saveFileDialog.OverwritePrompt;
        private SaveFileDialog dialog;

        public SaveFileDialogTouch()
        {
            // Sets the inherited isOpenDialog flag to false.
            isOpenDialog = false;
        }
        /// <summary>
        /// In standard mode, this returns the copy taken in dialog_FileOk, which stays null until a
        /// file has been confirmed.
        /// </summary>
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
        private string[] fileNames;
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
            if (useTouch)
            {
                return base.ShowDialog();
            }
            else
            {
                // A new dialog is made for each call, and each option is copied from this object's
                // fields and inherited properties before it is shown.
                dialog = new SaveFileDialog();
                //设置自定义属性
                dialog.FileOk += new System.ComponentModel.CancelEventHandler(dialog_FileOk);
                dialog.OverwritePrompt = OverwritePrompt;
                dialog.AddExtension = AddExtension;
                dialog.AutoUpgradeEnabled = AutoUpgradeEnabled;
                dialog.CheckFileExists = CheckFileExists;
                dialog.CheckPathExists = CheckPathExists;
                dialog.DefaultExt = DefaultExt;
                dialog.DereferenceLinks = DereferenceLinks;
                dialog.FileName = FileName;
                dialog.Filter = Filter;
                dialog.FilterIndex = FilterIndex;
                dialog.InitialDirectory = InitialDirectory;
                dialog.RestoreDirectory = RestoreDirectory;
                dialog.ShowHelp = ShowHelp;
                // The Site and Tag values are passed through as they stand.
                dialog.Site = this.Site;
                dialog.SupportMultiDottedExtensions = SupportMultiDottedExtensions;
                dialog.Tag = this.Tag;
                dialog.Title = Title;
                dialog.ValidateNames = ValidateNames;
                var result = dialog.ShowDialog(window);
                // Disposed right after it closes. Results have already been copied in
                // dialog_FileOk, so they remain readable.
                dialog.Dispose();
                return result;
            }
        }

        /// <summary>
        /// Copies the results back while the standard dialog is still open, then raises this
        /// object's own FileOk with separate args. Its Cancel value is passed back, so a handler
        /// can keep the standard dialog open.
        /// </summary>
        void dialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SaveFileDialog dialog = (SaveFileDialog)sender;
            this.FileName = dialog.FileName;
            Filter = dialog.Filter;
            FilterIndex = dialog.FilterIndex;
            fileNames = dialog.FileNames;
            e.Cancel = false;
            var sfe = new System.ComponentModel.CancelEventArgs(false); ;
            OnFileOk(sfe);
            e.Cancel = sfe.Cancel;
        }
    }
}
