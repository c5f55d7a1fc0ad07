/*
 * Builds two fixed-size 3D solids as faces and writes them to strBoxes through Write3DFACE.
 * WriteA6_MF and WriteA8_MF each use their own dimensions, and both follow the same steps. Each
 * scales its literal lengths when the units are metric. It then lays out a closed 16-point outline
 * as two chains of eight points, rotates it by the first speaker's ActualPointingAngle into the
 * X-Z plane, and copies it to four Y levels. Side quads close each outline edge in the two outer Y
 * bands, and caps fill between the chains in every plane. Last, a five-point plate is placed from
 * a hole index taken from ConfigMdl. The plate is skipped if that index cannot be parsed.
 * ConfigMdl.bRevTopFrNo shifts the whole outline and chooses the edge the plate is measured from.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;

using LACModel;

namespace ELRITRA
{
	partial class DXF : IDisposable
	{
		/// <summary>
		/// Writes the first solid from fixed dimensions, followed by one plate. It reads
		/// ArrayMdl.Speakers[0], so that collection needs at least one entry.
		/// </summary>
		private void WriteA6_MF()
		{
			// Each length below is a literal multiplied by fScale, so only the unit option changes
			// the size of the output. When fScale stays at 1, the literals are used exactly as
			// written.
			float fScale = 1.0f;			// multiplier to use for units conversion
			if (this.OptionsMdl.Units == DataUnits.Metric)		// if Metric, convert from feet to meters
				fScale *= M2Ft;

			// The angle goes straight into Math.Cos and Math.Sin, so it is taken as radians. Each
			// outline point (x, y) becomes X = x·cos + y·sin and Z = −x·sin + y·cos, a rotation in
			// X-Z. At an angle of 0 this reduces to X = x and Z = y.
			float fPA = ArrayMdl.Speakers[0].ActualPointingAngle;
			float fCOSPA = (float)Math.Cos(fPA);
			float fSINPA = (float)Math.Sin(fPA);

			// Four copies of one outline, differing only in Y: aptPnt at −fL2, aptPntA at −fls2,
			// aptPntS at +fls2 and aptPntF at +fL2. Each index has the same X and Z in all four
			// arrays.
			Point3d[] aptPnt = new Point3d[16];
			Point3d[] aptPntF = new Point3d[16];
			Point3d[] aptPntA = new Point3d[16];
			Point3d[] aptPntS = new Point3d[16];

			// This section defines points for the baffles, mid frames, and grille frames

			float fL = 0.511f * fScale;		// all frames, all baffles

			// fls is fL less 0.028·fScale, which puts each inner plane 0.014·fScale inside its
			// outer plane. With fScale 1, fL2 = 0.2555 and fls2 = 0.2415.
			float fls = fL - 0.028f * fScale;
			float fL2 = fL / 2f;
			float fls2 = fls / 2f;

			// fFrX is the outline's starting x, and through fLFr, fLBa and fRPX it shifts every
			// point and the plate. It is 0 when bRevTopFrNo is true and 0.2145·fScale otherwise.
			float fFrX = 0f;						// Front 
			if (!this.ConfigMdl.bRevTopFrNo)
				fFrX = 0.2145f * fScale;	// Rear 
			float fAD = 0.001f * fScale;		// All
			float fx1 = 0.0636f * fScale;		// Front top, rear bottom
			float fx2 = 0.011f * fScale;		// Front bottom, rear top
			float fBX = 0.516f * fScale;		// mid frame baffle step length

			// These are the two heights at the start of the outline. With fScale 1, fW1 = 0.0646
			// and fW2 = 0.012, and points 0 and 1 sit at these heights at the same x.
			float fW1 = fAD + fx1;
			float fW2 = fAD + fx2;

			// find top inner corner points of the front frame
			aptPnt[0].X = fFrX * fCOSPA + fW1 * fSINPA;
			aptPnt[0].Z = -fFrX * fSINPA + fW1 * fCOSPA;
			aptPnt[0].Y = -fL2;

			// top outer corner
			aptPntF[0] = aptPnt[0];
			aptPntF[0].Y = fL2;

			// bottom outer corner
			aptPntA[0] = aptPnt[0];
			aptPntA[0].Y = -fls2;

			// grille frame corner
			aptPntS[0] = aptPntF[0];
			aptPntS[0].Y = fls2;

			// wrap it a bit; points 2-7 are wrapped points
			// find top inner corner points of the rear frame
			aptPnt[1].X = fFrX * fCOSPA + fW2 * fSINPA;
			aptPnt[1].Z = -fFrX * fSINPA + fW2 * fCOSPA;
			aptPnt[1].Y = -fL2;

			// top outer corner
			aptPntF[1] = aptPnt[1];
			aptPntF[1].Y = fL2;

			// bottom outer corner
			aptPntA[1] = aptPnt[1];
			aptPntA[1].Y = -fls2;
			
			// grille frame corner
			aptPntS[1] = aptPntF[1];
			aptPntS[1].Y = fls2;

			// generate the exterior faces for Frame 0
			this.Write3DFACE(strBoxes, aptPntA[0], aptPnt[0], aptPnt[1], aptPntA[1], 4);
			this.Write3DFACE(strBoxes, aptPntF[0], aptPntS[0], aptPntS[1], aptPntF[1], 4);

			// The 30° and 60° values, converted to radians, give the intermediate points that step
			// each end of the outline by multiples of fx2.
			float fCOS30 = (float)Math.Cos(30f * Math.PI / 180f);
			float fSIN30 = (float)Math.Sin(30f * Math.PI / 180f);
			float fCOS60 = (float)Math.Cos(60f * Math.PI / 180f);
			float fSIN60 = (float)Math.Sin(60f * Math.PI / 180f);

			// fLFr lies fx2 behind fFrX. With fScale 1, point 2's x is fFrX − 0.011 + 0.0095 ≈
			// fFrX − 0.0015, point 4 (cos60) is at fFrX − 0.0055, and point 6 reaches fFrX −
			// 0.011.
			float fLFr = fFrX - fx2;
			float fX = fLFr + fx2 * fCOS30;
			float fY = fW1 + fx2 * fSIN30;

			// Point 2 is rotated with y = fW1. As a result the even chain 0, 2, 4 … 14 keeps y =
			// fW1 along its whole length and changes only in x.
			aptPnt[2].X = fX * fCOSPA + fW1 * fSINPA;
			aptPnt[2].Z = -fX * fSINPA + fW1 * fCOSPA;
			aptPnt[2].Y = aptPnt[0].Y;

			aptPntF[2] = aptPnt[2];
			aptPntF[2].Y = aptPntF[0].Y;

			aptPntA[2] = aptPnt[2];
			aptPntA[2].Y = aptPntA[0].Y;
			
			aptPntS[2] = aptPntF[2];
			aptPntS[2].Y = aptPntS[0].Y;

			// These are the side quads for edge 2–0, in the same two bands as edge 0–1.
			this.Write3DFACE(strBoxes, aptPntA[2], aptPnt[2], aptPnt[0], aptPntA[0], 5);
			this.Write3DFACE(strBoxes, aptPntF[2], aptPntS[2], aptPntS[0], aptPntF[0], 5);

			fX = fX;
			// Point 3 keeps point 2's x and sits fx2·sin30 below fW2, which is 0.012 − 0.0055 =
			// 0.0065 with fScale 1. Point 5 below sits at 0.012 − 0.0095 ≈ 0.0025, and point 7 at
			// fAD = 0.001.
			fY = fW2 - fx2 * fSIN30;

			aptPnt[3].X = fX * fCOSPA + fY * fSINPA;
			aptPnt[3].Z = -fX * fSINPA + fY * fCOSPA;
			aptPnt[3].Y = aptPnt[0].Y;

			aptPntF[3] = aptPnt[3];
			aptPntF[3].Y = aptPntF[0].Y;

			aptPntA[3] = aptPnt[3];
			aptPntA[3].Y = aptPntA[0].Y;
			
			aptPntS[3] = aptPntF[3];
			aptPntS[3].Y = aptPntS[0].Y;

			// Odd-chain edges run 1–3, 3–5, 5–7 and so on, and each is written right after the
			// matching even-chain edge.
			this.Write3DFACE(strBoxes, aptPntA[1], aptPnt[1], aptPnt[3], aptPntA[3], 5);
			this.Write3DFACE(strBoxes, aptPntF[1], aptPntS[1], aptPntS[3], aptPntF[3], 5);

			fX = fLFr;
			float fx = fx2 * fCOS60;
			fX = fX + fx;
			fY = fW1 + fx2 * fSIN60;

			aptPnt[4].X = fX * fCOSPA + fW1 * fSINPA;
			aptPnt[4].Z = -fX * fSINPA + fW1 * fCOSPA;
			aptPnt[4].Y = aptPnt[0].Y;

			aptPntF[4] = aptPnt[4];
			aptPntF[4].Y = aptPntF[0].Y;

			aptPntA[4] = aptPnt[4];
			aptPntA[4].Y = aptPntA[0].Y;
			
			aptPntS[4] = aptPntF[4];
			aptPntS[4].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[4], aptPnt[4], aptPnt[2], aptPntA[2], 5);
			this.Write3DFACE(strBoxes, aptPntF[4], aptPntS[4], aptPntS[2], aptPntF[2], 5);

			fX = fX;
			fY = fW2 - fx2 * fSIN60;

			aptPnt[5].X = fX * fCOSPA + fY * fSINPA;
			aptPnt[5].Z = -fX * fSINPA + fY * fCOSPA;
			aptPnt[5].Y = aptPnt[0].Y;

			aptPntF[5] = aptPnt[5];
			aptPntF[5].Y = aptPntF[0].Y;

			aptPntA[5] = aptPnt[5];
			aptPntA[5].Y = aptPntA[0].Y;
			
			aptPntS[5] = aptPntF[5];
			aptPntS[5].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[3], aptPnt[3], aptPnt[5], aptPntA[5], 5);
			this.Write3DFACE(strBoxes, aptPntF[3], aptPntS[3], aptPntS[5], aptPntF[5], 5);

			// Point 6 ends the stepped run at x = fLFr on y = fW1. Point 7 sits at the same x on y
			// = fAD, the lowest y in this outline.
			aptPnt[6].X = fLFr * fCOSPA + fW1 * fSINPA;
			aptPnt[6].Z = -fLFr * fSINPA + fW1 * fCOSPA;
			aptPnt[6].Y = aptPnt[0].Y;

			aptPntF[6] = aptPnt[6];
			aptPntF[6].Y = aptPntF[0].Y;

			aptPntA[6] = aptPnt[6];
			aptPntA[6].Y = aptPntA[0].Y;
			
			aptPntS[6] = aptPntF[6];
			aptPntS[6].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[6], aptPnt[6], aptPnt[4], aptPntA[4], 5);
			this.Write3DFACE(strBoxes, aptPntF[6], aptPntS[6], aptPntS[4], aptPntF[4], 5);

			fX = fLFr;
			aptPnt[7].X = fX * fCOSPA + fAD * fSINPA;
			aptPnt[7].Z = -fX * fSINPA + fAD * fCOSPA;
			aptPnt[7].Y = aptPnt[0].Y;

			aptPntF[7] = aptPnt[7];
			aptPntF[7].Y = aptPntF[0].Y;

			aptPntA[7] = aptPnt[7];
			aptPntA[7].Y = aptPntA[0].Y;
			
			aptPntS[7] = aptPntF[7];
			aptPntS[7].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[5], aptPnt[5], aptPnt[7], aptPntA[7], 5);
			this.Write3DFACE(strBoxes, aptPntF[5], aptPntS[5], aptPntS[7], aptPntF[7], 5);

			// fLBa is fBX behind fFrX, and fLBf is fx2 ahead of fLBa, so the long straight run
			// goes from fLFr to fLBf. With fFrX = 0 and fScale 1, that run spans −0.011 to −0.505,
			// and fLBa is −0.516.
			float fLBa = fFrX - fBX;
			float fLBf = fLBa + fx2;

			aptPnt[8].X = fLBf * fCOSPA + fW1 * fSINPA;
			aptPnt[8].Z = -fLBf * fSINPA + fW1 * fCOSPA;
			aptPnt[8].Y = aptPnt[0].Y;

			aptPntF[8] = aptPnt[8];
			aptPntF[8].Y = aptPntF[0].Y;

			aptPntA[8] = aptPnt[8];
			aptPntA[8].Y = aptPntA[0].Y;
			
			aptPntS[8] = aptPntF[8];
			aptPntS[8].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[8], aptPnt[8], aptPnt[6], aptPntA[6], 5);
			this.Write3DFACE(strBoxes, aptPntF[8], aptPntS[8], aptPntS[6], aptPntF[6], 5);

			float fLBfX = fLBf;
			float fLBfY = fAD;

			// Point 9 mirrors point 7 at the far end of the straight run, at x = fLBf on y = fAD.
			aptPnt[9].X = fLBfX * fCOSPA + fLBfY * fSINPA;
			aptPnt[9].Z = -fLBfX * fSINPA + fLBfY * fCOSPA;
			aptPnt[9].Y = aptPnt[0].Y;

			aptPntF[9] = aptPnt[9];
			aptPntF[9].Y = aptPntF[0].Y;

			aptPntA[9] = aptPnt[9];
			aptPntA[9].Y = aptPntA[0].Y;
			
			aptPntS[9] = aptPntF[9];
			aptPntS[9].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[7], aptPnt[7], aptPnt[9], aptPntA[9], 5);
			this.Write3DFACE(strBoxes, aptPntF[7], aptPntS[7], aptPntS[9], aptPntF[9], 5);

			// Points 10 and 12 step x back from fLBf by fx2·sin30 and fx2·sin60 (0.0055 and 0.0095
			// with fScale 1) while staying at y = fW1. Point 14 then finishes on fLBa.
			fX = fLBf - fx2 * fSIN30;

			aptPnt[10].X = fX * fCOSPA + fW1 * fSINPA;
			aptPnt[10].Z = -fX * fSINPA + fW1 * fCOSPA;
			aptPnt[10].Y = aptPnt[0].Y;

			aptPntF[10] = aptPnt[10];
			aptPntF[10].Y = aptPntF[0].Y;

			aptPntA[10] = aptPnt[10];
			aptPntA[10].Y = aptPntA[0].Y;
			
			aptPntS[10] = aptPntF[10];
			aptPntS[10].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[10], aptPnt[10], aptPnt[8], aptPntA[8], 5);
			this.Write3DFACE(strBoxes, aptPntF[10], aptPntS[10], aptPntS[8], aptPntF[8], 5);

			// Point 11 uses fY as last set for point 5, which is fW2 − fx2·sin60. That gives the
			// odd chain the same height here as at point 5.
			float fLBfXX = fX;
			float fLBfYX = fY;

			aptPnt[11].X = fLBfXX * fCOSPA + fLBfYX * fSINPA;
			aptPnt[11].Z = -fLBfXX * fSINPA + fLBfYX * fCOSPA;
			aptPnt[11].Y = aptPnt[0].Y;

			aptPntF[11] = aptPnt[11];
			aptPntF[11].Y = aptPntF[0].Y;

			aptPntA[11] = aptPnt[11];
			aptPntA[11].Y = aptPntA[0].Y;
			
			aptPntS[11] = aptPntF[11];
			aptPntS[11].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[9], aptPnt[9], aptPnt[11], aptPntA[11], 5);
			this.Write3DFACE(strBoxes, aptPntF[9], aptPntS[9], aptPntS[11], aptPntF[11], 5);

			// fY is reset to fW2 − fx2·sin30, point 3's height, for point 13. Point 12 itself is
			// still rotated with y = fW1.
			fX = fLBf - fx2 * fSIN60;
			fY = fW2 - fx2 * fSIN30;

			aptPnt[12].X = fX * fCOSPA + fW1 * fSINPA;
			aptPnt[12].Z = -fX * fSINPA + fW1 * fCOSPA;
			aptPnt[12].Y = aptPnt[0].Y;

			aptPntF[12] = aptPnt[12];
			aptPntF[12].Y = aptPntF[0].Y;

			aptPntA[12] = aptPnt[12];
			aptPntA[12].Y = aptPntA[0].Y;
			
			aptPntS[12] = aptPntF[12];
			aptPntS[12].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[12], aptPnt[12], aptPnt[10], aptPntA[10], 5);
			this.Write3DFACE(strBoxes, aptPntF[12], aptPntS[12], aptPntS[10], aptPntF[10], 5);

			float fLBfXXX = fX;
			float fLBfYXXX = fY;

			aptPnt[13].X = fLBfXXX * fCOSPA + fLBfYXXX * fSINPA;
			aptPnt[13].Z = -fLBfXXX * fSINPA + fLBfYXXX * fCOSPA;
			aptPnt[13].Y = aptPnt[0].Y;

			aptPntF[13] = aptPnt[13];
			aptPntF[13].Y = aptPntF[0].Y;

			aptPntA[13] = aptPnt[13];
			aptPntA[13].Y = aptPntA[0].Y;
			
			aptPntS[13] = aptPntF[13];
			aptPntS[13].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[11], aptPnt[11], aptPnt[13], aptPntA[13], 5);
			this.Write3DFACE(strBoxes, aptPntF[11], aptPntS[11], aptPntS[13], aptPntF[13], 5);

			// Points 14 and 15 close the outline at x = fLBa, at y = fW1 and fW2, the same two
			// heights as points 0 and 1.
			float fLBff = fLBa;
			float fLBfwx = fW2;

			aptPnt[14].X = fLBff * fCOSPA + fW1 * fSINPA;
			aptPnt[14].Z = -fLBff * fSINPA + fW1 * fCOSPA;
			aptPnt[14].Y = aptPnt[0].Y;

			aptPntF[14] = aptPnt[14];
			aptPntF[14].Y = aptPntF[0].Y;

			aptPntA[14] = aptPnt[14];
			aptPntA[14].Y = aptPntA[0].Y;
			
			aptPntS[14] = aptPntF[14];
			aptPntS[14].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[14], aptPnt[14], aptPnt[12], aptPntA[12], 5);
			this.Write3DFACE(strBoxes, aptPntF[14], aptPntS[14], aptPntS[12], aptPntF[12], 5);

			fLBfX = fLBff;
			fLBfY = fLBfwx;

			aptPnt[15].X = fLBfX * fCOSPA + fLBfY * fSINPA;
			aptPnt[15].Z = -fLBfX * fSINPA + fLBfY * fCOSPA;
			aptPnt[15].Y = aptPnt[0].Y;

			aptPntF[15] = aptPnt[15];
			aptPntF[15].Y = aptPntF[0].Y;

			aptPntA[15] = aptPnt[15];
			aptPntA[15].Y = aptPntA[0].Y;
			
			aptPntS[15] = aptPntF[15];
			aptPntS[15].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[13], aptPnt[13], aptPnt[15], aptPntA[15], 5);
			this.Write3DFACE(strBoxes, aptPntF[13], aptPntS[13], aptPntS[15], aptPntF[15], 5);

			// These are the side quads for the closing edge 14–15. The last argument here is 4, as
			// on edge 0–1, whereas WriteA8_MF passes 5 on both edges.
			this.Write3DFACE(strBoxes, aptPnt[14], aptPntA[14], aptPntA[15], aptPnt[15], 4);
			this.Write3DFACE(strBoxes, aptPntS[14], aptPntF[14], aptPntF[15], aptPntS[15], 4);

			// Each cap quad joins consecutive rungs (2k, 2k+2, 2k+3, 2k+1) of the two chains, so
			// seven quads cover the area between them in the −fL2 plane. The same seven are
			// written for the −fls2, +fls2 and +fL2 planes. The A and F caps list their corners in
			// the reverse order of the P and S caps.
			this.Write3DFACE(strBoxes, aptPnt[0], aptPnt[2], aptPnt[3], aptPnt[1], 2);
			this.Write3DFACE(strBoxes, aptPnt[2], aptPnt[4], aptPnt[5], aptPnt[3], 10);
			this.Write3DFACE(strBoxes, aptPnt[4], aptPnt[6], aptPnt[7], aptPnt[5], 10);
			this.Write3DFACE(strBoxes, aptPnt[6], aptPnt[8], aptPnt[9], aptPnt[7], 10);	
			this.Write3DFACE(strBoxes, aptPnt[8], aptPnt[10], aptPnt[11], aptPnt[9], 10);
			this.Write3DFACE(strBoxes, aptPnt[10], aptPnt[12], aptPnt[13], aptPnt[11], 10);
			this.Write3DFACE(strBoxes, aptPnt[12], aptPnt[14], aptPnt[15], aptPnt[13], 8);

			this.Write3DFACE(strBoxes, aptPntA[2], aptPntA[0], aptPntA[1], aptPntA[3], 8);
			this.Write3DFACE(strBoxes, aptPntA[4], aptPntA[2], aptPntA[3], aptPntA[5], 10);
			this.Write3DFACE(strBoxes, aptPntA[6], aptPntA[4], aptPntA[5], aptPntA[7], 10);
			this.Write3DFACE(strBoxes, aptPntA[8], aptPntA[6], aptPntA[7], aptPntA[9], 10);
			this.Write3DFACE(strBoxes, aptPntA[10], aptPntA[8], aptPntA[9], aptPntA[11], 10);
			this.Write3DFACE(strBoxes, aptPntA[12], aptPntA[10], aptPntA[11], aptPntA[13], 10);
			this.Write3DFACE(strBoxes, aptPntA[14], aptPntA[12], aptPntA[13], aptPntA[15], 2);

			this.Write3DFACE(strBoxes, aptPntS[0], aptPntS[2], aptPntS[3], aptPntS[1], 2);
			this.Write3DFACE(strBoxes, aptPntS[2], aptPntS[4], aptPntS[5], aptPntS[3], 10);
			this.Write3DFACE(strBoxes, aptPntS[4], aptPntS[6], aptPntS[7], aptPntS[5], 10);
			this.Write3DFACE(strBoxes, aptPntS[6], aptPntS[8], aptPntS[9], aptPntS[7], 10);	
			this.Write3DFACE(strBoxes, aptPntS[8], aptPntS[10], aptPntS[11], aptPntS[9], 10);
			this.Write3DFACE(strBoxes, aptPntS[10], aptPntS[12], aptPntS[13], aptPntS[11], 10);
			this.Write3DFACE(strBoxes, aptPntS[12], aptPntS[14], aptPntS[15], aptPntS[13], 8);

			this.Write3DFACE(strBoxes, aptPntF[2], aptPntF[0], aptPntF[1], aptPntF[3], 8);
			this.Write3DFACE(strBoxes, aptPntF[4], aptPntF[2], aptPntF[3], aptPntF[5], 10);
			this.Write3DFACE(strBoxes, aptPntF[6], aptPntF[4], aptPntF[5], aptPntF[7], 10);
			this.Write3DFACE(strBoxes, aptPntF[8], aptPntF[6], aptPntF[7], aptPntF[9], 10);	
			this.Write3DFACE(strBoxes, aptPntF[10], aptPntF[8], aptPntF[9], aptPntF[11], 10);
			this.Write3DFACE(strBoxes, aptPntF[12], aptPntF[10], aptPntF[11], aptPntF[13], 10);
			this.Write3DFACE(strBoxes, aptPntF[14], aptPntF[12], aptPntF[13], aptPntF[15], 2);

			aptPnt = null;
			aptPntF = null;
			aptPntS = null;
			aptPntA = null;

			// This section defines points for the grille frame bracket plates
			float fTh = 0.0121f * fScale;
			// fTh is the offset of the first hole position and fFT the spacing between positions,
			// both used for fRPX. fT through fA shape the plate outline.
			float fFT = 0.01696f * fScale;
			float fT = 0.0106f * fScale;
			float fH1 = 0.0521f * fScale;
			float fH2 = 0.077f * fScale;
			float fH3 = 0.0186f * fScale;
			float fH4 = 0.0272f * fScale;
			float fA = 0.0292f * fScale;

			Point3d[] aptPnt1 = new Point3d[5];
			Point3d[] aptPnt2 = new Point3d[5];

			// iPoint is used as 1-based: index 1 gives an offset of fTh, and each higher index
			// adds one fFT.
			int iPoint;
			if (ConfigMdl.DualORQuadPoint)
			{
				// When DualORQuadPoint is set, the index comes straight from TFrRPHoleChoice and
				// FindPPnt is not called.
				iPoint = ConfigMdl.TFrRPHoleChoice;
			}
			else
			{
				// FindPPnt is called twice, and only the second return value is parsed. If that
				// value is not an integer, the method returns here, so the outline faces are
				// written but the plate is not.
				ConfigMdl.FindPPnt();
				if (!int.TryParse(ConfigMdl.FindPPnt(), out iPoint))
				{
					return;
				}
			}
			// With bRevTopFrNo true, the plate is measured back from fFrX (then 0); otherwise it
			// is measured forward from fLBa. Example with fScale 1 and iPoint 3: the offset is
			// 0.0121 + 2·0.01696 = 0.04602, giving fRPX = −0.04602, or −0.3015 + 0.04602 =
			// −0.25548.
			float fRPX = fFrX - (fTh + (iPoint - 1) * fFT);
			if (!this.ConfigMdl.bRevTopFrNo)
				fRPX = fLBa + (fTh + (iPoint - 1) * fFT);
			// Only the reference point (fRPX, fW1) is rotated by the pointing angle. The plate
			// offsets are added to the rotated X and Z directly, so the plate's outline keeps one
			// orientation in X-Z for any angle.
			float fRPXRotID = fRPX * fCOSPA + fW1 * fSINPA;
			float fRPZRotID = -fRPX * fSINPA + fW1 * fCOSPA;

			float fRPXPlus = fRPXRotID - fT;
			float fRPZMinus = fRPZRotID - fH1;

			// Plate corners in X-Z: corner 0 is offset (−fT, −fH1) from the rotated reference,
			// corner 1 is fH2 above it, corner 2 is fH3 across from corner 1, corner 3 is at that
			// x and fH4 above corner 0, and corner 4 is fA across from corner 0. aptPnt2 is at Y =
			// −fls2 and aptPnt1 at +fls2.
			aptPnt2[0].X = fRPXPlus;
			aptPnt2[0].Z = fRPZMinus;
			aptPnt2[0].Y = -fls2;

			aptPnt1[0] = aptPnt2[0];
			aptPnt1[0].Y = fls2;

			float fRPX1Plus = fRPXPlus;
			float fRPZ1Minus = fRPZMinus + fH2;

			aptPnt2[1].X = fRPX1Plus;
			aptPnt2[1].Z = fRPZ1Minus;
			aptPnt2[1].Y = -fls2;

			aptPnt1[1] = aptPnt2[1];
			aptPnt1[1].Y = fls2;

			float fRPX2Plus = fRPX1Plus + fH3;
			float fRPZ2Minus = fRPZ1Minus;

			aptPnt2[2].X = fRPX2Plus;
			aptPnt2[2].Z = fRPZ2Minus;
			aptPnt2[2].Y = -fls2;

			aptPnt1[2] = aptPnt2[2];
			aptPnt1[2].Y = fls2;

			float fRPX3Plus = fRPX2Plus;
			float fRPZ3Minus = fRPZMinus + fH4;

			aptPnt2[3].X = fRPX3Plus;
			aptPnt2[3].Z = fRPZ3Minus;
			aptPnt2[3].Y = -fls2;

			aptPnt1[3] = aptPnt2[3];
			aptPnt1[3].Y = fls2;

			float fRPXEnd = fRPXPlus + fA;
			float fRPZEnd = fRPZMinus;

			aptPnt2[4].X = fRPXEnd;
			aptPnt2[4].Z = fRPZEnd;
			aptPnt2[4].Y = -fls2;

			aptPnt1[4] = aptPnt2[4];
			aptPnt1[4].Y = fls2;

			// Five side quads walk the plate outline through edges 1–0, 1–2, 2–3, 3–4 and 4–0,
			// between the two Y planes.
			this.Write3DFACE(strBoxes, aptPnt2[1], aptPnt1[1], aptPnt1[0], aptPnt2[0], 0);
			this.Write3DFACE(strBoxes, aptPnt2[1], aptPnt2[2], aptPnt1[2], aptPnt1[1], 0);
			this.Write3DFACE(strBoxes, aptPnt2[2], aptPnt2[3], aptPnt1[3], aptPnt1[2], 0);
			this.Write3DFACE(strBoxes, aptPnt2[3], aptPnt2[4], aptPnt1[4], aptPnt1[3], 0);
			this.Write3DFACE(strBoxes, aptPnt2[4], aptPnt2[0], aptPnt1[0], aptPnt1[4], 0);

			// Each end cap is one quad over corners 0, 1, 2 and 3. The corners are listed in
			// opposite order on the −fls2 and +fls2 planes.
			this.Write3DFACE(strBoxes, aptPnt2[0], aptPnt2[3], aptPnt2[2], aptPnt2[1], 0);
			this.Write3DFACE(strBoxes, aptPnt1[0], aptPnt1[1], aptPnt1[2], aptPnt1[3], 0);

			aptPnt1 = null;
			aptPnt2 = null;
		}

		/// <summary>
		/// Writes the second solid using the same construction as WriteA6_MF, with a longer extent,
		/// fAD as the shifting start x, and both ends of the outline stepped in y as well as in x.
		/// It also reads ArrayMdl.Speakers[0].
		/// </summary>
		private void WriteA8_MF()
		{
			float fScale = 1.0f;			// multiplier to use for units conversion
			if (this.OptionsMdl.Units == DataUnits.Metric)		// if Metric, convert from feet to meters
				fScale *= M2Ft;

			float fPA = ArrayMdl.Speakers[0].ActualPointingAngle;
			float fCOSPA = (float)Math.Cos(fPA);
			float fSINPA = (float)Math.Sin(fPA);

			Point3d[] aptPnt = new Point3d[16];
			Point3d[] aptPntF = new Point3d[16];
			Point3d[] aptPntA = new Point3d[16];
			Point3d[] aptPntS = new Point3d[16];

			// This section defines points for the baffles, mid frames, and grille frames

			float fL = 0.7332f * fScale;	// all frames, all baffles

			// With fScale 1, fL2 = 0.3666 and fls2 = 0.3526, so the inner planes are again
			// 0.014·fScale inside the outer ones.
			float fls = fL - 0.028f * fScale;
			float fL2 = fL / 2f;
			float fls2 = fls / 2f;

			// fAD is the outline's starting x: 0.001·fScale when bRevTopFrNo is true and
			// 0.1862·fScale otherwise. Through fLFr, fLBa and fRPX it moves every point and the
			// plate.
			float fAD = 0.001f * fScale;		// Front 
			if (!this.ConfigMdl.bRevTopFrNo)
				fAD = 0.1862f * fScale;		// Rear 
			float fW = 0.0051f * fScale;		// All
			float fx1 = 0.078f * fScale;		// Front top, rear bottom
			float fx2 = 0.011f * fScale;		// Front bottom, rear top
			float fBX = 0.565f * fScale;		// mid frame baffle step length

			// With fScale 1, fW1 = 0.0831, fW2 = 0.0721, fW3 = 0.0161 and the base height fW =
			// 0.0051. Points 0 and 1 start at fW2 and fW3, and the chains reach fW1 and fW only
			// after the stepped points.
			float fW1 = fW + fx1;
			float fW2 = fW1 - fx2;
			float fW3 = fW + fx2;

			// find top inner corner points of the front frame
			aptPnt[0].X = fAD * fCOSPA + fW2 * fSINPA;
			aptPnt[0].Z = -fAD * fSINPA + fW2 * fCOSPA;
			aptPnt[0].Y = -fL2;

			// top outer corner
			aptPntF[0] = aptPnt[0];
			aptPntF[0].Y = fL2;

			// bottom outer corner
			aptPntA[0] = aptPnt[0];
			aptPntA[0].Y = -fls2;

			// grille frame corner
			aptPntS[0] = aptPntF[0];
			aptPntS[0].Y = fls2;

			// wrap it a bit; points 2-7 are wrapped points
			// find top inner corner points of the rear frame
			aptPnt[1].X = fAD * fCOSPA + fW3 * fSINPA;
			aptPnt[1].Z = -fAD * fSINPA + fW3 * fCOSPA;
			aptPnt[1].Y = -fL2;

			// top outer corner
			aptPntF[1] = aptPnt[1];
			aptPntF[1].Y = fL2;

			// bottom outer corner
			aptPntA[1] = aptPnt[1];
			aptPntA[1].Y = -fls2;
			
			// grille frame corner
			aptPntS[1] = aptPntF[1];
			aptPntS[1].Y = fls2;

			// generate the exterior faces for Frame 0
			this.Write3DFACE(strBoxes, aptPntA[0], aptPnt[0], aptPnt[1], aptPntA[1], 5);
			this.Write3DFACE(strBoxes, aptPntF[0], aptPntS[0], aptPntS[1], aptPntF[1], 5);

			float fCOS30 = (float)Math.Cos(30f * Math.PI / 180f);
			float fSIN30 = (float)Math.Sin(30f * Math.PI / 180f);
			float fCOS60 = (float)Math.Cos(60f * Math.PI / 180f);
			float fSIN60 = (float)Math.Sin(60f * Math.PI / 180f);

			// Points 2 and 4 are rotated with the fY computed here, so the upper chain rises from
			// fW2 toward fW1. With fScale 1, point 2 is at y = 0.0721 + 0.0055 = 0.0776 and point
			// 4 at ≈ 0.0816, before point 6 reaches 0.0831.
			float fLFr = fAD - fx2;
			float fX = fLFr + fx2 * fCOS30;
			float fY = fW2 + fx2 * fSIN30;

			aptPnt[2].X = fX * fCOSPA + fY * fSINPA;
			aptPnt[2].Z = -fX * fSINPA + fY * fCOSPA;
			aptPnt[2].Y = aptPnt[0].Y;

			aptPntF[2] = aptPnt[2];
			aptPntF[2].Y = aptPntF[0].Y;

			aptPntA[2] = aptPnt[2];
			aptPntA[2].Y = aptPntA[0].Y;
			
			aptPntS[2] = aptPntF[2];
			aptPntS[2].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[2], aptPnt[2], aptPnt[0], aptPntA[0], 5);
			this.Write3DFACE(strBoxes, aptPntF[2], aptPntS[2], aptPntS[0], aptPntF[0], 5);

			fX = fX;
			// Point 3 sits fx2·sin30 below fW3 (0.0161 − 0.0055 = 0.0106 with fScale 1), and point
			// 5 sits fx2·sin60 below it (≈ 0.0066). Point 7 then reaches fW = 0.0051.
			fY = fW3 - fx2 * fSIN30;

			aptPnt[3].X = fX * fCOSPA + fY * fSINPA;
			aptPnt[3].Z = -fX * fSINPA + fY * fCOSPA;
			aptPnt[3].Y = aptPnt[0].Y;

			aptPntF[3] = aptPnt[3];
			aptPntF[3].Y = aptPntF[0].Y;

			aptPntA[3] = aptPnt[3];
			aptPntA[3].Y = aptPntA[0].Y;
			
			aptPntS[3] = aptPntF[3];
			aptPntS[3].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[1], aptPnt[1], aptPnt[3], aptPntA[3], 5);
			this.Write3DFACE(strBoxes, aptPntF[1], aptPntS[1], aptPntS[3], aptPntF[3], 5);

			fX = fLFr;
			float fx = fx2 * fCOS60;
			fX = fX + fx;
			fY = fW2 + fx2 * fSIN60;

			aptPnt[4].X = fX * fCOSPA + fY * fSINPA;
			aptPnt[4].Z = -fX * fSINPA + fY * fCOSPA;
			aptPnt[4].Y = aptPnt[0].Y;

			aptPntF[4] = aptPnt[4];
			aptPntF[4].Y = aptPntF[0].Y;

			aptPntA[4] = aptPnt[4];
			aptPntA[4].Y = aptPntA[0].Y;
			
			aptPntS[4] = aptPntF[4];
			aptPntS[4].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[4], aptPnt[4], aptPnt[2], aptPntA[2], 5);
			this.Write3DFACE(strBoxes, aptPntF[4], aptPntS[4], aptPntS[2], aptPntF[2], 5);

			fX = fX;
			fY = fW3 - fx2 * fSIN60;

			aptPnt[5].X = fX * fCOSPA + fY * fSINPA;
			aptPnt[5].Z = -fX * fSINPA + fY * fCOSPA;
			aptPnt[5].Y = aptPnt[0].Y;

			aptPntF[5] = aptPnt[5];
			aptPntF[5].Y = aptPntF[0].Y;

			aptPntA[5] = aptPnt[5];
			aptPntA[5].Y = aptPntA[0].Y;
			
			aptPntS[5] = aptPntF[5];
			aptPntS[5].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[3], aptPnt[3], aptPnt[5], aptPntA[5], 5);
			this.Write3DFACE(strBoxes, aptPntF[3], aptPntS[3], aptPntS[5], aptPntF[5], 5);

			// Point 6 is at (fLFr, fW1) and point 7 at (fLFr, fW). They are the ends of the two
			// chains before the straight run.
			aptPnt[6].X = fLFr * fCOSPA + fW1 * fSINPA;
			aptPnt[6].Z = -fLFr * fSINPA + fW1 * fCOSPA;
			aptPnt[6].Y = aptPnt[0].Y;

			aptPntF[6] = aptPnt[6];
			aptPntF[6].Y = aptPntF[0].Y;

			aptPntA[6] = aptPnt[6];
			aptPntA[6].Y = aptPntA[0].Y;
			
			aptPntS[6] = aptPntF[6];
			aptPntS[6].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[6], aptPnt[6], aptPnt[4], aptPntA[4], 5);
			this.Write3DFACE(strBoxes, aptPntF[6], aptPntS[6], aptPntS[4], aptPntF[4], 5);

			fX = fLFr;
			aptPnt[7].X = fX * fCOSPA + fW * fSINPA;
			aptPnt[7].Z = -fX * fSINPA + fW * fCOSPA;
			aptPnt[7].Y = aptPnt[0].Y;

			aptPntF[7] = aptPnt[7];
			aptPntF[7].Y = aptPntF[0].Y;

			aptPntA[7] = aptPnt[7];
			aptPntA[7].Y = aptPntA[0].Y;
			
			aptPntS[7] = aptPntF[7];
			aptPntS[7].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[5], aptPnt[5], aptPnt[7], aptPntA[7], 5);
			this.Write3DFACE(strBoxes, aptPntF[5], aptPntS[5], aptPntS[7], aptPntF[7], 5);

			// fLBa is fBX behind fAD, and fLBf is fx2 ahead of fLBa. With fAD = 0.001 and fScale
			// 1, fLBa = −0.564 and fLBf = −0.553.
			float fLBa = fAD - fBX;
			float fLBf = fLBa + fx2;

			aptPnt[8].X = fLBf * fCOSPA + fW1 * fSINPA;
			aptPnt[8].Z = -fLBf * fSINPA + fW1 * fCOSPA;
			aptPnt[8].Y = aptPnt[0].Y;

			aptPntF[8] = aptPnt[8];
			aptPntF[8].Y = aptPntF[0].Y;

			aptPntA[8] = aptPnt[8];
			aptPntA[8].Y = aptPntA[0].Y;
			
			aptPntS[8] = aptPntF[8];
			aptPntS[8].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[8], aptPnt[8], aptPnt[6], aptPntA[6], 5);
			this.Write3DFACE(strBoxes, aptPntF[8], aptPntS[8], aptPntS[6], aptPntF[6], 5);

			float fLBfX = fLBf;
			float fLBfY = fW;

			aptPnt[9].X = fLBfX * fCOSPA + fLBfY * fSINPA;
			aptPnt[9].Z = -fLBfX * fSINPA + fLBfY * fCOSPA;
			aptPnt[9].Y = aptPnt[0].Y;

			aptPntF[9] = aptPnt[9];
			aptPntF[9].Y = aptPntF[0].Y;

			aptPntA[9] = aptPnt[9];
			aptPntA[9].Y = aptPntA[0].Y;
			
			aptPntS[9] = aptPntF[9];
			aptPntS[9].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[7], aptPnt[7], aptPnt[9], aptPntA[9], 5);
			this.Write3DFACE(strBoxes, aptPntF[7], aptPntS[7], aptPntS[9], aptPntF[9], 5);

			// Points 10 to 13 mirror points 4, 5, 2 and 3 about the straight run. Points 10 and 11
			// use the 60° heights with x 0.0055 behind fLBf, and points 12 and 13 use the 30°
			// heights with x 0.0095 behind it (fScale 1).
			fX = fLBf - fx2 * fSIN30;
			fY = fW2 + fx2 * fSIN60;

			aptPnt[10].X = fX * fCOSPA + fY * fSINPA;
			aptPnt[10].Z = -fX * fSINPA + fY * fCOSPA;
			aptPnt[10].Y = aptPnt[0].Y;

			aptPntF[10] = aptPnt[10];
			aptPntF[10].Y = aptPntF[0].Y;

			aptPntA[10] = aptPnt[10];
			aptPntA[10].Y = aptPntA[0].Y;
			
			aptPntS[10] = aptPntF[10];
			aptPntS[10].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[10], aptPnt[10], aptPnt[8], aptPntA[8], 5);
			this.Write3DFACE(strBoxes, aptPntF[10], aptPntS[10], aptPntS[8], aptPntF[8], 5);

			float fLBfXX = fX;
			float fLBfYX = fW3 - fx2 * fSIN60;

			aptPnt[11].X = fLBfXX * fCOSPA + fLBfYX * fSINPA;
			aptPnt[11].Z = -fLBfXX * fSINPA + fLBfYX * fCOSPA;
			aptPnt[11].Y = aptPnt[0].Y;

			aptPntF[11] = aptPnt[11];
			aptPntF[11].Y = aptPntF[0].Y;

			aptPntA[11] = aptPnt[11];
			aptPntA[11].Y = aptPntA[0].Y;
			
			aptPntS[11] = aptPntF[11];
			aptPntS[11].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[9], aptPnt[9], aptPnt[11], aptPntA[11], 5);
			this.Write3DFACE(strBoxes, aptPntF[9], aptPntS[9], aptPntS[11], aptPntF[11], 5);

			fX = fLBf - fx2 * fSIN60;
			fY = fW2 + fx2 * fSIN30;

			aptPnt[12].X = fX * fCOSPA + fY * fSINPA;
			aptPnt[12].Z = -fX * fSINPA + fY * fCOSPA;
			aptPnt[12].Y = aptPnt[0].Y;

			aptPntF[12] = aptPnt[12];
			aptPntF[12].Y = aptPntF[0].Y;

			aptPntA[12] = aptPnt[12];
			aptPntA[12].Y = aptPntA[0].Y;
			
			aptPntS[12] = aptPntF[12];
			aptPntS[12].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[12], aptPnt[12], aptPnt[10], aptPntA[10], 5);
			this.Write3DFACE(strBoxes, aptPntF[12], aptPntS[12], aptPntS[10], aptPntF[10], 5);

			float fLBfXXX = fX;
			float fLBfYXXX = fW3 - fx2 * fSIN30;

			aptPnt[13].X = fLBfXXX * fCOSPA + fLBfYXXX * fSINPA;
			aptPnt[13].Z = -fLBfXXX * fSINPA + fLBfYXXX * fCOSPA;
			aptPnt[13].Y = aptPnt[0].Y;

			aptPntF[13] = aptPnt[13];
			aptPntF[13].Y = aptPntF[0].Y;

			aptPntA[13] = aptPnt[13];
			aptPntA[13].Y = aptPntA[0].Y;
			
			aptPntS[13] = aptPntF[13];
			aptPntS[13].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[11], aptPnt[11], aptPnt[13], aptPntA[13], 5);
			this.Write3DFACE(strBoxes, aptPntF[11], aptPntS[11], aptPntS[13], aptPntF[13], 5);

			// Points 14 and 15 end the outline at x = fLBa on y = fW2 and fW3, matching the
			// heights of points 0 and 1.
			float fLBff = fLBa;
			float fLBfwx = fW3;

			aptPnt[14].X = fLBff * fCOSPA + fW2 * fSINPA;
			aptPnt[14].Z = -fLBff * fSINPA + fW2 * fCOSPA;
			aptPnt[14].Y = aptPnt[0].Y;

			aptPntF[14] = aptPnt[14];
			aptPntF[14].Y = aptPntF[0].Y;

			aptPntA[14] = aptPnt[14];
			aptPntA[14].Y = aptPntA[0].Y;
			
			aptPntS[14] = aptPntF[14];
			aptPntS[14].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[14], aptPnt[14], aptPnt[12], aptPntA[12], 5);
			this.Write3DFACE(strBoxes, aptPntF[14], aptPntS[14], aptPntS[12], aptPntF[12], 5);

			fLBfX = fLBff;
			fLBfY = fLBfwx;

			aptPnt[15].X = fLBfX * fCOSPA + fLBfY * fSINPA;
			aptPnt[15].Z = -fLBfX * fSINPA + fLBfY * fCOSPA;
			aptPnt[15].Y = aptPnt[0].Y;

			aptPntF[15] = aptPnt[15];
			aptPntF[15].Y = aptPntF[0].Y;

			aptPntA[15] = aptPnt[15];
			aptPntA[15].Y = aptPntA[0].Y;
			
			aptPntS[15] = aptPntF[15];
			aptPntS[15].Y = aptPntS[0].Y;

			this.Write3DFACE(strBoxes, aptPntA[13], aptPnt[13], aptPnt[15], aptPntA[15], 5);
			this.Write3DFACE(strBoxes, aptPntF[13], aptPntS[13], aptPntS[15], aptPntF[15], 5);

			// Closing edge 14–15. Together with edge 0–1, it completes the outline in both outer
			// bands.
			this.Write3DFACE(strBoxes, aptPnt[14], aptPntA[14], aptPntA[15], aptPnt[15], 5);
			this.Write3DFACE(strBoxes, aptPntS[14], aptPntF[14], aptPntF[15], aptPntS[15], 5);

			// Caps over the rungs between the two chains in all four Y planes, with the same
			// corner orders as in WriteA6_MF.
			this.Write3DFACE(strBoxes, aptPnt[0], aptPnt[2], aptPnt[3], aptPnt[1], 2);
			this.Write3DFACE(strBoxes, aptPnt[2], aptPnt[4], aptPnt[5], aptPnt[3], 10);
			this.Write3DFACE(strBoxes, aptPnt[4], aptPnt[6], aptPnt[7], aptPnt[5], 10);
			this.Write3DFACE(strBoxes, aptPnt[6], aptPnt[8], aptPnt[9], aptPnt[7], 10);	
			this.Write3DFACE(strBoxes, aptPnt[8], aptPnt[10], aptPnt[11], aptPnt[9], 10);
			this.Write3DFACE(strBoxes, aptPnt[10], aptPnt[12], aptPnt[13], aptPnt[11], 10);
			this.Write3DFACE(strBoxes, aptPnt[12], aptPnt[14], aptPnt[15], aptPnt[13], 8);

			this.Write3DFACE(strBoxes, aptPntA[2], aptPntA[0], aptPntA[1], aptPntA[3], 8);
			this.Write3DFACE(strBoxes, aptPntA[4], aptPntA[2], aptPntA[3], aptPntA[5], 10);
			this.Write3DFACE(strBoxes, aptPntA[6], aptPntA[4], aptPntA[5], aptPntA[7], 10);
			this.Write3DFACE(strBoxes, aptPntA[8], aptPntA[6], aptPntA[7], aptPntA[9], 10);
			this.Write3DFACE(strBoxes, aptPntA[10], aptPntA[8], aptPntA[9], aptPntA[11], 10);
			this.Write3DFACE(strBoxes, aptPntA[12], aptPntA[10], aptPntA[11], aptPntA[13], 10);
			this.Write3DFACE(strBoxes, aptPntA[14], aptPntA[12], aptPntA[13], aptPntA[15], 2);

			this.Write3DFACE(strBoxes, aptPntS[0], aptPntS[2], aptPntS[3], aptPntS[1], 2);
			this.Write3DFACE(strBoxes, aptPntS[2], aptPntS[4], aptPntS[5], aptPntS[3], 10);
			this.Write3DFACE(strBoxes, aptPntS[4], aptPntS[6], aptPntS[7], aptPntS[5], 10);
			this.Write3DFACE(strBoxes, aptPntS[6], aptPntS[8], aptPntS[9], aptPntS[7], 10);	
			this.Write3DFACE(strBoxes, aptPntS[8], aptPntS[10], aptPntS[11], aptPntS[9], 10);
			this.Write3DFACE(strBoxes, aptPntS[10], aptPntS[12], aptPntS[13], aptPntS[11], 10);
			this.Write3DFACE(strBoxes, aptPntS[12], aptPntS[14], aptPntS[15], aptPntS[13], 8);

			this.Write3DFACE(strBoxes, aptPntF[2], aptPntF[0], aptPntF[1], aptPntF[3], 8);
			this.Write3DFACE(strBoxes, aptPntF[4], aptPntF[2], aptPntF[3], aptPntF[5], 10);
			this.Write3DFACE(strBoxes, aptPntF[6], aptPntF[4], aptPntF[5], aptPntF[7], 10);
			this.Write3DFACE(strBoxes, aptPntF[8], aptPntF[6], aptPntF[7], aptPntF[9], 10);	
			this.Write3DFACE(strBoxes, aptPntF[10], aptPntF[8], aptPntF[9], aptPntF[11], 10);
			this.Write3DFACE(strBoxes, aptPntF[12], aptPntF[10], aptPntF[11], aptPntF[13], 10);
			this.Write3DFACE(strBoxes, aptPntF[14], aptPntF[12], aptPntF[13], aptPntF[15], 2);

			aptPnt = null;
			aptPntF = null;
			aptPntS = null;
			aptPntA = null;
			
			// This section defines points for the grille frame bracket plates
			float fTh = 0.0169f * fScale;
			// fTh and fFT are larger here (0.0169 and 0.0253), so hole positions are spaced
			// further apart than in WriteA6_MF. The outline sizes fT through fA are the same.
			float fFT = 0.0253f * fScale;
			float fT = 0.0106f * fScale;
			float fH1 = 0.0521f * fScale;
			float fH2 = 0.077f * fScale;
			float fH3 = 0.0186f * fScale;
			float fH4 = 0.0272f * fScale;
			float fA = 0.0292f * fScale;

			Point3d[] aptPnt1 = new Point3d[5];
			Point3d[] aptPnt2 = new Point3d[5];

			// There is no DualORQuadPoint branch here: the index always comes from the second
			// FindPPnt call. A non-integer result returns after the outline faces are already
			// written.
			int iPoint;
			ConfigMdl.FindPPnt();
			if (!int.TryParse(ConfigMdl.FindPPnt(), out iPoint))
			{
				return;
			}

			// Example with fScale 1 and iPoint 2: if bRevTopFrNo is true, fRPX = 0.001 − 0.0422 =
			// −0.0412. Otherwise fLBa = −0.3788 and fRPX = −0.3788 + 0.0422 = −0.3366.
			float fRPX = fAD - (fTh + (iPoint - 1) * fFT);
			if (!this.ConfigMdl.bRevTopFrNo)
				fRPX = fLBa + (fTh + (iPoint - 1) * fFT);
			// The reference uses y = fW1, the highest point of this outline. The plate offsets
			// below are added after the rotation, as in WriteA6_MF.
			float fRPXRotID = fRPX * fCOSPA + fW1 * fSINPA;
			float fRPZRotID = -fRPX * fSINPA + fW1 * fCOSPA;

			float fRPXPlus = fRPXRotID - fT;
			float fRPZMinus = fRPZRotID - fH1;

			aptPnt2[0].X = fRPXPlus;
			aptPnt2[0].Z = fRPZMinus;
			aptPnt2[0].Y = -fls2;

			aptPnt1[0] = aptPnt2[0];
			aptPnt1[0].Y = fls2;

			float fRPX1Plus = fRPXPlus;
			float fRPZ1Minus = fRPZMinus + fH2;

			aptPnt2[1].X = fRPX1Plus;
			aptPnt2[1].Z = fRPZ1Minus;
			aptPnt2[1].Y = -fls2;

			aptPnt1[1] = aptPnt2[1];
			aptPnt1[1].Y = fls2;

			float fRPX2Plus = fRPX1Plus + fH3;
			float fRPZ2Minus = fRPZ1Minus;

			aptPnt2[2].X = fRPX2Plus;
			aptPnt2[2].Z = fRPZ2Minus;
			aptPnt2[2].Y = -fls2;

			aptPnt1[2] = aptPnt2[2];
			aptPnt1[2].Y = fls2;

			float fRPX3Plus = fRPX2Plus;
			float fRPZ3Minus = fRPZMinus + fH4;

			aptPnt2[3].X = fRPX3Plus;
			aptPnt2[3].Z = fRPZ3Minus;
			aptPnt2[3].Y = -fls2;

			aptPnt1[3] = aptPnt2[3];
			aptPnt1[3].Y = fls2;

			float fRPXEnd = fRPXPlus + fA;
			float fRPZEnd = fRPZMinus;

			aptPnt2[4].X = fRPXEnd;
			aptPnt2[4].Z = fRPZEnd;
			aptPnt2[4].Y = -fls2;

			aptPnt1[4] = aptPnt2[4];
			aptPnt1[4].Y = fls2;

			// These are the same five side quads and two end caps as in WriteA6_MF, spanning Y =
			// −fls2 to +fls2.
			this.Write3DFACE(strBoxes, aptPnt2[1], aptPnt1[1], aptPnt1[0], aptPnt2[0], 0);
			this.Write3DFACE(strBoxes, aptPnt2[1], aptPnt2[2], aptPnt1[2], aptPnt1[1], 0);
			this.Write3DFACE(strBoxes, aptPnt2[2], aptPnt2[3], aptPnt1[3], aptPnt1[2], 0);
			this.Write3DFACE(strBoxes, aptPnt2[3], aptPnt2[4], aptPnt1[4], aptPnt1[3], 0);
			this.Write3DFACE(strBoxes, aptPnt2[4], aptPnt2[0], aptPnt1[0], aptPnt1[4], 0);

			this.Write3DFACE(strBoxes, aptPnt2[0], aptPnt2[3], aptPnt2[2], aptPnt2[1], 0);
			this.Write3DFACE(strBoxes, aptPnt1[0], aptPnt1[1], aptPnt1[2], aptPnt1[3], 0);

			aptPnt1 = null;
			aptPnt2 = null;

		}
	}
} // namespace ELRITRA
