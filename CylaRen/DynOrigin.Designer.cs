using System;
using System.Drawing;
using System.Windows.Forms;
 namespace CylaRen
{
public class DynOrigin : Form
{
	
	//Form overrides dispose to clean up the component list.
	protected override void Dispose(bool disposing)
	{
		if (disposing) {
			if ((components != null)) {
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

    private FormCylaRen parentWP;
	public int RecommendedHeight;
	public DynOrigin(FormCylaRen Parent)
	{
		parentWP = Parent;
		// This call is required by the designer.
		InitializeComponent();
        RecommendedHeight = this.Height;
	}
		
	//Required by the Windows Form Designer
	private System.ComponentModel.IContainer components;
		
	//NOTE: The following procedure is required by the Windows Form Designer
	//It can be modified using the Windows Form Designer.  
	//Do not modify it using the code editor.
	private TabControlEx tabControlEx1;
	internal System.Windows.Forms.TabPage tabMove;
	internal System.Windows.Forms.GroupBox GroupBox5;
	internal System.Windows.Forms.Button btnMoveX0;
	internal System.Windows.Forms.Button btnMoveY0;
	internal System.Windows.Forms.Button btnMoveTheta0;
	internal System.Windows.Forms.GroupBox GroupBox1;
	internal System.Windows.Forms.Button btnMoveZ0;
	internal System.Windows.Forms.Button btnMoveZ0Lift;
	internal System.Windows.Forms.Button btnMoveAlleq0;
	internal System.Windows.Forms.TabPage tabOptions;
	internal System.Windows.Forms.GroupBox GroupBox3;
	internal System.Windows.Forms.Button btnDegreeSpindelsequ0;
	internal System.Windows.Forms.Button btnDegreeInit;
	internal System.Windows.Forms.Button btnMoveXYzero;
	internal System.Windows.Forms.GroupBox GroupBox2;
	internal System.Windows.Forms.Button btnDegreeCurr;
	internal System.Windows.Forms.GroupBox GroupBox4;
	internal System.Windows.Forms.Button btnSetHome;
	internal System.Windows.Forms.GroupBox GroupBox6;
	internal System.Windows.Forms.Button btnDegree90;
	internal System.Windows.Forms.Button btnDegreeZero;
	internal System.Windows.Forms.GroupBox GroupBox7;
	internal System.Windows.Forms.Button btnDegreeMiddle;
	internal System.Windows.Forms.GroupBox GroupBox8;
	internal System.Windows.Forms.Button btnDegreeApproach;
	internal System.Windows.Forms.Button btnMove45;
	internal System.Windows.Forms.Button btnDegrees;
	internal System.Windows.Forms.GroupBox grpFrontEnd;
	internal System.Windows.Forms.Button btnOptions;
	internal System.Windows.Forms.Button btnStart;
	internal System.Windows.Forms.Button btnLoadAuto;
	internal System.Windows.Forms.Button btnRead;
	internal System.Windows.Forms.GroupBox GroupBox9;
	internal System.Windows.Forms.Button btnRDZgripp;
    public ctlJogPad ctlJogPad1;
	internal void InitializeComponent()
	{
            this.grpFrontEnd = new System.Windows.Forms.GroupBox();
            this.btnOptions = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.tabControlEx1 = new CylaRen.TabControlEx();
            this.tabMove = new System.Windows.Forms.TabPage();
            this.ctlJogPad1 = new CylaRen.ctlJogPad();
            this.GroupBox5 = new System.Windows.Forms.GroupBox();
            this.btnMoveXYzero = new System.Windows.Forms.Button();
            this.btnMoveX0 = new System.Windows.Forms.Button();
            this.btnMoveY0 = new System.Windows.Forms.Button();
            this.GroupBox2 = new System.Windows.Forms.GroupBox();
            this.btnDegreeCurr = new System.Windows.Forms.Button();
            this.btnDegreeSpindelsequ0 = new System.Windows.Forms.Button();
            this.btnDegreeInit = new System.Windows.Forms.Button();
            this.btnRead = new System.Windows.Forms.Button();
            this.tabOptions = new System.Windows.Forms.TabPage();
            this.GroupBox3 = new System.Windows.Forms.GroupBox();
            this.btnDegrees = new System.Windows.Forms.Button();
            this.btnSetHome = new System.Windows.Forms.Button();
            this.btnLoadAuto = new System.Windows.Forms.Button();
            this.GroupBox8 = new System.Windows.Forms.GroupBox();
            this.btnDegreeApproach = new System.Windows.Forms.Button();
            this.GroupBox7 = new System.Windows.Forms.GroupBox();
            this.btnDegreeMiddle = new System.Windows.Forms.Button();
            this.btnMoveZ0Lift = new System.Windows.Forms.Button();
            this.btnMoveZ0 = new System.Windows.Forms.Button();
            this.GroupBox4 = new System.Windows.Forms.GroupBox();
            this.btnMoveTheta0 = new System.Windows.Forms.Button();
            this.GroupBox1 = new System.Windows.Forms.GroupBox();
            this.btnDegreeZero = new System.Windows.Forms.Button();
            this.btnDegree90 = new System.Windows.Forms.Button();
            this.btnMove45 = new System.Windows.Forms.Button();
            this.GroupBox9 = new System.Windows.Forms.GroupBox();
            this.btnRDZgripp = new System.Windows.Forms.Button();
            this.GroupBox6 = new System.Windows.Forms.GroupBox();
            this.btnMoveAlleq0 = new System.Windows.Forms.Button();
            this.grpFrontEnd.SuspendLayout();
            this.tabControlEx1.SuspendLayout();
            this.tabMove.SuspendLayout();
            this.GroupBox5.SuspendLayout();
            this.GroupBox2.SuspendLayout();
            this.tabOptions.SuspendLayout();
            this.GroupBox3.SuspendLayout();
            this.GroupBox8.SuspendLayout();
            this.GroupBox7.SuspendLayout();
            this.GroupBox4.SuspendLayout();
            this.GroupBox1.SuspendLayout();
            this.GroupBox9.SuspendLayout();
            this.GroupBox6.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpFrontEnd
            // 
            this.grpFrontEnd.Controls.Add(this.btnOptions);
            this.grpFrontEnd.Controls.Add(this.btnStart);
            this.grpFrontEnd.Location = new System.Drawing.Point(12, 14);
            this.grpFrontEnd.Name = "grpFrontEnd";
            this.grpFrontEnd.Size = new System.Drawing.Size(110, 130);
            this.grpFrontEnd.TabIndex = 38;
            this.grpFrontEnd.TabStop = false;
            this.grpFrontEnd.Text = "Front end";
            // 
            // btnOptions
            // 
            this.btnOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOptions.Location = new System.Drawing.Point(6, 18);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(98, 50);
            this.btnOptions.TabIndex = 29;
            this.btnOptions.Text = "DayMode (1)";
            this.btnOptions.UseVisualStyleBackColor = true;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // btnStart
            // 
            this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStart.Location = new System.Drawing.Point(6, 74);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(98, 50);
            this.btnStart.TabIndex = 30;
            this.btnStart.Text = "Jog";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // tabControlEx1
            // 
            this.tabControlEx1.Alignment = System.Windows.Forms.TabAlignment.Right;
            this.tabControlEx1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlEx1.Controls.Add(this.tabMove);
            this.tabControlEx1.Controls.Add(this.tabOptions);
            this.tabControlEx1.Font = new System.Drawing.Font("MS Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabControlEx1.ItemSize = new System.Drawing.Size(109, 20);
            this.tabControlEx1.Location = new System.Drawing.Point(128, 0);
            this.tabControlEx1.Multiline = true;
            this.tabControlEx1.Name = "tabControlEx1";
            this.tabControlEx1.Padding = new System.Drawing.Point(0, 0);
            this.tabControlEx1.SelectedIndex = 0;
            this.tabControlEx1.ShowTabHeaders = false;
            this.tabControlEx1.Size = new System.Drawing.Size(892, 159);
            this.tabControlEx1.TabIndex = 37;
            // 
            // tabMove
            // 
            this.tabMove.Controls.Add(this.ctlJogPad1);
            this.tabMove.Controls.Add(this.GroupBox5);
            this.tabMove.Controls.Add(this.GroupBox2);
            this.tabMove.Font = new System.Drawing.Font("MS Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabMove.Location = new System.Drawing.Point(4, 4);
            this.tabMove.Name = "tabMove";
            this.tabMove.Size = new System.Drawing.Size(864, 151);
            this.tabMove.TabIndex = 1;
            this.tabMove.Text = "DayMode (1)";
            this.tabMove.UseVisualStyleBackColor = true;
            // 
            // ctlJogPad1
            // 
            this.ctlJogPad1.Location = new System.Drawing.Point(410, 0);
            this.ctlJogPad1.Margin = new System.Windows.Forms.Padding(4);
            this.ctlJogPad1.Name = "ctlJogPad1";
            this.ctlJogPad1.Size = new System.Drawing.Size(254, 148);
            this.ctlJogPad1.TabIndex = 35;
            this.ctlJogPad1.Load += new System.EventHandler(this.ctlJogPad1_Load);
            // 
            // GroupBox5
            // 
            this.GroupBox5.Controls.Add(this.btnMoveXYzero);
            this.GroupBox5.Controls.Add(this.btnMoveX0);
            this.GroupBox5.Controls.Add(this.btnMoveY0);
            this.GroupBox5.Location = new System.Drawing.Point(251, 7);
            this.GroupBox5.Name = "GroupBox5";
            this.GroupBox5.Size = new System.Drawing.Size(152, 130);
            this.GroupBox5.TabIndex = 34;
            this.GroupBox5.TabStop = false;
            this.GroupBox5.Text = "XY Plane";
            // 
            // btnMoveXYzero
            // 
            this.btnMoveXYzero.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMoveXYzero.Location = new System.Drawing.Point(6, 91);
            this.btnMoveXYzero.Name = "btnMoveXYzero";
            this.btnMoveXYzero.Size = new System.Drawing.Size(140, 30);
            this.btnMoveXYzero.TabIndex = 31;
            this.btnMoveXYzero.Text = "X - Y -> 0";
            this.btnMoveXYzero.UseVisualStyleBackColor = true;
            this.btnMoveXYzero.Click += new System.EventHandler(this.btnMoveXYzero_Click);
            // 
            // btnMoveX0
            // 
            this.btnMoveX0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMoveX0.Location = new System.Drawing.Point(6, 19);
            this.btnMoveX0.Name = "btnMoveX0";
            this.btnMoveX0.Size = new System.Drawing.Size(140, 30);
            this.btnMoveX0.TabIndex = 29;
            this.btnMoveX0.Text = "X -> 0";
            this.btnMoveX0.UseVisualStyleBackColor = true;
            this.btnMoveX0.Click += new System.EventHandler(this.btnMoveX0_Click);
            // 
            // btnMoveY0
            // 
            this.btnMoveY0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMoveY0.Location = new System.Drawing.Point(6, 55);
            this.btnMoveY0.Name = "btnMoveY0";
            this.btnMoveY0.Size = new System.Drawing.Size(140, 30);
            this.btnMoveY0.TabIndex = 30;
            this.btnMoveY0.Text = "Y - > 0";
            this.btnMoveY0.UseVisualStyleBackColor = true;
            this.btnMoveY0.Click += new System.EventHandler(this.btnMoveY0_Click);
            // 
            // GroupBox2
            // 
            this.GroupBox2.Controls.Add(this.btnDegreeCurr);
            this.GroupBox2.Controls.Add(this.btnDegreeSpindelsequ0);
            this.GroupBox2.Controls.Add(this.btnDegreeInit);
            this.GroupBox2.Controls.Add(this.btnRead);
            this.GroupBox2.Location = new System.Drawing.Point(3, 7);
            this.GroupBox2.Name = "GroupBox2";
            this.GroupBox2.Size = new System.Drawing.Size(242, 130);
            this.GroupBox2.TabIndex = 33;
            this.GroupBox2.TabStop = false;
            this.GroupBox2.Text = "X/Y Plane";
            // 
            // btnDegreeCurr
            // 
            this.btnDegreeCurr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDegreeCurr.Location = new System.Drawing.Point(126, 19);
            this.btnDegreeCurr.Name = "btnDegreeCurr";
            this.btnDegreeCurr.Size = new System.Drawing.Size(110, 30);
            this.btnDegreeCurr.TabIndex = 32;
            this.btnDegreeCurr.Text = "Current -> 0";
            this.btnDegreeCurr.UseVisualStyleBackColor = true;
            // 
            // btnDegreeSpindelsequ0
            // 
            this.btnDegreeSpindelsequ0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDegreeSpindelsequ0.Location = new System.Drawing.Point(6, 91);
            this.btnDegreeSpindelsequ0.Name = "btnDegreeSpindelsequ0";
            this.btnDegreeSpindelsequ0.Size = new System.Drawing.Size(230, 30);
            this.btnDegreeSpindelsequ0.TabIndex = 31;
            this.btnDegreeSpindelsequ0.Text = "spindle X ought to be 0";
            this.btnDegreeSpindelsequ0.UseVisualStyleBackColor = true;
            this.btnDegreeSpindelsequ0.Click += new System.EventHandler(this.btnDegreeSpindelsequ0_Click);
            // 
            // btnDegreeInit
            // 
            this.btnDegreeInit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDegreeInit.Location = new System.Drawing.Point(6, 19);
            this.btnDegreeInit.Name = "btnDegreeInit";
            this.btnDegreeInit.Size = new System.Drawing.Size(110, 30);
            this.btnDegreeInit.TabIndex = 29;
            this.btnDegreeInit.Text = "Go To Init";
            this.btnDegreeInit.UseVisualStyleBackColor = true;
            this.btnDegreeInit.Click += new System.EventHandler(this.btnDegreeInit_Click);
            // 
            // btnRead
            // 
            this.btnRead.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRead.Location = new System.Drawing.Point(6, 55);
            this.btnRead.Name = "btnRead";
            this.btnRead.Size = new System.Drawing.Size(230, 30);
            this.btnRead.TabIndex = 30;
            this.btnRead.Text = "Read";
            this.btnRead.UseVisualStyleBackColor = true;
            // 
            // tabOptions
            // 
            this.tabOptions.Controls.Add(this.GroupBox3);
            this.tabOptions.Controls.Add(this.GroupBox8);
            this.tabOptions.Controls.Add(this.GroupBox7);
            this.tabOptions.Controls.Add(this.GroupBox4);
            this.tabOptions.Controls.Add(this.GroupBox1);
            this.tabOptions.Controls.Add(this.GroupBox9);
            this.tabOptions.Controls.Add(this.GroupBox6);
            this.tabOptions.Font = new System.Drawing.Font("MS Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabOptions.Location = new System.Drawing.Point(4, 4);
            this.tabOptions.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tabOptions.Name = "tabOptions";
            this.tabOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabOptions.Size = new System.Drawing.Size(864, 151);
            this.tabOptions.TabIndex = 0;
            this.tabOptions.Text = "Options";
            this.tabOptions.UseVisualStyleBackColor = true;
            // 
            // GroupBox3
            // 
            this.GroupBox3.Controls.Add(this.btnDegrees);
            this.GroupBox3.Controls.Add(this.btnSetHome);
            this.GroupBox3.Controls.Add(this.btnLoadAuto);
            this.GroupBox3.Location = new System.Drawing.Point(4, 7);
            this.GroupBox3.Name = "GroupBox3";
            this.GroupBox3.Size = new System.Drawing.Size(110, 130);
            this.GroupBox3.TabIndex = 32;
            this.GroupBox3.TabStop = false;
            this.GroupBox3.Text = "Setup";
            // 
            // btnDegrees
            // 
            this.btnDegrees.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDegrees.Location = new System.Drawing.Point(6, 91);
            this.btnDegrees.Name = "btnDegrees";
            this.btnDegrees.Size = new System.Drawing.Size(98, 30);
            this.btnDegrees.TabIndex = 31;
            this.btnDegrees.Text = "Go To Degrees";
            this.btnDegrees.UseVisualStyleBackColor = true;
            this.btnDegrees.Click += new System.EventHandler(this.btnDegrees_Click);
            // 
            // btnSetHome
            // 
            this.btnSetHome.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSetHome.Location = new System.Drawing.Point(6, 19);
            this.btnSetHome.Name = "btnSetHome";
            this.btnSetHome.Size = new System.Drawing.Size(98, 30);
            this.btnSetHome.TabIndex = 29;
            this.btnSetHome.Text = "Init Position";
            this.btnSetHome.UseVisualStyleBackColor = true;
            this.btnSetHome.Click += new System.EventHandler(this.btnSetHome_Click);
            // 
            // btnLoadAuto
            // 
            this.btnLoadAuto.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLoadAuto.Location = new System.Drawing.Point(6, 55);
            this.btnLoadAuto.Name = "btnLoadAuto";
            this.btnLoadAuto.Size = new System.Drawing.Size(98, 30);
            this.btnLoadAuto.TabIndex = 30;
            this.btnLoadAuto.Text = "FastHoming";
            this.btnLoadAuto.UseVisualStyleBackColor = true;
            this.btnLoadAuto.Click += new System.EventHandler(this.btnLoadAuto_Click);
            // 
            // GroupBox8
            // 
            this.GroupBox8.Controls.Add(this.btnDegreeApproach);
            this.GroupBox8.Location = new System.Drawing.Point(468, 75);
            this.GroupBox8.Name = "GroupBox8";
            this.GroupBox8.Size = new System.Drawing.Size(110, 62);
            this.GroupBox8.TabIndex = 35;
            this.GroupBox8.TabStop = false;
            this.GroupBox8.Text = "Z Position";
            // 
            // btnDegreeApproach
            // 
            this.btnDegreeApproach.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDegreeApproach.Location = new System.Drawing.Point(6, 23);
            this.btnDegreeApproach.Name = "btnDegreeApproach";
            this.btnDegreeApproach.Size = new System.Drawing.Size(98, 30);
            this.btnDegreeApproach.TabIndex = 29;
            this.btnDegreeApproach.Text = "Approach";
            this.btnDegreeApproach.UseVisualStyleBackColor = true;
            this.btnDegreeApproach.Click += new System.EventHandler(this.btnApproach_Click);
            // 
            // GroupBox7
            // 
            this.GroupBox7.Controls.Add(this.btnDegreeMiddle);
            this.GroupBox7.Controls.Add(this.btnMoveZ0Lift);
            this.GroupBox7.Controls.Add(this.btnMoveZ0);
            this.GroupBox7.Location = new System.Drawing.Point(120, 7);
            this.GroupBox7.Name = "GroupBox7";
            this.GroupBox7.Size = new System.Drawing.Size(110, 130);
            this.GroupBox7.TabIndex = 33;
            this.GroupBox7.TabStop = false;
            this.GroupBox7.Text = "Z Plane";
            // 
            // btnDegreeMiddle
            // 
            this.btnDegreeMiddle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDegreeMiddle.Location = new System.Drawing.Point(6, 91);
            this.btnDegreeMiddle.Name = "btnDegreeMiddle";
            this.btnDegreeMiddle.Size = new System.Drawing.Size(98, 30);
            this.btnDegreeMiddle.TabIndex = 31;
            this.btnDegreeMiddle.Text = "RESET";
            this.btnDegreeMiddle.UseVisualStyleBackColor = true;
            this.btnDegreeMiddle.Click += new System.EventHandler(this.btnMove4t45_Click);
            // 
            // btnMoveZ0Lift
            // 
            this.btnMoveZ0Lift.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMoveZ0Lift.Location = new System.Drawing.Point(6, 19);
            this.btnMoveZ0Lift.Name = "btnMoveZ0Lift";
            this.btnMoveZ0Lift.Size = new System.Drawing.Size(98, 30);
            this.btnMoveZ0Lift.TabIndex = 29;
            this.btnMoveZ0Lift.Text = "Z -> Lift";
            this.btnMoveZ0Lift.UseVisualStyleBackColor = true;
            this.btnMoveZ0Lift.Click += new System.EventHandler(this.btnMoveZ0Lift_Click);
            // 
            // btnMoveZ0
            // 
            this.btnMoveZ0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMoveZ0.Location = new System.Drawing.Point(6, 55);
            this.btnMoveZ0.Name = "btnMoveZ0";
            this.btnMoveZ0.Size = new System.Drawing.Size(98, 30);
            this.btnMoveZ0.TabIndex = 30;
            this.btnMoveZ0.Text = "Z -> Zero";
            this.btnMoveZ0.UseVisualStyleBackColor = true;
            this.btnMoveZ0.Click += new System.EventHandler(this.btnMoveZ0_Click);
            // 
            // GroupBox4
            // 
            this.GroupBox4.Controls.Add(this.btnMoveTheta0);
            this.GroupBox4.Location = new System.Drawing.Point(468, 7);
            this.GroupBox4.Name = "GroupBox4";
            this.GroupBox4.Size = new System.Drawing.Size(110, 62);
            this.GroupBox4.TabIndex = 34;
            this.GroupBox4.TabStop = false;
            this.GroupBox4.Text = "Z Position";
            // 
            // btnMoveTheta0
            // 
            this.btnMoveTheta0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMoveTheta0.Location = new System.Drawing.Point(6, 19);
            this.btnMoveTheta0.Name = "btnMoveTheta0";
            this.btnMoveTheta0.Size = new System.Drawing.Size(98, 30);
            this.btnMoveTheta0.TabIndex = 29;
            this.btnMoveTheta0.Text = "Go To Park";
            this.btnMoveTheta0.UseVisualStyleBackColor = true;
            this.btnMoveTheta0.Click += new System.EventHandler(this.btnMoveTheta0_Click);
            // 
            // GroupBox1
            // 
            this.GroupBox1.Controls.Add(this.btnDegreeZero);
            this.GroupBox1.Controls.Add(this.btnDegree90);
            this.GroupBox1.Controls.Add(this.btnMove45);
            this.GroupBox1.Location = new System.Drawing.Point(236, 7);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new System.Drawing.Size(110, 130);
            this.GroupBox1.TabIndex = 34;
            this.GroupBox1.TabStop = false;
            this.GroupBox1.Text = "All & Z Axis";
            // 
            // btnDegreeZero
            // 
            this.btnDegreeZero.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDegreeZero.Location = new System.Drawing.Point(6, 91);
            this.btnDegreeZero.Name = "btnDegreeZero";
            this.btnDegreeZero.Size = new System.Drawing.Size(98, 30);
            this.btnDegreeZero.TabIndex = 31;
            this.btnDegreeZero.Text = "0";
            this.btnDegreeZero.UseVisualStyleBackColor = true;
            this.btnDegreeZero.Click += new System.EventHandler(this.btnDegreeZero_Click);
            // 
            // btnDegree90
            // 
            this.btnDegree90.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDegree90.Location = new System.Drawing.Point(6, 19);
            this.btnDegree90.Name = "btnDegree90";
            this.btnDegree90.Size = new System.Drawing.Size(98, 30);
            this.btnDegree90.TabIndex = 29;
            this.btnDegree90.Text = "90";
            this.btnDegree90.UseVisualStyleBackColor = true;
            this.btnDegree90.Click += new System.EventHandler(this.btnMove4t90_Click);
            // 
            // btnMove45
            // 
            this.btnMove45.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMove45.Location = new System.Drawing.Point(6, 55);
            this.btnMove45.Name = "btnMove45";
            this.btnMove45.Size = new System.Drawing.Size(98, 30);
            this.btnMove45.TabIndex = 30;
            this.btnMove45.Text = "45";
            this.btnMove45.UseVisualStyleBackColor = true;
            this.btnMove45.Click += new System.EventHandler(this.arrange_Click);
            // 
            // GroupBox9
            // 
            this.GroupBox9.Controls.Add(this.btnRDZgripp);
            this.GroupBox9.Location = new System.Drawing.Point(352, 75);
            this.GroupBox9.Name = "GroupBox9";
            this.GroupBox9.Size = new System.Drawing.Size(110, 62);
            this.GroupBox9.TabIndex = 34;
            this.GroupBox9.TabStop = false;
            this.GroupBox9.Text = "Plant Pot";
            // 
            // btnRDZgripp
            // 
            this.btnRDZgripp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRDZgripp.Location = new System.Drawing.Point(6, 23);
            this.btnRDZgripp.Name = "btnRDZgripp";
            this.btnRDZgripp.Size = new System.Drawing.Size(98, 30);
            this.btnRDZgripp.TabIndex = 29;
            this.btnRDZgripp.Text = "1. Gripp";
            this.btnRDZgripp.UseVisualStyleBackColor = true;
            this.btnRDZgripp.Click += new System.EventHandler(this.btnRDZgripp_Click);
            // 
            // GroupBox6
            // 
            this.GroupBox6.Controls.Add(this.btnMoveAlleq0);
            this.GroupBox6.Location = new System.Drawing.Point(352, 7);
            this.GroupBox6.Name = "GroupBox6";
            this.GroupBox6.Size = new System.Drawing.Size(110, 62);
            this.GroupBox6.TabIndex = 33;
            this.GroupBox6.TabStop = false;
            this.GroupBox6.Text = "Setup";
            // 
            // btnMoveAlleq0
            // 
            this.btnMoveAlleq0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMoveAlleq0.Location = new System.Drawing.Point(6, 19);
            this.btnMoveAlleq0.Name = "btnMoveAlleq0";
            this.btnMoveAlleq0.Size = new System.Drawing.Size(98, 30);
            this.btnMoveAlleq0.TabIndex = 29;
            this.btnMoveAlleq0.Text = "All -> 0";
            this.btnMoveAlleq0.UseVisualStyleBackColor = true;
            this.btnMoveAlleq0.Click += new System.EventHandler(this.btnMoveAlleq0_Click);
            // 
            // DynOrigin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1020, 159);
            this.Controls.Add(this.grpFrontEnd);
            this.Controls.Add(this.tabControlEx1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DynOrigin";
            this.Text = "DynOrigin";
            this.Load += new System.EventHandler(this.DynOrigin_Load);
            this.grpFrontEnd.ResumeLayout(false);
            this.tabControlEx1.ResumeLayout(false);
            this.tabMove.ResumeLayout(false);
            this.GroupBox5.ResumeLayout(false);
            this.GroupBox2.ResumeLayout(false);
            this.tabOptions.ResumeLayout(false);
            this.GroupBox3.ResumeLayout(false);
            this.GroupBox8.ResumeLayout(false);
            this.GroupBox7.ResumeLayout(false);
            this.GroupBox4.ResumeLayout(false);
            this.GroupBox1.ResumeLayout(false);
            this.GroupBox9.ResumeLayout(false);
            this.GroupBox6.ResumeLayout(false);
            this.ResumeLayout(false);

	}

	private void btnSetHome_Click(object sender, EventArgs e)
	{
		parentWP.Controller.Xequ0();
	}

	private void btnDegrees_Click(object sender, EventArgs e)
	{
		parentWP.Controller.XYequ0();
	}

	private void btnLoadAuto_Click(object sender, EventArgs e)
	{
		parentWP.Controller.Yequ0();
	}

	private void btnMoveZ0Lift_Click(object sender, EventArgs e)
	{
		parentWP.Controller.ZequLift();
	}

	private void btnMoveZ0_Click(object sender, EventArgs e)
	{
		parentWP.Controller.Zequ0();
	}

	private void btnMove4t45_Click(object sender, EventArgs e)
	{
		parentWP.Controller.ZequBottom();
	}

	private void btnMoveAlleq0_Click(object sender, EventArgs e)
	{
		parentWP.Controller.Axisequ0(new AxisType[] { AxisType.X, AxisType.Y, AxisType.Z });
	}

	private void btnRDZgripp_Click(object sender, EventArgs e)
	{
	}

	private void btnMoveTheta0_Click(object sender, EventArgs e)
	{
		parentWP.Controller.XYequPark();
	}

	private void btnMove4t90_Click(object sender, EventArgs e)
	{
		Motor motorX = parentWP.Controller.getPrimaryMotorByAxis(AxisType.X);
		Motor motorY = parentWP.Controller.getPrimaryMotorByAxis(AxisType.Y);
		parentWP.Controller.SelectedCell.Degrees = (180.0 / Math.PI) * Functions.GETANGLE(motorX.UserPosition, motorY.UserPosition) - 90.0;
	}

	private void arrange_Click(object sender, EventArgs e)
	{
		Motor motorX = parentWP.Controller.getPrimaryMotorByAxis(AxisType.X);
		Motor motorY = parentWP.Controller.getPrimaryMotorByAxis(AxisType.Y);
		parentWP.Controller.SelectedCell.Degrees = (180.0 / Math.PI) * Functions.GETANGLE(motorX.UserPosition, motorY.UserPosition);
	}

	private void btnDegreeZero_Click(object sender, EventArgs e)
	{
		parentWP.Controller.SelectedCell.Degrees = 0;
	}

	private void btnApproach_Click(object sender, EventArgs e)
	{
		parentWP.Controller.AutoHome();
	}

	private void DynOrigin_Load(object sender, EventArgs e)
	{
	}

	private void ctlJogPad1_Load(object sender, EventArgs e)
	{
	}

	private void btnDegreeSpindelsequ0_Click(object sender, EventArgs e)
	{
		if (parentWP.Controller.ISBUSY()) {
			return;
		}
		parentWP.Controller.ActiveFunctions += 1;
		parentWP.Controller.LiftTop();
		parentWP.Controller.AJogXYto(0, 0, null, null, null, null);
		parentWP.Controller.ActiveFunctions -= 1;
	}

	private void btnDegreeInit_Click(object sender, EventArgs e)
	{
		if (parentWP.Controller.ISBUSY()) {
			return;
		}
		parentWP.Controller.ActiveFunctions += 1;
		parentWP.Controller.JogXYto(0, 0, null, null, null, null);
		parentWP.Controller.ActiveFunctions -= 1;
	}

	private void btnMoveX0_Click(object sender, EventArgs e)
	{
		parentWP.Controller.AJogAxisto(0, AxisType.X, null, null, null, null);
	}

	private void btnMoveY0_Click(object sender, EventArgs e)
	{
		parentWP.Controller.AJogAxisto(0, AxisType.Y, null, null, null, null);
	}

	private void btnMoveXYzero_Click(object sender, EventArgs e)
	{
		parentWP.Controller.JogXYto(0, 0, null, null, null, null);
	}

	private void btnOptions_Click(object sender, EventArgs e)
	{
		tabControlEx1.SelectedTab = tabMove;
	}

	private void btnStart_Click(object sender, EventArgs e)
	{
		tabControlEx1.SelectedTab = tabOptions;
	}
	
}
}
