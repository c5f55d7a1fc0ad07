using System.Windows;
using System.Windows.Controls;
using ELRITRA;

namespace LAC3
{
    /// <summary>Interaction logic for OptionsPanel.xaml: the options in force, over an OptionsPanelVM.</summary>
    public partial class OptionsPanel : UserControl
    {
        public OptionsPanel()
        {
            InitializeComponent();
            // Built from the engine's options each time the panel is shown, so it shows what is in force.
            IsVisibleChanged += (o, e) =>
            {
                var lac = (Application.Current.MainWindow as MainWindow)?.Lac;
                if (IsVisible && lac != null)
                    DataContext = new OptionsPanelVM(lac.OptionsMdl);
            };
        }
    }
}
