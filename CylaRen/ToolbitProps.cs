namespace CylaRen
{
    /// <summary>
    /// Names of the tool-changer tool properties read through Tool.getTSToolProperty.
    /// </summary>
    public static class ToolbitProps
    {
        public const string ToolName = "ToolName";
    }
}
