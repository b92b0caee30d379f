namespace CylaRen
{
    /// <summary>
    /// Macro text of the command parser.
    /// </summary>
    public static class ArtMacro
    {
        /// <summary>
        /// Prefix of a parser line whose rest goes to the controller's program buffer
        /// (MachController.SendCode) instead of straight to the controller.
        /// </summary>
        public const string CodeBlock = "CODE ";
    }
}
