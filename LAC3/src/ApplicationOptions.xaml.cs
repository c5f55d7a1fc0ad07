/*
 * Options dialog that edits a view model built on the main window's options model. OK and Apply
 * become enabled only after one of a listed set of model properties changes. SaveOptions copies
 * the view model into the application object, recalculates whatever depends on the changed values,
 * persists the options and reapplies the theme if it changed. A theme change saves at once.
 * Closing by Cancel, by OK or by the window's own close runs CloseOptions, which resets the view
 * model and unchecks the matching menu entry.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ELRITRA;
using LACModel;
using LACUtilities;
using ICommand = System.Windows.Input.ICommand;


namespace LAC3
{
	/// <summary>Interaction logic for ApplicationOptions.xaml</summary>
	public partial class ApplicationOptions : LACWindow
	{
		/// <summary>
		/// The cast yields null when the application's main window is not a MainWindow, and nearly
		/// every member below dereferences this property.
		/// </summary>
		private MainWindow MainWindow => Application.Current.MainWindow as MainWindow;      // 2021-12-11

		public OptionsPanelVM ViewModel { get; private set; }


		/// <summary>
		/// This is a plain field read by the CanExecute predicates of OK and Apply. It is set true
		/// by the model change handler and set false after each save.
		/// </summary>
		private bool IsButtonEnabled;


		//--------------------------------------------------------------------------------------
		// 05-15-13 Command alternatives.
		public ICommand OKCommand => new RelayCommand(p =>      Handle_OkCommand(),     p => IsButtonEnabled );
		/// <summary>
		/// Each getter builds a new RelayCommand, so every binding read gets its own instance
		/// wrapping the same handlers.
		/// </summary>
		public ICommand ApplyCommand => new RelayCommand(p =>   Handle_ApplyCommand(),  p => IsButtonEnabled );
		public ICommand CancelCommand => new RelayCommand(p =>  Handle_CloseCommand() );
		/// <summary>
		/// The parameter goes through ToString and bool.Parse, so it must read "True" or "False" in
		/// any case. Any other text throws a FormatException, and a null parameter throws at
		/// ToString.
		/// </summary>
		public ICommand UnitsCommand => new RelayCommand(p =>   ViewModel.SetImperial(bool.Parse(p.ToString())) );


		/// <summary>Constructor for the ApplicationOptions.</summary>
		public ApplicationOptions()
		{
			// The view model is created before DataContext is set and InitializeComponent runs, so
			// the XAML bindings find ViewModel already populated.
			ViewModel = new OptionsPanelVM(MainWindow.Lac.OptionsMdl);

			//--------------------------------------------------------------------------------------
			// 2023-02-20: Turn off updating of options file by MainWindow. We will only update when user explicitly does
			// this through the options window now. Note that the options window gets the same model as the main window
			// but changes to the model while the options window is open are not committed until the OK button is clicked.
			// This is different from other dialog boxes, which do update the model continuously.
			DataContext = this;
			InitializeComponent();

			// The buttons start disabled, so OK and Apply stay off until a listed property
			// changes.
			IsButtonEnabled = false;

			//--------------------------------------------------------------------------------------
			MainWindow.Lac.OptionsMdl.PropertyChanged += delegate( object o, PropertyChangedEventArgs e )
			{
				// A Units change made elsewhere on the shared options model is mirrored into
				// ViewModel.Imperial, keeping the unit selector in step.
				if( e.PropertyName == "Units" )
					ViewModel.Imperial = MainWindow.Lac.OptionsMdl.Units == DataUnits.IMPERIAL;
			};

			//--------------------------------------------------------------------------------------
			ViewModel.Themes.ValueChanged += Themes_ValueChanged;

			// Only the property names in the switch enable the buttons. Any other name, including
			// null, matches no case and leaves IsButtonEnabled as it is.
			ViewModel.Model.PropertyChanged += delegate(object? o, PropertyChangedEventArgs e)
			{
				string property = e.PropertyName!;

				switch( property )
				{
					case "SittingHt":
					case "StandingHt":
					case "Temperature":
					case "Humidity":
					case "Theme":
					case "EnableCoverageShadowing":
					case "ShowErrorMessagesInAcousticalMappingPage":
					case "AutomaticallyCheckUpdatesOnStart":
					case "AutomaticallyCalculateSPLMapping":
					case "SnapToGrid":
					case "GridSize":
					case "AutoSaveProjectDate":
					case "AutoSaveProjectName":
					case "IsImperial":
						IsButtonEnabled = true;		break;
				}
			};
		}


		/// <summary>
		/// A theme choice is applied through SaveOptions right away, without waiting for OK or
		/// Apply.
		/// </summary>
		private void Themes_ValueChanged( object sender, EventArgs e )
		{
			SaveOptions();
		}


		//--------------------------------------------------------------------------------------
		private void Temperature_Spin( object sender, SpinEventArgs e )
		{
			ViewModel.Temperature.Spin( sender, e.Direction );
		}


		private void Temperature_PreviewLostKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
		{
			// Only NumericEditBox senders are handled; anything else is ignored.
			if( sender is not NumericEditBox box ) return;

			// The preview focus event passes the typed number to the view model before focus
			// actually leaves the box.
			ViewModel.tbTemp_Leave( null, box.Number );
		}


		//--------------------------------------------------------------------------------------
		private void Humidity_Spin( object sender, SpinEventArgs e )
		{
			ViewModel.Humidity.Spin( sender, e.Direction );
		}


		private void Humidity_PreviewLostKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
		{
			if( sender is not NumericEditBox box ) return;

			ViewModel.tbHumid_Leave( null, box.Number );
		}


		//--------------------------------------------------------------------------------------
		private void StandingHt_Spin( object sender, SpinEventArgs e )
		{
			ViewModel.StandingHt.Spin( sender, e.Direction );
		}


		private void StandingHt_PreviewLostKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
		{
			if( sender is not NumericEditBox box ) return;

			ViewModel.tbStandingHt_Leave( null, box.Number );
		}


		//--------------------------------------------------------------------------------------
		private void SittingHt_Spin( object sender, SpinEventArgs e )
		{
			ViewModel.SittingHt.Spin( sender, e.Direction );
		}


		private void SittingHt_PreviewLostKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
		{
			if( sender is not NumericEditBox box ) return;

			ViewModel.tbSittingHt_Leave( null, box.Number );
		}


		//--------------------------------------------------------------------------------------
		// 09-04-14
		private void GridSize_Spin( object sender, SpinEventArgs e )
		{
			ViewModel.GridSize.Spin( sender, e.Direction );
		}


		private void GridSize_PreviewLostKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
		{
			if( sender is not NumericEditBox box ) return;

			ViewModel.tbGridSize_Leave( null, box.Number );
		}


		//--------------------------------------------------------------------------------------
		private void ApplicationWindow_Closing( object sender, CancelEventArgs e )
		{
			CloseOptions();
		}


		#region OptionsInputs

		private void Handle_OkCommand()
		{
			SaveOptions();
			// Saving comes first, so CloseOptions resets from the options model after it holds the
			// new values.
			Handle_CloseCommand();
		}


		private void Handle_ApplyCommand()
		{
			SaveOptions();
		}


		private void Handle_CloseCommand()
		{
			CloseOptions();
			Close();
		}


		//--------------------------------------------------------------------------------------
		private void CloseOptions()
		{
			if( MainWindow.Lac != null )
			{
				// Reset receives the main window's options model, which SaveOptions has already
				// written to if the user applied changes.
				ViewModel.Reset( MainWindow.Lac.OptionsMdl );
				MainWindow.MainVM.HamStackIsVisible = false;		//06-03-14
			}

			// This runs even when Lac is null, so the menu entry is unchecked on every close.
			MainWindow.hamburgerMenuStack.AppOpts.IsChecked = false;
		}


		//--------------------------------------------------------------------------------------
		// Gets the viewModel values and saves them to the OptionsModel.
		private void SaveOptions()
		{
			// The theme difference is captured before CopyTo writes the view model into Lac;
			// comparing afterwards could no longer see the old theme.
			bool tmpTheme = ViewModel.Model.Theme != MainWindow.Lac.OptionsMdl.Theme;

			ViewModel.CopyTo( MainWindow.Lac );

			// For a random array the boxes are rebuilt and recalculated. The length and spacing
			// texts are then rebuilt with the "0.###" format, which shows up to three decimals,
			// e.g. 2.5 displays as "2.5".
			if( MainWindow.Lac.ArrayMdl.ClusterType == ClusterType.RandomArray )
			{
				MainWindow.Lac.BoxesInit();
				MainWindow.Lac.ConfigVM.CalcBoxes();

 				MainWindow.Lac.MappingGSoEVM.SubwooferArrayLength.ConstructText( "0.###" );
				MainWindow.Lac.MappingGSoEVM.Spacing.ConstructText( "0.###" );
			}

			// In SPL mode with different isobars, only a redraw is requested (nCalcNum 2) and the
			// calculate control is disabled, instead of a full acoustic restart.
			if( MainWindow.Lac.MappingVM.InSPLMode && MainWindow.Lac.OptionsMdl.Isobars != ViewModel.Isobars )
			{
				MainWindow.Lac.MappingVM.RestartWorker = true;
				MainWindow.Lac.MappingVM.nCalcNum = 2;		// Draw mode.
				MainWindow.Lac.MappingVM.ColMapCalc();
				MainWindow.Lac.MappingVM.EnableSPLMappingCalculate = false;		// 01-20-14
			}
			else
			{
				bool tempChanged  = MainWindow.Lac.OptionsMdl.Temperature != ViewModel.Temperature.Value;
				bool humidChanged = MainWindow.Lac.OptionsMdl.Humidity    != ViewModel.Humidity.Value;

				// A full restart runs in SPL mode or when temperature or humidity differ, e.g. 20
				// changed to 25. The room panel is refreshed in either case.
				if( MainWindow.Lac.MappingVM.InSPLMode || tempChanged || humidChanged )
					MainWindow.Lac.AcousticRestart();

				MainWindow.Lac.VenueVM.panelRoomV.Refresh();
			}

			// The options are persisted only after all dependent recalculation has been triggered.
			OptionsModelLogic.SaveProperties( MainWindow.Lac.OptionsMdl );

			IsButtonEnabled = false;

			//--------------------------------------------------------------------------------------
			if( tmpTheme )
				ApplicationThemeSettings.Instance.ApplyTheme();
		}
		#endregion
	}
}
