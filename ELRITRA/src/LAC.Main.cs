/*
 * Holds the state that the other LAC methods share: the models and view models (with private
 * setters), unit constants, the flags that gate recalculation and redraw, the layout geometry, the
 * EQ tables, events and the native-engine delegates. The unit properties are recomputed from
 * OptionsMdl.IsImperial on each read, so a change of options takes effect immediately. The native
 * delegates stay null until bound, and DLLInit, AcousticRestart, CalcFR, PolarCalc and
 * AcousticRestartGEQ return early while the delegate they need is still null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
    /// <summary>
    /// The engine's state: the models and view models every other part reads, the flags that
    /// steer recalculation and redraw, the geometry of the laid-out array, and the delegates of
    /// the native acoustic engine (bound in GetExportedFuncs, LAC.DllLoad.cs).
    /// </summary>
    public partial class LAC : Form, IFileManager, IClipboardManager, IErrMessage, INotifyPropertyChanged
    {
        #region Models and view models
        public ArrayModel ArrayMdl { get; private set; }
        public ConfigModel ConfigMdl { get; private set; }
        public VenueModel VenueMdl { get; private set; }
        public MappingModel MappingMdl { get; private set; }
        public MappingGSoEModel MappingGSoEMdl { get; private set; }
        public OptionsModel OptionsMdl { get; } = new OptionsModel();
        public ArrayVM ArrayVM { get; private set; }
        public ConfigVM ConfigVM { get; private set; }
        public MappingVM MappingVM { get; private set; }
        public VenueVM VenueVM { get; private set; }
        public PanelVM PanelVM { get; private set; }
        public MappingGSoEVM MappingGSoEVM { get; private set; }
        public SpeakerData SpData { get; private set; }
        FileIO km;
        #endregion

        #region Units
        public const float RadToDeg = (float)(180.0 / Math.PI);
        public const float DegToRad = (float)(Math.PI / 180.0);
        /// <summary>
        /// Feet per metre; Ft2M is the reverse factor, since 1 / 3.2808399 is about 0.3048.
        /// </summary>
        public const float M2Ft = 3.2808399f;
        public const float Ft2M = 0.3048f;
        public const float kg2lbl = 2.2046f;
        /// <summary>
        /// Number of frequency bands in each response. CalcFR fills this many levels per _levFR
        /// row, and PolarCalc averages bands 0 to 28 when bFreqAver is set.
        /// </summary>
        public const int FREQUENCY_SIZE = 29;
        const string Form01 = "F01", Form02 = "F02", Form03 = "F03", Form05 = "F05";

        /// <summary>Model lengths are metres; this turns them into the user's units.</summary>
        public float UnitsCF => OptionsMdl.IsImperial ? M2Ft : 1.0f;
        public bool UnitsFeet => OptionsMdl.IsImperial;
        /// <summary>Model weights are kg; this turns them into the user's units.</summary>
        public float WtConv => OptionsMdl.IsImperial ? kg2lbl : 1.0f;
        /// <summary>
        /// Unit label matching WtConv: "lbs" when imperial, otherwise "kg".
        /// </summary>
        public string StrUnits => OptionsMdl.IsImperial ? "lbs" : "kg";
        #endregion

        #region Flags
        /// <summary>Recalculation (layout, rigging, acoustics) runs only while this is set.</summary>
        public bool DoRecalc = true;
        /// <summary>
        /// ProjectInit and ArrangeCluster save this flag, clear it, and restore it afterwards, so
        /// BoxesInit does not refresh the panel partway through a multi-step change. BoxesInit
        /// redraws only while both DoRecalc and _bRedraw are set.
        /// </summary>
        public bool _bRedraw = true;
        /// <summary>
        /// Set around programmatic changes to box-type selections in SetBoxType and
        /// SetBoxTypeOptions. Each of those methods restores the previous value afterwards, so the
        /// pairs can nest safely.
        /// </summary>
        public bool _bSetAll;
        public bool BusyOp;
        public bool FileChange;
        public string FileName = "";
        public bool RunningLAC3;
        public string LAC_OpensBy = "";
        public bool LACdataReady;
        public int LACdataLength;
        public byte[] byteLACdata;
        /// <summary>
        /// ProjectInit sets entries 0 to 23 of both arrays to true and every later entry to false.
        /// </summary>
        public bool[] bEnableAllBtn, bEnableAllBtn0;
        public bool bBoxError;
        public bool IsArrayConfigValid = true;
        public bool ShowError = true;
        public bool MasterBypassFilter;
        public bool refreshSPlMappingFirstTime = true;
        public bool bFreqAver, bPrFileName = true, bPrDate = true;
        public bool bSLock, bSub, bTop, bWSet, bClipBrdOD, PMSet, _bSetDataloc, _bEQclick;
        public bool _bBoxes, bBoxesBot;
        public bool DrawZoomWin;
        public bool[,] bCalc;
        IInvocationHandler _delayedInvocationHandler;
        string _errMessage = "";
        /// <summary>
        /// The setter turns null into an empty string, so this property never returns null.
        /// </summary>
        public string ErrMessage
        {
            get => _errMessage;
            set => _errMessage = value ?? "";
        }
        public bool bClipboard { get; set; }
        public Metafile mf { get; set; }
        public string BlockNoteFlown = "", BlockNoteGround = "";
        #endregion

        #region Geometry and drawing state
        /// <summary>Frame angle of a ground stack in degrees, limited to GSFrAngMin..GSFrAngMax.</summary>
        public float GSFrAng, GSFrAngMin = -15f, GSFrAngMax = 15f;
        /// <summary>Scroll bar value that stands for a frame angle of 0 (SbSA1 = GSMidValue - GSFrAng).</summary>
        public float GSMidValue = 15f;
        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        public PointF[] BoxPoints = new PointF[0];
        public float[] BoxAngles = new float[0];
        public int _nAng;
        public int nGrSt, nGrEnd, nHstPl, nHendPl;
        public float _cumBoxAngle, LAang, SAt;
        public float mXw0, mYw0;
        public float ZoomX0, ZoomX1, ZoomY0, ZoomY1;
        public float dYgrid;
        public float fRatio = 1;
        public int nPlaneWidth = 1, nPlaneHeight = 1;
        public int nRightMargin0, nBottomMargin0;
        public int X1_arraySubM, X2_arraySubM, X3_arraySubM;
        /// <summary>dB span of the level-over-distance graph (four 10 dB divisions).</summary>
        public float Fmin = 40f;
        public int GraphFontSize = 9;
        public int ProbeLabelWidth = 14;
        public Brush annotationBrush = ColorUtility.Instance.GetDrawingBrush("BlackColor");
        public int panRoomR, panRoomG, panRoomB;
        public int ListPlaneR, ListPlaneG;
        public Color ClrPldef;
        public TopFrameCoG tfCoG = new TopFrameCoG();
        public PolarPlotControl PPGraph = new PolarPlotControl();
        public FrRespControl FrRespGraph;
        public int NumBoxes
        {
            get => ArrayMdl.NumBoxes;
            set => ArrayMdl.NumBoxes = value;
        }
        /// <summary>
        /// Raises PropertyChanged only when the value actually differs. ProjectInit resets it to
        /// -1.
        /// </summary>
        public int SelectedRay
        {
            get => _selectedRay;
            set
            {
                if (_selectedRay == value) return;
                _selectedRay = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region EQ and DSP
        public EQGraphControl.EQGraphControl eqgraph, eqgraphCalc;
        /// <summary>
        /// PrepareFileData copies the filters read from a file into Flts, falling back to Flts0
        /// when the file supplies none. Only the overlapping rows and columns of the two tables are
        /// copied.
        /// </summary>
        public filter[,] Flts, Flts0;
        /// <summary>
        /// DLLInit and AcousticRestartGEQ always pass these two tables to SetEQDataPh together.
        /// </summary>
        public float[,] GainEQ, PhaseEQ;
        public int[] nPresetNum;
        public int nDspPreset, nSubDspPreset;
        #endregion

        #region Events
        /// <summary>Raised after the options of a selection view model were replaced.</summary>
        public event EventHandler UpdatedComboBox;
        /// <summary>Raised when the frequency-response probes need redrawing.</summary>
        public event EventHandler UpdateFrRespGraph;
        /// <summary>Raised when the frequency-response graph must set up its probe curves.</summary>
        public event EventHandler SetupFRGraph;
        /// <summary>
        /// Invoked through RaiseInitializeProjectdetails; ProjectInit passes true when it starts a
        /// new project.
        /// </summary>
        public event Action<bool> InitializeProjectDetails;
        #endregion

        #region Native acoustic engine (LACprima.dll)
        internal pGetVersionDLL GetVersionDLL;
        internal pGetDataValue GetDataValue;
        public pSetSpData SetSpData;
        internal pSetRoomParams SetRoomParams;
        internal pSetEQData SetEQData;
        internal pSetEQDataPh SetEQDataPh;
        /// <summary>
        /// SetSpPosition0 passes three floats per box (the first left at 0, then -XCenterPt and
        /// YCenterPt) plus one inclination per box. Its arrays have at least one element even when
        /// there are no boxes.
        /// </summary>
        public pSetSpPosition SetSpPosition;
        /// <summary>
        /// Receives the seat as SeatOf builds it: 0, then HorDistTop - x, then y - VerDistTop. For
        /// example, a seat at x 10, y 2 under an array top at 0, 12 becomes {0, -10, -10}.
        /// </summary>
        public pSetSeatPosition SetSeatPosition;
        public pSet4SeatPosition Set4SeatPosition;
        public pSetFreqs SetFreqs;
        /// <summary>
        /// CalcFR calls GetCompFR with mode 3, and PolarCalc calls GetCompFR1 with mode 3. Both
        /// treat a return of 0 as no result: CalcFR skips that probe, while PolarCalc stores 0 for
        /// that degree.
        /// </summary>
        public pGetCompFR GetCompFR;
        public pGetCompFR_Shadow GetCompFR_Shadow;
        public pGetCompFR1 GetCompFR1;
        public pGetCompFR1_Shadow GetCompFR1_Shadow;
        public pGetCompFR4 GetCompFR4;
        public pGetCompFR4_Shadow GetCompFR4_Shadow;
        public pGetCompFR8 GetCompFR8;
        public pGetCompFR8_Shadow GetCompFR8_Shadow;
        internal pSetBoxesCoords SetBoxesCoords;
        internal pSetDSP SetDSP;
        internal psupports_AVX supports_AVX;
        internal pSetNumberOfPlanes SetNumberOfPlanes;
        internal pSetPlane SetPlane;
        public bool bSuppAVX;
        public int nDllVersion;
        #endregion
    }
}
