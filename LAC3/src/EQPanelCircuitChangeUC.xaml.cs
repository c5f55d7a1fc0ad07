using System.Windows;
using System.Windows.Controls;

namespace LAC3
{
	/// <summary> EQ panel control for changing circuit number and showing affected boxes </summary>
	public partial class EQPanelCircuitChangeUC : UserControl
	{
		public EQPanelCircuitChangeUC()
		{
			// Only loads the XAML. The control has no code-behind logic.
			InitializeComponent();
		}
	}
}
