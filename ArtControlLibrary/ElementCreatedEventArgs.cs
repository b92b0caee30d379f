using System;

namespace ArtControlLibrary
{
    /// <summary>
    /// Raised by DynPropertyEditorList when a new element has been made under the name the user
    /// typed, before it enters the table.
    /// </summary>
    public class ElementCreatedEventArgs : EventArgs
    {
        private readonly string _name;
        private readonly object _element;

        public ElementCreatedEventArgs(string name, object element)
        {
            _name = name;
            _element = element;
        }

        public string Name
        {
            get { return _name; }
        }

        public object Element
        {
            get { return _element; }
        }
    }
}
