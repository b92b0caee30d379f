/*
 * Stores a radius beside the ParaDragHelper base and announces each assignment through
 * RadiusChanged, carrying the value just set.
 */
using System;

namespace ArtDraw
{
    public class ParaDragRadius : ParaDragHelper
    {
        public event EventHandler<RadiusChangedEventArgs> RadiusChanged;

        public class RadiusChangedEventArgs : EventArgs
        {
            public double NewRadius { get; set; }
        }

        public delegate void RadiusChangedEventHandler(object sender, RadiusChangedEventArgs e);
        protected virtual void OnRadiusChanged(RadiusChangedEventArgs e)
        {
            // Skips raising when no handler is attached; invoking a null delegate throws.
            if (RadiusChanged != null)
                RadiusChanged(this, e);
        }

        private double _Radius;
        public double Radius
        {
            get { return _Radius; }
            set
            {
                _Radius = value;
                // Fires after storing, so handlers reading Radius see the new value.
                OnRadiusChanged(new RadiusChangedEventArgs { NewRadius = value });
            }
        }
    }
}
