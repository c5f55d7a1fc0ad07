using System.Windows.Controls;

namespace ApplicationUpdater.Views
{
    /// <summary>
    /// Interaction logic for UpdateCheckView.xaml
    /// </summary>
    public partial class UpdateCheckView : UserControl
    {
        // Create and initialize new instances.
        #region Constructors
        /// <summary>
        /// Initializes a new instance of this type.
        /// </summary>
        public UpdateCheckView()
        {
            // Loads the XAML markup. Named elements are not available before this call.
            this.InitializeComponent();
        }
        #endregion
    }
}
