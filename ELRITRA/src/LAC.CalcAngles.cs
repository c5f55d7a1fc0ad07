/*
 * Aims each box of a line array at the venue's audience planes, so that the aim points spread
 * evenly along them. CalcAngles uses only planes not flagged architectural, hidden or virtual. It
 * sorts them by the angle at which they are seen from the array's first non-sub box, tilts the
 * whole array toward the first, joins neighbouring planes that nearly touch in angle, and divides
 * the total plane length into an even spacing. Walking box by box, it keeps a pivot at the bottom
 * of the last placed box and a running aim angle, tries splay pins in turn, and keeps the pin
 * whose aim ray lands nearest the next target distance along the plane. BoxesInit and
 * ConfigVM.CalcBoxes rerun after each aimed box so the pivot follows the real layout, and the
 * method ends by refreshing rigging, acoustic and mapping state.
 */
using Util = LACUtilities.ModelUtilities;
using System;
using LACModel;
using System.Drawing;
using static ELRITRA.Defines;
using System.Windows.Forms;

namespace ELRITRA
{
    public partial class LAC : Form
    {
        /// <summary>
        /// Angles inside the method are radians measured as Atan2(origin.Y - p.Y, p.X - origin.X),
        /// so they grow as p.Y falls below the origin's Y. RadToDeg converts them to the degree
        /// values stored on the model.
        /// </summary>
        private void CalcAngles()
        {
            CheckSubs();

            // With bSub set but bTop clear, the method returns before any box is touched.
            if (bSub && !bTop)
            {
                return;
            }

            int i, j;
            // These arrays are sized by the total plane count, but only the first numPlanes
            // entries of planeList are filled, in sorted order.
            PlanesGMS[] planeList = new PlanesGMS[VenueMdl.NumPlanes];
            float[] length = new float[VenueMdl.NumPlanes];
            float perim = 0.0f;
            float[] angle = new float[VenueMdl.NumPlanes];
            float currAngle;
            int numPlanes = 0;
            int numBoxes = ArrayMdl.NumBoxes;
            // ind becomes the index of the first box that is not a sub, and it is the origin for
            // every plane angle measured below.
            int ind = -1;

            // Starting at 1 leaves box 0's angle as it is, while every other box restarts at pin 0
            // before the new aim is worked out.
            for (i = 1; i < ArrayMdl.NumBoxes; i++)
            {
                ArrayMdl.Speakers[i].AngPin = 0;
                ArrayMdl.Speakers[i].AngDeg = 0; // the angle BoxesInit lays the box out by
                ArrayVM.Speakers[i].BoxAngleString.Text = "0";
                ArrayVM.Speakers[i].BoxAngleStringC.Text = "0";
            }

            // When subs are present, numBoxes ends as the count of non-sub boxes, so 10 boxes with
            // 2 subs gives 8. If every box is a sub, ind stays -1 and the method returns with the
            // angles already reset.
            if (bSub)
            {
                for (i = 0; i < ArrayMdl.NumBoxes; i++)
                {
                    if (ArrayMdl.Speakers[i].IsSub)
                    {
                        numBoxes--;
                    }
                    else if (ind == -1)
                    {
                        ind = i;
                    }
                }

                if (ind == -1)
                {
                    return;
                }
            }
            else if (ind == -1)
            {
                // Without subs the array is aimed from box 0.
                ind = 0;
            }

            // 100 exceeds any Atan2 result (at most π), so the first counted plane always replaces
            // it.
            currAngle = 100.0f;

            // k receives plane indices in ascending order of angle, and ccw holds one flag per
            // plane index. Both have 24 entries, so plane indices must stay below 24.
            int[] k = new int[24];
            float x1, y1;
            bool[] ccw = new bool[24];

            for (i = 0; i < VenueMdl.NumPlanes; i++)
            {
                // Skipped planes count neither toward numPlanes nor toward the perimeter, and they
                // never enter the sort.
                if ((VenueMdl.VenuePlanes[i].IsArchitectural) || (VenueMdl.VenuePlanes[i].IsHidden) || (VenueMdl.VenuePlanes[i].IsVirtual))
                {
                    continue;
                }

                numPlanes++;
                length[i] = VenueMdl.VenuePlanes[i].Length();

                var plane = VenueVM.PlaneList[i];
                PointF tA = new PointF(ArrayMdl.HorDistTop + ArrayMdl.Speakers[ind].XCenterPt, ArrayMdl.VerDistTop + ArrayMdl.Speakers[ind].YCenterPt);
                x1 = (float)Math.Atan2(tA.Y - plane.P1L.Y, plane.P1L.X - tA.X);
                y1 = (float)Math.Atan2(tA.Y - plane.P2L.Y, plane.P2L.X - tA.X);
                Util.Distance(tA, plane.P1L);
                Util.Distance(tA, plane.P2L);

                // ccw records which endpoint's angle stands for the plane. With P1L left of P2L
                // the smaller of the two angles is taken, otherwise the larger; ccw is true
                // exactly when P1L's angle was taken.
                if (plane.P1L.X < plane.P2L.X)
                {
                    ccw[i] = x1 < y1;
                }
                else
                {
                    ccw[i] = x1 > y1;
                }

                angle[i] = ccw[i] ? x1 : y1;

                // currAngle and k[0] end as the lowest representative angle and its plane.
                if (currAngle > angle[i])
                {
                    currAngle = angle[i];
                    k[0] = i;
                }

                perim += length[i];
            }

            // The array is first tilted toward the lowest plane and laid out. Because BoxesInit
            // can move box ind, the angle to the same plane is then measured again from the new
            // origin and applied before a second layout.
            ArrayMdl.Angle = -currAngle * RadToDeg;

            BoxesInit();
            VenuePlaneVM plane1 = VenueVM.PlaneList[k[0]];
            PointF topArr = new PointF(ArrayMdl.HorDistTop + ArrayMdl.Speakers[ind].XCenterPt, ArrayMdl.VerDistTop + ArrayMdl.Speakers[ind].YCenterPt);
            x1 = (float)Math.Atan2(topArr.Y - plane1.P1L.Y, plane1.P1L.X - topArr.X);
            y1 = (float)Math.Atan2(topArr.Y - plane1.P2L.Y, plane1.P2L.X - topArr.X);
            Util.Distance(topArr, plane1.P1L);
            Util.Distance(topArr, plane1.P2L);
            bool cc = false;

            if (plane1.P1L.X < plane1.P2L.X)
            {
                cc = x1 < y1;
            }
            else
            {
                cc = x1 > y1;
            }

            currAngle = cc ? x1 : y1;
            ArrayMdl.Angle = -currAngle * RadToDeg;
            // The slider value is twice the angle in degrees plus 180, truncated toward zero, so
            // an angle of -12.3 gives (int)(-24.6) + 180 = 156.
            ArrayVM.SbSA1.Value = (int)(ArrayMdl.Angle * 2.0) + 180;

            BoxesInit();
            ConfigVM.CalcBoxes();

            // This is a selection sort: each pass j puts the unused counted plane with the
            // smallest angle into k[j]. Passes beyond numPlanes - 1 find no candidate and leave
            // k[j] unchanged, and those entries are not read afterwards.
            if (numPlanes > 1)
            {
                bool dsc = false;

                for (j = 1; j < VenueMdl.NumPlanes; j++)
                {
                    float aa = 100.0f;

                    for (i = 0; i < VenueMdl.NumPlanes; i++)
                    {
                        if ((VenueMdl.VenuePlanes[i].IsArchitectural) || (VenueMdl.VenuePlanes[i].IsHidden) || (VenueMdl.VenuePlanes[i].IsVirtual))
                        {
                            continue;
                        }

                        dsc = false;

                        for (int it = 0; it < j; it++)
                        {
                            if (i == k[it])
                            {
                                // j planes already used
                                dsc = true;
                                break;
                            }
                        }

                        if (!dsc && aa > angle[i])
                        {
                            aa = angle[i];
                            k[j] = i;
                        }
                    }
                }
            }

            // Endpoints are swapped for ccw planes, so in planeList P2L is the endpoint whose
            // angle placed the plane in the sort and P1L is the other end.
            for (i = 0; i < numPlanes; i++)
            {
                var plane = VenueVM.PlaneList[k[i]];
                if (ccw[k[i]])
                {
                    planeList[i].P1L = plane.P2L;
                    planeList[i].P2L = plane.P1L;
                }
                else
                {
                    planeList[i].P1L = plane.P1L;
                    planeList[i].P2L = plane.P2L;
                }
            }

            bool[] merge = new bool[numPlanes];
            PointF pt0 = new PointF();
            PointF pt1 = new PointF();
            PointF pt2 = new PointF();
            PointF pt3 = new PointF();
            PointF pt4 = new PointF();
            double t;
            float spacing;
            // xSubCen and ySubCen serve as a running pivot at the bottom of the last placed box,
            // from which the next box is stepped and aimed. The pivot starts at the bottom of box
            // ind.
            float xSubCen = ArrayMdl.HorDistTop + ArrayMdl.Speakers[0].XBotOfBox;
            float ySubCen = ArrayMdl.VerDistTop + ArrayMdl.Speakers[0].YBotOfBox;

            if (ind > 0)
            {
                xSubCen = ArrayMdl.HorDistTop + ArrayMdl.Speakers[ind].XBotOfBox;
                ySubCen = ArrayMdl.VerDistTop + ArrayMdl.Speakers[ind].YBotOfBox;
            }

            // connect plane segments into anything less than 3 deg with an intersection less than max of avg - 1/25*segment length
            for (i = 0; i < numPlanes; i++)
            {
                pt0 = planeList[i].P1L;
                pt1 = planeList[i].P2L;
                length[i] = Util.Distance(planeList[i].P1L, planeList[i].P2L);
                angle[i] = (float)Math.Atan2(ArrayMdl.VerDistTop + ArrayMdl.Speakers[ind].YCenterPt - planeList[i].P2L.Y, planeList[i].P2L.X - (ArrayMdl.HorDistTop + ArrayMdl.Speakers[ind].XCenterPt));
                merge[i] = false;

                // The last plane has no successor to join, so its merge flag stays false.
                if (i >= (numPlanes - 1))
                {
                    continue;
                }

                int j1 = i + 1;
                // a is how far plane j1's P2L lies past plane i's P1L in angle, seen from the
                // pivot. A negative value means it lies before it.
                double a1 = Math.Atan2(ySubCen - pt0.Y, pt0.X - xSubCen);
                double a2 = Math.Atan2(ySubCen - planeList[j1].P2L.Y, planeList[j1].P2L.X - xSubCen);
                double a = a2 - a1;

                // The join also needs the end-to-end distance w to be under 1/25 of both lengths
                // combined: lengths 500 and 300 allow w below 32. Both ends are then moved onto
                // the ray from the pivot at the halfway angle b.
                if ((a >= 0) && (a < (Math.PI / 60.0)))
                {
                    float w = Util.Distance(planeList[i].P1L, planeList[j1].P2L);
                    float l1 = Util.Distance(planeList[i].P1L, planeList[i].P2L);
                    float l2 = Util.Distance(planeList[j1].P1L, planeList[j1].P2L);

                    if (w < (l1 + l2) / 25.0f)
                    {
                        double b = a1 + (a2 - a1) / 2.0;
                        pt2 = new PointF(xSubCen, ySubCen);
                        pt3 = new PointF((float)(xSubCen + 100 * Math.Cos(b)), (float)(ySubCen - 100 * Math.Sin(b)));
                        // t is the parameter along the first pair of points passed to LineSLineS,
                        // so pt0 + t(pt1 - pt0) is where plane i's line crosses the halfway ray.
                        Util.LineSLineS(pt0, pt1, pt2, pt3, out t);
                        pt4.X = (float)(pt0.X + t * (pt1.X - pt0.X));
                        pt4.Y = (float)(pt0.Y + t * (pt1.Y - pt0.Y));
                        planeList[i].P1L = pt4;
                        pt0 = planeList[j1].P1L;
                        pt1 = planeList[j1].P2L;
                        Util.LineSLineS(pt0, pt1, pt2, pt3, out t);
                        pt4.X = (float)(pt0.X + t * (pt1.X - pt0.X));
                        pt4.Y = (float)(pt0.Y + t * (pt1.Y - pt0.Y));
                        planeList[j1].P2L = pt4;
                        merge[i] = true;
                    }
                }
                else if (a < 0)
                {
                    // If the ray from the pivot through plane i's P1L meets plane j1's line beyond
                    // P1L (t > 1), plane j1's P2L is moved out to that point. Otherwise plane i's
                    // P1L is moved onto the ray through plane j1's P2L. merge[i] is set whether or
                    // not the first LineSLineS call returns true.
                    pt2 = new PointF(xSubCen, ySubCen);
                    pt3 = planeList[j1].P2L;

                    if (Util.LineSLineS(pt0, pt1, pt2, pt3, out t))
                    {
                        pt3 = planeList[i].P1L;
                        Util.LineSLineS(pt2, pt3, planeList[j1].P1L, planeList[j1].P2L, out t);

                        if (t > 1)
                        {
                            pt4.X = (float)(pt2.X + t * (pt3.X - pt2.X));
                            pt4.Y = (float)(pt2.Y + t * (pt3.Y - pt2.Y));
                            planeList[j1].P2L = pt4;
                        }
                        else
                        {
                            pt3 = planeList[j1].P2L;
                            Util.LineSLineS(pt2, pt3, planeList[i].P1L, planeList[i].P2L, out t);
                            pt4.X = (float)(pt2.X + t * (pt3.X - pt2.X));
                            pt4.Y = (float)(pt2.Y + t * (pt3.Y - pt2.Y));
                            planeList[i].P1L = pt4;
                        }
                    }

                    merge[i] = true;
                }
            }

            // Calculate average box size between max and min and any orphaned subs
            int l = numBoxes - 1;

            for (i = 0; i < numPlanes - 1; i++)
            {
                if (!merge[i])
                {
                    l--;
                }
            }

            // A single non-sub box has nothing to spread, so the method runs the same closing
            // refresh as at its end and returns.
            if (numBoxes == 1)
            {
                BoxesInit();

                if (ArrayMdl.ClusterType == ClusterType.SA1)
                {
                    CalcSA1();
                    BoxesInit();
                }

                ConfigVM.CalcBoxes();
                MappingVM.ClearIsoSPLFlags(false);

                DataChanged();
                ConfigVM.CalcRiggingValues();
                AcousticRestart(true);
                return;
            }

            // b1 indexes the next box to place, starting just after the origin box. anss is the
            // running aim angle in radians, starting at the angle toward the first sorted plane.
            int b1 = ind + 1;
            float anss = currAngle;

            for (i = 0; i < numPlanes; i++)
            {
                pt0 = planeList[i].P1L;
                pt1 = planeList[i].P2L;

                // Subs straight after the origin box are not aimed; the pivot steps past each one
                // by its height until a top box is reached.
                if (ArrayMdl.Speakers[b1].IsSub)
                {
                    for (j = b1; j < ArrayMdl.NumBoxes; j++)
                    {
                        if (ArrayMdl.Speakers[j].IsTopBox)
                        {
                            break;
                        }

                        float s = RiggingSpeakerModel.BoxHeight(ArrayMdl.Speakers[j], ConfigVM.Data, ArrayMdl.HorizontalGSoEBoxes);
                        // The step (-s·sin, -s·cos) is at right angles to the aim direction (cos,
                        // -sin). With anss = 0 the pivot keeps its x and its y falls by s.
                        xSubCen = (float)(xSubCen - s * Math.Sin(anss));
                        ySubCen = (float)(ySubCen - s * Math.Cos(anss));
                        b1++;
                    }
                }
            }

            perim = 0.0f;

            for (i = 0; i < numPlanes; i++)
            {
                length[i] = Util.Distance(planeList[i].P1L, planeList[i].P2L);
                perim += length[i];
            }

            // xi is the target distance between consecutive aim points; a total length of 30 over
            // l = 10 gives 3.
            float xi = perim / l;

            for (i = 0; i < numPlanes; i++)
            {
                // A plane whose predecessor merged into it is covered while that predecessor's
                // chain is spread, so it is skipped here.
                if ((i > 0) && merge[i - 1])
                {
                    continue;
                }

                pt0 = planeList[i].P1L;
                pt1 = planeList[i].P2L;

                if (ArrayMdl.Speakers[b1].IsSub)
                {
                    for (j = b1; j < ArrayMdl.NumBoxes; j++)
                    {
                        if (ArrayMdl.Speakers[j].IsTopBox)
                        {
                            break;
                        }

                        float s = RiggingSpeakerModel.BoxHeight(ArrayMdl.Speakers[j], ConfigVM.Data, ArrayMdl.HorizontalGSoEBoxes);
                        xSubCen = (float)(xSubCen - s * Math.Sin(anss));
                        ySubCen = (float)(ySubCen - s * Math.Cos(anss));
                        b1++;
                    }
                }

                int numBoxesOfPlane;

                // For a merged chain, perim sums the lengths from plane i up to and including the
                // first unmerged plane, and the box count comes from that total.
                if (merge[i])
                {
                    perim = 0.0f;

                    for (j = i; j < numPlanes; j++)
                    {
                        perim += length[j];

                        if (!merge[j])
                        {
                            break;
                        }
                    }

                    // The count is the length divided by xi, rounded to nearest, plus one. With xi
                    // = 3, a length of 10 gives 3 + 1 = 4 because the remainder 1 is not over 1.5,
                    // and 11 gives 4 + 1 = 5 because the remainder 2 is.
                    numBoxesOfPlane = (int)(perim / xi) + 1;

                    if ((perim - (xi * (numBoxesOfPlane - 1))) > (0.5f * xi))
                    {
                        numBoxesOfPlane++;
                    }
                }
                else
                {
                    numBoxesOfPlane = (int)(length[i] / xi) + 1;

                    if ((length[i] - (xi * (numBoxesOfPlane - 1))) > (0.5f * xi))
                    {
                        numBoxesOfPlane++;
                    }
                }

                // The last plane takes all remaining boxes when its rounded count would leave some
                // unused.
                if (i == numPlanes - 1)
                {
                    if((b1 + numBoxesOfPlane) < numBoxes)
                    {
                        numBoxesOfPlane = numBoxes - b1;
                    }
                }

                // Each plane gets at least two boxes here, since the spacing below divides its
                // length by one less than this count.
                if (numBoxesOfPlane == 1)
                {
                    numBoxesOfPlane++;
                }

                if (numPlanes > 1)
                {
                    // The count is cut back when it would run past the array's last box.
                    if ((b1 + numBoxesOfPlane - 1) > ArrayMdl.NumBoxes)
                    {
                        numBoxesOfPlane = (ArrayMdl.NumBoxes - (b1 - ind)) + 1;
                    }
                }

                // For every plane after the first, one box is aimed at the plane's P2L end. (x1,
                // y1) is that box's centre, half a height past the pivot, and an is the angle from
                // there to P2L; when an is below anss, the box gets pin 0.
                if (i > 0)
                {
                    float hgt = RiggingSpeakerModel.BoxHeight(ArrayMdl.Speakers[b1], ConfigVM.Data, ArrayMdl.HorizontalGSoEBoxes) / 2.0f;
                    x1 = (float)(xSubCen - hgt * Math.Sin(anss));
                    y1 = (float)(ySubCen - hgt * Math.Cos(anss));
                    float an = (float)Math.Atan2(y1 - planeList[i].P2L.Y, planeList[i].P2L.X - x1);
                    bool fix = false;

                    if (an < anss)
                    {
                        ArrayMdl.Speakers[b1].AngPin = 0;
                    }
                    else
                    {
                        float a = (an - anss) * RadToDeg;
                        float zz = x1;
                        float ww = y1;
                        bool cliff = false;

                        int maxA = ArrayModelLogic.GetMaxAngle(ArrayMdl, b1);
                        cliff = a > maxA;

                        j = 0;
                        // While the needed turn exceeds the box's maximum pin, the box is set to
                        // that maximum and anss grows by the real angle GetRAng reports for it.
                        // The pivot then moves one box height and the remaining turn is measured
                        // from the next box. Each such box is taken from the plane's count. zz and
                        // ww keep the centre from before the last step.
                        while (a > maxA)
                        {
                            ArrayModelLogic.SetAngPin(ArrayMdl, b1, maxA);
                            zz = x1;
                            ww = y1;

                            float ra = ArrayModelLogic.GetRAng(ArrayMdl, maxA, b1, ConfigMdl.RiggingBot);
                            anss = anss + (ra / RadToDeg);
                            float hgts = RiggingSpeakerModel.BoxHeight(ArrayMdl.Speakers[b1], ConfigVM.Data, ArrayMdl.HorizontalGSoEBoxes);
                            xSubCen = (float)(xSubCen - hgts * Math.Sin(anss));
                            ySubCen = (float)(ySubCen - hgts * Math.Cos(anss));
                            x1 = (float)(xSubCen - (hgts / 2.0f) * Math.Sin(anss));
                            y1 = (float)(ySubCen - (hgts / 2.0f) * Math.Cos(anss));
                            an = (float)Math.Atan2(y1 - planeList[i].P2L.Y, planeList[i].P2L.X - x1);
                            a = (an - anss) * RadToDeg;
                            b1++;
                            numBoxesOfPlane--;

                            maxA = ArrayModelLogic.GetMaxAngle(ArrayMdl, b1);
                            j++;
                        }

                        // If maximum pins brought the remaining turn under 3 degrees, box b1 is
                        // not turned further. Instead the plane's P2L is cut back to where the aim
                        // ray from (zz, ww) meets it and the plane gains a box back. fix then
                        // stops the pivot stepping again below.
                        if ((a < 3.0f) && cliff)
                        {
                            var cx = (float)(zz + 1000 * Math.Cos(anss));
                            var cy = (float)(ww - 1000 * Math.Sin(anss));
                            pt2.X = zz;
                            pt2.Y = ww;
                            pt3.X = cx;
                            pt3.Y = cy;
                            Util.LineSLineS(pt0, pt1, pt2, pt3, out t);
                            var px = (float)(pt0.X + t * (pt1.X - pt0.X));
                            var py = (float)(pt0.Y + t * (pt1.Y - pt0.Y));
                            planeList[i].P2L = new PointF(px, py);
                            length[i] = Util.Distance(planeList[i].P1L, planeList[i].P2L);
                            fix = true;
                            numBoxesOfPlane++;

                            // For an unmerged plane this loop stops at plane i itself, so perim
                            // becomes its new length.
                            if (!merge[i])
                            {
                                perim = 0.0f;
                                for (j = i; j < numPlanes; j++)
                                {
                                    perim += length[j];

                                    if (!merge[j])
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Otherwise the remaining turn is rounded to a whole pin. ty2 is the
                            // preceding box's type, or None for box 0.
                            BoxTypes ty1, ty2;
                            ty1 = ArrayMdl.Speakers[b1].Type;
                            ArrayModelLogic.SetAngPin(ArrayMdl, b1, (int)Math.Round(a));
                            ty2 = (b1 == 0) ? BoxTypes.None : ArrayMdl.Speakers[b1 - 1].Type;
                            SetAngle(b1, ty1, ty2, true);
                        }
                    }

                    // Without the cut-back, the pivot steps past this box, with anss grown by the
                    // AngDeg now stored on it, and b1 moves on.
                    if (!fix)
                    {
                        anss = anss + ArrayMdl.Speakers[b1].AngDeg / RadToDeg;
                        float s = RiggingSpeakerModel.BoxHeight(ArrayMdl.Speakers[b1], ConfigVM.Data, ArrayMdl.HorizontalGSoEBoxes);
                        xSubCen = (float)(xSubCen - s * Math.Sin(anss));
                        ySubCen = (float)(ySubCen - s * Math.Cos(anss));
                        b1++;
                    }
                }

                // finally set all the speakers on this plane
                if (merge[i])
                {
                    // Spacing spreads the plane or chain length over numBoxesOfPlane - 1 gaps, so
                    // a length of 12 with 5 boxes gives 3.
                    spacing = perim / (numBoxesOfPlane - 1);
                }
                else
                {
                    spacing = length[i] / (numBoxesOfPlane - 1);
                }

                // w counts non-sub boxes placed, and ee marks the end of the plane's share, so
                // numBoxesOfPlane - 1 non-sub boxes are aimed here. Subs advance j without adding
                // to w.
                int w = b1;
                int ib = i;
                float dSoFar = 0.0f;
                int ee = b1 + numBoxesOfPlane - 1;

                for (j = b1; (w < ee); j++)
                {
                    if (j >= ArrayMdl.NumBoxes)
                    {
                        break;
                    }

                    float hgt = RiggingSpeakerModel.BoxHeight(ArrayMdl.Speakers[j], ConfigVM.Data, ArrayMdl.HorizontalGSoEBoxes);

                    // A sub is not aimed; the pivot only steps past it at the current angle.
                    if (ArrayMdl.Speakers[j].IsSub)
                    {
                        xSubCen = (float)(xSubCen - hgt * Math.Sin(anss));
                        ySubCen = (float)(ySubCen - hgt * Math.Cos(anss));
                    }
                    else
                    {
                        // dSoFar is the target distance of this box's aim point from the current
                        // plane's P2L. On a merged chain, once dSoFar passes the plane's length,
                        // the leftover carries onto the next plane, and at most two planes are
                        // crossed per box.
                        dSoFar += spacing;

                        if ((dSoFar > length[ib]) && merge[ib])
                        {
                            dSoFar -= length[ib];
                            ib++;
                            pt0 = planeList[ib].P1L;
                            pt1 = planeList[ib].P2L;

                            if ((dSoFar > length[ib]) && merge[ib])
                            {
                                dSoFar -= length[ib];
                                ib++;
                                pt0 = planeList[ib].P1L;
                                pt1 = planeList[ib].P2L;
                            }
                        }

                        w++;
                        float minScore = 0.0f;
                        int minA;
                        int maxA = ArrayModelLogic.GetMaxAngle(ArrayMdl, j);
                        BoxTypes ty1 = ArrayMdl.Speakers[j].Type;
                        BoxTypes ty2 = ArrayMdl.Speakers[j - 1].Type;

                        minA = 0;
                        // Pins are tried from 0 upward. For each, the box's aim ray from its
                        // centre is cut with the plane's line, and score is the distance from that
                        // hit to P2L, made negative when the hit lies beyond the P2L end (t > 1).
                        for (int k1 = minA; k1 <= maxA; k1++)
                        {
                            float ra = ArrayModelLogic.GetRAng(ArrayMdl, k1, j, ConfigMdl.RiggingBot);
                            float ang = anss + (ra / RadToDeg);
                            float x = (float)(xSubCen - (hgt / 2.0f) * Math.Sin(ang));
                            float y = (float)(ySubCen - (hgt / 2.0f) * Math.Cos(ang));
                            var x2 = (float)(x + 1000 * Math.Cos(ang));
                            var y2 = (float)(y - 1000 * Math.Sin(ang));
                            pt2.X = x;
                            pt2.Y = y;
                            pt3.X = x2;
                            pt3.Y = y2;
                            Util.LineSLineS(pt0, pt1, pt2, pt3, out t);
                            var hitX = (float)(pt0.X + t * (pt1.X - pt0.X));
                            var hitY = (float)(pt0.Y + t * (pt1.Y - pt0.Y));
                            var dx = planeList[ib].P2L.X - hitX;
                            var dy = planeList[ib].P2L.Y - hitY;
                            var score = (float)Math.Sqrt(dx * dx + dy * dy);

                            if (t > 1)
                            {
                                score = -score;
                            }

                            // The first pin whose score passes dSoFar is weighed against the
                            // previous pin, and the closer one is kept. With dSoFar 6, a previous
                            // score of 5.2 and a new one of 6.5, 0.5 < 0.8 keeps the new pin; with
                            // a new score of 7, 1.0 is not under 0.8 and the previous pin wins. At
                            // pin 0 the previous score counts as 0 and the fallback stays 0.
                            if (score > dSoFar)
                            {
                                if ((score - dSoFar) < (dSoFar - minScore))
                                {
                                    ArrayMdl.Speakers[j].AngPin = k1;
                                }
                                else
                                {
                                    ArrayMdl.Speakers[j].AngPin = (k1 > minA) ? k1 - 1 : minA;
                                }

                                SetAngle(j, ty1, ty2, true);
                                break;
                            }
                            else
                            {
                                minScore = score;
                                // If no pin reaches dSoFar, the maximum pin is used.
                                if (k1 == maxA)
                                {
                                    ArrayMdl.Speakers[j].AngPin = k1;
                                    SetAngle(j, ty1, ty2, true);
                                }
                            }
                        }

                        // wasRAng is the real angle in degrees that GetRAng gives for the chosen
                        // pin on this box.
                        float wasRAng = ArrayModelLogic.GetRAng(ArrayMdl, ArrayMdl.Speakers[j].AngPin, j, ConfigMdl.RiggingBot);

                        // For a NOVA or PRX900 first box, the last box's angle texts show 0.
                        if (((ArrayMdl.BoxZero.Type == BoxTypes.NOVA) || (ArrayMdl.BoxZero.Type == BoxTypes.PRX900))	// Nova Top
                                && (j == (ArrayMdl.NumBoxes - 1)))
                        {
                            ArrayVM.Speakers[j].BoxAngleString.Text = "0";
                            ArrayVM.Speakers[j].BoxAngleStringC.Text = "0";
                        }
                        else
                        {
                            // When the box's accessory counts for the calculation, the angle moves
                            // to the accessory. Its nearest specified angle to wasRAng is stored
                            // if getNearestAccessoryAngleFromSpecs finds one, and the box's pin
                            // and actual-angle text return to 0. DoRecalc is held false during
                            // these updates and set to true afterwards.
                            if (this.ArrayVM.Speakers[j].AccessoryVM.ConsiderForCalculation)
                            {
                                DoRecalc = false;
                                float fg = 0.0f;

                                if (getNearestAccessoryAngleFromSpecs(ArrayMdl.Speakers[j].Accessory.Value, wasRAng, ref fg))
                                {
                                    ArrayMdl.Speakers[j].Accessory.AngleValue = fg;
                                    ArrayVM.Speakers[j].AccessoryVM.SetAccessoryAngle(fg);
                                }

                                ArrayVM.Speakers[j].BoxActualString = "0";
                                ArrayMdl.Speakers[j].AngPin = 0;
                                DoRecalc = true;
                            }
                            else
                            {
                                ArrayVM.Speakers[j].BoxAngleString.Value = wasRAng;
                                ArrayVM.Speakers[j].BoxAngleString.ConstructText(null);
                            }
                        }

                        // anss advances by wasRAng in every branch, including those that reset the
                        // pin to 0.
                        anss = anss + (wasRAng / RadToDeg);

                        // After each aimed box the layout is rebuilt and the pivot is reset to the
                        // laid-out bottom of box j, so the next box starts from real geometry
                        // rather than the stepped estimate.
                        BoxesInit();
                        ConfigVM.CalcBoxes();

                        xSubCen = ArrayMdl.HorDistTop + ArrayMdl.Speakers[j].XBotOfBox;
                        ySubCen = ArrayMdl.VerDistTop + ArrayMdl.Speakers[j].YBotOfBox;
                    }
                }

                // j ends one past the last box handled, or at NumBoxes, and the next plane starts
                // from there.
                b1 = j;
            }

            // For the closing refresh, boxes are laid out again, and SA1 clusters also get CalcSA1
            // and another layout. Box, mapping, rigging and acoustic state are then updated in
            // this order.
            BoxesInit();

            if (ArrayMdl.ClusterType == ClusterType.SA1)
            {
                CalcSA1();
                BoxesInit();
            }

            ConfigVM.CalcBoxes();
            MappingVM.ClearIsoSPLFlags(false);

            DataChanged();
            ConfigVM.CalcRiggingValues();
            AcousticRestart(true);

            // The room panel is redrawn only while the mapping view shows the venue.
            if (MappingVM.MappingGraphType == MappingModel.GraphType.Venue)
            {
                MappingVM.MappingPanel.PanelRoom.Refresh();
            }
        }
    }
}
