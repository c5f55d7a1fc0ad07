/*
 * Defines the drawing buffers, frequency selectors, calculation flags and background workers that
 * the mapping view model keeps, and a constructor that wires them together. The constructor builds
 * the view-model wrappers over the mapping, array and options models. It then attaches handlers so
 * that a change in a selector, checkbox, probe or model property raises the matching
 * property-change names or restarts a calculation. Six background workers are given their work,
 * progress and completion handlers, and four of them also report progress through the
 * "ProgressValue" notification. The flown-subwoofer and product-type setup runs last, after every
 * handler it can trigger is attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using LACUtilities;
using Microsoft.Win32;
using ELRITRA.ViewModel;
using LACModel;
using static ELRITRA.LAC;
using System.Timers;

namespace ELRITRA
{
    public partial class MappingVM : BaseVM
    {
        /// <summary>
        /// Shares this starting value of 1 with GL_nStep below.
        /// </summary>
        private int nStep = 1;                          // default value
        private int GL_nStep = 1;
        /// <summary>
        /// R3, G3 and B3 are parallel arrays of 20 entries each, so one index picks the three
        /// channels of one entry.
        /// </summary>
        private float[] R3 = new float[20];
        private float[] G3 = new float[20];
        private float[] B3 = new float[20];
        /// <summary>
        /// Both flags start true. They are public or private as declared, and are read outside this
        /// constructor.
        /// </summary>
        private bool bGLinit = true;
        public bool bInitGL = true;

        /// <summary>
        /// The near and far values span -500 to 500, symmetric around zero.
        /// </summary>
        private float NearPlane = -500.0f;
        private float FarPlane = 500.0f;
        /// <summary>
        /// Eight slots, one per numbered indicator, the same count as the imgPr bitmaps loaded in
        /// the constructor.
        /// </summary>
        private uint[] numericIndicatorTextures = new uint[8];   // dimension for numbered indicators           
        /// <summary>
        /// Starts at (-1, -1), a position no non-negative pointer coordinate takes, so it can be
        /// told apart from a real press.
        /// </summary>
        private System.Drawing.Point MsDown = new System.Drawing.Point(-1, -1);

        /// <summary>
        /// Both are readonly, so the limit of 90 and the step of 1 are fixed once the object is
        /// built.
        /// </summary>
        private readonly float MAX_SUB_COVERAGE = 90;
        private readonly float SUB_COVERAGE_SCROLL_STEPS = 1;

        /// <summary>
        /// Unit suffixes for feet and metres, kept as fixed strings.
        /// </summary>
        private readonly string strSymFt = "'";
        private readonly string strSymM = " m";
        /// <summary>
        /// These colours and the brush are resolved from ColorUtility by key when the object is
        /// built, so a later change to the colour table does not reach them.
        /// </summary>
        public System.Drawing.Color AttenLineColor = ColorUtility.Instance.GetDrawingColor("AttenuationLineColor");
        public System.Drawing.Brush AttenLblBrush = ColorUtility.Instance.GetDrawingBrush("WhiteColor");
        public System.Drawing.Color MoveBubbleColor
            = ColorUtility.Instance.GetDrawingColor("WhiteColor");
        public float ScaleD = 1.0F;
        /// <summary>
        /// Four parallel slots: Frequencies, FrequencyCheckbox and FrequencyRadio share an index,
        /// and slot i is bound in the constructor to _model.FrequencyModel[i].
        /// </summary>
        public LACUtilities.ItemSelectionVM[] Frequencies { get; } = new LACUtilities.ItemSelectionVM[4];
        public IntegerClamped Smoothing { get; } = new IntegerClamped(4, 0, 4);
        public BoolVM[] FrequencyCheckbox { get; } = new BoolVM[4];
        public BoolVM[] FrequencyRadio { get; } = new BoolVM[4];
        private BoolVM[] _frequencyEnabledStates = new BoolVM[4];

        /// <summary>
        /// The SPL buffers use 24 outer slots, except the 23 rows of the Cr arrays. MaxSPL has 29
        /// entries, the same count as the frequency option lists below.
        /// </summary>
        private float[,] SPLplCr = new float[23, 29];
        /// <summary>
        /// Each outer slot of these jagged arrays starts null and holds no two-dimensional array
        /// until one is assigned.
        /// </summary>
        private float[][,] SPLpl0 = new float[24][,];

        private float[][,] SPLsm = new float[24][,];
        public float[] MaxSPL = new float[29];
        private float[][,] SPLpl_OD = new float[24][,];     //Optimized delays

        /// <summary>
        /// The four point sets share the 24-slot indexing of the SPL buffers. Their inner arrays
        /// also start null.
        /// </summary>
        private System.Drawing.PointF[][] PntsPl1 = new System.Drawing.PointF[24][];
        private System.Drawing.PointF[][] PntsPl2 = new System.Drawing.PointF[24][];
        private System.Drawing.PointF[][] PntsPl3 = new System.Drawing.PointF[24][];
        private System.Drawing.PointF[][] PntsPl4 = new System.Drawing.PointF[24][];
        private System.Drawing.PointF[,] PntsCr = new System.Drawing.PointF[23, 4];
        private float[] ZoomN = new float[24];
        private float[] PlAng = new float[24];

        /// <summary>
        /// These point arrays are readonly references, so the arrays cannot be replaced, but their
        /// 24 entries can still be written.
        /// </summary>
        private readonly System.Drawing.PointF[] Pnt3a = new System.Drawing.PointF[24];
        private readonly System.Drawing.PointF[] Pnt3b = new System.Drawing.PointF[24];
        private readonly System.Drawing.PointF[] Pnt6a = new System.Drawing.PointF[24];
        private readonly System.Drawing.PointF[] Pnt6b = new System.Drawing.PointF[24];
        private readonly System.Drawing.PointF[] Pnt9a = new System.Drawing.PointF[24];
        private readonly System.Drawing.PointF[] Pnt9b = new System.Drawing.PointF[24];
        private readonly System.Drawing.PointF[][] PntsDr = new System.Drawing.PointF[24][];
        private readonly System.Drawing.PointF[] PntsDrCr = new System.Drawing.PointF[23];
        /// <summary>
        /// All five box arrays are sized by ArrayModel.MaxBoxes, so one index refers to the same
        /// box in each of them.
        /// </summary>
        public readonly int[] BoxSelSet = new int[ArrayModel.MaxBoxes];
        private readonly int[] BoxSelCalc = new int[ArrayModel.MaxBoxes];
        private readonly int[] BoxAngCalc = new int[ArrayModel.MaxBoxes];
        private readonly float[] BoxAttCalc = new float[ArrayModel.MaxBoxes];
        private readonly float[] BoxDelCalc = new float[ArrayModel.MaxBoxes];

        /// <summary>
        /// Starts at 1000.
        /// </summary>
        public float Pmin = 1000.0F;
        
        private bool _IsFlownSubwooferApplyDeyals = true;
        /// <summary>
        /// Freq1to4 and FreqInd1to4 are parallel, with one slot for each of the four frequency
        /// rows.
        /// </summary>
        public readonly bool[] Freq1to4 = new bool[4];
        public readonly int[] FreqInd1to4 = new int[4];

        /// <summary>
        /// Start, stop and the two SPLOD frequencies get the same 29-entry option list in the
        /// constructor.
        /// </summary>
        public LACUtilities.ItemSelectionVM StartFrequency { get; } = new LACUtilities.ItemSelectionVM();

        public LACUtilities.ItemSelectionVM StopFrequency { get; } = new LACUtilities.ItemSelectionVM();

        public LACUtilities.ItemSelectionVM SPLODFreq1 { get; } = new LACUtilities.ItemSelectionVM();
        public LACUtilities.ItemSelectionVM SPLODFreq2 { get; } = new LACUtilities.ItemSelectionVM();

        public IntegerClamped SPLODSmoothing { get; } = new IntegerClamped(4, 0, 4);

        /// <summary>
        /// Four arrays of 24 angles declared together, plus bCr below, all indexed like the SPL
        /// buffers.
        /// </summary>
        private int[] nAngS = new int[24], nAngE = new int[24], nAngDrawS = new int[24], nAngDrawE = new int[24];
        private bool[] bCr = new bool[24];
        private bool _enabledFlag = true;
        /// <summary>
        /// Starts at -1. Each change to GroupSelectStatus makes the constructor re-notify the group
        /// menu properties.
        /// </summary>
        private int _groupSelectStatus = -1;

        public ObservableCollection<SpeakerSettingsVM> SpeakerSettings { get; }
            = new ObservableCollection<SpeakerSettingsVM>();

        //Colors for up to 4 frequencies
        public Color[] FreqColor = new Color[] {
            LACUtilities.ColorUtility.Instance.GetDrawingColor("FreqRedColor"),
            LACUtilities.ColorUtility.Instance.GetDrawingColor("FreqBlackColor"),
            LACUtilities.ColorUtility.Instance.GetDrawingColor("FreqGreenColor"),
            LACUtilities.ColorUtility.Instance.GetDrawingColor("FreqBlueColor") };

        /// <summary>
        /// Four validity flags each for iso and SPL data, and three for the GL iso calculation.
        /// ClearIsoSPLFlags(true) in the constructor resets them.
        /// </summary>
        public readonly bool[] bIsoDataGood = new bool[4];
        public readonly bool[] bSPLDataGood = new bool[4];
        public readonly bool[] bCalcIsoGL = new bool[3];

        public bool bFRCalc = true;
        /// <summary>
        /// Filled in the constructor from eight resource images, Pr1 to Pr8, in index order.
        /// </summary>
        private System.Drawing.Bitmap[] imgPr = new System.Drawing.Bitmap[8];
        private List<ProbeVM> _probes = new List<ProbeVM>();

        private bool _IsArrayParameterExpanded = true;
        
        private bool _IsCabinetsExpanded = true;

        /// <summary>
        /// Maps an integer key to a list of indices.
        /// </summary>
        private Dictionary<int, List<int>> _indexGroups = new Dictionary<int, List<int>>();
        /// <summary>
        /// Mapping
        /// </summary>
        /// <param name="model">Mapping model</param>
        public MappingVM(MappingModel model, LAC lac)
        {
            // Both references are stored first, because the wrappers built below read
            // lac.ArrayMdl, lac.OptionsMdl and _model.
            _model = model;
            _lac = lac;

            // Each bitmap is built with new Bitmap from a resource image, so indices 0 to 7 hold
            // Pr1 to Pr8.
            imgPr[0] = new System.Drawing.Bitmap(Properties.Resources.Pr1);
            imgPr[1] = new System.Drawing.Bitmap(Properties.Resources.Pr2);
            imgPr[2] = new System.Drawing.Bitmap(Properties.Resources.Pr3);
            imgPr[3] = new System.Drawing.Bitmap(Properties.Resources.Pr4);
            imgPr[4] = new System.Drawing.Bitmap(Properties.Resources.Pr5);
            imgPr[5] = new System.Drawing.Bitmap(Properties.Resources.Pr6);
            imgPr[6] = new System.Drawing.Bitmap(Properties.Resources.Pr7);
            imgPr[7] = new System.Drawing.Bitmap(Properties.Resources.Pr8);

            // These three are set before the PropertyChanged handler further down is attached, so
            // any notification they raise here does not reach RaysShadowing_CheckedChanged,
            // ShowProbes_CheckedChanged or Rays_CheckedChanged.
            RaysShadowing = true;
            ShowProbes = true;
            ShowRays = true;

            // Each distance wrapper reads and writes one ArrayModel field through
            // lac.OptionsMdl.distanceConverter and calls its own Leave handler when editing ends.
            TopHorDist = new FloatVM(new ValueType<ArrayModel, float>(lac.ArrayMdl, x => x.HorDistTop), lac.OptionsMdl.distanceConverter) { Leave = HorDist_Leave };
            TopVerDist = new FloatVM(new ValueType<ArrayModel, float>(lac.ArrayMdl, x => x.VerDistTop), lac.OptionsMdl.distanceConverter) { Leave = VerDist_Leave };
            BottomHorDist = new FloatVM(new ValueType<ArrayModel, float>(lac.ArrayMdl, x => x.HorDistBot), lac.OptionsMdl.distanceConverter) { Leave = HorDistBot_Leave };
            BottomVerDist = new FloatVM(new ValueType<ArrayModel, float>(lac.ArrayMdl, x => x.VerDistBot), lac.OptionsMdl.distanceConverter) { Leave = VerDistBot_Leave };

            // Runs from 1 to 45, starts at 20 and moves 5 on a large step.
            AttZoomCtrl = new LACUtilities.ScrollableInteger()
            {
                Value = 20,
                Maximum = 45,
                Minimum = 1,
                LargeChange = 5
            };

            // MappingPanel must exist before PanelScale is built, since PanelScale takes
            // MappingPanel.PanelRoom.
            MappingPanel = new MappingGraphs(this, _lac);
            grMess = tbMess.CreateGraphics();

            GSOrientation = new LACUtilities.ItemSelectionVM();
            // Only ON_END and HORIZONTAL are passed.
            GSOrientation.SetOptionsAndIndex(ON_END, HORIZONTAL);

            MappingType = new LACUtilities.ItemSelectionVM();
            // Any property change on MappingType, not only Index, copies its Index into the model
            // as a GraphType by a direct cast. So the order of the options must match the enum
            // values.
            MappingType.PropertyChanged += (o, e) => { _model.MappingGraphType = (MappingModel.GraphType)MappingType.Index; };

            SpeakerTypes = new LACUtilities.ItemSelectionVM();

            // Wires all four frequency rows. Row i binds its checkbox, radio and enabled wrappers
            // to the same FrequencyInfo.
            for (int i = 0; i < 4; i++)
            {
                var mappingModel = _model.FrequencyModel[i];
                FrequencyCheckbox[i] = new BoolVM(
                    new ValueType<MappingModel.FrequencyInfo, bool>(
                        mappingModel, x => x.FrequencyCheckbox));

                FrequencyRadio[i] = new BoolVM(
                    new ValueType<MappingModel.FrequencyInfo, bool>(
                        mappingModel, x => x.FrequencyRadio));

                FrequencyEnabled[i] = new BoolVM(
                    new ValueType<MappingModel.FrequencyInfo, bool>(
                        mappingModel, x => x.FrequencyEnabled));

                // Each row gets its own selector with the same 29 frequency strings, from "20" to
                // "16000".
                Frequencies[i] = new LACUtilities.ItemSelectionVM();
                Frequencies[i].SetOptionsAndIndex(new string[] { "20", "31", "40", "50", "63", "80", "100", "125", "160", "200", "250", "315", "400", "500", "630", "800",
                    "1000", "1250", "1600", "2000", "2500", "3150", "4000", "5000", "6300", "8000", "10000", "12500", "16000" });

                // The whole array and the sender are passed, so UpdateFrequencyDisplay can find
                // which row changed. The per-row FreqN_CheckedChanged handlers are attached to the
                // same events further down.
                FrequencyCheckbox[i].ValueChanged += (o, e) =>
                {
                    UpdateFrequencyDisplay(FrequencyCheckbox, o);
                };

                FrequencyRadio[i].ValueChanged += (o, e) =>
                {
                    UpdateFrequencyDisplay(FrequencyRadio, o);
                };

                // Only an "Enabled" change is handled here. Index changes go to the
                // FreqN_SelectedIndexChanged handlers attached later.
                Frequencies[i].PropertyChanged += (o, e) =>
                {
                    var itemSelection = o as LACUtilities.ItemSelectionVM;
                    if (e.PropertyName == "Enabled")
                    {
                        UpdateFrequencySource(itemSelection);
                    }
                };
            }

            // The attenuation worker reports progress and can be cancelled. Its progress and
            // completion also raise "ProgressValue" through the extra handlers near the end.
            _bgWorkerAtten = new System.ComponentModel.BackgroundWorker();
            _bgWorkerAtten.WorkerReportsProgress = true;
            _bgWorkerAtten.WorkerSupportsCancellation = true;
            _bgWorkerAtten.DoWork += BgWorkerAtten_DoWork;
            _bgWorkerAtten.ProgressChanged += BgWorkerAtten_ProgressChanged;
            _bgWorkerAtten.RunWorkerCompleted += BgWorkerAtten_RunWorkerCompleted;

            // The _OD worker gets its own DoWork, progress and completion handlers. Unlike the
            // plain attenuation worker, none of the later "ProgressValue" handlers are attached to
            // it.
            _bgWorkerAtten_OD = new System.ComponentModel.BackgroundWorker();
            _bgWorkerAtten_OD.WorkerReportsProgress = true;
            _bgWorkerAtten_OD.WorkerSupportsCancellation = true;
            _bgWorkerAtten_OD.DoWork += BgWorkerAtten_OD_DoWork;
            _bgWorkerAtten_OD.ProgressChanged += BgWorkerAttenOD_ProgressChanged;
            _bgWorkerAtten_OD.RunWorkerCompleted += BgWorkerAtten_OD_RunWorkerCompleted;

            // The iso and SPL workers are set up the same way, and each also gets the extra
            // "ProgressValue" handlers further down.
            BgWorkerIso = new System.ComponentModel.BackgroundWorker();
            BgWorkerIso.WorkerReportsProgress = true;
            BgWorkerIso.WorkerSupportsCancellation = true;
            BgWorkerIso.DoWork += BgWorkerIso_DoWork;
            BgWorkerIso.ProgressChanged += BgWorkerIso_ProgressChanged;
            BgWorkerIso.RunWorkerCompleted += BgWorkerIso_RunWorkerCompleted;

            BgWorkerSPL = new System.ComponentModel.BackgroundWorker();
            BgWorkerSPL.WorkerReportsProgress = true;
            BgWorkerSPL.WorkerSupportsCancellation = true;
            BgWorkerSPL.DoWork += BgWorkerSPL_DoWork;
            BgWorkerSPL.ProgressChanged += BgWorkerSPL_ProgressChanged;
            BgWorkerSPL.RunWorkerCompleted += BgWorkerSPL_RunWorkerCompleted;

            // This worker does not report progress, so it only has cancellation and completion
            // handlers.
            _bgWorkerIPC = new System.ComponentModel.BackgroundWorker();
            _bgWorkerIPC.WorkerSupportsCancellation = true;
            _bgWorkerIPC.DoWork += BgWorkerIPC_DoWork;
            _bgWorkerIPC.RunWorkerCompleted += BgWorkerIPC_RunWorkerCompleted;

            // Progress reporting is turned on here, but no ProgressChanged handler is attached to
            // this worker in the constructor.
            BgWorkerFR = new System.ComponentModel.BackgroundWorker();
            BgWorkerFR.WorkerReportsProgress = true;
            BgWorkerFR.WorkerSupportsCancellation = true;
            BgWorkerFR.DoWork += BgWorkerFR_DoWork;
            BgWorkerFR.RunWorkerCompleted += BgWorkerFR_RunWorkerCompleted;

            // Resets the data-validity flags once the workers exist.
            ClearIsoSPLFlags(true);

            // Checkbox and radio for the same row go to the same FreqN_CheckedChanged handler, so
            // rows 1 to 4 react the same way to either control.
            FrequencyCheckbox[0].ValueChanged += Freq1_CheckedChanged;
            FrequencyCheckbox[1].ValueChanged += Freq2_CheckedChanged;
            FrequencyCheckbox[2].ValueChanged += Freq3_CheckedChanged;
            FrequencyCheckbox[3].ValueChanged += Freq4_CheckedChanged;
            FrequencyRadio[0].ValueChanged += Freq1_CheckedChanged;
            FrequencyRadio[1].ValueChanged += Freq2_CheckedChanged;
            FrequencyRadio[2].ValueChanged += Freq3_CheckedChanged;
            FrequencyRadio[3].ValueChanged += Freq4_CheckedChanged;

            // Uses MappingPanel.PanelRoom, so it has to come after MappingPanel is created.
            PanelScale = new PanelScale(_lac, MappingPanel.PanelRoom);
            AttZoomCtrl.Scroll = AttZoom_Scroll;

            GSOrientation.IndexChanged += Orient_SelectedIndexChanged;
            MappingType.IndexChanged += GraphType_SelectedIndexChanged;

            Frequencies[0].IndexChanged += Freq1_SelectedIndexChanged;
            Frequencies[1].IndexChanged += Freq2_SelectedIndexChanged;
            Frequencies[2].IndexChanged += Freq3_SelectedIndexChanged;
            Frequencies[3].IndexChanged += Freq4_SelectedIndexChanged;

            // Sends this object's property notifications to the handlers by name. RaysShadowing
            // and ShowRays pass nulls, while ShowProbes and LockArray pass the real sender and
            // arguments.
            PropertyChanged += (o, e) =>
            {
                if(e.PropertyName == "RaysShadowing")
                {
                    RaysShadowing_CheckedChanged(null, null);
                }
                if(e.PropertyName == "ShowProbes")
                {
                    ShowProbes_CheckedChanged(o, e);
                }
                if (e.PropertyName == "ShowRays")
                {
                    Rays_CheckedChanged(null, null);
                }
                if(e.PropertyName == "LockArray")
                {
                    LockSp_CheckedChanged(o, e);
                }
            };

            // The container and per-container counts use handlers on _lac for Leave and Scroll.
            NumberOfSubwooferContainers.Leave = _lac.Ncont_Leave;
            NumberOfSubwooferContainers.Scroll = _lac.Ncont_Scroll;
            // Maximum is set before Value, so the value of 10 is never above the maximum in place
            // when it is assigned.
            NumberOfSubwooferContainers.Maximum = 10;
            NumberOfSubwooferContainers.Value = 10;

            NumberOfSubsPerContainer.Leave = _lac.Nsubs_Leave;
            NumberOfSubsPerContainer.Scroll = _lac.Nsubs_Scroll;
            NumberOfSubsPerContainer.Maximum = 10;
            NumberOfSubsPerContainer.Value = 10;

            // The button runs _lac.CalcAnglesOrDelays.
            BtnStart = new LACUtilities.ButtonVM(_lac.CalcAnglesOrDelays);
            // Forwards an "Enabled" change on the start button as "StartButtonEnabled", so
            // bindings to that name refresh.
            StartButton.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "Enabled")
                {
                    OnPropertyChanged("StartButtonEnabled");
                }
            };

            // A second IndexChanged handler on MappingType. It raises "MappingGraphType", which
            // the handler below turns into HandleGraphTypeChange, then refreshes the prediction
            // bindings.
            MappingType.IndexChanged += (o, e) =>
            {
                OnPropertyChanged("MappingGraphType");
                RefreshPredictionBindings();
            };

            // Raising "GroupSelectStatus" refreshes the four group menu properties that depend on
            // it.
            PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "GroupSelectStatus")
                {
                    OnPropertyChanged("CanAddGroup");
                    OnPropertyChanged("CanRemoveGroup");
                    OnPropertyChanged("CanRemoveGroups");
                    OnPropertyChanged("GroupingMenuText");
                }
                if (e.PropertyName == "MappingGraphType")
                {
                    HandleGraphTypeChange();
                }
            };

            // Changes on the shared LAC object are handled by Lac_PropertyChanged.
            _lac.PropertyChanged += Lac_PropertyChanged;

            // Set after the PropertyChanged handlers are attached.
            PredictionSelected = true;

            // Re-evaluates "IsFreqSelectionEnabled" whenever the GSoE calculation method index
            // changes.
            _lac.MappingGSoEVM.CalcMethod.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "Index")
                {
                    OnPropertyChanged("IsFreqSelectionEnabled");
                }
            };

            // When LAC raises SetupFRGraph, UpdateAllMics runs.
            _lac.SetupFRGraph += UpdateAllMics;  // from LAC

            // A frame change can alter the frame angle text, the GSoE state and whether the angle
            // is shown, so all three are re-notified. A plain "Angle" change below re-notifies
            // only the text.
            _lac.ArrayMdl.ArrayFrameChanged += (o, e) =>
            {
                OnPropertyChanged("FrameAngleString");
                OnPropertyChanged("IsGSoE");
                OnPropertyChanged("IsFrameAngleDisplayed");
            };

            _lac.ArrayMdl.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "Angle")
                {
                    OnPropertyChanged("FrameAngleString");
                }
            };

            // These six handlers raise "ProgressValue" on each progress report and completion of
            // the SPL, iso and attenuation workers. They are added after the workers' own handlers
            // and run alongside them.
            BgWorkerSPL.ProgressChanged += (o, e) =>
            {
                OnPropertyChanged("ProgressValue");
            };

            BgWorkerIso.ProgressChanged += (o, e) =>
            {
                OnPropertyChanged("ProgressValue");
            };

            _bgWorkerAtten.ProgressChanged += (o, e) =>
            {
                OnPropertyChanged("ProgressValue");
            };

            BgWorkerSPL.RunWorkerCompleted += (o, e) =>
            {
                OnPropertyChanged("ProgressValue");
            };

            BgWorkerIso.RunWorkerCompleted += (o, e) =>
            {
                OnPropertyChanged("ProgressValue");
            };

            _bgWorkerAtten.RunWorkerCompleted += (o, e) =>
            {
                OnPropertyChanged("ProgressValue");
            };

            // Creates nine probes, with indices 0 to 8. Each probe's model change is routed back
            // through the handler below.
            for (int i = 0; i < 9; i++)
            {
                var probeVM = new ProbeVM(_lac, i);
                _probes.Add(probeVM);
                _probes[i].Model.ProbeChanged += (o, e) =>
                {
                    var probeModel = o as ProbeModel;
                    // The probe is found again by its model, not by the loop variable, so the
                    // handler does not depend on capturing i.
                    var probe = Probes.FirstOrDefault(p => p.Model == probeModel);
                    if (probeModel != null && probe != null)
                    {
                        // Probe index 8 is skipped. For the others, a plane of -1 disables the
                        // probe and any other plane enables it. For example, plane 2 gives Enabled
                        // = true, and then the microphones are updated.
                        if (probe.Index != 8)
                        {
                            probe.Enabled = (probeModel.plane == -1 ? false : true);
                            OnPropertyChanged("Checked");
                            UpdateAllMics(probe, new EventArgs());
                        }
                    }
                };
            }

            // Array view-model and subwoofer count changes are handled by methods defined
            // elsewhere in this class.
            lac.ArrayVM.PropertyChanged += MappingVM_PropertyChanged;
            lac.ArrayVM.BoxesChanged += MappingVM_BoxesChanged;
            NumberOfSubwooferContainers.PropertyChanged += NumOfSubwooferContainersValueChanged;
            NumberOfSubsPerContainer.PropertyChanged += NumOfSubsPerContainerValueChanged;
            SpacingOptions = new LACUtilities.ItemSelectionVM();
            // Two spacing modes, center-to-center first. The index is set to 0 before IndexChanged
            // is attached, so SpacingOptions_IndexChanged does not run for the initial choice.
            SpacingOptions.SetOptions(new string[] { CenterToCenter, EdgeToEdge });
            SpacingOptions.Index = 0;
            SpacingOptions.IndexChanged += SpacingOptions_IndexChanged;

            MakeAllContainerSameCommand = new RelayCommand(MakeAllContainerSameAsFirst);
            CalculateAcousticCommand = new RelayCommand(CalculateAcoustic);
            // When the automatic SPL mapping option changes while a manual calculation is pending,
            // the acoustic calculation restarts with false and the pending flag is cleared. The
            // visibility of the manual calculate control is re-notified either way.
            _lac.OptionsMdl.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "AutomaticallyCalculateSPLMapping")
                {
                    if (EnableSPLMappingCalculate)
                    {
                        _lac.AcousticRestart(false);
                        EnableSPLMappingCalculate = false;
                    }
                    OnPropertyChanged("IsSPLMappingCalculateVisible");
                }
            };

            // Binds the signal type to the model. Its options are every SignalType enum value,
            // with SineWaves as the default.
            SignalTypeCollection = new ItemCollection<SignalType>(
                new ValueType<MappingModel, SignalType>(
                        _model, m => m.SignalType));
            SignalTypeCollection.SetOptions(
                    Helper.EnumToDictionary<SignalType>()
                        .Select(k => k.Value), SignalType.SineWaves);
            SignalTypeCollection.ValueChanged += (o, e) =>
            {
                SignalTypeChange();
            };

            // The same 29 strings as the per-row frequency lists, shared by the start, stop and
            // two SPLOD selectors.
            string[] gsfOpts = new string[] { "20", "31", "40", "50", "63", "80", "100", "125", "160", "200", "250", "315", "400", "500", "630", "800",
                    "1000", "1250", "1600", "2000", "2500", "3150", "4000", "5000", "6300", "8000", "10000", "12500","16000"};
            StartFrequency.SetOptionsAndIndex(gsfOpts);
            StopFrequency.SetOptionsAndIndex(gsfOpts);
            SPLODFreq1.SetOptionsAndIndex(gsfOpts);
            SPLODFreq2.SetOptionsAndIndex(gsfOpts);

            // The handlers are attached after the options are set, so filling the lists does not
            // raise these IndexChanged handlers.
            StartFrequency.IndexChanged += StartFrequencyChanged;
            StopFrequency.IndexChanged += StopFrequencyChanged;
            SPLODFreq1.IndexChanged += SPLODFrequency1Changed;
            SPLODFreq2.IndexChanged += SPLODFrequency2Changed;

            // Bound to the model's ShowSPLODLegends flag.
            ShowSPLODLegends = new BoolVM(new ValueType<MappingModel, bool>(_model, m => m.ShowSPLODLegends));
            ShowSPLODLegends.ValueChanged += ShowSPLODLegends_ValueChanged;

            // The flown-subwoofer selectors are string collections bound to model fields. Each
            // SetOptions call gives the option list and then the default.
            FlownSubwooferCalcMethod = new ItemCollection<string>(new ValueType<MappingModel, string>(_model, x => x.FlownSubwooferCalcMethod));
            FlownSubwooferCalcMethod.SetOptions(
                new string[]
                {
                    "Single Frequency",
                    "Average"
                },
                "Single Frequency");
            FlownSubwooferFrequency = new ItemCollection<string>(new ValueType<MappingModel, string>(_model, x => x.FlownSubwooferFrequency));
            // Only 16 options, from "20" to "800", with "50" as the default.
            FlownSubwooferFrequency.SetOptions(
                new string[] { "20", "31", "40", "50", "63", "80", "100", "125", "160", "200", "250", "315", "400", "500", "630", "800" },
                "50");
            FlownSubwooferCoverageDirection = new ItemCollection<string>(new ValueType<MappingModel, string>(_model, x => x.FlownSubwooferCoverageDirection));
            FlownSubwooferCoverageDirection.SetOptions(
                new string[]
                {
                    "Symmetric",
                    "Up",
                    "Down"
                },
                "Symmetric");
            // The angle wrapper uses the degree symbol and gets no converter, so it is not passed
            // through the distance converter.
            FlownSubwooferCoverageAngle = new ScrollableFloatVM(new ValueType<MappingModel, float>(_model, x => x.FlownSubwooferCoverageAngle), null)
            {
                Units = LAC.strSymDeg,
                Leave = FlownSubCoverageAngle_Leave,
                Scroll = FlownSubCoverageAngle_Scroll
            };
            // A method or frequency change resets the graph to the mapping-off state. A method
            // change also re-notifies "FlownSubwooferSingleFreq".
            FlownSubwooferCalcMethod.ValueChanged += (o, e) =>
            {
                OnPropertyChanged("FlownSubwooferSingleFreq");
                _lac.ResetGraphToMappingOffState();
            };
            FlownSubwooferFrequency.ValueChanged += (o, e) =>
            {
                _lac.ResetGraphToMappingOffState();
            };
            // Changes in coverage angle, direction, speaker type or frame angle call
            // FlownSubResetDelays(true). A delay change calls it with false.
            FlownSubwooferCoverageAngle.ValueChanged += (o, e) =>
            {
                FlownSubResetDelays(true);
            };
            FlownSubwooferCoverageDirection.ValueChanged += (o, e) =>
            {
                FlownSubResetDelays(true);
            };

            FlownSubwooferDelayChanged = delegate
            {
                FlownSubResetDelays(false);
            };

            SpeakerTypes.IndexChanged += (o, e) =>
            {
                FlownSubResetDelays(true);
            };

            ArrayVM.FrameAngleString.ValueChanged += (o, e) =>
            {
                FlownSubResetDelays(true);
            };

            // Runs after all the flown-subwoofer handlers above are attached.
            InitializeFlownSubwoofer();

            // Bound to the model's ProductType and set up by InitializeProductType once it exists.
            ProductType = new ItemCollection<ProductType>(new ValueType<MappingModel, ProductType>(_model, m => m.ProductType));

            InitializeProductType();
        }

    }
}
