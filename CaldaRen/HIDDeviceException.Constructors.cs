using System;

namespace CaldaRen
{
    public partial class HIDDeviceException
    {
        public HIDDeviceException(string strMessage) : base(strMessage)
        {
        }
    }
}
