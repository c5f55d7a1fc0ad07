using System.Windows.Controls;

namespace LAC3
{
    /// <summary>
    /// Interaction logic for SRX906LA_AF_Front.xaml
    /// </summary>
    public partial class SRX906LA_AF_Front : UserControl
    {
        /// <summary>
        /// Builds the control from its XAML, and no other setup is done here.
        /// </summary>
        public SRX906LA_AF_Front()
        {
            InitializeComponent();
        }
    }
}
