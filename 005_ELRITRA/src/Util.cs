using System;
using System.Drawing;

namespace ELRITRA
{
	/// <summary>
	/// Plane geometry of the graphs: distances, and where two segments (or their lines) cross.
	/// </summary>
	public static class Util
	{
		public static float Distance(PointF a, PointF b)
		{
			float dx = b.X - a.X, dy = b.Y - a.Y;
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>
		/// Where the line through a1-a2 meets the line through b1-b2: t along a1-a2 (0 at a1, 1 at
		/// a2), u along b1-b2. True when the segments themselves cross (both within 0..1);
		/// parallel lines give false with t and u 0.
		/// </summary>
		public static bool LineSLineS(PointF a1, PointF a2, PointF b1, PointF b2, out double t, out double u)
		{
			double ax = a2.X - a1.X, ay = a2.Y - a1.Y, bx = b2.X - b1.X, by = b2.Y - b1.Y;
			double den = ax * by - ay * bx;
			if (Math.Abs(den) < 1e-12)
			{
				t = u = 0;
				return false;
			}
			double cx = b1.X - a1.X, cy = b1.Y - a1.Y;
			t = (cx * by - cy * bx) / den;
			u = (cx * ay - cy * ax) / den;
			return t >= 0 && t <= 1 && u >= 0 && u <= 1;
		}

		public static bool LineSLineS(PointF a1, PointF a2, PointF b1, PointF b2, out double t)
		{
			return LineSLineS(a1, a2, b1, b2, out t, out double u);
		}

		/// <summary>Distance from point (x, y) to the segment (x1, y1)-(x2, y2).</summary>
		public static float PntToSegmentDistance(float x, float y, float x1, float y1, float x2, float y2)
		{
			float dx = x2 - x1, dy = y2 - y1;
			float len2 = dx * dx + dy * dy;
			float t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((x - x1) * dx + (y - y1) * dy) / len2));
			return Distance(new PointF(x, y), new PointF(x1 + t * dx, y1 + t * dy));
		}
	}
}
