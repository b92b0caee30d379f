/*
 * Tab control that can hide its tab headers at run time by handling one window message itself; the
 * ShowTabHeaders flag decides whether that message is answered here or passed on to the standard
 * control.
 */
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;

namespace CylaRen
{
	public class TabControlEx : TabControl
	{
        private bool showTabHeaders = true;

        [DefaultValue(true)]
        [Description("Gets or sets a value indicating whether the tab headers should be drawn")]
        public bool ShowTabHeaders
		{
			get
			{
				return showTabHeaders;
			}
			set
			{
				showTabHeaders = value;
			}
		}


        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            // While headers are shown, every message reaches the base control unchanged.
            if (!showTabHeaders)
            {
                // In the designer the message still goes to the base control; at run time it is
                // answered with 1 and the base never sees it.
                if (m.Msg == 4904 && !DesignMode)
                {
                    m.Result = new System.IntPtr(1);
                    return;
                }
            }
            base.WndProc(ref m);
        }
    }
}
