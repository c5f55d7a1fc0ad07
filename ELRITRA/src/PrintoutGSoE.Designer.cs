namespace ELRITRA
{
    partial class PrintoutGSoE
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panSubs = new System.Windows.Forms.Panel();
            this.Project = new System.Windows.Forms.Label();
            this.PrLocation = new System.Windows.Forms.Label();
            this.Version = new System.Windows.Forms.Label();
            this.Date = new System.Windows.Forms.Label();
            this.Description = new System.Windows.Forms.Label();
            this.SubArrayStat = new System.Windows.Forms.Label();
            this.SubsNumber = new System.Windows.Forms.Label();
            this.Orientation = new System.Windows.Forms.Label();
            this.ContInform = new System.Windows.Forms.Label();
            this.ContNumber = new System.Windows.Forms.Label();
            this.SubsInCont = new System.Windows.Forms.Label();
            this.SubArrayLength = new System.Windows.Forms.Label();
            this.ArrayLength = new System.Windows.Forms.Label();
            this.Coverage = new System.Windows.Forms.Label();
            this.SubSpacing = new System.Windows.Forms.Label();
            this.Distance = new System.Windows.Forms.Label();
            this.Spacing = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // panSubs
            // 
            this.panSubs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panSubs.Location = new System.Drawing.Point(395, 45);
            this.panSubs.Name = "panSubs";
            this.panSubs.Size = new System.Drawing.Size(690, 820);
            this.panSubs.TabIndex = 0;
            // 
            // Project
            // 
            this.Project.AutoSize = true;
            this.Project.Location = new System.Drawing.Point(0, 49);
            this.Project.Name = "Project";
            this.Project.TabIndex = 1;
            this.Project.Text = "Project:";
            // 
            // PrLocation
            // 
            this.PrLocation.AutoSize = true;
            this.PrLocation.Location = new System.Drawing.Point(0, 73);
            this.PrLocation.Name = "PrLocation";
            this.PrLocation.TabIndex = 2;
            this.PrLocation.Text = "Location:";
            // 
            // Version
            // 
            this.Version.AutoSize = true;
            this.Version.Location = new System.Drawing.Point(0, 97);
            this.Version.Name = "Version";
            this.Version.TabIndex = 3;
            this.Version.Text = "Author:";
            // 
            // Date
            // 
            this.Date.AutoSize = true;
            this.Date.Location = new System.Drawing.Point(0, 121);
            this.Date.Name = "Date";
            this.Date.TabIndex = 4;
            this.Date.Text = "Date:";
            // 
            // Description
            // 
            this.Description.AutoSize = true;
            this.Description.Location = new System.Drawing.Point(0, 145);
            this.Description.Name = "Description";
            this.Description.TabIndex = 5;
            this.Description.Text = "Description:";
            // 
            // SubArrayStat
            // 
            this.SubArrayStat.AutoSize = true;
            this.SubArrayStat.Location = new System.Drawing.Point(150, 214);
            this.SubArrayStat.Name = "SubArrayStat";
            this.SubArrayStat.TabIndex = 6;
            this.SubArrayStat.Text = "Subwoofer Array";
            // 
            // SubsNumber
            // 
            this.SubsNumber.AutoSize = true;
            this.SubsNumber.Location = new System.Drawing.Point(0, 238);
            this.SubsNumber.Name = "SubsNumber";
            this.SubsNumber.TabIndex = 7;
            this.SubsNumber.Text = "Number of Subwoofers:";
            // 
            // Orientation
            // 
            this.Orientation.AutoSize = true;
            this.Orientation.Location = new System.Drawing.Point(0, 262);
            this.Orientation.Name = "Orientation";
            this.Orientation.TabIndex = 8;
            this.Orientation.Text = "Orientation:";
            // 
            // ContInform
            // 
            this.ContInform.AutoSize = true;
            this.ContInform.Location = new System.Drawing.Point(150, 294);
            this.ContInform.Name = "ContInform";
            this.ContInform.TabIndex = 9;
            this.ContInform.Text = "Containers";
            // 
            // ContNumber
            // 
            this.ContNumber.AutoSize = true;
            this.ContNumber.Location = new System.Drawing.Point(0, 318);
            this.ContNumber.Name = "ContNumber";
            this.ContNumber.TabIndex = 10;
            this.ContNumber.Text = "Number of Containers:";
            // 
            // SubsInCont
            // 
            this.SubsInCont.AutoSize = true;
            this.SubsInCont.Location = new System.Drawing.Point(0, 342);
            this.SubsInCont.Name = "SubsInCont";
            this.SubsInCont.TabIndex = 11;
            this.SubsInCont.Text = "Subs per Container:";
            // 
            // SubArrayLength
            // 
            this.SubArrayLength.AutoSize = true;
            this.SubArrayLength.Location = new System.Drawing.Point(150, 374);
            this.SubArrayLength.Name = "SubArrayLength";
            this.SubArrayLength.TabIndex = 12;
            this.SubArrayLength.Text = "Array Length and Coverage";
            // 
            // ArrayLength
            // 
            this.ArrayLength.AutoSize = true;
            this.ArrayLength.Location = new System.Drawing.Point(0, 398);
            this.ArrayLength.Name = "ArrayLength";
            this.ArrayLength.TabIndex = 13;
            this.ArrayLength.Text = "Array Length:";
            // 
            // Coverage
            // 
            this.Coverage.AutoSize = true;
            this.Coverage.Location = new System.Drawing.Point(0, 422);
            this.Coverage.Name = "Coverage";
            this.Coverage.TabIndex = 14;
            this.Coverage.Text = "Coverage Angle:";
            // 
            // SubSpacing
            // 
            this.SubSpacing.AutoSize = true;
            this.SubSpacing.Location = new System.Drawing.Point(150, 454);
            this.SubSpacing.Name = "SubSpacing";
            this.SubSpacing.TabIndex = 15;
            this.SubSpacing.Text = "Spacing";
            // 
            // Distance
            // 
            this.Distance.AutoSize = true;
            this.Distance.Location = new System.Drawing.Point(0, 478);
            this.Distance.Name = "Distance";
            this.Distance.TabIndex = 16;
            this.Distance.Text = "Spacing:";
            // 
            // Spacing
            // 
            this.Spacing.AutoSize = true;
            this.Spacing.Location = new System.Drawing.Point(0, 502);
            this.Spacing.Name = "Spacing";
            this.Spacing.TabIndex = 17;
            this.Spacing.Text = "Measured:";
            // 
            // PrintoutGSoE
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1110, 880);
            this.Controls.Add(this.panSubs);
            this.Controls.Add(this.Project);
            this.Controls.Add(this.PrLocation);
            this.Controls.Add(this.Version);
            this.Controls.Add(this.Date);
            this.Controls.Add(this.Description);
            this.Controls.Add(this.SubArrayStat);
            this.Controls.Add(this.SubsNumber);
            this.Controls.Add(this.Orientation);
            this.Controls.Add(this.ContInform);
            this.Controls.Add(this.ContNumber);
            this.Controls.Add(this.SubsInCont);
            this.Controls.Add(this.SubArrayLength);
            this.Controls.Add(this.ArrayLength);
            this.Controls.Add(this.Coverage);
            this.Controls.Add(this.SubSpacing);
            this.Controls.Add(this.Distance);
            this.Controls.Add(this.Spacing);
            this.Name = "PrintoutGSoE";
            this.Text = "PrintoutGSoE";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.Panel panSubs;
        public System.Windows.Forms.Label Project;
        public System.Windows.Forms.Label PrLocation;
        public System.Windows.Forms.Label Version;
        public System.Windows.Forms.Label Date;
        public System.Windows.Forms.Label Description;
        public System.Windows.Forms.Label SubArrayStat;
        public System.Windows.Forms.Label SubsNumber;
        public System.Windows.Forms.Label Orientation;
        public System.Windows.Forms.Label ContInform;
        public System.Windows.Forms.Label ContNumber;
        public System.Windows.Forms.Label SubsInCont;
        public System.Windows.Forms.Label SubArrayLength;
        public System.Windows.Forms.Label ArrayLength;
        public System.Windows.Forms.Label Coverage;
        public System.Windows.Forms.Label SubSpacing;
        public System.Windows.Forms.Label Distance;
        public System.Windows.Forms.Label Spacing;
    }
}
