/*
 * Writes loudspeaker cabinets as 3DFACE entities of an ASCII DXF file, and reads DXF files back
 * section by section. Each cabinet method works on speaker N. It takes corners from the shared
 * outline arrays (_boxTopX/_boxTopY, _boxBottomX/_boxBottomY, _xb3/_yb3, _xb4/_yb4) and turns
 * fixed dimensions into model units by dividing by a unit scale. It sends every quad through
 * Write3DFACE to layer strBoxes on the shared writer sw. WriteHeader, WriteEntBegin and WriteEnd
 * give the section records around the faces, so faces go between WriteEntBegin and WriteEnd.
 * Reading runs ReadDXFFile, DetectBinaryDXF, then DXFReadSection for each section; ENTITIES goes
 * to DXFReadEntities and other sections to DXFReadEOS, and the section and entity readers share
 * String, nDataType and a one-record push-back flag through ReadNextSymbol.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;

using LACModel;
using LACUtilities;

namespace ELRITRA
{
	internal partial class DXF : IDisposable
	{
		#region---  METHODS                                                               ---
		#region---  DXF-Writing                                                           ---
		#region---  Write one GSoE-box                                                    ---
		/// <summary>
		/// Emits speaker N's cabinet in the vertical layout, or hands off to WriteS25 when
		/// HorizontalGSoEBoxes is set. Two outlines, F1 and F2, span Z from 0 to Hd. A recessed
		/// opening is pieced into the F1 side from a curved profile that is mirrored about Hd2, and
		/// a strip set back 3/Scale in X closes the opening.
		/// </summary>
		private void WriteS25_GSoE(int N)
		{
			// All constants below are divided by Scale. In feet mode Scale is 12, so 35.8 becomes
			// about 2.983; in meter mode Scale is 12 * M2Ft.
			float Scale = 12.0f;

			if (OptionsMdl.Units == DataUnits.METER)
			{
				Scale *= M2Ft;
			}

			if (ArrayMdl.HorizontalGSoEBoxes)
			{
				WriteS25(N);

				// Without this return the vertical geometry below would be written as well.
				return;
			}

			var Hd = 35.8f / Scale;

			Point3d[] F1 = new Point3d[4];
			Point3d[] F2 = new Point3d[4];

			// In the true branch, F1 takes the top/bottom corners, with indices 0 and 3 at Z 0 and
			// indices 1 and 2 at Hd. The false branch gives F1 the _xb3/_xb4 corners and swaps the
			// Z of those index pairs, so the same face calls below serve both orientations.
			if (ArrayMdl.Speakers[N].Orientation)
			{
				F1[0].X = _boxTopX[N];
				F1[0].Y = _boxTopY[N];
				F1[0].Z = 0;
				// Point3d is copied by value, so raising F1[1].Z leaves F1[0] at Z 0.
				F1[1] = F1[0];
				F1[1].Z = Hd;
				F1[2].X = _boxBottomX[N];
				F1[2].Y = _boxBottomY[N];
				F1[2].Z = Hd;
				F1[3] = F1[2];
				F1[3].Z = 0;
				F2[0].X = _xb3[N];
				F2[0].Y = _yb3[N];
				F2[0].Z = 0;
				F2[1] = F2[0];
				F2[1].Z = Hd;
				F2[2].X = _xb4[N];
				F2[2].Y = _yb4[N];
				F2[2].Z = Hd;
				F2[3] = F2[2];
				F2[3].Z = 0;
			}
			else
			{
				F2[1].X = _boxTopX[N];
				F2[1].Y = _boxTopY[N];
				F2[1].Z = 0;
				F2[0] = F2[1];
				F2[0].Z = Hd;
				F2[3].X = _boxBottomX[N];
				F2[3].Y = _boxBottomY[N];
				F2[3].Z = Hd;
				F2[2] = F2[3];
				F2[2].Z = 0;
				F1[1].X = _xb3[N];
				F1[1].Y = _yb3[N];
				F1[1].Z = 0;
				F1[0] = F1[1];
				F1[0].Z = Hd;
				F1[3].X = _xb4[N];
				F1[3].Y = _yb4[N];
				F1[3].Z = Hd;
				F1[2] = F1[3];
				F1[2].Z = 0;
			}
			// Writes the F2 side and the two planes through F1[1]/F1[2] and F1[0]/F1[3]; the F1
			// side itself is built from the opening pieces below.
			Write3DFACE(strBoxes, F2[0], F2[3], F2[2], F2[1], 0);
			Write3DFACE(strBoxes, F1[1], F2[1], F2[2], F1[2], 0);
			Write3DFACE(strBoxes, F1[0], F1[3], F2[3], F2[0], 0);

			float[] Y =
			{
				0.035f, 0.092f, 0.154f, 0.225f, 0.304f, 0.405f, 0.496f, 0.633f, 0.771f, 0.954f,
				1.137f, 1.319f, 1.456f, 1.592f, 1.683f, 2.093f, 2.229f, 2.367f, 2.444f, 2.526f,
				2.62f, 2.731f
			};
			float[] Z =
			{
				4.941f, 4.648f, 4.355f, 4.064f, 3.776f, 3.464f, 3.224f, 2.919f, 2.661f, 2.372f,
				2.12f, 1.888f, 1.721f, 1.558f, 1.45f, 0.969f, 0.811f, 0.656f, 0.571f, 0.494f,
				0.434f, 0.4f
			};

			// Has one slot more than the table because index 0 holds each curve's start at the
			// outline. A1 and B1 form the upper curve at the Y of F1[1] and F1[2]; A2 and B2 form
			// the lower curve.
			var N1 = Y.Count() + 1;
			Point3d[] A1 = new Point3d[N1];
			Point3d[] A2 = new Point3d[N1];
			Point3d[] B1 = new Point3d[N1];
			Point3d[] B2 = new Point3d[N1];

			float Sign;
			if (ArrayMdl.Speakers[N].Orientation)
			{
				// Half-height of the opening at the outline. It is negative in the false
				// orientation, because there F1[1] sits at Z 0.
				Sign = 5.137f / Scale;
			}
			else
			{
				Sign = -5.137f / Scale;
			}

			// Feet mode, orientation true: Hd2 = 1.4917 and Sign = 0.4281, so A1[0] and B1[0] sit
			// at Z 1.9198 and A2[0] and B2[0] at 1.0636.
			var Hd2 = Hd / 2;
			A1[0] = F1[1];
			A1[0].Z = Hd2 + Sign;
			B1[0] = F1[2];
			B1[0].Z = A1[0].Z;
			A2[0] = A1[0];
			A2[0].Z = Hd2 - Sign;
			B2[0] = B1[0];
			B2[0].Z = A2[0].Z;
			// These two faces fill the F1 side above and below the opening.
			Write3DFACE(strBoxes, F1[2], B1[0], A1[0], F1[1], 0);
			Write3DFACE(strBoxes, F1[0], A2[0], B2[0], F1[3], 0);
			float X;
			// Each step moves the curve in X by the table offset and sets Z to Hd2 ± Z[I]/Scale; Y
			// stays that of index 0. For the first step in feet mode, X = 0.0029 and A1[1].Z =
			// 1.4917 + 0.4118 = 1.9035. Flag 5 hides edges one and three, so only the curves show
			// and the rungs between A and B do not.
			for (var I = 0; I < Y.Count(); I++)
			{
				N1 = I + 1;
				if (ArrayMdl.Speakers[N].Orientation)
				{
					X = Y[I] / Scale;
					Sign = Z[I] / Scale;
				}
				else
				{
					X = -Y[I] / Scale;
					Sign = -Z[I] / Scale;
				}
				A1[N1].X = A1[0].X - X;
				A1[N1].Y = A1[0].Y;
				A1[N1].Z = Hd2 + Sign;
				B1[N1] = A1[N1];
				B1[N1].Y = B1[0].Y;
				Write3DFACE(strBoxes, A1[I], B1[I], B1[N1], A1[N1], 5);
				A2[N1] = A1[N1];
				A2[N1].Z = Hd2 - Sign;
				B2[N1] = A2[N1];
				B2[N1].Y = B2[0].Y;
				Write3DFACE(strBoxes, A2[N1], B2[N1], B2[I], A2[I], 5);
			}

			// Closes the inner end of the opening across the last ring, index 22.
			N1 = Y.Count();
			Write3DFACE(strBoxes, A1[N1], B1[N1], B2[N1], A2[N1], 0);

			// The strip is set back in the same X direction that the curve recedes.
			if (ArrayMdl.Speakers[N].Orientation)
			{
				X = -3 / Scale;
			}
			else
			{
				X = 3 / Scale;
			}
			// Point1..Point8 are shifted value copies of the eight outline corners. The loop below
			// rewrites their Z for each segment, so their values at any moment depend on call
			// order.
			Point3d Point1 = F1[1];
			Point1.X += X;
			Point3d Point2 = A1[0];
			Point2.X += X;
			Point3d Point3 = F1[2];
			Point3.X += X;
			Point3d Point4 = B1[0];
			Point4.X += X;
			Point3d Point5 = F1[0];
			Point5.X += X;
			Point3d Point6 = A2[0];
			Point6.X += X;
			Point3d Point7 = F1[3];
			Point7.X += X;
			Point3d Point8 = B2[0];
			Point8.X += X;

			// Flag 6 hides edges two and three, leaving P1-P2 and P4-P1 visible.
			Write3DFACE(strBoxes, F1[1], A1[0], Point2, Point1, 6);
			Write3DFACE(strBoxes, F1[2], Point3, Point4, B1[0], 6);
			Write3DFACE(strBoxes, F1[0], Point5, Point6, A2[0], 6);
			Write3DFACE(strBoxes, F1[3], B2[0], Point8, Point7, 6);

			// Walls from each curve segment back to the flat plane at the shifted X. Flag 14
			// leaves only the first edge visible, flag 7 only the fourth.
			for (var I = 0; I < Y.Count(); I++)
			{
				N1 = I + 1;
				Point1.Z = A1[I].Z;
				Point2.Z = A1[N1].Z;
				Write3DFACE(strBoxes, A1[I], A1[N1], Point2, Point1, 14);
				Point3.Z = B1[I].Z;
				Point4.Z = B1[N1].Z;
				Write3DFACE(strBoxes, B1[I], Point3, Point4, B1[N1], 7);
				Point5.Z = A2[I].Z;
				Point6.Z = A2[N1].Z;
				Write3DFACE(strBoxes, A2[I], Point5, Point6, A2[N1], 7);
				Point7.Z = B2[I].Z;
				Point8.Z = B2[N1].Z;
				Write3DFACE(strBoxes, B2[I], B2[N1], Point8, Point7, 14);
			}
			// End walls at the last ring, joining the upper and lower curves.
			N1 = Y.Count();
			Point1.Z = A1[N1].Z;
			Point5.Z = A2[N1].Z;
			Write3DFACE(strBoxes, A1[N1], A2[N1], Point5, Point1, 14);
			Point3.Z = B1[N1].Z;
			Point7.Z = B2[N1].Z;
			Write3DFACE(strBoxes, B2[N1], B1[N1], Point3, Point7, 14);

			// The Z values return to the outline corners so that these faces join the shifted
			// plane to F2; flag 1 hides only the first edge.
			Point1.Z = F1[1].Z;
			Point5.Z = F1[0].Z;
			Write3DFACE(strBoxes, Point1, Point5, F2[0], F2[1], 1);
			Point3.Z = F1[2].Z;
			Point7.Z = F1[3].Z;
			Write3DFACE(strBoxes, Point7, Point3, F2[2], F2[3], 1);
		}
		#endregion
		#region---  Write one G28                                                         ---
		/// <summary>
		/// Emits speaker N's cabinet. With HorizontalGSoEBoxes set, boxes stack downward in Z and
		/// the curved opening lies in the X-Y plane. Otherwise it repeats the vertical construction
		/// of WriteS25_GSoE with a taller box of 47.7/Scale and this six-pair profile.
		/// </summary>
		private void WriteG28(int N)
		{
			float Scale = 12.0f;
			if (OptionsMdl.Units == DataUnits.METER)
			{
				Scale *= M2Ft;
			}

			// Six profile pairs, so every curve below has seven points, with index 0 at the
			// outline.
			float[] Y = { 0.048f, 0.182f, 0.403f, 0.66f, 1.093f, 2.0f };
			float[] Z = { 5.772f, 4.889f, 4.025f, 3.186f, 2.381f, 0.706f };

			int I, N2;
			float Rx, Ry;
			float X, Tmp;
			Point3d[] F1;
			Point3d[] F2;
			int N1;
			Point3d[] A1, A2, B1, B2, C1, C2, D1, D2;
			float Zm;
			Point3d Point1, Point2, Point3, Point4, Point5, Point6, Point7, Point8;
			if (ArrayMdl.HorizontalGSoEBoxes)
			{
				// Stack slot: boxes repeat every nSubsNum speakers, each Rx tall with an Ry gap.
				// In feet mode with N2 = 2, Rx = 1.8583 and Ry = 0.01, so the top sits at Z =
				// -3.7367. An nSubsNum of 0 throws DivideByZeroException.
				N2 = N % MappingGSoEMdl.nSubsNum;
				Rx = 22.3f / Scale;
				Ry = 0.12f / Scale;
				F1 = new Point3d[4];
				F2 = new Point3d[4];

				// F1 and F2 are the two long sides. The false branch takes their corners from the
				// opposite ends and swaps which indices carry the upper and lower Z.
				if (ArrayMdl.Speakers[N].Orientation)
				{
					F1[0].X = _boxTopX[N];
					F1[0].Y = _boxTopY[N];
					F1[0].Z = -N2 * (Rx + Ry);
					F1[1] = F1[0];
					F1[1].Z -= Rx;
					F2[0].X = _boxBottomX[N];
					F2[0].Y = _boxBottomY[N];
					F2[0].Z = F1[0].Z;
					F2[1] = F2[0];
					F2[1].Z = F1[1].Z;
					F1[3].X = _xb3[N];
					F1[3].Y = _yb3[N];
					F1[3].Z = F1[0].Z;
					F1[2] = F1[3];
					F1[2].Z = F1[1].Z;
					F2[3].X = _xb4[N];
					F2[3].Y = _yb4[N];
					F2[3].Z = F1[3].Z;
					F2[2] = F2[3];
					F2[2].Z = F1[2].Z;
				}
				else
				{
					F1[1].X = _xb3[N];
					F1[1].Y = _yb3[N];
					F1[1].Z = -N2 * (Rx + Ry);
					F1[0] = F1[1];
					F1[0].Z -= Rx;
					F1[3].X = _boxTopX[N];
					F1[3].Y = _boxTopY[N];
					F1[3].Z = F1[0].Z;
					F1[2] = F1[3];
					F1[2].Z = F1[1].Z;
					F2[0].X = _xb4[N];
					F2[0].Y = _yb4[N];
					F2[0].Z = F1[0].Z;
					F2[1] = F2[0];
					F2[1].Z = F1[1].Z;
					F2[3].X = _boxBottomX[N];
					F2[3].Y = _boxBottomY[N];
					F2[3].Z = F1[3].Z;
					F2[2] = F2[3];
					F2[2].Z = F1[2].Z;
				}
				// Writes both long sides and the face through the _xb3/_xb4 corners; the face
				// between the F1[0]/F2[0] and F1[1]/F2[1] edges carries the opening and is pieced
				// below.
				Write3DFACE(strBoxes, F1[0], F1[1], F1[2], F1[3], 0);
				Write3DFACE(strBoxes, F2[0], F2[3], F2[2], F2[1], 0);
				Write3DFACE(strBoxes, F2[3], F1[3], F1[2], F2[2], 0);

				N1 = Y.Count() + 1;
				A1 = new Point3d[N1];
				A2 = new Point3d[N1];
				B1 = new Point3d[N1];
				B2 = new Point3d[N1];
				// From here Ry is reused as the Y midway between the long sides, and X as the
				// opening's half-width 6.663/Scale at the outline.
				Ry = (F1[0].Y + F2[0].Y) / 2;
				X = 6.663f / Scale;
				A1[0].X = F1[0].X;
				A1[0].Y = Ry + X;
				A1[0].Z = F1[0].Z;
				B1[0].X = F1[1].X;
				B1[0].Y = A1[0].Y;
				B1[0].Z = F1[1].Z;
				Write3DFACE(strBoxes, F1[0], A1[0], B1[0], F1[1], 0);
				Tmp = 0.0f;
				// A1 runs along F1[0].Z and B1 along F1[1].Z. Each point moves in X by the table
				// offset and in Y to Ry + Z[I]/Scale. Flag 10 hides edges two and four, so the two
				// curves show and the rungs do not.
				for (I = 0; I < Y.Count(); I++)
				{
					N1 = I + 1;
					if (ArrayMdl.Speakers[N].Orientation)
					{
						Tmp = Y[I] / Scale;
					}
					else
					{
						Tmp = -Y[I] / Scale;
					}
					A1[N1].X = A1[0].X - Tmp;
					A1[N1].Y = Ry + Z[I] / Scale;
					A1[N1].Z = A1[0].Z;
					B1[N1].X = B1[0].X - Tmp;
					B1[N1].Y = A1[N1].Y;
					B1[N1].Z = B1[0].Z;
					Write3DFACE(strBoxes, A1[I], A1[N1], B1[N1], B1[I], 10);
				}
				// A2 and B2 start as copies of A1 and B1, keeping X and Z; only their Y is
				// mirrored about Ry.
				A1.CopyTo(A2, 0);
				B1.CopyTo(B2, 0);
				A2[0].Y = Ry - X;
				B2[0].Y = A2[0].Y;
				for (I = 0; I < Y.Count(); I++)
				{
					N1 = I + 1;
					A2[N1].Y = Ry - Z[I] / Scale;
					B2[N1].Y = A2[N1].Y;
				}
				Write3DFACE(strBoxes, F2[0], F2[1], B2[0], A2[0], 0);
				for (I = 0; I < Y.Count(); I++)
				{
					N1 = I + 1;
					Write3DFACE(strBoxes, A2[N1], A2[I], B2[I], B2[N1], 10);
				}

				N1 = Y.Count();
				Write3DFACE(strBoxes, A1[N1], A2[N1], B2[N1], B1[N1], 0);

				// This overwrites Tmp, which still holds the last profile offset from the loop.
				if (ArrayMdl.Speakers[N].Orientation)
				{
					Tmp = -3 / Scale;
				}
				else
				{
					Tmp = 3 / Scale;
				}
				// Shifted corner copies for the closing strip. The four edge faces use flags 6 and
				// 12 because their corner order differs: 6 hides edges two and three, 12 hides
				// edges three and four.
				Point1.X = F1[0].X + Tmp;
				Point1.Y = F1[0].Y;
				Point1.Z = F1[0].Z;
				Point2 = Point1;
				Point2.Y = A1[0].Y;
				Point3.X = F2[0].X + Tmp;
				Point3.Y = F2[0].Y;
				Point3.Z = F2[0].Z;
				Point4 = Point3;
				Point4.Y = A2[0].Y;
				Point5.X = F1[1].X + Tmp;
				Point5.Y = F1[1].Y;
				Point5.Z = F1[1].Z;
				Point6 = Point5;
				Point6.Y = B1[0].Y;
				Point7.X = F2[1].X + Tmp;
				Point7.Y = F2[1].Y;
				Point7.Z = F2[1].Z;
				Point8 = Point7;
				Point8.Y = B2[0].Y;

				Write3DFACE(strBoxes, F1[0], Point1, Point2, A1[0], 6);
				Write3DFACE(strBoxes, Point3, F2[0], A2[0], Point4, 12);
				Write3DFACE(strBoxes, Point5, F1[1], B1[0], Point6, 12);
				Write3DFACE(strBoxes, F2[1], Point7, Point8, B2[0], 6);

				// Walls between each curve segment and the shifted plane. Flag 7 leaves only the
				// fourth edge visible, flag 13 only the second.
				for (I = 0; I < Y.Count(); I++)
				{
					N1 = I + 1;
					Point1.Y = A1[I].Y;
					Point2.Y = A1[N1].Y;
					Write3DFACE(strBoxes, A1[I], Point1, Point2, A1[N1], 7);
					Point3.Y = A2[I].Y;
					Point4.Y = A2[N1].Y;
					Write3DFACE(strBoxes, Point3, A2[I], A2[N1], Point4, 13);
					Point5.Y = B1[I].Y;
					Point6.Y = B1[N1].Y;
					Write3DFACE(strBoxes, Point5, B1[I], B1[N1], Point6, 13);
					Point7.Y = B2[I].Y;
					Point8.Y = B2[N1].Y;
					Write3DFACE(strBoxes, B2[I], Point7, Point8, B2[N1], 7);
				}
				N1 = Y.Count();
				Point1.Y = A1[N1].Y;
				Point3.Y = A2[N1].Y;
				Write3DFACE(strBoxes, A1[N1], Point1, Point3, A2[N1], 7);
				Point5.Y = B1[N1].Y;
				Point7.Y = B2[N1].Y;
				Write3DFACE(strBoxes, Point5, B1[N1], B2[N1], Point7, 13);

				// The loop above overwrote the Y of Point1, 3, 5 and 7, so they are reset here.
				// The two flag-4 faces join the shifted plane to the back corners on both Z
				// planes.
				Point1.X = F1[0].X + Tmp;
				Point1.Y = F1[0].Y;
				Point1.Z = F1[0].Z;
				Point3.X = F2[0].X + Tmp;
				Point3.Y = F2[0].Y;
				Point3.Z = F2[0].Z;
				Write3DFACE(strBoxes, F1[3], F2[3], Point3, Point1, 4);
				Point5.X = F1[1].X + Tmp;
				Point5.Y = F1[1].Y;
				Point5.Z = F1[1].Z;
				Point7.X = F2[1].X + Tmp;
				Point7.Y = F2[1].Y;
				Point7.Z = F2[1].Z;
				Write3DFACE(strBoxes, F2[2], F1[2], Point5, Point7, 4);

				return;
			}
			// Vertical layout with box height YY. Ya1/Ya2, Yz/Yd (upper curve) and Yb/Yc (lower
			// curve) take the roles of F1/F2, A1/B1 and A2/B2 in WriteS25_GSoE.
			float YY = 47.7f / Scale;
			Point3d[] Ya1;
			Point3d[] Ya2;
			Point3d[] Yb;
			Point3d[] Yz;
			if (ArrayMdl.Speakers[N].Orientation)
			{
				Ya1 = new Point3d[4];
				Ya2 = new Point3d[4];

				Ya1[0].X = _boxTopX[N];
				Ya1[0].Y = _boxTopY[N];
				Ya1[0].Z = 0;
				Ya1[1] = Ya1[0];
				Ya1[1].Z = YY;
				Ya1[2].X = _boxBottomX[N];
				Ya1[2].Y = _boxBottomY[N];
				Ya1[2].Z = YY;
				Ya1[3] = Ya1[2];
				Ya1[3].Z = 0;
				Ya2[0].X = _xb3[N];
				Ya2[0].Y = _yb3[N];
				Ya2[0].Z = 0;
				Ya2[1] = Ya2[0];
				Ya2[1].Z = YY;
				Ya2[2].X = _xb4[N];
				Ya2[2].Y = _yb4[N];
				Ya2[2].Z = YY;
				Ya2[3] = Ya2[2];
				Ya2[3].Z = 0;
			}
			else
			{
				Ya2 = new Point3d[4];
				Ya1 = new Point3d[4];

				Ya2[1].X = _boxTopX[N];
				Ya2[1].Y = _boxTopY[N];
				Ya2[1].Z = 0;
				Ya2[0] = Ya2[1];
				Ya2[0].Z = YY;
				Ya2[3].X = _boxBottomX[N];
				Ya2[3].Y = _boxBottomY[N];
				Ya2[3].Z = YY;
				Ya2[2] = Ya2[3];
				Ya2[2].Z = 0;
				Ya1[1].X = _xb3[N];
				Ya1[1].Y = _yb3[N];
				Ya1[1].Z = 0;
				Ya1[0] = Ya1[1];
				Ya1[0].Z = YY;
				Ya1[3].X = _xb4[N];
				Ya1[3].Y = _yb4[N];
				Ya1[3].Z = YY;
				Ya1[2] = Ya1[3];
				Ya1[2].Z = 0;
			}
			Write3DFACE(strBoxes, Ya2[0], Ya2[3], Ya2[2], Ya2[1], 0);
			Write3DFACE(strBoxes, Ya1[1], Ya2[1], Ya2[2], Ya1[2], 0);
			Write3DFACE(strBoxes, Ya1[0], Ya1[3], Ya2[3], Ya2[0], 0);

			// The arrays hold 20 entries, but only indices 0 through Y.Count() get written.
			Yz = new Point3d[20];
			Yb = new Point3d[20];
			Point3d[] Yd = new Point3d[20];
			Point3d[] Yc = new Point3d[20];

			float Sign;
			if (ArrayMdl.Speakers[N].Orientation)
			{
				Sign = 6.663f / Scale;
			}
			else
			{
				Sign = -6.663f / Scale;
			}
			// Feet mode: YY = 3.975, Hdd = 1.9875 and Sign = 0.5553, so the opening starts at Z
			// 2.5428 and 1.4322.
			var Hdd = YY / 2.0f;
			Yz[0] = Ya1[1];
			Yz[0].Z = Hdd + Sign;
			Yd[0] = Ya1[2];
			Yd[0].Z = Yz[0].Z;
			Yb[0] = Yz[0];
			Yb[0].Z = Hdd - Sign;
			Yc[0] = Yd[0];
			Yc[0].Z = Yb[0].Z;
			Write3DFACE(strBoxes, Ya1[2], Yd[0], Yz[0], Ya1[1], 0);
			Write3DFACE(strBoxes, Ya1[0], Yb[0], Yc[0], Ya1[3], 0);
			for (I = 0; I < Y.Count(); I++)
			{
				N1 = I + 1;
				if (ArrayMdl.Speakers[N].Orientation)
				{
					X = Y[I] / Scale;
					Zm = Z[I] / Scale;
				}
				else
				{
					X = -Y[I] / Scale;
					Zm = -Z[I] / Scale;
				}
				Yz[N1].X = Yz[0].X - X;
				Yz[N1].Y = Yz[0].Y;
				Yz[N1].Z = Hdd + Zm;
				Yd[N1] = Yz[N1];
				Yd[N1].Y = Yd[0].Y;
				Write3DFACE(strBoxes, Yz[I], Yd[I], Yd[N1], Yz[N1], 5);
				Yb[N1] = Yz[N1];
				Yb[N1].Z = Hdd - Zm;
				Yc[N1] = Yb[N1];
				Yc[N1].Y = Yc[0].Y;
				Write3DFACE(strBoxes, Yb[N1], Yc[N1], Yc[I], Yb[I], 5);
			}

			N1 = Y.Count();
			Write3DFACE(strBoxes, Yz[N1], Yd[N1], Yc[N1], Yb[N1], 0);

			if (ArrayMdl.Speakers[N].Orientation)
			{
				Tmp = -3 / Scale;
			}
			else
			{
				Tmp = 3 / Scale;
			}
			Point1 = Ya1[1];
			Point1.X += Tmp;
			Point2 = Yz[0];
			Point2.X += Tmp;
			Point3 = Ya1[2];
			Point3.X += Tmp;
			Point4 = Yd[0];
			Point4.X += Tmp;
			Point5 = Ya1[0];
			Point5.X += Tmp;
			Point6 = Yb[0];
			Point6.X += Tmp;
			Point7 = Ya1[3];
			Point7.X += Tmp;
			Point8 = Yc[0];
			Point8.X += Tmp;

			Write3DFACE(strBoxes, Ya1[1], Yz[0], Point2, Point1, 6);
			Write3DFACE(strBoxes, Ya1[2], Point3, Point4, Yd[0], 6);
			Write3DFACE(strBoxes, Ya1[0], Point5, Point6, Yb[0], 6);
			Write3DFACE(strBoxes, Ya1[3], Yc[0], Point8, Point7, 6);

			for (I = 0; I < Y.Count(); I++)
			{
				N1 = I + 1;
				Point1.Z = Yz[I].Z;
				Point2.Z = Yz[N1].Z;
				Write3DFACE(strBoxes, Yz[I], Yz[N1], Point2, Point1, 14);

				Point3.Z = Yd[I].Z;
				Point4.Z = Yd[N1].Z;
				Write3DFACE(strBoxes, Yd[I], Point3, Point4, Yd[N1], 7);

				Point5.Z = Yb[I].Z;
				Point6.Z = Yb[N1].Z;
				Write3DFACE(strBoxes, Yb[I], Point5, Point6, Yb[N1], 7);

				Point7.Z = Yc[I].Z;
				Point8.Z = Yc[N1].Z;
				Write3DFACE(strBoxes, Yc[I], Yc[N1], Point8, Point7, 14);
			}

			N1 = Y.Count();
			Point1.Z = Yz[N1].Z;
			Point5.Z = Yb[N1].Z;
			Write3DFACE(strBoxes, Yz[N1], Yb[N1], Point5, Point1, 14);
			Point3.Z = Yd[N1].Z;
			Point7.Z = Yc[N1].Z;
			Write3DFACE(strBoxes, Yc[N1], Yd[N1], Point3, Point7, 14);

			Point1.Z = Ya1[1].Z;
			Point5.Z = Ya1[0].Z;
			Write3DFACE(strBoxes, Point1, Point5, Ya2[0], Ya2[1], 1);
			Point3.Z = Ya1[2].Z;
			Point7.Z = Ya1[3].Z;
			Write3DFACE(strBoxes, Point7, Point3, Ya2[2], Ya2[3], 1);
		}
		#endregion

		#region---  Write one SRXLA                                                       ---
		/// <summary>
		/// Emits a box for speaker N that writes the outline's Y to DXF Z and spans 2*Hs along DXF
		/// Y. An nT of 2 selects width 28.19 and inset 1.12; any other value selects 19.95 and
		/// 1.14, both divided by Scale. Corners Y[2] and Y[4] are the top and bottom corners moved
		/// by Dy along (-cos Ang, sin Ang), with Ang passed to Math.Cos in radians.
		/// </summary>
		private void WriteSRX_LA(int N, int nT)
		{
			float Scale = 12.0f;
			if (OptionsMdl.Units == DataUnits.METER)
			{
				Scale *= M2Ft;
			}
			var Ang = ArrayMdl.Speakers[N].ActualPointingAngle;
			var Wi = 19.95f;
			var Dy = 1.14f / Scale;
			if (nT == 2)
			{
				Wi = 28.19f;
				Dy = 1.12f / Scale;
			}
			// Feet mode with nT 2: Hs = 28.19 / 24 ≈ 1.1746.
			var Hs = Wi / (2.0f * Scale);

			Point3d[] Y = new Point3d[6];
			Point3d[] Z = new Point3d[6];

			Y[0].X = _boxTopX[N];
			Y[0].Z = _boxTopY[N];
			Y[0].Y = Hs;
			Y[1].X = _boxBottomX[N];
			Y[1].Z = _boxBottomY[N];
			Y[1].Y = Hs;
			var cos = (float)Math.Cos(Ang);
			var sin = (float)Math.Sin(Ang);
			Y[2].X = _boxTopX[N] - Dy * cos;
			Y[2].Z = _boxTopY[N] + Dy * sin;
			Y[2].Y = Hs;
			Y[3].X = _xb3[N];
			Y[3].Z = _yb3[N];
			Y[3].Y = Hs;
			Y[4].X = _boxBottomX[N] - Dy * cos;
			Y[4].Z = _boxBottomY[N] + Dy * sin;
			Y[4].Y = Hs;
			Y[5].X = _xb4[N];
			Y[5].Z = _yb4[N];
			Y[5].Y = Hs;

			// Z mirrors Y at -Hs: these are value copies with only the Y field flipped.
			Y.CopyTo(Z, 0);
			for (var I = 0; I < 6; I++)
			{
				Z[I].Y = -Hs;
			}

			// The inset line from index 2 to index 4 splits each side into two quads. Flags 4 and
			// 1 on the +Hs side and 2 and 8 on the -Hs side hide that seam. The last six faces use
			// flag 0 and close the box.
			Write3DFACE(strBoxes, Y[0], Y[1], Y[4], Y[2], 4);
			Write3DFACE(strBoxes, Y[2], Y[4], Y[5], Y[3], 1);
			Write3DFACE(strBoxes, Z[0], Z[2], Z[4], Z[1], 2);
			Write3DFACE(strBoxes, Z[2], Z[3], Z[5], Z[4], 8);
			Write3DFACE(strBoxes, Z[3], Y[3], Y[5], Z[5], 0);
			Write3DFACE(strBoxes, Z[2], Y[2], Y[3], Z[3], 0);
			Write3DFACE(strBoxes, Z[0], Z[2], Y[2], Y[0], 0);
			Write3DFACE(strBoxes, Z[5], Y[5], Y[4], Z[4], 0);
			Write3DFACE(strBoxes, Z[1], Z[4], Y[4], Y[1], 0);
			Write3DFACE(strBoxes, Z[0], Y[0], Y[1], Z[1], 0);
		}
		#endregion
		#region---  Write one SRX                                                         ---
		/// <summary>
		/// Emits a six-faced box for speaker N between Y = +Lmt and -Lmt, writing the outline's Y
		/// to DXF Z as WriteSRX_LA does. Lmt is 0.6025 when the first speaker in the array is
		/// SRX718 or SRX728, else 0.3420. It is multiplied by M2Ft only when Units is FEET.
		/// </summary>
		private void WriteSRX_S(int N)
		{
			var Ang = ArrayMdl.Speakers[N].ActualPointingAngle;
			var Lmt = 0.3420f;
			if (ArrayMdl.Speakers[0].Type == BoxTypes.SRX718 || ArrayMdl.Speakers[0].Type == BoxTypes.SRX728)
			{
				Lmt = 0.6025f;
			}

			if (OptionsMdl.Units == DataUnits.FEET)
			{
				Lmt *= M2Ft;
			}

			Point3d[] Y = new Point3d[4];
			Point3d[] Z = new Point3d[4];

			float cos = (float)Math.Cos(Ang);
			float sin = (float)Math.Sin(Ang);
			// The false branch moves the corner assignment round by two positions, so the face
			// calls below stay the same.
			if (ArrayMdl.Speakers[N].Orientation)
			{
				Y[0].X = _boxTopX[N];
				Y[0].Z = _boxTopY[N];
				Y[0].Y = Lmt;
				Y[1].X = _boxBottomX[N];
				Y[1].Z = _boxBottomY[N];
				Y[1].Y = Lmt;
				Y[2].X = _xb4[N];
				Y[2].Z = _yb4[N];
				Y[2].Y = Lmt;
				Y[3].X = _xb3[N];
				Y[3].Z = _yb3[N];
				Y[3].Y = Lmt;
			}
			else
			{
				Y[2].X = _boxTopX[N];
				Y[2].Z = _boxTopY[N];
				Y[2].Y = Lmt;
				Y[3].X = _boxBottomX[N];
				Y[3].Z = _boxBottomY[N];
				Y[3].Y = Lmt;
				Y[0].X = _xb4[N];
				Y[0].Z = _yb4[N];
				Y[0].Y = Lmt;
				Y[1].X = _xb3[N];
				Y[1].Z = _yb3[N];
				Y[1].Y = Lmt;
			}

			Y.CopyTo(Z, 0);
			for (var I = 0; I < 4; I++)
			{
				Z[I].Y = -Lmt;
			}

			Write3DFACE(strBoxes, Y[0], Y[1], Y[2], Y[3], 0);
			Write3DFACE(strBoxes, Z[0], Z[3], Z[2], Z[1], 0);
			Write3DFACE(strBoxes, Z[3], Y[3], Y[2], Z[2], 0);
			Write3DFACE(strBoxes, Y[0], Z[0], Z[1], Y[1], 0);
			Write3DFACE(strBoxes, Z[0], Y[0], Y[3], Z[3], 0);
			Write3DFACE(strBoxes, Z[1], Z[2], Y[2], Y[1], 0);
		}
		#endregion

		#region---  Write DXF-face                                                        ---
		/// <summary>
		/// Writes one 3DFACE entity as group-code/value line pairs: 8 for the layer, 10-13, 20-23
		/// and 30-33 for the X, Y and Z of the four corners, and 70 for invisible edges. In group
		/// 70, 1 hides P1-P2, 2 hides P2-P3, 4 hides P3-P4 and 8 hides P4-P1. X is shifted by
		/// HorDist and Z by VerDist, Y is written unchanged, and every number is formatted with
		/// Form.
		/// </summary>
		private void Write3DFACE(string strLayer, Point3d P1, Point3d P2, Point3d P3, Point3d P4, int Edge)
		{
			sw.WriteLine("  0");
			sw.WriteLine("3DFACE");
			sw.WriteLine("  8");
			sw.WriteLine(strLayer);
			sw.WriteLine(" 10");
			sw.WriteLine((P1.X + HorDist).ToString(Form));
			sw.WriteLine(" 20");
			sw.WriteLine(P1.Y.ToString(Form));
			sw.WriteLine(" 30");
			sw.WriteLine((P1.Z + VerDist).ToString(Form));
			sw.WriteLine(" 11");
			sw.WriteLine((P2.X + HorDist).ToString(Form));
			sw.WriteLine(" 21");
			sw.WriteLine(P2.Y.ToString(Form));
			sw.WriteLine(" 31");
			sw.WriteLine((P2.Z + VerDist).ToString(Form));
			sw.WriteLine(" 12");
			sw.WriteLine((P3.X + HorDist).ToString(Form));
			sw.WriteLine(" 22");
			sw.WriteLine(P3.Y.ToString(Form));
			sw.WriteLine(" 32");
			sw.WriteLine((P3.Z + VerDist).ToString(Form));
			sw.WriteLine(" 13");
			sw.WriteLine((P4.X + HorDist).ToString(Form));
			sw.WriteLine(" 23");
			sw.WriteLine(P4.Y.ToString(Form));
			sw.WriteLine(" 33");
			sw.WriteLine((P4.Z + VerDist).ToString(Form));
			sw.WriteLine(" 70");
			sw.WriteLine(Edge.ToString(Form));
		}
		#endregion
		#endregion

		#region---  DXF-Writing-Helpers                                                   ---
		/// <summary>
		/// Writes an empty HEADER section. Group codes such as "  0" are padded, which int.Parse in
		/// ReadNextSymbol accepts because it allows surrounding white space.
		/// </summary>
		private void WriteHeader()
		{
			sw.WriteLine("  0");
			sw.WriteLine("SECTION");
			sw.WriteLine("  2");
			sw.WriteLine("HEADER");
			sw.WriteLine("  0");
			sw.WriteLine("ENDSEC");
		}
		/// <summary>
		/// Opens ENTITIES without closing it; the ENDSEC in WriteEnd closes it, so Write3DFACE
		/// calls belong between the two.
		/// </summary>
		private void WriteEntBegin()
		{
			sw.WriteLine("  0");
			sw.WriteLine("SECTION");
			sw.WriteLine("  2");
			sw.WriteLine("ENTITIES");
		}
		private void WriteEnd()
		{
			sw.WriteLine("  0");
			sw.WriteLine("ENDSEC");
			sw.WriteLine("  0");
			sw.WriteLine("EOF");
		}
		#endregion
		#region---  DXF-reading                                                           ---
		/// <summary>
		/// Stores fF in Factor. Fails with an error box if the file cannot be opened, starts with
		/// the binary DXF sentinel, or has broken section structure; a non-numeric group code
		/// surfaces as FormatException and is reported as corruption. Otherwise it reads section by
		/// section until DXFReadSection reports the end, then returns true.
		/// </summary>
		public bool ReadDXFFile(string FileName, float fF)
		{
			this.Factor = fF;
			try
			{
				sr = new StreamReader(FileName);
			}
			catch (Exception X)
			{
				BaseMessageBox.Show(X.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			// DetectBinaryDXF closes sr after consuming the first 22 characters, so a new reader
			// starts again at the beginning.
			DetectBinaryDXF();
			// nFState 0 means all 22 characters matched the binary sentinel.
			if (nFState == 0)
			{
				BaseMessageBox.Show("DXF File is binary", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			sr = new StreamReader(FileName);
			try
			{
				while (true)
				{
					var N = DXFReadSection();
					if (N == 1)
					{
						break;
					}
					if (N == -1)
					{
						BaseMessageBox.Show("DXF File Corrupted", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
						sr.Close();
						return false;
					}
					// DXFReadSection leaves the section name in String. Only ENTITIES is parsed;
					// any other section is skipped to its ENDSEC.
					if (String == "ENTITIES")
					{
						DXFReadEntities();
					}
					else
					{
						DXFReadEOS();
					}
				}
			}
			catch (FormatException)
			{
				BaseMessageBox.Show("DXF File Corrupted", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
				sr.Close();
				return false;
			}

			return true;
		}
		/// <summary>
		/// Sets nFState to 0 only when the first 22 characters equal the binary sentinel, and to 1
		/// when fewer than 22 could be read or any character differs, so a file shorter than 22
		/// characters counts as text.
		/// </summary>
		private void DetectBinaryDXF()
		{
			char[] DXFBinFileHeader = new char[22];
			string sBinFileHeader = "AutoCAD Binary DXF\r\n\x1a\0";

			//--- read first 22 bytes of file and compare with sBinFileHeader ---
			if (sr.Read(DXFBinFileHeader, 0, 22) != 22)
			{
				nFState = 1;
			}
			else
			{
				nFState = 0;
				//--- compare with Id ---
				for (int i = 0; i < 22; i++)
				{
					if (DXFBinFileHeader[i] != sBinFileHeader[i])
					{
						nFState = 1;
						break;
					}
				}
			}
			sr.Close();
		}

		/// <summary>
		/// Returns 1 at end of input or on an EOF record. Returns -1 when the record is not group
		/// 0, when its value is neither SECTION nor EOF, or when SECTION is not followed by group
		/// 2. Otherwise returns 0, with the section name left in String.
		/// </summary>
		private int DXFReadSection()
		{
			var result = ReadNextSymbol();
			if (result == -1)
			{
				return 1;
			}

			if (result != 0)
			{
				return -1;
			}

			if (String == "SECTION")
			{
				result = ReadNextSymbol();
				if (result == -1)
				{
					return 1;
				}

				if (result != 2)
				{
					return -1;
				}
				return 0;
			}

			return String == "EOF" ? 1 : -1;
		}

		/// <summary>
		/// Reads a group-code line and its value line, leaves the value in String and the code in
		/// nDataType, and returns the code. Group 999 pairs are skipped. A missing or empty line,
		/// or one starting with NUL, returns -1. After PushBackSymbol the next call returns the
		/// stored code without reading, and String still holds the pushed value.
		/// </summary>
		private int ReadNextSymbol()
		{
			if (bPushState)
			{
				bPushState = false;
				return nDataType;
			}

			do
			{
				String = sr.ReadLine();
				if (string.IsNullOrEmpty(String) || String[0] == 0)
				{
					return nDataType = -1;
				}

				nDataType = int.Parse(String);

				String = sr.ReadLine();
			} while (nDataType == 999);

			return nDataType;
		}

		/// <summary>
		/// A single flag means only one record can be pushed back.
		/// </summary>
		private void PushBackSymbol()
		{
			bPushState = true;
		}

		/// <summary>
		/// Walks the ENTITIES records, each expected to start with group 0. 3DFACE goes to
		/// Read3DFace and any other entity type to SkipEntity. Stops at ENDSEC, at end of input, or
		/// at a record whose code is not 0.
		/// </summary>
		private void DXFReadEntities()
		{
			while (true)
			{
				var Z = ReadNextSymbol();
				if (Z == -1)
				{
					return;
				}
				if (Z != 0)
				{
					return;
				}
				if (String == "ENDSEC")
				{
					return;
				}
				if (String != "3DFACE")
				{
					SkipEntity();
					continue;
				}

				Read3DFace();
			}
		}
		/// <summary>
		/// Discards records up to and including group 0 ENDSEC, so the next DXFReadSection starts
		/// at the following section; end of input also stops it.
		/// </summary>
		private void DXFReadEOS()
		{
			int N;
			do
			{
				N = ReadNextSymbol();
				if (N == -1)
				{
					return;
				}
			} while (N != 0 || String != "ENDSEC");
		}
		/// <summary>
		/// Reads past the current entity up to the next group 0 record or end of input, then pushes
		/// that record back so DXFReadEntities treats it as the next entity; a pushed -1 makes that
		/// caller return.
		/// </summary>
		private void SkipEntity()
		{
			int N;
			do
			{
				N = ReadNextSymbol();
			} while (N != 0 && N != -1);

			PushBackSymbol();
		}
		#endregion
		#endregion
	}
}
