/*
 * Draws frame outlines, markers, legs and pivot blocks onto the shared _frameVM, placing them
 * relative to box bottom points taken from ArrayMdl. Each method builds offsets in a box-local
 * frame, with one axis along the box and one across it. It rotates those offsets by a pointing
 * angle, adds the box's bottom point, and then maps the result to drawing coordinates using scale
 * K, origin X0/Y0 and the plot limits _xminPl/_ymaxPl, with y flipped. Inch offsets are divided by
 * dia (12, or 12 × 3.281 when UnitsFeet is false) so they come out in feet or metres. bPDF
 * switches drawing types and marker styles for PDF output, and GetBottomAFT_V25 also writes its
 * four corner points back into Model.
 */
using System;
using System.Drawing;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
    public partial class ConfigVM : VMBase
    {
        /// <summary>
        /// Draws the bottom frame at the first box: a rectangle 30 by 4.19 inches, a channel
        /// outline beside it, nine hole markers, an optional extension bar on one end chosen by
        /// Model.RiggingBot, then two legs with pivot blocks. Every point is rotated with
        /// ApaCos/ApaSin about the first box's bottom point. Besides drawing, it overwrites
        /// Model.GroundFrameX1..X4 and Y1..Y4 on each call.
        /// </summary>
        private void GetBottomAFT_V25(float K, float X0, float Y0, bool bPDF = false)
        {
            float x, y, x2, y2;
            var p = new PointF[4];
            var p2 = new PointF[6];

            // m is the radius of the filled dots drawn in PDF mode and grows with Wgr. For
            // example, Wgr 60 with UnitsCF 1 gives radius 1, so each dot is 2 units across.
            var m = Wgr * UnitsCF / 60f;
            // iType is passed to every polygon, polyline and AddPlus call; iType2 is AddPlus's
            // last argument. In PDF mode iType2 becomes Wgr / (2 · dia) truncated to int, so Wgr
            // 100 in feet gives 100 / 24 = 4.17, which becomes 4.
            var iType = 2;
            var iType2 = 2;
            // dia turns inch offsets into model units: 12 per foot, or 12 × 3.281 = 39.372 per
            // metre. For example, 30f / dia is 2.5 ft, or about 0.762 m.
            var dia = 12f;
            if (!UnitsFeet)
            {
                dia *= 3.281f;
            }

            if (bPDF)
            {
                iType = 6;
                iType2 = (int)(Wgr / (2f * dia));
            }

            // The first box's bottom point, scaled by UnitsCF. Every rotated offset below is added
            // to it.
            var xbo = ArrayMdl.FirstBox.XBotOfBox * UnitsCF;
            var ybo = ArrayMdl.FirstBox.YBotOfBox * UnitsCF;
            // dy feeds the term multiplied by ApaCos for x, so it is the along-box position; dx is
            // the across-box position. With a along and b across, x = xbo + a·cos + b·sin and y =
            // ybo − a·sin + b·cos.
            var dy = 2.25f / dia;
            var dx = -0.78f / dia;
            x = xbo + dy * ApaCos + dx * ApaSin;
            y = ybo - dy * ApaSin + dx * ApaCos;
            // The corner fields are filled in the order 1, 4, 3, 2 against p[0..3]: p[1] becomes
            // GroundFrame 4 and p[3] becomes GroundFrame 2.
            Model.GroundFrameX1 = x;
            Model.GroundFrameY1 = y;
            p[0] = PointConvert(x, y, X0, Y0);

            // The far end of the frame lies 30 inches back along the box from dy.
            var dyEnd = dy - 30f / dia;
            x = xbo + dyEnd * ApaCos + dx * ApaSin;
            y = ybo - dyEnd * ApaSin + dx * ApaCos;
            Model.GroundFrameX4 = x;
            Model.GroundFrameY4 = y;
            p[1] = PointConvert(x, y, X0, Y0);

            // The rectangle is 4.19 inches wide across the box, extending toward negative dx.
            var dxEnd = dx - 4.19f / dia;
            x = xbo + dyEnd * ApaCos + dxEnd * ApaSin;
            y = ybo - dyEnd * ApaSin + dxEnd * ApaCos;
            Model.GroundFrameX3 = x;
            Model.GroundFrameY3 = y;
            p[2] = PointConvert(x, y, X0, Y0);

            x = xbo + dy * ApaCos + dxEnd * ApaSin;
            y = ybo - dy * ApaSin + dxEnd * ApaCos;
            Model.GroundFrameX2 = x;
            Model.GroundFrameY2 = y;
            p[3] = PointConvert(x, y, X0, Y0);
            // The corners run (dy,dx) → (dyEnd,dx) → (dyEnd,dxEnd) → (dy,dxEnd), giving a closed
            // rectangle.
            this._frameVM.AddPolygon(iType, p);

            // The channel is an open six-point polyline that starts on the dxEnd edge. Along
            // offsets from dyEnd, in inches: 0.5 at the edge, 0.5 at 2 beyond it, 1.0 at 2.5
            // beyond, 29.0 at 2.5 beyond, 29.5 at 2 beyond, and 29.5 back at the edge. It
            // therefore ends 0.5 inch short of dy, with 0.5-inch chamfers at both outer corners.
            var dx2 = dyEnd + 0.5f / dia;
            var dy2 = dxEnd;
            x2 = xbo + dx2 * ApaCos + dy2 * ApaSin;
            y2 = ybo - dx2 * ApaSin + dy2 * ApaCos;
            p2[0] = PointConvert(x2, y2, X0, Y0);
            dy2 += -2f / dia;
            x2 = xbo + dx2 * ApaCos + dy2 * ApaSin;
            y2 = ybo - dx2 * ApaSin + dy2 * ApaCos;
            p2[1] = PointConvert(x2, y2, X0, Y0);

            var m2 = 0.5f / dia;
            dx2 += m2;
            dy2 += -m2;
            // dy3 keeps the channel's outer across position (dxEnd minus 2.5 inches). Both
            // extension-bar outlines reuse it so that they line up with the channel.
            var dy3 = dy2;
            x2 = xbo + dx2 * ApaCos + dy2 * ApaSin;
            y2 = ybo - dx2 * ApaSin + dy2 * ApaCos;
            p2[2] = PointConvert(x2, y2, X0, Y0);
            dx2 += 28f / dia;
            x2 = xbo + dx2 * ApaCos + dy2 * ApaSin;
            y2 = ybo - dx2 * ApaSin + dy2 * ApaCos;
            p2[3] = PointConvert(x2, y2, X0, Y0);
            dx2 += m2;
            dy2 += m2;
            x2 = xbo + dx2 * ApaCos + dy2 * ApaSin;
            y2 = ybo - dx2 * ApaSin + dy2 * ApaCos;
            p2[4] = PointConvert(x2, y2, X0, Y0);
            dy2 = dxEnd;
            x2 = xbo + dx2 * ApaCos + dy2 * ApaSin;
            y2 = ybo - dx2 * ApaSin + dy2 * ApaCos;
            p2[5] = PointConvert(x2, y2, X0, Y0);
            this._frameVM.AddPolyline(iType, p2);

            // The nine hole markers start 2 inches in from dy and step 3.25 inches toward dyEnd.
            // The last one lands at dy − 2 − 8 × 3.25 = dy − 28 inches, 2 inches short of dyEnd.
            // All of them sit 1.12 inches beyond dxEnd, inside the channel.
            var dx3 = dy - 2f / dia;
            var dy4 = dxEnd - 1.12f / dia;
            var m3 = 3.25f / dia;
            for (var i = 0; i < 9; i++)
            {
                x2 = xbo + dx3 * ApaCos + dy4 * ApaSin;
                y2 = ybo - dx3 * ApaSin + dy4 * ApaCos;
                // Markers skip PointConvert and are mapped inline: the point plus Xoffs/Yoffs,
                // shifted by _xminPl, scaled by K, offset by X0, with y flipped through _ymaxPl.
                // The same formula is repeated for every marker and plus in this method.
                var markerX = (x2 + Xoffs - _xminPl) * K + X0;
                var markerY = (_ymaxPl - (y2 + Yoffs)) * K + Y0;
                // PDF output gets a filled black circle of radius m centred on the point; the
                // screen gets a diamond of size 3.
                if (bPDF)
                {
                    this._frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(markerX - m, markerY - m, 2f * m, 2f * m));
                }
                else
                {
                    this._frameVM.AddDiamond(markerX, markerY, 3);
                }

                dx3 -= m3;
            }

            // These stay zero unless an extension branch sets them; the leg code further down
            // reads dyPosExt.
            var dyPosExt = 0f;
            var dyNegExt = 0f;
            // posZpExt and negZpExt test RiggingBot against different values, so at most one is
            // true. The bar extends past dy when posZpExt holds and past dyEnd when negZpExt
            // holds.
            var posZpExt = Model.RiggingBot == Rigging.ExtensionBarA25Pendant ||
                           Model.RiggingBot == Rigging.ExtensionBarA15Pendant;
            var negZpExt = Model.RiggingBot == Rigging.A25BarPendantWithOneExtension ||
                           Model.RiggingBot == Rigging.A15BarPendantWithOneExtension;
            if (posZpExt)
            {
                var e = new PointF[4];
                // The bar's reach beyond the frame shrinks by 2.5 inches per ExtBarPos step:
                // ExtBarPos 1 gives 18 in, 3 gives 13 in, and 6 gives 5.5 in.
                var m4 = (18f - (Model.ExtBarPos - 1) * 2.5f) / dia;
                // The bar spans across positions dx − 3.94 to dx − 0.44, which makes it 3.5 inches
                // wide and keeps it inside the frame's 4.19-inch width.
                dyPosExt = dx - 3.94f / dia;
                dyNegExt = dx - 0.44f / dia;
                // This three-sided outline runs from the frame's dy edge out to posExtension and
                // back. The side lying on the frame edge is left open.
                x2 = xbo + dy * ApaCos + dyPosExt * ApaSin;
                y2 = ybo - dy * ApaSin + dyPosExt * ApaCos;
                e[0] = PointConvert(x2, y2, X0, Y0);

                var posExtension = dy + m4;
                x2 = xbo + posExtension * ApaCos + dyPosExt * ApaSin;
                y2 = ybo - posExtension * ApaSin + dyPosExt * ApaCos;
                e[1] = PointConvert(x2, y2, X0, Y0);

                x2 = xbo + posExtension * ApaCos + dyNegExt * ApaSin;
                y2 = ybo - posExtension * ApaSin + dyNegExt * ApaCos;
                e[2] = PointConvert(x2, y2, X0, Y0);
                x2 = xbo + dy * ApaCos + dyNegExt * ApaSin;
                y2 = ybo - dy * ApaSin + dyNegExt * ApaCos;
                e[3] = PointConvert(x2, y2, X0, Y0);
                this._frameVM.AddPolyline(iType, e);

                // The eight-point outline starts 2.5 inches inside posExtension at the bar's outer
                // edge. It steps out to the channel line dy3 with a 0.5-inch chamfer, runs to
                // posExtension + 3.5 inches, chamfers again, and returns across to dyNegExt,
                // ending at posExtension.
                e = new PointF[8];
                var numY = 2.5f / dia;
                var numX = 3.5f / dia;
                var x3 = posExtension - numY;
                x2 = xbo + x3 * ApaCos + dyPosExt * ApaSin;
                y2 = ybo - x3 * ApaSin + dyPosExt * ApaCos;
                e[0] = PointConvert(x2, y2, X0, Y0);

                var y4 = dy3 + m2;
                x2 = xbo + x3 * ApaCos + y4 * ApaSin;
                y2 = ybo - x3 * ApaSin + y4 * ApaCos;
                e[1] = PointConvert(x2, y2, X0, Y0);

                x3 += m2;
                x2 = xbo + x3 * ApaCos + dy3 * ApaSin;
                y2 = ybo - x3 * ApaSin + dy3 * ApaCos;
                e[2] = PointConvert(x2, y2, X0, Y0);

                x3 = posExtension + numX - m2;
                x2 = xbo + x3 * ApaCos + dy3 * ApaSin;
                y2 = ybo - x3 * ApaSin + dy3 * ApaCos;
                e[3] = PointConvert(x2, y2, X0, Y0);

                x3 += m2;
                x2 = xbo + x3 * ApaCos + y4 * ApaSin;
                y2 = ybo - x3 * ApaSin + y4 * ApaCos;
                e[4] = PointConvert(x2, y2, X0, Y0);

                y4 = dyNegExt - m2;
                x2 = xbo + x3 * ApaCos + y4 * ApaSin;
                y2 = ybo - x3 * ApaSin + y4 * ApaCos;
                e[5] = PointConvert(x2, y2, X0, Y0);
                x3 -= m2;
                x2 = xbo + x3 * ApaCos + dyNegExt * ApaSin;
                y2 = ybo - x3 * ApaSin + dyNegExt * ApaCos;
                e[6] = PointConvert(x2, y2, X0, Y0);

                x2 = xbo + posExtension * ApaCos + dyNegExt * ApaSin;
                y2 = ybo - posExtension * ApaSin + dyNegExt * ApaCos;
                e[7] = PointConvert(x2, y2, X0, Y0);
                this._frameVM.AddPolyline(iType, e);

                // Two hole markers sit 5 inches beyond dyNegExt, at posExtension + 2 inches and
                // posExtension − 0.5 inch along the box.
                var x5 = posExtension + 2f / dia;
                var y5 = dyNegExt - 5f / dia;
                x2 = xbo + x5 * ApaCos + y5 * ApaSin;
                y2 = ybo - x5 * ApaSin + y5 * ApaCos;
                var markerX = (x2 + Xoffs - _xminPl) * K + X0;
                var markerY = (_ymaxPl - (y2 + Yoffs)) * K + Y0;
                if (bPDF)
                {
                    this._frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(markerX - m, markerY - m, 2f * m, 2f * m));
                }
                else
                {
                    this._frameVM.AddDiamond(markerX, markerY, 3);
                }

                x5 = posExtension - 0.5f / dia;
                x2 = xbo + x5 * ApaCos + y5 * ApaSin;
                y2 = ybo - x5 * ApaSin + y5 * ApaCos;
                markerX = (x2 + Xoffs - _xminPl) * K + X0;
                markerY = (_ymaxPl - (y2 + Yoffs)) * K + Y0;
                if (bPDF)
                {
                    this._frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(markerX - m, markerY - m, 2f * m, 2f * m));
                }
                else
                {
                    this._frameVM.AddDiamond(markerX, markerY, 3);
                }

                // Two plus markers sit 2 inches back inside dxEnd, at dy − 1.25 and dy − 11.25
                // inches, 10 inches apart.
                y5 = dxEnd + 2f / dia;
                x5 = dy - 1.25f / dia;
                x2 = xbo + x5 * ApaCos + y5 * ApaSin;
                y2 = ybo - x5 * ApaSin + y5 * ApaCos;
                markerX = (x2 + Xoffs - _xminPl) * K + X0;
                markerY = (_ymaxPl - (y2 + Yoffs)) * K + Y0;
                this._frameVM.AddPlus(iType, markerX, markerY, iType2);

                x5 = dy - 11.25f / dia;
                x2 = xbo + x5 * ApaCos + y5 * ApaSin;
                y2 = ybo - x5 * ApaSin + y5 * ApaCos;
                markerX = (x2 + Xoffs - _xminPl) * K + X0;
                markerY = (_ymaxPl - (y2 + Yoffs)) * K + Y0;
                this._frameVM.AddPlus(iType, markerX, markerY, iType2);

                // One extra plus is drawn per remaining bar position, 6 − ExtBarPos in all,
                // starting 6.75 inches inside posExtension and stepping 2.5 inches toward the
                // frame. ExtBarPos 1 gives five markers, from posExtension − 6.75 to − 16.75;
                // ExtBarPos 6 or more gives none.
                if (Model.ExtBarPos < 6)
                {
                    x5 = posExtension - 6.75f / dia;
                    for (var j = 0; j < 6 - Model.ExtBarPos; j++)
                    {
                        x2 = xbo + x5 * ApaCos + y5 * ApaSin;
                        y2 = ybo - x5 * ApaSin + y5 * ApaCos;
                        markerX = (x2 + Xoffs - _xminPl) * K + X0;
                        markerY = (_ymaxPl - (y2 + Yoffs)) * K + Y0;
                        this._frameVM.AddPlus(iType, markerX, markerY, iType2);
                        x5 -= 2.5f / dia;
                    }
                }
            }
            else if (negZpExt)
            {
                // This branch mirrors the one above on the dyEnd end. Each along offset changes
                // sign, so the bar reaches m4 beyond dyEnd and the loop markers step back toward
                // the frame.
                var e = new PointF[4];
                var m4 = (18f - (Model.ExtBarPos - 1) * 2.5f) / dia;
                dyPosExt = dx - 3.94f / dia;
                dyNegExt = dx - 0.44f / dia;
                x2 = xbo + dyEnd * ApaCos + dyPosExt * ApaSin;
                y2 = ybo - dyEnd * ApaSin + dyPosExt * ApaCos;
                e[0] = PointConvert(x2, y2, X0, Y0);

                // For example, ExtBarPos 2 gives m4 = 15.5 inches, so the bar ends 15.5 inches
                // past the far end of the frame.
                var negExtension = dyEnd - m4;
                x2 = xbo + negExtension * ApaCos + dyPosExt * ApaSin;
                y2 = ybo - negExtension * ApaSin + dyPosExt * ApaCos;
                e[1] = PointConvert(x2, y2, X0, Y0);

                x2 = xbo + negExtension * ApaCos + dyNegExt * ApaSin;
                y2 = ybo - negExtension * ApaSin + dyNegExt * ApaCos;
                e[2] = PointConvert(x2, y2, X0, Y0);
                x2 = xbo + dyEnd * ApaCos + dyNegExt * ApaSin;
                y2 = ybo - dyEnd * ApaSin + dyNegExt * ApaCos;
                e[3] = PointConvert(x2, y2, X0, Y0);
                this._frameVM.AddPolyline(iType, e);

                e = new PointF[8];
                var numY = 2.5f / dia;
                var numX = 3.5f / dia;
                var x3 = negExtension + numY;
                x2 = xbo + x3 * ApaCos + dyPosExt * ApaSin;
                y2 = ybo - x3 * ApaSin + dyPosExt * ApaCos;
                e[0] = PointConvert(x2, y2, X0, Y0);

                var y4 = dy3 + m2;
                x2 = xbo + x3 * ApaCos + y4 * ApaSin;
                y2 = ybo - x3 * ApaSin + y4 * ApaCos;
                e[1] = PointConvert(x2, y2, X0, Y0);
                x3 -= m2;
                x2 = xbo + x3 * ApaCos + dy3 * ApaSin;
                y2 = ybo - x3 * ApaSin + dy3 * ApaCos;
                e[2] = PointConvert(x2, y2, X0, Y0);
                x3 = negExtension - numX + m2;
                x2 = xbo + x3 * ApaCos + dy3 * ApaSin;
                y2 = ybo - x3 * ApaSin + dy3 * ApaCos;
                e[3] = PointConvert(x2, y2, X0, Y0);
                x3 -= m2;
                x2 = xbo + x3 * ApaCos + y4 * ApaSin;
                y2 = ybo - x3 * ApaSin + y4 * ApaCos;
                e[4] = PointConvert(x2, y2, X0, Y0);
                y4 = dyNegExt - m2;
                x2 = xbo + x3 * ApaCos + y4 * ApaSin;
                y2 = ybo - x3 * ApaSin + y4 * ApaCos;
                e[5] = PointConvert(x2, y2, X0, Y0);
                x3 += m2;
                x2 = xbo + x3 * ApaCos + dyNegExt * ApaSin;
                y2 = ybo - x3 * ApaSin + dyNegExt * ApaCos;
                e[6] = PointConvert(x2, y2, X0, Y0);
                x2 = xbo + negExtension * ApaCos + dyNegExt * ApaSin;
                y2 = ybo - negExtension * ApaSin + dyNegExt * ApaCos;
                e[7] = PointConvert(x2, y2, X0, Y0);
                this._frameVM.AddPolyline(iType, e);

                x3 = negExtension - 2f / dia;
                y4 = dyNegExt - 5f / dia;
                x2 = xbo + x3 * ApaCos + y4 * ApaSin;
                y2 = ybo - x3 * ApaSin + y4 * ApaCos;
                var markerX = (x2 + Xoffs - _xminPl) * K + X0;
                var markerY = (_ymaxPl - (y2 + Yoffs)) * K + Y0;
                if (bPDF)
                {
                    this._frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(markerX - m, markerY - m, 2f * m, 2f * m));
                }
                else
                {
                    this._frameVM.AddDiamond(markerX, markerY, 3);
                }

                x3 = negExtension + 0.5f / dia;
                x2 = xbo + x3 * ApaCos + y4 * ApaSin;
                y2 = ybo - x3 * ApaSin + y4 * ApaCos;
                markerX = (x2 + Xoffs - _xminPl) * K + X0;
                markerY = (_ymaxPl - (y2 + Yoffs)) * K + Y0;
                if (bPDF)
                {
                    this._frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(markerX - m, markerY - m, 2f * m, 2f * m));
                }
                else
                {
                    this._frameVM.AddDiamond(markerX, markerY, 3);
                }

                y4 = dxEnd + 2f / dia;
                x3 = dyEnd + 1.25f / dia;
                x2 = xbo + x3 * ApaCos + y4 * ApaSin;
                y2 = ybo - x3 * ApaSin + y4 * ApaCos;
                markerX = (x2 + Xoffs - _xminPl) * K + X0;
                markerY = (_ymaxPl - (y2 + Yoffs)) * K + Y0;
                this._frameVM.AddPlus(iType, markerX, markerY, iType2);

                // The second plus sits 10 inches from the first, mirroring dy − 11.25 in the other
                // branch.
                x3 = dyEnd + 11.25f / dia;
                x2 = xbo + x3 * ApaCos + y4 * ApaSin;
                y2 = ybo - x3 * ApaSin + y4 * ApaCos;
                markerX = (x2 + Xoffs - _xminPl) * K + X0;
                markerY = (_ymaxPl - (y2 + Yoffs)) * K + Y0;
                this._frameVM.AddPlus(iType, markerX, markerY, iType2);

                if (Model.ExtBarPos < 6)
                {
                    x3 = negExtension + 6.75f / dia;
                    for (var k = 0; k < 6 - Model.ExtBarPos; k++)
                    {
                        x2 = xbo + x3 * ApaCos + y4 * ApaSin;
                        y2 = ybo - x3 * ApaSin + y4 * ApaCos;
                        markerX = (x2 + Xoffs - _xminPl) * K + X0;
                        markerY = (_ymaxPl - (y2 + Yoffs)) * K + Y0;
                        this._frameVM.AddPlus(iType, markerX, markerY, iType2);
                        x3 += 2.5f / dia;
                    }
                }
            }

            // Leg spacing and pivot position come from the data tables in model units and are
            // scaled by UnitsCF. With an extension bar, legSpacing is instead computed in inches and
            // divided by dia, so both paths end in drawing units.
            var legSpacing = this.Data.V25_DistLegsX12 * UnitsCF;
            var frontPivotX = this.Data.V25Pos_PivotPointX * UnitsCF;
            var legTopY = -0.189f * UnitsCF;
            if (posZpExt)
            {
                // With a bar on the dy end, the spacing shrinks by 2.5 inches per bar step, the
                // front leg's top moves to the bar's outer edge dyPosExt, and the front pivot
                // shifts back by the same 2.5-inch steps. For example, ExtBarPos 3 takes 5 inches
                // off both values.
                legSpacing = (this.Data.V25_DistLegsX1 - (Model.ExtBarPos - 1) * 2.5f) / dia;
                legTopY = dyPosExt;
                frontPivotX = 0.4206f * UnitsCF - (Model.ExtBarPos - 1) * 2.5f / dia;
            }
            else if (negZpExt)
            {
                // On the dyEnd end only the spacing changes here. The front leg keeps its table
                // position, and the rear leg picks up the bar edge further down.
                legSpacing = (this.Data.V25_DistLegsX1 - (Model.ExtBarPos - 1) * 2.5f) / dia;
            }

            // Each leg is drawn as a strip legWidth wide, centred on its pivot x.
            var legWidth = 0.019f * UnitsCF;
            // The front leg is a strip legWidth long along the box, running across from legTopY to
            // dy5.
            var legMinX = frontPivotX - legWidth / 2f;
            x = xbo + legMinX * ApaCos + legTopY * ApaSin;
            y = ybo - legMinX * ApaSin + legTopY * ApaCos;
            p[0] = PointConvert(x, y, X0, Y0);
            var dx4 = frontPivotX + legWidth / 2f;
            x = xbo + dx4 * ApaCos + legTopY * ApaSin;
            y = ybo - dx4 * ApaSin + legTopY * ApaCos;
            p[1] = PointConvert(x, y, X0, Y0);
            // pivotY sets where the leg ends across the box. dy5 is a copy, so the angle
            // correction below does not change pivotY.
            var pivotY = this.Data.V25_PivotPointY * UnitsCF;
            var dy5 = pivotY;
            // With a negative array angle the front leg lengthens by legSpacing × tan(|Angle|);
            // Angle is in degrees and is converted with DegToRad. For example, spacing 1.0 at −10°
            // adds about 0.176. The rear leg gets the same correction only for positive angles, so
            // at most one leg lengthens.
            if (ArrayMdl.Angle < 0f)
            {
                dy5 += (float)(legSpacing * Math.Tan(-ArrayMdl.Angle * DegToRad));
            }

            x = xbo + dx4 * ApaCos + dy5 * ApaSin;
            y = ybo - dx4 * ApaSin + dy5 * ApaCos;
            p[2] = PointConvert(x, y, X0, Y0);
            x = xbo + legMinX * ApaCos + dy5 * ApaSin;
            y = ybo - legMinX * ApaSin + dy5 * ApaCos;
            p[3] = PointConvert(x, y, X0, Y0);
            this._frameVM.AddPolygon(iType, p);
            // A small pivot block, blockWidth wide and 2 × 0.005 tall, is centred on the foot of the
            // leg. In PDF and clipboard output it is filled black. On screen it is filled with a
            // transparent brush, so only the outline from other drawing shows.
            var blockWidth = 0.076f * UnitsCF;
            // blockCentreX starts at the front pivot and is reused for the rear block after
            // legSpacing is subtracted.
            var blockCentreX = frontPivotX;
            x = xbo + blockCentreX * ApaCos + dy5 * ApaSin;
            y = ybo - blockCentreX * ApaSin + dy5 * ApaCos;
            var blockLeft = x - blockWidth / 2f;
            var blockTop = y + 0.005f * UnitsCF;
            p[0] = PointConvert(blockLeft, blockTop, X0, Y0);
            var blockRight = x + blockWidth / 2f;
            p[1] = PointConvert(blockRight, blockTop, X0, Y0);
            var blockBottom = y - 0.005f * UnitsCF;
            p[2] = PointConvert(blockRight, blockBottom, X0, Y0);
            p[3] = PointConvert(blockLeft, blockBottom, X0, Y0);
            // Lac.bClipboard is read here rather than passed in, so clipboard output is filled
            // black even when bPDF is false.
            if (bPDF || Lac.bClipboard)
            {
                this._frameVM.AddFilledPolygon(GetBlackBrush(true), p);
            }
            else
            {
                this._frameVM.AddFilledPolygon(ColorUtility.Instance.GetTransparentBrush(), p);
            }

            // This runs after the front leg is drawn, so with a bar on the dyEnd end only the rear
            // leg starts at the bar's outer edge.
            if (negZpExt)
            {
                legTopY = dyPosExt;
            }

            // dy5 goes back to the table pivot so that the front leg's angle correction does not
            // carry over to the rear leg.
            dy5 = pivotY;
            if (ArrayMdl.Angle > 0f)
            {
                dy5 += (float)(legSpacing * Math.Tan(ArrayMdl.Angle * DegToRad));
            }

            // With a bar on the dy end, the rear leg sits at its own table position
            // V25Neg_PivotPointX and legTopY returns to the default, undoing the front leg's bar
            // edge. Otherwise the rear leg lies legSpacing behind V25Pos_PivotPointX. In the
            // dy-end case legSpacing still affects the rear leg's length through dy5, but not its
            // position along the box.
            if (posZpExt)
            {
                legMinX = this.Data.V25Neg_PivotPointX * UnitsCF - legWidth / 2f;
                dx4 = this.Data.V25Neg_PivotPointX * UnitsCF + legWidth / 2f;
                legTopY = -0.189f * UnitsCF;
            }
            else
            {
                legMinX = this.Data.V25Pos_PivotPointX * UnitsCF - legSpacing - legWidth / 2f;
                dx4 = this.Data.V25Pos_PivotPointX * UnitsCF - legSpacing + legWidth / 2f;
            }

            x = xbo + legMinX * ApaCos + legTopY * ApaSin;
            y = ybo - legMinX * ApaSin + legTopY * ApaCos;
            p[0] = PointConvert(x, y, X0, Y0);
            x = xbo + dx4 * ApaCos + legTopY * ApaSin;
            y = ybo - dx4 * ApaSin + legTopY * ApaCos;
            p[1] = PointConvert(x, y, X0, Y0);
            x = xbo + dx4 * ApaCos + dy5 * ApaSin;
            y = ybo - dx4 * ApaSin + dy5 * ApaCos;
            p[2] = PointConvert(x, y, X0, Y0);
            x = xbo + legMinX * ApaCos + dy5 * ApaSin;
            y = ybo - legMinX * ApaSin + dy5 * ApaCos;
            p[3] = PointConvert(x, y, X0, Y0);
            this._frameVM.AddPolygon(iType, p);

            // The rear pivot block follows the rear leg's x. This must match the branch that set
            // legMinX and dx4 above.
            blockCentreX -= legSpacing;
            // This override matches the rear leg's position from the posZpExt branch above, so
            // block and leg stay together.
            if (posZpExt)
            {
                blockCentreX = this.Data.V25Neg_PivotPointX * UnitsCF;
            }

            x = xbo + blockCentreX * ApaCos + dy5 * ApaSin;
            y = ybo - blockCentreX * ApaSin + dy5 * ApaCos;
            blockLeft = x - blockWidth / 2f;
            blockTop = y + 0.005f * UnitsCF;
            p[0] = PointConvert(blockLeft, blockTop, X0, Y0);
            blockRight = x + blockWidth / 2f;
            p[1] = PointConvert(blockRight, blockTop, X0, Y0);
            blockBottom = y - 0.005f * UnitsCF;
            p[2] = PointConvert(blockRight, blockBottom, X0, Y0);
            p[3] = PointConvert(blockLeft, blockBottom, X0, Y0);
            if (bPDF || Lac.bClipboard)
            {
                this._frameVM.AddFilledPolygon(GetBlackBrush(true), p);
            }
            else
            {
                this._frameVM.AddFilledPolygon(ColorUtility.Instance.GetTransparentBrush(), p);
            }

            p = null;
            p2 = null;
        }

        /// <summary>
        /// Draws a quadrilateral at the end box only when that box is not a V20; for a V20 it
        /// returns without drawing. The angle is the end box's pointing angle plus the V20 half
        /// draft angle, passed directly to Math.Cos and Math.Sin, so the sum is taken as radians.
        /// Offsets here are table values scaled by UnitsCF, not inches divided by dia.
        /// </summary>
        private void GetV20_DF(float K, float X0, float Y0, bool bPDF = false)
        {
            if (ArrayMdl.BoxAtEnd.Type == BoxTypes.V20)
            {
                return;
            }

            var p = new PointF[4];

            var angle = ArrayMdl.BoxAtEnd.ActualPointingAngle +
                        Data.getValueForDimension(BoxTypes.V20, BoxDimension_.HALF_ANGLE_DRAFT);
            var cos = (float) Math.Cos(angle);
            var sin = (float) Math.Sin(angle);

            var iDrawingType = 2;
            if (bPDF)
            {
                iDrawingType = 6;
            }

            // The first corner lies 0.033 back along and 0.009 across from the bottom point,
            // before UnitsCF. From there the shape extends V20_DFDepth further back and
            // V20_DFHeight further across.
            var DistB = -0.033f * UnitsCF;
            var DistL = -0.009f * UnitsCF;
            var X_bottom = ArrayMdl.BoxAtEnd.XBotOfBox * UnitsCF;
            var Y_bottom = ArrayMdl.BoxAtEnd.YBotOfBox * UnitsCF;
            var tempX1 = X_bottom + DistB * cos + DistL * sin;
            var tempY1 = Y_bottom - DistB * sin + DistL * cos;
            // Points here are mapped inline without Xoffs/Yoffs, unlike the markers in
            // GetBottomAFT_V25.
            p[0] = new PointF((tempX1 - _xminPl) * K + X0, (_ymaxPl - tempY1) * K + Y0);

            var DF_Dpth = Data.V20_DFDepth * UnitsCF;
            var DF_Heig = Data.V20_DFHeight * UnitsCF;
            var DistB2 = DistB - DF_Dpth;
            var DistL2 = DistL;
            tempX1 = X_bottom + DistB2 * cos + DistL2 * sin;
            tempY1 = Y_bottom - DistB2 * sin + DistL2 * cos;
            p[1] = new PointF((tempX1 - _xminPl) * K + X0, (_ymaxPl - tempY1) * K + Y0);

            DistB2 = DistB - DF_Dpth;
            DistL2 = DistL - DF_Heig;
            tempX1 = X_bottom + DistB2 * cos + DistL2 * sin;
            tempY1 = Y_bottom - DistB2 * sin + DistL2 * cos;
            p[2] = new PointF((tempX1 - _xminPl) * K + X0, (_ymaxPl - tempY1) * K + Y0);

            DistB2 = DistB;
            DistL2 = DistL2 = DistL - DF_Heig;
            tempX1 = X_bottom + DistB2 * cos + DistL2 * sin;
            tempY1 = Y_bottom - DistB2 * sin + DistL2 * cos;
            p[3] = new PointF((tempX1 - _xminPl) * K + X0, (_ymaxPl - tempY1) * K + Y0);

            _frameVM.AddPolygon(iDrawingType, p);
        }

        /// <summary>
        /// Draws a 7 by 1.5 inch rectangle behind the last box. It starts 12 inches back along and
        /// 0.2 inch across from the box's bottom point, rotated by the last box's pointing angle
        /// plus the V20 half draft. Unlike GetV20_DF, this method makes no box-type check before
        /// drawing.
        /// </summary>
        private void GetPB_V20(float K, float X0, float Y0, bool bPDF = false)
        {
            float tempX1, tempY1;

            var p = new PointF[4];
            ArrayMdl.GetBoxModelNum(BoxTypes.V20);
            var angle = ArrayMdl.LastBox.ActualPointingAngle +
                        Data.getValueForDimension(BoxTypes.V20, BoxDimension_.HALF_ANGLE_DRAFT);
            var cos = (float) Math.Cos(angle);
            var sin = (float) Math.Sin(angle);

            var iDrawingType = 2;
            if (bPDF)
            {
                iDrawingType = 6;
            }

            var dia = 12f;
            if (!UnitsFeet)
            {
                dia *= 3.281f;
            }

            var X_bottom = ArrayMdl.LastBox.XBotOfBox * UnitsCF;
            var Y_bottom = ArrayMdl.LastBox.YBotOfBox * UnitsCF;
            var px = -12f / dia;
            var py = -0.2f / dia;
            tempX1 = X_bottom + px * cos + py * sin;
            tempY1 = Y_bottom - px * sin + py * cos;
            p[0] = new PointF((tempX1 - _xminPl) * K + X0, (_ymaxPl - tempY1) * K + Y0);

            // For example, in feet px is −1 ft and distX is −1.583 ft, because 7/12 is about
            // 0.583.
            var distX = px - 7f / dia;
            var distY = py;
            tempX1 = X_bottom + distX * cos + distY * sin;
            tempY1 = Y_bottom - distX * sin + distY * cos;
            p[1] = new PointF((tempX1 - _xminPl) * K + X0, (_ymaxPl - tempY1) * K + Y0);

            var distX2 = distX;
            var distY2 = py - 1.5f / dia;
            tempX1 = X_bottom + distX2 * cos + distY2 * sin;
            tempY1 = Y_bottom - distX2 * sin + distY2 * cos;
            p[2] = new PointF((tempX1 - _xminPl) * K + X0, (_ymaxPl - tempY1) * K + Y0);

            var distX3 = px;
            var distY3 = distY2;
            tempX1 = X_bottom + distX3 * cos + distY3 * sin;
            tempY1 = Y_bottom - distX3 * sin + distY3 * cos;
            p[3] = new PointF((tempX1 - _xminPl) * K + X0, (_ymaxPl - tempY1) * K + Y0);

            _frameVM.AddPolygon(iDrawingType, p);
        }

        /// <summary>
        /// Draws a quadrilateral behind the last box, rotated by its pointing angle with no draft
        /// added. The corners, in inches along and across, are (−22.3, 1.77), (−22.3, 0.42),
        /// (−26.64, 0.42) and (−26.64, 1.76).
        /// </summary>
        private void GetPB_V25(float K, float X0, float Y0, bool bPDF = false)
        {
            float tempX1, tempY1;

            var p = new PointF[4];
            var angle = ArrayMdl.LastBox.ActualPointingAngle;
            var cos = (float) Math.Cos(angle);
            var sin = (float) Math.Sin(angle);

            var iDrawingType = 2;
            if (bPDF)
            {
                iDrawingType = 6;
            }

            var dia = 12f;
            if (!UnitsFeet)
            {
                dia *= 3.281f;
            }

            var X_bottom = ArrayMdl.LastBox.XBotOfBox * UnitsCF;
            var Y_bottom = ArrayMdl.LastBox.YBotOfBox * UnitsCF;

            var px = -22.3f / dia;
            var py = 1.77f / dia;
            tempX1 = X_bottom + px * cos + py * sin;
            tempY1 = Y_bottom - px * sin + py * cos;
            p[0] = new PointF((tempX1 - _xminPl) * K + X0, (_ymaxPl - tempY1) * K + Y0);

            var px2 = px;
            var py2 = 0.42f / dia;
            tempX1 = X_bottom + px2 * cos + py2 * sin;
            tempY1 = Y_bottom - px2 * sin + py2 * cos;
            p[1] = new PointF((tempX1 - _xminPl) * K + X0, (_ymaxPl - tempY1) * K + Y0);

            var px3 = px - 4.34f / dia;
            var py3 = py2;
            tempX1 = X_bottom + px3 * cos + py3 * sin;
            tempY1 = Y_bottom - px3 * sin + py3 * cos;
            p[2] = new PointF((tempX1 - _xminPl) * K + X0, (_ymaxPl - tempY1) * K + Y0);

            var px4 = px3;
            var py4 = py3 + 1.34f / dia;
            tempX1 = X_bottom + px4 * cos + py4 * sin;
            tempY1 = Y_bottom - px4 * sin + py4 * cos;
            p[3] = new PointF((tempX1 - _xminPl) * K + X0, (_ymaxPl - tempY1) * K + Y0);

            _frameVM.AddPolygon(iDrawingType, p);
        }

        /// <summary>
        /// Draws an upright figure above a base point: a box 1.99 by 3.65 inches, two 2-inch
        /// uprights, a circle 2.6 inches across and two more vertical lines. The first speaker's
        /// angle is used only to place the base point; the shapes themselves are axis-aligned.
        /// </summary>
        public void GetTopSB_A12(float K, float X0, float Y0, bool bPDF = false)
        {
            var p = new PointF[4];

            var angle = ArrayMdl.Speakers[0].ActualPointingAngle;
            var cos = (float) Math.Cos(angle);
            var sin = (float) Math.Sin(angle);

            var dia = 12f;
            if (!UnitsFeet)
            {
                dia *= 3.281f;
            }

            // iDrawingType2 drives the circle and the last two lines. In PDF mode it becomes
            // RIG_POINT_FOR_BOTTOM_V20_PB.
            var iDrawingType = 2;
            var iDrawingType2 = 5;
            if (bPDF)
            {
                iDrawingType = 6;
                iDrawingType2 = RIG_POINT_FOR_BOTTOM_V20_PB;
            }

            // The base point defaults to the first _xb3/_yb3 entry. It is replaced only when the
            // first box is an A12 with one of the two-point bottom riggings tested below.
            var X_bottom = _xb3[0] * UnitsCF;
            var Y_bottom = _yb3[0] * UnitsCF;
            if (ArrayMdl.FirstBox.Type == BoxTypes.A12)
            {
                if (Model.RiggingBot == Rigging.TwoPointDirect)
                {
                    // Main3PointCC1P top rigging places the base at the model origin.
                    if (Model.RiggingTop == Rigging.Main3PointCC1P)
                    {
                        X_bottom = 0f;
                        Y_bottom = 0f;
                    }
                    else
                    {
                        // The other two-point cases rotate the offset (−0.3673, 0.003) by the
                        // first speaker's angle about the origin, not about _xb3, and then shift x
                        // by −0.0117 (values before UnitsCF).
                        var distB = -0.3673f * UnitsCF;
                        var distL = 0.003f * UnitsCF;
                        X_bottom = distB * cos + distL * sin - 0.0117f * UnitsCF;
                        Y_bottom = -distB * sin + distL * cos;
                    }
                }
                else if (Model.RiggingBot == Rigging.TwoPointCL)
                {
                    var distB = -0.3673f * UnitsCF;
                    var distL = 0.003f * UnitsCF;
                    X_bottom = distB * cos + distL * sin - 0.0117f * UnitsCF;
                    Y_bottom = -distB * sin + distL * cos;
                }
            }

            // The box starts 0.5 inch above the base, is 3.65 inches tall, and extends 1.99 inches
            // right of X_bottom.
            var tempX1 = X_bottom;
            var tempY1 = Y_bottom + 0.5f / dia;
            p[0] = new PointF((tempX1 - _xminPl) * K + X0, (_ymaxPl - tempY1) * K + Y0);

            var tempX2 = tempX1;
            var tempY2 = tempY1 + 3.65f / dia;
            p[1] = new PointF((tempX2 - _xminPl) * K + X0, (_ymaxPl - tempY2) * K + Y0);

            var tempX3 = tempX2 + 1.99f / dia;
            var tempY3 = tempY2;
            p[2] = new PointF((tempX3 - _xminPl) * K + X0, (_ymaxPl - tempY3) * K + Y0);

            var tempX4 = tempX3;
            var tempY4 = tempY1;
            p[3] = new PointF((tempX4 - _xminPl) * K + X0, (_ymaxPl - tempY4) * K + Y0);

            _frameVM.AddPolygon(iDrawingType, p);

            // The uprights stand 0.2 and 1.2 inches from the box's left edge and rise 2 inches
            // above its top.
            var distX = tempX1 + 0.2f / dia;
            var distY = tempY2 + 2f / dia;
            var distX2 = distX + 1f / dia;
            _frameVM.AddLine(iDrawingType,
                new PointF((distX - _xminPl) * K + X0, (_ymaxPl - tempY2) * K + Y0),
                new PointF((distX - _xminPl) * K + X0, (_ymaxPl - distY) * K + Y0));
            _frameVM.AddLine(iDrawingType,
                new PointF((distX2 - _xminPl) * K + X0, (_ymaxPl - tempY2) * K + Y0),
                new PointF((distX2 - _xminPl) * K + X0, (_ymaxPl - distY) * K + Y0));

            // AddArc receives a square whose top-left is 0.6 inch left of the box and 4.5 inches
            // above its top. Because the y flip makes screen y grow downward, the square covers
            // model heights from top + 1.9 to top + 4.5, centred 0.7 inch right of X_bottom.
            // diameter is already multiplied by K, so it is in drawing units.
            distX = tempX1 - 0.6f / dia;
            distY = tempY2 + 4.5f / dia;
            var diameter = 2.6f * K / dia;
            var ellipse = new RectangleF((distX - _xminPl) * K + X0, (_ymaxPl - distY) * K + Y0, diameter, diameter);
            _frameVM.AddArc(iDrawingType2, ellipse);

            // The last pair of lines sit at −0.1 and +1.5 inches from the box's left edge; distX2
            // is widened by 0.3 inch from the 1.2-inch upright. Both span from 0.4 to 2.3 inches
            // above the box's top.
            distX = tempX1 + 0.2f / dia - 0.3f / dia;
            distY = tempY2 + 0.4f / dia;
            distX2 = distX2 + 0.3f / dia;
            var distY2_1 = tempY2 + 2.3f / dia;
            _frameVM.AddLine(iDrawingType2,
                new PointF((distX - _xminPl) * K + X0, (_ymaxPl - distY) * K + Y0),
                new PointF((distX - _xminPl) * K + X0, (_ymaxPl - distY2_1) * K + Y0));
            _frameVM.AddLine(iDrawingType2,
                new PointF((distX2 - _xminPl) * K + X0, (_ymaxPl - distY) * K + Y0),
                new PointF((distX2 - _xminPl) * K + X0, (_ymaxPl - distY2_1) * K + Y0));
        }
    }
}
