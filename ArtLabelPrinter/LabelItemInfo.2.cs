/*
 * Holds a label item's text and its LabelItemType, with get and set methods for each, and ToString
 * returns the text so list controls display it.
 */
#region Using Statements

using System;

using ArtLabelPrinter.Properties;

#endregion

namespace ArtLabelPrinter
{
    /// <summary>
    /// Marked serializable, so both private fields are included when an instance is serialized.
    /// </summary>
    [Serializable()]
    internal sealed class LabelItemInfo
    {
        private String _sName;
        private LabelItemType _sType;
        public LabelItemInfo(String text, LabelItemType itemType)
        {
            this._sName = text;
            this._sType = itemType;
        }
        public String GetText()
        {
            return this._sName;
        }
        public void SetText(String value)
        {
            this._sName = value;
        }
        public LabelItemType GetItemType()
        {
            return this._sType;
        }
        public void SetItemType(LabelItemType value)
        {
            this._sType = value;
        }
        public override string ToString()
        {
            return this.GetText();
        }
    }
}
