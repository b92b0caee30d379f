/*
 * Carries a proposed value and a cancel flag for a value-changing event, in an untyped form
 * holding object and a generic form holding T. Both are plain mutable holders: handlers may
 * replace Value or set Cancel, and neither class acts on them.
 */
using System;
using System.Diagnostics;

namespace CaldaRen.DelegateTypes {
  public class ValueChangingEventArgs : EventArgs {
    private object currentValue;
    private bool cancelRequested;
    public object Value {
      get { return currentValue; }
      set { currentValue = value; }
    }

    public bool Cancel {
      get { return cancelRequested; }
      set { cancelRequested = value; }
    }
  }

  public class ValueChangingEventArgs<T> : EventArgs {
    private T currentValue2;
    private bool cancelRequested2;
    public T Value {
      // DebuggerStepThrough makes the debugger skip over these accessors when stepping.
      [DebuggerStepThrough]
      get { return currentValue2; }
      [DebuggerStepThrough]
      set { currentValue2 = value; }
    }

    public bool Cancel {
      [DebuggerStepThrough]
      get { return cancelRequested2; }
      [DebuggerStepThrough]
      set { cancelRequested2 = value; }
    }
  }
}
