/*
 * Works out the plot window for the array configuration panel and draws the panel's axis labels
 * and error text. CalcAutoZoomConfig starts from the array's own extent, then widens it with frame
 * points chosen by the top rigging type and the bottom rigging type. It then picks a grid step
 * from the larger span and fits the window to the target rectangle's aspect ratio, centred on
 * CGXYaxisX1 and scaled by ZoomConfig. The results are stored in the shared fields _stepGr,
 * _ymaxPl, _yminPl, _ysc, _xsc, _xmaxPl and _xminPl. DrawPanelTextA calls CalcAutoZoomConfig first
 * and then reads those fields to place tick labels around panelConfig. It also updates
 * Lac.IsArrayConfigValid and draws at most one red error message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LACModel;

namespace ELRITRA
{
    public partial class ConfigVM : VMBase
    {
        /// <summary>
        /// Reads the first and last speakers, so ArrayMdl must hold at least one box;
        /// DrawPanelTextA returns early on zero boxes before calling this. Only rect.Width and
        /// rect.Height are used, and only as an aspect ratio. All bounds are scaled by UnitsCF
        /// before they are compared, so the range thresholds further down are in scaled units.
        /// </summary>
        public void CalcAutoZoomConfig(RectangleF rect, bool bPDF)
        {
            // The sign of the first box's pointing angle decides which side of the top frame
            // sticks out past the array. An angle of exactly 0 takes the else branch in every case
            // below.
            float angleDeg = ArrayMdl.BoxZero.ActualPointingAngle;
            // These four values start as the array's extent and are only widened by the frame
            // checks that follow: a min is replaced only by a smaller value, a max only by a
            // larger one. The exceptions are the fixed pads and the centre-fill shift near the
            // end.
            float ymax = ArrayMdl._arrayMaxY * UnitsCF;
            float ymin = ArrayMdl._arrayMinY * UnitsCF;
            float xmax = ArrayMdl._arrayMaxX * UnitsCF;
            float xmin = ArrayMdl._arrayMinX * UnitsCF;
            // ExtPos1 and XDis are two horizontal offsets along a frame, and YHeight is the
            // vertical offset. xFrame and yFrame hold one rotated frame point at a time and are
            // reused from check to check.
            float ExtPos1, YHeight, XDis, yFrame, xFrame;
            // Top rigging points are measured from the plot origin, with no box position added.
            // The bottom rigging switch, by contrast, adds the last box's bottom point to each
            // offset.
            switch (Model.RiggingTop)
            {
                case Rigging.V7_BUMPER:
                    YHeight = 0.164f * UnitsCF;
                    XDis = -0.508f * UnitsCF;
                    if (angleDeg > 0) //Sq C is to the right of A
                    {
                        // A local offset (a, b) is rotated into panel coordinates as x =
                        // a·_apa1Cos + b·_apa1Sin and y = −a·_apa1Sin + b·_apa1Cos. Here b's x
                        // term is left out, so only XDis moves the x coordinate.
                        xFrame = XDis * _apa1Cos;
                        yFrame = YHeight * _apa1Cos - XDis * _apa1Sin;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                    }
                    else //Sq C is to the right of A
                    {
                        xFrame = YHeight * _apa1Sin;
                        yFrame = YHeight * _apa1Cos;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                    }
                    // Both branches above set yFrame, so this single check covers the top edge for
                    // either sign of the angle.
                    if (ymax < yFrame)
                    {
                        ymax = yFrame;
                    }
                    break;
                case Rigging.V20SF_PB:
                case Rigging.V20SF_EB:
                    // Only position 5 gives a nonzero right-hand offset; every other position
                    // keeps that end at the origin.
                    if (Model.ExtBarPos == 5)
                    {
                        ExtPos1 = 0.0762f * UnitsCF;
                    }
                    else
                    {
                        ExtPos1 = 0;
                    }
                    // The left offset moves toward zero as the position grows. For example,
                    // position 1 gives −1·UnitsCF and position 3 gives (−1 + 2·0.0762) =
                    // −0.8476·UnitsCF.
                    XDis = (-1 + (Model.ExtBarPos - 1) * 0.0762f) * UnitsCF;
                    YHeight = 0.164f * UnitsCF;
                    if (angleDeg > 0) //Sq C is to the right of A
                    {
                        xFrame = XDis * _apa1Cos;
                        yFrame = -XDis * _apa1Sin + YHeight * _apa1Cos;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                    }
                    else //Sq C is to the right of A
                    {
                        // With a non-positive angle both ends of the frame can cross the bounds.
                        // The right end (ExtPos1) and the left end (XDis) are each rotated and
                        // checked, first in x and then in y.
                        xFrame = ExtPos1 * _apa1Cos + YHeight * _apa1Sin;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                        xFrame = XDis * _apa1Cos + YHeight * _apa1Sin;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                        // The left end, lifted by −XDis·_apa1Sin, can fall below the array, so
                        // ymin is checked before yFrame is reused for the top edge.
                        yFrame = -XDis * _apa1Sin;
                        if (ymin > yFrame)
                        {
                            ymin = yFrame;
                        }
                        yFrame = -ExtPos1 * _apa1Sin + YHeight * _apa1Cos;
                    }
                    if (ymax < yFrame)
                    {
                        ymax = yFrame;
                    }
                    break;
                case Rigging.V20DF_EB:
                    // A top-bar extension bar uses the same geometry as the V20SF case above. Any
                    // other location is treated as a bottom bar and uses the V20SF_PB_V10C
                    // geometry.
                    if (Model.ExtBarLocation == (int)ExtBarA.EXT_TOP_BAR_FB)
                    {
                        if (Model.ExtBarPos == 5)
                        {
                            ExtPos1 = 0.0762f * UnitsCF;
                        }
                        else
                        {
                            ExtPos1 = 0;
                        }
                        XDis = (-1 + (Model.ExtBarPos - 1) * 0.0762f) * UnitsCF;
                        YHeight = 0.164f * UnitsCF;
                        if (angleDeg > 0) //Sq C is to the right of A
                        {
                            xFrame = XDis * _apa1Cos;
                            yFrame = -XDis * _apa1Sin + YHeight * _apa1Cos;
                            if (xmin > xFrame)
                            {
                                xmin = xFrame;
                            }
                        }
                        else //Sq C is to the right of A
                        {
                            xFrame = ExtPos1 * _apa1Cos + YHeight * _apa1Sin;
                            if (xmax < xFrame)
                            {
                                xmax = xFrame;
                            }
                            xFrame = XDis * _apa1Cos + YHeight * _apa1Sin;
                            if (xmin > xFrame)
                            {
                                xmin = xFrame;
                            }
                            yFrame = -XDis * _apa1Sin;
                            if (ymin > yFrame)
                            {
                                ymin = yFrame;
                            }
                            yFrame = -ExtPos1 * _apa1Sin + YHeight * _apa1Cos;
                        }
                        if (ymax < yFrame)
                        {
                            ymax = yFrame;
                        }
                    }
                    else //Bottom Bar
                    {
                        // The right offset shrinks as the position grows. Position 1 gives
                        // 0.492·UnitsCF; position 5 gives 0.492 − 4·0.0762 = 0.1872·UnitsCF.
                        ExtPos1 = (0.492f - (Model.ExtBarPos - 1) * 0.0762f) * UnitsCF;
                        YHeight = 0.164f * UnitsCF;
                        // Position 5 pushes the left end further out, to −0.5842 instead of
                        // −0.508, both times UnitsCF.
                        if (Model.ExtBarPos == 5)
                        {
                            XDis = -0.5842f * UnitsCF;
                        }
                        else
                        {
                            XDis = -0.508f * UnitsCF;
                        }
                        if (angleDeg > 0) //Sq C is to the right of A
                        {
                            xFrame = XDis * _apa1Cos;
                            if (xmin > xFrame)
                            {
                                xmin = xFrame;
                            }
                            // The right end includes the YHeight·_apa1Sin term, so a tilted
                            // frame's upper corner can reach past xmax.
                            xFrame = ExtPos1 * _apa1Cos + YHeight * _apa1Sin;
                            if (xmax < xFrame)
                            {
                                xmax = xFrame;
                            }
                            yFrame = -ExtPos1 * _apa1Sin;
                            if (ymin > yFrame)
                            {
                                ymin = yFrame;
                            }
                            // This last yFrame is the left end's top corner. It is not checked
                            // here but by the shared ymax test after the if/else.
                            yFrame = -XDis * _apa1Sin + YHeight * _apa1Cos;
                        }
                        else //Sq C is to the right of A
                        {
                            // With a non-positive angle the left end can only lower ymin. The
                            // right end, raised by −ExtPos1·_apa1Sin, then sets the candidate for
                            // ymax.
                            yFrame = -XDis * _apa1Sin;
                            if (ymin > yFrame)
                            {
                                ymin = yFrame;
                            }
                            xFrame = ExtPos1 * _apa1Cos;
                            yFrame = -ExtPos1 * _apa1Sin + YHeight * _apa1Cos;
                            if (xmax < xFrame)
                            {
                                xmax = xFrame;
                            }
                        }
                        if (ymax < yFrame)
                        {
                            ymax = yFrame;
                        }
                    }
                    break;
                // The geometry is the same as the V20DF_EB bottom-bar branch, with the same
                // position rules for ExtPos1 and XDis.
                case Rigging.V20SF_PB_V10C:
                case Rigging.V20SF_PB_V10EB:
                    ExtPos1 = (0.492f - (Model.ExtBarPos - 1) * 0.0762f) * UnitsCF;
                    YHeight = 0.164f * UnitsCF;
                    if (Model.ExtBarPos == 5)
                    {
                        XDis = -0.5842f * UnitsCF;
                    }
                    else
                    {
                        XDis = -0.508f * UnitsCF;
                    }
                    if (angleDeg > 0) //Sq C is to the right of A
                    {
                        xFrame = XDis * _apa1Cos;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                        xFrame = ExtPos1 * _apa1Cos + YHeight * _apa1Sin;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                        yFrame = -ExtPos1 * _apa1Sin;
                        if (ymin > yFrame)
                        {
                            ymin = yFrame;
                        }
                        yFrame = -XDis * _apa1Sin + YHeight * _apa1Cos;
                    }
                    else //Sq C is to the right of A
                    {
                        yFrame = -XDis * _apa1Sin;
                        if (ymin > yFrame)
                        {
                            ymin = yFrame;
                        }
                        xFrame = ExtPos1 * _apa1Cos;
                        yFrame = -ExtPos1 * _apa1Sin + YHeight * _apa1Cos;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                    }
                    if (ymax < yFrame)
                    {
                        ymax = yFrame;
                    }
                    break;
                case Rigging.V21:
                    // V21 uses fixed offsets that do not depend on ExtBarPos, and a taller frame
                    // than the V20 family (0.19 against 0.164).
                    ExtPos1 = 0.06f * UnitsCF;
                    YHeight = 0.19f * UnitsCF;
                    XDis = -0.7f * UnitsCF;
                    if (angleDeg > 0) //Sq C is to the right of A
                    {
                        xFrame = XDis * _apa1Cos;
                        yFrame = -XDis * _apa1Sin + YHeight * _apa1Cos;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                    }
                    else //Sq C is to the right of A
                    {
                        xFrame = ExtPos1 * _apa1Cos + YHeight * _apa1Sin;
                        yFrame = -ExtPos1 * _apa1Sin + YHeight * _apa1Cos;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                    }
                    if (ymax < yFrame)
                    {
                        ymax = yFrame;
                    }
                    break;
                case Rigging.V21_V10PB:
                case Rigging.V21_V10EB:
                    ExtPos1 = 0.06f * UnitsCF;
                    // The left end moves in steps of 0.0635 per position. Position 3 gives (−1.3 +
                    // 2·0.0635) = −1.173·UnitsCF.
                    XDis = (-1.3f + (Model.ExtBarPos - 1) * 0.0635f) * UnitsCF;
                    YHeight = 0.19f * UnitsCF;
                    if (angleDeg > 0) //Sq C is to the right of A
                    {
                        xFrame = XDis * _apa1Cos;
                        yFrame = -XDis * _apa1Sin + YHeight * _apa1Cos;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                    }
                    else //Sq C is to the right of A
                    {
                        xFrame = ExtPos1 * _apa1Cos + YHeight * _apa1Sin;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                        xFrame = XDis * _apa1Cos + YHeight * _apa1Sin;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                        yFrame = -XDis * _apa1Sin;
                        if (ymin > yFrame)
                        {
                            ymin = yFrame;
                        }
                        yFrame = -ExtPos1 * _apa1Sin + YHeight * _apa1Cos;
                    }
                    if (ymax < yFrame)
                    {
                        ymax = yFrame;
                    }
                    break;
                case Rigging.V21_V10BF:
                case Rigging.V21_V10BF_V10EB:
                    // Here the right end moves inward with position instead. Position 2 gives
                    // (0.603 − 0.0635) = 0.5395·UnitsCF.
                    ExtPos1 = (0.603f - (Model.ExtBarPos - 1) * 0.0635f) * UnitsCF;
                    YHeight = 0.19f * UnitsCF;
                    XDis = -0.7f * UnitsCF;
                    if (angleDeg > 0) //Sq C is to the right of A
                    {
                        xFrame = XDis * _apa1Cos;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                        xFrame = ExtPos1 * _apa1Cos + YHeight * _apa1Sin;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                        yFrame = -ExtPos1 * _apa1Sin;
                        if (ymin > yFrame)
                        {
                            ymin = yFrame;
                        }
                        yFrame = -XDis * _apa1Sin + YHeight * _apa1Cos;
                    }
                    else //Sq C is to the right of A
                    {
                        xFrame = ExtPos1 * _apa1Cos + YHeight * _apa1Sin;
                        yFrame = -ExtPos1 * _apa1Sin + YHeight * _apa1Cos;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                    }
                    if (ymax < yFrame)
                    {
                        ymax = yFrame;
                    }
                    break;
                case Rigging.V21DF_EB:
                    // Fixed offsets reach out on both sides, so both branches check both ends of
                    // the frame. In the positive-angle branch the x test for the left end drops
                    // the YHeight term, as in the other positive-angle cases.
                    ExtPos1 = 0.603f * UnitsCF;
                    XDis = -1.251f * UnitsCF;
                    YHeight = 0.19f * UnitsCF;
                    if (angleDeg > 0) //Sq C is to the right of A
                    {
                        xFrame = ExtPos1 * _apa1Cos + YHeight * _apa1Sin;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                        yFrame = -ExtPos1 * _apa1Sin;
                        if (ymin > yFrame)
                        {
                            ymin = yFrame;
                        }
                        xFrame = XDis * _apa1Cos;
                        yFrame = -XDis * _apa1Sin + YHeight * _apa1Cos;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                    }
                    else //Sq C is to the right of A
                    {
                        xFrame = ExtPos1 * _apa1Cos + YHeight * _apa1Sin;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                        xFrame = XDis * _apa1Cos + YHeight * _apa1Sin;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                        yFrame = -XDis * _apa1Sin;
                        if (ymin > yFrame)
                        {
                            ymin = yFrame;
                        }
                        yFrame = -ExtPos1 * _apa1Sin + YHeight * _apa1Cos;
                    }
                    if (ymax < yFrame)
                    {
                        ymax = yFrame;
                    }
                    break;
                case Rigging.BOTTOM_MOUNT:
                case Rigging.TOP_MOUNT:
                case Rigging.TOP_MOUNT_30:
                case Rigging.TOP_MOUNT_10:
                    // Centre-fill layouts take their extra extent from the ground frame's points,
                    // and these can only lower xmin and ymin. Other layouts use the top frame's
                    // points, picked by the angle's sign.
                    if (ClusterType == ClusterType.CENTER_FILL)
                    {
                        xFrame = Model.GroundFrameX4 * UnitsCF;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                        yFrame = Model.GroundFrameY2 * UnitsCF;
                        if (ymin > yFrame)
                        {
                            ymin = yFrame; ;
                        }
                    }
                    else
                    {

                        if (angleDeg > 0) //Sq C is to the right of A
                        {
                            xFrame = TopFrameX4 * UnitsCF;
                            if (xmin > xFrame)
                            {
                                xmin = xFrame;
                            }
                            xFrame = TopFrameX2 * UnitsCF;
                            if (xmax < xFrame)
                            {
                                xmax = xFrame;
                            }
                            yFrame = TopFrameY5 * UnitsCF;
                            if (ymax < yFrame)
                            {
                                ymax = yFrame;
                            }
                            yFrame = TopFrameY1 * UnitsCF;
                            if (ymin > yFrame)
                            {
                                ymin = yFrame;
                            }
                        }
                        else
                        {
                            xFrame = TopFrameX5 * UnitsCF;
                            if (xmin > xFrame)
                            {
                                xmin = xFrame;
                            }
                            xFrame = TopFrameX1 * UnitsCF;
                            if (xmax < xFrame)
                            {
                                xmax = xFrame;
                            }
                            yFrame = TopFrameY2 * UnitsCF;
                            if (ymax < yFrame)
                            {
                                ymax = yFrame;
                            }
                            yFrame = TopFrameY4 * UnitsCF;
                            if (ymin > yFrame)
                            {
                                ymin = yFrame;
                            }
                        }
                    }
                    break;
                case Rigging.V25:
                case Rigging.V25_V10:
                case Rigging.V25DF_EB:
                case Rigging.V25_V20_V10:
                case Rigging.V25PLATEWITHEXTBAR:
                case Rigging.V25DF_EBCONFIGURATION:
                case Rigging.V25DF_EBCONFIGURATION_30:
                case Rigging.V25_30:
                    // The V25 family checks three top-frame y points against ymax and one against
                    // ymin. The angle's sign changes only which x point sets xmax and which y
                    // point sets ymin.
                    if (angleDeg > 0) //Sq C is to the right of A
                    {
                        xFrame = TopFrameX4 * UnitsCF;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                        xFrame = TopFrameX2 * UnitsCF;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                        yFrame = TopFrameY2 * UnitsCF;
                        if (ymax < yFrame)
                        {
                            ymax = yFrame;
                        }
                        yFrame = TopFrameY3 * UnitsCF;
                        if (ymax < yFrame)
                        {
                            ymax = yFrame;
                        }
                        yFrame = TopFrameY4 * UnitsCF;
                        if (ymax < yFrame)
                        {
                            ymax = yFrame;
                        }
                        yFrame = TopFrameY1 * UnitsCF;
                        if (ymin > yFrame)
                        {
                            ymin = yFrame;
                        }
                    }
                    else
                    {
                        xFrame = TopFrameX4 * UnitsCF;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                        xFrame = TopFrameX1 * UnitsCF;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                        yFrame = TopFrameY2 * UnitsCF;
                        if (ymax < yFrame)
                        {
                            ymax = yFrame;
                        }
                        yFrame = TopFrameY3 * UnitsCF;
                        if (ymax < yFrame)
                        {
                            ymax = yFrame;
                        }
                        yFrame = TopFrameY4 * UnitsCF;
                        if (ymax < yFrame)
                        {
                            ymax = yFrame;
                        }
                        yFrame = TopFrameY5 * UnitsCF;
                        if (ymin > yFrame)
                        {
                            ymin = yFrame;
                        }
                    }
                    break;

                case Rigging.V25QUICKROCKBRACKET:
                case Rigging.QUICKROCK_31:
                case Rigging.V25DF_EBQUICKROCK_9:
                case Rigging.V25DF_EBQUICKROCK:
                    // The default top edge is the first entry of _yb3 plus a fixed 0.23 clearance.
                    // Two box and bottom-rigging pairings replace it with a constant times
                    // _apa1Sin plus the same clearance.
                    yFrame = (_yb3[0] + 0.23f) * UnitsCF;
                    if (ArrayMdl.BoxZero.Type == BoxTypes.B10 && Model.RiggingBot == Rigging.V10_QUICKROCKBRACKET)
                    {
                        yFrame = (0.3673f * _apa1Sin + 0.23f) * UnitsCF;
                    }
                    else if (ArrayMdl.BoxZero.Type == BoxTypes.B20 && Model.RiggingBot == Rigging.V10_QUICKROCKBRACKET)
                    {
                        yFrame = (0.2848f * _apa1Sin + 0.23f) * UnitsCF;
                    }
                    if (ymax < yFrame)
                    {
                        ymax = yFrame;
                    }
                    break;
                case Rigging.V30QUICKROCKBRACKET:
                case Rigging.V30DF_EBQUICKROCK:
                    // The larger of the two candidates wins, so after this case ymax is at least
                    // 0.23·UnitsCF even when _yb3[0] is negative.
                    yFrame = (_yb3[0] + 0.23f) * UnitsCF;
                    if (ymax < yFrame)
                    {
                        ymax = yFrame;
                    }
                    yFrame = (0.23f) * UnitsCF;
                    if (ymax < yFrame)
                    {
                        ymax = yFrame;
                    }
                    break;
            }

            // From here on the last box's angle decides the side, and points are measured from the
            // last speaker's bottom point.
            angleDeg = ArrayMdl.LastBox.ActualPointingAngle;
            // nsp1 is the index of the last speaker. With zero boxes it would be −1 and the
            // Speakers lookup would fail, which is why the caller checks NumBoxes first.
            int nsp1 = ArrayMdl.NumBoxes - 1;
            SpeakerModel sp1 = ArrayMdl.Speakers[nsp1];
            switch (Model.RiggingBot)
            {
                // A negative YHeight places these points below the last box. A positive angle
                // moves only down-and-sideways from the box bottom, which can lower xmin.
                // Otherwise XDis is added as well, and the point is tested against xmax.
                case Rigging.V7_BUMPER:
                    YHeight = -0.4f * UnitsCF;
                    XDis = -0.508f * UnitsCF;
                    if (angleDeg > 0) //Sq C is to the right of D - wrap around config
                    {
                        xFrame = sp1.XBotOfBox * UnitsCF + YHeight * _apa1Sin;
                        yFrame = sp1.YBotOfBox * UnitsCF + YHeight * _apa1Cos;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                    }
                    else //Sq C is to the right of A
                    {
                        xFrame = sp1.XBotOfBox * UnitsCF + XDis * _apa1Cos + YHeight * _apa1Sin;
                        yFrame = sp1.YBotOfBox * UnitsCF - XDis * _apa1Sin + YHeight * _apa1Cos;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                    }
                    // Both branches leave a bottom point in yFrame, so the lower edge is checked
                    // once for either angle.
                    if (ymin > yFrame)
                    {
                        ymin = yFrame;
                    }
                    break;
                case Rigging.V21:
                    ExtPos1 = 0.06f * UnitsCF;
                    YHeight = -0.5f * UnitsCF;
                    XDis = -0.7f * UnitsCF;
                    if (angleDeg > 0) //Sq C is to the right of D - wrap around config
                    {
                        xFrame = sp1.XBotOfBox * UnitsCF + ExtPos1 * _apa1Cos + YHeight * _apa1Sin;
                        yFrame = sp1.YBotOfBox * UnitsCF - ExtPos1 * _apa1Sin + YHeight * _apa1Cos;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                    }
                    else //Sq C is to the right of A
                    {
                        xFrame = sp1.XBotOfBox * UnitsCF + XDis * _apa1Cos + YHeight * _apa1Sin;
                        yFrame = sp1.YBotOfBox * UnitsCF - XDis * _apa1Sin + YHeight * _apa1Cos;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                    }
                    if (ymin > yFrame)
                    {
                        ymin = yFrame;
                    }
                    break;
                case Rigging.V20SF_PB:
                case Rigging.V20SF_EB:
                case Rigging.V20SF_PB_V10C:
                case Rigging.V20SF_PB_V10EB:
                    // The four V20 subtypes share one layout but choose their offsets as in the
                    // top switch: PB/EB use the extension-bar rule, and the V10 variants use the
                    // bottom-bar rule.
                    if (Model.RiggingBot == Rigging.V20SF_PB || Model.RiggingBot == Rigging.V20SF_EB)
                    {
                        if (Model.ExtBarPos == 5)
                        {
                            ExtPos1 = 0.0762f * UnitsCF;
                        }
                        else
                        {
                            ExtPos1 = 0;
                        }
                        XDis = (-1 + (Model.ExtBarPos - 1) * 0.0762f) * UnitsCF;
                    }
                    else
                    {
                        ExtPos1 = (0.492f - (Model.ExtBarPos - 1) * 0.0762f) * UnitsCF;
                        if (Model.ExtBarPos == 5)
                        {
                            XDis = -0.5842f * UnitsCF;
                        }
                        else
                        {
                            XDis = -0.508f * UnitsCF;
                        }
                    }
                    // The first pass checks how far below the last box the two ends reach, using
                    // YHeight −0.283·UnitsCF.
                    YHeight = -0.283f * UnitsCF;
                    yFrame = sp1.YBotOfBox * UnitsCF - XDis * _apa1Sin + YHeight * _apa1Cos;
                    if (ymin > yFrame)
                    {
                        ymin = yFrame;
                    }
                    yFrame = sp1.YBotOfBox * UnitsCF - ExtPos1 * _apa1Sin + YHeight * _apa1Cos;
                    if (ymin > yFrame)
                    {
                        ymin = yFrame;
                    }

                    // YHeight is zeroed so the x checks use the two ends at the box-bottom level,
                    // because the YHeight·_apa1Sin term then drops out. Leaving −0.283 in place
                    // would shift both x points by the tilt.
                    YHeight = 0;
                    xFrame = sp1.XBotOfBox * UnitsCF + XDis * _apa1Cos + YHeight * _apa1Sin;
                    if (xmin > xFrame)
                    {
                        xmin = xFrame;
                    }
                    xFrame = sp1.XBotOfBox * UnitsCF + ExtPos1 * _apa1Cos + YHeight * _apa1Sin;
                    if (xmax < xFrame)
                    {
                        xmax = xFrame;
                    }
                    break;
                case Rigging.V21_V10BF:
                case Rigging.V21_V10PB:
                case Rigging.V21_V10BF_V10EB:
                case Rigging.V21_V10EB:
                    // PB/EB variants take a left end that varies with position and a fixed right
                    // end. BF variants take a right end that varies with position and a fixed left
                    // end. For example, position 2 gives XDis −1.1875 for PB/EB and ExtPos1 0.5395
                    // for BF, both times UnitsCF.
                    if (Model.RiggingBot == Rigging.V21_V10PB || Model.RiggingBot == Rigging.V21_V10EB)
                    {
                        ExtPos1 = 0.06f * UnitsCF;
                        XDis = (-1.251f + (Model.ExtBarPos - 1) * 0.0635f) * UnitsCF;
                    }
                    else
                    {
                        ExtPos1 = (0.603f - (Model.ExtBarPos - 1) * 0.0635f) * UnitsCF;
                        XDis = -0.7f * UnitsCF;
                    }
                    // One YHeight is used for all four checks, so each end contributes one rotated
                    // point that can widen x on its side and lower ymin.
                    YHeight = -0.3f * UnitsCF;
                    xFrame = sp1.XBotOfBox * UnitsCF + XDis * _apa1Cos + YHeight * _apa1Sin;
                    if (xmin > xFrame)
                    {
                        xmin = xFrame;
                    }
                    xFrame = sp1.XBotOfBox * UnitsCF + ExtPos1 * _apa1Cos + YHeight * _apa1Sin;
                    if (xmax < xFrame)
                    {
                        xmax = xFrame;
                    }
                    yFrame = sp1.YBotOfBox * UnitsCF - XDis * _apa1Sin + YHeight * _apa1Cos;
                    if (ymin > yFrame)
                    {
                        ymin = yFrame;
                    }
                    yFrame = sp1.YBotOfBox * UnitsCF - ExtPos1 * _apa1Sin + YHeight * _apa1Cos;
                    if (ymin > yFrame)
                    {
                        ymin = yFrame;
                    }
                    break;
                case Rigging.V21DF_EB:
                    // Fixed offsets for this frame, checked the same way as the V21 bottom
                    // variants above.
                    ExtPos1 = 0.2855f * UnitsCF;
                    XDis = -0.93350005f * UnitsCF;
                    YHeight = -0.3f * UnitsCF;
                    xFrame = sp1.XBotOfBox * UnitsCF + XDis * _apa1Cos + YHeight * _apa1Sin;
                    if (xmin > xFrame)
                    {
                        xmin = xFrame;
                    }
                    xFrame = sp1.XBotOfBox * UnitsCF + ExtPos1 * _apa1Cos + YHeight * _apa1Sin;
                    if (xmax < xFrame)
                    {
                        xmax = xFrame;
                    }
                    yFrame = sp1.YBotOfBox * UnitsCF - XDis * _apa1Sin + YHeight * _apa1Cos;
                    if (ymin > yFrame)
                    {
                        ymin = yFrame;
                    }
                    yFrame = sp1.YBotOfBox * UnitsCF - ExtPos1 * _apa1Sin + YHeight * _apa1Cos;
                    if (ymin > yFrame)
                    {
                        ymin = yFrame;
                    }
                    break;
                case Rigging.V25BOTTOMPLATEWITHEXTBAR:
                    // This case only adds a fixed 0.2·UnitsCF margin on the left and reads no
                    // frame geometry.
                    xmin -= (0.2f * UnitsCF);
                    break;
                case Rigging.BOTTOM_MOUNT:
                case Rigging.TOP_MOUNT:
                    //Entire enclosure faces at angleDeg
                    if (angleDeg > 0)
                    {
                        xFrame = Model.BottomFrameX2 * UnitsCF;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                        yFrame = Model.BottomFrameY2 * UnitsCF;
                        if (ymin > yFrame)
                        {
                            ymin = yFrame;
                        }
                    }
                    else
                    {
                        xFrame = Model.BottomFrameX4 * UnitsCF;
                        if (xmin > xFrame)
                        {
                            xmin = xFrame;
                        }
                        xFrame = Model.BottomFrameX1 * UnitsCF;
                        if (xmax < xFrame)
                        {
                            xmax = xFrame;
                        }
                        yFrame = (Model.BottomFrameY5 - 0.1f) * UnitsCF;
                        if (ymin > yFrame)
                        {
                            ymin = yFrame;
                        }
                    }
                    break;
                case Rigging.ROTOPLATE:
                case Rigging.ROTOPLATEWITHEXTBAR:
                    // For rotating plates only the bottom edge moves, to the last entry of _yb4
                    // minus 0.1, before UnitsCF is applied.
                    yFrame = (_yb4[nsp1] - 0.1f) * UnitsCF;
                    if (ymin > yFrame)
                    {
                        ymin = yFrame;
                    }
                    break;
                case Rigging.V25QUICKROCKBRACKET:
                case Rigging.QUICKROCK_31:
                    // This adds 0.23 to the last _yb4 entry and tests the result against ymax, not
                    // ymin.
                    yFrame = (_yb4[nsp1] + 0.23f) * UnitsCF;
                    if (ymax < yFrame)
                    {
                        ymax = yFrame;
                    }
                    break;

                case Rigging.V21PLATEWITHEXTBAR:
                    // The pads are added in model units before UnitsCF is applied: 0.5 to the
                    // right of the box bottom, 0.4 left of the last _xb4 entry and 0.5 below the
                    // last _yb4 entry.
                    xFrame = (sp1.XBotOfBox + 0.5f) * UnitsCF;
                    if (xmax < xFrame)
                    {
                        xmax = xFrame;
                    }
                    xFrame = (_xb4[nsp1] - 0.4f) * UnitsCF;
                    if (xmin > xFrame)
                    {
                        xmin = xFrame;
                    }
                    yFrame = (_yb4[nsp1] - 0.5f) * UnitsCF;
                    if (ymin > yFrame)
                    {
                        ymin = yFrame;
                    }
                    break;
                // These rigging types leave the bounds as the array extent plus the top rigging
                // result.
                case Rigging.V22_ARRAY:
                    break;
                case Rigging.V23:
                    break;
                case Rigging.V15:
                    break;
                case Rigging.V16P:
                    break;
                case Rigging.V17P:
                    break;
                case Rigging.V17B:
                    break;
                case Rigging.V18:
                    break;
                case Rigging.V19:
                    break;
                case Rigging.V20_ARRAY:
                    break;
                case Rigging.V24:
                    break;
                case Rigging.V24_V10:
                    break;
                case Rigging.V25:
                    break;
                case Rigging.V25_V10:
                    break;
                case Rigging.V25DF_EB:
                    break;
            }
            // For centre-fill layouts extra room is added below for tilt brackets and some bottom
            // riggings. The whole frame is then moved so the last box's bottom point becomes the
            // origin.
            if (_lac.ArrayMdl.ClusterType == ClusterType.CENTER_FILL)
            {
                // Each accessory type lowers ymin by a fixed amount; the B20T bracket also widens
                // xmin.
                if (ArrayMdl.FirstBox.Accessory.Value == AccessoryType.B10_TILT_BRACKET)
                {
                    ymin -= (0.3f * UnitsCF);
                }
                else if (ArrayMdl.FirstBox.Accessory.Value == AccessoryType.B20T_TILT_BRACKET)
                {
                    ymin -= (0.15f * UnitsCF);
                    xmin -= (0.15f * UnitsCF);
                }
                else if (ArrayMdl.FirstBox.Accessory.Value == AccessoryType.HF2_TILT_BRACKET)
                {
                    ymin -= (0.15f * UnitsCF);
                }
                // This is added on top of any accessory margin. For example, a B10 tilt bracket
                // with V21_V10PB lowers ymin by 0.6·UnitsCF in total.
                switch (Model.RiggingBot)
                {
                    case Rigging.V21_V10BF:
                    case Rigging.V21_V10PB:
                    case Rigging.V21_V10BF_V10EB:
                    case Rigging.V21_V10EB:
                    case Rigging.V20SF_PB_V10C:
                        ymin -= (0.3f * UnitsCF);
                        break;
                    case Rigging.V20SF_PB:
                    case Rigging.V20SF_EB:
                    case Rigging.V20SF_PB_V10EB:
                        ymin -= (0.15f * UnitsCF);
                        break;
                }
                // Shifting all four bounds by the same point keeps both ranges unchanged and moves
                // the origin to the last box's bottom. beamx is shifted the same way further down.
                xmax -= (sp1.XBotOfBox * UnitsCF);
                xmin -= (sp1.XBotOfBox * UnitsCF);
                ymax -= (sp1.YBotOfBox * UnitsCF);
                ymin -= (sp1.YBotOfBox * UnitsCF);
                // If the shifted bottom sits at about zero, the later ×1.05 margin would add
                // nothing. Forcing it to −0.1·UnitsCF keeps a strip visible below the zero line.
                if (Math.Abs(ymin) < 0.001)
                {
                    ymin = -(0.1f * UnitsCF);
                }
            }
            // The larger span picks the grid step. For example, x from −6 to 6 (12) and y from −2
            // to 18 (20) give Range 20.
            float xRange = xmax - xmin;
            float yRange = ymax - ymin;
            float Range;
            if (yRange > xRange)
            {
                Range = yRange;
            }
            else
            {
                Range = xRange;
            }
            // A wider span gets a coarser grid. Range 20 falls in the >15 band, so _stepGr is 3;
            // any span of 4 or less uses 0.5.
            if (Range > 50)
            {
                _stepGr = 8;
            }
            else if (Range > 40)
            {
                _stepGr = 6;
            }
            else if (Range > 35)
            {
                _stepGr = 5;
            }
            else if (Range > 24)
            {
                _stepGr = 4;
            }
            else if (Range > 15)
            {
                _stepGr = 3;
            }
            else if (Range > 8)
            {
                _stepGr = 2;
            }
            else if (Range > 4)
            {
                _stepGr = 1;
            }
            else
            {
                _stepGr = 0.5f;
            }

            // The top is rounded up to the next step multiple above about 1.02·ymax. With ymax 18
            // and step 3: 1.02·18/3 = 6.12, plus 0.1 gives 6.22, truncated to 6, plus 1 gives 7,
            // so _ymaxPl = 21.
            _ymaxPl = ((int)(1.02f * ymax / _stepGr + 0.1f) + 1) * _stepGr;
            _yminPl = ymin;
            // This gives 5% more room below a negative bottom, so −2 becomes −2.1 and _ysc becomes
            // 23.1.
            _yminPl *= 1.05f;
            _ysc = _ymaxPl - _yminPl;
            ////Now findscale for x assuming no aspect ratio change
            _xsc = rect.Width * _ysc / rect.Height;
            // The window is centred horizontally on this x value. In centre-fill it is shifted by
            // the same last-box bottom point as the bounds.
            float beamx = CGXYaxisX1;
            if (ClusterType == ClusterType.CENTER_FILL)
            {
                beamx -= sp1.XBotOfBox;
            }
            float diff1 = xmax - beamx * UnitsCF;
            float diff2 = beamx * UnitsCF - xmin;
            float bigDiff = diff1 > diff2 ? diff1 : diff2;
            // The width must cover the side farther from the centre, doubled, plus 5%. For
            // example, with beamx 0, xmax 10 and xmin −6, bigDiff is 10 and xwide is 21.
            float xwide = 2.1f * bigDiff;
            // If the array is too wide for the height-based window, width becomes the constraint.
            // _ysc is then grown to keep the aspect ratio, and _ymaxPl stays fixed while the
            // bottom drops.
            if (xwide > _xsc)
            {
                _xsc = xwide;
                _ysc = _xsc * rect.Height / rect.Width;
                _yminPl = _ymaxPl - _ysc;
            }
            // The window is placed symmetrically about beamx: 46.2 wide around 0 gives −23.1 to
            // 23.1.
            _xmaxPl = beamx * UnitsCF + _xsc / 2;
            _xminPl = _xmaxPl - _xsc;
            //Now zoom these limits somewhat to emulate a camera zoom, cropping things off the edges...
            _ysc *= ZoomConfig;
            _yminPl = _ymaxPl - _ysc;
            _xsc = rect.Width * _ysc / rect.Height;
            _xmaxPl = beamx * UnitsCF + _xsc / 2;
            _xminPl = _xmaxPl - _xsc;
        }

        /// <summary>
        /// Draws the axis labels and status text for the configuration panel, using the plot window
        /// that CalcAutoZoomConfig has just set. It also sets Lac.IsArrayConfigValid from the
        /// current error flags.
        /// </summary>
        private void DrawPanelTextA(Graphics gr)
        {

            // Without boxes, CalcAutoZoomConfig would index the speaker list at −1, so this early
            // return is required before any drawing.
            if ((ArrayMdl.NumBoxes == 0) || (!Lac._bRedraw))
            {
                return;
            }
            // Label positions are worked out from the panel's location in the parent's
            // coordinates, because the labels sit outside the panel on its left and bottom.
            int ax = panelConfig.Location.X;
            int ay1 = panelConfig.Location.Y;
            int ay2 = ay1 + panelConfig.Height;

            //CReset the limits of the panelConfig window according to the extent of the frames
            CalcAutoZoomConfig(panelConfig.Bounds, false);
            // This must come after the CalcAutoZoomConfig call, since _ysc and _xsc are only valid
            // once it has run. scalY and scalX are pixels per scaled unit.
            int yp = panelConfig.Height;
            int xp = panelConfig.Width;
            float scalY = yp / _ysc;
            float scalX = xp / _xsc;

            StringFormat sFormat = new StringFormat();
            string fString = "";
            // Form01 is applied only in non-feet units and only for steps other than 1 and 2, such
            // as 0.5 or 3.
            if ((!UnitsFeet) && (_stepGr != 1) && (_stepGr != 2))
            {
                fString = Form01;
            }

            using (Font thisFont = new Font("Arial", Lac.GraphFontSize))
            {
                float fs2 = thisFont.GetHeight(gr);
                // Subtracting half the font height centres each y label on its tick. The Far
                // alignment right-aligns the text so it ends just left of the panel's left edge.
                float off = fs2 / 2;
                sFormat.Alignment = StringAlignment.Far;
                float xS = xp - 4 * scalX;
                float yS = _ymaxPl * scalY;
                //Left hand side
                float xAnno = ax - fs2 / 4;
                float ypl;
                int yTick;
                // Positive y labels are drawn only when the window reaches at least one step above
                // zero. With _ymaxPl 21 and step 3 the labels are 3, 6, …, 21; the loop stops when
                // ypl reaches 24.
                if (_ymaxPl >= _stepGr)
                {
                    ypl = _stepGr;
                    yTick = 1;
                    while (true)
                    {
                        // Plot y is flipped into screen y: the top of the window maps to the
                        // panel's top edge, ay1.
                        yS = (_ymaxPl - ypl) * scalY + ay1;
                        // Each label is computed as step × tick count rather than from the running
                        // ypl, so the text is always an exact multiple of the step.
                        gr.DrawString((_stepGr * yTick).ToString(fString), thisFont, Lac.annotationBrush, xAnno, yS - off, sFormat);
                        ypl += _stepGr;
                        if (ypl > _ymaxPl)
                            break;
                        ++yTick;
                    }
                }
                // The zero label and negative labels are drawn going down while ypl stays at or
                // above the window bottom. With _yminPl −2.1 and step 3, only 0 is drawn.
                ypl = 0f;
                yTick = 0;
                while (true)
                {
                    if (ypl >= _yminPl)
                    {
                        yS = (_ymaxPl - ypl) * scalY + ay1;
                        gr.DrawString((-_stepGr * yTick).ToString(fString), thisFont, Lac.annotationBrush, xAnno, yS - off, sFormat);
                        ypl -= _stepGr;
                        ++yTick;
                    }
                    else
                        break;
                }
                // X labels are centred under their ticks, a quarter of the font height below the
                // panel's bottom edge.
                sFormat.Alignment = StringAlignment.Center;
                float yAnno = ay2 + fs2 / 4;
                float xpl;
                int xTick;
                // The first positive label is drawn before any test, so this guard keeps it inside
                // the window. With _xmaxPl 23.1 and step 3 the labels run from 3 to 21.
                if (_xmaxPl >= _stepGr)
                {
                    xpl = _stepGr;
                    xTick = 1;
                    while (true)
                    {
                        // Plot x maps to screen x from the window's left edge, _xminPl, offset by
                        // the panel's left position ax.
                        xS = (xpl - _xminPl) * scalX + ax;
                        gr.DrawString((_stepGr * xTick).ToString(fString), thisFont, Lac.annotationBrush, xS, yAnno, sFormat);
                        xpl += _stepGr;
                        if (xpl < _xmaxPl)
                            ++xTick;
                        else
                            break;
                    }
                }
                // The zero label is drawn before the first test. Negative labels then continue
                // while xpl ≥ _xminPl, so from −23.1 the labels run down to −21.
                xpl = 0f;
                xTick = 0;
                while (true)
                {
                    xS = (xpl - _xminPl) * scalX + ax;
                    gr.DrawString((-_stepGr * xTick).ToString(fString), thisFont, Lac.annotationBrush, xS, yAnno, sFormat);
                    xpl -= _stepGr;
                    if (xpl >= _xminPl)
                        ++xTick;
                    else
                        break;
                }
            }
            // When there is no cluster, any earlier error text and box error are cleared, so the
            // configuration counts as valid below.
            if (ClusterType == ClusterType.NONE)
            {
                Lac.ErrMessage = "";
                Lac.bBoxError = false;
            }
            // The validity flag follows the error state: any box error or non-empty message makes
            // it false. It is assigned only when its value actually changes.
            if (Lac.bBoxError || (Lac.ErrMessage.Length > 0))
            {
                if (Lac.IsArrayConfigValid == true)
                {
                    Lac.IsArrayConfigValid = false;
                }
            }
            else
            {
                if (Lac.IsArrayConfigValid == false)
                {
                    Lac.IsArrayConfigValid = true;
                }
            }
            // Only one message is drawn, in this order: load error (with a CG check inside), CG
            // error, push force, then the general message if ShowError is set. Each is centred
            // over the panel, 2 pixels from the top.
            if (Model.bPBLoadError)
            {
                using (Font thisFont = new Font("Arial", _nErrMessFntSize, FontStyle.Bold))
                {
                    sFormat.Alignment = StringAlignment.Center;
            
                    if (Model.bErrorCoG)
                    {
                        gr.DrawString("Invalid CG Location", thisFont, LACUtilities.ColorUtility.Instance.GetDrawingBrush("RedColor"), new PointF(panelConfig.Location.X + panelConfig.Width / 2, 2), sFormat);
                    }
                    else
                    {
                        // For the load error the resource text depends on the first box type, and
                        // for B10 also on the bottom frame control.
                        if (ArrayMdl.FirstBox.Type == BoxTypes.B10)
                        {
                            if(FrameBottom.ModelValue == FrameCtrlType.V20DF_EB)
                                gr.DrawString(Properties.Resources.ErrorMessage4c, thisFont, LACUtilities.ColorUtility.Instance.GetDrawingBrush("RedColor"), new PointF(panelConfig.Location.X + panelConfig.Width / 2, 2), sFormat);
                            else
                                gr.DrawString(Properties.Resources.ErrorMessage4a, thisFont, LACUtilities.ColorUtility.Instance.GetDrawingBrush("RedColor"), new PointF(panelConfig.Location.X + panelConfig.Width / 2, 2), sFormat);
                        }
                        else
                        {
                            gr.DrawString(Properties.Resources.ErrorMessage4b, thisFont, LACUtilities.ColorUtility.Instance.GetDrawingBrush("RedColor"), new PointF(panelConfig.Location.X + panelConfig.Width / 2, 2), sFormat);
                        }
                    }
                    
                }
            }
            else if (Model.bErrorCoG)
            {
                // Same CG text as in the load-error branch above, but in a regular rather than
                // bold font.
                using (Font thisFont = new Font("Arial", _nErrMessFntSize, FontStyle.Regular))
                {
                    sFormat.Alignment = StringAlignment.Center;
                    gr.DrawString("Invalid CG Location", thisFont, LACUtilities.ColorUtility.Instance.GetDrawingBrush("RedColor"), new PointF(panelConfig.Location.X + panelConfig.Width / 2, 2), sFormat);
                }
            }
            else if (Model.bPushForce)
            {
                using (Font thisFont = new Font("Arial", _nErrMessFntSize, FontStyle.Regular))
                {
                    sFormat.Alignment = StringAlignment.Center;
                    gr.DrawString(Properties.Resources.ErrorMessage5, thisFont, LACUtilities.ColorUtility.Instance.GetDrawingBrush("RedColor"), new PointF(panelConfig.Location.X + panelConfig.Width / 2, 2), sFormat);
                }
            }
            else if ((Lac.ErrMessage.Length > 0) && Lac.ShowError)
            {
                using (Font thisFont = new Font("Arial", _nErrMessFntSize, FontStyle.Bold))
                {
                    sFormat.Alignment = StringAlignment.Center;
                    gr.DrawString(Lac.ErrMessage, thisFont, LACUtilities.ColorUtility.Instance.GetDrawingBrush("RedColor"), new PointF(panelConfig.Location.X + panelConfig.Width / 2, 2), sFormat);
                }
            }
            

            // Repaints the panel only while a redraw is still flagged.
            if (Lac._bRedraw)
                panelConfig.Refresh();
        }
    }
}
