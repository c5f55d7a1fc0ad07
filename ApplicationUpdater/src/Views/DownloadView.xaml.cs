using System.Windows.Controls;

namespace ApplicationUpdater.Views
{
    /// <summary>
    /// Interaction logic for DownloadView.xaml
    /// </summary>
    public partial class DownloadView : UserControl
    {
        // Create and initialize new instances.
        #region Constructors
        /// <summary>
        /// Initializes a new instance of this type.
        /// </summary>
        public DownloadView()
        {
            // Loads the XAML markup. Named elements are not available before this call.
            this.InitializeComponent();
        }
        #endregion
    }
}
