/*
 * Lays out the side-view geometry of a speaker array. For each defined box it derives the two rear
 * corners from the box's front top and bottom points, its pointing angle and its draft, using the
 * depth and height from RiggingSpeakerModel. It then adds the corners of any accessory placed
 * between the box and the one before it. Boxes are walked in index order because one box's rear
 * corner can seed the next, and the results go into per-box arrays on the class. The walk widens
 * the X/Y extents on ArrayMdl, which are then combined with the frame extents on the class to set
 * the top/bottom distances, ArrayHeight, ArrayDepth and the XD/YD bounds.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ELRITRA;

namespace LACModel
{
    public partial class ConfigModel : LACUtilities.BaseVM
    {
        /// <summary>
        /// The box front points (XTopOfBox and the rest) and the frame extents are only read here,
        /// so they must be current before this runs. Every per-box array indexed below must hold at
        /// least NumBoxes entries.
        /// </summary>
        public void CalcBoxes()
        {// Calculate Box Positions 
            // With no boxes nothing is touched, so extents, distances, height and depth keep
            // whatever they held from the previous call.
            if (ArrayMdl.NumBoxes == 0)
                return;

            // Seeding lets the first real coordinate replace these values. Because the max starts
            // at 0 and the min at 10000, a max never ends below 0 and a min never ends above
            // 10000.
            ArrayMdl._arrayMaxX = 0.0f;
            ArrayMdl._arrayMaxY = 0.0f;
            ArrayMdl._arrayMinX = 10000.0f;
            ArrayMdl._arrayMinY = 10000.0f;
            {
                float apa;
                SpeakerModel box;

                for (int iBox = 0; iBox < ArrayMdl.NumBoxes; iBox++)
                {
                    int iPrev = iBox - 1;
                    SpeakerModel boxPrev = null;
                    box = ArrayMdl.Speakers[iBox];

                    if (iBox > 0)
                        boxPrev = ArrayMdl.Speakers[iBox - 1];

                    // UNDEFINED boxes are skipped entirely: their array slots are not rewritten
                    // and they do not widen the extents.
                    if (box.Type != BoxTypes.UNDEFINED)
                    {
                        // The angle goes straight into Math.Cos and Math.Sin, so
                        // ActualPointingAngle (and Draft below) are in radians. cos and sin give
                        // the direction of the rear face and are used only in the vertical branch.
                        float cos = (float)Math.Cos((double)box.ActualPointingAngle);
                        float sin = (float)Math.Sin((double)box.ActualPointingAngle);

                        // Front corners are copied so that the extent scan below can treat front
                        // and rear corners alike.
                        _boxTopX[iBox] = box.XTopOfBox;
                        _boxBottomX[iBox] = box.XBotOfBox;
                        _boxTopY[iBox] = box.YTopOfBox;
                        _boxBottomY[iBox] = box.YBotOfBox;

                        // apa works as a taper angle: in the tapered cases each end of the rear
                        // face shifts by depth*tan(apa).
                        apa = box.Draft;


                        // Ground-stacked boxes are drawn upright, whatever their pointing angle:
                        // the rear face sits one box depth behind the front top point and runs
                        // straight down by the box height. Example: top at (0, 1), depth 0.4 and
                        // height 0.3 give rear corners (-0.4, 1) and (-0.4, 0.7).
                        if (ClusterType == ClusterType.GroundStacked)
                        {
                            //Boxes stacked on top of frame
                            if (ArrayMdl.HorizontalGSoEBoxes)
                            {// GS0E Horizontal
                                _xb3[iBox] = box.XTopOfBox - RiggingSpeakerModel.BoxDepth(box, Data);
                                _yb3[iBox] = box.YTopOfBox;
                                _xb4[iBox] = _xb3[iBox];
                                _yb4[iBox] = _yb3[iBox] - RiggingSpeakerModel.BoxHeight(box, Data, ArrayMdl.HorizontalGSoEBoxes);
                            }
                            else
                            {//other
                                _xb3[iBox] = box.XTopOfBox - RiggingSpeakerModel.BoxDepth(box, Data);
                                _yb3[iBox] = box.YTopOfBox;
                                _xb4[iBox] = _xb3[iBox];
                                _yb4[iBox] = _yb3[iBox] - RiggingSpeakerModel.BoxHeight(box, Data, ArrayMdl.HorizontalGSoEBoxes);

                                // In the non-horizontal case V25P/V25PI taper by D =
                                // depth*tan(draft) at each end. Pointing down, both rear corners
                                // move down, which leaves a rear face of height minus 2D. Pointing
                                // up, the top corner rises by D and the face keeps the full
                                // height.
                                if (box.Type == BoxTypes.V25P || box.Type == BoxTypes.V25PI)
                                {//V25 -- Boxes Stacked On Top Of Frame
                                    float D = (float)(RiggingSpeakerModel.BoxDepth(box, Data) * Math.Tan((double)box.Draft));
                                    float H = RiggingSpeakerModel.BoxHeight(box, Data, ArrayMdl.HorizontalGSoEBoxes) - (2 * D);
                                    if (box.Orientation)//point down
                                    {
                                        _yb3[iBox] = _boxTopY[iBox] - D;
                                        _yb4[iBox] = _yb3[iBox] - H;
                                    }
                                    else//point up
                                    {
                                        _yb3[iBox] = _boxTopY[iBox] + D;
                                        _yb4[iBox] = _yb3[iBox] - RiggingSpeakerModel.BoxHeight(box, Data, ArrayMdl.HorizontalGSoEBoxes);
                                    }
                                }
                            }
                        }
                        else
                        {//Vertical array 
                            float d = RiggingSpeakerModel.BoxDepth(box, Data);

                            if (box.Orientation)//point down
                            {
                                // Pointing down, the rear top corner lies along the slanted top
                                // panel, which has length d/cos(apa) at angle APA - apa. Example:
                                // d 0.5, apa 0 and APA 0 give (topX - 0.5, topY). The bottom
                                // corner then drops by height - 2*d*tan(apa), which here is the
                                // full height.
                                _xb3[iBox] = box.XTopOfBox - (float)((d / Math.Cos((double)apa)) * Math.Cos((double)(box.ActualPointingAngle - apa)));
                                _yb3[iBox] = box.YTopOfBox + (float)((d / Math.Cos((double)apa)) * Math.Sin((double)(box.ActualPointingAngle - apa)));
                                _xb4[iBox] = _xb3[iBox] - (float)(((RiggingSpeakerModel.BoxHeight(box, Data, ArrayMdl.HorizontalGSoEBoxes) - (2 * d * Math.Tan((double)apa))) * sin));
                                _yb4[iBox] = _yb3[iBox] - (float)(((RiggingSpeakerModel.BoxHeight(box, Data, ArrayMdl.HorizontalGSoEBoxes) - (2 * d * Math.Tan((double)apa))) * cos));
                            }
                            else if (iBox == 0)//point up
                            {
                                // The first point-up box is placed relative to the origin, not to
                                // XTopOfBox. Its bottom rear corner uses ArrayMdl.BoxZero's
                                // dimensions and the _apa1Sin/_apa1Cos fields instead of this
                                // box's sin and cos.
                                _xb3[0] = -d * cos;
                                _yb3[0] = d * sin;
                                _xb4[0] = -(RiggingSpeakerModel.BoxDepth(ArrayMdl.BoxZero, Data) * cos) - (RiggingSpeakerModel.BoxHeight(ArrayMdl.BoxZero, Data, ArrayMdl.HorizontalGSoEBoxes) * sin);
                                _yb4[0] = (RiggingSpeakerModel.BoxDepth(ArrayMdl.BoxZero, Data) * _apa1Sin) - (RiggingSpeakerModel.BoxHeight(ArrayMdl.BoxZero, Data, ArrayMdl.HorizontalGSoEBoxes) * _apa1Cos);
                            }
                            else
                            {
                                // iBox 0 is caught above, so this branch always has a previous
                                // box. By default the rear face continues from that box's bottom
                                // rear corner, so moving an earlier box moves every later box that
                                // chains this way.
                                _xb3[iBox] = _xb4[iPrev];
                                _yb3[iBox] = _yb4[iPrev];

                                if (box.Type == BoxTypes.V25PI)
                                {
                                    // V25PI uses the opposite taper to the point-down case: here
                                    // the slanted panel runs at APA + apa.
                                    _xb3[iBox] = box.XTopOfBox - (float)((d / Math.Cos((double)apa)) * Math.Cos((double)(box.ActualPointingAngle + apa)));
                                    _yb3[iBox] = box.YTopOfBox + (float)((d / Math.Cos((double)apa)) * Math.Sin((double)(box.ActualPointingAngle + apa)));
                                }
                                else if (box.Type == BoxTypes.V20PI)
                                {
                                    // The V20PI rear top corner is reset to one depth straight
                                    // behind its own top only after a V18P; otherwise it keeps the
                                    // chained corner.
                                    if (boxPrev.Type == BoxTypes.V18P)//Only when prev box is V18P
                                    {
                                        _xb3[iBox] = box.XTopOfBox - (float)(d * Math.Cos((double)box.ActualPointingAngle));
                                        _yb3[iBox] = box.YTopOfBox + (float)(d * Math.Sin((double)box.ActualPointingAngle));
                                    }
                                }
                                else if (box.Type == BoxTypes.MinidojoInvertedLifting)
                                {//Vertical -- Boxes On Top Of Eachother
                                    // This is the same perpendicular offset as the V20PI case, but
                                    // it does not depend on the previous box type.
                                    _xb3[iBox] = box.XTopOfBox - (float)(RiggingSpeakerModel.BoxDepth(box, Data) * Math.Cos((double)box.ActualPointingAngle));
                                    _yb3[iBox] = box.YTopOfBox + (float)(RiggingSpeakerModel.BoxDepth(box, Data) * Math.Sin((double)box.ActualPointingAngle));
                                }
                                // Point-up rear faces keep the full box height, unlike the tapered
                                // point-down face.
                                _xb4[iBox] = _xb3[iBox] - (RiggingSpeakerModel.BoxHeight(box, Data, ArrayMdl.HorizontalGSoEBoxes) * sin);
                                _yb4[iBox] = _yb3[iBox] - (RiggingSpeakerModel.BoxHeight(box, Data, ArrayMdl.HorizontalGSoEBoxes) * cos);
                            }
                        }



                        // Accessory corners are set only for boxes whose accessory value is above
                        // 0, outside GroundStack clusters. The accessory hangs from the previous
                        // box, whose angle and bottom corner are read below, so boxPrev must be
                        // set here (iBox of 1 or more).
                        if (ArrayMdl.Speakers[iBox].Accessory.Value > 0 && ArrayMdl.ClusterType != ClusterType.GroundStack)
                        {//box accessory only for Vert
                            float cos1, sin1;
                            // L is the distance backed off along the previous box's angle; the
                            // rigging frame uses the shorter value.
                            float H, L = 0.083f;

                            if (ArrayMdl.Speakers[iBox].Accessory.Value == AccessoryType.RiggingFrame)
                                L = 0.033f;

                            float APA = boxPrev.ActualPointingAngle;

                            //set first accessory corner relative to XBotOfBox of previous box
                            if (boxPrev.Type == BoxTypes.V25P || boxPrev.Type == BoxTypes.V25PI)
                            {
                                XbAdFr1[iBox] = (float)(boxPrev.XBotOfBox - L * Math.Cos((double)APA));
                                YbAdFr1[iBox] = (float)(boxPrev.YBotOfBox + L * Math.Sin((double)APA));
                            }
                            else if (boxPrev.Type == BoxTypes.MidIIInverted || boxPrev.Type == BoxTypes.MidIInverted)
                            {// change for Mid
                                float C = 0.009f;
                                // Mid types add a second offset C in the direction the box height
                                // runs, pushing the corner further along the face.
                                XbAdFr1[iBox] = (float)(boxPrev.XBotOfBox - L * Math.Cos((double)APA) - C * Math.Sin((double)APA));
                                YbAdFr1[iBox] = (float)(boxPrev.YBotOfBox + L * Math.Sin((double)APA) - C * Math.Cos((double)APA));
                            }
                            else
                            {// set to XBotOfBox of previous box
                                XbAdFr1[iBox] = boxPrev.XBotOfBox;
                                YbAdFr1[iBox] = boxPrev.YBotOfBox;
                            }

                            // Unless the accessory is a rigging frame, H and W stay 0, so corners
                            // 2 to 4 all coincide with corner 1. By default APA1 is the mean of
                            // the two boxes' angles.
                            H = 0f;
                            float APA1 = (APA + box.ActualPointingAngle) / 2.0f;
                            float W = 0f;

                            if (ArrayMdl.Speakers[iBox].Accessory.Value == AccessoryType.RiggingFrame)
                            {
                                W = Data.V20_DFDepth;
                                H = Data.V20_DFHeight;

                                if (ClusterType == ClusterType.Vertical)
                                {//SpeakerPlot
                                    // The corner rectangle is tilted by 5.0f / Data.RadToDeg past
                                    // the previous box, while the ten outline points below rotate
                                    // by this box's own angle.
                                    APA1 = boxPrev.ActualPointingAngle + 5.0f / Data.RadToDeg;

                                    cos1 = (float)Math.Cos((double)box.ActualPointingAngle);
                                    sin1 = (float)Math.Sin((double)box.ActualPointingAngle);

                                    // Each outline point is a Data offset (X, Y) rotated by the
                                    // box angle and added to corner 1: x = x1 - X*cos - Y*sin and
                                    // y = y1 + X*sin - Y*cos. XbAdFrPl and YbAdFrPl are single
                                    // shared arrays, so after the loop they hold the outline of
                                    // the last box that took this path.
                                    XbAdFrPl[0] = (XbAdFr1[iBox] - Data.V20_DF_X1 * cos1 - Data.V20_DF_Y1 * sin1);
                                    YbAdFrPl[0] = (YbAdFr1[iBox] + Data.V20_DF_X1 * sin1 - Data.V20_DF_Y1 * cos1);
                                    XbAdFrPl[1] = (XbAdFr1[iBox] - Data.V20_DF_X1 * cos1 - Data.V20_DF_Y2 * sin1);
                                    YbAdFrPl[1] = (YbAdFr1[iBox] + Data.V20_DF_X1 * sin1 - Data.V20_DF_Y2 * cos1);
                                    XbAdFrPl[2] = (XbAdFr1[iBox] - Data.V20_DF_X2 * cos1 - Data.V20_DF_Y2 * sin1);
                                    YbAdFrPl[2] = (YbAdFr1[iBox] + Data.V20_DF_X2 * sin1 - Data.V20_DF_Y2 * cos1);
                                    XbAdFrPl[3] = (XbAdFr1[iBox] - Data.V20_DF_X3 * cos1 - Data.V20_DF_Y3 * sin1);
                                    YbAdFrPl[3] = (YbAdFr1[iBox] + Data.V20_DF_X3 * sin1 - Data.V20_DF_Y3 * cos1);
                                    XbAdFrPl[4] = (XbAdFr1[iBox] - Data.V20_DF_X4 * cos1 - Data.V20_DF_Y3 * sin1);
                                    YbAdFrPl[4] = (YbAdFr1[iBox] + Data.V20_DF_X4 * sin1 - Data.V20_DF_Y3 * cos1);
                                    XbAdFrPl[5] = (XbAdFr1[iBox] - Data.V20_DF_X4 * cos1 - Data.V20_DF_Y4 * sin1);
                                    YbAdFrPl[5] = (YbAdFr1[iBox] + Data.V20_DF_X4 * sin1 - Data.V20_DF_Y4 * cos1);
                                    XbAdFrPl[6] = (XbAdFr1[iBox] - Data.V20_DF_X1 * cos1 - Data.V20_DF_Y5 * sin1);
                                    YbAdFrPl[6] = (YbAdFr1[iBox] + Data.V20_DF_X1 * sin1 - Data.V20_DF_Y5 * cos1);
                                    XbAdFrPl[7] = (XbAdFr1[iBox] - Data.V20_DF_X4 * cos1 - Data.V20_DF_Y6 * sin1);
                                    YbAdFrPl[7] = (YbAdFr1[iBox] + Data.V20_DF_X4 * sin1 - Data.V20_DF_Y6 * cos1);
                                    XbAdFrPl[8] = (XbAdFr1[iBox] - Data.V20_DF_X1 * cos1 - Data.V20_DF_Y7 * sin1);
                                    YbAdFrPl[8] = (YbAdFr1[iBox] + Data.V20_DF_X1 * sin1 - Data.V20_DF_Y7 * cos1);
                                    XbAdFrPl[9] = (XbAdFr1[iBox] - Data.V20_DF_X4 * cos1 - Data.V20_DF_Y8 * sin1);
                                    YbAdFrPl[9] = (YbAdFr1[iBox] + Data.V20_DF_X4 * sin1 - Data.V20_DF_Y8 * cos1);
                                }
                                else
                                {//Array
                                    APA1 = boxPrev.ActualPointingAngle;
                                }
                            }

                            cos1 = (float)Math.Cos((double)APA1);
                            sin1 = (float)Math.Sin((double)APA1);


                            // Corner 2 lies H along the box-height direction, corner 3 lies W back
                            // along the depth direction, and corner 4 applies both. Example: APA1
                            // 0, H 0.2 and W 0.4 from (x1, y1) give (x1, y1-0.2), (x1-0.4, y1) and
                            // (x1-0.4, y1-0.2).
                            XbAdFr2[iBox] = XbAdFr1[iBox] - H * sin1;
                            YbAdFr2[iBox] = YbAdFr1[iBox] - H * cos1;

                            XbAdFr3[iBox] = XbAdFr1[iBox] - W * cos1;
                            YbAdFr3[iBox] = YbAdFr1[iBox] + W * sin1;

                            XbAdFr4[iBox] = XbAdFr2[iBox] - W * cos1;
                            YbAdFr4[iBox] = YbAdFr2[iBox] + W * sin1;
                        }

                        // Get max and min coordinates of each box
                        if (ArrayMdl._arrayMaxX < _boxTopX[iBox])
                            ArrayMdl._arrayMaxX = _boxTopX[iBox];
                        // The extent scan covers the four box corners only; accessory corners do
                        // not widen the extents.
                        if (ArrayMdl._arrayMaxX < _boxBottomX[iBox])
                            ArrayMdl._arrayMaxX = _boxBottomX[iBox];
                        if (ArrayMdl._arrayMaxX < _xb3[iBox])
                            ArrayMdl._arrayMaxX = _xb3[iBox];
                        if (ArrayMdl._arrayMaxX < _xb4[iBox])
                            ArrayMdl._arrayMaxX = _xb4[iBox];

                        if (ArrayMdl._arrayMinX > _boxTopX[iBox])
                            ArrayMdl._arrayMinX = _boxTopX[iBox];
                        if (ArrayMdl._arrayMinX > _boxBottomX[iBox])
                            ArrayMdl._arrayMinX = _boxBottomX[iBox];
                        if (ArrayMdl._arrayMinX > _xb3[iBox])
                            ArrayMdl._arrayMinX = _xb3[iBox];
                        if (ArrayMdl._arrayMinX > _xb4[iBox])
                            ArrayMdl._arrayMinX = _xb4[iBox];

                        if (ArrayMdl._arrayMaxY < _boxTopY[iBox])
                            ArrayMdl._arrayMaxY = _boxTopY[iBox];
                        if (ArrayMdl._arrayMaxY < _boxBottomY[iBox])
                            ArrayMdl._arrayMaxY = _boxBottomY[iBox];
                        if (ArrayMdl._arrayMaxY < _yb3[iBox])
                            ArrayMdl._arrayMaxY = _yb3[iBox];
                        if (ArrayMdl._arrayMaxY < _yb4[iBox])
                            ArrayMdl._arrayMaxY = _yb4[iBox];

                        if (ArrayMdl._arrayMinY > _boxTopY[iBox])
                            ArrayMdl._arrayMinY = _boxTopY[iBox];
                        if (ArrayMdl._arrayMinY > _boxBottomY[iBox])
                            ArrayMdl._arrayMinY = _boxBottomY[iBox];
                        if (ArrayMdl._arrayMinY > _yb3[iBox])
                            ArrayMdl._arrayMinY = _yb3[iBox];
                        if (ArrayMdl._arrayMinY > _yb4[iBox])
                            ArrayMdl._arrayMinY = _yb4[iBox];
                    }
                }
            }
            {
                // Which pair of distances is the input depends on the cluster type. Ground stacks
                // derive the top distance from the bottom distance minus the last speaker offset;
                // all other types derive the bottom from the top plus that offset. Example:
                // HorDistTop 2 and LastSpkX 0.5 give HorDistBot 2.5.
                if (ClusterType == ClusterType.GroundStack)
                {
                    ArrayMdl.HorDistTop = ArrayMdl.HorDistBot - ArrayMdl.LastSpkX;
                    ArrayMdl.VerDistTop = ArrayMdl.VerDistBot - ArrayMdl.LastSpkY;
                }
                else
                {
                    ArrayMdl.HorDistBot = ArrayMdl.HorDistTop + ArrayMdl.LastSpkX;
                    ArrayMdl.VerDistBot = ArrayMdl.VerDistTop + ArrayMdl.LastSpkY;
                }

                // ArrayHeight stays 0 when no branch below matches, that is when the array is
                // neither flown nor a ground stack, or when RiggingTop is below Rigging.Default.
                // YDmax and YDmin then keep their old values.
                ArrayHeight = 0f;

                if (ArrayMdl.IsFlown)
                {
                    if (RiggingTop > Rigging.Default)
                    {
                        if (RiggingBot > Rigging.Default)//both frames
                        {
                            // With both frames the height spans from the top of the top frame to
                            // the bottom of the bottom frame, ignoring box extents. Math.Abs keeps
                            // the height positive whichever value is higher.
                            ArrayHeight = Math.Abs(TopFrameYMAX - BottomFrameYMIN);
                            YDmax = TopFrameYMAX;
                            YDmin = BottomFrameYMIN;
                        }
                        else//top frame, no bottom frame
                        {
                            // With only a top frame, the lower bound comes from the boxes.
                            ArrayHeight = Math.Abs(TopFrameYMAX - ArrayMdl._arrayMinY);
                            YDmax = TopFrameYMAX;
                            YDmin = ArrayMdl._arrayMinY;
                        }
                    }
                    else if (RiggingTop == Rigging.Default)
                    {
                        ArrayHeight = Math.Abs(ArrayMdl._arrayMaxY - ArrayMdl._arrayMinY);
                        YDmax = ArrayMdl._arrayMaxY;
                        YDmin = ArrayMdl._arrayMinY;
                    }

                }
                else if (ClusterType == ClusterType.GroundStack)
                {
                    ArrayHeight = Math.Abs(ArrayMdl._arrayMaxY - ArrayMdl._arrayMinY);
                    YDmax = ArrayMdl._arrayMaxY;
                    YDmin = ArrayMdl._arrayMinY;

                    // A ground frame that reaches below the lowest box extends the height down to
                    // it. Example: boxes spanning Y 0.1 to 1.5 with GroundFrameYMIN 0 give a
                    // height of 1.5.
                    if (GroundFrameYMIN < ArrayMdl._arrayMinY)
                    {
                        ArrayHeight = Math.Abs(ArrayMdl._arrayMaxY - GroundFrameYMIN);
                        YDmin = GroundFrameYMIN;
                    }
                }



                // Every branch below sets both XDmax and XDmin, so ArrayDepth is always
                // recomputed.
                ArrayDepth = 0f;

                if (ArrayMdl.IsFlown)
                {
                    if (RiggingTop > Rigging.Default)//top frame
                    {
                        // With a top frame, the bottom-frame X extents are included too, whatever
                        // RiggingBot holds. Example: TopFrameXMAX 0.1, BottomFrameXMAX 0.3 and a
                        // box max of 0.2 give XDmax 0.3.
                        XDmax = TopFrameXMAX;
                        if (XDmax < BottomFrameXMAX)
                            XDmax = BottomFrameXMAX;
                        if (XDmax < ArrayMdl._arrayMaxX)
                            XDmax = ArrayMdl._arrayMaxX;

                        XDmin = TopFrameXMIN;
                        if (XDmin > BottomFrameXMIN)
                            XDmin = BottomFrameXMIN;
                        if (XDmin > ArrayMdl._arrayMinX)
                            XDmin = ArrayMdl._arrayMinX;
                    }
                    else
                    {
                        XDmax = ArrayMdl._arrayMaxX;
                        XDmin = ArrayMdl._arrayMinX;
                    }
                }
                else if (ClusterType == ClusterType.GroundStack && RiggingBot > Rigging.Default)
                {
                    XDmax = GroundFrameXMAX;
                    if (XDmax < ArrayMdl._arrayMaxX)
                        XDmax = ArrayMdl._arrayMaxX;

                    XDmin = GroundFrameXMIN;
                    if (XDmin > ArrayMdl._arrayMinX)
                        XDmin = ArrayMdl._arrayMinX;
                }
                else
                {
                    // The remaining cases (a ground stack without bottom rigging, or any other
                    // unflown layout) combine the top frame's X extents with the boxes' extents.
                    XDmax = TopFrameXMAX;
                    if (XDmax < ArrayMdl._arrayMaxX)
                        XDmax = ArrayMdl._arrayMaxX;

                    XDmin = TopFrameXMIN;
                    if (XDmin > ArrayMdl._arrayMinX)
                        XDmin = ArrayMdl._arrayMinX;
                }
                ArrayDepth = XDmax - XDmin;
            }
        }
    }
}
