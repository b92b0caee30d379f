#pragma warning disable 1591

namespace CylaRen
{
    /// <summary>
    /// Members count up from StartJob = 0 in declared order, so AfterLift is 9 and EStopTriggered
    /// is 11.
    /// </summary>
    public enum JobEvent
    {
        // Below are event which may occur on the controller running
        // a layout
        StartJob = 0,
        /// <summary>
        /// Inserting a member here renumbers every later event.
        /// </summary>
        BeforeLoad,         // Before the load sequence
        AfterLoad,          // Just finished the load sequence
        StartRapid,         // Start a rapid feed before a shape
        EndRapid,           // Start normal FFD
        BottomOfPlunge,     // Made it to plunge
        StartShape,         // Start of shape
        EndShape,           // End of shape
        BeforeLift,         // Prepare to lift knife
        AfterLift,          // Just finished the lift sequence
        // Below events may occur in any state
        EndJob,             // Job complete or stopped
        EStopTriggered,     // EStop is triggered
    }
}
