/*
 * Left, middle and right buttons numbered zero to two; Left is the default.
 */
namespace CaldaRen.EventManagers
{
    public enum MouseSimulatorButtons
    {
        Left = 0,
        Middle = 1,
        Right = 2
    }
}
