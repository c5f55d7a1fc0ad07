/*
 * Draws parts of an acoustic mapping view and provides spline helpers. DrawGrid_OD uses GDI+ to
 * draw grid lines on a panel, scaled and shifted by MappingVM.PanelScale. DrawCircleFR,
 * GL_DrawRays and DrawDllBoxes issue OpenGL primitives from ArrayMdl speaker geometry; GL_DrawRays
 * also records each ray's end points in _pRst and _pRend. DrawDllBoxes sets bBoxError, and
 * DrawErrorMessage reads that flag together with ErrMessage and the ConfigMdl flags to set
 * IsArrayConfigValid and show or hide the tbError box. Spline1Dbuildakima computes node slopes and
 * passes them to Spline1Dbuildhermite, which fills the interpolant that Spline1Dcalc evaluates;
 * Csplin is a separate cubic spline that fills derivative arrays.
 */
using Util = LACUtilities.ModelUtilities;
using System;
using System.Drawing;
using System.Windows.Forms;
using static System.Math;
using LACUtilities;
using LACModel;
using EQGraphControl;


namespace ELRITRA
{
    public partial class LAC
    {


        /// <summary>
        /// Draws grid lines in grid colour across the size of splOverDistancePanelRoom onto the
        /// Graphics passed in. Five evenly spaced horizontal lines are always drawn. Vertical
        /// arrays also get horizontal lines at multiples of GridSizeY, and every cluster type gets
        /// vertical lines at multiples of GridSizeX. When zoomed, these positions follow the RhSh
        /// and RwSh shifts.
        /// </summary>
        public void DrawGrid_OD(Graphics gr)
        {
            int i;
            float x, y;

            int nGridSizeY = MappingVM.PanelScale.GridSizeY;
            int nGridSizeX = MappingVM.PanelScale.GridSizeX;
            DoubleBufferPanel bgPan = MappingVM.MappingPanel.splOverDistancePanelRoom;
            PanelScale ps = MappingVM.PanelScale;


            // With Yint at zero, y in both vertical-array loops would stay constant and never
            // reach its break test, so drawing stops here.
            if (ps.Yint == 0) return;      //protect against errors with data matrices

            // The pen is disposed in the finally block, so it is released even if a draw call
            // throws.
            Pen penGrid = new Pen(ColorUtility.Instance.GetDrawingColor("GraphGridLineColor"), 1);

            try
            {
                x = bgPan.Width;

                bool IsZoom = ps.ZoomWin > 1;
                float XShift = IsZoom ? ps.RhSh : 0;

                dYgrid = 0.0f;
                // Splits the panel height into four bands, giving five lines. Example: Height 401
                // gives a step of 100 and lines at 0, 100, 200, 300 and 400.
                float fStepY = (bgPan.Height - 1) / 4.0f;


                for (i = 0; i <= 4; i++)
                {
                    y = fStepY * i;

                    gr.DrawLine(penGrid, 0, y, x, y);
                }


                // Zoomed in: grid positions come from model coordinates shifted by RhSh vertically
                // and by RwSh horizontally.
                if (ps.ZoomWin > 1)
                {
                    if (ArrayMdl.ClusterType == ClusterType.VerticalArray)
                    {
                        // The bounding height is centred on zero, so the bottom of the view is
                        // minus half of it plus the shift. The cast to int truncates toward zero.
                        // Example: viewMinY -7.5 and grid 2 give ygrd -3, so the first line is at
                        // model -6.
                        float viewMinY = -ps.BoundingHeight / 2.0f + ps.RhSh;
                        int ygrd = (int)(viewMinY / nGridSizeY);
                        i = 0;

                        while (true)
                        {

                            // Screen y grows downward, so model height is measured up from the
                            // panel bottom. Example: model -6 with viewMinY -7.5 gives Height -
                            // 1.5*Yint. The loop ends once a line passes the top edge.
                            y = bgPan.Height - (ygrd * nGridSizeY + i * nGridSizeY - viewMinY) * ps.Yint;
                            if (y < 0) break;
                            gr.DrawLine(penGrid, 0, y, x, y);
                            i++;
                        }

                    }

                    y = bgPan.Height;
                    float viewMinX = ps.GraphMinX + ps.RwSh;
                    // Grid multiple reached by truncating viewMinX. Lines left of the panel (x <
                    // 0) are skipped without ending the loop, and the loop ends at the first line
                    // past the right edge.
                    float xgrd = (int)(viewMinX / nGridSizeX) * nGridSizeX;
                    i = 0;
                    while (true)
                    {
                        x = (xgrd + nGridSizeX * i - viewMinX) * ps.Xint;
                        if (x >= 0)
                        {
                            if (x > bgPan.Width) break;
                            gr.DrawLine(penGrid, x, 0, x, y);
                        }
                        i++;

                    }

                }
                else
                {
                    if (ArrayMdl.ClusterType == ClusterType.VerticalArray)
                    {
                        // Unzoomed, the view starts half the bounding height below zero. A ZoomWin
                        // below 1 widens it. Example: height 20 and ZoomWin 0.5 give -10 / 0.5 =
                        // -20.
                        float viewMinY = -ps.BoundingHeight / 2.0f;
                        if (ps.ZoomWin < 1.0f) viewMinY /= ps.ZoomWin;

                        int ygrd = (int)(viewMinY / nGridSizeY);
                        // rem is how far viewMinY lies past the truncated grid multiple. Example:
                        // -7.5 with grid 2 gives ygrd -3 and rem -1.5, so lines fall at (2i +
                        // 1.5)*Yint measured from the panel top. This differs from the zoomed
                        // branch, which measures from the bottom.
                        float rem = viewMinY - nGridSizeY * ygrd;

                        i = 0;
                        while (true)
                        {
                            y = (nGridSizeY * i - rem) * ps.Yint;
                            if (y > bgPan.Height) break;
                            gr.DrawLine(penGrid, 0, y, x, y);

                            i++;
                        }
                    }


                    y = bgPan.Height;
                    // Same truncation as the zoomed branch, but starting from GraphMinX with no
                    // RwSh shift.
                    float xgrd = (int)(ps.GraphMinX / nGridSizeX) * nGridSizeX;
                    i = 0;
                    while (true)
                    {
                        x = (xgrd + nGridSizeX * i - ps.GraphMinX - XShift) * ps.Xint;
                        if (x >= 0)
                        {
                            if (x > bgPan.Width) break;
                            gr.DrawLine(penGrid, x, 0, x, y);
                        }


                        i++;

                    }

                }

            }
            finally
            {
                if (penGrid != null) ((IDisposable)penGrid).Dispose();
            }


        }

        /// <summary>
        /// Sets IsArrayConfigValid from bBoxError and ErrMessage. It then fills, sizes and places
        /// the tbError text box over GLwin, or hides it when the option is off or there is nothing
        /// to show.
        /// </summary>
        public void DrawErrorMessage()
        {
            // For vertical arrays the box error and message are cleared first, so these two never
            // mark the configuration invalid. The ConfigMdl flags can still show the label.
            if (ArrayMdl.ClusterType == ClusterType.VerticalArray)
            {
                ErrMessage = "";
                bBoxError = false;
            }

            // The configuration is invalid whenever bBoxError is set or ErrMessage is non-empty.
            // The property is assigned only when its value actually changes.
            if (bBoxError || ErrMessage.Length > 0)
            {
                if (IsArrayConfigValid) IsArrayConfigValid = false;

            }
            else
            {
                if (!IsArrayConfigValid) IsArrayConfigValid = true;
            }

            TextBox label = MappingVM.MappingPanel.tbError;

            if (OptionsMdl.ShowErrorMessagesInAcousticalMappingPage)
            {

                bool IsErr = false;
                // Uses a 10 pt font when the load error or push force flag is set, and 12 pt
                // otherwise.
                label.Font = new System.Drawing.Font("Arial", (ConfigMdl.bPBLoadError || ConfigMdl.bPushForce) ? 10F : 12F, System.Drawing.FontStyle.Bold);

                // The height of a sample string sets the row height used below to size the label
                // as one or two rows.
                SizeF labelSize = label.CreateGraphics().MeasureString("Textp", label.Font);

                int nH = 0;
                // When zoomed, the label is moved down by the height of hsbHorShift.
                if (MappingVM.PanelScale.ZoomWin > 1)
                {
                    nH = MappingVM.MappingPanel.hsbHorShift.Height;
                }

                // Any of the four ConfigMdl flags makes the label visible, with GLwin as its
                // parent.
                if (ConfigMdl.bPBLoadError || ConfigMdl.bPushForce || ConfigMdl.bErrorCoG || ConfigMdl.bMaxNumber)
                {
                    IsErr = true;
                    if (!label.Visible)
                    {
                        label.Parent = MappingVM.MappingPanel.GLwin;
                        label.Visible = true;
                    }
                    label.Location = new Point(0, nH);
                    // The label gets two rows (2*height + 6) in two cases. One is a staggered
                    // array with bMaxNumber plus CoG or push force. The other is any other cluster
                    // type with load error, or CoG plus max number, and a non-empty ErrMessage.
                    // Every other case gets one row (height + 4). Example: a row height of 18
                    // gives 42 or 22.
                    if (ArrayMdl.ClusterType == ClusterType.StaggeredArray)
                    {
                        if (ConfigMdl.bMaxNumber)
                        {
                            if ((ConfigMdl.bErrorCoG || ConfigMdl.bPushForce))
                                label.Size = new System.Drawing.Size(MappingVM.MappingPanel.PanelRoom.Width, (int)(labelSize.Height * 2.0f) + 6);
                            else
                                label.Size = new System.Drawing.Size(MappingVM.MappingPanel.PanelRoom.Width, (int)(labelSize.Height) + 4);
                        }
                        else
                            label.Size = new System.Drawing.Size(MappingVM.MappingPanel.PanelRoom.Width, (int)(labelSize.Height) + 4);
                    }
                    else if (ConfigMdl.bPBLoadError || (ConfigMdl.bErrorCoG && ConfigMdl.bMaxNumber))
                    {
                        if (ErrMessage.Length > 0)
                            label.Size = new System.Drawing.Size(MappingVM.MappingPanel.PanelRoom.Width, (int)(labelSize.Height * 2.0f) + 6);
                        else
                            label.Size = new System.Drawing.Size(MappingVM.MappingPanel.PanelRoom.Width, (int)(labelSize.Height) + 4);
                    }
                    else
                        label.Size = new System.Drawing.Size(MappingVM.MappingPanel.PanelRoom.Width, (int)(labelSize.Height) + 4);


                    // Text priority: load error first, then CoG, then push force, then max number.
                    // A load error together with a CoG error shows only the CG text.
                    if (ConfigMdl.bPBLoadError)
                    {
                        if (ConfigMdl.bErrorCoG)
                        {
                            label.Lines = new string[] { "Invalid CG Location" };
                        }
                        else
                        {
                            // The load error text depends on Speakers[0], so at least one speaker
                            // must exist here. A flown first box selects between two texts by
                            // FrameBottom.
                            if (ArrayMdl.Speakers[0].Type == BoxTypes.Flown)
                                if (ConfigMdl.FrameBottom == FrameCtrlType.V20DF_EB)
                                { label.Lines = new string[] { Properties.Resources.ErrorMessage4c }; }
                                else
                                { label.Lines = new string[] { Properties.Resources.ErrorMessage4a }; }
                            else
                            {
                                label.Lines = new string[] { Properties.Resources.ErrorMessage4b };
                            }
                        }
                    }
                    else if (ConfigMdl.bPushForce || ConfigMdl.bMaxNumber || ConfigMdl.bErrorCoG)
                    {
                        if (ConfigMdl.bErrorCoG)
                        {
                            if (ConfigMdl.bMaxNumber)
                            {
                                label.Lines = new string[] { "Invalid CG Location", ErrMessage };
                            }
                            else
                            {
                                label.Lines = new string[] { "Invalid CG Location" };
                            }
                        }
                        else if (ConfigMdl.bPushForce)
                        {
                            if (ConfigMdl.bMaxNumber)
                                label.Lines = new string[] { Properties.Resources.ErrorMessage5, ErrMessage };
                            else
                                label.Lines = new string[] { Properties.Resources.ErrorMessage5 };
                        }
                        else
                        {
                            // Reached only with bMaxNumber set, because the enclosing test
                            // requires one of the three flags and the other two are false here.
                            if (ConfigMdl.bMaxNumber)
                                label.Lines = new string[] { ErrMessage };
                        }
                    }
                    else if ((bBoxError || ErrMessage.Length > 0) && (bShowWarning && ErrMessage.Length > 0))
                        label.Lines = new string[] { ErrMessage };

                }
                else if (ErrMessage.Length > 0)
                {
                    // ErrMessage alone gives a one-row label. Its location is set only when the
                    // label is first made visible.
                    if (!label.Visible)
                    {
                        label.Parent = MappingVM.MappingPanel.GLwin;
                        label.Visible = true;
                        label.Location = new Point(0, nH);
                    }
                    IsErr = true;
                    label.Size = new System.Drawing.Size(MappingVM.MappingPanel.PanelRoom.Width, (int)(labelSize.Height) + 4);
                    label.Lines = new string[] { ErrMessage };
                }


                // Hides the label when no error text was set.
                if (!IsErr)
                {
                    label.Visible = false;
                    return;
                }
            }
            else
            {
                label.Visible = false;
                return;
            }

        }

        /// <summary>
        /// Draws a closed 16-vertex loop approximating a circle of line width 3 around (Xc, Yc).
        /// Model y maps to the GL z axis, and GL y is fixed at -0.5. The radius is 225 /
        /// (nPlaneHeight * ZoomWin). Example: nPlaneHeight 450 and ZoomWin 1 give 0.5, and nT 2
        /// scales it by 1.25 to 0.625. The line width is left at 3.
        /// </summary>
        public void DrawCircleFR(float Xc, float Yc, int nT)
        {
            GL.glLineWidth(3.0f);

            // Sixteen steps of PI/8 make one full turn.
            double dAngleStep = PI / 8;
            float FrCoef = 225.0f / (nPlaneHeight * MappingVM.PanelScale.ZoomWin);
            if (nT == 2) FrCoef *= 1.25f;
            GL.glBegin(GL.GL_LINE_LOOP);

            for (int i = 0; i < 16; i++)
            {
                double Angle = dAngleStep * i;
                float x = (float)(Xc + FrCoef * Cos(Angle));
                float y = (float)(Yc + FrCoef * Sin(Angle));
                GL.glVertex3f(x, -0.5f, y);
            }
            GL.glEnd();
        }


        /// <summary>
        /// For each speaker box, except subs in staggered arrays, draws a ray from the box midpoint
        /// along its inclination. With RaysShadowing on, the ray ends at the nearest intersection
        /// with a visible, non-virtual venue plane. Otherwise, or when no plane is hit, it is
        /// clipped at the graph bounds. Start and end points are stored in _pRst and _pRend at the
        /// speaker index.
        /// </summary>
        public void GL_DrawRays()
        {
            float xTop = 0f;
            float yTop = 0f;
            float xBot = 0f;
            float yBot = 0f;

            PointF pR1 = new PointF();
            PointF pR2 = new PointF();
            PointF pX3 = new PointF();
            PointF pX4 = new PointF();

            float Inclination = 0;
            float IncRad = 0;
            double ua;

            int nBoxCount = ArrayMdl.NumBoxes;


            // Indexed by plane number, so these arrays hold at most 24 planes.
            PointF[] _pX = new PointF[24];
            bool[] _Intersect = new bool[24];
            float[] _pDist = new float[24];
            bool bIsIntersect = false;


            float GraphMinX = MappingVM.PanelScale.GraphMinX;
            float GraphMinY = MappingVM.PanelScale.GraphMinY;

            GL.glColor3f(0.2f, 0.2f, 0.2f);

            GL.glEnable(GL.GL_LINE_SMOOTH);
            GL.glEnable(GL.GL_LINE_STIPPLE);

            GL.glHint(GL.GL_LINE_SMOOTH_HINT, GL.GL_NICEST);

            GL.glEnable(GL.GL_BLEND);
            GL.glBlendFunc(GL.GL_SRC_ALPHA, GL.GL_ONE_MINUS_SRC_ALPHA);

            for (int i = 0; i < nBoxCount; i++)
            {
                if (ArrayMdl.ClusterType == ClusterType.StaggeredArray && ArrayMdl.Speakers[i].IsSub) continue;

                // The selected ray is solid (pattern 0xFFFF) and wider. Other rays are dashed,
                // with factor 1 for top boxes and 2 for the rest, which gives longer dashes.
                if (i == SelectedRay)
                {
                    GL.glLineWidth(1.5f);
                    GL.glLineStipple(4, 0xFFFF);
                }
                else
                {
                    GL.glLineWidth(1f);
                    if (ArrayMdl.Speakers[i].IsTopBox)
                        GL.glLineStipple(1, 0xf8f8);
                    else
                        GL.glLineStipple(2, 0xf8f8);
                }

                GL.glBegin(GL.GL_LINES);


                xTop = ArrayMdl.Speakers[i].XTopOfBox;
                yTop = ArrayMdl.Speakers[i].YTopOfBox;

                xBot = ArrayMdl.Speakers[i].XBotOfBox;
                yBot = ArrayMdl.Speakers[i].YBotOfBox;

                Inclination = ArrayMdl.Speakers[i].InclinationAngle;
                IncRad = Inclination / RadToDeg;


                // The ray starts at the midpoint of the box's top and bottom points, offset by the
                // array's HorDistTop and VerDistTop.
                pR1.X = ArrayMdl.HorDistTop + (xTop + xBot) / 2.0f;
                pR1.Y = ArrayMdl.VerDistTop + (yTop + yBot) / 2.0f;


                // pR2 only sets the direction: 10 units along the inclination, with Y decreasing
                // for positive angles. Example: inclination 0 gives pR1 + (10, 0).
                pR2.X = pR1.X + (float)(10 * Cos((double)IncRad));
                pR2.Y = pR1.Y - (float)(10 * Sin((double)IncRad));


                bIsIntersect = false;

                if (this.MappingVM.RaysShadowing)
                {

                    for (int ii = 0; ii < VenueMdl.NumPlanes; ii++)
                    {
                        if (!VenueMdl.VenuePlanes[ii].IsHidden && !VenueMdl.VenuePlanes[ii].IsVirtual)
                        {
                            VenuePlaneVM pln = VenueVM.PlaneList[ii];
                            pX3.X = pln.P1L.X;
                            pX3.Y = pln.P1L.Y;

                            pX4.X = pln.P2L.X;
                            pX4.Y = pln.P2L.Y;

                            ua = 0;
                            // ua is the fraction along the plane line from P1L to P2L. Example: ua
                            // 0.25 puts the hit a quarter of the way along.
                            if (Util.LineSLineS(pX3, pX4, pR1, pR2, out ua))
                            {

                                _pX[ii].X = (float)(pX3.X + ua * (pX4.X - pX3.X));
                                _pX[ii].Y = (float)(pX3.Y + ua * (pX4.Y - pX3.Y));
                                _pDist[ii] = Util.Distance(pR1.X, pR1.Y, _pX[ii].X, _pX[ii].Y);
                                _Intersect[ii] = true;
                                bIsIntersect = true;
                            }
                            else
                            {
                                // If the ray misses the plane line, it is tested again against the
                                // same line lowered by the plane's ListeningOffset.
                                float y = pln.ListeningOffset;
                                pX3.Y -= y;
                                pX4.Y -= y;
                                if (Util.LineSLineS(pX3, pX4, pR1, pR2, out ua))
                                {

                                    _pX[ii].X = (float)(pX3.X + ua * (pX4.X - pX3.X));
                                    _pX[ii].Y = (float)(pX3.Y + ua * (pX4.Y - pX3.Y));
                                    _pDist[ii] = Util.Distance(pR1.X, pR1.Y, _pX[ii].X, _pX[ii].Y);
                                    _Intersect[ii] = true;
                                    bIsIntersect = true;
                                }
                                else _Intersect[ii] = false;
                            }
                        }
                    }

                }
                else
                {
                    bIsIntersect = false;
                }

                int IntInd = 0;
                // Starting minDist at 1000 means hits farther than 1000 units are not chosen; in
                // that case IntInd stays 0.
                float minDist = 1000;

                if (bIsIntersect)
                {
                    for (int ii = 0; ii < VenueMdl.NumPlanes; ii++)
                    {
                        if (_Intersect[ii] && minDist > _pDist[ii])
                        {
                            minDist = (float)_pDist[ii];
                            IntInd = ii;
                        }
                    }


                    // Converts metres to feet for the stored and drawn points. The plane
                    // intersection itself was found in unconverted coordinates.
                    if (this.UnitsFeet)
                    {
                        _pRst[i] = new PointF(pR1.X * 3.281f, pR1.Y * 3.281f);
                        _pRend[i] = new PointF(_pX[IntInd].X * 3.281f, _pX[IntInd].Y * 3.281f);
                    }
                    else
                    {
                        _pRst[i] = pR1;
                        _pRend[i] = _pX[IntInd];
                    }


                    // Vertices are drawn relative to GraphMinX and GraphMinY in the GL y = 0
                    // plane, with model Y on the z axis.
                    GL.glVertex3f(_pRst[i].X - GraphMinX, 0.0f, _pRst[i].Y - GraphMinY);
                    GL.glVertex3f(_pRend[i].X - GraphMinX, 0.0f, _pRend[i].Y - GraphMinY);

                }
                else
                {
                    // Converts the ray before clipping, so it shares units with GraphMinX,
                    // GraphMinY and the bounding sizes.
                    if (this.UnitsFeet)
                    {
                        pR1.X = pR1.X * 3.281f; pR1.Y = pR1.Y * 3.281f;
                        pR2.X = pR2.X * 3.281f; pR2.Y = pR2.Y * 3.281f;
                    }

                    // Rays from -90 to 90 degrees are tried first against the right edge. For
                    // vertical arrays that edge spans half the bounding height above and below
                    // GraphMinY. On a miss, rays from 0 to 90 degrees are tried against the
                    // GraphMinY edge and negative ones against the edge at GraphMinY +
                    // BoundingHeight.
                    if (Inclination >= -90 && Inclination <= 90)
                    {
                        pX3.X = GraphMinX + MappingVM.PanelScale.BoundingWidth;
                        pX3.Y = GraphMinY;
                        pX4.X = pX3.X;
                        pX4.Y = GraphMinY + MappingVM.PanelScale.BoundingHeight;

                        if (ArrayMdl.ClusterType == ClusterType.VerticalArray)
                        {
                            pX3.Y = GraphMinY - MappingVM.PanelScale.BoundingHeight / 2.0f;
                            pX4.Y = GraphMinY + MappingVM.PanelScale.BoundingHeight / 2.0f;
                        }


                        if (Util.LineSLineS(pX3, pX4, pR1, pR2, out ua))
                        {
                            pR2.X = (float)(pX3.X + ua * (pX4.X - pX3.X));
                            pR2.Y = (float)(pX3.Y + ua * (pX4.Y - pX3.Y));


                            GL.glVertex3f(pR1.X - GraphMinX, 0.0f, pR1.Y - GraphMinY);
                            GL.glVertex3f(pR2.X - GraphMinX, 0.0f, pR2.Y - GraphMinY);
                            _pRst[i] = pR1;
                            _pRend[i] = pR2;
                        }
                        else
                        {

                            pX3.X = GraphMinX;
                            if (Inclination >= 0 && Inclination <= 90)
                                pX3.Y = GraphMinY;
                            else
                                pX3.Y = GraphMinY + MappingVM.PanelScale.BoundingHeight;

                            pX4.X = GraphMinX + MappingVM.PanelScale.BoundingWidth;
                            pX4.Y = pX3.Y;


                            if (Util.LineSLineS(pX3, pX4, pR1, pR2, out ua))
                            {                                
                                pR2.X = (float)(pX3.X + ua * (pX4.X - pX3.X));
                                pR2.Y = (float)(pX3.Y + ua * (pX4.Y - pX3.Y));

                                GL.glVertex3f(pR1.X - GraphMinX, 0.0f, pR1.Y - GraphMinY);
                                GL.glVertex3f(pR2.X - GraphMinX, 0.0f, pR2.Y - GraphMinY);
                                _pRst[i] = pR1;
                                _pRend[i] = pR2;
                            }
                        }

                    }
                    else if (Inclination > 90)
                    {

                        pX3.X = GraphMinX;
                        pX3.Y = GraphMinY;
                        pX4.X = GraphMinX + MappingVM.PanelScale.BoundingWidth;
                        pX4.Y = pX3.Y;

                        if (Util.LineSLineS(pX3, pX4, pR1, pR2, out ua))
                        {                            
                            pR2.X = (float)(pX3.X + ua * (pX4.X - pX3.X));
                            pR2.Y = (float)(pX3.Y + ua * (pX4.Y - pX3.Y));


                            GL.glVertex3f(pR1.X - GraphMinX, 0.0f, pR1.Y - GraphMinY);
                            GL.glVertex3f(pR2.X - GraphMinX, 0.0f, pR2.Y - GraphMinY);
                            _pRst[i] = pR1;
                            _pRend[i] = pR2;
                        }
                        else
                        {
                            pX3.X = GraphMinX;
                            pX3.Y = GraphMinY;
                            pX4.X = pX3.X;
                            pX4.Y = GraphMinY + MappingVM.PanelScale.BoundingHeight;

                            if (Util.LineSLineS(pX3, pX4, pR1, pR2, out ua))
                            {                                
                                pR2.X = (float)(pX3.X + ua * (pX4.X - pX3.X));
                                pR2.Y = (float)(pX3.Y + ua * (pX4.Y - pX3.Y));


                                GL.glVertex3f(pR1.X - GraphMinX, 0.0f, pR1.Y - GraphMinY);
                                GL.glVertex3f(pR2.X - GraphMinX, 0.0f, pR2.Y - GraphMinY);
                                _pRst[i] = pR1;
                                _pRend[i] = pR2;
                            }
                        }
                    }


                }
                // Each ray gets its own glBegin/glEnd pair, because OpenGL does not allow
                // glLineStipple and glLineWidth to change between glBegin and glEnd.
                GL.glEnd();
            }

            // Turns off the smoothing, blending and stipple that were enabled above.
            GL.glDisable(GL.GL_LINE_SMOOTH);
            GL.glDisable(GL.GL_BLEND);

            GL.glDisable(GL.GL_LINE_STIPPLE);


        }

        /// <summary>
        /// Finds the interval index b by binary search, then evaluates that interval's cubic in x -
        /// X[b]. The search keeps X[b] &lt; x (unless b is 0) and X[i1_] &gt;= x (unless i1_ is
        /// N-1), so points outside the range extrapolate the first or last interval. Example: X =
        /// {0,1,2,3} and x = 1.5 give b = 1 and t = 0.5. N must be at least 2.
        /// </summary>
        public static double Spline1Dcalc(ref LAC.Spline1Dinterpolant c, double x)
        {
            int a;
            int b = 0;
            int i1_ = c.N - 2 + 1;
            while (b != i1_ - 1)
            {
                a = (b + i1_) / 2;
                if (c.X[a] >= x)
                    i1_ = a;
                else
                    b = a;
            }
            x -= c.X[b];
            a = 4 * b;
            // Horner form of C0 + C1 t + C2 t^2 + C3 t^3, using the four coefficients stored per
            // interval.
            return (double)(c.C[a] + x * (c.C[a + 1] + x * (c.C[a + 2] + x * c.C[a + 3])));
        }


        /// <summary>
        /// Akima slopes: dtemp holds each interval's slope, and m holds the absolute change between
        /// neighbouring slopes. x must be strictly increasing, because equal neighbours divide by
        /// zero. Inputs are cloned, so the caller's arrays are not changed.
        /// </summary>
        public static void Spline1Dbuildakima(double[] x, double[] y, int n, ref LAC.Spline1Dinterpolant c)
        {
            x = (double[])x.Clone();
            y = (double[])y.Clone();

            int i;

            double[] m = new double[n - 1];
            double[] dtemp = new double[n - 1];
            double[] D = new double[n];

            for (i = 0; i <= n - 2; i++)
            {
                dtemp[i] = (y[i + 1] - y[i]) / (x[i + 1] - x[i]);
            }
            for (i = 1; i <= n - 2; i++)
            {
                m[i] = Abs(dtemp[i] - dtemp[i - 1]);
            }
            for (i = 2; i <= n - 3; i++)
            {
                // An interior slope is a weighted average of the two adjacent interval slopes,
                // each weighted by the slope change on the far side. Example: m[i-1] = 0 gives
                // D[i] = dtemp[i-1]. If both weights are zero, the slopes are weighted by interval
                // spacing instead.
                if ((double)(Abs(m[i - 1]) + Abs(m[i + 1])) != 0)
                    D[i] = (m[i + 1] * dtemp[i - 1] + m[i - 1] * dtemp[i]) / (m[i + 1] + m[i - 1]);
                else
                    D[i] = ((x[i + 1] - x[i]) * dtemp[i - 1] + (x[i] - x[i - 1]) * dtemp[i]) / (x[i + 1] - x[i - 1]);
            }
            // The first two and last two slopes come from parabolas through three end points, so n
            // must be at least 3. With n = 3, D[1] is overwritten by the D[n-2] line.
            D[0] = Diffthreepoint(x[0], x[0], y[0], x[1], y[1], x[2], y[2]);
            D[1] = Diffthreepoint(x[1], x[0], y[0], x[1], y[1], x[2], y[2]);
            D[n - 2] = Diffthreepoint(x[n - 2], x[n - 3], y[n - 3], x[n - 2], y[n - 2], x[n - 1], y[n - 1]);
            D[n - 1] = Diffthreepoint(x[n - 1], x[n - 3], y[n - 3], x[n - 2], y[n - 2], x[n - 1], y[n - 1]);

            Spline1Dbuildhermite(x, y, D, n, ref c);

        }

        /// <summary>
        /// Fills the interpolant with N, K = 3, non-periodic, and four coefficients per interval in
        /// the layout Spline1Dcalc reads. Each cubic in t = x - x[i] has value y[i] and slope d[i]
        /// at t = 0, and value y[i+1] and slope d[i+1] at t = h. Example: y from 0 to 1, slopes 0
        /// and h = 1 give 3t^2 - 2t^3.
        /// </summary>
        public static void Spline1Dbuildhermite(double[] x, double[] y, double[] d, int n, ref LAC.Spline1Dinterpolant c)
        {
            x = (double[])x.Clone();
            y = (double[])y.Clone();
            d = (double[])d.Clone();

            int i;

            c.X = new double[n];
            c.C = new double[4 * (n - 1)];
            c.Periodic = false;
            c.K = 3;
            c.N = n;

            for (i = 0; i <= n - 1; i++)
                c.X[i] = x[i];
            for (i = 0; i <= n - 2; i++)
            {

                double h = x[i + 1] - x[i];
                double h2 = h * h;
                double h3 = h * h2;

                c.C[4 * i + 0] = y[i];
                c.C[4 * i + 1] = d[i];
                c.C[4 * i + 2] = (3 * (y[i + 1] - y[i]) - 2 * d[i] * h - 1 * d[i + 1] * h) / h2;
                c.C[4 * i + 3] = (2 * (y[i] - y[i + 1]) + 1 * d[i] * h + 1 * d[i + 1] * h) / h3;
            }
        }
        /// <summary>
        /// Fits p(s) = f0 + b s + a s^2 through the three points with s measured from x0, and
        /// returns the derivative 2as + b at t. Example: (0,0), (1,1), (2,4) give a = 1 and b = 0,
        /// so the derivative at t = 2 is 4. The three x values must be distinct.
        /// </summary>
        private static double Diffthreepoint(double t, double x0, double f0, double x1, double f1, double x2, double f2)
        {
            t -= x0;
            x1 -= x0;
            x2 -= x0;
            double a = (f2 - f0 - (x2 / x1) * (f1 - f0)) / (x2 * x2 - x1 * x2);
            double b = (f1 - f0 - a * x1 * x1) / x1;
            return (double)(2 * a * t + b);
        }

        //CSPLIN(n, x, y, yd0, yd1, yd2, yd3) - Piecewide cubic spline interpolation

        private void Csplin(int n, float[] x, float[] y, float[] yd0, float[] yd1, float[] yd2, float[] yd3)
        {

            /* Perform simple cases... */
            if (n == 1)
            {
                // Csplin fills yd0 to yd3 with the value and the first, second and third
                // derivatives of a piecewise cubic at each node. A single point gives the constant
                // y[0].
                yd0[0] = y[0];
                yd1[0] = 0;
                yd2[0] = 0;
                yd3[0] = 0.0f;
                return;
            }
            else if (n == 2)
            {
                yd0[0] = y[0];
                yd0[1] = y[1];

                // Two points give a straight line, with both higher derivatives zero.
                yd1[0] = yd1[1] = (y[1] - y[0]) / (x[1] - x[0]);
                yd2[0] = yd2[1] = 0.0f;
                yd3[0] = yd3[1] = 0.0f;
                return;
            }

            int i;
            float h1 = x[1] - x[0];
            float h2 = x[2] - x[1];
            float h12 = h1 + h2;
            float s1 = (y[1] - y[0]) / h1;
            float s2 = (y[2] - y[1]) / h2;

            // The starting slope is a three-point estimate from the first two intervals.
            float b0 = (h1 + h12) / h12;
            float c0 = -h1 / h12;

            float x1d0 = b0 * s1 + c0 * s2;

            // The estimate is set to zero if its sign opposes the first interval's slope. If the
            // slopes change sign, it is capped at three times that slope.
            if (x1d0 * s1 <= 0)
                x1d0 = 0.0f;
            else if (s1 * s2 < 0)
            {
                float yymax = 3 * s1;
                if (Abs(x1d0) > Abs(yymax))
                    x1d0 = yymax;
            }

            h1 = x[n - 2] - x[n - 3];
            h2 = x[n - 1] - x[n - 2];
            h12 = h1 + h2;
            s1 = (y[n - 2] - y[n - 3]) / h1;
            s2 = (y[n - 1] - y[n - 2]) / h2;

            float an = -h2 / h12;
            b0 = (h2 + h12) / h12;

            // The ending slope gets the same estimate and limits, mirrored on the last two
            // intervals.
            float xk = an * s1 + b0 * s2;

            if (xk * s2 <= 0)
                xk = 0.0f;
            else if (s1 * s2 < 0)
            {
                float yymax = 3 * s2;
                if (Abs(xk) > Abs(yymax))
                    xk = yymax;
            }

            // Row 0 reads 2 d0 = 2*x1d0, so the first node's slope is fixed at the limited
            // estimate. Row n-1 does the same with xk.
            yd0[0] = 1.0f;
            yd2[0] = 2 * x1d0;

            /* Set up right hand side and tridiagonal system for yd */
            for (i = 1; i < n - 1; i++)
            {
                h1 = x[i] - x[i - 1];
                h2 = x[i + 1] - x[i];
                s1 = (y[i] - y[i - 1]) / h1;
                s2 = (y[i + 1] - y[i]) / h2;
                // Interior row i reads b0 d[i-1] + 2 d[i] + (1 - b0) d[i+1] = yd2[i], with b0 = h2
                // / (h1 + h2). This makes the second derivatives continuous at each node.
                b0 = h2 / (h1 + h2);
                yd0[i] = b0;
                yd2[i] = 3.0f * (b0 * s1 + (1.0f - b0) * s2);
            }

            yd0[n - 1] = 0.0f;
            yd2[n - 1] = 2.0f * xk;

            /* Solve tridiagonal system */
            float bet = 2.0f;
            yd1[0] = yd2[0] / bet;

            // Forward elimination keeps the elimination factors in yd3 as scratch space. The back
            // substitution that follows leaves the node slopes in yd1.
            for (i = 1; i < n; i++)
            {
                yd3[i] = (1.0f - yd0[i - 1]) / bet;
                bet = 2.0f - yd0[i] * yd3[i];
                yd1[i] = (yd2[i] - yd0[i] * yd1[i - 1]) / bet;
            }

            for (i = n - 2; i >= 0; i--)
                yd1[i] = yd1[i] - yd3[i + 1] * yd1[i + 1];

            /* Convert to coefficient form */
            for (i = 0; i < n; i++)
                yd0[i] = y[i];

            for (i = 0; i < n - 1; i++)
            {
                h1 = x[i + 1] - x[i];
                s1 = (y[i + 1] - y[i]) / h1;
                // With slopes d[i] and d[i+1], yd2 becomes 2(3s - 2d[i] - d[i+1])/h, the second
                // derivative at x[i]. yd3 becomes 6(d[i] + d[i+1] - 2s)/h^2, the constant third
                // derivative.
                s2 = yd1[i] + yd1[i + 1] - 2.0f * s1;
                yd2[i] = 2.0f * (s1 - yd1[i] - s2) / h1;
                yd3[i] = s2 / h1 * (6.0f / h1);
            }

            // The last node has no interval after it, so its second derivative is carried forward
            // along the last interval and its third derivative is copied.
            yd2[n - 1] = yd2[n - 2] + (x[n - 1] - x[n - 2]) * yd3[n - 2];
            yd3[n - 1] = yd3[n - 2];

        }



        /// <summary>
        /// Outlines each box from its top and bottom points and the _xb4/_yb4 and _xb3/_yb3
        /// corners, scaled by UnitsCF, in blue when bHL is set and black otherwise. Rear boxes are
        /// first filled in translucent red. bBoxError is reset and then set when a wedge accessory
        /// is found, and DataChanged is called for each such find.
        /// </summary>
        public void DrawDllBoxes(bool bHL)
        {
            if (this.ArrayMdl.NumBoxes == 0) return;
            GL.glColor3f(0, 0, bHL ? 1 : 0);
            bBoxError = false;

            GL.glEnable(GL.GL_LINE_SMOOTH);
            GL.glHint(GL.GL_LINE_SMOOTH_HINT, GL.GL_NICEST);
            GL.glEnable(GL.GL_BLEND);
            GL.glBlendFunc(GL.GL_SRC_ALPHA, GL.GL_ONE_MINUS_SRC_ALPHA);

            for (int i = 0; i < this.ArrayMdl.NumBoxes; i++)
            {

                float xHL = (this.ArrayMdl.Speakers[i].XTopOfBox) * UnitsCF;
                float yHL = (this.ArrayMdl.Speakers[i].YTopOfBox) * UnitsCF;
                float xHR = (this.ArrayMdl.Speakers[i].XBotOfBox) * UnitsCF;
                float yHR = (this.ArrayMdl.Speakers[i].YBotOfBox) * UnitsCF;

                if (ArrayMdl.Speakers[i].IsREAR)
                {
                    // The eight vertices form two quads, each with one corner repeated. Together
                    // they fill the box as two triangles.
                    GL.glShadeModel(GL.ShadingModel.GL_FLAT);
                    GL.glBegin(GL.GL_QUADS);
                    GL.glColor4f(1f, 0, 0, 0.2f);
                    GL.glVertex3f(xHL, 0, yHL);
                    GL.glVertex3f(xHR, 0, yHR);

                    GL.glVertex3f(xHR, 0, yHR);
                    GL.glVertex3f(this.ConfigVM._xb4[i] * UnitsCF, 0, this.ConfigVM._yb4[i] * UnitsCF);

                    GL.glVertex3f(this.ConfigVM._xb4[i] * UnitsCF, 0, this.ConfigVM._yb4[i] * UnitsCF);
                    GL.glVertex3f(this.ConfigVM._xb3[i] * UnitsCF, 0, this.ConfigVM._yb3[i] * UnitsCF);

                    GL.glVertex3f(this.ConfigVM._xb3[i] * UnitsCF, 0, this.ConfigVM._yb3[i] * UnitsCF);
                    GL.glVertex3f(xHL, 0, yHL);
                    GL.glEnd();
                }


                // For non-horizontal arrays, a wedge on any box after the first sets the error.
                // For horizontal arrays, a wedge on any box does.
                if (this.ArrayMdl.ClusterType != ClusterType.HorizontalArray)
                {
                    if (i < this.ArrayMdl.NumBoxes - 1)
                        if (this.ArrayMdl.Speakers[i + 1].Accessory.Value == AccessoryType.Wedge)
                        {
                            bBoxError = true;
                            DataChanged();

                        }
                }
                else
                {
                    if (this.ArrayMdl.Speakers[i].Accessory.Value == AccessoryType.Wedge)
                    {
                        bBoxError = true;
                        DataChanged();
                    }
                }

                // Resets the colour after the red fill, so the outline is not drawn red.
                GL.glColor3f(0, 0, bHL ? 1 : 0);

                GL.glBegin(GL.GL_LINES);
                GL.glVertex3f(xHL, 0, yHL); GL.glVertex3f(xHR, 0, yHR);
                GL.glVertex3f(xHR, 0, yHR); GL.glVertex3f(this.ConfigVM._xb4[i] * UnitsCF, 0, this.ConfigVM._yb4[i] * UnitsCF);
                GL.glVertex3f(this.ConfigVM._xb4[i] * UnitsCF, 0, this.ConfigVM._yb4[i] * UnitsCF); GL.glVertex3f(this.ConfigVM._xb3[i] * UnitsCF, 0, this.ConfigVM._yb3[i] * UnitsCF);
                GL.glVertex3f(this.ConfigVM._xb3[i] * UnitsCF, 0, this.ConfigVM._yb3[i] * UnitsCF); GL.glVertex3f(xHL, 0, yHL);
                GL.glEnd();

            }

            // The line width is reset to 1 for later drawing.
            GL.glDisable(GL.GL_BLEND);
            GL.glDisable(GL.GL_LINE_SMOOTH);
            GL.glLineWidth(1.0f);

        }




    }
}
