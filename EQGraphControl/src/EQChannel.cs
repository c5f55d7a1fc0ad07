using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace EQGraphControl
{
	/// <summary>
	/// The curves of one audio channel on the graph, and the sum of their responses.
	/// </summary>
	public class EQChannel : IEnumerable<EQCurve>
	{
		private EQCurve[] _curves = new EQCurve[0];
		private PointF[] _sumPoints;
		private int _channelNumber;

		public EQChannel(int channelNumber)
		{
			_channelNumber = channelNumber;
			IsVisible = true;
			ChannelColor = Color.White;
			SumCurveColor = Color.White;
			SumCurveThickness = 1;
			SumCurveStale = true;
		}

		/// <summary>
		/// A copy with copies of the source's parametric curves.
		/// </summary>
		public EQChannel(EQChannel source) : this(source.ChannelNumber)
		{
			IsVisible = source.IsVisible;
			ChannelColor = source.ChannelColor;
			SumCurveColor = source.SumCurveColor;
			SumCurveThickness = source.SumCurveThickness;
			BandpassGain = source.BandpassGain;
			Curves = source.Curves.Select(c => c is ParametricEQCurve ? new ParametricEQCurve((ParametricEQCurve)c) : c).ToArray();
		}

		/// <summary>
		/// Assigning curves makes this channel their parent and gives them its number.
		/// </summary>
		public EQCurve[] Curves
		{
			get { return _curves; }
			set
			{
				_curves = value ?? new EQCurve[0];
				foreach (var curve in _curves)
				{
					curve.ParentChannel = this;
					curve.ChannelNumber = _channelNumber;
				}
				SumCurveStale = true;
			}
		}

		/// <summary>
		/// The curve with this band number, or null.
		/// </summary>
		public EQCurve this[int bandNumber]
		{
			get { return _curves.FirstOrDefault(c => c.BandNumber == bandNumber); }
		}

		public int ChannelNumber
		{
			get { return _channelNumber; }
		}

		public bool IsVisible { get; set; }
		public bool IsSelected { get; set; }
		public Color ChannelColor { get; set; }
		public Color SumCurveColor { get; set; }
		public float SumCurveThickness { get; set; }
		public bool SumCurveStale { get; set; }

		/// <summary>
		/// The level in dB the channel's bandpass sets; band curves are drawn relative to it.
		/// </summary>
		public double BandpassGain { get; set; }

		public IEnumerator<EQCurve> GetEnumerator()
		{
			return ((IEnumerable<EQCurve>)_curves).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public EQCurve GetFirstCurve()
		{
			return _curves.FirstOrDefault();
		}

		public void SetCurvesStale()
		{
			SumCurveStale = true;
		}

		public void ResetChildCurveSize(Size size)
		{
			foreach (var curve in _curves)
			{
				curve.Size = size;
			}
			SumCurveStale = true;
		}

		// The selected curve comes last so it is painted on top.
		private IEnumerable<EQCurve> InDrawOrder()
		{
			return _curves.Where(c => !c.IsSelected).Concat(_curves.Where(c => c.IsSelected));
		}

		public void Draw(Graphics g)
		{
			foreach (var curve in InDrawOrder())
			{
				if (curve.IsWorthDrawing)
				{
					curve.Draw(g);
				}
			}
		}

		public void DrawNubs(Graphics g)
		{
			foreach (var curve in InDrawOrder())
			{
				curve.DrawNubs(g);
			}
		}

		public void DrawLabels(Graphics g)
		{
			foreach (var curve in InDrawOrder())
			{
				curve.DrawLabels(g);
			}
		}

		/// <summary>
		/// Draws the bandpass level plus the dB sum of every used curve attached to the graph, sampled
		/// every SampleRate pixels; the points are kept until the channel is marked stale.
		/// </summary>
		public void DrawSumCurve(Graphics g)
		{
			EQGraph graph = _curves.Select(c => c.ParentGraph).FirstOrDefault(p => p != null);
			if (graph == null)
			{
				return;
			}

			if (SumCurveStale || _sumPoints == null)
			{
				var used = _curves.Where(c => c.ParentGraph != null && c.IsFilterUsed).ToArray();
				var points = new List<PointF>();
				int width = graph.GraphWidth;
				for (int x = 0; ; x += graph.SampleRate)
				{
					if (x > width)
					{
						x = width;
					}
					double freq = graph.ConvertXToFreq(x);
					double dB = BandpassGain + used.Sum(c => c.ComputeGainDB(freq));
					points.Add(new PointF(x + graph.MarginLeft, graph.ConvertGainToY(dB) + graph.MarginTop));
					if (x == width)
					{
						break;
					}
				}
				_sumPoints = points.ToArray();
				SumCurveStale = false;
			}

			if (_sumPoints.Length > 1)
			{
				using (var pen = new Pen(SumCurveColor, SumCurveThickness))
				{
					g.DrawLines(pen, _sumPoints);
				}
			}
		}
	}
}
