using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace CaldaRen
{
    /// <summary>
    /// Hook state lives in two maps: _h2Ctl holds hooks parked by control while no live handle is
    /// hooked, and _handle2HookData holds installed hooks by HWND. Each call moves a HookData into
    /// one of them.
    /// </summary>
    [System.CLSCompliant(false)]
    public class WndProcHooker
    {
        #region Public Methods

        /// <summary>
        /// Hooks in a custom wndproc for the given message
        /// </summary>
        /// <param name="ctl">The Control to hook into</param>
        /// <param name="callback">The callback to execute for the given message</param>
        /// <param name="msg">The message to hook</param>
        public static void HookWndProc(Control ctl, WndProcCallback callback, uint msg)
        {
            HookData hookData = null;

            // Reading ctl.Handle makes Windows Forms create the handle if the control has none
            // yet.
            if (_h2Ctl.ContainsKey(ctl))
            {
                hookData = _h2Ctl[ctl];

                // a parked hook on a control that still has its handle must be reinstalled here
                if (ctl.IsHandleCreated)
                {
                    _h2Ctl.Remove(ctl);
                    hookData.HookWndProc();
                }
            }
            else if (_handle2HookData.ContainsKey(ctl.Handle))
                hookData = _handle2HookData[ctl.Handle];

            // either this control hasnt been hooked yet, or the handle has changed without 
            // any event/method we can hook in to
            if (hookData == null)
            {
                // Events are subscribed only when the HookData is created, so hooking more
                // messages on the same control adds no extra handlers.
                hookData = new HookData(ctl, _WndProc);

                ctl.HandleCreated += OnHandleCreated;
                ctl.HandleDestroyed += OnHandleDestroyed;
                ctl.Disposed += OnDisposed;

                // the control might already have its handle created.
                if (ctl.Handle != IntPtr.Zero)
                    hookData.HookWndProc();
            }

            // Whichever map it ends up in, the assignment below replaces any earlier callback for
            // the same msg. This allows one callback per message per control.
            if (ctl.Handle == IntPtr.Zero)
                _h2Ctl[ctl] = hookData;
            else
                _handle2HookData[ctl.Handle] = hookData;

            // add the callback

            hookData._callbacks[msg] = callback;
        }

        /// <summary>
        /// Only the control-keyed map is cleared here.
        /// </summary>
        private static void OnDisposed(object sender, EventArgs e)
        {
            var ctl = sender as Control;
            if (_h2Ctl.ContainsKey(ctl))
                _h2Ctl.Remove(ctl);
        }

        /// <summary>
        /// Unhooking with disposing false parks the HookData in _h2Ctl. OnHandleCreated then
        /// rehooks the new handle with the same callbacks.
        /// </summary>
        private static void OnHandleDestroyed(object sender, EventArgs e)
        {
            var ctl = sender as Control;

            if (_handle2HookData.ContainsKey(ctl.Handle))
            {
                var hookData = _handle2HookData[ctl.Handle];

                UnhookWndProc(ctl, false);
            }
        }

        private static void OnHandleCreated(object sender, EventArgs e)
        {
            var ctl = sender as Control;

            if (_h2Ctl.ContainsKey(ctl))
            {
                var hookData = _h2Ctl[ctl];

                // handle has been created, wec an hook the wnd proc now
                _handle2HookData[ctl.Handle] = hookData;

                // remove the old entry
                _h2Ctl.Remove(ctl);

                // do the hooking
                hookData.HookWndProc();
            }
        }

        /// <summary>
        /// This one static proc serves every hooked window, so it dispatches on hwnd. Messages
        /// without a callback, or not marked handled, go to the proc that was saved when the hook
        /// was installed.
        /// </summary>
        private static IntPtr _WndProc(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            // there could be quite a few windows handled in here, so find the callback for this msg/hwnd
            if (_handle2HookData.ContainsKey(hwnd))
            {
                var hookData = _handle2HookData[hwnd];

                if (hookData._callbacks.ContainsKey(msg))
                {
                    var callback = hookData._callbacks[msg];

                    // handled starts false. A callback must set it to true, or its return value is
                    // discarded and the original proc runs.
                    bool handled = false;
                    var ns = callback(hwnd, msg, wParam, lParam, ref handled);

                    if (handled)
                        return ns;
                }

                return hookData.Default_WndProc(hwnd, msg, wParam, lParam);
            }
            else
            {
                return Win32.DefWindowProc(hwnd, msg, wParam, lParam);
            }
        }

        /// <summary>
        /// Remove the callback from this msg
        /// </summary>
        /// <param name="ctl">The Conrol to remove the hook from</param>
        /// <param name="msg">The message to unhook.</param>
        public static void UnhookWndProc(Control ctl, uint msg)
        {
            // Throws ArgumentException for an unhooked control or an unregistered msg. The window
            // proc stays installed even when no callbacks remain, and messages then pass straight
            // through.
            HookData hookData = null;

            if (_h2Ctl.ContainsKey(ctl))
                hookData = _h2Ctl[ctl];
            else if (_handle2HookData.ContainsKey(ctl.Handle))
                hookData = _handle2HookData[ctl.Handle];

            if (hookData != null)
            {
                if (hookData._callbacks.ContainsKey(msg))
                    hookData._callbacks.Remove(msg);
                else
                    throw new System.ArgumentException(string.Format("The Given Control has no Callback for msg: {0}", msg));
            }
            else
                throw new System.ArgumentException("The Given Control has not been hooked to begin with!");
        }

        /// <summary>
        /// Unhooks the custom wind proc hook, removing it from the maps passed in
        /// </summary>
        /// <param name="ctl">The Control to remove the Hook from.</param>
        /// <param name="disposing">
        /// If false, the control will removed from the hook table, 
        /// but will be re-added for a later recreation
        /// </param>
        public static void UnhookWndProc(Control ctl, bool disposing)
        {
            HookData hookData = null;

            if (_h2Ctl.ContainsKey(ctl))
                hookData = _h2Ctl[ctl];
            else if (_handle2HookData.ContainsKey(ctl.Handle))
                hookData = _handle2HookData[ctl.Handle];

            if (hookData == null)
                throw new System.ArgumentException("The Given Control has not been hooked to begin with!");

            // With disposing true the parked entry is dropped for good. With false it is kept for
            // rehooking.
            if (_h2Ctl.ContainsKey(ctl))
            {
                if (disposing)
                    _h2Ctl.Remove(ctl);
            }

            // The original proc is restored before the map entry is removed, so _WndProc never
            // receives this hwnd without its HookData.
            if (_handle2HookData.ContainsKey(ctl.Handle))
            {
                // release the old wnd proc
                hookData.UnhookWndProc();

                _handle2HookData.Remove(ctl.Handle);

                // this control may get recreated due to a change in layout, or what not.
                // in that case, we want to rehook when the user calls HookWndProc
                if (!disposing)
                    _h2Ctl[ctl] = hookData;
            }
        }

        #endregion

        #region Private Data


        private sealed class HookData
        {
            /// <summary>
            /// Callback Hooking
            /// </summary>
            public Dictionary<uint, WndProcCallback> _callbacks;

            /// <summary>
            /// The Wnd Proc we set as the windows proc
            /// </summary>
            private IntPtr _wndProcCallback;
            /// <summary>
            /// Dispose Safe WndProc Delegate
            /// </summary>
            private Win32.WndProc _wndProc;
            /// <summary>
            /// Dispose Safe Control reference, to ensure we can restore the original WndProc
            /// </summary>
            private Control _hookedControl;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="hookedControl">The control to hook</param>
            /// <param name="wndProc">The wndproc to store</param>
            public HookData(Control hookedControl, Win32.WndProc wndProc)
            {
                this._hookedControl = hookedControl;
                // The delegate is held here for as long as the hook exists, because native code
                // only holds the function pointer and the delegate must not be collected.
                this._wndProc = wndProc;
                this._callbacks = new Dictionary<uint, WndProcCallback>();
            }

            /// <summary>
            /// Hooks the WndProc
            /// </summary>
            public void HookWndProc()
            {
                // SetWindowLongPtr returns the previous proc, which is kept for chaining and for
                // restoring on unhook.
                var hwnd = _hookedControl.Handle;

                if (hwnd == IntPtr.Zero)
                    throw new System.InvalidOperationException("The Control has no HWND assoicated with it, cant hook it!");

                // Give the control a new WndProc, saving the old one
                _wndProcCallback = Win32.SetWindowLongPtr(
                    new System.Runtime.InteropServices.HandleRef(_hookedControl, hwnd),
                    Win32.GWL_WNDPROC,
                    Marshal.GetFunctionPointerForDelegate(_wndProc));

            }

            /// <summary>
            /// Unhooks the hooked WndProc (only if the control is still alive)
            /// </summary>
            public void UnhookWndProc()
            {
                // cant unhook it if the control has been disposed!
                if (_hookedControl.Handle == IntPtr.Zero)
                    throw new System.InvalidOperationException("The Control has no HWND assoicated with it, cant hook it!");

                var hwnd = _hookedControl.Handle;

                Win32.SetWindowLongPtr(
                    new System.Runtime.InteropServices.HandleRef(_hookedControl, hwnd),
                    Win32.GWL_WNDPROC,
                    _wndProcCallback);
            }

            /// <summary>
            /// Calls the Original WndProc for the Control
            /// </summary>
            /// <param name="hwnd">Event Window</param>
            /// <param name="msg">The Event Message</param>
            /// <returns>The Return value to the system</returns>
            public IntPtr Default_WndProc(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam)
            {
                // The saved proc is invoked through CallWindowProc rather than called directly.
                return Win32.CallWindowProc(_wndProcCallback, hwnd, msg, wParam, lParam);
            }
        }

        /// <summary>
        /// Hook Data Keyed by the Window Handle
        /// </summary>
        private static Dictionary<IntPtr, HookData> _handle2HookData = new Dictionary<IntPtr, HookData>();

        /// <summary>
        /// Hook data keyed by the control, kept for controls that are recreated during their lifetime
        /// </summary>
        private static Dictionary<Control, HookData> _h2Ctl = new Dictionary<Control, HookData>();

        /// <summary>
        /// Delegate exposed by this class to users.
        /// </summary>
        /// <param name="hwnd">The Window Raising the event</param>
        /// <param name="msg">The Message sent from the OS</param>
        /// <param name="wParam">Message specific data</param>
        /// <param name="lParam">Another piece of Message specific data</param>
        /// <param name="handled">
        /// Whether or not this Hook should return (ture) or if the 
        /// default wnd proc should be executed. (false)
        /// </param>
        public delegate IntPtr WndProcCallback(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam, ref bool handled);

        #endregion
    }
}
