using System;
using System.ComponentModel;
using System.Drawing;

namespace EQGraphControl
{
	/// <summary>
	/// One band's response curve on an EQGraph: its place in the graph (channel, band, index), its
	/// colour and state, and the response and interaction members each kind of curve supplies.
	/// </summary>
	public abstract class EQCurve : GraphControl, ISupportInitialize
	{
		protected EQGraph _parentGraph;
		protected EQChannel _parentChannel;
		protected PointF[] _points;
		protected Color _color = Color.White;
		protected bool _active;
		protected string _curveLabel = "";
		protected CurveType _curveType;
		protected int _channelNumber;
		protected bool _inInitialization;

		private bool _isSelected;

		#region Placement

		[Browsable(false)]
		public EQGraph ParentGraph
		{
			get { return _parentGraph; }
			set
			{
				// The graph the curve leaves repaints without it.
				EQGraph old = _parentGraph;
				_parentGraph = value;
				if (old != null && old != value)
				{
					old.InvalidateEx();
				}
				InvalidateHelper();
			}
		}

		[Browsable(false)]
		public EQChannel ParentChannel
		{
			get { return _parentChannel; }
			internal set { _parentChannel = value; }
		}

		public int BandNumber { get; set; }

		public int ChannelNumber
		{
			get { return _channelNumber; }
			set { _channelNumber = value; }
		}

		public int CurveIndex { get; set; }

		public CurveType CurveType
		{
			get { return _curveType; }
		}

		public string CurveLabel
		{
			get { return _curveLabel; }
			set { _curveLabel = value; InvalidateHelper(); }
		}

		public string BlockLabel { get; set; }

		#endregion

		#region State

		public Color Color
		{
			get { return _color; }
			set { _color = value; InvalidateHelper(); }
		}

		[Browsable(false)]
		public bool IsSelected
		{
			get { return _isSelected; }
			set { _isSelected = value; }
		}

		/// <summary>
		/// A curve is visible with its channel; one outside any channel is visible on its own.
		/// </summary>
		[Browsable(false)]
		public bool IsVisible
		{
			get { return _parentChannel == null || _parentChannel.IsVisible; }
		}

		/// <summary>
		/// SRX bands are evaluated from the SRX coefficient tables rather than their own sections.
		/// </summary>
		[Browsable(false)]
		public bool IsSRX { get; set; }

		public virtual bool Active
		{
			get { return _active; }
			set { _active = value; InvalidateHelper(); }
		}

		/// <summary>
		/// Whether the band changes the response at all; an inactive band does not.
		/// </summary>
		[Browsable(false)]
		public virtual bool IsFilterUsed
		{
			get { return _active; }
		}

		[Browsable(false)]
		public virtual bool IsWorthDrawing
		{
			get { return _active && IsVisible; }
		}

		[Browsable(false)]
		public override bool ParentGraphInDesignMode
		{
			get { return _parentGraph != null ? _parentGraph.ParentGraphInDesignMode : DesignMode; }
		}

		#endregion

		#region Response

		/// <summary>
		/// Linear magnitude at the frequency in Hz.
		/// </summary>
		public abstract double ComputeGain(double frequency);

		/// <summary>
		/// Magnitude (linear) and phase (radians) at the frequency in Hz.
		/// </summary>
		public abstract void ComputeGainPhase(double frequency, out double Mag, out double Phase);

		public double ComputeGainDB(double frequency)
		{
			return 20 * Math.Log10(ComputeGain(frequency));
		}

		/// <summary>
		/// The gain in dB from the band's FIR taps; without its own taps a band answers with its
		/// biquad response.
		/// </summary>
		public virtual double ComputeGainDB_FIR(double frequency)
		{
			return ComputeGainDB(frequency);
		}

		/// <summary>
		/// Pixel step to the next sample column after x.
		/// </summary>
		public virtual int ComputeSampleDelta(int x)
		{
			return _parentGraph != null ? _parentGraph.SampleRate : 1;
		}

		#endregion

		#region Interaction and drawing

		public abstract bool PointOnCurve(int xx, int yy);

		public abstract bool PointOnNubs(int X, int Y, bool latch);

		public abstract void Drag(int X, int Y);

		public abstract void ResetCurve();

		public abstract void DrawNubs(Graphics graphGr);

		public abstract void DrawLabels(Graphics graphGr);

		/// <summary>
		/// A change of the curve marks its channel's sum stale and repaints the graph showing it.
		/// </summary>
		public override void InvalidateHelper()
		{
			if (_parentChannel != null)
			{
				_parentChannel.SumCurveStale = true;
			}
			if (_parentGraph != null)
			{
				_parentGraph.InvalidateEx();
			}
		}

		#endregion

		#region ISupportInitialize

		public void BeginInit()
		{
			_inInitialization = true;
		}

		public void EndInit()
		{
			_inInitialization = false;
		}

		#endregion
	}
}
