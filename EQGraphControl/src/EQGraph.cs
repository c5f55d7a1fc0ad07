/*
 * Draws an interactive equalizer graph. A cached background bitmap holds the grid, ticks,
 * frequency and gain labels, and the curves, sum curves, nubs and labels of each EQChannel are
 * painted over it. Most property setters store a value, mark the background or the curves stale,
 * and request a repaint. DrawFast rebuilds the bitmap only when it is missing or stale, then
 * paints each layer for the unselected visible channels before the selected one. Mouse handlers
 * shift control coordinates into graph-area coordinates by subtracting the left and top margins,
 * hit-test the selected channel's nubs and curves, and route every selection through
 * SetSelectedCurve, which raises OnSelectionChanged. The Convert methods map between log-scaled
 * frequency, linear gain and pixels inside the graph area, and the drawing and cursor code both
 * rely on them.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

using LACUtilities;


namespace EQGraphControl 
{
	/// <summary>
	/// An equalizer controller UI element.
	/// </summary>
	public class EQGraph : GraphControl, IDrawFastControl
	{
		#region Events 
		/// <summary>
		/// Signature of OnSelectionChanged; the args built in SetSelectedCurve carry this graph and
		/// the newly selected curve, which is null when no band matched.
		/// </summary>
		public delegate void SelectionChangedEventHandler(object sender, CurveSelectionEventArgs args);

		/// <summary>
		/// Raised at the end of every SetSelectedCurve call that is not ignored. OnMouseMove and
		/// OnMouseUp call SetSelectedCurve whenever a curve is selected, so handlers also fire
		/// repeatedly while the pointer moves or drags.
		/// </summary>
		[Browsable(true)]
		public event SelectionChangedEventHandler OnSelectionChanged;
		[Browsable(true)]
		public event EventHandler UpdateGraph;
		[Browsable(true)]
		public event EventHandler LMouseDown;
		#endregion

		#region Members 

		/// <summary>
		/// Pixel margins around the plotting area. Curves are positioned at (left, top), and mouse
		/// points are shifted by the same two values. The setters cap left and right at a quarter
		/// of Width, and top and bottom at a quarter of Height.
		/// </summary>
		protected int _marginLeft   = 15;
		protected int _marginTop    = 15;
		protected int _marginRight  = 15;
		protected int _marginBottom = 15;
		/// <summary>
		/// When this is the transparent color, DrawTicksAndGrid skips filling the margin strips
		/// entirely.
		/// </summary>
		protected Color _marginColor = ColorUtility.Instance.GetTransparentColor();

		/// <summary>
		/// A transparent border color makes DrawTicksAndGrid skip the four border lines.
		/// </summary>
		protected Color _borderColor  = ColorUtility.Instance.GetTransparentColor();
		protected Color _gridColor    = ColorUtility.Instance.GetDrawingColor("DarkSlateGrayColor");
		protected Color _tickColor    = ColorUtility.Instance.GetDrawingColor("WhiteColor");
		protected bool _showTicks = true;
		protected Color _centerlineColor = ColorUtility.Instance.GetDrawingColor("DarkGrayColor");

		/// <summary>
		/// Palette indexed modulo its length by ResetCurveColors. The CurveColors setter rejects
		/// null and empty arrays, so once assigned the modulo always has a nonzero divisor.
		/// </summary>
		protected Color[] _curveColors;

		protected Font _curveFont;
		protected CurveFillStyle _peqFillStyle = CurveFillStyle.BANDPASS_FILL;
		protected bool	_peqLabelCurves = true;
		protected bool	_bpLabelCurves = true;

		/// <summary>
		/// Drawing diameter of control nubs; both diameters accept only values above 1.
		/// </summary>
		protected float _nubDiameter   = 12;
		/// <summary>
		/// Besides its use for nub interaction, SetTheCursor uses this value as the half-height of
		/// the band around the 0 dB line where the move cursor appears.
		/// </summary>
		protected float _nubDiameterEx = 16;
		protected NubDrawWhen	_nubDrawPeqWhen	 = NubDrawWhen.ACTIVE;
		protected NubDrawWhich	_nubDrawPeqWhich = NubDrawWhich.ALL;
		protected NubDrawStyle	_nubDrawStylePeqPrimary;
		protected NubDrawStyle	_nubDrawStylePeqSecondary = NubDrawStyle.SQUARE;

		protected NubDrawWhen	_nubDrawBpWhen	= NubDrawWhen.ACTIVE;
		protected NubDrawWhich  _nubDrawBpWhich = NubDrawWhich.ALL;
		protected NubDrawStyle	_nubDrawStyleBpPrimary = NubDrawStyle.POINTER;
		protected NubDrawStyle  _nubDrawStyleBpSecondary = NubDrawStyle.POINTER;

		protected NubDrawWhen	_nubDrawDeWhen = NubDrawWhen.ACTIVE;
		protected NubDrawStyle	_nubDrawStyleDePrimary;

		protected bool _showGrid = true;

		/// <summary>
		/// Frequency bounds in Hz for the log-scaled x axis. MinFreq and MaxFreq accept only values
		/// that keep min below max, min at least 20 and max at most 20200.
		/// </summary>
		protected double _minFreq   = 19.7;
		protected double _maxFreq   = 20200;
		/// <summary>
		/// Gain bounds in dB for the linear y axis. The setters only require min below max.
		/// </summary>
		protected double _minGain   = -21;
		protected double _maxGain   = 21;

		/// <summary>
		/// Cached rendering of the margins, border, grid, axes, tick labels and centerline, sized
		/// Width by GraphAndMarginHeight. It is regenerated only when missing or stale, so pure
		/// curve changes never redraw it.
		/// </summary>
		protected Bitmap _backgroundImage;
		
		/// <summary>
		/// Set by every setter that changes background geometry or colors, and cleared at the start
		/// of DrawTicksAndGrid.
		/// </summary>
		protected bool _backgroundStale = true;
		/// <summary>
		/// Vertical grid steps per decade. With 10, lines fall every 10 Hz below 100 Hz, every 100
		/// Hz below 1 kHz, and so on.
		/// </summary>
		protected double _vertGridsPerPow = 10;
		/// <summary>
		/// Truncated to an int, this picks one of the ord tables. With 4, labels appear at 1, 2, 4
		/// and 7 times each power of ten.
		/// </summary>
		protected double _vertTicksPerPow = 4;
		/// <summary>
		/// dB spacing of horizontal grid lines and gain labels, both counted outward from 0 dB.
		/// </summary>
		protected double _horizGridEachDb = 3;
		protected double _horizTickEachDb = 6;

		/// <summary>
		/// While true, the bottom _blockHeight pixels are reserved, shrinking both GraphHeight and
		/// GraphAndMarginHeight.
		/// </summary>
		bool _showBlocks = true;
		int _blockHeight = 40;
		int _blockWidth = 40;
		private Font _blockFont;

		protected CurveColorScheme	_curveColorScheme = CurveColorScheme.BY_BAND;

		/// <summary>
		/// Kept in step with _channels by the Channels setter, and overwritable through
		/// SetChannelCount.
		/// </summary>
		protected int _numChannels;
		protected int _numParametricCurvesPerChannel;
		protected int _numCrossoverCurvesPerChannel;
		protected int _numDeEsserCurvesPerChannel;
		protected int _numFIRCurvesPerChannel;

		// control channel responses
		protected EQChannel[] _channels = new EQChannel[0];

		// controls sum curve display
		protected bool _showSumCurves = true;
		protected bool	_showCompositeCurve = true;
		/// <summary>
		/// Raised whenever size, margins or the composite curve color change.
		/// </summary>
		protected bool _compositeCurveStale = true;

		protected float _sumCurveThickness       = 1.0f;
		protected float _compositeCurveThickness = 2.0f;
		protected Color _sumCurveColor			 = ColorUtility.Instance.GetDrawingColor("LightGrayColor");
		protected Color _compositeCurveColor     = ColorUtility.Instance.GetDrawingColor("WhiteColor");
		protected bool  _bandpassInSelector		 = false;

		protected ChannelVisibility _channelVisibility = ChannelVisibility.ALL_VISIBLE;

		/// <summary>
		/// Curve sampling interval in pixels; SampleRate accepts only 1 through 5.
		/// </summary>
		protected int _sampleRate = 4;

		// Are we in interaction mode?
		protected bool _interactionDisabled	= false;

		// The curve that is currently selected.
		protected EQChannel _selectedChannel;
		/// <summary>
		/// May be null even while a channel is selected; OnMouseMove and OnMouseUp do nothing to
		/// curves unless it is set.
		/// </summary>
		protected EQCurve _selectedCurve;
		/// <summary>
		/// OnMouseDown sets CURVE only when the press lands on a nub while dragging is allowed.
		/// OnMouseMove drags while it is CURVE, and OnMouseUp resets it to NONE.
		/// </summary>
		protected GraphDragType _dragMode = GraphDragType.NONE;

		protected static string s_unattachedChString = "No channels in graph";
		protected bool _isContainedInFormsHost = false;
		private Guid _ParentID = Guid.NewGuid();
		#endregion  

		#region Construction 
		/// <summary>
		/// The styles make the control paint itself through OnPaint with double buffering, and
		/// ResizeRedraw repaints the whole control on every resize.
		/// </summary>
		public EQGraph()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			Invalidate();
		}

		/// <summary>
		/// Registers with the designer container before applying the same paint styles as the
		/// default constructor.
		/// </summary>
		public EQGraph(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			Invalidate();
		}

		#endregion

		#region Generic Properties 

		[Browsable(true)]
		[Category(HProCategory.GENERAL)]
		[PropertyOrder(110)]
		[DisplayName("Graph Name")]
		[Description("The Windows name of the control, used in collaboration.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ControlName
		{
			get { return CtrlName; }
			set 
			{
				// Relies on design-time services: the name must pass the name-creation service and
				// must not already name a component in the host's container, otherwise the setter
				// throws and the name is unchanged.
				INameCreationService om_NameService = (INameCreationService)GetService(typeof(INameCreationService));
				IDesignerHost ov_DesignerHost = (IDesignerHost)Container;
				if (om_NameService.IsValidName(value) && ov_DesignerHost.Container.Components[value] == null)
					CtrlName = value;
				else
					throw new Exception("Invalid Name: must not be duplicate, must not have white space and must start with an alpha character and contain only alpha-numeric characters.");
			}
		}

		public bool AlwaysDrawNubsAndLabels { get; set; }

		// This is really a debug/testing property to help ensure that given a faulty audition signal the label & nub show up on top of it
		public bool DrawLargeNubs { get; set; }

		#endregion

		#region Appearance 

		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(115)]
		[DisplayName("Show Grid")]
		[Description("Enable display of the grid lines.")]
		[DefaultValue(true)]
		public bool ShowGrid
		{
			get { return _showGrid; }
			// The grid is baked into the background bitmap, so only that cache is invalidated;
			// curves keep their computed shapes.
			set { _showGrid = value; _backgroundStale = true; InvalidateEx(); }
		}

		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(120)]
		[DisplayName("Fore Color")]
		[Description("Foreground color for the graph.")]
		[DefaultValue(typeof(Color), "White")]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set { base.ForeColor = value; _backgroundStale = true; InvalidateEx(); }
		}

		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(125)]
		[DisplayName("Back Color")]
		[Description("Background color for the graph.")]
		[DefaultValue(typeof(Color), "Black")]
		public override Color BackColor
		{
			// never let the background color be transparent, because transparent causes issues with labels & other thingies
			get { return base.BackColor; }
			// Transparent values are silently ignored and the previous color stays in effect.
			set { if (value != ColorUtility.Instance.GetTransparentColor())
				{
					base.BackColor = value;
					_backgroundStale = true;
					InvalidateEx();
				}
			}
		}

		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(125)]
		[DisplayName("Margin Back Color")]
		[Description("Background color for the graph margins.")]
		[DefaultValue(typeof(Color), "Black")]
		public Color MarginColor
		{
			get { return _marginColor; }
			set { _marginColor = value; _backgroundStale = true; InvalidateEx(); }
		}

		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(130)]
		[DisplayName("Font")]
		[Description("Font for tick labels.")]
		[DefaultValue(typeof(Font), "Arial, 6pt")]
		[Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public override Font Font 
		{
			get { return base.Font; }
			set { base.Font = value; _backgroundStale = true; InvalidateEx(); }
		}
		
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(131)]
		[DisplayName("Value Format")]
		[Description("The format of the value displayed next to major tick marks.  This is an advanced feature and must follow English conventions.")]
		[DefaultValue("0.##")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Format 
		{
			get { return base.Format; }
			set { base.Format = value; InvalidateEx(); }
		}

		/// <summary>
		/// Pushes the graph-area origin (left, top margin) and size to every curve, so curve
		/// coordinates match the shifted points the mouse handlers pass in. For example, Width 570
		/// with 15-pixel side margins gives curves a width of 540. All sum curves, the background
		/// and the composite curve are then marked stale, and SetCurvesStale requests the repaint.
		/// </summary>
		private void PropagateMargins()
		{
			Point location = new Point(_marginLeft, _marginTop);
			Size size = new Size(GraphWidth, GraphHeight);
			foreach (var channel in _channels)
			{
				foreach (var curve in channel)
				{
					curve.Location = location;
					curve.Size = size;
				}
				channel.SumCurveStale = true;
			}
			_backgroundStale = true;
			_compositeCurveStale = true;
			SetCurvesStale();
		}

		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(132)]
		[DisplayName("Left Margin")]
		[Description("Margin for the left side.")]
		[DefaultValue(12)]
		public int MarginLeft
		{
			get { return _marginLeft; }
			set { 
				// Out-of-range values are ignored. With Width 570 the bound is 570 / 4 = 142 in
				// integer division, so 142 is accepted and 143 is not.
				if (value >= 0 && value <= (Width / 4))
				{
					_marginLeft = value; 					
					PropagateMargins();
				}
			}
		}

		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(134)]
		[DisplayName("Right Margin")]
		[Description("Margin for the right sides")]
		[DefaultValue(12)]
		public int MarginRight
		{
			get { return _marginRight; }
			set 
			{ 
				if (value >= 0 && value <= (Width / 4)) 
				{
					_marginRight = value;
					PropagateMargins();
				}
			}
		}

		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(135)]
		[DisplayName("Top Margin")]
		[Description("Margin for the top.")]
		[DefaultValue(12)]
		public int MarginTop
		{
			get { return _marginTop; }
			set 
			{
				// Bounded by Height rather than Width. With Height 260 the largest accepted value
				// is 65.
				if (value >= 0 && value <= (Height / 4)) 
				{
					_marginTop = value;
					PropagateMargins();
				}
			}
		}
		
		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(136)]
		[DisplayName("Bottom Margin")]
		[Description("Margin for the top.")]
		[DefaultValue(12)]
		public int MarginBottom
		{
			get { return _marginBottom; }
			set 
			{ 
				if (value >= 0 && value <= (Height / 4)) 
				{
					_marginBottom = value;
					PropagateMargins();
				}
			}
		}
		
		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(137)]
		[DisplayName("Show Ticks")]
		[Description("Show Tick Marks")]
		[DefaultValue(12)]
		public bool ShowTicks
		{
			get { return _showTicks; }
			set { _showTicks = value; _backgroundStale = true; InvalidateEx(); }
		}

		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(140)]
		[DisplayName("Border Color")]
		[Description("Color for the border.")]
		[DefaultValue(typeof(Color), "Transparent")]
		public Color BorderColor
		{
			get { return _borderColor; }
			set { _borderColor = value; _backgroundStale = true; InvalidateEx(); }
		}

		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(141)]
		[DisplayName("Grid Color")]
		[Description("Color for the grid lines.")]
		[DefaultValue(typeof(Color), "DarkSlateGray")]
		public Color GridColor
		{
			get { return _gridColor; }
			set { _gridColor = value; _backgroundStale = true; InvalidateEx(); }
		}

		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(142)]
		[DisplayName("Tick Color")]
		[Description("Color for the tick marks.")]
		[DefaultValue(typeof(Color), "White")]
		public Color TickColor
		{
			get { return _tickColor; }
			set { _tickColor = value; _backgroundStale = true; InvalidateEx(); }
		}

		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(144)]
		[DisplayName("Centerline Color")]
		[Description("Color for the graph centerline.")]
		[DefaultValue(typeof(Color), "DarkGray")]
		public Color CenterlineColor
		{
			get { return _centerlineColor; }
			set { _centerlineColor = value; _backgroundStale = true; InvalidateEx(); }
		}

		/// <summary>
		/// Has each channel mark its curves stale, then repaints even when there are no channels.
		/// </summary>
		public void SetCurvesStale()
		{
			if (_channels != null && _channels.Length > 0)
			{
				foreach (var channel in _channels)
				{
					channel.SetCurvesStale();
				}
			}
			InvalidateEx();
		}

		internal void ResetCurveColors()
		{
			// Runs only when the first channel has curves. Each channel color comes from its
			// channel number, and each curve color is chosen by the scheme, always modulo the
			// palette length. For example, with a 4-color palette and BY_BAND, band 6 takes color
			// 6 % 4 = 2.
			if (_channels != null && _channels.Length > 0 && _channels[0].Curves != null && _channels[0].Curves.Length > 0)
			{
				foreach (var channel in _channels)
				{
					channel.ChannelColor = _curveColors[channel.ChannelNumber % _curveColors.Length];

					foreach (var curve in channel)
					{
						switch (_curveColorScheme)
						{
							case CurveColorScheme.BY_INDEX:
								curve.Color = _curveColors[curve.CurveIndex % _curveColors.Length];
								break;
							case CurveColorScheme.BY_CHANNEL:
								curve.Color = _curveColors[curve.ChannelNumber % _curveColors.Length];
								break;
							case CurveColorScheme.BY_BAND:
								curve.Color = _curveColors[curve.BandNumber % _curveColors.Length];
								break;
						}
					}
				}
				SetCurvesStale();
			}
		}

		[Browsable(true)]
		[Category(HProCategory.APPEARANCE)]
		[PropertyOrder(146)]
		[DisplayName("Color Scheme")]
		[Description("The way in which the Channel Colors are to be used.")]
		public CurveColorScheme ColorScheme
		{
			get { return _curveColorScheme; }
			set 
			{
				_curveColorScheme = value;
				// The new scheme is applied to curve colors immediately only in DesignMode;
				// otherwise the value is stored for a later ResetCurveColors.
				if (DesignMode)
				{
					ResetCurveColors();
				}
			}
		}
        #endregion

		#region Curve Properties 

		[Browsable(true)]
		[Category(HProCategory.CURVES)]
		[PropertyOrder(100)]
		[DisplayName("Curve Colors")]
		[Description("Colors for the graph's curve according to color scheme.")]
		[TypeConverter(typeof(HProColorArrayConverter))]
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		public Color[] CurveColors
		{
			get { return _curveColors; }
			set 
			{
				// Null or empty arrays are ignored, which keeps the modulo in ResetCurveColors
				// valid.
				if (value != null && value.Length > 0)
				{
					_curveColors = value;
					if (DesignMode)
					{
						ResetCurveColors();
					}
				}
			}
		}

		[Browsable(true)]
		[Category(HProCategory.CURVES)]
		[PropertyOrder(110)]
		[DisplayName("PEQ Curve Fill Style")]
		[Description("Fill style for parametric EQ curves.")]
		public CurveFillStyle PeqFillStyle
		{
			get { return _peqFillStyle; }
			// Fill style changes curve rendering rather than the background, so curves are marked
			// stale.
			set { _peqFillStyle = value; SetCurvesStale(); }
		}

		[Browsable(true)]
		[Category(HProCategory.CURVES)]
		[PropertyOrder(120)]
		[DisplayName("Label PEQ Curves")]
		[Description("Should the parametric curves be labeled?")]
		public bool PeqLabelCurves
		{
			get { return _peqLabelCurves; }
			set {  _peqLabelCurves = value; InvalidateEx(); }
		}

		[Browsable(true)]
		[Category(HProCategory.CURVES)]
		[PropertyOrder(130)]
		[DisplayName("Label Bandpass Curves")]
		[Description("Should the parametric curves be labeled?")]
		public bool BpLabelCurves
		{
			get { return _bpLabelCurves; }
			set { _bpLabelCurves = value; InvalidateEx(); }
		}

		[Browsable(true)]
		[Category(HProCategory.CURVES)]
		[PropertyOrder(140)]
		[DisplayName("Label Font")]
		[Description("Font for the curve labels.")]
		[DefaultValue(typeof(Font), "Arial, 6pt")]
		[Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Font CurveFont
		{
			get { return _curveFont; }
			set { _curveFont = value; InvalidateEx(); }
		}

		#endregion

		#region Nubbins 

		[Browsable(true)]
		[Category(HProCategory.NUBBINS)]
		[PropertyOrder(150)]
		[DisplayName("Diameter")]
		[Description("Drawing diameter for control point nubs.")]
		[DefaultValue(8)]
		public float NubDiameter
		{
			get { return _nubDiameter; }
			// Values of 1 or less are ignored.
			set { if (value > 1) { _nubDiameter = value; InvalidateEx(); } }
		}

		[Browsable(true)]
		[Category(HProCategory.NUBBINS)]
		[PropertyOrder(151)]
		[DisplayName("Diameter Extended")]
		[Description("Interaction diameter for control point nubs.")]
		[DefaultValue(8)]
		public float NubDiameterEx
		{
			get { return _nubDiameterEx; }
			set { if (value > 1) { _nubDiameterEx = value; InvalidateEx(); } }
		}

		[Browsable(true)]
		[Category(HProCategory.NUBBINS)]
		[PropertyOrder(152)]
		[DisplayName("PEQ Nub Draw When")]
		[Description("When should the nubs be drawn?")]
		public NubDrawWhen NubDrawPeqWhen
		{
			get { return _nubDrawPeqWhen; }
			set { _nubDrawPeqWhen = value; InvalidateEx(); }
		}

		[Browsable(true)]
		[Category(HProCategory.NUBBINS)]
		[PropertyOrder(153)]
		[DisplayName("PEQ Nub Draw Which")]
		[Description("Which nubs should be drawn?")]
		public NubDrawWhich NubDrawPeqWhich
		{
			get { return _nubDrawPeqWhich; }
			set { _nubDrawPeqWhich = value; InvalidateEx();}
		}

		[Browsable(true)]
		[Category(HProCategory.NUBBINS)]
		[PropertyOrder(154)]
		[DisplayName("PEQ Primary Nub Style")]
		[Description("The style of the parametric primary nubs.")]
		public NubDrawStyle NubDrawStylePeqPrimary
		{
			get { return _nubDrawStylePeqPrimary; }
			set { _nubDrawStylePeqPrimary = value; InvalidateEx();}
		}

		[Browsable(true)]
		[Category(HProCategory.NUBBINS)]
		[PropertyOrder(154)]
		[DisplayName("PEQ Secondary Nub Style")]
		[Description("The style of the parametric secondary nubs.")]
		public NubDrawStyle NubDrawStylePeqSecondary
		{
			get { return _nubDrawStylePeqSecondary; }
			set { _nubDrawStylePeqSecondary = value; InvalidateEx();}
		}

		[Browsable(true)]
		[Category(HProCategory.NUBBINS)]
		[PropertyOrder(152)]
		[DisplayName("Bandpass Nub Draw When")]
		[Description("When should the nubs be drawn?")]
		public NubDrawWhen NubDrawBpWhen
		{
			get { return _nubDrawBpWhen; }
			set { _nubDrawBpWhen = value; InvalidateEx(); }
		}

		[Browsable(true)]
		[Category(HProCategory.NUBBINS)]
		[PropertyOrder(153)]
		[DisplayName("Bandpass Nub Draw Which")]
		[Description("Which nubs should be drawn?")]
		public NubDrawWhich NubDrawBpWhich
		{
			get { return _nubDrawBpWhich; }
			set { _nubDrawBpWhich = value; InvalidateEx(); }
		}

		[Browsable(true)]
		[Category(HProCategory.NUBBINS)]
		[PropertyOrder(155)]
		[DisplayName("Bandpass Primary Nub Style")]
		[Description("The style of the bandpass primary nubs.")]
		public NubDrawStyle NubDrawStyleBpPrimary
		{
			get { return _nubDrawStyleBpPrimary; }
			set { _nubDrawStyleBpPrimary = value; InvalidateEx(); }
		}

		[Browsable(true)]
		[Category(HProCategory.NUBBINS)]
		[PropertyOrder(156)]
		[DisplayName("Bandpass Secondary Nub Style")]
		[Description("The style of the bandpass secondary nubs.")]
		public NubDrawStyle NubDrawStyleBpSecondary
		{
			get { return _nubDrawStyleBpSecondary; }
			set { _nubDrawStyleBpSecondary = value; InvalidateEx();}
		}

		[Browsable(true)]
		[Category(HProCategory.NUBBINS)]
		[PropertyOrder(152)]
		[DisplayName("DeEsser Nub Draw When")]
		[Description("When should the nubs be drawn?")]
		public NubDrawWhen NubDrawDeWhen
		{
			get { return _nubDrawDeWhen; }
			set { _nubDrawDeWhen = value; InvalidateEx(); }
		}

		[Browsable(true)]
		[Category(HProCategory.NUBBINS)]
		[PropertyOrder(156)]
		[DisplayName("DeEsser Primary Nub Style")]
		[Description("The style of the bandpass primary nubs.")]
		public NubDrawStyle NubDrawStyleDePrimary
		{
			get { return _nubDrawStyleDePrimary; }
			set { _nubDrawStyleDePrimary = value; InvalidateEx(); }
		}
		#endregion

		#region Deprecating

		[Category("\t\t\t\tHorTickEachDb")]
		[PropertyOrder(156)]
		[DisplayName("Vertical Axis Tick Spacing in dB")]
		[Description("The style of the bandpass primary nubs.")]
		public double HorizTickEachDb
		{
			get { return _horizTickEachDb; }
			// DrawTicksAndGrid steps away from 0 dB by this amount in both directions, so it needs
			// a positive value for those label loops to finish.
			set { _horizTickEachDb = value; _backgroundStale = true; InvalidateEx();}
		}

		[Category("\t\t\t\tHorGridEachDb")]
		[PropertyOrder(156)]
		[DisplayName("Vertical Axis Grid Spacing in dB")]
		[Description("The style of the bandpass primary nubs.")]
		public double HorizGridEachDb
		{
			get { return _horizGridEachDb; }
			// Also a step size for loops that walk outward from 0 dB, so it needs a positive
			// value.
			set { _horizGridEachDb = value; _backgroundStale = true; InvalidateEx();}
		}
		#endregion

		#region Bounds 

		[Browsable(true)]
		[DefaultValue(19.7)]
		public double MinFreq 
		{
			get { return _minFreq; }
			// Accepts only values below the current maximum and at least 20 Hz. The change alters
			// both the background axis and every curve's mapping, so both are marked stale.
			set { if (value < _maxFreq && value >= 20)
				{
					_minFreq = value;
					_backgroundStale = true;
					SetCurvesStale();
				}				
			}
		}

		[Browsable(true)]
		[DefaultValue(20200d)]
		public double MaxFreq 
		{
			get { return _maxFreq; }
			// Accepts only values above the current minimum and at most 20200 Hz.
			set { if (value > _minFreq && value <= 20200)
			{
				_maxFreq = value;
				_backgroundStale = true;
				SetCurvesStale();
			}				
			}
		}

		[Browsable(true)]
		[DefaultValue(-21d)]
		public double MinGain 
		{
			get { return _minGain; }
			// Only requires staying below MaxGain; the background and curves are both restaged
			// because the y mapping changes.
			set { if (value < _maxGain)
			{
				_minGain = value;
				_backgroundStale = true;
				SetCurvesStale();
			}				
			}
		}

		[Browsable(true)]
		[DefaultValue(21d)]
		public double MaxGain 
		{
			get { return _maxGain; }
			set { if (value > _minGain)
			{
				_maxGain = value;
				_backgroundStale = true;
				SetCurvesStale();
			}				
			}
		}

		#endregion

		#region Control Blocks 

		[Browsable(true)]
		[Category(HProCategory.CTRLBLOCKS)]
		[PropertyOrder(100)]
		[DisplayName("Show Control Blocks")]
		[Description("Enable the display of the filter control blocks.")]
		public bool ShowBlocks
		{
			get { return _showBlocks; }
			set
			{
				// Toggling blocks changes GraphHeight, so margins are repropagated to resize every
				// curve before the repaint.
				_showBlocks = value;
				_backgroundStale = true;
				PropagateMargins();
				SetCurvesStale();
				InvalidateEx();
			}
		}

		[Browsable(true)]
		[Category(HProCategory.CTRLBLOCKS)]
		[PropertyOrder(110)]
		[DisplayName("Block Width")]
		[Description("The width of the filter control blocks.")]
		public int BlockWidth
		{
			get { return _blockWidth; }
			// Accepts 11 through 99 and only stores the value; values outside that range are
			// ignored.
			set { if (value > 10 && value < 100) { _blockWidth = value; } }
		}

		[Browsable(true)]
		[Category(HProCategory.CTRLBLOCKS)]
		[PropertyOrder(120)]
		[DisplayName("Block Height")]
		[Description("The height of the filter control blocks.")]
		public int BlockHeight
		{ 
			get { return _blockHeight; }
			// Accepts 11 through 99. The block height is subtracted from GraphHeight, so the
			// background and curves are marked stale.
			set { if (value > 10 && value < 100) { 
				_blockHeight = value; 
				_backgroundStale = true;
				SetCurvesStale();
				InvalidateEx();
			} }
		}

		[Browsable(true)]
		[Category(HProCategory.CTRLBLOCKS)]
		[PropertyOrder(130)]
		[DisplayName("Block Font")]
		[Description("Font for control block labels.")]
		[DefaultValue(typeof(Font), "Arial, 6pt")]
		[Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Font BlockFont 
		{
			get { return _blockFont; }
			set { _blockFont = value; InvalidateEx(); }
		}
		#endregion

		#region Size 
		[DefaultValue(typeof(Size), "570,260")]
		public override  Size ControlSize
		{
			get
			{
				return base.ControlSize;
			}
			set
			{
				base.ControlSize = value;
			}
		}
		#endregion

		#region Sum Curves 

		[Browsable(true)]
		[Category(HProCategory.SUMCURVE)]
		[PropertyOrder(110)]
		[DisplayName("Sum Curve Color")]
		[Description("Color for the channel sum curve.")]
		[DefaultValue(typeof(Color), "White")]
		public Color SumCurveColor
		{
			get { return _sumCurveColor; }
			set
			{
				// Copied into every channel currently held; the stored value also reports the
				// setting.
				_sumCurveColor = value;
				foreach (var channel in _channels)
				{
					channel.SumCurveColor = value;
				}
				InvalidateEx();
			}
		}

		[Browsable(true)]
		[Category(HProCategory.SUMCURVE)]
		[PropertyOrder(120)]
		[DisplayName("Sum Curve Thickness")]
		[Description("Thickness for the channel sum curve.")]
		[DefaultValue(1.0f)]
		public float SumCurveThickness
		{
			get { return _sumCurveThickness; }
			set 
			{
				// Accepts 0 through 10 and copies the value to every current channel.
				if (value >= 0 && value <= 10)
				{
					_sumCurveThickness = value;
					foreach (var channel in _channels)
					{
						channel.SumCurveThickness = value;
					}					
					InvalidateEx(); 
				}
			}
		}

		[Browsable(true)]
		[Category(HProCategory.SUMCURVE)]
		[PropertyOrder(112)]
		[DisplayName("Composite Curve Color")]
		[Description("Color for the composite curve.")]
		[DefaultValue(typeof(Color), "LightGray")]
		public Color CompositeCurveColor 
		{
			get { return _compositeCurveColor; } 
			set { _compositeCurveColor = value; _compositeCurveStale = true; InvalidateEx(); } 
		}
		#endregion

		#region Bandpass & Channel Visibility 

		[Browsable(true)]
		[Category(HProCategory.GRAPH)]
		[PropertyOrder(100)]
		[DisplayName("Channel Count")]
		[Description("The number of channels currently in the graph.")]
		public int ChannelCount { get { return _numChannels; } }
		/// <summary>
		/// Overwrites only the count; _channels is not resized, and the Channels setter overwrites
		/// this count again.
		/// </summary>
		public void SetChannelCount(int count) { _numChannels = count; }

		[Browsable(true)]
		[Category(HProCategory.GRAPH)]
		[PropertyOrder(102)]
		[DisplayName("Channel Visibility")]
		[Description("How many channels should be visible?")]
		public ChannelVisibility ChannelVisibility
		{
			get { return _channelVisibility; }
			// Visibility is recomputed immediately against the current selection.
			set { _channelVisibility = value; UpdateChannelVisibility(); }
		}

		private List<EQChannel> GetCopyGraphChannels()
		{
			List<EQChannel> ret = new List<EQChannel>();
			foreach (var c in Channels)
			{
				ret.Add(new EQChannel(c));
			}
			return ret;
		}


		/// <summary>
		/// ALL_VISIBLE shows every channel; any other setting shows only the selected channel.
		/// SetSelectedCurve calls this after each selection change, so the visible channel follows
		/// the selection.
		/// </summary>
		private void UpdateChannelVisibility()
		{
			foreach (var channel in _channels)
			{
				channel.IsVisible = _channelVisibility == ChannelVisibility.ALL_VISIBLE || channel == _selectedChannel;
			}
		}

		[Browsable(true)]
		[Category(HProCategory.GRAPH)]
		[PropertyOrder(106)]
		[DisplayName("Bandpass in Selector")]
		[Description("Should bandpass curves be in the selector panels?")]
		public bool BandpassInSelector
		{
			get { return _bandpassInSelector; }
			set { _bandpassInSelector = value;  }
		}

		[Category(HProCategory.GRAPH)]
		[PropertyOrder(120)]
		[DisplayName("Channels")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(false)]
		public EQChannel[] Channels
		{
			get
			{
				return _channels;
			}
			set
			{
				// Null becomes an empty array, so every foreach over _channels can run without a
				// null check. A non-empty array selects its first channel and propagates margins,
				// so the new curves get the current graph area; an empty one clears the channel
				// selection.
				_channels = value ?? new EQChannel[0];
				if (_channels != null && _channels.Length > 0)
				{
					_numChannels = _channels.Length;
					_selectedChannel = _channels[0];
					_selectedChannel.IsSelected = true;
					PropagateMargins();
				}
				else
				{
					_numChannels = 0;
					_selectedChannel = null;
				}
			}
		}

		/// <summary>
		/// Clears the old curve selection, selects the channel at index channelNumber and the band
		/// through the channel's indexer, updates visibility, raises OnSelectionChanged and
		/// repaints. The event fires even when no curve was found.
		/// </summary>
		public void SetSelectedCurve(int bandNumber, int channelNumber, Control sender)
		{
			if (sender == this)		// Ignore new selections coming from us, because we momentarily cease to control the selected curve
			{
				return;
			}

			if (_selectedCurve != null)
			{
				_selectedCurve.IsSelected = false;					
			}

			// A channel reselected under the same number keeps its IsSelected flag instead of
			// being switched off and on.
			if (_selectedChannel != null && _selectedChannel.ChannelNumber != channelNumber)
			{
				_selectedChannel.IsSelected = false;
			}
			_selectedChannel = null;
			_selectedCurve = null;

			// channelNumber doubles as the index into _channels. Out-of-range numbers leave both
			// selection fields null.
			if (_channels != null && _channels.Length > 0 && channelNumber < _channels.Length && channelNumber >= 0)
			{
				// This is the new selected channel
				_selectedChannel = _channels[channelNumber];
				_selectedChannel.IsSelected = true;

				// If no channels are selected, don't select a band
				if (_selectedChannel.Curves != null && _selectedChannel.Curves.Length >= bandNumber)
				{
					// The indexer's result is null-checked before it is marked selected.
					_selectedCurve = _selectedChannel[bandNumber];

					if (_selectedCurve != null)
					{
						_selectedCurve.IsSelected = true;
					}
				}
			}

			UpdateChannelVisibility();

			// report selection change
			if (OnSelectionChanged != null)
			{
				// The args carry the curve chosen above, or null when the band lookup failed.
				CurveSelectionEventArgs args = new CurveSelectionEventArgs(this, _selectedCurve);
				OnSelectionChanged(this, args);			// It's a win win for the band number selector and the frequency knob, because each will refuse to set the band number (and thus select a new channel) from a command that they issued themselves.
			}

			InvalidateEx();
		}

		/// <summary>
		/// Selects a channel by routing its first curve through SetSelectedCurve, so a channel with
		/// no first curve leaves the selection unchanged. An invalid number only nulls the two
		/// selection fields, with no event and no repaint.
		/// </summary>
		public void SetSelectedChannel(int channelNumber, Control sender)
		{
			if (sender == this)		// Ignore new selections coming from us, because we momentarily cease to control the selected curve
			{
				return;
			}

			// Two ways to select a new channel, (1) Directly thru the SelectedChannelNumber property or (2) By selecting a curve in a different channel (you know it's in a different channel because you're setting the new channel number)
			if (_channels != null && _channels.Length > 0 && channelNumber < _channels.Length && channelNumber >= 0)
			{
				// This determines the new channel
				EQChannel channel = _channels[channelNumber];
				EQCurve curve = channel.GetFirstCurve();
				if (curve != null)
				{
					SetSelectedCurve(curve.BandNumber, channel.ChannelNumber, sender);
				}
			}
			else
			{
				_selectedChannel = null;
				_selectedCurve = null;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedChannelNumber
		{
			get
			{
				// Returns 0 when nothing is selected, which reads the same as channel 0 being
				// selected.
				if (_selectedChannel != null)
				{
					return _selectedChannel.ChannelNumber;
				}
				return 0;
			}

			set
			{
				// Passing a null sender means the self-origin guard in SetSelectedChannel never
				// blocks this path.
				SetSelectedChannel(value, null);
			}
		}
		#endregion

		#region Sample Rate 

		[Browsable(true)]
		[Category(HProCategory.GRAPH)]
		[PropertyOrder(140)]
		[DisplayName("Sample Rate")]
		[Description("The interval at which the curve is sampled in pixels.")]
		public int SampleRate
		{
			get { return _sampleRate; } 
			set
			{
				// Values outside 1 through 5 are ignored, but a repaint is still requested below.
				if (value > 0 && value < 6)
				{
					_sampleRate = value;
					SetCurvesStale();
				}
				InvalidateEx();
			}
		}
		#endregion 

		[Browsable(false)]
		public bool ParentGraphInDesignMode
		{
			get { return DesignMode; }
		}

		[Browsable(false)]
		public bool IsContainedInFormsHost 
		{
			get { return _isContainedInFormsHost; }
			set 
			{
				_isContainedInFormsHost = value;
				// Setting false leaves the previously applied styles in place; only true adds
				// OptimizedDoubleBuffer.
				if (value)
				{
					SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
				}
			}
		}
		#region Drawing 

		protected override void OnPaint(PaintEventArgs e)
		{
			// Draws before calling the base, so Paint event handlers draw on top of the graph.
			Draw(e.Graphics);
			base.OnPaint(e);
		}

		/// <summary>
		/// Applies UndoExTransparentStyle before every paint, then does all real work in DrawFast.
		/// </summary>
		public override void Draw(Graphics dc)
		{
			// gotta be fast
			UndoExTransparentStyle();

			DrawFast(dc);
		}

		/// <summary>
		/// Paints in layers: clear, background bitmap, then curves, sum curves, nubs and labels.
		/// Each layer is drawn for the unselected visible channels first and then for the selected
		/// channel, so the selection sits on top within every layer. In DesignMode only the
		/// background is painted, and nubs are skipped while interaction is disabled.
		/// </summary>
		public void DrawFast(Graphics dc)
		{
			dc.SmoothingMode = SmoothingMode.HighQuality;
			dc.CompositingQuality = CompositingQuality.HighQuality;
			dc.CompositingMode = CompositingMode.SourceOver; 

			// erase the background
			if (Highlight)
			{
				// When Highlight is set, the clear color and the bitmap below both go through the
				// highlight adjustments so the whole graph is tinted consistently.
				dc.Clear(AdjustColorNA(BackColor, highlightMatrix));
			}
			else
			{
				dc.Clear(BackColor);
			}

			if (_backgroundImage == null || _backgroundStale)
			{
				// Rebuilds the cache before it is used below; this call also creates the bitmap on
				// first paint.
				DrawTicksAndGrid();
			}

			// draw the background image
			if (Highlight)
			{
				// This overload applies highlightAttr while copying the bitmap.
				dc.DrawImage(_backgroundImage, new Rectangle(new Point(0, 0), _backgroundImage.Size), 0, 0, Width, GraphAndMarginHeight, GraphicsUnit.Pixel, highlightAttr);
			}
			else
			{
				// The bitmap covers only the top GraphAndMarginHeight rows, so the block strip
				// below keeps the color the control was cleared with.
				dc.DrawImageUnscaled(_backgroundImage, 0, 0, Width, GraphAndMarginHeight);						
			}

			
			// draw the channel
			if (!DesignMode)
			{
				// First draw the unselected channels
				foreach (var channel in _channels)
				{
					// The selected channel is skipped here and drawn after the loop so it overlays
					// the rest.
					if (!channel.IsSelected && channel.IsVisible)
						channel.Draw(dc);
				}

				// then draw the selected channel
				if (_selectedChannel != null && _selectedChannel.IsVisible)
				{
					_selectedChannel.Draw(dc);
				}

				// draw the sum curves
				if (_showSumCurves)
				{
					// First draw the unselected channels
					foreach (var channel in _channels)
					{
						if (!channel.IsSelected && channel.IsVisible)
						{
							channel.DrawSumCurve(dc);
						}
					}

					// then draw the selected channel's sum curve
					if (_selectedChannel != null && _selectedChannel.IsVisible)
					{
						_selectedChannel.DrawSumCurve(dc);
					}
				}

				// draw the selectors
				if (!_interactionDisabled)
				{
					// First draw the unselected channels
					foreach (var channel in _channels)
					{
						if (!channel.IsSelected && channel.IsVisible)
						{
							channel.DrawNubs(dc);
						}
					}

					// then draw the selected channel's nubs
					if (_selectedChannel != null && _selectedChannel.IsVisible)
					{
						_selectedChannel.DrawNubs(dc);
					}
				}

				// draw the nub labels
				// First draw the unselected channels
				foreach (var channel in _channels)
				{
					if (!channel.IsSelected && channel.IsVisible)
					{
						channel.DrawLabels(dc);
					}
				}

				// then draw the selected channel's labels
				if (_selectedChannel != null && _selectedChannel.IsVisible)
				{
					_selectedChannel.DrawLabels(dc);
				}
			}
		}

		/// <summary>
		/// Multipliers of each power of ten at which frequency ticks and labels are placed;
		/// _vertTicksPerPow picks which table is used.
		/// </summary>
		private static double[] ord1 = new double[] { 1 };
		private static double[] ord2 = new double[] { 1, 3 };
		private static double[] ord3 = new double[] { 1, 2, 5 };
		private static double[] ord4 = new double[] { 1, 2, 4, 7 };
		private static double[] ord5 = new double[] { 1, 2, 3, 5, 7 };

		/// <summary>
		/// Renders the static background into _backgroundImage: margins, border, optional grid,
		/// axes, frequency and gain labels, and the 0 dB centerline. The pens, tick brush and
		/// Graphics created here for the grid, ticks and centerline are disposed at the end.
		/// </summary>
		private void DrawTicksAndGrid()
		{
			// Cleared first so a repaint triggered during this render does not rebuild again.
			_backgroundStale = false;
			// The bitmap is reallocated only when the control size or block height changes it;
			// otherwise it is cleared and reused.
			if (_backgroundImage == null || _backgroundImage.Height != GraphAndMarginHeight || _backgroundImage.Width != Width)
			{
				_backgroundImage = new Bitmap(Width, GraphAndMarginHeight, PixelFormat.Format32bppArgb);
			}
			Graphics g = Graphics.FromImage(_backgroundImage);
			g.Clear(BackColor);

			// draw the margins
			if (MarginColor != ColorUtility.Instance.GetTransparentColor())
			{
				SolidBrush bg = new SolidBrush(MarginColor);
				if (_marginLeft > 0)
				{
					// The left and right strips span the full bitmap height, while the top and
					// bottom strips fill only the graph width between them.
					g.FillRectangle(bg, 0, 0, _marginLeft, GraphHeight + _marginTop + _marginBottom);
				}
				if (_marginTop > 0)
				{
					g.FillRectangle(bg, _marginLeft, 0, GraphWidth, _marginTop);
				}
				if (_marginBottom > 0)
				{
					g.FillRectangle(bg, _marginLeft, GraphHeight + _marginTop, GraphWidth, _marginBottom);
				}
				if (_marginRight > 0)
				{
					g.FillRectangle(bg, GraphWidth + _marginLeft, 0, _marginRight, GraphHeight + _marginTop + _marginBottom);
				}
			}

			// draw the border
			if (BorderColor != ColorUtility.Instance.GetTransparentColor())
			{
				Pen borderPen = new Pen(_borderColor);
				g.DrawLine(borderPen, _marginLeft, _marginTop + GraphHeight, _marginLeft, _marginTop);
				g.DrawLine(borderPen, _marginLeft, _marginTop, _marginLeft + GraphWidth, _marginTop);
				g.DrawLine(borderPen, _marginLeft + GraphWidth, _marginTop, _marginLeft + GraphWidth, _marginTop + GraphHeight);
				g.DrawLine(borderPen, _marginLeft, _marginTop + GraphHeight, _marginLeft + GraphWidth, _marginTop + GraphHeight);
			}

			// setup brushes
			Pen gridPen = new Pen(_gridColor);
			Pen tickPen = new Pen(_tickColor);
			SolidBrush tickBrush = new SolidBrush(_tickColor);
			Pen centerlinePen = new Pen(_centerlineColor);

			// draw the multiplier grid lines
			double freq = 0, gain;

			if (_showGrid)
			{
				// Walks frequencies from 0 Hz in decade-sized steps and draws only those at or
				// above _minFreq. With 10 steps per decade: 0, 1 ... 9, 10, 20 ... 90, 100, 200
				// ... 10000, 20000, which draws lines at 20, 30 ... 20000 when the range is 19.7
				// to 20200.
				while (freq <= _maxFreq)
				{
					if (freq >= _minFreq)
					{
						int x = _marginLeft + (int)System.Math.Round(ConvertFreqToX(freq));
						g.DrawLine(gridPen, x, _marginTop, x, GraphHeight + _marginTop);
					}
					if (freq < 10)
					{
						freq += 10 / _vertGridsPerPow;
					}
					else if (freq < 100)
					{
						freq += 100 / _vertGridsPerPow;
					}
					else if (freq < 1000)
					{
						freq += 1000 / _vertGridsPerPow;
					}
					else if (freq < 10000)
					{
						freq += 10000 / _vertGridsPerPow;
					}
					else if (freq < 100000)
					{
						freq += 100000 / _vertGridsPerPow;
					}
				}

				// draw the dB grid lines
				gain = _minGain < 0 ? 0 : _minGain;
				while (gain <= _maxGain)
				{
					int y = _marginTop + (int)System.Math.Round(ConvertGainToY(gain));
					g.DrawLine(gridPen, _marginLeft, y, GraphWidth + _marginLeft, y);
					gain += _horizGridEachDb;
				}
				gain = _maxGain > 0 ? 0 : _maxGain;
				while (gain >= _minGain)
				{
					int y = _marginTop + (int)System.Math.Round(ConvertGainToY(gain));
					g.DrawLine(gridPen, _marginLeft, y, GraphWidth + _marginLeft, y);
					gain -= _horizGridEachDb;
				}
			}

			// draw the axes
			int tickSize = _showTicks ? 3 : 0;
			g.DrawLine(tickPen, _marginLeft, _marginTop - tickSize, _marginLeft, GraphHeight + _marginTop + tickSize);
			// The horizontal axis runs along the bottom edge of the bitmap, below the lower
			// margin.
			g.DrawLine(tickPen, _marginLeft - 3, GraphAndMarginHeight, Width - _marginLeft + 3, GraphAndMarginHeight);

			// draw the multiplier ticks and frequency labels
			double[] ord = new double[] { 1 };
			// The value is truncated to an int. 1 through 5 select a table; any other value keeps
			// the single-entry default.
			switch ((int)_vertTicksPerPow)
			{
				case 1:
					ord = ord1;
					break;
				case 2:
					ord = ord2;
					break;
				case 3:
					ord = ord3;
					break;
				case 4:
					ord = ord4;
					break;
				case 5:
					ord = ord5;
					break;
			}
			// i indexes the table and i10 is the current power of ten. With ord4 the walk is 1, 2,
			// 4, 7, 10, 20, 40, 70, 100 ... and i wrapping to 0 multiplies i10 by 10.
			int i = 0;
			double i10 = 1;
			freq = ord[i] * i10;
			double rightmostFreq = 0;
			while (freq <= _maxFreq)
			{
				// Remembers the last tick not above _maxFreq (20000 with the defaults) for
				// DrawBounds.
				rightmostFreq = freq;
				if (freq >= _minFreq)
				{
					float x = _marginLeft + ConvertFreqToX(freq);

					// generate the text
					string xlabel;
					if (freq >= 1000)
					{
						// Thousands are printed with a K suffix, so 2000 becomes "2K" and 20000
						// becomes "20K".
						xlabel = ((double)freq / 1000).ToString() + "K";
					}
					else
					{
						xlabel = freq.ToString();
					}

					// center the text at /|/
					SizeF textSize = GraphControl.MeasureString(g, xlabel, Font);
					if (_showTicks)
						g.DrawLine(tickPen, x, GraphHeight + _marginTop, x, GraphHeight + _marginTop + 2);
					// The label is centered horizontally on its tick and placed 2 pixels below the
					// graph area.
					g.DrawString(xlabel, Font, tickBrush, x - textSize.Width / 2, GraphHeight + _marginTop + 2);
				}

				i = (i + 1) % (int)_vertTicksPerPow;
				if (i == 0) i10 *= 10;
				freq = ord[i] * i10;
			}

			if (!_showGrid)
			{
				// Without the grid, lines at both gain bounds and at the rightmost labeled
				// frequency still frame the plot.
				DrawBounds(g, gridPen, rightmostFreq);
			}

			// draw the gain ticks and labels
			gain = _minGain < 0 ? 0 : _minGain;
			// Uses the same two-pass walk as the grid, with HorizTickEachDb steps. With the
			// defaults, 0, 6, 12, 18 and 0, -6, -12, -18 are labeled; ±21 are not multiples of 6,
			// so they get no label.
			while (gain <= _maxGain)
			{
				int y = _marginTop + (int)System.Math.Round(ConvertGainToY(gain));

				// generate the text
				string ylabel = gain.ToString();

				// center the text at --|
				SizeF textSize = GraphControl.MeasureString(g, ylabel, Font);
				if (_showTicks)
					g.DrawLine(tickPen, _marginLeft, y, _marginLeft - 2, y);
				// Right-aligned 3 pixels left of the axis, and raised 2 pixels above vertical
				// centering on the line.
				g.DrawString(ylabel, Font, tickBrush, _marginLeft - textSize.Width - 3, y - textSize.Height / 2 - 2);

				gain += HorizTickEachDb;
			}
			gain = _maxGain > 0 ? 0 : _maxGain;
			while (gain >= _minGain)
			{
				int y = _marginTop + (int)System.Math.Round(ConvertGainToY(gain));

				// generate the text
				string ylabel = gain.ToString();

				// center the text at --|
				SizeF textSize = GraphControl.MeasureString(g, ylabel, Font);
				if (_showTicks)
					g.DrawLine(tickPen, _marginLeft, y, _marginLeft - 2, y);
				g.DrawString(ylabel, Font, tickBrush, _marginLeft - textSize.Width - 3, y - textSize.Height / 2 - 2);

				gain -= HorizTickEachDb;
			}

			// If 0 dB is outside the gain range, ConvertGainToY pins this line to the bottom edge
			// (GraphHeight) or just above the top (-1).
			int centerLine = _marginTop + (int) System.Math.Round(ConvertGainToY(0));

			g.DrawLine(centerlinePen, _marginLeft, centerLine, GraphWidth + _marginLeft, centerLine);

		
			g.Dispose();
			gridPen.Dispose();
			tickPen.Dispose();
			tickBrush.Dispose();
			centerlinePen.Dispose();
		}

		/// <summary>
		/// Frames the plot when the grid is off: horizontal lines at the minimum and maximum gain,
		/// and a vertical line at the rightmost tick when that tick is inside the range.
		/// </summary>
		private void DrawBounds(Graphics g, Pen boundsPen, double rightmostFreq)
		{
			int y = _marginTop + (int)System.Math.Round(ConvertGainToY(_minGain));
			g.DrawLine(boundsPen, _marginLeft, y, GraphWidth + _marginLeft, y);
			y = _marginTop + (int)System.Math.Round(ConvertGainToY(_maxGain));
			g.DrawLine(boundsPen, _marginLeft, y, GraphWidth + _marginLeft, y);
			if (rightmostFreq >= _minFreq)
			{
				int x = _marginLeft + (int)System.Math.Round(ConvertFreqToX(rightmostFreq));
				g.DrawLine(boundsPen, x, _marginTop, x, GraphHeight + _marginTop);
			}
		}

		/// <summary>
		/// Width minus the side margins, floored at 1 so the conversions below never divide by
		/// zero. With 570 and 15-pixel margins this is 540.
		/// </summary>
		[Browsable(false)]
		public int GraphWidth
		{
			get
			{
				int width = this.Width - _marginLeft - _marginRight;
				if (width < 1)
				{
					width = 1;
				}
				return width;
			}
		}

		/// <summary>
		/// Also subtracts the block strip when blocks are shown. With Height 260, 15-pixel margins
		/// and 40-pixel blocks this is 190, floored at 1.
		/// </summary>
		[Browsable(false)]
		public int GraphHeight
		{
			get
			{
				int height = this.Height - _marginTop - _marginBottom;
				if (_showBlocks)
				{
					height -= _blockHeight;
				}
				if (height < 1)
				{
					height = 1;
				}
				return height;
			}
		}

		/// <summary>
		/// Height of the background bitmap: the whole control minus the block strip (260 - 40 =
		/// 220), floored at 1.
		/// </summary>
		[Browsable(false)]
		public int GraphAndMarginHeight
		{
			get
			{
				int height = this.Height;
				if (_showBlocks)
				{
					height -= _blockHeight;
				}
				if (height < 1)
				{
					height = 1;
				}
				return height;
			}
		}
	
		/// <summary>
		/// Maps frequency onto the log scale of the graph area. With 20 to 20000 Hz and width 540,
		/// 200 Hz gives 540 * (2.301 - 1.301) / 3 = 180. Values below range or NaN return -1, and
		/// values above range return GraphWidth + 1, just outside the area.
		/// </summary>
		public float ConvertFreqToX(double freq)
		{
			if (freq < _minFreq || double.IsNegativeInfinity(freq) || double.IsNaN(freq))
			{
				return -1.0f;
			}
			if (freq > _maxFreq || double.IsPositiveInfinity(freq))
			{
				return GraphWidth + 1;
			}
			return (float)(GraphWidth * (System.Math.Log10(freq) - System.Math.Log10(_minFreq)) / (System.Math.Log10(_maxFreq) - System.Math.Log10(_minFreq)));
		}

		
		/// <summary>
		/// Linear map with MaxGain at y = 0 and MinGain at y = GraphHeight. With -21 to 21 dB and
		/// height 190, 0 dB gives 190 - 190 * 21 / 42 = 95. Below range or NaN returns GraphHeight,
		/// and above range returns -1.
		/// </summary>
		public float ConvertGainToY(double gain)
		{
			if (gain < _minGain || double.IsNegativeInfinity(gain) || double.IsNaN(gain))
			{
				return GraphHeight;
			}
			if (gain > _maxGain || double.IsPositiveInfinity(gain))
			{
				return -1.0f;
			}
			return (float)(GraphHeight - GraphHeight * (gain - _minGain) / (_maxGain - _minGain));
		}

		
		/// <summary>
		/// Inverse of ConvertFreqToX, clamped to the frequency bounds. With the example above, x =
		/// 180 returns 200 Hz, and any negative x returns MinFreq.
		/// </summary>
		public double ConvertXToFreq(float x)
		{
			double freq = System.Math.Pow(10, ((double)x / GraphWidth) * (System.Math.Log10(_maxFreq) - System.Math.Log10(_minFreq)) + System.Math.Log10(_minFreq));
			return (freq > MaxFreq ? MaxFreq : (freq < MinFreq ? MinFreq : freq));
		}

		
		/// <summary>
		/// Inverse of ConvertGainToY, clamped to the gain bounds. y = 95 with height 190 gives 21 -
		/// 42 * 0.5 = 0 dB.
		/// </summary>
		public double ConvertYToGain(float y)
		{
			double gain = _maxGain - (_maxGain - _minGain) * ((double)y / GraphHeight);
			return (gain > MaxGain ? MaxGain : (gain < MinGain ? MinGain : gain));
		}
		#endregion 

		#region Events 
		/// <summary>
		/// Marks the background and composite curve stale and hands every channel the new child
		/// size before repainting.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			_backgroundStale = true;
			_compositeCurveStale = true;
			var cs = ChildCurveSize;
			foreach (var channel in _channels)
			{
				channel.ResetChildCurveSize(cs);
			}
			InvalidateEx();
		}

		/// <summary>
		/// Subtracts only the margins, not the block strip. For example, 570 by 260 with 15-pixel
		/// margins gives 540 by 230.
		/// </summary>
		[Browsable(false)]
		public Size ChildCurveSize { get { return new Size(Width - _marginLeft - _marginRight, Height - _marginTop - _marginBottom); } }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The high bit of GetAsyncKeyState is set while a key is down, so a Ctrl+left press
			// skips hit-testing. The cursor update and base handling below still run.
			if (e.Button == MouseButtons.Left && ((GetAsyncKeyState((int)Keys.ControlKey) & 0x8000) == 0))
			{
				if (IsAValidChannel())
				{
					// figure out where to start dragging, if anywhere
					var curPoint = new Point(e.X - _marginLeft, e.Y - _marginTop);
					EQCurve nearestCurve = null;
					_dragMode = GraphDragType.NONE;
					// Nubs take precedence over curve bodies, and the first curve in channel order
					// whose nub is hit wins.
					foreach (var curve in _selectedChannel.Curves)
					{
						if (curve.PointOnNubs(curPoint.X, curPoint.Y, true))
						{
							nearestCurve = curve;
							// When a ParametricEQCurve with IsFilterUsed false is pressed on a
							// nub, its center nub becomes current and the curve is switched
							// Active.
							if (!curve.IsFilterUsed && curve is ParametricEQCurve)
							{
								(nearestCurve as ParametricEQCurve).SetCurrentNub(ParametricEQCurve.SelectedNub.CENTER_NUB);
								(nearestCurve as ParametricEQCurve).Active = true;
							}

							// In DesignMode, or while interaction is disabled, the curve is still
							// selected below but no drag starts.
							if (DesignMode || _interactionDisabled)
							{
								break;
							}
							_dragMode = GraphDragType.CURVE;
							break;
						}
					}

					// if the point wasn't on a nub, check nearest curve
					if (nearestCurve == null)
					{
						// Second pass: the first visible curve whose body is under the pointer is
						// selected without dragging.
						foreach (var curve in _selectedChannel.Curves)
						{
							if (curve.PointOnCurve(curPoint.X, curPoint.Y) && curve.IsVisible)
							{
								nearestCurve = curve;
								if (DesignMode || _interactionDisabled)
								{
									break;
								}
								_dragMode = GraphDragType.NONE;
								break;
							}
						}
					}

					if (nearestCurve != null)
					{
						// select the band (will auto-select the channel too)
						SetSelectedCurve(nearestCurve.BandNumber, nearestCurve.ChannelNumber, null);
					}

					// If no curve or nub is selected, perhaps a different channel should be selected
					if (nearestCurve == null)
					{
						// Third pass over every channel that switches to the first visible channel
						// with a curve under the pointer. The break leaves only the inner loop, so
						// a later channel with a hit is selected after it and ends up as the
						// selection.
						foreach (var channel in Channels)
						{
							foreach (var curve in channel.Curves)
							{

								if (curve.PointOnCurve(curPoint.X, curPoint.Y) && channel.IsVisible)
								{
									// Because we didn't find a band in the currently selected channel, we can't set the band number
									// (because it automatically sets the channel too).  We have to only change the selected channel.
									SetSelectedChannel(channel.ChannelNumber, null);
									break;
								}
							}
						}
					}
				}
			}
			// The cursor is refreshed for every button and modifier combination.
			SetTheCursor(e);
			base.OnMouseDown(e);
		}

		/// <summary>
		/// True only when the selected channel has curves, its number indexes a channel with
		/// curves, and the graph is writeable. Read-only graphs therefore ignore presses for
		/// selection and dragging.
		/// </summary>
		private bool IsAValidChannel()
		{
			return _selectedChannel != null && Channels.Length != 0 && _selectedChannel.Curves != null && _selectedChannel.Curves.Length != 0 && SelectedChannelNumber < Channels.Length && Channels[SelectedChannelNumber].Curves.Length != 0 && IsWriteable;
		}

		/// <summary>
		/// Tests only curve bodies of the selected channel at a control-space point, shifting by
		/// the margins as the mouse handlers do. Nubs and visibility are not checked.
		/// </summary>
		public bool CanIHitAChildControl(Point pnt)
		{
			if (_selectedChannel != null && _selectedChannel.Curves != null && _selectedChannel.Curves.Length > 0)
			{
				var curPoint = new Point(pnt.X - _marginLeft, pnt.Y - _marginTop);

				foreach (var curve in _selectedChannel.Curves)
				{
					if (curve.PointOnCurve(curPoint.X, curPoint.Y))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// While a curve drag is active, each move forwards the graph-area point to Drag and
		/// repaints. SetSelectedCurve is then re-run with the current selection, which re-raises
		/// OnSelectionChanged so listeners see the values change during the drag.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (_selectedCurve != null)
			{
				var curPoint = new Point(e.X - _marginLeft, e.Y - _marginTop);
				if (_dragMode == GraphDragType.CURVE)
				{
					_selectedCurve.Drag(curPoint.X, curPoint.Y);
					InvalidateEx();
				}
				SetSelectedCurve(_selectedCurve.BandNumber, _selectedCurve.ChannelNumber, null);
			}
			SetTheCursor(e);
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Only the cursor shape changes here. Over a parametric nub, the center nub shows the
		/// move-all cursor and the Q nubs show horizontal arrows, or the default cursor when the
		/// graph is not writeable. The first nub hit ends the search.
		/// </summary>
		protected void SetTheCursor(MouseEventArgs e)	// This is a rather poor abstraction, because we can't differentiate whether it's a mouse down or a mouse move event, so they both do exactly the same thing
		{
			if (_selectedCurve != null && _selectedChannel.Curves != null && _selectedChannel.Curves.Length > 0 && !DesignMode && !_interactionDisabled)
			{
				var curPoint = new Point(e.X - _marginLeft, e.Y - _marginTop);
				bool curveIsActive = false;

				// figure out where to start dragging, if anywhere
				foreach (var curve in _selectedChannel.Curves)
				{
					if (curve.PointOnNubs(curPoint.X, curPoint.Y, false))
					{
						ParametricEQCurve pcurve = curve as ParametricEQCurve;
						if (pcurve != null)
						{
							switch (pcurve.OverNub)
							{
								case ParametricEQCurve.SelectedNub.NONE:
									Cursor.Current = Cursors.Default;
									break;
								case ParametricEQCurve.SelectedNub.CENTER_NUB:
									Cursor.Current = IsWriteable ? Cursors.SizeAll : Cursors.Default;
									break;
								case ParametricEQCurve.SelectedNub.LEFT_Q_NUB:
									Cursor.Current = IsWriteable ? Cursors.SizeWE : Cursors.Default;
									break;
								case ParametricEQCurve.SelectedNub.RIGHT_Q_NUB:
									Cursor.Current = IsWriteable ? Cursors.SizeWE : Cursors.Default;
									break;
							}
						}
						return;
					}
					if (curve.IsWorthDrawing == false)
					{
						curveIsActive |= true;
					}
				}
				// If no nub was hit but some curve reports IsWorthDrawing false, a band of
				// ±NubDiameterEx around 0 dB shows the move cursor. With 0 dB at y = 95 and
				// diameter 16, y from 80 to 110 qualifies.
				if (curveIsActive)
				{
					int y0db = (int)(ConvertGainToY(0) + 0.5F);
					if (curPoint.Y > y0db - NubDiameterEx && curPoint.Y < y0db + NubDiameterEx)
					{
						Cursor.Current = IsWriteable ? Cursors.SizeAll : Cursors.Default;
					}
				}
			}
		}

		/// <summary>
		/// Applies a final Drag at the release point and ends the drag, then reselects the curve so
		/// OnSelectionChanged reports its final state.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (_selectedCurve != null)
			{
				var curPoint = new Point(e.X - _marginLeft, e.Y - _marginTop);
				if (_dragMode == GraphDragType.CURVE)
				{
					_dragMode = GraphDragType.NONE;
					_selectedCurve.Drag(curPoint.X, curPoint.Y);
					InvalidateEx();
				}
				SetSelectedCurve(_selectedCurve.BandNumber, _selectedCurve.ChannelNumber, null);
			}

			base.OnMouseUp(e);
		}

		#endregion

		#region In-Designer Band Editing 

		/// <summary>
		/// Flips Active on the selected curve; does nothing when no curve is selected.
		/// </summary>
		private void ToggleActive(object sender, EventArgs e)
		{
			if (_selectedCurve != null)
			{
				_selectedCurve.Active = !_selectedCurve.Active;
			}
		}

		/// <summary>
		/// Calls ResetCurve on the selected curve, if any.
		/// </summary>
		private void ResetCurve(object sender, EventArgs e)
		{
			if (_selectedCurve != null)
			{
				_selectedCurve.ResetCurve();
			}
		}
		#endregion

		#region Un-Atach-Reatach 

		/// <summary>
		/// Forgets only the selected curve. The channel selection and every IsSelected flag stay as
		/// they were, and mouse move and release stop acting on curves until a curve is selected
		/// again.
		/// </summary>
		public void ResetSelect()
		{
			_selectedCurve = null;
		}
		#endregion
	}
}
