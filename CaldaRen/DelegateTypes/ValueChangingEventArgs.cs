/*
 * Event arguments that carry a proposed value and a Cancel flag that a handler can set. The
 * non-generic class stores the value as object, so value types are boxed, while the generic class
 * stores it as T.
 */
using System;

namespace CaldaRen.DelegateTypes
{
    /// <summary>
    /// Summary description for ValueChangingEventArgs
    /// </summary>
    public class ValueChangingEventArgs : EventArgs
    {
        #region fields, properties
        private object value;
        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        private bool cancel;
        /// <summary>
        /// Cancel starts false, and nothing in this class reads it, so whatever raises the event
        /// must check it after the handlers run.
        /// </summary>
        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }
        #endregion // fields, properties
    }

    /// <summary>
    /// Efficient version
    /// </summary>
    public class ValueChangingEventArgs<T> : EventArgs
    {
        #region fields, properties
        private T value;
        public T Value
        {
            // DebuggerStepThrough makes the debugger step over these accessors instead of into
            // them.
            [System.Diagnostics.DebuggerStepThrough]
            get { return value; }
            [System.Diagnostics.DebuggerStepThrough]
            set { this.value = value; }
        }

        private bool cancel;
        public bool Cancel
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return cancel; }
            [System.Diagnostics.DebuggerStepThrough]
            set { cancel = value; }
        }
        #endregion // fields, properties
    }
}
