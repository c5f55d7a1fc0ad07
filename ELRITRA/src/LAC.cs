/*
 * Builds and starts the main LAC form. The constructor creates the array, mapping, venue, config
 * and ground-subwoofer models and their view models, and hooks their selection, leave and scroll
 * events to handlers on this form. It also sets default colors, allocates the per-box filter and
 * EQ arrays, and resets them. LACinit must succeed at DllLoad before options are read and the
 * project is initialized. LAC_Load then measures DPI and the initial panel geometry, and opens
 * either the project named on the command line or a default one. The remaining handlers keep
 * ground-subwoofer type choices consistent inside each stack and parse distance text boxes.
 * _bSetAll is set while combo boxes are changed from code so that SubsArr_SelectedIndexChanged
 * ignores those changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using ELRITRA.SGF;

namespace ELRITRA
{
    public partial class LAC : Form, IFileManager, IClipboardManager, LACModel.IErrMessage, INotifyPropertyChanged
    {
        LACModel.OptionsModel js = new LACModel.OptionsModel();
        /// <summary>
        /// Stays IntPtr.Zero until a library is loaded; LACinit puts it back to zero when DllLoad
        /// fails.
        /// </summary>
        private IntPtr hDll = IntPtr.Zero;

        #region Prog init
        /// <summary>
        /// If any step inside the try block throws, the constructor shows an error box and returns
        /// early. The iso, line and plane colors, the graph type and sgfOperations are then left
        /// unassigned.
        /// </summary>
        public LAC(string opensBy, bool isRunningLAC3 = false, IInvocationHandler invocationHandler = null)
        {
            // A null handler argument is replaced by a new PostponeInvocation, so
            // _delayedInvocationHandler is never null after construction.
            _delayedInvocationHandler = invocationHandler ?? new PostponeInvocation();

            MappingMdl = new LACModel.MappingModel();
            LACModel.SystemTypes initSysType;
            // The system type is set only when a default is allowed for the default cluster type
            // and PRX900; otherwise MappingMdl keeps the type it was created with.
            if (LACModel.MappingModel.GetAllowableDefaultSystemType(LACModel.ArrayModel.DEFAULT_CLUSTERTYPE, LACModel.ProductType.PRX900, out initSysType))
            {
                MappingMdl.SetCurrentSystemType(initSysType);
            }

            ArrayMdl = new LACModel.ArrayModel(LACModel.ArrayModel.DEFAULT_CLUSTERTYPE);
            FileIO = new LACModel.FileIO(ArrayMdl.ClusterType);
            PanelVM = new PanelVM(this);
            RunningLAC3 = isRunningLAC3;
            FileName = "";
            LAC_OpensBy = opensBy;
            InitializeComponent();
            // A change to Units raises notifications for the unit-dependent properties UnitsFeet,
            // UnitsCF, WtConv and the config LengthSym, so bound views reread them.
            OptionsMdl.PropertyChanged += delegate(object o, PropertyChangedEventArgs e)
                {
                    if (e.PropertyName == "Units")
                    {
                        OnPropertyChanged("UnitsFeet");
                        OnPropertyChanged("UnitsCF");
                        OnPropertyChanged("WtConv");
                        ConfigVM.OnPropertyChanged("LengthSym");
                    }
                };

            ArrayVM = new ArrayVM(ArrayMdl, OptionsMdl, this);
            ArrayVM.SbSA1.Value = 180;
            ArrayVM.SbSA1.Scroll = SA1_Scroll;

            VenueMdl = new LACModel.VenueModel();
            VenueVM = new VenueVM(VenueMdl, this);

            ConfigMdl = new LACModel.ConfigModel(ArrayMdl, this);
            ConfigVM = new ConfigVM(this, ConfigMdl, ArrayMdl, OptionsMdl);
            // Each ConfigVM selector reports index or value changes to the matching handler on
            // this form.
            ConfigVM.SuspensionPoints.IndexChanged += SuspensionPoints_SelectedIndexChanged;
            ConfigVM.FrameOrientation.ValueChanged += FrameOrientation_SelectionChanged;
            ConfigVM.FrontAttachPoint.IndexChanged += FrontPoint_SelectedIndexChanged;
            ConfigVM.RearAttachPoint.IndexChanged += RearPoint_SelectedIndexChanged;
            ConfigVM.ArrayFrameTop.IndexChanged += FrameTop_SelectedIndexChanged;
            ConfigVM.FrameBottom.IndexChanged += FrameBot_SelectedIndexChanged;
            ConfigVM.ExtBarPos.IndexChanged += ExtBar_SelectedIndexChanged;
            ConfigVM.ExtBarLoc.IndexChanged += ExtBarLoc_SelectedIndexChanged;
            ConfigVM.CableWeight.Leave = CableWeight_Leave;
            ConfigVM.CableWeight.Scroll = CW_Scroll;

            MappingGSoEMdl = new MappingGSoEModel(ArrayMdl);
            MappingGSoEVM = new MappingGSoEVM(MappingGSoEMdl, ArrayMdl, OptionsMdl);
            MappingGSoEVM.CalcMethod.IndexChanged += CalcMethod_SelectedIndexChanged;
            MappingGSoEVM.Frequency.IndexChanged += Freq_SelectedIndexChanged;
            MappingGSoEVM.CoverageAngle.Leave = CovAngle_Leave;
            MappingGSoEVM.Spacing.Leave = Spacing_Leave;
            MappingGSoEVM.SubwooferArrayLength.Leave = SubwooferArrayLength_Leave;

            MappingVM = new MappingVM(MappingMdl, this);

            // Fills all eight entries of ClrLines (indices 0–7) with fixed RGB colors.
            ClrLines[0] = LACUtilities.ColorUtility.Instance.GetDrawingColor(0, 0, 255);
            ClrLines[1] = LACUtilities.ColorUtility.Instance.GetDrawingColor(255, 0, 0);
            ClrLines[2] = LACUtilities.ColorUtility.Instance.GetDrawingColor(0, 255, 0);
            ClrLines[3] = LACUtilities.ColorUtility.Instance.GetDrawingColor(255, 255, 0);
            ClrLines[4] = LACUtilities.ColorUtility.Instance.GetDrawingColor(255, 0, 255);
            ClrLines[5] = LACUtilities.ColorUtility.Instance.GetDrawingColor(0, 255, 255);
            ClrLines[6] = LACUtilities.ColorUtility.Instance.GetDrawingColor(255, 128, 0);
            ClrLines[7] = LACUtilities.ColorUtility.Instance.GetDrawingColor(0, 128, 0);
            try
            {
                SpData = new SpeakerData();
                // Every box starts with preset number -1.
                nPresetNum = new int[LACModel.ArrayModel.MaxBoxes];
                for (int nb = 0; nb < LACModel.ArrayModel.MaxBoxes; nb++) nPresetNum[nb] = -1;
                // This instance belongs to the form, stays out of the taskbar and reports curve,
                // graph, mouse and close events. eqgraphCalc, created below with the same
                // arguments, has no handlers attached.
                eqgraph = new EQGraphControl.EQGraphControl(5, true, RunningLAC3) { Owner = this, ShowInTaskbar = false, MinimizeBox = false };
                eqgraph.CurveChanged += MappingVM.Eqgraph_CurveChanged;
                eqgraph.UpdateGraph += Eqgraph_UpdateGraph;
                eqgraph.LMouseDown += Eqgraph_MouseDown;
                eqgraph.CloseOK += Eqgraph_CloseOK;
                eqgraph.CloseCancel += Eqgraph_CloseCancel;
                eqgraphCalc = new EQGraphControl.EQGraphControl(5, true, RunningLAC3);

                // Each box has eight filter slots; GainEQ and PhaseEQ hold one value per box per
                // frequency point.
                Flts = new LACUtilities.filter[LACModel.ArrayModel.MaxBoxes, 8];
                Flts0 = new LACUtilities.filter[LACModel.ArrayModel.MaxBoxes, 8];
                GainEQ = new float[LACModel.ArrayModel.MaxBoxes, FREQUENCY_SIZE];
                PhaseEQ = new float[LACModel.ArrayModel.MaxBoxes, FREQUENCY_SIZE];
                // FiltersInit writes into Flts, GainEQ and PhaseEQ, so it must come after they are
                // allocated.
                FiltersInit();
                bEnableAllBtn = new bool[LACModel.ArrayModel.MaxBoxes];
                bEnableAllBtn0 = new bool[LACModel.ArrayModel.MaxBoxes];
                // Entries 0 through 23 start true; bEnableAllBtn0 is left all false.
                for (int na = 0; na < 24; na++) bEnableAllBtn[na] = true;
            }
            catch (Exception e)
            {
                LACUtilities.BaseMessageBox.Show("Error init data. Reason: " + e.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            #region ini
            // All three iso entries start as the same dark blue (0,0,127), which is also the
            // list-plane color set below.
            nIsoR[0] = 0; nIsoG[0] = 0; nIsoB[0] = 127;
            nIsoR[1] = 0; nIsoG[1] = 0; nIsoB[1] = 127;
            nIsoR[2] = 0; nIsoG[2] = 0; nIsoB[2] = 127;
            _bBoxes = false; bBoxesBot = false; 
            // The four line colors start as red, black, green and blue.
            nLineR[0] = 255; nLineG[0] = 0; nLineB[0] = 0;
            nLineR[1] = 0; nLineG[1] = 0; nLineB[1] = 0;
            nLineR[2] = 0; nLineG[2] = 128; nLineB[2] = 0;
            nLineR[3] = 0; nLineG[3] = 0; nLineB[3] = 255;
            panRoomR = 206; panRoomG = 255; panRoomB = 206;
            ListPlaneR = 0; ListPlaneG = 0; ListPlaneB = 127;
            // Built from the ListPlane components, so it must follow their assignment on the line
            // above.
            ClrPldef = LACUtilities.ColorUtility.Instance.GetDrawingColor(ListPlaneR, ListPlaneG, ListPlaneB); 
            #endregion
            MappingVM.MappingGraphType = LACModel.MappingModel.GraphType.SPL_PLOT;
            sgfOperations = new SGFOperations(new SGFProvider(this));
        }
        ~LAC()
        {
        }
        /// <summary>
        /// Initialize all filters.
        /// </summary>
        public void FiltersInit()
        {
            // For every box, resets all eight filter slots to their defaults and zeroes that box's
            // gain and phase EQ curves.
            for (int n = 0; n < LACModel.ArrayModel.MaxBoxes; n++)
            {
                // init hi/lo-pass filters
                InitBoxFilters(n);
                for (int k = 0; k < FREQUENCY_SIZE; k++)
                {
                    GainEQ[n, k] = 0;
                    PhaseEQ[n, k] = 0;
                }
            }
        }
        /// <summary>
        /// Initialize filters
        /// boxIndex             : index of box to use when initializing filters
        /// </summary>    
        public void SetInitFilters(int boxIndex)
        {
            // Slots 0 and 3 are taken from box 0's entries, and the other six slots are reset to
            // defaults. Calling this with boxIndex 0 assigns those two slots to themselves.
            for (int i = 0; i < 8; i++)
            {
                if (i == 0 || i == 3)
                {
                    Flts[boxIndex, i] = Flts[0, i];
                }
                else
                {
                    // The last argument is true only when the current product type is AL155.
                    LACUtilities.FilterUtility.ResetToDefault(i, ref Flts[boxIndex, i], MappingMdl.ProductType == LACModel.ProductType.AL155);
                }
            }
        }
        /// <summary>
        /// Resets one box's filters and EQ curves. When the EQ window exists and is not disposed,
        /// it also pushes slots 0–4 of that box to its controls; slots 5–7 are not sent.
        /// </summary>
        public void FiltersInitInd(int nF)
        {
            InitBoxFilters(nF);
            if ((eqgraph != null) && !eqgraph.IsDisposed)
            {
                for (int i = 0; i < 5; i++)
                {
                    eqgraph.updateControls(i, Flts[nF, i]);
                }
            }
            for (int k = 0; k < FREQUENCY_SIZE; k++)
            {
                GainEQ[nF, k] = 0;
                PhaseEQ[nF, k] = 0;
            }
        }
        /// <summary>
        /// Resets all eight filter slots of one box; callers clear the EQ curves themselves.
        /// </summary>
        void InitBoxFilters(int boxIndex)
        {
            for (int i = 0; i < 8; i++)
            {
                LACUtilities.FilterUtility.ResetToDefault(i, ref Flts[boxIndex, i], MappingMdl.ProductType == LACModel.ProductType.AL155);
            }
        }
                
        /// <summary>
        /// Returns false and closes the form when DllLoad fails. Otherwise it forces the default
        /// cluster type, reads the saved options, runs ProjectInit(true) and applies the theme, in
        /// that order.
        /// </summary>
        public bool LACinit()
        {
            if (!DllLoad())
            {
                hDll = IntPtr.Zero;
                Close();
                return false;
            }
            LAC_OpensBy = "LAC";
            ArrayMdl.ClusterType = LACModel.ArrayModel.DEFAULT_CLUSTERTYPE;
            OptionsModelLogic.ReadProperties(OptionsMdl);
            ProjectInit(true);
            ApplicationThemeSettings.Instance.ApplyTheme(this);
            return true;
        }

        public void LAC_Load(object sender, EventArgs e)
        {
            LAC_Load(true);
        }

        /// <summary>
        /// BusyOp is true while attach points and suspension enables are set up. dpiScale is 96
        /// divided by the screen DPI; at 144 DPI it is about 0.667, which places GLwin at x = 25 /
        /// 0.667 ≈ 37.
        /// </summary>
        public void LAC_Load(bool useCommandLineArguments)
        {
            BusyOp = true;
            using (Graphics graphics = this.CreateGraphics())
            {
                dpiScale = 96.0f / graphics.DpiX;
            }
            if (LACdataReady)
            {
                // When data is ready, the front attach point starts at index 0 and the rear at
                // index 9.
                ConfigVM.FrontAttachPoint.Index = 0;
                ConfigVM.RearAttachPoint.Index = 9;
            }
            string[] asCmdLn = Environment.GetCommandLineArgs();
            // Suspension-point controls are disabled unless the cluster is a linear array or
            // T_ARRAY5_INCLINED.
            if (ArrayMdl.ClusterType != LACModel.ClusterType.T_LINEARARRAY && ArrayMdl.ClusterType != LACModel.ClusterType.T_ARRAY5_INCLINED)
            {
                SetSuspPtsEnables(false);
            }
            BusyOp = false;
            // Stores the room panel's width-to-height ratio and its right and bottom margins from
            // the first layout. A 600×400 panel, for example, gives fRatio 1.5.
            fRatio = (float)VenueVM.panelRoomV.Width / VenueVM.panelRoomV.Height;
            nRightMargin0 = VenueVM.panelTextV.Width - VenueVM.panelRoomV.Right;
            nBottomMargin0 = VenueVM.panelTextV.Height - VenueVM.panelRoomV.Bottom;
            MappingVM.MappingPanel.GLwin.Location = new System.Drawing.Point((int)(25.0f / dpiScale), 14);

            //Check for a command line arguments
            if (useCommandLineArguments && asCmdLn.Length > 1)
            {
                // Element 0 of GetCommandLineArgs is the program path, so only the first real
                // argument is opened as a project.
                OpenProject(asCmdLn[1], true);
            }
            else
            {
                InitDefaultProject();
            }
        }
        /// <summary>
        /// Does nothing when newCount is not greater than oldCount. Otherwise it resets one box per
        /// new slot, starting at toCreateCount-1 for T_SEVENLINE or at NumBoxes for other clusters,
        /// and steps by TraverseOneBox each time.
        /// </summary>
        public void AddBoxesControls(int oldCount, int newCount)
        {
            int toCreateCount = newCount - oldCount;
            if (toCreateCount > 0)
            {
                int newBoxNdx = ArrayMdl.ClusterType == LACModel.ClusterType.T_SEVENLINE ? (toCreateCount - 1) : ArrayMdl.NumBoxes;
                for (; toCreateCount > 0; toCreateCount--)
                {
                    ResetBoxSelectionsToMainTypes(newBoxNdx);
                    newBoxNdx += TraverseOneBox;
                }
            }
        }
        /// <summary>
        /// In a linear array, box 0's angle text is reset to "0". For every box, it then calls
        /// SetNewDescendantBox with the box index minus TraverseOneBox.
        /// </summary>
        public void ResetBoxSelectionsToMainTypes(int box)
        {
            bool bXL2_or_nonXL8_nonSeven = false;
            LACModel.BoxTypes parentBoxType = (box == 0) ? LACModel.BoxTypes.UNDEFINED : ArrayMdl.Speakers[box - 1].Type;
            if (box == 0 && ArrayMdl.ClusterType == LACModel.ClusterType.T_LINEARARRAY)
                ArrayVM.Speakers[0].BoxAngleString.Text = "0";
            if (box > 0) bXL2_or_nonXL8_nonSeven = (parentBoxType == LACModel.BoxTypes.XL8);
            int nIndex = MappingVM.strBoxTypes.Length;
            if (bXL2_or_nonXL8_nonSeven) nIndex--;
            SetNewDescendantBox(box - TraverseOneBox);
        }
        /// <summary>
        /// Returns at once when there are no sub stacks. With bInit false, it reloads the boxes
        /// from the file with _bSetAll set and refreshes ground-sub delays up to the first
        /// UNDEFINED speaker. With bInit true, it rebuilds each stack's type combos.
        /// </summary>
        void AddSubsControls(bool bInit = true)
        {
            if (MappingGSoEMdl.numSubStacks <= 0) return;
            X1_arraySubM = 20;
            X2_arraySubM = X1_arraySubM + 118;
            X3_arraySubM = X2_arraySubM + 35;
            // _bSetAll is false on the bInit path and true on the reload path.
            _bSetAll = !bInit;
            if (!bInit)
            {
                _bSetAll = true;
                setBoxesFromFile();
                _bSetAll = false;
                foreach (var s in ArrayVM.Speakers)
                {
                    if (s._model.Type == LACModel.BoxTypes.UNDEFINED) break;
                    s.RefreshGroundSubDelay();
                }
                return;
            }
            for (int ind3 = 0; ind3 < MappingGSoEMdl.numSubStacks; ind3++)
            {
                // Stacks are contiguous runs of nSubsNum speakers; with nSubsNum 3, stack 2 covers
                // speakers 6, 7 and 8.
                int ind1 = MappingGSoEMdl.nSubsNum * ind3;
                for (int k = 0; k < MappingGSoEMdl.nSubsNum; k++)
                {
                    ArrayVM.Speakers[ind1 + k].RefreshGroundSubDelay();
                }
                ArrayVM.Speakers[ind1].cbSubsArr.SetOptions(LACModel.MappingModel.strBoxTypesSub.ToArray());
                // Raised only when UpdatedComboBox has subscribers.
                UpdatedComboBox?.Invoke(ArrayVM.Speakers[ind1].cbSubsArr, new System.EventArgs());
                bool[] orient = new bool[MappingGSoEMdl.nSubsNum];
                for (int k = 0; k < MappingGSoEMdl.nSubsNum; k++)
                {
                    int ind = ind1 + k;
                    orient[k] = ArrayMdl.Speakers[ind].Orientation;
                }
                ArrayVM.Speakers[ind1].cbSubsArr.Index = ArrayVM.Speakers[ind1].cbSubsArr.IndexOf(GetStrType(ArrayMdl.Speakers[ind1].Type));
                if (MappingGSoEMdl.nSubsNum > 1)
                {
                    for (int k = 1; k < MappingGSoEMdl.nSubsNum; k++)
                    {
                        // Later boxes in a stack whose Orientation is false have their combo set
                        // to index 1.
                        if (!orient[k]) ArrayVM.Speakers[ind1 + k].cbSubsArr.Index = 1;
                    }
                }
            }
        }
        /// <summary>
        /// Ignored while _bSetAll is set. The sender's combo position must lie in [0, NumBoxes).
        /// Its stack and slot come from division and remainder; with nSubsNum 4, speaker 9 is stack
        /// 2, slot 1.
        /// </summary>
        public void SubsArr_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_bSetAll) return;
            DataChanged();
            var cb = sender as LACUtilities.ItemSelectionVM;
            var arrString = cb.Value;
            if (arrString.Length <= 0) return;

            int ind = System.Array.FindIndex(ArrayVM.Speakers, c => c.cbSubsArr == cb);
            if (!LACUtilities.MathHelper.InRangeExcludingMax(0, ind, ArrayMdl.NumBoxes)) return;
            int ind1 = (int)(ind / MappingGSoEMdl.nSubsNum);
            int k = (int)(ind % MappingGSoEMdl.nSubsNum);
            bool bReset = false;
            LACModel.BoxTypes newSubType = GetBT(arrString);
            // Slot 0 sets the stack's type, which is stored in dataContSubs. Every other box in
            // the stack is then given the default follower type and its allowed options. Redraw is
            // held off during this and restored afterwards.
            if (k == 0)
            {
                bool rdr = _bRedraw;
                _bRedraw = false;
                // When the stack type really changes, delays are reset both here and again after
                // the recalculation below.
                if (dataContSubs[ind1] != newSubType)
                    ResetDelays();
                bReset = dataContSubs[ind1] != newSubType;
                dataContSubs[ind1] = newSubType;
                ArrayMdl.Speakers[ind].Type = newSubType;
                ConfigVM.SetBoxData(ind, false, true);
                LACModel.BoxTypes subBoxType = getDefaultBoxTypeForGivenFirstBoxInContainer(newSubType);
                List<string> strBt;
                getGroundSubwooferBoxOptions(subBoxType, out strBt);
                for (int j = 1; j < this.MappingGSoEMdl.nSubsNum; j++)
                {
                    ArrayMdl.Speakers[ind + j].Type = subBoxType;
                    // _bSetAll stays true while the combo is changed from code, so any re-entry of
                    // this handler from that combo returns immediately.
                    _bSetAll = true;
                    ArrayVM.Speakers[ind + j].cbSubsArr.SetOptionsAndValueIfDifferent(GetStrType(subBoxType), strBt.ToArray());
                    _bSetAll = false;
                    UpdatedComboBox?.Invoke(ArrayVM.Speakers[ind + j].cbSubsArr, new System.EventArgs());
                    ConfigVM.SetBoxData(ind + j, false, true);
                }
                _bRedraw = rdr;
            }
            else
            {
                // A slot other than 0 changes its own box type only while bSubsGoEinit is true.
                if (bSubsGoEinit)
                {
                    ArrayMdl.Speakers[ind].Type = newSubType;
                }
            }
            // DoRecalc is true only while the boxes, configuration and subwoofer-array length text
            // are recalculated.
            DoRecalc = true;
            BoxesInit();
            ConfigVM.CalcBoxes();
            MappingGSoEVM.SubwooferArrayLength.ConstructText(Form03);
            if (bReset) ResetDelays();
            DoRecalc = false;
            Switch2panelRoom();
            MappingVM.MappingPanel.PanelRoom.Refresh();
        }
        /// <summary>
        /// Maps the box-zero type to a system type for the current cluster and product, and fills
        /// boxNames with that system's allowed box names. The box-type list it also fills is
        /// discarded, and the return value is the lookup's result.
        /// </summary>
        bool getGroundSubwooferBoxOptions(LACModel.BoxTypes boxZeroType, out List<string>boxNames)
        {
            boxNames = new List<string>();
            List<LACModel.BoxTypes>boxTypes = new List<LACModel.BoxTypes>();
            LACModel.SystemTypes sysType = LACModel.MappingModel.GetSystemTypeForBoxZeroType(ArrayMdl.ClusterType, MappingMdl.ProductType, boxZeroType);
            return (LACModel.MappingModel.GetAllowableBoxesForSystemType(MappingMdl.ProductType, sysType, ref boxNames, ref boxTypes));
        }

        /// <summary>
        /// Enter commits the field in the same way as leaving it, and the key is marked handled.
        /// </summary>
        public void Dist_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                Dist_Leave(sender, new System.EventArgs());
                e.Handled = true;
            }
        }
        /// <summary>
        /// The two entries of nInd2 and the parsed value are passed to PlaneCoordsChanged; then the
        /// frequency-response text check and the text panel refresh run.
        /// </summary>
        public void DistTextBoxLeave(int[] nInd2, float d)
        {
            int n1 = nInd2[0];
            int n2 = nInd2[1];
            VenueVM.PlaneCoordsChanged(n1, n2, d);
            CheckForPanFRTextRefresh();
            VenueVM.panelTextV.Refresh();
        }
        /// <summary>
        /// Resolves to the one-argument overload below and discards its bool result.
        /// </summary>
        public void Dist_Leave(object sender, EventArgs a = null)
        {
            this.Dist_Leave(sender);
        }
        /// <summary>
        /// Strips one unit suffix before parsing. TrimEnd removes any trailing characters from the
        /// set, so "12.5 m" becomes "12.5" and "10'" becomes "10". Values outside ±1500, or text
        /// that fails to parse, show an error, refocus and select the box, and return false without
        /// applying anything.
        /// </summary>
        public bool Dist_Leave(object sender)
        {
            float d;

            System.Windows.Forms.TextBox codeForTextBox = (System.Windows.Forms.TextBox)sender;
            // The text box Tag must hold an int[] of two entries; it is kept in the nInd2 field.
            nInd2 = (int[])codeForTextBox.Tag;

            if (codeForTextBox.Text.Contains(strSymFt))
            {
                strBuf = codeForTextBox.Text.TrimEnd(strSymFt.ToCharArray());
            }
            else if (codeForTextBox.Text.Contains(strSymM.Trim(' ')))
            {
                strBuf = codeForTextBox.Text.TrimEnd(this.strSymM.ToCharArray());
            }
            else if (codeForTextBox.Text.Contains(strSymDeg))
            {
                strBuf = codeForTextBox.Text.TrimEnd(strSymDeg.ToCharArray());
            }
            else
            {
                strBuf = codeForTextBox.Text;
            }

            try
            {
                d = LACUtilities.Local.parseUIFloat(strBuf);

                if ((d > 1500) || (d < -1500))
                {
                    LACUtilities.BaseMessageBox.Show("Error! Please reenter value for distance.", "");
                    codeForTextBox.Focus();
                    codeForTextBox.SelectAll();
                    return false;
                }
            }
            catch (Exception)
            {
                LACUtilities.BaseMessageBox.Show("Error! Please reenter value for distance.", "");
                codeForTextBox.Focus();
                codeForTextBox.SelectAll();
                return false;
            }
            // The suffix put back is the length symbol in coordinate display or when the second
            // index is below 2; otherwise it is the degree symbol.
            if (VenueMdl.IsDisplayCoordinates)
            {
                codeForTextBox.Text = strBuf + ConfigVM.LengthSym;
            }
            else if (nInd2[1] < 2)
            {
                codeForTextBox.Text = strBuf + ConfigVM.LengthSym;
            }
            else
            {
                codeForTextBox.Text = strBuf + strSymDeg;
            }

            DistTextBoxLeave(nInd2, d);

            return true;
        }
        public void Dist_Enter(object sender, System.EventArgs e)
        {
            System.Windows.Forms.TextBox codeForTextBox = (System.Windows.Forms.TextBox)sender;
            codeForTextBox.SelectAll();
        }

        bool kb = true;
        /// <summary>
        /// Holds the last text that Dist_Leave stripped of its unit suffix.
        /// </summary>
        string strBuf = "";
        int NContMax = 12;
        /// <summary>
        /// Indexed by stack number in SubsArr_SelectedIndexChanged; it has 12 entries, the same as
        /// NContMax.
        /// </summary>
        public readonly LACModel.BoxTypes[] dataContSubs = new LACModel.BoxTypes[12];
        readonly LACModel.BoxTypes[] dataTMprev = new LACModel.BoxTypes[LACModel.ArrayModel.MaxBoxes];
        public Color[] ClrLines = new Color[8];
        bool bSetAllSubs = true;

        #endregion

        #region Options for new calculation

        private readonly bool[] _bOrientationPM = new bool[LACModel.ArrayModel.MaxBoxes];

        #region Graph for 3D plot EQ

        bool jz = true;

        #endregion
        #region graph FR

        public float dpiScale = 1.0f;

        int jx = 8;
        public int nDlgEq = -1;
        #endregion

        #endregion
        /// <summary>
        /// A seven-day span.
        /// </summary>
        readonly TimeSpan _interval7 = new TimeSpan(7, 0, 0, 0);
        public float HorShift = 0.5f;
        public float VerShift = 0.5f;
        readonly CultureInfo ci = new CultureInfo("en-US");
        /// <summary>
        /// Dist_Leave looks for these suffixes and removes them; for meters it checks the symbol
        /// without its leading space.
        /// </summary>
        public readonly string strSymFt = "'", strSymM = " m";

        #region Print

        // PRINT
        bool _bMessOnEnd = true;

        /// <summary>
        /// DateTime.MinValue means no activation time has been recorded yet.
        /// </summary>
        DateTime dtActivate = DateTime.MinValue;
        #endregion

        public int[] nIsoR = new int[3];
        public int[] nIsoG = new int[3];
        public int[] nIsoB = new int[3];

        public int[] nLineR = new int[4];
        public int[] nLineG = new int[4];
        public int[] nLineB = new int[4];

        #region CLrs
        public Color LegendLineColor = LACUtilities.ColorUtility.Instance.GetDrawingColor("BlackColor");
        public Brush LegendTextBrush = LACUtilities.ColorUtility.Instance.GetDrawingBrush("BlackColor");
        public Color LegendMarkerColor = LACUtilities.ColorUtility.Instance.GetDrawingColor("BlackColor");

        /// <summary>
        /// Frame pen components: fully opaque (alpha 255) light gray (192,192,192).
        /// </summary>
        public int framePenA = 255, framePenR = 192, framePenG = 192, framePenB = 192;
        #endregion

        public int ListPlaneB = 127;

        #region Rotate
        /// <summary>
        /// Ascending angle lists, each starting at 0: Angles5 has 17 values up to 12.5, Angles6 has
        /// 16 up to 10.5, Angles9 has 11 up to 10, and Angles10 has 4 up to 11.
        /// </summary>
        float[] Angles5 = { 0f, 1f, 2f, 3f, 4, 5f, 6f, 7.5f, 8f, 8.5f, 9f, 9.5f, 10f, 10.5f, 11f, 11.5f, 12.5f };
        float[] Angles6 = { 0f, 1f, 2f, 3f, 4, 5f, 5.5f, 6f, 6.5f, 7f, 7.5f, 8, 8.5f, 9f, 9.5f, 10.5f };
        float[] Angles9 = { 0f, 0.5f, 0.75f, 1f, 2f, 3f, 4, 5f, 7f, 9f, 10f };
        float[] Angles10 = { 0f, 3.5f, 7.5f, 11f };

        #endregion
        #region Infrequently changed variables

        /// <summary>
        /// Twelve frequencies from 20 to 300.
        /// </summary>
        private readonly int[] _nFreq = { 20, 31, 40, 50, 63, 80, 100, 125, 160, 200, 250, 300 };

        float _xmax = 3, _ymax = 3;

        string kc = "";
        public bool AutoZoom = true;
        string ke = "";
        string kf = "";

        #endregion

        public int iFr0 = 10;

        /// <summary>
        /// The 29 third-octave centre frequencies from 20 Hz to 16 kHz; _pha, Dat_dB, Dat_Ph, _lev
        /// and the rows of _levFR use the same 29-entry length.
        /// </summary>
        public readonly int[] _frequency = {
										   20,	31,	 40,  50,  63,	80,   100,	 125,  160,  200,  250,  315,  400,	 500,  630,	 800,	1000,	 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000, 12500, 16000
									   };

        public readonly float[] _pha = new float[29];
        /// <summary>
        /// Default response range is 60 to 100, a 40-unit span.
        /// </summary>
        public float PmaxFR = 100.0f, PminFR = 60.0f;
        public float[] Dat_dB = new float[29];
        public float[] Dat_Ph = new float[29];
        float fStep = 0.5f;
        float DelStep = 0.021f;
        /// <summary>
        /// Overwritten by Dist_Leave with the sending text box's Tag.
        /// </summary>
        int[] nInd2 = new int[2];
        public readonly float[] _lev = new float[29];
        public readonly float[] _lev4 = new float[4];
        public float[,] _levFR = new float[9, 29];


        #region Infrequently changed variables

        string Copyright = "";
        string Title = "";
        public string Message = "";
        #endregion

        #region Draw Line
        public int nNrem = -1;
        public int nNmove = -1;

        #endregion
        #region Groups
        /// <summary>
        /// Nested collections of ints; bGrNum holds 24 flags alongside them.
        /// </summary>
        public Collection<Collection<int>> ColGroups = new Collection<Collection<int>>();
        public bool[] bGrNum = new bool[24];
        public bool bRestartAcoust = true;

        #endregion

        bool ki = true;

        int _selectedRay = -1;
        public int _nSelFr = -1, _nGr = -1;

        bool _bCheckBoxes = true;

        /// <summary>
        /// Starts as UNDEFINED, the same value used for box 0's parent in
        /// ResetBoxSelectionsToMainTypes.
        /// </summary>
        private LACModel.BoxTypes OldSpk = LACModel.BoxTypes.UNDEFINED;

        #region Frames
        Color[] ClrPlanes = new Color[9];

        #endregion
        private int NumberOfPlanesGSoE = 4;
        bool bSubsGoEinit = true;
        public bool bShowWarning = true;

        public LACModel.ProjectModel ProjMdl { get; } = new LACModel.ProjectModel();

        Brush kk = LACUtilities.ColorUtility.Instance.GetDrawingBrush("BlackColor");

        public Printout PrOut { get; } = new Printout();

        public float[] SPL_PP = new float[360];

        LAC.TopFrameCoG kl = new LAC.TopFrameCoG();

        public LAC.SGFGuidCache sgfGuidCache = new LAC.SGFGuidCache();
    }
}
