/*
 * Mouse hover hit-testing, pixel-to-graph coordinate conversion, dirty-flag tracking, unit
 * switching, project reset and ground-stack delay calculation for the LAC form. WinMouseMove is
 * the hover entry point: it converts the pixel position with XYCoords, optionally snaps it to the
 * grid, and then either hands a left-button drag to HandleLeftButtonMove or runs the hover checks
 * in turn for array handles, probes, venue handles, the range finder and finally rays. These
 * checks share the form's hover state (_bBoxes, bBoxesBot, _nSelFr, bSLock, SelectedRay) and
 * refresh a panel when that state changes. MarkDirty keeps FileChange and a trailing '*' in the
 * window title in step and raises SetDirty. SetData, UnitsChange and NewProject all rerun the same
 * recomputation sequence: BoxesInit, then CalcSA1 and BoxesInit again for fill clusters, then
 * CalcRiggingValues.
 */
using Util = LACUtilities.ModelUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms; // Needed for Boxes and other icons
using System.Drawing; // Needed for Boxes and other icons
using System.Drawing.Drawing2D;
using System.Numerics;
using System.Drawing.Imaging;
using System.IO;

namespace ELRITRA
{
    using LACModel;
    using LACUtilities;

    public partial class LAC
    {
        /// <summary>
        /// Tests whether the mouse is within dist of the array's top handle or bottom handle.
        /// Entering a handle's radius sets _bBoxes or bBoxesBot, captures the current array angle
        /// and the handle line's angle, and records the array top as the move origin. Leaving the
        /// radius clears the flag. A panel refresh happens only when a flag actually changes.
        /// </summary>
        private void MouseCheckOverArray(int nType, float mouseX, float mouseY, float dist)
        {
            float cfUnits = UnitsCF;
            // The mouse position and radius arrive in display units and are divided by UnitsCF
            // into the model units that ArrayMdl positions use. For example, with UnitsCF = 2 a
            // display radius of 0.4 becomes 0.2.
            float mDist = dist / cfUnits;
            float mX = mouseX / cfUnits;
            float mY = mouseY / cfUnits;
            // LastBox is read just below, so an empty array returns before any handle position is
            // computed.
            if (ArrayMdl.NumBoxes == 0)
            {
                return;
            }

            // The bottom handle sits at the last box's bottom offsets added to the array top
            // position.
            float x2 = ArrayMdl.LastBox.XBotOfBox + ArrayMdl.HorDistTop;
            float y2 = ArrayMdl.LastBox.YBotOfBox + ArrayMdl.VerDistTop;

            if (Util.Distance(mX, mY, ArrayMdl.HorDistTop, ArrayMdl.VerDistTop ) < mDist)
            {
                // The top handle arms only when it is not already armed and the array is unlocked,
                // and never for a fill cluster. The bottom-handle check below has no fill
                // exclusion.
                if (!_bBoxes && !MappingVM.LockArray && ArrayMdl.ClusterType != ClusterType.fill)
                {
                    // SAt holds the array angle at the moment the handle was entered, for later
                    // comparison during a drag.
                    SAt = ArrayMdl.Angle;
                    // When top and bottom share a height, the angle is fixed at +π/2 whatever the
                    // horizontal direction. Otherwise Atan2 takes (x difference, y difference), so
                    // the angle is measured from the vertical axis. For example, a top at (0,0)
                    // and a bottom at (1,-1) gives Atan2(-1, 1) = -π/4.
                    if (ArrayMdl.VerDistTop == y2)
                    {
                        LAang = (float)(Math.PI / 2);
                    }
                    else
                    {
                        LAang = (float)Math.Atan2(ArrayMdl.HorDistTop - x2, ArrayMdl.VerDistTop - y2);
                    }
                    _bBoxes = true;
                    // The move origin is taken from the view model's array top, not from the mouse
                    // position.
                    MappingVM.MouseMoveX = ArrayVM.ArrayTopX;
                    MappingVM.MouseMoveY = ArrayVM.ArrayTopY;
                    RefreshPanel(nType);
                }
            }
            else if (_bBoxes)
            {
                _bBoxes = false;
                RefreshPanel(nType);
            }

            // Evaluated independently of the top handle, so both flags can be set when the two
            // handles lie within dist of each other.
            if (Util.Distance(mX, mY, x2, y2) < mDist)
            {
                if (!bBoxesBot && !MappingVM.LockArray)
                {
                    SAt = ArrayMdl.Angle;
                    if (ArrayMdl.VerDistTop == y2)
                    {
                        LAang = (float)(Math.PI / 2);
                    }
                    else
                    {
                        LAang = (float)Math.Atan2(ArrayMdl.HorDistTop - x2, ArrayMdl.VerDistTop - y2);
                    }
                    bBoxesBot = true;
                    MappingVM.MouseMoveX = ArrayVM.ArrayTopX;
                    MappingVM.MouseMoveY = ArrayVM.ArrayTopY;
                    RefreshPanel(nType);
                }
            }
            else if (bBoxesBot)
            {
                bBoxesBot = false;
                RefreshPanel(nType);
            }
        }

        /// <summary>
        /// Finds the first enabled frequency probe among the fixed 8 slots that lies within dst of
        /// the mouse and stores its index in _nSelFr, or -1 if none is close. Unlike
        /// MouseCheckOverArray, the mouse position and dst are already in display units here.
        /// </summary>
        private void MouseCheckOverProbes(int nType, float mX, float mY, float dst)
        {
            float cfUnits = UnitsCF;
            // The previous selection is kept only for comparison; _nSelFr is reset before the scan
            // so that a miss leaves -1.
            int nSelFrOld = _nSelFr;
            _nSelFr = -1;
            // Eight probe slots are scanned whatever the plane count, so FreqProbes must hold at
            // least 8 entries.
            for (int i = 0; i < 8; i++)
            {
                if (VenueMdl.FreqProbes[i].enabled)
                {
                    // Probe positions are stored relative to their plane's P1L point, so both are
                    // added and scaled by UnitsCF before being compared with the mouse.
                    VenuePlaneVM pPln = VenueVM.PlaneList[VenueMdl.ProbePlane(i)];
                    float dx1 = VenueMdl.FreqProbes[i].pos.X * cfUnits + (pPln.P1L.X * cfUnits) - mX;
                    float dy1 = VenueMdl.FreqProbes[i].pos.Y * cfUnits + (pPln.P1L.Y * cfUnits) - mY;
                    float d1 = (float)Math.Sqrt(dx1 * dx1 + dy1 * dy1);
                    if (d1 < dst)
                    {
                        _nSelFr = i;
                        break;
                    }
                    else if (_nSelFr != -1)
                    {
                        if (nSelFrOld != _nSelFr)
                        {
                            RefreshPanel(nType);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses which speaker ray the mouse is over by setting SelectedRay to a box index. Ray i
        /// is the segment from _pRst[i] to _pRend[i] in display units, so both arrays must hold at
        /// least NumBoxes entries. The first qualifying ray wins and the method returns. Exclusions
        /// either skip to the next ray (continue) or end the scan (break) with SelectedRay left at
        /// -1.
        /// </summary>
        private void MouseCheckOverRays(float mX1, float mY1, float dst)
        {
            float cfUnits = UnitsCF;
            //Determines if the user is closer to one ray than another
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                // The distance is to the segment, not to the infinite line, so a point beyond a
                // ray's end is measured to that end point.
                float dx2 = Util.PntToSegmentDistance(mX1, mY1, _pRst[i].X, _pRst[i].Y, _pRend[i].X, _pRend[i].Y);
                if (dx2 < dst)
                {
                    if (i < ArrayMdl.NumBoxes - 1)
                    {
                        int nX = i + 1;
                        float dy2 = Util.PntToSegmentDistance(mX1, mY1, _pRst[nX].X, _pRst[nX].Y, _pRend[nX].X, _pRend[nX].Y);
                        // Only the next ray is compared. With dst 5 and distances 3, 2, 4 for rays
                        // 0 to 2, ray 0 is skipped because ray 1 is closer, and ray 1 is selected.
                        if (dy2 < dx2) continue;
                    }
                    // Within one box depth of box i's top, the mouse is treated as over the box
                    // rather than its ray.
                    if (Util.Distance(mX1, mY1, (ArrayMdl.HorDistTop + ArrayMdl.Speakers[i].XTopOfBox) * cfUnits, (ArrayMdl.VerDistTop + ArrayMdl.Speakers[i].YTopOfBox) * cfUnits) < RiggingSpeakerModel.BoxDepth(ArrayMdl.Speakers[i], ConfigVM.Data) * cfUnits)
                    {
                        SelectedRay = -1;
                        continue;
                    }
                    // A hovered probe takes priority over any ray beneath it.
                    if (_nSelFr >= 0)
                    {
                        VenuePlaneVM pPln = VenueVM.PlaneList[VenueMdl.ProbePlane(_nSelFr)];
                        float xRange = (VenueMdl.FreqProbes[_nSelFr].pos.X + pPln.P1L.X) * cfUnits;
                        float yRange = (VenueMdl.FreqProbes[_nSelFr].pos.Y + pPln.P1L.Y) * cfUnits;
                        float d1 = Util.Distance(mX1, mY1, xRange, yRange);
                        if (d1 < dst)
                        {
                            SelectedRay = -1;
                            continue;
                        }
                    }

                    // Fill clusters limit which rays can be picked. Subwoofers, boxes whose
                    // following box has a disabled angle field, and powered subs at either end are
                    // excluded.
                    if (ArrayMdl.ClusterType == ClusterType.fill)
                    {
                        if (ArrayMdl.Speakers[i].IsSub)
                        {
                            SelectedRay = -1;
                            break;
                        }
                        else
                        {
                            int lastSpkIdx = ArrayMdl.NumBoxes - 1;
                            if (i < lastSpkIdx && !this.ArrayVM.Speakers[i + 1].BoxAngleString.Enabled)
                            {
                                SelectedRay = -1;
                                break;
                            }
                            // These two checks compare the value SelectedRay holds on entry, not
                            // i.
                            if (this.SelectedRay == 0)
                            {
                                if (ArrayMdl.BoxZero.Type == BoxTypes.Powered_Sub)
                                {
                                    SelectedRay = -1;
                                    break;
                                }
                            }
                            if (this.SelectedRay == (lastSpkIdx))
                            {
                                if (ArrayMdl.Speakers[lastSpkIdx].Type == BoxTypes.Powered_Sub)
                                {
                                    SelectedRay = -1;
                                    break;
                                }
                            }


                            this.SelectedRay = i;
                        }
                    }
                    else
                    {
                        this.SelectedRay = i;
                    }
                    // Returning here keeps later rays from overriding the first match.
                    return;
                }
            }
        }


        /// <summary>
        /// Hover and drag dispatcher for the mapping and venue panels. nType 3 selects the venue
        /// scale and venue coordinate conversion, and any other value uses the mapping ones.
        /// </summary>
        public void WinMouseMove(MouseEventArgs e, int nType)
        {
            float fUnits = UnitsCF;
            string sUnits = ConfigVM.LengthSym;

            var PS = (nType == 3) ? VenueVM.PanelScale : MappingVM.PanelScale;
            XYCoords(e.X, e.Y, (nType == 3), out float nX1, out float nY1);
            float snapX1 = nX1;
            float snapY1 = nY1;
            if (OptionsMdl.SnapToGrid)
            {
                float gridSize = OptionsMdl.GridSize;
                // Rounds to the nearest grid multiple for non-negative values. With gridSize 0.5
                // and nX1 = 1.3: 1.3/0.5 = 2.6, plus 0.5 gives 3.1, truncated to 3, which yields
                // 1.5.
                snapX1 = (int)((nX1 / gridSize) + .5f) * gridSize;
                snapY1 = (int)((nY1 / gridSize) + .5f) * gridSize;
            }

            // A left-button move is a drag and skips every hover check below.
            if (e.Button == MouseButtons.Left)
            {
                HandleLeftButtonMove(nType, nX1, nY1, snapX1, snapY1);
                return;
            }

            // The hover radius scales with the visible width, so it stays a constant fraction of
            // the panel under zoom. For example, a bounding width of 50 gives 0.1.
            float expandMargin = PS.BoundingWidth / 500;
            // Determine if near array tops
            MouseCheckOverArray(nType, nX1, nY1, expandMargin);

            // Determine if near a sensitivity probe
            MouseCheckOverProbes(nType, nX1, nY1, expandMargin);

            // Determine if near anything in Venue
            if (nType == 3 && VenueVM.CheckHandlesHover(new PointF(nX1, nY1), expandMargin))
            {
                // Venue handle hover state lives in the view model, which reports whether a
                // repaint is needed.
                VenueVM.panelRoomV.Refresh();
            }

            // Determine if near Range Finder
            if (Util.Distance(nX1, nY1, VenueMdl.RangeFinderPt.X * fUnits, VenueMdl.RangeFinderPt.Y * fUnits) < expandMargin)
            {
                // The range finder point is in model units and is scaled by fUnits. bSLock marks
                // it as hovered, and a refresh happens only on entry or exit.
                if (!bSLock)
                {
                    bSLock = true;
                    RefreshPanel(nType);
                }
            }
            else if (bSLock)
            {
                bSLock = false;
                RefreshPanel(nType);
            }

            // The previous ray is kept so the panel is repainted only when the selection changes.
            int oldSelectedRay = SelectedRay;

            // Cleared first so that if no ray check runs or nothing matches, the result is no
            // selection.
            SelectedRay = -1;
            //Determine if over a frame                                                                          
            bool bOverAFrame = false;
            // On the venue panel, a hovered plane handle suppresses ray selection below.
            if (nType == 3)
            {
                for (int nPl = 0; nPl < VenueMdl.NumPlanes; nPl++)
                {
                    var pPln = VenueVM.PlaneList[nPl];
                    if (pPln.OnMoveHandle || pPln.OnFrontHandle || pPln.OnRearHandle)
                    {
                        bOverAFrame = true;
                        break;
                    }
                }
            }

            // Rays are tested only when no array handle or plane handle is hovered. They use the
            // snapped coordinates, unlike the other checks.
            if (!(bBoxesBot || _bBoxes || bOverAFrame))
            {
                MouseCheckOverRays(snapX1, snapY1, expandMargin);
            }


            // A locked array never shows a selected ray. Making both values -1 also suppresses the
            // repaint below.
            if (MappingVM.LockArray)
            {
                oldSelectedRay = -1;
                SelectedRay = -1;
            }
            if (oldSelectedRay != SelectedRay)
            {
                // This mapping differs from RefreshPanel: here every nType other than 1, including
                // the venue value 3, repaints the mapping text panel.
                switch (nType)
                {
                    case 1:
                        this.MappingVM.MappingPanel.GLwin.Refresh();
                        break;
                    default:
                        this.MappingVM.MappingPanel.panelText.Refresh();
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a panel code to the control to repaint: 1 is the mapping GL window, 2 is the
        /// mapping text panel, and any other value is the venue text panel.
        /// </summary>
        private void RefreshPanel(int which)
        {
            switch (which)
            {
                case 1:
                    MappingVM.MappingPanel.GLwin.Refresh();
                    break;
                case 2:
                    this.MappingVM.MappingPanel.panelText.Refresh();
                    break;
                default:
                    this.VenueVM.panelTextV.Refresh();
                    break;
            }
        }

        /// <summary>
        /// Converts a pixel position on the mapping or venue panel into graph coordinates in
        /// display units. When zoomed in (ZoomWin &gt; 1) the visible width is
        /// BoundingWidth/ZoomWin spread over nPlaneWidth pixels, plus the pan offsets RwSh/RhSh.
        /// Otherwise Xint/Yint pixels per unit are used. In both cases y is flipped because pixel y
        /// grows downward.
        /// </summary>
        public void XYCoords(int nX, int nY, bool isVenue, out float x, out float y)
        {
            var PS = (isVenue) ? VenueVM.PanelScale : MappingVM.PanelScale;
            float rL = PS.GraphMinX;
            float bL = PS.GraphMinY;
            if (PS.ZoomWin > 1.0f)
            {
                // For example, with BoundingWidth 40, ZoomWin 2, nPlaneWidth 400, nX 100,
                // GraphMinX 0 and RwSh 5: 100*20/400 = 5, plus 0, plus 5, gives x = 10.
                x = (nX * (PS.BoundingWidth / PS.ZoomWin) / nPlaneWidth) + rL + PS.RwSh;
                y = ((1.0f - ((float)nY / (float)nPlaneHeight))) * (PS.BoundingHeight / PS.ZoomWin) + bL + PS.RhSh;
            }
            else
            {
                int nPanelHeight = isVenue ? this.VenueVM.panelRoomV.Height : this.MappingVM.MappingPanel.PanelRoom.Height;
                x = (float)nX / PS.Xint + rL;
                y = ((nPanelHeight - nY) / PS.Yint) + bL;
            }
            // Stacked arrays are drawn with the origin raised by half the visible height, so y is
            // shifted down to match. At ZoomWin exactly 1 the first branch applies.
            if (ArrayMdl.ClusterType == ClusterType.stack)
            {
                if (PS.ZoomWin >= 1.0f)
                {
                    y -= PS.BoundingHeight / 2;
                }
                else
                {
                    y -= PS.BoundingHeight / (2 * PS.ZoomWin);
                }
            }
        }

        //Mouse Movement in Over Distance Chart
        public void XYCoordsOD(int nX, int nY, out float x, out float y)
        {
            var PS = MappingVM.PanelScale;
            float rL = PS.GraphMinX;
            y = 0;
            if (PS.ZoomWin > 1.0f)
            {
                x = (nX * (PS.BoundingWidth / PS.ZoomWin) / nPlaneWidth) + rL + PS.RwSh;
            }
            else
            {
                int nPanelHeight = MappingVM.MappingPanel.PanelRoom.Height;
                x = ((float)nX / PS.Xint) + rL;
            }
            y = ((MappingVM.MappingPanel.splOverDistancePanelRoom.Height - nY) / MappingVM.YintOD) + MappingVM.YminOD;
        }

        /// <summary>
        /// Returns the x on plane nPl's line for model-unit height mY, inverting y = slope·(x −
        /// P1L.X) + P1L.Y, then scales by UnitsCF. For example, slope 2, P1L (1,1) and mY 5 gives
        /// 0.5*4 + 1 = 3, times UnitsCF.
        /// </summary>
        public float GetXcoord(int nPl, float mY)
        {
            float slope2 = 1 / (float)VenueMdl.VenuePlanes[nPl].Slope();
            var pPln = VenueVM.PlaneList[nPl];
            return (slope2 * (mY - pPln.P1L.Y) + pPln.P1L.X) * UnitsCF;
        }

        /// <summary>
        /// Returns the y on plane nPl's line for model-unit x mX, as slope·(mX − P1L.X) + P1L.Y
        /// scaled by UnitsCF.
        /// </summary>
        public float GetYcoord(int nPl, float mX)
        {
            float slope2 = (float)VenueMdl.VenuePlanes[nPl].Slope();
            var pPln = VenueVM.PlaneList[nPl];
            return (slope2 * (mX - pPln.P1L.X) + pPln.P1L.Y) * UnitsCF;
        }

        public bool IsDirty()
        {
            return FileChange;
        }

        /// <summary>
        /// Keeps FileChange and a trailing '*' on the form title consistent, and raises SetDirty
        /// whenever it gets past the early return.
        /// </summary>
        public void MarkDirty(bool isDirty)
        {
            bool bTitleMarked = this.Text.Length > 0 && this.Text[this.Text.Length - 1] == '*';
            // Returns when nothing changes. Clearing proceeds while a stale '*' remains, but
            // setting an already dirty flag returns even if the title lacks the '*'.
            if (isDirty == FileChange && (isDirty || !bTitleMarked))
            {
                return;
            }

            FileChange = isDirty;
            if (!FileChange && bTitleMarked)
            {
                this.Text = this.Text.Remove(this.Text.Length - 1);
            }
            else if (FileChange && !bTitleMarked)
            {
                this.Text += "*";
            }
            SetDirty?.Invoke(this, new EventArgs());
        }

        public void DataChanged()
        {
            DataChanged(this);
        }

        /// <summary>
        /// Marks dirty only on the first change, so SetDirty is not raised again for every edit
        /// while the project is already dirty.
        /// </summary>
        public static void DataChanged(IFileManager fileManager)
        {
            if (!fileManager.IsDirty())
            {
                fileManager.MarkDirty(true);
            }
        }

        public event EventHandler SetDirty;

        /// <summary>
        /// Recomputes box geometry, rigging and box data after an edit, restarts the acoustic
        /// calculation for the current mapping type, and updates IsArrayConfigValid from the error
        /// state.
        /// </summary>
        void SetData()
        {
            BoxesInit();
            if (ArrayMdl.ClusterType == ClusterType.fill)
            {
                // Fill clusters recompute SA1 from the first layout, so the boxes are laid out a
                // second time with it.
                CalcSA1();
                BoxesInit();
            }
            ConfigVM.CalcRiggingValues();
            ConfigVM.CalcBoxes();

            CheckSubs(); // must be called before AcousticRestart
            if (PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping)
            {
                // Mapping type index 0 starts the frequency-response calculation directly. Other
                // types go through AcousticRestart.
                if (MappingVM.MappingType.Index == 0) //Horizontal plane
                {
                    if (_bRedraw)
                    {
                        this.MappingVM.MappingPanel.PanelRoom.Refresh();
                    }
                    MappingVM.StartFRcalc();
                }
                else
                {
                    AcousticRestart(true);
                }
            }

            if (DoRecalc)
            {
                ConfigVM.panelTextC.Refresh();
                ConfigVM.panelConfig.Refresh();
                ConfigVM.panelTopFrame.Refresh();
            }

            // IsArrayConfigValid is assigned only when its value would change.
            if (bBoxError || (ErrMessage.Length > 0))  //Update textbox when error
            {
                if (IsArrayConfigValid)
                {
                    IsArrayConfigValid = false;
                }
            }
            else if (!IsArrayConfigValid)
            {
                IsArrayConfigValid = true;
            }
        }

        /// <summary>
        /// calculated from passed Text (array or subwoofer)
        /// </summary>
        /// <param name="strBox"></param>
        /// <returns></returns>
        private BoxTypes GetBT(string strBox)
        {
            if (string.IsNullOrEmpty(strBox))
                return BoxTypes.Noboxselected;

            string str = strBox;
            if (strBox[strBox.Length - 1] == ')')
            {
                // The scan stops above index 1, so a '(' at index 0 or 1 is not treated as a
                // suffix and the whole text is looked up.
                for (int i = strBox.Length - 1; i > 1; i--)
                {
                    if (strBox[i] == '(')
                    {
                        str = strBox.Substring(0, i - 1);
                        break;
                    }
                }
            }

            return MappingModel.GetBoxTypeFromDescription(str);
        }

        public event EventHandler DataCopy;

        public event EventHandler NumBoxReset;
        public event EventHandler BoxAngleReset;
        public event EventHandler BoxAttnReset;
        public event EventHandler BoxDelReset;
        public event EventHandler BoxPolarityReset;
        public event EventHandler BoxOrientationReset;
        public event EventHandler AllFiltersReset;
        public event EventHandler GroupsReset;

        /// <summary>
        /// Switches between english and metric units and rewrites every length text in the new
        /// unit, then rebuilds scales and box data and restarts the calculation for the current
        /// panel mode. Nothing happens while DoRecalc is off.
        /// </summary>
        public void UnitsChange(bool bFt)
        {
            if (!DoRecalc)  //SRI-102
            {
                return;
            }

            // Convert all editable item to the new setting
            if (bFt)
            {
                OptionsMdl.Units = DataUnits.english;
            }
            else
            {
                OptionsMdl.Units = DataUnits.metric;
            }

            int i;

            string sUnits = ConfigVM.LengthSym;
            ConfigVM.TopCGChart = UnitsFeet ? (float)1.5239257 : 2;

            float fValue = ArrayMdl.HorDistTop * UnitsCF;
            // Whole values are written without a format string, and others use Form01. For
            // example, 12.0 shows as "12".
            MappingVM.TopHorDist.Text = ((int)fValue == fValue ? fValue.ToString() : fValue.ToString(Form01)) + sUnits;
            fValue = ArrayMdl.VerDistTop * UnitsCF;
            MappingVM.TopVerDist.Text = ((int)fValue == fValue ? fValue.ToString() : fValue.ToString(Form01)) + sUnits;
            fValue = ArrayMdl.HorDistBot * UnitsCF;
            MappingVM.BottomHorDist.Text = ((int)fValue == fValue ? fValue.ToString() : fValue.ToString(Form01)) + sUnits;
            fValue = ArrayMdl.VerDistBot * UnitsCF;
            MappingVM.BottomVerDist.Text = ((int)fValue == fValue ? fValue.ToString() : fValue.ToString(Form01)) + sUnits;


            // The range finder text is rewritten only when the venue is not showing coordinates. A
            // zero coordinate is written as "0" rather than being formatted.
            if (!VenueMdl.IsDisplayCoordinates)
            {
                if (VenueMdl.RangeFinderPt.X == 0.0f)
                {
                    VenueVM.RngXStr = "0";
                }
                else
                {

                    fValue = VenueMdl.RangeFinderPt.X * UnitsCF;
                    VenueVM.RngXStr = ((int)fValue == fValue ? fValue.ToString() : fValue.ToString(Form01));
                }
                if (VenueMdl.RangeFinderPt.Y == 0.0f)
                {
                    VenueVM.RngYStr = "0";
                }
                else
                {
                    fValue = VenueMdl.RangeFinderPt.Y * UnitsCF;
                    VenueVM.RngYStr = ((int)fValue == fValue ? fValue.ToString() : fValue.ToString(Form01));
                }
                VenueVM.RngXStr = VenueVM.RngXStr + sUnits;
                VenueVM.RngYStr = VenueVM.RngYStr + sUnits;
            }

            ConfigVM.CableWeight.ConstructText("0");
            MappingGSoEVM.Spacing.ConstructText(Form03);
            MappingGSoEVM.SubwooferArrayLength.ConstructText(Form03);
            // Both panel scales have their bounding sizes zeroed before CalcAutoSize recomputes
            // them, venue first and then mapping.
            MappingVM.PanelScale.BoundingWidth = MappingVM.PanelScale.BoundingHeight = 0;
            VenueVM.PanelScale.BoundingWidth = VenueVM.PanelScale.BoundingHeight = 0;
            VenueVM.PanelScale.CalcAutoSize();
            MappingVM.PanelScale.CalcAutoSize();


            // Outside SPL mode, DoRecalc is turned off while every box's data is reset, and the
            // previous value is kept for restoring afterwards.
            bool oldDoRecalc = DoRecalc;
            if (!MappingVM.InSPLMode)
            {
                DoRecalc = false;
            }
            this.MappingVM.MappingPanel.panelText.Refresh();

            for (i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                // The final argument is true only for the last box.
                ConfigVM.SetBoxData(i, false, i == (NumBoxes - 1));
            }
            //Only restart the recalc if it was on and we're not just waiting for the SA1 graph.
            if (MappingVM.MappingGraphType != MappingModel.GraphType.spl && oldDoRecalc)
            {
                DoRecalc = true;
            }
            BoxesInit();
            if (ArrayMdl.ClusterType == ClusterType.fill)
            {
                CalcSA1();
                BoxesInit();
            }
            ConfigVM.CalcRiggingValues();

            if (PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping)
            {
                AcousticRestart(true);
            }
            else if (PanelVM.CurPanelMode == PanelVM.PanelModes.Venue)
            {
                VenueVM.panelTextV.Refresh();
                if (MappingVM.InSPLMode)
                {
                    DoRecalc = true;
                    refreshSPlMappingFirstTime = true;
                }
            }
            else
            {
                // In modes other than Mapping and Venue, _bRedraw is set and only the config text
                // panel is repainted.
                _bRedraw = true;
                ConfigVM.panelTextC.Refresh();
            }
        }

        //must be called before speaker constraint
        public void SetSightAngles()
        {
            SetSightAngles(this.ArrayVM, MappingMdl.GetCurrentSystemType());
        }

        /// <summary>
        /// Sets each box's actual sight angle as a running total that starts from the array angle
        /// and steps through the boxes in the array's traversal order. A fill array with any
        /// considered accessory starts from 0 instead. For example, with Angle 10, TraverseOneBox
        /// +1 and box angles 2 and 3, the boxes get 8 and then 5.
        /// </summary>
        public static void SetSightAngles(ArrayVM ArrayVM, SystemTypes currSystemType)
        {
            ArrayModel arrayMdl = ArrayVM.Model;
            if (arrayMdl.NumBoxes > 0)
            {
                float sa = arrayMdl.Angle;
                if (arrayMdl.ClusterType == ClusterType.fill && arrayMdl.isEnabledForAccessory(currSystemType))
                {
                    // Take limits the accessory test to the boxes in use, not to every slot in
                    // Speakers.
                    if (ArrayVM.Speakers.Take(arrayMdl.NumBoxes).Any(s => (s.AccessoryVM.ConsiderForCalculation && (s.AccessoryVM.Type != AccessoryType.none))))
                    {
                        sa = 0;
                    }
                }
                for (int i = arrayMdl.IndexOfFirstBox; arrayMdl.IsWithinBoundary(i); i += arrayMdl.TraverseOneBox)
                {
                    // An enabled accessory not mapped to the bottom frame contributes its own
                    // angle instead of the box's AngDeg.
                    if (arrayMdl.Speakers[i].Accessory.IsEnabled && !(ArrayVM.Speakers[i].AccessoryVM.IsMappedToBottomFrame))
                    {
                        sa -= arrayMdl.TraverseOneBox * arrayMdl.Speakers[i].Accessory.AngleValue;
                    }
                    else
                    {
                        sa -= arrayMdl.TraverseOneBox * arrayMdl.Speakers[i].AngDeg;
                    }
                    ArrayVM.Speakers[i].SetBoxActual(sa);
                }
            }
        }

        #region New Project

        /// <summary>
        /// Offers to save unsaved changes, then resets the array, configuration, venue options and
        /// all 24 speaker slots to defaults and rebuilds the default project. It returns the save
        /// prompt's answer, or None when no prompt was shown. Cancel, or a failed save, returns
        /// before anything is reset.
        /// </summary>
        public DialogResult NewProject()
        {
            DialogResult retVal = DialogResult.None;
            // Check in case the file has changed so user can save it
            if (FileChange)
            {
                if (FileName.Length == 0)
                {
                    retVal = BaseMessageBox.Show("Do you want to save the changes to \"Untitled\"", "", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                    if (retVal == DialogResult.Yes)
                    {
                        // An untitled project is saved with a null path. A failed save returns
                        // Yes, and the project is left unchanged.
                        if (SaveProject(null, false) == false)
                        {
                            return retVal;
                        }
                    }
                    else if (retVal == DialogResult.Cancel)
                    {
                        return retVal;
                    }
                }
                else
                {
                    retVal = BaseMessageBox.Show("Do you want to save the changes to \"" + Path.GetFileName(FileName) + "\"", "", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                    if (retVal == DialogResult.Yes)
                    {
                        if (SaveProject(FileName, false) == false)
                        {
                            return retVal;
                        }
                    }
                    else if (retVal == DialogResult.Cancel)
                    {
                        return retVal;
                    }
                }
            }

            // Warnings are suppressed during the reset and the caller's setting is restored at the
            // end.
            bool bShowWarn = bShowWarning;
            bShowWarning = false;
            DoRecalc = false;
            _bRedraw = false;


            ConfigMdl.FrontRigPoint = 1;
            ConfigMdl.RearRigPoint = 1;
            this.ArrayVM.Speakers[0].BoxAngleString.Text = "0";
            this.ArrayVM.Speakers[0].BoxAngleStringC.Text = "10";
            ArrayMdl.Angle = 0;
            ArrayMdl.ClusterType = ClusterType.flown;

            this.ConfigVM._xsc = 21;
            this.ConfigVM._ysc = 24;
            this.ArrayVM.SbSA1.Maximum = 360 + 9;
            this.ArrayVM.SbSA1.LargeChange = 10;
            this.MappingVM.LockArray = false;
            this.VenueVM.IsVenueLocked = false;
            VenueMdl.DisableProbes();
            this.VenueVM.ShowPlaneLabels = true;
            this.VenueVM.ShowArray = false;
            _bSetAll = true;
            _bSetAll = false;
            _bRedraw = false;
            DoRecalc = false;
            this.MappingVM.MappingGraphType = MappingModel.GraphType.splOD;

            // Options
            ProjectInit(true);

            // All 24 speaker slots are cleared regardless of NumBoxes, so Speakers must hold at
            // least 24 entries.
            for (int i = 0; i < 24; i++)
            {
                ArrayMdl.Speakers[i].AngPin = 0;
                this.ArrayVM.Speakers[i].BoxAngleString.Text = "0";
                this.ArrayVM.Speakers[i].BoxAngleStringC.Text = "0";
                ArrayMdl.Speakers[i].Att = 0;
                ArrayMdl.Speakers[i].Del = 0;
                ArrayMdl.Speakers[i].DelDisp = 0;
                ArrayMdl.Speakers[i].Accessory.IsEnabled = false;
                ArrayMdl.Speakers[i].Accessory.Value = AccessoryType.none;
            }

            // Recalculation is turned on again before the usual BoxesInit and CalcSA1 sequence so
            // the reset values are laid out.
            DoRecalc = true;
            BoxesInit();
            if (ArrayMdl.ClusterType == ClusterType.fill)
            {
                CalcSA1();
                BoxesInit();
            }
            DoRecalc = true;
            this.ConfigVM.CalcRiggingValues();
            // Filters are reset through the event only when _bSetDataloc is false.
            if (_bSetDataloc == false)
            {
                AllFiltersReset?.Invoke(this, new EventArgs());
            }

            this.MappingVM.ShowProbes = true;
            nNrem = -1;
            ZoomReset_Click();
            ZoomResetV_Click(null, new EventArgs());
            this.ArrayVM.SetArrayType(ClusterType.flown, this);
            InitDefaultProject();
            _bRedraw = true;

            bShowWarning = bShowWarn;

            return retVal;
        }

        /// <summary>
        /// Sets each box's delay in milliseconds so that arrivals line up along an arc of radius
        /// dblShortest = DSpkArcLineInMtr / sin(CoverAngle). A box at height yt lies dist = R −
        /// √(R² − yt²) from the arc. For example, R 10 and yt 6 give 10 − 8 = 2, which is
        /// 1000*2/343 ≈ 5.83 ms. All delays are then offset so the smallest becomes 0.
        /// </summary>
        private void CalcGSoEDelays()
        {
            int j;
            float dist, yt;
            // With sv in metres per second, 1000*dist/sv gives milliseconds when dist is in
            // metres.
            float sv = 343.0f;	// speed of sound
            float DSpkArcLineInMtr =  ArrayMdl.VerDistTop + ArrayMdl.Speakers[0].YCenterPt;
            double dblShortest = DSpkArcLineInMtr / Math.Sin(MappingGSoEMdl.CoverAngle * DegToRad);
            float shortest = 0;
            bool bSubStacks = false;
            BoxTypes bt = ArrayMdl.Speakers[0].Type;
            // Ground-stack handling applies only when the first box is one of these sub types and
            // there is more than one sub stack. Otherwise every box is treated individually.
            if (bt == BoxTypes.SB210 || bt == BoxTypes.SB218 || bt == BoxTypes.SB28 || bt == BoxTypes.Powered_Sub)
            {
                if (MappingGSoEMdl.numSubStacks > 1)
                {
                    bSubStacks = true;
                    // oddArray is true when nSubsNum is even. The reference height is then the
                    // mean of the two middle boxes. For example, nSubsNum 4 uses boxes 1 and 2,
                    // while nSubsNum 3 uses box 1.
                    bool oddArray = ((MappingGSoEMdl.nSubsNum % 2) == 0);
                    int subNum = 0;
                    if (oddArray)
                    {
                        int nSubMid = (int)(MappingGSoEMdl.nSubsNum / 2);
                        // calcualte position of the speaker REL TO WALL, this is used for delay calculation
                        DSpkArcLineInMtr = ArrayMdl.VerDistTop +
                                           (ArrayMdl.Speakers[nSubMid].YCenterPt + ArrayMdl.Speakers[nSubMid - 1].YCenterPt) / 2;
                    }
                    else
                    {
                        int nSubMid = (int)((MappingGSoEMdl.nSubsNum - 1) / 2);
                        DSpkArcLineInMtr = ArrayMdl.VerDistTop + (ArrayMdl.Speakers[nSubMid].YCenterPt);
                    }
                    dblShortest = DSpkArcLineInMtr / Math.Sin(MappingGSoEMdl.CoverAngle * DegToRad);

                    // Each stack occupies nSubsNum consecutive boxes, and every box in stack j
                    // gets the delay computed at that stack's middle height.
                    for (j = 0; j < MappingGSoEMdl.numSubStacks; j++)
                    {
                        float dblMin;
                        if (oddArray)
                        {
                            int offset = (int)(MappingGSoEMdl.nSubsNum / 2) + MappingGSoEMdl.nSubsNum * j;
                            yt = ArrayMdl.VerDistTop +
                                            (ArrayMdl.Speakers[offset].YCenterPt + ArrayMdl.Speakers[offset - 1].YCenterPt) / 2;
                        }
                        else
                        {
                            int offset = (int)((MappingGSoEMdl.nSubsNum - 1) / 2) + MappingGSoEMdl.nSubsNum * j;
                            yt = ArrayMdl.VerDistTop + ArrayMdl.Speakers[offset].YCenterPt;
                        }
                        dist = (float)(dblShortest - Math.Sqrt(dblShortest * dblShortest - yt * yt));
                        dblMin = (1000 * dist / sv);
                        for (int i = 0; i < MappingGSoEMdl.nSubsNum; i++)
                        {
                            ArrayMdl.Speakers[subNum].Del = dblMin;
                            subNum++;
                        }
                        if (j == 0)
                        {
                            // For the first stack, Speakers[0].Del has just been set to that
                            // stack's dblMin, so it seeds the running minimum.
                            shortest = ArrayMdl.Speakers[0].Del;
                        }
                        else
                        {
                            if (shortest > dblMin)
                            {
                                shortest = dblMin;
                            }
                        }
                    }
                }
            }

            if (!bSubStacks)
            {
                // calc delays for all speakers. Calc arrival time for speaker[0], most shortest path, record in dblMin, calc minimum delays  
                // for all speakers, shortest path need 0 delay
                for (int i = 0; i < ArrayMdl.NumBoxes; i++)
                {
                    yt = ArrayMdl.VerDistTop + ArrayMdl.Speakers[i].YCenterPt;
                    dist = (float)(dblShortest - Math.Sqrt(dblShortest * dblShortest - yt * yt));
                    ArrayMdl.Speakers[i].Del = (float)(1000 * dist / sv);
                    if (i == 0)
                    {
                        shortest = ArrayMdl.Speakers[0].Del;
                    }
                    else
                    {
                        if (shortest > ArrayMdl.Speakers[i].Del)
                        {
                            shortest = ArrayMdl.Speakers[i].Del;
                        }
                    }
                }
            }

            // minumum of all delay is =0 which is the shortest path (the most outside speaker, normally the bottom one)
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                // Subtracting the smallest delay makes the shortest path 0 and every other delay
                // non-negative.
                ArrayMdl.Speakers[i].Del -= shortest;
            }
            // The ground-sub delay display is refreshed for the numSubStacks × nSubsNum boxes,
            // whichever branch computed the delays.
            for (j = 0; j < MappingGSoEMdl.numSubStacks; j++)
            {
                int nStartIndex = MappingGSoEMdl.nSubsNum * j;
                for (int i = 0; i < MappingGSoEMdl.nSubsNum; i++)
                {
                    ArrayVM.Speakers[nStartIndex + i].RefreshGroundSubDelay();
                }
            }
        }
        #endregion
    }
}
