/*
 * Shows a file-open dialog in one of two ways, chosen by DynFileDialog.useTouch at the time
 * ShowDialog is called. In standard mode, each call builds a fresh OpenFileDialog, copies this
 * object's settings into it, and copies the chosen files back from its FileOk event. In touch
 * mode, the base class's own dialog is shown after its file list's selection mode is matched to
 * Multiselect. FileNames reads from whichever source the current mode uses.
 */
using System;
using ArtTouch.Properties;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace ArtTouch
{
    /// <summary>
    /// Open file dialog that shows either the standard or the touch dialog
    /// </summary>
    public class OpenFileDialogTouch : ArtTouch.DynFileDialog
    {
        /// <summary>
        /// This shared instance is only read while each object's fields are initialized, so new
        /// objects start with the standard dialog's defaults.
        /// </summary>
        static private OpenFileDialog m_dialog = new OpenFileDialog();
        public bool AddExtension = m_dialog.AddExtension;
        public bool AutoUpgradeEnabled = m_dialog.AutoUpgradeEnabled;
        public bool CheckFileExists = m_dialog.CheckFileExists;
        public bool CheckPathExists = m_dialog.CheckPathExists;
        public string DefaultExt = m_dialog.DefaultExt;
        public bool DereferenceLinks = m_dialog.DereferenceLinks;
        public bool Multiselect = m_dialog.Multiselect;
        public bool ReadOnlyChecked = m_dialog.ReadOnlyChecked;
        public bool ShowHelp = m_dialog.ShowHelp;
        public bool ShowReadOnly = m_dialog.ShowReadOnly;
        public bool SupportMultiDottedExtensions = m_dialog.SupportMultiDottedExtensions;
        public bool ValidateNames = m_dialog.ValidateNames;
        public string Title = m_dialog.Title;

        /// <summary>
        /// Created and disposed inside each standard-mode ShowDialog call.
        /// </summary>
        OpenFileDialog opend;
        /// <summary>
        /// Filled only by the standard dialog's FileOk handler. It stays null until a file is
        /// accepted.
        /// </summary>
        string[] _FileNames;

        /// <summary>
        /// Gets the file names of all selected files in the dialog box.
        /// </summary>
        public string[] FileNames
        {
            get
            {
                if (DynFileDialog.useTouch)
                    return base.FileNames; 
                else
                    return this._FileNames;
            }
        }

        /// <summary>
        /// Releases resources when the touch dialog is used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // In standard mode, base disposal is not called. The standard dialog is already
            // disposed at the end of ShowDialog.
            if (DynFileDialog.useTouch)
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Runs a common dialog box with a default owner.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        /// <summary>
        /// Runs a common dialog box with the specified owner.
        /// </summary>
        public new DialogResult ShowDialog(IWin32Window window)
        {
            if (DynFileDialog.useTouch == false)
            {
                this.opend = new OpenFileDialog();

                // The results are copied before this object's own OnFileOk is raised, so its
                // handlers see the new FileName and FileNames. Their Cancel value is passed back,
                // so a handler can keep the standard dialog open.
                this.opend.FileOk += new CancelEventHandler((obj, e) =>
                {
                    OpenFileDialog o = (OpenFileDialog)obj;
                    this.FileName = o.FileName;
                    this.Filter = o.Filter;
                    this.FilterIndex = o.FilterIndex;
                    this._FileNames = o.FileNames;
                    e.Cancel = false;
                    CancelEventArgs ee = new CancelEventArgs(false);
                    this.OnFileOk(ee);
                    e.Cancel = ee.Cancel;
                });

                // Help requests from the standard dialog are passed on as this object's
                // HelpRequested, with a zero point.
                this.opend.HelpRequest += new EventHandler((obj, e) =>
                {
                    HelpEventArgs ee = new HelpEventArgs(new Point(0, 0));
                    base.OnHelpRequested(ee);
                });


                // set defaults
                this.opend.AddExtension = this.AddExtension;
                this.opend.AutoUpgradeEnabled = this.AutoUpgradeEnabled;
                this.opend.CheckFileExists = this.CheckFileExists;
                this.opend.CheckPathExists = this.CheckPathExists;
                this.opend.DefaultExt = this.DefaultExt;
                this.opend.DereferenceLinks = this.DereferenceLinks;
                // Only the file name part is kept. For example, "C:\Art\a.png" becomes "a.png",
                // and the folder comes from InitialDirectory instead.
                this.opend.FileName = String.IsNullOrEmpty(Path.GetFileName(this.FileName)) == true ? string.Empty : Path.GetFileName(this.FileName);
                this.opend.Filter = this.Filter;
                this.opend.FilterIndex = this.FilterIndex;
                this.opend.InitialDirectory = InitialDirectory;
                this.opend.Multiselect = this.Multiselect;
                this.opend.ReadOnlyChecked = this.ReadOnlyChecked;
                this.opend.RestoreDirectory = this.RestoreDirectory;
                this.opend.ShowHelp = this.ShowHelp;
                this.opend.ShowReadOnly = this.ShowReadOnly;
                this.opend.Site = base.Site;
                this.opend.SupportMultiDottedExtensions = this.SupportMultiDottedExtensions;
                this.opend.Tag = base.Tag;
                this.opend.Title = this.Title;
                this.opend.ValidateNames = this.ValidateNames;

                DialogResult dr = this.opend.ShowDialog(window);
                // The results were already copied in FileOk, so disposing here loses nothing the
                // caller reads.
                this.opend.Dispose();
                return dr;
            }
            else
            {
                // Multiselect becomes MultiExtended on the touch file list, which allows several
                // files to be picked there.
                if (Multiselect)
                    FileListView.SelectionMode = SelectionMode.MultiExtended;
                else
                    FileListView.SelectionMode = SelectionMode.One;

                return base.ShowDialog();
            }
        }
    }
}
