using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using LACModel;
using LACUtilities;
using ELRITRA.ViewModel;

namespace ELRITRA
{
	/// <summary>
	/// An integer setting with spin steps whose typed entries go through Leave (false rejects).
	/// </summary>
	public class LeaveInteger : ScrollableInteger
	{
		public Func<int, bool> Leave { get; set; }
	}

	/// <summary>
	/// The state of the mapping page the other parts read: the models it works on, its settings
	/// and their handlers, and the SPL colour map. The map is a mesh of cells over the graph
	/// (Step0X by Step0Z display units each, relative to the top of the array); every cell is a
	/// seat handed to the acoustic engine, and its level is kept in SPL and painted from Rp/Gp/Bp.
	/// </summary>
	public partial class MappingVM : BaseVM
	{
		public static float Step0X, Step0Z;

		/// <summary>dB per colour of the map and its legend; R3/G3/B3 hold the colours, loudest first.</summary>
		const float DbPerColour = 3f;

		public ArrayModel ArrayMdl => _lac.ArrayMdl;
		public VenueModel VenueMdl => _lac.VenueMdl;
		public ArrayVM ArrayVM => _lac.ArrayVM;
		public float UnitsCF => _lac.UnitsCF;

		public int PanelWidth => MappingPanel.PanelRoom.Width;
		public int PanelHeight => MappingPanel.PanelRoom.Height;

		public ScrollableInteger AttZoomCtrl { get; set; }
		public ItemCollection<SignalType> SignalTypeCollection { get; set; }
		public ItemCollection<ProductType> ProductType { get; set; }
		/// <summary>The mapping-type list, in the order of MappingModel.MappingType; it starts at the model's graph.</summary>
		public LACUtilities.ItemSelectionVM MappingType
		{
			get { return _mappingTypeList; }
			set
			{
				_mappingTypeList = value;
				value.SetOptions("Ray", "SPL", "Isobars", "Loss", "SPL over Distance");
				value.Index = (int)_model.MappingGraphType;
			}
		}
		LACUtilities.ItemSelectionVM _mappingTypeList;
		public LACUtilities.ItemSelectionVM SpeakerTypes { get; set; }
		public LACUtilities.ItemSelectionVM GSOrientation { get; set; }
		public LACUtilities.ItemSelectionVM SpacingOptions { get; set; }
		public LeaveInteger NumberOfSubwooferContainers { get; } = new LeaveInteger();
		public LeaveInteger NumberOfSubsPerContainer { get; } = new LeaveInteger();
		public ItemCollection<string> FlownSubwooferCalcMethod { get; set; }
		public ItemCollection<string> FlownSubwooferFrequency { get; set; }
		public ItemCollection<string> FlownSubwooferCoverageDirection { get; set; }
		public ScrollableFloatVM FlownSubwooferCoverageAngle { get; set; }
		public BoolVM ShowSPLODLegends { get; set; }
		public BoolVM[] FrequencyEnabled { get; } = new BoolVM[4];
		public FloatVM TopHorDist { get; set; }
		public FloatVM TopVerDist { get; set; }
		public FloatVM BottomHorDist { get; set; }
		public FloatVM BottomVerDist { get; set; }
		public LACUtilities.ButtonVM BtnStart { get; set; }
		public LACUtilities.ButtonVM StartButton => BtnStart;
		public bool StartButtonEnabled => BtnStart != null && BtnStart.Enabled;
		public ICommand MakeAllContainerSameCommand { get; set; }
		public ICommand CalculateAcousticCommand { get; set; }
		public List<ProbeVM> Probes => _probes;

		/// <summary>Boxes that share an EQ group form one circuit: circuit number to box indexes.</summary>
		public Dictionary<int, List<int>> CircuitFilterInfo => _indexGroups;
		public event Action CircuitFilterInfoChanged;
		/// <summary>Raised when the EQ panel of a circuit has to close (its circuit is gone).</summary>
		public event Action CloseEQPanelWindow;
		public bool IsEQPanelOpened;

		public MappingModel.GraphType MappingGraphType
		{
			get { return _model.MappingGraphType; }
			set
			{
				if (_model.MappingGraphType == value) return;
				// A graph of the mapping-type list goes through the list, whose change handlers
				// set the model and tell the page.
				if (MappingType != null && (int)value < MappingType.Options.Count)
					MappingType.Index = (int)value;
				if (_model.MappingGraphType == value) return;
				_model.MappingGraphType = value;
				OnPropertyChanged();
			}
		}

		public bool InSPLMode => MappingGraphType == MappingModel.GraphType.SPL;
		public bool InSPLOverDistanceMode => MappingGraphType == MappingModel.GraphType.SPLOverDistance;
		public bool IsGSoE => _lac.ArrayMdl.ClusterType == ClusterType.GSoE;
		public bool IsOrientationHorizontal => GSOrientation != null && GSOrientation.Value == HORIZONTAL;
		public bool IsFrameAngleDisplayed => !IsGSoE && (_lac.ArrayMdl.IsFlown || _lac.ArrayMdl.IsGroundStacked);
		public string FrameAngleString => _lac.ArrayVM.FrameAngleString.Value;
		/// <summary>No DDA data ships with this program, so the DDA button stays hidden.</summary>
		public bool HasDDA => false;
		public int NumCabinets => _lac.ArrayMdl.NumBoxes;

		public bool SubSpacingCtoC
		{
			get { return _model.SubSpacingCtoC; }
			set { if (_model.SubSpacingCtoC == value) return; _model.SubSpacingCtoC = value; SpacingOptions.Index = value ? 0 : 1; OnPropertyChanged(); }
		}

		public int NumberOfArrays
		{
			get { return _model.NumberOfArrays; }
			set { if (_model.NumberOfArrays == value) return; _model.NumberOfArrays = Math.Max(1, value); _lac.DataChanged(); OnPropertyChanged(); }
		}

		public int ProgressValue
		{
			get { return _progressValue; }
			set { if (_progressValue == value) return; _progressValue = value; OnPropertyChanged(); }
		}

		public bool EnableSPLMappingCalculate
		{
			get { return _enableSPLMappingCalculate; }
			set { if (_enableSPLMappingCalculate == value) return; _enableSPLMappingCalculate = value; OnPropertyChanged(); OnPropertyChanged("IsSPLMappingCalculateVisible"); }
		}
		public bool IsSPLMappingCalculateVisible => EnableSPLMappingCalculate && !_lac.OptionsMdl.AutomaticallyCalculateSPLMapping;

		public bool PredictionSelected
		{
			get { return _predictionSelected; }
			set { if (_predictionSelected == value) return; _predictionSelected = value; OnPropertyChanged(); }
		}

		public bool IsPredectionExpanded
		{
			get { return _IsPredectionExpanded; }
			set { if (_IsPredectionExpanded == value) return; _IsPredectionExpanded = value; OnPropertyChanged(); }
		}

		bool _showRays, _showProbes, _raysShadowing, _lockArray;
		public bool ShowRays { get { return _showRays; } set { if (_showRays == value) return; _showRays = value; OnPropertyChanged(); } }
		public bool ShowProbes { get { return _showProbes; } set { if (_showProbes == value) return; _showProbes = value; OnPropertyChanged(); } }
		public bool RaysShadowing { get { return _raysShadowing; } set { if (_raysShadowing == value) return; _raysShadowing = value; OnPropertyChanged(); } }
		/// <summary>A locked array cannot be dragged on the mapping graph.</summary>
		public bool LockArray { get { return _lockArray; } set { if (_lockArray == value) return; _lockArray = value; OnPropertyChanged(); } }

		public int GroupSelectStatus
		{
			get { return _groupSelectStatus; }
			set { if (_groupSelectStatus == value) return; _groupSelectStatus = value; OnPropertyChanged(); }
		}
		/// <summary>GroupSelectStatus counts the selected cabinets: two or more can form a group.</summary>
		public bool CanAddGroup => _groupSelectStatus > 1;
		public bool CanRemoveGroup => _groupSelectStatus > 0 && CanRemoveGroups;
		public bool CanRemoveGroups => _indexGroups.Values.Any(g => g.Count > 1);
		public string GroupingMenuText => CanRemoveGroup ? "Remove Group" : "Add Group";

		/// <summary>The graph's zoom, set by the wheel and the zoom slider.</summary>
		public float ZoomWinMapping
		{
			get { return PanelScale.ZoomWin; }
			set { if (PanelScale.ZoomWin != value) SetMappingZoom(value); }
		}

		public void SetMappingZoom(float zoom)
		{
			PanelScale.ZoomWin = zoom;
			OnPropertyChanged("ZoomWinMapping");
			if (InSPLMode)
				ColMapCalc(true);
			else
				MappingPanel.PanelRoom.Refresh();
			MappingPanel.panelText.Refresh();
		}

		#region Settings handlers

		void UpdateProgressBar(ProgressChangedEventArgs e)
		{
			ProgressValue = e.ProgressPercentage;
		}

		/// <summary>A frequency's checkbox and radio button show its colour; one radio button is chosen at a time.</summary>
		void UpdateFrequencyDisplay(BoolVM[] group, object sender)
		{
			var box = sender as BoolVM;
			if (box == null) return;
			if (group == FrequencyRadio && box.Value)
			{
				foreach (var other in FrequencyRadio)
					if (other != box && other.Value) other.Value = false;
			}
			int i = Array.IndexOf(group, box);
			if (i >= 0) box.Color = FreqColor[i];
		}

		public void UpdateAllFrequencyDisplay()
		{
			for (int i = 0; i < 4; i++)
			{
				UpdateFrequencyDisplay(FrequencyCheckbox, FrequencyCheckbox[i]);
				UpdateFrequencyDisplay(FrequencyRadio, FrequencyRadio[i]);
				Frequencies[i].Enabled = FrequencyEnabled[i].Value;
			}
		}

		/// <summary>An enabled frequency list takes its enabled flag into the model.</summary>
		void UpdateFrequencySource(LACUtilities.ItemSelectionVM freq)
		{
			int i = Array.IndexOf(Frequencies, freq);
			if (i >= 0) FrequencyEnabled[i].Value = freq.Enabled;
		}

		void FreqChanged(int i)
		{
			if (!_lac.DoRecalc) return;
			bIsoDataGood[i] = false;
			bSPLDataGood[i] = false;
			_lac.DataChanged();
			RecalcGraph();
		}

		/// <summary>Recomputes what the graph shows: the colour map, the isobars, the losses or the level over distance.</summary>
		void RecalcGraph()
		{
			switch (MappingGraphType)
			{
				case MappingModel.GraphType.SPL:
					if (_lac.OptionsMdl.AutomaticallyCalculateSPLMapping) ColMapCalc(true);
					else EnableSPLMappingCalculate = true;
					break;
				case MappingModel.GraphType.Iso: CalcIsoCover(); break;
				case MappingModel.GraphType.Atten: CalcSPL1(); break;
				case MappingModel.GraphType.SPLOverDistance: CalcSPL_OD(); break;
				default: MappingPanel.PanelRoom.Refresh(); break;
			}
		}

		public void Freq1_CheckedChanged(object sender, EventArgs e) { FreqChanged(0); }
		public void Freq2_CheckedChanged(object sender, EventArgs e) { FreqChanged(1); }
		public void Freq3_CheckedChanged(object sender, EventArgs e) { FreqChanged(2); }
		public void Freq4_CheckedChanged(object sender, EventArgs e) { FreqChanged(3); }
		public void Freq1_SelectedIndexChanged(object sender, EventArgs e) { FreqChanged(0); }
		public void Freq2_SelectedIndexChanged(object sender, EventArgs e) { FreqChanged(1); }
		public void Freq3_SelectedIndexChanged(object sender, EventArgs e) { FreqChanged(2); }
		public void Freq4_SelectedIndexChanged(object sender, EventArgs e) { FreqChanged(3); }

		void StartFrequencyChanged(object sender, EventArgs e)
		{
			if (StopFrequency.Index < StartFrequency.Index) StopFrequency.Index = StartFrequency.Index;
			if (InSPLOverDistanceMode) CalcSPL_OD();
		}

		void StopFrequencyChanged(object sender, EventArgs e)
		{
			if (StartFrequency.Index > StopFrequency.Index) StartFrequency.Index = StopFrequency.Index;
			if (InSPLOverDistanceMode) CalcSPL_OD();
		}

		void SPLODFrequency1Changed(object sender, EventArgs e) { if (InSPLOverDistanceMode) CalcSPL_OD(); }
		void SPLODFrequency2Changed(object sender, EventArgs e) { if (InSPLOverDistanceMode) CalcSPL_OD(); }
		void ShowSPLODLegends_ValueChanged(object sender, EventArgs e) { MappingPanel.splOverDistancePanelRoom.Refresh(); }

		void SignalTypeChange()
		{
			ClearIsoSPLFlags(false);
			if (InSPLOverDistanceMode) CalcSPL_OD();
		}

		/// <summary>Marks every computed map, isobar and loss set stale; with bAll the per-plane results are dropped too.</summary>
		public void ClearIsoSPLFlags(bool bAll)
		{
			for (int i = 0; i < 4; i++)
			{
				bIsoDataGood[i] = false;
				bSPLDataGood[i] = false;
			}
			bDataISO = false;
			bDataSPL = false;
			bDataSPL_OD = false;
			nCalcNum = 0;
			if (!bAll) return;
			for (int i = 0; i < SPLpl0.Length; i++)
			{
				SPLpl0[i] = null;
				SPLsm[i] = null;
				SPLpl_OD[i] = new float[0, 2];
			}
		}

		public void Smooth_Scroll(object sender, ScrollEventArgs e)
		{
			Smoothing.Number = e.NewValue;
			nSm = Smoothing.Number;
			if (MappingGraphType == MappingModel.GraphType.Plane && bDataSPL)
				SmoothSPLs();
			else if (MappingGraphType == MappingModel.GraphType.Iso && bDataISO)
			{
				for (int i = 0; i < 4; i++)
					if (bIsoDataGood[i]) SmoothISO(R1, R1sm, i);
			}
			MappingPanel.PanelRoom.Refresh();
			_lac.DataChanged();
		}

		public void Rays_CheckedChanged(object sender, EventArgs e)
		{
			if (MappingGraphType == MappingModel.GraphType.SPL && MappingPanel.GLwin.Visible)
				MappingPanel.GLwin.Refresh();
			else
				MappingPanel.PanelRoom.Refresh();
		}

		void RaysShadowing_CheckedChanged(object sender, EventArgs e) { Rays_CheckedChanged(sender, e); }
		void ShowProbes_CheckedChanged(object sender, EventArgs e) { Rays_CheckedChanged(sender, e); }
		void LockSp_CheckedChanged(object sender, EventArgs e) { _lac.DataChanged(); }

		void GraphType_SelectedIndexChanged(object sender, EventArgs e)
		{
			_model.MappingGraphType = (MappingModel.GraphType)MappingType.Index;
		}

		/// <summary>Shows the room or the GL map for the chosen graph and computes it.</summary>
		void HandleGraphTypeChange()
		{
			bool gl = InSPLMode;
			MappingPanel.GLwin.Visible = gl;
			MappingPanel.PanelRoom.Visible = !gl;
			MappingPanel.panelLegendText.Visible = gl;
			OnPropertyChanged("InSPLMode");
			OnPropertyChanged("InSPLOverDistanceMode");
			if (_lac.DoRecalc) RecalcGraph();
		}

		void RefreshPredictionBindings()
		{
			OnPropertyChanged("InSPLMode");
			OnPropertyChanged("InSPLOverDistanceMode");
			OnPropertyChanged("IsSPLMappingCalculateVisible");
		}

		void Lac_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SelectedRay") Rays_CheckedChanged(sender, e);
		}

		void MappingVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged("NumCabinets");
		}

		void MappingVM_BoxesChanged(object sender, EventArgs e)
		{
			OnPropertyChanged("NumCabinets");
			if (!SuppressComputeCabinets) ComputeCabinets();
		}

		/// <summary>The array's position (metres in the model, display units typed) and the redraw that follows.</summary>
		bool ArrayDist_Leave(IText source, string text, Action<float> set)
		{
			string s = (text ?? "").NumberStringWithoutUnits();
			if (s == string.Empty) return false;
			float v;
			try { v = Local.parseUIFloat(s); }
			catch (FormatException) { return false; }
			set(v / UnitsCF);
			((FloatVM)source).ConstructPrec1Text();
			_lac.DataChanged();
			_lac.AcousticRestart(true);
			MappingPanel.PanelRoom.Refresh();
			return true;
		}

		bool HorDist_Leave(IText s, string t) { return ArrayDist_Leave(s, t, v => ArrayMdl.HorDistTop = v); }
		bool VerDist_Leave(IText s, string t) { return ArrayDist_Leave(s, t, v => ArrayMdl.VerDistTop = v); }
		bool HorDistBot_Leave(IText s, string t) { return ArrayDist_Leave(s, t, v => ArrayMdl.HorDistBot = v); }
		bool VerDistBot_Leave(IText s, string t) { return ArrayDist_Leave(s, t, v => ArrayMdl.VerDistBot = v); }

		bool FlownSubCoverageAngle_Leave(IText source, string text)
		{
			string s = (text ?? "").NumberStringWithoutUnits();
			if (s == string.Empty) return false;
			float v;
			try { v = Local.parseUIFloat(s); }
			catch (FormatException) { return false; }
			if (v < MIN_SUB_COVERAGE || v > MAX_SUB_COVERAGE) return false;
			FlownSubwooferCoverageAngle.Value = v;
			FlownSubwooferCoverageAngle.ConstructText();
			return true;
		}

		void FlownSubCoverageAngle_Scroll(object sender, ScrollEventArgs e)
		{
			float v = FlownSubwooferCoverageAngle.Value + (e.Type == ScrollEventType.SmallDecrement ? SUB_COVERAGE_SCROLL_STEPS : -SUB_COVERAGE_SCROLL_STEPS);
			FlownSubwooferCoverageAngle.Value = Math.Max(MIN_SUB_COVERAGE, Math.Min(MAX_SUB_COVERAGE, v));
			FlownSubwooferCoverageAngle.ConstructText();
		}

		public void InitializeFlownSubwoofer()
		{
			if (FlownSubwooferCoverageAngle.Value <= 0) FlownSubwooferCoverageAngle.Value = 45;
			FlownSubwooferCoverageAngle.ConstructText();
			OnPropertyChanged("FlownSubwooferSingleFreq");
		}
		public bool FlownSubwooferSingleFreq => FlownSubwooferCalcMethod.Value == "Single Frequency";

		/// <summary>
		/// After a change of the flown-subwoofer settings or of the array (testGlobalDelays), the
		/// flown subs' delays go back to 0 until they are worked out again; after a delay typed by
		/// hand (false) they stay. The acoustics follow either way.
		/// </summary>
		public void FlownSubResetDelays(bool testGlobalDelays)
		{
			// Settings made while the page is built (before LAC holds it) change no delays.
			if (_lac.MappingVM != this || !_lac.ArrayMdl.IsFlown || !_lac.DoRecalc) return;
			if (testGlobalDelays)
			{
				for (int i = 0; i < _lac.ArrayMdl.NumBoxes && i < _lac.ArrayVM.Speakers.Length; i++)
				{
					if (!_lac.ArrayMdl.Speakers[i].IsSub) continue;
					_lac.ArrayVM.Speakers[i].FlownSubDelay.Value = 0f;
					_lac.ArrayVM.Speakers[i].RefreshFlownSubDelay();
				}
			}
			_lac.AcousticRestart(true);
		}

		void Orient_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The choice shown again for the subs as they stand (an opened project) moves none.
			if (_lac.ArrayMdl.HorizontalGSoEBoxes == IsOrientationHorizontal) return;
			_lac.ArrayMdl.HorizontalGSoEBoxes = IsOrientationHorizontal;
			OnPropertyChanged("IsOrientationHorizontal");
			_lac.RelaySubContainers();
			_lac.DataChanged();
			_lac.AcousticRestart(true);
		}

		/// <summary>
		/// Centre-to-centre spacing needs room for half of both neighbouring stacks of vertical
		/// subs; where the spacing is too small the switch is refused and edge-to-edge stays.
		/// </summary>
		void SpacingOptions_IndexChanged(object sender, EventArgs e)
		{
			bool ctoc = SpacingOptions.Index == 0;
			if (_model.SubSpacingCtoC == ctoc) return;
			var gsoe = _lac.MappingGSoEMdl;
			int n = gsoe.NumSubsPerContainer;
			if (ctoc && !_lac.ArrayMdl.HorizontalGSoEBoxes)
			{
				for (int j = 1; j < gsoe.NumContainers && (j + 1) * n <= _lac.ArrayMdl.NumBoxes; j++)
				{
					float h1 = RiggingSpeakerModel.BoxHeight(_lac.ArrayMdl.Speakers[(j - 1) * n], _lac.ConfigVM.Data, false);
					float h2 = RiggingSpeakerModel.BoxHeight(_lac.ArrayMdl.Speakers[j * n], _lac.ConfigVM.Data, false);
					if ((h1 + h2) * n / 2 > gsoe.ContDistance)
					{
						BaseMessageBox.Show(CtoCspacing1 + CtoCspacing2, "WARNING", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						SpacingOptions.Index = 1;
						return;
					}
				}
			}
			_model.SubSpacingCtoC = ctoc;
			OnPropertyChanged("SubSpacingCtoC");
			_lac.RelaySubContainers();
			_lac.DataChanged();
		}

		// The counts are checked and laid out by their Leave (and Scroll) handlers; a change of
		// the shown value only redraws the room.
		void NumOfSubwooferContainersValueChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Value") MappingPanel.PanelRoom.Refresh();
		}

		void NumOfSubsPerContainerValueChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Value") MappingPanel.PanelRoom.Refresh();
		}

		/// <summary>Every sub container takes the first one's boxes.</summary>
		void MakeAllContainerSameAsFirst(object o)
		{
			_lac.MakeAllContainersSameAsFirst();
		}

		/// <summary>The Calculate button of the SPL map.</summary>
		void CalculateAcoustic(object o)
		{
			EnableSPLMappingCalculate = false;
			ColMapCalc(true);
		}

		public void InitializeProductType()
		{
			ProductType.SetOptions(Enum.GetValues(typeof(ProductType)).Cast<ProductType>(), _model.ProductType);
			OnPropertyChanged("ProductType");
		}

		public void InitializeSPLMappingStep()
		{
			ClearIsoSPLFlags(false);
		}

		public void InitializeSLPOverDistance()
		{
			if (StopFrequency.Index <= StartFrequency.Index)
			{
				StartFrequency.Index = 0;
				StopFrequency.Index = Frequencies[0].Options.Count - 1;
			}
			SPLODFreq1.Index = Frequencies[0].Index;
			SPLODFreq2.Index = Frequencies[1].Index;
		}

		/// <summary>A new system type: the speaker settings are laid out again and the acoustics follow.</summary>
		public void ChangeSystemType(SystemTypes systemType)
		{
			if (_model.IsCurrentSystemType(systemType)) return;
			_model.SetCurrentSystemType(systemType);
			_lac.SetBoxTypeOptions(true);
			EvaluateSpeakerSettings(true);
			_lac.DataChanged();
			if (_lac.ArrayMdl.IsFlown) _lac.ConfigVM.Init(systemType);
			_lac.AcousticRestart(true);
		}

		/// <summary>
		/// One settings entry (presets, amplification, circuit mode) per box type of the array; a
		/// change of a setting marks the project changed, a preset change restarts the
		/// acoustics, and a circuit-mode change regroups the boxes.
		/// </summary>
		public void EvaluateSpeakerSettings(bool reset)
		{
			var types = Enumerable.Range(0, _lac.ArrayMdl.NumBoxes).Select(i => _lac.ArrayMdl.Speakers[i].Type).Distinct().ToList();
			if (!reset && SpeakerSettings.Select(s => s.BoxType).SequenceEqual(types)) return;
			foreach (var old in SpeakerSettings)
				old.Deactivate(_lac.DataChanged, PresetChanged, EvaluateCircuting);
			SpeakerSettings.Clear();
			foreach (var type in types)
			{
				var presets = new Tuple<IEnumerable<string>, string>(new[] { "Default" }, "Default");
				var settings = new SpeakerSettingsVM(_model.GetCurrentSystemType(), type, presets,
					Enum.GetValues(typeof(AmplificationModeEnum)).Cast<AmplificationModeEnum>(),
					new Tuple<CircuitModeType, bool>(CircuitModeType.Single8Ohm, SpeakerModel.IsSpeakerBox(type)));
				settings.Activate(_lac.DataChanged, PresetChanged, EvaluateCircuting);
				SpeakerSettings.Add(settings);
			}
		}

		public void InitializeSpeakerSettings()
		{
			EvaluateSpeakerSettings(true);
		}

		void PresetChanged()
		{
			_lac.AcousticRestart(true);
		}

		/// <summary>Boxes per amplifier circuit of a circuit mode (two 8-ohm boxes make one 4-ohm load).</summary>
		static int BoxesPerCircuit(CircuitModeType mode)
		{
			switch (mode)
			{
				case CircuitModeType.Two_Box:
				case CircuitModeType.Single4Ohm: return 2;
				case CircuitModeType.Three_Box: return 3;
				default: return 1;
			}
		}

		/// <summary>
		/// The speakers' circuit modes into cabinet groups: from the top, each run of boxes of one
		/// type is grouped by its type's boxes per circuit. reset drops every group first;
		/// otherwise only boxes in no group are grouped. The circuits follow.
		/// </summary>
		public void EvaluateCircuting(bool reset)
		{
			if (reset) _lac.ColGroups.Clear();
			int n = _lac.ArrayMdl.NumBoxes;
			for (int i = 0; i < n;)
			{
				var type = _lac.ArrayMdl.Speakers[i].Type;
				var settings = SpeakerSettings.FirstOrDefault(s => s.BoxType == type);
				int per = settings == null ? 1 : BoxesPerCircuit(settings.CircuitMode.ModelValue);
				int run = 1;
				while (run < per && i + run < n && _lac.ArrayMdl.Speakers[i + run].Type == type && _lac.GetGroupIndex(i + run) < 0)
					run++;
				if (run > 1 && _lac.GetGroupIndex(i) < 0)
					_lac.ColGroups.Add(new System.Collections.ObjectModel.Collection<int>(Enumerable.Range(i + 1, run).ToList()));
				i += run;
			}
			_lac.RefreshGroups();
			EvaluateCircuitsFilterInfo();
			_lac.DataChanged();
		}

		/// <summary>After regrouping the cabinets, the groups' EQ takes that of their first box.</summary>
		public void RefineCircuiting(int ind)
		{
			EvaluateCircuitsFilterInfo();
			foreach (var group in _indexGroups.Values)
			{
				if (!group.Contains(ind + 1)) continue;
				foreach (int box in group)
					for (int k = 0; k < _lac.Flts.GetLength(1); k++)
						_lac.Flts[box - 1, k] = _lac.Flts[group[0] - 1, k];
			}
		}

		/// <summary>The 1-based numbers of the cabinets on the circuit of the 0-based box.</summary>
		public List<int> CircuitOf(int box) => _indexGroups.Values.FirstOrDefault(c => c.Contains(box + 1)) ?? new List<int> { box + 1 };

		/// <summary>
		/// Circuits: the boxes of one EQ group share one, every other box has its own. Each lists
		/// its cabinets by 1-based number, as the groups and the EQ window do.
		/// </summary>
		public void EvaluateCircuitsFilterInfo()
		{
			var circuits = new Dictionary<int, List<int>>();
			var ofGroup = new Dictionary<int, int>();
			for (int i = 0; i < _lac.ArrayMdl.NumBoxes; i++)
			{
				int group = _lac.GetGroupIndex(i);
				if (group >= 0 && ofGroup.TryGetValue(group, out int c))
				{
					circuits[c].Add(i + 1);
					continue;
				}
				c = circuits.Count;
				circuits[c] = new List<int> { i + 1 };
				if (group >= 0) ofGroup[group] = c;
			}
			bool closed = _indexGroups.Count > circuits.Count;
			_indexGroups = circuits;
			CircuitFilterInfoChanged?.Invoke();
			if (closed) CloseEQPanelWindow?.Invoke();
			OnPropertyChanged("CanRemoveGroups");
		}

		/// <summary>The cabinet list after a change of the boxes: circuits and speaker settings.</summary>
		public void ComputeCabinets()
		{
			EvaluateCircuitsFilterInfo();
			EvaluateSpeakerSettings(false);
			OnPropertyChanged("NumCabinets");
		}

		/// <summary>
		/// An edit in the EQ window: the open box's filters (the curve every cabinet on its circuit
		/// is given) go into the bank of each of them.
		/// </summary>
		public void Eqgraph_CurveChanged(object sender, int filterIndex, filter value)
		{
			if (_lac.nDlgEq < 0) return; // no box open in the EQ dialog yet
			_lac.Flts[_lac.nDlgEq, filterIndex] = value;
			foreach (int box in CircuitOf(_lac.nDlgEq))
				for (int k = 0; k < 5; k++) _lac.Flts[box - 1, k] = _lac.Flts[_lac.nDlgEq, k];
			_lac.DataChanged();
		}

		/// <summary>Loss graph only: the level strips are worked out again when they are stale.</summary>
		public void PanelTextCheck()
		{
			if (MappingGraphType == MappingModel.GraphType.Atten && !bDataSPL) CalcSPL1();
			MappingPanel.panelText.Refresh();
		}

		/// <summary>The probes' responses in the background, then the response graph.</summary>
		public void StartFRcalc()
		{
			if (!bFRCalc) return;
			if (BgWorkerFR.IsBusy)
			{
				RestartWorkerFR = true;
				BgWorkerFR.CancelAsync();
				return;
			}
			BgWorkerFR.RunWorkerAsync();
		}

		void BgWorkerFR_DoWork(object sender, DoWorkEventArgs e)
		{
			_lac.CalcFR();
			e.Cancel = BgWorkerFR.CancellationPending;
		}

		void BgWorkerFR_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (RestartWorkerFR)
			{
				RestartWorkerFR = false;
				BgWorkerFR.RunWorkerAsync();
				return;
			}
			if (e.Error == null) _lac.FrRespUpdate();
		}

		/// <summary>The polar plot's levels are worked out apart from the map.</summary>
		void BgWorkerIPC_DoWork(object sender, DoWorkEventArgs e)
		{
			_lac.PolarCalc();
			e.Cancel = _bgWorkerIPC.CancellationPending;
		}

		void BgWorkerIPC_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!e.Cancelled && e.Error == null && _lac.PPGraph != null)
			{
				_lac.PPGraph.SPL = _lac.SPL_PP;
				_lac.PPGraph.nFr = _lac.iFr0;
				_lac.PPGraph.bFreqAver = _lac.bFreqAver;
				_lac.PPGraph.UpdatePP();
			}
		}

		/// <summary>A probe was placed, moved or cleared: the responses of the placed probes are worked out again.</summary>
		public void UpdateAllMics(object sender, EventArgs e)
		{
			if (VenueMdl.FreqProbes.Take(8).Any(p => p.enabled)) StartFRcalc();
			else _lac.FrRespUpdate();
		}

		public void MappingPanel_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.Clear(MappingPanel.PanelRoom.BackColor);
			_lac.DrawGrid(e.Graphics, false);
			DrawMappingGraph(e.Graphics);
		}

		/// <summary>The room graph of the mapping page: the array and the planes, the loss strips or the isobars, and the probes.</summary>
		public void DrawMappingGraph(Graphics gr)
		{
			if (MappingGraphType == MappingModel.GraphType.SPLOverDistance)
			{
				DrawMappingGraph_OD(gr);
				return;
			}
			float xmin = PanelScale.ViewMinX, ymin = PanelScale.ViewMinY;
			_lac.DrawBoxesAndPlanes(gr, false, xmin, ymin);
			if (MappingGraphType == MappingModel.GraphType.Atten) DrawAtten(gr);
			else if (MappingGraphType == MappingModel.GraphType.Iso) DrawIsoGr(gr);
			if (ShowProbes) _lac.DrawFreqProbes2(gr, false, xmin, ymin);
		}

		public void DrawMappingGraph_OD(Graphics gr)
		{
			if (bDataSPL_OD) DrawAtten_OD(gr);
		}

		/// <summary>The isobars: each box's reach along its aim (R1sm) joined into one line per ticked frequency.</summary>
		void DrawIsoGr(Graphics gr)
		{
			if (!bDataISO || R1sm == null) return;
			for (int f = 0; f < 4; f++)
			{
				if (!Freq1to4[f] || !bIsoDataGood[f]) continue;
				var pts = new List<PointF>();
				for (int b = _lac.nGrSt; b < _lac.nGrEnd && b < _lac.BoxAngles.Length && b < R1sm.GetLength(0); b++)
				{
					double a = -_lac.BoxAngles[b] / LAC.RadToDeg;
					float x = ArrayMdl.HorDistTop + _lac.BoxPoints[b].X, y = ArrayMdl.VerDistTop + _lac.BoxPoints[b].Y;
					pts.Add(PanelScale.ToPanel(x + (float)(R1sm[b, f] / UnitsCF * Math.Cos(a)), y + (float)(R1sm[b, f] / UnitsCF * Math.Sin(a))));
				}
				if (pts.Count > 1)
					using (var pen = new Pen(FreqColor[f], 2f))
						gr.DrawLines(pen, pts.ToArray());
			}
		}

		#endregion

		#region SPL map

		/// <summary>
		/// The map over the graph, at the chosen band. With _direct the whole map is worked out at
		/// once on this thread (the engine started anew, every cell); otherwise as
		/// ColMapCalc(bInit), in the background and only while the SPL graph shows.
		/// </summary>
		public void ColMapCalc(bool bInit = true, bool _direct = false)
		{
			if (!_direct)
			{
				ColMapCalc(bInit);
				return;
			}
			ChooseBand();
			if (BgWorkerSPL.IsBusy)
			{
				RestartWorker = false;
				BgWorkerSPL.CancelAsync();
			}
			PanelScale.CalcAutoSize();
			Xlen = PanelScale.BoundingWidth;
			Zlen = PanelScale.BoundingHeight;
			if (PanelScale.ZoomWin < 1.0)
			{
				Xlen /= PanelScale.ZoomWin;
				Zlen /= PanelScale.ZoomWin;
			}
			VenueMdl.CopyPlanes();
			if (!SetMeshArr()) return;
			CalcDrawCoords();
			PrepareEngine();
			for (nStep = 4; nStep >= 1; nStep /= 2)
				CalcMeshLevels(nStep, null);
			GL_nStep = 1;
			nCalcNum = 3;
			ColourMesh();
			bSPLdraw = true;
		}

		/// <summary>
		/// Starts the map's calculation in the background: a coarse pass every nStep cells first,
		/// then finer ones (BgWorkerSPL_RunWorkerCompleted halves the step), so that a first map
		/// shows at once.
		/// </summary>
		public void CalcSPLLevels()
		{
			CalcDrawCoords();
			if (BgWorkerSPL.IsBusy)
			{
				RestartWorker = true;
				BgWorkerSPL.CancelAsync();
				return;
			}
			MappingPanel.PanelRoom.Visible = false;
			MappingPanel.GLwin.Visible = true;
			BgWorkerSPL.RunWorkerAsync();
		}

		/// <summary>Boxes, air and planes, the EQ and the band to the engine.</summary>
		void PrepareEngine()
		{
			_lac.SetSpData(_lac.SpData.IPValue);
			_lac.SetRoom();
			_lac.SetSpPosition0();
			_lac.SetFreqs(_lac.iFr0, _lac.bFreqAver ? 0 : _lac.iFr0, _lac.bFreqAver ? 28 : _lac.iFr0);
		}

		void BgWorkerSPL_DoWork(object sender, DoWorkEventArgs e)
		{
			if (nCalcNum == 0) PrepareEngine();
			if (!CalcMeshLevels(nStep, BgWorkerSPL)) e.Cancel = true;
		}

		void BgWorkerSPL_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			UpdateProgressBar(e);
		}

		void BgWorkerSPL_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				BaseMessageBox.Show("BGW SPL ERROR: " + e.Error.Message);
				return;
			}
			if (e.Cancelled)
			{
				if (RestartWorker)
				{
					RestartWorker = false;
					nCalcNum = 0;
					nStep = 4;
					BgWorkerSPL.RunWorkerAsync();
				}
				ProgressValue = 0;
				return;
			}
			GL_nStep = nStep;
			ColourMesh();
			bSPLdraw = true;
			_lac._bRedraw = true;
			bIsoDraw = true;
			MappingPanel.GLwin.Refresh();
			if (nStep > 1)
			{
				nStep /= 2;
				nCalcNum++;
				BgWorkerSPL.RunWorkerAsync();
				return;
			}
			ProgressValue = 0;
			MappingPanel.panelLegendText.Refresh();
		}

		/// <summary>
		/// The level of every step-th cell not yet worked out (bCalc), four seats to one engine
		/// call: a cell's seat is its point relative to the top of the array, in metres, with the
		/// engine's forward axis negated. Returns false when the worker was cancelled.
		/// </summary>
		bool CalcMeshLevels(int step, BackgroundWorker worker)
		{
			float cf = UnitsCF;
			float x0 = PanelScale.GraphMinX - _lac.ArrayVM.ArrayTopX, z0 = PanelScale.GraphMinY - _lac.ArrayVM.ArrayTopY;
			var xs = new float[4, 3];
			var cells = new int[4, 2];
			var lev = new float[4];
			var pha = new float[4];
			var arr = new float[4];
			bool shadow = _lac.OptionsMdl.EnableCoverageShadowing;
			int n = 0;
			for (int i = 0; i < Xdim; i += step)
			{
				if (worker != null)
				{
					if (worker.CancellationPending) return false;
					worker.ReportProgress(100 * i / Xdim);
				}
				for (int j = 0; j < Zdim; j += step)
				{
					Mesh[i, j, 0] = x0 + i * Step0X;
					Mesh[i, j, 1] = z0 + j * Step0Z;
					if (_lac.bCalc[i, j]) continue;
					xs[n, 0] = 0f;
					xs[n, 1] = -Mesh[i, j, 0] / cf;
					xs[n, 2] = Mesh[i, j, 1] / cf;
					cells[n, 0] = i;
					cells[n, 1] = j;
					if (++n < 4) continue;
					StoreLevels(n, xs, cells, lev, pha, arr, shadow);
					n = 0;
				}
			}
			if (n > 0) StoreLevels(n, xs, cells, lev, pha, arr, shadow);
			return true;
		}

		void StoreLevels(int n, float[,] xs, int[,] cells, float[] lev, float[] pha, float[] arr, bool shadow)
		{
			for (int k = n; k < 4; k++)
			{
				xs[k, 0] = xs[0, 0]; xs[k, 1] = xs[0, 1]; xs[k, 2] = xs[0, 2];
			}
			int nFrSub = _lac.bFreqAver ? 0 : _lac.iFr0, nFrTop = _lac.bFreqAver ? 28 : _lac.iFr0;
			if (shadow) _lac.GetCompFR4_Shadow(3, _lac.iFr0, nFrSub, nFrTop, lev, pha, arr, xs);
			else _lac.GetCompFR4(3, _lac.iFr0, nFrSub, nFrTop, lev, pha, arr, xs);
			for (int k = 0; k < n; k++)
			{
				SPL[cells[k, 0], cells[k, 1]] = lev[k];
				_lac.bCalc[cells[k, 0], cells[k, 1]] = true;
			}
		}

		/// <summary>
		/// Colours of the computed cells: the loudest (Pmax) red, every DbPerColour dB lower the
		/// next colour of the legend, down to blue; cells not worked out, and those no box
		/// reaches (shadowed), stay white.
		/// </summary>
		void ColourMesh()
		{
			InitColours();
			Pmax = 0f;
			Pmin = 1000f;
			for (int i = 0; i < Xdim; i++)
				for (int j = 0; j < Zdim; j++)
				{
					if (!_lac.bCalc[i, j] || SPL[i, j] <= 0f) continue;
					Pmax = Math.Max(Pmax, SPL[i, j]);
					Pmin = Math.Min(Pmin, SPL[i, j]);
				}
			for (int i = 0; i < Xdim; i++)
				for (int j = 0; j < Zdim; j++)
				{
					if (!_lac.bCalc[i, j] || SPL[i, j] <= 0f)
					{
						Rp[i, j] = Gp[i, j] = Bp[i, j] = 1f;
						continue;
					}
					int c = Math.Min(R3.Length - 1, Math.Max(0, (int)((Pmax - SPL[i, j]) / DbPerColour)));
					Rp[i, j] = R3[c];
					Gp[i, j] = G3[c];
					Bp[i, j] = B3[c];
				}
		}

		/// <summary>The legend's colours, from red through yellow, green and cyan to blue.</summary>
		void InitColours()
		{
			for (int c = 0; c < R3.Length; c++)
			{
				float h = 240f * c / (R3.Length - 1);
				Color col = HueColour(h);
				R3[c] = col.R / 255f;
				G3[c] = col.G / 255f;
				B3[c] = col.B / 255f;
			}
		}

		static Color HueColour(float h)
		{
			float x = 1 - Math.Abs(h / 60f % 2 - 1);
			float r = 0, g = 0, b = 0;
			if (h < 60) { r = 1; g = x; }
			else if (h < 120) { r = x; g = 1; }
			else if (h < 180) { g = 1; b = x; }
			else { g = x; b = 1; }
			return Color.FromArgb((int)(r * 255), (int)(g * 255), (int)(b * 255));
		}

		/// <summary>
		/// Levels at four points of a box's aim, distance + 0..3 steps from the box (display
		/// units, the box relative to the top of the array), into lev[0..3].
		/// </summary>
		void GetSPL4(float distance, double CosA, double SinA, PointF boxPoint, float step, float[] lev, int iFr)
		{
			float cf = UnitsCF;
			var xs = new float[4, 3];
			for (int k = 0; k < 4; k++)
			{
				float d = distance + k * step;
				xs[k, 1] = -(boxPoint.X + (float)(d * CosA) / cf);
				xs[k, 2] = boxPoint.Y + (float)(d * SinA) / cf;
			}
			var pha = new float[4];
			var arr = new float[4];
			if (_lac.OptionsMdl.EnableCoverageShadowing) _lac.GetCompFR4_Shadow(3, iFr, iFr, iFr, lev, pha, arr, xs);
			else _lac.GetCompFR4(3, iFr, iFr, iFr, lev, pha, arr, xs);
		}

		/// <summary>The loudest level on the shown listening planes at band iFr, sampled every twentieth of each plane.</summary>
		float CalcPlanesSPLmax(int iFr)
		{
			float max = 0f;
			var lev = new float[LAC.FREQUENCY_SIZE];
			for (int pl = 0; pl < VenueMdl.NumPlanes; pl++)
			{
				var plane = VenueMdl.VenuePlanes[pl];
				if (plane.IsArchitectural || plane.IsHidden || plane.IsVirtual || !plane.IsUsed) continue;
				var p = _lac.VenueVM.PlaneList[pl];
				for (int k = 0; k <= 20; k++)
				{
					var pt = new PointF(p.P1L.X + k * (p.P2L.X - p.P1L.X) / 20f, p.P1L.Y + k * (p.P2L.Y - p.P1L.Y) / 20f);
					CalcPlaneSPL1(pt, lev, iFr);
					max = Math.Max(max, lev[iFr]);
				}
			}
			return max;
		}

		/// <summary>The DDA button: the map over the whole mesh (nx by nz cells), worked out at once.</summary>
		public void GetDDASPL(int nx, int nz)
		{
			if (nx <= 0 || nz <= 0 || _lac.GetCompFR1 == null) return;
			ColMapCalc(true, _direct: true);
		}

		#endregion

		#region GL drawing

		/// <summary>A ring of radius size * 600/PanelHeight display units around (x, z).</summary>
		void DrawCircle(float x, float z, int size)
		{
			float r = size * 300f / Math.Max(1, PanelHeight);
			GL.glBegin(GL.GL_LINE_LOOP);
			for (int k = 0; k < 24; k++)
			{
				double a = k * Math.PI / 12;
				GL.glVertex3f(x + r * (float)Math.Cos(a), -0.5f, z + r * (float)Math.Sin(a));
			}
			GL.glEnd();
		}

		/// <summary>The placed probes as rings in their colours.</summary>
		void DrawGLFreqProbes()
		{
			GL.glLineWidth(2f);
			for (int i = 0; i < 8; i++)
			{
				var probe = VenueMdl.FreqProbes[i];
				if (!probe.enabled || probe.plane < 0 || probe.plane >= VenueMdl.NumPlanes) continue;
				var plane = _lac.VenueVM.PlaneList[probe.plane];
				Color c = _lac.FrRespGraph != null ? _lac.FrRespGraph.clrFR[i] : Color.Yellow;
				GL.glColor3f(c.R / 255f, c.G / 255f, c.B / 255f);
				DrawCircle((plane.P1L.X + probe.pos.X) * UnitsCF - PanelScale.GraphMinX, (plane.P1L.Y + probe.pos.Y) * UnitsCF - PanelScale.GraphMinY, 1);
			}
		}

		int _legendFr;

		/// <summary>The band the map shows goes to the legend's text.</summary>
		void DrawFreq(int iFr)
		{
			if (_legendFr == iFr) return;
			_legendFr = iFr;
			MappingPanel.panelLegendText.Invalidate();
		}

		// On screen the axis texts sit at the room's left edge and its bottom margin in the text panel.
		// A Copy to Clipboard first records the graph as a picture for the clipboard.
		public void PanelText_Paint(object sender, PaintEventArgs e)
		{
			if (_lac.bClipboard)
			{
				_lac.CreateVenueMetafile(e.Graphics);
				_lac.PutMetafileOnClipboard(MappingPanel.panelText);
			}
			var room = MappingPanel.PanelRoom;
			_lac.DrawTextM(e.Graphics, false, room.Left, MappingPanel.panelText.Height - room.Bottom, room, MappingPanel.panelText, false);
		}

		public void SplOverDistancePanelRoom_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.Clear(MappingPanel.splOverDistancePanelRoom.BackColor);
			_lac.DrawGrid_OD(e.Graphics);
			DrawMappingGraph_OD(e.Graphics);
		}

		public void SplOverDistancePanelText_Paint(object sender, PaintEventArgs e)
		{
			if (_lac.bClipboard)
			{
				// The copy is of the SPL-over-distance panels.
				_lac.bClipBrdOD = true;
				_lac.CreateVenueMetafile(e.Graphics);
				_lac.PutMetafileOnClipboard(MappingPanel.splOverDistancePanelText);
			}
			var room = MappingPanel.splOverDistancePanelRoom;
			_lac.DrawTextM_OD(e.Graphics, room.Left, MappingPanel.splOverDistancePanelText.Height - room.Bottom, room, MappingPanel.splOverDistancePanelText, false);
		}

		/// <summary>The map's colours down the legend bar, loudest at the top.</summary>
		public void PanelLegend_Paint(object sender, PaintEventArgs e)
		{
			if (!bSPLdraw) return;
			var bar = MappingPanel.panelLegend;
			float h = (float)bar.Height / R3.Length;
			for (int c = 0; c < R3.Length; c++)
				using (var fill = new SolidBrush(Color.FromArgb((int)(R3[c] * 255), (int)(G3[c] * 255), (int)(B3[c] * 255))))
					e.Graphics.FillRectangle(fill, 0, c * h, bar.Width, h);
		}

		/// <summary>The band over the legend bar and, beside it, the level (dB SPL) at each colour's top.</summary>
		public void PanelLegendText_Paint(object sender, PaintEventArgs e)
		{
			if (!bSPLdraw) return;
			var bar = MappingPanel.panelLegend;
			float h = (float)bar.Height / R3.Length;
			using (var font = new Font("Arial", 7f))
			using (var brush = new SolidBrush(ColorUtility.Instance.GetDrawingColor("BlackColor")))
			{
				string band = _lac.bFreqAver ? "Average" : Frequencies[0].Options[Math.Max(0, Math.Min(LAC.FREQUENCY_SIZE - 1, _legendFr))] + " Hz";
				e.Graphics.DrawString(band, font, brush, 0, 0);
				for (int c = 0; c < R3.Length; c++)
					e.Graphics.DrawString((Pmax - c * DbPerColour).ToString("0"), font, brush, bar.Right + 2, bar.Top + c * h - 4);
			}
		}

		/// <summary>A copy of the map for the clipboard: the GL window's picture into the given graphics.</summary>
		void GLClipBoard(Graphics g)
		{
			if (g == null) return;
			using (var bmp = new Bitmap(Math.Max(1, MappingPanel.GLwin.Width), Math.Max(1, MappingPanel.GLwin.Height)))
			{
				MappingPanel.GLwin.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
				g.DrawImage(bmp, 0, 0);
			}
		}

		#endregion
	}
}
