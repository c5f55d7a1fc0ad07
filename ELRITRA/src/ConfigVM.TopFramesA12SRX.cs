/*
 * Draws top-frame outlines into the shared _frameVM drawing list, one method per frame type. Each
 * method turns model coordinates into screen points with the same mapping: subtract _xminPl, scale
 * by K, add X0, and flip Y against _ymaxPl before adding Y0. Each one outlines the frame from the
 * TopFrameX/TopFrameY corner fields, marks its holes from the THX/THY arrays, and then adds a
 * second outline, a rotated profile or rectangle, placed in frame coordinates. The methods read
 * these fields along with _apa1Cos/_apa1Sin, so those values must be set before a call, and the
 * bPDF flag switches every method to thicker lines and filled hole circles.
 */
using LACUtilities;
using LACModel;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Util = LACUtilities.ModelUtilities;




namespace ELRITRA
{
    public partial class ConfigVM : VMBase
    {
        /// <summary>
        /// Draws a five-corner frame with 20 holes, then, for some rigging types, a filled 12-point
        /// profile whose corners are given in local coordinates and rotated before mapping to the
        /// screen. Other RiggingTop values get only the frame and holes.
        /// </summary>
        public void GetTopAF_A12(float K, float X0, float Y0, bool bPDF = false)
        {
            System.Drawing.PointF[] p = new System.Drawing.PointF[5];
            int width = 2;
            // Hole radius is Wgr in drawing units divided by 100, and it is used only for the
            // filled circles in PDF output.
            float radius = Wgr * UnitsCF / 100f;
            if (bPDF)
            {
                width = 6;
            }
            float x;
            float y;
            x = (TopFrameX1 * UnitsCF);
            y = (TopFrameY1 * UnitsCF);
            // Screen mapping: with _xminPl = 1, K = 50, X0 = 10 and x = 2, the screen X is (2 - 1)
            // * 50 + 10 = 60. Y is measured down from _ymaxPl, so larger model Y lands higher on
            // screen.
            p[0] = new System.Drawing.PointF((x - _xminPl) * K + X0, (_ymaxPl - y) * K + Y0);
            x = (TopFrameX2 * UnitsCF);
            y = (TopFrameY2 * UnitsCF);
            p[1] = new System.Drawing.PointF((x - _xminPl) * K + X0, (_ymaxPl - y) * K + Y0);
            x = (TopFrameX3 * UnitsCF);
            y = (TopFrameY3 * UnitsCF);
            p[2] = new System.Drawing.PointF((x - _xminPl) * K + X0, (_ymaxPl - y) * K + Y0);
            x = (TopFrameX4 * UnitsCF);
            y = (TopFrameY4 * UnitsCF);
            p[3] = new System.Drawing.PointF((x - _xminPl) * K + X0, (_ymaxPl - y) * K + Y0);
            x = (TopFrameX5 * UnitsCF);
            y = (TopFrameY5 * UnitsCF);
            p[4] = new System.Drawing.PointF((x - _xminPl) * K + X0, (_ymaxPl - y) * K + Y0);
            _frameVM.AddPolygon(width, p);
            // THX and THY must hold at least 20 entries, because the loop indexes them directly
            // without checking their length.
            int holeCount = 20;
            for (int i = 0; i < holeCount; i++)
            {
                float posX = (THX[i] * UnitsCF - _xminPl) * K + X0;
                float posY = (_ymaxPl - THY[i] * UnitsCF) * K + Y0;
                // PDF output gets true filled circles of the computed radius, while on-screen
                // output gets fixed-size diamond markers that do not scale with K.
                if (bPDF)
                {
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new System.Drawing.RectangleF(posX - radius, posY - radius, 2f * radius, 2f * radius));
                }
                else
                {
                    _frameVM.AddDiamond(posX, posY, 3);
                }
            }
            // The profile constants below are divided by unitScale. That is 12 when UnitsFeet is
            // set, otherwise 12 × 3.281 = 39.372, so 0.8 becomes about 0.0667 in feet or about
            // 0.0203 otherwise.
            float unitScale = 12f;
            if (!UnitsFeet)
            {
                unitScale *= 3.281f;
            }
            float thickness = 0.25f / unitScale;
            // The fill is the panel's background colour, except when a positive X0 offset is
            // passed. In that case the fill is white.
            System.Drawing.SolidBrush panelBrush = new System.Drawing.SolidBrush(panelTopFrame.BackColor);
            if (X0 > 0f)
            {
                panelBrush = (System.Drawing.SolidBrush)ColorUtility.Instance.GetDrawingBrush("WhiteColor");
            }
            System.Drawing.PointF[] array = new System.Drawing.PointF[12];
            // First profile shape: used for Direct_Fly or Curves, or for Curves_With_Bumpers when
            // the frame is horizontal. It is rotated by the frame angle held in _apa1Cos/_apa1Sin.
            if (Model.RiggingTop == Rigging.Direct_Fly || Model.RiggingTop == Rigging.Curves || (Model.RiggingTop == Rigging.Curves_With_Bumpers && Model.FrameOrientation == FrameOrientationType.Horizontal))
            {
                float baseX = -0.14f / unitScale;
                float baseY = 0.8f / unitScale;
                // Rotates local (x, y) clockwise by the frame angle: rx = x·cos + y·sin, ry =
                // −x·sin + y·cos. The same pair of lines repeats for every corner below.
                float rx = baseX * _apa1Cos + baseY * _apa1Sin;
                float ry = -baseX * _apa1Sin + baseY * _apa1Cos;
                array[0] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float topY = baseY + 3.5f / unitScale;
                // With bumpers or a quad suspension point, the upper edge is lowered by
                // A12_ExtBarYoffs. The bottom point below adds the same amount back, so only the
                // upper edge moves.
                if (Model.RiggingTop == Rigging.Curves_With_Bumpers || this.IsQuadSuspensionPoint())
                {
                    topY -= Data.A12_ExtBarYoffs * UnitsCF;
                }
                rx = baseX * _apa1Cos + topY * _apa1Sin;
                ry = -baseX * _apa1Sin + topY * _apa1Cos;
                array[1] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                // Each "lip" corner is stepped outward by one thickness in both directions. This
                // draws the wall of the profile around the top edge.
                float lipX = baseX - thickness;
                float lipY = topY + thickness;
                rx = lipX * _apa1Cos + lipY * _apa1Sin;
                ry = -lipX * _apa1Sin + lipY * _apa1Cos;
                array[2] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float innerX = baseX - 1.36f / unitScale + thickness;
                rx = innerX * _apa1Cos + lipY * _apa1Sin;
                ry = -innerX * _apa1Sin + lipY * _apa1Cos;
                array[3] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float stepX = innerX - thickness;
                rx = stepX * _apa1Cos + topY * _apa1Sin;
                ry = -stepX * _apa1Sin + topY * _apa1Cos;
                array[4] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float lowY = topY - 0.8f / unitScale;
                rx = stepX * _apa1Cos + lowY * _apa1Sin;
                ry = -stepX * _apa1Sin + lowY * _apa1Cos;
                array[5] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                // The far end of the profile sits 18 units (before dividing by unitScale) to the
                // left of baseX, mirroring the near-end features at that offset.
                float farX = baseX - 18f / unitScale;
                rx = farX * _apa1Cos + lowY * _apa1Sin;
                ry = -farX * _apa1Sin + lowY * _apa1Cos;
                array[6] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                rx = farX * _apa1Cos + topY * _apa1Sin;
                ry = -farX * _apa1Sin + topY * _apa1Cos;
                array[7] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float farLipX = farX - thickness;
                rx = farLipX * _apa1Cos + lipY * _apa1Sin;
                ry = -farLipX * _apa1Sin + lipY * _apa1Cos;
                array[8] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float farInnerX = stepX - 18f / unitScale + thickness;
                rx = farInnerX * _apa1Cos + lipY * _apa1Sin;
                ry = -farInnerX * _apa1Sin + lipY * _apa1Cos;
                array[9] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float endX = farInnerX - thickness;
                // endY = lipY − thickness equals topY again, so corner 10 sits at the top-edge
                // height.
                float endY = lipY - thickness;
                rx = endX * _apa1Cos + endY * _apa1Sin;
                ry = -endX * _apa1Sin + endY * _apa1Cos;
                array[10] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                // The bottom point ends at baseY − 1.5/unitScale whether or not the bar offset
                // applies: 0.8 + 3.5 − offset − 5 + offset gives −1.5 relative to baseY, plus 0.8.
                float bottomY = endY - 5f / unitScale;
                if (Model.RiggingTop == Rigging.Curves_With_Bumpers || this.IsQuadSuspensionPoint())
                {
                    bottomY += Data.A12_ExtBarYoffs * UnitsCF;
                }
                rx = endX * _apa1Cos + bottomY * _apa1Sin;
                ry = -endX * _apa1Sin + bottomY * _apa1Cos;
                array[11] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                // The fill is added before the outline so the outline is drawn on top of it. Both
                // use the same 12 corners.
                _frameVM.AddFilledPolygon(panelBrush, array);
                _frameVM.AddPolygon(width, array);
            }
            else if (Model.RiggingTop == Rigging.Fills || (Model.RiggingTop == Rigging.Curves_With_Bumpers && Model.FrameOrientation == FrameOrientationType.Vertical))
            {
                // The rotation here is the first speaker's pointing angle minus A12_Angle, passed
                // to Math.Sin/Math.Cos in radians. ArrayMdl.Speakers must therefore contain at
                // least one speaker.
                float angleSin = (float)Math.Sin(ArrayMdl.Speakers[0].ActualPointingAngle - Data.A12_Angle);
                float angleCos = (float)Math.Cos(ArrayMdl.Speakers[0].ActualPointingAngle - Data.A12_Angle);
                float baseX = 0f;
                float baseY = 0.8f / unitScale;
                float rx = baseX * angleCos + baseY * angleSin;
                float ry = -baseX * angleSin + baseY * angleCos;
                array[0] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                // The taller upper edge (4.92 instead of 3.5) and shorter drop (3.58 instead of 5)
                // put the bottom point at baseY + 1.34/unitScale, regardless of the bar offset.
                float topY = baseY + 4.92f / unitScale;
                if (Model.RiggingTop == Rigging.Curves_With_Bumpers || this.IsQuadSuspensionPoint())
                {
                    topY -= Data.A12_ExtBarYoffs * UnitsCF;
                }
                rx = baseX * angleCos + topY * angleSin;
                ry = -baseX * angleSin + topY * angleCos;
                array[1] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float lipX = baseX - thickness;
                float lipY = topY + thickness;
                rx = lipX * angleCos + lipY * angleSin;
                ry = -lipX * angleSin + lipY * angleCos;
                array[2] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float innerX = baseX - 1.36f / unitScale + thickness;
                rx = innerX * angleCos + lipY * angleSin;
                ry = -innerX * angleSin + lipY * angleCos;
                array[3] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float stepX = innerX - thickness;
                rx = stepX * angleCos + topY * angleSin;
                ry = -stepX * angleSin + topY * angleCos;
                array[4] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float lowY = topY - 0.8f / unitScale;
                rx = stepX * angleCos + lowY * angleSin;
                ry = -stepX * angleSin + lowY * angleCos;
                array[5] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float farX = baseX - 18f / unitScale;
                rx = farX * angleCos + lowY * angleSin;
                ry = -farX * angleSin + lowY * angleCos;
                array[6] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                rx = farX * angleCos + topY * angleSin;
                ry = -farX * angleSin + topY * angleCos;
                array[7] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float farLipX = farX - thickness;
                rx = farLipX * angleCos + lipY * angleSin;
                ry = -farLipX * angleSin + lipY * angleCos;
                array[8] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float farInnerX = stepX - 18f / unitScale + thickness;
                rx = farInnerX * angleCos + lipY * angleSin;
                ry = -farInnerX * angleSin + lipY * angleCos;
                array[9] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float endX = farInnerX - thickness;
                float endY = lipY - thickness;
                rx = endX * angleCos + endY * angleSin;
                ry = -endX * angleSin + endY * angleCos;
                array[10] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                float bottomY = endY - 3.58f / unitScale;
                if (Model.RiggingTop == Rigging.Curves_With_Bumpers || this.IsQuadSuspensionPoint())
                {
                    bottomY += Data.A12_ExtBarYoffs * UnitsCF;
                }
                rx = endX * angleCos + bottomY * angleSin;
                ry = -endX * angleSin + bottomY * angleCos;
                array[11] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
                _frameVM.AddFilledPolygon(panelBrush, array);
                _frameVM.AddPolygon(width, array);
            }
        }

        #region AF 906

        /// <summary>
        /// Draws a four-corner frame with 18 holes, then a rectangle outline whose horizontal
        /// position follows the selected ExtBarPos. Unlike the A12 profile, its constants are
        /// multiplied by UnitsCF rather than divided by unitScale.
        /// </summary>
        public void GetTop906LA_AF(float K, float X0, float Y0, bool bPDF = false)
        {
            System.Drawing.PointF[] p = new System.Drawing.PointF[4];
            float x, y, posX, posY;
            int width = 2;
            float radius = Wgr * UnitsCF / 100f;
            if (bPDF)
            {
                width = 6;
            }

            x = (TopFrameX1 * UnitsCF);
            y = (TopFrameY1 * UnitsCF);
            p[0] = new System.Drawing.PointF((x - _xminPl) * K + X0, (_ymaxPl - y) * K + Y0);

            x = (TopFrameX2 * UnitsCF);
            y = (TopFrameY2 * UnitsCF);
            p[1] = new System.Drawing.PointF((x - _xminPl) * K + X0, (_ymaxPl - y) * K + Y0);

            x = (TopFrameX3 * UnitsCF);
            y = (TopFrameY3 * UnitsCF);
            p[2] = new System.Drawing.PointF((x - _xminPl) * K + X0, (_ymaxPl - y) * K + Y0);

            x = (TopFrameX4 * UnitsCF);
            y = (TopFrameY4 * UnitsCF);
            p[3] = new System.Drawing.PointF((x - _xminPl) * K + X0, (_ymaxPl - y) * K + Y0);
            _frameVM.AddPolygon(width, p);

            // Only the first 18 THX/THY entries are read here.
            int hp_num = 18;
            for (int j = 0; j < hp_num; j++)
            {
                posX = (THX[j] * UnitsCF - _xminPl) * K + X0;
                posY = (_ymaxPl - THY[j] * UnitsCF) * K + Y0;
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new System.Drawing.RectangleF(posX - radius, posY - radius, 2 * radius, 2 * radius));
                else _frameVM.AddDiamond(posX, posY, 3);
            }


            //Drawing A12 frame
            System.Drawing.PointF[] ptsA12 = new System.Drawing.PointF[4];

            // The rectangle's left and right edges move by one EXT_BAR_SHIFT per position step.
            // ExtBarPos 1 gives no shift, and ExtBarPos 3 adds 2 × shift to the 0.0057 base.
            float shift = Data.getValueForDimension(BoxTypes.A12_Bumper, BoxDimension_.EXT_BAR_SHIFT);
            float x0 = (0.0057f + ((Model.ExtBarPos - 1) * shift)) * UnitsCF;
            float y0 = 0.053f * UnitsCF;

            float rx, ry;
            // Corners use the same clockwise rotation by the _apa1 frame angle as the profile in
            // GetTopAF_A12, then the shared screen mapping.
            rx = x0 * _apa1Cos + y0 * _apa1Sin;
            ry = -x0 * _apa1Sin + y0 * _apa1Cos;
            ptsA12[0] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);

            float y1 = 0.003f * UnitsCF;
            rx = x0 * _apa1Cos + y1 * _apa1Sin;
            ry = -x0 * _apa1Sin + y1 * _apa1Cos;
            ptsA12[1] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
            // The rectangle is 0.062 wide and spans Y from 0.003 to 0.053. Corners go (x0, y0),
            // (x0, y1), (x2, y1), (x2, y0), so the path traces the edges in order.
            float x2 = x0 - 0.062f * UnitsCF;
            float y2 = y1;
            rx = x2 * _apa1Cos + y2 * _apa1Sin;
            ry = -x2 * _apa1Sin + y2 * _apa1Cos;
            ptsA12[2] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
            float y3 = y0;
            rx = x2 * _apa1Cos + y3 * _apa1Sin;
            ry = -x2 * _apa1Sin + y3 * _apa1Cos;
            ptsA12[3] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);

            // Outline only: this rectangle is never filled, so whatever lies under it stays
            // visible.
            _frameVM.AddPolygon(width, ptsA12);
        }
        #endregion

        #region AF 910
        /// <summary>
        /// Same drawing steps as GetTop906LA_AF, with different rectangle constants. The base
        /// offset is 0.0003, the height runs 0.004 to 0.08, and the width is 0.066.
        /// </summary>
        public void GetTop910LA_AF(float K, float X0, float Y0, bool bPDF = false)
        {
            PointF[] p = new PointF[4];
            int width = 2;
            float radius = Wgr * UnitsCF / 100;
            if (bPDF) { width = 6; }
            float X, Y, posX, posY;

            #region AF 910 sx_119

            X = (TopFrameX1 * UnitsCF);
            Y = (TopFrameY1 * UnitsCF);
            p[0] = new System.Drawing.PointF(((X - _xminPl) * K + X0), ((_ymaxPl - Y) * K + Y0));
            X = (TopFrameX2 * UnitsCF);
            Y = (TopFrameY2 * UnitsCF);
            p[1] = new System.Drawing.PointF((X - _xminPl) * K + X0, (_ymaxPl - Y) * K + Y0);
            X = (TopFrameX3 * UnitsCF);
            Y = (TopFrameY3 * UnitsCF);
            p[2] = new System.Drawing.PointF((X - _xminPl) * K + X0, (_ymaxPl - Y) * K + Y0);
            X = (TopFrameX4 * UnitsCF);
            Y = (TopFrameY4 * UnitsCF);
            p[3] = new System.Drawing.PointF((X - _xminPl) * K + X0, (_ymaxPl - Y) * K + Y0);

            _frameVM.AddPolygon(width, p);

            // The frame has four corners and 18 hole markers, read from the first 18 entries of
            // THX/THY.
            int hp_num = 18;
            for (int j = 0; j < hp_num; j++)
            {
                posX = (THX[j] * UnitsCF - _xminPl) * K + X0;
                posY = (_ymaxPl - THY[j] * UnitsCF) * K + Y0;
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new System.Drawing.RectangleF(posX - radius, posY - radius, 2 * radius, 2 * radius));
                else _frameVM.AddDiamond(posX, posY, 3);
            }

            //Drawing A12 frame
            System.Drawing.PointF[] ptsA12 = new System.Drawing.PointF[4];
            float shift = Data.getValueForDimension(BoxTypes.A12_Bumper, BoxDimension_.EXT_BAR_SHIFT);
            // For example, ExtBarPos 2 with shift s gives x0 = (0.0003 + s) × UnitsCF. A position
            // of 0 or less shifts the rectangle the other way.
            float x0 = (0.0003f + ((Model.ExtBarPos - 1) * shift)) * UnitsCF;
            float y0 = 0.08f * UnitsCF;
            float rx, ry;

            rx = x0 * _apa1Cos + y0 * _apa1Sin;
            ry = -x0 * _apa1Sin + y0 * _apa1Cos;
            ptsA12[0] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);

            float y1 = 0.004f * UnitsCF;
            rx = x0 * _apa1Cos + y1 * _apa1Sin;
            ry = -x0 * _apa1Sin + y1 * _apa1Cos;
            ptsA12[1] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
            // The right edge is x0 and the left edge is 0.066 further toward negative X in frame
            // coordinates, before rotation.
            float x2 = x0 - 0.066f * UnitsCF;
            float y2 = y1;

            rx = x2 * _apa1Cos + y2 * _apa1Sin;
            ry = -x2 * _apa1Sin + y2 * _apa1Cos;
            ptsA12[2] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);
            float y3 = y0;
            rx = x2 * _apa1Cos + y3 * _apa1Sin;
            ry = -x2 * _apa1Sin + y3 * _apa1Cos;
            ptsA12[3] = new System.Drawing.PointF((rx - _xminPl) * K + X0, (_ymaxPl - ry) * K + Y0);

            // The rectangle is added after the frame and holes, so it is drawn over them.
            _frameVM.AddPolygon(width, ptsA12);
            #endregion

        }
        #endregion
    }
}
