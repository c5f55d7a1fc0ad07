namespace ELRITRA
{
    partial class Printout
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
            this.panDrawGroups = new System.Windows.Forms.Panel();
            this.panTopFrPrintout = new System.Windows.Forms.Panel();
            this.panPlotPrintout = new System.Windows.Forms.Panel();
            this.Project = new System.Windows.Forms.Label();
            this.PrLocation = new System.Windows.Forms.Label();
            this.Version = new System.Windows.Forms.Label();
            this.Date = new System.Windows.Forms.Label();
            this.Description = new System.Windows.Forms.Label();
            this.ArrayStat = new System.Windows.Forms.Label();
            this.BoxNumber = new System.Windows.Forms.Label();
            this.TotalArrSize = new System.Windows.Forms.Label();
            this.TotalArrDepth = new System.Windows.Forms.Label();
            this.HighPoint = new System.Windows.Forms.Label();
            this.BottomElev = new System.Windows.Forms.Label();
            this.ArrayWeight = new System.Windows.Forms.Label();
            this.TotalWeight = new System.Windows.Forms.Label();
            this.FrPointLoad = new System.Windows.Forms.Label();
            this.RrPointLoad = new System.Windows.Forms.Label();
            this.CableWeight = new System.Windows.Forms.Label();
            this.ArrayFrame = new System.Windows.Forms.Label();
            this.TopFrType = new System.Windows.Forms.Label();
            this.BottomFrType = new System.Windows.Forms.Label();
            this.NumberPoints = new System.Windows.Forms.Label();
            this.FrPoint = new System.Windows.Forms.Label();
            this.RrPoint = new System.Windows.Forms.Label();
            this.AttachSpan = new System.Windows.Forms.Label();
            this.RevTopFr = new System.Windows.Forms.Label();
            this.Other = new System.Windows.Forms.Label();
            this.ExtensionBar = new System.Windows.Forms.Label();
            this.ExtBarExtPos = new System.Windows.Forms.Label();
            this.Boxes = new System.Windows.Forms.Label();
            this.WiringLayout = new System.Windows.Forms.Label();
            this.ArrayOverview = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // panDrawGroups
            // 
            this.panDrawGroups.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panDrawGroups.Location = new System.Drawing.Point(395, 515);
            this.panDrawGroups.Name = "panDrawGroups";
            this.panDrawGroups.Size = new System.Drawing.Size(330, 240);
            this.panDrawGroups.TabIndex = 0;
            // 
            // panTopFrPrintout
            // 
            this.panTopFrPrintout.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panTopFrPrintout.Location = new System.Drawing.Point(395, 765);
            this.panTopFrPrintout.Name = "panTopFrPrintout";
            this.panTopFrPrintout.Size = new System.Drawing.Size(330, 100);
            this.panTopFrPrintout.TabIndex = 1;
            // 
            // panPlotPrintout
            // 
            this.panPlotPrintout.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panPlotPrintout.Location = new System.Drawing.Point(740, 65);
            this.panPlotPrintout.Name = "panPlotPrintout";
            this.panPlotPrintout.Size = new System.Drawing.Size(345, 800);
            this.panPlotPrintout.TabIndex = 2;
            // 
            // Project
            // 
            this.Project.AutoSize = true;
            this.Project.Location = new System.Drawing.Point(0, 49);
            this.Project.Name = "Project";
            this.Project.TabIndex = 3;
            this.Project.Text = "Project:";
            // 
            // PrLocation
            // 
            this.PrLocation.AutoSize = true;
            this.PrLocation.Location = new System.Drawing.Point(0, 73);
            this.PrLocation.Name = "PrLocation";
            this.PrLocation.TabIndex = 4;
            this.PrLocation.Text = "Location:";
            // 
            // Version
            // 
            this.Version.AutoSize = true;
            this.Version.Location = new System.Drawing.Point(0, 97);
            this.Version.Name = "Version";
            this.Version.TabIndex = 5;
            this.Version.Text = "Author:";
            // 
            // Date
            // 
            this.Date.AutoSize = true;
            this.Date.Location = new System.Drawing.Point(0, 121);
            this.Date.Name = "Date";
            this.Date.TabIndex = 6;
            this.Date.Text = "Date:";
            // 
            // Description
            // 
            this.Description.AutoSize = true;
            this.Description.Location = new System.Drawing.Point(0, 145);
            this.Description.Name = "Description";
            this.Description.TabIndex = 7;
            this.Description.Text = "Description:";
            // 
            // ArrayStat
            // 
            this.ArrayStat.AutoSize = true;
            this.ArrayStat.Location = new System.Drawing.Point(150, 214);
            this.ArrayStat.Name = "ArrayStat";
            this.ArrayStat.TabIndex = 8;
            this.ArrayStat.Text = "Array Statistics";
            // 
            // BoxNumber
            // 
            this.BoxNumber.AutoSize = true;
            this.BoxNumber.Location = new System.Drawing.Point(0, 238);
            this.BoxNumber.Name = "BoxNumber";
            this.BoxNumber.TabIndex = 9;
            this.BoxNumber.Text = "Number of Cabinets:";
            // 
            // TotalArrSize
            // 
            this.TotalArrSize.AutoSize = true;
            this.TotalArrSize.Location = new System.Drawing.Point(0, 262);
            this.TotalArrSize.Name = "TotalArrSize";
            this.TotalArrSize.TabIndex = 10;
            this.TotalArrSize.Text = "Total Array Height:";
            // 
            // TotalArrDepth
            // 
            this.TotalArrDepth.AutoSize = true;
            this.TotalArrDepth.Location = new System.Drawing.Point(0, 286);
            this.TotalArrDepth.Name = "TotalArrDepth";
            this.TotalArrDepth.TabIndex = 11;
            this.TotalArrDepth.Text = "Total Array Depth:";
            // 
            // HighPoint
            // 
            this.HighPoint.AutoSize = true;
            this.HighPoint.Location = new System.Drawing.Point(0, 310);
            this.HighPoint.Name = "HighPoint";
            this.HighPoint.TabIndex = 12;
            this.HighPoint.Text = "High Point:";
            // 
            // BottomElev
            // 
            this.BottomElev.AutoSize = true;
            this.BottomElev.Location = new System.Drawing.Point(0, 334);
            this.BottomElev.Name = "BottomElev";
            this.BottomElev.TabIndex = 13;
            this.BottomElev.Text = "Bottom Elevation:";
            // 
            // ArrayWeight
            // 
            this.ArrayWeight.AutoSize = true;
            this.ArrayWeight.Location = new System.Drawing.Point(150, 364);
            this.ArrayWeight.Name = "ArrayWeight";
            this.ArrayWeight.TabIndex = 14;
            this.ArrayWeight.Text = "Array Weight";
            // 
            // TotalWeight
            // 
            this.TotalWeight.AutoSize = true;
            this.TotalWeight.Location = new System.Drawing.Point(0, 388);
            this.TotalWeight.Name = "TotalWeight";
            this.TotalWeight.TabIndex = 15;
            this.TotalWeight.Text = "Total Weight:";
            // 
            // FrPointLoad
            // 
            this.FrPointLoad.AutoSize = true;
            this.FrPointLoad.Location = new System.Drawing.Point(0, 412);
            this.FrPointLoad.Name = "FrPointLoad";
            this.FrPointLoad.TabIndex = 16;
            this.FrPointLoad.Text = "Front Point Load:";
            // 
            // RrPointLoad
            // 
            this.RrPointLoad.AutoSize = true;
            this.RrPointLoad.Location = new System.Drawing.Point(0, 436);
            this.RrPointLoad.Name = "RrPointLoad";
            this.RrPointLoad.TabIndex = 17;
            this.RrPointLoad.Text = "Rear Point Load:";
            // 
            // CableWeight
            // 
            this.CableWeight.AutoSize = true;
            this.CableWeight.Location = new System.Drawing.Point(0, 460);
            this.CableWeight.Name = "CableWeight";
            this.CableWeight.TabIndex = 18;
            this.CableWeight.Text = "Cable Weight:";
            // 
            // ArrayFrame
            // 
            this.ArrayFrame.AutoSize = true;
            this.ArrayFrame.Location = new System.Drawing.Point(150, 490);
            this.ArrayFrame.Name = "ArrayFrame";
            this.ArrayFrame.TabIndex = 19;
            this.ArrayFrame.Text = "Array Frame";
            // 
            // TopFrType
            // 
            this.TopFrType.AutoSize = true;
            this.TopFrType.Location = new System.Drawing.Point(0, 514);
            this.TopFrType.Name = "TopFrType";
            this.TopFrType.TabIndex = 20;
            this.TopFrType.Text = "Top Frame:";
            // 
            // BottomFrType
            // 
            this.BottomFrType.AutoSize = true;
            this.BottomFrType.Location = new System.Drawing.Point(0, 538);
            this.BottomFrType.Name = "BottomFrType";
            this.BottomFrType.TabIndex = 21;
            this.BottomFrType.Text = "Bottom Frame:";
            // 
            // NumberPoints
            // 
            this.NumberPoints.AutoSize = true;
            this.NumberPoints.Location = new System.Drawing.Point(0, 562);
            this.NumberPoints.Name = "NumberPoints";
            this.NumberPoints.TabIndex = 22;
            this.NumberPoints.Text = "Suspension Points:";
            // 
            // FrPoint
            // 
            this.FrPoint.AutoSize = true;
            this.FrPoint.Location = new System.Drawing.Point(0, 586);
            this.FrPoint.Name = "FrPoint";
            this.FrPoint.TabIndex = 23;
            this.FrPoint.Text = "Front Point:";
            // 
            // RrPoint
            // 
            this.RrPoint.AutoSize = true;
            this.RrPoint.Location = new System.Drawing.Point(0, 610);
            this.RrPoint.Name = "RrPoint";
            this.RrPoint.TabIndex = 24;
            this.RrPoint.Text = "Rear Point:";
            // 
            // AttachSpan
            // 
            this.AttachSpan.AutoSize = true;
            this.AttachSpan.Location = new System.Drawing.Point(0, 634);
            this.AttachSpan.Name = "AttachSpan";
            this.AttachSpan.TabIndex = 25;
            this.AttachSpan.Text = "Attachment Span:";
            // 
            // RevTopFr
            // 
            this.RevTopFr.AutoSize = true;
            this.RevTopFr.Location = new System.Drawing.Point(0, 658);
            this.RevTopFr.Name = "RevTopFr";
            this.RevTopFr.TabIndex = 26;
            this.RevTopFr.Text = "Frame Orientation:";
            // 
            // Other
            // 
            this.Other.AutoSize = true;
            this.Other.Location = new System.Drawing.Point(150, 688);
            this.Other.Name = "Other";
            this.Other.TabIndex = 27;
            this.Other.Text = "Other";
            // 
            // ExtensionBar
            // 
            this.ExtensionBar.AutoSize = true;
            this.ExtensionBar.Location = new System.Drawing.Point(0, 712);
            this.ExtensionBar.Name = "ExtensionBar";
            this.ExtensionBar.TabIndex = 28;
            this.ExtensionBar.Text = "Extension Bar:";
            // 
            // ExtBarExtPos
            // 
            this.ExtBarExtPos.AutoSize = true;
            this.ExtBarExtPos.Location = new System.Drawing.Point(0, 736);
            this.ExtBarExtPos.Name = "ExtBarExtPos";
            this.ExtBarExtPos.TabIndex = 29;
            this.ExtBarExtPos.Text = "Ext. Bar Position:";
            // 
            // Boxes
            // 
            this.Boxes.AutoSize = true;
            this.Boxes.Location = new System.Drawing.Point(530, 49);
            this.Boxes.Name = "Boxes";
            this.Boxes.TabIndex = 30;
            this.Boxes.Text = "Cabinets";
            // 
            // WiringLayout
            // 
            this.WiringLayout.AutoSize = true;
            this.WiringLayout.Location = new System.Drawing.Point(520, 499);
            this.WiringLayout.Name = "WiringLayout";
            this.WiringLayout.TabIndex = 31;
            this.WiringLayout.Text = "Wiring Layout";
            // 
            // ArrayOverview
            // 
            this.ArrayOverview.AutoSize = true;
            this.ArrayOverview.Location = new System.Drawing.Point(870, 49);
            this.ArrayOverview.Name = "ArrayOverview";
            this.ArrayOverview.TabIndex = 32;
            this.ArrayOverview.Text = "Array Overview";
            // 
            // Printout
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1110, 880);
            this.Controls.Add(this.panDrawGroups);
            this.Controls.Add(this.panTopFrPrintout);
            this.Controls.Add(this.panPlotPrintout);
            this.Controls.Add(this.Project);
            this.Controls.Add(this.PrLocation);
            this.Controls.Add(this.Version);
            this.Controls.Add(this.Date);
            this.Controls.Add(this.Description);
            this.Controls.Add(this.ArrayStat);
            this.Controls.Add(this.BoxNumber);
            this.Controls.Add(this.TotalArrSize);
            this.Controls.Add(this.TotalArrDepth);
            this.Controls.Add(this.HighPoint);
            this.Controls.Add(this.BottomElev);
            this.Controls.Add(this.ArrayWeight);
            this.Controls.Add(this.TotalWeight);
            this.Controls.Add(this.FrPointLoad);
            this.Controls.Add(this.RrPointLoad);
            this.Controls.Add(this.CableWeight);
            this.Controls.Add(this.ArrayFrame);
            this.Controls.Add(this.TopFrType);
            this.Controls.Add(this.BottomFrType);
            this.Controls.Add(this.NumberPoints);
            this.Controls.Add(this.FrPoint);
            this.Controls.Add(this.RrPoint);
            this.Controls.Add(this.AttachSpan);
            this.Controls.Add(this.RevTopFr);
            this.Controls.Add(this.Other);
            this.Controls.Add(this.ExtensionBar);
            this.Controls.Add(this.ExtBarExtPos);
            this.Controls.Add(this.Boxes);
            this.Controls.Add(this.WiringLayout);
            this.Controls.Add(this.ArrayOverview);
            this.Name = "Printout";
            this.Text = "Printout";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.Panel panDrawGroups;
        public System.Windows.Forms.Panel panTopFrPrintout;
        public System.Windows.Forms.Panel panPlotPrintout;
        public System.Windows.Forms.Label Project;
        public System.Windows.Forms.Label PrLocation;
        public System.Windows.Forms.Label Version;
        public System.Windows.Forms.Label Date;
        public System.Windows.Forms.Label Description;
        public System.Windows.Forms.Label ArrayStat;
        public System.Windows.Forms.Label BoxNumber;
        public System.Windows.Forms.Label TotalArrSize;
        public System.Windows.Forms.Label TotalArrDepth;
        public System.Windows.Forms.Label HighPoint;
        public System.Windows.Forms.Label BottomElev;
        public System.Windows.Forms.Label ArrayWeight;
        public System.Windows.Forms.Label TotalWeight;
        public System.Windows.Forms.Label FrPointLoad;
        public System.Windows.Forms.Label RrPointLoad;
        public System.Windows.Forms.Label CableWeight;
        public System.Windows.Forms.Label ArrayFrame;
        public System.Windows.Forms.Label TopFrType;
        public System.Windows.Forms.Label BottomFrType;
        public System.Windows.Forms.Label NumberPoints;
        public System.Windows.Forms.Label FrPoint;
        public System.Windows.Forms.Label RrPoint;
        public System.Windows.Forms.Label AttachSpan;
        public System.Windows.Forms.Label RevTopFr;
        public System.Windows.Forms.Label Other;
        public System.Windows.Forms.Label ExtensionBar;
        public System.Windows.Forms.Label ExtBarExtPos;
        public System.Windows.Forms.Label Boxes;
        public System.Windows.Forms.Label WiringLayout;
        public System.Windows.Forms.Label ArrayOverview;
    }
}
