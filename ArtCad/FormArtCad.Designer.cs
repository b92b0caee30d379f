using System.Windows.Forms;
using ArtDataSet;
using CydeDor;
using Qios.DevSuite.Components;

namespace ArtCad
{
	partial class FormArtCad
	{
        private void tangentToolStripButton_CheckedChanged(object sender, System.EventArgs e)
        {
            ToolStripButton tsButton = null;
            ToolStripMenuItem tsMenu = null;
            bool bChecked = false;

            tangentToolStripButton.CheckedChanged -= new System.EventHandler(this.tangentToolStripButton_CheckedChanged);
            toTangentToolStripMenuItem.CheckedChanged -= new System.EventHandler(this.tangentToolStripButton_CheckedChanged);

            if (sender is ToolStripButton)
            {
                tsButton = sender as ToolStripButton;
                bChecked = tsButton.Checked;
                toTangentToolStripMenuItem.Checked = bChecked;
            }
            else
            {
                tsMenu = sender as ToolStripMenuItem;
                bChecked = tsMenu.Checked;
                tangentToolStripButton.Checked = bChecked;
            }

            tangentToolStripButton.CheckedChanged += new System.EventHandler(this.tangentToolStripButton_CheckedChanged);
            toTangentToolStripMenuItem.CheckedChanged += new System.EventHandler(this.tangentToolStripButton_CheckedChanged);

            snapModeSaved = bChecked ? snapModeSaved | 128 : snapModeSaved & ~128;

            VeCAD.SnapPutMode(snapModeSaved);
        }

        private void nearestToolStripButton_CheckedChanged(object sender, System.EventArgs e)
        {
            ToolStripButton tsButton = null;
            ToolStripMenuItem tsMenu = null;
            bool bChecked = false;

            nearestToolStripButton.CheckedChanged -= new System.EventHandler(this.nearestToolStripButton_CheckedChanged);
            toNearestToolStripMenuItem.CheckedChanged -= new System.EventHandler(this.nearestToolStripButton_CheckedChanged);

            if (sender is ToolStripButton)
            {
                tsButton = sender as ToolStripButton;
                bChecked = tsButton.Checked;
                toNearestToolStripMenuItem.Checked = bChecked;
            }
            else
            {
                tsMenu = sender as ToolStripMenuItem;
                bChecked = tsMenu.Checked;
                nearestToolStripButton.Checked = bChecked;
            }

            nearestToolStripButton.CheckedChanged += new System.EventHandler(this.nearestToolStripButton_CheckedChanged);
            toNearestToolStripMenuItem.CheckedChanged += new System.EventHandler(this.nearestToolStripButton_CheckedChanged);

            snapModeSaved = bChecked ? snapModeSaved | 16 : snapModeSaved & ~16;

            VeCAD.SnapPutMode(snapModeSaved);
        }

        private void gripToolStripButton_CheckedChanged(object sender, System.EventArgs e)
        {
            ToolStripButton tsButton = null;
            ToolStripMenuItem tsMenu = null;
            bool bChecked = false;

            gripToolStripButton.CheckedChanged -= new System.EventHandler(this.gripToolStripButton_CheckedChanged);
            toGripToolStripMenuItem.CheckedChanged -= new System.EventHandler(this.gripToolStripButton_CheckedChanged);

            if (sender is ToolStripButton)
            {
                tsButton = sender as ToolStripButton;
                bChecked = tsButton.Checked;
                toGripToolStripMenuItem.Checked = bChecked;
            }
            else
            {
                tsMenu = sender as ToolStripMenuItem;
                bChecked = tsMenu.Checked;
                gripToolStripButton.Checked = bChecked;
            }

            gripToolStripButton.CheckedChanged += new System.EventHandler(this.gripToolStripButton_CheckedChanged);
            toGripToolStripMenuItem.CheckedChanged += new System.EventHandler(this.gripToolStripButton_CheckedChanged);

            snapModeSaved = bChecked ? snapModeSaved | 256 : snapModeSaved & ~256;

            VeCAD.SnapPutMode(snapModeSaved);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null))
			{
				components.Dispose();
			}

			if (m_pdataSet != null)
			{
				m_pdataSet.Dispose();
				m_pdataSet = null;
			}

			base.Dispose( disposing );
		}
	}
}
