/*
 * Hosts the main WPF window around a WinForms-based engine held in Lac, gives it a MainVM data
 * context, and restores and saves the window bounds through application settings. On Loaded it
 * starts the engine and pushes theme colors into the engine's panels, context menus, polar plot
 * and EQ curves. It reorders Paint handlers so a drop shadow is drawn under each panel's content.
 * It may open a project passed at startup, then queues the read-me and a notice. View model
 * property changes choose the visible panel and drive the hamburger menu. Closing and
 * AttemptShutdown ask the engine to close and stop if it stays undisposed.
 */
using ELRITRA;
using LAC3.Utilities;
using LACModel;
using LACUtilities;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

using System.Windows.Forms;

using EQGraphControl;


namespace LAC3 {
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : LACWindow {
		/// <summary>
		/// Ignores its command parameter and only forwards to HamMenu.Help_Click.
		/// </summary>
		public static readonly ICommand ShowHelpCommand = new RelayCommand(a => {
									HamMenu.Help_Click();
								});

		/// <summary>
		/// Created in the constructor and set to null once the window has closed successfully, so
		/// shutdown paths check it for null and IsDisposed before use.
		/// </summary>
		public ELRITRA.LAC Lac;
		/// <summary>
		/// Shared by every styled context menu; it is created in MainWindow_Loaded before
		/// StyleContextMenu is first called there.
		/// </summary>
		private Lac3MenuRenderer _renderer;

		/// <summary>
		/// Draws the default border, then a 2-pixel dark gray rectangle over the strip's affected
		/// bounds.
		/// </summary>
		private class Lac3MenuRenderer : ToolStripProfessionalRenderer {
			private static Color borderColor = ColorTranslator.FromHtml("#313131");

			protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) {
				base.OnRenderToolStripBorder(e);
				Pen p = new Pen(borderColor, 2f);
				e.Graphics.DrawRectangle(p, Rectangle.Round(e.AffectedBounds));
				p.Dispose();
			}
		}

		/// <summary>
		/// Hides all five panels first, so at most one is visible afterwards; a mode outside the
		/// four handled cases leaves them all hidden. ICON shows the onboarding panel without
		/// checking any tab button, while the other modes also check their toggle button. The
		/// hamburger stack is closed on every mode change, and any open QRWindow is closed last.
		/// </summary>
		private void PanelModePropertyChanged(object sender, EventArgs e) {
			//open the right panels
			venuePanel.Visibility = Visibility.Hidden;
			mappingPanel.Visibility = Visibility.Hidden;
			optionsPanel.Visibility = Visibility.Hidden;
			onboardPanel.Visibility = Visibility.Hidden;
			configPanel.Visibility = Visibility.Hidden;

			ViewModel.HamStackIsVisible = false;
			LACConverters.SelectedTabChanged(Lac, MainVM.lac.PanelVM.CurPanelMode);
			switch (MainVM.lac.PanelVM.CurPanelMode) {
				case PanelVM.PanelModes.ICON://this changed to onboard to prepare user
					onboardPanel.Visibility = Visibility.Visible;
					break;
				case PanelVM.PanelModes.VENUE:
					mainwin.VenueButton.IsChecked = true;
					venuePanel.Visibility = Visibility.Visible;
					break;
				case PanelVM.PanelModes.MAPPING:
					mainwin.MappingButton.IsChecked = true;
					mappingPanel.Visibility = Visibility.Visible;
					break;
				case PanelVM.PanelModes.CONFIG:
					mainwin.ConfigButton.IsChecked = true;
					configPanel.Visibility = Visibility.Visible;
					break;
			}

			Instance.WindowManager.Close<QRWindow>();
		}

		#region WPF Property

		public static MainWindow Instance { get; private set; }
		/// <summary>
		/// ViewModel and MainVM both cast DataContext, so both return null once closing has cleared
		/// it.
		/// </summary>
		public MainVM ViewModel => DataContext as MainVM;

		public MainVM MainVM => DataContext as MainVM;

		public WindowManager WindowManager { get; private set; }

		#endregion

		/// <summary>
		/// SizeChanged is hooked before the design-mode check, so it is attached in the designer
		/// too; in design mode no engine or view model is created and Instance stays unset.
		/// </summary>
		public MainWindow() {
			SizeChanged += MainWindow_SizeChanged;
			//////////////////////////////////////////
			if (DesignerProperties.GetIsInDesignMode(this)) {

				InitializeComponent();
				return;
			}

			// Makes WPF bindings format numbers and dates with the current culture instead of the
			// default en-US language.
			FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
				new FrameworkPropertyMetadata(
					XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

			ApplicationThemeSettings.Instance.Initialize(System.Windows.Application.Current, LAC3.Properties.Resources.cogicon, LAC3.Properties.Resources.cogicon);
			Lac = new ELRITRA.LAC("LAC", true);
			// The data context is assigned before InitializeComponent so XAML bindings find MainVM
			// when they are created.
			DataContext = new MainVM(Lac, Assembly.GetExecutingAssembly().GetName().Version);
			WindowManager = new WindowManager();
			InitializeComponent();

			Loaded += MainWindow_Loaded;

			Instance = this;
			this.Closing += MainWindow_Closing;

			this.ReadWindowSettings();
		}

		/// <summary>
		/// IsSet stays false until WriteWindowSettings first runs, so a first start keeps the XAML
		/// size and position. A maximized window gets its saved normal bounds first, which become
		/// its restore bounds.
		/// </summary>
		private void ReadWindowSettings() {
			if (LAC3.Properties.Settings.Default.IsSet) {
				this.Top = LAC3.Properties.Settings.Default.Top;
				this.Left = LAC3.Properties.Settings.Default.Left;
				this.Width = LAC3.Properties.Settings.Default.Width;
				this.Height = LAC3.Properties.Settings.Default.Height;
				if (LAC3.Properties.Settings.Default.Maximized) {
					this.WindowState = WindowState.Maximized;
				}
			}
		}

		/// <summary>
		/// The thresholds are strict: at width 1500 and height 700, column separation is 30, row
		/// separation 5 and the margin 15; at exactly 1400 wide the column separation is 5.
		/// </summary>
		private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e) {
			ViewModel.ColumnSeparation = ActualWidth > 1400
									   ? 30
									   : 5;
			ViewModel.RowSeparation = ActualHeight > 800
									? 30
									: 5;
			ViewModel.PredictionMargin = ActualWidth > 1400
									   ? new Thickness(15, 0, 15, 0)
									   : new Thickness(5, 0, 5, 0);
			ThemeProperties.AdaptToNewSize(this);
		}

		/// <summary>
		/// The engine may still be alive after Close(); in that case the window close is cancelled
		/// and Lac is kept. Only once the engine is disposed are Lac and the view model cleared.
		/// Finalization is suppressed so the finalizer does not run against the already-cleared
		/// state.
		/// </summary>
		private void MainWindow_Closing(object sender, CancelEventArgs e) {

			this.WriteWindowSettings();
			ApplicationThemeSettings.Instance.Uninitialize();
			if (this.optionsPanel.Visibility == Visibility.Visible) {
				this.optionsPanel.Visibility = Visibility.Collapsed;
			}

			if (this.Lac != null && !this.Lac.IsDisposed) {
				this.Lac.Close();

				if (!Lac.IsDisposed) {
					e.Cancel = true;
					return;
				}
			}

			this.Lac = null;
			this.ViewModel.ClearLAC();
			this.DataContext = null;
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// When maximized, RestoreBounds is saved instead of the maximized geometry, so the next
		/// start restores the normal size and then maximizes.
		/// </summary>
		private void WriteWindowSettings() {
			LAC3.Properties.Settings.Default.IsSet = true;
			if (this.WindowState == WindowState.Maximized) {
				LAC3.Properties.Settings.Default.Top = this.RestoreBounds.Top;
				LAC3.Properties.Settings.Default.Left = this.RestoreBounds.Left;
				LAC3.Properties.Settings.Default.Width = this.RestoreBounds.Width;
				LAC3.Properties.Settings.Default.Height = this.RestoreBounds.Height;
				LAC3.Properties.Settings.Default.Maximized = true;
			} else {
				LAC3.Properties.Settings.Default.Top = this.Top;
				LAC3.Properties.Settings.Default.Left = this.Left;
				LAC3.Properties.Settings.Default.Width = this.Width;
				LAC3.Properties.Settings.Default.Height = this.Height;
				LAC3.Properties.Settings.Default.Maximized = false;

			}
			LAC3.Properties.Settings.Default.Save();
		}

		/// <summary>
		/// Runs only if MainWindow_Closing did not suppress finalization. It clears full-screen
		/// mode and closes the engine if it is still open.
		/// </summary>
		~MainWindow() {
			if (this.Lac != null) {
				if (!Lac.IsDisposed) {
					FullScreenUtility.Instance.ClearFullScreenMode();
					this.Lac.Close();
				}

				Lac = null;
			}
			this.ViewModel.ClearLAC();
		}

		/// <summary>
		/// Try to close the underlying WinForms app.
		/// </summary>
		/// <returns></returns>
		public bool AttemptShutdown() {
			// Close() may leave the engine undisposed, so its state is checked again, and false is
			// returned while it still lives. On success, child windows and this window close and
			// Environment.Exit ends the process with the current exit code.
			if (Lac != null && !Lac.IsDisposed) {
				FullScreenUtility.Instance.ClearFullScreenMode();
				Lac.Close();
			}

			if ((Lac != null) && !Lac.IsDisposed) return false;

			WindowManager.CloseChildren();
			Close();
			Environment.Exit(Environment.ExitCode);
			return true;
		}

		/// <summary>
		/// Paints 4-pixel near-black gradients along the bottom and left edges. For an 800x600
		/// panel, the bottom strip is (0,596,800,4) with a 270-degree gradient, and the left strip
		/// is (0,0,4,600) with a 0-degree gradient.
		/// </summary>
		private void DropShadow(object sender, PaintEventArgs e) {
			var s = (Panel)sender;
			const int thick = 4;
			var topRect = new Rectangle(0, s.Height - thick, s.Width, thick);
			using (var topBrush =
				new LinearGradientBrush(topRect, ColorUtility.Instance.GetDrawingColor(5, 5, 5), ColorUtility.Instance.GetDrawingColor(17, 17, 17), 270)) {
				e.Graphics.FillRectangle(topBrush, topRect);
			}
			var leftRect = new Rectangle(0, 0, thick, s.Height);
			using (var leftBrush =
				new LinearGradientBrush(leftRect, ColorUtility.Instance.GetDrawingColor(5, 5, 5), ColorUtility.Instance.GetDrawingColor(17, 17, 17), 0f)) {
				e.Graphics.FillRectangle(leftBrush, leftRect);
			}
		}

		/// <summary>
		/// Order matters here. The default plane color is set before LACinit and LAC_Load, and each
		/// panel's own Paint handler is removed and re-added after DropShadow. Handlers run in
		/// subscription order, so the shadow is painted first and the panel content is drawn over
		/// it.
		/// </summary>
		private void MainWindow_Loaded(object sender, RoutedEventArgs e) {
			Lac.ListPlaneR = 183;
			Lac.ListPlaneG = 28;
			Lac.ListPlaneB = 28;
			Lac.ClrPldef = ColorUtility.Instance.GetDrawingColor(183, 28, 28);
			Lac.LACinit();
			Lac.LAC_Load(false);

			Lac.VenueVM.panelRoomV.Paint -= Lac.VenueVM.VenuePanel_Paint;
			Lac.VenueVM.panelRoomV.Paint += DropShadow;
			Lac.VenueVM.panelRoomV.Paint += Lac.VenueVM.VenuePanel_Paint;
			Lac.MappingVM.MappingPanel.PanelRoom.Paint -= Lac.MappingVM.MappingPanel_Paint;
			Lac.MappingVM.MappingPanel.PanelRoom.Paint += DropShadow;
			Lac.MappingVM.MappingPanel.PanelRoom.Paint += Lac.MappingVM.MappingPanel_Paint;
			Lac.ConfigVM.panelConfig.Paint -= Lac.ConfigVM.PanelConfig_Paint;
			Lac.ConfigVM.panelConfig.Paint += DropShadow;
			Lac.ConfigVM.panelConfig.Paint += Lac.ConfigVM.PanelConfig_Paint;

			ViewModel.UpdateProjectInformation();
			// ViewModel_PropertyChanged is attached further down, so this initial mode change is
			// not routed through that handler.
			MainVM.lac.PanelVM.CurPanelMode = PanelVM.PanelModes.ICON;
			// Forces WPF commands to re-evaluate CanExecute now that the engine and project
			// information are loaded.
			CommandManager.InvalidateRequerySuggested();

			Lac.MappingVM.MappingPanel.tbError.ForeColor = ColorUtility.Instance.GetDrawingColor("WhiteColor");
			Lac.MappingVM.MappingPanel.tbError.BackColor = ColorUtility.Instance.GetDrawingColor("MappingPanelErrorMessageBackground");
			Lac.MappingVM.MappingPanel.tbError.BorderStyle = BorderStyle.None;
			Lac.ConfigVM.tbMess.ForeColor = ColorUtility.Instance.GetDrawingColor("MessForegroundColor");
			Lac.ConfigVM.tbMess.BackColor = ColorUtility.Instance.GetDrawingColor("MessBackgroundColor");
			Lac.ConfigVM.tbMess.BorderStyle = BorderStyle.FixedSingle;
			Lac.VenueVM.tbMess.ForeColor = ColorUtility.Instance.GetDrawingColor("MessForegroundColor");
			Lac.VenueVM.tbMess.BackColor = ColorUtility.Instance.GetDrawingColor("MessBackgroundColor");
			Lac.VenueVM.tbMess.BorderStyle = BorderStyle.FixedSingle;
			Lac.MappingVM.tbMess.ForeColor = ColorUtility.Instance.GetDrawingColor("MessForegroundColor");
			Lac.MappingVM.tbMess.BackColor = ColorUtility.Instance.GetDrawingColor("MessBackgroundColor");
			Lac.MappingVM.tbMess.BorderStyle = BorderStyle.FixedSingle;
			Lac.MappingVM.tbMessM.ForeColor = ColorUtility.Instance.GetDrawingColor("MessForegroundColor");
			Lac.MappingVM.tbMessM.BackColor = ColorUtility.Instance.GetDrawingColor("MessBackgroundColor");
			Lac.MappingVM.tbMessM.BorderStyle = BorderStyle.FixedSingle;
			Lac.MappingVM.tbMessM_OD.ForeColor = ColorUtility.Instance.GetDrawingColor("MessForegroundColor");
			Lac.MappingVM.tbMessM_OD.BackColor = ColorUtility.Instance.GetDrawingColor("MessBackgroundColor");
			Lac.MappingVM.tbMessM_OD.BorderStyle = BorderStyle.FixedSingle;


			Lac.nLineR = new[] { 140, 124, 41, 255 };
			Lac.nLineB = new[] { 40, 179, 182, 202 };
			Lac.nLineG = new[] { 40, 66, 246, 40 };
			for (int i = 0; i < 4; i++) {
				var freqSliderStyleName = $"Freq{i + 1}SliderThumbColor";
				Lac.MappingVM.FreqColor[i] =
					ColorUtility.Instance.GetDrawingColor(freqSliderStyleName);
			}

			Lac.ConfigVM.RiggingColor = ColorUtility.Instance.GetDrawingColor("RiggingColor");
			Lac.ConfigVM.RiggingBrush = ColorUtility.Instance.GetDrawingBrush("RiggingColor");
			Lac.ConfigVM.CenterlineColor = ColorUtility.Instance.GetDrawingColor("CenterlineColor");
			Lac.ConfigVM.CenterlineBrush = ColorUtility.Instance.GetDrawingBrush("CenterlineColor");
			// Alpha 0xC0 (192 of 255) makes the frame a partly transparent white.
			Lac.ConfigVM.FrameColor = ColorUtility.Instance.GetDrawingColor(0xC0, "WhiteColor");
			Lac.ConfigVM.FrameBrush = ColorUtility.Instance.GetDrawingBrush("WhiteColor");
			Lac.ConfigVM.BoxColor = ColorUtility.Instance.GetDrawingColor("BoxColor");
			Lac.LegendLineColor = ColorUtility.Instance.GetDrawingColor("LegendLineColor");
			Lac.LegendTextBrush = ColorUtility.Instance.GetDrawingBrush("LegendLineColor");
			Lac.LegendMarkerColor = ColorUtility.Instance.GetDrawingColor("WhiteColor");

			WindowManager.AfterWindowLoad(this);

			_renderer = new Lac3MenuRenderer();
			// Applies the dark styling and shared renderer to the engine's five context menus.
			foreach (ContextMenuStrip it in new[] { Lac.contMenuFR1, Lac.contMenuGroup, Lac.contMenuPresets, Lac.contMenuSusp, Lac.contMenuVenue }) {
				this.StyleContextMenu(it);
			}

			PolarPlotControl.BackgroundColor = ColorUtility.Instance.GetDrawingColor("Gray38Color");
			PolarPlotControl.FontBrush = ColorUtility.Instance.GetDrawingBrush("WhiteColor");
			PolarPlotControl.OuterCircleColor = ColorUtility.Instance.GetDrawingColor("PolarPlotOuterCircleColor");
			PolarPlotControl.InnerGraphColor = ColorUtility.Instance.GetDrawingColor("PolarPlotInnerGraphColor");
			PolarPlotControl.OriginColor = ColorUtility.Instance.GetDrawingColor("PolarPlotOriginColor");
			PolarPlotControl.PlotColor = ColorUtility.Instance.GetDrawingColor("WhiteColor");
			PolarPlotControl.SeparationBorderStyle = BorderStyle.None;
			// Routes BaseMessageBox output through the WinForms message box.
			BaseMessageBox.AlternateShowMethod = System.Windows.Forms.MessageBox.Show;
			// The first five curves of input channel 0 get colors with alpha 99; the first reuses
			// the 183,28,28 plane color set above. Channel 0 must have at least five curves.
			var cs = Lac.eqgraph.InputEQGraph.Channels[0].Curves;
			cs[0].Color = ColorUtility
			             .Instance.GetDrawingColor(99, 183, 28, 28);
			cs[1].Color = ColorUtility
			             .Instance.GetDrawingColor(99, 49, 30, 146);
			cs[2].Color = ColorUtility
			             .Instance.GetDrawingColor(99, 245, 127, 23);
			cs[3].Color = ColorUtility
			             .Instance.GetDrawingColor(99, 136, 14, 79);
			cs[4].Color = ColorUtility
			             .Instance.GetDrawingColor(99, 27, 94, 32);

			this.EnsureVisible();

			this.ViewModel.PropertyChanged += ViewModel_PropertyChanged;
			Lac.MappingVM.MappingPanel.GLwin.MouseDown += (o, r) => App.winforms_MouseDown();

			// Each save raises LacSaveFile with the saved file name in PropertyName, which is
			// added to the recent files.
			Lac.LacSaveFile += (o, r) => LacCommand.UpdateRecentFiles(r.PropertyName);

			Lac.RunningLAC3 = true;
			// If a startup file fails to open, the project is marked clean and the application
			// shuts down, and Loaded returns before the update check, read-me and notice. The
			// VENUE panel is shown only when the opened file name exists on disk; otherwise the
			// ICON mode set above remains.
			if (System.Windows.Application.Current.Properties["InputFile"] != null) {
				var opened = Lac.OpenProject(
					System.Windows.Application.Current.Properties[ "InputFile"].ToString());
				if (!opened) {
					Lac.MarkDirty(false);
					AttemptShutdown();
					return;
				}
				ViewModel.UpdateProjectInformation();

				if (Lac.FileName != null && File.Exists(Lac.FileName)) {
					//show venue state
					MainVM.lac.PanelVM.CurPanelMode = PanelVM.PanelModes.VENUE;
				}
			}
			// Clears the dirty flag after all setup, so the loaded state starts out unmodified.
			Lac.MarkDirty(false);

			if ( Lac.OptionsMdl.AutomaticallyCheckUpdatesOnStart ) {
				ApplicationUpdateChecker.CheckForUpdateAsync(false, this, ApplicationThemeSettings.Instance.IsDarkTheme);
			}

			ShowReadMe();
			ShowDiscontinuedMessage();
		}

		/// <summary>
		/// Queued at ApplicationIdle, so the notice appears after the window has loaded and
		/// rendered. The try only covers scheduling; the delegate itself runs later, outside it.
		/// </summary>
		private void ShowDiscontinuedMessage() {
			try {
				this.Dispatcher.BeginInvoke(new Action(() => {
					var message = new[]
						{
                        "Important Notice: Discontinued Software",
                        "",
                        "",
                        "DRADETIA Line Array Calculator III (LAC-III) is no longer actively maintained.",
                        "",
                        "Please be advised that acoustic and mechanical predictions generated in LAC-III may be outdated and should not be relied upon for system design or deployment.",
                        "",
                        "For accurate modeling and up-to-date product support, use Venue Synthesis, DRADETIA’s current simulation platform.",
                        ""
                    };

                    BaseMessageBox.Show(
						string.Join(Environment.NewLine, message),
						"Notice",
						MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk);
				}), DispatcherPriority.ApplicationIdle);
			}
			catch {
			}
		}

		/// <summary>
		/// Hover handlers go only on top-level ToolStripMenuItem entries, so separators and nested
		/// submenu items keep their plain colors. Check and image margins are hidden.
		/// </summary>
		public void StyleContextMenu(ContextMenuStrip menu) {
			menu.BackColor = ColorTranslator.FromHtml("#212121");
			menu.ForeColor = ColorTranslator.FromHtml("#e0e0e0");
			menu.Items.OfType<ToolStripMenuItem>().ToList().ForEach(mi => {
				mi.MouseEnter += Menu_MouseEnter;
				mi.MouseLeave += Menu_MouseLeave;
			});
			menu.ShowCheckMargin = false;
			menu.ShowImageMargin = false;
			menu.Renderer = _renderer;
		}
		/// <summary>
		/// Restores the normal light text when the pointer leaves; Menu_MouseEnter switches it to
		/// black on hover.
		/// </summary>
		private void Menu_MouseLeave(object sender, EventArgs e) {
			((ToolStripMenuItem) sender).ForeColor = ColorTranslator.FromHtml("#e0e0e0");
		}
		private void Menu_MouseEnter(object sender, EventArgs e) {
			((ToolStripMenuItem) sender).ForeColor = ColorUtility.Instance.GetDrawingColor("BlackColor");
		}

		
		/// <summary>
		/// Each tab click only sets the mode; the panel switch happens when the mode change reaches
		/// PanelModePropertyChanged.
		/// </summary>
		private void Venue_Click(object sender, RoutedEventArgs e) {
			MainVM.lac.PanelVM.CurPanelMode = PanelVM.PanelModes.VENUE;
		}

		private void Mapping_Click(object sender, RoutedEventArgs e) {
			MainVM.lac.PanelVM.CurPanelMode = PanelVM.PanelModes.MAPPING;
		}

		private void Config_Click(object sender, RoutedEventArgs e) {
			MainVM.lac.PanelVM.CurPanelMode = PanelVM.PanelModes.CONFIG;
		}

		/// <summary>
		/// Notifications cascade through this same handler: CurPanelMode raises BasicTabsVisible,
		/// which in turn raises ConfigTabVisible. When the hamburger stack toggles, a RenderingTier
		/// above 1 plays the open or close storyboard. Otherwise the width jumps straight to 330 or
		/// 0, and an open options panel is hidden.
		/// </summary>
		private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			switch (e.PropertyName) {
				case nameof(ViewModel.CurPanelMode):
					PanelModePropertyChanged(sender, e);
					ViewModel.OnPropertyChanged(nameof(ViewModel.BasicTabsVisible));
					break;
				case nameof(ViewModel.HamStackIsVisible):
					if (ViewModel.HamStackIsVisible) {
						_hamburger.Visibility = Visibility.Collapsed;
						_goBack.Visibility = Visibility.Visible;
						if (ViewModel.RenderingTier > 1) {
							BeginStoryboard(
								this.columnGrid.FindResource("StoryOpenLeft")
								as System.Windows.Media.Animation.Storyboard);
						} else {
							this.hamburgerMenuStack.Width = 330;
						}
					} else {
						_hamburger.Visibility = Visibility.Visible;
						_goBack.Visibility = Visibility.Collapsed;
						if (ViewModel.RenderingTier > 1) {
							BeginStoryboard(
								this.columnGrid.FindResource("StoryCloseLeft")
								as System.Windows.Media.Animation.Storyboard);
						} else {
							this.hamburgerMenuStack.Width = 0;
						}
					}
					ViewModel.OnPropertyChanged(nameof(ViewModel.BasicTabsVisible));
					if (this.optionsPanel.Visibility == Visibility.Visible) {
						this.optionsPanel.Visibility = Visibility.Hidden;
					}
					break;
				case nameof(ViewModel.BasicTabsVisible):
					ViewModel.OnPropertyChanged(nameof(ViewModel.ConfigTabVisible));
					break;
				case nameof(ViewModel.StackType):
					ViewModel.OnPropertyChanged(nameof(ViewModel.ConfigTabVisible));
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Both parameters are optional so the toggle can also be called from code. It closes the
		/// options panel and unchecks its menu entry.
		/// </summary>
		public void Ham_Click(object a = null, RoutedEventArgs __ = null) {
			ViewModel.HamStackIsVisible = !ViewModel.HamStackIsVisible;
			this.optionsPanel.Visibility = Visibility.Collapsed;
			this.hamburgerMenuStack.AppOpts.IsChecked = false;
		}

		/// <summary>
		/// Raised by DoResetView; nothing happens when no handler is attached.
		/// </summary>
		public event EventHandler ResetView;

		public void DoResetView() {
			ResetView?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Shows the loading overlay; Loading_MouseDown marks clicks on it handled so they do not
		/// reach the controls underneath.
		/// </summary>
		public void DisplayLoadingMsg() {
			loadingMsg.Visibility = Visibility.Visible;
		}

		private void Loading_MouseDown(object sender, MouseButtonEventArgs e) {
			e.Handled = true;
		}

		/// <summary>
		/// Security identifier of the current Windows user, used to name the per-user read-me
		/// marker file.
		/// </summary>
		private SecurityIdentifier SID =>
			WindowsIdentity.GetCurrent().User;

		/// <summary>
		/// A marker file named after the user's SID in the common app-data folder records that the
		/// read-me was shown. If it exists, nothing opens, so each user sees it only on first
		/// start. If checking or creating the marker throws, the read-me is still opened.
		/// Readme.pdf is resolved against the working directory, and failures are reported in a
		/// message box.
		/// </summary>
		private void ShowReadMe() {
			try {
				var path = Path.Combine(System.Windows.Forms.Application.CommonAppDataPath, SID.ToString());

				if (File.Exists(path)) {
					return;
				}
				File.Create(path).Close();
			}
			catch {
			}

			try {
				System.Diagnostics.Process.Start("Readme.pdf");
			}
			catch (Exception e) {
				System.Windows.Forms.MessageBox.Show(e.Message, "ReadMe", MessageBoxButtons.OK,
								MessageBoxIcon.Error);
			}
		}

		private void Button_PreviewTouchDown(object sender, TouchEventArgs e) {
			//added this so user would never have two fingers down on a button at once
			e.Handled = true;
		}
	}
}
