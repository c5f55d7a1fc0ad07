/*
 * Builds 3D surface models of subwoofer cabinets and their filter profiles for three box layouts,
 * appending each surface as a four-corner face through Write3DFACE into strBoxes. For box index N,
 * each method reads outline corners already stored in _boxTopX/_boxTopY, _boxBottomX/_boxBottomY,
 * _xb3/_yb3 and _xb4/_yb4, plus the speaker's Orientation and, in WriteS28 and WriteS25, its
 * ActualPointingAngle; those arrays must be filled for N before any call. The cabinet outline is
 * extruded into two mirrored corner rows, the shell faces are written, then a stepped filter
 * profile from paired x/z tables is built above and mirrored below a centre line. Neck plates and
 * edge strips then join that profile to the shell, and final faces close the sides. WriteS28_GSoE
 * delegates to WriteS28 when boxes are horizontal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LACModel;
using LACUtilities;
using System.Windows.Media.Media3D;

namespace ELRITRA
{
    partial class DXF : IDisposable
    {
        #region Methods

        /// <summary>
        /// Write S28 box
        /// </summary>
        /// <param name="N">index for box to export</param>
        private void WriteS28(int N)
        {
            float angle = ArrayMdl.Speakers[N].ActualPointingAngle;  // pointing angle in rad
            // m2ft is the divisor for every dimension constant below: 12 for feet output, or 12 *
            // M2Ft when the model uses meters.
            float m2ft = 12;  // Default to feet
            if (OptionsMdl.Units == DataUnits.Meters)
                m2ft *= M2Ft;
            float h = 3.07F / m2ft;           // Filter heigth
            float w = 48.2F / m2ft / 2;       // (47.6+2*0.3)/2   // speaker front height
            float d = 2.827F / m2ft;          // Filter distance
            // P1 and P2 are the two ends of the extrusion. Indices 0 and 1 take one pair of
            // outline corners, 2 and 4 are those corners moved sideways by h, and 3 and 5 take the
            // other outline pair.
            Point3d[] P1 = new Point3d[6], P2 = new Point3d[6];
            float cosa, sina;
            // cosa and sina rotate every offset taken back from the front edge, so sidewalls and
            // filter steps follow the pointing angle.
            cosa = (float)Math.Cos(angle);
            sina = (float)Math.Sin(angle);


            // In the wall layout the outline lies in the X-Y plane and the box is extruded
            // downward along Z by one pitch. Otherwise the outline lies in X-Z and is extruded
            // across Y from +w to -w.
            if (ArrayMdl.ClusterType == ClusterType.GSOEWall)
            {
                // i is this box's position within its column, and N - i is the index of the
                // column's first box, so boxes of one column must have consecutive indices.
                int i = N % MappingGSoEMdl.nSubsNum;
                float pit = 19.42F / m2ft;        // Pitch = speaker heigth + speaker gap
                float gap = 0.18F / m2ft;         // Speaker gap
                float flt = 0.389F / m2ft;        // Filter depth
                if (ArrayMdl.Speakers[N].Orientation == true)
                {
                    P1[0].X = _boxTopX[N];
                    P1[0].Y = _boxTopY[N];
                    // Stacks boxes downward by pitch plus gap. For example, i = 2 in feet gives -2
                    // * (19.42 + 0.18) / 12 = -3.267.
                    P1[0].Z = (float)(-i * (pit + gap));
                    // adjust pitch for orientation changes
                    if (i > 0)
                    {
                        // Each orientation change between neighbours, from the column's first box
                        // up to N, raises this box by d - flt. One change in the example above
                        // adds (2.827 - 0.389) / 12 = 0.203, giving -3.064.
                        for (int j = 1; j <= i; j++)
                        {
                            if (ArrayMdl.Speakers[N - i + j].Orientation != ArrayMdl.Speakers[N - i + j - 1].Orientation)
                                P1[0].Z += d - flt;
                        }
                    }
                    // The front edge spans one pitch downward, the P2 corners take the other
                    // outline pair at the same heights, and corners 3 and 5 are inset by d from
                    // both ends.
                    P1[1] = P1[0];
                    P1[1].Z -= pit;
                    P2[0].X = _boxBottomX[N];
                    P2[0].Y = _boxBottomY[N];
                    P2[0].Z = P1[0].Z;
                    P2[1] = P2[0];
                    P2[1].Z = P1[1].Z;
                    P1[3].X = _xb3[N];
                    P1[3].Y = _yb3[N];
                    P1[3].Z = P1[0].Z - d;
                    P1[5] = P1[3];
                    P1[5].Z = P1[1].Z + d;
                    P2[3].X = _xb4[N];
                    P2[3].Y = _yb4[N];
                    P2[3].Z = P1[3].Z;
                    P2[5] = P2[3];
                    P2[5].Z = P1[5].Z;
                }
                else
                {
                    // With the opposite orientation the stack height goes to P1[1] and the box
                    // extends below it, and the outline pairs swap roles. The face calls at the
                    // end can then use the same indices for either orientation.
                    P1[1].X = _xb3[N];
                    P1[1].Y = _yb3[N];
                    P1[1].Z = (float)(-i * (pit + gap));
                    // adjust pitch for orientation changes
                    if (i > 0)
                    {
                        for (int j = 1; j <= i; j++)
                        {
                            if (ArrayMdl.Speakers[N - i + j].Orientation != ArrayMdl.Speakers[N - i + j - 1].Orientation)
                                P1[1].Z += d - flt;
                        }
                    }
                    P1[0] = P1[1];
                    P1[0].Z -= pit;
                    P1[3].X = _boxTopX[N];
                    P1[3].Y = _boxTopY[N];
                    P1[3].Z = P1[0].Z + d;
                    P1[5] = P1[3];
                    P1[5].Z = P1[1].Z - d;
                    P2[0].X = _xb4[N];
                    P2[0].Y = _yb4[N];
                    P2[0].Z = P1[0].Z;
                    P2[1] = P2[0];
                    P2[1].Z = P1[1].Z;
                    P2[3].X = _boxBottomX[N];
                    P2[3].Y = _boxBottomY[N];
                    P2[3].Z = P1[3].Z;
                    P2[5] = P2[3];
                    P2[5].Z = P1[5].Z;
                    // Change sidewall direction
                    h = -h;
                }
                // In the wall layout the sidewall corners are plain X shifts by h, not rotated by
                // the pointing angle.
                P1[2] = P1[0];
                P1[2].X -= h;
                P1[4] = P1[1];
                P1[4].X -= h;
                P2[2] = P2[0];
                P2[2].X -= h;
                P2[4] = P2[1];
                P2[4].X -= h;
            }
            else
            {
                // Determine back of speaker top and bottom
                if (ArrayMdl.Speakers[N].Orientation == true)
                {
                    // Outline X and Y go into model X and Z here, and every corner on this side
                    // sits at Y = +w.
                    P1[0].X = _boxTopX[N];
                    P1[0].Z = _boxTopY[N];
                    P1[0].Y = w;
                    P1[1].X = _boxBottomX[N];
                    P1[1].Z = _boxBottomY[N];
                    P1[1].Y = w;
                    P1[3].X = _xb3[N];
                    P1[3].Z = _yb3[N];
                    P1[3].Y = w;
                    P1[5].X = _xb4[N];
                    P1[5].Z = _yb4[N];
                    P1[5].Y = w;
                }
                else
                {
                    // The flipped box swaps the outline pairs and negates h, so the sidewall still
                    // falls on the rear side.
                    h = -h;
                    P1[0].X = _xb4[N];
                    P1[0].Z = _yb4[N];
                    P1[0].Y = w;
                    P1[1].X = _xb3[N];
                    P1[1].Z = _yb3[N];
                    P1[1].Y = w;
                    P1[3].X = _boxBottomX[N];
                    P1[3].Z = _boxBottomY[N];
                    P1[3].Y = w;
                    P1[5].X = _boxTopX[N];
                    P1[5].Z = _boxTopY[N];
                    P1[5].Y = w;
                }
                // Moves the front corners back by h along the pointing direction. At angle 0 in
                // feet, P1[2].X = P1[0].X - 0.256 and Z is unchanged.
                P1[2].X = P1[0].X - (h * cosa);
                P1[2].Z = P1[0].Z + (h * sina);
                P1[2].Y = w;
                P1[4].X = P1[1].X - (h * cosa);
                P1[4].Z = P1[1].Z + (h * sina);
                P1[4].Y = w;
                // P2 is P1 mirrored to Y = -w, which gives the opposite end of the extrusion.
                P1.CopyTo(P2, 0);
                for (int j = 0; j < 6; j++)
                {
                    P2[j].Y = -w;
                }
            }
            // Five shell faces are written here. The two side faces that finish the shell are
            // written last, after the filter parts.
            Write3DFACE(strBoxes, P1[0], P1[1], P1[4], P1[2], 4);   // boxFront
            Write3DFACE(strBoxes, P1[2], P1[4], P1[5], P1[3], 1);  //boxTop
            Write3DFACE(strBoxes, P2[0], P2[2], P2[4], P2[1], 2);  // boxBottom
            Write3DFACE(strBoxes, P2[2], P2[3], P2[5], P2[4], 8);  // boxBack
            Write3DFACE(strBoxes, P2[3], P1[3], P1[5], P2[5], 0);  // boxAbuse

            // Filter downstream faces
            Point3d[] P3 = new Point3d[20];
            Point3d[] P4 = new Point3d[20];
            Point3d[] P5 = new Point3d[20];
            Point3d[] P6 = new Point3d[20];
            float yo;
            // yo is the centre line the filter is mirrored about. In the non-wall layout it is 0,
            // because P1 sits at +w and P2 at -w.
            yo = (P1[0].Y + P2[0].Y) / 2;
            float h1;
            // h1 sets the filter opening at the front, and rows P3 and P4 start on the two front
            // corners at yo + h1.
            h1 = 6.663F / m2ft;
            P3[0].X = P1[0].X;
            P3[0].Y = yo + h1;
            P3[0].Z = P1[0].Z;
            P4[0].X = P1[1].X;
            P4[0].Y = P3[0].Y;
            P4[0].Z = P1[1].Z;

            // Each pair gives a depth x back from the front and a height z from yo at that depth;
            // the two tables must have the same length. For the first pair in feet, the step sits
            // 0.004 back at yo + 0.481.
            float[] x = new float[] { 0.048F, 0.182F, 0.403F, 0.66F, 1.093F, 2 };
            float[] z = new float[] { 5.772F, 4.889F, 4.025F, 3.186F, 2.381F, 0.706F };
            int j1;
            float w1;
            float x1;
            float z1;
            
            Write3DFACE(strBoxes, P1[0], P3[0], P4[0], P1[1], 0); // top downstream
            // Fills rows 1 to x.Count() of P3 and P4 and writes one strip joining each step to the
            // one before. Only indices 0 to x.Count() of the 20-slot arrays are written.
            for (int i = 0; i < x.Count(); i++)
            {
                j1 = i + 1;
                // The depth sign follows Orientation in the same sense that h is negated above, so
                // the filter extends the same way as the sidewall.
                if (ArrayMdl.Speakers[N].Orientation == true)
                {
                    w1 = x[i] / m2ft;
                }
                else
                {
                    w1 = -x[i] / m2ft;
                }
                x1 = w1 * cosa;
                z1 = w1 * sina;
                P3[j1].X = P3[0].X - x1;
                P3[j1].Y = yo + (z[i] / m2ft);
                P3[j1].Z = P3[0].Z + z1;
                P4[j1].X = P4[0].X - x1;
                P4[j1].Y = P3[j1].Y;
                P4[j1].Z = P4[0].Z + z1;
                Write3DFACE(strBoxes, P3[i], P3[j1], P4[j1], P4[i], 10); // top filter HRP
            }
            // Flip sign to do lower filter
            P3.CopyTo(P5, 0);
            P4.CopyTo(P6, 0);
            P5[0].Y = yo - h1;
            P6[0].Y = P5[0].Y;
            for (int i = 0; i < x.Count(); i++)
            {
                j1 = i + 1;
                P5[j1].Y = yo - (z[i] / m2ft);
                P6[j1].Y = P5[j1].Y;
            }
            // The lower downstream face starts on the P2 front edge, just as the upper face starts
            // on P1.
            Write3DFACE(strBoxes, P2[0], P2[1], P6[0], P5[0], 0); // bottom downstream
            for (int i = 0; i < x.Count(); i++)
            {
                j1 = i + 1; // order for ODD indexing
                Write3DFACE(strBoxes, P5[j1], P5[i], P6[i], P6[j1], 10); // bottom filter HRP
            }
            // Closes the gap between the upper and lower filter at the deepest step.
            j1 = x.Count();
            Write3DFACE(strBoxes, P3[j1], P5[j1], P6[j1], P4[j1], 0); // end down stream

            // Filter neck plates
            // plate 1
            Point3d p31 = new Point3d { X = P1[2].X, Y = P3[0].Y, Z = P1[2].Z };
            Point3d p32 = p31;
            Point3d p51 = new Point3d { X = P2[2].X, Y = P5[0].Y, Z = P2[2].Z };
            Point3d p52 = p51;

            // plate 2
            Point3d p41 = new Point3d { X = P1[4].X, Y = P4[0].Y, Z = P1[4].Z };
            Point3d p42 = p41;
            Point3d p61 = new Point3d { X = P2[4].X, Y = P6[0].Y, Z = P2[4].Z };
            Point3d p62 = p61;

            // filter coverplates
            Write3DFACE(strBoxes, P1[0], P1[2], p31, P3[0], 4); // top
            Write3DFACE(strBoxes, P2[2], P2[0], P5[0], p51, 4); // bottom
            // homogenous filters
            Write3DFACE(strBoxes, P1[4], P1[1], P4[0], p41, 4); // top
            Write3DFACE(strBoxes, P2[1], P2[4], p61, P6[0], 4); // bottom

            // Neck edges
            int k;
            // For each step, four strips join the filter curve to the sidewall line at matching
            // heights. Only Y of the plate points changes inside the loop.
            for (int i = 0; i < x.Count(); i++)
            {
                k = i + 1;

                // Top cover plate edges
                p31.Y = P3[i].Y;
                p32.Y = P3[k].Y;
                Write3DFACE(strBoxes, P3[i], p31, p32, P3[k], 5); // top
                p51.Y = P5[i].Y;
                p52.Y = P5[k].Y;
                Write3DFACE(strBoxes, p51, P5[i], P5[k], p52, 5); // bottom

                // top homogenous filter plate edges
                p41.Y = P4[i].Y;
                p42.Y = P4[k].Y;
                Write3DFACE(strBoxes, p41, P4[i], P4[k], p42, 5); // top
                p61.Y = P6[i].Y;
                p62.Y = P6[k].Y;
                Write3DFACE(strBoxes, P6[i], p61, p62, P6[k], 5); // bottom
            }
            // Last plate edges
            k = x.Count();
            p31.Y = P3[k].Y;
            p51.Y = P5[k].Y;
            Write3DFACE(strBoxes, P3[k], p31, p51, P5[k], 5); // top

            p41.Y = P4[k].Y;
            p61.Y = P6[k].Y;
            Write3DFACE(strBoxes, p41, P4[k], P6[k], p61, 5); // bottom

            // Side closing faces
            Write3DFACE(strBoxes, P2[2], P1[2], P1[3], P2[3], 0);
            Write3DFACE(strBoxes, P2[5], P1[5], P1[4], P2[4], 0);
        }
        /// <summary>
        /// Export GSoE configuration
        /// </summary>
        /// <param name="N">index for box to export</param>
        private void WriteS28_GSoE(int N)
        {
            float m2ft = 12;  // Default to feet
            if (OptionsMdl.Units == DataUnits.Meters)
                m2ft *= M2Ft;
            float h = 3.07F / m2ft;           // Filter heigth
            // Here w is the full height, not half, because this layout extrudes from Z = 0 up to Z
            // = w.
            float w = 48.2F / m2ft;       // (47.6+2*0.3) // speaker front height
            if (ArrayMdl.HorizontalGSoEBoxes)
            {
                // The horizontal case delegates entirely, and WriteS28 computes its own dimensions
                // and faces.
                WriteS28(N);  // we don't have dimension for box side. Just draw a normal S28
            }
            else
            {
                // In the vertical layout the outline lies in X-Y, and P1 is the top at Z = w while
                // P2 is the base at Z = 0.
                Point3d[] P1 = new Point3d[6], P2 = new Point3d[6];

                // Here P1[0] and P1[5] take the two outline corners given by _boxTopX/_boxTopY and
                // _boxBottomX/_boxBottomY, indices 1 and 4 are those corners shifted by -h in X,
                // and 2 and 3 take _xb3 and _xb4. The flipped branch swaps the pairs and shifts by
                // +h.
                if (ArrayMdl.Speakers[N].Orientation == true)
                {
                    P1[0].X = _boxTopX[N];
                    P1[0].Y = _boxTopY[N];
                    P1[0].Z = w;

                    P2[0] = P1[0];
                    P2[0].Z = 0;

                    P1[1] = P1[0];
                    P1[1].X -= h;
                    P2[1] = P1[1];
                    P2[1].Z = 0;

                    P1[2].X = _xb3[N];
                    P1[2].Y = _yb3[N];
                    P1[2].Z = w;

                    P2[2] = P1[2];
                    P2[2].Z = 0;

                    P1[3].X = _xb4[N];
                    P1[3].Y = _yb4[N];
                    P1[3].Z = w;

                    P2[3] = P1[3];
                    P2[3].Z = 0;

                    P1[5].X = _boxBottomX[N];
                    P1[5].Y = _boxBottomY[N];
                    P1[5].Z = w;

                    P2[5] = P1[5];
                    P2[5].Z = 0;

                    P1[4] = P1[5];
                    P1[4].X -= h;

                    P2[4] = P1[4];
                    P2[4].Z = 0;
                }
                else
                {
                    P1[3].X = _boxTopX[N];
                    P1[3].Y = _boxTopY[N];
                    P1[3].Z = w;
                    P2[3] = P1[3];
                    P2[3].Z = 0;

                    P1[5].X = _xb3[N];
                    P1[5].Y = _yb3[N];
                    P1[5].Z = w;
                    P2[5] = P1[5];
                    P2[5].Z = 0;

                    P1[4] = P1[5];
                    P1[4].X += h;
                    P2[4] = P1[4];
                    P2[4].Z = 0;

                    P1[0].X = _xb4[N];
                    P1[0].Y = _yb4[N];
                    P1[0].Z = w;
                    P2[0] = P1[0];
                    P2[0].Z = 0;

                    P1[2].X = _boxBottomX[N];
                    P1[2].Y = _boxBottomY[N];
                    P1[2].Z = w;
                    P2[2] = P1[2];
                    P2[2].Z = 0;

                    P1[1] = P1[0];
                    P1[1].X += h;
                    P2[1] = P1[1];
                    P2[1].Z = 0;
                }
                // The P2 corners copy the P1 corners with only Z set to 0, so faces built from
                // both rows span the full height.
                Write3DFACE(strBoxes, P1[2], P2[2], P2[3], P1[3], 0);   // boxFront
                Write3DFACE(strBoxes, P1[0], P1[1], P1[4], P1[5], 2);  // boxTop
                Write3DFACE(strBoxes, P1[1], P1[2], P1[3], P1[4], 8);  // boxBottom
                Write3DFACE(strBoxes, P2[0], P2[5], P2[4], P2[1], 4);  // boxBack
                Write3DFACE(strBoxes, P2[1], P2[4], P2[3], P2[2], 1);  // boxAbuse


                // Filter downstream faces
                float[] x = new float[] { 0.048F, 0.182F, 0.403F, 0.66F, 1.093F, 2 };
                float[] z = new float[] { 5.772F, 4.889F, 4.025F, 3.186F, 2.381F, 0.706F };

                // j first sizes the rows to hold index 0 for the filter opening plus one entry per
                // step, then is reused as a loop index.
                int j = x.Count() + 1;
                Point3d[] P3 = new Point3d[j], P4 = new Point3d[j], P5 = new Point3d[j], P6 = new Point3d[j];
                float h1 = 6.663F / m2ft;
                float yo = w / 2;

                // Upper rows sit at Z = w/2 + h1 and the mirrored lower rows at w/2 - h1. The Y of
                // each row comes from the corner it copies.
                P3[0] = P1[0];
                P3[0].Z = yo + h1;
                P4[0] = P1[5];
                P4[0].Z = P3[0].Z;
                // Flip sign to do lower filter
                P5[0] = P3[0];
                P5[0].Z = yo - h1;
                P6[0] = P4[0];
                P6[0].Z = P5[0].Z;

                Write3DFACE(strBoxes, P1[0], P1[5], P4[0], P3[0], 4); // top downstream
                Write3DFACE(strBoxes, P2[0], P5[0], P6[0], P2[5], 2); // bottom downstream

                float x1;
                float y1;
                // Each step fills the upper and lower rows together and writes both strips. For
                // the first step in feet with Orientation true, X moves back 0.004 and Z = w/2 ±
                // 0.481.
                for (int i = 0; i < x.Count(); i++)
                {
                    j = i + 1;
                    if (ArrayMdl.Speakers[N].Orientation == true)
                    {
                        x1 = x[i] / m2ft;
                    }
                    else
                    {
                        x1 = -x[i] / m2ft;
                    }
                    y1 = z[i] / m2ft;
                    P3[j].X = P3[0].X - x1;
                    P3[j].Y = P3[0].Y;
                    P3[j].Z = yo + y1;
                    // P4[j] copies P3[j], X included, and takes only its Y from P4[0].
                    P4[j] = P3[j];
                    P4[j].Y = P4[0].Y;
                    Write3DFACE(strBoxes, P3[i], P4[i], P4[j], P3[j], 5); // top filter HRP
                    P5[j] = P3[j];
                    P5[j].Z = yo - y1;
                    P6[j] = P5[j];
                    P6[j].Y = P6[0].Y;
                    Write3DFACE(strBoxes, P5[j], P6[j], P6[i], P5[i], 5); // bottom filter HRP
                }
                j = x.Count();
                Write3DFACE(strBoxes, P3[j], P4[j], P6[j], P5[j], 0); // end down stream

                // Filter neck plates
                Point3d p6 = P1[0];
                p6.Z = P3[0].Z;
                Point3d p7 = P1[1];
                p7.Z = P3[0].Z;
                Point3d p8 = P1[5];
                p8.Z = P4[0].Z;
                Point3d p9 = P1[4];
                p9.Z = P4[0].Z;
                Point3d p10 = P2[0];
                p10.Z = P5[0].Z;
                Point3d p11 = P2[1];
                p11.Z = P5[0].Z;
                Point3d p12 = P2[5];
                p12.Z = P6[0].Z;
                Point3d p13 = P2[4];
                p13.Z = P6[0].Z;

                Write3DFACE(strBoxes, P1[1], P1[0], p6, p7, 4);
                Write3DFACE(strBoxes, P1[5], P1[4], p9, p8, 4);
                Write3DFACE(strBoxes, P2[0], P2[1], p11, p10, 4);
                Write3DFACE(strBoxes, P2[4], P2[5], p12, p13, 4);

                // Neck edges
                p6 = P1[1];
                p8 = P1[4];
                p10 = P2[1];
                p12 = P2[4];
                for (int i = 0; i < x.Count(); i++)
                {
                    j = i + 1;
                    p6.Z = P3[i].Z;
                    p7.Z = P3[j].Z;
                    Write3DFACE(strBoxes, P3[i], P3[j], p7, p6, 10);

                    p8.Z = P4[i].Z;
                    p9.Z = P4[j].Z;
                    Write3DFACE(strBoxes, P4[i], p8, p9, P4[j], 5);

                    p10.Z = P5[i].Z;
                    p11.Z = P5[j].Z;
                    Write3DFACE(strBoxes, P5[i], p10, p11, P5[j], 5);

                    p12.Z = P6[i].Z;
                    p13.Z = P6[j].Z;
                    Write3DFACE(strBoxes, P6[i], P6[j], p13, p12, 10);
                }

                // End faces join the upper and lower edge points at the deepest step, one on each
                // side.
                j = x.Count();
                p6.Z = P3[j].Z;
                p10.Z = P5[j].Z;
                Write3DFACE(strBoxes, P3[j], P5[j], p10, p6, 10);

                p8.Z = P4[j].Z;
                p12.Z = P6[j].Z;
                Write3DFACE(strBoxes, P6[j], P4[j], p8, p12, 10);

                // Closing faces join the sidewall corners to the _xb3 and _xb4 corners, top to
                // base.
                Write3DFACE(strBoxes, P1[1], P2[1], P2[2], P1[2], 0);
                Write3DFACE(strBoxes, P1[4], P1[3], P2[3], P2[4], 0);
            }
        }
        /// <summary>
        /// Write S25 box
        /// </summary>
        /// <param name="N">index for box to export</param>
        private void WriteS25(int N)
        {
            float angle = ArrayMdl.Speakers[N].ActualPointingAngle;  // pointing angle in rad
            float m2ft = 12;  // Default to feet
            if (OptionsMdl.Units == DataUnits.Meters)
                m2ft *= M2Ft;
            // Half height, because the non-wall layout extrudes across Y from +w to -w.
            float w = 35.8F / (2 * m2ft);     // half speaker front height
            // This box has four corners per end and no sidewall offset.
            Point3d[] P1 = new Point3d[4], P2 = new Point3d[4];
            float cosa, sina;
            cosa = (float)Math.Cos(angle);
            sina = (float)Math.Sin(angle);

            // The wall layout stacks boxes like WriteS28 but makes no adjustment for orientation
            // changes. For example, i = 1 in feet puts P1[0].Z at -(22.3 + 0.12) / 12 = -1.868 and
            // P1[1].Z at -3.727.
            if (ArrayMdl.ClusterType == ClusterType.GSOEWall)
            {
                int i = N % MappingGSoEMdl.nSubsNum;
                float pit = 22.3F / m2ft;         // Pitch
                float gap = 0.12F / m2ft;         // Speaker gap
                if (ArrayMdl.Speakers[N].Orientation == true)
                {
                    P1[0].X = _boxTopX[N];
                    P1[0].Y = _boxTopY[N];
                    P1[0].Z = -i * (pit + gap);
                    P1[1] = P1[0];
                    P1[1].Z -= pit;
                    P2[0].X = _boxBottomX[N];
                    P2[0].Y = _boxBottomY[N];
                    P2[0].Z = P1[0].Z;
                    P2[1] = P2[0];
                    P2[1].Z = P1[1].Z;
                    P1[3].X = _xb3[N];
                    P1[3].Y = _yb3[N];
                    P1[3].Z = P1[0].Z;
                    P1[2] = P1[3];
                    P1[2].Z = P1[1].Z;
                    P2[3].X = _xb4[N];
                    P2[3].Y = _yb4[N];
                    P2[3].Z = P1[3].Z;
                    P2[2] = P2[3];
                    P2[2].Z = P1[2].Z;
                }
                else
                {
                    // With the opposite orientation the stack height goes to P1[1], the box
                    // extends below it, and the outline pairs swap.
                    P1[1].X = _xb3[N];
                    P1[1].Y = _yb3[N];
                    P1[1].Z = -i * (pit + gap);
                    P1[0] = P1[1];
                    P1[0].Z -= pit;
                    P1[3].X = _boxTopX[N];
                    P1[3].Y = _boxTopY[N];
                    P1[3].Z = P1[0].Z;
                    P1[2] = P1[3];
                    P1[2].Z = P1[1].Z;
                    P2[0].X = _xb4[N];
                    P2[0].Y = _yb4[N];
                    P2[0].Z = P1[0].Z;
                    P2[1] = P2[0];
                    P2[1].Z = P1[1].Z;
                    P2[3].X = _boxBottomX[N];
                    P2[3].Y = _boxBottomY[N];
                    P2[3].Z = P1[3].Z;
                    P2[2] = P2[3];
                    P2[2].Z = P1[2].Z;
                }
            }
            else
            {
                // Determine back of speaker top and bottom
                if (ArrayMdl.Speakers[N].Orientation == true)
                {
                    // Outline X and Y go into model X and Z. In the flipped branch the _xb3/_xb4
                    // pair and the box top/bottom pair trade indices.
                    P1[0].X = _boxTopX[N];
                    P1[0].Z = _boxTopY[N];
                    P1[0].Y = w;
                    P1[1].X = _boxBottomX[N];
                    P1[1].Z = _boxBottomY[N];
                    P1[1].Y = w;
                    P1[2].X = _xb4[N];
                    P1[2].Z = _yb4[N];
                    P1[2].Y = w;
                    P1[3].X = _xb3[N];
                    P1[3].Z = _yb3[N];
                    P1[3].Y = w;
                }
                else
                {
                    P1[2].X = _boxTopX[N];
                    P1[2].Z = _boxTopY[N];
                    P1[2].Y = w;
                    P1[3].X = _boxBottomX[N];
                    P1[3].Z = _boxBottomY[N];
                    P1[3].Y = w;
                    P1[0].X = _xb4[N];
                    P1[0].Z = _yb4[N];
                    P1[0].Y = w;
                    P1[1].X = _xb3[N];
                    P1[1].Z = _yb3[N];
                    P1[1].Y = w;
                }
                P1.CopyTo(P2, 0);
                for (int j = 0; j < 4; j++)
                {
                    P2[j].Y = -w;
                }
            }
            // Only three shell faces are written here. The other sides are formed by the neck
            // plates and the two closing faces at the end.
            Write3DFACE(strBoxes, P1[0], P1[1], P1[2], P1[3], 0);  // boxTop
            Write3DFACE(strBoxes, P2[0], P2[3], P2[2], P2[1], 0);  // boxBottom
            Write3DFACE(strBoxes, P2[3], P1[3], P1[2], P2[2], 0);  // boxBack

            // Filter downstream faces
            float[] x = new float[] { 0.035F, 0.092F, 0.154F, 0.225F, 0.304F, 0.405F, 0.496F, 0.633F, 0.771F, 0.954F, 1.137F, 1.319F, 1.456F, 1.592F, 1.683F, 2.093F, 2.229F, 2.367F, 2.444F, 2.526F, 2.62F, 2.731F };
            float[] z = new float[] { 4.941F, 4.648F, 4.355F, 4.064F, 3.776F, 3.464F, 3.224F, 2.919F, 2.661F, 2.372F, 2.12F, 1.888F, 1.721F, 1.558F, 1.45F, 0.969F, 0.811F, 0.656F, 0.571F, 0.494F, 0.434F, 0.4F };

            // The rows hold the filter opening at index 0 plus one entry per step.
            int j1 = x.Count() + 1;
            Point3d[] P3 = new Point3d[j1], P4 = new Point3d[j1], P5 = new Point3d[j1], P6 = new Point3d[j1];
            float yo;
            yo = (P1[0].Y + P2[0].Y) / 2;
            float h1;
            h1 = 5.137F / m2ft;
            P3[0].X = P1[0].X;
            P3[0].Y = yo + h1;
            P3[0].Z = P1[0].Z;
            P4[0].X = P1[1].X;
            P4[0].Y = P3[0].Y;
            P4[0].Z = P1[1].Z;

            Write3DFACE(strBoxes, P1[0], P3[0], P4[0], P1[1], 0); // top downstream
            // w1 is initialized because it is reassigned after the loop for the neck plates.
            float w1 = 0;
            float x1;
            float z1;
            for (int i = 0; i < x.Count(); i++)
            {
                j1 = i + 1;
                if (ArrayMdl.Speakers[N].Orientation == true)
                {
                    w1 = x[i] / m2ft;
                }
                else
                {
                    w1 = -x[i] / m2ft;
                }
                x1 = w1 * cosa;
                z1 = w1 * sina;
                P3[j1].X = P3[0].X - x1;
                P3[j1].Y = yo + (z[i] / m2ft);
                P3[j1].Z = P3[0].Z + z1;
                P4[j1].X = P4[0].X - x1;
                P4[j1].Y = P3[j1].Y;
                P4[j1].Z = P4[0].Z + z1;
                Write3DFACE(strBoxes, P3[i], P3[j1], P4[j1], P4[i], 10); // top filter HRP
            }
            // Flip sign to do lower filter
            P3.CopyTo(P5, 0);
            P4.CopyTo(P6, 0);
            P5[0].Y = yo - h1;
            P6[0].Y = P5[0].Y;
            for (int i = 0; i < x.Count(); i++)
            {
                j1 = i + 1;
                P5[j1].Y = yo - (z[i] / m2ft);
                P6[j1].Y = P5[j1].Y;
            }
            Write3DFACE(strBoxes, P2[0], P2[1], P6[0], P5[0], 0); // bottom downstream
            for (int i = 0; i < x.Count(); i++)
            {
                j1 = i + 1;
                Write3DFACE(strBoxes, P5[j1], P5[i], P6[i], P6[j1], 10); // bottom filter HRP
            }
            j1 = x.Count();
            Write3DFACE(strBoxes, P3[j1], P5[j1], P6[j1], P4[j1], 0); // end down stream

            // Filter neck plates
            if (ArrayMdl.Speakers[N].Orientation == true)
            {
                // The neck plates reach 3 units back, in the same direction as the filter steps.
                // At angle 0 in feet, x1 = -0.25, so the plates end 0.25 behind the front edge,
                // past the deepest filter step at 0.228.
                w1 = -3 / m2ft;
            }
            else
            {
                w1 = 3 / m2ft;
            }
            x1 = w1 * cosa;
            z1 = w1 * sina;

            // p10, p20, p11 and p21 are the four front corners moved back by the plate depth. p30,
            // p50, p41 and p61 are the same points at the filter-opening heights.
            Point3d p10 = new Point3d { X = P1[0].X + x1, Y = P1[0].Y, Z = P1[0].Z - z1 };
            Point3d p30 = p10;
            p30.Y = P3[0].Y;
            Point3d p20 = new Point3d { X = P2[0].X + x1, Y = P2[0].Y, Z = P2[0].Z - z1 };
            Point3d p50 = p20;
            p50.Y = P5[0].Y;
            Point3d p11 = new Point3d { X = P1[1].X + x1, Y = P1[1].Y, Z = P1[1].Z - z1 };
            Point3d p41 = p11;
            p41.Y = P4[0].Y;
            Point3d p21 = new Point3d { X = P2[1].X + x1, Y = P2[1].Y, Z = P2[1].Z - z1 };
            Point3d p61 = p21;
            p61.Y = P6[0].Y;

            Write3DFACE(strBoxes, P1[0], p10, p30, P3[0], 6);
            Write3DFACE(strBoxes, p20, P2[0], P5[0], p50, 12);
            Write3DFACE(strBoxes, p11, P1[1], P4[0], p41, 12);
            Write3DFACE(strBoxes, P2[1], p21, p61, P6[0], 6);

            // Neck edges
            for (int i = 0; i < x.Count(); i++)
            {
                j1 = i + 1;
                p10.Y = P3[i].Y;
                p30.Y = P3[j1].Y;
                Write3DFACE(strBoxes, P3[i], p10, p30, P3[j1], 7);

                p20.Y = P5[i].Y;
                p50.Y = P5[j1].Y;
                Write3DFACE(strBoxes, p20, P5[i], P5[j1], p50, 13);

                p11.Y = P4[i].Y;
                p41.Y = P4[j1].Y;
                Write3DFACE(strBoxes, p11, P4[i], P4[j1], p41, 13);

                p21.Y = P6[i].Y;
                p61.Y = P6[j1].Y;
                Write3DFACE(strBoxes, P6[i], p21, p61, P6[j1], 7);
            }
            // Last plate edges
            j1 = x.Count();
            p10.Y = P3[j1].Y;
            p20.Y = P5[j1].Y;
            Write3DFACE(strBoxes, P3[j1], p10, p20, P5[j1], 7);

            p11.Y = P4[j1].Y;
            p21.Y = P6[j1].Y;
            Write3DFACE(strBoxes, p11, P4[j1], P6[j1], p21, 13);

            // Side closing faces
            p10.X = P1[0].X + x1;
            p10.Y = P1[0].Y;
            p10.Z = P1[0].Z - z1;
            p20.X = P2[0].X + x1;
            p20.Y = P2[0].Y;
            p20.Z = P2[0].Z - z1;
            // Joins the rear corners to the plate backs on each side.
            Write3DFACE(strBoxes, P1[3], P2[3], p20, p10, 4);

            p11.X = P1[1].X + x1;
            p11.Y = P1[1].Y;
            p11.Z = P1[1].Z - z1;
            p21.X = P2[1].X + x1;
            p21.Y = P2[1].Y;
            p21.Z = P2[1].Z - z1;
            Write3DFACE(strBoxes, P2[2], P1[2], p11, p21, 4);
        }
        #endregion
    }
}
