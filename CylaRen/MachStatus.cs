namespace CylaRen
{
    /// <summary>
    /// Numbers of status replies MachController.WaitForStatus waits for.
    /// </summary>
    public static class MachStatus
    {
        /// <summary>
        /// A reply trails the machine by one poll, so the third reply after a command is the first
        /// that shows the machine settled (as LiftTop and GoHome wait).
        /// </summary>
        public const int IDLE = 3;
    }
}
