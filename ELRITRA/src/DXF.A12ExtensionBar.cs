/*
 * Emits two fixed-shape solids for the DXF export as 3DFACE quads appended to strBoxes through
 * Write3DFACE. Every length is an inch constant divided by a scale factor. Every local (X, Z)
 * point is rotated by an angle taken from the first speaker's ActualPointingAngle before it is
 * written. WriteA12_EB builds a 15-point profile and turns it into mirrored left/right point pairs
 * with CalcPoints. It then reuses the same arrays for a second, lower and wider block, and it sets
 * the shared Ysh and Zsh fields first because CalcPoints reads Ysh for every pair. WriteA12_AF_rev
 * builds a 47-point ring of left/right pairs inline and leaves most side-wall points to CalcFace1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LACModel;

namespace ELRITRA
{
    /// <summary>
    /// This class converts the 3D geometric model into a DXF file
    /// </summary>
    internal partial class DXF : IDisposable
    {
        #region A12-EB helpers
        /// <summary>
        /// Main class geometry subroutine
        /// </summary>
        /// <param name="nType">Type of element to create, 0-drivers, 1-left end box, 2-right end box</param>
        void WriteA12_EB(int nType)
        {
            // factor between the actual array values to what we want to write in the DXF file, increased that for better precision
            float fact = 12.0f;  // inch
            // Every length below is written as inches divided by fact. With the default of 12, a
            // 3.46 inch value becomes 3.46/12 ≈ 0.288. In metric mode fact is also multiplied by
            // M2Ft, which rescales all of them together.
            if (OptionsMdl.Units == DataUnits.metric)
                fact *= M2Ft;
            //
            float ptangle = ArrayMdl.Speakers[0].ActualPointingAngle;  // [rad]
            //
            Point3d[] Lfp1 = new Point3d[15];
            // Each array holds 15 profile points, indexed 0 to 14 along X. The 1 arrays carry the
            // upper outline and the 2 arrays the lower one. L and R hold the same X and Z at the
            // two Y sides, and the lip arrays are filled in the same order for the second block.
            Point3d[] Rfp1 = new Point3d[15];
            Point3d[] Lfp2 = new Point3d[15];
            Point3d[] Rfp2 = new Point3d[15];
            Point3d[] Llip1 = new Point3d[15];
            Point3d[] Rlip1 = new Point3d[15];
            Point3d[] Llip2 = new Point3d[15];
            Point3d[] Rlip2 = new Point3d[15];
            // Wsp is the corner radius of the first block and Wlip that of the second; Hsp is the
            // base height from which both profiles rise.
            float Wsp = 0.95f / fact;  // 3/inch
            float Wlip = 0.56f / fact;  // 3/inch
            float Hsp = 3.46f / fact;  // 3/inch
            //
            Ysh = 0.0f;
            // Ysh and Zsh are class fields. Ysh becomes the Y centre of every point pair
            // CalcPoints writes, and Zsh only lowers Hsp. nType 1 and 2 shift the body by ±16.79
            // inch/fact in Y; 0 or any other value leaves both at zero.
            Zsh = 0.0f;
            if (nType == 1) { Ysh = 16.79f / fact; Zsh = 0.98f / fact; }
            else if (nType == 2) { Ysh = -16.79f / fact; Zsh = 0.98f / fact; }
            // These riggings raise the base height to 4.91 inch and reduce the rotation angle by a
            // fixed offset. Other riggings keep 3.46 inch and the speaker's angle unchanged.
            if (ConfigMdl.RiggingTop == Rigging.hbfasttrack ||
                (ConfigMdl.RiggingTop == Rigging.ubflown &&
                  ConfigVM.FrameOrientation.ModelValue == FrameOrientationType.mirrored))
            {
                Hsp = 4.91f / fact;  // 3/inch
                ptangle = ArrayMdl.Speakers[0].ActualPointingAngle - 0.029670598f;
            }
            // Example for nType 1 in inch mode: Hsp = 3.46/12 − 0.98/12 = 2.48/12.
            Hsp -= Zsh;
            // Computed after the rigging branch, so the adjusted angle is used. Reading ptangle
            // above needs at least one entry in Speakers.
            float Cs0 = (float)Math.Cos(ptangle); float Sn0 = (float)Math.Sin(ptangle);
            float Wst = 1.0f / fact;  // 3/inch
            float Wgrid = 2.2f / fact;  // 3/inch
            float Hslot = 5.43f / fact;  // 3/inch
            float Tbh = 3.73f / fact;  // 3/inch
            float Tbw = 2.0f / fact;  // 3/inch
            float Lud = 39.89f / fact;                     // 3/inch
            float Llid = 35.05f / fact;                    // 3/inch
            // angles are in degrees
            float Cs1 = (float)Math.Cos(15.0 * Math.PI / 180.0); float Sn1 = (float)Math.Sin(15.0 * Math.PI / 180.0);
            float Cs2 = (float)Math.Cos(30.0 * Math.PI / 180.0); float Sn2 = (float)Math.Sin(30.0 * Math.PI / 180.0);
            float Cs3 = (float)Math.Cos(45.0 * Math.PI / 180.0); float Sn3 = (float)Math.Sin(45.0 * Math.PI / 180.0);
            float Cs4 = (float)Math.Cos(60.0 * Math.PI / 180.0); float Sn4 = (float)Math.Sin(60.0 * Math.PI / 180.0);
            float Cs5 = (float)Math.Cos(75.0 * Math.PI / 180.0); float Sn5 = (float)Math.Sin(75.0 * Math.PI / 180.0);
            // Xl is the X of profile index 0 and moves 0.67 inch per ExtBarPos. With ExtBarPos 3
            // the default gives (2·0.67 − 0.14)/fact = 1.2/fact, while the branch below counts
            // down from 20.4 and gives 19.06/fact. Raising ExtBarPos therefore moves the block
            // toward +X in one case and toward −X in the other.
            float Xl = ((ConfigMdl.ExtBarPos - 1) * 0.67f - 0.14f) / fact;  // 3/inch
            if (ConfigMdl.RiggingTop == Rigging.kibraffm ||
                ConfigMdl.RiggingTop == Rigging.hbfasttrack ||
                (ConfigMdl.RiggingTop == Rigging.ubflown &&
                  (ConfigMdl.ExtBarLocation == 1 || ConfigVM.FrameOrientation.ModelValue == FrameOrientationType.mirrored)))
                Xl = (20.4f - (ConfigMdl.ExtBarPos - 1) * 0.67f) / fact;  // 3/inch
            // PH is the half width of the first block. CalcPoints puts left points at Ysh − PH and
            // right points at Ysh + PH, so the block is Wst = 1 inch wide about Ysh.
            float PH = Wst / 2.0f;
            // Index 0 is a vertical edge at X = Xl, running from Tzp up to Tzn. The upper outline
            // tops out at TZ = Hsp + Tbh, and the edge length is Tzn − Tzp = Tbh − 2·Wsp = 1.83
            // inch/fact.
            float TZ = Hsp + Tbh;
            float Tzn = TZ - Wsp;
            CalcPoints(Lfp1, Rfp1, 0, Xl, PH, Tzn, Cs0, Sn0);
            float Tzp = Hsp + Wsp;
            CalcPoints(Lfp2, Rfp2, 0, Xl, PH, Tzp, Cs0, Sn0);
            // Indices 1 to 6 round the corner with radius Wsp. The upper outline follows a quarter
            // circle centred at (Xlf, Tzn), rising from (Xl, Tzn) to (Xlf, TZ). The lower outline
            // follows the mirrored circle centred at (Xlf, Tzp), dropping to (Xlf, Hsp). At 45°
            // the upper point is (Xlf + 0.707·Wsp, Tzn + 0.707·Wsp).
            float Xlf = Xl - Wsp;
            float Xlfq = Xlf + Wsp * Cs1;
            float ta = Wsp * Sn1;
            float Zda = Tzn + ta;
            CalcPoints(Lfp1, Rfp1, 1, Xlfq, PH, Zda, Cs0, Sn0);
            float Zdp = Tzp - ta;
            CalcPoints(Lfp2, Rfp2, 1, Xlfq, PH, Zdp, Cs0, Sn0);
            float Xl3q = Xlf + Wsp * Cs2;
            ta = Wsp * Sn2;
            float Zea = Tzn + ta;
            CalcPoints(Lfp1, Rfp1, 2, Xl3q, PH, Zea, Cs0, Sn0);
            float Zep = Tzp - ta;
            CalcPoints(Lfp2, Rfp2, 2, Xl3q, PH, Zep, Cs0, Sn0);
            float Xlfv = Xlf + Wsp * Cs3;
            ta = Wsp * Sn3;
            float Zfa = Tzn + ta;
            CalcPoints(Lfp1, Rfp1, 3, Xlfv, PH, Zfa, Cs0, Sn0);
            float Zfp = Tzp - ta;
            CalcPoints(Lfp2, Rfp2, 3, Xlfv, PH, Zfp, Cs0, Sn0);
            float Xl5q = Xlf + Wsp * Cs4;
            ta = Wsp * Sn4;
            float Zga = Tzn + ta;
            CalcPoints(Lfp1, Rfp1, 4, Xl5q, PH, Zga, Cs0, Sn0);
            float Zgp = Tzp - ta;
            CalcPoints(Lfp2, Rfp2, 4, Xl5q, PH, Zgp, Cs0, Sn0);
            float Xlfx = Xlf + Wsp * Cs5;
            ta = Wsp * Sn5;
            float Zha = Tzn + ta;
            CalcPoints(Lfp1, Rfp1, 5, Xlfx, PH, Zha, Cs0, Sn0);
            float Zhp = Tzp - ta;
            CalcPoints(Lfp2, Rfp2, 5, Xlfx, PH, Zhp, Cs0, Sn0);
            CalcPoints(Lfp1, Rfp1, 6, Xlf, PH, TZ, Cs0, Sn0);
            CalcPoints(Lfp2, Rfp2, 6, Xlf, PH, Hsp, Cs0, Sn0);
            // slot 1
            float Xlsl1 = Xl - Lud / 2.0f;
            // Index 7 is the middle of the profile at X = Xl − Lud/2. Its upper point rises to Hsp
            // + Hslot, above the TZ level of indices 6 and 8, while its lower point stays at Hsp.
            float Tzsl1 = Hsp + Hslot;
            CalcPoints(Lfp1, Rfp1, 7, Xlsl1, PH, Tzsl1, Cs0, Sn0);
            CalcPoints(Lfp2, Rfp2, 7, Xlsl1, PH, Hsp, Cs0, Sn0);
            // Indices 8 to 14 mirror indices 6 down to 0 about X = Xl − Lud/2, using mirrored X =
            // 2·Xl − Lud − X, and reuse their Z values. Index 14 therefore lands at Xl − Lud; with
            // Xl = 0 that is −39.89/fact.
            float Xlf1 = 2 * Xl - Lud - Xlf;
            CalcPoints(Lfp1, Rfp1, 8, Xlf1, PH, TZ, Cs0, Sn0);
            CalcPoints(Lfp2, Rfp2, 8, Xlf1, PH, Hsp, Cs0, Sn0);
            float Xlf5q = 2 * Xl - Lud - Xlfx;
            CalcPoints(Lfp1, Rfp1, 9, Xlf5q, PH, Zha, Cs0, Sn0);
            CalcPoints(Lfp2, Rfp2, 9, Xlf5q, PH, Zhp, Cs0, Sn0);
            float Xlf4q = 2 * Xl - Lud - Xl5q;
            CalcPoints(Lfp1, Rfp1, 10, Xlf4q, PH, Zga, Cs0, Sn0);
            CalcPoints(Lfp2, Rfp2, 10, Xlf4q, PH, Zgp, Cs0, Sn0);
            float Xlf3q = 2 * Xl - Lud - Xlfv;
            CalcPoints(Lfp1, Rfp1, 11, Xlf3q, PH, Zfa, Cs0, Sn0);
            CalcPoints(Lfp2, Rfp2, 11, Xlf3q, PH, Zfp, Cs0, Sn0);
            float Xlf2q = 2 * Xl - Lud - Xl3q;
            CalcPoints(Lfp1, Rfp1, 12, Xlf2q, PH, Zea, Cs0, Sn0);
            CalcPoints(Lfp2, Rfp2, 12, Xlf2q, PH, Zep, Cs0, Sn0);
            float Xlfq1 = 2 * Xl - Lud - Xlfq;
            CalcPoints(Lfp1, Rfp1, 13, Xlfq1, PH, Zda, Cs0, Sn0);
            CalcPoints(Lfp2, Rfp2, 13, Xlfq1, PH, Zdp, Cs0, Sn0);
            float Xlx = 2 * Xl - Lud - Xl;
            CalcPoints(Lfp1, Rfp1, 14, Xlx, PH, Tzn, Cs0, Sn0);
            CalcPoints(Lfp2, Rfp2, 14, Xlx, PH, Tzp, Cs0, Sn0);
            // output first Block
            Write3DFACE(strBoxes, Lfp1[0], Lfp2[0], Rfp2[0], Rfp1[0], 10);
            Write3DFACE(strBoxes, Lfp2[0], Lfp1[0], Lfp1[1], Lfp2[1], 4);
            Write3DFACE(strBoxes, Rfp1[0], Rfp2[0], Rfp2[1], Rfp1[1], 4);
            Write3DFACE(strBoxes, Lfp2[13], Lfp1[13], Lfp1[14], Lfp2[14], 1);
            Write3DFACE(strBoxes, Rfp1[13], Rfp2[13], Rfp2[14], Rfp1[14], 1);
            Write3DFACE(strBoxes, Lfp2[14], Lfp1[14], Rfp1[14], Rfp2[14], 10);
            // Fourteen strips across the width cover the lower and the upper outline from index 0
            // to 14. The two calls list their corners in opposite orders.
            for (int n = 0; n < 14; n++)
            {
                int m = n + 1;
                Write3DFACE(strBoxes, Lfp2[n], Lfp2[m], Rfp2[m], Rfp2[n], 10);
                Write3DFACE(strBoxes, Lfp1[m], Lfp1[n], Rfp1[n], Rfp1[m], 10);
            }
            // Writes the side walls for strips 1–2 through 12–13. With the strips written above,
            // each side gets all 14 strips.
            for (int n = 1; n < 13; n++)
            {
                int m = n + 1;
                Write3DFACE(strBoxes, Lfp2[n], Lfp1[n], Lfp1[m], Lfp2[m], 5);
                Write3DFACE(strBoxes, Rfp1[n], Rfp2[n], Rfp2[m], Rfp1[m], 5);
            }
            // second block
            Xl -= (Lud - Llid) / 2.0f;  // same center as the first one
            // The second profile has its own top, TZ1 = Hsp + Tbw, and its own corner radius,
            // Wlip. Its lower outline is held at Hsp for every index, so its underside is flat.
            float TZ1 = Hsp + Tbw;
            float Tzn1 = TZ1 - Wlip;
            CalcPoints(Llip1, Rlip1, 0, Xl, PH, Tzn1, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 0, Xl, PH, Hsp, Cs0, Sn0);
            float Xlf11 = Xl - Wlip;
            float Xlfq11 = Xlf11 + Wlip * Cs1;
            float ta1 = Wlip * Sn1;
            float Zda1 = Tzn1 + ta1;
            CalcPoints(Llip1, Rlip1, 1, Xlfq11, PH, Zda1, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 1, Xlfq11, PH, Hsp, Cs0, Sn0);
            float Xl3q1 = Xlf11 + Wlip * Cs2;
            ta1 = Wlip * Sn2;
            float Zea1 = Tzn1 + ta1;
            CalcPoints(Llip1, Rlip1, 2, Xl3q1, PH, Zea1, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 2, Xl3q1, PH, Hsp, Cs0, Sn0);
            float Xlfv1 = Xlf11 + Wlip * Cs3;
            ta1 = Wlip * Sn3;
            float Zfa1 = Tzn1 + ta1;
            CalcPoints(Llip1, Rlip1, 3, Xlfv1, PH, Zfa1, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 3, Xlfv1, PH, Hsp, Cs0, Sn0);
            float Xl5q1 = Xlf11 + Wlip * Cs4;
            ta1 = Wlip * Sn4;
            float Zga1 = Tzn1 + ta1;
            CalcPoints(Llip1, Rlip1, 4, Xl5q1, PH, Zga1, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 4, Xl5q1, PH, Hsp, Cs0, Sn0);
            float Xlfx1 = Xlf11 + Wlip * Cs5;
            ta1 = Wlip * Sn5;
            float Zha1 = Tzn1 + ta1;
            CalcPoints(Llip1, Rlip1, 5, Xlfx1, PH, Zha1, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 5, Xlfx1, PH, Hsp, Cs0, Sn0);
            CalcPoints(Llip1, Rlip1, 6, Xlf11, PH, TZ1, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 6, Xlf11, PH, Hsp, Cs0, Sn0);
            // slot 2
            float Xlsl2 = Xl - Llid / 2.0f;
            float Tzsl2 = Tzn1 + Tbw;
            CalcPoints(Llip1, Rlip1, 7, Xlsl2, PH, Tzsl2, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 7, Xlsl2, PH, Hsp, Cs0, Sn0);
            // Uses the same mirroring as the first block, now about X = Xl − Llid/2, so index 14
            // lands at Xl − Llid.
            float Xlf2 = 2 * Xl - Llid - Xlf11;
            CalcPoints(Llip1, Rlip1, 8, Xlf2, PH, TZ1, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 8, Xlf2, PH, Hsp, Cs0, Sn0);
            float Xla = 2 * Xl - Llid - Xlfx1;
            CalcPoints(Llip1, Rlip1, 9, Xla, PH, Zha1, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 9, Xla, PH, Hsp, Cs0, Sn0);
            float Xlb = 2 * Xl - Llid - Xl5q1;
            CalcPoints(Llip1, Rlip1, 10, Xlb, PH, Zga1, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 10, Xlb, PH, Hsp, Cs0, Sn0);
            float Xlc = 2 * Xl - Llid - Xlfv1;
            CalcPoints(Llip1, Rlip1, 11, Xlc, PH, Zfa1, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 11, Xlc, PH, Hsp, Cs0, Sn0);
            float Xld = 2 * Xl - Llid - Xl3q1;
            CalcPoints(Llip1, Rlip1, 12, Xld, PH, Zea1, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 12, Xld, PH, Hsp, Cs0, Sn0);
            float Xle = 2 * Xl - Llid - Xlfq11;
            CalcPoints(Llip1, Rlip1, 13, Xle, PH, Zda1, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 13, Xle, PH, Hsp, Cs0, Sn0);
            float Xlg = 2 * Xl - Llid - Xl;
            CalcPoints(Llip1, Rlip1, 14, Xlg, PH, Tzn1, Cs0, Sn0);
            CalcPoints(Llip2, Rlip2, 14, Xlg, PH, Hsp, Cs0, Sn0);
            // keep the narrow points and widen the lip to the grid
            Llip1.CopyTo(Lfp1, 0);
            Llip2.CopyTo(Lfp2, 0);
            Rlip1.CopyTo(Rfp1, 0);
            Rlip2.CopyTo(Rfp2, 0);
            // Only Y changes, so the already rotated X and Z are kept. With Wgrid 2.2 and Wst 1.0
            // inch, the lip profile now exists twice per side, at ±0.5 and ±1.1 inch/fact about
            // Ysh.
            PH = Wgrid / 2.0f;
            for (int n = 0; n < Llip1.Count(); n++)
            {
                Llip1[n].Y = Ysh - PH;
                Llip2[n].Y = Ysh - PH;
                Rlip1[n].Y = Ysh + PH;
                Rlip2[n].Y = Ysh + PH;
            }
            // output second block
            Write3DFACE(strBoxes, Llip1[0], Llip2[0], Lfp2[0], Lfp1[0], 8);
            Write3DFACE(strBoxes, Rfp1[0], Rfp2[0], Rlip2[0], Rlip1[0], 8);
            Write3DFACE(strBoxes, Llip2[0], Llip1[0], Llip1[1], Llip2[1], 4);
            Write3DFACE(strBoxes, Rlip1[0], Rlip2[0], Rlip2[1], Rlip1[1], 4);
            Write3DFACE(strBoxes, Llip2[13], Llip1[13], Llip1[14], Llip2[14], 1);
            Write3DFACE(strBoxes, Rlip1[13], Rlip2[13], Rlip2[14], Rlip1[14], 1);
            Write3DFACE(strBoxes, Llip2[14], Llip1[14], Lfp1[14], Lfp2[14], 2);
            Write3DFACE(strBoxes, Rfp2[14], Rfp1[14], Rlip1[14], Rlip2[14], 2);
            // Builds the upper surfaces of the two flanges; each strip joins the narrow and wide
            // copies of the upper outline between neighbouring indices.
            for (int n = 0; n < 14; n++)
            {
                int m = n + 1;
                Write3DFACE(strBoxes, Llip1[m], Llip1[n], Lfp1[n], Lfp1[m], 10);
                Write3DFACE(strBoxes, Rfp1[m], Rfp1[n], Rlip1[n], Rlip1[m], 10);
            }
            // Builds the outer side walls at the wide Y for strips 1–2 through 12–13, completing
            // those written for 0–1 and 13–14.
            for (int n = 1; n < 13; n++)
            {
                int m = n + 1;
                Write3DFACE(strBoxes, Llip2[n], Llip1[n], Llip1[m], Llip2[m], 5);
                Write3DFACE(strBoxes, Rlip1[n], Rlip2[n], Rlip2[m], Rlip1[m], 5);
            }
            // Every lower lip point sits at local Z = Hsp, so a single quad from index 0 to index
            // 14 is planar. That quad closes the underside of each flange between narrow and wide
            // Y.
            Write3DFACE(strBoxes, Rfp2[0], Rfp2[14], Rlip2[14], Rlip2[0], 0);
            Write3DFACE(strBoxes, Lfp2[0], Llip2[0], Llip2[14], Lfp2[14], 0);
        }
        /// <summary>
        /// Calculates two points, left and right
        /// </summary>
        /// <param name="Pl">Point array</param>
        /// <param name="Pr">Point array</param>
        /// <param name="N">Index</param>
        /// <param name="X">X value</param>
        /// <param name="Y">Y value</param>
        /// <param name="Z">Z value</param>
        /// <param name="Cs">Cosine value</param>
        /// <param name="Sn">Sine value</param>
        void CalcPoints(Point3d[] Pl, Point3d[] Pr, int N, float X, float Y, float Z,
                  float Cs, float Sn)
        {
            // Rotates the local (X, Z) point about the Y axis using the cosine and sine passed in.
            // With angle 0, Cs = 1 and Sn = 0 leave the point unchanged; with 90°, (X, Z) becomes
            // (Z, −X). Y is not rotated. Pl and Pr must be long enough for N, and the Ysh field
            // must already hold the wanted centre.
            Pl[N].X = X * Cs + Z * Sn;  // transform the geometry for the pointing angle
            Pl[N].Z = -X * Sn + Z * Cs;
            Pl[N].Y = Ysh - Y;
            // Pr takes the same X and Z as Pl, and only its Y is mirrored. Each pair is therefore
            // symmetric about Ysh, 2·Y apart.
            Pr[N] = Pl[N]; Pr[N].Y = Ysh + Y;
        }
        #endregion
        #region A12-AF helpers
        /// <summary>
        /// Main class geometry subroutine
        /// </summary>
        void WriteA12_AF_rev()  // new version for 3.9.1
        {
            // factor between the actual array values to what we want to write in the DXF file, increased that for better precision
            float fact = 12.0f;  // inch
            if (OptionsMdl.Units == DataUnits.metric)
                fact *= M2Ft;
            // Here the fixed angle offset is applied in every case, whereas WriteA12_EB applies it
            // only for certain riggings. Reading it needs at least one entry in Speakers.
            float ptangle = ArrayMdl.Speakers[0].ActualPointingAngle - 0.029670598f;
            float Cs0 = (float)Math.Cos(ptangle); float Sn0 = (float)Math.Sin(ptangle);
            // points, two per plane
            Point3d[] L = new Point3d[50];
            // Entries 0 to 46 are used and form one ring around the cross section in the X–Z
            // plane. Indices 0 to 4 go down the front, 5 to 41 follow the underside profile, and
            // 42 to 46 go back up the rear. For k up to 4, index 46 − k is the rear partner of
            // index k.
            Point3d[] R = new Point3d[50];
            // main dimensions
            float Xh = -19.36f / fact;
            // The body runs from local X = Xw = Xh (−19.36 inch/fact) at the front to X = 0 at the
            // rear.
            float Xw = Xh;
            float Zh = 4.91f / fact;
            float Zw = Zh - 1.24f / fact;
            float Tde = 12.0f / fact;
            float Wh = 41.52f / fact;
            float Wbh = 2.88f / fact;
            float Dt = 0.07f / fact;
            float Wt = 3.05f / fact;
            float Thu = 1.27f / fact;
            float Thd = 0.08f / fact;
            float Ww1 = 0.17f / fact;
            float Ww2 = 0.33f / fact;
            float Ww3 = 0.45f / fact;
            float Tb1u = 0.2f / fact;
            float Tb2u = 0.24f / fact;
            float Tb1d = 0.22f / fact;
            float Tb2d = 0.5f / fact;
            // Subtracting Xhx from X and adding Zhx to Z equals rotating the local point (Xw − Xh,
            // Z) = (0, Z). Each rear point is thus its front point moved 19.36 inch/fact along the
            // rotated X axis, without recomputing the rotation.
            float Xhx = Xh * Cs0; float Zhx = Xh * Sn0;
            float PH = Tde / 2.0f;
            float Xuu = -2.17f / fact;
            float Xdu = -0.67f / fact;
            float Xdh = -11.18f / fact;
            float Xud = -0.11f / fact;
            float Tbu = -0.79f / fact;
            // row at Wh height
            L[0].X = Xw * Cs0 + Zh * Sn0; L[0].Z = -Xw * Sn0 + Zh * Cs0; L[0].Y = -PH;
            R[0] = L[0]; R[0].Y = PH;
            L[46] = L[0]; L[46].X -= Xhx; L[46].Z += Zhx;
            R[46] = L[46]; R[46].Y = R[0].Y;
            Write3DFACE(strBoxes, L[0], L[46], R[46], R[0], 0);
            // row at Wbh height
            float c30 = (float)Math.Cos(30.0 * Math.PI / 180.0); float s30 = (float)Math.Sin(30.0 * Math.PI / 180.0);
            float c60 = (float)Math.Cos(60.0 * Math.PI / 180.0); float s60 = (float)Math.Sin(60.0 * Math.PI / 180.0);
            // Row 1 is lower, at Zw = Zh − 1.24 inch, and wider, at ZZ = Wh/2 − Ww2 = 20.43 inch
            // (both divided by fact). The faces between rows 0 and 1 therefore slope outward.
            float ZZ = Wh / 2.0f - Ww2;
            L[1].X = Xw * Cs0 + Zw * Sn0; L[1].Z = -Xw * Sn0 + Zw * Cs0; L[1].Y = -ZZ;
            R[1] = L[1]; R[1].Y = ZZ;
            L[45] = L[1]; L[45].X -= Xhx; L[45].Z += Zhx;
            R[45] = L[45]; R[45].Y = R[1].Y;
            Write3DFACE(strBoxes, L[0], L[1], L[45], L[46], 0);
            Write3DFACE(strBoxes, R[0], R[46], R[45], R[1], 0);
            // row at Wha height
            float H = ZZ + Ww2 * s30; float W = Zw - Ww2;
            float PHY = W + Ww2 * c30;
            L[2].X = Xw * Cs0 + PHY * Sn0; L[2].Z = -Xw * Sn0 + PHY * Cs0; L[2].Y = -H;
            R[2] = L[2]; R[2].Y = H;
            L[44] = L[2]; L[44].X -= Xhx; L[44].Z += Zhx;
            R[44] = L[44]; R[44].Y = R[2].Y;
            Write3DFACE(strBoxes, L[1], L[2], L[44], L[45], 2);
            Write3DFACE(strBoxes, R[1], R[45], R[44], R[2], 4);
            //
            H = ZZ + Ww2 * s60;
            PHY = W + Ww2 * c60;
            L[3].X = Xw * Cs0 + PHY * Sn0; L[3].Z = -Xw * Sn0 + PHY * Cs0; L[3].Y = -H;
            R[3] = L[3]; R[3].Y = H;
            L[43] = L[3]; L[43].X -= Xhx; L[43].Z += Zhx;
            R[43] = L[43]; R[43].Y = R[3].Y;
            Write3DFACE(strBoxes, L[2], L[3], L[43], L[44], 10);
            Write3DFACE(strBoxes, R[2], R[44], R[43], R[3], 5);
            // row at Wh height
            float PW = Wh / 2.0f;
            L[4].X = Xw * Cs0 + W * Sn0; L[4].Z = -Xw * Sn0 + W * Cs0; L[4].Y = -PW;
            R[4] = L[4]; R[4].Y = PW;
            L[42] = L[4]; L[42].X -= Xhx; L[42].Z += Zhx;
            R[42] = L[42]; R[42].Y = R[4].Y;
            Write3DFACE(strBoxes, L[3], L[4], L[42], L[43], 8);
            Write3DFACE(strBoxes, R[3], R[43], R[42], R[4], 1);
            // tuck edge front
            // row at Wh height
            float D = Zh - Wbh;
            PHY = D + Ww3;
            L[5].X = Xw * Cs0 + PHY * Sn0; L[5].Z = -Xw * Sn0 + PHY * Cs0; L[5].Y = -PW;
            R[5] = L[5]; R[5].Y = PW;
            //
            float d1 = Xw + Ww3; float d2 = d1 - Ww3 * c30;
            float d3 = PHY - Ww3 * s30;
            L[6].X = d2 * Cs0 + d3 * Sn0; L[6].Z = -d2 * Sn0 + d3 * Cs0; L[6].Y = -PW;
            R[6] = L[6]; R[6].Y = PW;
            // ft2 and ft3 are points at height W above two neighbouring profile X values on the
            // left wall (Y = −PW); vf2 and vf3 are their partners on the right wall. Each wall
            // quad joins two profile points with these points, listing its corners in opposite
            // orders on the two sides.
            Point3d ft2, vf2, ft3, vf3;
            ft2.X = d2 * Cs0 + W * Sn0; ft2.Z = -d2 * Sn0 + W * Cs0; ft2.Y = -PW;
            vf2 = ft2; vf2.Y = PW;
            Write3DFACE(strBoxes, L[5], L[6], ft2, L[4], 2);
            Write3DFACE(strBoxes, R[4], vf2, R[6], R[5], 2);
            //
            float d5 = d1 - Ww3 * c60;
            float d6 = PHY - Ww3 * s60;
            L[7].X = d5 * Cs0 + d6 * Sn0; L[7].Z = -d5 * Sn0 + d6 * Cs0; L[7].Y = -PW;
            R[7] = L[7]; R[7].Y = PW;
            ft3.X = d5 * Cs0 + W * Sn0; ft3.Z = -d5 * Sn0 + W * Cs0; ft3.Y = -PW;
            vf3 = ft3; vf3.Y = PW;
            Write3DFACE(strBoxes, L[6], L[7], ft3, ft2, 10);
            Write3DFACE(strBoxes, R[6], vf2, vf3, R[7], 5);
            // slots
            CalcFace1(L, R, 8, d1, PW, D, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[7], vf2, vf3, R[8], 5);
            Write3DFACE(strBoxes, L[7], L[8], ft3, ft2, 10);
            //
            float d7 = Xw - Xuu; float d8 = Zh - Wt;
            CalcFace1(L, R, 9, d7, PW, d8, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[8], vf2, vf3, R[9], 5);
            Write3DFACE(strBoxes, L[8], L[9], ft3, ft2, 10);
            //
            float d9 = d8 + Tb1u;
            float d10 = d7 + Tb1u * s30;
            float d11 = d9 - Tb1u * c30;
            CalcFace1(L, R, 10, d10, PW, d11, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[9], vf2, vf3, R[10], 5);
            Write3DFACE(strBoxes, L[9], L[10], ft3, ft2, 10);
            //
            float d12 = d7 + Tb1u * s60;
            float d13 = d9 - Tb1u * c60;
            CalcFace1(L, R, 11, d12, PW, d13, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[10], vf2, vf3, R[11], 5);
            Write3DFACE(strBoxes, L[10], L[11], ft3, ft2, 10);
            //
            float d14 = d7 + Tb1u;
            CalcFace1(L, R, 12, d14, PW, d9, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[11], vf2, vf3, R[12], 5);
            Write3DFACE(strBoxes, L[11], L[12], ft3, ft2, 10);
            //
            float d15 = d14 + Tb1u;
            float d16 = d15 - Tb1u * c30;
            float d17 = d9 + Tb1u * s30;
            CalcFace1(L, R, 13, d16, PW, d17, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[12], vf2, vf3, R[13], 5);
            Write3DFACE(strBoxes, L[12], L[13], ft3, ft2, 10);
            //
            float d18 = d15 - Tb1u * c60;
            float d19 = d9 + Tb1u * s60;
            CalcFace1(L, R, 14, d18, PW, d19, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[13], vf2, vf3, R[14], 5);
            Write3DFACE(strBoxes, L[13], L[14], ft3, ft2, 10);
            //
            float d20 = d9 + Tb1u;
            CalcFace1(L, R, 15, d15, PW, d20, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[14], vf2, vf3, R[15], 5);
            Write3DFACE(strBoxes, L[14], L[15], ft3, ft2, 10);
            // Xdu is negative, so index 16 moves 0.67 inch/fact along X and drops by Dt in Z.
            float d23 = d15 - Xdu;
            float d24 = d20 - Dt;
            CalcFace1(L, R, 16, d23, PW, d24, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[15], vf2, vf3, R[16], 5);
            Write3DFACE(strBoxes, L[15], L[16], ft3, ft2, 10);
            // Forms a quarter circle of radius Tb2u centred at (d23, d21), running from (d23, d24)
            // to (d28, d21).
            float d21 = d24 + Tb2u;
            float d22 = d23 + Tb2u * s30;
            float d25 = d21 - Tb2u * c30;
            CalcFace1(L, R, 17, d22, PW, d25, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[16], vf2, vf3, R[17], 5);
            Write3DFACE(strBoxes, L[16], L[17], ft3, ft2, 10);
            float d26 = d23 + Tb2u * s60;
            float d27 = d21 - Tb2u * c60;
            CalcFace1(L, R, 18, d26, PW, d27, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[17], vf2, vf3, R[18], 5);
            Write3DFACE(strBoxes, L[17], L[18], ft3, ft2, 10);
            float d28 = d23 + Tb2u;
            CalcFace1(L, R, 19, d28, PW, d21, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[18], vf2, vf3, R[19], 5);
            Write3DFACE(strBoxes, L[18], L[19], ft3, ft2, 10);
            // Makes a rounded step from (d28, d21) to (d29, d34) around (d29, d21). The X offsets
            // use Ww3 and the Z offsets use Tb2u.
            float d29 = d28 + Ww3;
            float d30 = d29 - Ww3 * c30;
            float d31 = d21 + Tb2u * s30;
            CalcFace1(L, R, 20, d30, PW, d31, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[19], vf2, vf3, R[20], 5);
            Write3DFACE(strBoxes, L[19], L[20], ft3, ft2, 10);
            float d32 = d29 - Ww3 * c60;
            float d33 = d21 + Tb2u * s60;
            CalcFace1(L, R, 21, d32, PW, d33, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[20], vf2, vf3, R[21], 5);
            Write3DFACE(strBoxes, L[20], L[21], ft3, ft2, 10);
            float d34 = d21 + Tb2u;
            CalcFace1(L, R, 22, d29, PW, d34, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[21], vf2, vf3, R[22], 5);
            Write3DFACE(strBoxes, L[21], L[22], ft3, ft2, 10);
            // Xdh is negative, so index 23 lies 11.18 inch/fact further along X at the same
            // height, d34.
            float d35 = d29 - Xdh;
            CalcFace1(L, R, 23, d35, PW, d34, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[22], vf2, vf3, R[23], 5);
            Write3DFACE(strBoxes, L[22], L[23], ft3, ft2, 10);
            // Forms a quarter circle of radius Ww3 centred at (d35, d37), going down from (d35,
            // d34) to (d41, d37).
            float d36 = d35 + Ww3 * s30;
            float d37 = d34 - Ww3;
            float d38 = d37 + Ww3 * c30;
            CalcFace1(L, R, 24, d36, PW, d38, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[23], vf2, vf3, R[24], 5);
            Write3DFACE(strBoxes, L[23], L[24], ft3, ft2, 10);
            float d39 = d35 + Ww3 * s60;
            float d40 = d37 + Ww3 * c60;
            CalcFace1(L, R, 25, d39, PW, d40, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[24], vf2, vf3, R[25], 5);
            Write3DFACE(strBoxes, L[24], L[25], ft3, ft2, 10);
            float d41 = d35 + Ww3;
            CalcFace1(L, R, 26, d41, PW, d37, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[25], vf2, vf3, R[26], 5);
            Write3DFACE(strBoxes, L[25], L[26], ft3, ft2, 10);
            // Xud is negative, so index 27 moves 0.11 inch/fact along X and drops by Thu = 1.27
            // inch/fact.
            float d42 = d41 - Xud;
            float d43 = d37 - Thu;
            CalcFace1(L, R, 27, d42, PW, d43, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[26], vf2, vf3, R[27], 5);
            Write3DFACE(strBoxes, L[26], L[27], ft3, ft2, 10);
            // Forms a quarter circle of radius Tb1u centred at (d44, d43), going down from (d42,
            // d43) to (d44, d49).
            float d44 = d42 + Tb1u;
            float d45 = d44 - Tb1u * c30;
            float d46 = d43 - Tb1u * s30;
            CalcFace1(L, R, 28, d45, PW, d46, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[27], vf2, vf3, R[28], 5);
            Write3DFACE(strBoxes, L[27], L[28], ft3, ft2, 10);
            float d47 = d44 - Tb1u * c60;
            float d48 = d43 - Tb1u * s60;
            CalcFace1(L, R, 29, d47, PW, d48, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[28], vf2, vf3, R[29], 5);
            Write3DFACE(strBoxes, L[28], L[29], ft3, ft2, 10);
            float d49 = d43 - Tb1u;
            CalcFace1(L, R, 30, d44, PW, d49, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[29], vf2, vf3, R[30], 5);
            Write3DFACE(strBoxes, L[29], L[30], ft3, ft2, 10);
            // Tbu is negative, so index 31 moves 0.79 inch/fact along X and drops by Thd.
            float d50 = d44 - Tbu;
            float d51 = d49 - Thd;
            CalcFace1(L, R, 31, d50, PW, d51, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[30], vf2, vf3, R[31], 5);
            Write3DFACE(strBoxes, L[30], L[31], ft3, ft2, 10);
            // Forms a quarter circle of radius Tb1d centred at (d50, d54), running from (d50, d51)
            // to (d58, d54).
            float d52 = d50 + Tb1d * s30;
            float d54 = d51 - Tb1d;
            float d55 = d54 + Tb1d * c30;
            CalcFace1(L, R, 32, d52, PW, d55, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[31], vf2, vf3, R[32], 5);
            Write3DFACE(strBoxes, L[31], L[32], ft3, ft2, 10);
            float d56 = d50 + Tb1d * s60;
            float d57 = d54 + Tb1d * c60;
            CalcFace1(L, R, 33, d56, PW, d57, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[32], vf2, vf3, R[33], 5);
            Write3DFACE(strBoxes, L[32], L[33], ft3, ft2, 10);
            float d58 = d50 + Tb1d;
            CalcFace1(L, R, 34, d58, PW, d54, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[33], vf2, vf3, R[34], 5);
            Write3DFACE(strBoxes, L[33], L[34], ft3, ft2, 10);
            // Forms a quarter circle of radius Tb1u centred at (d59, d54), going down from (d58,
            // d54) to (d59, d64).
            float d59 = d58 + Tb1u;
            float d60 = d59 - Tb1u * c30;
            float d61 = d54 - Tb1u * s30;
            CalcFace1(L, R, 35, d60, PW, d61, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[34], vf2, vf3, R[35], 5);
            Write3DFACE(strBoxes, L[34], L[35], ft3, ft2, 10);
            float d62 = d59 - Tb1u * c60;
            float d63 = d54 - Tb1u * s60;
            CalcFace1(L, R, 36, d62, PW, d63, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[35], vf2, vf3, R[36], 5);
            Write3DFACE(strBoxes, L[35], L[36], ft3, ft2, 10);
            float d64 = d54 - Tb1u;
            CalcFace1(L, R, 37, d59, PW, d64, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[36], vf2, vf3, R[37], 5);
            Write3DFACE(strBoxes, L[36], L[37], ft3, ft2, 10);
            // d65 = Xw − Xh = 0 is the rear X shared with indices 42 to 46, and the last rounded
            // step ends there.
            float d65 = Xw - Xh;
            float d66 = d65 - Tb2d;
            float d67 = d64 - Ww1;
            CalcFace1(L, R, 38, d66, PW, d67, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[37], vf2, vf3, R[38], 5);
            Write3DFACE(strBoxes, L[37], L[38], ft3, ft2, 10);
            // Forms a quarter circle of radius Tb2d centred at (d66, d69), running from (d66, d67)
            // to (d65, d69), which is index 41 on the rear plane.
            float d68 = d66 + Tb2d * s30;
            float d69 = d67 + Tb2d;
            float d70 = d69 - Tb2d * c30;
            CalcFace1(L, R, 39, d68, PW, d70, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[38], vf2, vf3, R[39], 5);
            Write3DFACE(strBoxes, L[38], L[39], ft3, ft2, 10);
            float d71 = d66 + Tb2d * s60;
            float d72 = d69 - Tb2d * c60;
            CalcFace1(L, R, 40, d71, PW, d72, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[39], vf2, vf3, R[40], 5);
            Write3DFACE(strBoxes, L[39], L[40], ft3, ft2, 10);
            CalcFace1(L, R, 41, d65, PW, d69, W, ref vf2, ref vf3, ref ft2, ref ft3, Cs0, Sn0);
            Write3DFACE(strBoxes, R[40], vf2, vf3, R[41], 5);
            Write3DFACE(strBoxes, L[40], L[41], ft3, ft2, 10);
            // exit point between the slots
            Write3DFACE(strBoxes, L[0], R[0], R[1], L[1], 8);
            for (int n = 1; n < 45; n++)
            {
                Write3DFACE(strBoxes, L[n], R[n], R[n + 1], L[n + 1], 5);
            }
            Write3DFACE(strBoxes, L[46], L[45], R[45], R[46], 2);
        }
        #endregion
    }
}
