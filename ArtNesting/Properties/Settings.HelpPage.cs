namespace ArtNesting.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// The help file the strategy editor opens on F1.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ToolShop.chm")]
        public string HelpPageLocation
        {
            get { return ((string)(this["HelpPageLocation"])); }
            set { this["HelpPageLocation"] = value; }
        }
    }
}
