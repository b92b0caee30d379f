/*
 * Lets a property grid edit a numeric property with a TextTrackbar shown through the editor
 * service. Attributes on the property supply the labels and the range, with a default range of
 * 0..100. The incoming value is clamped into that range, the track bar is shown, and its final
 * position is returned as the original value's numeric type.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Editing = CaldaRen.UITypeEditing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System;
using System.Drawing;

namespace CaldaRen {
    #region Class: TrackBarTypeEditor

    public class TrackBarTypeEditor : UITypeEditor {
        #region Methods

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            var max = 100;
            var min = 0;
            var strs = new List<string>();

            foreach (object attribute in context.PropertyDescriptor.Attributes) {
                if (attribute is Editing.StringAttribute) {
                    // Each string attribute is split on '|' and appended, so "low|mid|high" adds
                    // three labels.
                    strs.AddRange(((Editing.StringAttribute) attribute).Value.Split('|'));
                }
                else if (attribute is Editing.IncrementAttribute) {
                    var increment = (int) ((Editing.IncrementAttribute) attribute).Value;
                }
                else if (attribute is Editing.MaximumAttribute) {
                    max = (int) ((Editing.MaximumAttribute) attribute).Value;
                }
                else if (attribute is Editing.MinimumAttribute) {
                    min = (int) ((Editing.MinimumAttribute) attribute).Value;
                }
            }

            var svc = (IWindowsFormsEditorService) provider.
                GetService(typeof (IWindowsFormsEditorService));

            // Without the editor service there is nowhere to show the track bar, so null is
            // returned.
            if (svc == null) {
                return null;
            }

            var trackBar = new TextTrackbar();

            trackBar.Strings = strs;

            trackBar.Orientation = Orientation.Horizontal;

            trackBar.Size = new Size(60, 120);
            // Integer division: a range of 0..100 gives a tick every 10, while a range narrower
            // than 10 gives 0.
            trackBar.TickFrequency = (max - min)/10;
            trackBar.SetRange(min, max);
            // Convert.ToInt32 rounds fractional values before clamping, so 150 with a range of
            // 0..100 becomes 100.
            trackBar.Value = Math.Min(max, Math.Max(Convert.ToInt32(value), min));

            // DropDownControl returns only once the drop-down closes, so the value read afterwards
            // is the user's choice.
            svc.DropDownControl(trackBar);

            // The result keeps the incoming value's numeric type; any other type falls through to
            // an int.
            if (value is double) {
                return (double) trackBar.Value;
            }
            if (value is int) {
                return trackBar.Value;
            }
            if (value is float) {
                return (float) trackBar.Value;
            }
            if (value is decimal) {
                return (decimal) trackBar.Value;
            }
            return trackBar.Value;
        }

        #endregion
    }

    #endregion
}
