using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
    /// <summary>
    /// The engine's start and the work the other parts call by name: project reset, array layout,
    /// the native acoustic engine's set-up, frequency responses and the polar plot, and the small
    /// lookups of frame names.
    /// </summary>
    public partial class LAC
    {
        /// <summary>Nominal on-axis level at 1 m of a cabinet before its attenuation (dB SPL).</summary>
        const float NominalSPL = 136f, NominalSubSPL = 138f;
        /// <summary>Radius of the polar plot's circle around the array centre, in metres.</summary>
        const float PolarRadius = 30f;

        #region Project
        /// <summary>
        /// Resets the project. true starts a new project under the current options (probes and
        /// responses cleared, project details emptied and filled in, texts in the options' units); false only
        /// clears what a file about to be read sets. The project is clean afterwards.
        /// </summary>
        public void ProjectInit(bool bNewProject)
        {
            bool rdr = _bRedraw;
            _bRedraw = false;
            FileName = "";
            Text = "LAC II - Untitled";
            LACdataReady = false;
            LACdataLength = 0;
            byteLACdata = null;
            ErrMessage = "";
            bBoxError = false;
            ColGroups.Clear();
            _nGr = -1;
            sgfGuidCache.Clear();
            SelectedRay = -1;
            FiltersInit();
            for (int i = 0; i < bEnableAllBtn.Length; i++) bEnableAllBtn[i] = bEnableAllBtn0[i] = i < 24;
            if (bNewProject)
            {
                VenueMdl.DisableProbes();
                for (int i = 0; i < _levFR.GetLength(0); i++)
                    for (int k = 0; k < FREQUENCY_SIZE; k++) _levFR[i, k] = 0;
                GSFrAng = 0;
                ProjMdl.CopyProperties(new ProjectModel());
                RaiseInitializeProjectdetails(true);
                // The options just read (or kept) set the units every text of the project shows.
                UnitsChange(OptionsMdl.IsImperial);
            }
            _bRedraw = rdr;
            MarkDirty(false);
        }

        /// <summary>
        /// The array and floor a fresh start and New leave: the default system's sub over two of
        /// its main boxes, 10 degrees apart, flown from a single point with its top 40 ft up and
        /// tilted 16.6 degrees down (its front bottom 10.94 m up and 0.589 m behind the top), over
        /// one floor from 10 ft to 125 ft rising 5 ft. The project is clean afterwards.
        /// </summary>
        void InitDefaultProject()
        {
            SystemTypes system;
            if (MappingModel.GetAllowableDefaultSystemType(ArrayModel.DEFAULT_CLUSTERTYPE, ProductType.PRX900, out system))
                MappingVM.ChangeSystemType(system);
            BoxTypes[] boxes = { BoxTypes.VTX_S28, BoxTypes.VTX_V25_II, BoxTypes.VTX_V25_II };
            NumBoxes = boxes.Length;
            for (int i = 0; i < ArrayModel.MaxBoxes; i++) ArrayMdl.Speakers[i].Type = BoxTypes.None;
            for (int i = 0; i < boxes.Length; i++)
            {
                SetBoxType(i, boxes[i], false);
                ArrayMdl.Speakers[i].AngPin = i == 0 ? 0 : 10;
                SetAngle(i, boxes[i], boxes[Math.Max(0, i - 1)], true);
            }
            ArrayMdl.HorDistTop = 0;
            ArrayMdl.VerDistTop = 12.192f;
            SetDefaultFloor(3.048f, 0, 38.1f, 1.524f, false);
            SetFlown(this, true, MappingVM, ArrayVM, VenueVM, ConfigVM, false);
            // The boxes are offered the system's types, and the cabinet list has a row per box.
            SetBoxTypeOptions(false);
            ArrayVM.BoxesFromOld(this);
            ConfigVM.SetSuspensionPoints(system, SuspensionPointType.None);
            // The model's rig points are the ones the attach-point pickers show.
            ConfigMdl.FrontRigPoint = ConfigVM.FrontAttachPoint.IntValue;
            ConfigMdl.RearRigPoint = ConfigVM.RearAttachPoint.IntValue;
            SetFrameAngle(-16.6f);
            ConfigVM.CalcBoxes();
            ConfigVM.CalcRiggingValues();
            MarkDirty(false);
        }

        /// <summary>One audience floor from (x1, y1) to (x2, y2), in metres, as the only venue plane.</summary>
        void SetDefaultFloor(float x1, float y1, float x2, float y2, bool standing)
        {
            VenueMdl.NumPlanes = 1;
            VenuePlaneModel floor = VenueMdl.VenuePlanes[0];
            floor.PlaneType = PlaneTypeEnum.Audience;
            floor.IsStandingHt = standing;
            floor.P1F.Set(x1, y1);
            floor.P2F.Set(x2, y2);
            VenueVM.UpdatePlanes();
            DataChanged();
        }

        public void RaiseInitializeProjectdetails(bool initializing)
        {
            InitializeProjectDetails?.Invoke(initializing);
        }

        /// <summary>
        /// Makes the data a file has just been read into ready for processing: the filters read
        /// into the file's filter table (Flts0) become the boxes' filters, from which
        /// ProcessFileData builds the EQ curves.
        /// </summary>
        private void PrepareFileData(FileIO fileio)
        {
            filter[,] loaded = fileio.FltsArray ?? Flts0;
            int rows = Math.Min(loaded.GetLength(0), Flts.GetLength(0)), cols = Math.Min(loaded.GetLength(1), Flts.GetLength(1));
            for (int i = 0; i < rows; i++)
                for (int k = 0; k < cols; k++) Flts[i, k] = loaded[i, k];
            LACdataReady = true;
        }

        /// <summary>The accessories read from a file go onto their boxes; the sight angles follow.</summary>
        private void ProcessAccessoryData(FileIO fileio)
        {
            if (fileio.AccessoriesIO == null) return;
            for (int i = 0; i < fileio.AccessoriesIO.Count && i < ArrayMdl.NumBoxes; i++)
            {
                AccessoryIO read = fileio.AccessoriesIO[i];
                var accessory = ArrayMdl.Speakers[i].Accessory;
                accessory.Value = read.Type;
                accessory.AngleValue = read.Angle;
                accessory.IsEnabled = read.IsEnabled;
                if (read.IsEnabled) ArrayVM.Speakers[i].AccessoryVM.SetAccessoryAngle(read.Angle);
            }
            SetSightAngles();
        }

        /// <summary>Builds the cluster for its type after a file was read, without the new-project defaults.</summary>
        private void setUpCluster(ClusterType clusterType, bool bNew)
        {
            ArrayVM.OnPropertyChanged(nameof(ArrayVM.StackType));
            if (clusterType == ClusterType.GroundStack) SetGroundStack(bNew);
            else if (clusterType == ClusterType.FlownSubs) SetFlownSubs(bNew);
            else if (clusterType == ClusterType.GroundStackOnEnd) SetGroundStackOnEnd(bNew);
            else if (ArrayMdl.IsFlown) SetFlown(this, bNew, MappingVM, ArrayVM, VenueVM, ConfigVM, _bRedraw);
        }

        /// <summary>Asks for a file and writes the venue geometry into it (GCF syntax).</summary>
        public void ExportVenueToFile()
        {
            using (var dlg = new SaveFileDialog { Filter = "Venue geometry (*.gcf)|*.gcf|Text files (*.txt)|*.txt", FileName = "Venue" })
            {
                if (dlg.ShowDialog() != DialogResult.OK) return;
                new VenueFile(this).ExportVenueToFile(dlg.FileName);
            }
        }

        /// <summary>Asks for a file in GCF syntax and replaces the venue planes with it.</summary>
        public void ImportVenueFromFile()
        {
            using (var dlg = new OpenFileDialog { Filter = "Venue geometry (*.gcf)|*.gcf|Text files (*.txt)|*.txt|All files (*.*)|*.*" })
            {
                if (dlg.ShowDialog() != DialogResult.OK) return;
                new VenueFile(this).ImportVenueFromFile(dlg.FileName);
            }
        }

        /// <summary>Default venue of a ground stack: one audience floor in front of the stack.</summary>
        public void InitVenuePlanesGS() => SetDefaultFloor(2f, 0, 30f, 0, true);

        /// <summary>Default venue of ground subs on end: one long audience floor.</summary>
        public void InitVenuePlanesGSoE() => SetDefaultFloor(1f, 0, 40f, 0, true);
        #endregion

        #region Cluster types
        /// <summary>Switches to a flown array; with bNew the array restarts from its default angle.</summary>
        public void SetFlown(LAC lac, bool bNew, MappingVM mappingVM, ArrayVM arrayVM, VenueVM venueVM, ConfigVM configVM, bool bRedraw)
        {
            arrayVM.StackType = ClusterType.Flown;
            if (bNew)
            {
                lac.ArrayMdl.Angle = 0;
                arrayVM.SbSA1.Value = 180;
                lac.SetSuspPtsEnables(true);
                configVM.Init(lac.MappingMdl.GetCurrentSystemType());
            }
            lac.ArrangeCluster(bRedraw);
        }

        /// <summary>Switches to a ground-stacked array; with bNew it stands on the floor at the origin and its frame angle restarts at 0.</summary>
        public void SetGroundStack(bool bNew)
        {
            ArrayVM.StackType = ClusterType.GroundStack;
            if (bNew)
            {
                GSFrAng = 0;
                ArrayMdl.Angle = 0;
                ArrayMdl.HorDistBot = ArrayMdl.VerDistBot = 0;
                ArrayVM.SbSA1.Value = (int)GSMidValue;
                SetSuspPtsEnables(false);
            }
            ArrangeCluster(_bRedraw);
        }

        /// <summary>Switches to flown subwoofers: the subs hang level, so the array angle is 0.</summary>
        public void SetFlownSubs(bool bNew)
        {
            ArrayVM.StackType = ClusterType.FlownSubs;
            if (bNew) ArrayMdl.Angle = 0;
            ArrangeCluster(_bRedraw);
        }

        /// <summary>Switches to ground subs on end: containers of subs spaced along the floor; with bNew the array holds the containers' subs.</summary>
        public void SetGroundStackOnEnd(bool bNew)
        {
            ArrayVM.StackType = ClusterType.GroundStackOnEnd;
            if (bNew)
            {
                ArrayMdl.Angle = 0;
                NumBoxes = MappingGSoEMdl.nSubsNum * MappingGSoEMdl.numSubStacks;
                AddSubsControls(true);
                ArrayVM.BoxesFromOld(this);
            }
            ArrangeCluster(_bRedraw);
        }

        void ArrangeCluster(bool bRedraw)
        {
            bool rdr = _bRedraw;
            _bRedraw = false;
            FRcheck();
            BoxesInit();
            ConfigVM.CalcBoxes();
            ConfigVM.CalcRiggingValues();
            _bRedraw = rdr;
            if (bRedraw) RefreshCurrentPanel();
            DataChanged();
        }

        /// <summary>The angle of a ground stack's frame (from its accessory or the array), clamped to the frame's limits.</summary>
        public bool SetGSang(float ang)
        {
            if (ang < GSFrAngMin || ang > GSFrAngMax)
            {
                BaseMessageBox.Show($"The frame angle must be between {GSFrAngMin} and {GSFrAngMax}{strSymDeg}.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            GSFrAng = ang;
            ArrayMdl.Angle = ang;
            ArrayVM.SbSA1.Value = (int)(GSMidValue - GSFrAng);
            return true;
        }

        /// <summary>As SetGSang for the V25 frames, whose angle moves in 0.1 degree steps.</summary>
        public bool SetGSangV25(float ang) => SetGSang((float)Math.Round(ang, 1));

        /// <summary>Which end of the frame carries the stack: the pivot side follows the frame angle's sign.</summary>
        public void ChangePivotPoint(float frameAngle)
        {
            ConfigVM.bRevTopFrNo = frameAngle < 0;
            ConfigVM.CalcRiggingValues();
        }

        /// <summary>Pivot of a vertical array: the base plate if one is fitted, else the top frame's rear point.</summary>
        public void SetPivotPoint()
        {
            int basePlate = GetIndexOfBasePlate();
            ChangePivotPoint(basePlate > -1 ? ArrayMdl.Speakers[basePlate].Accessory.AngleValue : ArrayMdl.Angle);
        }

        /// <summary>Sets the frame (array) angle in degrees and lays the boxes out again.</summary>
        public void SetFrameAngle(float angle)
        {
            ArrayMdl.Angle = angle;
            ArrayVM.SbSA1.Value = (int)(ArrayMdl.Angle * 2) + 180;
            BoxesInit();
        }

        /// <summary>Index of the first box whose enabled accessory is a base (mapped to the bottom frame), or -1.</summary>
        public int GetIndexOfBasePlate()
        {
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                if (ArrayMdl.Speakers[i].Accessory.IsEnabled && ArrayVM.Speakers[i].AccessoryVM.IsMappedToBottomFrame) return i;
            }
            return -1;
        }

        /// <summary>After a change of ground-stack boxes the frame angle is kept within its limits.</summary>
        public void HandleGroundStackChange(int numBoxes)
        {
            if (numBoxes <= 0) return;
            GSFrAng = MathHelper.Clamp(GSFrAngMin, GSFrAng, GSFrAngMax);
            ArrayMdl.Angle = GSFrAng;
            ArrayVM.SbSA1.Value = (int)(GSMidValue - GSFrAng);
            CalcSA1();
            BoxesInit();
            ConfigVM.CalcBoxes();
            ConfigVM.CalcRiggingValues();
        }

        /// <summary>Suspension points can be chosen only for suspended arrays.</summary>
        public void SetSuspPtsEnables(bool enable)
        {
            ConfigVM.SuspensionPoints.Enabled = enable;
            ConfigVM.FrontAttachPoint.Enabled = enable && (ConfigVM.IsDualFrontBackSuspensionPoint() || ConfigVM.IsQuadSuspensionPoint());
            ConfigVM.RearAttachPoint.Enabled = ConfigVM.FrontAttachPoint.Enabled;
        }
        #endregion

        #region Boxes
        /// <summary>
        /// Lays the boxes out from the top of the array: box 0 aims at -Angle (degrees, positive
        /// down), each next box adds its splay angle and hangs from the front bottom corner of the
        /// box above. Sets each box's inclination, pointing angle and front corners (whose middle is
        /// XCenterPt, YCenterPt), then the centres of gravity. Nothing is marked changed.
        /// </summary>
        public void BoxesInit()
        {
            if (ArrayMdl.NumBoxes == 0) return;
            float incl = -ArrayMdl.Angle;
            float x = 0, y = 0;
            bool first = true;
            for (int i = ArrayMdl.IndexOfFirstBox; ArrayMdl.IsWithinBoundary(i); i += ArrayMdl.TraverseOneBox)
            {
                SpeakerModel box = ArrayMdl.Speakers[i];
                if (!first) incl += box.Accessory.IsEnabled ? box.Accessory.AngleValue : box.AngDeg;
                first = false;
                box.InclinationAngle = incl;
                box.ActualPointingAngle = incl * DegToRad;
                float h = RiggingSpeakerModel.BoxHeight(box, ConfigMdl.Data, ArrayMdl.HorizontalGSoEBoxes);
                box.XTopOfBox = x;
                box.YTopOfBox = y;
                box.XBotOfBox = x - h * (float)Math.Sin(box.ActualPointingAngle);
                box.YBotOfBox = y - h * (float)Math.Cos(box.ActualPointingAngle);
                x = box.XBotOfBox;
                y = box.YBotOfBox;
            }
            if (ArrayMdl.ClusterType == ClusterType.GSoE) LaySubContainers();
            ArrayMdl.CalcXGravityVals(ConfigMdl.Data);
            if (DoRecalc && _bRedraw) RefreshCurrentPanel();
        }

        /// <summary>
        /// Ground subs on end stand in one line on the floor, which the mapping graph shows from
        /// above: from the top of the array (0) down, box 0 first, container after container. The
        /// subs of a container stand side by side, or lie on one another at the container's place
        /// (horizontal boxes). Neighbouring containers are ContDistance apart, between their
        /// centres (SubSpacingCtoC) or between their facing sides.
        /// </summary>
        void LaySubContainers()
        {
            int n = Math.Max(1, MappingGSoEMdl.nSubsNum);
            bool horizontal = ArrayMdl.HorizontalGSoEBoxes;
            float top = 0, prevLength = 0;
            for (int first = 0; first < ArrayMdl.NumBoxes; first += n)
            {
                int end = Math.Min(ArrayMdl.NumBoxes, first + n);
                float length = 0;
                for (int i = first; i < end; i++)
                {
                    float h = RiggingSpeakerModel.BoxHeight(ArrayMdl.Speakers[i], ConfigMdl.Data, horizontal);
                    length = horizontal ? Math.Max(length, h) : length + h;
                }
                if (first > 0)
                    top -= MappingGSoEMdl.ContDistance + (MappingMdl.SubSpacingCtoC ? (prevLength - length) / 2 : prevLength);
                float y = top;
                for (int i = first; i < end; i++)
                {
                    SpeakerModel box = ArrayMdl.Speakers[i];
                    float h = RiggingSpeakerModel.BoxHeight(box, ConfigMdl.Data, horizontal);
                    box.XTopOfBox = box.XBotOfBox = 0;
                    box.YTopOfBox = y;
                    box.YBotOfBox = y - h;
                    if (!horizontal) y -= h;
                }
                prevLength = length;
            }
        }

        /// <summary>
        /// Ground subs on end laid out again after their boxes, orientation or kind of spacing
        /// changed: centred on the array's origin, their delays back at 0. Other arrays are left
        /// as they are.
        /// </summary>
        public void RelaySubContainers()
        {
            if (ArrayMdl.ClusterType != ClusterType.GSoE) return;
            BoxesInit();
            ConfigVM.CalcBoxes();
            MappingGSoEVM.SubwooferArrayLength.ConstructText(Form03);
            ArrayMdl.VerDistTop = -ArrayMdl.LastSpkY / 2;
            ResetDelays();
        }

        /// <summary>Sets a box's type in the model and its selection, keeping the previous type for a revert.</summary>
        public void SetBoxType(int n, BoxTypes bt, bool bRecalc)
        {
            dataTMprev[n] = ArrayMdl.Speakers[n].Type;
            ArrayMdl.Speakers[n].Type = bt;
            bool setAll = _bSetAll;
            _bSetAll = true;
            ArrayVM.Speakers[n].BoxType.Value = GetStrType(bt);
            _bSetAll = setAll;
            if (bRecalc)
            {
                BoxesInit();
                ConfigVM.CalcBoxes();
            }
        }

        /// <summary>Splay angle of box n from its pin for its type and the type above; shown in its angle box.</summary>
        public void SetAngle(int n, BoxTypes bt, BoxTypes btPrev, bool bUp)
        {
            ArrayMdl.SetModelAngle(n, bt, btPrev, bUp);
            float a = ArrayMdl.Speakers[n].AngDeg;
            ArrayVM.Speakers[n].BoxAngleString.Text = a.ToString(CultureInfo.CurrentCulture) + strSymDeg;
        }

        /// <summary>Offers each box below ind the types allowed under it.</summary>
        void SetDescendantBoxes(int ind)
        {
            for (int i = ind + 1; i < ArrayMdl.NumBoxes; i++) SetNewDescendantBox(i - 1);
        }

        /// <summary>
        /// Grows or shrinks the box lists from oldNum to newNum boxes: the boxes that leave or join
        /// the array lose their type, boxes that join take one the system offers and show their
        /// splay, and the cabinet list gets a row per box.
        /// </summary>
        public void TabInit(int oldNum, int newNum)
        {
            for (int i = Math.Min(oldNum, newNum); i < Math.Max(oldNum, newNum) && i < ArrayMdl.Speakers.Length; i++) ArrayMdl.Speakers[i].Type = BoxTypes.UNDEFINED;
            SetBoxTypeOptions(newNum > oldNum);
            for (int i = 0; i < newNum; i++) ConfigVM.SetBoxData(i, false, i == newNum - 1);
            for (int i = oldNum; i < newNum; i++) ArrayVM.Speakers[i].BoxAngleString.ConstructText(null);
            if (ArrayVM.CabinetList.Count != newNum) ArrayVM.BoxesFromOld(this);
            MappingVM.OnPropertyChanged("NumCabinets");
        }

        /// <summary>
        /// What the current system offers: the product line's systems for the kind of array
        /// (MappingVM.SpeakerTypes, the current one chosen), its boxes (MappingVM.strBoxTypes) and
        /// each box's list, the first box in walking order all of them and every next one the types
        /// that may follow the box before it. With newTypes a box whose type is not offered takes
        /// one (the first box the system's first full-range box, the others the first that may
        /// follow) and the array is laid out again; without, the boxes keep their types, as read
        /// from a file.
        /// </summary>
        public void SetBoxTypeOptions(bool newTypes)
        {
            SystemTypes system = MappingMdl.GetCurrentSystemType();
            MappingVM.SpeakerTypes.SetOptionsAndValueIfDifferent(system.GetDescription(), MappingModel.GetSystemDescriptions(ArrayMdl.ClusterType, MappingMdl.ProductType));
            // A new list clears the mapping panel's system choice, which its binding shows again
            // only when told, also when the system stays.
            MappingVM.SpeakerTypes.OnPropertyChanged("Value");
            var names = new List<string>();
            var types = new List<BoxTypes>();
            MappingModel.GetAllowableBoxesForSystemType(MappingMdl.ProductType, system, ref names, ref types);
            MappingVM.strBoxTypes = names.ToArray();
            // The lists change no box through the selection handlers.
            bool setAll = _bSetAll;
            _bSetAll = true;
            if (!newTypes || ArrayMdl.NumBoxes == 0 || types.Count == 0)
            {
                setBoxesFromFile();
                _bSetAll = setAll;
                return;
            }
            int first = ArrayMdl.IndexOfFirstBox;
            if (!types.Contains(ArrayMdl.FirstBox.Type))
                SetBoxType(first, types.Where(SpeakerModel.IsSpeakerBox).Concat(types).First(), false);
            ArrayVM.Speakers[first].SetOptionsAndIndexIfDifferent(0, types.IndexOf(ArrayMdl.FirstBox.Type), types.ToArray());
            for (int i = first; ArrayMdl.IsWithinBoundary(i + TraverseOneBox); i += TraverseOneBox) SetNewDescendantBox(i);
            _bSetAll = setAll;
            BoxesInit();
            ConfigVM.CalcBoxes();
        }

        /// <summary>Orientation and polarity of the boxes around the subs, before the boxes are laid out.</summary>
        public void FRcheck() => ArrayMdl.FRModelCheck();

        /// <summary>A box joins a group only if it has the type of the group's boxes (1-based numbers).</summary>
        bool isGroupChangeFeasible(int boxIndex, int groupIndex)
        {
            if (groupIndex < 0 || groupIndex >= ColGroups.Count) return false;
            var bt = ArrayMdl.Speakers[boxIndex].Type;
            return ColGroups[groupIndex].All(n => n < 1 || n > ArrayMdl.NumBoxes || ArrayMdl.Speakers[n - 1].Type == bt);
        }

        /// <summary>Drops empty groups and tells the box lists that the groups changed.</summary>
        public void RefreshGroups()
        {
            for (int g = ColGroups.Count - 1; g >= 0; g--)
                if (ColGroups[g].Count == 0) ColGroups.RemoveAt(g);
            for (int i = 0; i < bGrNum.Length; i++) bGrNum[i] = i < ColGroups.Count;
            if (_nGr >= ColGroups.Count) _nGr = -1;
            GroupsReset?.Invoke(this, EventArgs.Empty);
            ArrayVM.CabinetList.ToList().ForEach(c => c.RaiseAllProperties());
        }

        /// <summary>A frame-mapped accessory's angle text becomes the array's frame angle.</summary>
        public void SetFrameAngleString(string value)
        {
            ArrayVM.FrameAngleString.Value = value;
            SA1A_Leave(value);
        }

        /// <summary>Pin position of each box: the depth of its centre below the top of the array in metres ("-" past the last box).</summary>
        public static string[] GetPinPosStrings(ArrayModel arrayMdl, ConfigModel configMdl, ArrayVM arrayVM, IFormatProvider culture)
        {
            var pins = new string[Math.Max(arrayMdl.NumBoxes, arrayVM.Speakers.Length)];
            for (int i = 0; i < pins.Length; i++)
            {
                if (i >= arrayMdl.NumBoxes) { pins[i] = "-"; continue; }
                SpeakerModel s = arrayMdl.Speakers[i];
                pins[i] = Math.Abs(s.YCenterPt).ToString("F2", culture);
            }
            return pins;
        }

        /// <summary>The message after an invalid splay angle: the valid ones, in the user's decimal notation.</summary>
        public static string FormValidAngleMessage(string angles)
        {
            string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            return sep == "." ? angles : angles.Replace(", ", "; ").Replace(".", sep);
        }
        #endregion

        #region Frames
        public static string GetFrameName(FrameCtrlType frame) => Helper.GetDescription(frame);

        public static void GetFrameNames(ref List<string> options, FrameCtrlType[] frames)
        {
            if (options == null) options = new List<string>();
            options.AddRange(frames.Select(GetFrameName));
        }

        public FrameCtrlType GetFrameType(string frameName)
        {
            return frameName != null && ConfigVM.FrameDict.TryGetValue(frameName, out var frame) ? frame : FrameCtrlType.NoFrame;
        }

        public string GetFrameNameForRiggingType(Rigging rigging) => GetFrameName(ConfigVM.GetFrameForRiggingType(rigging));

        private void FrameTop_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!DoRecalc) return;
            DataChanged();
            ConfigMdl.RiggingTop = GetRiggingForTopFrame(GetFrameType(ConfigVM.ArrayFrameTop.Value));
            ConfigVM.TopFrame_Changed(MappingMdl.GetCurrentSystemType());
            RecalcRigging();
        }

        private void FrameBot_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!DoRecalc) return;
            DataChanged();
            ConfigMdl.RiggingBot = GetRiggingForFrame(ConfigVM.FrameBottom.Value);
            RecalcRigging();
        }

        private void ExtBar_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!DoRecalc || ConfigVM.ExtBarPos.Index < 0) return;
            DataChanged();
            ConfigMdl.ExtBarPos = ConfigVM.ExtBarPos.Index + 1;
            RecalcRigging();
        }

        void RecalcRigging()
        {
            BoxesInit();
            ConfigVM.CalcBoxes();
            ConfigVM.CalcRiggingValues();
            if (!_bRedraw) return;
            ConfigVM.panelTopFrame.Refresh();
            ConfigVM.panelTextC.Refresh();
        }
        #endregion

        #region Acoustic engine
        /// <summary>
        /// Hands the array to the native engine: the speaker block of SetSpData (count, then per
        /// box level at 1 m in 0.01 dB, aperture height and width in mm, delay in microseconds,
        /// sub flag), the EQ gains and phases, the DSP presets and the air. With _bRecalc the box
        /// layout is renewed first.
        /// </summary>
        public void DLLInit(bool _bRecalc)
        {
            if (SetSpData == null || SpData.IPValue == null) return;
            if (_bRecalc) BoxesInit();
            int n = Math.Min(ArrayMdl.NumBoxes, (SpData.IPValue.Length - 1) / 5);
            int[] v = SpData.IPValue;
            Array.Clear(v, 0, v.Length);
            v[0] = n;
            for (int i = 0; i < n; i++)
            {
                SpeakerModel box = ArrayMdl.Speakers[i];
                bool sub = SpeakerModel.IsSubBox(box.Type);
                float h = RiggingSpeakerModel.BoxHeight(box, ConfigMdl.Data, ArrayMdl.HorizontalGSoEBoxes);
                v[1 + 5 * i] = (int)Math.Round(((sub ? NominalSubSPL : NominalSPL) - box.Att) * 100);
                v[2 + 5 * i] = (int)Math.Round(h * 1000);
                v[3 + 5 * i] = 0;
                v[4 + 5 * i] = (int)Math.Round(box.Del * 1000);
                v[5 + 5 * i] = sub ? 1 : 0;
            }
            SetSpData(v);
            SetEQDataPh(GainEQ, PhaseEQ);
            SetDSP_dll();
            SetRoom();
            SetSpPosition0();
        }

        /// <summary>Air temperature and humidity, and the venue's surfaces (floor lines) that can shadow the boxes.</summary>
        public void SetRoom()
        {
            float humid = Convert.ToSingle(OptionsMdl.Humidity), temp = Convert.ToSingle(OptionsMdl.Temperature);
            SetRoomParams(ref humid, ref temp);
            var planes = Enumerable.Range(0, VenueMdl.NumPlanes).Where(i => !VenueMdl.VenuePlanes[i].IsVirtual && !VenueMdl.VenuePlanes[i].IsHidden).ToList();
            SetNumberOfPlanes(planes.Count);
            for (int j = 0; j < planes.Count; j++)
            {
                var p = VenueMdl.VenuePlanes[planes[j]];
                SetPlane(j, ArrayMdl.HorDistTop - p.P1F.X, p.P1F.Y - ArrayMdl.VerDistTop, ArrayMdl.HorDistTop - p.P2F.X, p.P2F.Y - ArrayMdl.VerDistTop);
            }
        }

        /// <summary>Box centres (relative to the top of the array) and aims, and the box corners, to the native engine.</summary>
        public void SetSpPosition0()
        {
            int n = ArrayMdl.NumBoxes;
            var X = new float[3 * Math.Max(n, 1)];
            var A = new float[Math.Max(n, 1)];
            var boxes = new SpeakerModel.Box[Math.Max(n, 1)];
            for (int i = 0; i < n; i++)
            {
                SpeakerModel s = ArrayMdl.Speakers[i];
                float xc = s.XCenterPt, yc = s.YCenterPt;
                X[3 * i + 1] = -xc;
                X[3 * i + 2] = yc;
                A[i] = s.InclinationAngle;
                boxes[i].Inclination_angle = s.InclinationAngle;
                boxes[i].Actual_pointing_angle = s.ActualPointingAngle;
                boxes[i].X_top_of_box = boxes[i].X_top_of_aperture = s.XTopOfBox;
                boxes[i].Y_top_of_box = boxes[i].Y_top_of_aperture = s.YTopOfBox;
                boxes[i].X_bottom_of_box = boxes[i].X_bottom_of_aperture = s.XBotOfBox;
                boxes[i].Y_bottom_of_box = boxes[i].Y_bottom_of_aperture = s.YBotOfBox;
                boxes[i].X_center_point = xc;
                boxes[i].Y_center_point = yc;
            }
            SetSpPosition(X, A);
            SetBoxesCoords(boxes);
        }

        /// <summary>A seat of the venue (user-independent metres) in the engine's frame.</summary>
        float[] SeatOf(float x, float y) => new[] { 0f, ArrayMdl.HorDistTop - x, y - ArrayMdl.VerDistTop };

        /// <summary>
        /// Restarts the acoustic prediction after a change. A hard restart hands the whole array to
        /// the engine again and drops the computed maps; then the showing mapping graph is
        /// computed again and the probes' responses follow.
        /// </summary>
        public void AcousticRestart(bool _hardRolloff = true)
        {
            if (!bRestartAcoust || SetSpData == null || ArrayMdl.NumBoxes == 0) return;
            if (MappingVM.BgWorkerSPL.IsBusy)
            {
                MappingVM.RestartWorker = false;
                MappingVM.BgWorkerSPL.CancelAsync();
            }
            if (_hardRolloff)
            {
                DLLInit(false);
                MappingVM.ClearIsoSPLFlags(false);
            }
            if (PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping)
            {
                if (MappingVM.InSPLMode) MappingVM.ColMapCalc(_hardRolloff);
                else MappingVM.MappingPanel.PanelRoom.Refresh();
            }
            CalcFR();
            FrRespUpdate();
        }

        /// <summary>After an EQ edit only the gains and phases change: they go to the engine, then the prediction restarts.</summary>
        public void AcousticRestartGEQ()
        {
            if (SetEQDataPh == null) return;
            SetEQDataPh(GainEQ, PhaseEQ);
            AcousticRestart(false);
        }

        /// <summary>Responses of the enabled probes (row 8: their energy average) into _levFR.</summary>
        public void CalcFR()
        {
            if (GetCompFR == null || ArrayMdl.NumBoxes == 0) return;
            DLLInit(false);
            var sum = new double[FREQUENCY_SIZE];
            int count = 0;
            for (int i = 0; i < 8; i++)
            {
                var probe = VenueMdl.FreqProbes[i];
                if (!probe.enabled || probe.plane < 0 || probe.plane >= VenueMdl.NumPlanes) continue;
                var plane = VenueVM.PlaneList[probe.plane];
                SetSeatPosition(SeatOf(plane.P1L.X + probe.pos.X, plane.P1L.Y + probe.pos.Y));
                if (GetCompFR(3, _lev, _pha, out float arrival) == 0) continue;
                for (int k = 0; k < FREQUENCY_SIZE; k++)
                {
                    _levFR[i, k] = _lev[k];
                    sum[k] += Math.Pow(10, _lev[k] / 10.0);
                }
                count++;
            }
            for (int k = 0; k < FREQUENCY_SIZE; k++)
                _levFR[8, k] = count == 0 ? 0 : (float)(10 * Math.Log10(sum[k] / count));
        }

        /// <summary>Levels around the array centre, one per degree, at iFr0 (or averaged over all bands) into SPL_PP.</summary>
        public void PolarCalc()
        {
            if (GetCompFR1 == null || ArrayMdl.NumBoxes == 0) return;
            DLLInit(false);
            var last = ArrayMdl.Speakers[ArrayMdl.NumBoxes - 1];
            float cx = ArrayMdl.HorDistTop + last.XBotOfBox / 2, cy = ArrayMdl.VerDistTop + last.YBotOfBox / 2;
            int lo = bFreqAver ? 0 : iFr0, hi = bFreqAver ? FREQUENCY_SIZE - 1 : iFr0;
            for (int deg = 0; deg < SPL_PP.Length; deg++)
            {
                double a = deg * Math.PI / 180;
                SetSeatPosition(SeatOf(cx + PolarRadius * (float)Math.Cos(a), cy - PolarRadius * (float)Math.Sin(a)));
                SPL_PP[deg] = GetCompFR1(3, iFr0, lo, hi, out float level, out float phase, out float arrival) == 0 ? 0 : level;
            }
        }

        /// <summary>Creates the frequency-response graph of the probes once and lets the mapping set up its curves.</summary>
        public void InitFrRespGraph()
        {
            if (FrRespGraph == null || FrRespGraph.IsDisposed)
            {
                FrRespGraph = new FrRespControl(VenueMdl) { levFR = _levFR, Fmin = 20, Fmax = 20000, RunningLAC3 = RunningLAC3 };
            }
            SetupFRGraph?.Invoke(this, EventArgs.Empty);
            FrRespUpdate();
        }

        /// <summary>Shows the probes' current responses: the graph rescales and redraws.</summary>
        public void FrRespUpdate()
        {
            if (FrRespGraph != null && !FrRespGraph.IsDisposed)
            {
                FrRespGraph.levFR = _levFR;
                FrRespGraph.showProbeAvg = VenueMdl.ShowProbeAvg;
                FrRespGraph.PmaxFR = 0;
                FrRespGraph.panFRtxt.Refresh();
                FrRespGraph.panFR.Refresh();
            }
            UpdateFrRespGraph?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Leaves the computed map: the graph shows the room again until the user starts a new calculation.</summary>
        public void ResetGraphToMappingOffState()
        {
            if (MappingVM.BgWorkerSPL.IsBusy)
            {
                MappingVM.RestartWorker = false;
                MappingVM.BgWorkerSPL.CancelAsync();
            }
            MappingVM.ClearIsoSPLFlags(false);
            MappingVM.bSPLdraw = false;
            MappingVM.MappingPanel.GLwin.Visible = false;
            MappingVM.MappingPanel.PanelRoom.Visible = true;
            MappingVM.MappingPanel.PanelRoom.Refresh();
        }
        #endregion

        #region Drawing
        void RefreshCurrentPanel()
        {
            if (PanelVM.CurPanelMode == PanelVM.PanelModes.Venue) VenueVM.panelRoomV.Refresh();
            else if (PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping) MappingVM.MappingPanel.PanelRoom.Refresh();
            else if (PanelVM.CurPanelMode == PanelVM.PanelModes.Config) ConfigVM.panelConfig.Refresh();
        }

        /// <summary>Grid lines of the venue or mapping graph, every grid step from the graph's lower left corner.</summary>
        public void DrawGrid(Graphics gr, bool isVenue)
        {
            PanelScale ps = isVenue ? VenueVM.PanelScale : MappingVM.PanelScale;
            Control room = isVenue ? VenueVM.panelRoomV : MappingVM.MappingPanel.PanelRoom;
            if (ps.Xint <= 0 || ps.Yint <= 0 || ps.GridSizeX <= 0 || ps.GridSizeY <= 0) return;
            using (var pen = new Pen(ColorUtility.Instance.GetDrawingColor("GraphGridLineColor"), 1))
            {
                float x0 = (float)Math.Ceiling(ps.GraphMinX / ps.GridSizeX) * ps.GridSizeX;
                for (float gx = x0; gx <= ps.GraphMaxX; gx += ps.GridSizeX)
                {
                    float x = (gx - ps.GraphMinX) * ps.Xint;
                    gr.DrawLine(pen, x, 0, x, room.Height);
                }
                float y0 = (float)Math.Ceiling(ps.GraphMinY / ps.GridSizeY) * ps.GridSizeY;
                for (float gy = y0; gy <= ps.GraphMaxY; gy += ps.GridSizeY)
                {
                    float y = room.Height - (gy - ps.GraphMinY) * ps.Yint;
                    gr.DrawLine(pen, 0, y, room.Width, y);
                }
            }
        }

        /// <summary>The boxes as quadrilaterals from their front corners back by their depth, in the graph's scale.</summary>
        public void DrawBoxes(Graphics gr, bool isVenue, Color color, int panelHeight, float xmin, float ymin)
        {
            PanelScale ps = isVenue ? VenueVM.PanelScale : MappingVM.PanelScale;
            float cf = UnitsCF;
            PointF P(float x, float y) => new PointF((ArrayMdl.HorDistTop + x) * cf * ps.Xint - xmin * ps.Xint, panelHeight - ((ArrayMdl.VerDistTop + y) * cf - ymin) * ps.Yint);
            using (var pen = new Pen(color, 1))
            {
                for (int i = 0; i < ArrayMdl.NumBoxes; i++)
                {
                    SpeakerModel s = ArrayMdl.Speakers[i];
                    float d = RiggingSpeakerModel.BoxDepth(s, ConfigMdl.Data);
                    float c = (float)Math.Cos(s.ActualPointingAngle) * d, sn = (float)Math.Sin(s.ActualPointingAngle) * d;
                    gr.DrawPolygon(pen, new[] { P(s.XTopOfBox, s.YTopOfBox), P(s.XBotOfBox, s.YBotOfBox), P(s.XBotOfBox - c, s.YBotOfBox + sn), P(s.XTopOfBox - c, s.YTopOfBox + sn) });
                }
            }
        }

        /// <summary>Writes the configuration's error text into the top left corner of the copied graph.</summary>
        void ShowErrors(Graphics gr)
        {
            if (!bBoxError && string.IsNullOrEmpty(ErrMessage)) return;
            using (var f = new Font("Arial", 8, FontStyle.Bold))
            {
                gr.DrawString(string.IsNullOrEmpty(ErrMessage) ? "Invalid array configuration" : ErrMessage, f, Brushes.Red, 2, 2);
            }
        }

        /// <summary>Venue zoom, kept between 1 and 95 as the mouse wheel steps it.</summary>
        public void SetVZoom(float zoom)
        {
            VenueVM.ZoomWinVenue = MathHelper.Clamp(1f, zoom, 95f);
            VenueVM.OnPropertyChanged("ZoomWinVenue");
        }

        /// <summary>
        /// Dragging with the left button: the array top, the range finder, or the probe position
        /// follow the (snapped) pointer; positions are stored in metres.
        /// </summary>
        void HandleLeftButtonMove(int nType, float nX1, float nY1, float snapX1, float snapY1)
        {
            mXw0 = nX1;
            mYw0 = nY1;
            if (_bBoxes && !MappingVM.LockArray)
            {
                ArrayMdl.HorDistTop = snapX1 / UnitsCF;
                ArrayMdl.VerDistTop = snapY1 / UnitsCF;
                DataChanged();
                CheckForPanFRTextRefresh();
            }
            else if (bSLock)
            {
                VenueMdl.RangeFinderPt.X = snapX1 / UnitsCF;
                VenueMdl.RangeFinderPt.Y = snapY1 / UnitsCF;
            }
            RefreshPanel(nType);
        }
        #endregion
    }
}
