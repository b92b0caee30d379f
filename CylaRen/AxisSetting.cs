/*
 * Holds a minimum and maximum axis position; nothing enforces their order.
 */
using CydeDor;

namespace CylaRen
{
    public class AxisSetting
    {
        public double MinPos;
        public double MaxPos;
    }
}
