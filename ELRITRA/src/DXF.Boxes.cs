/*
 * Builds 3D outlines of speaker boxes, one method per box model, and hands each quadrilateral face
 * to Write3DFACE along with the shared strBoxes target. Each method takes an index N, reads that
 * box's pointing angle from ArrayMdl.Speakers and its side-view corners from the shared fields
 * _boxTopX/_boxTopY, _boxBottomX/_boxBottomY, _xb3/_yb3 and _xb4/_yb4, which must already hold
 * values for N. Those 2D corners become 3D X and Z, while 3D Y runs across the box width: each
 * outline is placed at +Y and mirrored to -Y. WriteV20 and WriteV25 add a stepped body behind the
 * front plate; the A methods draw six-sided prisms and the B methods four-sided ones.
 */
using System;
using System.Linq;

namespace ELRITRA
{
    // Write the contents of a 3D box drawing in DXF format.
    // https://en.wikipedia.org/wiki/AutoCAD_DXF
    internal partial class DXF : IDisposable
    {
        /// <summary>
        /// Draws box N as a front plate plus a tapering body. The plate is a six-point outline set
        /// at half width Y and mirrored to -Y. The body is a list of profile steps (boxX = depth
        /// behind the mouth, boxY = half width) walked from the mouth to the back, mirrored the
        /// same way. Joining strips then link the body to the plate's set-back corners. N must be a
        /// valid index into ArrayMdl.Speakers and every per-box coordinate field.
        /// </summary>
        private void WriteV20(int N)
        {   // Write coordinates of a conformal Vertec Gen 2 array
            // The dimensions below are given in inches, so dividing by 12 gives feet. In metric
            // mode the divisor becomes 12 * M2Ft, so the same inch figures come out in the other
            // unit.
            float InFt = 12F;  // some coordinates are inches, some are feet
            if (OptionsMdl.Units == LACModel.DataUnits.Metric)
            {
                InFt *= M2Ft;
            }

            // Math.Cos and Math.Sin treat this angle as radians. The plate and body are stepped
            // back from the mouth along the direction (-cos fs, +sin fs) in the X/Z plane.
            float fs = ArrayMdl.Speakers[N].ActualPointingAngle;
            // In English mode X = 2.87 / 12 ≈ 0.239 ft, the plate's depth behind the mouth, and Y
            // = 35.9 / 24 ≈ 1.496 ft, half the plate width. The plate therefore spans Y = -1.496
            // to +1.496.
            float X = 2.87F / InFt;   // length of box sides, inches to feet
            float Y = 35.9F / (2F * InFt);
            Point3d[] pTopBox = new Point3d[6];
            Point3d[] pBottomBox = new Point3d[6];

            // The 2D side-view coordinates go into 3D X and Z; 3D Y is the width. Point 0 is the
            // top mouth edge and point 1 the bottom mouth edge.
            pTopBox[0].X = _boxTopX[N];
            pTopBox[0].Z = _boxTopY[N];
            pTopBox[0].Y = Y;
            pTopBox[1].X = _boxBottomX[N];
            pTopBox[1].Z = _boxBottomY[N];
            pTopBox[1].Y = Y;
            float cosfs = (float)Math.Cos(fs);
            float sinfs = (float)Math.Sin(fs);
            // Point 2 is point 0 moved back by X. With fs = 0 this gives X = _boxTopX - 0.239 and
            // Z = _boxTopY; with fs = π/2 only Z changes, rising by 0.239. Point 4 is point 1
            // moved the same way.
            pTopBox[2].X = _boxTopX[N] - (X * cosfs);
            pTopBox[2].Z = _boxTopY[N] + (X * sinfs);
            pTopBox[2].Y = Y;
            // Points 3 and 5 are not derived here; they come straight from the stored _xb3/_yb3
            // and _xb4/_yb4 arrays for box N.
            pTopBox[3].X = _xb3[N];
            pTopBox[3].Z = _yb3[N];
            pTopBox[3].Y = Y;
            pTopBox[4].X = _boxBottomX[N] - (X * cosfs);
            pTopBox[4].Z = _boxBottomY[N] + (X * sinfs);
            pTopBox[4].Y = Y;
            pTopBox[5].X = _xb4[N];
            pTopBox[5].Z = _yb4[N];
            pTopBox[5].Y = Y;

            // Point3d must be a struct, because its fields are assigned below without a
            // constructor. CopyTo therefore copies values, and overwriting Y in pBottomBox leaves
            // pTopBox untouched.
            pTopBox.CopyTo(pBottomBox, 0);
            for (int j = 0; j < 6; j++)
            {
                pBottomBox[j].Y = -Y;
            }
            // Two quads cover the +Y outline (0-1-4-2 and 2-4-5-3) and two cover the -Y outline in
            // reverse vertex order. The fifth face spans the width along the 3-5 edge. The final
            // integer argument differs from face to face.
            Write3DFACE(strBoxes, pTopBox[0], pTopBox[1], pTopBox[4], pTopBox[2], 4);
            Write3DFACE(strBoxes, pTopBox[2], pTopBox[4], pTopBox[5], pTopBox[3], 1);
            Write3DFACE(strBoxes, pBottomBox[0], pBottomBox[2], pBottomBox[4], pBottomBox[1], 2);
            Write3DFACE(strBoxes, pBottomBox[2], pBottomBox[3], pBottomBox[5], pBottomBox[4], 8);
            Write3DFACE(strBoxes, pBottomBox[3], pTopBox[3], pTopBox[5], pBottomBox[5], 0);

            // main body of the box
            Point3d[] BoxTop = new Point3d[20];   // top surface of the box far from mouth
            // Twenty slots hold the start point plus one point per profile step. This method uses
            // 11 of them; unused entries keep their default zero value and are never drawn.
            Point3d[] BoxBottom = new Point3d[20];
            Point3d[] BoxTopB = new Point3d[20];
            Point3d[] BoxBottomB = new Point3d[20];

            // The body starts at the same X/Z as the mouth edges. Its half width is 5.092 / 12 ≈
            // 0.424 ft, narrower than the plate's 1.496 ft.
            BoxTop[0].X = pTopBox[0].X;     // top end of the mouth, top and bottom in this view
            BoxTop[0].Y = 5.092F / InFt;
            BoxTop[0].Z = pTopBox[0].Z;

            BoxBottom[0].X = pTopBox[1].X;
            BoxBottom[0].Y = BoxTop[0].Y;
            BoxBottom[0].Z = pTopBox[1].Z;

            // box dimensions go from 5.092 = top front corner, to 0 = back of the box.
            // z coordinate of each box wall position
            float[] boxX = new float[] { 0.222F, 0.592F, 1.102F, 1.739F, 2.49F, 2.344F, 2.224F, 2.135F, 2.08F, 2.061F };
            // x coordinates of each box wall position, 5.092 at top, 0 at bottom (from FRD file)
            float[] boxY = new float[] { 4.104F, 3.161F, 2.287F, 1.5F, 0.821F,   0.696F, 0.546F, 0.376F, 0.191F,    0F };
            // Closes the gap at the mouth edge between the plate's half width and the body's
            // starting half width. All four points share X/Z with points 0 and 1.
            Write3DFACE(strBoxes, pTopBox[0], BoxTop[0], BoxBottom[0], pTopBox[1], 0);
            // Each step i fills point j = i + 1 and writes the wall strip between points i and j.
            // Example with fs = 0 and i = 0: depth 0.222 / 12 = 0.0185 ft, so BoxTop[1].X =
            // BoxTop[0].X - 0.0185 and BoxTop[1].Y = 4.104 / 12 = 0.342 ft.
            for (int i = 0; i < boxX.Count(); i++)
            {
                int j = i + 1;       /// 0 is the first dimension, corners for j+1
                // X is reused as the step depth. This is harmless only because every plate point
                // that used the plate depth was computed earlier; any new plate point using X must
                // be placed before this loop.
                X = boxX[i] / InFt;  // kludge, this -Z axis should have a y component for non-zero   
                float Tx = X * cosfs;
                float Ty = X * sinfs;
                BoxTop[j].X = BoxTop[0].X - Tx;  // now they face away from the mouth, -Z axis
                BoxTop[j].Y = boxY[i] / InFt;
                BoxTop[j].Z = BoxTop[0].Z + Ty;

                BoxBottom[j].X = BoxBottom[0].X - Tx;
                // Top and bottom rows share each step's half width and differ only in X/Z, so each
                // strip runs from the top edge to the bottom edge at constant Y.
                BoxBottom[j].Y = BoxTop[j].Y;
                BoxBottom[j].Z = BoxBottom[0].Z + Ty;

                if(i == 14)     // back to front panel
                {
                    Write3DFACE(strBoxes, BoxTop[i], BoxTop[j], BoxBottom[j], BoxBottom[i], 2);
                }
                else
                {
                    Write3DFACE(strBoxes, BoxTop[i], BoxTop[j], BoxBottom[j], BoxBottom[i], 10);
                }                        
            }
            // Mirrors the body to -Y. The loop covers all 20 entries, so the unused zero entries
            // are negated as well, with no effect.
            BoxTop.CopyTo(BoxTopB, 0);            // make a copy for the far side facets
            BoxBottom.CopyTo(BoxBottomB, 0);
            for (int j = 0; j < BoxBottomB.Count(); j++)
            {
                BoxTopB[j].Y *= -1F;
                BoxBottomB[j].Y *= -1F;
            }
            // The far-side counterpart of the mouth-edge strip, joining the plate's -Y edge to the
            // mirrored body start.
            Write3DFACE(strBoxes, pBottomBox[0], pBottomBox[1], BoxBottomB[0], BoxTopB[0], 0);
            // Within each face, the vertex order is swapped (j before i) compared with the near
            // side. Because a reflection in Y reverses orientation, the swap keeps each mirrored
            // face wound the same way relative to the box.
            for (int i = 0; i < boxX.Count(); i++)
            {
                int j = i + 1;

                if(i == 14)
                {
                    Write3DFACE(strBoxes, BoxTopB[j], BoxTopB[i], BoxBottomB[i], BoxBottomB[j], 8); 
                }
                else
                {
                    Write3DFACE(strBoxes, BoxTopB[j], BoxTopB[i], BoxBottomB[i], BoxBottomB[j], 10);
                }
            }

            // do a 3D region where the near and far corners join.
            Point3d pTopLt;     // top top bottom bottom facets
            // pTopLt keeps the X/Z of set-back corner 2 and starts at the body's half width.
            // Assigning pTopRt copies the struct, so the two points can later take different Y
            // values independently.
            pTopLt.X = pTopBox[2].X;
            pTopLt.Y = BoxTop[0].Y;
            pTopLt.Z = pTopBox[2].Z;
            Point3d pTopRt = pTopLt;
            Point3d pBottomLt;
            pBottomLt.X = pBottomBox[2].X;
            pBottomLt.Y = BoxTopB[0].Y;
            pBottomLt.Z = pBottomBox[2].Z;
            Point3d pBottomRt = pBottomLt;

            Point3d pTopLtB;     // top top bottom bottom facets
            // The same pair of anchor points, built for the bottom edge from set-back corner 4 and
            // the bottom body row.
            pTopLtB.X = pTopBox[4].X;
            pTopLtB.Y = BoxBottom[0].Y;
            pTopLtB.Z = pTopBox[4].Z;
            Point3d pTopRtB = pTopLtB;
            Point3d pBottomLtB;
            pBottomLtB.X = pBottomBox[4].X;
            pBottomLtB.Y = BoxBottomB[0].Y;
            pBottomLtB.Z = pBottomBox[4].Z;
            Point3d pBottomRtB = pBottomLtB;

            // These four faces fill the corners between the plate's set-back edges (points 2 and
            // 4, at ±Y) and the start of the body, one for each top/bottom and near/far
            // combination.
            Write3DFACE(strBoxes, pTopBox[0], pTopBox[2], pTopLt, BoxTop[0], 4);
            Write3DFACE(strBoxes, pBottomBox[2], pBottomBox[0], BoxTopB[0], pBottomLt,4);
            Write3DFACE(strBoxes, pTopBox[4], pTopBox[1], BoxBottom[0], pTopLtB, 4);
            Write3DFACE(strBoxes, pBottomBox[1], pBottomBox[4], pBottomLtB, BoxBottomB[0], 4);

            // Each profile step adds four strips joining that body segment to the fixed line
            // through corner 2 or 4. Only Y changes on the anchor points, so their X/Z stay at the
            // set-back corners while Y follows BoxTop[i] and BoxTop[j].
            for (int i = 0; i < boxX.Count(); i++)
            {
                int j = i + 1;

                pTopLt.Y = BoxTop[i].Y;
                pTopRt.Y = BoxTop[j].Y;
                Write3DFACE(strBoxes, BoxTop[i], pTopLt, pTopRt, BoxTop[j], 5);   // reverse of the front and back facets
                pBottomLt.Y = BoxTopB[i].Y;
                pBottomRt.Y = BoxTopB[j].Y;
                Write3DFACE(strBoxes, pBottomLt, BoxTopB[i], BoxTopB[j], pBottomRt, 5); 
                pTopLtB.Y = BoxBottom[i].Y;
                pTopRtB.Y = BoxBottom[j].Y;
                Write3DFACE(strBoxes, pTopLtB, BoxBottom[i], BoxBottom[j], pTopRtB, 5);
                pBottomLtB.Y = BoxBottomB[i].Y;
                pBottomRtB.Y = BoxBottomB[j].Y;
                Write3DFACE(strBoxes, BoxBottomB[i], pBottomLtB, pBottomRtB, BoxBottomB[j], 5);
            }

            
            // the last section near the mouth
            Write3DFACE(strBoxes, pBottomBox[2],  pTopBox[2], pTopBox[3], pBottomBox[3], 0);        // near-mouth vertical top section    
            // This and the preceding face run across the full width, from -Y to +Y. They close the
            // plate along its 2-3 and 5-4 edges.
            Write3DFACE(strBoxes, pBottomBox[5],  pTopBox[5], pTopBox[4], pBottomBox[4], 0);        // near-mouth vertical side closest to mouth
        }

        /// <summary>
        /// Uses the same construction as WriteV20 with larger figures: X = 3.75 / 12 = 0.3125 ft,
        /// half width Y = 48.2 / 24 ≈ 2.008 ft, and a 19-step body profile starting at half width
        /// 6.655 / 12 ≈ 0.555 ft.
        /// </summary>
        private void WriteV25(int N)
        {   // Vertec V2.5 coordinates

            float fs = ArrayMdl.Speakers[N].ActualPointingAngle;
            float InFt = 12F;  // some coordinates are inches, some are feet
            if (OptionsMdl.Units == LACModel.DataUnits.Metric)
            {
                InFt *= M2Ft;
            }
            float X = 3.75F / InFt;   // length of box sides, inches to feet
            float Y = 48.2F / (2F * InFt);
            Point3d[] pTopBox = new Point3d[6];
            Point3d[] pBottomBox = new Point3d[6];

            // As in WriteV20: points 0 and 1 are the mouth edges, 2 and 4 are set back by X along
            // the pointing angle, and 3 and 5 come from the stored _xb/_yb arrays.
            pTopBox[0].X = _boxTopX[N];
            pTopBox[0].Z = _boxTopY[N];
            pTopBox[0].Y = Y;
            pTopBox[1].X = _boxBottomX[N];
            pTopBox[1].Z = _boxBottomY[N];
            pTopBox[1].Y = Y;
            float cosfs = (float)Math.Cos(fs);
            float sinfs = (float)Math.Sin(fs);
            pTopBox[2].X = _boxTopX[N] - (X * cosfs);
            pTopBox[2].Z = _boxTopY[N] + (X * sinfs);
            pTopBox[2].Y = Y;
            pTopBox[3].X = _xb3[N];
            pTopBox[3].Z = _yb3[N];
            pTopBox[3].Y = Y;
            pTopBox[4].X = _boxBottomX[N] - (X * cosfs);
            pTopBox[4].Z = _boxBottomY[N] + (X * sinfs);
            pTopBox[4].Y = Y;
            pTopBox[5].X = _xb4[N];
            pTopBox[5].Z = _yb4[N];
            pTopBox[5].Y = Y;

            // Point3d is a value type, so this copy can take Y = -Y without changing the top
            // outline.
            pTopBox.CopyTo(pBottomBox, 0);
            for (int j = 0; j < 6; j++)
            {
                pBottomBox[j].Y = -Y;
            }
            Write3DFACE(strBoxes, pTopBox[0], pTopBox[1], pTopBox[4], pTopBox[2], 4);
            Write3DFACE(strBoxes, pTopBox[2], pTopBox[4], pTopBox[5], pTopBox[3], 1);
            Write3DFACE(strBoxes, pBottomBox[0], pBottomBox[2], pBottomBox[4], pBottomBox[1], 2);
            Write3DFACE(strBoxes, pBottomBox[2], pBottomBox[3], pBottomBox[5], pBottomBox[4], 8);
            Write3DFACE(strBoxes, pBottomBox[3], pTopBox[3], pTopBox[5], pBottomBox[5], 0);

            // main body of the box
            Point3d[] BoxTop = new Point3d[20];   // top surface of the box far from mouth
            Point3d[] BoxBottom = new Point3d[20];
            Point3d[] BoxTopB = new Point3d[20];
            Point3d[] BoxBottomB = new Point3d[20];

            BoxTop[0].X = pTopBox[0].X;     // top end of the mouth, top and bottom in this view
            // The body starts at the mouth edges' X/Z with half width 0.555 ft, inside the plate's
            // 2.008 ft.
            BoxTop[0].Y = 6.655F / InFt;
            BoxTop[0].Z = pTopBox[0].Z;

            BoxBottom[0].X = pTopBox[1].X;
            BoxBottom[0].Y = BoxTop[0].Y;
            BoxBottom[0].Z = pTopBox[1].Z;

            // x coordinates of each box wall position
            float[] boxX = new float[] { 0.042F, 0.162F, 0.358F, 0.631F, 1.011F, 1.274F, 1.561F, 1.864F, 2.176F, 2.491F,
                2.8F, 3.097F, 3.375F, 3.627F, 3.515F, 3.425F, 3.36F, 3.32F, 3.306F};  

            // z coordinates of each top corner
            float[] boxY = new float[] {6.231F, 5.687F, 5.08F, 4.465F, 3.834F, 3.464F, 3.092F, 2.723F, 2.363F, 2.014F,
                1.683F, 1.372F, 1.088F, 0.836F, 0.691F, 0.531F, 0.361F, 0.182F, 0F};

            Write3DFACE(strBoxes, pTopBox[0], BoxTop[0], BoxBottom[0], pTopBox[1], 0);
            // The 19 profile steps fill BoxTop[1] through BoxTop[19], using all 20 slots exactly.
            // Adding a step would need larger arrays. First step with fs = 0: depth 0.042 / 12 =
            // 0.0035 ft, half width 6.231 / 12 ≈ 0.519 ft.
            for (int i = 0; i < boxX.Count(); i++)
            {
                int j = i + 1;       /// 0 is the first dimension, corners for j+1
                // The plate points were computed before this loop, so overwriting X here does not
                // move them.
                X = boxX[i] / InFt;  // kludge, this -Z axis should have a y component for non-zero   
                float Tx = X * cosfs;
                float Ty = X * sinfs;
                BoxTop[j].X = BoxTop[0].X - Tx;  
                BoxTop[j].Y = boxY[i] / InFt;
                BoxTop[j].Z = BoxTop[0].Z + Ty;

                BoxBottom[j].X = BoxBottom[0].X - Tx;
                BoxBottom[j].Y = BoxTop[j].Y;
                BoxBottom[j].Z = BoxBottom[0].Z + Ty;

                // Depth rises to 3.627 at index 13 and falls to 3.515 at index 14. Step 14 is
                // therefore the first segment where the wall turns back toward the front, and it
                // alone gets 2 instead of 10; its mirror below gets 8.
                if (i == 14)     // back to front panel
                {
                    Write3DFACE(strBoxes, BoxTop[i], BoxTop[j], BoxBottom[j], BoxBottom[i], 2);
                }
                else
                {
                    Write3DFACE(strBoxes, BoxTop[i], BoxTop[j], BoxBottom[j], BoxBottom[i], 10);
                }
            }
            // The 20 entries are negated in Y. Here every entry is used, so the mirror is
            // complete.
            BoxTop.CopyTo(BoxTopB, 0);            // make a copy for the far side facets, parallel to the mouth
            BoxBottom.CopyTo(BoxBottomB, 0);
            for (int j = 0; j < BoxBottomB.Count(); j++)
            {
                BoxTopB[j].Y *= -1F;
                BoxBottomB[j].Y *= -1F;
            }
            Write3DFACE(strBoxes, pBottomBox[0], pBottomBox[1], BoxBottomB[0], BoxTopB[0], 0);
            // On the far side the vertex order is swapped (j, i), keeping each face's winding
            // consistent after the reflection.
            for (int i = 0; i < boxX.Count(); i++)
            {
                int j = i + 1;

                if (i == 14)
                {
                    Write3DFACE(strBoxes, BoxTopB[j], BoxTopB[i], BoxBottomB[i], BoxBottomB[j], 8);
                }
                else
                {
                    Write3DFACE(strBoxes, BoxTopB[j], BoxTopB[i], BoxBottomB[i], BoxBottomB[j], 10);
                }
            }

            // do a 3D region where the near and far corners join.
            Point3d pTopLt;     // top top bottom bottom facets
            // Anchor points at set-back corners 2 and 4. Each is copied by value into a Rt twin,
            // so the loop below can set different Y values on each.
            pTopLt.X = pTopBox[2].X;
            pTopLt.Y = BoxTop[0].Y;
            pTopLt.Z = pTopBox[2].Z;
            Point3d pTopRt = pTopLt;
            Point3d pBottomLt;
            pBottomLt.X = pBottomBox[2].X;
            pBottomLt.Y = BoxTopB[0].Y; 
            pBottomLt.Z = pBottomBox[2].Z;
            Point3d pBottomRt = pBottomLt;

            Point3d pTopLtB;     // top top bottom bottom facets
            pTopLtB.X = pTopBox[4].X;
            pTopLtB.Y = BoxBottom[0].Y;
            pTopLtB.Z = pTopBox[4].Z;
            Point3d pTopRtB = pTopLtB;
            Point3d pBottomLtB;
            pBottomLtB.X = pBottomBox[4].X;
            pBottomLtB.Y = BoxBottomB[0].Y;
            pBottomLtB.Z = pBottomBox[4].Z;
            Point3d pBottomRtB = pBottomLtB;

            Write3DFACE(strBoxes, pTopBox[0], pTopBox[2], pTopLt, BoxTop[0], 4);
            Write3DFACE(strBoxes, pBottomBox[2], pBottomBox[0], BoxTopB[0], pBottomLt, 4);
            Write3DFACE(strBoxes, pTopBox[4], pTopBox[1], BoxBottom[0], pTopLtB, 4);
            Write3DFACE(strBoxes, pBottomBox[1], pBottomBox[4], pBottomLtB, BoxBottomB[0], 4);

            // For every step, four strips tie the body segment to the fixed X/Z of corner 2 or 4.
            // Only Y is updated on the anchor points.
            for (int i = 0; i < boxX.Count(); i++)
            {
                int j = i + 1;

                pTopLt.Y = BoxTop[i].Y;
                pTopRt.Y = BoxTop[j].Y;
                Write3DFACE(strBoxes, BoxTop[i], pTopLt, pTopRt, BoxTop[j], 5);   // reverse of the front and back facets
                pBottomLt.Y = BoxTopB[i].Y;
                pBottomRt.Y = BoxTopB[j].Y;
                Write3DFACE(strBoxes, pBottomLt, BoxTopB[i], BoxTopB[j], pBottomRt, 5);
                pTopLtB.Y = BoxBottom[i].Y;
                pTopRtB.Y = BoxBottom[j].Y;
                Write3DFACE(strBoxes, pTopLtB, BoxBottom[i], BoxBottom[j], pTopRtB, 5);
                pBottomLtB.Y = BoxBottomB[i].Y;
                pBottomRtB.Y = BoxBottomB[j].Y;
                Write3DFACE(strBoxes, BoxBottomB[i], pBottomLtB, pBottomRtB, BoxBottomB[j], 5);
            }


            // the last section near the mouth
            Write3DFACE(strBoxes, pBottomBox[2], pTopBox[2], pTopBox[3], pBottomBox[3], 0);        // near-mouth vertical top section    
            Write3DFACE(strBoxes, pBottomBox[5], pTopBox[5], pTopBox[4], pBottomBox[4], 0);        // near-mouth vertical side closest to mouth
        }

        /// <summary>
        /// Draws box N as a plain six-sided prism with no body profile. The plate outline is
        /// extruded from -Y to +Y and closed with six side faces. The constants are metric and are
        /// multiplied by M2Ft in English mode, the opposite direction from the V20/V25 methods,
        /// which start from inches.
        /// </summary>
        private void WriteA6(int N)
        {
            float fs = ArrayMdl.Speakers[N].ActualPointingAngle;
            float X = 0.092F;   // length of box sides, feet or meters
            float Y = 0.268F;
            if (OptionsMdl.Units == LACModel.DataUnits.English)
            {
                X *= M2Ft;
                Y *= M2Ft;
            }
            // Arrays of six points: 0/1 are the mouth edges, 2/4 are set back by X along the
            // pointing angle, and 3/5 come from the stored _xb/_yb arrays.
            Point3d[] pTopBox =  new Point3d[6];
            Point3d[] pBottomBox = new Point3d[6];

            pTopBox[0].X = _boxTopX[N];
            pTopBox[0].Z = _boxTopY[N];
            pTopBox[0].Y = Y;
            pTopBox[1].X = _boxBottomX[N];
            pTopBox[1].Z = _boxBottomY[N];
            pTopBox[1].Y = Y;
            float cosfs = (float)Math.Cos(fs);
            float sinfs = (float)Math.Sin(fs);
            // With fs = 0 and metric units, point 2 lies 0.092 back from point 0 along X, at the
            // same Z.
            pTopBox[2].X = _boxTopX[N] - (X * cosfs);
            pTopBox[2].Z = _boxTopY[N] + (X * sinfs);
            pTopBox[2].Y = Y;
            pTopBox[3].X = _xb3[N];
            pTopBox[3].Z = _yb3[N];
            pTopBox[3].Y = Y;
            pTopBox[4].X = _boxBottomX[N] - (X * cosfs);
            pTopBox[4].Z = _boxBottomY[N] + (X * sinfs);
            pTopBox[4].Y = Y;
            pTopBox[5].X = _xb4[N];
            pTopBox[5].Z = _yb4[N];
            pTopBox[5].Y = Y;       

            // This is a value copy, since Point3d is a struct, so only the copy moves to -Y.
            pTopBox.CopyTo(pBottomBox, 0);
            for (int j = 0; j < 6; j++)
            {
                pBottomBox[j].Y = -Y;
            }
            Write3DFACE(strBoxes, pTopBox[0], pTopBox[1], pTopBox[4], pTopBox[2], 4);   // top surface
            Write3DFACE(strBoxes, pTopBox[2], pTopBox[4], pTopBox[5], pTopBox[3], 1);   // top end
            // The bottom pair repeats the top quads with reversed vertex order, since they face
            // the opposite way.
            Write3DFACE(strBoxes, pBottomBox[0], pBottomBox[2], pBottomBox[4], pBottomBox[1], 2);
            Write3DFACE(strBoxes, pBottomBox[2], pBottomBox[3], pBottomBox[5], pBottomBox[4], 8);

            // The six side faces follow the outline's perimeter 0-1, 0-2, 2-3, 3-5, 5-4 and 4-1.
            // Each face runs from -Y to +Y, which closes the solid.
            Write3DFACE(strBoxes, pTopBox[0], pBottomBox[0], pBottomBox[1], pTopBox[1], 0);
            Write3DFACE(strBoxes, pBottomBox[0], pTopBox[0], pTopBox[2], pBottomBox[2], 0);
            Write3DFACE(strBoxes, pBottomBox[2], pTopBox[2], pTopBox[3], pBottomBox[3], 0);    // left side
            Write3DFACE(strBoxes, pBottomBox[3], pTopBox[3], pTopBox[5], pBottomBox[5], 0);
            Write3DFACE(strBoxes, pBottomBox[5], pTopBox[5], pTopBox[4], pBottomBox[4], 0);
            Write3DFACE(strBoxes, pBottomBox[4], pTopBox[4], pTopBox[1], pBottomBox[1], 0);        // right side
        }

        /// <summary>
        /// Builds the same six-sided prism as WriteA6, with set-back X = 0.0508 and half width Y =
        /// 0.3806. In metric mode the full width is 2 × 0.3806 = 0.7612.
        /// </summary>
        private void WriteA8(int N)
        {
            float fs = ArrayMdl.Speakers[N].ActualPointingAngle;
            float X = 0.0508F;   // length of box sides, feet or meters
            float Y = 0.3806F;
            if (OptionsMdl.Units == LACModel.DataUnits.English)
            {
                X *= M2Ft;
                Y *= M2Ft;
            }
            // Point roles are the same as in WriteA6. The comments on points 3 and 5 name them as
            // the outer and inner mouth points.
            Point3d[] pTopBox = new Point3d[6];
            Point3d[] pBottomBox = new Point3d[6];

            pTopBox[0].X = _boxTopX[N];
            pTopBox[0].Z = _boxTopY[N];
            pTopBox[0].Y = Y;
            pTopBox[1].X = _boxBottomX[N];
            pTopBox[1].Z = _boxBottomY[N];
            pTopBox[1].Y = Y;
            float cosfs = (float)Math.Cos(fs);
            float sinfs = (float)Math.Sin(fs);
            pTopBox[2].X = _boxTopX[N] - (X * cosfs);
            pTopBox[2].Z = _boxTopY[N] + (X * sinfs);
            pTopBox[2].Y = Y;
            pTopBox[3].X = _xb3[N];          // outer point on the mouth
            pTopBox[3].Z = _yb3[N];
            pTopBox[3].Y = Y;
            pTopBox[4].X = _boxBottomX[N] - (X * cosfs);
            pTopBox[4].Z = _boxBottomY[N] + (X * sinfs);
            pTopBox[4].Y = Y;
            pTopBox[5].X = _xb4[N];          // inner point on the mouth
            pTopBox[5].Z = _yb4[N];
            pTopBox[5].Y = Y;

            // The bottom outline is a struct copy moved to -Y; the top outline keeps +Y.
            pTopBox.CopyTo(pBottomBox, 0);
            for (int j = 0; j < 6; j++)
            {            
                pBottomBox[j].Y = -Y;
            }
            Write3DFACE(strBoxes, pTopBox[0], pTopBox[1], pTopBox[4], pTopBox[2], 4);   // top surface
            Write3DFACE(strBoxes, pTopBox[2], pTopBox[4], pTopBox[5], pTopBox[3], 1);   // top end
            Write3DFACE(strBoxes, pBottomBox[0], pBottomBox[2], pBottomBox[4], pBottomBox[1], 2);
            Write3DFACE(strBoxes, pBottomBox[2], pBottomBox[3], pBottomBox[5], pBottomBox[4], 8);

            // Six side faces around the perimeter 0-1, 0-2, 2-3, 3-5, 5-4, 4-1 close the prism
            // between the ±Y outlines.
            Write3DFACE(strBoxes, pTopBox[0], pBottomBox[0], pBottomBox[1], pTopBox[1], 0);
            Write3DFACE(strBoxes, pBottomBox[0], pTopBox[0], pTopBox[2], pBottomBox[2], 0);
            Write3DFACE(strBoxes, pBottomBox[2], pTopBox[2], pTopBox[3], pBottomBox[3], 0);    // left side
            Write3DFACE(strBoxes, pBottomBox[3], pTopBox[3], pTopBox[5], pBottomBox[5], 0);
            Write3DFACE(strBoxes, pBottomBox[5], pTopBox[5], pTopBox[4], pBottomBox[4], 0);
            Write3DFACE(strBoxes, pBottomBox[4], pTopBox[4], pTopBox[1], pBottomBox[1], 0);        // right side
        }

        /// <summary>
        /// Draws box N as a four-sided prism taken straight from the four stored corners, extruded
        /// from -X to +X across the width. Here X is the half width, not a set-back depth. In
        /// metric mode the full width is 2 × 0.268 = 0.536.
        /// </summary>
        private void WriteB15(int N)
        {
            float fs = ArrayMdl.Speakers[N].ActualPointingAngle;
            float X = 0.268F;      // 0.268 meters?? 0.884 feet
            if (OptionsMdl.Units == LACModel.DataUnits.English)
            {
                X *= M2Ft;
            }
            Point3d[] pTopBox = new Point3d[4];
            Point3d[] pBottomBox = new Point3d[4];

            // Orientation chooses which slots hold which stored corners. When true, slots 0/1 are
            // the top/bottom edges and 2/3 the _xb4/_xb3 points; when false the pairs trade
            // places. The face list below is fixed, so flipping the flag swaps which quad is
            // written under the far-end and mouth labels.
            if (ArrayMdl.Speakers[N].Orientation)
            {
                pTopBox[0].X = _boxTopX[N];    // reOrient views would see the boxes flip back and forth
                pTopBox[0].Z = _boxTopY[N];
                pTopBox[0].Y = X;
                pTopBox[1].X = _boxBottomX[N];
                pTopBox[1].Z = _boxBottomY[N];
                pTopBox[1].Y = X;
                pTopBox[2].X = _xb4[N];
                pTopBox[2].Z = _yb4[N];
                pTopBox[2].Y = X;
                pTopBox[3].X = _xb3[N];
                pTopBox[3].Z = _yb3[N];
                pTopBox[3].Y = X;
            }
            else
            {
                pTopBox[2].X = _boxTopX[N];
                pTopBox[2].Z = _boxTopY[N];
                pTopBox[2].Y = X;
                pTopBox[3].X = _boxBottomX[N];
                pTopBox[3].Z = _boxBottomY[N];
                pTopBox[3].Y = X;
                pTopBox[0].X = _xb4[N];
                pTopBox[0].Z = _yb4[N];
                pTopBox[0].Y = X;
                pTopBox[1].X = _xb3[N];
                pTopBox[1].Z = _yb3[N];
                pTopBox[1].Y = X;
            }
            // Point3d is copied by value, so setting Y = -X on the copy leaves the top outline at
            // +X.
            pTopBox.CopyTo(pBottomBox, 0);
            for (int j = 0; j < 4; j++)
            {
                pBottomBox[j].Y = -X;
            }
            // These six faces close the four-point prism: two end caps at ±X with opposite vertex
            // order, plus one face on each of the four outline edges.
            Write3DFACE(strBoxes, pTopBox[0], pTopBox[1], pTopBox[2], pTopBox[3], 0);   // top
            Write3DFACE(strBoxes, pBottomBox[0], pBottomBox[3], pBottomBox[2], pBottomBox[1], 0);   // bottom
            Write3DFACE(strBoxes, pBottomBox[3], pTopBox[3], pTopBox[2], pBottomBox[2], 0);   // left side
            Write3DFACE(strBoxes, pTopBox[0], pBottomBox[0], pBottomBox[1], pTopBox[1], 0);   // right side
            Write3DFACE(strBoxes, pBottomBox[0], pTopBox[0], pTopBox[3], pBottomBox[3], 0);   // far end
            Write3DFACE(strBoxes, pBottomBox[1], pBottomBox[2], pTopBox[2], pTopBox[1], 0);   // mouth
        }

        /// <summary>
        /// Draws the same four-sided prism as WriteB15, with half width 0.3806, giving a full width
        /// of 0.7612 in metric mode.
        /// </summary>
        private void WriteB18(int N)
        {
            float fs = ArrayMdl.Speakers[N].ActualPointingAngle;
            float X = 0.3806F;
            if (OptionsMdl.Units == LACModel.DataUnits.English)
            {
                X *= M2Ft;
            }
            Point3d[] pTopBox = new Point3d[4];
            Point3d[] pBottomBox = new Point3d[4];

            // Orientation swaps slot pairs 0/1 and 2/3 exactly as in WriteB15. The fixed face list
            // then draws the pairs in exchanged roles.
            if (ArrayMdl.Speakers[N].Orientation)
            {
                pTopBox[0].X = _boxTopX[N];    // reOrient views would see the boxes flip back and forth
                pTopBox[0].Z = _boxTopY[N];
                pTopBox[0].Y = X;
                pTopBox[1].X = _boxBottomX[N];
                pTopBox[1].Z = _boxBottomY[N];
                pTopBox[1].Y = X;
                pTopBox[2].X = _xb4[N];
                pTopBox[2].Z = _yb4[N];
                pTopBox[2].Y = X;
                pTopBox[3].X = _xb3[N];
                pTopBox[3].Z = _yb3[N];
                pTopBox[3].Y = X;
            }
            else
            {
                pTopBox[2].X = _boxTopX[N];
                pTopBox[2].Z = _boxTopY[N];
                pTopBox[2].Y = X;
                pTopBox[3].X = _boxBottomX[N];
                pTopBox[3].Z = _boxBottomY[N];
                pTopBox[3].Y = X;
                pTopBox[0].X = _xb4[N];
                pTopBox[0].Z = _yb4[N];
                pTopBox[0].Y = X;
                pTopBox[1].X = _xb3[N];
                pTopBox[1].Z = _yb3[N];
                pTopBox[1].Y = X;
            }
            // This is a value copy, moved to -X for the opposite cap.
            pTopBox.CopyTo(pBottomBox, 0);
            for (int j = 0; j < 4; j++)
            {
                pBottomBox[j].Y = -X;
            }
            Write3DFACE(strBoxes, pTopBox[0], pTopBox[1], pTopBox[2], pTopBox[3], 0);   // top
            Write3DFACE(strBoxes, pBottomBox[0], pBottomBox[3], pBottomBox[2], pBottomBox[1], 0);   // bottom
            Write3DFACE(strBoxes, pBottomBox[3], pTopBox[3], pTopBox[2], pBottomBox[2], 0);   // left side
            Write3DFACE(strBoxes, pTopBox[0], pBottomBox[0], pBottomBox[1], pTopBox[1], 0);   // right side
            Write3DFACE(strBoxes, pBottomBox[0], pTopBox[0], pTopBox[3], pBottomBox[3], 0);   // far end
            Write3DFACE(strBoxes, pBottomBox[1], pBottomBox[2], pTopBox[2], pTopBox[1], 0);   // mouth
        }

        /// <summary>
        /// Draws the same four-sided prism as WriteB15, with half width 0.66, giving a full width
        /// of 1.32 in metric mode.
        /// </summary>
        private void WriteB28(int N)
        {
            float fs = ArrayMdl.Speakers[N].ActualPointingAngle;
            float X = 0.66F;
            if (OptionsMdl.Units == LACModel.DataUnits.English)
            {
                X *= M2Ft;
            }
            Point3d[] pTopBox = new Point3d[4];
            Point3d[] pBottomBox = new Point3d[4];

            // The same slot swap as in WriteB15: when true, 0/1 take the top/bottom edges; when
            // false, 0/1 take _xb4/_xb3.
            if (ArrayMdl.Speakers[N].Orientation)
            {
                pTopBox[0].X = _boxTopX[N];    // reOrient views would see the boxes flip back and forth
                pTopBox[0].Z = _boxTopY[N];
                pTopBox[0].Y = X;
                pTopBox[1].X = _boxBottomX[N];
                pTopBox[1].Z = _boxBottomY[N];
                pTopBox[1].Y = X;
                pTopBox[2].X = _xb4[N];
                pTopBox[2].Z = _yb4[N];
                pTopBox[2].Y = X;
                pTopBox[3].X = _xb3[N];
                pTopBox[3].Z = _yb3[N];
                pTopBox[3].Y = X;
            }
            else
            {
                pTopBox[2].X = _boxTopX[N];
                pTopBox[2].Z = _boxTopY[N];
                pTopBox[2].Y = X;
                pTopBox[3].X = _boxBottomX[N];
                pTopBox[3].Z = _boxBottomY[N];
                pTopBox[3].Y = X;
                pTopBox[0].X = _xb4[N];
                pTopBox[0].Z = _yb4[N];
                pTopBox[0].Y = X;
                pTopBox[1].X = _xb3[N];
                pTopBox[1].Z = _yb3[N];
                pTopBox[1].Y = X;
            }
            // The struct copy is placed at -X for the opposite cap.
            pTopBox.CopyTo(pBottomBox, 0);
            for (int j = 0; j < 4; j++)
            {
                pBottomBox[j].Y = -X;
            }
            Write3DFACE(strBoxes, pTopBox[0], pTopBox[1], pTopBox[2], pTopBox[3], 0);   // top
            Write3DFACE(strBoxes, pBottomBox[0], pBottomBox[3], pBottomBox[2], pBottomBox[1], 0);   // bottom
            Write3DFACE(strBoxes, pBottomBox[3], pTopBox[3], pTopBox[2], pBottomBox[2], 0);   // left side
            Write3DFACE(strBoxes, pTopBox[0], pBottomBox[0], pBottomBox[1], pTopBox[1], 0);   // right side
            Write3DFACE(strBoxes, pBottomBox[0], pTopBox[0], pTopBox[3], pBottomBox[3], 0);   // far end
            Write3DFACE(strBoxes, pBottomBox[1], pBottomBox[2], pTopBox[2], pTopBox[1], 0);   // mouth
        }

        /// <summary>
        /// Draws the same six-sided prism as WriteA6, but its constants are in English units and
        /// are divided by M2Ft in metric mode. In English mode the full width is 2 × 1.79125 =
        /// 3.5825.
        /// </summary>
        private void WriteA12(int N)
        {
            float fs = ArrayMdl.Speakers[N].ActualPointingAngle;
            float X = 0.26666668F;
            float Y = 1.7912501F;
            if (OptionsMdl.Units == LACModel.DataUnits.Metric)
            {
                X /= DXF.M2Ft;
                Y /= DXF.M2Ft;
            }
            Point3d[] pTopBox = new Point3d[6];
            Point3d[] pBottomBox = new Point3d[6];

            // Point roles are the same as in WriteA6: mouth edges 0/1, set-back corners 2/4, and
            // stored points 3/5.
            pTopBox[0].X = _boxTopX[N];
            pTopBox[0].Z = _boxTopY[N];
            pTopBox[0].Y = Y;
            pTopBox[1].X = _boxBottomX[N];
            pTopBox[1].Z = _boxBottomY[N];
            pTopBox[1].Y = Y;
            float cosfs = (float)Math.Cos(fs);
            float sinfs = (float)Math.Sin(fs);
            pTopBox[2].X = _boxTopX[N] - (X * cosfs);
            pTopBox[2].Z = _boxTopY[N] + (X * sinfs);
            pTopBox[2].Y = Y;
            pTopBox[3].X = _xb3[N];
            pTopBox[3].Z = _yb3[N];
            pTopBox[3].Y = Y;
            pTopBox[4].X = _boxBottomX[N] - (X * cosfs);
            pTopBox[4].Z = _boxBottomY[N] + (X * sinfs);
            pTopBox[4].Y = Y;
            pTopBox[5].X = _xb4[N];
            pTopBox[5].Z = _yb4[N];
            pTopBox[5].Y = Y;

            // This is a value copy of the outline, moved to -Y for the opposite cap.
            pTopBox.CopyTo(pBottomBox, 0);
            for (int j = 0; j < 6; j++)
            {
                pBottomBox[j].Y = -Y;
            }
            Write3DFACE(strBoxes, pTopBox[0], pTopBox[1], pTopBox[4], pTopBox[2], 4);   // top surface
            Write3DFACE(strBoxes, pTopBox[2], pTopBox[4], pTopBox[5], pTopBox[3], 1);   // top end
            Write3DFACE(strBoxes, pBottomBox[0], pBottomBox[2], pBottomBox[4], pBottomBox[1], 2);
            Write3DFACE(strBoxes, pBottomBox[2], pBottomBox[3], pBottomBox[5], pBottomBox[4], 8);

            // Six faces around the perimeter 0-1, 0-2, 2-3, 3-5, 5-4, 4-1 join the ±Y outlines
            // into a closed prism.
            Write3DFACE(strBoxes, pTopBox[0], pBottomBox[0], pBottomBox[1], pTopBox[1], 0);
            Write3DFACE(strBoxes, pBottomBox[0], pTopBox[0], pTopBox[2], pBottomBox[2], 0);
            Write3DFACE(strBoxes, pBottomBox[2], pTopBox[2], pTopBox[3], pBottomBox[3], 0);    // left side
            Write3DFACE(strBoxes, pBottomBox[3], pTopBox[3], pTopBox[5], pBottomBox[5], 0);
            Write3DFACE(strBoxes, pBottomBox[5], pTopBox[5], pTopBox[4], pBottomBox[4], 0);
            Write3DFACE(strBoxes, pBottomBox[4], pTopBox[4], pTopBox[1], pBottomBox[1], 0);        // right side
        }


    }
}
