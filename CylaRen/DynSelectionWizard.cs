/*
 * Test form that runs selection queries on the FormCylaRen passed to its constructor. One button
 * selects by tool id using the numeric box. Another clears the selection and counts closed
 * toolpaths in cut order whose main tool number is 2. The other two buttons show NumWithTP and
 * start RunSelectionWizard.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using SettingsData;
using ArtMessageBox;
using Toolpathing = SettingsData.Toolpathing;

namespace CylaRen
{
    public class DynSelectionWizard : Form
    {
        FormCylaRen pFormCylaRen;

        private System.ComponentModel.IContainer components = null;
        private Button button1;
        private Panel panel1;
        private NumericUpDown numericUpDown1;
        private Button button2;
        private Button button3;
        private Button button4;

        public DynSelectionWizard(FormCylaRen Parent)
        {
            InitializeComponent();
            pFormCylaRen = Parent;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Passes the numeric value as text with the '<' operator. selectByParam on the parent
            // form applies the filter.
            pFormCylaRen.selectByParam("TOOLID", '<', numericUpDown1.Value.ToString());
        }

        private void button2_Click(object sender, EventArgs e)
        {
            int count = 0;
            // Clears the current selection before counting. Nothing is reselected afterwards.
            pFormCylaRen.dataSet.UnSelectAll();
            // Each CutOrder pair maps an entity to the index of one of its toolpaths. Pairs that
            // are not closed toolpaths are skipped.
            foreach (KeyValuePair<ArtDataSet.Entity, int> item in pFormCylaRen.dataSet.CutOrder)
            {
                ArtDataSet.ToolPath toolPath = item.Key.GetToolPath(item.Value);
                if (!(toolPath is ArtDataSet.ClosedToolPath))
                {
                    continue;
                }
                ArtDataSet.ClosedToolPath closedToolPath = (ArtDataSet.ClosedToolPath)toolPath;
                // The tool number is read by reflection because not every tool type need expose
                // the property. A null result means the pair is not counted. The cast to int
                // requires the property value to be a boxed int.
                PropertyInfo toolNumber = closedToolPath.Strategy.MainTool.GetType().GetProperty(Toolpathing.ToolParameter.ToolNumber.Name);
                if (toolNumber != null && (int)toolNumber.GetValue(closedToolPath.Strategy.MainTool, null) == 2)
                {
                    count++;
                }
            }
            MessageBoxEx.Show(count + "[closed toolpaths found]");
        }

        private void button3_Click(object sender, EventArgs e)
        {
            MessageBoxEx.Show(pFormCylaRen.NumWithTP().ToString());
        }

        private void button4_Click(object sender, EventArgs e)
        {
            pFormCylaRen.RunSelectionWizard();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.button1 = new Button();
            this.panel1 = new Panel();
            this.numericUpDown1 = new NumericUpDown();
            this.button2 = new Button();
            this.button3 = new Button();
            this.button4 = new Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new Point(31, 97);
            this.button1.Name = "button1";
            this.button1.Size = new Size(180, 37);
            this.button1.TabIndex = 2;
            this.button1.Text = "[Select]";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.numericUpDown1);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Location = new Point(351, 187);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(248, 156);
            this.panel1.TabIndex = 3;
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new Point(31, 61);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new Size(166, 20);
            this.numericUpDown1.TabIndex = 2;
            this.numericUpDown1.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // button2
            // 
            this.button2.Location = new Point(66, 363);
            this.button2.Name = "button2";
            this.button2.Size = new Size(180, 37);
            this.button2.TabIndex = 4;
            this.button2.Text = "[Count closed toolpaths]";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new Point(49, 259);
            this.button3.Name = "button3";
            this.button3.Size = new Size(197, 41);
            this.button3.TabIndex = 5;
            this.button3.Text = "[Count with toolpaths]";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // button4
            // 
            this.button4.Location = new Point(63, 101);
            this.button4.Name = "button4";
            this.button4.Size = new Size(198, 48);
            this.button4.TabIndex = 6;
            this.button4.Text = "[Run]";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler(this.button4_Click);
            // 
            // DynSelectionWizard
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(629, 447);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.panel1);
            this.Name = "DynSelectionWizard";
            this.Text = "DynSelectionWizard";
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
