namespace ELRITRA
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Class for Welcome form.
  /// </summary>
  partial class Welcome : System.Windows.Forms.Form
  {
    /// <summary>
    /// Designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">Whether to dispost or not.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.llFeedBack = new System.Windows.Forms.LinkLabel();
      this.label3 = new System.Windows.Forms.Label();
      this.llEVVETIA = new System.Windows.Forms.LinkLabel();
      this.label4 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.chbDoNotShow = new System.Windows.Forms.CheckBox();
      this.btnOK = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(20, 17);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(456, 38);
      this.label1.TabIndex = 0;
      this.label1.Text = "Welcome to the public beta release of DRADETIA Professional’s Line Array ";
      this.label1.Text += "Calculator II software for VERTEC® line array systems.";
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(20, 55);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(456, 54);
      this.label2.TabIndex = 1;
      this.label2.Text = "DRADETIA hopes you will find the new LAC software a useful working tool for ";
      this.label2.Text += "both predictive analysis and field applications. We thank you for ";
      this.label2.Text += "your interest and look forward to your feedback at:";
      //
      // llFeedBack
      //
      this.llFeedBack.AutoSize = true;
      this.llFeedBack.Location = new System.Drawing.Point(85, 81);
      this.llFeedBack.Name = "llFeedBack";
      this.llFeedBack.Size = new System.Drawing.Size(291, 13);
      this.llFeedBack.TabIndex = 2;
      this.llFeedBack.TabStop = true;
      this.llFeedBack.Text = "http://forums.vendor.example/login.aspx?ReturnUrl=/default.aspx";
      this.llFeedBack.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llFeedBack_LinkClicked);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(20, 108);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(302, 13);
      this.label3.TabIndex = 3;
      this.label3.Text = "This beta release will expire on April 30th, 2010.  Please check";
      this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // llEVVETIA
      // 
      this.llEVVETIA.AutoSize = true;
      this.llEVVETIA.Location = new System.Drawing.Point(317, 108);
      this.llEVVETIA.Name = "llEVVETIA";
      this.llEVVETIA.Size = new System.Drawing.Size(160, 13);
      this.llEVVETIA.TabIndex = 4;
      this.llEVVETIA.TabStop = true;
      this.llEVVETIA.Text = " www.vendor.example/LAC";
      this.llEVVETIA.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llEVVETIA_LinkClicked);
      // 
      // label4
      // 
      this.label4.Location = new System.Drawing.Point(20, 122);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(456, 36);
      this.label4.TabIndex = 5;
      this.label4.Text = "for updates. The general release V1.0 will be available on or before ";
      this.label4.Text += "April 30th. To ensure no interruption in use of this software be ";
      this.label4.Text += "sure to download V1.0 before this date.";
      // 
      // label5
      // 
      this.label5.Location = new System.Drawing.Point(20, 158);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(456, 57);
      this.label5.TabIndex = 6;
      this.label5.Text = "Caution: Always verify that array geometry configurations and ";
      this.label5.Text += "system weights provided by this beta release software do not exceed ";
      this.label5.Text += "existing working load limits (WLL) and system suspension guidelines.";
      // 
      // chbDoNotShow
      // 
      this.chbDoNotShow.AutoSize = true;
      this.chbDoNotShow.Location = new System.Drawing.Point(20, 209);
      this.chbDoNotShow.Name = "chbDoNotShow";
      this.chbDoNotShow.Size = new System.Drawing.Size(196, 17);
      this.chbDoNotShow.TabIndex = 7;
      this.chbDoNotShow.Text = "Do not show me this message again";
      this.chbDoNotShow.UseVisualStyleBackColor = true;
      // 
      // btnOK
      // 
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(387, 210);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.TabIndex = 8;
      this.btnOK.Text = "OK";
      this.btnOK.UseVisualStyleBackColor = true;
      // 
      // Welcome
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(495, 245);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.chbDoNotShow);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.llEVVETIA);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.llFeedBack);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "Welcome";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "DRADETIA LAC II";
      this.Load += new System.EventHandler(this.Welcome_Load);
      this.Shown += new System.EventHandler(this.Welcome_Shown);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.LinkLabel llFeedBack;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.LinkLabel llEVVETIA;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.CheckBox chbDoNotShow;
    private System.Windows.Forms.Button btnOK;    
  }
}
