/*
 * Draws the text and markers around and on the room graphs of the LAC form: numeric axis labels
 * for the mapping and venue plots, tags for frequency probes, and a column of speaker images with
 * group brackets. CreateVenueMetafile records a panel into the metafile field mf. It picks the
 * venue, mapping or SPL-over-distance panels and calls the grid, label and graph painters with the
 * clipboard flag set. PutMetafileOnClipboard then hands mf to the clipboard and clears bClipboard
 * and bClipBrdOD. The label painters turn grid steps into pixels with the PanelScale factors Xint
 * and Yint and measure from panelRoom. On screen the baseline is panelText's height; in the
 * metafile it is panelRoom's height.
 */
namespace ELRITRA
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using ELRITRA;
    using LACModel;
    using LACUtilities;
    using static LACModel.MappingModel;
    using Region = System.Drawing.Region;

    public partial class LAC : Form, IDisposable, LACModel.IErrMessage
    {
        /// <summary>
        /// Writes tick values for both axes of the room plot: Y values right-aligned to end at Xs,
        /// and X values centred below panelRoom. Each loop walks grid steps from a start value and
        /// converts them to pixels with Yint or Xint. Where a loop tests for it, steps before the
        /// panel are skipped, and each loop stops at the first step past the panel edge. GSx, GSy,
        /// Xint and Yint must therefore be positive for the loops to end. With bClpbrd the text is
        /// black, 8 pt, and placed from panelRoom's own origin, matching the frame built in
        /// CreateVenueMetafile.
        /// </summary>
        public void DrawTextM(Graphics gr, bool isVenue, float Xs, float Ys, DoubleBufferPanel panelRoom, DoubleBufferPanel panelText, bool bClpbrd)
        {
            StringFormat sf = new StringFormat();
            // Venue and mapping views keep separate scales; the grid sizes, zoom factor and shifts
            // used below all come from the one chosen here.
            var PanelScale = isVenue ? VenueVM.PanelScale : MappingVM.PanelScale;

            int GSy = PanelScale.GridSizeY;
            int GSx = PanelScale.GridSizeX;
            int FontSize = GraphFontSize;
            if (bClpbrd)
            {
                // Clipboard output uses a fixed size, so the copy does not follow the on-screen
                // GraphFontSize.
                FontSize = 8;
            }
            using (Font f = new Font("Arial", FontSize))
            { 
            float FHeight = f.GetHeight(gr);
                // DrawString puts the top of the text at the given y, so subtracting this half
                // line height (as OffsetY - Ypix - Ys) centres each Y label on its grid line; X
                // labels do not use Ys.
                Ys += (FHeight / 2);

                // Far alignment makes each Y label end at Xs, so the text runs leftwards, away
                // from the plot.
                sf.Alignment = StringAlignment.Far;

                {
                    float XPos, YPos;
                    // Y pixels count upward from this baseline. On screen it is the height of the
                    // text panel that holds panelRoom. In the metafile the origin is panelRoom's
                    // top-left, so panelRoom's height is the bottom.
                    int OffsetY = panelText.Height;
                    if (bClpbrd)
                    {
                        OffsetY = panelRoom.Height;
                    }
                    // Zoomed in: the view is shifted by RhSh and RwSh, so steps before the visible
                    // range give negative pixels and are passed over with continue.
                    if (PanelScale.ZoomWin > 1)
                    {
                        if(ArrayMdl.ClusterType == ClusterType.Vertical)
                        {
                            // Vertical clusters are labelled from a range centred on zero, split
                            // into whole grid steps plus a remainder. E.g. BoundingHeight 24, GSy
                            // 5: YminAVB -12, YntAVB -2 (truncated toward zero), shft -2. Step i
                            // then sits at (5i + 2 - RhSh) * Yint and is labelled 5(i - 2) +
                            // GraphMinY.
                            float YminAVB = -PanelScale.BoundingHeight / 2;
                            int YntAVB = (int)(YminAVB / GSy);
                            float shft = YminAVB - GSy * YntAVB;
                            float Ypix;
                            for (int i = 0; ; i++)
                            {
                                Ypix = (GSy * i - shft - PanelScale.RhSh) * PanelScale.Yint;
                                if (Ypix < 0)
                                {
                                    continue;
                                }
                                if (Ypix > panelRoom.Height)
                                {
                                    break;
                                }
                                gr.DrawString((GSy * (i + YntAVB) + PanelScale.GraphMinY).ToString(), f, bClpbrd ? Brushes.Black : annotationBrush, Xs, OffsetY - Ypix - Ys, sf);
                            }
                        }
                        else
                        {

                            // Horizontal clusters: the first visible value is GraphMinY shifted by
                            // RhSh, and Ypos rounds it toward zero to a multiple of GSy. E.g. Ymin
                            // 12, GSy 5: Ypos 10, so i = 0 gives -2 * Yint and is skipped, and i =
                            // 1 draws "15" at 3 * Yint.
                            float Ymin = PanelScale.GraphMinY + PanelScale.RhSh;
                            float Ypos = (int)(Ymin / GSy) * GSy;
                            int i;
                            for (i = 0; ; i++)
                            {
                                float Ypix = (Ypos + GSy * i - Ymin) * PanelScale.Yint;
                                if (Ypix < 0)
                                {
                                    continue;
                                }

                                if (Ypix > panelRoom.Height)
                                {
                                    break;
                                }
                                gr.DrawString((Ypos + GSy * i).ToString(), f, bClpbrd ? Brushes.Black : annotationBrush, Xs, OffsetY - Ypix - Ys, sf);
                            }


                        }

                        // Centre alignment holds from here on; the error banner at the end of the
                        // method relies on it too.
                        sf.Alignment = StringAlignment.Center;

                        // On screen the X labels go just below panelRoom inside the text panel; in
                        // the metafile they go directly under panelRoom's bottom edge.
                        YPos = panelRoom.Height + panelRoom.Location.Y;
                        if (bClpbrd)
                        {
                            YPos = panelRoom.Height;
                        }
                        // Same rounding as the Y axis, using the horizontal shift RwSh: e.g. Xmin
                        // 12, GSx 5 starts at 10, which falls left of the panel and is skipped.
                        float Xmin = PanelScale.GraphMinX + PanelScale.RwSh;
                        float Xpos = (int)(Xmin / GSx) * GSx;
                        for (int i = 0; ; i++)
                        {
                            XPos = (Xpos + GSx * i - Xmin) * PanelScale.Xint;
                            if (XPos < 0)
                            {
                                continue;
                            }
                            if (XPos > panelRoom.Width)
                            {
                                break;
                            }
                            // XPos is measured from panelRoom's left edge; Xs moves it onto the
                            // drawing surface.
                            gr.DrawString((Xpos + GSx * i).ToString(), f, bClpbrd ? Brushes.Black : annotationBrush, XPos + Xs, YPos, sf);
                        }

                    }
                    else
                    {
                        // Not zoomed in: when zoomed out (ZoomWin below 1) the vertical-cluster
                        // range is widened by 1/ZoomWin, e.g. ZoomWin 0.5 doubles YminAVB. For a
                        // non-negative bounding height shft is never positive, so Ypix starts at
                        // or above zero.
                        if (ArrayMdl.ClusterType == ClusterType.Vertical)
                        {
                            float YminAVB = -PanelScale.BoundingHeight / 2;

                            if (PanelScale.ZoomWin < 1)
                            {
                                YminAVB /= PanelScale.ZoomWin;
                            }

                            int YntAVB = (int)(YminAVB / GSy);
                            float shft = YminAVB - GSy * YntAVB;
                            float Ypix;
                            for (int i = 0; ; i++)
                            {
                                Ypix = (GSy * i - shft) * PanelScale.Yint;
                                if (Ypix > panelRoom.Height)
                                {
                                    break;
                                }
                                gr.DrawString((GSy * (i + YntAVB) + PanelScale.GraphMinY).ToString(), f, bClpbrd ? Brushes.Black : annotationBrush, Xs, OffsetY - Ypix - Ys, sf);
                            }

                        }
                        else
                        {
                            // Unzoomed horizontal clusters: labels start at GraphMinY on the panel
                            // bottom and step by GSy.
                            for (int i = 0; ; i++)
                            {
                                float Ypix = GSy * i * PanelScale.Yint;
                                if (Ypix > panelRoom.Height)
                                {
                                    break;
                                }
                                gr.DrawString((GSy * i + PanelScale.GraphMinY).ToString(), f, bClpbrd ? Brushes.Black : annotationBrush, Xs, OffsetY - Ypix - Ys, sf);
                            }



                        }

                        sf.Alignment = StringAlignment.Center;

                        YPos = panelRoom.Height + panelRoom.Location.Y;
                        if (bClpbrd)
                        {
                            YPos = panelRoom.Height;
                        }
                        // Unzoomed X axis: vertical clusters count from GraphMinX at the left
                        // edge; horizontal clusters start from a rounded multiple of GSx.
                        if (ArrayMdl.ClusterType == ClusterType.Vertical)
                        {
                            for (int i = 0; ; i++)
                            {
                                XPos = GSx * i * PanelScale.Xint;
                                if (XPos > panelRoom.Width)
                                {
                                    break;
                                }

                                gr.DrawString((GSx * i + PanelScale.GraphMinX).ToString(), f, bClpbrd ? Brushes.Black : annotationBrush, XPos + Xs, YPos, sf);
                            }
                        }
                        else
                        {
                            // Rounds GraphMinX toward zero to a multiple of GSx: 12 with GSx 5
                            // gives 10, drawn at -2 * Xint from the panel's left edge.
                            float Xpos = (int)(PanelScale.GraphMinX / GSx) * GSx;
                            for (int i = 0; ; i++)
                            {
                                float Xpix = (Xpos + GSx * i - PanelScale.GraphMinX) * PanelScale.Xint;
                                if (Xpix > panelRoom.Width)
                                {
                                    break;
                                }

                                gr.DrawString((GSx * i + Xpos).ToString(), f, bClpbrd ? Brushes.Black : annotationBrush, Xpix + Xs, YPos, sf);
                            }
                        }



                    }
                }
            }

            // Clipboard copies of staircase graphs carry the current error text as a banner. It is
            // a red band the height of tbError across the top of panelRoom, with the text in white
            // bold centred on the panel's midpoint.
            if (MappingVM.MappingGraphType == GraphType.Staircase && MappingVM.MappingPanel.GLwin.Visible && bShowWarning && bClpbrd && MappingVM.MappingPanel.tbError.Visible && MappingVM.MappingPanel.tbError.Text.Length > 0)
            {
                gr.FillRectangle(ColorUtility.Instance.GetDrawingBrush("RedColor"), 0, 0, panelRoom.Width, MappingVM.MappingPanel.tbError.Height);
                using (Font fnt = new Font("Arial", 12, FontStyle.Bold))
                {
                    gr.DrawString(MappingVM.MappingPanel.tbError.Text, fnt, ColorUtility.Instance.GetDrawingBrush("WhiteColor"), (float)(panelRoom.Width / 2), 0f, sf);
                }
            }
        }


/// <summary>
/// Label painter for the mapping view's SPL-over-distance graph, always on MappingVM's scale. It
/// follows DrawTextM, except in the horizontal-cluster Y branches. There the values come from a
/// level range derived here from the maximum SPL and stepped by 5. YmaxOD, YminOD and YintOD are
/// written to MappingVM before any text is drawn.
/// </summary>
public void DrawTextM_OD(Graphics gr, float Xs, float Ys, DoubleBufferPanel panelRoom, DoubleBufferPanel panelText, bool bClpbrd)
{
    StringFormat sf = new StringFormat();
    var PanelScale = MappingVM.PanelScale;

    int GSy = PanelScale.GridSizeY;
    int GSx = PanelScale.GridSizeX;
    int FontSize = GraphFontSize;
    if (bClpbrd)
    {
        FontSize = 8;
    }

    float Max = MappingVM.GetMaxSPL();
    // YmaxOD is the maximum rounded to the nearest multiple of 5, plus one more step of 5. Max
    // 97.3 gives (int)(99.8 / 5) = 19, +1, so 100; Max 98 gives (int)(100.5 / 5) = 20, +1, so 105.
    // The range spans Fmin units down from there, and YintOD is pixels per unit over the
    // SPL-over-distance panel's height.
    MappingVM.YmaxOD = ((int)((Max + 2.5f) / 5f) + 1) * 5;
    MappingVM.YminOD = MappingVM.YmaxOD - Fmin;
    MappingVM.YintOD = MappingVM.MappingPanel.splOverDistancePanelRoom.Height / Fmin;

    using (Font f = new Font("Arial", FontSize))
    { 
    float FHeight = f.GetHeight(gr);
        Ys += (FHeight / 2);

        sf.Alignment = StringAlignment.Far;

        {
            float XPos, YPos;
            int OffsetY = panelText.Height;
            if (bClpbrd)
            {
                OffsetY = panelRoom.Height;
            }
            // The zoomed-in branches match DrawTextM, shifting by RhSh and RwSh and skipping
            // negative pixels.
            if (PanelScale.ZoomWin > 1)
            {
                if(ArrayMdl.ClusterType == ClusterType.Vertical)
                {
                    float YminAVB = -PanelScale.BoundingHeight / 2;
                    int YntAVB = (int)(YminAVB / GSy);
                    float shft = YminAVB - GSy * YntAVB;
                    float Ypix;
                    for (int i = 0; ; i++)
                    {
                        Ypix = (GSy * i - shft - PanelScale.RhSh) * PanelScale.Yint;
                        if (Ypix < 0)
                        {
                            continue;
                        }
                        if (Ypix > panelRoom.Height)
                        {
                            break;
                        }
                        gr.DrawString((GSy * (i + YntAVB) + PanelScale.GraphMinY).ToString(), f, bClpbrd ? Brushes.Black : annotationBrush, Xs, OffsetY - Ypix - Ys, sf);
                    }
                }
                else
                {
                    // A fixed step of 5 matches the multiples of 5 used for YmaxOD. Only this
                    // branch and its unzoomed twin change GSy, so the vertical-cluster branches
                    // keep the scale's grid size.
                    GSy = 5;

                    for (int i = 0; ; i++)
                    {
                        // Level labels start at YminOD on the panel bottom, and their pixels use
                        // YintOD rather than PanelScale.Yint.
                        float y = GSy * i * MappingVM.YintOD;

                        if (y < 0)
                        {
                            continue;
                        }

                        if (y > panelRoom.Height)
                        {
                            break;
                        }
                        gr.DrawString((MappingVM.YminOD + GSy * i).ToString(), f, bClpbrd ? Brushes.Black : annotationBrush, Xs, OffsetY - y - Ys, sf);
                    }
                }

                sf.Alignment = StringAlignment.Center;

                YPos = panelRoom.Height + panelRoom.Location.Y;
                if (bClpbrd)
                {
                    YPos = panelRoom.Height;
                }
                float Xmin = PanelScale.GraphMinX + PanelScale.RwSh;
                float Xpos = (int)(Xmin / GSx) * GSx;
                for (int i = 0; ; i++)
                {
                    XPos = (Xpos + GSx * i - Xmin) * PanelScale.Xint;
                    if (XPos < 0)
                    {
                        continue;
                    }
                    if (XPos > panelRoom.Width)
                    {
                        break;
                    }
                    gr.DrawString((Xpos + GSx * i).ToString(), f, bClpbrd ? Brushes.Black : annotationBrush, XPos + Xs, YPos, sf);
                }

            }
            else
            {
                // The unzoomed branches match DrawTextM apart from the level labels.
                if (ArrayMdl.ClusterType == ClusterType.Vertical)
                {
                    float YminAVB = -PanelScale.BoundingHeight / 2;

                    if (PanelScale.ZoomWin < 1)
                    {
                        YminAVB /= PanelScale.ZoomWin;
                    }

                    int YntAVB = (int)(YminAVB / GSy);
                    float shft = YminAVB - GSy * YntAVB;
                    float Ypix;
                    for (int i = 0; ; i++)
                    {
                        Ypix = (GSy * i - shft) * PanelScale.Yint;
                        if (Ypix > panelRoom.Height)
                        {
                            break;
                        }
                        gr.DrawString((GSy * (i + YntAVB) + PanelScale.GraphMinY).ToString(), f, bClpbrd ? Brushes.Black : annotationBrush, Xs, OffsetY - Ypix - Ys, sf);
                    }

                }
                else
                {
                    // The same 5-unit level labels as in the zoomed branch.
                    GSy = 5;

                    for (int i = 0; ; i++)
                    {
                        float y = GSy * i * MappingVM.YintOD;

                        if (y < 0)
                        {
                            continue;
                        }

                        if (y > panelRoom.Height)
                        {
                            break;
                        }
                        gr.DrawString((MappingVM.YminOD + GSy * i).ToString(), f, bClpbrd ? Brushes.Black : annotationBrush, Xs, OffsetY - y - Ys, sf);
                    }

                }

                sf.Alignment = StringAlignment.Center;

                YPos = panelRoom.Height + panelRoom.Location.Y;
                if (bClpbrd)
                {
                    YPos = panelRoom.Height;
                }
                if (ArrayMdl.ClusterType == ClusterType.Vertical)
                {
                    for (int i = 0; ; i++)
                    {
                        XPos = GSx * i * PanelScale.Xint;
                        if (XPos > panelRoom.Width)
                        {
                            break;
                        }

                        gr.DrawString((GSx * i + PanelScale.GraphMinX).ToString(), f, bClpbrd ? Brushes.Black : annotationBrush, XPos + Xs, YPos, sf);
                    }
                }
                else
                {
                    float Xpos = (int)(PanelScale.GraphMinX / GSx) * GSx;
                    for (int i = 0; ; i++)
                    {
                        XPos = (Xpos + GSx * i - PanelScale.GraphMinX) * PanelScale.Xint;
                        if (XPos > panelRoom.Width)
                        {
                            break;
                        }

                        gr.DrawString((GSx * i + Xpos).ToString(), f, bClpbrd ? Brushes.Black : annotationBrush, XPos + Xs, YPos, sf);
                    }
                }
            }
        }
    }

    // ShowErrors draws the error messages only on clipboard copies, only with warnings on, only
    // for graph types other than Distance, and only when the option allows it.
    if (bShowWarning && bClpbrd && MappingVM.MappingGraphType != GraphType.Distance && OptionsMdl.ShowErrorMessagesInAcousticalMappingPage)
    {
        ShowErrors(gr);
    }

}

        /// <summary>
        /// Records the panel currently shown into the metafile field mf for Copy to Clipboard. The
        /// frame is panelText's size, offset by panelRoom's Location, so the metafile origin is
        /// panelRoom's top-left. Grid and labels are drawn first with the whole frame as clip, so
        /// text can sit in the margin at negative coordinates. The graph is then drawn clipped to
        /// panelRoom. mf stays set until PutMetafileOnClipboard sends it.
        /// </summary>
        public void CreateVenueMetafile(Graphics gr)
        {
            DoubleBufferPanel panelRoom = new DoubleBufferPanel();
            DoubleBufferPanel panelText = new DoubleBufferPanel();
            // Venue mode takes the venue panels. Otherwise the SPL-over-distance panels are used
            // only when that graph type is shown and bClipBrdOD is set, else the main mapping
            // panels.
            bool isVenue = PanelVM.CurPanelMode == PanelVM.PanelModes.Venue;
            if (!isVenue)
            {
                if (MappingVM.MappingGraphType == GraphType.Distance && bClipBrdOD)
                {
                    panelRoom = MappingVM.MappingPanel.splOverDistancePanelRoom;
                    panelText = MappingVM.MappingPanel.splOverDistancePanelText;
                }
                else
                {
                    panelRoom = MappingVM.MappingPanel.PanelRoom;
                    panelText = MappingVM.MappingPanel.panelText;
                }

            }
            else
            {
                panelRoom = VenueVM.panelRoomV;
                panelText = VenueVM.panelTextV;
 
            }

            // gr's device context is the reference device that gives the metafile its resolution;
            // gr cannot be drawn on while the handle is held.
            IntPtr hdc = gr.GetHdc();
            try
            {
                // EmfPlusDual stores both EMF+ and plain EMF records, so programs that only play
                // GDI metafiles can still show the copy.
                mf = new Metafile(hdc, new System.Drawing.Rectangle(-panelRoom.Location.X, -panelRoom.Location.Y, panelText.Bounds.Width, panelText.Bounds.Height), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
            }
            catch (Exception ex)
            {
                // On failure the user sees the exception text, nothing is drawn, and mf keeps
                // whatever it held before.
                LACUtilities.BaseMessageBox.Show(ex.Message, "", null, null, null);
                return;
            }
            gr.ReleaseHdc(hdc);
            // Drawing through gr2 records into mf; the recording is complete only once gr2 is
            // disposed.
            Graphics gr2 = Graphics.FromImage((Image)mf);

            SmoothingMode savedSmoothingMode = gr2.SmoothingMode;

            // The first clip is the whole frame, so labels left of and below panelRoom are kept.
            gr2.Clip = new Region(new Rectangle(-panelRoom.Location.X, -panelRoom.Location.Y, panelText.Bounds.Width, panelText.Bounds.Height));

            using (Pen p = new Pen(ColorUtility.Instance.GetDrawingColor("BlackColor")))
            {
                p.Width = .5f;
                // A thin outline of panelRoom at the origin, with the grid and labels drawn around
                // it.
                gr2.DrawRectangle(p, 0, 0, panelRoom.Width, panelRoom.Height);
            }
            if (MappingVM.MappingGraphType == GraphType.Distance && bClipBrdOD)
            {
                DrawGrid_OD(gr2);
                // Offsets of 0 and clipboard true make the label painter measure from panelRoom's
                // height, matching this frame.
                DrawTextM_OD(gr2, 0, 0, panelRoom, panelText, true);
            }
            else
            {
                DrawGrid(gr2, isVenue);
                DrawTextM(gr2, isVenue, 0f, 0f, panelRoom, panelText, true);
            }


            // Antialiasing applies only to the graph; the grid and text above were drawn in the
            // saved mode.
            gr2.SmoothingMode = SmoothingMode.AntiAlias;

            // The second clip confines the graph to panelRoom, so curves cannot spill into the
            // label margin.
            gr2.Clip = new Region(new Rectangle(0, 0, panelRoom.Bounds.Width, panelRoom.Bounds.Height));

            if (!isVenue)
            {
                if (MappingVM.MappingGraphType == GraphType.Distance && bClipBrdOD)
                {
                    MappingVM.DrawMappingGraph_OD(gr2);
                }
                else
                {
                    MappingVM.DrawMappingGraph(gr2);
                }
            }
            else
            {
                VenueVM.DrawVenueGraph(gr2);
            }

            gr2.SmoothingMode = savedSmoothingMode;


            // Disposing gr2 ends the recording and leaves the finished metafile in mf.
            gr2.Dispose();

        }

        /// <summary>
        /// The end of a Copy to Clipboard, in the paint handler of the panel copied: mf goes to the
        /// clipboard as an enhanced metafile, and the flags are reset so the panels are drawn in
        /// their own colours again.
        /// </summary>
        public void PutMetafileOnClipboard(Control owner)
        {
            try
            {
                // With mf null nothing is put on the clipboard, but the flags below are still
                // reset.
                if (mf != null)
                    ClipboardMetafileHelper.PutEnhMetafileOnClipboard(owner.Handle, mf);
            }
            finally
            {
                // The reset sits in finally, so an exception from the clipboard call cannot leave
                // either flag set.
                bClipboard = bClipBrdOD = false;
            }
        }


        /// <summary>
        /// Draws a tag for each activated probe among the first eight. A tag is a filled square
        /// with the probe number, set 28.75 px from the probe's point at right angles to its
        /// nearest venue plane. A triangle points from the square's centre back to that point.
        /// Probe positions are relative to the plane's first point P1L and are scaled by UnitsCF,
        /// then by Xint. xmin and ymin are the values placed at the panel's left and bottom edges,
        /// and y is flipped to grow upward.
        /// </summary>
        public void DrawFreqProbes2(Graphics gr, bool isVenue, float xmin, float ymin)
        {
            int Bheight = isVenue? VenueVM.panelRoomV.Height : MappingVM.MappingPanel.PanelRoom.Height;

            PanelScale PnlSc = isVenue ? VenueVM.PanelScale : MappingVM.PanelScale;

            using (Pen p = new Pen(ColorUtility.Instance.GetDrawingColor("BlackColor")))
            {
                p.Width = 3;

                // The loop count is fixed, so FreqProbes must hold at least 8 entries.
                for (int i = 0; i < 8; i++)
                {
                    if (VenueMdl.FreqProbes[i].activated)
                    {
                        p.Color = WpfColorToColor(VenueMdl.FreqProbes[i].color);
                        int NearestPlaneIndx = VenueMdl.ProbePlane(i);
                        
                        VenuePlaneVM plane = VenueVM.PlaneList[NearestPlaneIndx];
                        float X1 = plane.P1L.X;
                        float X2 = plane.P2L.X;
                        float Y1 = plane.P1L.Y;


                        float PrbX = VenueMdl.FreqProbes[i].pos.X;
                        float PrbY = VenueMdl.FreqProbes[i].pos.Y;

                        // Probe coordinates are stored relative to the plane's P1L; adding it
                        // gives a venue position, which UnitsCF then scales.
                        float PrbPosX = (PrbX + X1) * UnitsCF;
                        float PrbPosY = (PrbY + Y1) * UnitsCF;

                        float PosX = (PrbPosX - xmin) * PnlSc.Xint;
                        // Xint serves both axes, so x and y share one scale; subtracting from
                        // Bheight turns the upward y into screen pixels.
                        float PosY = Bheight - (PrbPosY - ymin) * PnlSc.Xint;

                        // alpha sets which way the label is pushed off. A plane with X1 == X2
                        // keeps alpha = π (cos -1, sin 0), so the label centre lands 28.75 px
                        // right of the probe. Any other plane turns its angle by -π/2, giving a
                        // direction perpendicular to it.
                        double alpha = Math.PI;

                        if (X1 != X2)
                        {
                            alpha = VenueMdl.VenuePlanes[NearestPlaneIndx].Angle() - Math.PI / 2;
                        }

                        float sn = (float)Math.Sin(alpha);
                        float cs = (float)Math.Cos(alpha);
                        float OffsetX = 28.75f;

                        // Screen y grows downward, which is why the sine term is added here while
                        // the cosine term is subtracted.
                        float PosX_S = PosX - (float)cs * OffsetX;
                        float PosY_S = PosY + (float)sn * OffsetX;

                        // Top-left of the label square, taking 11.5 px as its half-size from the
                        // centre; the square drawn is ProbeLabelWidth on each side.
                        float PosX_D = (PosX_S - 11.5f);
                        float PosY_D = (PosY_S - 11.5f);
                        SolidBrush br = new SolidBrush(p.Color);

                        // Half-width of the pointer's base: the label distance of 28.75 px times
                        // sin 0.3, about 8.5 px. The two base corners lie at the label centre ± a
                        // along (sn, cs), which is perpendicular to the probe-to-label direction
                        // (-cs, sn). The apex is the probe point itself.
                        double a = Math.Sqrt(((PosX - PosX_S) * (PosX - PosX_S) + (PosY - PosY_S) * (PosY - PosY_S))) * Math.Sin(.3);
                        float X1a = (float)(PosX_S - sn * a);
                        float X2a = (float)(PosY_S - cs * a);
                        float X3a = (float)(PosX_S + sn * a);
                        float X4a = (float)(PosY_S + cs * a);

                        List<PointF> polyPoints = new List<System.Drawing.PointF>
                        {
                            new PointF(X1a, X2a), new PointF(X3a, X4a), new PointF(PosX, PosY)
                        };

                        // The triangle is filled before the square, so the square covers the base
                        // and the pointer seems to come out of the label.
                        gr.FillPolygon(br, polyPoints.ToArray());

                        gr.FillRectangle(br, PosX_D, PosY_D, ProbeLabelWidth, ProbeLabelWidth);
                        // The 1-based probe number, centred in the square in white bold.
                        var txt = (i + 1).ToString();
                        Font fnt = new Font("Arial", 12, FontStyle.Bold);
                        StringFormat drawFormat = new System.Drawing.StringFormat
                        {
                            Alignment = StringAlignment.Center,
                            LineAlignment = StringAlignment.Center
                        };
                        gr.DrawString(txt, fnt, ColorUtility.Instance.GetDrawingBrush("WhiteColor"), new RectangleF(PosX_D, PosY_D, ProbeLabelWidth, ProbeLabelWidth), drawFormat);
                    }

                }
            }
        }

        /// <summary>
        /// Draws the speaker column with group brackets into rect, or the words "Not Available!"
        /// when groups in ColGroups overlap. Group members are 1-based box numbers. Some mixes of
        /// box types are drawn as one picture through DrawInd_Groups. Otherwise each box in
        /// ArrayMdl.Speakers is stacked top to bottom as its own image, scaled to fit, and each
        /// group gets a bracket joining the vertical centres of its boxes.
        /// </summary>
        private void DrawGroups(Graphics gr, Rectangle rect)
        {
            if (ArrayMdl.NumBoxes == 0)
            {
                return;
            }

            int SegmCount = ColGroups.Count;

            /// check for segmentation validity
            if (SegmCount > 1)
            {
                // IND1 and IND2 hold the lowest and highest box number of each group already
                // handled. A member of a later group inside an earlier group's span fails the
                // check. E.g. {1,2},{3,4} passes, but {1,3},{2} fails because 2 lies in 1..3.
                int[] IND1 = new int[SegmCount];
                int[] IND2 = new int[SegmCount];

                for (int i = 0; i < SegmCount; i++)
                {
                    if (i > 0)
                    {
                        // Only later groups are tested against the spans of earlier ones, so the
                        // first group is never tested itself.
                        for (int j = 0; j < ColGroups[i].Count; j++)
                        {
                            var b1 = ColGroups[i][j];
                            for (int k = 0; k < i; k++)
                            {
                                if (b1 >= IND1[k] && b1 <= IND2[k])
                                {
                                    using (Font fnt = new Font("Arial", 10, FontStyle.Bold))
                                    {
                                        StringFormat drawFormat = new System.Drawing.StringFormat
                                        {
                                            Alignment = StringAlignment.Center,
                                            LineAlignment = StringAlignment.Center
                                        };
                                        // The message is centred in rect, and the method returns
                                        // without drawing any boxes.
                                        gr.DrawString("Not Available!", fnt, ColorUtility.Instance.GetDrawingBrush("RedColor"), rect, drawFormat);
                                    }
                                    return;
                                }
                            }
                        }
                    }
                    // The minimum starts at 1000 and the maximum at 0, so the first member sets
                    // both; this holds for box numbers below 1000.
                    IND1[i] = 1000;
                    IND2[i] = 0;
                    for (int j = 0; j < ColGroups[i].Count; j++)
                    {
                        int b1 = ColGroups[i][j];
                        if (IND1[i] > b1)
                        {
                            IND1[i] = b1;
                        }

                        if (IND2[i] < b1)
                        {
                            IND2[i] = b1;
                        }
                    }
                }
            }

            // Resource images for the box types, named as they stand; types that share a picture
            // share one bitmap in the cases below.
            Bitmap MPR10 = ELRITRA.Properties.Resources.V25;
            Bitmap MPR12 = ELRITRA.Properties.Resources.V20;

            Bitmap MPR14 = ELRITRA.Properties.Resources.S28;
            Bitmap MPR14C = ELRITRA.Properties.Resources.S28_C;
            Bitmap MPR15 = ELRITRA.Properties.Resources.S25;
            Bitmap MPR15C = ELRITRA.Properties.Resources.S25_C;

            Bitmap MPR16 = ELRITRA.Properties.Resources.A12;
            Bitmap MPR17 = ELRITRA.Properties.Resources.A8;

            Bitmap MPR18 = ELRITRA.Properties.Resources.B18;
            Bitmap MPR18C = ELRITRA.Properties.Resources.B18_C;

            Bitmap MPR19 = ELRITRA.Properties.Resources.B28;
            Bitmap MPR19C = ELRITRA.Properties.Resources.B28_C;


            // Flags for which families of box types occur in the array; they decide the
            // one-picture shortcut and the scale reference below.
            bool IND_1716 = false, IND_1112 = false, IND_Series = false, IND_SeriesM = false, IND_SeriesM23 = false, IND_SeriesE = false, IND_S28 = false, IND_S25 = false, IND_SANano = false;


            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                // A box type with no case here leaves every flag unchanged.
                switch (ArrayMdl.Speakers[i].Type)
                {
                    case BoxTypes.CBT70MC:
                    case BoxTypes.CBT70MC_H:
                        IND_1112 = true;
                        break;
                    case BoxTypes.PRX412SW:
                        IND_SeriesM = true;
                        break;
                    case BoxTypes.PRX418XLFW:
                        IND_Series = true;
                        break;
                    case BoxTypes.PRX422XLFW:
                        IND_SeriesE = true;
                        break;
                    case BoxTypes.CBT50LA2:
                        IND_S25 = true;
                        break;
                    case BoxTypes.CBT50LA1:
                        IND_S28 = true;
                        break;
                    case BoxTypes.PRX815W:
                    case BoxTypes.PRX818XLFW:
                        IND_SeriesM23 = true;
                        break;
                    case BoxTypes.CBT70LA:
                        IND_1716 = true;
                        break;
                    case BoxTypes.AWC60P_AWC82_86T:
                    case BoxTypes.AWC60P_AWC82_66T_Nano:
                        IND_SANano = true;
                        break;
                    case BoxTypes.CBT70LA_H:
                        IND_1716 = true;
                        break;
                    case BoxTypes.AWA6:
                    case BoxTypes.AWC8XX:
                    case BoxTypes.AWC82_86:
                    case BoxTypes.AWC82_66:
                        IND_SANano = true;
                        break;
                    case BoxTypes.PRX835W:
                        IND_1716 = true;
                        break;
                    case BoxTypes.Nano625P:
                        IND_1716 = true;
                        break;
                }
            }

            // One-picture cases are tested in this order, and the first match wins. E.g. an array
            // with IND_1716 boxes and no IND_SANano boxes always gets MPR17, whatever else it
            // contains.
            if (IND_1716 && (!IND_SANano))
            {
                DrawInd_Groups(gr, rect, MPR17);
                return;

            }
            if (IND_SeriesM23)
            {
                DrawInd_Groups(gr, rect, MPR16);
                return;

            }
            if (IND_SeriesM && (!IND_S25) && (!IND_1112))
            {
                DrawInd_Groups(gr, rect, MPR12);
                return;
            }
            if (IND_S25 && (!IND_S28) && (!IND_SeriesM))
            {
                DrawInd_Groups(gr, rect, MPR15);
                return;
            }
            if (IND_1112 && (!IND_Series) && (!IND_SeriesM))
            {
                DrawInd_Groups(gr, rect, MPR10);
                return;
            }
            if (IND_Series && (!IND_SeriesE) && (!IND_1112))
            {
                DrawInd_Groups(gr, rect, MPR14);
                return;
            }

            // Stacked layout: images take 75% of rect's width unless the height check below
            // shrinks them.
            float wwmax = (float)(rect.Width) * 0.75f;
            float Hmax = 0;
            float SumHeight = 0;

            // SumHeight totals the native pixel heights of all box images before scaling; types
            // with no case add nothing and get no image below.
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                switch (ArrayMdl.Speakers[i].Type)
                {
                    case BoxTypes.CBT70MC:
                    case BoxTypes.CBT70MC_H:
                        SumHeight += MPR10.Height;
                        break;
                    case BoxTypes.PRX418XLFW:
                        SumHeight += MPR14.Height;
                        break;
                    case BoxTypes.PRX422XLFW:
                        SumHeight += MPR14C.Height;
                        break;
                    case BoxTypes.PRX412SW:
                        SumHeight += MPR12.Height;
                        break;
                    case BoxTypes.CBT50LA2:
                    case BoxTypes.CBT50LA1:
                        SumHeight += MPR15.Height;
                        break;
                    case BoxTypes.CBT70LA:
                        SumHeight += MPR17.Height;
                        break;
                    case BoxTypes.AWC60P_AWC82_86T:
                    case BoxTypes.AWC60P_AWC82_66T_Nano:
                        SumHeight += MPR18.Height;
                        break;
                    case BoxTypes.PRX825S:
                    case BoxTypes.PRX828SW:
                        SumHeight += MPR19.Height;
                        break;
                    case BoxTypes.CBT70LA_H:
                        SumHeight += MPR17.Height;
                        break;
                    case BoxTypes.AWA6:
                    case BoxTypes.AWC8XX:
                    case BoxTypes.AWC82_86:
                    case BoxTypes.AWC82_66:
                        SumHeight += MPR18.Height;
                        break;
                    case BoxTypes.PRX835W:
                        SumHeight += MPR17.Height;
                        break;
                    case BoxTypes.Nano625P:
                        SumHeight += MPR17.Height;
                        break;
                }
            }

            // Iscale makes a reference image fill wwmax. MPR12 is used when IND_SeriesM or IND_S25
            // boxes occur without IND_1112 or IND_Series, MPR17 for the IND_1716 and IND_SANano
            // families, and MPR10 otherwise.
            float Iscale = 1f;
            if ((IND_SeriesM | IND_S25) && (!(IND_1112 | IND_Series)))
            {
                Iscale = wwmax / MPR12.Width;
            }
            else if (IND_1716 | IND_SANano)
            {
                Iscale = wwmax / MPR17.Width;
            }
            else
            {
                Iscale = wwmax / MPR10.Width;
            }

            Hmax = Iscale * (float)SumHeight;

            // Leaves 20 px at the top and 20 at the bottom. If the stack is too tall, Iscale and
            // wwmax shrink by the same ratio, so the images keep their aspect. E.g. rect 400×300
            // gives wwmax 300; if MPR10 is 150 px wide, Iscale is 2. A SumHeight of 200 then gives
            // Hmax 400 > 260, so both scale by 0.65, to 1.3 and 195.
            float Yheight = (float)(rect.Height) - 40;

            if (Hmax > Yheight)
            {
                Iscale *= Yheight / Hmax;
                wwmax *= Yheight / Hmax;
            }

            // The column is centred in rect's width less 20 px, leaving room for the brackets on
            // its right; drawing starts 20 px below the top.
            float xPos = rect.Location.X + ((float)(rect.Width) - 20f - wwmax) / 2.0f;
            float yPos = rect.Location.Y + 20f;
            // Vertical centre of each drawn box by box index, read later by the bracket ticks; it
            // has room for 24 boxes.
            float[] YPositions = new float[24];

            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                switch (ArrayMdl.Speakers[i].Type)
                {
                    case BoxTypes.CBT70MC:
                    case BoxTypes.CBT70MC_H:
                        // Each case draws its image wwmax wide and its native height times Iscale
                        // tall, records its centre, then moves yPos down by that height.
                        float hh = MPR10.Height * Iscale;
                        gr.DrawImage((Image)MPR10, new RectangleF(xPos, yPos, wwmax, hh));
                        YPositions[i] = yPos + hh / 2;
                        yPos += hh;
                        break;
                    case BoxTypes.PRX418XLFW:
                        hh = MPR14.Height * Iscale;
                        gr.DrawImage((Image)MPR14, new RectangleF(xPos, yPos, wwmax, hh));
                        YPositions[i] = yPos + hh / 2;
                        yPos += hh;
                        break;
                    case BoxTypes.PRX422XLFW:
                        hh = MPR14C.Height * Iscale;
                        gr.DrawImage((Image)MPR14C, new RectangleF(xPos, yPos, wwmax, hh));
                        YPositions[i] = yPos + hh / 2;
                        yPos += hh;
                        break;
                    case BoxTypes.PRX412SW:
                        hh = MPR12.Height * Iscale;
                        // When IND_1112 or IND_Series boxes are present, this image is drawn at
                        // MPR12's width ratio to MPR10 of wwmax and centred in the column.
                        if (IND_1112 | IND_Series)
                        {
                            float WW = wwmax * MPR12.Width / MPR10.Width;
                            gr.DrawImage((Image)MPR12, new RectangleF(xPos + (wwmax - WW) / 2, yPos, WW, hh));
                        }
                        else
                        {
                            gr.DrawImage((Image)MPR12, new RectangleF(xPos, yPos, wwmax, hh));
                        }
                        
                        YPositions[i] = yPos + hh / 2;
                        yPos += hh;
                        break;
                    case BoxTypes.CBT50LA2:
                    case BoxTypes.CBT50LA1:
                        hh = MPR15.Height * Iscale;

                        if (IND_1112 | IND_Series)
                        {
                            float WW = wwmax * MPR12.Width / MPR10.Width;

                            // CBT50LA2 uses MPR15 and CBT50LA1 uses the MPR15C variant, at the
                            // same size and position.
                            if (ArrayMdl.Speakers[i].Type == BoxTypes.CBT50LA2)
                            {
                                gr.DrawImage((Image)MPR15, new RectangleF(xPos + (wwmax - WW) / 2, yPos, WW, hh));
                            }
                            else
                            {
                                gr.DrawImage((Image)MPR15C, new RectangleF(xPos + (wwmax - WW) / 2, yPos, WW, hh));
                            }
                        }
                        else
                        {
                            if (ArrayMdl.Speakers[i].Type == BoxTypes.CBT50LA2)
                            {
                                gr.DrawImage((Image)MPR15, new RectangleF(xPos, yPos, wwmax, hh));
                            }
                            else
                            {
                                gr.DrawImage((Image)MPR15C, new RectangleF(xPos, yPos, wwmax, hh));
                            }
                        }
                        YPositions[i] = yPos + hh / 2;
                        yPos += hh;
                        break;
                    case BoxTypes.CBT70LA:
                        hh = MPR17.Height * Iscale;
                        gr.DrawImage((Image)MPR17, new RectangleF(xPos, yPos, wwmax, hh));
                        YPositions[i] = yPos + hh / 2;
                        yPos += hh;
                        break;
                    case BoxTypes.AWC60P_AWC82_86T:
                    case BoxTypes.AWC60P_AWC82_66T_Nano:
                        hh = MPR18.Height * Iscale;

                        // The 86T type uses MPR18 and the Nano type uses the MPR18C variant.
                        if (ArrayMdl.Speakers[i].Type == BoxTypes.AWC60P_AWC82_86T)
                        {
                            gr.DrawImage((Image)MPR18, new RectangleF(xPos, yPos, wwmax, hh));
                        }
                        else
                        {
                            gr.DrawImage((Image)MPR18C, new RectangleF(xPos, yPos, wwmax, hh));
                        }
                        YPositions[i] = yPos + hh / 2;
                        yPos += hh;
                        break;
                    case BoxTypes.PRX825S:
                    case BoxTypes.PRX828SW:
                        hh = MPR19.Height * Iscale;
                        // PRX825S uses MPR19 and PRX828SW uses MPR19C; neither sets a flag in the
                        // first switch, so they never trigger a one-picture case.
                        if (ArrayMdl.Speakers[i].Type == BoxTypes.PRX825S)
                        {
                            gr.DrawImage((Image)MPR19, new RectangleF(xPos, yPos, wwmax, hh));
                        }
                        else
                        {
                            gr.DrawImage((Image)MPR19C, new RectangleF(xPos, yPos, wwmax, hh));
                        }
                        YPositions[i] = yPos + hh / 2;
                        yPos += hh;
                        break;
                    case BoxTypes.CBT70LA_H:
                        hh = MPR17.Height * Iscale;
                        gr.DrawImage((Image)MPR17, new RectangleF(xPos, yPos, wwmax, hh));
                        YPositions[i] = yPos + hh / 2;
                        yPos += hh;
                        break;
                    case BoxTypes.AWA6:
                    case BoxTypes.AWC8XX:
                    case BoxTypes.AWC82_86:
                    case BoxTypes.AWC82_66:
                        hh = MPR18.Height * Iscale;

                        if (ArrayMdl.Speakers[i].Type == BoxTypes.AWC60P_AWC82_86T)
                        {
                            gr.DrawImage((Image)MPR18, new RectangleF(xPos, yPos, wwmax, hh));
                        }
                        else
                        {
                            gr.DrawImage((Image)MPR18C, new RectangleF(xPos, yPos, wwmax, hh));
                        }
                        YPositions[i] = yPos + hh / 2;
                        yPos += hh;
                        break;
                    case BoxTypes.PRX835W:
                        hh = MPR17.Height * Iscale;
                        gr.DrawImage((Image)MPR17, new RectangleF(xPos, yPos, wwmax, hh));
                        YPositions[i] = yPos + hh / 2;
                        yPos += hh;
                        break;
                    case BoxTypes.Nano625P:
                        hh = MPR17.Height * Iscale;
                        gr.DrawImage((Image)MPR17, new RectangleF(xPos, yPos, wwmax, hh));
                        YPositions[i] = yPos + hh / 2;
                        yPos += hh;
                        break;
                }
            }

            // Brackets start 5 px right of the images, and each member's tick runs Fmin px
            // further, to LeftTextX.
            float txtXpos = xPos + wwmax + 5f;

            float LeftTextX = txtXpos + Fmin;

            using (Pen p = new Pen(ColorUtility.Instance.GetDrawingColor("BlackColor"), 2f))
            {
                if (ColGroups.Count > 0)
                {
                    for (int i = 0; i < ColGroups.Count; i++)
                    {
                        float Ymin = 1000;
                        float Ymax = 0;
                        for (int j = 0; j < ColGroups[i].Count; j++)
                        {
                            // Group members are 1-based box numbers, hence the -1 before indexing
                            // YPositions.
                            int indxx = ColGroups[i][j] - 1;
                            float yp = YPositions[indxx];

                            gr.DrawLine(p, txtXpos, yp, LeftTextX, yp);
                            if (Ymin > yp)
                            {
                                Ymin = yp;
                            }

                            if (Ymax < yp)
                            {
                                Ymax = yp;
                            }

                        }
                        // The vertical bar joins the highest and lowest member centres; a group
                        // with one member gives a bar of zero length.
                        gr.DrawLine(p, LeftTextX, Ymin, LeftTextX, Ymax);

                    }
                }
            }
        }
    }
}
