/*
 * Writes a 3D face mesh of a bar with a rounded-rectangle cross-section, plus a flat L-shaped
 * plate where the bar ends, in two mirrored variants. Each method builds the bar's 16-point
 * outline in a local (along, across) frame and turns it about the Y axis by the first speaker's
 * pointing angle. It then copies that outline, shifted by the bar length along the turned axis,
 * and writes both end caps and the perimeter walls. Next it builds a 20-point plate outline,
 * copies it to a second Y level for thickness, and writes the bottom, top and side faces.
 * WriteV20_EB_front builds toward +along and WriteV20_EB_rear toward −along, so matching faces
 * list their vertices in opposite order. Every face goes through Write3DFACE into strBoxes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using LACModel;
using LACUtilities;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace ELRITRA
{
    partial class DXF : IDisposable
    {

        #region V20_EB
        /// <summary>
        /// Builds the bar so it extends from local along-coordinate up − X0 toward +along by width.
        /// The plate is built beyond the bar and overlaps the bar's last 3.5 inch-units. Y0 is the
        /// vertical centre of both the bar and the plate.
        /// </summary>
        private void WriteV20_EB_front(float X0, float Y0)
        {
            // Every literal dimension below is divided by m2u. With the plain divisor of 12, the
            // bar length 26.88 becomes 2.24. In metric mode the divisor is scaled by M2Ft first.
            float m2u = 12;
            if (OptionsMdl.Units == DataUnits.Metric)
                m2u *= M2Ft;
            // Math.Cos and Math.Sin take radians, so the angle is used as radians. Speakers[0]
            // must exist or this indexing fails before anything is written.
            var th = ArrayMdl.Speakers[0].ActualPointingAngle;
            var c = (float) Math.Cos(th);
            var s = (float) Math.Sin(th);
            // v holds one end outline of the bar and v2 the same outline at the other end. Points
            // pair up as v[2k] on the lower side and v[2k+1] on the upper side, with equal X and
            // Z.
            Point3d[] v = new Point3d[16],v2=new Point3d[16];

            // w1 is the section height in Y and w2 its depth across. t1 is the corner radius.
            // width is the bar length along the turned axis.
            var up = 0.39f/m2u;
            var over = 0.39f/m2u;
            var w1 = 2.5f/m2u;
            var w2 = 3.5f/m2u;
            var t1 = 0.375f/m2u; // v.thick
            var width = 26.88f/m2u;
            // Moving a point by +width along the local axis changes X by width·cos and Z by
            // −width·sin. The loops below apply exactly this offset.
            var Dx = width*c;
            var Dy = width*s;
            var t2 = 0.5f/m2u;

            // The 30° and 60° values split each rounded corner into three straight segments:
            // points at 0°, 30°, 60° and 90° around the corner centre.
            var c30 = (float) Math.Cos(Math.PI/6);
            var s30 = (float) Math.Sin(Math.PI/6);
            var c60 = (float) Math.Cos(Math.PI/3);
            var s60 = (float) Math.Sin(Math.PI/3);

            // x0 is the local along-coordinate of the first bar end. y0 is the local
            // across-coordinate of the section's inner face: (0.39 + 0.25)/12 ≈ 0.0533 with the
            // imperial divisor.
            float x0 = up - X0;
            float y0 = over + 0.25f / m2u;

            // The section spans w1 centred on Y0, so yb and yt are its lower and upper faces.
            var yb = Y0 - w1/2;
            var yt = Y0 + w1/2;

            // Local (along a, across b) maps to X = a·c + b·s and Z = −a·s + b·c, with Y passed
            // through. At angle 0 this gives X = a and Z = b.
            v[0].X = x0*c + y0*s;
            v[0].Z = -x0*s + y0*c;
            v[0].Y = yb + t1;
            v[1] = v[0]; v[1].Y = yt - t1;

            // First rounded corner, centred at (y0 + t1, yb + t1) with radius t1. For example,
            // v[2] sits at across y0 + t1·(1 − cos30) ≈ y0 + 0.134·t1 and Y = yb + 0.5·t1, the 30°
            // point of that arc.
            var xb = (y0 + t1 - t1*c30); var zb = yb + t1 - t1*s30; 
            var indt = yt - t1 + t1*s30;
            v[2].X = x0 * c + xb * s;  v[2].Z = -x0 * s + xb * c;  v[2].Y = zb; 
            v[3] = v[2];               v[3].Y = indt;             

            var xb2 = y0 + t1 - t1*c60; var zb2 = yb + t1 - t1*s60; 
            var indt2 = yt - t1 + t1*s60;
            v[4].X = x0 * c + xb2 * s; v[4].Z = -x0 * s + xb2 * c; v[4].Y = zb2; 
            v[5] = v[4];               v[5].Y = indt2;

            // v[6] and v[7] lie on the flat lower and upper faces, where the first arc ends.
            var xout = y0 + t1;
            v[6].X = x0*c + xout*s; v[6].Z = -x0*s + xout*c; v[6].Y = yb;
            v[7] = v[6]; v[7].Y = yt;
            
            // xin is the centre of the second corner, t1 short of the far face y0 + w2. v[8] to
            // v[14] mirror the first arc across it, ending at xoin = y0 + w2.
            var xin = y0 + w2 - t1;
            v[8].X = x0*c + xin*s; v[8].Z = -x0*s + xin*c; v[8].Y = yb;
            v[9] = v[8]; v[9].Y = yt;
            
            var xb1 = xin + t1*c60;
            v[10].X = x0*c + xb1 * s; v[10].Z = -x0*s + xb1 * c; v[10].Y = zb2;
            v[11] = v[10];            v[11].Y = indt2;

            var xb3 = xin + t1*c30;
            v[12].X = x0*c + xb3 * s; v[12].Z = -x0*s + xb3 * c; v[12].Y = zb;
            v[13] = v[12];            v[13].Y = indt;

            var xoin = xin + t1;
            v[14].X = x0*c + xoin* s; v[14].Z = -x0*s + xoin* c; v[14].Y = yb + t1;
            v[15] = v[14]; v[15].Y = yt - t1;

            // Fills the first end cap with seven quads, each spanning from a lower point to its
            // upper partner between consecutive across-positions.
            Write3DFACE(strBoxes, v[0], v[2], v[3], v[1], 2);
            Write3DFACE(strBoxes, v[2], v[4], v[5], v[3], 10);
            Write3DFACE(strBoxes, v[4], v[6], v[7], v[5], 10);
            Write3DFACE(strBoxes, v[6], v[8], v[9], v[7], 10);
            Write3DFACE(strBoxes, v[8], v[10], v[11], v[9], 10);
            Write3DFACE(strBoxes, v[10], v[12], v[13], v[11], 10);
            Write3DFACE(strBoxes, v[12], v[14], v[15], v[13], 8);

            // v2 is a value copy of the outline moved +width along the turned axis, so both ends
            // share identical section geometry.
            v.CopyTo(v2,0);
            for (int i = 0; i < v.Count(); i++)
            {
                v2[i].X += Dx;
                v2[i].Z -= Dy;
            }
            // The far cap uses the opposite vertex order to the near cap (0,1,3,2 against
            // 0,2,3,1), so the two caps face opposite ways.
            Write3DFACE(strBoxes, v2[0], v2[1], v2[3], v2[2], 4); 
            Write3DFACE(strBoxes, v2[2], v2[3], v2[5], v2[4], 5); 
            Write3DFACE(strBoxes, v2[4], v2[5], v2[7], v2[6], 5); 
            Write3DFACE(strBoxes, v2[6], v2[7], v2[9], v2[8], 5); 
            Write3DFACE(strBoxes, v2[8], v2[9], v2[11], v2[10], 5);
            Write3DFACE(strBoxes, v2[10], v2[11], v2[13], v2[12], 5);
            Write3DFACE(strBoxes, v2[12], v2[13], v2[15], v2[14], 1);


            // The walls follow the closed outline 1→0→2→4→…→14→15→13→…→3→1. Each quad joins one
            // outline edge at the far end to the same edge at the near end.
            Write3DFACE(strBoxes, v2[1], v2[0], v[0], v[1], 10);
            Write3DFACE(strBoxes, v2[0], v2[2], v[2], v[0], 10);
            Write3DFACE(strBoxes, v2[0], v2[2], v[2], v[0], 10);
            Write3DFACE(strBoxes, v2[2], v2[4], v[4], v[2], 10);
            Write3DFACE(strBoxes, v2[4], v2[6], v[6], v[4], 10);
            Write3DFACE(strBoxes, v2[6], v2[8], v[8], v[6], 10);
            Write3DFACE(strBoxes, v2[8], v2[10], v[10], v[8], 10);
            Write3DFACE(strBoxes, v2[10], v2[12], v[12], v[10], 10);
            Write3DFACE(strBoxes, v2[12], v2[14], v[14], v[12], 10);
            Write3DFACE(strBoxes, v2[14], v2[15], v[15], v[14], 10);
            Write3DFACE(strBoxes, v2[15], v2[13], v[13], v[15], 10);
            Write3DFACE(strBoxes, v2[13], v2[11], v[11], v[13], 10);
            Write3DFACE(strBoxes, v2[11], v2[9], v[9], v[11], 10);
            Write3DFACE(strBoxes, v2[9], v2[7], v[7], v[9], 10);
            Write3DFACE(strBoxes, v2[7], v2[5], v[5], v[7], 10);
            Write3DFACE(strBoxes, v2[5], v2[3], v[3], v[5], 10);
            Write3DFACE(strBoxes, v2[3], v2[1], v[1], v[3], 10);

            // The plate outline lies in the local plane at two Y levels: l1 on the lower face and
            // l2 on the upper face.
            Point3d[] l1 = new Point3d[20], l2=new Point3d[20];
            // The plate is t2 thick and centred on Y0, so it sits inside the bar's Y range of Y0 ±
            // w1/2.
            var zb0 = Y0 - t2/2;
            var indt0 = Y0 + t2/2;
            var lw1 = 6.75f/m2u;
            var wob = 1f/m2u;
            var indw = 6.25f/m2u;
            var o2i = 3.25f/m2u;
            var dy = 23.38f/m2u;
            // The plate starts dy beyond the bar start. Its far edge xo is at dy + lw1, and the
            // notch boundary xin12 is at xo − o2i. With the numbers here, 23.38 + 6.75 − 3.25 =
            // 26.88, exactly the bar length, so the notch ends where the bar ends.
            var dx = up - X0 + dy;
            var yt4 = y0 + w2;
            // From dx to xin12 the plate spans across-coordinates yt4 to yt2 only, which leaves a
            // notch over the bar's across range y0 to y0 + w2.
            l1[0].X = dx*c + yt4*s; l1[0].Z = -dx*s + yt4*c; l1[0].Y = zb0;
            var yt2 = y0 + indw;
            var inoy = yt2 - wob;
            l1[1].X = dx*c + inoy*s; l1[1].Z = -dx*s + inoy*c; l1[1].Y = zb0;
            // Rounded corner at (dx, yt2), centred at (dx + wob, yt2 − wob) with radius wob.
            // l1[2], l1[3] and l1[4] are its 150°, 120° and 90° points.
            var xb7 = dx + wob;
            var xb6 = xb7 - wob*c30;
            var xb5 = inoy + wob*s30;
            l1[2].X = xb6*c + xb5*s; l1[2].Z = -xb6*s + xb5*c; l1[2].Y = zb0;
            var xb8 = xb7 - wob*c60;
            var xb4 = inoy + wob*s60;
            l1[3].X = xb8*c + xb4*s; l1[3].Z = -xb8*s + xb4*c; l1[3].Y = zb0;
            l1[4].X = xb7*c + yt2*s; l1[4].Z = -xb7*s + yt2*c; l1[4].Y = zb0;
            // Second rounded corner, at (xo, yt2). l1[5] to l1[8] run from its 90° point down to
            // its 0° point around centre (inox, inoy).
            var xo = dx + lw1;
            var inox = xo - wob;
            l1[5].X = inox*c + yt2*s; l1[5].Z = -inox*s + yt2*c; l1[5].Y = zb0;
            var xb9 = inox + wob*c60;
            l1[6].X = xb9*c + xb4*s; l1[6].Z = -xb9*s + xb4*c; l1[6].Y = zb0;
            var xb0 = inox + wob*c30;
            l1[7].X = xb0*c + xb5*s; l1[7].Z = -xb0*s + xb5*c; l1[7].Y = zb0;
            l1[8].X = xo*c + inoy*s; l1[8].Z = -xo*s + inoy*c; l1[8].Y = zb0;
            // Third rounded corner, at (xo, y0), centred at (inox, yin2). l1[9] to l1[12] run from
            // 0° down to −90°.
            var yin2 = y0 + wob;
            l1[9].X = xo*c + yin2*s; l1[9].Z = -xo*s + yin2*c; l1[9].Y = zb0;
            var youw = yin2 - wob*s30;
            l1[10].X = xb0*c + youw*s; l1[10].Z = -xb0*s + youw*c; l1[10].Y = zb0;
            var yow2 = yin2 - wob*s60;
            l1[11].X = xb9*c + yow2*s; l1[11].Z = -xb9*s + yow2*c; l1[11].Y = zb0;
            l1[12].X = inox*c + y0*s; l1[12].Z = -inox*s + y0*c; l1[12].Y = zb0;
            // l1[13] and l1[14] are the inner corners of the notch, at across y0 and yt4, on the
            // line xin12.
            var xin12 = xo - o2i;
            l1[13].X = xin12*c + y0*s; l1[13].Z = -xin12*s + y0*c; l1[13].Y = zb0;
            l1[14].X = xin12*c + yt4*s; l1[14].Z = -xin12*s + yt4*c; l1[14].Y = zb0;
            l1[15].X = xo*c + yt4*s; l1[15].Z = -xo*s + yt4*c; l1[15].Y = zb0;
            // l1[16] to l1[19] sit on the line xin12 at the same across-levels as the arc points.
            // This lets the fill quads below run as straight strips from that line to the
            // right-hand arc. l1[15] plays the same role on the far edge at yt4.
            l1[16].X = xin12*c + yin2*s; l1[16].Z = -xin12*s+ yin2*c; l1[16].Y = zb0;
            l1[17].X = xin12*c + youw*s; l1[17].Z = -xin12*s + youw*c; l1[17].Y = zb0;
            l1[18].X = xin12*c + yow2*s; l1[18].Z = -xin12*s + yow2*c; l1[18].Y = zb0;
            l1[19].X = xin12*c + inoy*s; l1[19].Z = -xin12*s + inoy*c; l1[19].Y = zb0;

            // l2 is a value copy of l1 raised to the upper plate face. Only Y changes.
            l1.CopyTo(l2,0);
            for (int i = 0; i < l1.Count(); i++)
                l2[i].Y = indt0;

            // Fills the lower face with nine quads: three across the top arcs, two rectangles
            // above the notch level, and four strips below it down to the bottom arc.
            Write3DFACE(strBoxes, l1[3], l1[6], l1[5], l1[4],1);
            Write3DFACE(strBoxes, l1[2], l1[7], l1[6], l1[3], 5);
            Write3DFACE(strBoxes, l1[1], l1[8], l1[7], l1[2],5);
            Write3DFACE(strBoxes, l1[0], l1[14], l1[19], l1[1],6);
            Write3DFACE(strBoxes, l1[14], l1[15], l1[8], l1[19],13);
            Write3DFACE(strBoxes, l1[16], l1[9], l1[15], l1[14],5);
            Write3DFACE(strBoxes, l1[17], l1[10], l1[9], l1[16],5);
            Write3DFACE(strBoxes, l1[18], l1[11], l1[10], l1[17],5);
            Write3DFACE(strBoxes, l1[13], l1[12], l1[11], l1[18],4);

            // The upper face uses the same quads with reversed vertex order, so it faces away from
            // the lower face.
            Write3DFACE(strBoxes, l2[3], l2[4], l2[5], l2[6],8);
            Write3DFACE(strBoxes, l2[2], l2[3], l2[6], l2[7], 10);
            Write3DFACE(strBoxes, l2[1], l2[2], l2[7], l2[8], 10);
            Write3DFACE(strBoxes, l2[0], l2[1], l2[19], l2[14], 6);
            Write3DFACE(strBoxes, l2[14], l2[19], l2[8], l2[15],11);
            Write3DFACE(strBoxes, l2[16], l2[14], l2[15], l2[9], 10);
            Write3DFACE(strBoxes, l2[17], l2[16], l2[9], l2[10], 10);
            Write3DFACE(strBoxes, l2[18], l2[17], l2[10], l2[11], 10);
            Write3DFACE(strBoxes, l2[13], l2[18], l2[11], l2[12], 2);
            // Side walls are written for the thirteen outline edges from l1[0] to l1[13]. The
            // notch edges l1[13]→l1[14]→l1[0] lie against the bar and get no wall.
            Write3DFACE(strBoxes, l2[0], l1[0], l1[1], l2[1], 4);
            Write3DFACE(strBoxes, l2[1], l1[1], l1[2], l2[2],5);
            Write3DFACE(strBoxes, l2[2], l1[2], l1[3], l2[3],5);
            Write3DFACE(strBoxes,l2[3], l1[3], l1[4], l2[4],5);
            Write3DFACE(strBoxes, l2[4], l1[4], l1[5], l2[5],5);
            Write3DFACE(strBoxes, l2[5], l1[5], l1[6], l2[6],5);
            Write3DFACE(strBoxes, l2[6], l1[6], l1[7], l2[7],5);
            Write3DFACE(strBoxes, l2[7], l1[7], l1[8], l2[8], 5);
            Write3DFACE(strBoxes, l2[8], l1[8], l1[9], l2[9],5);
            Write3DFACE(strBoxes, l2[9], l1[9], l1[10], l2[10],5);
            Write3DFACE(strBoxes, l2[10], l1[10], l1[11], l2[11],5);
            Write3DFACE(strBoxes, l2[11], l1[11], l1[12], l2[12],5);
            Write3DFACE(strBoxes, l2[12], l1[12], l1[13], l2[13],1);
        }
        /// <summary>
        /// Mirror of WriteV20_EB_front along the local axis. The bar extends from up − X0 toward
        /// −along by width, and the plate lies beyond that end.
        /// </summary>
        private void WriteV20_EB_rear(float X0, float Y0)
        {
            float m2u = 12;
            if (OptionsMdl.Units == DataUnits.Metric)
                m2u *= M2Ft;
            var th = ArrayMdl.Speakers[0].ActualPointingAngle;
            var c = (float)Math.Cos(th); 
            var s = (float)Math.Sin(th);
            Point3d[] v = new Point3d[16], v2 = new Point3d[16];

            var up = 0.39f / m2u;
            var over = 0.39f / m2u;
            var w1 = 2.5f / m2u;
            var w2 = 3.5f / m2u;
            var t1 = 0.375f / m2u; // v.thick
            var width = 26.88f / m2u;
            var Dx = width * c;
            var Dy = width * s;
            var t2 = 0.5f / m2u;

            var c30 = (float)Math.Cos(Math.PI / 6);
            var s30 = (float)Math.Sin(Math.PI / 6);
            var c60 = (float)Math.Cos(Math.PI / 3);
            var s60 = (float)Math.Sin(Math.PI / 3);

            float x0 = up - X0;
            float y0 = over + 0.25f / m2u;

            var yb = Y0 - w1 / 2;
            var yt = Y0 + w1 / 2;

            v[0].X = x0 * c + y0 * s;
            v[0].Z = -x0 * s + y0 * c;
            v[0].Y = yb + t1;
            v[1] = v[0]; v[1].Y = yt - t1;

            var xb = (y0 + t1 - t1 * c30); var zb = yb + t1 - t1 * s30;
            var indt = yt - t1 + t1 * s30;
            v[2].X = x0 * c + xb * s; v[2].Z = -x0 * s + xb * c; v[2].Y = zb;
            v[3] = v[2]; v[3].Y = indt;

            var xb2 = y0 + t1 - t1 * c60; var zb2 = yb + t1 - t1 * s60;
            var indt2 = yt - t1 + t1 * s60;
            v[4].X = x0 * c + xb2 * s; v[4].Z = -x0 * s + xb2 * c; v[4].Y = zb2;
            v[5] = v[4]; v[5].Y = indt2;

            var xout = y0 + t1;
            v[6].X = x0 * c + xout * s; v[6].Z = -x0 * s + xout * c; v[6].Y = yb;
            v[7] = v[6]; v[7].Y = yt;

            var xin = y0 + w2 - t1;
            v[8].X = x0 * c + xin * s; v[8].Z = -x0 * s + xin * c; v[8].Y = yb;
            v[9] = v[8]; v[9].Y = yt;

            var xb1 = xin + t1 * c60;
            v[10].X = x0 * c + xb1 * s; v[10].Z = -x0 * s + xb1 * c; v[10].Y = zb2;
            v[11] = v[10]; v[11].Y = indt2;

            var xb3 = xin + t1 * c30;
            v[12].X = x0 * c + xb3 * s; v[12].Z = -x0 * s + xb3 * c; v[12].Y = zb;
            v[13] = v[12]; v[13].Y = indt;

            var xoin = xin + t1;
            v[14].X = x0 * c + xoin * s; v[14].Z = -x0 * s + xoin * c; v[14].Y = yb + t1;
            v[15] = v[14]; v[15].Y = yt - t1;

            // The near cap here uses the vertex order and trailing integers of the far cap in
            // WriteV20_EB_front, because the extrusion runs the other way.
            Write3DFACE(strBoxes, v[0], v[1], v[3], v[2], 4);
            Write3DFACE(strBoxes, v[2], v[3], v[5], v[4], 5);
            Write3DFACE(strBoxes, v[4], v[5], v[7], v[6], 5);
            Write3DFACE(strBoxes, v[6], v[7], v[9], v[8], 5);
            Write3DFACE(strBoxes, v[8], v[9], v[11], v[10], 5);
            Write3DFACE(strBoxes, v[10], v[11], v[13], v[12], 5);
            Write3DFACE(strBoxes, v[12], v[13], v[15], v[14], 1);

            // The offset is subtracted, moving the copy −width along the turned axis.
            v.CopyTo(v2, 0);
            for (int i = 0; i < v.Count(); i++)
            {
                v2[i].X -= Dx;
                v2[i].Z += Dy;
            }
            Write3DFACE(strBoxes, v2[0], v2[2], v2[3], v2[1], 2);
            Write3DFACE(strBoxes, v2[2], v2[4], v2[5], v2[3], 10);
            Write3DFACE(strBoxes, v2[4], v2[6], v2[7], v2[5], 10);
            Write3DFACE(strBoxes, v2[6], v2[8], v2[9], v2[7], 10);
            Write3DFACE(strBoxes, v2[8], v2[10], v2[11], v2[9], 10);
            Write3DFACE(strBoxes, v2[10], v2[12], v2[13], v2[11], 10);
            Write3DFACE(strBoxes, v2[12], v2[14], v2[15], v2[13], 8);

            // Each wall quad lists the near-end edge first, the reverse of WriteV20_EB_front, to
            // suit the opposite extrusion direction.
            Write3DFACE(strBoxes, v[1], v[0], v2[0], v2[1], 10);
            Write3DFACE(strBoxes, v[0], v[2], v2[2], v2[0], 10);
            Write3DFACE(strBoxes, v[2], v[4], v2[4], v2[2], 10);
            Write3DFACE(strBoxes, v[4], v[6], v2[6], v2[4], 10);
            Write3DFACE(strBoxes, v[6], v[8], v2[8], v2[6], 10);
            Write3DFACE(strBoxes, v[8], v[10], v2[10], v2[8], 10);
            Write3DFACE(strBoxes, v[10], v[12], v2[12], v2[10], 10);
            Write3DFACE(strBoxes, v[12], v[14], v2[14], v2[12], 10);
            Write3DFACE(strBoxes, v[14], v[15], v2[15], v2[14], 10);
            Write3DFACE(strBoxes, v[14], v[15], v2[15], v2[14], 10);
            Write3DFACE(strBoxes, v[14], v[15], v2[15], v2[14], 10);
            Write3DFACE(strBoxes, v[15], v[13], v2[13], v2[15], 10);
            Write3DFACE(strBoxes, v[13], v[11], v2[11], v2[13], 10);
            Write3DFACE(strBoxes, v[11], v[9], v2[9], v2[11], 10);
            Write3DFACE(strBoxes, v[9], v[7], v2[7], v2[9], 10);
            Write3DFACE(strBoxes, v[7], v[5], v2[5], v2[7], 10);
            Write3DFACE(strBoxes, v[5], v[3], v2[3], v2[5], 10);
            Write3DFACE(strBoxes, v[3], v[1], v2[1], v2[3], 10);

            // Same plate outline as in WriteV20_EB_front, with every along-offset negated.
            Point3d[] l1 = new Point3d[20], l2 = new Point3d[20];
            var zb0 = Y0 - t2 / 2;
            var indt0 = Y0 + t2 / 2;
            var lw1 = 6.75f / m2u;
            var wob = 1f / m2u;
            var indw = 6.25f / m2u;
            var o2i = 3.25f / m2u;
            var dy = 23.38f / m2u;
            // dx = x0 − 23.38, xo = dx − 6.75 and xin12 = xo + 3.25, which makes xin12 = x0 −
            // 26.88, the far end of this bar.
            var dx = up - X0 - dy;
            var yt4 = y0 + w2;
            l1[0].X = dx * c + yt4 * s; l1[0].Z = -dx * s + yt4 * c; l1[0].Y = zb0;
            var yt2 = y0 + indw;
            var inoy = yt2 - wob;
            l1[1].X = dx * c + inoy * s; l1[1].Z = -dx * s + inoy * c; l1[1].Y = zb0;
            // The corner centres move inward by +wob in the along direction, so the arcs bulge
            // toward −along.
            var xb7 = dx - wob;
            var xb6 = xb7 + wob * c30;
            var xb5 = inoy + wob * s30;
            l1[2].X = xb6 * c + xb5 * s; l1[2].Z = -xb6 * s + xb5 * c; l1[2].Y = zb0;
            var xb8 = xb7 + wob * c60;
            var xb4 = inoy + wob * s60;
            l1[3].X = xb8 * c + xb4 * s; l1[3].Z = -xb8 * s + xb4 * c; l1[3].Y = zb0;
            l1[4].X = xb7 * c + yt2 * s; l1[4].Z = -xb7 * s + yt2 * c; l1[4].Y = zb0;
            var xo = dx - lw1;
            var inox = xo + wob;
            l1[5].X = inox * c + yt2 * s; l1[5].Z = -inox * s + yt2 * c; l1[5].Y = zb0;
            var xb9 = inox - wob * c60;
            l1[6].X = xb9 * c + xb4 * s; l1[6].Z = -xb9 * s + xb4 * c; l1[6].Y = zb0;
            var xb0 = inox - wob * c30;
            l1[7].X = xb0 * c + xb5 * s; l1[7].Z = -xb0 * s + xb5 * c; l1[7].Y = zb0;
            l1[8].X = xo * c + inoy * s; l1[8].Z = -xo * s + inoy * c; l1[8].Y = zb0;
            var yin2 = y0 + wob;
            l1[9].X = xo * c + yin2 * s; l1[9].Z = -xo * s + yin2 * c; l1[9].Y = zb0;
            var youw = yin2 - wob * s30;
            l1[10].X = xb0 * c + youw * s; l1[10].Z = -xb0 * s + youw * c; l1[10].Y = zb0;
            var yow2 = yin2 - wob * s60;
            l1[11].X = xb9 * c + yow2 * s; l1[11].Z = -xb9 * s + yow2 * c; l1[11].Y = zb0;
            l1[12].X = inox * c + y0 * s; l1[12].Z = -inox * s + y0 * c; l1[12].Y = zb0;
            var xin12 = xo + o2i;
            l1[13].X = xin12 * c + y0 * s; l1[13].Z = -xin12 * s + y0 * c; l1[13].Y = zb0;
            l1[14].X = xin12 * c + yt4 * s; l1[14].Z = -xin12 * s + yt4 * c; l1[14].Y = zb0;
            l1[15].X = xo * c + yt4 * s; l1[15].Z = -xo * s + yt4 * c; l1[15].Y = zb0;
            l1[16].X = xin12 * c + yin2 * s; l1[16].Z = -xin12 * s + yin2 * c; l1[16].Y = zb0;
            l1[17].X = xin12 * c + youw * s; l1[17].Z = -xin12 * s + youw * c; l1[17].Y = zb0;
            l1[18].X = xin12 * c + yow2 * s; l1[18].Z = -xin12 * s + yow2 * c; l1[18].Y = zb0;
            l1[19].X = xin12 * c + inoy * s; l1[19].Z = -xin12 * s + inoy * c; l1[19].Y = zb0;

            l1.CopyTo(l2, 0);
            for (int i = 0; i < l1.Count(); i++)
                l2[i].Y = indt0;

            // Bottom and top fills swap vertex orders relative to WriteV20_EB_front, because
            // mirroring the outline reverses its turning direction.
            Write3DFACE(strBoxes, l1[3], l1[4],l1[5], l1[6], 8);
            Write3DFACE(strBoxes, l1[2], l1[3], l1[6], l1[7],10);
            Write3DFACE(strBoxes, l1[1], l1[2], l1[7], l1[8],10);
            Write3DFACE(strBoxes, l1[0], l1[1], l1[19], l1[14], 6);
            Write3DFACE(strBoxes, l1[14], l1[19], l1[8], l1[15], 11);
            Write3DFACE(strBoxes, l1[16], l1[14], l1[15], l1[9], 10);
            Write3DFACE(strBoxes, l1[17], l1[16], l1[9], l1[10], 10);
            Write3DFACE(strBoxes, l1[18], l1[17], l1[10], l1[11], 10);
            Write3DFACE(strBoxes, l1[13], l1[18], l1[11], l1[12],2);

            Write3DFACE(strBoxes, l2[3], l2[6], l2[5], l2[4],1);
            Write3DFACE(strBoxes, l2[2],l2[7], l2[6], l2[3],5);
            Write3DFACE(strBoxes, l2[1], l2[8], l2[7], l2[2], 5);
            Write3DFACE(strBoxes, l2[0], l2[14], l2[19], l2[1], 6);
            Write3DFACE(strBoxes, l2[14], l2[15], l2[8], l2[19], 13);
            Write3DFACE(strBoxes, l2[16], l2[9], l2[15], l2[14],5);
            Write3DFACE(strBoxes, l2[17], l2[10], l2[9],l2[16],5);
            Write3DFACE(strBoxes, l2[18], l2[11], l2[10], l2[17],5);
            Write3DFACE(strBoxes, l2[13], l2[12], l2[11], l2[18],4);

            // The side walls list l1 before l2, the reverse of WriteV20_EB_front, over the same
            // thirteen outline edges. The notch edges again get no wall.
            Write3DFACE(strBoxes, l1[0], l2[0], l2[1], l1[1],4);
            Write3DFACE(strBoxes, l1[1], l2[1], l2[2], l1[2],5);
            Write3DFACE(strBoxes, l1[2], l2[2], l2[3], l1[3],5);
            Write3DFACE(strBoxes, l1[3], l2[3], l2[4], l1[4],5);
            Write3DFACE(strBoxes, l1[4], l2[4], l2[5], l1[5],5);
            Write3DFACE(strBoxes, l1[5], l2[5], l2[6], l1[6],5);
            Write3DFACE(strBoxes, l1[6], l2[6], l2[7], l1[7],5);
            Write3DFACE(strBoxes, l1[7], l2[7], l2[8], l1[8],5);
            Write3DFACE(strBoxes, l1[8], l2[8],l2[9],l1[9],5);
            Write3DFACE(strBoxes, l1[9], l2[9], l2[10], l1[10], 5);
            Write3DFACE(strBoxes, l1[10], l2[10], l2[11], l1[11], 5);
            Write3DFACE(strBoxes, l1[11], l2[11], l2[12], l1[12],5);
            Write3DFACE(strBoxes, l1[12], l2[12], l2[13], l1[13], 1);
        }
        #endregion

    }
}
