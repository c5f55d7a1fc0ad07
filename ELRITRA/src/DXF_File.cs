/*
 * Writes two fixed 3D shapes as DXF 3DFACE quads, each appended to strBoxes through Write3DFACE.
 * Both methods read the pointing angle of ArrayMdl.Speakers[0], so that collection must hold at
 * least one speaker. Every point is built from two profile coordinates (a, b), which are rotated
 * into X and Z by that angle, while Y is set directly. Each length is divided by mThick, so one
 * unit switch rescales the whole shape. Matching points are kept in parallel arrays p and q, with
 * q a translated copy of p, and each quad joins neighbouring points of the two outlines.
 */
using System;
using System.Linq;


namespace ELRITRA
{
    internal partial class DXF : IDisposable
    {
        /// <summary>
        /// Builds a rounded bar as a 20-point cross-section and extrudes it along the rotated axis.
        /// It then writes two copies offset in Y, and finally two rectangular plates, each with a
        /// copy offset in Y.
        /// </summary>
        private void WriteV20_AF()
        {
            // All dimensions below are literals divided by this divisor. In Metric mode the
            // divisor is multiplied by M2Ft, which rescales every length at once and leaves the
            // proportions unchanged.
            float mThick = 12.000F;
            if (OptionsMdl.Units == LACModel.DataUnits.Metric)
                mThick *= (M2Ft);

            // The angle is passed straight to Math.Cos and Math.Sin, so it must be in radians.
            float XY_angle = (ArrayMdl.Speakers[0].ActualPointingAngle);
            float cosXY = (float)Math.Cos(XY_angle);
            float sinXY = (float)Math.Sin(XY_angle);
            // Point3d elements are assigned field by field without construction, and a copy such
            // as p[1] = p[0] is then edited independently. Both only work because Point3d is a
            // value type.
            Point3d[] p = new Point3d[20];
            Point3d[] q = new Point3d[20];

            // X = a*cos + b*sin and Z = -a*sin + b*cos rotate the profile point (a, b) by XY_angle
            // in the XZ plane. Here offs is the fixed a coordinate of the whole profile, and X0 is
            // the b coordinate where the profile starts.
            float offs = 0.390F / mThick;
            float X0 = 0.390F / mThick;
            float ThW = 3.000F / mThick;

            float Buttm = 4.000F / mThick;
            float Cut = 0.5f / mThick;
            float Radius = 2.50F / mThick;
            float Fillet = 0.375f / mThick;
            // len is the half-width of the straight edge before the corner arc. With mThick = 12:
            // ThW/2 = 0.125 and Fillet = 0.03125, so len = 0.09375. Adding Fillet at the end of
            // the arc returns exactly to ThW/2.
            float len = ThW / 2F - Fillet;

            // Points come in pairs: the even index sits at negative Y and the odd index at
            // positive Y, with the same (a, b). Faces on the two sides use opposite vertex order.
            p[0].X = offs * cosXY + X0 * sinXY;
            p[0].Z = -offs * sinXY + X0 * cosXY;
            p[0].Y = -len;
            p[1] = p[0];
            p[1].Y = len;

            // Moving by (-vert*cos, +vert*sin) in X and Z shifts a point by -vert along the
            // rotated a axis. So each q point is the extruded partner of its p point, vert away.
            float vert = 20.00F / mThick;
            float Xoffs = vert * (float)Math.Cos(XY_angle);
            float Zoffs = vert * (float)Math.Sin(XY_angle);

            q[0] = p[0];
            q[0].X -= Xoffs;
            q[0].Z += Zoffs;
            q[1] = q[0];
            q[1].Y = p[1].Y;
            // Closes the end of the profile at b = X0 between the two Y sides.
            Write3DFACE(strBoxes, p[0], q[0], q[1], p[1],0);

            // th and sh are cos and sin of 30 degrees, and c and s are cos and sin of 60 degrees.
            // Together with the 0 and 90 degree end points, they split each quarter-round corner
            // into three straight segments.
            float th = (float)Math.Cos(Math.PI / 6F);
            float sh = (float)Math.Sin(Math.PI / 6F);
            float c = (float)Math.Cos(Math.PI / 3F);
            float s = (float)Math.Sin(Math.PI / 3F);
            // The corner arc is centred at (X0 + Fillet, ±len) with radius Fillet. At 30 degrees b
            // = X0 + Fillet - Fillet*cos30 and |Y| = len + Fillet*sin30, which gives p[2] and
            // p[3].
            float ln = len + Fillet * sh;
            float of = X0 + Fillet - Fillet * th;
            p[2].X = offs * cosXY + of * sinXY;
            p[2].Z = -offs * sinXY + of * cosXY;
            p[2].Y = -ln;
            p[3] = p[2];
            p[3].Y = ln;
            q[2] = p[2];
            q[2].X -= Xoffs;
            q[2].Z += Zoffs;
            q[3] = q[2];
            q[3].Y = p[3].Y;
            // Each step writes two strip faces, one on the negative-Y side and one on the
            // positive-Y side. Each face joins the previous profile point to the new one and to
            // their extruded partners.
            Write3DFACE(strBoxes, p[0], p[2], q[2], q[0],2);
            Write3DFACE(strBoxes, p[1], q[1], q[3], p[3],4);

            ln = len + Fillet * s;
            of = X0 + Fillet - Fillet * c;
            p[4].X = offs * cosXY + of * sinXY;
            p[4].Z = -offs * sinXY + of * cosXY;
            p[4].Y = -ln;
            p[5] = p[4];
            p[5].Y = ln;
            q[4] = p[4];
            q[4].X -= Xoffs;
            q[4].Z += Zoffs;
            q[5] = q[4];
            q[5].Y = p[5].Y;
            Write3DFACE(strBoxes, p[2], p[4], q[4], q[2],10);
            Write3DFACE(strBoxes, p[3], q[3], q[5], p[5],5);

            // At 90 degrees the arc ends at |Y| = len + Fillet = ThW/2 and b = X0 + Fillet, where
            // the straight side of the profile begins.
            ln = len + Fillet;
            of = X0 + Fillet;
            p[6].X = offs * cosXY + of * sinXY;
            p[6].Z = -offs * sinXY + of * cosXY;
            p[6].Y = -ln;
            p[7] = p[6];
            p[7].Y = ln;
            q[6] = p[6];
            q[6].X -= Xoffs;
            q[6].Z += Zoffs;
            q[7] = q[6];
            q[7].Y = p[7].Y;
            Write3DFACE(strBoxes, p[4], p[6], q[6], q[4],8);
            Write3DFACE(strBoxes, p[5], q[5], q[7], p[7],1);

            // The second corner arc is centred at (bottom, ±len), with bottom = X0 + Buttm -
            // Fillet. The profile therefore reaches b = X0 + Buttm at p[14] and p[15].
            float bottom = X0 + Buttm - Fillet;
            of = bottom;
            p[8].X = offs * cosXY + of * sinXY;
            p[8].Z = -offs * sinXY + of * cosXY;
            p[8].Y = -ln;
            p[9] = p[8];
            p[9].Y = ln;
            q[8] = p[8];
            q[8].X -= Xoffs;
            q[8].Z += Zoffs;
            q[9] = q[8];
            q[9].Y = p[9].Y;
            Write3DFACE(strBoxes, p[6], p[8], q[8], q[6],0);
            Write3DFACE(strBoxes, p[7], q[7], q[9], p[9],0);

            // The Y values are reused from p[4] and p[5], then from p[2] and p[3], then from p[0]
            // and p[1]. This runs the second arc back from |Y| = ThW/2 to len, mirroring the first
            // arc.
            of = bottom + Fillet * c;
            p[10].X = offs * cosXY + of * sinXY;
            p[10].Z = -offs * sinXY + of * cosXY;
            p[10].Y = p[4].Y;
            p[11] = p[10];
            p[11].Y = p[5].Y;
            q[10] = p[10];
            q[10].X -= Xoffs;
            q[10].Z += Zoffs;
            q[11] = q[10];
            q[11].Y = p[11].Y;
            Write3DFACE(strBoxes, p[8], p[10], q[10], q[8],2);
            Write3DFACE(strBoxes, p[9], q[9], q[11], p[11],4);

            of = bottom + Fillet * th;
            p[12].X = offs * cosXY + of * sinXY;
            p[12].Z = -offs * sinXY + of * cosXY;
            p[12].Y = p[2].Y;
            p[13] = p[12];
            p[13].Y = p[3].Y;
            q[12] = p[12];
            q[12].X -= Xoffs;
            q[12].Z += Zoffs;
            q[13] = q[12];
            q[13].Y = p[13].Y;
            Write3DFACE(strBoxes, p[10], p[12], q[12], q[10],10);
            Write3DFACE(strBoxes, p[11], q[11], q[13], p[13],5);

            // The last arc point returns to |Y| = len at b = X0 + Buttm.
            of = bottom + Fillet;
            p[14].X = offs * cosXY + of * sinXY;
            p[14].Z = -offs * sinXY + of * cosXY;
            p[14].Y = p[0].Y;
            p[15] = p[14];
            p[15].Y = p[1].Y;
            q[14] = p[14];
            q[14].X -= Xoffs;
            q[14].Z += Zoffs;
            q[15] = q[14];
            q[15].Y = p[15].Y;
            Write3DFACE(strBoxes, p[12], p[14], q[14], q[12],8);
            Write3DFACE(strBoxes, p[13], q[13], q[15], p[15],1);

            // A narrower tab of width Cut (half-width Hole) starts where the profile ends. The two
            // faces below step the outline in from |Y| = len to |Y| = Hole.
            float Hole = Cut / 2f;
            p[16] = p[14];
            p[16].Y = -Hole;
            p[17] = p[15];
            p[17].Y = Hole;
            q[16] = q[14];
            q[16].Y = -Hole;
            q[17] = q[15];
            q[17].Y = Hole;
            Write3DFACE(strBoxes, p[14], p[16], q[16], q[14],0);
            Write3DFACE(strBoxes, p[15], q[15], q[17], p[17],0);

            // The tab runs Radius further along b. It is closed by its end face at p[18]/p[19] and
            // by faces lying in the p and q planes.
            of = of + Radius;
            p[18].X = offs * cosXY + of * sinXY;
            p[18].Z = -offs * sinXY + of * cosXY;
            p[18].Y = p[16].Y;
            p[19] = p[18];
            p[19].Y = p[17].Y;
            q[18] = p[18];
            q[18].X -= Xoffs;
            q[18].Z += Zoffs;
            q[19] = q[18];
            q[19].Y = p[19].Y;
            Write3DFACE(strBoxes, p[16], p[18], q[18], q[16],0);
            Write3DFACE(strBoxes, p[17], q[17], q[19], p[19],0);
            // The tab is closed on three extra faces: its far end, its p side and its q side. The
            // main profile outline itself has no face across its p or q plane.
            Write3DFACE(strBoxes, p[18], p[19], q[19], q[18],0);
            Write3DFACE(strBoxes, p[16], p[17], p[19], p[18],0);
            Write3DFACE(strBoxes, q[16], q[18], q[19], q[17],0);

            // draw
            Point3d[] p2 = new Point3d[20];
            // p and q stay unchanged here, so they can be copied again for the positive-Y copy and
            // then reused for the plates.
            Point3d[] q2 = new Point3d[20];
            p.CopyTo(p2, 0);
            q.CopyTo(q2, 0);
            // With mThick = 12 the shift is about 1.2192 in Y. The loop uses Linq Count(), which
            // on these arrays covers all 20 points.
            float shift = 14.63f / mThick;

            for (int n = 0; n < p2.Count(); n++)
            {
                p2[n].Y -= shift;
                q2[n].Y -= shift;
                // Tab points 16 to 19 get an extra offset of Cut in the same direction as the
                // shift. The tab of each copy therefore sits Cut further out than the rest of its
                // profile.
                if (n > 15)
                {
                    p2[n].Y -= Cut;
                    q2[n].Y -= Cut;
                }
            }
            // Repeats the original face sequence, vertex order and last arguments, applied to the
            // shifted copy.
            Write3DFACE(strBoxes, p2[0], q2[0], q2[1], p2[1],0);
            Write3DFACE(strBoxes, p2[0], p2[2], q2[2], q2[0],2);
            Write3DFACE(strBoxes, p2[1], q2[1], q2[3], p2[3],4);
            Write3DFACE(strBoxes, p2[2], p2[4], q2[4], q2[2],10);
            Write3DFACE(strBoxes, p2[3], q2[3], q2[5], p2[5],5);
            Write3DFACE(strBoxes, p2[4], p2[6], q2[6], q2[4],8);
            Write3DFACE(strBoxes, p2[5], q2[5], q2[7], p2[7],1);
            Write3DFACE(strBoxes, p2[6], p2[8], q2[8], q2[6],0);
            Write3DFACE(strBoxes, p2[7], q2[7], q2[9], p2[9],0);
            Write3DFACE(strBoxes, p2[8], p2[10], q2[10], q2[8],2);
            Write3DFACE(strBoxes, p2[9], q2[9], q2[11], p2[11],4);
            Write3DFACE(strBoxes, p2[10], p2[12], q2[12], q2[10],10);
            Write3DFACE(strBoxes, p2[11], q2[11], q2[13], p2[13],5);
            Write3DFACE(strBoxes, p2[12], p2[14], q2[14], q2[12],8);
            Write3DFACE(strBoxes, p2[13], q2[13], q2[15], p2[15],1);
            Write3DFACE(strBoxes, p2[14], p2[16], q2[16], q2[14],0);
            Write3DFACE(strBoxes, p2[15], q2[15], q2[17], p2[17],0);
            Write3DFACE(strBoxes, p2[16], p2[18], q2[18], q2[16],0);
            Write3DFACE(strBoxes, p2[17], q2[17], q2[19], p2[19],0);
            Write3DFACE(strBoxes, p2[18], p2[19], q2[19], q2[18],0);
            Write3DFACE(strBoxes, p2[16], p2[17], p2[19], p2[18],0);
            Write3DFACE(strBoxes, q2[16], q2[18], q2[19], q2[17],0);



            // The original p and q are recopied rather than reversing the previous shift, so the
            // +shift copy starts from unshifted points.
            p.CopyTo(p2, 0);
            q.CopyTo(q2, 0);

            for (int n = 0; n < p2.Count(); n++)
            {
                p2[n].Y += shift;
                q2[n].Y += shift;
                if (n > 15)
                {
                    p2[n].Y += Cut;
                    q2[n].Y += Cut;
                }
            }
            Write3DFACE(strBoxes, p2[0], q2[0], q2[1], p2[1],0);
            Write3DFACE(strBoxes, p2[0], p2[2], q2[2], q2[0],2);
            Write3DFACE(strBoxes, p2[1], q2[1], q2[3], p2[3],4);
            Write3DFACE(strBoxes, p2[2], p2[4], q2[4], q2[2],10);
            Write3DFACE(strBoxes, p2[3], q2[3], q2[5], p2[5],5);
            Write3DFACE(strBoxes, p2[4], p2[6], q2[6], q2[4],8);
            Write3DFACE(strBoxes, p2[5], q2[5], q2[7], p2[7],1);
            Write3DFACE(strBoxes, p2[6], p2[8], q2[8], q2[6],0);
            Write3DFACE(strBoxes, p2[7], q2[7], q2[9], p2[9],0);
            Write3DFACE(strBoxes, p2[8], p2[10], q2[10], q2[8],2);
            Write3DFACE(strBoxes, p2[9], q2[9], q2[11], p2[11],4);
            Write3DFACE(strBoxes, p2[10], p2[12], q2[12], q2[10],10);
            Write3DFACE(strBoxes, p2[11], q2[11], q2[13], p2[13],5);
            Write3DFACE(strBoxes, p2[12], p2[14], q2[14], q2[12],8);
            Write3DFACE(strBoxes, p2[13], q2[13], q2[15], p2[15],1);
            Write3DFACE(strBoxes, p2[14], p2[16], q2[16], q2[14],0);
            Write3DFACE(strBoxes, p2[15], q2[15], q2[17], p2[17],0);
            Write3DFACE(strBoxes, p2[16], p2[18], q2[18], q2[16],0);
            Write3DFACE(strBoxes, p2[17], q2[17], q2[19], p2[19],0);
            Write3DFACE(strBoxes, p2[18], p2[19], q2[19], q2[18],0);
            Write3DFACE(strBoxes, p2[16], p2[17], p2[19], p2[18],0);
            Write3DFACE(strBoxes, q2[16], q2[18], q2[19], q2[17],0);


            // another face
            float X02 = 2.000f / mThick;
            float Thick1 = 11.630f / mThick;
            float Thick2 = 3.000f / mThick;

            // The plate is a box in (a, b, Y): a runs from of down to of - Thick2, b runs from X0
            // to X0 + Buttm, and Y runs from ThW/2 to ThW/2 + Thick1. Only p[0..3] and q[0..3] of
            // the 20-point arrays are overwritten and used.
            of = offs - X02;
            float l = X0 + Buttm;

            // Indices 0 and 3 sit at b = l, and indices 1 and 2 sit at b = X0. The values of p and
            // q left over from the bar are ignored for these first four indices.
            p[0].X = of * cosXY + l * sinXY;
            p[0].Z = -of * sinXY + l * cosXY;
            p[0].Y = ThW / 2;

            float ln2 = X0;
            p[1].X = of * cosXY + ln2 * sinXY;
            p[1].Z = -of * sinXY + ln2 * cosXY;
            p[1].Y = p[0].Y;
            p[2] = p[1];
            p[2].Y += Thick1;
            p[3] = p[0];
            p[3].Y += Thick1;
            // With mThick = 12: of = 0.0325 - 0.1667 ≈ -0.1342, so off2 ≈ -0.3842 and the plate is
            // 0.25 thick in a.
            float off2 = of - Thick2;
            q[0].X = off2 * cosXY + l * sinXY;
            q[0].Z = -off2 * sinXY + l * cosXY;
            q[0].Y = ThW / 2;
            q[1].X = off2 * cosXY + ln2 * sinXY;
            q[1].Z = -off2 * sinXY + ln2 * cosXY;
            q[1].Y = q[0].Y;
            q[2] = q[1];
            q[2].Y += Thick1;
            q[3] = q[0];
            q[3].Y += Thick1;

            // Four faces are written: the p plane, the q plane, and the sides at b = l and b = X0.
            // No face is written at constant Y.
            Write3DFACE(strBoxes, p[0], p[1], p[2], p[3],0);
            Write3DFACE(strBoxes, p[0], p[3], q[3], q[0],0);
            Write3DFACE(strBoxes, q[0], q[3], q[2], q[1],0);
            Write3DFACE(strBoxes, p[1], p[2], q[2], q[1],0);

            p.CopyTo(p2, 0);
            q.CopyTo(q2, 0);

            // shift = 14.63/mThick equals ThW + Thick1, since 3 + 11.63 = 14.63. A plate spanning
            // Y from ThW/2 to ThW/2 + Thick1 therefore moves to Y from -(ThW/2 + Thick1) to
            // -ThW/2, its mirror across Y = 0.
            shift = 14.63f / mThick;
            // Only the four plate points are shifted, because the loop stops at index 4.
            for (int n = 0; n < 4; n++)
            {
                p2[n].Y -= shift;
                q2[n].Y -= shift;
            }
            Write3DFACE(strBoxes, p2[0], p2[1], p2[2], p2[3],0);
            Write3DFACE(strBoxes, p2[0], p2[3], q2[3], q2[0],0);
            Write3DFACE(strBoxes, q2[0], q2[3], q2[2], q2[1],0);
            Write3DFACE(strBoxes, p2[1], p2[2], q2[2], q2[1],0);

            // The second plate is the first moved by -13/mThick along a. Both of and off2 are
            // decreased, so its thickness stays Thick2.
            float shift2 = 13.000f / mThick;
            of -= shift2;

            p[0].X = of * cosXY + l * sinXY;
            p[0].Z = -of * sinXY + l * cosXY;
            p[0].Y = ThW / 2;

            p[1].X = of * cosXY + ln2 * sinXY;
            p[1].Z = -of * sinXY + ln2 * cosXY;
            p[1].Y = p[0].Y;
            p[2] = p[1];
            p[2].Y += Thick1;
            p[3] = p[0];
            p[3].Y += Thick1;
            off2 -= shift2;

            q[0].X = off2 * cosXY + l * sinXY;
            q[0].Z = -off2 * sinXY + l * cosXY;
            q[0].Y = ThW / 2;
            q[1].X = off2 * cosXY + ln2 * sinXY;
            q[1].Z = -off2 * sinXY + ln2 * cosXY;
            q[1].Y = q[0].Y;
            q[2] = q[1];
            q[2].Y += Thick1;
            q[3] = q[0];
            q[3].Y += Thick1;

            Write3DFACE(strBoxes, p[0], p[1], p[2], p[3],0);
            Write3DFACE(strBoxes, p[0], p[3], q[3], q[0],0);
            Write3DFACE(strBoxes, q[0], q[3], q[2], q[1],0);
            Write3DFACE(strBoxes, p[1], p[2], q[2], q[1],0);

            // Mirror copy of the second plate, using the same shift as the first plate.
            p.CopyTo(p2, 0);
            q.CopyTo(q2, 0);
            for (int n = 0; n < 4; n++)
            {
                p2[n].Y -= shift;
                q2[n].Y -= shift;
            }

            Write3DFACE(strBoxes, p2[0], p2[1], p2[2], p2[3],0);
            Write3DFACE(strBoxes, p2[0], p2[3], q2[3], q2[0],0);
            Write3DFACE(strBoxes, q2[0], q2[3], q2[2], q2[1],0);
            Write3DFACE(strBoxes, p2[1], p2[2], q2[2], q2[1],0);
        }

        /// <summary>
        /// Builds a rounded side piece as a 16-point profile extruded along a, then a base plate
        /// with a 20-point outline lying flat in Y. X0 is subtracted from the a coordinate of both
        /// pieces, and Y0 centres them in Y.
        /// </summary>
        private void WriteV25_EB_front(float X0, float Y0)
        {
            // Same unit divisor as the other method: the literals are divided by 12, or by 12*M2Ft
            // in Metric mode.
            float mThick = 12.000F;
            if (OptionsMdl.Units == LACModel.DataUnits.Metric)
                mThick *= (M2Ft);

            // The profile rotation is the same, but here the extrusion adds (Xoffs, -Zoffs), which
            // moves q by +vert along the rotated a axis instead of -vert.
            float XY_angle = (ArrayMdl.Speakers[0].ActualPointingAngle);

            float cosXY = (float)Math.Cos(XY_angle);
            float sinXY = (float)Math.Sin(XY_angle);
            Point3d[] p = new Point3d[16];
            Point3d[] q = new Point3d[16];

            // baseH sets the fixed a coordinate of1 = baseH - X0. baseW plus 0.25 gives l1, the b
            // coordinate where both pieces start.
            float baseH = 2.25000f / mThick;
            float baseW = 0.78000f / mThick;

            float ThW = 2.500f / mThick;

            float Thick1 = 3.5000f / mThick;

            float Buttm = 0.375f / mThick;

            float vert = 30.50f / mThick;
            float Xoffs = vert * (float)Math.Cos(XY_angle);
            float Zoffs = vert * (float)Math.Sin(XY_angle);

            float fillet = 1.0f / mThick;

            // The 30 and 60 degree sines and cosines give the two interior points of each
            // three-segment quarter arc, as in the other method.
            float th = (float)Math.Cos(Math.PI / 6F);
            float sh = (float)Math.Sin(Math.PI / 6F);
            float c = (float)Math.Cos(Math.PI / 3F);
            float s = (float)Math.Sin(Math.PI / 3F);

            // side piece

            float of1 = baseH - X0;
            // The side profile is a rectangle from b = l1 to l1 + Thick1 and Y = ln to lp (width
            // ThW around Y0). Its four corners are rounded with radius Buttm.
            float l1 = baseW + 0.25000f / mThick;
            float ln = Y0 - ThW / 2;
            float lp = Y0 + ThW / 2;

            // Even indices lie on the low-Y side and odd indices on the high-Y side. Index 0 to 6
            // walks the first arc, centred at (l1 + Buttm, ln + Buttm), from 0 to 90 degrees.
            p[0].X = of1 * cosXY + l1 * sinXY;
            p[0].Z = -of1 * sinXY + l1 * cosXY;
            p[0].Y = ln + Buttm;
            p[1] = p[0];
            p[1].Y = lp - Buttm;

            // The 30 degree point is at b = l1 + Buttm - Buttm*cos30 and Y = ln + Buttm -
            // Buttm*sin30. The high side mirrors this with + Buttm*sin30 about lp - Buttm.
            float of = l1 + Buttm - Buttm * th;
            float ln2 = ln + Buttm - Buttm * sh;
            float lp2 = lp - Buttm + Buttm * sh;
            p[2].X = of1 * cosXY + of * sinXY;
            p[2].Z = -of1 * sinXY + of * cosXY;
            p[2].Y = ln2;
            p[3] = p[2];
            p[3].Y = lp2;

            float of0 = l1 + Buttm - Buttm * c;
            float ln0 = ln + Buttm - Buttm * s;
            float lp0 = lp - Buttm + Buttm * s;

            p[4].X = of1 * cosXY + of0 * sinXY;
            p[4].Z = -of1 * sinXY + of0 * cosXY;
            p[4].Y = ln0;
            p[5] = p[4];
            p[5].Y = lp0;

            of = l1 + Buttm;

            p[6].X = of1 * cosXY + of * sinXY;
            p[6].Z = -of1 * sinXY + of * cosXY;
            p[6].Y = ln;
            p[7] = p[6];
            p[7].Y = lp;

            // The far arc is centred at (l1 + Thick1 - Buttm, ln + Buttm). It reuses the Y values
            // ln0 and ln2 in reverse order, ending at b = l1 + Thick1.
            of = l1 + Thick1 - Buttm;

            p[8].X = of1 * cosXY + of * sinXY;
            p[8].Z = -of1 * sinXY + of * cosXY;
            p[8].Y = ln;
            p[9] = p[8];
            p[9].Y = lp;

            float of2 = of + Buttm * c;

            p[10].X = of1 * cosXY + of2 * sinXY;
            p[10].Z = -of1 * sinXY + of2 * cosXY;
            p[10].Y = ln0;
            p[11] = p[10];
            p[11].Y = lp0;

            float of3 = of + Buttm * th;

            p[12].X = of1 * cosXY + of3 * sinXY;
            p[12].Z = -of1 * sinXY + of3 * cosXY;
            p[12].Y = ln2;
            p[13] = p[12];
            p[13].Y = lp2;

            of += Buttm;

            p[14].X = of1 * cosXY + of * sinXY;
            p[14].Z = -of1 * sinXY + of * cosXY;
            p[14].Y = ln + Buttm;
            p[15] = p[14];
            p[15].Y = lp - Buttm;

            // Seven strips, each spanning the full Y width between a low-side and high-side pair,
            // fill the profile in the plane a = of1.
            Write3DFACE(strBoxes, p[0], p[2], p[3], p[1],2);
            Write3DFACE(strBoxes, p[2], p[4], p[5], p[3],10);
            Write3DFACE(strBoxes, p[4], p[6], p[7], p[5],10);
            Write3DFACE(strBoxes, p[6], p[8], p[9], p[7],10);
            Write3DFACE(strBoxes, p[8], p[10], p[11], p[9],10);
            Write3DFACE(strBoxes, p[10], p[12], p[13], p[11],10);
            Write3DFACE(strBoxes, p[12], p[14], p[15], p[13],8);

            // The extruded face is a copy of the whole profile moved vert along +a. The strips
            // below use reversed vertex order, so this face points the opposite way.
            p.CopyTo(q, 0);
            for (int n = 0; n < q.Count(); n++)
            {
                q[n].X += Xoffs;
                q[n].Z -= Zoffs;
            }

            Write3DFACE(strBoxes, q[0], q[1], q[3], q[2],4);
            Write3DFACE(strBoxes, q[2], q[3], q[5], q[4],5);
            Write3DFACE(strBoxes, q[4], q[5], q[7], q[6],5);
            Write3DFACE(strBoxes, q[6], q[7], q[9], q[8],5);
            Write3DFACE(strBoxes, q[8], q[9], q[11], q[10],5);
            Write3DFACE(strBoxes, q[10], q[11], q[13], q[12],5);
            Write3DFACE(strBoxes, q[12], q[13], q[15], q[14],1);

            //draw edges
            Write3DFACE(strBoxes, q[1], q[0], p[0], p[1],10);
            // The side walls follow the outline around its perimeter: up the low-Y side 0, 2, 4, …
            // 14, across at the far end, and back down the odd indices to 1.
            Write3DFACE(strBoxes, q[0], q[2], p[2], p[0],10);
            Write3DFACE(strBoxes, q[0], q[2], p[2], p[0],10);
            Write3DFACE(strBoxes, q[2], q[4], p[4], p[2],10);
            Write3DFACE(strBoxes, q[4], q[6], p[6], p[4],10);
            Write3DFACE(strBoxes, q[6], q[8], p[8], p[6],10);
            Write3DFACE(strBoxes, q[8], q[10], p[10], p[8],10);
            Write3DFACE(strBoxes, q[10], q[12], p[12], p[10],10);
            Write3DFACE(strBoxes, q[12], q[14], p[14], p[12],10);
            Write3DFACE(strBoxes, q[14], q[15], p[15], p[14],10);
            Write3DFACE(strBoxes, q[15], q[13], p[13], p[15],10);
            Write3DFACE(strBoxes, q[13], q[11], p[11], p[13],10);
            Write3DFACE(strBoxes, q[11], q[9], p[9], p[11],10);
            Write3DFACE(strBoxes, q[9], q[7], p[7], p[9],10);
            Write3DFACE(strBoxes, q[7], q[5], p[5], p[7],10);
            Write3DFACE(strBoxes, q[5], q[3], p[3], p[5],10);
            Write3DFACE(strBoxes, q[3], q[1], p[1], p[3],10);

            // base+back 
            Point3d[] p2 = new Point3d[20];
            Point3d[] q2 = new Point3d[20];

            // The base plate has thickness fillet in Y, from y1 to y2, centred on Y0. Every
            // outline point is first placed at y1.
            float y1 = Y0 - fillet / 2;
            float y2 = Y0 + fillet / 2;

            // cut is the corner radius of the plate outline, cut2 sets its widest b extent, and
            // cut3 sets where the inner split points lie along a.
            float vert0 = 6.000f / mThick;
            float cut = 1.500f / mThick;
            float cut2 = 6.500f / mThick;
            float cut3 = 3.500f / mThick;

            // The plate starts at a = of1 + Zoffs2 and runs vert0 further. With mThick = 12 that
            // is a from of1 + 28/12 to of1 + 34/12, which lies inside the side piece's extent of
            // vert = 30.5/12.
            float Zoffs2 = 28.000f / mThick;
            float Xoffs2 = baseH - X0 + Zoffs2;

            // In units of 1/mThick, relative to b = 0: l1 = 1.03, ln3 = 4.53, lp3 = 7.53, and ln0a
            // = lp3 - cut = 6.03.
            float ln3 = l1 + Thick1;
            p2[0].X = Xoffs2 * cosXY + ln3 * sinXY;
            p2[0].Z = -Xoffs2 * sinXY + ln3 * cosXY;
            p2[0].Y = y1;

            float lp3 = l1 + cut2;
            float ln0a = lp3 - cut;
            p2[1].X = Xoffs2 * cosXY + ln0a * sinXY;
            p2[1].Z = -Xoffs2 * sinXY + ln0a * cosXY;
            p2[1].Y = y1;

            // Points 1 to 4 form an arc of radius cut centred at (Xoffs2 + cut, ln0a). For
            // example, p2[2] is at a = centre - cut*cos30 and b = ln0a + cut*sin30.
            float of4 = Xoffs2 + cut;
            float of2a = of4 - cut * th;
            float of3a = ln0a + cut * sh;
            p2[2].X = of2a * cosXY + of3a * sinXY;
            p2[2].Z = -of2a * sinXY + of3a * cosXY;
            p2[2].Y = y1;

            float de2 = of4 - cut * c;
            float de3 = ln0a + cut * s;
            p2[3].X = de2 * cosXY + de3 * sinXY;
            p2[3].Z = -de2 * sinXY + de3 * cosXY;
            p2[3].Y = y1;

            p2[4].X = of4 * cosXY + lp3 * sinXY;
            p2[4].Z = -of4 * sinXY + lp3 * cosXY;
            p2[4].Y = y1;

            // Points 5 to 8 form the second outer arc, centred at (of5 - cut, ln0a) and ending at
            // a = of5.
            float of5 = Xoffs2 + vert0;

            float of4a = of5 - cut;
            p2[5].X = of4a * cosXY + lp3 * sinXY;
            p2[5].Z = -of4a * sinXY + lp3 * cosXY;
            p2[5].Y = y1;

            float de0 = of4a + cut * c;
            p2[6].X = de0 * cosXY + de3 * sinXY;
            p2[6].Z = -de0 * sinXY + de3 * cosXY;
            p2[6].Y = y1;

            float dk2 = of4a + cut * th;
            p2[7].X = dk2 * cosXY + of3a * sinXY;
            p2[7].Z = -dk2 * sinXY + of3a * cosXY;
            p2[7].Y = y1;

            p2[8].X = of5 * cosXY + ln0a * sinXY;
            p2[8].Z = -of5 * sinXY + ln0a * cosXY;
            p2[8].Y = y1;

            // Points 9 to 12 form an arc centred at (of5 - cut, l1 + cut), ending at b = l1, where
            // dk0 = 2.53 and dk5 and dk3 are its 30 and 60 degree b values.
            float dk0 = l1 + cut;
            float dk5 = dk0 - cut * sh;
            p2[9].X = of5 * cosXY + dk0 * sinXY;
            p2[9].Z = -of5 * sinXY + dk0 * cosXY;
            p2[9].Y = y1;

            p2[10].X = dk2 * cosXY + dk5 * sinXY;
            p2[10].Z = -dk2 * sinXY + dk5 * cosXY;
            p2[10].Y = y1;

            float dk3 = dk0 - cut * s;
            p2[11].X = de0 * cosXY + dk3 * sinXY;
            p2[11].Z = -de0 * sinXY + dk3 * cosXY;
            p2[11].Y = y1;

            p2[12].X = of4a * cosXY + l1 * sinXY;
            p2[12].Z = -of4a * sinXY + l1 * cosXY;
            p2[12].Y = y1;

            // ln1 = of5 - cut3 = Xoffs2 + 2.5 (in units of 1/mThick). Points 13 to 19 at a = ln1,
            // plus point 15, are interior split points. They let the outline be covered by convex
            // quads.
            float ln1 = of5 - cut3;
            p2[13].X = ln1 * cosXY + l1 * sinXY;
            p2[13].Z = -ln1 * sinXY + l1 * cosXY;
            p2[13].Y = y1;

            p2[14].X = ln1 * cosXY + ln3 * sinXY;
            p2[14].Z = -ln1 * sinXY + ln3 * cosXY;
            p2[14].Y = y1;

            p2[15].X = of5 * cosXY + ln3 * sinXY;
            p2[15].Z = -of5 * sinXY + ln3 * cosXY;
            p2[15].Y = y1;

            // Points 16 to 19 repeat the b values of arc points 9 to 11 and 1 at a = ln1, so each
            // fan quad lines up with one arc segment.
            p2[16].X = ln1 * cosXY + dk0 * sinXY;
            p2[16].Z = -ln1 * sinXY + dk0 * cosXY;
            p2[16].Y = y1;

            p2[17].X = ln1 * cosXY + dk5 * sinXY;
            p2[17].Z = -ln1 * sinXY + dk5 * cosXY;
            p2[17].Y = y1;
            p2[18].X = ln1 * cosXY + dk3 * sinXY;
            p2[18].Z = -ln1 * sinXY + dk3 * cosXY;
            p2[18].Y = y1;

            p2[19].X = ln1 * cosXY + ln0a * sinXY;
            p2[19].Z = -ln1 * sinXY + ln0a * cosXY;
            p2[19].Y = y1;

            // Copies the outline and then moves each point to y2, which gives the other face of
            // the plate.
            p2.CopyTo(q2, 0);
            for (int n = 0; n < q2.Count(); n++)
            {
                q2[n].Y = y2;
            }

            // Nine quads tile the outline at y1: three for the upper arc region, two for the
            // middle band and four for the lower arc region. They share the edges at points 14,
            // 19, 15, 8 and 16 to 18.
            Write3DFACE(strBoxes, p2[3], p2[6], p2[5], p2[4],1);
            Write3DFACE(strBoxes, p2[2], p2[7], p2[6], p2[3],5);
            Write3DFACE(strBoxes, p2[1], p2[8], p2[7], p2[2],5);
            Write3DFACE(strBoxes, p2[0], p2[14], p2[19], p2[1],6);
            Write3DFACE(strBoxes, p2[14], p2[15], p2[8], p2[19],13);
            Write3DFACE(strBoxes, p2[16], p2[9], p2[15], p2[14],5);
            Write3DFACE(strBoxes, p2[17], p2[10], p2[9], p2[16],5);
            Write3DFACE(strBoxes, p2[18], p2[11], p2[10], p2[17],5);
            Write3DFACE(strBoxes, p2[13], p2[12], p2[11], p2[18],4);

            //draw
            Write3DFACE(strBoxes, q2[3], q2[4], q2[5], q2[6],8);
            // Same tiling at y2, with the vertex order of each quad reversed.
            Write3DFACE(strBoxes, q2[2], q2[3], q2[6], q2[7],10);
            Write3DFACE(strBoxes, q2[1], q2[2], q2[7], q2[8],10);

            Write3DFACE(strBoxes, q2[0], q2[1], q2[19], q2[14],6);
            Write3DFACE(strBoxes, q2[14], q2[19], q2[8], q2[15],11);
            Write3DFACE(strBoxes, q2[16], q2[14], q2[15], q2[9],10);
            Write3DFACE(strBoxes, q2[17], q2[16], q2[9], q2[10],10);
            Write3DFACE(strBoxes, q2[18], q2[17], q2[10], q2[11],10);
            Write3DFACE(strBoxes, q2[13], q2[18], q2[11], q2[12],2);

            //draw
            Write3DFACE(strBoxes, q2[0], p2[0], p2[1], q2[1],4);
            // Edge walls join consecutive outline points 0 to 13 between the two faces.
            Write3DFACE(strBoxes, q2[1], p2[1], p2[2], q2[2],5);
            Write3DFACE(strBoxes, q2[2], p2[2], p2[3], q2[3],5);
            Write3DFACE(strBoxes, q2[3], p2[3], p2[4], q2[4],5);
            Write3DFACE(strBoxes, q2[4], p2[4], p2[5], q2[5],5);
            Write3DFACE(strBoxes, q2[5], p2[5], p2[6], q2[6],5);
            Write3DFACE(strBoxes, q2[6], p2[6], p2[7], q2[7],5);
            Write3DFACE(strBoxes, q2[7], p2[7], p2[8], q2[8],5);
            Write3DFACE(strBoxes, q2[8], p2[8], p2[9], q2[9],5);
            Write3DFACE(strBoxes, q2[9], p2[9], p2[10], q2[10],5);
            Write3DFACE(strBoxes, q2[10], p2[10], p2[11], q2[11],5);
            Write3DFACE(strBoxes, q2[11], p2[11], p2[12], q2[12],5);
            Write3DFACE(strBoxes, q2[12], p2[12], p2[13], q2[13],1);
        }
    }
}
