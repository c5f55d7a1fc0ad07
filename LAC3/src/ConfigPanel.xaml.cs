using System.Windows;
using System.Windows.Controls;
using ELRITRA;
using LAC3.Utilities;

namespace LAC3
{
    /// <summary>
    /// Interaction logic for ConfigPanel.xaml: the rigging configuration over the engine's ConfigVM.
    /// </summary>
    public partial class ConfigPanel : UserControl
    {
        protected static MainWindow MainWindow => Application.Current.MainWindow as MainWindow;
        public ConfigVM ViewModel => DataContext as ConfigVM;

        public ConfigPanel()
        {
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                DataContext = MainWindow.Lac.ConfigVM;
            InitializeComponent();
        }

        /// <summary>
        /// Hosts the engine's configuration drawing (panelTextC, which holds panelConfig and the
        /// messages) the way the venue panel hosts its own; ConnectSize keeps them sized to the host.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) return;
            LAC lac = MainWindow.Lac;
            if (lac == null || wfConfigPanel.Controls.Contains(lac.ConfigVM.panelTextC)) return;

            lac.ConfigVM.panelTextC.Location = new System.Drawing.Point(0, 0);
            wfConfigPanel.Controls.Add(lac.ConfigVM.panelTextC);
            wfConfigPanel.ConnectSize(lac.ConfigVM.panelTextC, lac.ConfigVM.panelConfig);
            lac.ConfigVM.panelTextC.Width = wfConfigPanel.Width;
            lac.ConfigVM.panelTextC.Height = wfConfigPanel.Height;
            lac.ConfigVM.panelConfig.MouseDown += (o, r) => App.winforms_MouseDown();
        }

        /// <summary>Shows the configuration's QR code (closed again when the panel changes).</summary>
        private void QRCode_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.WindowManager.ToggleWindow<QRWindow>();
        }
    }
}
