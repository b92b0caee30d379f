/*
 * Holds one DXF entity: its type name, named values stored in the dictionary itself, and
 * unrecognised group-code/value pairs kept separately in Unknowns.
 */
using System;
using System.Collections.Generic;

namespace CaldaRen.Dxf {
  [Serializable]
  public class DxfEntity : Dictionary<string, object> {
    private string type;
    private List<KeyValuePair<int, string>> unknowns = new List<KeyValuePair<int,string>>();

    public DxfEntity() {
    }

    public string Type {
      get { return type; }
      set { type = value; }
    }

    public IList<KeyValuePair<int, string>> Unknowns {
      get { return unknowns; }
    }

    /// <summary>
    /// Pairs are appended in call order, and a repeated code adds a further entry.
    /// </summary>
    internal void AddUnknown(int code, string value) {
      unknowns.Add(new KeyValuePair<int, string>(code, value));
    }
  }
}
