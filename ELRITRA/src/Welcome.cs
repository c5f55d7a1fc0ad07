namespace ELRITRA
{
  using System;
  using System.Windows.Forms;

  /// <summary>
  /// Class for Welcome form.
  /// </summary>
  internal partial class Welcome : Form
  {
    /// <summary>
    /// Gets bNotShowWelcome
    /// </summary>
    public bool bNotShowWelcome
    {
      // Reflects the checkbox directly. The caller reads it after the dialog closes.
      get { return this.chbDoNotShow.Checked; }
    }

    /// <summary>
    /// Initializes a new instance of the Welcome class.
    /// </summary>
    public Welcome()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// LinkLabel1 Click Event handler function.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event handler.</param>
    private void llFeedBack_LinkClicked(object sender,
                                        LinkLabelLinkClickedEventArgs e)
    {
      // Only left-button clicks open the link; other buttons are ignored.
      if (e.Button == MouseButtons.Left)
      {
        System.Diagnostics.Process.Start(
        "http://forums.vendor.example/login.aspx?ReturnUrl=/default.aspx");
      }
    }

    /// <summary>
    /// LinkLabel1 Click Event handler function.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event handler.</param>
    private void llEVVETIA_LinkClicked(object sender,
                                      LinkLabelLinkClickedEventArgs e)
    {
      // Only left-button clicks open the link. The target is passed to the shell as it stands,
      // with no scheme.
      if (e.Button == MouseButtons.Left)
      {
        System.Diagnostics.Process.Start("www.vendor.example/LAC");
      }
    }

    /// <summary>
    /// Method to load the dialog box.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Handler parameter.</param>
    private void Welcome_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Method when new windows is shown.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">handler object.</param>
    private void Welcome_Shown(object sender, EventArgs e)
    {
      // Forces an immediate repaint so the text appears as soon as the form is shown.
      this.Refresh();
    }
  }
}
