namespace CylaRen
{
    public partial class DynImportV3
    {
        /// <summary>
        /// The Access (.mdb) files of the older machine are opened through the Jet 4.0 OLE DB
        /// provider: this text, the file's path, then SECURITYINFO.
        /// </summary>
        private const string MDBCONNECTIONSTRING = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=";

        private const string SECURITYINFO = ";Persist Security Info=False";
    }
}
