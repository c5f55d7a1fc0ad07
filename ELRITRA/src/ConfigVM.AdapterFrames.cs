/*
 * Turns the geometry of adapter frames and rigging accessories into lines, rectangles and polygons
 * on _frameVM for the array side view. All coordinates share one mapping: model values are scaled
 * by UnitsCF and offset from _xminPl in x. In y they are subtracted from _ymaxPl, which flips the
 * axis, and then multiplied by Wgr or Hgr. The accessory profile methods pick a tabulated angle
 * from the speaker's Accessory.AngleValue. They rotate a table of profile offsets about a pivot
 * near the box bottom, then add a fixed body that is filled and outlined. PDF output uses width 6
 * and black or white colours. Some methods write the shared Xoffs/Yoffs fields, which DrawB1_GND
 * later adds to its coordinates.
 */
using LACModel;
using LACUtilities;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ELRITRA
{
    public partial class ConfigVM
    {
        /// <summary>
        /// Draws box's adapter frame as straight segments, without X0/Y0 or Xoffs/Yoffs. First
        /// comes a four-sided outline from the per-box XbAdFr1..4/YbAdFr1..4 arrays. Then comes a
        /// closed six-point outline plus two loose segments from XbAdFrPl/YbAdFrPl, which must hold
        /// at least ten points.
        /// </summary>
        private void DrawV20_DF(int box, bool bPDF = false)
        {
            // Width handed to every AddLine call: 2 on screen, 6 for PDF.
            int linewidth = 2;
            if (bPDF)
            {
                linewidth = 6;
            }
            // Only PenSolid.Color is passed on to _frameVM; the drawn width comes from linewidth.
            Pen PenSolid = new Pen(_clipboard.bClipboard ? GetBlackColor(true) : FrameColor);
            try
            {
                PenSolid.Width = 2;
                PenSolid.DashCap = DashCap.Flat;
                if (bPDF)
                {
                    // PDF output takes black whatever the clipboard or frame colour would be.
                    PenSolid.Color = GetBlackColor(true);
                }
                float x1, x2, x3, x4, y1, y2, y3, y4;

                // Example for x: with UnitsCF 1, _xminPl 2 and Wgr 100, a model x of 2.5 maps to
                // 50. In y, larger model values give smaller canvas y, so they appear higher up.
                x1 = (XbAdFr1[box] * UnitsCF - _xminPl) * Wgr;
                x2 = (XbAdFr2[box] * UnitsCF - _xminPl) * Wgr;
                y1 = (_ymaxPl - YbAdFr1[box] * UnitsCF) * Hgr;
                y2 = (_ymaxPl - YbAdFr2[box] * UnitsCF) * Hgr;
                // Edges run 1-2, 1-3, 2-4 and 3-4, so points 1 and 4 are opposite corners and the
                // four segments close a quadrilateral with no diagonal.
                _frameVM.AddLine(linewidth, PenSolid.Color, x1, y1, x2, y2);
                x3 = (XbAdFr3[box] * UnitsCF - _xminPl) * Wgr;
                y3 = (_ymaxPl - YbAdFr3[box] * UnitsCF) * Hgr;
                _frameVM.AddLine(linewidth, PenSolid.Color, x1, y1, x3, y3);
                x4 = (XbAdFr4[box] * UnitsCF - _xminPl) * Wgr;
                y4 = (_ymaxPl - YbAdFr4[box] * UnitsCF) * Hgr;
                _frameVM.AddLine(linewidth, PenSolid.Color, x2, y2, x4, y4);
                _frameVM.AddLine(linewidth, PenSolid.Color, x3, y3, x4, y4);
                // Points 0 to 5 are chained 0-1-2-3-4-5 and then 5 back to 0. x1/y1 keep point 0
                // for the closing segment, while x2/x3 take turns holding the previous and the
                // current point.
                x1 = (XbAdFrPl[0] * UnitsCF - _xminPl) * Wgr;
                y1 = (_ymaxPl - YbAdFrPl[0] * UnitsCF) * Hgr;
                x2 = (XbAdFrPl[1] * UnitsCF - _xminPl) * Wgr;
                y2 = (_ymaxPl - YbAdFrPl[1] * UnitsCF) * Hgr;
                _frameVM.AddLine(linewidth, PenSolid.Color, x1, y1, x2, y2);
                x3 = (XbAdFrPl[2] * UnitsCF - _xminPl) * Wgr;
                y3 = (_ymaxPl - YbAdFrPl[2] * UnitsCF) * Hgr;
                _frameVM.AddLine(linewidth, PenSolid.Color, x2, y2, x3, y3);
                x2 = (XbAdFrPl[3] * UnitsCF - _xminPl) * Wgr;
                y2 = (_ymaxPl - YbAdFrPl[3] * UnitsCF) * Hgr;
                _frameVM.AddLine(linewidth, PenSolid.Color,x3, y3, x2, y2);
                x3 = (XbAdFrPl[4] * UnitsCF - _xminPl) * Wgr;
                y3 = (_ymaxPl - YbAdFrPl[4] * UnitsCF) * Hgr;
                _frameVM.AddLine(linewidth, PenSolid.Color, x2, y2, x3, y3);
                x2 = (XbAdFrPl[5] * UnitsCF - _xminPl) * Wgr;
                y2 = (_ymaxPl - YbAdFrPl[5] * UnitsCF) * Hgr;
                _frameVM.AddLine(linewidth, PenSolid.Color, x3, y3, x2, y2);
                _frameVM.AddLine(linewidth, PenSolid.Color, x1, y1, x2, y2);
                // Points 6-7 and 8-9 form two separate segments that are not joined to the
                // outline.
                x3 = (XbAdFrPl[6] * UnitsCF - _xminPl) * Wgr;
                y3 = (_ymaxPl - YbAdFrPl[6] * UnitsCF) * Hgr;
                x4 = (XbAdFrPl[7] * UnitsCF - _xminPl) * Wgr;
                y4 = (_ymaxPl - YbAdFrPl[7] * UnitsCF) * Hgr;
                PenSolid.Width = 1;
                _frameVM.AddLine(linewidth, PenSolid.Color, x3, y3, x4, y4);
                x3 = (XbAdFrPl[8] * UnitsCF - _xminPl) * Wgr;
                y3 = (_ymaxPl - YbAdFrPl[8] * UnitsCF) * Hgr;
                x4 = (XbAdFrPl[9] * UnitsCF - _xminPl) * Wgr;
                y4 = (_ymaxPl - YbAdFrPl[9] * UnitsCF) * Hgr;
                PenSolid.Width = 1;
                _frameVM.AddLine(linewidth, PenSolid.Color, x3, y3, x4, y4);
            }
            finally
            {
                // Disposing in finally releases the GDI pen even if an AddLine call throws.
                if (PenSolid != null) PenSolid.Dispose();
            }
        }
        /// <summary>
        /// Draws the accessory for speaker nBox as a 17-point outline, rotated by an angle from
        /// Th1, plus a fixed six-point body that is filled and outlined. Every point goes through
        /// PointConvert with origin X0, Y0.
        /// </summary>
        private void DrawA8_BP(int nBox, float X0, float Y0, bool bPDF = false)
        {
            // One angle in degrees per nRow; index 2 is 0°, the only entry that leaves the profile
            // unrotated.
            float[] Th1 = new float[] { -40f, -17f, 00.0f, +15f, 27.0f, 37.0f, 47.0f, 55.0f, 63.0f };
            float x0 = _boxBottomX[nBox] * UnitsCF;
            float y0 = _boxBottomY[nBox] * UnitsCF;
            // Rounds (5 − AngleValue)/2.5 to the nearest step. AngleValue 0 gives 2.5 → 2, −5
            // gives 4.5 → 4 (27°), and −15 gives 8.5 → 8. The cast truncates toward zero, so 6.5
            // gives −0.1 → 0, not −1.
            int nRow = (int)((-ArrayMdl.Speakers[nBox].Accessory.AngleValue + 5) / 2.5 + .5);

            // Returns before drawing anything when MathHelper.InRangeExcludingMax rejects nRow
            // against the table length.
            if (!MathHelper.InRangeExcludingMax(0, nRow, Th1.Length)) return;
            // In Mapping and Venue modes the shared offsets are reset: to zero on screen, or for
            // PDF to minus the first box's bottom point scaled by UnitsCF. In other modes they
            // keep their earlier values.
            if (Lac.PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping || Lac.PanelVM.CurPanelMode == PanelVM.PanelModes.Venue)
            {
                Xoffs = 0;
                Yoffs = 0;
                if (bPDF)
                {
                    Xoffs = -ArrayMdl.FirstBox.XBotOfBox * UnitsCF;
                    Yoffs = -ArrayMdl.FirstBox.YBotOfBox * UnitsCF;
                }
            }
            // Each profile offset (dx, dy) becomes (dx·cos + dy·sin, −dx·sin + dy·cos), a rotation
            // by −θ. At 27°, (−0.008, 0.014) becomes about (−0.0008, 0.0161).
            double th1 = Th1[nRow] * DegToRad;
            float w1 = (float)Math.Sin(th1);
            float u1 = (float)Math.Cos(th1);

            float x1, y1, x2, y2, x3, y3, x4;
             // Body corners are offsets from the box bottom (x0, y0), written as fixed model
             // distances and scaled by UnitsCF.
             x1 = x0; y1 = y0;
            x2 = x0 - 0.389f * UnitsCF; y2 = y0 - 0.0489f * UnitsCF;
            x3 = x0 - 0.0305f * UnitsCF; y3 = y0 - 0.0172f * UnitsCF;
            x4 = x0 - 20.0f / 1000 * UnitsCF;

            float x0P1, y0P1, dxt, dyt;
            // x0P1, y0P1 is the pivot about which every rotated profile offset is applied.
            x0P1 = x0 - 0.374f * UnitsCF; y0P1 = y0 - .027f * UnitsCF;
            dxt = -08.0f / 1000; dyt = 14.0f / 1000;
            float dxr = dxt * u1 + dyt * w1;
            float dyr = -dxt * w1 + dyt * u1;
            float x5;

            // ex[0] is not rotated: it sits at the pivot x plus 0.005 and at body height y3, so
            // the outline starts on the body edge at any angle. ex[1] is the rotated (−8, 14)
            // thousandths offset.
            x5 = x0P1 + .005f * UnitsCF;
            PointF[] ex = new PointF[17];
            ex[0] = PointConvert(x5, y3, X0, Y0);
            ex[1] = PointConvert(x0P1 + dxr * UnitsCF, y0P1 + dyr * UnitsCF, X0, Y0);
          
            // The tables give x and y offsets in thousandths for ex[2..16]. Their first two
            // entries are zero and are not read, because the loop starts at k = 2.
            float[] spinta = new float[] { 0, 0, -15 / 1000f, -104 / 1000f, -127 / 1000f, -132 / 1000f, -127 / 1000f, -103 / 1000f, - 78 / 1000f, - 53 / 1000f, - 29 / 1000f, - 06 / 1000f, + 13 / 1000f, + 28 / 1000f, + 33 / 1000f, + 28 / 1000f, + 15 / 1000f};
            float[] rampa = new float[] { 0, 0, + 25 / 1000f, + 077 / 1000f, + 085 / 1000f, + 095 / 1000f, + 101 / 1000f, + 105 / 1000f, + 106 / 1000f, + 103 / 1000f, + 096 / 1000f, + 084 / 1000f, + 068 / 1000f, + 045 / 1000f, + 017 / 1000f, + 009 / 1000f, + 010 / 1000f };
            for (int k = 2; k < 17; k++)
            {
                dxt = spinta[k]; dyt = rampa[k];
                dxr = dxt * u1 + dyt * w1;
                dyr = -dxt * w1 + dyt * u1;
                ex[k] = PointConvert(x0P1 + dxr* UnitsCF, y0P1 + dyr * UnitsCF, X0, Y0);
            }
            // Walks a stepped outline: down from (x1, y1) to y2, across to x2, up to y3, across to
            // x3, then to (x4, y1).
            PointF[] exa = new PointF[6];
            exa[0] = PointConvert(x1, y1, X0, Y0);
            exa[1] = PointConvert(x1, y2, X0, Y0);
            exa[2] = PointConvert(x2, y2, X0, Y0);
            exa[3] = PointConvert(x2, y3, X0, Y0);
            exa[4] = PointConvert(x3, y3, X0, Y0);
            exa[5] = PointConvert(x4, y1, X0, Y0);


            // White fill for PDF or clipboard output, dark grey (17, 17, 17) on screen.
            var brush = bPDF || _clipboard.bClipboard ? ColorUtility.Instance.GetDrawingBrush("WhiteColor") : new SolidBrush(ColorUtility.Instance.GetDrawingColor(17, 17, 17));
            var linepen = bPDF || _clipboard.bClipboard ? GetBlackColor(true) : FrameColor;
            var lw = 2;
            if (bPDF) lw = 6;
            // The rotated outline is added first; the body fill and its outline are added after
            // it.
            _frameVM.AddPolygon(lw, ex);
            _frameVM.AddFilledPolygon(brush, exa);
            _frameVM.AddPolygon(lw, exa);
        }

        /// <summary>
        /// Draws another accessory profile for speaker nBox: 12 rotated points, all taken from
        /// tables, plus a rectangular body with origin X0, Y0.
        /// </summary>
        private void DrawA6_BP(int nBox, float X0, float Y0, bool bPDF = false)
        {
            float[] Th1 = new float[] { - 2f, +13f,	+30f, 45f, 57f,	67f, 77f, 85f, 93f };
            float x1, x2, y1, y2;
            float x0 = _boxBottomX[nBox] * UnitsCF;
            float y0 = _boxBottomY[nBox] * UnitsCF;
            // No +0.5 here, so nRow truncates. AngleValue 0 gives 2 (30°), −1 gives 2.4 → 2, and
            // −2.5 gives 3 (45°).
            int nRow = (int)((-ArrayMdl.Speakers[nBox].Accessory.AngleValue + 5) / 2.5f);

            if (!MathHelper.InRangeExcludingMax(0, nRow, Th1.Length)) return;

            if (Lac.PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping || Lac.PanelVM.CurPanelMode == PanelVM.PanelModes.Venue)
            {
                Xoffs = 0;
                Yoffs = 0;
                if (bPDF)
                {
                    Xoffs = -ArrayMdl.FirstBox.XBotOfBox * UnitsCF;
                    Yoffs = -ArrayMdl.FirstBox.YBotOfBox * UnitsCF;
                }
            }

            // The table angle is applied as it stands; nRow 0 turns the profile by −2°.
            double th1 = Th1[nRow] * DegToRad;
            float uu = (float)Math.Sin(th1);
            float ww = (float)Math.Cos(th1);
            x1 = x0; y1 = y0;
            // The body is the rectangle between the bottom point and (x0 − 0.301, y0 − 0.030),
            // scaled by UnitsCF.
            x2 = x0 - 301/1000f * UnitsCF; y2 = y0 - 30/1000f * UnitsCF;
            float x0P1 = x0 - 286/1000f * UnitsCF, y0P1 = y0 - 15 / 1000f * UnitsCF;
            PointF[] P = new PointF[12];
            // uk/wk hold the 12 profile points in thousandths relative to the pivot. uu is the
            // sine and ww the cosine, so the rotation matches the other profiles.
            float[] uk = new float[] { 06.1f / 1000, -110 / 1000f, -120 / 1000f, -135 / 1000f, -140 / 1000f, -123.4f /1000, -106.3f / 1000, - 86.8f / 1000, - 65.4f / 1000, - 42.2f / 1000, -22.0f / 1000, -1.8f / 1000 };
            float[] wk = new float[] { -5 / 1000f, -5 / 1000f, -12 / 1000f, - 9 / 1000f, 00 / 1000f, + 21.4f / 1000, + 36.7f / 1000, + 49.5f / 1000, + 56.8f / 1000, + 59.3f / 1000, + 55.6f / 1000, +35.4f / 1000 };
            for (int k = 0; k < P.Length; k++)
            {
                float uuR = uk[k] * ww + wk[k] * uu; float wwR = -uk[k] * uu + wk[k] * ww;
  
                P[k] = PointConvert(x0P1 + uuR * UnitsCF, y0P1 + wwR * UnitsCF, X0, Y0);
            }
            // Corner order (x1,y1), (x1,y2), (x2,y2), (x2,y1) goes once around the rectangle.
            PointF[] Pout = new PointF[4];
            Pout[0] = PointConvert(x1, y1, X0, Y0);
            Pout[1] = PointConvert(x1, y2, X0, Y0);
            Pout[2] = PointConvert(x2, y2, X0, Y0);
            Pout[3] = PointConvert(x2, y1, X0, Y0);
 
            var brush = bPDF || _clipboard.bClipboard ? ColorUtility.Instance.GetDrawingBrush("WhiteColor") : new SolidBrush(ColorUtility.Instance.GetDrawingColor(17, 17, 17));
            var linepen = bPDF || _clipboard.bClipboard ? GetBlackColor(true) : FrameColor;
            var lw = 2;
            if (bPDF) lw = 6;
            _frameVM.AddPolygon(lw, P);
            _frameVM.AddFilledPolygon(brush, Pout);
            _frameVM.AddPolygon(lw, Pout);
        }

        /// <summary>
        /// Draws two pairs of rectangles under the last box of the array. Positions come from
        /// ArrayMdl.LastBox and its BoxDepth, plus X0, Y0 and whatever Xoffs/Yoffs earlier calls
        /// left behind.
        /// </summary>
        private void DrawB1_GND(int nBox, float X0, float Y0, bool bPDF = false)
        {
            var linepen = bPDF || _clipboard.bClipboard ? GetBlackColor(true) : FrameColor;
            var lw = 2;
            if (bPDF) lw = 6;
            // d1 and d are already scaled: 0.073 less in x and 0.014 less in y than the last box's
            // bottom point. The rectangle is 122 × 6 thousandths, converted to canvas size through
            // UnitsCF and Wgr/Hgr.
            float d1 = (ArrayMdl.LastBox.XBotOfBox - 0.073f) * UnitsCF;
            float d = (ArrayMdl.LastBox.YBotOfBox - 14 / 1000f) * UnitsCF;
            float x1 = (d1 + Xoffs - _xminPl) * Wgr + X0;
            float y1 = (_ymaxPl - (d + Yoffs)) * Hgr + Y0;
            _frameVM.AddRectangle(lw, x1, y1, 122 / 1000.0f * UnitsCF * Wgr, 6 / 1000f * UnitsCF * Hgr);
            // The second large rectangle starts further in negative x by the box depth plus 0.054,
            // with the same y and size as the first.
            float d2 = (ArrayMdl.LastBox.XBotOfBox - RiggingSpeakerModel.BoxDepth(ArrayMdl.LastBox, this.Data) - 54 / 1000f) * UnitsCF;
            float x2 = (d2 + Xoffs - _xminPl) * Wgr + X0;
            _frameVM.AddRectangle(lw, x2, y1, 122 / 1000.0f * UnitsCF * Wgr, 6 / 1000f * UnitsCF * Hgr);
            // These values are added after scaling, hence the UnitsCF factor. Each small 30 × 8
            // rectangle starts 48.5 thousandths into its large one and 6 thousandths higher in
            // model y.
            d1 = d1 + 048.5f / 1000 * UnitsCF;
            d2 = d2 + 048.5f / 1000 * UnitsCF;
            d = d + 06 / 1000f * UnitsCF;
            x1 = (d1 + Xoffs - _xminPl) * Wgr + X0;
            y1 = (_ymaxPl - (d + Yoffs)) * Hgr + Y0;
            _frameVM.AddRectangle(lw, x1, y1, 30 / 1000f * UnitsCF * Wgr, 8 / 1000f * UnitsCF * Hgr);
            x2 = (d2 + Xoffs - _xminPl) * Wgr + X0;
            _frameVM.AddRectangle(lw, x2, y1, 30 / 1000f * UnitsCF * Wgr, 8 / 1000f * UnitsCF * Hgr);
        }

        /// <summary>
        /// Draws a profile of 15 rotated points and a six-point body for speaker nBox. The angle is
        /// taken relative to the table's third entry.
        /// </summary>
        private void Draw906LA_BP(int nBox, float X0, float Y0, bool bPDF = false)
        {
            // Angle table indexed by the truncated nRow.
            float[] Th1 = new float[] { -6.5f, +18.5f, 36.3f, 50.2f, 61.8f, 71.6f, 80.4f, 88.3f, 95.4f };
            float x0 = _boxBottomX[nBox] * UnitsCF;
            float y0 = _boxBottomY[nBox] * UnitsCF;
            int nRow = (int)((-ArrayMdl.Speakers[nBox].Accessory.AngleValue + 5) / 2.5f);

            if (!MathHelper.InRangeExcludingMax(0, nRow, Th1.Length)) return;
            if (Lac.PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping || Lac.PanelVM.CurPanelMode == PanelVM.PanelModes.Venue)
            {
                Xoffs = 0;
                Yoffs = 0;
                if (bPDF)
                {
                    Xoffs = -ArrayMdl.FirstBox.XBotOfBox * UnitsCF;
                    Yoffs = -ArrayMdl.FirstBox.YBotOfBox * UnitsCF;
                }
            }
            // Rotation is measured from Th1[2]. AngleValue 0 gives nRow 2, which draws the profile
            // unrotated, while nRow 0 turns it by −6.5 − 36.3 = −42.8°.
            double th1 = (Th1[nRow] - Th1[2]) * DegToRad;
            float uu = (float)Math.Sin(th1);
            float ww = (float)Math.Cos(th1);

            float x1, x2, x3, x4, x5, x6, ys, y1, y2, y3, y4, y5, y6;
            // ys is the top y shared by the first and last body points. x1 lies 0.0078 beyond the
            // bottom point.
            x1 = x0 + .0078f * UnitsCF; y1 = ys = y0 + .0078f * UnitsCF;
            x2 = x1; y2 = y0 - .047f * UnitsCF;
            x3 = x0 - 400 / 1000f * UnitsCF; y3 = y0 - .047f * UnitsCF;
            x4 = x0 - .391f * UnitsCF; y4 = y0 - .016f * UnitsCF;
            x5 = x0 - .014f * UnitsCF; y5 = y0 - .016f * UnitsCF;
            x6 = x0 - .014f * UnitsCF; y6 = ys;

            float x0P1 = x0 - 386.5f / 1000 * UnitsCF, y0P1 = y0 - 024.8f / 1000 * UnitsCF;

            PointF[] ex = new PointF[15];
            // Offsets here are already in model units, not thousandths, and all 15 entries are
            // used, including the first.
            float[] spinta = new float[]  { 0f, -0.0092f, -0.015f, -0.1336f, -0.1344f, -0.1286f, -0.1035f, -0.0768f, -0.0518f, -0.0284f, -0.0067f, 0.0125f, 0.0259f, 0.03f, 0.0267f };
            float[] rampa = new float[] { -0.0084f, -0.005f, 0.0159f, 0.1044f, 0.1119f, 0.1169f, 0.1177f, 0.1152f, 0.1094f, 0.1002f, 0.0877f, 0.0693f, 0.0451f, 0.0192f, 0.01f };
            for (int k = 0; k < ex.Length; k++)
            {
                float dx = spinta[k]; float dy = rampa[k];
                float dx1 = dx * ww + dy * uu;
                float dy1 = -dx * uu + dy * ww;
                ex[k] = PointConvert(x0P1 + dx1 * UnitsCF, y0P1 + dy1 * UnitsCF, X0, Y0);
            }
            PointF[] exa = new PointF[6];
            exa[0] = PointConvert(x1, y1, X0, Y0);
            exa[1] = PointConvert(x2, y2, X0, Y0);
            exa[2] = PointConvert(x3, y3, X0, Y0);
            exa[3] = PointConvert(x4, y4, X0, Y0);
            exa[4] = PointConvert(x5, y5, X0, Y0);
            exa[5] = PointConvert(x6, y6, X0, Y0);


            var brush = bPDF || _clipboard.bClipboard ? ColorUtility.Instance.GetDrawingBrush("WhiteColor") : new SolidBrush(ColorUtility.Instance.GetDrawingColor(17, 17, 17));
            var linepen = bPDF || _clipboard.bClipboard ? GetBlackColor(true) : FrameColor;
            var lw = 2;
            if (bPDF) lw = 6;
            _frameVM.AddPolygon(lw, ex);
            _frameVM.AddFilledPolygon(brush, exa);
            _frameVM.AddPolygon(lw, exa);
        }

        /// <summary>
        /// Like Draw906LA_BP, with larger dimensions and an eight-point body; the angle is relative
        /// to Th1[2] = 36.8°.
        /// </summary>
        private void Draw910LA_BP(int nBox, float X0, float Y0, bool bPDF = false)
        {
            float[] Th1 = new float[] { -6.5f, +18.5f, 36.8f, 50.8f, 62.4f, 72.2f, 80.8f, 88.3f, 95.3f };
            float x1, x2, x3, x4, x5, x6, x7, x8, ys, y1, y2, y3, y4, y5, y6, y7;
            float x0 = _boxBottomX[nBox] * UnitsCF;
            float y0 = _boxBottomY[nBox] * UnitsCF;
            // Truncated like Draw906LA_BP: AngleValue −5 gives 4, so the profile turns by 62.4 −
            // 36.8 = 25.6°.
            int nRow = (int)((-ArrayMdl.Speakers[nBox].Accessory.AngleValue + 5) / 2.5f);

            if( !MathHelper.InRangeExcludingMax(0, nRow, Th1.Length)) return;
            if (Lac.PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping || Lac.PanelVM.CurPanelMode == PanelVM.PanelModes.Venue)
            {
                Xoffs = 0;
                Yoffs = 0;
                if (bPDF)
                {
                    Xoffs = -ArrayMdl.FirstBox.XBotOfBox * UnitsCF;
                    Yoffs = -ArrayMdl.FirstBox.YBotOfBox * UnitsCF;
                }
            }
            double th1 = (Th1[nRow] - Th1[2]) * DegToRad;
            float uu = (float)Math.Sin(th1);
            float ww = (float)Math.Cos(th1);
            x1 = x0 + .0107f * UnitsCF; y1 = ys = y0 + .0107f * UnitsCF;
            x2 = x1; y2 = y0 - .064f * UnitsCF;
            x3 = x0 - .5020f * UnitsCF; y3 = y0 - .064f * UnitsCF;
            x4 = x0 -.483f * UnitsCF; y4 = y0 - .010f * UnitsCF;
            x5 = x0 - .451f * UnitsCF; y5 = y0 - .010f * UnitsCF;
            x6 = x0 - .448f * UnitsCF; y6 = y0 - .025f * UnitsCF;
            x7 = x0 - .025f * UnitsCF; y7 = y0 - .025f * UnitsCF;
            x8 = x0 - .014f * UnitsCF;

            float x0P1 = x0 - .4800f * UnitsCF, y0P1 = y0 - .0250f * UnitsCF;
            PointF[] ex = new PointF[15];
            // Tables are in thousandths and are divided by 1000 inside the loop.
            float[] spinta = new float[] { 0f, -15f, -25f, -166f, -169f, -162f, -133f, -104f, -75f, -46f, -20f, +5f, +23f, +32f, +26f };
            float[] rampa = new float[] { -8f, -2f, +17f, +123f, +132f, +141f, +141f, +138f, +131f, +122f, +107f, +87f, +61f, +27f, +14f };
            for (int k = 0; k < ex.Length; k++)
            {
                float dx = spinta[k] / 1000.0f; float dy = rampa[k] / 1000.0f;
                float dx1 = dx * ww + dy * uu;
                float dy1 = -dx * uu + dy * ww;
                ex[k] = PointConvert(x0P1 + dx1 * UnitsCF, y0P1 + dy1 * UnitsCF, X0, Y0);
            }
            // The body runs from (x1, ys) down and around through seven more points, ending at
            // (x8, ys) back at the top level.
            PointF[] exa = new PointF[8];
            exa[0] = PointConvert(x1, y1, X0, Y0);
            exa[1] = PointConvert(x2, y2, X0, Y0);
            exa[2] = PointConvert(x3, y3, X0, Y0);
            exa[3] = PointConvert(x4, y4, X0, Y0);
            exa[4] = PointConvert(x5, y5, X0, Y0);
            exa[5] = PointConvert(x6, y6, X0, Y0);
            exa[6] = PointConvert(x7, y7, X0, Y0);
            exa[7] = PointConvert(x8, ys, X0, Y0);


            var brush = bPDF || _clipboard.bClipboard ? ColorUtility.Instance.GetDrawingBrush("WhiteColor") : new SolidBrush(ColorUtility.Instance.GetDrawingColor(17, 17, 17));
            var linepen = bPDF || _clipboard.bClipboard ? GetBlackColor(true) : FrameColor;
            var lw = 2;
            if (bPDF) lw = 6;
            _frameVM.AddPolygon(lw, ex);
            _frameVM.AddFilledPolygon(brush, exa);
            _frameVM.AddPolygon(lw, exa);
        }

        /// <summary>
        /// Draws a 13-point rotated profile and an eight-point body for speaker nBox. It then adds
        /// rail rectangles when the last box is one of two listed types.
        /// </summary>
        private void DrawA12_BP(int nBox, float X0, float Y0, bool bPDF = false)
        {
            float[] Th1 = new float[] {  - 10f, +13f,  +30f, 45f, 57f, 67f, 77f, 85f, 93f };
            float x0 = _boxBottomX[nBox] * UnitsCF;
            float y0 = _boxBottomY[nBox] * UnitsCF;
            // Rounds like DrawA8_BP: AngleValue −2 gives 7/2.5 + 0.5 = 3.3 → 3 (45°).
            int nRow = (int)((-ArrayMdl.Speakers[nBox].Accessory.AngleValue + 5) / 2.5 + .5);

            if (!MathHelper.InRangeExcludingMax(0, nRow, Th1.Length)) return;
            // Only Mapping mode resets the offsets here; in Venue mode Xoffs/Yoffs keep their
            // earlier values.
            if (Lac.PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping)
            {
                Xoffs = 0;
                Yoffs = 0;
                if (bPDF)
                {
                    Xoffs = -ArrayMdl.FirstBox.XBotOfBox * UnitsCF;
                    Yoffs = -ArrayMdl.FirstBox.YBotOfBox * UnitsCF;
                }
            }
            // The angle is used as it stands, not relative to Th1[2].
            double th1 = (Th1[nRow]) * DegToRad;
            float uu = (float)Math.Sin(th1);
            float ww = (float)Math.Cos(th1);
            float x1, x2, x3, x4, x5, x6, x7, x8, ys, y1, y2, y3, y4, y5, y6, y7, y8;
            // Body x values are thousandths from the bottom point. x4 and x5 are both −519, so the
            // body edge there is vertical, from y4 = −56.5 up to y5 = −36.5.
            x1 = x0 + 15 / 1000.0f * UnitsCF; x5 = x0 - 519 / 1000.0f * UnitsCF;
            x2 = x0 + 28f / 1000.0f * UnitsCF; x6 = x0 - 482 / 1000.0f * UnitsCF;
            x3 = x2; x7 = x0 - 28f / 1000.0f * UnitsCF;
            x4 = x0 - 519 / 1000.0f * UnitsCF; x8 = x0 - 15.0f / 1000.0f * UnitsCF;
            ys = y0 + 13.5f / 1000.0f * UnitsCF;

            y1 =ys;
            y2 = y0 - 026.5f / 1000.0f * UnitsCF; y6 = y2;
            y3 = y0 - 056.5f / 1000.0f * UnitsCF; y7 = y6;
            y4 = y0 - 56.5f / 1000.0f * UnitsCF; y8 = ys;
            y5 = y0 - 36.5f / 1000.0f * UnitsCF;

            float x0P1 = x0 - 482f / 1000 * UnitsCF, y0P1 = y0 - 31.5f / 1000 * UnitsCF;
            PointF[] P = new PointF[13];
            // uk/vk hold the 13 profile points in thousandths about the pivot (x0 − 0.482, y0 −
            // 0.0315).
            float[] uk = new float[] { 12.0f / 1000, 13.0f / 1000, 7.0f / 1000, -15.0f / 1000, -49.0f / 1000, -80.0f / 1000, -109.0f / 1000, -138.0f / 1000, -165.0f / 1000, -190.0f / 1000, -211.0f / 1000, -214.0f / 1000, -205.0f / 1000 };
            float[] vk = new float[] { -07.0f / 1000, +36.0f / 1000, +52.0f / 1000, +68.0f / 1000, +76.0f / 1000, +78.0f / 1000, +71.0f / 1000, +62.0f / 1000, +49.0f / 1000, +32.0f / 1000, +14.0f / 1000, +5.0f / 1000, -7.0f / 1000 };
            for (int k = 0; k < P.Length; k++)
            {
                float uuR = uk[k] * ww + vk[k] * uu; float vvR = -uk[k] * uu + vk[k] * ww;
                P[k] = PointConvert(x0P1 + uuR * UnitsCF, y0P1 + vvR * UnitsCF, X0, Y0);
            }
            PointF[] Pout = new PointF[8];
            Pout[0] = PointConvert(x1, y1, X0, Y0);
            Pout[1] = PointConvert(x2, y2, X0, Y0);
            Pout[2] = PointConvert(x3, y3, X0, Y0);
            Pout[3] = PointConvert(x4, y4, X0, Y0);
            Pout[4] = PointConvert(x5, y5, X0, Y0);
            Pout[5] = PointConvert(x6, y6, X0, Y0);
            Pout[6] = PointConvert(x7, y7, X0, Y0);
            Pout[7] = PointConvert(x8, y8, X0, Y0);


            var brush = bPDF || _clipboard.bClipboard ? ColorUtility.Instance.GetDrawingBrush("WhiteColor") : new SolidBrush(ColorUtility.Instance.GetDrawingColor(17, 17, 17));
            var linepen = bPDF || _clipboard.bClipboard ? GetBlackColor(true) : FrameColor;
            var lw = 2;
            if (bPDF) lw = 6;
            _frameVM.AddPolygon(lw, P);
            _frameVM.AddFilledPolygon(brush, Pout);
            _frameVM.AddPolygon(lw, Pout);
            // Draws the same four-rectangle layout as DrawB1_GND, but 127 wide instead of 122, and
            // without Xoffs/Yoffs.
            if (this.ArrayMdl.LastBox.Type == BoxTypes.V27_BP || this.ArrayMdl.LastBox.Type == BoxTypes.V_27_BP_DA)
            {
                float d1 = (ArrayMdl.LastBox.XBotOfBox - 0.073f) * UnitsCF;
                float d = (ArrayMdl.LastBox.YBotOfBox - 14 / 1000f) * UnitsCF;
                float x11 = (d1 - _xminPl) * Wgr + X0;
                float y11 = (_ymaxPl - d) * Hgr + Y0;
                _frameVM.AddRectangle(lw, x11, y11, 127 / 1000.0f * UnitsCF * Wgr, 6 / 1000f * UnitsCF * Hgr);
                float d2 = (ArrayMdl.LastBox.XBotOfBox - RiggingSpeakerModel.BoxDepth(ArrayMdl.LastBox, this.Data) - 54 / 1000f) * UnitsCF;
                float x22 = (d2 - _xminPl) * Wgr + X0;
                _frameVM.AddRectangle(lw, x22, y11, 127 / 1000.0f * UnitsCF * Wgr, 6 / 1000f * UnitsCF * Hgr);
                d1 = d1 + 048.5f / 1000 * UnitsCF;
                d2 = d2 + 048.5f / 1000 * UnitsCF;
                d = d + 06 / 1000f * UnitsCF;
                // Reuses x1, y1 and x2; the body points were already converted into Pout, so this
                // does not change them.
                x1 = (d1 - _xminPl) * Wgr + X0;
                y1 = (_ymaxPl - d) * Hgr + Y0;
                _frameVM.AddRectangle(lw, x1, y1, 30 / 1000f * UnitsCF * Wgr, 8 / 1000f * UnitsCF * Hgr);
                x2 = (d2 - _xminPl) * Wgr + X0;
                _frameVM.AddRectangle(lw, x2, y1, 30 / 1000f * UnitsCF * Wgr, 8 / 1000f * UnitsCF * Hgr);
            }
        }
    }
}
