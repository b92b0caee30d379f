/*
 * A plain data holder for one list entry: display text, a path and an optional icon, which an
 * owner-drawn list paints.
 */
using System;
using System.Drawing;

namespace ArtTouch
{
    public class clsGraphicListItem
    {
        string _sText = String.Empty;
        string _sPath = String.Empty;
        Icon _ico = null;

        public clsGraphicListItem() { }

        public string Text
        {
            get { return _sText; }
            set { _sText = value; }
        }

        public string Path 
        {
            get { return _sPath; }
            set { _sPath = value; }
        }
 
        public Icon ListIcon
        {
            get { return _ico; }
            set { _ico = value; }
        }
 
       
        /// <summary>
        /// Returning the text lets lists that show items by ToString display the same label that
        /// owner drawing paints.
        /// </summary>
        public override string ToString()
        {
            return _sText;
        }

        
    }

}
