/*
 * Carries a boolean result and an untyped export dialog object. Both are set in the constructor
 * and can only be read afterwards.
 */
namespace ArtManagedLibrary
{
    public class ResultParameters
    {
        public ResultParameters(bool val, object dlgExportDialog)
        {
            boolval = val;
            objDlg = dlgExportDialog;
        }

        public bool RetVal
        {
            get { return boolval; }
        }
        public object ExportDialog
        {
            get { return objDlg; }
        }
        
        private object objDlg;
        private bool boolval;



    }
}
