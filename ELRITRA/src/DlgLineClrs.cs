/*
 * Runs a modal dialog where the user picks a plane colour, either from nine preset swatches or
 * from a custom ColorDialog, and sets a constructional-plane checkbox. Each radio button's Tag
 * indexes ClrPlanes, and its handler copies that entry into ColLine and repaints panel2. panel2
 * shows ColLine as a strip, while panel1 draws the nine swatches beside the buttons. Callers set
 * nNum and bGSoE before the form loads, because the Load handler reads them to lock the checkbox.
 * Each choice writes ColLine at once, so pressing Cancel does not undo it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
//--------------------------------------------------------------
namespace ELRITRA
{
//define color of the plane
    public class DlgLineClrs : System.Windows.Forms.Form
    {
        /// <summary>
        /// Nine preset colours at indices 0 to 8, matching the radio buttons' Tag strings, filled
        /// in by the constructor.
        /// </summary>
        public System.Drawing.Color[] ClrPlanes = new System.Drawing.Color[9];
        /// <summary>
        /// The colour panel2 shows and the custom dialog opens on; it keeps its default value until
        /// a caller sets it or a choice is made.
        /// </summary>
        public Color ColLine;

        int nNumPlane;
        /// <summary>
        /// When true, Load forces the checkbox checked and disabled.
        /// </summary>
        public bool bGSoE;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnUserCol;
        private System.Windows.Forms.RadioButton rbCol9;
        private System.Windows.Forms.RadioButton rbCol8;
        private System.Windows.Forms.RadioButton rbCol7;
        private System.Windows.Forms.RadioButton rbCol6;
        private System.Windows.Forms.RadioButton rbCol5;
        private System.Windows.Forms.RadioButton rbCol4;
        private System.Windows.Forms.RadioButton rbCol3;
        private System.Windows.Forms.RadioButton rbCol2;
        private System.Windows.Forms.RadioButton rbCol1;
        private System.Windows.Forms.CheckBox cbConstructPlane;

        /// <summary>
        /// Reads and writes the checkbox itself, so it always reflects the control's current state.
        /// </summary>
        public bool bConstructPlane
        {
            get
            {
                return cbConstructPlane.Checked;
            }
            set
            {
                cbConstructPlane.Checked = value;
            }
        }
        public int nNum
        {
            get
            {
                return nNumPlane;
            }
            set
            {
                nNumPlane = value;
            }
        }
        public DlgLineClrs()
        {
            InitializeComponent();
            ClrPlanes[0] = Color.FromArgb(0, 0, 0);
            ClrPlanes[1] = Color.FromArgb(0, 255, 0);
            ClrPlanes[2] = Color.FromArgb(255, 0, 0);
            ClrPlanes[3] = Color.FromArgb(0, 0, 255);
            ClrPlanes[4] = Color.FromArgb(255, 0, 255);
            ClrPlanes[5] = Color.FromArgb(0, 255, 255);
            ClrPlanes[6] = Color.FromArgb(0, 130, 0);
            ClrPlanes[7] = Color.FromArgb(132, 0, 0);
            ClrPlanes[8] = Color.FromArgb(0, 130, 132);
        }
        private void btnUserCol_Click(object sender, System.EventArgs e)
        {
            using (ColorDialog A = new ColorDialog())
            {
                // Seeding with the current colour makes the dialog open on it; only an OK result
                // replaces ColLine.
                A.Color = ColLine;
                if (A.ShowDialog() == DialogResult.OK)
                {
                    ColLine = A.Color;
                    panel2.Refresh(); 
                };
            }
        }
        private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            using (Graphics gs = e.Graphics)
            {
                // The row pitch comes from the first two buttons, 42 - 20 = 22, so swatch i sits
                // at y = 22*i; the ninth lands at 176, inside panel1's height of 187 and level
                // with its button.
                int nHeightdis = rbCol2.Location.Y - rbCol1.Location.Y;
                for (int i = 0; i < 9; i++)
                {
                    using (SolidBrush brush = new SolidBrush(ClrPlanes[i]))
                    {
                        gs.FillRectangle(brush, 0, i * nHeightdis, 20, 5);
                    };
                }
            }
        }
        private void panel2_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            using (Graphics gs = e.Graphics)
            {
                using (SolidBrush brush = new SolidBrush(ColLine))
                {
                    gs.FillRectangle(brush, 0, 0, 80, 10);
                }
            }
        }
        private void rbCol_CheckedChanged(object sender, System.EventArgs e)
        {
            System.Windows.Forms.RadioButton rdb = (System.Windows.Forms.RadioButton)sender;
            // CheckedChanged also fires for the button being cleared; only the newly checked one
            // changes the colour.
            if (rdb.Checked)
            {
                // The Tag strings "0" to "8" come from InitializeComponent, and a missing or
                // non-numeric Tag would throw here.
                int nTag = (int.Parse((string)rdb.Tag));
                ColLine = ClrPlanes[nTag];
                panel2.Refresh(); 
            }
        }
        private void DlgLineClrs_Load(object sender, System.EventArgs e)
        {
            // With a zero plane count the checkbox is disabled but keeps whatever value was set.
            if (nNumPlane == 0)
            {
                cbConstructPlane.Enabled = false;
            };
            // This runs after the zero check, so bGSoE wins: the box ends up checked and disabled
            // either way.
            if (bGSoE)
            {
                cbConstructPlane.Checked = true;
                cbConstructPlane.Enabled = false;
            };
        }
    //----------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        //---------------------------------------------------------------
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnUserCol = new System.Windows.Forms.Button();
            this.rbCol9 = new System.Windows.Forms.RadioButton();
            this.rbCol8 = new System.Windows.Forms.RadioButton();
            this.rbCol7 = new System.Windows.Forms.RadioButton();
            this.rbCol6 = new System.Windows.Forms.RadioButton();
            this.rbCol5 = new System.Windows.Forms.RadioButton();
            this.rbCol4 = new System.Windows.Forms.RadioButton();
            this.rbCol3 = new System.Windows.Forms.RadioButton();
            this.rbCol2 = new System.Windows.Forms.RadioButton();
            this.rbCol1 = new System.Windows.Forms.RadioButton();
            this.cbConstructPlane = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // btnCancel
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(128, 275);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 16;
            this.btnCancel.Text = "Cancel";
            // btnOK
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(40, 275);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 15;
            this.btnOK.Text = "OK";
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(136, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 13);
            this.label1.TabIndex = 19;
            this.label1.Text = "Plane Color:";
            // panel2
            this.panel2.Location = new System.Drawing.Point(136, 52);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(79, 5);
            this.panel2.TabIndex = 18;
            this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
            // groupBox1
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Controls.Add(this.btnUserCol);
            this.groupBox1.Controls.Add(this.rbCol9);
            this.groupBox1.Controls.Add(this.rbCol8);
            this.groupBox1.Controls.Add(this.rbCol7);
            this.groupBox1.Controls.Add(this.rbCol6);
            this.groupBox1.Controls.Add(this.rbCol5);
            this.groupBox1.Controls.Add(this.rbCol4);
            this.groupBox1.Controls.Add(this.rbCol3);
            this.groupBox1.Controls.Add(this.rbCol2);
            this.groupBox1.Controls.Add(this.rbCol1);
            this.groupBox1.Location = new System.Drawing.Point(13, 9);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(94, 250);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Choose Color";
            // panel1
            this.panel1.Location = new System.Drawing.Point(35, 24);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(34, 187);
            this.panel1.TabIndex = 10;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // btnUserCol
            this.btnUserCol.Location = new System.Drawing.Point(6, 219);
            this.btnUserCol.Name = "btnUserCol";
            this.btnUserCol.Size = new System.Drawing.Size(81, 23);
            this.btnUserCol.TabIndex = 9;
            this.btnUserCol.Text = "Custom Color";
            this.btnUserCol.Click += new System.EventHandler(this.btnUserCol_Click);
            // rbCol9
            this.rbCol9.Location = new System.Drawing.Point(12, 196);
            this.rbCol9.Name = "rbCol9";
            this.rbCol9.Size = new System.Drawing.Size(21, 16);
            this.rbCol9.TabIndex = 8;
            this.rbCol9.Tag = "8";
            this.rbCol9.CheckedChanged += new System.EventHandler(this.rbCol_CheckedChanged);
            // rbCol8
            this.rbCol8.Location = new System.Drawing.Point(12, 174);
            this.rbCol8.Name = "rbCol8";
            this.rbCol8.Size = new System.Drawing.Size(21, 16);
            this.rbCol8.TabIndex = 7;
            this.rbCol8.Tag = "7";
            this.rbCol8.CheckedChanged += new System.EventHandler(this.rbCol_CheckedChanged);
            // rbCol7
            this.rbCol7.Location = new System.Drawing.Point(12, 152);
            this.rbCol7.Name = "rbCol7";
            this.rbCol7.Size = new System.Drawing.Size(21, 16);
            this.rbCol7.TabIndex = 6;
            this.rbCol7.Tag = "6";
            this.rbCol7.CheckedChanged += new System.EventHandler(this.rbCol_CheckedChanged);
            // rbCol6
            this.rbCol6.Location = new System.Drawing.Point(12, 130);
            this.rbCol6.Name = "rbCol6";
            this.rbCol6.Size = new System.Drawing.Size(21, 16);
            this.rbCol6.TabIndex = 5;
            this.rbCol6.Tag = "5";
            this.rbCol6.CheckedChanged += new System.EventHandler(this.rbCol_CheckedChanged);
            // rbCol5
            this.rbCol5.Location = new System.Drawing.Point(12, 108);
            this.rbCol5.Name = "rbCol5";
            this.rbCol5.Size = new System.Drawing.Size(21, 16);
            this.rbCol5.TabIndex = 4;
            this.rbCol5.Tag = "4";
            this.rbCol5.CheckedChanged += new System.EventHandler(this.rbCol_CheckedChanged);
            // rbCol4
            this.rbCol4.Location = new System.Drawing.Point(12, 86);
            this.rbCol4.Name = "rbCol4";
            this.rbCol4.Size = new System.Drawing.Size(21, 16);
            this.rbCol4.TabIndex = 3;
            this.rbCol4.Tag = "3";
            this.rbCol4.CheckedChanged += new System.EventHandler(this.rbCol_CheckedChanged);
            // rbCol3
            this.rbCol3.Location = new System.Drawing.Point(12, 64);
            this.rbCol3.Name = "rbCol3";
            this.rbCol3.Size = new System.Drawing.Size(21, 16);
            this.rbCol3.TabIndex = 2;
            this.rbCol3.Tag = "2";
            this.rbCol3.CheckedChanged += new System.EventHandler(this.rbCol_CheckedChanged);
            // rbCol2
            this.rbCol2.Location = new System.Drawing.Point(12, 42);
            this.rbCol2.Name = "rbCol2";
            this.rbCol2.Size = new System.Drawing.Size(21, 16);
            this.rbCol2.TabIndex = 1;
            this.rbCol2.Tag = "1";
            this.rbCol2.CheckedChanged += new System.EventHandler(this.rbCol_CheckedChanged);
            // rbCol1
            this.rbCol1.Location = new System.Drawing.Point(12, 20);
            this.rbCol1.Name = "rbCol1";
            this.rbCol1.Size = new System.Drawing.Size(21, 16);
            this.rbCol1.TabIndex = 0;
            this.rbCol1.Tag = "0";
            this.rbCol1.CheckedChanged += new System.EventHandler(this.rbCol_CheckedChanged);
            // cbConstructPlane
            this.cbConstructPlane.Location = new System.Drawing.Point(128, 106);
            this.cbConstructPlane.Name = "cbConstructPlane";
            this.cbConstructPlane.Size = new System.Drawing.Size(104, 38);
            this.cbConstructPlane.TabIndex = 20;
            this.cbConstructPlane.Text = "Constructional Plane";
            this.cbConstructPlane.UseVisualStyleBackColor = true;
            // DlgLineClrs
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(245, 310);
            this.Controls.Add(this.cbConstructPlane);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgLineClrs";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Plane Color";
            this.Load += new System.EventHandler(this.DlgLineClrs_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
//===================================================================
