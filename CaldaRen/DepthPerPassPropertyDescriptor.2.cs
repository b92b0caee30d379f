/*
 * Exposes a nested field as an expandable property in property grids, with a new converter made on
 * each read.
 */
using System;
using System.ComponentModel;

namespace CaldaRen {
  public class DepthPerPassPropertyDescriptor : NestedFieldPropertyDescriptor {
    public override TypeConverter Converter {
      get {
        return new ExpandableObjectConverter();
      }
    }
  }
}
