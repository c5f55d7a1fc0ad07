using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using ApplicationUpdater.Utilities;

namespace LAC3
{
	/// <summary>
	/// Asks the update server (ApplicationUpdater's VersionUtilities) for the latest LAC3. When it is newer than this one,
	/// ApplicationCheckerView offers it, and Update starts the updater (ApplicationUpdater.exe beside LAC3.exe).
	/// </summary>
	public static class ApplicationUpdateChecker
	{
		/// <param name="reportNoUpdate">true when the user asked for the check: then say so when no update is needed or the check fails.</param>
		public static async Task CheckForUpdateAsync(bool reportNoUpdate, Window owner, bool isDarkTheme)
		{
			VersionInfo versionInfo;
			try
			{
				versionInfo = await VersionUtilities.GetVersionInfoAsync();
			}
			catch (Exception)
			{
				if (reportNoUpdate)
					MessageBox.Show(owner, "Failed to retreive the update. Please try again later.", "Update");
				return;
			}

			if (Utility.GetCurrentApplicationVersion() >= new Version(versionInfo.LatestAvailableVersionString))
			{
				if (reportNoUpdate)
					MessageBox.Show(owner, "No update is necessary.", "Update");
				return;
			}

			var view = new ApplicationCheckerView(versionInfo.ProductInfoUriString) { Owner = owner };
			if (isDarkTheme)
			{
				view.Background = new SolidColorBrush(Color.FromRgb(0x2D, 0x2D, 0x30));
				view.Foreground = Brushes.White;
			}

			if (view.ShowDialog() == true)
				Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ApplicationUpdater.exe"));
		}
	}
}
