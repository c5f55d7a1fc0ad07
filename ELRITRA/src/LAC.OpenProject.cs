/*
 * Draws an array's boxes, adapter frames and venue planes onto either the venue or the mapping
 * panel, draws a stacked image of the boxes with bracket lines for box groups, and opens, reads
 * and prepares LAC project files. Opening runs PrepareOpenFileForRead (offers to save pending
 * changes, then shows the open dialog), then OpenFileForRead (resets the project and opens the
 * stream). FileIO reads the file and SetEssentialsFromFile applies the essentials. The read values
 * are then copied into the config, mapping and GSoE models before the active panel is refreshed.
 * BusyOp is the shared flag that marks a file operation in progress, and OpenFileForWrite refuses
 * to start while it is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LACModel;
using LACUtilities;
using ELRITRA.ViewModel;

namespace ELRITRA
{
    public partial class LAC : Form, IFileManager, IClipboardManager, IErrMessage, INotifyPropertyChanged
    {
        public void DrawBoxesAndPlanes(Graphics gr, Boolean isVenue, float xmin, float ymin)
        {
            // The panel height flips the drawing's y axis: a model y is drawn at panelHight minus
            // its scaled distance above ymin, because screen y grows downward.
            int panelHight = isVenue ? VenueVM.panelRoomV.Height : MappingVM.MappingPanel.PanelRoom.Height;
            // Mapping always draws the boxes, while the venue draws them only when ShowArray is
            // set; the planes below are drawn in either case.
            if (!isVenue || (isVenue && VenueMdl.ShowArray))
            {

                DrawBoxes(gr, isVenue, ColorUtility.Instance.GetDrawingColor("RedColor"), panelHight, xmin, ymin);
                // Adapter frames are drawn only for vertical clusters.
                if (ArrayMdl.ClusterType == ClusterType.eVertical)
                {
                    float xc, yc;
                    if (isVenue)
                    {
                        // Copies the venue panel's extent and scale into ConfigVM: Hgr takes the x
                        // scale and Wgr the y scale, and both turn model distances into pixels for
                        // the frame offset below.
                        ConfigVM._xsc = VenueVM.PanelScale.GraphMaxX - xmin;
                        ConfigVM._ysc = VenueVM.PanelScale.GraphMaxY - ymin;
                        ConfigVM.Hgr = VenueVM.PanelScale.Xint;
                        ConfigVM.Wgr = VenueVM.PanelScale.Yint;
                        float xmaxPl = VenueVM.PanelScale.GraphMinX;
                        float ymaxPl = VenueVM.PanelScale.GraphMinY;
                        ConfigVM._xminPl = xmin;
                        ConfigVM._ymaxPl = VenueVM.PanelScale.GraphMaxY;
                        ConfigVM._ymaxPl = (VenueVM.PanelScale.GraphMaxY - VenueVM.PanelScale.GraphMinY) / VenueVM.PanelScale.ZoomWin + VenueVM.PanelScale.GraphMinY;
                        // The frame origin comes from the mapping panel's top distances even in
                        // the venue, and y is negated because screen y points down; when zoomed
                        // in, RhSh is taken off the vertical distance first.
                        xc = MappingVM.TopHorDist.Value * ConfigVM.Hgr;
                        yc = -MappingVM.TopVerDist.Value * ConfigVM.Wgr;
                        if (VenueVM.PanelScale.ZoomWin > 1)
                        {
                            yc = -(MappingVM.TopVerDist.Value - VenueVM.PanelScale.RhSh) * ConfigVM.Wgr;
                        }
                    }
                    else
                    {
                        // Same scale setup as the venue branch, read from the mapping panel's
                        // PanelScale.
                        ConfigVM._xsc = MappingVM.PanelScale.GraphMaxX - xmin;
                        ConfigVM._ysc = MappingVM.PanelScale.GraphMaxY - ymin;
                        ConfigVM.Hgr = MappingVM.PanelScale.Xint;
                        ConfigVM.Wgr = MappingVM.PanelScale.Yint;
                        float xmaxPl = MappingVM.PanelScale.GraphMinX;
                        float ymaxPl = MappingVM.PanelScale.GraphMinY;
                        ConfigVM._xminPl = xmin;
                        ConfigVM._ymaxPl = MappingVM.PanelScale.GraphMaxY;
                        ConfigVM._ymaxPl = (MappingVM.PanelScale.GraphMaxY - MappingVM.PanelScale.GraphMinY) / MappingVM.PanelScale.ZoomWin + MappingVM.PanelScale.GraphMinY;
                        // While _bBoxes or bBoxesBot is set, the frame origin follows the mouse
                        // position; otherwise it sits at the array top. For example, ArrayTopX = 2
                        // with Xint = 50 gives xc = 100.
                        var x = _bBoxes || bBoxesBot ? MappingVM.MouseMoveX : ArrayVM.ArrayTopX;
                        var y = _bBoxes || bBoxesBot ? MappingVM.MouseMoveY : ArrayVM.ArrayTopY;
                        xc = x * ConfigVM.Hgr;
                        yc = -y * ConfigVM.Wgr;
                        if (MappingVM.PanelScale.ZoomWin > 1)
                        {
                            yc = -(y - MappingVM.PanelScale.RhSh) * ConfigVM.Wgr;
                        }

                        // Rebuilds the ground frame as four corners of a rectangle below the last
                        // box, for bottom riggings before eLast.
                        if (ConfigMdl.RiggingBot < Rigging.eLast)
                        {
                            // Corner 1 sits at the last box's bottom, moved across by the frame
                            // offset and lowered by a fixed constant; corner 2 shares its x.
                            float gf1x = ArrayMdl.LastBox.XBotOfBox + RiggingSpeakerModel.AFFrameOffset(ArrayMdl.LastBox, ConfigMdl.Data);
                            float gf1y = ArrayMdl.LastBox.YBotOfBox - 0.030478515f;
                            ConfigMdl.GroundFrameX1 = gf1x;
                            ConfigMdl.GroundFrameY1 = gf1y;
                            ConfigMdl.GroundFrameX2 = ConfigMdl.GroundFrameX1;
                            // Flown and grounded riggings take the frame's height and depth from
                            // different model calls; for any other rigging before eLast, Y2 and X3
                            // keep their previous values.
                            if (ConfigMdl.RiggingBot == Rigging.eFlown)
                            {
                                ConfigMdl.GroundFrameY2 = ConfigMdl.GroundFrameY1 - RiggingSpeakerModel.AFFrameHeight(ArrayMdl.LastBox);
                                ConfigMdl.GroundFrameX3 = ConfigMdl.GroundFrameX2 - RiggingSpeakerModel.AFFrameDepth(ArrayMdl.LastBox, ConfigMdl.Data);
                            }
                            else if (ConfigMdl.RiggingBot == Rigging.eGrounded)
                            {
                                ConfigMdl.GroundFrameY2 = ConfigMdl.GroundFrameY1 - RiggingSpeakerModel.SFFrameHeight(ArrayMdl.LastBox, ConfigMdl.Data);
                                ConfigMdl.GroundFrameX3 = ConfigMdl.GroundFrameX2 - RiggingSpeakerModel.SFFrameDepth(ArrayMdl.LastBox, ConfigMdl.Data);
                            }
                            // Closes the rectangle. For example, corner 1 at (2.0, 1.0) with
                            // height 0.5 and depth 0.3 gives corners (2.0, 1.0), (2.0, 0.5), (1.7,
                            // 0.5) and (1.7, 1.0).
                            ConfigMdl.GroundFrameX4 = ConfigMdl.GroundFrameX3;
                            ConfigMdl.GroundFrameY3 = ConfigMdl.GroundFrameY2;
                            ConfigMdl.GroundFrameY4 = ConfigMdl.GroundFrameY1;
                        }
                    }

                    // Runs only after ConfigVM's scale fields and the xc, yc origin have been set
                    // for the current panel.
                    ConfigVM.DrawAdapterFrames(gr, false, xc, yc);
                }
            }
            // Planes are drawn last, over the boxes and frames.
            DrawPlanes(gr, xmin, ymin, isVenue);

        }


        /// <summary>
        /// Draws each used, non-hidden venue plane as a line on the selected panel. The plane's
        /// endpoints are scaled by UnitsCF, then mapped with the panel's PanelScale. For example, x
        /// = 10 with xmin = 0 and Xint = 5 lands at pixel 50, and y = 2 with ymin = 0, Yint = 5 and
        /// a 400-pixel panel lands at 390.
        /// </summary>
        private void DrawPlanes(Graphics gr, float xmin, float ymin, Boolean isVenue)
        {
            int panelHight = isVenue ? VenueVM.panelRoomV.Height : MappingVM.MappingPanel.PanelRoom.Height;
            PanelScale PanelScale = isVenue ? VenueVM.PanelScale : MappingVM.PanelScale;
            float unitsCF = UnitsCF;
            // One pen is reused for every plane, so its colour, dash and width are set again on
            // each pass.
            using (Pen pen = new Pen(ColorUtility.Instance.GetDrawingColor("BlackColor")))
            {
                for (int i = 0; i < VenueMdl.NumPlanes; i++)
                {
                    if (VenueMdl.VenuePlanes[i].IsUsed && !VenueMdl.VenuePlanes[i].IsHidden)
                    {
                        VenuePlaneModel vpt = VenueMdl.VenuePlanes[i];
                        float xp1 = vpt.P1F.X * unitsCF;
                        float xp2 = vpt.P2F.X * unitsCF;
                        float yp1 = vpt.P1F.Y * unitsCF;
                        float yp2 = vpt.P2F.Y * unitsCF;
                        pen.Color = WpfColorToColor(vpt.Color);
                        // Virtual planes are dashed 4-on 2-off at width 2, and the others are
                        // solid at width 3. Setting DashStyle to Solid clears any dash pattern
                        // left from the previous plane.
                        if (vpt.IsVirtual)
                        {
                            pen.DashPattern = new float[] { 4.0F, 2.0F };
                            pen.Width = 2.0f;
                        }
                        else
                        {
                            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                            pen.Width = 3.0f;
                        }
                        gr.DrawLine(pen, (xp1 - xmin) * PanelScale.Xint, panelHight - (yp1 - ymin) * PanelScale.Yint, (xp2 - xmin) * PanelScale.Xint, panelHight - (yp2 - ymin) * PanelScale.Yint);
                        // Non-architectural, non-virtual planes also get a dashed listening line,
                        // shifted up by that plane's ListeningOffset. The offset is read from
                        // VenueVM.PlaneList at the same index i, so that list must stay aligned
                        // with VenuePlanes.
                        if (!vpt.IsArchitectural && !vpt.IsVirtual)
                        {
                            float dly = VenueVM.PlaneList[i].ListeningOffset * unitsCF;
                            yp1 += dly; ;
                            yp2 += dly;
                            pen.DashPattern = new float[] { 2.0F, 2.0F };
                            pen.Width = 2.0f;
                            pen.Width = 2.0f;
                            gr.DrawLine(pen, (xp1 - xmin) * PanelScale.Xint, panelHight - (yp1 - ymin) * PanelScale.Yint, (xp2 - xmin) * PanelScale.Xint, panelHight - (yp2 - ymin) * PanelScale.Yint);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Only R, G and B are passed on; the WPF colour's alpha is dropped.
        /// </summary>
        public System.Drawing.Color WpfColorToColor(System.Windows.Media.Color color)
        {

            return ColorUtility.Instance.GetDrawingColor((int)color.R, (int)color.G, (int)color.B);

        }

        /// <summary>
        /// Draws NumBoxes copies of bmp stacked down rect, then a bracket for each group in
        /// ColGroups. Each image is 75% of rect's width, with its height kept in the bitmap's
        /// proportions.
        /// </summary>
        private void DrawInd_Groups(Graphics gr, Rectangle rect, Bitmap bmp)
        {
            float width = rect.Width * 0.75f;
            float height = width / bmp.Width * bmp.Height;
            float height_1 = rect.Height - 40;
            // If the stack would be taller than rect less 40 pixels, every image shrinks to fit.
            // For example, a 200x400 rect and a 100x50 bitmap give 150x75 images; six boxes need
            // 450 > 360, so each becomes 60 high and 120 wide.
            if ((height * ArrayMdl.NumBoxes) > height_1)
            {
                height = height_1 / ArrayMdl.NumBoxes;
                width = height / bmp.Height * bmp.Width;
            }

            // Centres the stack within rect's width less 20 pixels, starting 20 pixels below the
            // top.
            float xl = rect.Location.X + (rect.Width - 20 - width) / 2;
            float yt = rect.Location.Y + 20;


            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
                gr.DrawImage(bmp, new RectangleF(xl, yt + i * height, width, height));

            // Bracket ticks run from 5 pixels right of the images to Fmin pixels further right,
            // each at a box's mid-height.
            float xl2 = xl + width + 5;
            float xl3 = xl2 + Fmin;
            float y, yupmin, ylowmax;
            float y2 = yt + height / 2;

            using (var pen = new Pen(ColorUtility.Instance.GetDrawingColor("BlackColor"), 2))
            {
                if (ColGroups.Count > 0)
                    for (int i = 0; i < ColGroups.Count; i++)
                    {
                        yupmin = float.MaxValue;
                        ylowmax = 0;
                        for (int j = 0; j < ColGroups[i].Count; j++)
                        {
                            // Group entries are box numbers starting at 1: entry 3 gives row 2, so
                            // its tick is drawn at y2 + 2*height.
                            int indj = ColGroups[i][j] - 1; // comes from 0, 1, 2...
                            y = y2 + indj * height;
                            gr.DrawLine(pen, xl2, y, xl3, y);
                            if (yupmin > y) yupmin = y;
                            if (ylowmax < y) ylowmax = y;
                        }
                        // The vertical bar joins the group's highest and lowest ticks.
                        gr.DrawLine(pen, xl3, yupmin, xl3, ylowmax);
                    }
            }
        }




        //***************************   LAC File processing *********************************
        public event EventHandler OpeningFileEventHandler;
        public event PropertyChangedEventHandler LacSaveFile;
        /// <summary>
        /// Uses km as the backing field; a new value is stored only when it differs from the
        /// current one, and the "FileIO" PropertyChanged event is raised then.
        /// </summary>
        public FileIO FileIO
        {
            get => km;
            set
            {
                if (Equals(km, value)) return;
                km = value;
                OnPropertyChanged("FileIO");
            }
        }

        /// <summary>
        /// Returns true only when a project file was read and applied. A null name from the prompt
        /// step still falls through to the redraw and BusyOp reset at the end. Names containing
        /// ".gcf" go to ReadGCF and return at once, skipping every later step.
        /// </summary>
        public bool OpenProject(String fname, Boolean checkFileChanged = true)
        {
            fname = PrepareOpenFileForRead(fname, checkFileChanged);
            bool bSuccessfulLoad = false;
            _bRedraw = false;
            if (fname != null)
            {
                if (fname.Contains(".gcf"))
                {
                    ReadGCF(fname);
                    return true;
                }
                FileStream fs = OpenFileForRead(fname);
                if (fs == null)
                {
                    _bRedraw = true;
                    BusyOp = false;
                    return false;
                }
                // The four frequency selectors are rebuilt from _frequency only when their option
                // count is not FREQUENCY_SIZE. All four get the same list, and UpdatedComboBox is
                // raised for each one so its combo box reloads.
                if (MappingVM.Frequencies[0].Options.Count != FREQUENCY_SIZE)
                {
                    MappingVM.Frequencies[0].Options.Clear();
                    MappingVM.Frequencies[1].Options.Clear();
                    MappingVM.Frequencies[2].Options.Clear();
                    MappingVM.Frequencies[3].Options.Clear();

                    for (int i = 0; i < FREQUENCY_SIZE; i++)
                    {
                        string freq = _frequency[i].ToString();
                        MappingVM.Frequencies[0].Options.Add(freq);
                        MappingVM.Frequencies[1].Options.Add(freq);
                        MappingVM.Frequencies[2].Options.Add(freq);
                        MappingVM.Frequencies[3].Options.Add(freq);
                    }
                    foreach (ItemSelectionVM t in MappingVM.Frequencies)
                    {
                        UpdatedComboBox?.Invoke(t, new EventArgs());
                    }
                }
                // FileIO is set up, and its FltsArray is given Flts0, before the stream is read.
                FileIOLogic.Setup(FileIO, this);
                FileIO.FltsArray = Flts0;
                // A failed read or failed essentials is reported and clears FileChange and BusyOp.
                // _bRedraw stays false on this early return.
                if (!FileIO.OpenProject(fs, fname) || !SetEssentialsFromFile())
                {
                    BaseMessageBox.Show($"\"{Path.GetFileName(fname)}\" is not a project of this version, or it is damaged.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    FileChange = false;
                    BusyOp = false;
                    return false;
                }
                // The sub spacing is taken from the file only for GSoE stacks.
                if (ArrayVM.StackType == ClusterType.GSoE)
                {
                    MappingVM.SubSpacingCtoC = FileIO.SubSpacingCtoC;
                }
                setUpCluster(ArrayMdl.ClusterType, false);
                bSuccessfulLoad = true;

                // The ninth probe can be enabled only when more than one of the first eight probes
                // is checked; its checked state comes from ShowProbeAvg.
                MappingVM.Probes[8].Enabled = MappingVM.Probes.Take(8).Count(p => p.Checked) > 1;
                MappingVM.Probes[8].Checked = VenueMdl.ShowProbeAvg;
                ConfigVM.Configuration_scroll(FileIO.nScale, false);
                // The configuration SaveProject wrote. The selectors bound to the config model
                // follow it; the top and bottom frames are those of the saved riggings.
                ConfigMdl.SuspensionMode = FileIO.SuspensionMode;
                ConfigMdl.SuspensionPoint = FileIO.SuspensionPoint;
                ConfigMdl.FrameOrientation = FileIO.FrameOrientation;
                ConfigMdl.PullBackOption = FileIO.PullBackOption;
                ConfigMdl.RiggingTop = FileIO.RiggingTop;
                // Each frame is looked up from the rigging type just read, so each rigging must be
                // set before its frame.
                ConfigMdl.FrameTop = ConfigVM.GetFrameForRiggingType(FileIO.RiggingTop);
                ConfigMdl.RiggingBot = FileIO.RigBot;
                ConfigMdl.FrameBottom = ConfigVM.GetFrameForRiggingType(FileIO.RigBot);
                ConfigMdl.CableWeight = FileIO.CableW;
                ConfigVM.bRevTopFrNo = FileIO.bRevTop;
                // The model's ExtBarPos is one-based while the selector index is zero-based: a
                // saved 0 becomes ExtBarPos 1 and Index 0.
                ConfigMdl.ExtBarPos = FileIO.nExtBar + 1;
                ConfigVM.ExtBarPos.Index = FileIO.nExtBar;
                // The saved indices are of the top frame's rig points, so its range comes first.
                ConfigVM.SetRangeForAttachPoints();
                ConfigVM.FrontAttachPoint.Index = FileIO.nFrontPoint;
                ConfigVM.RearAttachPoint.Index = FileIO.nRearPoint;
                // Applies the rig points from the selectors' values once both indices have been
                // set.
                ConfigVM.SetRigPoints(ConfigVM.FrontAttachPoint.IntValue, ConfigVM.RearAttachPoint.IntValue);
                MappingGSoEMdl.CoverAngle = FileIO.CoverAngle;
                MappingGSoEMdl.numSubStacks = FileIO.nCont;
                MappingGSoEMdl.nSubsNum = FileIO.nSubs;
                MappingGSoEMdl.ContDistance = FileIO.ContDist;
                bFreqAver = FileIO.bFreqAver;
                nDspPreset = FileIO.nDspPreset;
                nSubDspPreset = FileIO.nSubDspPreset;
                MappingGSoEVM.Frequency.Index = FileIO.FrequencyIndex;
                panRoomR = FileIO.panRoomR;
                panRoomG = FileIO.panRoomG;
                panRoomB = FileIO.panRoomB;
                ListPlaneR = FileIO.ListPlaneR;
                ListPlaneG = FileIO.ListPlaneG;
                ListPlaneB = FileIO.ListPlaneB;
                MappingVM.LockArray = FileIO.LockArray;
                MappingVM.ShowRays = FileIO.ShowRays;
                MappingVM.RaysShadowing = FileIO.RaysShadowing;
                MappingVM.MappingPanel.chbRel.Checked = FileIO.chbRelChecked;
                MappingVM.Smoothing.Number = FileIO.SmoothingNumber;
                bPrFileName = FileIO.bPrFileName;
                bPrDate = FileIO.bPrDate;
                MappingVM.AttZoomCtrl.Value = FileIO.ZoomValue;
                // Restores all four frequency selector indices from the file.
                for (int jj = 0; jj < 4; jj++)
                {
                    MappingVM.Frequencies[jj].Index = FileIO.FrequencyIsoIndex[jj];
                }
                MappingVM.InitializeSLPOverDistance(
                    FileIO.SignalType, FileIO.FreqRangeStart, FileIO.FreqRangeStop,
                    FileIO.SPLODFreq1, FileIO.SPLODFreq2, FileIO.ShowSPLODLegends);

                MappingVM.InitializeFlownSubwoofer(
                    FileIO.FlownSubwooferDelays, FileIO.FlownSubwooferCalcMethod,
                    FileIO.FlownSubwooferFrequency, FileIO.FlownSubwooferCoverageDirection, FileIO.FlownSubwooferCoverageAngle);

                // The mapping steps are used only when exactly two were saved: the first becomes
                // Pmax and the last becomes Pmin.
                if (FileIO.MappingSteps != null && FileIO.MappingSteps.Count == 2)
                {
                    MappingVM.Pmax = FileIO.MappingSteps.First();
                    MappingVM.Pmin = FileIO.MappingSteps.Last();
                }
                // NumBoxes must be set before the loop; SetBoxData is told which box is the last
                // one.
                ArrayMdl.NumBoxes = FileIO.NumBoxes;
                for (int jj = 0; jj < ArrayMdl.NumBoxes; jj++)
                {
                    ConfigVM.SetBoxData(jj, true, jj == ArrayMdl.NumBoxes - 1);
                }
            }

            // _bRedraw stays false while the file data is processed and is set true again once the
            // cluster-specific setup below is done.
            _bRedraw = false;
            if (bSuccessfulLoad)
            {
                // FileName was set by OpenFileForRead, so the title shows the opened file's name.
                Text = "LAC II - " + Path.GetFileName(FileName);

                LACdataReady = false;
                PrepareFileData(FileIO);
                ProcessFileData(FileIO);
                // The boxes are offered the file's system's types, and the list has a row per box
                // showing the splay read from the file.
                SetBoxTypeOptions(false);
                ArrayVM.BoxesFromOld(this);
                // Rebuilds each box's angle text so the list shows the splay from the file.
                for (int i = 0; i < ArrayMdl.NumBoxes; i++) ArrayVM.Speakers[i].BoxAngleString.ConstructText(null);
                // OpenFileForRead had set FileChange; it is cleared here, so the project counts as
                // unchanged once loading ends.
                FileChange = false;
            }

            // For vertical clusters, the array angle is taken from the first box whose accessory
            // is enabled; if no box has one enabled, Angle keeps its value.
            if (ArrayMdl.ClusterType == ClusterType.eVertical)
            {
                MappingMdl.GetCurrentSystemType();
                SetPivotPoint();
                for (int jj = 0; jj < ArrayMdl.NumBoxes; jj++)
                {
                    if (ArrayMdl.Speakers[jj].Accessory.IsEnabled)
                    {
                        ArrayMdl.Angle = ArrayMdl.Speakers[jj].Accessory.AngleValue;
                        break;
                    }
                }
            }
            else if (ArrayMdl.ClusterType == ClusterType.eCluster && MappingMdl.IsCurrentSystemType(SystemTypes.eJrx))
            {
                // A Jrx cluster with more than 16 boxes raises the load-limit error, for example
                // 17 boxes; 16 or fewer clear it to an empty message.
                ConfigMdl.bMaxNumber = ArrayMdl.NumBoxes > 16;
                ConfigMdl.ErrMaxNumber = ConfigMdl.bMaxNumber ? "The number of cabinets exceeds the Working Load Limit" : "";
                ErrMessage = ConfigMdl.ErrMaxNumber;
            }
            _bRedraw = true;
            // Refreshes the text panel of whichever mode is active; in the remaining mode the
            // frame objects are cleared before the refresh.
            if (PanelVM.CurPanelMode == PanelVM.PanelModes.Venue)
            {
                if (_bRedraw)
                    VenueVM.panelTextV.Refresh();
            }
            else if (PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping)
            {
                _bRedraw = true;
                MappingVM.MappingPanel.panelText.Refresh();
            }
            else
            {
                ConfigVM._frameVM.frameObjects.Clear();
                ConfigVM.panelTextC.Refresh();
            }
            MappingVM.OnPropertyChanged("ShowProbes");
            MappingVM.OnPropertyChanged("NumberOfArrays");
            BusyOp = false;
            // Called after BusyOp has been cleared.
            FrRespUpdate();

            return bSuccessfulLoad;
        }


        /// <summary>
        ///  Return true if SetupEssential final
        /// </summary>
        /// <returns></returns>
        private bool SetEssentialsFromFile()
        {
            // The cluster and product types are applied, and the EQ graph is configured when one
            // exists, before FileIO's own SetEssentialsFromFile; its result is what is returned.
            ArrayMdl.ClusterType = FileIO.ClusterType;
            MappingVM.InitializeProductType(FileIO.ProductType);
            if (eqgraph != null)
            {
                eqgraph.ConfigureForProductType(FileIO.ProductType == ProductType.c1x8);
            }
            return FileIO.SetEssentialsFromFile();
        }

        /// <summary>
        /// Sets BusyOp and returns the file name to open, or null when the user cancels. Every null
        /// return clears BusyOp first.
        /// </summary>
        private string PrepareOpenFileForRead(string fname, bool checkFileChanged)
        {
            BusyOp = true;
            // Both flags are bools, so & acts as a logical and: the prompt appears only when there
            // are unsaved changes and the caller asked for the check.
            if (FileChange & checkFileChanged) //--- save if changed ---
            {
                DialogResult dr;
                string caption = FileName.Length == 0 ? "Untitled" : Path.GetFileName(FileName);
                dr = BaseMessageBox.Show($"Do you want to save the changes to \"{caption}\"", "DRADETIA LAC",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                if (dr == System.Windows.Forms.DialogResult.Yes) //-- save -----
                {
                    // BusyOp is cleared around the save, because OpenFileForWrite returns null
                    // while BusyOp is set; it is set again afterwards for the open that follows.
                    BusyOp = false;
                    bool ret = SaveProject(FileName.Length == 0 ? null : FileName, false);
                    BusyOp = true;
                    // A failed or cancelled save aborts the open. Answering No skips saving and
                    // carries on.
                    if (!ret)
                    {
                        BusyOp = false;
                        return null;
                    }
                }
                else if (dr == DialogResult.Cancel) //-- cancel -----
                {
                    BusyOp = false;
                    return null;
                }
            }
            // With no name given, the open dialog is shown with an empty default name.
            if (fname == null)
            {
                openFileDialog2.FileName = "";
                if (openFileDialog2.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    BusyOp = false;
                    return null;
                }
                fname = openFileDialog2.FileName;
            }

            return fname;
        }

        /// <summary>
        /// Returns null with no state changed when FileIO cannot open the file. On success it
        /// raises OpeningFileEventHandler, turns recalculation off, reinitialises the project,
        /// marks it changed and records the file name.
        /// </summary>
        public FileStream OpenFileForRead(String fname)
        {
            var fs = FileIO.OpenFileForRead(fname);
            if (fs == null)
            {
                return null;
            }
            OpeningFileEventHandler?.Invoke(this, new EventArgs());
            DoRecalc = false;
            ProjectInit(false);
            FileChange = true;
            FileName = fname;
            return fs;
        }

        /// <summary>
        /// Returns a write stream for the project format, or null when busy, cancelled, failed, or
        /// when GCF or UCF was written directly. The stream path leaves BusyOp set.
        /// </summary>
        private FileStream OpenFileForWrite(String fname, Boolean bSaveAs)
        {
            if (BusyOp) return null;
            BusyOp = true;
            // A null name always shows the Save dialog, starting at "Untitled".
            if (fname == null)
            {
                try
                {
                    saveFileDialog2.FileName = "Untitled";
                    if (saveFileDialog2.ShowDialog() != DialogResult.OK)
                    {
                        BusyOp = false;
                        return null;
                    }
                    FileName = saveFileDialog2.FileName;
                }
                catch (Exception e)
                {
                    BaseMessageBox.Show(e.Message, "");
                    this.Invalidate();
                }
            }
            else if (bSaveAs)
            {
                try
                {
                    saveFileDialog2.FileName = fname == "" ? "Untitled" : fname;
                    if (saveFileDialog2.ShowDialog() != DialogResult.OK)
                    {
                        BusyOp = false;
                        return null;
                    }
                    FileName = saveFileDialog2.FileName;
                }
                catch (Exception e)
                {
                    BaseMessageBox.Show(e.Message, "");
                    this.Invalidate();
                }
            }
            else
            {
                FileName = fname;
            }

            // The dialog's filter index chooses the format when the dialog was shown; a plain save
            // keeps the format that the file's extension names. GCF (index 2) and UCF (index 3)
            // are written directly and return null.
            bool dialogShown = fname == null || bSaveAs;
            string extension = Path.GetExtension(FileName).ToLowerInvariant();
            // For example, a plain save of "show.UCF" is lower-cased to ".ucf" and goes to
            // SaveUCF, whatever filter index the dialog last held.
            if (dialogShown ? saveFileDialog2.FilterIndex == 2 : extension == ".gcf")
            {
                SaveGCF(FileName);
                BusyOp = false;
                return null;
            }
            else if (dialogShown ? saveFileDialog2.FilterIndex == 3 : extension == ".ucf")
            {
                SaveUCF(FileName);
                BusyOp = false;
                return null;
            }
            else
            {
                try
                {
                    // FileIO.OpenFileForWrite opens the stream, and FileIO.fs is the stream
                    // returned. An exception is shown, and BusyOp is cleared before null is
                    // returned.
                    FileIO.OpenFileForWrite(FileName);
                    return FileIO.fs;
                }
                catch (Exception e)
                {
                    BaseMessageBox.Show(e.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Invalidate();
                    BusyOp = false;
                    return null;
                }
            }
        }

        /// <summary>
        /// Restores each box's type selector options and choices after a load; it does nothing when
        /// there are no boxes.
        /// </summary>
        private void setBoxesFromFile()
        {
            if (ArrayMdl.NumBoxes > 0)
            {
                if (ArrayMdl.ClusterType == ClusterType.eContainer)
                {
                    // Containers hold NumSubsPerContainer boxes each, so with three per container,
                    // container 1 covers boxes 3, 4 and 5.
                    for (int i = 0; i < MappingGSoEMdl.NumContainers; i++)
                    {
                        int bidx = i * MappingGSoEMdl.NumSubsPerContainer;
                        BoxTypes btK = ArrayMdl.Speakers[bidx].Type;

                        // The first box of each container is offered every sub type. The rest are
                        // offered the options derived from the default type for that first box.
                        ArrayVM.Speakers[bidx].cbSubsArr.SetOptionsAndValueIfDifferent(GetStrType(ArrayMdl.Speakers[bidx].Type), MappingModel.strBoxTypesSub.ToArray());
                        getGroundSubwooferBoxOptions(getDefaultBoxTypeForGivenFirstBoxInContainer(btK), out List<string> strBoxSubOptions);
                        for (int k = 1; k < MappingGSoEMdl.NumSubsPerContainer; k++)
                        {
                            int j = k + bidx;
                            ArrayVM.Speakers[j].cbSubsArr.SetOptionsAndValueIfDifferent(GetStrType(ArrayMdl.Speakers[j].Type), strBoxSubOptions.ToArray());
                        }
                    }
                }
                else
                {
                    // The chain starts at the first box when flown and at the last box otherwise.
                    // It then moves by TraverseOneBox while IsWithinBoundary holds, and each box's
                    // options depend on the box before it in that order.
                    int i = ArrayMdl.IsFlown ? 0 : ArrayMdl.NumBoxes - 1;

                    if (ArrayMdl.ClusterType == ClusterType.eCluster)
                    {
                        // A cluster's starting box is offered only the first box type.
                        ArrayVM.Speakers[i].BoxType.SetOptions(new[] { MappingVM.strBoxTypes[0] });
                    }
                    else
                    {
                        ArrayVM.Speakers[i].BoxType.SetOptions(MappingVM.strBoxTypes);
                    }
                    ArrayVM.Speakers[i].BoxType.Index = ArrayVM.Speakers[i].BoxType.IndexOf(GetStrType(ArrayMdl.Speakers[i].Type));
                    for (int j = i + TraverseOneBox; IsWithinBoundary(j); j += TraverseOneBox, i += TraverseOneBox)
                    {
                        // Options for box j come from the previous box's chosen value, with a flag
                        // for the last box, and are then refined for position j. The saved type's
                        // index is clamped into the allowed list's range.
                        if (GetNewDescendantBoxOptions(ArrayVM.Speakers[i].BoxType.Value, out List<BoxTypes> BaAllowable, j == ArrayMdl.NumBoxes - 1))
                        {
                            refineAllowableAtIndex(j, ref BaAllowable);
                            int newIndex = MathHelper.Clamp(0, BaAllowable.IndexOf(ArrayMdl.Speakers[j].Type), BaAllowable.Count - 1);
                            ArrayVM.Speakers[j].SetOptionsAndIndexIfDifferent(0, newIndex, BaAllowable.ToArray());
                        }
                        else
                        {
                            // When no descendant options apply, the box is offered only its own
                            // saved type.
                            ArrayVM.Speakers[j].SetOptionsAndIndexIfDifferent(0, 0, new[] { ArrayMdl.Speakers[j].Type });
                        }
                    }
                }
            }
        }
    }
}
