/*
 * Draws a scaled top-view chart of a frame bar into _frameVM: the bar body, its chamfered cap, a
 * labelled row of holes and, depending on Model.RiggingTop and Model.ExtBarLocation, an extension
 * bar on one side with its own holes and cross marks. All sizes come from one scale factor derived
 * from the target rectangle's height, so the whole figure grows and shrinks with rect. Holes whose
 * zero-based index matches Model.nErrHole1 or nErrHole2 get red labels. Blue diamonds mark either
 * a position computed from _cgXaxis1 and the array angle, or the configured front and rear rig
 * holes. A purple diamond can be added at the last hole drawn.
 */
using System;
using System.Drawing;

using LACModel;
using LACUtilities;

namespace ELRITRA
{
    public partial class ConfigVM
    {
        /// <summary>
        /// Draws the frame chart into rect, painting in print colours when bPrint is set; the
        /// caller's strForm is changed to centred alignment and left that way, so every label is
        /// centred on its hole's x.
        /// </summary>
        private void DrawV20_AF_T_N(Rectangle rect, StringFormat strForm, bool bPrint)
        {
            strForm.Alignment = StringAlignment.Center;

            float dCenterY;
            float nBarWidth;
            // The bar occupies 55% of the rectangle height on screen and 50% when printing,
            // starting at 40% of the height (dCenterY), so it ends at 95% or 90%.
            float nBarHeight = rect.Height * 0.55f;
            if (bPrint)
            {
                nBarHeight = rect.Height * 0.5f;
            }
            // nBarPos is the scale unit: the bar plus cap is 0.159 units tall, and every later
            // size written as a fraction times nBarPos is proportional to it. Example: rect.Height
            // 200 on screen gives nBarHeight 110, nBarPos about 691.8 and nBarWidth about 351.4.
            float nBarPos = nBarHeight / 0.159f;

            nBarWidth = 0.508f * nBarPos;
            // Centres the bar horizontally in rect before any extension shift is applied.
            float fBarXPos = (rect.Width - nBarWidth) / 2f + rect.X;
            float dExtBarW;
            // Extension length shrinks by 0.0762 units per step of ExtBarPos: ExtBarPos 1 gives
            // 0.403 units (about 278.8 px at nBarPos 691.8) and ExtBarPos 5 gives 0.0982 units
            // (about 67.9 px).
            dExtBarW = (0.403f - (Model.ExtBarPos - 1) * 0.0762f) * nBarPos;

            // For these riggings the extension is drawn to the left of the bar, so the bar moves
            // right by half the extension width to keep bar and extension centred together.
            if (Model.RiggingTop == Rigging.v3_V1_T_B || Model.RiggingTop == Rigging.v4_V20_T_B ||
                (Model.RiggingTop == Rigging.v4_V20_AF_T_F2 && Model.ExtBarLocation == 0))
            {
                fBarXPos += dExtBarW / 2f;
            }
            else if (Model.RiggingTop == Rigging.v3_V1_T_N ||
                Model.RiggingTop == Rigging.v3_V1_T_N2 || (Model.RiggingTop == Rigging.v4_V20_AF_T_F2 && Model.ExtBarLocation == 1))
            {
                fBarXPos -= dExtBarW / 2f;
            }

            dCenterY = 0.4f * rect.Height + rect.Y;

            // rect.Height is an int, so Height / 4 is integer division: a height of 200 puts
            // labels at rect.Y + 48, and 203 gives the same result.
            float dTextYPos = rect.Height / 4 - 2 + rect.Y;

            // Hole radius is 1% of the scale unit; the sizes below round it by adding 0.5 before
            // the int cast.
            float fFigDia = nBarPos / 100f;

            // With fFigDia 6.918: line width 3, diamond size 10, cross half-length 3.
            int nThickLine = (int)(fFigDia / 2f + 0.5);
            int nDiamHole = (int)((float)(fFigDia) * 1.5 + 0.5);
            int nDiamHole2 = (int)(fFigDia / 2f);
            // Keeps cross marks at least 2 px per arm when the chart is small.
            if (nDiamHole2 < 2)
                nDiamHole2 = 2;

            float xTmp = 0f;
            float yTmp = 0f;
            using (Pen penBlk = new Pen(GetBlackBrush(bPrint)))
            {
                penBlk.Width = (float)nThickLine;

                // HEIGHT2 is the cap height; the body rectangle starts below the cap and its
                // height is reduced by the same amount, so its bottom stays at dCenterY +
                // nBarHeight.
                float HEIGHT2 = 0.0572f * nBarPos;
                _frameVM.DrawRectangle(nThickLine, penBlk, fBarXPos, dCenterY + HEIGHT2, nBarWidth, nBarHeight - HEIGHT2);
                PointF[] ptaTranslate = new PointF[6];

                // The cap is a six-point polyline inset 0.006 units from the bar's left side,
                // rising from the body top to dCenterY with a 45-degree chamfer of fChamferDim at
                // each upper corner; the 1 px subtraction pulls its right side in.
                float fChamferDim = 0.013f * nBarPos;
                float fTopLeftX = fBarXPos + 0.006f * nBarPos;
                float fTopWidth = 0.495f * nBarPos;
                ptaTranslate[0] = new PointF(fTopLeftX, dCenterY + HEIGHT2);
                ptaTranslate[1] = new PointF(fTopLeftX, dCenterY + fChamferDim);
                ptaTranslate[2] = new PointF(fTopLeftX + fChamferDim, dCenterY);
                ptaTranslate[3] = new PointF(fTopLeftX + fTopWidth - fChamferDim -1f, dCenterY);
                ptaTranslate[4] = new PointF(fTopLeftX + fTopWidth - 1f, dCenterY + fChamferDim);
                ptaTranslate[5] = new PointF(fTopLeftX + fTopWidth - 1f, dCenterY + HEIGHT2);

                _frameVM.AddPolyline(nThickLine, GetBlackColor(bPrint), ptaTranslate);

                // Hole indexes for rig diamonds in the 11-hole loop; -1 matches no index and
                // leaves that marker off. For the right-side extension riggings the row is
                // labelled 4 to 14, so RearRigPoint - 4 converts a label into a loop index.
                int nRigArr1 = -1, nRigArr2 = -1;
                if (Model.RiggingTop == Rigging.v3_V1_T_A || Model.RiggingTop == Rigging.v3_V1_T_B || Model.RiggingTop == Rigging.v4_V20_T_B ||
                    (Model.RiggingTop == Rigging.v4_V20_AF_T_F2 && Model.ExtBarLocation == 0))
                {
                    nRigArr1 = Model.FrontRigPoint - 1;
                }
                if (Model.RiggingTop == Rigging.v3_V1_T_A)
                {
                    nRigArr2 = Model.RearRigPoint - 1;
                }
                else if (Model.RiggingTop == Rigging.v3_V1_T_N ||
                    Model.RiggingTop == Rigging.v3_V1_T_N2 || (Model.RiggingTop == Rigging.v4_V20_AF_T_F2 && Model.ExtBarLocation == 1))
                {
                    nRigArr2 = Model.RearRigPoint - 4;
                }
                                
                using (Font frnt1 = new Font("Arial", 7F, FontStyle.Bold))
                {
                    // All eleven main holes share this y, taken from the first entry of
                    // Data.FrameChartTopHolesY.
                    float dYPos = dCenterY + Data.FrameChartTopHolesY[0] * nBarPos;

                    int nX2 = 0, nY2 = 0;

                    int ni;
                    float cxTemp;

                    // Integer copy of the extension shift used for hole x positions;
                    // (int)(dExtBarW) / 2 truncates twice, so it can differ slightly from the
                    // float shift applied to fBarXPos.
                    int nBarX = rect.X;
                    if (Model.RiggingTop == Rigging.v3_V1_T_B || Model.RiggingTop == Rigging.v4_V20_T_B ||
                        (Model.RiggingTop == Rigging.v4_V20_AF_T_F2 && Model.ExtBarLocation == 0))
                    {
                        nBarX += (int)(dExtBarW) / 2;
                    }
                    else if (Model.RiggingTop == Rigging.v3_V1_T_N ||
                        Model.RiggingTop == Rigging.v3_V1_T_N2 || (Model.RiggingTop == Rigging.v4_V20_AF_T_F2 && Model.ExtBarLocation == 1))
                    {
                        nBarX -= (int)(dExtBarW) / 2;
                    }
                    
                    // Each pass draws one main hole, its label, and possibly a diamond.
                    for (ni = 0; ni < 11; ni++)
                    {
                        // (rect.Width + nBarWidth) / 2 + rect.X is the unshifted bar's right edge,
                        // so Data.FrameChartTopHolesX holds each hole's offset from that edge in
                        // scale units.
                        cxTemp = (rect.Width + nBarWidth) / 2f + Data.FrameChartTopHolesX[ni] * nBarPos + nBarX;
                        nX2 = (int)(cxTemp + 0.5);
                        nY2 = (int)(dYPos + 0.5);
                        _frameVM.AddFilledEllipse(GetBlackBrush(bPrint), new RectangleF((float)nX2 - fFigDia, (float)nY2 - fFigDia, 2 * fFigDia, 2 * fFigDia));
                        // Moves only the label and later diamond x of the last two holes, 1 px and
                        // 2 px to the left; the circle is already drawn at the unadjusted point.
                        if (ni == 9)
                        {
                            nX2 -= 1;
                        }
                        else if (ni == 10)
                        {
                            nX2 -= 2;
                        }

                        // For right-side extension riggings the row is numbered 4 to 14 and only
                        // indexes above 2 (labels 7 and up) can turn red; otherwise it is numbered
                        // 1 to 11 and any index matching an error hole turns red.
                        if (Model.RiggingTop == Rigging.v3_V1_T_N ||
                            Model.RiggingTop == Rigging.v3_V1_T_N2 || (Model.RiggingTop == Rigging.v4_V20_AF_T_F2 && Model.ExtBarLocation == 1))
                        {
                            if (ni > 2 && (ni == Model.nErrHole1 || ni == Model.nErrHole2))
                            {

                               _frameVM.DrawString((ni + 4).ToString(), frnt1,
                                   ColorUtility.Instance.GetDrawingBrush("RedColor"), (float)nX2, dTextYPos, strForm);
                            }
                            else
                            {
                                _frameVM.DrawString((ni + 4).ToString(), frnt1, GetBlackBrush(bPrint), (float)nX2, dTextYPos, strForm);
                            }
                        }
                        else
                        {
                            if (ni == Model.nErrHole1 || ni == Model.nErrHole2)
                            {
                                _frameVM.DrawString((ni + 1).ToString(), frnt1,
                                    ColorUtility.Instance.GetDrawingBrush("RedColor"), (float)nX2, dTextYPos, strForm);
                            }
                            else
                            {
                                _frameVM.DrawString((ni + 1).ToString(), frnt1, GetBlackBrush(bPrint), (float)nX2, dTextYPos, strForm);
                            }
                            
                        }
                        

                        // Without dual or quad suspension the blue diamond marks a point computed
                        // from _cgXaxis1 rather than a rig hole; its position does not depend on
                        // ni.
                        if (!(IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint()))
                        {
                            // The angle limit keeps Math.Cos away from zero and Math.Tan bounded.
                            if (ArrayMdl.Angle > -89 && ArrayMdl.Angle < 89)
                            {
                                // Scale-unit offset from the bar's right edge: _cgXaxis1 /
                                // cos(angle) - 0.01 + 0.14 * tan(angle); at angle 0 this is
                                // _cgXaxis1 - 0.01. It is placed in the same frame as the holes,
                                // with y truncated rather than rounded.
                                float ntemp = (float)(_cgXaxis1 / Math.Cos(ArrayMdl.RadAngle()) - 0.01f + 0.14 * Math.Tan(ArrayMdl.RadAngle()));
                                nX2 = (int)((rect.Width + nBarWidth) / 2f + ntemp * nBarPos + nBarX);
                                nY2 = (int)(dYPos);
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)nX2, (float)nY2, nDiamHole);
                            }
                        }
                        else if (ni == nRigArr1 || ni == nRigArr2)
                        {
                            _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)nX2, (float)nY2, nDiamHole);
                        }

                        // Remembers the unrounded centre of the latest hole for the purple legend
                        // diamond drawn after all holes.
                        xTmp = cxTemp;
                        yTmp = dYPos;
                    }
                    // Right-side extension: it starts at the bar's right edge and runs dExtBarW
                    // further right, with holes labelled 3, 2, 1 at its far end.
                    if (Model.RiggingTop == Rigging.v3_V1_T_N ||
                        Model.RiggingTop == Rigging.v3_V1_T_N2 || (Model.RiggingTop == Rigging.v4_V20_AF_T_F2 && Model.ExtBarLocation == 1))
                    {
                        float dTemp, dTemp2;
                        PointF[] ptaTranslateHorzExt = new PointF[4];
                        // Recomputes the same length as before from the current ExtBarPos.
                        dExtBarW = (0.403f - (Model.ExtBarPos - 1) * 0.0762f) * nBarPos;
                        float fExtXRight = fBarXPos + nBarWidth;
                        float fExtXLeft = fExtXRight + dExtBarW;
                        // The extension sits 2 px inside the body vertically: top 2 px below the
                        // cap, bottom 2 px above the bar's bottom (dCenterY + nBarHeight - 2).
                        float fExtYTop = dCenterY + HEIGHT2 + 2;
                        float fExtYBot = fExtYTop + nBarHeight - HEIGHT2 - 4;

                        // Four points tracing top, far end and bottom of the extension, starting
                        // and ending at the bar's edge.
                        ptaTranslateHorzExt[0] = new PointF(fExtXRight, fExtYTop);
                        ptaTranslateHorzExt[1] = new PointF(fExtXLeft, fExtYTop);
                        ptaTranslateHorzExt[2] = new PointF(fExtXLeft, fExtYBot);
                        ptaTranslateHorzExt[3] = new PointF(fExtXRight, fExtYBot);

                        _frameVM.AddPolyline(nThickLine, penBlk.Color, ptaTranslateHorzExt);

                        // At ExtBarPos 5 a short 0.0762-unit box is also drawn on the bar's
                        // opposite (left) side, with a cross 0.0254 units inside its outer end at
                        // mid-height.
                        if (Model.ExtBarPos == 5) // align the ext bar to furthest out column
                        {
                            float fOuterXLeft = fBarXPos - 0.0762f * nBarPos;
                            ptaTranslateHorzExt[0] = new PointF(fBarXPos, fExtYTop);
                            ptaTranslateHorzExt[1] = new PointF(fOuterXLeft, fExtYTop);
                            ptaTranslateHorzExt[2] = new PointF(fOuterXLeft, fExtYBot);
                            ptaTranslateHorzExt[3] = new PointF(fBarXPos, fExtYBot);

                            _frameVM.AddPolyline(nThickLine, penBlk.Color, ptaTranslateHorzExt);

                            dTemp = fOuterXLeft + 0.0254f * nBarPos;
                            dTemp2 = (fExtYTop + fExtYBot) / 2;
                            _frameVM.DrawLine(nThickLine, penBlk, dTemp, dTemp2 - nDiamHole2, dTemp, dTemp2 + nDiamHole2);
                            _frameVM.DrawLine(nThickLine, penBlk, dTemp - nDiamHole2, dTemp2, dTemp + nDiamHole2, dTemp2);
                        }

                        ptaTranslateHorzExt = new PointF[8];

                        // Eight-point end cap straddling the extension's far end: it starts
                        // fExtNotchW inside the end, rises to dCenterY level with the bar cap,
                        // reaches fExtNotchD past the end, and comes back along the bottom to the
                        // end, with chamfers on three corners.
                        float fExtNotchW = 0.089f * nBarPos;
                        float fExtNotchD = 0.083f * nBarPos;
                        ptaTranslateHorzExt[0] = new PointF(fExtXLeft - fExtNotchW, fExtYTop);
                        ptaTranslateHorzExt[1] = new PointF(fExtXLeft - fExtNotchW, dCenterY + fChamferDim);
                        ptaTranslateHorzExt[2] = new PointF(fExtXLeft - fExtNotchW + fChamferDim, dCenterY);
                        ptaTranslateHorzExt[3] = new PointF(fExtXLeft + fExtNotchD - fChamferDim, dCenterY);
                        ptaTranslateHorzExt[4] = new PointF(fExtXLeft + fExtNotchD, dCenterY + fChamferDim);
                        ptaTranslateHorzExt[5] = new PointF(fExtXLeft + fExtNotchD, fExtYBot - fChamferDim);
                        ptaTranslateHorzExt[6] = new PointF(fExtXLeft + fExtNotchD - fChamferDim, fExtYBot);
                        ptaTranslateHorzExt[7] = new PointF(fExtXLeft, fExtYBot);

                        _frameVM.AddPolyline(nThickLine, penBlk.Color, ptaTranslateHorzExt);

                        // Holes 3, 2 and 1 step outward by 0.0508 units from 0.054 units inside
                        // the far end, so hole 1 sits about 0.0476 units beyond the end, over the
                        // end cap. Labels use the unrounded x.
                        dTemp = 0.054f * nBarPos;

                        cxTemp = fExtXLeft - dTemp;
                        dYPos = dCenterY + Data.FrameChartTopHolesY[1] * nBarPos;
                        nX2 = (int)(cxTemp + 0.5f);
                        nY2 = (int)(dYPos + 0.5f);
                        _frameVM.FillEllipse(GetBlackBrush(bPrint), new RectangleF((float)nX2 - fFigDia, (float)nY2 - fFigDia, 2 * fFigDia, 2 * fFigDia));
                        // Error holes are zero-based, so nErrHole1 of 2 reddens label 3.
                        if (Model.nErrHole1 == 2) // "3"
                            _frameVM.DrawString("3", frnt1,
                                ColorUtility.Instance.GetDrawingBrush("RedColor"), cxTemp, dTextYPos, strForm);
                        else
                            _frameVM.DrawString("3", frnt1, GetBlackBrush(bPrint), cxTemp, dTextYPos, strForm);

                        // On the extension, rig diamonds are drawn only with dual or quad
                        // suspension, on the hole whose label equals FrontRigPoint.
                        if (Model.FrontRigPoint == 3)
                        {
                            if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                            {
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)nX2, (float)nY2, nDiamHole);
                            }
                        }

                        cxTemp += 0.0508f * nBarPos;
                        nX2 = (int)(cxTemp + 0.5f);
                        _frameVM.FillEllipse(GetBlackBrush(bPrint), new RectangleF((float)nX2 - fFigDia, (float)nY2 - fFigDia, 2 * fFigDia, 2 * fFigDia));

                        if (Model.nErrHole1 == 1) // "2"
                            _frameVM.DrawString("2", frnt1,
                                ColorUtility.Instance.GetDrawingBrush("RedColor"), cxTemp, dTextYPos, strForm);
                        else
                            _frameVM.DrawString("2", frnt1,
                                GetBlackBrush(bPrint), cxTemp, dTextYPos, strForm);

                        if (Model.FrontRigPoint == 2)
                        {
                            if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                            {
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)nX2, (float)nY2, nDiamHole);
                            }
                        }

                        cxTemp += 0.0508f * nBarPos;
                        nX2 = (int)(cxTemp + 0.5f);
                        _frameVM.FillEllipse(GetBlackBrush(bPrint), new RectangleF((float)nX2 - fFigDia, (float)nY2 - fFigDia, 2 * fFigDia, 2 * fFigDia));

                        if (Model.nErrHole1 == 0) // "1"
                            _frameVM.DrawString("1", frnt1,
                                ColorUtility.Instance.GetDrawingBrush("RedColor"), cxTemp, dTextYPos, strForm);
                        else
                            _frameVM.DrawString("1", frnt1,
                                GetBlackBrush(bPrint), cxTemp, dTextYPos, strForm);

                        if (Model.FrontRigPoint == 1)
                        {
                            if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                            {
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)nX2, (float)nY2, nDiamHole);
                            }
                        }

                        // An unlabelled hole 0.0635 units below hole 1, at the same x.
                        dYPos += 0.0635f * nBarPos;
                        nY2 = (int)(dYPos + 0.5f);
                        _frameVM.FillEllipse(GetBlackBrush(bPrint), new RectangleF((float)nX2 - fFigDia, (float)nY2 - fFigDia,
                                            2 * fFigDia, 2 * fFigDia));

                        // Cross marks sit 0.041 units above the extension bottom; three are on the
                        // bar at 0.025, 0.254 and 0.483 units in from its right edge.
                        dTemp2 = fExtYBot - 0.041f * nBarPos;
                        dTemp = fBarXPos + nBarWidth - 0.254f * nBarPos;
                        _frameVM.DrawLine(nThickLine, penBlk, dTemp, dTemp2 - nDiamHole2, dTemp, dTemp2 + nDiamHole2);
                        _frameVM.DrawLine(nThickLine, penBlk, dTemp - nDiamHole2, dTemp2, dTemp + nDiamHole2, dTemp2);

                        dTemp = fBarXPos + nBarWidth - 0.025f * nBarPos;
                        _frameVM.DrawLine(nThickLine, penBlk, dTemp, dTemp2 - nDiamHole2, dTemp, dTemp2 + nDiamHole2);
                        _frameVM.DrawLine(nThickLine, penBlk, dTemp - nDiamHole2, dTemp2, dTemp + nDiamHole2, dTemp2);

                        dTemp = fBarXPos + nBarWidth - 0.483f * nBarPos;
                        _frameVM.DrawLine(nThickLine, penBlk, dTemp, dTemp2 - nDiamHole2, dTemp, dTemp2 + nDiamHole2);
                        _frameVM.DrawLine(nThickLine, penBlk, dTemp - nDiamHole2, dTemp2, dTemp + nDiamHole2, dTemp2);

                        // Extension crosses start 0.124 units inside the far end and step 0.076
                        // units back toward the bar, 5 - ExtBarPos of them; ExtBarPos 2 gives
                        // three, at 0.124, 0.200 and 0.276 units, all within the 0.3268-unit
                        // extension. ExtBarPos 5 or more draws none.
                        if (Model.ExtBarPos < 5)
                        {
                            dTemp = fExtXLeft - 0.124f * nBarPos;
                            int nCnt = 5 - Model.ExtBarPos;
                            for (ni = 0; ni < nCnt; ni++)
                            {
                                _frameVM.DrawLine(nThickLine, penBlk, dTemp, dTemp2 - nDiamHole2, dTemp, dTemp2 + nDiamHole2);
                                _frameVM.DrawLine(nThickLine, penBlk, dTemp - nDiamHole2, dTemp2, dTemp + nDiamHole2, dTemp2);
                                dTemp -= 0.076f * nBarPos;
                            }
                        }
                    }
                    else if (Model.RiggingTop == Rigging.v3_V1_T_B || Model.RiggingTop == Rigging.v4_V20_T_B ||
                        (Model.RiggingTop == Rigging.v4_V20_AF_T_F2 && Model.ExtBarLocation == 0))
                    {
                        float dTemp, dTemp2;
                        PointF[] ptaTranslateHorzExt = new PointF[4];
                        dExtBarW = (0.403f - (Model.ExtBarPos - 1) * 0.0762f) * nBarPos;
                        float fExtXRight = fBarXPos;
                        float fExtXLeft = fExtXRight - dExtBarW;
                        float fExtYTop = dCenterY + HEIGHT2 + 2;
                        float fExtYBot = fExtYTop + nBarHeight - HEIGHT2 - 4;

                        ptaTranslateHorzExt[0] = new PointF(fExtXRight, fExtYTop);
                        ptaTranslateHorzExt[1] = new PointF(fExtXLeft, fExtYTop);
                        ptaTranslateHorzExt[2] = new PointF(fExtXLeft, fExtYBot);
                        ptaTranslateHorzExt[3] = new PointF(fExtXRight, fExtYBot);

                        _frameVM.AddPolyline(nThickLine, penBlk.Color, ptaTranslateHorzExt);

                        // At ExtBarPos 5 the short extra box goes on the bar's right side, with
                        // its cross 0.025 units inside the outer end.
                        if (Model.ExtBarPos == 5) // align the ext bar to furthest out column
                        {
                            float fOuterXRight = fBarXPos + nBarWidth;
                            float fOuterXLeft = fOuterXRight + 0.0762f * nBarPos;
                            ptaTranslateHorzExt[0] = new PointF(fOuterXRight, fExtYTop);
                            ptaTranslateHorzExt[1] = new PointF(fOuterXLeft, fExtYTop);
                            ptaTranslateHorzExt[2] = new PointF(fOuterXLeft, fExtYBot);
                            ptaTranslateHorzExt[3] = new PointF(fOuterXRight, fExtYBot);

                            _frameVM.AddPolyline(nThickLine, penBlk.Color, ptaTranslateHorzExt);

                            dTemp = fOuterXLeft - 0.025f * nBarPos;
                            dTemp2 = (fExtYTop + fExtYBot) / 2;
                            _frameVM.DrawLine(nThickLine, penBlk, dTemp, dTemp2 - nDiamHole2, dTemp, dTemp2 + nDiamHole2);
                            _frameVM.DrawLine(nThickLine, penBlk, dTemp - nDiamHole2, dTemp2, dTemp + nDiamHole2, dTemp2);
                        }

                        ptaTranslateHorzExt = new PointF[8];

                        float fExtNotchW = 0.089f * nBarPos;
                        float fExtNotchD = 0.083f * nBarPos;
                        // Mirror of the right-side end cap: x offsets swap sign so the cap extends
                        // fExtNotchD beyond the left end.
                        ptaTranslateHorzExt[0] = new PointF(fExtXLeft + fExtNotchW, fExtYTop);
                        ptaTranslateHorzExt[1] = new PointF(fExtXLeft + fExtNotchW, dCenterY + fChamferDim);
                        ptaTranslateHorzExt[2] = new PointF(fExtXLeft + fExtNotchW - fChamferDim, dCenterY);
                        ptaTranslateHorzExt[3] = new PointF(fExtXLeft - fExtNotchD + fChamferDim, dCenterY);
                        ptaTranslateHorzExt[4] = new PointF(fExtXLeft - fExtNotchD, dCenterY + fChamferDim);
                        ptaTranslateHorzExt[5] = new PointF(fExtXLeft - fExtNotchD, fExtYBot - fChamferDim);
                        ptaTranslateHorzExt[6] = new PointF(fExtXLeft - fExtNotchD + fChamferDim, fExtYBot);
                        ptaTranslateHorzExt[7] = new PointF(fExtXLeft, fExtYBot);

                        _frameVM.AddPolyline(nThickLine, penBlk.Color, ptaTranslateHorzExt);

                        // Holes 12, 13 and 14 step outward (leftward) by 0.0508 units from 0.054
                        // units inside the far end; the extra +1 on each rounded x shifts the
                        // circle and diamond 1 px right but not the label.
                        dTemp = 0.054f * nBarPos;
                        cxTemp = fExtXLeft + dTemp;
                        dYPos = dCenterY + Data.FrameChartTopHolesY[1] * nBarPos;
                        nX2 = (int)(cxTemp + 0.5f) + 1;
                        nY2 = (int)(dYPos + 0.5f);
                        _frameVM.FillEllipse(GetBlackBrush(bPrint), new RectangleF((float)nX2 - fFigDia, (float)nY2 - fFigDia, 2 * fFigDia, 2 * fFigDia));

                        //((v4_V20_AF_T_F2 & 12 FIT) || V3_N/N2 (12-14))
                        if (Model.nErrHole2 == 11) // "12"
                            _frameVM.DrawString("12", frnt1,
                                ColorUtility.Instance.GetDrawingBrush("RedColor"), cxTemp, dTextYPos, strForm);
                        else
                            _frameVM.DrawString("12", frnt1, GetBlackBrush(bPrint), cxTemp, dTextYPos, strForm);

                        if (Model.RearRigPoint == 12)
                        {
                            if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                            {
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)nX2, (float)nY2, nDiamHole);
                            }
                        }

                        //((v4_V20_AF_T_F2 & 13 FIT) || V3_N/N2 (13-14))
                        cxTemp -= 0.0508f * nBarPos;
                        nX2 = (int)(cxTemp + 0.5f) + 1;
                        _frameVM.FillEllipse(GetBlackBrush(bPrint), new RectangleF((float)nX2 - fFigDia, (float)nY2 - fFigDia, 2 * fFigDia, 2 * fFigDia));

                        if (Model.nErrHole2 == 12) // "13"
                            _frameVM.DrawString("13", frnt1,
                                ColorUtility.Instance.GetDrawingBrush("RedColor"), cxTemp, dTextYPos, strForm);
                        else
                            _frameVM.DrawString("13", frnt1, GetBlackBrush(bPrint), cxTemp, dTextYPos, strForm);

                        if (Model.RearRigPoint == 13)
                        {
                            if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                            {
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)nX2, (float)nY2, nDiamHole);
                            }
                        }

                        //((v4_V20_AF_T_F2 & 14 FIT) || V3_N/N2 (12-14))
                        cxTemp -= 0.0508f * nBarPos;
                        nX2 = (int)(cxTemp + 0.5f) + 1;
                        _frameVM.FillEllipse(GetBlackBrush(bPrint), new RectangleF((float)nX2 - fFigDia, (float)nY2 - fFigDia, 2 * fFigDia, 2 * fFigDia));

                        if (Model.nErrHole2 == 13) // "14" 
                            _frameVM.DrawString("14", frnt1,
                                ColorUtility.Instance.GetDrawingBrush("RedColor"), cxTemp, dTextYPos, strForm);
                        else
                            _frameVM.DrawString("14", frnt1, GetBlackBrush(bPrint), cxTemp, dTextYPos, strForm);

                        if (Model.RearRigPoint == 14)
                        {
                            if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                            {
                                _frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), (float)nX2, (float)nY2, nDiamHole);
                            }
                        }

                        // Unlabelled hole 0.064 units below hole 14, at the same x.
                        dYPos += 0.064f * nBarPos;
                        nY2 = (int)(dYPos + 0.5f);
                        _frameVM.FillEllipse(GetBlackBrush(bPrint), new RectangleF((float)nX2 - fFigDia, (float)nY2 - fFigDia,
                                            2 * fFigDia, 2 * fFigDia));

                        // In this branch the purple legend diamond goes at hole 14's x and this
                        // lower hole's y instead of the last main hole.
                        xTmp = cxTemp;
                        yTmp = dYPos;

                        dTemp2 = fExtYBot - 0.041f * nBarPos;
                        // Bar crosses mirror the other branch, measured in from the bar's left
                        // edge at 0.254, 0.025 and 0.483 units.
                        dTemp = fBarXPos + 0.254f * nBarPos;
                        _frameVM.DrawLine(nThickLine, penBlk, dTemp, dTemp2 - nDiamHole2, dTemp, dTemp2 + nDiamHole2);
                        _frameVM.DrawLine(nThickLine, penBlk, dTemp - nDiamHole2, dTemp2, dTemp + nDiamHole2, dTemp2);

                        dTemp = fBarXPos + 0.025f * nBarPos;
                        _frameVM.DrawLine(nThickLine, penBlk, dTemp, dTemp2 - nDiamHole2, dTemp, dTemp2 + nDiamHole2);
                        _frameVM.DrawLine(nThickLine, penBlk, dTemp - nDiamHole2, dTemp2, dTemp + nDiamHole2, dTemp2);

                        dTemp = fBarXPos + 0.483f * nBarPos;
                        _frameVM.DrawLine(nThickLine, penBlk, dTemp, dTemp2 - nDiamHole2, dTemp, dTemp2 + nDiamHole2);
                        _frameVM.DrawLine(nThickLine, penBlk, dTemp - nDiamHole2, dTemp2, dTemp + nDiamHole2, dTemp2);

                        // 5 - ExtBarPos crosses starting 0.124 units inside the far end and
                        // stepping 0.0762 units toward the bar.
                        if (Model.ExtBarPos < 5)
                        {
                            dTemp = fExtXLeft + 0.124f * nBarPos;
                            int nCnt = 5 - (Model.ExtBarPos);
                            for (ni = 0; ni < nCnt; ni++)
                            {
                                _frameVM.DrawLine(nThickLine, penBlk, dTemp, dTemp2 - nDiamHole2, dTemp, dTemp2 + nDiamHole2);
                                _frameVM.DrawLine(nThickLine, penBlk, dTemp - nDiamHole2, dTemp2, dTemp + nDiamHole2, dTemp2);
                                dTemp += 0.0762f * nBarPos;
                            }
                        }
                    }


                    // Purple diamond at the remembered hole centre, truncated to whole pixels;
                    // without an extension this is the last main hole.
                    if (ShowCableWeightLegends)
                    {
                        System.Drawing.Color drColor = ColorUtility.Instance.GetDrawingColor(168, 0, 200); //Purple                    
                        _frameVM.AddDiamond(new SolidBrush(drColor), (float)((int)xTmp), (float)((int)yTmp), nDiamHole);

                    }


                }
            }
        }
    }
}
