namespace DalveRen.Properties
{
    /// <summary>The command names FormDalveRen.Execute compares its (upper-cased) parameter with.</summary>
    internal sealed partial class Settings
    {
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ATPDXF")]
        public string CommandATPDxf
        {
            get { return ((string)(this["CommandATPDxf"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("KEYBOARD")]
        public string CommandKeyboard
        {
            get { return ((string)(this["CommandKeyboard"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CANCEL")]
        public string CommandCancel
        {
            get { return ((string)(this["CommandCancel"])); }
        }
    }
}
