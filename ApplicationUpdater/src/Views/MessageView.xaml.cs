using System.Windows.Controls;

namespace ApplicationUpdater.Views
{
    /// <summary>
    /// Interaction logic for MessageView.xaml
    /// </summary>
    public partial class MessageView : UserControl
    {
        // Create and initialize new instances.
        #region Constructors
        /// <summary>
        /// Initializes a new instance of this type.
        /// </summary>
        public MessageView()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
