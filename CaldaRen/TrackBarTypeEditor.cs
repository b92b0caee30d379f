/*
 * A design-time property editor that lets a numeric property be set with a TextTrackbar. EditValue
 * reads the range and the labels from the property's attributes, using 0–100 when none are
 * present. It shows the trackbar through the Windows Forms editor service and returns the chosen
 * position in the same numeric type as the incoming value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using CaldaRen.UITypeEditing;

namespace CaldaRen
{
    public class TrackBarTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            int maxValue = 100;
            int minValue = 0;
            int increment = 0;
            List<string> strings = new List<string>();

            foreach (Attribute attr in context.PropertyDescriptor.Attributes)
            {
                if (attr is StringAttribute)
                {
                    // Labels come from a '|'-separated list, so "Low|Mid|High" gives three labels.
                    // If the property has more than one such attribute, their labels are appended
                    // in order.
                    strings.AddRange(((StringAttribute)attr).Value.Split('|'));
                }
                else if (attr is IncrementAttribute)
                {
                    increment = (int)((IncrementAttribute)attr).Value;
                }
                else if (attr is MaximumAttribute)
                {
                    maxValue = (int)((MaximumAttribute)attr).Value;
                }
                else if (attr is MinimumAttribute)
                {
                    minValue = (int)((MinimumAttribute)attr).Value;
                }

            }
            
                IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                // If no editor service is available, for example outside a designer, the result is
                // null.
                if (edSvc == null)
                {
                    return null;
                }
                
                    TextTrackbar trackBar1 = new TextTrackbar();
                    trackBar1.Strings = strings;
                    trackBar1.Orientation = System.Windows.Forms.Orientation.Horizontal;
                    trackBar1.Size = new System.Drawing.Size(60, 120);
                    // The range is cut into tenths, so 0–100 puts a tick every 10. Integer
                    // division gives 0 for any range under 10.
                    trackBar1.TickFrequency = (maxValue - minValue) / 10;
                    trackBar1.SetRange(minValue,maxValue);
                    // The incoming value is converted to int and clamped to the range, so 150 with
                    // a maximum of 100 starts the thumb at 100.
                    trackBar1.Value = Math.Min(maxValue, Math.Max(Convert.ToInt32(value), minValue));
         

                    // This call does not return until the drop-down is closed, so the Value read
                    // afterwards is the user's final choice.
                    edSvc.DropDownControl(trackBar1);

                    // The int position is boxed as double, float or decimal to match the
                    // property's current value. Any other type gets an int.
                    switch (true)
                    {
                        case true when (value is Double):
                            return (double)trackBar1.Value;
                        case true when (value is int):
                            return trackBar1.Value;
                        case true when (value is float):
                            return (float)trackBar1.Value;
                        case true when (value is decimal):
                            return (decimal)trackBar1.Value;
                        default:
                            return trackBar1.Value;

                    }
            }
    }
}
