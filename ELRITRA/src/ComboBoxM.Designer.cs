namespace ELRITRA {
    partial class ComboBoxM {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // ComboBoxM
            // 
            this.DropDown += new System.EventHandler(this.ComboBoxM_DropDown);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
