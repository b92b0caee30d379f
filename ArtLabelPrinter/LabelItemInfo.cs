/*
 * Holds a label item's text and type behind get and set methods, and ToString returns the text so
 * list controls display the item by its text.
 */
using System;

namespace ArtLabelPrinter
{
    [Serializable]
    internal sealed class LabelItemInfo
    {
        private string iiText;
        private LabelItemType iiType;

        public string GetLabelText() => iiText;
        public void SetLabelText(string value) => iiText = value;

        public LabelItemType GetLabelType() => iiType;
        public void SetLabelType(LabelItemType value) => iiType = value;

        public override string ToString()
        {
            return GetLabelText();
        }
    }
}
