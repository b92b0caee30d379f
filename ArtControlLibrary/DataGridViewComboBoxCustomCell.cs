/*
 * Two DataGridView combo-box cells. The custom cell only swaps in
 * DataGridViewComboBoxCustomEditingControl as its editor. The item cell stores whole list items as
 * values. For display it reads each item's DisplayMember property through the grid's
 * CurrencyManager for the DataSource. When parsing, it scans that list for the item whose display
 * text equals the entered text and falls back to the base parse if none matches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ArtControlLibrary
{
    public class DataGridViewComboBoxCustomCell : DataGridViewComboBoxCell
    {
        public override Type EditType
        {
            get
            {
                // Return the type of the editing contol that DataGridViewComboBoxCustomCell uses.
                return typeof(DataGridViewComboBoxCustomEditingControl);
            }
        }
    }
    public class DataGridViewComboBoxItemCell : DataGridViewComboBoxCell
    {
        public override Type EditType
        {
            get
            {
                // Return the type of the editing contol that DataGridViewComboBoxItemCell uses.
                return typeof(DataGridViewComboBoxEditingControl);
            }
        }
        // Override the GetFormattedValue method to customize the formatting.



        private CurrencyManager CurrencyManager()
        {
            // BindingPath is the part of DisplayMember before its last dot, so "Customer.Name"
            // binds the list at "Customer".
            BindingMemberInfo bmi = new BindingMemberInfo(this.DisplayMember);
            if (this.DataGridView != null)
            {
                return (CurrencyManager)this.DataGridView.BindingContext[this.DataSource, bmi.BindingPath];
            }
            // Callers use the result without a null check, so the cell must belong to a grid.
            return null;
        }
        PropertyDescriptor propertyDescriptor;
        private PropertyDescriptor GetPropertyDescriptor()
        {
            // The descriptor is looked up once, matching DisplayMember without regard to case, and
            // then cached.
            if (propertyDescriptor == null)
            {
                propertyDescriptor = CurrencyManager().GetItemProperties().Find(this.DisplayMember, true);
            }
            return propertyDescriptor;
        }


        protected override object GetFormattedValue(object value,
            int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter,
            TypeConverter formattedValueTypeConverter,
            DataGridViewDataErrorContexts context)
        {
            // Null, or the style's null value compared by reference, displays as an empty string.
            if (value == null || value == cellStyle.DataSourceNullValue)
            {
                return "";
            }
            // The item's display property is formatted instead of the item; an item whose Name is
            // "Ann" shows "Ann".
            return base.GetFormattedValue(GetPropertyDescriptor().GetValue(value), rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        public override object ParseFormattedValue(object formattedValue, System.Windows.Forms.DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter)
        {
            object inner = null;
            object returnValue=null;
            // A linear scan where the first match wins among duplicates. Both sides are cast to
            // string, so the display property must be a string.
            foreach (object entry in CurrencyManager().List)
            {
                inner = entry;
                if ((string)GetPropertyDescriptor().GetValue(inner) == (string)formattedValue)
                {
                    returnValue = inner;
                    break;
                }
            }
            if (returnValue == null)
            {
                return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
            }
            else
            {
                return returnValue;
            }
        }
    }

}
