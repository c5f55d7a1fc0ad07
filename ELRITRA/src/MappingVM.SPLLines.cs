/*
 * Draws the level-over-angle lines on the mapping panel and the level-over-distance lines on a
 * second panel, and runs the background workers that compute their data. DrawAtten and
 * DrawAtten_OD are the entry points. They check that data is ready, convert model coordinates to
 * panel pixels through the shared PanelScale and UnitsCF, and draw reference lines. They then call
 * DrawSPLline or DrawSPLline_OD once per visible plane and checked frequency. Both line methods
 * fill the shared pntsSPL buffer, which the caller sizes before each plane, and DrawSPLline clips
 * every polyline to the panel rectangle by intersecting segments with its four borders. The worker
 * handlers set bDataSPL and bDataSPL_OD on completion, restart a cancelled run when asked, and log
 * failures to a file.
 */
using Util = LACUtilities.ModelUtilities;
using LACModel;
using LACUtilities;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace ELRITRA
{
    public partial class MappingVM : BaseVM
    {
        /// <summary>
        /// Draws one plane's level line for one frequency, clipped to PanelRoom. PntsPl[iPl] holds
        /// the model points, pntsSPL is the work buffer sized by DrawAtten, Ind selects the SPL
        /// column and the MaxSPL entry, and nFr selects the PntsCr column. bS prepends PntsCr[iPl,
        /// nFr] and bL appends PntsCr[iPl - 1, nFr], so bL needs iPl of at least 1. When the line
        /// leaves and re-enters the panel, the method issues one DrawLines call per visible piece.
        /// </summary>
        private void DrawSPLline(Graphics gr, Pen pen, bool bS, int iPl, int nP, bool bL, int Ind, int nFr, PointF[][] PntsPl, int StPlane, int EndPlane)
        {
            float ptX;

            float ptY;

            // prevX/prevY hold the screen position of the previous point, and every border
            // intersection below uses the segment from it to the current point.
            float prevY = 0f;

            // clipX/clipY receive the border crossing. Where no border test applies they keep
            // whatever was seeded, which the start-point search below relies on.
            float clipX = 0f;

            float clipY = 0f;

            float prevX = 0f;

            PointF[] drawPts = null;

            // bOutside is true while no polyline is open. It starts true, turns false when a point
            // on the panel opens a line, and turns true again when the line leaves the panel.
            bool bOutside = true;

            // nPts counts the filled slots of pntsSPL for the piece currently open.
            int nPts = 0;

            double t1;

            double t2;

            // Panel corners in pixels; each border test pairs two of them as an edge. Where a test
            // succeeds, the code scales t1 along that edge: Width * t1 on the top and bottom
            // edges, and Height * t1 on the left and right edges, both measured from the top
            // corners.
            PointF topLeft = new PointF(0f, 0f);
            PointF topRight = new PointF((float)this.MappingPanel.PanelRoom.Width, 0f);
            PointF bottomLeft = new PointF(0f, (float)this.MappingPanel.PanelRoom.Height);
            PointF bottomRight = new PointF((float)this.MappingPanel.PanelRoom.Width, (float)this.MappingPanel.PanelRoom.Height);
            PointF segStart, segEnd;
            float xMin = this.PanelScale.GraphMinX;
            float yMin = this.PanelScale.GraphMinY;
            // atten is maxLevel minus a point's level, so 0 is the loudest level at this
            // frequency. A point 12 dB below it gives atten 12, which is still within attenLimit.
            float maxLevel = this.MaxSPL[Ind];
            float atten = 0f;
            float attenLimit = 12f;
            // A plane with no computed angle range draws nothing.
            if (this.nAngS[iPl] == -1 || this.nAngE[iPl] == -1)
            {
                return;
            }
            // When zoomed in, RwSh and RhSh move the graph origin to the visible window, and every
            // screen transform below uses the shifted xMin and yMin.
            if (this.PanelScale.ZoomWin > 1f)
            {
                xMin += this.PanelScale.RwSh;
                yMin += this.PanelScale.RhSh;
            }
            // Point i of PntsPl lies angOffset rows into the SPL arrays, because the drawn range
            // starts at nAngDrawS while the rows start at nAngS. Example: nAngS 10 and nAngDrawS
            // 14 give angOffset 4, so point 0 reads row 4.
            int angOffset = this.nAngDrawS[iPl] - this.nAngS[iPl];
            if (bS)
            {
                // A PntsCr entry whose X and Y are both 0 is treated as absent.
                if (this.PntsCr[iPl, nFr].X != 0f || this.PntsCr[iPl, nFr].Y != 0f)
                {
                    // Model to screen: x is scaled from the graph minimum, and y is flipped
                    // because pixel rows grow downwards. Example: X 10, UnitsCF 1, xMin 2 and Xint
                    // 5 give 40; Y 3, yMin 1, Yint 5 and a 300 px panel give 300 - 10 = 290.
                    ptX = (this.PntsCr[iPl, nFr].X * this.UnitsCF - xMin) * this.PanelScale.Xint;
                    ptY = this.MappingPanel.PanelRoom.Height - (this.PntsCr[iPl, nFr].Y * this.UnitsCF - yMin) * this.PanelScale.Yint;
                    // nSm picks the array: SPLpl0 when it is 0, SPLsm otherwise. The level tested
                    // for the prepended point is that of the first drawn point, row angOffset.
                    if (this.nSm == 0)
                    {
                        atten = maxLevel - this.SPLpl0[iPl][angOffset, Ind];
                    }
                    else
                    {
                        atten = maxLevel - this.SPLsm[iPl][angOffset, Ind];
                    }
                    // The prepended point opens the line only when it lies on the panel and the
                    // first drawn point is within attenLimit. Otherwise its buffer slot stays
                    // empty and the line opens later in the loop.
                    if (ptX >= 0f && ptX <= (float)this.MappingPanel.PanelRoom.Width && ptY >= 0f && ptY <= (float)this.MappingPanel.PanelRoom.Height && atten <= attenLimit && bOutside)
                    {
                        bOutside = false;
                        pntsSPL[0] = new PointF(ptX, ptY);
                        nPts = 1;
                        prevX = ptX;
                        prevY = ptY;
                    }
                }
            }
            // extra reserves the buffer slot taken by the prepended point, so the bounds check in
            // the loop keeps room for it.
            int extra = 0;
            if (bS)
            {
                extra = 1;
            }
            // By default the whole range 0 to nP - 1 is drawn. The two blocks below narrow it only
            // on the planes DrawAtten passes as EndPlane and StPlane.
            int iStart = 0;
            int iEnd = nP;
            // On the plane with the smallest drawing start angle, leading points more than 12 dB down
            // are skipped. prevX/prevY are seeded with the first in-range point so that clipping
            // starts from it.
            if (EndPlane == iPl)
            {
                // If no point is within attenLimit, iStart stays 0 and prevX/prevY keep their zero
                // seed.
                for (int i = 0; i < nP; i++)
                {
                    if (this.nSm == 0)
                    {
                        atten = maxLevel - this.SPLpl0[iPl][i + angOffset, Ind];
                    }
                    else
                    {
                        atten = maxLevel - this.SPLsm[iPl][i + angOffset, Ind];
                    }
                    if (atten <= attenLimit)
                    {
                        iStart = i;
                        prevX = (PntsPl[iPl][i].X * this.UnitsCF - xMin) * this.PanelScale.Xint;
                        prevY = this.MappingPanel.PanelRoom.Height - (PntsPl[iPl][i].Y * this.UnitsCF - yMin) * this.PanelScale.Yint;
                        // The seed matters when iStart is above 0. In the loop that point is on
                        // the panel with bOutside still true, so the entry branch runs with prev
                        // equal to the point itself. No border test then matches, and slots 0 and
                        // 1 both receive the start point.
                        clipX = prevX;
                        clipY = prevY;
                        break;
                    }
                }
            }
            // On the plane with the largest drawing end angle, trailing points more than 12 dB
            // down are trimmed. iEnd becomes one past the last point within 12 dB. The search
            // stops at iStart, so at least the start point is always kept.
            if (StPlane == iPl)
            {
                // Example: nP 20, with points 18 and 19 more than 12 dB down and point 17 within
                // it, gives iEnd 18, so the last two points are not drawn. If every point after
                // iStart is too low, iEnd keeps nP.
                int idx = nP - 1;
                while (idx > iStart)
                {
                    if (this.nSm == 0)
                    {
                        atten = maxLevel - this.SPLpl0[iPl][idx + angOffset, Ind];
                    }
                    else
                    {
                        atten = maxLevel - this.SPLsm[iPl][idx + angOffset, Ind];
                    }
                    if (atten <= attenLimit)
                    {
                        iEnd = idx + 1;
                        break;
                    }
                    idx--;
                }
            }
            // Main pass: each point is transformed and classed as on or off the panel. Changes
            // between the two open a piece, close it, or cross the panel, and produce clipped
            // endpoints. Points between iStart and iEnd are drawn whatever their level.
            for (int i = iStart; i < iEnd; i++)
            {
                // Stops before reading past the plane's points or writing past the buffer.
                if (i >= PntsPl[iPl].Length || i + extra >= this.pntsSPL.Length)
                {
                    break;
                }
                ptX = (PntsPl[iPl][i].X * this.UnitsCF - xMin) * this.PanelScale.Xint;
                ptY = this.MappingPanel.PanelRoom.Height - (PntsPl[iPl][i].Y * this.UnitsCF - yMin) * this.PanelScale.Yint;
                if (this.nSm == 0)
                {
                    atten = maxLevel - this.SPLpl0[iPl][i + angOffset, Ind];
                }
                else
                {
                    atten = maxLevel - this.SPLsm[iPl][i + angOffset, Ind];
                }
                // On-panel point: it opens a piece if none is open, otherwise it is appended.
                if (ptX >= 0f && ptX <= (float)this.MappingPanel.PanelRoom.Width && ptY >= 0f && ptY <= (float)this.MappingPanel.PanelRoom.Height)
                {
                    if (bOutside)
                    {
                        bOutside = false;
                        // The first point of the plane starts the piece directly, since there is
                        // no earlier point to clip from.
                        if (i == 0)
                        {
                            pntsSPL[0] = new PointF(ptX, ptY);
                            nPts = 1;
                        }
                        else
                        {
                            // Entry from outside: the segment from prev to the current point is
                            // intersected with the border on prev's side. That side is left, right
                            // or within the horizontal span, each split into above, below or
                            // level. For a corner region the horizontal edge is tried before the
                            // vertical one. When no test succeeds, the current point itself is
                            // used.
                            segStart = new PointF(prevX, prevY);
                            segEnd = new PointF(ptX, ptY);
                            if (prevX < 0f)
                            {
                                if (prevY < 0f)
                                {
                                    if (Util.LineSLineS(topLeft, topRight, segStart, segEnd, out t1, out t2))
                                    {
                                        // Example: a 400 px wide panel and t1 0.25 put the
                                        // crossing at x 100 on the top edge.
                                        clipX = (float)((double)this.MappingPanel.PanelRoom.Width * t1);
                                        clipY = 0f;
                                    }
                                    else
                                    {
                                        if (Util.LineSLineS(topLeft, bottomLeft, segStart, segEnd, out t1, out t2))
                                        {
                                            clipX = 0f;
                                            clipY = (float)((double)this.MappingPanel.PanelRoom.Height * t1);
                                        }
                                        else
                                        {
                                            clipX = ptX;
                                            clipY = ptY;
                                        }
                                    }
                                }
                                else if (prevY > (float)this.MappingPanel.PanelRoom.Height)
                                {
                                    if (Util.LineSLineS(bottomLeft, bottomRight, segStart, segEnd, out t1, out t2))
                                    {
                                        clipX = (float)((double)this.MappingPanel.PanelRoom.Width * t1);
                                        clipY = (float)this.MappingPanel.PanelRoom.Height;
                                    }
                                    else
                                    {
                                        if (Util.LineSLineS(topLeft, bottomLeft, segStart, segEnd, out t1, out t2))
                                        {
                                            clipX = 0f;
                                            clipY = (float)((double)this.MappingPanel.PanelRoom.Height * t1);
                                        }
                                        else
                                        {
                                            clipX = ptX;
                                            clipY = ptY;
                                        }
                                    }
                                }
                                else if (Util.LineSLineS(topLeft, bottomLeft, segStart, segEnd, out t1, out t2))
                                {
                                    clipX = 0f;
                                    clipY = (float)((double)this.MappingPanel.PanelRoom.Height * t1);
                                }
                                else
                                {
                                    clipX = ptX;
                                    clipY = ptY;
                                }
                            }
                            else if (prevX > (float)this.MappingPanel.PanelRoom.Width)
                            {
                                if (prevY < 0f)
                                {
                                    if (Util.LineSLineS(topLeft, topRight, segStart, segEnd, out t1, out t2))
                                    {
                                        clipX = (float)((double)this.MappingPanel.PanelRoom.Width * t1);
                                        clipY = 0f;
                                    }
                                    else
                                    {
                                        if (Util.LineSLineS(topRight, bottomRight, segStart, segEnd, out t1, out t2))
                                        {
                                            clipX = (float)this.MappingPanel.PanelRoom.Width;
                                            clipY = (float)((double)this.MappingPanel.PanelRoom.Height * t1);
                                        }
                                        else
                                        {
                                            clipX = ptX;
                                            clipY = ptY;
                                        }
                                    }
                                }
                                else if (prevY > (float)this.MappingPanel.PanelRoom.Height)
                                {
                                    if (Util.LineSLineS(bottomLeft, bottomRight, segStart, segEnd, out t1, out t2))
                                    {
                                        clipX = (float)((double)this.MappingPanel.PanelRoom.Width * t1);
                                        clipY = (float)this.MappingPanel.PanelRoom.Height;
                                    }
                                    else if (Util.LineSLineS(topRight, bottomRight, segStart, segEnd, out t1, out t2))
                                    {
                                        clipX = (float)this.MappingPanel.PanelRoom.Width;
                                        clipY = (float)((double)this.MappingPanel.PanelRoom.Height * t1);
                                    }
                                    else
                                    {
                                        clipX = ptX;
                                        clipY = ptY;
                                    }
                                }
                                else if (Util.LineSLineS(topRight, bottomRight, segStart, segEnd, out t1, out t2))
                                {
                                    clipX = (float)this.MappingPanel.PanelRoom.Width;
                                    clipY = (float)((double)this.MappingPanel.PanelRoom.Height * t1);
                                }
                                else
                                {
                                    clipX = ptX;
                                    clipY = ptY;
                                }
                            }
                            else
                            {
                                if (prevY < 0f)
                                {
                                    if (Util.LineSLineS(topLeft, topRight, segStart, segEnd, out t1, out t2))
                                    {
                                        clipX = (float)((double)this.MappingPanel.PanelRoom.Width * t1);
                                        clipY = 0f;
                                    }
                                    else
                                    {
                                        clipX = ptX;
                                        clipY = ptY;
                                    }
                                }
                                else if (prevY > (float)this.MappingPanel.PanelRoom.Height)
                                {
                                    if (Util.LineSLineS(bottomLeft, bottomRight, segStart, segEnd, out t1, out t2))
                                    {
                                        clipX = (float)((double)this.MappingPanel.PanelRoom.Width * t1);
                                        clipY = (float)this.MappingPanel.PanelRoom.Height;
                                    }
                                    else
                                    {
                                        clipX = ptX;
                                        clipY = ptY;
                                    }
                                }
                            }
                            // The piece restarts in slot 0 with the border point followed by the
                            // current point, so nPts becomes 2 and anything left from an earlier
                            // piece is overwritten.
                            pntsSPL[0] = new PointF(clipX, clipY);
                            pntsSPL[1] = new PointF(ptX, ptY);
                            nPts = 2;
                        }
                    }
                    else
                    {
                        // A piece is already open, so the point is appended.
                        pntsSPL[nPts] = new PointF(ptX, ptY);
                        nPts++;
                    }
                }
                else
                {
                    // An off-panel first point with nothing collected yet only becomes prev, so
                    // the next on-panel point clips from it.
                    if (i == 0 && nPts == 0)
                    {
                        prevX = ptX;
                        prevY = ptY;
                        if (atten > attenLimit)
                        {
                            clipX = ptX;
                            clipY = ptY;
                        }
                    }
                    else
                    {
                        segStart = new PointF(prevX, prevY);
                        segEnd = new PointF(ptX, ptY);
                        // Leaving the panel: the exit crossing is searched on the bottom, top,
                        // left and right edges in that order, then appended, and the piece
                        // collected so far is drawn. nPts is not cleared here; the next entry
                        // resets it to 2.
                        if (!bOutside)
                        {
                            bOutside = true;
                            if (Util.LineSLineS(bottomLeft, bottomRight, segStart, segEnd, out t1, out t2))
                            {
                                clipX = (float)((double)this.MappingPanel.PanelRoom.Width * t1);
                                clipY = (float)this.MappingPanel.PanelRoom.Height;
                            }
                            else
                            {
                                if (Util.LineSLineS(topLeft, topRight, segStart, segEnd, out t1, out t2))
                                {
                                    clipX = (float)((double)this.MappingPanel.PanelRoom.Width * t1);
                                    clipY = 0f;
                                }
                                else
                                {
                                    if (Util.LineSLineS(topLeft, bottomLeft, segStart, segEnd, out t1, out t2))
                                    {
                                        clipX = 0f;
                                        clipY = (float)((double)this.MappingPanel.PanelRoom.Height * t1);
                                    }
                                    else
                                    {
                                        if (Util.LineSLineS(topRight, bottomRight, segStart, segEnd, out t1, out t2))
                                        {
                                            clipX = (float)this.MappingPanel.PanelRoom.Width;
                                            clipY = (float)((double)this.MappingPanel.PanelRoom.Height * t1);
                                        }
                                        else
                                        {
                                            clipX = ptX;
                                            clipY = ptY;
                                        }
                                    }
                                }
                            }
                            pntsSPL[nPts] = new PointF(clipX, clipY);
                            nPts++;
                            // DrawLines needs at least two points, so a lone point is not drawn.
                            if (nPts > 1)
                            {
                                // drawPts copies only the filled slots, because pntsSPL is usually
                                // larger than the piece.
                                drawPts = new PointF[nPts];
                                for (int idx = 0; idx < nPts; idx++)
                                {
                                    drawPts[idx] = pntsSPL[idx];
                                }
                                gr.DrawLines(pen, drawPts);
                            }
                        }
                        else
                        {
                            // Both points are off the panel, but the segment may still cut across
                            // it, for example across a corner. The code looks for a first crossing
                            // on the bottom, top or left edge and then a second crossing on
                            // another edge, and draws only the chord between them. When no first
                            // crossing is found, nothing is drawn.
                            if (Util.LineSLineS(bottomLeft, bottomRight, segStart, segEnd, out t1, out t2))
                            {
                                drawPts = new PointF[2];
                                clipX = (float)((double)this.MappingPanel.PanelRoom.Width * t1);
                                clipY = (float)this.MappingPanel.PanelRoom.Height;
                                drawPts[0] = new PointF(clipX, clipY);
                                if (Util.LineSLineS(topLeft, bottomLeft, segStart, segEnd, out t1, out t2))
                                {
                                    clipX = 0f;
                                    clipY = (float)((double)this.MappingPanel.PanelRoom.Height * t1);
                                    drawPts[1] = new PointF(clipX, clipY);
                                    gr.DrawLine(pen, drawPts[0], drawPts[1]);
                                }
                                else
                                {
                                    if (Util.LineSLineS(topRight, bottomRight, segStart, segEnd, out t1, out t2))
                                    {
                                        clipX = (float)this.MappingPanel.PanelRoom.Width;
                                        clipY = (float)((double)this.MappingPanel.PanelRoom.Height * t1);
                                        drawPts[1] = new PointF(clipX, clipY);
                                        gr.DrawLine(pen, drawPts[0], drawPts[1]);
                                    }
                                    else
                                    {
                                        if (Util.LineSLineS(topLeft, topRight, segStart, segEnd, out t1, out t2))
                                        {
                                            clipX = (float)((double)this.MappingPanel.PanelRoom.Width * t1);
                                            clipY = 0f;
                                            drawPts[1] = new PointF(clipX, clipY);
                                            gr.DrawLine(pen, drawPts[0], drawPts[1]);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (Util.LineSLineS(topLeft, topRight, segStart, segEnd, out t1, out t2))
                                {
                                    drawPts = new PointF[2];
                                    clipX = (float)((double)this.MappingPanel.PanelRoom.Width * t1);
                                    clipY = 0f;
                                    drawPts[0] = new PointF(clipX, clipY);
                                    if (Util.LineSLineS(topLeft, bottomLeft, segStart, segEnd, out t1, out t2))
                                    {
                                        clipX = 0f;
                                        clipY = (float)((double)this.MappingPanel.PanelRoom.Height * t1);
                                        drawPts[1] = new PointF(clipX, clipY);
                                        gr.DrawLine(pen, drawPts[0], drawPts[1]);
                                    }
                                    else
                                    {
                                        if (Util.LineSLineS(topRight, bottomRight, segStart, segEnd, out t1, out t2))
                                        {
                                            clipX = (float)this.MappingPanel.PanelRoom.Width;
                                            clipY = (float)((double)this.MappingPanel.PanelRoom.Height * t1);
                                            drawPts[1] = new PointF(clipX, clipY);
                                            gr.DrawLine(pen, drawPts[0], drawPts[1]);
                                        }
                                    }
                                }
                                else
                                {
                                    if (Util.LineSLineS(topLeft, bottomLeft, segStart, segEnd, out t1, out t2))
                                    {
                                        drawPts = new PointF[2];
                                        clipX = 0f;
                                        clipY = (float)((double)this.MappingPanel.PanelRoom.Height * t1);
                                        drawPts[0] = new PointF(clipX, clipY);
                                        if (Util.LineSLineS(topRight, bottomRight, segStart, segEnd, out t1, out t2))
                                        {
                                            clipX = (float)this.MappingPanel.PanelRoom.Width;
                                            clipY = (float)((double)this.MappingPanel.PanelRoom.Height * t1);
                                            drawPts[1] = new PointF(clipX, clipY);
                                            gr.DrawLine(pen, drawPts[0], drawPts[1]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // prevX/prevY advance on every point, so both the entry and the exit clip start
                // from the point just before the border crossing.
                prevX = ptX;
                prevY = ptY;
            }
            // With bL set and a piece still open, PntsCr[iPl - 1, nFr] is appended if it lies on
            // the panel. The previous plane's line starts from that same point, so the two lines
            // meet.
            if (bL && !bOutside)
            {
                ptX = (this.PntsCr[iPl - 1, nFr].X * this.UnitsCF - xMin) * this.PanelScale.Xint;
                ptY = this.MappingPanel.PanelRoom.Height - (this.PntsCr[iPl - 1, nFr].Y * this.UnitsCF - yMin) * this.PanelScale.Yint;
                if (ptX >= 0f && ptX <= (float)this.MappingPanel.PanelRoom.Width && ptY >= 0f && ptY <= (float)this.MappingPanel.PanelRoom.Height)
                {
                    pntsSPL[nPts] = new PointF(ptX, ptY);
                    nPts++;
                }
            }
            // Draws the piece still open at the end of the range; pieces closed at a border were
            // already drawn inside the loop.
            if (!bOutside)
            {
                if (nPts > 1)
                {
                    drawPts = new PointF[nPts];
                    for (int idx = 0; idx < nPts; idx++)
                    {
                        drawPts[idx] = pntsSPL[idx];
                    }
                    gr.DrawLines(pen, drawPts);
                    drawPts = null;
                }
            }
        }

        /// <summary>
        /// Draws one plane's level against horizontal position on splOverDistancePanelRoom. Point i
        /// lies i * delX model units past the plane's P1F.X, and its height maps SPLpl_OD[iPl][i,
        /// nFr] onto a 20 dB window above YminOD. It fills pntsSPL from slot 0 to nP - 1 and draws
        /// the whole buffer, so the caller sizes the buffer to nP.
        /// </summary>
        private void DrawSPLline_OD(Graphics gr, Pen pen, int iPl, int nP, int Ind, int nFr, PointF[][] PntsPl, float delX)
        {
            float ptX;
            float ptY;
            float xMin = this.PanelScale.GraphMinX;
            if (this.PanelScale.ZoomWin > 1f)
            {
                xMin += this.PanelScale.RwSh;
            }
            // yScale is pixels per dB. Example: a 400 px panel gives 20 px per dB, so a level of
            // 95 with YminOD 80 lands at 400 - 15 * 20 = 100.
            float yScale = this.MappingPanel.splOverDistancePanelRoom.Height / 20f;
            for (int i = 0; i < nP; i++)
            {
                ptX = ((this.VenueMdl.VenuePlanes[iPl].P1F.X + (float)i * delX) * this.UnitsCF - xMin) * this.PanelScale.Xint;
                ptY = this.MappingPanel.splOverDistancePanelRoom.Height - (this.SPLpl_OD[iPl][i, nFr] - this.YminOD) * yScale;
                this.pntsSPL[i] = new PointF(ptX, ptY);
            }
            gr.DrawLines(pen, pntsSPL);
        }

        /// <summary>
        /// Transforms two model points with the same formula as DrawSPLline, draws the segment, and
        /// returns the first point in pixels so the caller can place a label above it.
        /// </summary>
        private PointF DrawAttenLine(Graphics gr, Pen pen, PointF p1, PointF p2, float Xmin, float Ymin)
        {
            PointF screenP1 = new PointF((p1.X * this.UnitsCF - Xmin) * this.PanelScale.Xint, (float)this.MappingPanel.PanelRoom.Height - (p1.Y * this.UnitsCF - Ymin) * this.PanelScale.Yint);
            PointF screenP2 = new PointF((p2.X * this.UnitsCF - Xmin) * this.PanelScale.Xint, (float)this.MappingPanel.PanelRoom.Height - (p2.Y * this.UnitsCF - Ymin) * this.PanelScale.Yint);
            gr.DrawLine(pen, screenP1, screenP2);
            return screenP1;
        }

        /// <summary>
        /// Paints the angle view: for each visible plane it draws the -3, -6 and -9 dB lines, then
        /// one level line per checked frequency. Nothing is drawn while a cancellation of the level
        /// worker is pending, or before a completed run has set bDataSPL.
        /// </summary>
        public void DrawAtten(Graphics gr)
        {
            if (_bgWorkerAtten.CancellationPending || !bDataSPL)
            {
                return;
            }
            float gmin = this.PanelScale.GraphMinX;
            float gMinY = this.PanelScale.GraphMinY;
            if (this.PanelScale.ZoomWin > 1f)
            {
                gmin += this.PanelScale.RwSh;
                gMinY += this.PanelScale.RhSh;
            }
            // Clipboard output uses a fixed black brush for the labels.
            Brush brush = this.AttenLblBrush;
            if (this._lac.bClipboard)
            {
                brush = ColorUtility.Instance.GetFixedBrush("BlackColor");
            }
            // numPlanes is the index of the last plane, not a count.
            int numPlanes = this.VenueMdl.NumPlanes - 1;
            int maxEndPlane = 0;
            int minStartPlane = 0;
            // maxEndPlane ends as the plane with the largest nAngDrawE, and minStartPlane as the
            // one with the smallest nAngDrawS. DrawSPLline trims low-level trailing points on
            // maxEndPlane (its StPlane) and leading points on minStartPlane (its EndPlane). With a
            // single plane both stay 0.
            if (this.VenueMdl.NumPlanes > 1)
            {
                // Planes without an angle range, and hidden or virtual planes, are never chosen.
                // Plane 0 is the starting candidate for both searches.
                for (int i = 0; i < this.VenueMdl.NumPlanes; i++)
                {
                    if (this.nAngDrawS[i] != -1 && this.nAngDrawE[i] != -1 && !this.VenueMdl.VenuePlanes[i].IsHidden && !this.VenueMdl.VenuePlanes[i].IsVirtual)
                    {
                        if (this.nAngDrawE[i] > this.nAngDrawE[maxEndPlane])
                        {
                            maxEndPlane = i;
                        }
                        if (this.nAngDrawS[i] < this.nAngDrawS[minStartPlane])
                        {
                            minStartPlane = i;
                        }
                    }
                }
            }
            // One font serves all labels. Its height lifts each label so the text sits just above
            // the start point of its line.
            using (System.Drawing.Font font = new System.Drawing.Font("Arial", 8f))
            {
                float height = font.GetHeight(gr);
                for (int k = 0; k < this.VenueMdl.NumPlanes; k++)
                {
                    if (!this.VenueMdl.VenuePlanes[k].IsArchitectural && !this.VenueMdl.VenuePlanes[k].IsHidden && !this.VenueMdl.VenuePlanes[k].IsVirtual && this.nAngDrawS[k] != -1 && this.nAngDrawE[k] != -1)
                    {
                        // pointCount is the inclusive angle count. Example: nAngDrawS 5 and
                        // nAngDrawE 20 give 16 points.
                        int pointCount = this.nAngDrawE[k] - this.nAngDrawS[k] + 1;
                        if (pointCount > 1)
                        {
                            using (Pen pen = new Pen(this.AttenLineColor))
                            {
                                PointF labelPos = this.DrawAttenLine(gr, pen, this.Pnt3a[k], this.Pnt3b[k], gmin, gMinY);
                                // Labels are written only on plane _lac.nHstPl, so each label
                                // appears once.
                                if (k == this._lac.nHstPl)
                                {
                                    gr.DrawString("-3dB", font, brush, labelPos.X, labelPos.Y - height);
                                }
                                labelPos = this.DrawAttenLine(gr, pen, this.Pnt6a[k], this.Pnt6b[k], gmin, gMinY);
                                if (k == this._lac.nHstPl)
                                {
                                    gr.DrawString("-6dB", font, brush, labelPos.X, labelPos.Y - height);
                                }
                                labelPos = this.DrawAttenLine(gr, pen, this.Pnt9a[k], this.Pnt9b[k], gmin, gMinY);
                                if (k == this._lac.nHstPl)
                                {
                                    gr.DrawString("-9dB", font, brush, labelPos.X, labelPos.Y - height);
                                }
                            }
                            pointCount = this.nAngDrawE[k] - this.nAngDrawS[k] + 1;
                            if (pointCount > 1)
                            {
                                // The buffer gets one slot per point plus one for each PntsCr
                                // point joined on. When bCr[k] is set, PntsCr[k] is prepended to
                                // plane k as bs and appended to plane k + 1 as be, so neighbouring
                                // lines meet at one point. The first plane can only get bs and the
                                // last only be.
                                bool bs = false;
                                bool be = false;
                                if (k == 0)
                                {
                                    if (this.bCr[0])
                                    {
                                        this.pntsSPL = new PointF[pointCount + 1];
                                        bs = true;
                                    }
                                    else
                                    {
                                        this.pntsSPL = new PointF[pointCount];
                                    }
                                }
                                else
                                {
                                    if (k == numPlanes)
                                    {
                                        if (this.bCr[numPlanes - 1])
                                        {
                                            this.pntsSPL = new PointF[pointCount + 1];
                                            be = true;
                                        }
                                        else
                                        {
                                            this.pntsSPL = new PointF[pointCount];
                                        }
                                    }
                                    else
                                    {
                                        int slotCount = pointCount;
                                        if (this.bCr[k - 1])
                                        {
                                            slotCount++;
                                            be = true;
                                        }
                                        if (this.bCr[k])
                                        {
                                            slotCount++;
                                            bs = true;
                                        }
                                        this.pntsSPL = new PointF[slotCount];
                                    }
                                }
                                // The four point sets line up with the four frequency checkboxes
                                // by position; l picks the set, the pen colour and the SPL column
                                // Frequencies[l].Index.
                                PointF[][][] pntsPlByFreq = new PointF[][][]
                                {
                                    this.PntsPl1,
                                    this.PntsPl2,
                                    this.PntsPl3,
                                    this.PntsPl4
                                };
                                // Each checked frequency gets its own 2 px pen in the checkbox
                                // colour. Bevel joins keep sharp bends from drawing long spikes.
                                for (int l = 0; l < 4; l++)
                                {
                                    if (this.FrequencyCheckbox[l].Value)
                                    {
                                        using (Pen pen = new Pen(this.FrequencyCheckbox[l].Color))
                                        {
                                            pen.Width = 2f;
                                            pen.LineJoin = LineJoin.Bevel;
                                            // pntsSPL is shared, so each call overwrites whatever
                                            // the previous frequency left in it.
                                            this.DrawSPLline(gr, pen, bs, k, pointCount, be, this.Frequencies[l].Index, l, pntsPlByFreq[l], maxEndPlane, minStartPlane);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paints the distance view. It sets the vertical window from the highest level, draws
        /// optional reference lines across the span of audience planes, then draws one line per
        /// visible plane in that plane's colour. Only the first two frequencies are drawn here, and
        /// a warble signal draws a single line from the first point set.
        /// </summary>
        public void DrawAtten_OD(Graphics gr)
        {
            if (_bgWorkerAtten_OD.CancellationPending || !bDataSPL_OD)
            {
                return;
            }
            float gmin = this.PanelScale.GraphMinX;
            if (this.PanelScale.ZoomWin > 1f)
            {
                gmin += this.PanelScale.RwSh;
            }
            Brush brush = this.AttenLblBrush;
            if (this._lac.bClipboard)
            {
                brush = ColorUtility.Instance.GetFixedBrush("BlackColor");
            }
            // Only the first two checkboxes are read here, and they also enable or disable the
            // SPLODFreq1 and SPLODFreq2 controls.
            this.Freq1to4[0] = this.FrequencyCheckbox[0].Value;
            this.Freq1to4[1] = this.FrequencyCheckbox[1].Value;
            this.SPLODFreq1.Enabled = this.Freq1to4[0];
            this.SPLODFreq2.Enabled = this.Freq1to4[1];
            // planesMinX and planesMaxX start at the opposite extremes (max and min) so the loop
            // narrows them to the span covered by audience planes. That span limits the reference
            // lines.
            float planesMinX = this.PanelScale.GraphMaxX;
            float planesMaxX = this.PanelScale.GraphMinX;
            float maxSPL = this.GetMaxSPL();
            // YmaxOD rounds the highest level to the nearest multiple of 5 and adds one more 5 dB
            // step, and the window spans 20 dB below it. Example: 97.3 gives (int)(99.8 / 5) = 19,
            // so YmaxOD is 100 and YminOD 80; 98 gives 21 steps, so 105 and 85.
            this.YmaxOD = ((int)((maxSPL + 2.5f) / 5f) + 1) * 5;
            this.YminOD = this.YmaxOD - 20f;
            // YintOD is pixels per dB for that 20 dB window.
            this.YintOD = (float)this.MappingPanel.splOverDistancePanelRoom.Height / 20f;
            for (int i = 0; i < this.VenueMdl.NumPlanes; i++)
            {
                VenuePlaneModel venuePlaneModel = this.VenueMdl.VenuePlanes[i];
                if (!venuePlaneModel.IsArchitectural && !venuePlaneModel.IsHidden && !venuePlaneModel.IsVirtual)
                {
                    if (planesMinX > venuePlaneModel.P1F.X * this.UnitsCF)
                    {
                        planesMinX = venuePlaneModel.P1F.X * this.UnitsCF;
                    }
                    if (planesMaxX < venuePlaneModel.P2F.X * this.UnitsCF)
                    {
                        planesMaxX = venuePlaneModel.P2F.X * this.UnitsCF;
                    }
                }
            }
            // The reference lines run from the leftmost P1F.X to the rightmost P2F.X of the
            // audience planes, in pixels. With no such plane, the start stays at the graph maximum
            // and the end at the graph minimum.
            float lineStartX = (planesMinX - gmin) * this.PanelScale.Xint;
            float lineEndX = (planesMaxX - gmin) * this.PanelScale.Xint;
            // The 0 dB line sits at maxSPL, and the -3, -6 and -9 dB lines are that many dB lower;
            // each is labelled at its right end.
            float lineY = (float)this.MappingPanel.splOverDistancePanelRoom.Height - (maxSPL - this.YminOD) * this.YintOD;
            if (this.ShowSPLODLegends.Value)
            {
                // Anti-aliasing is switched off for the thin reference lines, and the previous
                // mode is restored afterwards.
                System.Drawing.Drawing2D.SmoothingMode smoothingMode = gr.SmoothingMode;
                gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                using (System.Drawing.Font font = new System.Drawing.Font("Arial", 8f))
                {
                    float height = font.GetHeight(gr);
                    using (Pen pen = new Pen(this.AttenLineColor))
                    {
                        pen.Width = 0.5f;
                        gr.DrawLine(pen, new PointF(lineStartX, lineY), new PointF(lineEndX, lineY));
                        gr.DrawString("0dB", font, brush, lineEndX, lineY - height);
                        lineY = (float)this.MappingPanel.splOverDistancePanelRoom.Height - (maxSPL - 3f - this.YminOD) * this.YintOD;
                        gr.DrawLine(pen, new PointF(lineStartX, lineY), new PointF(lineEndX, lineY));
                        gr.DrawString("-3dB", font, brush, lineEndX, lineY - height);
                        lineY = (float)this.MappingPanel.splOverDistancePanelRoom.Height - (maxSPL - 6f - this.YminOD) * this.YintOD;
                        gr.DrawLine(pen, new PointF(lineStartX, lineY), new PointF(lineEndX, lineY));
                        gr.DrawString("-6dB", font, brush, lineEndX, lineY - height);
                        lineY = (float)this.MappingPanel.splOverDistancePanelRoom.Height - (maxSPL - 9f - this.YminOD) * this.YintOD;
                        gr.DrawLine(pen, new PointF(lineStartX, lineY), new PointF(lineEndX, lineY));
                        gr.DrawString("-9dB", font, brush, lineEndX, lineY - height);
                    }
                }
                gr.SmoothingMode = smoothingMode;
            }
            using (System.Drawing.Font font = new System.Drawing.Font("Arial", 8f))
            {
                font.GetHeight(gr);
                for (int i = 0; i < this.VenueMdl.NumPlanes; i++)
                {
                    if (!this.VenueMdl.VenuePlanes[i].IsArchitectural && !this.VenueMdl.VenuePlanes[i].IsHidden && !this.VenueMdl.VenuePlanes[i].IsVirtual)
                    {
                        // The point count comes from the rows of the plane's SPLpl_OD array, and
                        // the buffer is sized to it as DrawSPLline_OD requires.
                        int length = this.SPLpl_OD[i].GetLength(0);
                        if (length > 1)
                        {
                            this.pntsSPL = new PointF[length];
                            PointF[][][] pntsPlByFreq = new PointF[][][]
                            {
                                this.PntsPl1,
                                this.PntsPl2,
                                this.PntsPl3,
                                this.PntsPl4
                            };
                            VenuePlaneModel venuePlaneModel = this.VenueMdl.VenuePlanes[i];
                            // The line takes the plane's own colour, so the two frequencies are
                            // told apart by dash style instead.
                            Color drawingColor = ColorUtility.Instance.GetDrawingColor((int)venuePlaneModel.Color.R, (int)venuePlaneModel.Color.G, (int)venuePlaneModel.Color.B);
                            if (this.SignalTypeCollection.ModelValue == SignalType.Warble)
                            {
                                using (Pen pen = new Pen(drawingColor))
                                {
                                    pen.Width = 2f;
                                    pen.LineJoin = LineJoin.Bevel;
                                    // Warble draws one line from point set 0 and column 0,
                                    // whatever the checkboxes say.
                                    this.DrawSPLline_OD(gr, pen, i, length, 14, 0, pntsPlByFreq[0], this.delX_OD);
                                }
                            }
                            else
                            {
                                for (int j = 0; j < 2; j++)
                                {
                                    if (this.Freq1to4[j])
                                    {
                                        using (Pen pen = new Pen(drawingColor))
                                        {
                                            pen.Width = 2f;
                                            pen.LineJoin = LineJoin.Bevel;
                                            // The first frequency is solid and the second dashed,
                                            // 3 on and 2 off, counted in pen widths.
                                            if (j == 0)
                                            {
                                                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                                            }
                                            else
                                            {
                                                pen.DashPattern = new float[]
                                                {
                                                    3f,
                                                    2f
                                                };
                                            }
                                            this.DrawSPLline_OD(gr, pen, i, length, 14, j, pntsPlByFreq[j], this.delX_OD);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. A false result from CalcAtten_BGW marks the run as cancelled,
        /// so the completed handler leaves bDataSPL false unless a restart is pending.
        /// </summary>
        public void BgWorkerAtten_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!this.CalcAtten_BGW())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A false result from CalcAtten_OD_BGW marks the run as cancelled, which the completed
        /// handler turns into bDataSPL_OD false.
        /// </summary>
        public void BgWorkerAtten_OD_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!this.CalcAtten_OD_BGW())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Progress from both level workers goes to the same progress bar.
        /// </summary>
        private void BgWorkerAtten_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.UpdateProgressBar(e);
        }

        private void BgWorkerAttenOD_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.UpdateProgressBar(e);
        }

        /// <summary>
        /// Runs after the level worker ends. On an exception it shows the message, appends a
        /// timestamped report to Error.log in the startup folder, and returns with bDataSPL
        /// unchanged. A cancelled run with restartWorkerSPL set starts again at once. Otherwise
        /// bDataSPL records whether the run finished, StartFRcalc is called, and both panels
        /// repaint.
        /// </summary>
        private void BgWorkerAtten_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                BaseMessageBox.Show("BGW ERROR: " + e.Error.Message);
                string path = Application.StartupPath + "\\Error.log";
                string text = "BGW SPL ERROR\nException Name: " + e.Error.GetType().Name + "\nMessage: " + e.Error.Message + "\nCall Stack: \n" + e.Error.StackTrace + "\nSource: ";
                if (e.Error.Source == null)
                {
                    text += "null\n";
                }
                else
                {
                    text = text + e.Error.Source + "\n";
                }
                text += "Method: ";
                if (e.Error.TargetSite == null)
                {
                    text += "null\n";
                }
                else
                {
                    text = text + e.Error.TargetSite.Name + "\n";
                }
                // A failure to write the log is swallowed, so it does not raise out of the
                // handler.
                try
                {
                    StreamWriter streamWriter = new StreamWriter(path, true);
                    streamWriter.WriteLine(DateTime.Now.ToString());
                    streamWriter.WriteLine(text);
                    streamWriter.Close();
                }
                catch (Exception)
                {
                }
                return;
            }
            // The flag is cleared before restarting, so each setting of it yields one restart.
            if (e.Cancelled && this.restartWorkerSPL)
            {
                this.ProgressValue = 0;
                this.restartWorkerSPL = false;
                this._bgWorkerAtten.RunWorkerAsync();
                return;
            }
            this.bDataSPL = !e.Cancelled;
            this.StartFRcalc();
            this.ProgressValue = 0;
            this.MappingPanel.PanelRoom.Refresh();
            this.MappingPanel.panelText.Refresh();
        }

        /// <summary>
        /// Uses the same error handling as the level worker, with its own report title. On success
        /// it sets bDataSPL_OD, marks _lac for redraw, and repaints the distance panels.
        /// StartFRcalc is called only when PredictionSelected is false.
        /// </summary>
        private void BgWorkerAtten_OD_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                BaseMessageBox.Show("BGW ERROR: " + e.Error.Message);
                string path = Application.StartupPath + "\\Error.log";
                string text = "BGW SPL_OD ERROR\nException Name: " + e.Error.GetType().Name + "\nMessage: " + e.Error.Message + "\nCall Stack: \n" + e.Error.StackTrace + "\nSource: ";
                if (e.Error.Source == null)
                {
                    text += "null\n";
                }
                else
                {
                    text = text + e.Error.Source + "\n";
                }
                text += "Method: ";
                if (e.Error.TargetSite == null)
                {
                    text += "null\n";
                }
                else
                {
                    text = text + e.Error.TargetSite.Name + "\n";
                }
                try
                {
                    StreamWriter streamWriter = new StreamWriter(path, true);
                    streamWriter.WriteLine(DateTime.Now.ToString());
                    streamWriter.WriteLine(text);
                    streamWriter.Close();
                }
                catch (Exception)
                {
                }
                return;
            }
            if (e.Cancelled && this.restartWorkerSPL_OD)
            {
                this.ProgressValue = 0;
                this.restartWorkerSPL_OD = false;
                this._bgWorkerAtten_OD.RunWorkerAsync();
                return;
            }
            this.bDataSPL_OD = !e.Cancelled;
            this.ProgressValue = 0;
            this._lac._bRedraw = true;
            this.MappingPanel.panelText.Refresh();
            this.MappingPanel.splOverDistancePanelRoom.Refresh();
            this.MappingPanel.splOverDistancePanelText.Refresh();
            if (!this.PredictionSelected)
            {
                this.StartFRcalc();
            }
        }

        /// <summary>
        /// Starts the coverage calculation. It records the four checkbox states and frequency
        /// indices in Freq1to4 and FreqInd1to4 for the worker, and stops the SPL and level workers.
        /// It then starts BgWorkerIso or, if that worker is still running, asks it to cancel with
        /// restartWorkerIso set.
        /// </summary>
        public void CalcIsoCover()
        {
            this.bDataISO = false;
            this.Freq1to4[0] = this.FrequencyCheckbox[0].Value;
            this.Freq1to4[1] = this.FrequencyCheckbox[1].Value;
            this.Freq1to4[2] = this.FrequencyCheckbox[2].Value;
            this.Freq1to4[3] = this.FrequencyCheckbox[3].Value;
            this.FreqInd1to4[0] = this.Frequencies[0].Index;
            this.FreqInd1to4[1] = this.Frequencies[1].Index;
            this.FreqInd1to4[2] = this.Frequencies[2].Index;
            this.FreqInd1to4[3] = this.Frequencies[3].Index;
            if (this.BgWorkerSPL.IsBusy)
            {
                this.RestartWorker = false;
                this.BgWorkerSPL.CancelAsync();
                // Blocks the UI thread in 200 ms steps until the worker stops.
                // Application.DoEvents keeps messages flowing so the worker's completion can be
                // processed and IsBusy can turn false.
                while (this.BgWorkerSPL.IsBusy)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(200);
                }
            }
            if (this._bgWorkerAtten.IsBusy)
            {
                // With restartWorkerSPL false, the completed handler takes its normal path and
                // leaves bDataSPL false, because the run was cancelled.
                this.restartWorkerSPL = false;
                this._bgWorkerAtten.CancelAsync();
                while (this._bgWorkerAtten.IsBusy)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(200);
                }
            }
            // A running coverage worker is not waited for. It is told to cancel with
            // restartWorkerIso set, and this call returns without starting a new run.
            if (this.BgWorkerIso.IsBusy)
            {
                this.restartWorkerIso = true;
                this.BgWorkerIso.CancelAsync();
                return;
            }
            this.BgWorkerIso.RunWorkerAsync();
        }

        /// <summary>
        /// A false result from CalcIsoCoverBGW marks the run as cancelled.
        /// </summary>
        private void BgWorkerIso_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!this.CalcIsoCoverBGW())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Coverage progress uses the same progress bar as the level workers.
        /// </summary>
        private void BgWorkerIso_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.UpdateProgressBar(e);
        }
    }
}
