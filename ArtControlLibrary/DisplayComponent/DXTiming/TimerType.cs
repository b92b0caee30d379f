namespace ArtControlLibrary.DisplayComponent.DXTiming
{
    public class TimerType
    {
        public double m_TimeDelta;
        //The time since the last loop

        public TimerType()
        {
            // Starts at zero, so the first loop sees no elapsed time.
            m_TimeDelta = 0.0;
        }
    }
}
