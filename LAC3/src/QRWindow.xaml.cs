using System.Windows;

namespace LAC3
{
    /// <summary>Interaction logic for QRWindow.xaml: the QR code of the current rigging configuration.</summary>
    public partial class QRWindow : LACWindow
    {
        public QRWindow()
        {
            DataContext = (Application.Current.MainWindow as MainWindow)?.Lac?.ConfigVM;
            InitializeComponent();
        }
    }
}
