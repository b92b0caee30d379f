using System;
using System.Drawing;
using System.Windows.Forms;

namespace CylaRen
{
    /// <summary>
    /// The touch jog pad: X, Y and Z buttons in both directions and the step they move. With a
    /// step the axis moves by that distance from where it is; "Cont" jogs toward the axis limit
    /// while the button is held and stops on release.
    /// </summary>
    public class ctlJogPad : UserControl
    {
        public const string Continuous = "Cont";

        private readonly ComboBox comboStep = new ComboBox();

        public ctlJogPad()
        {
            this.comboStep.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboStep.Items.AddRange(new object[] { Continuous, "0.1", "1", "10", "100" });
            this.comboStep.SelectedIndex = 0;
            this.comboStep.Location = new Point(140, 110);
            this.comboStep.Size = new Size(64, 21);
            this.comboStep.Name = "comboStep";
            this.Controls.Add(this.comboStep);

            this.AddButton("Y+", AxisType.Y, 1, 50, 0);
            this.AddButton("X-", AxisType.X, -1, 0, 50);
            this.AddButton("X+", AxisType.X, 1, 100, 50);
            this.AddButton("Y-", AxisType.Y, -1, 50, 100);
            this.AddButton("Z+", AxisType.Z, 1, 150, 0);
            this.AddButton("Z-", AxisType.Z, -1, 150, 50);
            this.Size = new Size(212, 155);
        }

        /// <summary>
        /// The step chosen: a distance, or Continuous.
        /// </summary>
        public string Step
        {
            get { return (string)this.comboStep.SelectedItem; }
            set { this.comboStep.SelectedItem = value; }
        }

        private void AddButton(string text, AxisType axis, int direction, int x, int y)
        {
            Button button = new Button();
            button.Text = text;
            button.Name = "btnJog" + text;
            button.Location = new Point(x, y);
            button.Size = new Size(48, 48);
            button.MouseDown += (sender, e) => this.JogStart(axis, direction);
            button.MouseUp += (sender, e) => this.JogEnd(axis);
            this.Controls.Add(button);
        }

        private void JogStart(AxisType axis, int direction)
        {
            MachController controller = MachController.I;
            Motor motor = controller == null ? null : controller.getPrimaryMotorByAxis(axis);
            if (motor == null)
                return;
            if (this.Step == Continuous)
                controller.JogAxisto(direction > 0 ? motor.MaximumPosition : motor.MinimumPosition, axis, null, null, null, null, true);
            else
                controller.JogAxisto(motor.UserPosition + direction * double.Parse(this.Step, System.Globalization.CultureInfo.InvariantCulture), axis);
        }

        private void JogEnd(AxisType axis)
        {
            if (this.Step == Continuous && MachController.I != null)
                MachController.I.JogAxisStop(axis);
        }
    }
}
