/*
 * Writes floor-stand hardware into strBoxes as DXF 3DFACE quads: side views of the A6, A8 and B28
 * stands, a rounded connector shape, and a top view of the A8 stand turned to the first speaker's
 * pointing angle. Each method builds an outline in one plane and copies it to a second position
 * (mirrored across Y, or shifted along X for the connector). It then writes faces for both
 * outlines and the band joining them. Dimensions are literal values divided by Fp, which is 12, or
 * 12 * M2Ft in metric. WriteA8_SB adds its connectors by calling WriteCon three times.
 */
using System;
using System.Linq;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
	/// <summary>
	/// Class definition for DXF persistence
	/// </summary>
	internal partial class DXF : IDisposable
	{
		#region Supports Model methods

		/// <summary>
		/// Draws a bar of width Ct across Y. Its X-Z outline runs from Xr0 to Xr0 + Bs * Sgn, is Hs
		/// tall, sits Wt above Zr0 and has its two corners away from Xr0 rounded with radius Bt.
		/// Sgn of +1 or -1 mirrors the shape about Xr0 and picks the face winding.
		/// </summary>
		private void WriteA6_SB(float Xr0, float Zr0, float Sgn)
		{
			// A6 Floor Stand - Side View

			float Fp = 12;		// per foot
			// Every dimension below is divided by Fp, so in imperial mode 20 / 12 gives about
			// 1.667 feet.
			if (OptionsMdl.Units == DataUnits.Metric)
				Fp *= M2Ft;		// per meter

			// P2 holds the outline at Y = -Yc and P1 the same outline at Y = +Yc. Index order 0..9
			// walks the outline once around.
			Point3d[] P1 = new Point3d[10];
			Point3d[] P2 = new Point3d[10];

			// Dims
			float Wt = 0.1f / Fp;
			// With Fp = 12, Ct is 1.667 and Yc is 0.833, so the two outline copies lie 0.833
			// either side of Y = 0.
			float Ct = 20 / Fp;		// side to side
			float Hs = 2.36f / Fp;
			float Yc = Ct / 2;
			float Bs = 1 / Fp;
			float Bt = 0.295f / Fp;

			// On-Center
			float Sin30 = (float)Math.Cos(Math.PI / 6);	// I want to be consistent with original Visual Basic
			float Xin30 = (float)Math.Sin(Math.PI / 6);
			float Sin60 = (float)Math.Cos(Math.PI / 3);
			float Xin60 = (float)Math.Sin(Math.PI / 3);
			// Point 0 is the top corner at Xr0. The top edge lies at Zr0 + Wt + Hs and the bottom
			// edge Hs lower, at Zr0 + Wt.
			P2[0].X = Xr0;
			P2[0].Z = Zr0 + Wt + Hs;
			P2[0].Y = -Yc;
			P2[1] = P2[0];
			// Points 1 to 4 trace a quarter circle of radius Bt centred at (P1.X, P1.Z - Bt), at
			// 0°, 30°, 60° and 90° from vertical. Point 4 therefore ends at Xr0 + Bs * Sgn, and
			// each X offset is multiplied by Sgn so the arc mirrors with the bar.
			P2[1].X += (Bs - Bt) * Sgn;
			P2[4] = P2[1];
			P2[4].X += Bt * Sgn;
			P2[4].Z -= Bt;
			P2[2] = P2[1];
			P2[2].X += Bt * Xin30 * Sgn;
			P2[2].Z = P2[4].Z + Bt * Sin30;
			P2[3] = P2[1];
			P2[3].X += Bt * Xin60 * Sgn;
			P2[3].Z = P2[4].Z + Bt * Sin60;

			// Points 5 to 8 are the lower arc, centred at (P8.X, P8.Z + Bt) and running from
			// horizontal down to the bottom point 8. Point 8 sits directly under point 1.
			P2[8] = P2[1];
			P2[8].Z -= Hs;
			P2[5] = P2[4];
			P2[5].Z = P2[8].Z + Bt;
			P2[6] = P2[5];
			P2[6].X = P2[8].X + Bt * Sin30 * Sgn;
			P2[6].Z = P2[5].Z - Bt * Xin30;
			P2[7] = P2[5];
			P2[7].X = P2[8].X + Bt * Sin60 * Sgn;
			P2[7].Z = P2[5].Z - Bt * Xin60;

			// Point 9 closes the outline at the bottom under point 0.
			P2[9] = P2[8];
			P2[9].X = P2[0].X;

			// The copy keeps X and Z and only moves Y to +Yc, which gives the opposite face of the
			// bar.
			for (int i = 0; i < 10; i++)
			{
				P1[i] = P2[i];
				P1[i].Y = Yc;
			}

			// Mirroring with Sgn < 0 reverses the outline's turning direction. Swapping which
			// array gets this vertex order keeps each side's winding pointing outward. The outline
			// is split into four quads that each pair an upper point with its lower partner.
			Point3d[] Pq = P2;
			if (Sgn < 0)
				Pq = P1;
			Write3DFACE(strBoxes, Pq[0], Pq[9], Pq[8], Pq[1], 15);
			Write3DFACE(strBoxes, Pq[1], Pq[8], Pq[7], Pq[2], 15);
			Write3DFACE(strBoxes, Pq[2], Pq[7], Pq[6], Pq[3], 15);
			Write3DFACE(strBoxes, Pq[3], Pq[6], Pq[5], Pq[4], 15);

			// The opposite side uses the reversed vertex order. It too swaps arrays when Sgn is
			// negative.
			Pq = P1;
			if (Sgn < 0)
				Pq = P2;
			Write3DFACE(strBoxes, Pq[0], Pq[1], Pq[8], Pq[9], 15);
			Write3DFACE(strBoxes, Pq[1], Pq[2], Pq[7], Pq[8], 15);
			Write3DFACE(strBoxes, Pq[2], Pq[3], Pq[6], Pq[7], 15);
			Write3DFACE(strBoxes, Pq[3], Pq[4], Pq[5], Pq[6], 15);

			// The band walks consecutive outline points 0..9 across both sides. The last face
			// joins edge 9-0, which the loop leaves out. Both branches reverse the vertex order
			// for negative Sgn, as above.
			if (Sgn > 0)
			{
				for (int i = 0; i <= 8; i++)
					Write3DFACE(strBoxes, P1[i], P2[i], P2[i + 1], P1[i + 1], 5);
				Write3DFACE(strBoxes, P2[0], P1[0], P1[9], P2[9], 0);
			}
			else
			{
				for (int i = 0; i <= 8; i++)
					Write3DFACE(strBoxes, P2[i], P1[i], P1[i + 1], P2[i + 1], 5);
				Write3DFACE(strBoxes, P1[0], P2[0], P2[9], P1[9], 0);
			}

			P2 = null;
			P1 = null;
		}

		/// <summary>
		/// Uses the same outline as WriteA6_SB with larger dimensions, then adds three connector
		/// shapes on top of it. Sgn mirrors the bar about Xr0 and picks the face winding.
		/// </summary>
		private void WriteA8_SB(float Xr0, float Zr0, float Sgn)
		{
			// A8 Floor Stand - Side View

			float Fp = 12;		// per foot
			if (OptionsMdl.Units == DataUnits.Metric)
				Fp *= M2Ft;		// per meter

			Point3d[] P1 = new Point3d[10];
			Point3d[] P2 = new Point3d[10];

			// Dims
			float Wt = 0.5f / Fp;
			float Ct = 29.5f / Fp;		// side to side
			// For these two box types the bar is 42.1 wide instead of 29.5. With Fp = 12 that puts
			// Yc at 1.754 instead of 1.229.
			if ((ArrayMdl.BoxZero.Type == BoxTypes.A12)
					|| (ArrayMdl.BoxZero.Type == BoxTypes.B18T))
				Ct = 42.1f / Fp;		// side to side
			float Hs = 3.65f / Fp;
			float Yc = Ct / 2;
			float Bhv = 2.525f / Fp;
			float Bs = 1.99f / Fp;
			float Bt = 0.295f / Fp;

			// On-Center
			float Sin30 = (float)Math.Cos(Math.PI / 6);	// I want to be consistent with original Visual Basic
			float Xin30 = (float)Math.Sin(Math.PI / 6);
			float Sin60 = (float)Math.Cos(Math.PI / 3);
			float Xin60 = (float)Math.Sin(Math.PI / 3);
			// The construction matches WriteA6_SB point for point. Only Wt, Hs, Bs and Ct differ.
			P2[0].X = Xr0;
			P2[0].Z = Zr0 + Wt + Hs;
			P2[0].Y = -Yc;
			P2[1] = P2[0];
			P2[1].X += (Bs - Bt) * Sgn;
			P2[4] = P2[1];
			P2[4].X += Bt * Sgn;
			P2[4].Z -= Bt;
			P2[2] = P2[1];
			P2[2].X += Bt * Xin30 * Sgn;
			P2[2].Z = P2[4].Z + Bt * Sin30;
			P2[3] = P2[1];
			P2[3].X += Bt * Xin60 * Sgn;
			P2[3].Z = P2[4].Z + Bt * Sin60;

			P2[8] = P2[1];
			P2[8].Z -= Hs;
			P2[5] = P2[4];
			P2[5].Z = P2[8].Z + Bt;
			P2[6] = P2[5];
			P2[6].X = P2[8].X + Bt * Sin30 * Sgn;
			P2[6].Z = P2[5].Z - Bt * Xin30;
			P2[7] = P2[5];
			P2[7].X = P2[8].X + Bt * Sin60 * Sgn;
			P2[7].Z = P2[5].Z - Bt * Xin60;

			P2[9] = P2[8];
			P2[9].X = P2[0].X;

			for (int i = 0; i < 10; i++)
			{
				P1[i] = P2[i];
				P1[i].Y = Yc;
			}

			Point3d[] Pq = P2;
			if (Sgn < 0)
				Pq = P1;
			Write3DFACE(strBoxes, Pq[0], Pq[9], Pq[8], Pq[1], 15);
			Write3DFACE(strBoxes, Pq[1], Pq[8], Pq[7], Pq[2], 15);
			Write3DFACE(strBoxes, Pq[2], Pq[7], Pq[6], Pq[3], 15);
			Write3DFACE(strBoxes, Pq[3], Pq[6], Pq[5], Pq[4], 15);

			Pq = P1;
			if (Sgn < 0)
				Pq = P2;
			Write3DFACE(strBoxes, Pq[0], Pq[1], Pq[8], Pq[9], 15);
			Write3DFACE(strBoxes, Pq[1], Pq[2], Pq[7], Pq[8], 15);
			Write3DFACE(strBoxes, Pq[2], Pq[3], Pq[6], Pq[7], 15);
			Write3DFACE(strBoxes, Pq[3], Pq[4], Pq[5], Pq[6], 15);

			if (Sgn > 0)
			{
				for (int i = 0; i <= 8; i++)
					Write3DFACE(strBoxes, P1[i], P2[i], P2[i + 1], P1[i + 1], 5);
				Write3DFACE(strBoxes, P2[0], P1[0], P1[9], P2[9], 0);
				// Connectors sit at the top corner point 0, at Y = 0 and at Bhv in from each side.
				// With Ct = 29.5 / 12 that is Y = ±12.225 / 12. Fp is passed on so WriteCon scales
				// its own sizes the same way.
				WriteCon(-Yc + Bhv, Fp, P2[0].X, P2[0].Z);
				WriteCon(Yc - Bhv, Fp, P2[0].X, P2[0].Z);
				WriteCon(0, Fp, P2[0].X, P2[0].Z);
			}
			else
			{
				for (int i = 0; i <= 8; i++)
					Write3DFACE(strBoxes, P2[i], P1[i], P1[i + 1], P2[i + 1], 5);
				Write3DFACE(strBoxes, P1[0], P2[0], P2[9], P1[9], 0);
				// Ahh...the difference between a right arm and a left arm.
				WriteCon(-Yc + Bhv, Fp, P2[0].X - 0.934f / Fp, P2[0].Z);
				WriteCon(Yc - Bhv, Fp, P2[0].X - 0.934f / Fp, P2[0].Z);
				WriteCon(0, Fp, P2[0].X - 0.934f / Fp, P2[0].Z);
			}

			P2 = null;
			P1 = null;
		}

		/// <summary>
		/// Draws a plate of thickness Wt centred on Xr0, standing on Zr0. It spans the full width
		/// Ct up to height Bt, then narrows by Th on each side while rising to height Tt.
		/// </summary>
		private void WriteB28_SB(float Xr0, float Zr0, float Sgn)
		{
			// B28/25 Floor Stand - Side View

			float Fp = 12;		// per foot
			if (OptionsMdl.Units == DataUnits.Metric)
				Fp *= M2Ft;		// per meter

			Point3d[] P1 = new Point3d[6];
			Point3d[] P2 = new Point3d[6];

			// Dims
			float Wt = 0.748f / Fp;
			float Tt = 5.2f / Fp;
			float Ct = 51.95f / Fp;
			float Bt = 1.97f / Fp;
			float Th = 6.46f / Fp;
			float Yc = Ct / 2;

			// Points 0 and 1 are the two X faces of the plate at the floor. Points 2 and 3 are the
			// same pair raised by Bt.
			P2[0].X = Xr0 - Wt / 2;
			P2[0].Z = Zr0;
			P2[0].Y = -Yc;
			P2[1] = P2[0];
			P2[1].X += Wt;
			P2[2] = P2[0];
			P2[2].Z += Bt;
			P2[3] = P2[1];
			P2[3].Z += Bt;
			// Point 4 moves Th inward toward Y = 0 and up to Tt. With Fp = 12 the top half-width
			// is (25.975 - 6.46) / 12, about 1.626, against 2.165 at the base.
			P2[4] = P2[0];
			P2[4].Y += Th;
			P2[4].Z += Tt;
			P2[5] = P2[4];
			P2[5].X += Wt;

			// P1 mirrors P2 across Y = 0. This only works because every P2 point has negative Y.
			for (int i = 0; i < 6; i++)
			{
				P1[i] = P2[i];
				P1[i].Y = -P2[i].Y;
			}

			// The first five faces walk the edge strip from the -Y foot, over the top, to the +Y
			// foot.
			Write3DFACE(strBoxes, P2[0], P2[2], P2[3], P2[1], 5);
			Write3DFACE(strBoxes, P2[2], P2[4], P2[5], P2[3], 4);
			Write3DFACE(strBoxes, P2[4], P1[4], P1[5], P2[5], 15);
			Write3DFACE(strBoxes, P1[4], P1[2], P1[3], P1[5], 5);
			Write3DFACE(strBoxes, P1[2], P1[0], P1[1], P1[3], 13);
			// These four faces cover the two X sides of the plate, each split into a full-width
			// lower rectangle and an upper trapezoid.
			Write3DFACE(strBoxes, P2[0], P1[0], P1[2], P2[2], 4);
			Write3DFACE(strBoxes, P2[2], P1[2], P1[4], P2[4], 1);
			Write3DFACE(strBoxes, P1[1], P2[1], P2[3], P1[3], 4);
			Write3DFACE(strBoxes, P1[3], P2[3], P2[5], P1[5], 1);

			P2 = null;
			P1 = null;
		}

		/// <summary>
		/// Draws a solid connector profile in the Y-Z plane. Its straight base sits at Z0, 2 * Wc
		/// wide and centred on Y = Ydc, and it is capped by an arc of radius 1 / Cf. It is extruded
		/// Dr deep along X, with the front face at X0 + Dc + Dr.
		/// </summary>
		private void WriteCon(float Ydc, float Cf, float X0, float Z0)
		{
			int i;

			float Sin30 = (float)Math.Cos(Math.PI / 6); // I want to be consistent with original Visual Basic
			float Xin30 = (float)Math.Sin(Math.PI / 6);
			float Sin60 = (float)Math.Cos(Math.PI / 3);
			float Xin60 = (float)Math.Sin(Math.PI / 3);
			float Sin15 = (float)Math.Cos(Math.PI / 12);
			float Xin15 = (float)Math.Sin(Math.PI / 12);
			float Sin45 = (float)Math.Cos(Math.PI / 4);
			float Xin45 = (float)Math.Sin(Math.PI / 4);
			float Sin20 = (float)Math.Cos(Math.PI / 9);
			float Xin20 = (float)Math.Sin(Math.PI / 9);

			Point3d[] P1 = new Point3d[13];		// front
			Point3d[] P2 = new Point3d[13];		// rear

			// Yc is used as the lateral centre in Y about which the profile is mirrored.
			float Yc = Ydc;							// top height (the point of a lightbulb) above the floor
			float Wc = 1.428f / Cf;					// half-width
			float Dc = 0.032f / Cf;					// Against the wall (moves the bulb tip closer)
			float Dr = 0.87f / Cf;					// depth from front to back
			// Point 0 is the base corner on the low-Y side. Every front point shares this X.
			P1[0].X = X0 + Dc + Dr;
			P1[0].Z = Z0;
			P1[0].Y = Yc - Wc;
			// Points 1 to 6 lie on a circle of radius Xc centred at (Yc, Z0 + Xc), at 20°, 30°,
			// 45°, 60°, 75° and 90° above horizontal. For example, point 2 gets Z = Z0 + 1.5 * Xc
			// and Y = Yc - 0.866 * Xc.
			float Xc = 1.0f / Cf;					// diagonal symmetrical size
			float Xch = Xc + Xc * Xin20;			// horizontal-ish size (on-center)
			float Xcv = Xc * Sin20;					//   vertical-ish size
			P1[1] = P1[0];
			P1[1].Z = Z0 + Xch;
			P1[1].Y = Yc - Xcv;
			Xch = Xc + Xc * Sin60;					// horizontal-ish size (on-center)
			Xcv = Xc * Xin60;						//   vertical-ish size
			P1[2] = P1[0];
			P1[2].Z = Z0 + Xch;
			P1[2].Y = Yc - Xcv;
			Xch = Xc + Xc * Sin45;					// horizontal-ish size (on-center)
			Xcv = Xc * Xin45;						//   vertical-ish size
			P1[3] = P1[0];
			P1[3].Z = Z0 + Xch;
			P1[3].Y = Yc - Xcv;
			Xch = Xc + Xc * Sin30;					// horizontal-ish size (on-center)
			Xcv = Xc * Xin30;						//   vertical-ish size
			P1[4] = P1[0];
			P1[4].Z = Z0 + Xch;
			P1[4].Y = Yc - Xcv;
			Xch = Xc + Xc * Sin15;					// horizontal-ish size (on-center)
			Xcv = Xc * Xin15;						//   vertical-ish size
			P1[5] = P1[0];
			P1[5].Z = Z0 + Xch;
			P1[5].Y = Yc - Xcv;
			// Point 6 is the top of the arc, at Z0 + 2 * Xc on the centre line.
			Xcv = Xc + Xc;							// vertical-ish size (on-center)
			P1[6] = P1[0];
			P1[6].Z = Z0 + Xcv;
			P1[6].Y = Yc;
			// Points 7 to 12 mirror points 5 down to 0 across Yc, so the outline runs 0..12
			// continuously from one base corner to the other.
			P1[7] = P1[5];
			P1[7].Y = Yc + Xc * Xin15;
			P1[8] = P1[4];
			P1[8].Y = Yc + Xc * Xin30;
			P1[9] = P1[3];
			P1[9].Y = Yc + Xc * Xin45;
			P1[10] = P1[2];
			P1[10].Y = Yc + Xc * Xin60;
			P1[11] = P1[1];
			P1[11].Y = Yc + Xc * Sin20;
			P1[12] = P1[0];
			P1[12].Y = Yc + Wc;

			// The rear copy is the front outline moved back by Dr, which puts it at X0 + Dc.
			for (i = 0; i < 13; i++)
			{
				P2[i] = P1[i];
				P2[i].X -= Dr;
			}

			// The front planes (each consisting of four points)
			Write3DFACE(strBoxes, P1[0], P1[12], P1[11], P1[1], 4);
			Write3DFACE(strBoxes, P1[1], P1[11], P1[10], P1[2], 5);
			Write3DFACE(strBoxes, P1[2], P1[10], P1[9], P1[3], 5);
			Write3DFACE(strBoxes, P1[3], P1[9], P1[8], P1[4], 5);
			Write3DFACE(strBoxes, P1[4], P1[8], P1[7], P1[5], 5);
			// Repeating P1[6] makes this top piece a triangle. The quads above each join a point
			// to its mirror partner.
			Write3DFACE(strBoxes, P1[5], P1[7], P1[6], P1[6], 1);
			// The rear planes
			Write3DFACE(strBoxes, P2[0], P2[1], P2[11], P2[12], 2);
			Write3DFACE(strBoxes, P2[1], P2[2], P2[10], P2[11], 10);
			Write3DFACE(strBoxes, P2[2], P2[3], P2[9], P2[10], 10);
			Write3DFACE(strBoxes, P2[3], P2[4], P2[8], P2[9], 10);
			Write3DFACE(strBoxes, P2[4], P2[5], P2[7], P2[8], 10);
			Write3DFACE(strBoxes, P2[5], P2[6], P2[6], P2[7], 8);
			// The sides joining the front and rear planes
			Write3DFACE(strBoxes, P2[0], P1[0], P1[1], P2[1], 4);
			// Side faces join consecutive outline points from front to rear for edges 1-2 through
			// 10-11. The first and last edges are written on their own.
			for (i = 1; i <= 10; i++)
				Write3DFACE(strBoxes, P2[i], P1[i], P1[i + 1], P2[i + 1], 5);
			Write3DFACE(strBoxes, P2[11], P1[11], P1[12], P2[12], 1);

			P1 = null;
			P2 = null;
		}

		/// <summary>
		/// Builds an outline in local (x, z) coordinates, rotates it by the first speaker's
		/// pointing angle, and writes it at two mirrored Y positions. Points 0 to 4 and their
		/// copies 45 to 41 form strips along local x. Points 4 to 40 are a profile in the planes Y
		/// = ±Fs / 2, filled down to the line z = Ry2.
		/// </summary>
		private void WriteA8_AF()
		{
			// A8 Floor Stand - Top View

			float Fp = 12;		// per foot
			if (OptionsMdl.Units == DataUnits.Metric)
				Fp *= M2Ft;		// per meter

			// Tha goes to Math.Cos and Math.Sin, so it is taken in radians.
			float Tha = ArrayMdl.Speakers[0].ActualPointingAngle;
			float Cs = (float)Math.Cos(Tha);
			float Sn = (float)Math.Sin(Tha);

			Point3d[] P1 = new Point3d[50];
			Point3d[] P2 = new Point3d[50];

			// Dims
			float Wt = 0.08f / Fp;
			float Fsa = 0 + 3.365f / Fp;
			float Rsa = 0 + 2.13f / Fp;
			float Fpa = 12.0f / Fp;
			float Fs = 28.98f / Fp;
			float Fsc = 3.3632f / Fp;
			float Sh = 0.36f / Fp;
			float Hs = 0.89f / Fp;
			float Rsb = 0.293f / Fp;
			float Rh = 0.435f / Fp;
			float Rh2 = 0.2f / Fp;
			float Rh2a = 0.235f / Fp;
			float Rh25 = 0.47f / Fp;
			float Rcbs = 14.985f / Fp;
			// Rch and Rcv are the world X and Z components of moving Rcbs back along local x. For
			// example, at Tha = 0 they are Rcbs and 0.
			float Rch = Rcbs * Cs;	// rear(cabinet) horizontal side to side dimension
			float Rcv = Rcbs * Sn;	// rear(cabinet) vertical side to side dimension
			float Rcc = Fpa / 2;	// flat, flat center-ish
			float Rph = 1.8065f / Fp;	// Rear arc horizontal width
			float Rpv = 1.03f / Fp;
			float Rpr = 7.045f / Fp;

			// The local point (x, z) maps to X = x * Cs + z * Sn and Z = -x * Sn + z * Cs. Every
			// point in this method uses this rotation.
			P2[0].X = Wt * Cs + Fsa * Sn;
			P2[0].Z = -Wt * Sn + Fsa * Cs;
			P2[0].Y = -Rcc;
			P1[0] = P2[0];
			P1[0].Y = Rcc;
			// Slots 41 to 45 hold points 4 down to 0 shifted by -Rcbs along local x. They are
			// filled early so that the final loop can run straight through indices 0..45.
			P2[45] = P2[0];
			P2[45].X -= Rch;
			P2[45].Z += Rcv;
			P1[45] = P2[45];
			P1[45].Y = P1[0].Y;
			Write3DFACE(strBoxes, P2[0], P1[0], P1[45], P2[45], 0);

			float RP30 = (float)Math.Cos(Math.PI / 6);	// I want to be consistent with original Visual Basic
			float RN30 = (float)Math.Sin(Math.PI / 6);
			float RP60 = (float)Math.Cos(Math.PI / 3);
			float RN60 = (float)Math.Sin(Math.PI / 3);

			// Point 1 narrows from the half-width Rcc of point 0 to Rcy, and lies at local z =
			// Rsa.
			float Rcy = Fs / 2 - Rsb;
			P2[1].X = Wt * Cs + Rsa * Sn;
			P2[1].Z = -Wt * Sn + Rsa * Cs;
			P2[1].Y = -Rcy;
			P1[1] = P2[1];
			P1[1].Y = Rcy;
			P2[44] = P2[1];
			P2[44].X -= Rch;
			P2[44].Z += Rcv;
			P1[44] = P2[44];
			P1[44].Y = P1[1].Y;
			Write3DFACE(strBoxes, P2[0], P2[45], P2[44], P2[1], 0);
			Write3DFACE(strBoxes, P1[0], P1[1], P1[44], P1[45], 0);

			// Points 1 to 4 round a corner of radius Rsb centred at (Y = Rcy, z = Ry2), at 0°,
			// 30°, 60° and 90°. Point 4 ends at the full half-width Fs / 2 and at z = Ry2.
			float Ry = Rcy + Rsb * RN30;
			float Ry2 = Rsa - Rsb;
			float Ry3 = Ry2 + Rsb * RP30;
			P2[2].X = Wt * Cs + Ry3 * Sn;
			P2[2].Z = -Wt * Sn + Ry3 * Cs;
			P2[2].Y = -Ry;
			P1[2] = P2[2];
			P1[2].Y = Ry;
			P2[43] = P2[2];
			P2[43].X -= Rch;
			P2[43].Z += Rcv;
			P1[43] = P2[43];
			P1[43].Y = P1[2].Y;
			Write3DFACE(strBoxes, P2[1], P2[44], P2[43], P2[2], 4);
			Write3DFACE(strBoxes, P1[1], P1[2], P1[43], P1[44], 2);

			float Ry4 = Rcy + Rsb * RN60;
			float Ry5 = Ry2 + Rsb * RP60;
			P2[3].X = Wt * Cs + Ry5 * Sn;
			P2[3].Z = -Wt * Sn + Ry5 * Cs;
			P2[3].Y = -Ry4;
			P1[3] = P2[3];
			P1[3].Y = Ry4;
			P2[42] = P2[3];
			P2[42].X -= Rch;
			P2[42].Z += Rcv;
			P1[42] = P2[42];
			P1[42].Y = P1[3].Y;
			Write3DFACE(strBoxes, P2[2], P2[43], P2[42], P2[3], 5);
			Write3DFACE(strBoxes, P1[2], P1[3], P1[42], P1[43], 10);

			// From point 4 on, every outline point sits at Y = ±Ry6 = ±Fs / 2.
			float Ry6 = Fs / 2;
			P2[4].X = Wt * Cs + Ry2 * Sn;
			P2[4].Z = -Wt * Sn + Ry2 * Cs;
			P2[4].Y = -Ry6;
			P1[4] = P2[4];
			P1[4].Y = Ry6;
			P2[41] = P2[4];
			P2[41].X -= Rch;
			P2[41].Z += Rcv;
			P1[41] = P2[41];
			P1[41].Y = P1[4].Y;
			Write3DFACE(strBoxes, P2[3], P2[42], P2[41], P2[4], 1);
			Write3DFACE(strBoxes, P1[3], P1[4], P1[41], P1[42], 8);

			// Point 5 stays at x = Wt and starts the profile at z = Ry8. Points 6 and 7 then curve
			// around radius Rh toward smaller x.
			float Ry7 = Fsa - Fsc;
			float Ry8 = Ry7 + Rh;
			P2[5].X = Wt * Cs + Ry8 * Sn;
			P2[5].Z = -Wt * Sn + Ry8 * Cs;
			P2[5].Y = -Ry6;
			P1[5] = P2[5];
			P1[5].Y = Ry6;
			float Rz = Wt - Rh + Rh * RP30;
			float Rz2 = Ry8 - Rh * RN30;
			P2[6].X = Rz * Cs + Rz2 * Sn;
			P2[6].Z = -Rz * Sn + Rz2 * Cs;
			P2[6].Y = -Ry6;
			P1[6] = P2[6];
			P1[6].Y = Ry6;
			// Pa and Pb repeat a profile point's x at z = Ry2. Each face therefore runs from two
			// consecutive profile points down to that base line.
			Point3d Pa2 = new Point3d();
			Pa2.X = Rz * Cs + Ry2 * Sn;
			Pa2.Z = -Rz * Sn + Ry2 * Cs;
			Pa2.Y = -Ry6;
			Point3d Pa1 = Pa2;
			Pa1.Y = Ry6;
			Write3DFACE(strBoxes, P2[5], P2[4], Pa2, P2[6], 4);
			Write3DFACE(strBoxes, P1[4], P1[5], P1[6], Pa1, 4);

			float Rz3 = Wt - Rh + Rh * RP60;
			float Rz4 = Ry8 - Rh * RN60;
			P2[7].X = Rz3 * Cs + Rz4 * Sn;
			P2[7].Z = -Rz3 * Sn + Rz4 * Cs;
			P2[7].Y = -Ry6;
			P1[7] = P2[7];
			P1[7].Y = Ry6;
			Point3d Pb2 = new Point3d();
			Pb2.X = Rz3 * Cs + Ry2 * Sn;
			Pb2.Z = -Rz3 * Sn + Ry2 * Cs;
			Pb2.Y = -Ry6;
			Point3d Pb1 = Pb2;
			Pb1.Y = Ry6;
			Write3DFACE(strBoxes, P2[6], Pa2, Pb2, P2[7], 5);
			Write3DFACE(strBoxes, P1[6], P1[7], Pb1, Pa1, 10);

			// Each CalcFace1 call is given the next index, a local x and z, Ry6, Ry2, the rotation
			// terms and the four helper points by reference. The two faces after it read that
			// index and the helper points.
			CalcFace1(P2, P1, 8, Wt - Rh, Ry6, Ry7, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[7], Pa2, Pb2, P2[8], 5);
			Write3DFACE(strBoxes, P1[7], P1[8], Pb1, Pa1, 10);

			float Px = Wt - Rph;
			CalcFace1(P2, P1, 9, Px, Ry6, Ry7, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[8], Pa2, Pb2, P2[9], 5);
			Write3DFACE(strBoxes, P1[8], P1[9], Pb1, Pa1, 10);

			// The arguments follow the same pattern as above: straight runs shift x or z, and arc
			// steps add a radius times the 30° or 60° terms. Here Rh2, Rh2a and Rh25 set the small
			// bends along the profile.
			float Pz = Ry7 + Rh2;
			CalcFace1(P2, P1, 10, Px - Rh2 * RN30, Ry6, Pz - Rh2 * RP30, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[9], Pa2, Pb2, P2[10], 5);
			Write3DFACE(strBoxes, P1[9], P1[10], Pb1, Pa1, 10);
			CalcFace1(P2, P1, 11, Px - Rh2 * RN60, Ry6, Pz - Rh2 * RP60, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[10], Pa2, Pb2, P2[11], 5);
			Write3DFACE(strBoxes, P1[10], P1[11], Pb1, Pa1, 10);

			float Qx = Px - (Rh2 + Rh2a);
			float Qz = Ry7 + Sh;
			CalcFace1(P2, P1, 12, Qx + Rh2a * RN60, Ry6, Qz - Rh2a * (1 - RP60), Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[11], Pa2, Pb2, P2[12], 5);
			Write3DFACE(strBoxes, P1[11], P1[12], Pb1, Pa1, 10);
			CalcFace1(P2, P1, 13, Qx + Rh2a * RN30, Ry6, Qz - Rh2a * (1 - RP30), Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[12], Pa2, Pb2, P2[13], 5);
			Write3DFACE(strBoxes, P1[12], P1[13], Pb1, Pa1, 10);
			CalcFace1(P2, P1, 14, Qx, Ry6, Qz, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[13], Pa2, Pb2, P2[14], 5);
			Write3DFACE(strBoxes, P1[13], P1[14], Pb1, Pa1, 10);

			float Sx = Qx - Rpv;
			CalcFace1(P2, P1, 15, Sx, Ry6, Qz, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[14], Pa2, Pb2, P2[15], 5);
			Write3DFACE(strBoxes, P1[14], P1[15], Pb1, Pa1, 10);

			float Sz = Qz + Rh2a;
			CalcFace1(P2, P1, 16, Sx - Rh2a * RN30, Ry6, Sz - Rh2a * RP30, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[15], Pa2, Pb2, P2[16], 5);
			Write3DFACE(strBoxes, P1[15], P1[16], Pb1, Pa1, 10);
			CalcFace1(P2, P1, 17, Sx - Rh2a * RN60, Ry6, Sz - Rh2a * RP60, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[16], Pa2, Pb2, P2[17], 5);
			Write3DFACE(strBoxes, P1[16], P1[17], Pb1, Pa1, 10);

			float Tx = Sx - Rh2a;
			CalcFace1(P2, P1, 18, Tx, Ry6, Sz, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[17], Pa2, Pb2, P2[18], 5);
			Write3DFACE(strBoxes, P1[17], P1[18], Pb1, Pa1, 10);

			float Tz = Qz + Hs;
			float Tz2 = Tz - Rh25;
			CalcFace1(P2, P1, 19, Tx, Ry6, Tz2, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[18], P2[18], P2[19], P2[19], 5);
			Write3DFACE(strBoxes, P1[18], P1[19], P1[19], P1[18], 10);

			float Ux = Tx - Rh25;
			CalcFace1(P2, P1, 20, Ux + Rh25 * RP30, Ry6, Tz2 + Rh25 * RN30, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[19], Pa2, Pb2, P2[20], 5);
			Write3DFACE(strBoxes, P1[19], P1[20], Pb1, Pa1, 10);
			CalcFace1(P2, P1, 21, Ux + Rh25 * RP60, Ry6, Tz2 + Rh25 * RN60, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[20], Pa2, Pb2, P2[21], 5);
			Write3DFACE(strBoxes, P1[20], P1[21], Pb1, Pa1, 10);
			CalcFace1(P2, P1, 22, Ux, Ry6, Tz, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[21], Pa2, Pb2, P2[22], 5);
			Write3DFACE(strBoxes, P1[21], P1[22], Pb1, Pa1, 10);

			float Vx = Ux - Rpr;
			CalcFace1(P2, P1, 23, Vx, Ry6, Tz, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[22], Pa2, Pb2, P2[23], 5);
			Write3DFACE(strBoxes, P1[22], P1[23], Pb1, Pa1, 10);

			float Vz = Tz - Rh25;
			CalcFace1(P2, P1, 24, Vx - Rh25 * RP60, Ry6, Vz + Rh25 * RN60, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[23], Pa2, Pb2, P2[24], 5);
			Write3DFACE(strBoxes, P1[23], P1[24], Pb1, Pa1, 10);
			CalcFace1(P2, P1, 25, Vx - Rh25 * RP30, Ry6, Vz + Rh25 * RN30, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[24], Pa2, Pb2, P2[25], 5);
			Write3DFACE(strBoxes, P1[24], P1[25], Pb1, Pa1, 10);

			float Wx = Vx - Rh25;
			CalcFace1(P2, P1, 26, Wx, Ry6, Vz, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[25], Pa2, Pb2, P2[26], 5);
			Write3DFACE(strBoxes, P1[25], P1[26], Pb1, Pa1, 10);

			float Wz = Tz - Hs;
			float Wz2 = Wz + Rh2a;
			CalcFace1(P2, P1, 27, Wx, Ry6, Wz2, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[26], P2[26], P2[27], P2[27], 5);
			Write3DFACE(strBoxes, P1[26], P1[27], P1[27], P1[26], 10);

			float Xx = Wx - Rh2a;
			CalcFace1(P2, P1, 28, Xx + Rh2a * RN60, Ry6, Wz2 - Rh2a * RP60, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[27], Pa2, Pb2, P2[28], 5);
			Write3DFACE(strBoxes, P1[27], P1[28], Pb1, Pa1, 10);
			CalcFace1(P2, P1, 29, Xx + Rh2a * RN30, Ry6, Wz2 - Rh2a * RP30, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[28], Pa2, Pb2, P2[29], 5);
			Write3DFACE(strBoxes, P1[28], P1[29], Pb1, Pa1, 10);
			CalcFace1(P2, P1, 30, Xx, Ry6, Wz, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[29], Pa2, Pb2, P2[30], 5);
			Write3DFACE(strBoxes, P1[29], P1[30], Pb1, Pa1, 10);

			float Yx = Xx - Rpv;
			CalcFace1(P2, P1, 31, Yx, Ry6, Wz, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[30], Pa2, Pb2, P2[31], 5);
			Write3DFACE(strBoxes, P1[30], P1[31], Pb1, Pa1, 10);

			float Zx = Yx - (Rh2 + Rh2a);
			float Zz = Wz - Sh;
			CalcFace1(P2, P1, 32, Yx - Rh2a * RN30, Ry6, Wz - Rh2a * (1 - RP30), Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[31], Pa2, Pb2, P2[32], 5);
			Write3DFACE(strBoxes, P1[31], P1[32], Pb1, Pa1, 10);
			CalcFace1(P2, P1, 33, Yx - Rh2a * RN60, Ry6, Wz - Rh2a * (1 - RP60), Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[32], Pa2, Pb2, P2[33], 5);
			Write3DFACE(strBoxes, P1[32], P1[33], Pb1, Pa1, 10);

			float Zz2 = Zz + Rh2;
			CalcFace1(P2, P1, 34, Zx + Rh2 * RN60, Ry6, Zz2 - Rh2 * RP60, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[33], Pa2, Pb2, P2[34], 5);
			Write3DFACE(strBoxes, P1[33], P1[34], Pb1, Pa1, 10);
			CalcFace1(P2, P1, 35, Zx + Rh2 * RN30, Ry6, Zz2 - Rh2 * RP30, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[34], Pa2, Pb2, P2[35], 5);
			Write3DFACE(strBoxes, P1[34], P1[35], Pb1, Pa1, 10);
			CalcFace1(P2, P1, 36, Zx, Ry6, Zz, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[35], Pa2, Pb2, P2[36], 5);
			Write3DFACE(strBoxes, P1[35], P1[36], Pb1, Pa1, 10);

			float Ex = Zx - Rph;
			float Ex2 = Ex + Rh;
			CalcFace1(P2, P1, 37, Ex2, Ry6, Zz, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[36], Pa2, Pb2, P2[37], 5);
			Write3DFACE(strBoxes, P1[36], P1[37], Pb1, Pa1, 10);

			float Ez = Zz + Rh;
			CalcFace1(P2, P1, 38, Ex2 - Rh * RP60, Ry6, Ez - Rh * RN60, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[37], Pa2, Pb2, P2[38], 5);
			Write3DFACE(strBoxes, P1[37], P1[38], Pb1, Pa1, 10);
			CalcFace1(P2, P1, 39, Ex2 - Rh * RP30, Ry6, Ez - Rh * RN30, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[38], Pa2, Pb2, P2[39], 5);
			Write3DFACE(strBoxes, P1[38], P1[39], Pb1, Pa1, 10);
			CalcFace1(P2, P1, 40, Ex, Ry6, Ez, Ry2, ref Pa1, ref Pb1, ref Pa2, ref Pb2, Cs, Sn);
			Write3DFACE(strBoxes, P2[39], Pa2, Pb2, P2[40], 5);
			Write3DFACE(strBoxes, P1[39], P1[40], Pb1, Pa1, 10);

			// The faces at indices 0-1 and 44-45 close the ends of the outer band joining the P2
			// and P1 outlines.
			Write3DFACE(strBoxes, P2[0], P2[1], P1[1], P1[0], 2);
			// Runs i from 1 to 43, joining each outline point to the next across both sides. This
			// passes through the early-filled slots 41 to 44.
			for (int i = 1; i <= 43; i++)
				Write3DFACE(strBoxes, P2[i], P2[i + 1], P1[i + 1], P1[i], 10);
			Write3DFACE(strBoxes, P2[45], P1[45], P1[44], P2[44], 4);

			P2 = null;
			P1 = null;
		}
		#endregion
	}
}
