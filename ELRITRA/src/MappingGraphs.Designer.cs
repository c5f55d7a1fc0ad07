using LACUtilities;

namespace ELRITRA
{
	partial class MappingGraphs
	{
		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.panelText = new DoubleBufferPanel();
			this.PanelRoom = new DoubleBufferPanel();
			this.tbError = new System.Windows.Forms.TextBox();
			this.GLwin = new ELRITRA.QSControl1();
			this.hsbHorShift = new System.Windows.Forms.HScrollBar();
			this.vsbVerShift = new System.Windows.Forms.VScrollBar();
			this.splOverDistancePanelText = new DoubleBufferPanel();
			this.splOverDistancePanelRoom = new DoubleBufferPanel();
			this.panelLegendText = new DoubleBufferPanel();
			this.panelLegend = new DoubleBufferPanel();
			this.chbRel = new System.Windows.Forms.CheckBox();
			this.panelText.SuspendLayout();
			this.PanelRoom.SuspendLayout();
			this.splOverDistancePanelText.SuspendLayout();
			this.panelLegendText.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelText
			// 
			this.panelText.Controls.Add(this.hsbHorShift);
			this.panelText.Controls.Add(this.vsbVerShift);
			this.panelText.Controls.Add(this.GLwin);
			this.panelText.Controls.Add(this.PanelRoom);
			this.panelText.Location = new System.Drawing.Point(0, 0);
			this.panelText.Name = "panelText";
			this.panelText.Size = new System.Drawing.Size(620, 450);
			this.panelText.TabIndex = 0;
			// 
			// PanelRoom
			// 
			this.PanelRoom.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.PanelRoom.BackColor = System.Drawing.Color.White;
			this.PanelRoom.Controls.Add(this.tbError);
			this.PanelRoom.Location = new System.Drawing.Point(25, 14);
			this.PanelRoom.Name = "PanelRoom";
			this.PanelRoom.Size = new System.Drawing.Size(580, 410);
			this.PanelRoom.TabIndex = 0;
			// 
			// tbError
			// 
			this.tbError.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tbError.Location = new System.Drawing.Point(0, 0);
			this.tbError.Multiline = true;
			this.tbError.Name = "tbError";
			this.tbError.ReadOnly = true;
			this.tbError.Size = new System.Drawing.Size(580, 24);
			this.tbError.TabIndex = 0;
			this.tbError.TabStop = false;
			this.tbError.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.tbError.Visible = false;
			// 
			// GLwin
			// 
			this.GLwin.BackColor = System.Drawing.Color.White;
			this.GLwin.Location = new System.Drawing.Point(25, 14);
			this.GLwin.Name = "GLwin";
			this.GLwin.Size = new System.Drawing.Size(580, 410);
			this.GLwin.TabIndex = 1;
			this.GLwin.Visible = false;
			// 
			// hsbHorShift
			// 
			this.hsbHorShift.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.hsbHorShift.LargeChange = 10;
			this.hsbHorShift.Location = new System.Drawing.Point(25, 14);
			this.hsbHorShift.Maximum = 109;
			this.hsbHorShift.Name = "hsbHorShift";
			this.hsbHorShift.Size = new System.Drawing.Size(563, 17);
			this.hsbHorShift.TabIndex = 2;
			this.hsbHorShift.Value = 50;
			this.hsbHorShift.Visible = false;
			this.hsbHorShift.Scroll += new System.Windows.Forms.ScrollEventHandler(this.HsbHorShift_Scroll);
			// 
			// vsbVerShift
			// 
			this.vsbVerShift.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.vsbVerShift.LargeChange = 10;
			this.vsbVerShift.Location = new System.Drawing.Point(588, 14);
			this.vsbVerShift.Maximum = 109;
			this.vsbVerShift.Name = "vsbVerShift";
			this.vsbVerShift.Size = new System.Drawing.Size(17, 410);
			this.vsbVerShift.TabIndex = 3;
			this.vsbVerShift.Value = 50;
			this.vsbVerShift.Visible = false;
			this.vsbVerShift.Scroll += new System.Windows.Forms.ScrollEventHandler(this.VsbVerShift_Scroll);
			// 
			// splOverDistancePanelText
			// 
			this.splOverDistancePanelText.Controls.Add(this.splOverDistancePanelRoom);
			this.splOverDistancePanelText.Location = new System.Drawing.Point(0, 450);
			this.splOverDistancePanelText.Name = "splOverDistancePanelText";
			this.splOverDistancePanelText.Size = new System.Drawing.Size(620, 200);
			this.splOverDistancePanelText.TabIndex = 1;
			// 
			// splOverDistancePanelRoom
			// 
			this.splOverDistancePanelRoom.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.splOverDistancePanelRoom.BackColor = System.Drawing.Color.White;
			this.splOverDistancePanelRoom.Location = new System.Drawing.Point(25, 14);
			this.splOverDistancePanelRoom.Name = "splOverDistancePanelRoom";
			this.splOverDistancePanelRoom.Size = new System.Drawing.Size(580, 160);
			this.splOverDistancePanelRoom.TabIndex = 0;
			// 
			// panelLegendText
			// 
			this.panelLegendText.Controls.Add(this.panelLegend);
			this.panelLegendText.Controls.Add(this.chbRel);
			this.panelLegendText.Location = new System.Drawing.Point(620, 0);
			this.panelLegendText.Name = "panelLegendText";
			this.panelLegendText.Size = new System.Drawing.Size(80, 450);
			this.panelLegendText.TabIndex = 2;
			this.panelLegendText.Visible = false;
			// 
			// panelLegend
			// 
			this.panelLegend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)));
			this.panelLegend.Location = new System.Drawing.Point(10, 14);
			this.panelLegend.Name = "panelLegend";
			this.panelLegend.Size = new System.Drawing.Size(24, 410);
			this.panelLegend.TabIndex = 0;
			// 
			// chbRel
			// 
			// Only kept with the project file (FileIO.chbRelChecked); nothing else reads it, so it is
			// not shown.
			this.chbRel.AutoSize = true;
			this.chbRel.Location = new System.Drawing.Point(4, 428);
			this.chbRel.Name = "chbRel";
			this.chbRel.TabIndex = 1;
			this.chbRel.Text = "Rel";
			this.chbRel.Visible = false;
			// 
			// MappingGraphs
			// 
			this.Controls.Add(this.panelText);
			this.Controls.Add(this.splOverDistancePanelText);
			this.Controls.Add(this.panelLegendText);
			this.Name = "MappingGraphs";
			this.Size = new System.Drawing.Size(700, 650);
			this.panelText.ResumeLayout(false);
			this.PanelRoom.ResumeLayout(false);
			this.PanelRoom.PerformLayout();
			this.splOverDistancePanelText.ResumeLayout(false);
			this.panelLegendText.ResumeLayout(false);
			this.panelLegendText.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		public DoubleBufferPanel panelText;
		public DoubleBufferPanel PanelRoom;
		public System.Windows.Forms.TextBox tbError;
		public QSControl1 GLwin;
		public System.Windows.Forms.HScrollBar hsbHorShift;
		public System.Windows.Forms.VScrollBar vsbVerShift;
		public DoubleBufferPanel splOverDistancePanelText;
		public DoubleBufferPanel splOverDistancePanelRoom;
		public DoubleBufferPanel panelLegendText;
		public DoubleBufferPanel panelLegend;
		public System.Windows.Forms.CheckBox chbRel;
	}
}
