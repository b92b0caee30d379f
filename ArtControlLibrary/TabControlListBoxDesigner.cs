using System;
using System.Collections.Generic;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace ArtControlLibrary
{
    public class TabControlListBoxDesigner : ControlDesigner
    {
        private bool mouseOver = false;
        private string DesignerMessage = String.Empty;

        #region Methods

        /// <summary>
        /// Constructor, creates a new instance of the designer
        /// </summary>
        public TabControlListBoxDesigner()
            : base()
        {
        }

        #endregion
        #region Overrides

        /// <summary>
        /// Handles the the hittest within this designer
        /// </summary>
        /// <param name="point">Client coordinates of the click</param>
        /// <returns>True if it should be a designer hittest</returns>
        protected override bool GetHitTest(System.Drawing.Point point)
        {
            // Only between OnMouseEnter and OnMouseLeave does the list claim mouse input.
            // Otherwise the designer's default hit testing applies.
            if (this.mouseOver)
            {
                TabControlListBox ctrl;

                // The designer passes screen coordinates; they are converted to the control's
                // client area here.
                System.Drawing.Point p = this.Control.PointToClient(point);
                // A 4-pixel border is left to the designer so the control can still be selected
                // and dragged. For a width of 150, only X from 4 to 146 inclusive reaches the
                // list.
                if ((p.X >= 4 && p.X <= this.Control.Width - 4))
                {
                    if (p.Y >= 4 && p.Y <= this.Control.Height - 4)
                    {
                        // Get a reference to the underlying control, cast it to our derived class type
                        ctrl = this.Control as TabControlListBox;
                        if (ctrl != null)
                        {
                            if (ctrl.listBox1 != null)
                            {
                                // The list box is docked to fill at 0,0, so the user control's
                                // client coordinates are valid for it as well.
                                int x = ctrl.listBox1.IndexFromPoint(p);
                                if (x != -1)
                                {
                                    // Returning true sends the click to the control, where the
                                    // design-mode MouseClick handler selects the item.
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return base.GetHitTest(point);
        }

        /// <summary>
        /// Handles mouse over event
        /// </summary>
        protected override void OnMouseEnter()
        {
            this.mouseOver = true;
        }

        /// <summary>
        /// Handles mouse out event
        /// </summary>
        protected override void OnMouseLeave()
        {
            this.mouseOver = false;
        }

        /// <summary>
        /// Draws the glyphs for the control
        /// </summary>
        /// <param name="pe">PaintEventArgs data</param>
        protected override void OnPaintAdornments(System.Windows.Forms.PaintEventArgs pe)
        {
            if (this.DesignerMessage != String.Empty)
            {
                // Just draws a text string to the window
                pe.Graphics.DrawString(this.DesignerMessage, this.Control.Font,
                    System.Drawing.Brushes.Black, 10f, 10f);
            }
        }

        /// <summary>
        /// Handles the filtering of properties in the property window. 
        /// </summary>
        /// <param name="properties">Dictionary of property values</param>
        protected override void PreFilterProperties(System.Collections.IDictionary properties)
        {
            base.PreFilterProperties(properties);
        }
        #endregion

    }
}
