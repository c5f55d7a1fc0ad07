using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
    /// <summary>
    /// Core of the Config panel view model: the models it works on, the selectors of the panel,
    /// the suspension-point rules, the loads in user units, the QR code state, the drawing scale
    /// of the panel and the WinForms controls that CreateConfigWinFormsPanel builds. The rigging
    /// geometry (box corners, frame corners, holes, centre of gravity) is computed by the
    /// ConfigModel; the drawing code reads it through the members below.
    /// </summary>
    public partial class ConfigVM : VMBase
    {
        #region Models and owners
        public LAC Lac { get; private set; }
        public ConfigModel Model { get; private set; }
        public ArrayModel ArrayMdl { get; private set; }
        public ArrayVM ArrayVM { get; private set; }
        private OptionsModel _optionsMdl;
        internal IClipboardManager _clipboard;
        private ConfigQrCodeBuilder _qrCodeBuilder;

        /// <summary>Frame, bar and plate figures, shared with the model.</summary>
        public Data Data => Model.Data;

        public ClusterType ClusterType => ArrayMdl.ClusterType;

        public ObservableCollection<CabinetVM> CabinetList => ArrayVM.CabinetList;

        public PanelScale PanelScale { get; private set; }
        #endregion

        #region WinForms controls (built by CreateConfigWinFormsPanel)
        public DoubleBufferPanel panelConfig;
        public DoubleBufferPanel panelTopFrame;
        public DoubleBufferPanel panelTextC;
        public TextBox tbMess;
        public Label lblTopFrame;
        public VScrollBar vsbScale;
        private Graphics grMess;

        /// <summary>Centre-of-gravity marker drawn by the overlay; a blank placeholder image.</summary>
        public Image cogIcon { get; } = new Bitmap(16, 16);
        #endregion

        #region Selectors
        public IntSelectionVM FrontAttachPoint { get; private set; }
        public IntSelectionVM RearAttachPoint { get; private set; }

        /// <summary>The front attachment point as the array sees it (the same selector).</summary>
        public IntSelectionVM ArrayFrontPoint => FrontAttachPoint;

        public ItemMappedSelectionVM<FrameCtrlType> ArrayFrameTop { get; private set; }
        public ItemMappedSelectionVM<FrameCtrlType> FrameBottom { get; private set; }
        public ItemSelectionVM ExtBarPos { get; private set; }
        public ItemSelectionVM ExtBarLoc { get; private set; }
        public ItemCollection<SuspensionMode> SuspensionModes { get; private set; }
        public ItemMappedSelectionVM<SuspensionPointType> SuspensionPoints { get; private set; }
        public ItemCollection<FrameOrientationType> FrameOrientation { get; private set; }
        public ItemCollection<PullBackOption> PullBackOptions { get; private set; }

        public FloatVM DesignFactor { get; private set; }
        public FloatVM ArrayHeightText { get; private set; }
        public FloatVM ArrayDepthText { get; private set; }
        public FloatVM AttachmentPointSpan { get; private set; }
        public ScrollableFloatVM CableWeight { get; private set; }

        /// <summary>Frame types by their description (the texts of the frame selectors).</summary>
        public static Dictionary<string, FrameCtrlType> FrameDict { get; private set; }
        public Dictionary<FrameCtrlType, string> FrameCtrlTypeDescriptionMap { get; private set; }
        public Dictionary<Rigging, string> RiggingDescriptionMap { get; private set; }
        public Dictionary<ClusterType, string> ClusterTypeDescriptionMap { get; private set; }
        public Dictionary<SystemTypes, string> SystemTypesDescriptionMap { get; private set; }

        /// <summary>The selected top frame.</summary>
        public FrameCtrlType ArrayFrameType
        {
            get { return ArrayFrameTop.ModelValue; }
            set { ArrayFrameTop.ModelValue = value; }
        }

        /// <summary>The top frame with its direction (Back/Forward variants of reversible frames).</summary>
        public FrameCtrlType DirectionalArrayFrameType => Model.DirectionalFrameTop;

        public bool A12EBReversed { get; set; }

        /// <summary>Location of the extension bar as stored in Model.ExtBarLocation.</summary>
        public enum ExtBarA
        {
            EXT_TOP_BAR_FB = 0,
        }

        /// <summary>Number of pick-point holes in the A8 frame chart (Data.FrameChartTopHolesX_A8).</summary>
        private const int RIG_POINT_FOR_BOTTOM_V20_PB = 15;
        #endregion

        #region Suspension-point rules
        public bool IsSingleSuspensionPoint() => SuspensionPoints.ModelValue == SuspensionPointType.Normal;
        public bool IsDualFrontBackSuspensionPoint() => SuspensionPoints.ModelValue == SuspensionPointType.Quad;
        public bool IsDualSideBySideSuspensionPoint() => SuspensionPoints.ModelValue == SuspensionPointType.ExtendedB;
        public bool IsQuadSuspensionPoint() => SuspensionPoints.ModelValue == SuspensionPointType.T160;

        /// <summary>A flown array with cabinets.</summary>
        public bool IsSuspended => ArrayMdl.IsFlown && ArrayMdl.NumBoxes > 0;

        /// <summary>The newer calculation path covers the systems with a suspension mode (the VTX systems of the frame seed data).</summary>
        private bool isNewCalcSupported() => Model.SuspensionMode != SuspensionMode.None;

        /// <summary>Name of the pick point for single and side-by-side suspension.</summary>
        public string PickPointName => FrontAttachPoint.Value;

        public FrameCtrlType getUserSelectedArrayFrameTop() => ArrayFrameTop.ModelValue;
        #endregion

        #region Loads in user units
        private float _totalLoad;
        /// <summary>Total load in user weight units, set by CalcRiggingValues.</summary>
        public float TotalLoad
        {
            get { return _totalLoad; }
            set { if (_totalLoad == value) return; _totalLoad = value; OnPropertyChanged(); }
        }
        public float FrontLoad => Model.FrontLoadMetric * Lac.WtConv;
        public float RearLoad => Model.RearLoadMetric * Lac.WtConv;
        public float FrontLimitUserUnits => Model.FrontLimit * Lac.WtConv;
        public float RearLimitUserUnits => Model.RearLimit * Lac.WtConv;
        public float TotalLimitUserUnits => Model.TotalLimit * Lac.WtConv;

        /// <summary>The weight symbol of the loads ("kg" or "lbs"), raised again when the units change.</summary>
        public string GaugeUnits => Lac.StrUnits;

        /// <summary>Loads on the front and rear gauge (load cell), in user weight units like TotalLoad.</summary>
        public float GetFrontGaugeValue() => FrontLoad;
        public float GetRearGaugeValue() => RearLoad;

        /// <summary>The cable weight is drawn and listed only when a flown array carries some.</summary>
        public bool ShowCableWeightLegends => ArrayMdl.IsFlown && Model.CableWeight > 0;

        private void EvaluateCableWeightProperties()
        {
            CableWeight.Enabled = ArrayMdl.IsFlown;
            OnPropertyChanged("ShowCableWeightLegends");
        }
        #endregion

        #region Rigging geometry of the model
        public float[] _xb3 => Model._xb3;
        public float[] _yb3 => Model._yb3;
        public float[] _xb4 => Model._xb4;
        public float[] _yb4 => Model._yb4;
        private float[] _boxTopX => Model._boxTopX;
        private float[] _boxTopY => Model._boxTopY;
        private float[] _boxBottomX => Model._boxBottomX;
        private float[] _boxBottomY => Model._boxBottomY;
        private float[] XbAdFr1 => Model.XbAdFr1;
        private float[] YbAdFr1 => Model.YbAdFr1;
        private float[] XbAdFr2 => Model.XbAdFr2;
        private float[] YbAdFr2 => Model.YbAdFr2;
        private float[] XbAdFr3 => Model.XbAdFr3;
        private float[] YbAdFr3 => Model.YbAdFr3;
        private float[] XbAdFr4 => Model.XbAdFr4;
        private float[] YbAdFr4 => Model.YbAdFr4;
        private float[] XbAdFrPl => Model.XbAdFrPl;
        private float[] YbAdFrPl => Model.YbAdFrPl;
        private float[] SFframeRearHole => Model.SFframeRearHole;
        private float[] THX => Model.THX;
        private float[] THY => Model.THY;

        public float XDmin => Model.XDmin;
        public float XDmax => Model.XDmax;
        public float YDmin => Model.YDmin;
        public float YDmax => Model.YDmax;

        public float TopFrameX1 => Model.TopFrameX1;
        public float TopFrameX2 => Model.TopFrameX2;
        public float TopFrameX3 => Model.TopFrameX3;
        public float TopFrameX4 => Model.TopFrameX4;
        public float TopFrameX5 => Model.TopFrameX5;
        public float TopFrameY1 => Model.TopFrameY1;
        public float TopFrameY2 => Model.TopFrameY2;
        public float TopFrameY3 => Model.TopFrameY3;
        public float TopFrameY4 => Model.TopFrameY4;
        public float TopFrameY5 => Model.TopFrameY5;
        private float TopFrameCGX => Model.TopFrameCGX;
        private float TopFrameCGY => Model.TopFrameCGY;
        private float BottomFrameCGX => Model.BottomFrameCGX;
        private float BottomFrameCGY => Model.BottomFrameCGY;
        public float XcableR => Model.XcableR;
        public float YcableR => Model.YcableR;
        private float Xbag => Model.Xbag;
        private float Ybag => Model.Ybag;
        public float _cgXaxis1 => Model._cgXaxis1;
        private float CGXYaxisX1 => Model.CGXYaxisX1;
        private float CGXYaxisY1 => Model.CGXYaxisY1;
        private float FrontRigPointaxisX1 => Model.FrontRigPointaxisX1;
        private float FrontRigPointaxisY1 => Model.FrontRigPointaxisY1;
        private float FrontRigPointaxisX2 => Model.FrontRigPointaxisX2;
        private float FrontRigPointaxisY2 { get { return Model.FrontRigPointaxisY2; } set { Model.FrontRigPointaxisY2 = value; } }
        private float RearRigPointaxisX1 => Model.RearRigPointaxisX1;
        private float RearRigPointaxisY1 => Model.RearRigPointaxisY1;
        private float RearRigPointaxisX2 => Model.RearRigPointaxisX2;
        private float RearRigPointaxisY2 { get { return Model.RearRigPointaxisY2; } set { Model.RearRigPointaxisY2 = value; } }
        private float SinglePointaxisX1 => Model.SinglePointaxisX1;
        private float SinglePointaxisY1 => Model.SinglePointaxisY1;
        private float SinglePointaxisX2 => Model.SinglePointaxisX2;

        public float TopCGChart { get { return Model.TopCGChart; } set { Model.TopCGChart = value; } }
        public bool bRevTopFrNo { get { return Model.bRevTopFrNo; } set { Model.bRevTopFrNo = value; } }
        public ConfigModel.ReverseMode Reversing => Model.Reversing;
        private float AF_T_FrameWeight { get { return Model.AF_T_FrameWeight; } set { Model.AF_T_FrameWeight = value; } }

        /// <summary>Cosine and sine of the last box's pointing angle (from the rigging calculation).</summary>
        public float ApaCos => Model.ApaCos;
        public float ApaSin => Model.ApaSin;

        /// <summary>Cosine and sine of the first box's pointing angle, refreshed by Init and CalcBoxes.</summary>
        public float _apa1Cos = 1f, _apa1Sin;

        /// <summary>Offsets of a reversed array frame and short frame from the first box (m).</summary>
        private float RevAFFrameOffset, RevSFFrameOffset;

        /// <summary>Bumper point of the pull-back with extension bar, in display units.</summary>
        private float Xpb_eb, Ypb_eb;

        private double getBoxOffSet(BoxTypes boxType) => Data.getValueForDimension(boxType, BoxDimension_.AF_OFF_SET_DEPTH);

        /// <summary>Box positions from the array, then the first box's angle for the drawing.</summary>
        public void CalcBoxes()
        {
            Model.CalcBoxes();
            if (ArrayMdl.NumBoxes == 0)
                return;
            _apa1Cos = (float)Math.Cos(ArrayMdl.BoxZero.ActualPointingAngle);
            _apa1Sin = (float)Math.Sin(ArrayMdl.BoxZero.ActualPointingAngle);
            if (Lac._bRedraw)
                panelConfig.Invalidate();
        }
        #endregion

        #region Drawing scale
        /// <summary>Plot limits in display units; _xmaxPl/_ymaxPl sit with the scales in ConfigVM.cs.</summary>
        public float _xminPl = -3f, _yminPl = -21f;
        private float _xsc0, _ysc0;

        /// <summary>Pixels per display unit, horizontally and vertically.</summary>
        public float Wgr = 1f, Hgr = 1f;

        /// <summary>Shift of a ground stack in the drawing, in display units.</summary>
        public float Xoffs, Yoffs;

        private const string Form02 = "F02";

        /// <summary>A point in display units to pixels of the plot whose origin is X0, Y0.</summary>
        private PointF PointConvert(float x, float y, float X0, float Y0)
        {
            return new PointF((x - _xminPl) * Wgr + X0, (_ymaxPl - y) * Hgr + Y0);
        }

        /// <summary>The scroll bar sets the zoom of the config plot: 24 shows it 1:1, more shows more.</summary>
        public void Configuration_scroll(int value, bool bRedraw)
        {
            value = MathHelper.Clamp(vsbScale.Minimum, value, vsbScale.Maximum);
            if (vsbScale.Value != value)
                vsbScale.Value = value;
            ZoomConfig = value / 24f;
            if (bRedraw)
                panelTextC.Refresh();
        }

        private void Lac_ScaleChanged(object sender, EventArgs e)
        {
            ZoomConfig = vsbScale.Value / 24f;
            panelTextC.Refresh();
        }
        #endregion

        #region Colours
        /// <summary>Black when printing or copying, the frame colour on screen.</summary>
        public Color GetBlackColor(bool bPrint) => bPrint ? ColorUtility.Instance.GetFixedColor("BlackColor") : FrameColor;
        public Brush GetBlackBrush(bool bPrint) => bPrint ? ColorUtility.Instance.GetFixedBrush("BlackColor") : FrameBrush;
        #endregion

        #region Frames and attachment points
        /// <summary>The frame the given rigging belongs to (NoFrame when none lists it).</summary>
        public FrameCtrlType GetFrameForRiggingType(Rigging rigging)
        {
            foreach (var entry in FrameToRiggingMap)
            {
                if (entry.Value.Contains(rigging))
                    return entry.Key;
            }
            return FrameCtrlType.NoFrame;
        }

        public static bool GetFrameDimensions(FrameCtrlType frame, out FrameDimensions_ dimensions)
        {
            return FrameRightLeftTopBottomWithOffsets.TryGetValue(frame, out dimensions);
        }

        /// <summary>
        /// The frame family of a system: the VTX systems use the frames of their product family.
        /// </summary>
        private static SystemTypes FrameFamily(SystemTypes systemType)
        {
            switch (systemType)
            {
                case SystemTypes.VTX_25_II:
                case SystemTypes.VTX_25_II_CS:
                case SystemTypes.VTX_S28:
                    return SystemTypes.VT;
                case SystemTypes.VTX_S25:
                case SystemTypes.VTX_V20:
                    return SystemTypes.V20;
                case SystemTypes.VTX_A12:
                    return SystemTypes.ArrayVerticalControl;
                case SystemTypes.VTX_A8:
                    return SystemTypes.A8Control;
                default:
                    return systemType;
            }
        }

        /// <summary>
        /// Offers the top frames of the system and selects defaultFrame; COUNT (or a frame the
        /// system does not offer) selects the system's first frame other than NoFrame.
        /// </summary>
        public void SetTopFrameOptionsAndSetDefaultTo(SystemTypes systemType, FrameCtrlType defaultFrame)
        {
            List<FrameCtrlType> frames;
            if (!TopFramesBySystemType.TryGetValue(FrameFamily(systemType), out frames))
                frames = new List<FrameCtrlType> { FrameCtrlType.NoFrame };
            if (!frames.Contains(defaultFrame))
                defaultFrame = frames.FirstOrDefault(f => f != FrameCtrlType.NoFrame);
            if (!frames.Contains(defaultFrame))
                defaultFrame = frames[0];

            var options = new List<string>();
            LAC.GetFrameNames(ref options, frames.ToArray());
            ArrayFrameTop.SetOptionsAndIndexIfDifferent(0, frames.IndexOf(defaultFrame), options.ToArray());
            ArrayFrameTop.Enabled = frames.Count > 1;
            Model.RiggingTop = GetRigging(ArrayFrameTop.ModelValue);
        }

        /// <summary>The bottom frames of the system; only NoFrame under no top frame.</summary>
        private bool GetBottomFrameOptions(SystemTypes systemType, FrameCtrlType topFrame, out List<FrameCtrlType> bottomFrames)
        {
            if (topFrame == FrameCtrlType.NoFrame)
            {
                bottomFrames = new List<FrameCtrlType> { FrameCtrlType.NoFrame };
                return true;
            }
            return BottomFramesBySystemType.TryGetValue(FrameFamily(systemType), out bottomFrames);
        }

        /// <summary>
        /// Where the extension bar can go on the top frame: a reversed A12 frame takes it only at
        /// the front; frames without a bar offer nothing.
        /// </summary>
        private void GetExtBarLocOptionsFor(SystemTypes systemType, FrameCtrlType topFrame, ref List<string> options)
        {
            switch (topFrame)
            {
                case FrameCtrlType.A12Frame:
                case FrameCtrlType.A12AFEB2XFrame:
                    if (FrameOrientation.ModelValue == FrameOrientationType.Type2)
                        options.Add("Front");
                    else
                        options.AddRange(new[] { "Rear", "Front" });
                    break;
                case FrameCtrlType.A8Frame:
                case FrameCtrlType.A8AFEB2XFrame:
                case FrameCtrlType.A8MFFrame:
                case FrameCtrlType.A6MFFrame:
                case FrameCtrlType.V25EBFrame:
                case FrameCtrlType.V25EB2xFrame:
                case FrameCtrlType.V20EBFrame:
                case FrameCtrlType.V20EB2xFrame:
                case FrameCtrlType.SRX906LA_AF:
                case FrameCtrlType.SRX910LA_AF:
                    options.AddRange(new[] { "Rear", "Front" });
                    break;
            }
        }

        /// <summary>
        /// The top frame changed (the model's top rigging is already set): the selectors that
        /// depend on it follow, then the pickers are re-derived.
        /// </summary>
        public void TopFrame_Changed(SystemTypes systemType)
        {
            var topFrame = ArrayFrameTop.ModelValue;
            SetFrameOrientation(topFrame, FrameOrientation.ModelValue);
            SetExtBarPosOptions(systemType, topFrame);
            SetExtBarLocOptions(systemType, topFrame);
            SetBottomFrameOptionsForRiggingTop(systemType, Model.RiggingTop);
            SetRangeForAttachPoints(-1, -1);
            FrameTypeChanged(systemType);
            InvalidateQrCode();
        }

        /// <summary>
        /// Fills the front and rear pickers with the rig points of the top frame. A point of -1
        /// keeps the current choice when the new range has it.
        /// </summary>
        public void SetRangeForAttachPoints(int frontPoint = -1, int rearPoint = -1)
        {
            RigPoints points;
            if (!AttachPointsForFrame.TryGetValue(DirectionalArrayFrameType, out points))
                points = AttachPointsForFrame[FrameCtrlType.NoFrame];
            SetRange(FrontAttachPoint, points.Lower, frontPoint);
            SetRange(RearAttachPoint, points.Higher, rearPoint);
        }

        private static void SetRange(IntSelectionVM picker, RigPointRange range, int point)
        {
            string value = point >= 0 ? point.ToString() : picker.Value;
            var options = Enumerable.Range(range.Start, range.End - range.Start + 1).Select(i => i.ToString()).ToArray();
            picker.SetOptions(options);
            // A point the new range lacks (the rear range of a frame may start above the old
            // point) falls back to the range's first point, so the picker always has a choice.
            picker.Index = Math.Max(0, picker.IndexOf(value));
        }

        /// <summary>The bar position and location are part of the QR record and the top frame chart.</summary>
        private void ExtBarPos_Changed()
        {
            InvalidateQrCode();
            panelTopFrame.Invalidate();
        }

        private void ExtBarLoc_Changed()
        {
            InvalidateQrCode();
            panelTopFrame.Invalidate();
        }

        /// <summary>The rear picker holds a single placeholder point that is not used.</summary>
        private void MakeRearAttachPointDummy()
        {
            RearAttachPoint.SetOptionsAndIndex("0");
        }
        #endregion

        #region QR code
        private bool _qrCodeFailed;

        /// <summary>
        /// Display while the record can be built; CaseNotSupported for arrays with more cabinets
        /// than the record has room for; Error when building failed.
        /// </summary>
        public ConfigQrCodeState QrCodeState
        {
            get
            {
                if (_qrCodeFailed)
                    return ConfigQrCodeState.Error;
                return CabinetList.Count > MaxQrCabinets ? ConfigQrCodeState.CaseNotSupported : ConfigQrCodeState.Display;
            }
        }

        /// <summary>Pin positions the record holds (cabinet types have one slot more).</summary>
        private const int MaxQrCabinets = 24;

        /// <summary>The QR code of the current configuration, built when read; null when there is none.</summary>
        public System.Windows.Media.ImageSource QrCodeImage
        {
            get
            {
                if (CabinetList.Count == 0 || QrCodeState != ConfigQrCodeState.Display)
                    return null;
                try
                {
                    return _qrCodeBuilder.Build();
                }
                catch (Exception)
                {
                    _qrCodeFailed = true;
                    OnPropertyChanged("QrCodeState");
                    return null;
                }
            }
        }

        /// <summary>The configuration changed: the code is built afresh when next read.</summary>
        public void InvalidateQrCode()
        {
            _qrCodeFailed = false;
            OnPropertyChanged("QrCodeImage");
            OnPropertyChanged("QrCodeState");
        }
        #endregion

        #region Painting
        public void PanelConfig_Paint(object sender, PaintEventArgs e)
        {
            if (ArrayMdl.NumBoxes == 0)
                return;
            CalcAutoZoomConfig(panelConfig.ClientRectangle, false);
            Wgr = panelConfig.ClientSize.Width / _xsc;
            Hgr = panelConfig.ClientSize.Height / _ysc;
            if (_clipboard.bClipboard)
            {
                // A Copy to Clipboard: the array drawn in print colours as a picture for the
                // clipboard.
                IntPtr hdc = e.Graphics.GetHdc();
                _clipboard.mf = new System.Drawing.Imaging.Metafile(hdc, panelConfig.ClientRectangle, System.Drawing.Imaging.MetafileFrameUnit.Pixel, System.Drawing.Imaging.EmfType.EmfPlusDual);
                e.Graphics.ReleaseHdc(hdc);
                using (Graphics gr = Graphics.FromImage(_clipboard.mf))
                    DrawArray(gr, false);
                Lac.PutMetafileOnClipboard(panelConfig);
            }
            DrawArray(e.Graphics, false);
        }

        private void PanelTopFrame_Paint(object sender, PaintEventArgs e)
        {
            if (ArrayMdl.NumBoxes == 0)
                return;
            using (var strForm = new StringFormat())
            {
                DrawTopFrame(e.Graphics, panelTopFrame.ClientRectangle, strForm, false);
            }
        }

        private void PanelTopFrame_SizeChanged(object sender, EventArgs e)
        {
            panelTopFrame.Invalidate();
        }

        /// <summary>
        /// Draws the hole chart of the top frame into rect, with the attachment points and the
        /// centre of gravity (print colours unless bPrint is false). The label of the panel shows
        /// where no chart is drawn.
        /// </summary>
        public void DrawTopFrame(Graphics gr, Rectangle rect, StringFormat strForm, bool bPrint = true)
        {
            Data.FrameChartTopHolesInit(!ArrayMdl.IsFlown, Model.RiggingTop, !bRevTopFrNo, ArrayMdl.BoxZero.Type, Model.ExtBarLocation);
            lblTopFrame.Visible = true;
            switch (Model.FrameTop)
            {
                case FrameCtrlType.A8Frame:
                case FrameCtrlType.A8AFEB2XFrame:
                    DrawA8_AF(rect, strForm, bPrint);
                    GetA8CoG();
                    break;
                case FrameCtrlType.A12Frame:
                case FrameCtrlType.A12AFEB2XFrame:
                    DrawA12_AF(rect, strForm, bPrint);
                    GetA12CoG();
                    break;
                case FrameCtrlType.SRX906LA_AF:
                    Draw906LA_AF(rect, strForm, bPrint);
                    break;
                case FrameCtrlType.SRX910LA_AF:
                    Draw910LA_AF(rect, strForm, bPrint);
                    break;
                case FrameCtrlType.V25Frame:
                case FrameCtrlType.V25EBFrame:
                case FrameCtrlType.V25EB2xFrame:
                case FrameCtrlType.V25EB2XFRFrame:
                    GetV25_AF_T(rect, strForm, bPrint);
                    GetV25CoG();
                    break;
                case FrameCtrlType.V20Frame:
                case FrameCtrlType.V20EBFrame:
                case FrameCtrlType.V20EB2xFrame:
                    DrawV20_AF_T_N(rect, strForm, bPrint);
                    GetV20CoG();
                    break;
            }
            this.DrawFrameStuff(gr, bPrint);
        }

        /// <summary>
        /// Draws the side view of the array with the current plot limits and Wgr/Hgr: the boxes,
        /// the top and bottom frames of the rigging, the suspension lines and the centre of
        /// gravity, then the queued frame shapes.
        /// </summary>
        public void DrawArray(Graphics gr, bool bPDF)
        {
            if (ArrayMdl.NumBoxes == 0)
                return;
            Xoffs = 0;
            Yoffs = 0;
            int penWidth = bPDF ? 6 : 2;
            Color boxColor = bPDF || _clipboard.bClipboard ? GetBlackColor(true) : BoxColor;
            using (var pen = new Pen(boxColor, penWidth))
            {
                for (int i = 0; i < ArrayMdl.NumBoxes; i++)
                {
                    gr.DrawPolygon(pen, new[]
                    {
                        PointConvert(_boxTopX[i] * UnitsCF, _boxTopY[i] * UnitsCF, 0, 0),
                        PointConvert(_xb3[i] * UnitsCF, _yb3[i] * UnitsCF, 0, 0),
                        PointConvert(_xb4[i] * UnitsCF, _yb4[i] * UnitsCF, 0, 0),
                        PointConvert(_boxBottomX[i] * UnitsCF, _boxBottomY[i] * UnitsCF, 0, 0),
                    });
                }
            }

            if (ClusterType != ClusterType.Fixed && Model.RiggingTop > Rigging.Plate)
            {
                if (Rigging.XYX <= Model.RiggingTop && Model.RiggingTop < Rigging.XYZ)
                    GetTopAFT_V25(Wgr, 0, 0, bPDF);
                else if (Rigging.XYZ <= Model.RiggingTop && Model.RiggingTop <= Rigging.XYZ_L)
                    GetTopAFT_V20(Wgr, 0, 0, bPDF);
                else if (Model.RiggingTop == Rigging.AF_A8_L || Model.RiggingTop == Rigging.AF_A8_T || Model.RiggingTop == Rigging.AF_A8_N)
                    GetTopAF_A8(Wgr, 0, 0, bPDF);
                else if (Model.RiggingTop == Rigging.AF_A12_L || Model.RiggingTop == Rigging.AF_A12_T || Model.RiggingTop == Rigging.AF_A12_N)
                    GetTopAF_A12(Wgr, 0, 0, bPDF);
                else if (Model.RiggingTop == Rigging.SB_A12_TSV || Model.RiggingTop == Rigging.SB_A12_NEXO2_NEXOSUBNS25 || Model.RiggingTop == Rigging.SB_A12_NEXOSUB)
                    GetTopSB_A12(Wgr, 0, 0, bPDF);
                else if (Model.RiggingTop == Rigging.SB_A6_NEXOSUB)
                    GetTopSB_A6(Wgr, 0, 0, bPDF);
                else
                    _frameVM.AddPolygon(penWidth, new[]
                    {
                        PointConvert(TopFrameX1 * UnitsCF, TopFrameY1 * UnitsCF, 0, 0),
                        PointConvert(TopFrameX2 * UnitsCF, TopFrameY2 * UnitsCF, 0, 0),
                        PointConvert(TopFrameX5 * UnitsCF, TopFrameY5 * UnitsCF, 0, 0),
                        PointConvert(TopFrameX4 * UnitsCF, TopFrameY4 * UnitsCF, 0, 0),
                    });

                if (Model.RiggingBot > Rigging.Plate)
                {
                    if (Rigging.XYX <= Model.RiggingBot && Model.RiggingBot <= Rigging.XYX_L)
                        GetBottomAFT_V25(Wgr, 0, 0, bPDF);
                    else if (Rigging.XYZ <= Model.RiggingBot && Model.RiggingBot <= Rigging.XYZ_L)
                        GetBottomAFT_V20_N(Wgr, 0, 0, bPDF);
                    else if (Model.RiggingBot == Rigging.PB_V20_L || Model.RiggingBot == Rigging.PB_V20_N)
                        GetPB_V20(Wgr, 0, 0, bPDF);
                    else if (Model.RiggingBot == Rigging.PB_V25_L || Model.RiggingBot == Rigging.PB_V25_T || Model.RiggingBot == Rigging.PB_V25_N)
                        GetPB_V25(Wgr, 0, 0, bPDF);
                    else if (Model.RiggingBot == Rigging.SB_A12_TSV || Model.RiggingBot == Rigging.SB_A12_NEXO2_NEXOSUBNS25)
                        GetSB_A12(Wgr, 0, 0, bPDF);
                }

                // The suspension lines run from their points on the frame up to the top edge.
                Color lineColor = bPDF ? GetBlackColor(true) : RiggingColor;
                if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                {
                    _frameVM.AddLine(penWidth, lineColor, PointConvert(FrontRigPointaxisX1 * UnitsCF, FrontRigPointaxisY1 * UnitsCF, 0, 0), PointConvert(FrontRigPointaxisX2 * UnitsCF, _ymaxPl, 0, 0));
                    _frameVM.AddLine(penWidth, lineColor, PointConvert(RearRigPointaxisX1 * UnitsCF, RearRigPointaxisY1 * UnitsCF, 0, 0), PointConvert(RearRigPointaxisX2 * UnitsCF, _ymaxPl, 0, 0));
                }
                else
                {
                    _frameVM.AddLine(penWidth, lineColor, PointConvert(SinglePointaxisX1 * UnitsCF, SinglePointaxisY1 * UnitsCF, 0, 0), PointConvert(SinglePointaxisX2 * UnitsCF, _ymaxPl, 0, 0));
                }
            }

            // Centre of gravity of the array with its frames.
            PointF cg = PointConvert(CGXYaxisX1 * UnitsCF, CGXYaxisY1 * UnitsCF, 0, 0);
            _frameVM.AddPlus(penWidth, bPDF ? GetBlackColor(true) : CenterlineColor, cg.X, cg.Y, bPDF ? 30 : 6);

            DrawAdapterFrames(gr, bPDF, 0, 0);
        }

        /// <summary>
        /// Draws the accessory frames and plates fitted to the boxes (plot origin X0, Y0), then
        /// every queued frame shape.
        /// </summary>
        public void DrawAdapterFrames(Graphics gr, bool bPDF, float X0, float Y0)
        {
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                switch (ArrayMdl.Speakers[i].Accessory.Value)
                {
                    case AccessoryType.DF:
                        DrawV20_DF(i, bPDF);
                        break;
                    case AccessoryType.A8BasePlate:
                        DrawA8_BP(i, X0, Y0, bPDF);
                        break;
                    case AccessoryType.SeriesA6Base:
                        DrawA6_BP(i, X0, Y0, bPDF);
                        break;
                    case AccessoryType.A12BasePlate:
                        DrawA12_BP(i, X0, Y0, bPDF);
                        break;
                    case AccessoryType.SRX906_BasePlate:
                    case AccessoryType.SRX906_BasePlate_LA:
                        Draw906LA_BP(i, X0, Y0, bPDF);
                        break;
                    case AccessoryType.SRX910_BasePlate_LA:
                        Draw910LA_BP(i, X0, Y0, bPDF);
                        break;
                    case AccessoryType.B28_SoundBase:
                    case AccessoryType.B18_S_SoundBase:
                        DrawB1_GND(i, X0, Y0, bPDF);
                        break;
                }
            }
            this.DrawFrameStuff(gr, bPDF);
        }

        /// <summary>
        /// The V25 array frame: its outline from the model's corners 1 to 5 and its 11 pick-point
        /// holes.
        /// </summary>
        private void GetTopAFT_V25(float K, float X0, float Y0, bool bPDF = false)
        {
            int iPenW = bPDF ? 6 : 2;
            float r = Wgr * UnitsCF / 100.0f;
            var pts = new[]
            {
                new PointF((TopFrameX1 * UnitsCF - _xminPl) * K + X0, (_ymaxPl - TopFrameY1 * UnitsCF) * K + Y0),
                new PointF((TopFrameX2 * UnitsCF - _xminPl) * K + X0, (_ymaxPl - TopFrameY2 * UnitsCF) * K + Y0),
                new PointF((TopFrameX3 * UnitsCF - _xminPl) * K + X0, (_ymaxPl - TopFrameY3 * UnitsCF) * K + Y0),
                new PointF((TopFrameX4 * UnitsCF - _xminPl) * K + X0, (_ymaxPl - TopFrameY4 * UnitsCF) * K + Y0),
                new PointF((TopFrameX5 * UnitsCF - _xminPl) * K + X0, (_ymaxPl - TopFrameY5 * UnitsCF) * K + Y0),
            };
            _frameVM.AddPolygon(iPenW, pts);
            for (int i = 0; i < 11; i++)
            {
                float x = (THX[i] * UnitsCF - _xminPl) * K + X0;
                float y = (_ymaxPl - THY[i] * UnitsCF) * K + Y0;
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(x - r, y - r, 2.0f * r, 2.0f * r));
                else
                    _frameVM.AddDiamond(x, y, 3);
            }
        }
        #endregion
    }
}
