/*
 * Draws the top-frame charts for four frame types into _frameVM. Each method first fits the frame
 * into rect at a height of 4.5/7 of rect.Height; if the resulting width would overflow rect, the
 * width is set to 90% of rect.Width and the scale is derived back from it. It then draws the
 * outline, the numbered rigging holes and the markers. The A8 and A12 methods add an extension-bar
 * guideline, made by blanking two baseline gaps and then drawing a stepped path over them; the A8
 * and A12 charts store a computed crossing point in Model.pntCrA8 or Model.pntCrA12 while drawing.
 * The 906LA and 910LA methods draw a rectangular frame with one row of 18 holes, labelling holes
 * Model.nErrHole1 and nErrHole2 in red. In dual or quad suspension mode the front and rear rig
 * holes get blue diamonds; otherwise a blue diamond can mark a position derived from _cgXaxis1,
 * and a purple cable marker is added when ShowCableWeightLegends is set.
 */
using Util = LACUtilities.ModelUtilities;
using System;
using System.Drawing;
using LACUtilities;
using LACModel;

namespace ELRITRA
{
    #region Config ViewModel

    public partial class ConfigVM : VMBase
    {
        #region New top frame drawing functions
        
        // Vertex of the Top Frame with guidelines shown
        private void DrawA8_AF(Rectangle rect, StringFormat strForm, bool bPrint)
        {
            // d starts out as the right edge of the centred frame (rect.Width minus half the spare
            // width, plus rect.X), so outline and guideline x values are measured leftward from
            // it. It is reassigned to the left edge before the single-point section further down.
            int m_topframe_height, d, e;
            float fTopFrameScale;

            lblTopFrame.Visible = false;

            // The alignment is set on the caller's StringFormat object and stays set after return;
            // it makes every hole number centre on its hole's x.
            strForm.Alignment = StringAlignment.Center;

            // drawing top frame 4.5 tall
            m_topframe_height = (int)(rect.Height * 4.5f / 7.0f);

            // under extrapolation condition (big gap above extframe camera angle), number will not fit
            fTopFrameScale = m_topframe_height / Data.TopFrameHeight;

            // do the scaling
            int m_topframe_width = (int)(Data.TopFrameDepth * fTopFrameScale);
            // When the height-driven width overflows rect, the width becomes 90% of rect.Width and
            // the scale and height are recomputed from it, so the frame keeps its proportions.
            // Example: rect.Width 600 with a computed width of 900 gives width 540, scale 540 /
            // TopFrameDepth and height TopFrameHeight times that scale.
            if (m_topframe_width > rect.Width) {
                m_topframe_width = (int)(rect.Width*0.9);
                fTopFrameScale = m_topframe_width / Data.TopFrameDepth;
                m_topframe_height = (int)(Data.TopFrameHeight*fTopFrameScale);
            }

            // center the top frame
            d = rect.Width - (rect.Width - m_topframe_width) / 2 + rect.X;
            // e is the frame's top edge, a fifth of rect.Height below rect.Y, and e +
            // m_topframe_height is the baseline that every later y is measured up from. With
            // rect.Height 350 the frame is 225 px tall, e is rect.Y + 70 and the baseline is at
            // rect.Y + 295.
            e =  (int)(rect.Height/5) + rect.Y;
            if (bPrint)
            {
                e += 5; //  print for alignment
            }
            // fUnit is the step per extension-bar position, so extshift is zero for ExtBarPos 1
            // and grows by fUnit * scale per position. Example: ExtBarPos 3 moves the guideline 2
            // * fUnit * scale px left of the right edge.
            float fUnit = Data.getValueForDimension(BoxTypes.A8_AF, BoxDimension_.EXT_BAR_SHIFT);
            // X-start position
            int iCGx = rect.Width - (rect.Width - m_topframe_width) / 2 + rect.X;
            float extshift = (Model.ExtBarPos - 1) * fUnit * fTopFrameScale;
            // itemSize, 0.013 frame units, is both the height and the inset of the chamfered caps
            // on the guideline posts.
            float itemSize = 0.013f * fTopFrameScale;

            // zm shifts the whole outline horizontally from d. offsetY stays 0, so the outline's
            // bottom vertices sit exactly on the baseline.
            float zm = Data.getValueForDimension(BoxTypes.A8_AF, BoxDimension_.X_OFFSET);
            float yoffset = Data.getValueForDimension(BoxTypes.A8_AF, BoxDimension_.FRONT_OFFSET);

            float offsetX = zm;
            float offsetY = 0.0f;

            // Original Y on Top.
            float olineY = 0.0950f;

            // Outline vertices in frame units relative to (d + zm, baseline): point 2 is 0.095
            // above the start, and points 4 and 5 are 0.734 to the left at heights 0.095 and 0,
            // giving two shoulders 0.095 high.
            float xPoint2 = offsetX;
            float yPoint2 = offsetY + olineY;
            float oRefX = 0.734f;
            float xPoint5 = offsetX - oRefX;
            float yPoint5 = offsetY;
            float xPoint4 = xPoint5;
            float yPoint4 = yPoint5 + olineY;

            // The apex is 0.141 high (0.095 + 0.046). It sits 0.319 left of the start, or 0.415
            // left when ExtBarLocation is 1.
            olineY += 0.046f;
            oRefX = 0.319f;
            if (Model.ExtBarLocation == 1)
            {
                oRefX = 0.415f;
            }

            float tempExtSpanShift = offsetX - oRefX;
            float tempExtSpanY = offsetY + olineY;

            // X-Post Yposition when ext position is "Padded"
            if (Model.ExtBarLocation == 1)
            {
                // With ExtBarLocation 1 the position counts from the other side: extshift starts
                // at 0.350 frame units for ExtBarPos 1 and shrinks by fUnit per step. The
                // guideline therefore moves right as the number grows, where in the other case it
                // moves left.
                extshift = (0.350f - (Model.ExtBarPos - 1) * fUnit) * fTopFrameScale;
            }      

            float x1 = d - extshift;

            // x1..x4 bound two posts, each 0.035 frame units wide, whose matching edges are 0.345
            // apart; x1 is the rightmost edge and x4 the leftmost.
            float x2 = x1 - 0.035f * fTopFrameScale;
            float x3 = x1 - 0.345f * fTopFrameScale;
            float x4 = x2 - 0.345f * fTopFrameScale;

            // Draw Horizontal lines on top frame for guiding purposes 
            float vLineYAxis = e + m_topframe_height;
            // Screen y grows downward, so vLineYAxis1 lies 15% of the frame height above the
            // baseline; it is where the posts' vertical sides end before their caps. With a frame
            // 225 px tall that is 33.75 px up.
            float vLineYAxis1 = vLineYAxis - 0.15f * m_topframe_height;

            // Rigging points of Hole numbers
            int nFront, nRear;

            // Rig points are 1-based while hole indexes are 0-based. With ExtBarLocation 1 the
            // index is reversed as RIG_POINT_FOR_BOTTOM_V20_PB minus the point, which matches the
            // reversed labels drawn in the loop. Display point 1 then maps to the last hole.
            nFront = Model.FrontRigPoint - 1;
            nRear = Model.RearRigPoint - 1;

            if (Model.ExtBarLocation == 1)
            {
                // maps from listbox display to hole index

                nFront = RIG_POINT_FOR_BOTTOM_V20_PB - Model.FrontRigPoint;
                nRear = RIG_POINT_FOR_BOTTOM_V20_PB - Model.RearRigPoint;
            }

            // Printing uses GetBlackColor and GetBlackBrush for the outline and the text; on
            // screen FrameColor and DefFrameTextColor are used instead.
            Color color = bPrint ? GetBlackColor(bPrint) : FrameColor;
            Brush brush = bPrint ? GetBlackBrush(bPrint) : DefFrameTextColor;

            // iUnit, one hundredth of the scale, is the base pixel size: it is the hole-dot
            // radius, itemSize1 (the line size passed to _frameVM) is half of it rounded, and
            // itemSize2 (the diamond size) is 1.5 times it rounded. Example: scale 824.4 gives
            // iUnit 8.244, itemSize1 4 and itemSize2 12.
            float iUnit = fTopFrameScale / 100;
            int itemSize1 = (int)(iUnit / 2 + 0.5);
            int itemSize2 = (int)(iUnit * 1.5 + 0.5);

            using (var penTop = new Pen(color))
            {
                // Only penTop.Color is read by the _frameVM calls below. The pen carries the
                // current stroke colour as it switches from the frame colour to the background
                // colour and then to black.
                penTop.Width = iUnit / 2;
                PointF[] pstarts = new PointF[5];

                // Each x adds the scaled offset to d, and each y subtracts the scaled height from
                // the baseline, because screen y grows downward.
                pstarts[0] = new PointF((float)(d + offsetX * fTopFrameScale), (float)(e + m_topframe_height - offsetY * fTopFrameScale));
                pstarts[1] = new PointF((float)(d + xPoint2 * fTopFrameScale), (float)(e + m_topframe_height - yPoint2 * fTopFrameScale));
                pstarts[2] = new PointF((float)(d + tempExtSpanShift * fTopFrameScale), (float)(e + m_topframe_height - tempExtSpanY * fTopFrameScale));
                pstarts[3] = new PointF((float)(d + xPoint4 * fTopFrameScale), (float)(e + m_topframe_height - yPoint4 * fTopFrameScale));
                pstarts[4] = new PointF((float)(d + xPoint5 * fTopFrameScale), (float)(e + m_topframe_height - yPoint5 * fTopFrameScale));
                
                _frameVM.AddPolygon(itemSize1, penTop.Color, pstarts);

                using (var fnt = new Font("Arial", 8.0f, FontStyle.Regular))
                {
                    PointF[] pLines;

                    // Each hole gets a dot of radius iUnit at its scaled Data position, with its
                    // number centred iUnit below the dot's centre.
                    for (int i = 0; i < RIG_POINT_FOR_BOTTOM_V20_PB; i++)
                    {
                        float xA8cg = iCGx + Data.FrameChartTopHolesX_A8[i] * fTopFrameScale;
                        float yA8cg = e + m_topframe_height - Data.FrameChartTopHolesY_A8[i] * fTopFrameScale;
                        _frameVM.FillEllipse(GetBlackBrush(bPrint),
                                          new RectangleF(xA8cg - iUnit, yA8cg - iUnit, 2 * iUnit, 2 * iUnit));
                        if (Model.ExtBarLocation == 1)
                        {
                            // With ExtBarLocation 1 the labels count down: hole 0 shows
                            // RIG_POINT_FOR_BOTTOM_V20_PB and the last hole shows 1.
                            _frameVM.DrawString((RIG_POINT_FOR_BOTTOM_V20_PB - i).ToString(), fnt, brush, xA8cg, yA8cg + iUnit, strForm);
                        }
                        else
                        {
                            _frameVM.DrawString((i + 1).ToString(), fnt, brush, xA8cg, yA8cg + iUnit, strForm);
                        }

                        // Rig diamonds appear only in dual or quad mode. The rear one is skipped
                        // when RiggingBot is BC2454_Pt39, and if nFront equals nRear the same hole
                        // gets two diamonds.
                        if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                        {
                            if (i == nFront)
                            {
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), xA8cg, yA8cg, itemSize2);
                            }
                            if (i == nRear && Model.RiggingBot != Rigging.BC2454_Pt39)
                            {
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), xA8cg, yA8cg, itemSize2);
                            }
                        }
                    }                        
                    
                    pLines = new PointF[2];

                    // Erase the inner horizontal guideline. 
                    if(bPrint)
                    {
                        // The baseline under each post, from x1 to x2 and from x3 to x4, is
                        // overdrawn in the background colour (white when printing, the panel's
                        // BackColor on screen). This must follow the outline so the gaps are
                        // blanked rather than drawn over.
                        penTop.Color = ColorUtility.Instance.GetDrawingColor("WhiteColor");
                    }
                    else
                    {
                        penTop.Color = panelTopFrame.BackColor;
                    }                     

                    // TOP FRAME GUIDELINE 
                    pLines[0] = new PointF(x1 , vLineYAxis );
                    pLines[1] = new PointF(x2, vLineYAxis);
                    _frameVM.AddPolyline(itemSize1, penTop.Color, pLines);

                    pLines[0] = new PointF(x3, vLineYAxis);
                    pLines[1] = new PointF(x4, vLineYAxis);
                    _frameVM.AddPolyline(itemSize1, penTop.Color, pLines);

                    // The colour switches back to black for the guideline path itself.
                    penTop.Color = this.GetBlackColor(bPrint);

                    // ry is where the outer legs end: one frame height below the baseline on
                    // screen, or rect.Bottom when printing.
                    float ry = e + 2 * m_topframe_height;
                    if (bPrint)
                    {
                        ry = rect.Bottom;
                    }
                    // Restore the dotted horizontal guideline with moving effect***
                    PointF[] plines2 = new PointF[12];

                    // The 12-point path runs up the leg at x1 to vLineYAxis1, across a chamfered
                    // cap to x2, down to the baseline, along it to x3, over the second cap to x4,
                    // and back down to ry.
                    plines2[0] = new PointF(x1, ry);

                    plines2[1] = new PointF(x1, vLineYAxis1);
                    // vLineYAxis1 is raised by itemSize for each cap top and then restored, so
                    // both caps share the same heights. Dropping a restore would shift the second
                    // post upward.
                    vLineYAxis1 -= itemSize;
                    plines2[2] = new PointF(x1 - itemSize, vLineYAxis1);
                    plines2[3] = new PointF(x2 + itemSize, vLineYAxis1);
                    vLineYAxis1 += itemSize;

                    plines2[4] = new PointF(x2, vLineYAxis1);

                    plines2[5] = new PointF(x2, vLineYAxis);
                    plines2[6] = new PointF(x3, vLineYAxis);
                    plines2[7] = new PointF(x3, vLineYAxis1);
                    vLineYAxis1 -= itemSize;
                    plines2[8] = new PointF(x3 - itemSize, vLineYAxis1);
                    plines2[9] = new PointF(x4 + itemSize, vLineYAxis1);
                    vLineYAxis1 += itemSize;

                    plines2[10] = new PointF(x4, vLineYAxis1);

                    plines2[11] = new PointF(x4, ry);

                    _frameVM.AddPolyline(itemSize1, penTop.Color, plines2);

                }

                // In single-point mode the code finds where the vertical line at _cgXaxis1 crosses
                // the frame's sloped top edges and marks that position with a diamond.
                if (!(IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint()))
                {

                    int ang_point = 6;
                    // d is now the left edge, so d + m_topframe_width below is the right edge.
                    d = (rect.Width - m_topframe_width) / 2 + rect.X;

                    // ang_point picks the apex entry in THX/THY: 6, or 8 when ExtBarLoc.Index is
                    // 1.
                    if (ExtBarLoc.Index == 1)
                    {
                        ang_point = 8;
                    }

                    // Use values as defined in the worksheet
                    PointF P1 = new PointF(THX[ang_point], THY[ang_point]);
                    PointF P2 = new PointF(THX[0], THY[0]);
                    PointF P3 = new PointF(THX[14], THY[14]);
                    PointF P4 = new PointF(_cgXaxis1, 0.0f);
                    PointF P5 = new PointF(_cgXaxis1, -10.0f);
                    // r_top is used as the crossing's parameter along P1→P2, giving pntCrA8 = P1 +
                    // r_top * (P2 − P1); r_top 0.5 gives their midpoint. If it is not positive,
                    // the crossing is taken on P3→P1 with a new parameter.
                    Util.LineSLineS(P1, P2, P4, P5, out double r_top);
                    if (r_top > 0)
                    {
                        // The crossing is stored in Model.pntCrA8 as a side effect of drawing.
                        Model.pntCrA8.X = (float)(P1.X + r_top * (P2.X - P1.X));
                        Model.pntCrA8.Y = (float)(P1.Y + r_top * (P2.Y - P1.Y));
                    }
                    else
                    {
                        Util.LineSLineS(P3, P1, P4, P5, out r_top);
                        Model.pntCrA8.X = (float)(P3.X + r_top * (P1.X - P3.X));
                        Model.pntCrA8.Y = (float)(P3.Y + r_top * (P1.Y - P3.Y));
                    }

                    // dy1 is the crossing's height above TopFrameY1, and dx1 is the horizontal run
                    // along the first speaker's pointing angle. For A12_AF_Steep, A12_Angle is
                    // subtracted from that angle.
                    float dy1 = Model.pntCrA8.Y - this.TopFrameY1;

                    float dx1 = (float)(dy1 * Math.Tan(ArrayMdl.Speakers[0].ActualPointingAngle));
                    if (Model.RiggingTop == Rigging.A12_AF_Steep)
                    {
                        dx1 = (float)(dy1 * Math.Tan(ArrayMdl.Speakers[0].ActualPointingAngle - this.Data.A12_Angle));
                    }

                    // Angle for rotation
                    float tmp_sin = (float)Math.Sin(ArrayMdl.Speakers[0].ActualPointingAngle - this.Data.A12_Angle);
                    // tmp_sin and tmp_cos belong to the pointing angle minus A12_Angle and are
                    // used only for A12_AF_Steep; the other rigging types use _apa1Sin and
                    // _apa1Cos.
                    float tmp_cos = (float)Math.Cos(ArrayMdl.Speakers[0].ActualPointingAngle - this.Data.A12_Angle);
                     
                    // dx2 is the remaining horizontal distance from TopFrameX1. dy2 turns the pair
                    // into a frame-local height as dy1 / cos + dx2 * sin.
                    float dx2 = this._cgXaxis1 - this.TopFrameX1 - dx1;

                    float dy2 = dy1 / this._apa1Cos + dx2 * this._apa1Sin;

                    if (Model.RiggingTop == Rigging.A12_AF_Steep)
                    {
                        dy2 = dy1 / tmp_cos + dx2 * tmp_sin;
                    }

                    // The diamond is drawn only when ArrayMdl.Angle is strictly between -89 and
                    // 89. Its x runs from the right edge by dx2 * cos * scale, and its y rises
                    // from the baseline by dy2 * scale; adding 0.5 before truncating rounds
                    // positive values to the nearest pixel.
                    if ((ArrayMdl.Angle > -89) && (ArrayMdl.Angle < 89))
                    {
                        float local_cos = Model.RiggingTop == Rigging.A12_AF_Steep ? tmp_cos : _apa1Cos;

                        int xc = (int)(d + m_topframe_width + dx2 * local_cos * fTopFrameScale + 0.5f);
                        int yc = (int)(e + m_topframe_height - (dy2 * fTopFrameScale) + 0.5);

                        _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), xc, yc, itemSize2);
                    }
                }
            }

            if (ShowCableWeightLegends)
            {
                Color color_cg = ColorUtility.Instance.GetDrawingColor(168, 0, 200);

                // GetCableConnection is called before XcableR and YcableR are read below.
                Model.GetCableConnection();

                //CableX and CableY are absolute coordinate. takes adjust angle into some accounts                    
                float xx1 = (this.XcableR - this.TopFrameX1) * this._apa1Cos - (this.YcableR - this.TopFrameY1) * this._apa1Sin;
                float yy1 = (this.XcableR - this.TopFrameX1) * this._apa1Sin + (this.YcableR - this.TopFrameY1) * this._apa1Cos;

                // The rotated point is placed like a hole, from iCGx and the baseline, and marked
                // with a purple diamond.
                float xA8cg1 = iCGx + xx1 * fTopFrameScale;
                float yA8cg1 = e + m_topframe_height - (yy1 * fTopFrameScale);
                _frameVM.AddDiamond(new SolidBrush(color_cg), (int)xA8cg1, (int)yA8cg1, itemSize2);

            }
        }

        /// <summary>
        /// Follows the same sequence as DrawA8_AF for the A12 frame, with these differences: d is
        /// the left edge throughout, the outline has a flat base with its apex at the frame top
        /// above hole AngleDefIdx, 20 holes are always numbered 1 to 20, the posts are 0.457 apart,
        /// and the single-point section runs after the pen block.
        /// </summary>
        private void DrawA12_AF(Rectangle rect, StringFormat strForm, bool bPrint)
        {
            int m_topframe_height, d, e;
            float fTopFrameScale;

            int xA12cg;
            int yA12cg;

            lblTopFrame.Visible = false;

            strForm.Alignment = StringAlignment.Center;

            // drawing top frame 4.5 tall
            m_topframe_height = (int)(rect.Height * 4.5f / 7.0f);

            // under extrapolation condition (big gap above extframe camera angle), number will not fit
            fTopFrameScale = m_topframe_height / Data.TopFrameHeight;

            // do the scaling
            int m_topframe_width = (int)(Data.TopFrameDepth * fTopFrameScale);
            if (m_topframe_width > rect.Width) {
                m_topframe_width = (int)(rect.Width * 0.9);
                fTopFrameScale = m_topframe_width / Data.TopFrameDepth;
                m_topframe_height = (int)(Data.TopFrameHeight * fTopFrameScale);
            }

            // center the top frame
            d = (rect.Width - m_topframe_width) / 2 + rect.X;
            e = (int)(rect.Height / 5) + rect.Y;
            if (bPrint)
            {
                e += 5; //  print for alignment
            }

            float fUnit = Data.getValueForDimension(BoxTypes.A12_AF, BoxDimension_.EXT_BAR_SHIFT);
            // X-start position
            int iCGx = rect.Width - (rect.Width - m_topframe_width) / 2 + rect.X;

            // For Magnet, Steep, or BstdLoc TWH with a reversed frame, the shift counts down from
            // 0.521 frame units. ExtBarPos 1 then puts x1 0.521 * scale left of the right edge.
            float extshift = (Model.ExtBarPos - 1) * fUnit * fTopFrameScale;
            float itemSize = 0.013f * fTopFrameScale;

            if (Model.RiggingTop == Rigging.A12_AF_Magnet || Model.RiggingTop == Rigging.A12_AF_Steep ||
                (Model.RiggingTop == Rigging.A12_BstdLoc_AF_TWH && Model.FrameOrientation == FrameOrientationType.Reversed))
            {
                extshift = (0.521f - (Model.ExtBarPos - 1) * fUnit) * fTopFrameScale;
            }

            var xA12Width = m_topframe_width;

            // x1 is measured from the right edge d + xA12Width.
            float x1 = d + xA12Width - extshift;
            float x2 = x1 - 0.035f * fTopFrameScale;
            float x3 = x1 - 0.457f * fTopFrameScale;
            float x4 = x2 - 0.457f * fTopFrameScale;

            // Draw Horizontal lines on top frame for guiding purposes 
            float vLineYAxis = e + m_topframe_height;
            var vLineHeight = 0.15f * m_topframe_height;
            float vLineYAxis1 = vLineYAxis - vLineHeight;

            // Rigging points of Hole numbers
            int nFront, nRear;

            nFront = Model.FrontRigPoint - 1;
            nRear = Model.RearRigPoint - 1;

            // AngleDefIdx selects the hole whose X places the outline's apex: 9, or 10 under the
            // same three conditions that reverse extshift.
            int AngleDefIdx = 9;

            if (Model.RiggingTop == Rigging.A12_AF_Magnet || Model.RiggingTop == Rigging.A12_AF_Steep ||
                (Model.RiggingTop == Rigging.A12_BstdLoc_AF_TWH && Model.FrameOrientation == FrameOrientationType.Reversed))
            {
                AngleDefIdx = 10;
            }

            Color color = bPrint ? GetBlackColor(bPrint) : FrameColor;
            Brush brush = bPrint ? GetBlackBrush(bPrint) : DefFrameTextColor;

            float iUnit = fTopFrameScale / 100;
            int itemSize1 = (int)(iUnit / 2 + 0.5);
            int itemSize2 = (int)(iUnit * 1.5 + 0.5);
            using (var penTop = new Pen(color))
            {
                penTop.Width = 2;

                PointF[] pstarts = new PointF[5];
                // The outline's bottom corners sit on the baseline, the shoulders are 0.095 frame
                // units up at both ends, and the apex reaches e, the frame top.
                pstarts[0] = new PointF(d, (e + m_topframe_height));
                pstarts[1] = new PointF(d + m_topframe_width, (e + m_topframe_height));

                var dTop = fTopFrameScale * 0.095f;

                pstarts[2] = new PointF(d + m_topframe_width, (e + m_topframe_height) - dTop);
                float xA12Top = iCGx + Data.FrameChartTopHolesX_A12[AngleDefIdx] * fTopFrameScale;
                pstarts[3] = new PointF(xA12Top, e);
                pstarts[4] = new PointF(d, (e + m_topframe_height) - dTop);

                _frameVM.AddPolygon(itemSize1, penTop.Color, pstarts);


                using (var fnt = new Font("Arial", 8.0f, FontStyle.Regular))
                {
                    PointF[] pLines;
                    // The hole count is fixed at 20, so FrameChartTopHolesX_A12 and
                    // FrameChartTopHolesY_A12 need at least 20 entries. Positions are rounded to
                    // whole pixels before use.
                    for (int i = 0; i < 20; i++)
                    {
                        xA12cg = (int)(iCGx + Data.FrameChartTopHolesX_A12[i] * fTopFrameScale + 0.5f);
                        yA12cg = (int)(e + m_topframe_height - Data.FrameChartTopHolesY_A12[i] * fTopFrameScale + 0.5f);
                        _frameVM.FillEllipse(GetBlackBrush(bPrint),
                                           new RectangleF(xA12cg - iUnit, yA12cg - iUnit, 2 * iUnit, 2 * iUnit));
                        
                        _frameVM.DrawString((i + 1).ToString(), fnt, brush, xA12cg, yA12cg + iUnit, strForm);
                        if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                        {
                            if (i == nFront)
                            {
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), xA12cg, yA12cg, itemSize2);
                            }
                            // As in the A8 chart, except that the rear diamond is skipped for
                            // A12_DP_Tele_PB.
                            if (i == nRear && Model.RiggingBot != Rigging.A12_DP_Tele_PB)
                            {
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), xA12cg, yA12cg, itemSize2);
                            }
                        }
                    }

                    pLines = new PointF[2];                    
                    // Erase the inner horizontal guideline.                    
                    if (bPrint)
                    {
                        // The baseline under each post is blanked in the background colour before
                        // the black path is drawn, as in the A8 chart.
                        penTop.Color = ColorUtility.Instance.GetDrawingColor("WhiteColor");
                    }
                    else
                    {
                        penTop.Color = panelTopFrame.BackColor;
                    }
                    pLines[0] = new PointF(x1, vLineYAxis);
                    pLines[1] = new PointF(x2, vLineYAxis);
                    _frameVM.AddPolyline(itemSize1, penTop.Color, pLines);

                    pLines[0] = new PointF(x3, vLineYAxis);
                    pLines[1] = new PointF(x4, vLineYAxis);
                    _frameVM.AddPolyline(itemSize1, penTop.Color, pLines);

                    penTop.Color = this.GetBlackColor(bPrint);

                    // The legs end one frame height below the baseline, or at rect.Bottom when
                    // printing.
                    float ry = e + 2 * m_topframe_height;
                    if(bPrint)
                    {
                        ry = rect.Bottom;
                    }
                    // Restore the dotted horizontal guideline with moving effect***
                    PointF[] plines2 = new PointF[12];

                    plines2[0] = new PointF(x1, ry);

                    plines2[1] = new PointF(x1, vLineYAxis1);
                    vLineYAxis1 -= itemSize;
                    plines2[2] = new PointF(x1 - itemSize, vLineYAxis1);
                    plines2[3] = new PointF(x2 + itemSize, vLineYAxis1);
                    vLineYAxis1 += itemSize;

                    plines2[4] = new PointF(x2, vLineYAxis1);

                    plines2[5] = new PointF(x2, vLineYAxis);
                    plines2[6] = new PointF(x3, vLineYAxis);
                    plines2[7] = new PointF(x3, vLineYAxis1);
                    vLineYAxis1 -= itemSize;
                    plines2[8] = new PointF(x3 - itemSize, vLineYAxis1);
                    plines2[9] = new PointF(x4 + itemSize, vLineYAxis1);
                    vLineYAxis1 += itemSize;

                    plines2[10] = new PointF(x4, vLineYAxis1);

                    plines2[11] = new PointF(x4, ry);

                    _frameVM.AddPolyline(itemSize1, penTop.Color, plines2);

                }
                // in case of single point, show the current angle at cg position
            }

            // Here ang_point becomes 10 only for Magnet and Steep; the reversed BstdLoc case does
            // not change it.
            if (!(IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint()))
            {
                int ang_point = 9;
                if (Model.RiggingTop == Rigging.A12_AF_Magnet || Model.RiggingTop == Rigging.A12_AF_Steep)
                {
                    ang_point = 10;
                }

                // Use values as defined in the worksheet
                PointF P1 = new PointF(THX[ang_point], THY[ang_point]);
                PointF P2 = new PointF(THX[0], THY[0]);
                // P3 uses hole 19, the last of the 20.
                PointF P3 = new PointF(THX[19], THY[19]);
                PointF P4 = new PointF(_cgXaxis1, 0.0f);
                PointF P5 = new PointF(_cgXaxis1, -10.0f);
                Util.LineSLineS(P1, P2, P4, P5, out double r_top);
                if (r_top > 0)
                {
                    // The crossing is stored in Model.pntCrA12 in the same way pntCrA8 is stored
                    // for the A8 chart.
                    Model.pntCrA12.X = (float)(P1.X + r_top * (P2.X - P1.X));
                    Model.pntCrA12.Y = (float)(P1.Y + r_top * (P2.Y - P1.Y));
                }
                else
                {
                    Util.LineSLineS(P3, P1, P4, P5, out r_top);
                    Model.pntCrA12.X = (float)(P3.X + r_top * (P1.X - P3.X));
                    Model.pntCrA12.Y = (float)(P3.Y + r_top * (P1.Y - P3.Y));
                }

                float dy1 = Model.pntCrA12.Y - this.TopFrameY1;

                float dx1 = (float)(dy1 * Math.Tan(ArrayMdl.Speakers[0].ActualPointingAngle));
                if (Model.RiggingTop == Rigging.A12_AF_Steep)
                { 
                    dx1 = (float)(dy1 * Math.Tan(ArrayMdl.Speakers[0].ActualPointingAngle - this.Data.A12_Angle));
                }

                // Angle for rotation
                float tmp_sin = (float)Math.Sin(ArrayMdl.Speakers[0].ActualPointingAngle - this.Data.A12_Angle);
                float tmp_cos = (float)Math.Cos(ArrayMdl.Speakers[0].ActualPointingAngle - this.Data.A12_Angle);

                float dx2 = this._cgXaxis1 - this.TopFrameX1 - dx1;


                float dy2 = dy1 / this._apa1Cos + dx2 * this._apa1Sin;

                if (Model.RiggingTop == Rigging.A12_AF_Steep)
                {
                    dy2 = dy1 / tmp_cos + dx2 * tmp_sin;
                }


                if ((ArrayMdl.Angle > -89) && (ArrayMdl.Angle < 89))
                {
                    float local_cos = (Model.RiggingTop == Rigging.A12_AF_Steep) ? tmp_cos : _apa1Cos;

                    // The diamond is placed from the right edge d + m_topframe_width and the
                    // baseline, as in the A8 chart.
                    int xc = (int)(d + m_topframe_width + dx2 * local_cos * fTopFrameScale + 0.5f);
                    int yc = (int)(e + m_topframe_height - (dy2 * fTopFrameScale) + 0.5);

                    _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), xc, yc, itemSize2);
                }
            }

            if (ShowCableWeightLegends)
            {
                Color color_cg = ColorUtility.Instance.GetDrawingColor(168, 0, 200);

                Model.GetCableConnection();

                //CableX and CableY are absolute coordinate. takes adjust angle into some accounts                    
                float xx1 = (this.XcableR - this.TopFrameX1) * this._apa1Cos - (this.YcableR - this.TopFrameY1) * this._apa1Sin;
                float yy1 = (this.XcableR - this.TopFrameX1) * this._apa1Sin + (this.YcableR - this.TopFrameY1) * this._apa1Cos;

                float xA12cg1 = iCGx + xx1 * fTopFrameScale;
                float yA12cg1 = e + m_topframe_height - (yy1 * fTopFrameScale);
                _frameVM.AddDiamond(new SolidBrush(color_cg), (int)xA12cg1, (int)yA12cg1, itemSize2);
            }
        }

        /// <summary>
        /// Draws the 906LA frame as a rectangle with one row of 18 holes and labels above it. Red
        /// labels mark holes Model.nErrHole1 and Model.nErrHole2. iHiInterval, one twenty-fifth of
        /// rect.Height, is the hole radius and the spacing unit for the label row.
        /// </summary>
        public void Draw906LA_AF(Rectangle rect, StringFormat strForm, bool bPrint)
        {
            int iHiInterval = rect.Height / 25;

            lblTopFrame.Visible = false;

            // should be the same architechture as horizon
            strForm.Alignment = StringAlignment.Center;

            // drawing top frame 4.5 tall
            var m_topframe_height = (int)(rect.Height * 4.5f / 7.0f);

            // frontHeight and backHeight play the roles of TopFrameHeight and TopFrameDepth in the
            // A8 and A12 charts.
            var frontHeight = 0.052f;
            var backHeight = 0.655f;

            // under extrapolation condition (big gap above extframe camera angle), number will not fit
            var fTopFrameScale = m_topframe_height / frontHeight;

            // do the scaling
            var m_topframe_width = (int)(backHeight * fTopFrameScale);
            // Example: for a 600×350 rect the height is 225, the scale is about 4326.9 and the
            // width about 2834, which overflows. The width then becomes 540, the scale 540 / 0.655
            // ≈ 824.4 and the height (int)(0.052 × 824.4) = 42.
            if (m_topframe_width > rect.Width)
            {
                m_topframe_width = (int)(rect.Width * 0.9);
                fTopFrameScale = m_topframe_width / backHeight;
                m_topframe_height = (int)(frontHeight * fTopFrameScale);
            }

            var d = (rect.Width - m_topframe_width) / 2 + rect.X;

            // center the top frame
            var e = (rect.Height / 3) + rect.Y;
            // e is a third of rect.Height down, and hiHorLine puts the labels 4 * iHiInterval
            // above it. With rect.Height 350, iHiInterval is 14, e is rect.Y + 116 and the labels
            // sit at rect.Y + 60.
            if (bPrint)
            {
                e = e + 5;
            }

            int nNumHole = 18; // number of holes on top frame

            float hiHorLine = e - 4 * iHiInterval;

            // Rigging points of Hole numbers
            int nFront, nRear;

            nFront = Model.FrontRigPoint - 1;
            nRear = Model.RearRigPoint - 1;

            // With ExtBarLocation 1 the display point maps to a reversed index: nNumHole minus the
            // point, so point 1 becomes hole 17.
            if (Model.ExtBarLocation == 1)
            {
                // maps from listbox display to hole index
                nFront = nNumHole - Model.FrontRigPoint;
                nRear = nNumHole - Model.RearRigPoint;
            }

            // This value is the diamond size, 1.5 hundredths of the scale, rounded; scale 824.4
            // gives 12.
            int xnExtBarShift = (int)(fTopFrameScale / 100 * 1.5 + 0.5);

            int x;
            int y;
            using (var penXAxis = new Pen(GetBlackColor(true)))
            {
                // The frame and the small rectangle use GetBlackColor(true), so they are black on
                // screen as well as in print.
                penXAxis.Width = 12;
                _frameVM.DrawRectangle(12, penXAxis, rect.Width - d - m_topframe_width + rect.Location.X, e + rect.Location.Y, m_topframe_width, m_topframe_height);

                // A small rectangle, 0.062 by 0.047 frame units, hangs below the frame's bottom
                // edge. Its left side is 0.0772 or 0.2663 frame units left of rect.Width − d,
                // depending on bRevTopFrNo; at scale 824.4 that is about 51×39 px at 64 or 220 px.
                if (bRevTopFrNo)
                {
                    _frameVM.DrawRectangle(12, penXAxis, rect.Width - d - 0.0772f * fTopFrameScale, e + rect.Location.Y + m_topframe_height, 0.062f * fTopFrameScale, 0.047f * fTopFrameScale);
                }
                else
                {
                    _frameVM.DrawRectangle(12, penXAxis, rect.Width - d - 0.2663f * fTopFrameScale, e + rect.Location.Y + m_topframe_height, 0.062f * fTopFrameScale, 0.047f * fTopFrameScale);
                }

                using (var fnt = new Font("Arial", 7f, FontStyle.Regular))
                {
                    // The hole row is 0.0205 frame units below e. Holes step leftward from
                    // rect.Width − d, the first at 0.0215 and then every 0.036; at scale 824.4
                    // hole 0 sits about 17.7 px in and hole 17 about 522 px in.
                    y = (int)(e + 0.0205f * fTopFrameScale) + rect.Location.Y;
                    for (int i = 0; i < nNumHole; i++)
                    {
                        x = (int)(rect.Width - d - (0.0215f + 0.036f * i) * fTopFrameScale)+ rect.Location.X;
                         _frameVM.FillEllipse(GetBlackBrush(true),
                                           new RectangleF(x - iHiInterval, y - iHiInterval, 2 * iHiInterval, 2 * iHiInterval));
                        
                        // bRevTopFrNo flips the numbering: index i is labelled i + 1 when it is
                        // set, otherwise 18 − i. The red check compares the 0-based i with
                        // nErrHole1 and nErrHole2 in both cases.
                        if (bRevTopFrNo)
                        {
                            if (i == Model.nErrHole1 || i == Model.nErrHole2)
                            {
                                _frameVM.DrawString((i + 1).ToString(), fnt, ColorUtility.Instance.GetDrawingBrush("RedColor"), x, hiHorLine, strForm);
                            }
                            else
                            {
                                _frameVM.DrawString((i + 1).ToString(), fnt, GetBlackBrush(true), x, hiHorLine, strForm);
                            }
                        }
                        else
                        {
                            if (i == Model.nErrHole1 || i == Model.nErrHole2)
                            {
                                _frameVM.DrawString((nNumHole - i).ToString(), fnt, ColorUtility.Instance.GetDrawingBrush("RedColor"), x, hiHorLine, strForm);
                            }
                            else
                            {
                                _frameVM.DrawString((nNumHole - i).ToString(), fnt, GetBlackBrush(true), x, hiHorLine, strForm);
                            }
                        }
                        if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                        {
                            if (i == nFront)
                            {
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), x, y, xnExtBarShift);
                            }
                            // The rear diamond is skipped when RiggingBot is C906LA_56_TELEDRIFT.
                            if (i == nRear && Model.RiggingBot != Rigging.C906LA_56_TELEDRIFT)
                            {
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), x, y, xnExtBarShift);
                            }
                        }
                    }
                }// end using brush 
            } //end pen

            // Draw the cg point.
            if (this.ShowCableWeightLegends)
            {
                Color color_cg = ColorUtility.Instance.GetDrawingColor(168, 0, 200);

                Model.GetCableConnection();

                //CableX and CableY are absolute coordinate. takes adjust angle into some accounts                    
                float xx1 = (this.XcableR - this.TopFrameX1) * this._apa1Cos - (this.YcableR - this.TopFrameY1) * this._apa1Sin;
                float yy1 = (this.XcableR - this.TopFrameX1) * this._apa1Sin + (this.YcableR - this.TopFrameY1) * this._apa1Cos;

                // The cable marker uses the same rotation as the A8 chart but is placed from
                // rect.Width − d plus rect.Location.X, and from the frame bottom.
                float x3 = rect.Width - d + xx1 * fTopFrameScale + rect.Location.X;
                float y3 = e + m_topframe_height - yy1 * fTopFrameScale + rect.Location.Y;
                _frameVM.AddDiamond(new SolidBrush(color_cg), (int)x3, (int)y3, xnExtBarShift);
            }

            //Dual point? Or downtilt has an error.
            if ((IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint()))
            {
                // skip the rest and return
                return;
            }

            // Only single-point mode reaches this section. rx is the horizontal distance from the
            // reference hole (THX[0] when bRevTopFrNo is set, else THX[17]) to _cgXaxis1, divided
            // by the cosine of ArrayMdl.RadAngle(), minus the first hole's 0.0215 offset. Example:
            // distance 0.3 at angle 0 gives 0.2785.
            float offset;
            float rx;

            if (bRevTopFrNo)
            {
                rx = (float)((_cgXaxis1 - THX[0]) / Math.Cos(ArrayMdl.RadAngle()) - 0.0215f);
            }
            else
            {
                rx = (float)((_cgXaxis1 - THX[17]) / Math.Cos(ArrayMdl.RadAngle()) - 0.0215f);
            }

            // cg in absolution X-postion
            offset = rx;

            // The diamond is drawn on the hole row y only when x lies strictly inside rect
            // horizontally. Its size is 1.5 * iHiInterval rounded, so 14 gives 21.
            x = (int)(rect.Width - d + offset * fTopFrameScale) + rect.Location.X;

            int red_ = (int)(iHiInterval * 1.5 + 0.5);
            if (x > rect.Location.X)
            {
                if (x < (rect.Location.X + rect.Width))
                {
                    _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (int)x, (int)y, red_);
                }
            }

        }

        /// <summary>
        /// Matches Draw906LA_AF for the 910LA frame, which is 0.082 by 0.808 frame units. Its holes
        /// step 0.045 from 0.02175, and the rectangle under the frame is 0.066 by 0.072, placed at
        /// 0.0782 or 0.3064.
        /// </summary>
        public void Draw910LA_AF(Rectangle rect, StringFormat strForm, bool bPrint)
        {
            int iHiInterval = rect.Height / 25;

            lblTopFrame.Visible = false;

            // should be the same architechture as horizon
            strForm.Alignment = StringAlignment.Center;

            // drawing top frame 4.5 tall
            var m_topframe_height = (int)(rect.Height * 4.5f / 7.0f);

            var frontHeight = 0.082f;
            var backHeight = 0.808f;

            // under extrapolation condition (big gap above extframe camera angle), number will not fit
            var fTopFrameScale = m_topframe_height / frontHeight;

            // do the scaling
            var m_topframe_width = (int)(backHeight * fTopFrameScale);
            // Example: for a 600×350 rect the scale is 225 / 0.082 ≈ 2743.9 and the width about
            // 2217, which overflows. The width then becomes 540, the scale about 668.3 and the
            // height (int)(0.082 × 668.3) = 54.
            if (m_topframe_width > rect.Width)
            {
                m_topframe_width = (int)(rect.Width * 0.9);
                fTopFrameScale = m_topframe_width / backHeight;
                m_topframe_height = (int)(frontHeight * fTopFrameScale);
            }

            var d = (rect.Width - m_topframe_width) / 2 + rect.X;

            // center the top frame
            var e = (rect.Height / 3) + rect.Y;
            if (bPrint)
            {
                e = e + 5;
            }

            int nNumHole = 18; // 910LA, number of holes on top frame

            float hiHorLine = e - 4 * iHiInterval;

            // Rigging points of Hole numbers
            int nFront, nRear;

            nFront = Model.FrontRigPoint - 1;
            nRear = Model.RearRigPoint - 1;

            // This maps the rig point to a hole index the same way as Draw906LA_AF.
            if (Model.ExtBarLocation == 1)
            {
                // maps from listbox display to hole index
                nFront = nNumHole - Model.FrontRigPoint;
                nRear = nNumHole - Model.RearRigPoint;
            }

            int xnExtBarShift = (int)(fTopFrameScale / 100 * 1.5 + 0.5);

            int x;
            int y;
            using (var penXAxis = new Pen(GetBlackColor(true)))
            {
                penXAxis.Width = 12;
                _frameVM.DrawRectangle(12, penXAxis, rect.Width - d - m_topframe_width + rect.Location.X, e + rect.Location.Y, m_topframe_width, m_topframe_height);

                if (bRevTopFrNo)
                {
                    _frameVM.DrawRectangle(12, penXAxis, rect.Width - d - 0.0782f * fTopFrameScale, e + rect.Location.Y + m_topframe_height, 0.066f * fTopFrameScale, 0.072f * fTopFrameScale);
                }
                else
                {
                    _frameVM.DrawRectangle(12, penXAxis, rect.Width - d - 0.3064f * fTopFrameScale, e + rect.Location.Y + m_topframe_height, 0.066f * fTopFrameScale, 0.072f * fTopFrameScale);
                }

                using (var fnt = new Font("Arial", 7f, FontStyle.Regular))
                {
                    y = (int)(e + 0.0205f * fTopFrameScale) + rect.Location.Y;
                    for (int i = 0; i < nNumHole; i++)
                    {
                        // At scale 668.3 the holes are about 30.1 px apart, with hole 0 about 14.5
                        // px left of rect.Width − d.
                        x = (int)(rect.Width - d - (0.02175f + 0.045f * i) * fTopFrameScale) + rect.Location.X;
                        _frameVM.FillEllipse(GetBlackBrush(true),
                                          new RectangleF(x - iHiInterval, y - iHiInterval, 2 * iHiInterval, 2 * iHiInterval));
                        
                        // Labels and red error holes work as in Draw906LA_AF: i + 1 when
                        // bRevTopFrNo is set, otherwise 18 − i.
                        if (bRevTopFrNo)
                        {
                            if (i == Model.nErrHole1 || i == Model.nErrHole2)
                            {
                                _frameVM.DrawString((i + 1).ToString(), fnt, ColorUtility.Instance.GetDrawingBrush("RedColor"), x, hiHorLine, strForm);
                            }
                            else
                            {
                                _frameVM.DrawString((i + 1).ToString(), fnt, GetBlackBrush(true), x, hiHorLine, strForm);
                            }
                        }
                        else
                        {
                            if (i == Model.nErrHole1 || i == Model.nErrHole2)
                            {
                                _frameVM.DrawString((nNumHole - i).ToString(), fnt, ColorUtility.Instance.GetDrawingBrush("RedColor"), x, hiHorLine, strForm);
                            }
                            else
                            {
                                _frameVM.DrawString((nNumHole - i).ToString(), fnt, GetBlackBrush(true), x, hiHorLine, strForm);
                            }
                        }
                        if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                        {
                            if (i == nFront)
                            {
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), x, y, xnExtBarShift);
                            }
                            // The rear diamond exclusion uses the same C906LA_56_TELEDRIFT value
                            // as the 906LA chart.
                            if (i == nRear && Model.RiggingBot != Rigging.C906LA_56_TELEDRIFT)
                            {
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), x, y, xnExtBarShift);
                            }
                        }
                    }
                }// end using brush 
            } //end pen

            // Draw the cg point.
            if (this.ShowCableWeightLegends)
            {
                Color color_cg = ColorUtility.Instance.GetDrawingColor(168, 0, 200);

                Model.GetCableConnection();

                //CableX and CableY are absolute coordinate. takes adjust angle into some accounts                    
                float xx1 = (this.XcableR - this.TopFrameX1) * this._apa1Cos - (this.YcableR - this.TopFrameY1) * this._apa1Sin;
                float yy1 = (this.XcableR - this.TopFrameX1) * this._apa1Sin + (this.YcableR - this.TopFrameY1) * this._apa1Cos;

                float x3 = rect.Width - d + xx1 * fTopFrameScale + rect.Location.X;
                float y3 = e + m_topframe_height - yy1 * fTopFrameScale + rect.Location.Y;
                _frameVM.AddDiamond(new SolidBrush(color_cg), (int)x3, (int)y3, xnExtBarShift);
            }

            //Dual point? Or downtilt has an error.
            if ((IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint()))
            {                
                // skip the rest and return
                return;
            }

            float offset;
            float rx;

            if (bRevTopFrNo)
            {
                // The first-hole offset subtracted here is 0.02175, matching this frame's hole
                // row.
                rx = (float)((_cgXaxis1 - THX[0]) / Math.Cos(ArrayMdl.RadAngle()) - 0.02175f);
            }
            else
            {
                rx = (float)((_cgXaxis1 - THX[17]) / Math.Cos(ArrayMdl.RadAngle()) - 0.02175f);
            }

            // cg in absolution X-postion
            offset = rx;

            x = (int)(rect.Width - d + offset * fTopFrameScale) + rect.Location.X;

            int red_ = (int)(iHiInterval * 1.5 + 0.5);
            // The marker is drawn only when x falls strictly between rect's left and right edges.
            if (x > rect.Location.X)
            {
                if (x < (rect.Location.X + rect.Width))
                {
                    _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (int)x, (int)y, red_);
                }
            }

        }

        #endregion New top frame drawing functions
    }

    #endregion
}
