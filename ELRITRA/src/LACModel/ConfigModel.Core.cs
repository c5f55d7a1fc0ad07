using System;
using System.Drawing;
using System.IO;
using ELRITRA;

namespace LACModel
{
    /// <summary>
    /// State of the rigging calculation: the selections made on the Config panel, the frame
    /// outlines, hole chart, centre of gravity, weights and loads that CalcRiggingValues fills in
    /// (metres and kilograms), and the messages it raises. The selections and the results bound by
    /// ConfigVM raise PropertyChanged when they change.
    /// </summary>
    public partial class ConfigModel : LACUtilities.BaseVM
    {
        private const float DegToRad = (float)(Math.PI / 180.0);

        private readonly LAC _lac;

        public ConfigModel(ArrayModel arrayMdl, LAC lac)
        {
            ArrayMdl = arrayMdl;
            _lac = lac;
            MessageReporter = lac;
        }

        public ArrayModel ArrayMdl { get; }

        /// <summary>Frame, bar and plate figures of this model.</summary>
        public Data Data { get; } = new Data();

        /// <summary>Receives the message of the last calculation (the LAC form).</summary>
        public IErrMessage MessageReporter { get; }

        public ClusterType ClusterType => ArrayMdl.ClusterType;

        #region Selections
        public Rigging RiggingTop;
        public Rigging RiggingBot;

        /// <summary>Extension bar position, 1 for the first slot.</summary>
        public int ExtBarPos = 1;

        /// <summary>Extension bar location: 0 rear, 1 front.</summary>
        public int ExtBarLocation;

        public int FrontRigPoint = 1;
        public int RearRigPoint = 1;
        public int TFrRPHoleChoice;
        public int TRrRPHoleChoice;

        /// <summary>True while the top frame is not reversed.</summary>
        public bool bRevTopFrNo = true;
        public ReverseMode Reversing = ReverseMode.ReverseNone;

        private SuspensionMode _suspensionMode;
        public SuspensionMode SuspensionMode
        {
            get { return _suspensionMode; }
            set { SetField(ref _suspensionMode, value); }
        }

        private SuspensionPointType _suspensionPoint;
        public SuspensionPointType SuspensionPoint
        {
            get { return _suspensionPoint; }
            set { SetField(ref _suspensionPoint, value); }
        }

        /// <summary>
        /// Front and rear points are both in use: dual-point front-back or quad-point suspension.
        /// </summary>
        public bool DualORQuadPoint => SuspensionPoint == SuspensionPointType.Quad || SuspensionPoint == SuspensionPointType.T160;

        private FrameOrientationType _frameOrientation;
        public FrameOrientationType FrameOrientation
        {
            get { return _frameOrientation; }
            set { SetField(ref _frameOrientation, value); }
        }

        private PullBackOption _pullBackOption;
        public PullBackOption PullBackOption
        {
            get { return _pullBackOption; }
            set { SetField(ref _pullBackOption, value); }
        }

        private FrameCtrlType _frameTop;
        public FrameCtrlType FrameTop
        {
            get { return _frameTop; }
            set { SetField(ref _frameTop, value); }
        }

        private FrameCtrlType _frameBottom;
        public FrameCtrlType FrameBottom
        {
            get { return _frameBottom; }
            set { SetField(ref _frameBottom, value); }
        }

        /// <summary>
        /// The top frame with its direction: frames that can be hung either way are given as their
        /// Back (reversed) or Forward variant.
        /// </summary>
        public FrameCtrlType DirectionalFrameTop
        {
            get
            {
                bool back = !bRevTopFrNo;
                switch (FrameTop)
                {
                    case FrameCtrlType.A8Frame: return back ? FrameCtrlType.A8EBBackFrame : FrameCtrlType.A8EBForwardFrame;
                    case FrameCtrlType.A12Frame: return back ? FrameCtrlType.A12EBBackFrame : FrameCtrlType.A12EBForwardFrame;
                    case FrameCtrlType.A8MFFrame: return back ? FrameCtrlType.A8MFBackFrame : FrameCtrlType.A8MFForwardFrame;
                    case FrameCtrlType.A6MFFrame: return back ? FrameCtrlType.A6MFBackFrame : FrameCtrlType.A6MFForwardFrame;
                    case FrameCtrlType.SRX906LA_AF: return back ? FrameCtrlType.SRX906LA_AF_Back : FrameCtrlType.SRX906LA_AF_Forward;
                    case FrameCtrlType.SRX910LA_AF: return back ? FrameCtrlType.SRX910LA_AF_Back : FrameCtrlType.SRX910LA_AF_Forward;
                    default: return FrameTop;
                }
            }
        }

        private float _cableWeight;
        /// <summary>Weight of the motor cable carried by the array, kg.</summary>
        public float CableWeight
        {
            get { return _cableWeight; }
            set { SetField(ref _cableWeight, value); }
        }

        /// <summary>Chart height of the vertical rig-point and CG lines, m.</summary>
        public float TopCGChart = 5.0f;
        #endregion

        #region Angles
        /// <summary>Cosine and sine of the first box's pointing angle.</summary>
        public float _apa1Cos => (float)Math.Cos(ArrayMdl.BoxZero.ActualPointingAngle);
        public float _apa1Sin => (float)Math.Sin(ArrayMdl.BoxZero.ActualPointingAngle);

        /// <summary>Cosine and sine of the last box's pointing angle, set by CalcRiggingValues.</summary>
        public float ApaCos;
        public float ApaSin;

        /// <summary>Cosine and sine of the A12 frame tilt.</summary>
        private float CosA12 => (float)Math.Cos(Data.A12_Angle);
        private float SinA12 => (float)Math.Sin(Data.A12_Angle);
        #endregion

        #region Boxes and accessories
        public readonly float[] _boxTopX = new float[ArrayModel.MaxBoxes];
        public readonly float[] _boxTopY = new float[ArrayModel.MaxBoxes];
        public readonly float[] _boxBottomX = new float[ArrayModel.MaxBoxes];
        public readonly float[] _boxBottomY = new float[ArrayModel.MaxBoxes];

        /// <summary>Rear top (3) and rear bottom (4) corner of every box.</summary>
        public readonly float[] _xb3 = new float[ArrayModel.MaxBoxes];
        public readonly float[] _yb3 = new float[ArrayModel.MaxBoxes];
        public readonly float[] _xb4 = new float[ArrayModel.MaxBoxes];
        public readonly float[] _yb4 = new float[ArrayModel.MaxBoxes];

        /// <summary>Corners of the accessory frame above every box, and the DF plate outline.</summary>
        public readonly float[] XbAdFr1 = new float[ArrayModel.MaxBoxes];
        public readonly float[] YbAdFr1 = new float[ArrayModel.MaxBoxes];
        public readonly float[] XbAdFr2 = new float[ArrayModel.MaxBoxes];
        public readonly float[] YbAdFr2 = new float[ArrayModel.MaxBoxes];
        public readonly float[] XbAdFr3 = new float[ArrayModel.MaxBoxes];
        public readonly float[] YbAdFr3 = new float[ArrayModel.MaxBoxes];
        public readonly float[] XbAdFr4 = new float[ArrayModel.MaxBoxes];
        public readonly float[] YbAdFr4 = new float[ArrayModel.MaxBoxes];
        public readonly float[] XbAdFrPl = new float[10];
        public readonly float[] YbAdFrPl = new float[10];

        /// <summary>Centre of gravity of the accessory fitted to every box.</summary>
        private readonly float[] AdgravityX = new float[ArrayModel.MaxBoxes];
        private readonly float[] AdgravityY = new float[ArrayModel.MaxBoxes];

        /// <summary>Depth of the short frame's rear hole for every box type in the array.</summary>
        public readonly float[] SFframeRearHole = new float[ArrayModel.MaxBoxes];

        private float _arrayHeight;
        public float ArrayHeight
        {
            get { return _arrayHeight; }
            set { SetField(ref _arrayHeight, value); }
        }

        private float _arrayDepth;
        public float ArrayDepth
        {
            get { return _arrayDepth; }
            set { SetField(ref _arrayDepth, value); }
        }

        public float XDmin, XDmax, YDmin, YDmax;
        #endregion

        #region Frames
        /// <summary>Pick-point holes of the top frame in array coordinates.</summary>
        public readonly float[] THX = new float[32];
        public readonly float[] THY = new float[32];
        private int nH0;

        public float TopFrameX1, TopFrameX2, TopFrameX3, TopFrameX4, TopFrameX5;
        public float TopFrameY1, TopFrameY2, TopFrameY3, TopFrameY4, TopFrameY5;
        public float TopFrameXMIN, TopFrameXMAX, TopFrameYMIN, TopFrameYMAX;
        public float TopFrameHeight, TopFrameDepth;
        public float TopFrameCGX, TopFrameCGY;

        public float BottomFrameX1, BottomFrameX2, BottomFrameX3, BottomFrameX4, BottomFrameX5, BottomFrameX6;
        public float BottomFrameY1, BottomFrameY2, BottomFrameY3, BottomFrameY4, BottomFrameY5, BottomFrameY6;
        public float BottomFrameXMIN, BottomFrameXMAX, BottomFrameYMIN, BottomFrameYMAX;
        public float BottomFrameHeight, BottomFrameDepth;
        public float BottomFrameCGX, BottomFrameCGY;
        public float BotFrameCGX1, BotFrameCGY1, BotFrameCGX2, BotFrameCGY2;

        public float GroundFrameX1, GroundFrameX2, GroundFrameX3, GroundFrameX4, GroundFrameX5, GroundFrameX6;
        public float GroundFrameY1, GroundFrameY2, GroundFrameY3, GroundFrameY4, GroundFrameY5, GroundFrameY6;
        public float GroundFrameXMIN, GroundFrameXMAX, GroundFrameYMIN, GroundFrameYMAX;

        /// <summary>Offset of a reversed array frame and short frame from the first box.</summary>
        private float RevAFFrameOffset => ELRITRA.Data.getValueForDimension(ArrayMdl.BoxZero.Type, BoxDimension_.REV_AF_OFF_SET_DEPTH);
        private float RevSFFrameOffset => ELRITRA.Data.getValueForDimension(ArrayMdl.BoxZero.Type, BoxDimension_.REV_SF_OFF_SET_DEPTH);

        /// <summary>CG depth of the array frame and the short frame.</summary>
        private float AFCGx, SFCGx;

        /// <summary>Cable connection on the top frame.</summary>
        public float XcableR, YcableR;

        /// <summary>Crossing points of the A12 and A8 suspension bars.</summary>
        public PointF pntCrA12, pntCrA8;

        /// <summary>Where the pull-back strap meets the line of the array.</summary>
        public float Xbag, Ybag;

        private double dy = -1;
        #endregion

        #region Weights, centre of gravity and loads
        public float FrameWeight;
        public float TotalFrameWeight;
        public float TotalClusterWeight;
        public float AF_T_FrameWeight;
        public float BottomFrameWeight;

        /// <summary>Weight the suspension carries, kg.</summary>
        public float TotalWeight;

        /// <summary>Moment sums of the array, then its centre of gravity.</summary>
        public float _cgXaxis1, _cgYaxis1;
        public float CGXaxisBoxes;
        public float CGXYaxisX1, CGXYaxisY1, CGXYaxisX2, CGXYaxisY2;

        /// <summary>Front, rear and single suspension point lines of the chart.</summary>
        public float FrontRigPointaxisX1, FrontRigPointaxisY1, FrontRigPointaxisX2, FrontRigPointaxisY2;
        public float RearRigPointaxisX1, RearRigPointaxisY1, RearRigPointaxisX2, RearRigPointaxisY2;
        public float SinglePointaxisX1, SinglePointaxisY1, SinglePointaxisX2, SinglePointaxisY2;

        private float _xFrontToCG;
        /// <summary>Horizontal distance from the front point to the CG, m.</summary>
        public float XFrontToCG
        {
            get { return _xFrontToCG; }
            set { SetField(ref _xFrontToCG, value); }
        }

        private float _xRearToCG;
        /// <summary>Horizontal distance from the rear point to the CG, m.</summary>
        public float XRearToCG
        {
            get { return _xRearToCG; }
            set { SetField(ref _xRearToCG, value); }
        }

        /// <summary>Distance between the front and the rear point, m.</summary>
        public float XFrameLength => XFrontToCG + XRearToCG;

        private float _divWeight;
        /// <summary>Weight per metre of point span, kg/m.</summary>
        public float DivWeight
        {
            get { return _divWeight; }
            set { SetField(ref _divWeight, value); }
        }

        /// <summary>Loads on the front and the rear point by lever arm, kg.</summary>
        public float FrontLoadMetric => DivWeight * XRearToCG;
        public float RearLoadMetric => DivWeight * XFrontToCG;

        private float _frontLimit;
        /// <summary>Load limit of the front point, kg.</summary>
        public float FrontLimit
        {
            get { return _frontLimit; }
            set { SetField(ref _frontLimit, value); }
        }

        private float _rearLimit;
        /// <summary>Load limit of the rear point, kg.</summary>
        public float RearLimit
        {
            get { return _rearLimit; }
            set { SetField(ref _rearLimit, value); }
        }

        public float TotalLimit => FrontLimit + RearLimit;

        private float _designFactor = 1000f;
        /// <summary>Ratio of load limit to load; 4 or more meets the 4:1 safety factor.</summary>
        public float DesignFactor
        {
            get { return _designFactor; }
            set { SetField(ref _designFactor, value); }
        }

        private float _attachmentPointSpan;
        public float AttachmentPointSpan
        {
            get { return _attachmentPointSpan; }
            set { SetField(ref _attachmentPointSpan, value); }
        }

        public float minPullbackLoad;

        /// <summary>Ground-stack tipping check: smallest tilt angle (degrees) and push force.</summary>
        private float Amin, Ft;
        #endregion

        #region Messages and flags
        public PointLoadMessageClass PointLoadMessage { get; } = new PointLoadMessageClass { Value = string.Empty };
        public string ErrCGMessage = string.Empty;
        public string ErrMessageSH = string.Empty;
        public string ErrMaxNumber = string.Empty;

        public bool bErrorCoG;
        public bool bPushForce;
        public bool bPBLoadError;
        public bool bInvPointLoc;
        public bool bMaxNumber;

        /// <summary>Holes whose load limit is exceeded, -1 for none.</summary>
        public int nErrHole1 = -1;
        public int nErrHole2 = -1;

        /// <summary>The newer push-force rule: both the angle and the force must be low.</summary>
        private readonly bool bPushNew = false;

        /// <summary>Load log written to FileName while bOutFile is set.</summary>
        private bool bOutFile;
        private string FileName = string.Empty;
        private StreamWriter sw;
        #endregion

        private void SetField<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            OnPropertyChanged(propertyName);
        }
    }
}
