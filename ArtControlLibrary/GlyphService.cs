using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;

namespace ArtControlLibrary
{
    /// <summary>
    /// The property-value UI service PropertyGridEx offers its grid: when the grid asks for a
    /// property's glyphs, every QueryPropertyUIValueItems handler adds what it has for that
    /// property.
    /// </summary>
    public class GlyphService : IPropertyValueUIService
    {
        private PropertyValueUIHandler _handlers;

        public event PropertyValueUIHandler QueryPropertyUIValueItems
        {
            add { _handlers += value; }
            remove { _handlers -= value; }
        }

        public event EventHandler PropertyUIValueItemsChanged;

        public void AddPropertyValueUIHandler(PropertyValueUIHandler newHandler)
        {
            _handlers += newHandler;
        }

        public void RemovePropertyValueUIHandler(PropertyValueUIHandler newHandler)
        {
            _handlers -= newHandler;
        }

        public PropertyValueUIItem[] GetPropertyUIValueItems(ITypeDescriptorContext context, PropertyDescriptor propDesc)
        {
            ArrayList items = new ArrayList();
            if (_handlers != null)
            {
                _handlers(context, propDesc, items);
            }
            return (PropertyValueUIItem[])items.ToArray(typeof(PropertyValueUIItem));
        }

        public void NotifyPropertyValueUIItemsChanged()
        {
            if (PropertyUIValueItemsChanged != null)
            {
                PropertyUIValueItemsChanged(this, EventArgs.Empty);
            }
        }
    }
}
