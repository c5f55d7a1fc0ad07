/*
 * Drives an EQ panel for five filter rows (ASC, AAC, TDC, UPEQ1, UPEQ2) exposed by the graph
 * control, on top of an LAC model. A per-button cache holds the enable state each row should have.
 * Master bypass unchecks every row and locks the buttons, and releasing it restores the cached
 * states. The cache also lets rows switched on during bypass come back later. Circuit selection
 * walks a map from circuit number to 1-based cabinet numbers, loads the first cabinet's filters
 * into the rows, then re-caches and re-applies bypass. The static _bypassPropertyChanged flag is
 * shared by all instances. It is raised around every programmatic change so that Changed_Handler
 * ignores those changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using EQGraphControl;
using LACModel;
using LACUtilities;
using ELRITRA.ViewModel;

namespace ELRITRA 
{
    public class EqPanelVM : BaseVM 
	{
        private LAC _lac;
		public LAC Lac 
		{
			get { return _lac; }
			set
			{
				if (Equals(_lac, value))
					return;

				_lac = value;
				// MasterBypass reads through Lac, so replacing Lac changes it as well.
				OnPropertyChanged("MasterBypass");
				OnPropertyChanged("Lac");
			}
		}
		private EQGraphControl.EQGraphControl _eqgraph;
		public EqRowVM ASC 			{ get { return _eqgraph.eqVM.ASC; } }
		public EqRowVM AAC 			{ get { return _eqgraph.eqVM.AAC; } }
		public EqRowVM TDC 			{ get { return _eqgraph.eqVM.TDC; } }
		public EqRowVM UPEQ1 		{ get { return _eqgraph.eqVM.UPEQ1; } }
		public EqRowVM UPEQ2 		{ get { return _eqgraph.eqVM.UPEQ2; } }

		private ICommand _masterResetCommand;
		public ICommand MasterResetCommand
		{
			get { return _masterResetCommand; }
			private set
			{
				if (Equals(_masterResetCommand, value))
					return;

				_masterResetCommand = value;
				OnPropertyChanged("MasterResetCommand");
			}
		}

		public bool MasterBypass
		{
			get { return Lac.MasterBypassFilter; }
			set
			{
				if (MasterBypass == value)
					return;

				Lac.MasterBypassFilter = value;
				EvaluateMasterBypass();
				OnPropertyChanged("MasterBypass");
			}
		}

        private bool _isSRX;
		public bool IsSRXSeries
		{
			get { return _isSRX; }
			set
			{
				if (_isSRX == value)
					return;

				_isSRX = value;
				OnPropertyChanged("IsSRXSeries");
			}
		}

		/// <summary>
		/// Button to the enable state it should have when bypass is off; filled only by Cache,
		/// updated by Changed_Handler, read by ApplyCache.
		/// </summary>
		private Dictionary<ButtonVM, bool> _cache = new Dictionary<ButtonVM, bool>();
		private Dictionary<int, List<int>> _circuitInformation = new Dictionary<int, List<int>>();

		public EqPanelVM(EQGraphControl.EQGraphControl eqgraph, LAC lac) {
			Lac = lac;
			_eqgraph = eqgraph;
			
			ConfigureFilterForProductType(lac);

			MasterResetCommand = new RelayCommand(o => DoMasterReset() );

			// The three-argument overload keeps the row's current index; the UPEQ rows below offer
			// a single option.
			ASC.FilterType.SetOptionsAndIndex(ASC.FilterType.Index, new String[]
			{
					"LP Shelf 6dB/oct",
					"LP Shelf EQ",
			});

			AAC.FilterType.SetOptionsAndIndex(AAC.FilterType.Index, new String[]
			{
				"HP Shelf 6dB/oct",
				"HP Shelf EQ",
				"Parametric EQ",
			});
			TDC.FilterType.SetOptionsAndIndex(TDC.FilterType.Index, new String[]
			{
				"HP Shelf 6dB/oct",
				"HP Shelf EQ",
				"Parametric EQ",
			});
			UPEQ1.FilterType.SetOptionsAndIndex(new String[]
			{
				"Parametric EQ",
			});
			UPEQ2.FilterType.SetOptionsAndIndex(new String[]
			{
				"Parametric EQ",
			});

			SubscribeChanged();

			SelectNextCircuitCommand = new RelayCommand(SelectNextCircuit, CanSelectNextCircuit);
			SelectPreviousCircuitCommand = new RelayCommand(SelectPreviousCircuit, CanSelectPreviousCircuit);
			_circuitInformation = Lac.MappingVM.CircuitFilterInfo;
			// Unsubscribing first keeps the handler from being attached twice to the same
			// MappingVM.
			Lac.MappingVM.CircuitFilterInfoChanged -= FilterCircuitInfoHandler;
			Lac.MappingVM.CircuitFilterInfoChanged += FilterCircuitInfoHandler;
		}

		private void FilterCircuitInfoHandler()
		{
			// Regrouping replaces and renumbers the map: the window stays on the circuit of the
			// cabinet it has open (circuit 0 when that cabinet is gone).
			_circuitInformation = Lac.MappingVM.CircuitFilterInfo;
			SelectCircuit(_circuitInformation.FirstOrDefault(c => c.Value.Contains(Lac.nDlgEq + 1)).Key);
		}

		private void ConfigureFilterForProductType(LAC lac)
		{
			IsSRXSeries = lac.MappingMdl.ProductType == ProductType.SRX;
			//Reinit if control state changed

			var bypassIsDual = _eqgraph.InputEQGraph.Channels[0].Curves[1].ParentGraph == null;
			if (IsSRXSeries != bypassIsDual)
			{
				Lac.FiltersInit();
				_eqgraph.ConfigureForProductType(IsSRXSeries);
			}
		}
		/// <summary>
		/// Puts every button back to its cached state before forgetting the cache and detaching
		/// from circuit changes.
		/// </summary>
		public void CleanCache() 
		{
			ApplyCache(false);
			_cache.Clear();
			Lac.MappingVM.CircuitFilterInfoChanged -= FilterCircuitInfoHandler;
			_bypassPropertyChanged = false;
		}
		private void SubscribeChanged() 
		{
			ASC.SubscribeChanged(Changed_Handler);
			AAC.SubscribeChanged(Changed_Handler);
			TDC.SubscribeChanged(Changed_Handler);
			UPEQ1.SubscribeChanged(Changed_Handler);
			UPEQ2.SubscribeChanged(Changed_Handler);
		}
        private static bool _bypassPropertyChanged;
		private void Changed_Handler(EqRowVM args1) 
		{
			//If Changed_Handler is already running, avoid loops
			if (_bypassPropertyChanged)
				return;

			//If cache wasn't set yet, skip.
			if (_cache.Count != 5)
				return;

			// The user's new state is kept even if it is undone below. For example, enabling AAC
			// under bypass stores true, then unchecks it, and releasing bypass re-checks it.
			_cache[args1.BtnEnable] = args1.BtnEnable.Checked;

			if (MasterBypass && args1.BtnEnable.Checked) 
			{
				_bypassPropertyChanged = true;
				args1.TriggerDisable();
				_bypassPropertyChanged = false;
			}
		}

		/// <summary>
		/// With bypass on, ApplyCache unchecks all rows without touching the cache; with it off, it
		/// restores the cached states.
		/// </summary>
		private void EvaluateMasterBypass() 
		{
			ApplyCache(MasterBypass);
			var btnEnabled = !MasterBypass;
			ASC.BtnEnable.Enabled = btnEnabled;
			AAC.BtnEnable.Enabled = btnEnabled;
			TDC.BtnEnable.Enabled = btnEnabled;
			UPEQ1.BtnEnable.Enabled = btnEnabled;
			UPEQ2.BtnEnable.Enabled = btnEnabled;
			OnPropertyChanged("MasterBypass");
			Lac.ArrayVM.CabinetList.ToList().ForEach(c=> c.OnPropertyChanged("IsDefalutFilterValues"));
		}
		private void Cache() 
		{
			_cache.Clear();
			_cache[ASC.BtnEnable] = ASC.BtnEnable.Checked;
			_cache[AAC.BtnEnable] = AAC.BtnEnable.Checked;
			_cache[TDC.BtnEnable] = TDC.BtnEnable.Checked;
			_cache[UPEQ1.BtnEnable] = UPEQ1.BtnEnable.Checked;
			_cache[UPEQ2.BtnEnable] = UPEQ2.BtnEnable.Checked;
		}
		/// <summary>
		/// Example: cache {ASC: true, AAC: false} gives false, false when allOFF is true and true,
		/// false when it is false.
		/// </summary>
		private void ApplyCache(bool allOFF) 
		{
			// Set while checking buttons so Changed_Handler does not overwrite the cache with
			// these states.
			_bypassPropertyChanged = true;
			foreach (var b in _cache.Keys) {
				b.Checked = _cache[b] && !allOFF;
			}
			_bypassPropertyChanged = false;
		}

		private void DoMasterReset() 
        {
            try
            {
                if (Lac.IsFilterValueChanged())
                {
                    if (BaseMessageBox.Show("All the filter values will be reset to default.", "Warning!",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                        return;
                    Lac.MasterResetEQFilters();
                    // Snapshots the post-reset states so later restores use them instead of the
                    // pre-reset ones.
                    Cache();
                }
            }
            finally 
			{
                // Runs on cancel, on no change and on exceptions alike.
                System.Windows.Application.Current.MainWindow.Focus();
            }
        }

		#region Circuit selection
		private int _currentCircuit = -1; // none yet: the first circuit set is loaded and cached
		public int CurrentCircuit
		{
			get { return _currentCircuit; }
			set
			{
				if (_currentCircuit == value)
					return;

				_currentCircuit = value;
				OnPropertyChanged("BoxNumbersText");
				OnPropertyChanged("CurrentCircuit");
			}
		}
		public string BoxNumbersText
		{
			get 
			{
				// Example: map {1: [3, 4]} with CurrentCircuit 1 gives "Cabinet(s): 3, 4".
				if(_circuitInformation.ContainsKey(CurrentCircuit))
					return "Cabinet(s): " + string.Join(", ", _circuitInformation[CurrentCircuit] );
				return string.Empty;
			}
		}

		private RelayCommand _selectNextCircuitCommand;
		public RelayCommand SelectNextCircuitCommand
		{
			get { return _selectNextCircuitCommand; }
			private set
			{
				if (Equals(_selectNextCircuitCommand, value))
					return;

				_selectNextCircuitCommand = value;
				OnPropertyChanged("SelectNextCircuitCommand");
			}
		}

		private RelayCommand _selectPreviousCircuitCommand;
		public RelayCommand SelectPreviousCircuitCommand
		{
			get { return _selectPreviousCircuitCommand; }
			private set
			{
				if (Equals(_selectPreviousCircuitCommand, value))
					return;

				_selectPreviousCircuitCommand = value;
				OnPropertyChanged("SelectPreviousCircuitCommand");
			}
		}

		private void SelectNextCircuit(object param)
		{
			SelectCircuit(CurrentCircuit + 1);
		}
		private bool CanSelectNextCircuit(object param)
		{
			// An empty map disables both navigation commands.
			var incrementable = _circuitInformation.Any();
			if (incrementable)
			{
				var greatestBox = _circuitInformation.Keys.Max();
				// Only the largest key matters: EvaluateCircuitsFilterInfo numbers the circuits
				// 0 to Count - 1, so CurrentCircuit + 1 is in the map below it.
				incrementable = CurrentCircuit != greatestBox;
			}
			return incrementable;
		}
		private void SelectPreviousCircuit(object param)
		{
			SelectCircuit(CurrentCircuit - 1);
		}
		private bool CanSelectPreviousCircuit(object param)
		{
			var decrementable = _circuitInformation.Any();
			if (decrementable)
			{
				var smallestBox = _circuitInformation.Keys.Min();
				decrementable = CurrentCircuit != smallestBox;
			}
			return decrementable;
		}
		public void SetCircuit(int boxNumber)
		{
			// boxNumber is 0-based while the map holds 1-based numbers; a box in no circuit makes
			// First throw.
			SelectCircuit(_circuitInformation.First(c => c.Value.Contains(boxNumber + 1)).Key);
		}
		private void SelectCircuit(int circuitNum)
		{

            if (CurrentCircuit != circuitNum)
			{ 
				// Restores the outgoing circuit's buttons to their cached states before the rows
				// are reloaded.
				ApplyCache(false);
				CurrentCircuit = circuitNum;
				// Circuit [3, 4] loads cabinet index 2; the circuit must be in the map and
				// non-empty.
				var cabinetIndex = _circuitInformation[circuitNum].First() - 1;
				// Loading the handlers, filters and controls changes the rows, and the flag keeps
				// those changes out of the cache.
				_bypassPropertyChanged = true;
				Lac.InitEqHandlers(cabinetIndex);
				Lac.InitEqFilters();
				Lac.InitEqControls(cabinetIndex);
				_bypassPropertyChanged = false;
				Lac._bEQclick = false; // so a master bypass below reaches the prediction
				// Caches the new cabinet's states first, so EvaluateMasterBypass can re-apply
				// bypass on top of them.
				Cache();
				EvaluateMasterBypass();
			}
			// The cabinet is open: its edits reach the prediction, as after EqClick.
			Lac._bEQclick = false;
			OnPropertyChanged("BoxNumbersText");
		}
		#endregion
    }
}
