/*
 * Holds a single public time delta that starts at 0.0.
 */
namespace ArtControlLibrary.DisplayComponent.DXTiming
{
    public class TimerType
    {
        public double m_TimeDelta;

    public TimerType()
        { m_TimeDelta = 0.0; }

    }
}
