using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELRITRA
{
	/// <summary>
	/// The scale of a graph panel (the mapping room, the venue room). The graph spans
	/// GraphMinX..GraphMaxX and GraphMinY..GraphMaxY in display units (metres or feet, UnitsCF
	/// applied). ZoomWin 1 shows the whole graph; above 1 a window of 1/ZoomWin of it (RwZ by RhZ)
	/// whose lower left corner is RwSh/RhSh from the graph's, at most Delw/Delh; below 1 the graph
	/// shrinks into the panel's lower left corner. Xint and Yint are the panel's pixels per unit.
	/// </summary>
	public class PanelScale
	{
		private readonly LAC _lac;
		private readonly Control _panel;
		private float _zoomWin = 1f;
		private float _boundingWidth;
		private float _boundingHeight;

		/// <summary>The panel may still be null (no pixel scale then).</summary>
		public PanelScale(LAC lac, Control panel)
		{
			_lac = lac;
			_panel = panel;
			if (_panel != null)
				_panel.SizeChanged += (o, e) => CalcScale();
		}

		public float ZoomWin { get { return _zoomWin; } set { _zoomWin = value; CalcScale(); } }
		/// <summary>The graph's width in display units; 0 until CalcAutoSize has run.</summary>
		public float BoundingWidth { get { return _boundingWidth; } set { _boundingWidth = value; CalcScale(); } }
		public float BoundingHeight { get { return _boundingHeight; } set { _boundingHeight = value; CalcScale(); } }
		public float GraphMinX { get; private set; }
		public float GraphMinY { get; private set; }
		public float GraphMaxX { get { return GraphMinX + _boundingWidth; } }
		public float GraphMaxY { get { return GraphMinY + _boundingHeight; } }
		/// <summary>Pan shift of the zoom window, in display units (Delw * HorShift when zoomed).</summary>
		public float RwSh { get; set; }
		public float RhSh { get; set; }
		/// <summary>Width and height of the part of the graph the panel shows.</summary>
		public float RwZ { get; private set; }
		public float RhZ { get; private set; }
		/// <summary>How far the zoom window can pan: the graph less the window, 0 unless zoomed in.</summary>
		public float Delw { get; private set; }
		public float Delh { get; private set; }
		/// <summary>Lower left corner of the part of the graph the panel shows: the pan shift counts only when zoomed in.</summary>
		public float ViewMinX => GraphMinX + (_zoomWin > 1 ? RwSh : 0);
		public float ViewMinY => GraphMinY + (_zoomWin > 1 ? RhSh : 0);
		/// <summary>Pixels per display unit; 0 while the graph or the panel has no size.</summary>
		public float Xint { get; private set; }
		public float Yint { get; private set; }
		/// <summary>Grid spacing in display units (1, 2, 5, 10, 20, 50 ...).</summary>
		public int GridSizeX { get; private set; } = 1;
		public int GridSizeY { get; private set; } = 1;

		/// <summary>
		/// Fits the graph to what it shows: the venue origin, the array from its top to the bottom
		/// of its last box, the shown venue planes and the range finder point, with a margin of 5 %
		/// of the larger span (at least one unit). The lower left corner is put on the grid, and the
		/// bounds take the panel's shape, so that a unit is as many pixels across as up.
		/// </summary>
		public void CalcAutoSize()
		{
			float cf = _lac.UnitsCF;
			float x0 = 0f, x1 = 0f, y0 = 0f, y1 = 0f;
			Action<float, float> take = (x, y) =>
			{
				x0 = Math.Min(x0, x); x1 = Math.Max(x1, x);
				y0 = Math.Min(y0, y); y1 = Math.Max(y1, y);
			};
			take(_lac.ArrayVM.ArrayTopX, _lac.ArrayVM.ArrayTopY);
			if (_lac.ArrayMdl.NumBoxes > 0)
				take(_lac.ArrayVM.ArrayTopX + _lac.ArrayMdl.LastBox.XBotOfBox * cf, _lac.ArrayVM.ArrayTopY + _lac.ArrayMdl.LastBox.YBotOfBox * cf);
			for (int i = 0; i < _lac.VenueMdl.NumPlanes; i++)
			{
				var plane = _lac.VenueMdl.VenuePlanes[i];
				if (!plane.IsUsed || plane.IsHidden) continue;
				take(plane.P1F.X * cf, plane.P1F.Y * cf);
				take(plane.P2F.X * cf, plane.P2F.Y * cf);
			}
			take(_lac.VenueMdl.RangeFinderPt.X * cf, _lac.VenueMdl.RangeFinderPt.Y * cf);

			float margin = Math.Max(1f, 0.05f * Math.Max(x1 - x0, y1 - y0));
			x0 -= margin; x1 += margin; y0 -= margin; y1 += margin;
			int grid = GridStep(Math.Max(x1 - x0, y1 - y0));
			GraphMinX = (float)Math.Floor(x0 / grid) * grid;
			GraphMinY = (float)Math.Floor(y0 / grid) * grid;
			float width = x1 - GraphMinX;
			float height = y1 - GraphMinY;
			if (_panel != null && _panel.Width > 0 && _panel.Height > 0)
			{
				float ratio = (float)_panel.Width / _panel.Height;
				if (width < height * ratio)
					width = height * ratio;
				else
					height = width / ratio;
			}
			_boundingWidth = width;
			_boundingHeight = height;
			CalcScale();
		}

		/// <summary>A model point (metres) in the panel's pixels.</summary>
		public PointF ToPanel(float x, float y)
		{
			float cf = _lac.UnitsCF;
			return new PointF((x * cf - ViewMinX) * Xint, _panel.Height - (y * cf - ViewMinY) * Yint);
		}

		/// <summary>A pixel of the panel in model metres (the origin when the panel has no scale yet).</summary>
		public PointF ToModel(Point p)
		{
			if (Xint <= 0 || Yint <= 0) return PointF.Empty;
			float cf = _lac.UnitsCF;
			return new PointF((p.X / Xint + ViewMinX) / cf, ((_panel.Height - p.Y) / Yint + ViewMinY) / cf);
		}

		/// <summary>
		/// Works out the zoom window, its pan range, the pixels per unit and the grid from the
		/// bounds, ZoomWin and the panel's size. Setting ZoomWin or the bounds, and resizing the
		/// panel, run it too.
		/// </summary>
		public void CalcScale()
		{
			RwZ = _boundingWidth / _zoomWin;
			RhZ = _boundingHeight / _zoomWin;
			Delw = Math.Max(0f, _boundingWidth - RwZ);
			Delh = Math.Max(0f, _boundingHeight - RhZ);
			int width = _panel == null ? 0 : _panel.Width;
			int height = _panel == null ? 0 : _panel.Height;
			Xint = RwZ > 0f ? width / RwZ : 0f;
			Yint = RhZ > 0f ? height / RhZ : 0f;
			// Zooming in makes the grid finer; zooming out keeps the whole graph's grid.
			GridSizeX = GridSizeY = GridStep(Math.Max(_boundingWidth, _boundingHeight) / Math.Max(_zoomWin, 1f));
		}

		/// <summary>The smallest of 1, 2, 5, 10, 20, 50 ... that cuts the span into 10 steps or fewer.</summary>
		private static int GridStep(float span)
		{
			int[] mantissas = { 1, 2, 5 };
			for (int power = 1; power <= 100000000; power *= 10)
				foreach (int m in mantissas)
					if (span <= 10f * m * power)
						return m * power;
			return 1000000000;
		}
	}
}
