using System.Windows;
using System.Windows.Controls;

namespace LAC3
{
    /// <summary>
    /// Interaction logic for SRX910LA_AF_Back.xaml
    /// </summary>
    public partial class SRX910LA_AF_Back : UserControl
    {
        public SRX910LA_AF_Back()
        {
            // Builds the named drawing layers from the XAML; without it, those fields stay null.
            InitializeComponent();
        }
    }
}
