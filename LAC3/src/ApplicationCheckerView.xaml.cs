/*
 * Shows an update prompt with a link to product information; the caller reads DialogResult, which
 * is true after Update and false after Cancel.
 */
using System.Diagnostics;

namespace LAC3
{
	/// <summary>Interaction logic for ApplicationCheckerView.xaml</summary>
	public partial class ApplicationCheckerView : LACWindow
	{
		private string _productInfoUriString = "";

		public ApplicationCheckerView(string productInfoUriString)
		{
			// The link target is stored before InitializeComponent, so it is already set when
			// OpenChangelog_Click passes it to Process.Start.
			_productInfoUriString = productInfoUriString;
			InitializeComponent();
		}


		#region ApplicationCheckerViewInputs

		private void OpenChangelog_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			Process.Start(_productInfoUriString);
		}


		private void Update_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}


		private void Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}

		#endregion
	}
}
