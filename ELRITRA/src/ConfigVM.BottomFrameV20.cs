/*
 * Draws the bottom-frame detail of a V20 rigging setup under the first box of the array, as
 * outlines, dots and plus markers added to _frameVM. Most points start as local offsets (divided
 * by RigRef, or scaled by UnitsCF for the legs), are rotated about the first box's bottom point
 * using ApaCos and ApaSin, and are then mapped to page coordinates. Outline corners go through
 * PointConvert, while dots and markers use an inline scale-and-flip. RiggingBot picks one of two
 * mirrored extension-bar layouts, or neither, and ExtBarPos sets how far that bar reaches. The
 * closing part draws two legs whose lengths follow ArrayMdl.Angle, and bPDF switches line widths,
 * marker sizes and dot style.
 */
using System;
using System.Drawing;

using LACModel;
using LACUtilities;

namespace ELRITRA
{
    public partial class ConfigVM : VMBase
    {
    #region  Functions
    #region Private

    /// <summary>
    /// Draws, in this order: the frame, the channel that hangs under it, a row of eleven dots, the
    /// rigging-specific extension bar and plate, and two legs with pads. K scales plot units to
    /// page units and X0, Y0 shift the result, as the inline mapping for dots shows. Nothing is
    /// returned; all output goes through _frameVM calls, and the view model's geometry is only
    /// read.
    /// </summary>
    private void GetBottomAFT_V20_N(float K, float X0, float Y0, bool bPDF = false)
        {
            // Vico_MR1 gets no bottom frame at all: the method leaves before anything is added.
            if (this.Model.RiggingBot == LACModel.Rigging.Vico_MR1)
            { return; }

            float a, b; // General x and y values
            PointF[] Ppts = new PointF[4];
            PointF[] Pplus = new PointF[6];
            int k;
            // ksquare is the first argument to every outline call and kplus the size argument of
            // AddPlus; screen output uses 2 for both.
            int ksquare = 2;
            int kplus = 2;
            if (bPDF)
            {
                ksquare = 6;
                // In PDF mode kplus is Wgr scaled by UnitsCF and divided by 100, truncated toward
                // zero by the int cast, so a product of 250 gives 2 and anything below 100 gives
                // 0.
                kplus = (int)(Wgr * this.UnitsCF / 100);
            }

            // Offsets below are written as plain numbers divided by RigRef. RigRef is 12 with
            // UnitsFeet and 12 × 3.281 ≈ 39.37 otherwise, so the frame length 20 becomes 1.667 in
            // feet mode or about 0.508 otherwise.
            float RigRef = 12; // Distance from rigging point
            if (!this.UnitsFeet)
                RigRef *= 3.281f;
            // Rotation centre for every local offset: the first box's bottom point, scaled by
            // UnitsCF.
            float Xc = this.ArrayMdl.FirstBox.XBotOfBox * UnitsCF;
            float Yc = this.ArrayMdl.FirstBox.YBotOfBox * UnitsCF;
            float x = 0.39f / RigRef;
            float y = -0.39f / RigRef;
            // Rotates the local offset (x, y) about (Xc, Yc); with ApaCos = 1 and ApaSin = 0 this
            // reduces to (Xc + x, Yc + y). The same pair of formulas is repeated for every rotated
            // point in the method.
            a = Xc + x * this.ApaCos + y * this.ApaSin;
            b = Yc - x * this.ApaSin + y * this.ApaCos;
            Ppts[0] = this.PointConvert(a, b, X0, Y0);
            // Frame rectangle corners in local numbers are (0.39, −0.39), (−19.61, −0.39),
            // (−19.61, −4.39) and (0.39, −4.39). That makes it 20 long and 4 high, extending
            // toward negative x and y.
            x = (0.39f - 20) / RigRef;
            y = -0.39f / RigRef;
            a = Xc + x * this.ApaCos + y * this.ApaSin;
            b = Yc - x * this.ApaSin + y * this.ApaCos;
            Ppts[1] = this.PointConvert(a, b, X0, Y0);
            x = (0.39f - 20) / RigRef;
            y = (-0.39f - 4) / RigRef;
            a = Xc + x * this.ApaCos + y * this.ApaSin;
            b = Yc - x * this.ApaSin + y * this.ApaCos;
            Ppts[2] = this.PointConvert(a, b, X0, Y0);
            x = 0.39f / RigRef;
            y = (-0.39f - 4) / RigRef;
            a = Xc + x * this.ApaCos + y * this.ApaSin;
            b = Yc - x * this.ApaSin + y * this.ApaCos;
            Ppts[3] = this.PointConvert(a, b, X0, Y0);
            _frameVM.AddPolygon(ksquare, Ppts);
            // The channel under the frame is an open six-point polyline whose ends rest on the
            // frame's bottom edge at y = −4.39; it starts 0.25 inside the far corner, at x =
            // −19.36.
            float xc = (0.39f - 20 + 0.25f) / RigRef; // Center of plus T
            float yc = (-0.39f - 4) / RigRef;
            a = Xc + xc * this.ApaCos + yc * this.ApaSin;
            b = Yc - xc * this.ApaSin + yc * this.ApaCos;
            Pplus[0] = this.PointConvert(a, b, X0, Y0);
            // Drops 1.75 below the frame's bottom edge, to y = −6.14.
            yc = yc - 1.75f / RigRef;
            a = Xc + xc * this.ApaCos + yc * this.ApaSin;
            b = Yc - xc * this.ApaSin + yc * this.ApaCos;
            Pplus[1] = this.PointConvert(a, b, X0, Y0);
            // Xd (0.5 before dividing) is the chamfer size: each lower channel corner is cut
            // diagonally by Xd in both directions, and the plate drawn later reuses it.
            float Xd = 0.5f / RigRef;
            xc = xc + Xd;
            yc = yc - Xd;
            float Yplus = yc;
            a = Xc + xc * this.ApaCos + yc * this.ApaSin;
            b = Yc - xc * this.ApaSin + yc * this.ApaCos;
            Pplus[2] = this.PointConvert(a, b, X0, Y0);
            // A bottom run of 18.5 takes xc from −18.86 to −0.36. The next chamfer brings it to
            // 0.14, again 0.25 inside the near corner at 0.39, so the channel is symmetric under
            // the frame.
            x = (20 - 1.5f); // Distance from rigging point 
            xc = xc + x / RigRef;
            a = Xc + xc * this.ApaCos + yc * this.ApaSin;
            b = Yc - xc * this.ApaSin + yc * this.ApaCos;
            Pplus[3] = this.PointConvert(a, b, X0, Y0);
            xc = xc + Xd;
            yc = yc + Xd;
            a = Xc + xc * this.ApaCos + yc * this.ApaSin;
            b = Yc - xc * this.ApaSin + yc * this.ApaCos;
            Pplus[4] = this.PointConvert(a, b, X0, Y0);
            // Back up to the frame's bottom edge to finish the channel's near side.
            yc = (-0.39f - 4) / RigRef;
            a = Xc + xc * this.ApaCos + yc * this.ApaSin;
            b = Yc - xc * this.ApaSin + yc * this.ApaCos;
            Pplus[5] = this.PointConvert(a, b, X0, Y0);
            _frameVM.AddPolyline(ksquare, Pplus);

            // Eleven dots sit inside the channel at y = −5.515, the first at x = −1.17 and each
            // next one 1.688 further toward the far end. The last lands at −1.17 − 10 × 1.688 =
            // −18.05, still inside the channel, which ends at −19.36.
            int nd = 11;
            x = (0.39f - 1.56f) / RigRef;
            y = (-0.39f - 4 - 1.125f) / RigRef;
            float Xdot = 1.688f / RigRef;
            float Rd = (Wgr / 2) / RigRef;
            for (k = 0; k < nd; k++)
            {
                a = Xc + x * this.ApaCos + y * this.ApaSin;
                b = Yc - x * this.ApaSin + y * this.ApaCos;
                // The dot centre is mapped inline because the PDF ellipse needs float X, Y to
                // build its bounding rectangle. The y term is subtracted from _ymaxPl, so page Y
                // grows as plot y falls.
                float X = (a + this.Xoffs - _xminPl) * K + X0;
                float Y = (this._ymaxPl - (b + this.Yoffs)) * K + Y0;
                // PDF output fills a circle of radius Rd around the centre; screen output uses a
                // size-3 diamond instead.
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(X - Rd, Y - Rd, 2 * Rd, 2 * Rd));
                else
                    _frameVM.AddDiamond(X, Y, 3);
                x = x - Xdot;
            }

            // Corners of the frame
            float Xnear = 0.39f / RigRef;
            // Xnear, Xfar and Ybot are the near, far and bottom edges of the frame rectangle; the
            // bars and markers below are placed from them.
            float Xfar = (0.39f - 20) / RigRef;
            float Ybot = (-0.39f - 4) / RigRef;

            // The two flags test different RiggingBot values, so at most one is true. Any other
            // value besides Vico_MR1 draws no bar, plate, extra dots or plus markers, and goes
            // straight to the legs.
            bool bSecondRigging = (this.Model.RiggingBot == LACModel.Rigging.Vico_M3_V20_Plus_Bottom) ||
                                  (this.Model.RiggingBot == LACModel.Rigging.Vico_M3_V20_Plus_Mid);
            bool bBottomRigging = (this.Model.RiggingBot == LACModel.Rigging.Vico_M3_V20_Bottom) ||
                                  (this.Model.RiggingBot == LACModel.Rigging.Vico_M3_V20_Mid);
            // Y1 and Y2 stay 0 unless a rigging branch sets them. Y1 is read later only under the
            // same flags, and Y2 is reassigned before the legs use it.
            float Y1 = 0;
            float Y2 = 0;
            if (bSecondRigging)
            {
                PointF[] P = new PointF[4];
                // Bar length shrinks by 3 per ExtBarPos step: position 1 gives 15.88, and position
                // 5 gives 15.88 − 12 = 3.88, before dividing by RigRef.
                float Delta = (15.88f - (Model.ExtBarPos - 1) * 3) / RigRef;
                // The bar spans y from −4.14 up to −0.64, inside the frame's height band of −0.39
                // to −4.39.
                Y1 = (-0.39f - 3.75f) / RigRef;
                Y2 = (-0.39f - 0.25f) / RigRef;
                a = Xc + (Xnear) * ApaCos + Y1 * ApaSin;
                b = Yc - (Xnear) * ApaSin + Y1 * ApaCos;
                P[0] = this.PointConvert(a, b, X0, Y0);
                // X is the bar's outer end, Delta beyond the near edge; the plate, its dots and
                // the extra markers are all placed relative to it.
                float X = Xnear + Delta;
                a = Xc + (X) * ApaCos + Y1 * ApaSin;
                b = Yc - (X) * ApaSin + Y1 * ApaCos;
                P[1] = this.PointConvert(a, b, X0, Y0);
                a = Xc + (X) * ApaCos + Y2 * ApaSin;
                b = Yc - (X) * ApaSin + Y2 * ApaCos;
                P[2] = this.PointConvert(a, b, X0, Y0);
                a = Xc + (Xnear) * ApaCos + Y2 * ApaSin;
                b = Yc - (Xnear) * ApaSin + Y2 * ApaCos;
                P[3] = this.PointConvert(a, b, X0, Y0);
                // The polyline has only three sides; its open side lies on the frame's near edge
                // at x = 0.39.
                _frameVM.AddPolyline(ksquare, P);
                // At position 5 a stub 3 long also sticks out past the far edge, with the same
                // height as the bar.
                if (Model.ExtBarPos == 5)
                {
                    a = Xc + (Xfar) * ApaCos + Y1 * ApaSin;
                    b = Yc - (Xfar) * ApaSin + Y1 * ApaCos;
                    P[0] = this.PointConvert(a, b, X0, Y0);
                    float Xe = Xfar - 3 / RigRef;
                    a = Xc + (Xe) * ApaCos + Y1 * ApaSin;
                    b = Yc - (Xe) * ApaSin + Y1 * ApaCos;
                    P[1] = this.PointConvert(a, b, X0, Y0);
                    a = Xc + (Xe) * ApaCos + Y2 * ApaSin;
                    b = Yc - (Xe) * ApaSin + Y2 * ApaCos;
                    P[2] = this.PointConvert(a, b, X0, Y0);
                    a = Xc + (Xfar) * ApaCos + Y2 * ApaSin;
                    b = Yc - (Xfar) * ApaSin + Y2 * ApaCos;
                    P[3] = this.PointConvert(a, b, X0, Y0);
                    _frameVM.AddPolyline(ksquare, P);
                }
                // The plate around the bar end runs from X − 3.51 to X + 3.25 and rises to y = Y2
                // + 2.75 = 2.11. Both top corners and the lower corner at X + 3.25 are chamfered
                // by Xd. It starts on the bar's top edge and ends back on (X, Y1).
                P = new PointF[8];
                float Xdelta1 = 3.51f / RigRef;
                float Xdelta2 = 3.25f / RigRef;
                float X1 = X - Xdelta1;
                a = Xc + X1 * ApaCos + Y2 * ApaSin;
                b = Yc - X1 * ApaSin + Y2 * ApaCos;
                P[0] = this.PointConvert(a, b, X0, Y0);
                y = Y2 + 2.75f / RigRef;
                float Y = y - Xd;
                a = Xc + X1 * ApaCos + Y * ApaSin;
                b = Yc - X1 * ApaSin + Y * ApaCos;
                P[1] = this.PointConvert(a, b, X0, Y0);
                X1 = X1 + Xd;
                a = Xc + X1 * ApaCos + y * ApaSin;
                b = Yc - X1 * ApaSin + y * ApaCos;
                P[2] = this.PointConvert(a, b, X0, Y0);
                X1 = X + Xdelta2 - Xd;
                a = Xc + X1 * ApaCos + y * ApaSin;
                b = Yc - X1 * ApaSin + y * ApaCos;
                P[3] = this.PointConvert(a, b, X0, Y0);
                X1 = X1 + Xd;
                a = Xc + X1 * ApaCos + Y * ApaSin;
                b = Yc - X1 * ApaSin + Y * ApaCos;
                P[4] = this.PointConvert(a, b, X0, Y0);
                Y = Y1 + Xd;
                a = Xc + X1 * ApaCos + Y * ApaSin;
                b = Yc - X1 * ApaSin + Y * ApaCos;
                P[5] = this.PointConvert(a, b, X0, Y0);
                X1 = X1 - Xd;
                a = Xc + X1 * ApaCos + Y1 * ApaSin;
                b = Yc - X1 * ApaSin + Y1 * ApaCos;
                P[6] = this.PointConvert(a, b, X0, Y0);
                a = Xc + X * ApaCos + Y1 * ApaSin;
                b = Yc - X * ApaSin + Y1 * ApaCos;
                P[7] = this.PointConvert(a, b, X0, Y0);
                _frameVM.AddPolyline(ksquare, P);

                // Four plate dots: three in a row at y = Ybot + 5.38 = 0.99, at X − 2.13, X − 0.13
                // and X + 1.87, then one more 2 below the last, at (X + 1.87, −1.01).
                x = X - 2.13f / RigRef;
                y = Ybot + 5.38f / RigRef;
                a = Xc + x * ApaCos + y * ApaSin;
                b = Yc - x * ApaSin + y * ApaCos;
                float X3 = (a + Xoffs - _xminPl) * K + X0;
                float Y3 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(X3 - Rd, Y3 - Rd, 2 * Rd, 2 * Rd));
                else
                    _frameVM.AddDiamond(X3, Y3, 3);
                x = x + 2f / RigRef;
                a = Xc + x * ApaCos + y * ApaSin;
                b = Yc - x * ApaSin + y * ApaCos;
                X3 = (a + Xoffs - _xminPl) * K + X0;
                Y3 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(X3 - Rd, Y3 - Rd, 2 * Rd, 2 * Rd));
                else
                    _frameVM.AddDiamond(X3, Y3, 3);
                x = x + 2f / RigRef;
                a = Xc + x * ApaCos + y * ApaSin;
                b = Yc - x * ApaSin + y * ApaCos;
                X3 = (a + Xoffs - _xminPl) * K + X0;
                Y3 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(X3 - Rd, Y3 - Rd, 2 * Rd, 2 * Rd));
                else
                    _frameVM.AddDiamond(X3, Y3, 3);
                y = y - 2f / RigRef;
                a = Xc + x * ApaCos + y * ApaSin;
                b = Yc - x * ApaSin + y * ApaCos;
                X3 = (a + Xoffs - _xminPl) * K + X0;
                Y3 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(X3 - Rd, Y3 - Rd, 2 * Rd, 2 * Rd));
                else
                    _frameVM.AddDiamond(X3, Y3, 3);

                // Three plus markers along y = −2.39 at Xnear − 1, − 10 and − 19, that is at x =
                // −0.61, −9.61 and −18.61.
                y = Ybot + 2f / RigRef;
                x = Xnear - 1f / RigRef;
                a = Xc + x * ApaCos + y * ApaSin;
                b = Yc - x * ApaSin + y * ApaCos;
                float X4 = (a + Xoffs - _xminPl) * K + X0;
                float Y4 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                _frameVM.AddPlus(ksquare, X4, Y4, kplus);
                x = Xnear - 10 / RigRef;
                a = Xc + x * ApaCos + y * ApaSin;
                b = Yc - x * ApaSin + y * ApaCos;
                X4 = (a + Xoffs - _xminPl) * K + X0;
                Y4 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                _frameVM.AddPlus(ksquare, X4, Y4, kplus);
                x = Xnear - 19 / RigRef;
                a = Xc + x * ApaCos + y * ApaSin;
                b = Yc - x * ApaSin + y * ApaCos;
                X4 = (a + Xoffs - _xminPl) * K + X0;
                Y4 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                _frameVM.AddPlus(ksquare, X4, Y4, kplus);
                // Each bar position beyond the current one gets a marker, stepping 3 toward the
                // frame from X − 4.88, so the last always lands at Xnear + 2 = 2.39. For example,
                // ExtBarPos = 2 gives X = 13.27 and markers at 8.39, 5.39 and 2.39; position 5
                // draws none.
                if (Model.ExtBarPos < 5)
                {
                    x = X - 4.88f / RigRef;
                    int n = 5 - Model.ExtBarPos;
                    for (k = 0; k < n; k++)
                    {
                        a = Xc + x * ApaCos + y * ApaSin;
                        b = Yc - x * ApaSin + y * ApaCos;
                        X4 = (a + Xoffs - _xminPl) * K + X0;
                        Y4 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                        _frameVM.AddPlus(ksquare, X4, Y4, kplus);
                        x = x - 3 / RigRef;
                    }
                }
            }
            else if (bBottomRigging)
            {
                PointF[] P = new PointF[4];
                // Mirror image of the branch above: the bar leaves the far edge toward negative x,
                // the position-5 stub sits at the near edge, and every offset from X changes sign.
                float Delta = (15.88f - (Model.ExtBarPos - 1) * 3) / RigRef;
                Y1 = (-0.39f - 3.75f) / RigRef;
                Y2 = (-0.39f - 0.25f) / RigRef;
                a = Xc + (Xfar) * ApaCos + Y1 * ApaSin;
                b = Yc - (Xfar) * ApaSin + Y1 * ApaCos;
                P[0] = this.PointConvert(a, b, X0, Y0);
                // X is the bar's outer end, Delta past the far edge; at position 1 that is −19.61
                // − 15.88 = −35.49.
                float X = Xfar - Delta;
                a = Xc + (X) * ApaCos + Y1 * ApaSin;
                b = Yc - (X) * ApaSin + Y1 * ApaCos;
                P[1] = this.PointConvert(a, b, X0, Y0);
                a = Xc + (X) * ApaCos + Y2 * ApaSin;
                b = Yc - (X) * ApaSin + Y2 * ApaCos;
                P[2] = this.PointConvert(a, b, X0, Y0);
                a = Xc + (Xfar) * ApaCos + Y2 * ApaSin;
                b = Yc - (Xfar) * ApaSin + Y2 * ApaCos;
                P[3] = this.PointConvert(a, b, X0, Y0);
                _frameVM.AddPolyline(ksquare, P);
                if (Model.ExtBarPos == 5)
                {
                    a = Xc + (Xnear) * ApaCos + Y1 * ApaSin;
                    b = Yc - (Xnear) * ApaSin + Y1 * ApaCos;
                    P[0] = this.PointConvert(a, b, X0, Y0);
                    float Xe = Xnear + 3 / RigRef;
                    a = Xc + (Xe) * ApaCos + Y1 * ApaSin;
                    b = Yc - (Xe) * ApaSin + Y1 * ApaCos;
                    P[1] = this.PointConvert(a, b, X0, Y0);
                    a = Xc + (Xe) * ApaCos + Y2 * ApaSin;
                    b = Yc - (Xe) * ApaSin + Y2 * ApaCos;
                    P[2] = this.PointConvert(a, b, X0, Y0);
                    a = Xc + (Xnear) * ApaCos + Y2 * ApaSin;
                    b = Yc - (Xnear) * ApaSin + Y2 * ApaCos;
                    P[3] = this.PointConvert(a, b, X0, Y0);
                    _frameVM.AddPolyline(ksquare, P);
                }
                P = new PointF[8];
                float Xdelta1 = 3.51f / RigRef;
                float Xdelta2 = 3.25f / RigRef;
                // Same plate outline as the other branch, reflected about X, so its chamfered
                // lower corner is on the X − 3.25 side.
                float X1 = X + Xdelta1;
                a = Xc + X1 * ApaCos + Y2 * ApaSin;
                b = Yc - X1 * ApaSin + Y2 * ApaCos;
                P[0] = this.PointConvert(a, b, X0, Y0);
                y = Y2 + 2.75f / RigRef;
                float Y = y - Xd;
                a = Xc + X1 * ApaCos + Y * ApaSin;
                b = Yc - X1 * ApaSin + Y * ApaCos;
                P[1] = this.PointConvert(a, b, X0, Y0);
                X1 = X1 - Xd;
                a = Xc + X1 * ApaCos + y * ApaSin;
                b = Yc - X1 * ApaSin + y * ApaCos;
                P[2] = this.PointConvert(a, b, X0, Y0);
                X1 = X - Xdelta2 + Xd;
                a = Xc + X1 * ApaCos + y * ApaSin;
                b = Yc - X1 * ApaSin + y * ApaCos;
                P[3] = this.PointConvert(a, b, X0, Y0);
                X1 = X1 - Xd;
                a = Xc + X1 * ApaCos + Y * ApaSin;
                b = Yc - X1 * ApaSin + Y * ApaCos;
                P[4] = this.PointConvert(a, b, X0, Y0);
                Y = Y1 + Xd;
                a = Xc + X1 * ApaCos + Y * ApaSin;
                b = Yc - X1 * ApaSin + Y * ApaCos;
                P[5] = this.PointConvert(a, b, X0, Y0);
                X1 = X1 + Xd;
                a = Xc + X1 * ApaCos + Y1 * ApaSin;
                b = Yc - X1 * ApaSin + Y1 * ApaCos;
                P[6] = this.PointConvert(a, b, X0, Y0);
                a = Xc + X * ApaCos + Y1 * ApaSin;
                b = Yc - X * ApaSin + Y1 * ApaCos;
                P[7] = this.PointConvert(a, b, X0, Y0);
                _frameVM.AddPolyline(ksquare, P);
                P = null;

                // Plate dots mirrored: X + 2.13, X + 0.13 and X − 1.87 at y = 0.99, then (X −
                // 1.87, −1.01).
                x = X + 2.13f / RigRef;
                y = Ybot + 5.38f / RigRef;
                a = Xc + x * ApaCos + y * ApaSin;
                b = Yc - x * ApaSin + y * ApaCos;
                float X3 = (a + Xoffs - _xminPl) * K + X0;
                float Y3 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(X3 - Rd, Y3 - Rd, 2 * Rd, 2 * Rd));
                else
                    _frameVM.AddDiamond(X3, Y3, 3);
                x = x - 2f / RigRef;
                a = Xc + x * ApaCos + y * ApaSin;
                b = Yc - x * ApaSin + y * ApaCos;
                X3 = (a + Xoffs - _xminPl) * K + X0;
                Y3 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(X3 - Rd, Y3 - Rd, 2 * Rd, 2 * Rd));
                else
                    _frameVM.AddDiamond(X3, Y3, 3);
                x = x - 2f / RigRef;
                a = Xc + x * ApaCos + y * ApaSin;
                b = Yc - x * ApaSin + y * ApaCos;
                X3 = (a + Xoffs - _xminPl) * K + X0;
                Y3 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(X3 - Rd, Y3 - Rd, 2 * Rd, 2 * Rd));
                else
                    _frameVM.AddDiamond(X3, Y3, 3);
                y = y - 2f / RigRef;
                a = Xc + x * ApaCos + y * ApaSin;
                b = Yc - x * ApaSin + y * ApaCos;
                X3 = (a + Xoffs - _xminPl) * K + X0;
                Y3 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(X3 - Rd, Y3 - Rd, 2 * Rd, 2 * Rd));
                else
                    _frameVM.AddDiamond(X3, Y3, 3);
                y = Ybot + 2f / RigRef;
                // Markers at Xfar + 1, + 10 and + 19 land on the same x values, −18.61, −9.61 and
                // −0.61, as the three in the other branch.
                x = Xfar + 1f / RigRef;
                a = Xc + x * ApaCos + y * ApaSin;
                b = Yc - x * ApaSin + y * ApaCos;
                float X4 = (a + Xoffs - _xminPl) * K + X0;
                float Y4 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                _frameVM.AddPlus(ksquare, X4, Y4, kplus);
                x = Xfar + 10 / RigRef;
                a = Xc + x * ApaCos + y * ApaSin;
                b = Yc - x * ApaSin + y * ApaCos;
                X4 = (a + Xoffs - _xminPl) * K + X0;
                Y4 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                _frameVM.AddPlus(ksquare, X4, Y4, kplus);
                x = Xfar + 19 / RigRef;
                a = Xc + x * ApaCos + y * ApaSin;
                b = Yc - x * ApaSin + y * ApaCos;
                X4 = (a + Xoffs - _xminPl) * K + X0;
                Y4 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                _frameVM.AddPlus(ksquare, X4, Y4, kplus);
                if (Model.ExtBarPos < 5)
                {
                    // Unused positions again get markers 3 apart, stepping toward the frame from X
                    // + 4.88, with the last at Xfar − 2 = −21.61. For example, ExtBarPos = 2 gives
                    // X = −32.49 and markers at −27.61, −24.61 and −21.61.
                    x = X + 4.88f / RigRef;
                    int n = 5 - Model.ExtBarPos;
                    for (k = 0; k < n; k++)
                    {
                        a = Xc + x * ApaCos + y * ApaSin;
                        b = Yc - x * ApaSin + y * ApaCos;
                        X4 = (a + Xoffs - _xminPl) * K + X0;
                        Y4 = (this._ymaxPl - (b + Yoffs)) * K + Y0;
                        _frameVM.AddPlus(ksquare, X4, Y4, kplus);
                        x = x + 3 / RigRef;
                    }
                }
            }

            // From here y holds the horizontal distance between the two legs, not a vertical
            // offset, and x0 is the first leg's x. The defaults come from Data scaled by UnitsCF;
            // the rigging branches replace the spacing with a RigRef-based value that shrinks by 3
            // per ExtBarPos step, like the bar.
            y = this.Data.V20_DistLegsX12 * UnitsCF;
            float x0 = this.Data.V20Pos_PivotPointX * UnitsCF;
            // Yleg is the local y of a leg's lower end.
            float Yleg = -0.17f * UnitsCF;
            if (bSecondRigging)
            {
                y = (this.Data.V20_DistLegsX1 - (Model.ExtBarPos - 1) * 3) / RigRef;
                // With second rigging the first leg starts on the bar's bottom edge Y1 instead.
                Yleg = Y1;
                // The first leg's x moves 3 (divided by RigRef) toward negative x per ExtBarPos
                // step from 0.3753 × UnitsCF.
                x0 = 0.3753f * UnitsCF - (Model.ExtBarPos - 1) * 3 / RigRef;
            }
            else
            if (bBottomRigging)
            {
                // Bottom rigging changes only the leg spacing; the first leg keeps the default
                // pivot x and lower end.
                y = (this.Data.V20_DistLegsX1 - (Model.ExtBarPos - 1) * 3) / RigRef;
            }
            // Leg width: each leg is a thin rectangle centred on its x, running from Yleg up to
            // the pivot height.
            float DeltaX1 = 0.019f * UnitsCF;
            float Xleft = x0 - DeltaX1 / 2;
            a = Xc + Xleft * ApaCos + Yleg * ApaSin;
            b = Yc - Xleft * ApaSin + Yleg * ApaCos;
            Ppts[0] = this.PointConvert(a, b, X0, Y0);
            float Xright = x0 + DeltaX1 / 2;
            a = Xc + Xright * ApaCos + Yleg * ApaSin;
            b = Yc - Xright * ApaSin + Yleg * ApaCos;
            Ppts[1] = this.PointConvert(a, b, X0, Y0);
            // Both legs start from the pivot height DL. When ArrayMdl.Angle is negative, this
            // first leg grows by y × tan(−Angle), the rise across the leg spacing; for y = 1 and
            // Angle = −10 that adds about 0.176. Angle is multiplied by DegToRad because Math.Tan
            // works in radians.
            float DL = this.Data.V20_PivotPointY * UnitsCF;
            Y2 = DL;
            if (ArrayMdl.Angle < 0)
            {
                Y2 += (float)(y * Math.Tan(-ArrayMdl.Angle * DegToRad));
            }
            a = Xc + Xright * ApaCos + Y2 * ApaSin;
            b = Yc - Xright * ApaSin + Y2 * ApaCos;
            Ppts[2] = this.PointConvert(a, b, X0, Y0);
            a = Xc + (x0 - DeltaX1 / 2) * ApaCos + Y2 * ApaSin;
            b = Yc - (x0 - DeltaX1 / 2) * ApaSin + Y2 * ApaCos;
            Ppts[3] = this.PointConvert(a, b, X0, Y0);

            _frameVM.AddPolygon(ksquare, Ppts);
            // The pad on top of the leg is 0.076 × UnitsCF wide and 0.01 × UnitsCF tall, centred
            // on the leg top. Its offsets are added after rotation, so the pad stays level with
            // the page axes whatever ApaCos and ApaSin are.
            float DeltaX2 = 0.076f * UnitsCF;
            float XPP = x0;
            float XR = Xc + XPP * ApaCos + Y2 * ApaSin;
            float YR = Yc - XPP * ApaSin + Y2 * ApaCos;
            float XXR = XR - DeltaX2 / 2;
            float YYR = YR + 0.005f * UnitsCF;
            Ppts[0] = this.PointConvert(XXR, YYR, X0, Y0);
            XXR = XR + DeltaX2 / 2;
            Ppts[1] = this.PointConvert(XXR, YYR, X0, Y0);
            YYR = YR - 0.005f * UnitsCF;
            Ppts[2] = this.PointConvert(XXR, YYR, X0, Y0);
            XXR = XR - DeltaX2 / 2;
            Ppts[3] = this.PointConvert(XXR, YYR, X0, Y0);
            // PDF and clipboard output get a solid black pad; on screen it is filled with the
            // transparent brush from ColorUtility.
            if (bPDF || Lac.bClipboard)
                _frameVM.AddFilledPolygon(GetBlackBrush(true), Ppts);
            else
                _frameVM.AddFilledPolygon(LACUtilities.ColorUtility.Instance.GetTransparentBrush(), Ppts);

            // For bottom rigging only the second leg starts on the bar's bottom edge Y1. Under
            // second rigging Yleg is reset below, so the two layouts differ in which leg sits on
            // the bar.
            if (bBottomRigging)
                Yleg = Y1;
            Y2 = DL;
            // The second leg grows only for a positive Angle, so at most one leg is lengthened and
            // at Angle 0 both end at DL.
            if (ArrayMdl.Angle > 0)
            {
                Y2 += (float)(y * Math.Tan(ArrayMdl.Angle * DegToRad));
            }
            // Second rigging places the second leg at the negative-side pivot from Data; otherwise
            // it sits y toward negative x from the positive-side pivot.
            if (bSecondRigging)
            {
                Xleft = this.Data.V20Neg_PivotPointX * UnitsCF - DeltaX1 / 2;
                Xright = Xleft + DeltaX1;
                Yleg = -0.17f * UnitsCF;
            }
            else
            {
                Xleft = this.Data.V20Pos_PivotPointX * UnitsCF - y - DeltaX1 / 2;
                Xright = Xleft + DeltaX1;
            }
            a = Xc + Xleft * ApaCos + Yleg * ApaSin;
            b = Yc - Xleft * ApaSin + Yleg * ApaCos;
            Ppts[0] = this.PointConvert(a, b, X0, Y0);
            a = Xc + Xright * ApaCos + Yleg * ApaSin;
            b = Yc - Xright * ApaSin + Yleg * ApaCos;
            Ppts[1] = this.PointConvert(a, b, X0, Y0);
            a = Xc + Xright * ApaCos + Y2 * ApaSin;
            b = Yc - Xright * ApaSin + Y2 * ApaCos;
            Ppts[2] = this.PointConvert(a, b, X0, Y0);
            a = Xc + Xleft * ApaCos + Y2 * ApaSin;
            b = Yc - Xleft * ApaSin + Y2 * ApaCos;
            Ppts[3] = this.PointConvert(a, b, X0, Y0);
            _frameVM.AddPolygon(ksquare, Ppts);
            // The second pad follows its leg: at x0 − y, or at the negative-side pivot under
            // second rigging.
            XPP = XPP - y;
            if (bSecondRigging)
                XPP = this.Data.V20Neg_PivotPointX * UnitsCF;
            XR = Xc + XPP * ApaCos + Y2 * ApaSin;
            YR = Yc - XPP * ApaSin + Y2 * ApaCos;
            XXR = XR - DeltaX2 / 2;
            YYR = YR + 0.005f * UnitsCF;
            Ppts[0] = this.PointConvert(XXR, YYR, X0, Y0);
            XXR = XR + DeltaX2 / 2;
            Ppts[1] = this.PointConvert(XXR, YYR, X0, Y0);
            YYR = YR - 0.005f * UnitsCF;
            Ppts[2] = this.PointConvert(XXR, YYR, X0, Y0);
            XXR = XR - DeltaX2 / 2;
            Ppts[3] = this.PointConvert(XXR, YYR, X0, Y0);
            if (bPDF || Lac.bClipboard)
                _frameVM.AddFilledPolygon(GetBlackBrush(true), Ppts);
            else
                _frameVM.AddFilledPolygon(LACUtilities.ColorUtility.Instance.GetTransparentBrush(), Ppts);
            Ppts = null;
            Pplus = null;
        }
        #endregion
    #endregion
    }
}
