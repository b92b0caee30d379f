using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CydeDor;
using CydeDor.ParametricShapes;

namespace ArtDraw
{
    public partial class DynShapeTools
    {
        /// <summary>
        /// The shape type whose editors panel1 holds.
        /// </summary>
        private Type editorsShapeType;

        /// <summary>
        /// Called for each new shape. The shape stays where it is while its reference moves to
        /// its lower left corner. panel1 then gets one editor per property of the shape, tagged
        /// with the property's descriptor (numbers in a NumericUpDown, flags in a CheckBox, text
        /// in a TextBox), and SetUIDimensions fills them in and marks the reference button.
        /// </summary>
        private void changeReferencePointToCorner()
        {
            if (Shape == null)
                return;

            Bounds bounds = Shape.Bounds;
            Shape.Ref = ReferenceLocation.LowerLeft;
            Shape.X = bounds.XMin;
            Shape.Y = bounds.YMin;

            if (editorsShapeType != Shape.GetType())
            {
                editorsShapeType = Shape.GetType();
                this.panel1.Controls.Clear();
                int top = 3;
                foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(Shape))
                {
                    if (!pd.IsBrowsable || pd.IsReadOnly)
                        continue;

                    Control editor;
                    Type type = pd.PropertyType;
                    if (type == typeof(double) || type == typeof(float) || type == typeof(decimal) || type == typeof(int))
                    {
                        NumericUpDown nud = new NumericUpDown();
                        nud.DecimalPlaces = (type == typeof(int)) ? 0 : 3;
                        nud.Minimum = -100000M;
                        nud.Maximum = 100000M;
                        nud.Enter += new EventHandler(nud_Enter);
                        editor = nud;
                    }
                    else if (type == typeof(bool))
                    {
                        editor = new CheckBox();
                    }
                    else if (type == typeof(string))
                    {
                        TextBox tBox = new TextBox();
                        tBox.Enter += new EventHandler(nud_Enter);
                        editor = tBox;
                    }
                    else
                    {
                        continue;
                    }

                    Label label = new Label();
                    label.Text = pd.DisplayName;
                    label.Location = new Point(3, top + 3);
                    label.Size = new Size(90, 20);
                    this.panel1.Controls.Add(label);

                    editor.Tag = pd;
                    editor.Location = new Point(96, top);
                    editor.Size = new Size(100, 20);
                    this.panel1.Controls.Add(editor);
                    top += 26;
                }
            }

            SetUIDimensions();
        }
    }
}
