/*
 * Writes two solid frame pieces into the DXF output as 3DFACE quads, one method per piece. Both
 * methods read the units option to set a divisor `d`, then divide every hard-coded dimension by
 * it. Each builds a 2D profile in local (x, z) coordinates and rotates it about the Y axis by the
 * first speaker's ActualPointingAngle. The profile is then extruded by copying the point array and
 * shifting the copy. Every face goes to the shared `strBoxes` target through Write3DFACE; neither
 * method returns a value, and neither depends on the other having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LACModel;
using LACUtilities;
using System.Windows;

namespace ELRITRA
{
    /// <summary>
    /// Class used to create a DXF drawing for the specified array setup.
    /// </summary>
    partial class DXF : IDisposable
    {
        /// <summary>
        /// Draws a tube and a flat bracket plate. X0 is subtracted from the local x of both pieces,
        /// and Y0 centres their Y spans, so the caller sets where the pieces sit.
        /// </summary>
        private void WriteV25_EB_rear(float X0, float Y0)
        {
            // All dimensions below are divided by `d`. For example, with d = 12, w0 = 2.25 / 12 =
            // 0.1875; in meter units `d` is first multiplied by M2Ft.
            float d = 12;
            if (OptionsMdl.Units == DataUnits.Meters)
            {
                d *= M2Ft;
            }
            // Index 0 is read without a check, so Speakers needs at least one entry. Math.Cos and
            // Math.Sin treat the angle as radians.
            var th = ArrayMdl.Speakers[0].ActualPointingAngle;

            var ct = (float)Math.Cos(th);
            var st = (float)Math.Sin(th);
            // The elements are assigned field by field with no constructor, so Point3d must be a
            // value type. That also means `v1[1] = v1[0]` makes an independent copy that can then
            // be edited alone.
            var v1 = new Point3d[16];
            var v2 = new Point3d[16];

            var w0 = 2.25f / d;
            var h0 = 0.78f / d;
            var hr = 2.5f / d;
            var hl = 3.5f / d;
            var hm = 0.375f / d;

            // `dx` and `dz` are the extrusion offset. Because local +x maps to (ct, -st) in world
            // (X, Z), subtracting `dx` and adding `dz` moves a point `dist` back along local -x.
            // At th = 0 that is just X - 30.5/d.
            var dist = 30.5f / d;

            var dx = dist * ct;
            var dz = dist * st;

            var dw = 1f / d;

            // π/6 and π/3. Together with 0 and π/2 these give four points per quarter circle, so
            // each rounded corner is approximated by three segments.
            var c = (float)Math.Cos(0.5235987755982988);
            var s = (float)Math.Sin(0.5235987755982988);
            var c2 = (float)Math.Cos(1.0471975511965976);
            var s2 = (float)Math.Sin(1.0471975511965976);

            // The tube's section is a rounded rectangle in the (z, Y) plane at fixed local x: z
            // runs from z to z + hl, Y runs from yb to yt, and each corner has radius hm.
            var x = w0 - X0;
            var z = h0 + 0.25f / d;
            var yb = Y0 - hr / 2;
            var yt = Y0 + hr / 2;

            // Every point uses the same rotation, X = x·ct + z·st and Z = -x·st + z·ct. At th = 0
            // this leaves (x, z) unchanged; at th = π/2 it gives X = z, Z = -x.
            v1[0].X = x * ct + z * st;
            v1[0].Z = -x * st + z * ct;
            v1[0].Y = yb + hm;

            // Points come in pairs with identical X and Z: even indices sit on the low-Y side and
            // odd indices on the high-Y side. The face strips below rely on this pairing.
            v1[1] = v1[0];
            v1[1].Y = yt - hm;

            // This is the arc centred at (z + hm, yb + hm). At 30° the point is hm·cos30 before
            // the centre in z and hm·sin30 below it in Y. With d = 12, hm = 0.03125 and zl ≈ z +
            // 0.0042.
            var zl = z + hm - hm * c;
            var ybz = yb + hm - hm * s;
            var ytz = yt - hm + hm * s;

            v1[2].X = x * ct + zl * st;
            v1[2].Z = -x * st + zl * ct;
            v1[2].Y = ybz;

            v1[3] = v1[2];
            v1[3].Y = ytz;

            var zl2 = z + hm - hm * c2;
            var ybz2 = yb + hm - hm * s2;
            var ytz2 = yt - hm + hm * s2;

            v1[4].X = x * ct + zl2 * st;
            v1[4].Z = -x * st + zl2 * ct;
            v1[4].Y = ybz2;

            v1[5] = v1[4];
            v1[5].Y = ytz2;

            // The 90° point of the first corner: z + hm, on the flat Y edges yb and yt.
            var zl3 = z + hm;

            v1[6].X = x * ct + zl3 * st;
            v1[6].Z = -x * st + zl3 * ct;
            v1[6].Y = yb;

            v1[7] = v1[6];
            v1[7].Y = yt;

            // The second corner is centred at zr = z + hl - hm. Its points run outward from the
            // flat edge at 60° and then 30°, reusing the Y values of the first corner in reverse
            // order.
            var zr = z + hl - hm;

            v1[8].X = x * ct + zr * st;
            v1[8].Z = -x * st + zr * ct;
            v1[8].Y = yb;

            v1[9] = v1[8];
            v1[9].Y = yt;

            var zr2 = zr + hm * c2;

            v1[10].X = x * ct + zr2 * st;
            v1[10].Z = -x * st + zr2 * ct;
            v1[10].Y = ybz2;

            v1[11] = v1[10];
            v1[11].Y = ytz2;

            var zr3 = zr + hm * c;

            v1[12].X = x * ct + zr3 * st;
            v1[12].Z = -x * st + zr3 * ct;
            v1[12].Y = ybz;

            v1[13] = v1[12];
            v1[13].Y = ytz;

            var zr4 = zr + hm;

            v1[14].X = x * ct + zr4 * st;
            v1[14].Z = -x * st + zr4 * ct;
            v1[14].Y = yb + hm;

            v1[15] = v1[14];
            v1[15].Y = yt - hm;

            // The front cap is filled as seven quads, each spanning one low-Y/high-Y pair to the
            // next pair along z.
            Write3DFACE(strBoxes, v1[0], v1[1], v1[3], v1[2], 0x04);
            Write3DFACE(strBoxes, v1[2], v1[3], v1[5], v1[4], 0x05);
            Write3DFACE(strBoxes, v1[4], v1[5], v1[7], v1[6], 0x05);
            Write3DFACE(strBoxes, v1[6], v1[7], v1[9], v1[8], 0x05);
            Write3DFACE(strBoxes, v1[8], v1[9], v1[11], v1[10], 0x05);
            Write3DFACE(strBoxes, v1[10], v1[11], v1[13], v1[12], 0x05);
            Write3DFACE(strBoxes, v1[12], v1[13], v1[15], v1[14], 0x01);

            // The back ring is a copy of the front ring shifted by the extrusion offset. Because
            // the elements are values, shifting `v2` leaves `v1` untouched.
            v1.CopyTo(v2, 0);

            for (int i = 0; i < v2.Count(); i++)
            {
                v2[i].X -= dx;
                v2[i].Z += dz;
            }

            // The back cap takes the same quads with the vertex order reversed, so its winding is
            // opposite to the front cap.
            Write3DFACE(strBoxes, v2[0], v2[2], v2[3], v2[1], 0x02);
            Write3DFACE(strBoxes, v2[2], v2[4], v2[5], v2[3], 0x0a);
            Write3DFACE(strBoxes, v2[4], v2[6], v2[7], v2[5], 0x0a);
            Write3DFACE(strBoxes, v2[6], v2[8], v2[9], v2[7], 0x0a);
            Write3DFACE(strBoxes, v2[8], v2[10], v2[11], v2[9], 0x0a);
            Write3DFACE(strBoxes, v2[10], v2[12], v2[13], v2[11], 0x0a);
            Write3DFACE(strBoxes, v2[12], v2[14], v2[15], v2[13], 0x08);
            // The side walls link each front edge to its back counterpart. They walk the perimeter
            // 1→0→2→…→14→15→13→…→3→1, so consecutive points in that loop are adjacent on the
            // section.
            Write3DFACE(strBoxes, v1[1], v1[0], v2[0], v2[1], 0x0a);
            Write3DFACE(strBoxes, v1[0], v1[2], v2[2], v2[0], 0x0a);
            Write3DFACE(strBoxes, v1[2], v1[4], v2[4], v2[2], 0x0a);
            Write3DFACE(strBoxes, v1[4], v1[6], v2[6], v2[4], 0x0a);
            Write3DFACE(strBoxes, v1[6], v1[8], v2[8], v2[6], 0x0a);
            Write3DFACE(strBoxes, v1[8], v1[10], v2[10], v2[8], 0x0a);
            Write3DFACE(strBoxes, v1[10], v1[12], v2[12], v2[10], 0x0a);
            Write3DFACE(strBoxes, v1[12], v1[14], v2[14], v2[12], 0x0a);
            Write3DFACE(strBoxes, v1[14], v1[15], v2[15], v2[14], 0x0a);
            Write3DFACE(strBoxes, v1[14], v1[15], v2[15], v2[14], 0x0a);
            Write3DFACE(strBoxes, v1[14], v1[15], v2[15], v2[14], 0x0a);
            Write3DFACE(strBoxes, v1[15], v1[13], v2[13], v2[15], 0x0a);
            Write3DFACE(strBoxes, v1[13], v1[11], v2[11], v2[13], 0x0a);
            Write3DFACE(strBoxes, v1[11], v1[9], v2[9], v2[11], 0x0a);
            Write3DFACE(strBoxes, v1[9], v1[7], v2[7], v2[9], 0x0a);
            Write3DFACE(strBoxes, v1[7], v1[5], v2[5], v2[7], 0x0a);
            Write3DFACE(strBoxes, v1[5], v1[3], v2[3], v2[5], 0x0a);
            Write3DFACE(strBoxes, v1[3], v1[1], v2[1], v2[3], 0x0a);

            // The second piece is a flat plate. Its profile lies in local (x, z), and it is
            // extruded across Y by `dw`.
            var va1 = new Point3d[20];
            var va2 = new Point3d[20];

            // The plate is `dw` thick and centred on Y0. Every `va1` point uses ybb and every
            // `va2` point uses ybt.
            var ybb = Y0 - dw / 2;
            var ybt = Y0 + dw / 2;

            var z0 = 6f / d;
            var bth0 = 1.5f / d;
            var bt1 = 6.5f / d;
            var bt2 = 3.5f / d;
            var bx = 28f / d;

            // `x`, `zl`, `zr` and the `zr*` variables from the tube are reused here with new
            // meanings. `z` keeps its earlier value of h0 + 0.25/d, so both pieces share the same
            // base height.
            x = w0 - X0 - bx;
            zl = z + hl;

            va1[0].X = x * ct + zl * st;
            va1[0].Z = -x * st + zl * ct;
            va1[0].Y = ybb;

            // The first rounded corner has radius bth0 and is centred at (xl, zt2). It runs from
            // va1[1] at 0° through 30° and 60° to va1[4] at 90°.
            var zt1 = z + bt1;
            var zt2 = zt1 - bth0;
            va1[1].X = x * ct + zt2 * st;
            va1[1].Z = -x * st + zt2 * ct;
            va1[1].Y = ybb;

            var xl = x - bth0;
            var xl2 = xl + bth0 * c;
            var ztl2 = zt2 + bth0 * s;
            va1[2].X = xl2 * ct + ztl2 * st;
            va1[2].Z = -xl2 * st + ztl2 * ct;
            va1[2].Y = ybb;
            var xl3 = xl + bth0 * c2;
            var ztl3 = zt2 + bth0 * s2;
            va1[3].X = xl3 * ct + ztl3 * st;
            va1[3].Z = -xl3 * st + ztl3 * ct;
            va1[3].Y = ybb;
            va1[4].X = xl * ct + zt1 * st;
            va1[4].Z = -xl * st + zt1 * ct;
            va1[4].Y = ybb;

            // The second corner is centred at (zf, zt2). Points 5 to 8 run from 90° to 180° by
            // using -c2 and -c, ending at (xf, zt2).
            var xf = x - z0;
            var zf = xf + bth0;
            va1[5].X = zf * ct + zt1 * st;
            va1[5].Z = -zf * st + zt1 * ct;
            va1[5].Y = ybb;
            var zf2 = zf - bth0 * c2;
            va1[6].X = zf2 * ct + ztl3 * st;
            va1[6].Z = -zf2 * st + ztl3 * ct;
            va1[6].Y = ybb;
            var zf3 = zf - bth0 * c;
            va1[7].X = zf3 * ct + ztl2 * st;
            va1[7].Z = -zf3 * st + ztl2 * ct;
            va1[7].Y = ybb;
            va1[8].X = xf * ct + zt2 * st;
            va1[8].Z = -xf * st + zt2 * ct;
            va1[8].Y = ybb;
            // The third corner is centred at (zf, z + bth0). It goes from (xf, zr) at 180° down to
            // (zf, z) at 270°.
            zr = z + bth0;
            va1[9].X = xf * ct + zr * st;
            va1[9].Z = -xf * st + zr * ct;
            va1[9].Y = ybb;
            zr2 = zr - bth0 * s;
            va1[10].X = zf3 * ct + zr2 * st;
            va1[10].Z = -zf3 * st + zr2 * ct;
            va1[10].Y = ybb;
            zr3 = zr - bth0 * s2;
            va1[11].X = zf2 * ct + zr3 * st;
            va1[11].Z = -zf2 * st + zr3 * ct;
            va1[11].Y = ybb;
            zr4 = z;
            va1[12].X = zf * ct + zr4 * st;
            va1[12].Z = -zf * st + zr4 * ct;
            va1[12].Y = ybb;
            // Points 16 to 19 lie on the column x = xr at the heights of the arc points. This lets
            // the cap be split into four-sided faces that share vertices with the arcs.
            var xr = xf + bt2;
            va1[13].X = xr * ct + zr4 * st;
            va1[13].Z = -xr * st + zr4 * ct;
            va1[13].Y = ybb;
            va1[14].X = xr * ct + zl * st;
            va1[14].Z = -xr * st + zl * ct;
            va1[14].Y = ybb;
            va1[15].X = xf * ct + zl * st;
            va1[15].Z = -xf * st + zl * ct;
            va1[15].Y = ybb;
            va1[16].X = xr * ct + zr * st;
            va1[16].Z = -xr * st + zr * ct;
            va1[16].Y = ybb;
            va1[17].X = xr * ct + zr2 * st;
            va1[17].Z = -xr * st + zr2 * ct;
            va1[17].Y = ybb;
            va1[18].X = xr * ct + zr3 * st;
            va1[18].Z = -xr * st + zr3 * ct;
            va1[18].Y = ybb;
            va1[19].X = xr * ct + zt2 * st;
            va1[19].Z = -xr * st + zt2 * ct;
            va1[19].Y = ybb;

            // The second layer is an exact copy with only Y changed to ybt. This makes the plate's
            // edges perpendicular to Y.
            va1.CopyTo(va2, 0);

            for (int i = 0; i < va2.Count(); i++)
            {
                va2[i].Y = ybt;
            }

            // The near cap is tiled in quads: the top band between the first two corners, then the
            // area between the columns, then the bottom band around the third corner.
            Write3DFACE(strBoxes, va1[3], va1[4], va1[5], va1[6], 0x08);
            Write3DFACE(strBoxes, va1[2], va1[3], va1[6], va1[7], 0x0a);
            Write3DFACE(strBoxes, va1[1], va1[2], va1[7], va1[8], 0x0a);
            Write3DFACE(strBoxes, va1[0], va1[1], va1[19], va1[14], 0x06);
            Write3DFACE(strBoxes, va1[14], va1[19], va1[8], va1[15], 0x0b);
            Write3DFACE(strBoxes, va1[16], va1[14], va1[15], va1[9], 0x0a);
            Write3DFACE(strBoxes, va1[17], va1[16], va1[9], va1[10], 0x0a);
            Write3DFACE(strBoxes, va1[18], va1[17], va1[10], va1[11], 0x0a);
            Write3DFACE(strBoxes, va1[13], va1[18], va1[11], va1[12], 0x02);
            // The far cap uses the same tiling with reversed vertex order, so it winds opposite to
            // the near cap.
            Write3DFACE(strBoxes, va2[3], va2[6], va2[5], va2[4], 0x01);
            Write3DFACE(strBoxes, va2[2], va2[7], va2[6], va2[3], 0x05);
            Write3DFACE(strBoxes, va2[1], va2[8], va2[7], va2[2], 0x05);
            Write3DFACE(strBoxes, va2[0], va2[14], va2[19], va2[1], 0x06);
            Write3DFACE(strBoxes, va2[14], va2[15], va2[8], va2[19], 0x0d);
            Write3DFACE(strBoxes, va2[16], va2[9], va2[15], va2[14], 0x05);
            Write3DFACE(strBoxes, va2[17], va2[10], va2[9], va2[16], 0x05);
            Write3DFACE(strBoxes, va2[18], va2[11], va2[10], va2[17], 0x05);
            Write3DFACE(strBoxes, va2[13], va2[12], va2[11], va2[18], 0x04);
            // The edge walls follow consecutive profile points 0 through 13, joining each near
            // edge to the matching far edge.
            Write3DFACE(strBoxes, va1[0], va2[0], va2[1], va1[1], 0x04);
            Write3DFACE(strBoxes, va1[1], va2[1], va2[2], va1[2], 0x05);
            Write3DFACE(strBoxes, va1[2], va2[2], va2[3], va1[3], 0x05);
            Write3DFACE(strBoxes, va1[3], va2[3], va2[4], va1[4], 0x05);
            Write3DFACE(strBoxes, va1[4], va2[4], va2[5], va1[5], 0x05);
            Write3DFACE(strBoxes, va1[5], va2[5], va2[6], va1[6], 0x05);
            Write3DFACE(strBoxes, va1[6], va2[6], va2[7], va1[7], 0x05);
            Write3DFACE(strBoxes, va1[7], va2[7], va2[8], va1[8], 0x05);
            Write3DFACE(strBoxes, va1[8], va2[8], va2[9], va1[9], 0x05);
            Write3DFACE(strBoxes, va1[9], va2[9], va2[10], va1[10], 0x05);
            Write3DFACE(strBoxes, va1[10], va2[10], va2[11], va1[11], 0x05);
            Write3DFACE(strBoxes, va1[11], va2[11], va2[12], va1[12], 0x05);
            Write3DFACE(strBoxes, va1[12], va2[12], va2[13], va1[13], 0x01);
        }

        /// <summary>
        /// Draws a long shell with a rounded section and a thin tab, two Y-shifted copies of it,
        /// and four rectangular blocks. It takes no position arguments, so its geometry is placed
        /// only by `th` and the constants.
        /// </summary>
        private void WriteV25_AF()
        {
            float d = 12;

            if (OptionsMdl.Units == DataUnits.Meters)
            {
                d *= M2Ft;
            }
            var th = ArrayMdl.Speakers[0].ActualPointingAngle;

            var ct = (float)Math.Cos(th);
            var st = (float)Math.Sin(th);

            var v1 = new Point3d[20];
            var v2 = new Point3d[20];

            var w0 = 2.25f / d;
            var h0 = 0.78f / d;
            var d0 = 3f / d;
            var ld = 4f / d;
            var tz = 0.5f / d;
            var vr = 2.5f / d;
            var foffset = 0.375f / d;

            // The extrusion length is `dist`. Each back point below is its front point shifted by
            // (-dx, +dz), the same backward move along local x as in the tube.
            var dist = 30f / d;

            var dx = dist * ct;
            var dz = dist * st;

            // The section lies in the (h, Y) plane at fixed local x = w0. Its flat walls at h0
            // span Y from -z2 to +z2, leaving room for corners of radius foffset that reach ±d0/2.
            var z2 = d0 / 2 - foffset;

            v1[0].X = w0 * ct + h0 * st;
            v1[0].Z = -w0 * st + h0 * ct;
            v1[0].Y = -z2;

            v1[1] = v1[0];
            v1[1].Y = z2;

            // Here the back points are made one pair at a time instead of by copying the whole
            // array. The first quad is the wall at height h0.
            v2[0] = v1[0];
            v2[0].X -= dx;
            v2[0].Z += dz;

            v2[1] = v2[0];
            v2[1].Y = v1[1].Y;

            Write3DFACE(strBoxes, v1[0], v2[0], v2[1], v1[1], 0x00);

            var c = (float)Math.Cos(0.5235987755982988);
            var s = (float)Math.Sin(0.5235987755982988);
            var c2 = (float)Math.Cos(1.0471975511965976);
            var s2 = (float)Math.Sin(1.0471975511965976);

            // The first corners are centred at (h0 + foffset, ±z2). The 30° point gives Y = ±(z2 +
            // foffset·sin30) and h = h0 + foffset·(1 - cos30).
            var z2l = z2 + foffset * s;
            var hl = h0 + foffset - foffset * c;

            v1[2].X = w0 * ct + hl * st;
            v1[2].Z = -w0 * st + hl * ct;
            v1[2].Y = -z2l;

            v1[3] = v1[2];
            v1[3].Y = z2l;

            v2[2] = v1[2];
            v2[2].X -= dx;
            v2[2].Z += dz;

            v2[3] = v2[2];
            v2[3].Y = v1[3].Y;

            // The shell is open: only the low-Y and high-Y walls are written, one quad each per
            // segment, and no end caps are added.
            Write3DFACE(strBoxes, v1[0], v1[2], v2[2], v2[0], 0x02);
            Write3DFACE(strBoxes, v1[1], v2[1], v2[3], v1[3], 0x04);

            var z2l2 = z2 + foffset * s2;
            var hl2 = h0 + foffset - foffset * c2;

            v1[4].X = w0 * ct + hl2 * st;
            v1[4].Z = -w0 * st + hl2 * ct;
            v1[4].Y = -z2l2;

            v1[5] = v1[4];
            v1[5].Y = z2l2;

            v2[4] = v1[4];
            v2[4].X -= dx;
            v2[4].Z += dz;

            v2[5] = v2[4];
            v2[5].Y = v1[5].Y;

            Write3DFACE(strBoxes, v1[2], v1[4], v2[4], v2[2], 0x0a);
            Write3DFACE(strBoxes, v1[3], v2[3], v2[5], v1[5], 0x05);

            // At 90°, z3l = z2 + foffset = d0/2, so points 6 and 7 sit on the outer Y faces.
            var z3l = z2 + foffset;
            var hl3 = h0 + foffset;

            v1[6].X = w0 * ct + hl3 * st;
            v1[6].Z = -w0 * st + hl3 * ct;
            v1[6].Y = -z3l;

            v1[7] = v1[6];
            v1[7].Y = z3l;

            v2[6] = v1[6];
            v2[6].X -= dx;
            v2[6].Z += dz;

            v2[7] = v2[6];
            v2[7].Y = v1[7].Y;

            Write3DFACE(strBoxes, v1[4], v1[6], v2[6], v2[4], 0x08);
            Write3DFACE(strBoxes, v1[5], v2[5], v2[7], v1[7], 0x01);

            // The far corners are centred at hr = h0 + ld - foffset. They reuse the Y values of
            // points 4/5 and 2/3 in reverse order and finish at h0 + ld with Y = ±z2.
            var hr = h0 + ld - foffset;
            v1[8].X = w0 * ct + hr * st;
            v1[8].Z = -w0 * st + hr * ct;
            v1[8].Y = -z3l;

            v1[9] = v1[8];
            v1[9].Y = z3l;

            v2[8] = v1[8];
            v2[8].X -= dx;
            v2[8].Z += dz;

            v2[9] = v2[8];
            v2[9].Y = v1[9].Y;

            Write3DFACE(strBoxes, v1[6], v1[8], v2[8], v2[6], 0x00);
            Write3DFACE(strBoxes, v1[7], v2[7], v2[9], v1[9], 0x00);

            var hr2 = hr + foffset * c2;

            v1[10].X = w0 * ct + hr2 * st;
            v1[10].Z = -w0 * st + hr2 * ct;
            v1[10].Y = v1[4].Y;

            v1[11] = v1[10];
            v1[11].Y = v1[5].Y;

            v2[10] = v1[10];
            v2[10].X -= dx;
            v2[10].Z += dz;

            v2[11] = v2[10];
            v2[11].Y = v1[11].Y;

            Write3DFACE(strBoxes, v1[8], v1[10], v2[10], v2[8], 0x02);
            Write3DFACE(strBoxes, v1[9], v2[9], v2[11], v1[11], 0x04);

            var hr3 = hr + foffset * c;

            v1[12].X = w0 * ct + hr3 * st;
            v1[12].Z = -w0 * st + hr3 * ct;
            v1[12].Y = v1[2].Y;

            v1[13] = v1[12];
            v1[13].Y = v1[3].Y;

            v2[12] = v1[12];
            v2[12].X -= dx;
            v2[12].Z += dz;

            v2[13] = v2[12];
            v2[13].Y = v1[13].Y;

            Write3DFACE(strBoxes, v1[10], v1[12], v2[12], v2[10], 0x0a);
            Write3DFACE(strBoxes, v1[11], v2[11], v2[13], v1[13], 0x05);

            var hr4 = hr + foffset;

            v1[14].X = w0 * ct + hr4 * st;
            v1[14].Z = -w0 * st + hr4 * ct;
            v1[14].Y = v1[0].Y;

            v1[15] = v1[14];
            v1[15].Y = v1[1].Y;

            v2[14] = v1[14];
            v2[14].X -= dx;
            v2[14].Z += dz;

            v2[15] = v2[14];
            v2[15].Y = v1[15].Y;

            Write3DFACE(strBoxes, v1[12], v1[14], v2[14], v2[12], 0x08);
            Write3DFACE(strBoxes, v1[13], v2[13], v2[15], v1[15], 0x01);

            // The section turns inward at h0 + ld from ±z2 to ±tzo, starting a tab of thickness tz
            // centred on Y = 0.
            var tzo = tz / 2;
            v1[16] = v1[14];
            v1[16].Y = -tzo;

            v1[17] = v1[15];
            v1[17].Y = tzo;

            v2[16] = v2[14];
            v2[16].Y = -tzo;

            v2[17] = v2[15];
            v2[17].Y = tzo;

            Write3DFACE(strBoxes, v1[14], v1[16], v2[16], v2[14], 0x00);
            Write3DFACE(strBoxes, v1[15], v2[15], v2[17], v1[17], 0x00);

            // The tab extends vr beyond h0 + ld.
            var vrx = hr4 + vr;

            v1[18].X = w0 * ct + vrx * st;
            v1[18].Z = -w0 * st + vrx * ct;
            v1[18].Y = v1[16].Y;

            v1[19] = v1[18];
            v1[19].Y = v1[17].Y;

            v2[18] = v1[18];
            v2[18].X -= dx;
            v2[18].Z += dz;

            v2[19] = v2[18];
            v2[19].Y = v1[19].Y;

            Write3DFACE(strBoxes, v1[16], v1[18], v2[18], v2[16], 0x00);
            Write3DFACE(strBoxes, v1[17], v2[17], v2[19], v1[19], 0x00);

            // These close the tab: its outer edge, its front face, and its back face with reversed
            // winding.
            Write3DFACE(strBoxes, v1[18], v1[19], v2[19], v2[18], 0x00);
            Write3DFACE(strBoxes, v1[16], v1[17], v1[19], v1[18], 0x00);
            Write3DFACE(strBoxes, v2[16], v2[18], v2[19], v2[17], 0x00);

            // Two shifted copies of the whole shell are built from `v1`/`v2`, which hold the
            // unshifted points.
            var va1 = new Point3d[20];
            var va2 = new Point3d[20];
            v1.CopyTo(va1, 0);
            v2.CopyTo(va2, 0);

            var dy = 21.375f / d;

            // All points move by -dy. Tab points 16 to 19 move a further -tzo, which takes the tab
            // off centre. For example, the +tzo edge lands at -dy and the -tzo edge at -dy - tz,
            // so the copy's tab occupies Y from -dy - tz to -dy.
            for (var i = 0; i < va1.Count(); i++)
            {
                va1[i].Y -= dy;
                va2[i].Y -= dy;
                if (i <= 15)
                {
                    continue;
                }

                va1[i].Y -= tzo;
                va2[i].Y -= tzo;
            }

            Write3DFACE(strBoxes, va1[0], va2[0], va2[1], va1[1], 0x00);
            Write3DFACE(strBoxes, va1[0], va1[2], va2[2], va2[0], 0x02);
            Write3DFACE(strBoxes, va1[1], va2[1], va2[3], va1[3], 0x04);
            Write3DFACE(strBoxes, va1[2], va1[4], va2[4], va2[2], 0x0a);
            Write3DFACE(strBoxes, va1[3], va2[3], va2[5], va1[5], 0x05);
            Write3DFACE(strBoxes, va1[4], va1[6], va2[6], va2[4], 0x08);
            Write3DFACE(strBoxes, va1[5], va2[5], va2[7], va1[7], 0x01);
            Write3DFACE(strBoxes, va1[6], va1[8], va2[8], va2[6], 0x00);
            Write3DFACE(strBoxes, va1[7], va2[7], va2[9], va1[9], 0x00);
            Write3DFACE(strBoxes, va1[8], va1[10], va2[10], va2[8], 0x02);
            Write3DFACE(strBoxes, va1[9], va2[9], va2[11], va1[11], 0x04);
            Write3DFACE(strBoxes, va1[10], va1[12], va2[12], va2[10], 0x0a);
            Write3DFACE(strBoxes, va1[11], va2[11], va2[13], va1[13], 0x05);
            Write3DFACE(strBoxes, va1[12], va1[14], va2[14], va2[12], 0x08);
            Write3DFACE(strBoxes, va1[13], va2[13], va2[15], va1[15], 0x01);
            Write3DFACE(strBoxes, va1[14], va1[16], va2[16], va2[14], 0x00);
            Write3DFACE(strBoxes, va1[15], va2[15], va2[17], va1[17], 0x00);
            Write3DFACE(strBoxes, va1[16], va1[18], va2[18], va2[16], 0x00);
            Write3DFACE(strBoxes, va1[17], va2[17], va2[19], va1[19], 0x00);
            Write3DFACE(strBoxes, va1[18], va1[19], va2[19], va2[18], 0x00);
            Write3DFACE(strBoxes, va1[16], va1[17], va1[19], va1[18], 0x00);
            Write3DFACE(strBoxes, va2[16], va2[18], va2[19], va2[17], 0x00);

            // The copy is reset from the unshifted points before shifting +dy, so the two offsets
            // never add up. This copy's tab spans Y from dy to dy + tz.
            v1.CopyTo(va1, 0);
            v2.CopyTo(va2, 0);

            for (var i = 0; i < va1.Count(); i++)
            {
                va1[i].Y += dy;
                va2[i].Y += dy;
                if (i <= 15)
                {
                    continue;
                }

                va1[i].Y += tzo;
                va2[i].Y += tzo;
            }

            Write3DFACE(strBoxes, va1[0], va2[0], va2[1], va1[1], 0x00);
            Write3DFACE(strBoxes, va1[0], va1[2], va2[2], va2[0], 0x02);
            Write3DFACE(strBoxes, va1[1], va2[1], va2[3], va1[3], 0x04);
            Write3DFACE(strBoxes, va1[2], va1[4], va2[4], va2[2], 0x0a);
            Write3DFACE(strBoxes, va1[3], va2[3], va2[5], va1[5], 0x05);
            Write3DFACE(strBoxes, va1[4], va1[6], va2[6], va2[4], 0x08);
            Write3DFACE(strBoxes, va1[5], va2[5], va2[7], va1[7], 0x01);
            Write3DFACE(strBoxes, va1[6], va1[8], va2[8], va2[6], 0x00);
            Write3DFACE(strBoxes, va1[7], va2[7], va2[9], va1[9], 0x00);
            Write3DFACE(strBoxes, va1[8], va1[10], va2[10], va2[8], 0x02);
            Write3DFACE(strBoxes, va1[9], va2[9], va2[11], va1[11], 0x04);
            Write3DFACE(strBoxes, va1[10], va1[12], va2[12], va2[10], 0x0a);
            Write3DFACE(strBoxes, va1[11], va2[11], va2[13], va1[13], 0x05);
            Write3DFACE(strBoxes, va1[12], va1[14], va2[14], va2[12], 0x08);
            Write3DFACE(strBoxes, va1[13], va2[13], va2[15], va1[15], 0x01);
            Write3DFACE(strBoxes, va1[14], va1[16], va2[16], va2[14], 0x00);
            Write3DFACE(strBoxes, va1[15], va2[15], va2[17], va1[17], 0x00);
            Write3DFACE(strBoxes, va1[16], va1[18], va2[18], va2[16], 0x00);
            Write3DFACE(strBoxes, va1[17], va2[17], va2[19], va1[19], 0x00);
            Write3DFACE(strBoxes, va1[18], va1[19], va2[19], va2[18], 0x00);
            Write3DFACE(strBoxes, va1[16], va1[17], va1[19], va1[18], 0x00);
            Write3DFACE(strBoxes, va2[16], va2[18], va2[19], va2[17], 0x00);

            // Next come rectangular blocks. Each one lies between x = kx1 and kx2 = kx1 - kw,
            // spans h from h0 to h0 + ld, and spans Y from d0/2 to d0/2 + kl.
            var kzo = 4.4f / d;
            var kl = 18.375f / d;
            var kw = 2f / d;

            var kx1 = w0 - kzo;

            // `v1` and `v2` are reused here; only indices 0 to 3 are overwritten and used from
            // this point on.
            v1[0].X = kx1 * ct + (h0 + ld) * st;
            v1[0].Z = -kx1 * st + (h0 + ld) * ct;
            v1[0].Y = d0 / 2;

            v1[1].X = kx1 * ct + h0 * st;
            v1[1].Z = -kx1 * st + h0 * ct;
            v1[1].Y = v1[0].Y;

            v1[2] = v1[1];
            v1[2].Y += kl;

            v1[3] = v1[0];
            v1[3].Y += kl;

            var kx2 = kx1 - kw;

            v2[0].X = kx2 * ct + (h0 + ld) * st;
            v2[0].Z = -kx2 * st + (h0 + ld) * ct;
            v2[0].Y = d0 / 2;

            v2[1].X = kx2 * ct + h0 * st;
            v2[1].Z = -kx2 * st + h0 * ct;
            v2[1].Y = v2[0].Y;

            v2[2] = v2[1];
            v2[2].Y += kl;

            v2[3] = v2[0];
            v2[3].Y += kl;

            // Four faces are written: the two at constant x and the two at constant h.
            Write3DFACE(strBoxes, v1[0], v1[1], v1[2], v1[3], 0x00);
            Write3DFACE(strBoxes, v1[0], v1[3], v2[3], v2[0], 0x00);
            Write3DFACE(strBoxes, v2[0], v2[3], v2[2], v2[1], 0x00);
            Write3DFACE(strBoxes, v1[1], v1[2], v2[2], v2[1], 0x00);

            // A copy of the block is shifted -dy in Y. Only the first four points are moved
            // because only those are drawn.
            v1.CopyTo(va1, 0);
            v2.CopyTo(va2, 0);

            dy = 21.375f / d;

            for (var i = 0; i < 4; i++)
            {
                va1[i].Y -= dy;
                va2[i].Y -= dy;
            }

            Write3DFACE(strBoxes, va1[0], va1[1], va1[2], va1[3], 0x00);
            Write3DFACE(strBoxes, va1[0], va1[3], va2[3], va2[0], 0x00);
            Write3DFACE(strBoxes, va2[0], va2[3], va2[2], va2[1], 0x00);
            Write3DFACE(strBoxes, va1[1], va1[2], va2[2], va2[1], 0x00);

            // The second block is moved a further kwo2 along -x. kx1 and kx2 are both reduced, so
            // its width stays kw.
            var kwo2 = 19.2f / d;
            kx1 -= kwo2;

            v1[0].X = kx1 * ct + (h0 + ld) * st;
            v1[0].Z = -kx1 * st + (h0 + ld) * ct;
            v1[0].Y = d0 / 2;

            v1[1].X = kx1 * ct + h0 * st;
            v1[1].Z = -kx1 * st + h0 * ct;
            v1[1].Y = v1[0].Y;

            v1[2] = v1[1];
            v1[2].Y += kl;

            v1[3] = v1[0];
            v1[3].Y += kl;

            kx2 -= kwo2;
            v2[0].X = kx2 * ct + (h0 + ld) * st;
            v2[0].Z = -kx2 * st + (h0 + ld) * ct;
            v2[0].Y = d0 / 2;

            v2[1].X = kx2 * ct + h0 * st;
            v2[1].Z = -kx2 * st + h0 * ct;
            v2[1].Y = v2[0].Y;

            v2[2] = v2[1];
            v2[2].Y += kl;

            v2[3] = v2[0];
            v2[3].Y += kl;

            Write3DFACE(strBoxes, v1[0], v1[1], v1[2], v1[3], 0x00);
            Write3DFACE(strBoxes, v1[0], v1[3], v2[3], v2[0], 0x00);
            Write3DFACE(strBoxes, v2[0], v2[3], v2[2], v2[1], 0x00);
            Write3DFACE(strBoxes, v1[1], v1[2], v2[2], v2[1], 0x00);

            // `va1`/`va2` are copied again from the second block before its -dy copy, so the first
            // block's shifted points are not reused.
            v1.CopyTo(va1, 0);
            v2.CopyTo(va2, 0);

            for (var i = 0; i < 4; i++)
            {
                va1[i].Y -= dy;
                va2[i].Y -= dy;
            }

            Write3DFACE(strBoxes, va1[0], va1[1], va1[2], va1[3], 0x00);
            Write3DFACE(strBoxes, va1[0], va1[3], va2[3], va2[0], 0x00);
            Write3DFACE(strBoxes, va2[0], va2[3], va2[2], va2[1], 0x00);
            Write3DFACE(strBoxes, va1[1], va1[2], va2[2], va2[1], 0x00);
        }
    }
}
