using System.ComponentModel;
using System.Windows.Forms;

namespace ELRITRA
{
    partial class LAC
    {
        private IContainer components;

        public OpenFileDialog openFileDialog2;
        public SaveFileDialog saveFileDialog2;
        public ContextMenuStrip contMenuSusp;
        public ContextMenuStrip contMenuVenue;
        public ContextMenuStrip contMenuFR1;
        public ContextMenuStrip contMenuGroup;
        public ContextMenuStrip contMenuPresets;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            openFileDialog2 = new OpenFileDialog();
            saveFileDialog2 = new SaveFileDialog();
            contMenuSusp = new ContextMenuStrip(components);
            contMenuVenue = new ContextMenuStrip(components);
            contMenuFR1 = new ContextMenuStrip(components);
            contMenuGroup = new ContextMenuStrip(components);
            contMenuPresets = new ContextMenuStrip(components);
            SuspendLayout();

            // openFileDialog2: project files, older projects, venue geometry
            openFileDialog2.DefaultExt = "lac3";
            openFileDialog2.Filter = "LAC projects (*.lac3)|*.lac3|Older LAC projects (*.lac)|*.lac|Venue geometry (*.gcf)|*.gcf|All files (*.*)|*.*";
            openFileDialog2.Title = "Open";

            // saveFileDialog2: FilterIndex 2 saves the venue as GCF, 3 a UCF box list
            saveFileDialog2.DefaultExt = "lac3";
            saveFileDialog2.Filter = "LAC projects (*.lac3)|*.lac3|Venue geometry (*.gcf)|*.gcf|UCF box list (*.ucf)|*.ucf";
            saveFileDialog2.Title = "Save As";

            // contMenuSusp: the configuration panel
            contMenuSusp.Name = "contMenuSusp";
            contMenuSusp.Items.Add("Copy to Clipboard", null, CopyToClipboardToolStripMenuItem1_Click);

            // contMenuVenue: the venue panel
            contMenuVenue.Name = "contMenuVenue";
            contMenuVenue.Items.Add("Copy to Clipboard", null, CopyToClipboardToolStripMenuItem1_Click);
            contMenuVenue.Items.Add("Copy Venue Geometry", null, copyVenueGeometryToolStripMenuItem_Click);
            contMenuVenue.Items.Add("Paste Venue Geometry", null, pasteVenueGeometryToolStripMenuItem_Click);

            // contMenuFR1: the mapping panel's probes
            contMenuFR1.Name = "contMenuFR1";
            contMenuFR1.Items.Add("Show Frequency Response", null, ShowFRToolStripMenuItem_Click);
            contMenuFR1.Items.Add("Hide Frequency Response", null, HideFRToolStripMenuItem_Click);
            contMenuFR1.Items.Add("Hide All Frequency Responses", null, HideAllFRToolStripMenuItem_Click);
            contMenuFR1.Items.Add("Copy to Clipboard", null, CopyToClipboardToolStripMenuItem_Click);

            // contMenuGroup: cabinet groups
            contMenuGroup.Name = "contMenuGroup";
            contMenuGroup.Items.Add("Add Group", null, AddGroupToolStripMenuItem_Click);
            contMenuGroup.Items.Add("Remove Group", null, RemoveGroupToolStripMenuItem_Click);

            // contMenuPresets: filled with the speaker presets of the current system
            contMenuPresets.Name = "contMenuPresets";

            // LAC
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1024, 768);
            KeyPreview = true;
            Name = "LAC";
            Text = "LAC II";
            Load += LAC_Load;
            Shown += LAC_Shown;
            FormClosing += LAC_FormClosing;
            KeyDown += TabCntrMain_KeyDown;
            ResumeLayout(false);
        }
    }
}
