/*
 * Draws the top-view frame chart for the V25 frame into the shared _frameVM drawing list, scaled
 * to fit a given rectangle, with a separate set of sizes for printing. One method lays out the
 * main frame body and a row of nine stacking holes with labels and error colouring. It adds blue
 * diamonds for the chosen rigging points or the computed cable point. For two-bar and four-bar
 * riggings it adds an extension bar on the right, the left, or both. It fills shared locals in
 * order (the scale, leftX, cgOffset, x1 and y1) that later blocks reuse, so the blocks must keep
 * their order.
 */
using LACModel;
using LACUtilities;
using PdfSharp.Drawing;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Media;

namespace ELRITRA
{
    public partial class ConfigVM : VMBase 
    {
        /// <summary>
        /// Changes the caller's strForm to centred alignment as a side effect, then only adds
        /// shapes to _frameVM and returns nothing. Every position derives from rect and from Model,
        /// ArrayMdl and Data read at call time.
        /// </summary>
        private void GetV25_AF_T(System.Drawing.Rectangle rect, System.Drawing.StringFormat strForm, bool bPrint)
        {
            strForm.Alignment = System.Drawing.StringAlignment.Center;
            // The printed chart uses 40% of the rect height instead of 45%; all later sizes scale
            // from this value.
            float height = 0.45f * rect.Height;
            if (bPrint) {
                height = 0.4f * rect.Height;
            }

            // heightMm is the drawing units per metre, set so the frame body is 0.17 of it tall.
            // For example, rect.Height 200 on screen gives height 90, heightMm about 529.4 and
            // width about 403.4, and 0.013f becomes about 6.9 units.
            float heightMm = height / 0.17f;
            float width = 0.762f * heightMm; // 762mm per row at the top
            float leftX = (rect.Width - width) / 2 + rect.X; // the left most coordinate
            float topY = rect.Height / 2 - 1 + rect.Y; // offset so that we have plenty of room for the titles in the drawing
            float labelY = rect.Height / 4 + 2 + rect.Y;
            // The body rectangle starts 63.5 mm below topY, leaving room for the chamfered flat
            // top drawn above it.
            float flatTopOffset = 0.0635f * heightMm;

            bool isVertical = Model.RiggingTop == Rigging.Rigging30Deg ||
                Model.RiggingTop == Rigging.Rigging32Deg4BarOld ||
                Model.RiggingTop == Rigging.Rigging32Deg4BarNew;
            // Rigging32Deg4BarPreAssembledNew is in both the dual and the quad set. It therefore
            // gets bars on both sides and no horizontal shift, because the two half-offsets
            // cancel.
            bool isDualOld = Model.RiggingTop == Rigging.Rigging28Deg2Bar ||
                Model.RiggingTop == Rigging.Rigging28Deg2BarNew ||
                Model.RiggingTop == Rigging.Rigging32Deg4BarPreAssembledNew;
            bool isQuadOld = Model.RiggingTop == Rigging.Rigging32Deg4BarOld ||
                Model.RiggingTop == Rigging.Rigging32Deg4BarNew ||
                Model.RiggingTop == Rigging.Rigging32Deg4BarPreAssembledNew;

            System.Drawing.Color bufferColor = bPrint ? GetBlackColor(bPrint) : FrameColor;
            float extBarOffset = 0f;
            if (isDualOld || isQuadOld) {
                // The bar length shrinks by 63.5 mm per position past 1. For example, ExtBarPos 1
                // gives 0.457 m and ExtBarPos 3 gives 0.330 m, both times heightMm.
                extBarOffset = (0.457f - ((Model.ExtBarPos - 1) * 0.0635f)) * heightMm; // add extension bar
                if (!(isDualOld && isQuadOld)) {
                    // The whole drawing shifts by half a bar so frame plus bar stays centred. A
                    // quad-only bar hangs off the left, so leftX moves right; a dual-only bar
                    // hangs off the right, so leftX moves left.
                    leftX +=  isQuadOld ? (extBarOffset / 2f) : (-extBarOffset / 2f);
                }
            }

            float rigHoleWidth = 1.5f * heightMm / 100f;
            // Below 200 units per metre the 1.5% rule would give less than 3, so 3 acts as the
            // minimum hole radius.
            if (heightMm < 200f) {
                rigHoleWidth = 3f;
            }
            // The line, diamond and cross sizes all follow the hole radius. Line width and diamond
            // width are rounded, while the cross arm is truncated and held at 2 or more.
            int frameLineWidth = (int)(rigHoleWidth / 2f + 0.5);
            int diamondWidth = (int)(rigHoleWidth * 1.5 + 0.5);
            int dashLineWidth = (int)(rigHoleWidth / 2f);
            if (dashLineWidth < 2) {
                dashLineWidth = 2;
            }

            _frameVM.AddRectangle(frameLineWidth, leftX, topY + flatTopOffset, width, height - flatTopOffset);

            // The open six-point outline starts one chamfer width inside leftX. It rises from the
            // body top with 13 mm chamfers at both upper corners and ends back at the body top
            // near the right end.
            System.Drawing.PointF[] pts = new System.Drawing.PointF[6];
            float angleWidth = 0.013f * heightMm; // 13mm
            float sx = leftX + angleWidth;
            pts[0] = new System.Drawing.PointF(sx, topY + flatTopOffset);
            pts[1] = new System.Drawing.PointF(sx, topY + angleWidth);
            pts[2] = new System.Drawing.PointF(sx + angleWidth, topY);
            pts[3] = new System.Drawing.PointF(sx + width - 3f * angleWidth - 1f, topY);
            pts[4] = new System.Drawing.PointF(sx + width - 2f * angleWidth - 1f, topY + angleWidth);
            pts[5] = new System.Drawing.PointF(sx + width - 2f * angleWidth - 1f, topY + flatTopOffset);
            _frameVM.AddPolyline(frameLineWidth, bufferColor, pts);

            // rigging holes on flat surface; x from flat surface
            int frontRigOffset, rearRigOffset;
            // With offset 1 for vertical riggings and 3 for the dual riggings, hole index i lines
            // up with the printed label (i + 1 or i + 3). FrontRigPoint and RearRigPoint can then
            // be compared to i directly.
            int cableOffset = (isVertical) ? 1 : 3;
            frontRigOffset = Model.FrontRigPoint - cableOffset;
            rearRigOffset = Model.RearRigPoint - cableOffset;
            float y = (topY + Data.FrameChartTopHolesY[0] * heightMm);
            float x1 = 0f, x, y1 = 0f;
            int ix, iy, i;
            // cgOffset repeats the leftX shift, truncated to whole units, so holes computed from
            // the frame's right edge move with the body.
            int cgOffset = rect.X;
            if (isQuadOld && !isDualOld) {
                cgOffset += (int)(extBarOffset / 2f);
            } else if (isDualOld && !isQuadOld) {
                cgOffset -= (int)(extBarOffset / 2f);
            }

            for (i = 0; i < 9; i++) { // 9 stacking holes
                // (rect.Width + width) / 2 is the body's right edge before the shift. Each hole is
                // placed by its table distance from that edge, scaled by heightMm, plus the shift
                // and rect.X.
                x = (float)(rect.Width + width) / 2 + Data.FrameChartTopHolesX[i] * heightMm + cgOffset;
                ix = (int)x;
                iy = (int)y;
                _frameVM.AddFilledEllipse(GetBlackBrush(bPrint), ix - rigHoleWidth, iy - rigHoleWidth, 2 * rigHoleWidth, 2 * rigHoleWidth);

                if (isDualOld) {
                    // In dual riggings, error indices 0 to 2 do not colour stacking holes red;
                    // indices 0 and 1 colour the bar's holes 1 and 2 further down.
                    var clr = (i > 2 && (i == Model.nErrHole1 || i == Model.nErrHole2)) ? ColorUtility.Instance.GetDrawingBrush("RedColor") : GetBlackBrush(bPrint);
                    _frameVM.AddString((i + 3).ToString(), "Arial", 8, FontStyle.Bold, clr, x, labelY, strForm);
                }
                else {
                    var clr = (i == Model.nErrHole1 || i == Model.nErrHole2) ? ColorUtility.Instance.GetDrawingBrush("RedColor") : GetBlackBrush(bPrint);
                    _frameVM.AddString((i + 1).ToString(), "Arial", 8, FontStyle.Bold, clr, x, labelY, strForm);
                }

                // Rigging-point diamonds are drawn only for dual front/back or quad suspension.
                // Otherwise the single cable diamond below marks the hang point.
                if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint()) {
                    if (i == frontRigOffset) {
                        _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)ix, (float)iy, diamondWidth);
                    }
                    if (i == rearRigOffset) {
                        // omit for pull-back that uses rear rigging holes
                        if (_lac.ConfigVM.PullBackOptions.ModelValue != PullBackOption.None || !_lac.ConfigVM.PullBackOptions.IsVisible) {
                            _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)ix, (float)iy, diamondWidth);
                        }
                    }
                }

                // For dual and non-quad riggings x1 and y1 end up at the last stacking hole (i =
                // 8). Quad riggings take them from the front bar block instead, which also
                // overrides the dual value for the pre-assembled case.
                if (isDualOld) {
                    x1 = x;
                    y1 = y; // save x and y for cable diamond icon
                }
                else if (!isQuadOld) {
                    x1 = x;
                    y1 = y; // save x and y for cable diamond icon
                }
            }

            // cable diamond
            if (!IsDualFrontBackSuspensionPoint() && !IsQuadSuspensionPoint()) {
                float extent = _cgXaxis1;
                // The angle is kept strictly inside ±89 degrees so the division by cos cannot blow
                // up near vertical. At angle 0, xx is _cgXaxis1 minus 0.057 m, and the diamond
                // sits on the stacking-hole row.
                if (ArrayMdl.Angle > -89f && ArrayMdl.Angle < 89f) {
                    float xx = (float)(extent / Math.Cos(ArrayMdl.RadAngle()) - 0.057f + 0.154f * Math.Tan(ArrayMdl.RadAngle()));
                    ix = (int)(((float)(rect.Width + width) / 2 + xx * heightMm + cgOffset));
                    iy = (int)y;
                    _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)ix, (float)iy, diamondWidth);
                }
            }

            // for dual bar rigging
            if (isDualOld) {
                PointF[] pt2 = new PointF[4];
                // Same formula as above, recomputed so this block does not depend on the earlier
                // branch having run.
                extBarOffset = (0.457f - ((Model.ExtBarPos - 1) * 0.0635f)) * heightMm; // add extension bar

                float xBarStart = leftX + width;
                float xBarEnd = xBarStart + extBarOffset;
                float yBarStart = topY + flatTopOffset + 2f;
                // The bar outline is inset 2 units from the body's top and bottom (yBarEnd is topY
                // + height − 2), so its lines do not overlap the body edges.
                float yBarEnd = yBarStart + height - flatTopOffset - 4f;
                pt2[0] = new PointF(xBarStart, yBarStart);
                pt2[1] = new PointF(xBarEnd, yBarStart);
                pt2[2] = new PointF(xBarEnd, yBarEnd);
                pt2[3] = new PointF(xBarStart, yBarEnd);
                _frameVM.AddPolyline(frameLineWidth, pt2);

                // left of the new flat surface of the extension bar
                PointF[] pt3 = new PointF[8];
                float xOffsetBar = 0.0635f * heightMm; // 63.5mm
                float xOffsetSlanted = 0.089f * heightMm; // 89mm

                // The end piece starts 63.5 mm inside the bar end and reaches 89 mm beyond it,
                // with chamfers on its upper corners and lower-right corner. The open path ends at
                // the bar end on the bottom edge.
                pt3[0] = new PointF(xBarEnd - xOffsetBar, yBarStart);
                pt3[1] = new PointF(xBarEnd - xOffsetBar, topY + angleWidth);
                pt3[2] = new PointF(xBarEnd - xOffsetBar + angleWidth, topY);
                pt3[3] = new PointF(xBarEnd + xOffsetSlanted - angleWidth, topY);
                pt3[4] = new PointF(xBarEnd + xOffsetSlanted, topY + angleWidth);
                pt3[5] = new PointF(xBarEnd + xOffsetSlanted, yBarEnd - angleWidth);
                pt3[6] = new PointF(xBarEnd + xOffsetSlanted - angleWidth, yBarEnd);
                pt3[7] = new PointF(xBarEnd, yBarEnd);
                _frameVM.AddPolyline(frameLineWidth, pt3);

                // rigging points
                float offset = 0.013f * heightMm; // 13mm
                // Bar hole "2" sits 13 mm inside the bar end on the second table row, with hole
                // "1" 63.5 mm further right. Both are rounded to the nearest unit.
                x = xBarEnd - offset;
                y = (float)(topY + Data.FrameChartTopHolesY[1] * heightMm);
                ix = (int)(x + 0.5f);
                iy = (int)(y + 0.5f);
                _frameVM.AddFilledEllipse(GetBlackBrush(bPrint), ix - rigHoleWidth, iy - rigHoleWidth, 2 * rigHoleWidth, 2 * rigHoleWidth);
                _frameVM.AddString("2", "Arial", 8, FontStyle.Bold, Model.nErrHole1 == 1 ? ColorUtility.Instance.GetDrawingBrush("RedColor") : GetBlackBrush(bPrint), x, labelY, strForm);
                if (Model.FrontRigPoint == 2 && (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())) {
                    _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)ix, (float)iy, diamondWidth);
                }
                x += xOffsetBar;
                ix = (int)(x + 0.5f);
                _frameVM.AddFilledEllipse(GetBlackBrush(bPrint), ix - rigHoleWidth, iy - rigHoleWidth, 2 * rigHoleWidth, 2 * rigHoleWidth);
                _frameVM.AddString("1", "Arial", 8, FontStyle.Bold, Model.nErrHole1 == 0 ? ColorUtility.Instance.GetDrawingBrush("RedColor") : GetBlackBrush(bPrint), x, labelY, strForm);
                if (Model.FrontRigPoint == 1 && (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())) {
                    _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)ix, (float)iy, diamondWidth);
                }
                // A third, unlabelled hole sits 63.5 mm below hole "1" and never gets a diamond.
                y += xOffsetBar;
                iy = (int)(y + 0.5f);
                _frameVM.AddFilledEllipse(GetBlackBrush(bPrint), ix - rigHoleWidth, iy - rigHoleWidth, 2 * rigHoleWidth, 2 * rigHoleWidth);

                // Crosses are drawn 44 mm above the bar bottom, at 286 mm and 32 mm to the left of
                // the bar's start, which puts them on the main body.
                float vert = yBarEnd - 0.044f * heightMm;
                float hor = xBarStart - 0.286f * heightMm - 1f;
                _frameVM.AddLine(frameLineWidth, hor, vert - dashLineWidth, hor, vert + dashLineWidth);
                _frameVM.AddLine(frameLineWidth, hor - dashLineWidth, vert, hor + dashLineWidth, vert);
                hor = xBarStart - 0.032f * heightMm - 1f;
                _frameVM.AddLine(frameLineWidth, hor, vert - dashLineWidth, hor, vert + dashLineWidth);
                _frameVM.AddLine(frameLineWidth, hor - dashLineWidth, vert, hor + dashLineWidth, vert);
                
                // extension bar
                float unit = 0.0635f * heightMm; // 63.5mm
                // One cross is drawn per position below 6, starting 171 mm left of the bar end and
                // stepping 63.5 mm further left. For example, ExtBarPos 3 gives three crosses;
                // ExtBarPos 6 or more gives none.
                if (Model.ExtBarPos < 6) { // do not add to the left, slanted surface
                    hor = xBarEnd - 0.171f * heightMm - 1f;
                    int diff = 6 - Model.ExtBarPos;
                    for (i = 0; i < diff; i++) {
                        _frameVM.AddLine(frameLineWidth, hor, vert - dashLineWidth, hor, vert + dashLineWidth);
                        _frameVM.AddLine(frameLineWidth, hor - dashLineWidth, vert, hor + dashLineWidth, vert);

                        hor -= unit;
                    }
                }
            }

            // Mirrors the dual block on the left side: the bar runs from leftX to xFrontEnd, and
            // all x offsets flip sign.
            if (isQuadOld) {
                // flat surface front
                PointF[] pt2 = new PointF[4];
                extBarOffset = (0.457f - ((Model.ExtBarPos - 1) * 0.0635f)) * heightMm; // add extension bar

                float xFrontStart = leftX;
                float xFrontEnd = xFrontStart - extBarOffset;
                float yFrontStart = topY + flatTopOffset + 2f;
                float yFrontEnd = yFrontStart + height - flatTopOffset - 4f;
                pt2[0] = new PointF(xFrontStart, yFrontStart);
                pt2[1] = new PointF(xFrontEnd, yFrontStart);
                pt2[2] = new PointF(xFrontEnd, yFrontEnd);
                pt2[3] = new PointF(xFrontStart, yFrontEnd);
                _frameVM.AddPolyline(frameLineWidth, pt2);

                // front slanted surface
                PointF[] pt3 = new PointF[8];
                float xOffsetBar = 0.0635f * heightMm; // 63.5mm
                float xOffsetSlanted = 0.089f * heightMm; // 89mm

                pt3[0] = new PointF(xFrontEnd + xOffsetBar, yFrontStart);
                pt3[1] = new PointF(xFrontEnd + xOffsetBar, topY + angleWidth);
                pt3[2] = new PointF(xFrontEnd + xOffsetBar - angleWidth, topY);
                pt3[3] = new PointF(xFrontEnd - xOffsetSlanted + angleWidth, topY);
                pt3[4] = new PointF(xFrontEnd - xOffsetSlanted, topY + angleWidth);
                pt3[5] = new PointF(xFrontEnd - xOffsetSlanted, yFrontEnd - angleWidth);
                pt3[6] = new PointF(xFrontEnd - xOffsetSlanted + angleWidth, yFrontEnd);
                pt3[7] = new PointF(xFrontEnd, yFrontEnd);
                _frameVM.AddPolyline(frameLineWidth, pt3);

                // rigging points
                float offset = 0.013f * heightMm; // 13mm
                x = xFrontEnd + offset;
                y = (float)(topY + Data.FrameChartTopHolesY[1] * heightMm);
                // The extra +1 unit nudges the front-bar holes right after rounding; the label
                // still uses the unrounded x.
                ix = (int)(x + 0.5f) + 1;
                iy = (int)(y + 0.5f);
                _frameVM.AddFilledEllipse(GetBlackBrush(bPrint), ix - rigHoleWidth, iy - rigHoleWidth, 2 * rigHoleWidth, 2 * rigHoleWidth);
                int lbl = 0;
                // The pre-assembled rigging numbers these holes 12 and 13 and the others 10 and
                // 11. Error indices 9 and 10 in nErrHole2 colour them red, and lbl is what the
                // rigging points are compared against.
                if (Model.RiggingTop == Rigging.Rigging32Deg4BarPreAssembledNew) {
                    _frameVM.AddString("12", "Arial", 8, FontStyle.Bold, Model.nErrHole2 == 9 ? ColorUtility.Instance.GetDrawingBrush("RedColor") : GetBlackBrush(bPrint), x, labelY, strForm);
                    lbl = 12;
                }
                else {
                    _frameVM.AddString("10", "Arial", 8, FontStyle.Bold, Model.nErrHole2 == 9 ? ColorUtility.Instance.GetDrawingBrush("RedColor") : GetBlackBrush(bPrint), x, labelY, strForm);
                    lbl = 10;
                }
                // Either the front or the rear point can sit on a front-bar hole, and both are
                // subject to the same pull-back skip.
                if ((Model.FrontRigPoint == lbl || Model.RearRigPoint == lbl) && (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())) {
                    // omit for pull-back that uses rear rigging holes
                    if (_lac.ConfigVM.PullBackOptions.ModelValue != PullBackOption.None || !_lac.ConfigVM.PullBackOptions.IsVisible) {
                        _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)ix, (float)iy, diamondWidth);
                    }
                }

                x -= xOffsetBar;
                ix = (int)(x + 0.5f) + 1;
                _frameVM.AddFilledEllipse(GetBlackBrush(bPrint), new RectangleF(ix - rigHoleWidth, iy - rigHoleWidth, 2 * rigHoleWidth, 2 * rigHoleWidth));
                if (Model.RiggingTop == Rigging.Rigging32Deg4BarPreAssembledNew) {
                    // This label is drawn 2 units left of the hole.
                    _frameVM.AddString("13", "Arial", 8, FontStyle.Bold, Model.nErrHole2 == 10 ? ColorUtility.Instance.GetDrawingBrush("RedColor") : GetBlackBrush(bPrint), x - 2f, labelY, strForm);
                    lbl = 13;
                }
                else {
                    _frameVM.AddString("11", "Arial", 8, FontStyle.Bold, Model.nErrHole2 == 10 ? ColorUtility.Instance.GetDrawingBrush("RedColor") : GetBlackBrush(bPrint), x - 2f, labelY, strForm);
                    lbl = 11;
                }
                if ((Model.FrontRigPoint == lbl || Model.RearRigPoint == lbl) && (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())) {
                    // omit for pull-back that uses rear rigging holes
                    if (_lac.ConfigVM.PullBackOptions.ModelValue != PullBackOption.None || !_lac.ConfigVM.PullBackOptions.IsVisible) {
                        _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)ix, (float)iy, diamondWidth);
                    }
                }

                y += xOffsetBar;
                iy = (int)(y + 0.5f);
                _frameVM.AddFilledEllipse(GetBlackBrush(bPrint), new RectangleF(ix - rigHoleWidth, iy - rigHoleWidth, 2 * rigHoleWidth, 2 * rigHoleWidth));
                // The legend diamond is placed at the unlabelled hole below the outer front-bar
                // hole.
                x1 = x;
                y1 = y; // save x and y for cable diamond icon

                // real word coordinates of dashes
                float vert = yFrontEnd - 0.044f * heightMm;
                float hor = xFrontStart + 0.286f * heightMm - 1f;
                _frameVM.AddLine(frameLineWidth, hor, vert - dashLineWidth, hor, vert + dashLineWidth);
                _frameVM.AddLine(frameLineWidth, hor - dashLineWidth, vert, hor + dashLineWidth, vert);
                hor = xFrontStart + 0.032f * heightMm - 1f;
                _frameVM.AddLine(frameLineWidth, hor, vert - dashLineWidth, hor, vert + dashLineWidth);
                _frameVM.AddLine(frameLineWidth, hor - dashLineWidth, vert, hor + dashLineWidth, vert);

                // extension bar
                float unit = 0.0635f * heightMm; // 63.5mm
                // Same cross rule as the dual bar, starting 171 mm right of xFrontEnd and stepping
                // right.
                if (Model.ExtBarPos < 6) { // do not add to the left, slanted surface
                    hor = xFrontEnd + 0.171f * heightMm - 1f;
                    int diff = 6 - Model.ExtBarPos;
                    for (i = 0; i < diff; i++) {
                        _frameVM.AddLine(frameLineWidth, hor, vert - dashLineWidth, hor, vert + dashLineWidth);
                        _frameVM.AddLine(frameLineWidth, hor - dashLineWidth, vert, hor + dashLineWidth, vert);

                        hor += unit;
                    }
                }
            }

            if (ShowCableWeightLegends) {
                var cyan = ColorUtility.Instance.GetDrawingColor(168, 0, 200);
                // x1 and y1 are truncated to whole units. If no branch above updated them they
                // stay at 0, which places the diamond at the drawing origin.
                _frameVM.AddDiamond(new System.Drawing.SolidBrush(cyan), (float)(int)x1, (float)(int)y1, diamondWidth);
            }
        }
    }
}
