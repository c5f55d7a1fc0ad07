/*
 * Part of the main form class: it moves a project between the form's models and the FileIO object,
 * and reads and writes venue plane text files. ProcessFileData runs after a project has been read
 * into FileIO: it recalculates angles, boxes, EQ curves and rigging in a fixed order, then
 * refreshes whichever panel is showing and raises the form's reset events. SaveProject works the
 * other way, copying model and view-model state into FileIO before asking FileIO to write it.
 * ReadGCF and SaveGCF handle a keyworded corner-and-plane text format, and SaveUCF writes a
 * per-box listing. The Esc handler cancels a running map calculation and waits until it has
 * stopped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
    public partial class LAC : Form, IFileManager, IClipboardManager, IErrMessage, INotifyPropertyChanged
    {
        /// <summary>
        /// Applies a project already read into fileio to the form. BusyOp is set while the
        /// recalculation runs, and it and FileChange are both cleared at the end, so loading leaves
        /// the project marked unchanged. Many steps depend on earlier ones, such as BoxesInit
        /// before and after the accessories and CalcBoxes before CalcRiggingValues, so keep their
        /// order when making changes.
        /// </summary>
        private void ProcessFileData(FileIO fileio)
        {            
            // The cache is filled from the file's group and array ids before any recalculation
            // that might read it.
            sgfGuidCache.Initialize(fileio.GroupId, fileio.ArrayIds);
            refreshSPlMappingFirstTime = true;

            FRcheck();

            // Extension-bar index 0 goes with a rear top frame. Example: if bRevTopFrNo is true
            // and Index is 1, the test is false != true, so Index becomes 0 and a front top
            // rigging such as F8 is swapped for R13.
            if ((this.ConfigVM.ExtBarLoc.Index == 0) != this.ConfigVM.bRevTopFrNo)
            {
                this.ConfigVM.ExtBarLoc.Index = this.ConfigVM.bRevTopFrNo ? 0 : 1;
                // The return value is ignored; for clusters that are not flown it is false and
                // nothing changes.
                SetFlownTopFrame(this.ConfigVM.bRevTopFrNo);
            }

            DoRecalc = true;

            // The plane list follows the planes read, as after ReadGCF.
            this.VenueVM.UpdatePlanes();
            // Each plane re-raises all its properties so the bound controls read the newly loaded
            // values.
            foreach (var plane in VenueVM.PlaneList)
            {
                plane.RaiseAllProperties();
            }

            var units = UnitsFeet;

            // The precision texts are rebuilt before the properties are raised, so the
            // notifications carry the new text.
            MappingVM.TopHorDist.ConstructPrec1Text();
            MappingVM.TopVerDist.ConstructPrec1Text();
            MappingVM.BottomHorDist.ConstructPrec1Text();
            MappingVM.BottomVerDist.ConstructPrec1Text();

            MappingVM.TopHorDist.RaiseAllProperties();
            MappingVM.TopVerDist.RaiseAllProperties();
            MappingVM.BottomHorDist.RaiseAllProperties();
            MappingVM.BottomVerDist.RaiseAllProperties();

            this.ArrayVM.RaiseAllProperties();
            units = UnitsFeet;

            // Marks a long operation while the models are rebuilt; cleared again at the end of
            // this method.
            BusyOp = true;
                        
            // A ground stack takes its angle from one of three sources. Bottom rigging at or above
            // A15 uses the array angle through SetGSangV25. Otherwise the first enabled accessory
            // among the used boxes supplies it. Failing both, the array angle goes to SetGSang.
            if (ArrayMdl.ClusterType == ClusterType.Ground)
            {
                if (this.ConfigMdl.RiggingBot >= Rigging.A15)
                {
                    SetGSangV25(ArrayMdl.Angle);
                }
                else if (ArrayMdl.Speakers.Take(ArrayMdl.NumBoxes).Any(s => s.Accessory.IsEnabled))
                {
                    // Any() found an enabled accessory within the first NumBoxes speakers, so the
                    // first enabled one in the whole list lies at or before it and is a used box.
                    SetGSang(ArrayMdl.Speakers.First(s => s.Accessory.IsEnabled).Accessory.AngleValue);
                }
                else
                {
                    SetGSang(ArrayMdl.Angle);
                }

                // Boxes are laid out and CalcSA1 runs before the accessory data is applied. They
                // are laid out again afterwards so the final layout includes the accessories.
                BoxesInit();
                CalcSA1();
            }

            ProcessAccessoryData(fileio);
            
            BoxesInit();

            this.ConfigVM.CalcBoxes();
            // The chart value depends on the unit system, and it is set between two CalcBoxes
            // calls so that the second call uses it.
            this.ConfigVM.TopCGChart = UnitsFeet ? 1.5239257f : 2f;

            this.ConfigVM.CalcBoxes();
            // For GSoE arrays, the room panel is switched and the ground-sub fields are filled
            // from the model.
            if (ArrayMdl.ClusterType == ClusterType.GSoE)
            {
                this.MappingGSoEVM.SubwooferArrayLength.ConstructText(Form03);
                Switch2panelRoom();
                // Index 1 means frequency averaging and index 0 means the other method.
                this.MappingGSoEVM.CalcMethod.Index = bFreqAver ? 1 : 0;
                // The ground subs' fields show the file's containers, spacing, coverage and orientation.
                this.MappingGSoEVM.NumContainers.Value = MappingGSoEMdl.numSubStacks;
                this.MappingGSoEVM.NumSubsPerContainer.Value = MappingGSoEMdl.nSubsNum;
                this.MappingGSoEVM.Spacing.ConstructText(Form03);
                this.MappingGSoEVM.CoverageAngle.ConstructText(null);
                this.MappingVM.GSOrientation.Index = ArrayMdl.HorizontalGSoEBoxes ? 1 : 0;
            }

            // EQ curves are rebuilt from the loaded filters before DLLInit(true) runs.
            RebuildEqCurves();
            DLLInit(true);
            
            this.ConfigVM.CalcRiggingValues();

            // A ground stack gets its angles recalculated once the rigging values are known.
            if (ArrayMdl.ClusterType == ClusterType.Ground)
            {
                CalcSA1();
            }

            SetSightAngles();

            // If this is the Config panel that we are supposed to be looking at, set all those controls as well
            if (PanelVM.CurPanelMode == PanelVM.PanelModes.Config)
            {
                // The panel is only refreshed if a redraw was already pending; the flag is then
                // set for later drawing.
                if (_bRedraw)
                {
                    this.ConfigVM.panelTextC.Refresh();
                }

                _bRedraw = true;
                FileChange = false;
                BusyOp = false;

                FileChange = false;

                // Notify boxes control that we must reset groups
                RefreshGroups();

                // Notify users of this class that the number of boxes has been changed
                NumBoxReset?.Invoke(this, new EventArgs());
                // The same resets are raised again further down for every panel mode, together
                // with GroupsReset and SetDirty.
                BoxAngleReset?.Invoke(this, new EventArgs());
                AllFiltersReset?.Invoke(this, new EventArgs());
                BoxAttnReset?.Invoke(this, new EventArgs());
                BoxDelReset?.Invoke(this, new EventArgs());
                BoxPolarityReset?.Invoke(this, new EventArgs());
                BoxOrientationReset?.Invoke(this, new EventArgs());
                _bCheckBoxes = true;
                BusyOp = false;
            }

            // We won't want to restart mapping data until we reach the mapping panel
            bRestartAcoust = false;
            
            // If this is the Mapping panel that we are supposed to be looking at
            if (PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping)
            {
                // Graph types map to MappingType indexes as SPLRay 0, SPL 1, Iso 2 and Atten 3.
                // For SPLRay, Iso and Atten the GL window is hidden and the room panel shown. SPL
                // leaves visibility as it is, and any other type leaves the index unchanged.
                switch (this.MappingVM.MappingGraphType)
                {
                    case MappingModel.GraphType.SPLRay:
                        MappingVM.MappingType.Index = 0;
                        if (MappingVM.MappingPanel.GLwin.Visible)
                        {
                            MappingVM.MappingPanel.GLwin.Visible = false;
                        }
                        if (!MappingVM.MappingPanel.PanelRoom.Visible)
                        {
                            MappingVM.MappingPanel.PanelRoom.Visible = true;
                        }
                        break;
                    case MappingModel.GraphType.SPL:
                        MappingVM.MappingType.Index = 1;
                        break;
                    case MappingModel.GraphType.Iso:
                        MappingVM.MappingType.Index = 2;
                        if (MappingVM.MappingPanel.GLwin.Visible)
                        {
                            MappingVM.MappingPanel.GLwin.Visible = false;
                        }
                        if (!MappingVM.MappingPanel.PanelRoom.Visible)
                        {
                            MappingVM.MappingPanel.PanelRoom.Visible = true;
                        }
                        break;
                    case MappingModel.GraphType.Atten:
                        MappingVM.MappingType.Index = 3;
                        if (MappingVM.MappingPanel.GLwin.Visible)
                        {
                            MappingVM.MappingPanel.GLwin.Visible = false;
                        }
                        if (!MappingVM.MappingPanel.PanelRoom.Visible)
                        {
                            MappingVM.MappingPanel.PanelRoom.Visible = true;
                        }
                        break;
                    default:
                        break;
                }
                // The attenuation zoom control is enabled only when the attenuation graph (index
                // 3) is chosen.
                if (MappingVM.MappingType.Index == 3)
                {
                    MappingVM.AttZoomCtrl.Enabled = true;
                }
                else
                {
                    MappingVM.AttZoomCtrl.Enabled = false;
                }
            }

            // Always turn this off since user must choose between it and attenuation graph type
            MappingVM.bDataSPL = false;
            // The overall-data SPL flag is also cleared, for the same reason as bDataSPL.
            MappingVM.bDataSPL_OD = false;           

            // The array picture in PanelSPL does not completely draw when do a "open project" but when
            // user closes PanelSPL and re-opens using SPL button, then arrays are drawn completely
            // both for old and new file formats.  So force PanelSPL to reset
            bRestartAcoust = true;
            // FileChange is cleared before the events below are raised, so their handlers see an
            // unchanged project.
            FileChange = false;

            // Notify users of this class that FileIO has been changed
            GroupsReset?.Invoke(this, new EventArgs());
            // These are raised in every panel mode, including after the Config panel has already
            // raised them above.
            NumBoxReset?.Invoke(this, new EventArgs());
            BoxAngleReset?.Invoke(this, new EventArgs());
            AllFiltersReset?.Invoke(this, new EventArgs());
            BoxAttnReset?.Invoke(this, new EventArgs());
            BoxDelReset?.Invoke(this, new EventArgs());
            BoxPolarityReset?.Invoke(this, new EventArgs());
            BoxOrientationReset?.Invoke(this, new EventArgs());
            SetDirty?.Invoke(this, new EventArgs());

            // A ground stack is resized to the loaded box count.
            if (ArrayMdl.ClusterType == ClusterType.Ground)
            {
                HandleGroundStackChange(ArrayMdl.NumBoxes);
            }

            // Re-format the project date from the file's date format to the current culture
            if (!string.IsNullOrWhiteSpace(FileIO.CultureDateFormat))
            {
                // The file's date is parsed with a format whose short date pattern is the one
                // saved in the file. It is then written with the current culture, parsed back and
                // stored as a short date. Example: a file pattern of dd.MM.yyyy read under a
                // month-first culture is read day-first and stored month-first. If parsing fails,
                // the date is left as it was.
                DateTime eqDate;
                if (DateTime.TryParse(FileIO.ProjMdl.Date, new System.Globalization.DateTimeFormatInfo { ShortDatePattern = FileIO.CultureDateFormat },
                    System.Globalization.DateTimeStyles.None, out eqDate))
                {
                    FileIO.ProjMdl.Date = DateTime.Parse(eqDate.ToString(System.Windows.Forms.Application.CurrentCulture.DateTimeFormat)).ToShortDateString();
                }
            }

            // All flags finish in the same state whichever panel is shown: redraw and box checks
            // pending, not busy, unchanged.
            _bRedraw = true;
            _bCheckBoxes = true;
            BusyOp = false;
            FileChange = false;
        }

        /// <summary>
        /// Every box's EQ curve (GainEQ/PhaseEQ) worked out again from its filters, as a project
        /// load does.
        /// </summary>
        public void RebuildEqCurves()
        {
            // EQ rows follow box order for every kind of array: box i fills row i.
            int j;

            // Each box is processed in turn: its five filters are loaded into the shared
            // calculator, which then yields the gain and phase curves.
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                for (j = 0; j < 5; j++)
                {
                    // updateControls(j, ...) sets filter slot j for the box being processed;
                    // columns 0 to 4 of Flts are used.
                    eqgraphCalc.updateControls(j, Flts[i, j]);
                }

                // GetGainPhase writes into the shared Dat_dB and Dat_Ph buffers. They are copied
                // into row i before the next box overwrites them, and GainEQ and PhaseEQ need at
                // least Dat_dB.Length columns.
                eqgraphCalc.GetGainPhase(_frequency, Dat_dB, Dat_Ph);

                for (j = 0; j < Dat_dB.Length; j++)
                {
                    GainEQ[i, j] = Dat_dB[j];
                    PhaseEQ[i, j] = Dat_Ph[j];
                }
            }
        }

        /// <summary>
        /// Swaps a flown top rigging between its front and rear forms: F2/R7, F4/R9, F8/R13,
        /// F10/R15, F13/R18 and F15/R20. Returns true only when it changed RiggingTop. It returns
        /// false for ground or GSoE clusters and for rigging already in the wanted form or not in
        /// the table. Example: isRear true with F10 gives R15 and true, while isRear true with R15
        /// returns false and leaves R15.
        /// </summary>
        private bool SetFlownTopFrame(bool isRear)
        {
            if (ArrayMdl.ClusterType != ClusterType.Flown && ArrayMdl.ClusterType != ClusterType.Flown_Pod)
            {
                return false;
            }

            if (isRear)
            {
                switch (ConfigMdl.RiggingTop)
                {
                    case Rigging.F2:
                        ConfigMdl.RiggingTop = Rigging.R7;
                        return true;
                    case Rigging.F4:
                        ConfigMdl.RiggingTop = Rigging.R9;
                        return true;
                    case Rigging.F8:
                        ConfigMdl.RiggingTop = Rigging.R13;
                        return true;
                    case Rigging.F10:
                        ConfigMdl.RiggingTop = Rigging.R15;
                        return true;
                    case Rigging.F13:
                        ConfigMdl.RiggingTop = Rigging.R18;
                        return true;
                    case Rigging.F15:
                        ConfigMdl.RiggingTop = Rigging.R20;
                        return true;
                    default:
                        break;
                }
            }
            else
            {
                switch (ConfigMdl.RiggingTop)
                {
                    case Rigging.R7:
                        ConfigMdl.RiggingTop = Rigging.F2;
                        return true;
                    case Rigging.R9:
                        ConfigMdl.RiggingTop = Rigging.F4;
                        return true;
                    case Rigging.R13:
                        ConfigMdl.RiggingTop = Rigging.F8;
                        return true;
                    case Rigging.R15:
                        ConfigMdl.RiggingTop = Rigging.F10;
                        return true;
                    case Rigging.R18:
                        ConfigMdl.RiggingTop = Rigging.F13;
                        return true;
                    case Rigging.R20:
                        ConfigMdl.RiggingTop = Rigging.F15;
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Selects the bottom-frame option whose name matches rigBot; when no option matches
        /// (IndexOf gives -1), the current selection stays.
        /// </summary>
        private void SetBottomFrameToMatch(Rigging rigBot)
        {
            var ix = this.ConfigVM.FrameBottom.Options.IndexOf(GetFrameNameForRiggingType(rigBot));
            if (ix != -1)
            {
                this.ConfigVM.FrameBottom.Index = ix;
            }
        }

        /// <summary>
        /// Copies the current project state into FileIO and writes it through the writer from
        /// OpenFileForWrite. Returns true only if a writer was opened and FileIO.SaveProject
        /// succeeded. On success the cached LAC data is dropped, the project is marked unchanged,
        /// and either the file is closed and the title updated, or DataCopy is raised when FileIO
        /// has no file stream.
        /// </summary>
        private bool SaveProject(string fname, bool bSaveAs)
        {
            // The SGF data is collected and FileIOLogic is set up before any field is copied
            // across.
            FileIO.SGFData = GetSGFData(bSaveAs);
            FileIOLogic.Setup(FileIO, this);

            FileIO.ClusterType = ArrayMdl.ClusterType;
            FileIO.SystemType = MappingMdl.GetCurrentSystemType();
            FileIO.TempGraphType = MappingMdl.MappingGraphType;
            FileIO.NumBoxes = ArrayMdl.NumBoxes;
            FileIO.RiggingTop = ConfigMdl.RiggingTop;
            FileIO.RigBot = ConfigMdl.RiggingBot;
            FileIO.CableW = ConfigMdl.CableWeight;
            FileIO.SA = ArrayMdl.Angle;

            // New angle arrays are made only for more than 24 boxes. For 24 or fewer, the loop
            // writes into the arrays FileIO already holds, so they must have at least NumBoxes
            // slots.
            if (FileIO.NumBoxes > 24)
            {
                FileIO.SAarr = new int[FileIO.NumBoxes];
                FileIO.SAdeg = new float[FileIO.NumBoxes];
            }
            for (int i = 0; i < FileIO.NumBoxes; i++)
            {
                // Both forms of each used box's angle are stored: the pin setting (AngPin) and the
                // angle in degrees (AngDeg).
                FileIO.SAarr[i] = ArrayMdl.Speakers[i].AngPin;
                FileIO.SAdeg[i] = ArrayMdl.Speakers[i].AngDeg;
            }

            // The filter count is written as the constant 8, whatever the box count.
            FileIO.NumFilters = 8;

            FileIO.bRevTop = this.ConfigVM.bRevTopFrNo;
            FileIO.nCont = MappingGSoEMdl.numSubStacks;
            FileIO.nSubs = MappingGSoEMdl.nSubsNum;
            FileIO.nExtBar = this.ConfigVM.ExtBarPos.Index;
            FileIO.nFrontPoint = this.ConfigVM.FrontAttachPoint.Index;
            FileIO.nRearPoint = this.ConfigVM.RearAttachPoint.Index;
            // Both preset numbers are always written as 0; the presets themselves are held in
            // nDspPreset and nSubDspPreset below.
            FileIO.nSpeakerPreset = 0;
            FileIO.nSubPreset = 0;
            FileIO.HorizontalGSoEBoxes = ArrayMdl.HorizontalGSoEBoxes;
            FileIO.ContDist = MappingGSoEMdl.ContDistance;
            FileIO.Units = OptionsMdl.IsImperial;
            FileIO.nScale = this.ConfigVM.vsbScale.Value;
            FileIO.CoverAngle = MappingGSoEMdl.CoverAngle;
            FileIO.bFreqAver = bFreqAver;

            FileIO.FrequencyIndex = MappingGSoEVM.Frequency.Index;

            FileIO.nDspPreset = nDspPreset;
            FileIO.nSubDspPreset = nSubDspPreset;
            FileIO.panRoomR = panRoomR;
            FileIO.panRoomG = panRoomG;
            FileIO.panRoomB = panRoomB;
            FileIO.ListPlaneR = ListPlaneR;
            FileIO.ListPlaneG = ListPlaneG;
            FileIO.ListPlaneB = ListPlaneB;
            FileIO.LockArray = this.MappingVM.LockArray;
            FileIO.ShowRays = this.MappingVM.ShowRays;
            FileIO.RaysShadowing = this.MappingVM.RaysShadowing;
            FileIO.chbRelChecked = this.MappingVM.MappingPanel.chbRel.Checked;
            FileIO.SmoothingNumber = this.MappingVM.Smoothing.Number;
            FileIO.bPrFileName = bPrFileName;
            FileIO.bPrDate = bPrDate;
            FileIO.FltsArray = Flts;
            FileIO.ZoomValue = this.MappingVM.AttZoomCtrl.Value;
            FileIO.MappingMdl.SetCurrentSystemType(MappingMdl.GetCurrentSystemType());

            // Four iso-graph frequency indexes are copied, so both Frequencies and
            // FrequencyIsoIndex must have at least four entries.
            for (int i = 0; i < 4; i++)
            {
                FileIO.FrequencyIsoIndex[i] = this.MappingVM.Frequencies[i].Index;
            }

            FileIO.SignalType = this.MappingMdl.SignalType;

            FileIO.FreqRangeStart = this.MappingVM.StartFrequency.Index;
            FileIO.FreqRangeStop = this.MappingVM.StopFrequency.Index;
            // Each overall-data frequency is stored as a pair: whether its control is enabled, and
            // the index it shows.
            FileIO.SPLODFreq1 = new Tuple<bool, int>(this.MappingVM.SPLODFreq1.Enabled, this.MappingVM.SPLODFreq1.Index);
            FileIO.SPLODFreq2 = new Tuple<bool, int>(this.MappingVM.SPLODFreq2.Enabled, this.MappingVM.SPLODFreq2.Index);

            FileIO.ShowSPLODLegends = MappingMdl.ShowSPLODLegends;

            FileIO.FlownSubwooferCalcMethod = MappingMdl.FlownSubwooferCalcMethod;
            FileIO.FlownSubwooferCoverageAngle = MappingMdl.FlownSubwooferCoverageAngle;
            FileIO.FlownSubwooferCoverageDirection = MappingMdl.FlownSubwooferCoverageDirection;
            FileIO.FlownSubwooferFrequency = MappingMdl.FlownSubwooferFrequency;
            // One delay per used box, in box order, so the list length equals NumBoxes.
            FileIO.FlownSubwooferDelays = ArrayMdl.Speakers.Take(ArrayMdl.NumBoxes).Select(s => s.FlownSubDelay).ToList();
            FileIO.SubSpacingCtoC = MappingMdl.SubSpacingCtoC;
            // One accessory record is written for each used box, in box order, holding its angle,
            // type and enabled flag.
            FileIO.AccessoriesIO = new List<AccessoryIO>();
            for (int i = 0; i < FileIO.NumBoxes; i++)
            {
                FileIO.AccessoriesIO.Add(new AccessoryIO()
                {
                    Angle = ArrayMdl.Speakers[i].Accessory.AngleValue,
                    Type = ArrayMdl.Speakers[i].Accessory.Value,
                    IsEnabled = ArrayMdl.Speakers[i].Accessory.IsEnabled
                });
            }

            // Null preset or amplification-mode values are stored as empty strings. Amplification
            // type and circuit mode are stored as the text of their model values.
            FileIO.SpeakerSettings = new List<SpeakerSettings>(this.MappingVM.SpeakerSettings.Count);
            for (int i = 0; i < this.MappingVM.SpeakerSettings.Count; i++)
            {
                FileIO.SpeakerSettings.Add(new SpeakerSettings()
                {
                    BoxType = this.MappingVM.SpeakerSettings[i].BoxType,
                    Preset = this.MappingVM.SpeakerSettings[i].Preset.Value ?? string.Empty,
                    AmplificationMode = this.MappingVM.SpeakerSettings[i].AmplificationMode.Value ?? string.Empty,
                    AmplificationType = this.MappingVM.SpeakerSettings[i].AmplificationType.ModelValue.ToString(),
                    IsSpeaker = this.MappingVM.SpeakerSettings[i].IsSpeaker,
                    CircuitMode = this.MappingVM.SpeakerSettings[i].CircuitMode.ModelValue.ToString()
                });
            }

            FileIO.SuspensionMode = ConfigMdl.SuspensionMode;
            FileIO.SuspensionPoint = ConfigMdl.SuspensionPoint;
            FileIO.FrameOrientation = this.ConfigVM.FrameOrientation.ModelValue;
            FileIO.PullBackOption = this.ConfigVM.PullBackOptions.ModelValue;

            // The venue (V) and mapping (M) views each save their zoom, bounding size and pan. The
            // pan is stored as the panel's step (Delw, Delh) times HorShift or VerShift.
            FileIO.ZoomWinV = this.VenueVM.PanelScale.ZoomWin;
            FileIO.RwShV = this.VenueVM.PanelScale.Delw * HorShift;
            FileIO.RhShV = this.VenueVM.PanelScale.Delh * VerShift;
            FileIO.BoundingWidthV = this.VenueVM.PanelScale.BoundingWidth;
            FileIO.BoundingHeightV = this.VenueVM.PanelScale.BoundingHeight;

            FileIO.ZoomWinM = this.MappingVM.PanelScale.ZoomWin;
            FileIO.RwShM = this.MappingVM.PanelScale.Delw * HorShift;
            FileIO.RhShM = this.MappingVM.PanelScale.Delh * VerShift;
            FileIO.BoundingWidthM = this.MappingVM.PanelScale.BoundingWidth;
            FileIO.BoundingHeightM = this.MappingVM.PanelScale.BoundingHeight;
            var cultureInfoCurrent = Application.CurrentCulture;

            // The culture name, short date pattern and decimal separator are saved with the
            // project. ProcessFileData uses the saved date pattern to reread the project date.
            FileIO.CultureInfo = cultureInfoCurrent.Name;
            FileIO.CultureDateFormat = cultureInfoCurrent.DateTimeFormat.ShortDatePattern;
            FileIO.CultureDecimalFormat = cultureInfoCurrent.NumberFormat.NumberDecimalSeparator;

            // The mapping scale is saved as a list in the order Pmax, then Pmin.
            FileIO.MappingSteps = new List<float>{ this.MappingVM.Pmax, this.MappingVM.Pmin};

            FileIO.ProductType = (LACModel.ProductType?)MappingMdl.ProductType;

            bool bRetVal = false;
            // If no writer can be opened, nothing is written and the method returns false.
            var bw = OpenFileForWrite(fname, bSaveAs);
            if (bw != null)
            {
                RaiseInitializeProjectdetails(false);
                bRetVal = FileIO.SaveProject(bw, bSaveAs);
                if (bRetVal)
                {
                    // After a successful save, the cached LAC data buffer and its length are
                    // cleared.
                    byteLACdata = null;
                    LACdataLength = 0;
                    if (FileIO.fs != null)
                    {
                        FileIO.fs.Close();
                        this.Text = "LAC II - " + Path.GetFileName(FileName);

                        //for GSofE
                        LacSaveFile?.Invoke(this, new PropertyChangedEventArgs(FileName));
                    }
                    else
                    {
                        DataCopy?.Invoke(this, new EventArgs());
                    }
					// FileChange is cleared before SetDirty is raised, so listeners see the saved
					// state.
					FileChange = false;
					// The title (MainVM.ProjectTitle) follows the saved name, now unmarked.
					SetDirty?.Invoke(this, new EventArgs());
					BusyOp = false;
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Returns true when some entry in listOfItems has exactly the same runtime type as
        /// thisItem and PropertyHelper.IsEqual holds for the pair. The search stops at the first
        /// match, and an empty list gives false. GetType is called on both values, so neither
        /// thisItem nor any entry may be null. Example: IsOneOf(3, 3L, 3) skips the long 3L because
        /// its type differs, then tests the int 3.
        /// </summary>
        bool IsOneOf(object thisItem, params object[] listOfItems)
        {
            bool bRez = false;

            foreach (var item in listOfItems)
            {
                if (thisItem.GetType() == item.GetType() && PropertyHelper.IsEqual(thisItem, item))
                {
                    bRez = true;
                    break;
                }
            }

            return bRez;
        }

        /// <summary>
        /// Reads a venue from a keyworded text file. A [CORNERS] section holds lines like XYZn = x
        /// mid y. The [PLANEn] sections after it name corners by number and carry audience,
        /// virtual, standing and colour settings. Returns false if the file has no [CORNERS] line,
        /// ends inside the corner list, or has no [PLANE line after it; otherwise it fills
        /// VenuePlanes, sets NumPlanes and refreshes the venue view.
        /// </summary>
        private bool ReadGCF(string FileName)
        {
            // Holds up to 96 corners, indexed by corner number minus one.
            PointF[] pt = new PointF[96];
            StreamReader sr = new StreamReader(FileName);
            var bScanComplete = false;
            string s;
            int p;
            //Scan to first keyword
            do
            {
                s = sr.ReadLine();
                if (s == null)
                {
                    sr.Close();
                    return false;
                }
            } while (!s.Contains("[CORNERS]"));
            //Read all the corners
            for (int i = 0; i < 96; i++)
            {
                s = sr.ReadLine();
                if (s == null)
                {
                    sr.Close();
                    return false;
                }
                if (PropertyHelper.IsEqual(s, string.Empty))
                {
                    continue;
                }
                //if we find a keyword or a line without a corner definition, then exit loop
                if (s.Contains("[PLANE") || !s.Contains("XYZ"))
                {
                    break;
                }

                // Example: a line of tab, XYZ5 = 1.0   -4.0   2.5 splits on tabs and spaces into
                // XYZ5, =, empty entries and the three numbers. This gives p = 4, X = 1.0 and Y =
                // 2.5, and the middle -4.0 is skipped.
                var temp = s.TrimStart('\t').Split('\t', ' ');
                //find the point number
                p = 0;
                int q;
                for (q = 0; q < temp.Length; q++)
                {
                    if (temp[q].Contains("XYZ"))
                    {
                        p = int.Parse(temp[q].TrimStart('X', 'Y', 'Z')) - 1;
                        break;
                    }
                }
                // Find the point values
                bool bX = false;
                bool bY = false;
                for (q++; q < temp.Length; q++)
                {
                    // The equals sign and the empty entries produced by runs of spaces are not
                    // values.
                    if (temp[q] == "" || temp[q] == "=")
                        continue;
                    if (!bX)
                    {
                        pt[p].X = float.Parse(temp[q]);
                        bX = true;
                    }
                    else if (!bY)
                    {
                        // Skip the middle coordinate and take the Y from the next
                        bY = true;
                        continue;
                    }
					if (bX && bY)
                    {
                        pt[p].Y = float.Parse(temp[q]);
                    }
                }
            }
            // If we are here and don't have a keyword, the file holds no plane
            if (!s.Contains("[PLANE"))
            {
                sr.Close();
                return false;
            }
            // NumPlanes starts at 1 and grows each time a plane's lines end at the next [PLANE
            // header. Example: three plane sections give 2 after the first, 3 after the second,
            // and then the end of the file stops the loop at 3.
            int PlanePt = 0;
            int itmp = 0;
            VenueMdl.NumPlanes = 1;
            for (int i = 0; i < 24; i++)
            {
                // The plane index comes from the header: [PLANE3] gives 2.
                PlanePt = int.Parse(s.Trim('[', 'P', 'L', 'A', 'N', 'E', ']')) - 1;
                //read lines until we find next keyword
                for (int q = 0; q < 10; q++)
                {
                    // At most ten lines are read per plane, stopping at the next header or at the
                    // end of the file.
                    s = sr.ReadLine();
                    if (s == null)
                    {
                        bScanComplete = true;
                        break;
                    }
                    if (s.Contains("[PLANE"))
                    {
                        break;
                    }
                    if (s.Contains("AUDIENCE"))
                    {
                        // The Remove offsets fit lines of the form tab, keyword, space, equals
                        // sign, space, as SaveGCF writes them. For AUDIENCE this leaves a space
                        // and the digit, which int.Parse accepts.
                        itmp = int.Parse(s.Remove(0, 11));
                        VenueMdl.VenuePlanes[PlanePt].PlaneType = (itmp == 0) ? PlaneTypeEnum.Architectural : PlaneTypeEnum.Audience; //architectural plane is 0, but audience plane is 1
                    }
                    else if (s.Contains("VIRTUAL"))
                    {
                        //needs to be set AFTER the 'AUDIENCE' !!!
                        itmp = int.Parse(s.Remove(0, 10));
                        if (itmp == 1)
                        {
                            VenueMdl.VenuePlanes[PlanePt].PlaneType = PlaneTypeEnum.Virtual; //this one overrules the audience parameter
                        }
                    }
                    else if (s.Contains("STANDING"))
                    {
                        itmp = int.Parse(s.Remove(0, 11));
                        VenueMdl.VenuePlanes[PlanePt].IsStandingHt = (itmp == 1);
                    }
                    else if (s.Contains("COLOR"))
                    {
                        Color colorItem = ColorTranslator.FromHtml(s.Remove(0, 8));
                        VenueMdl.VenuePlanes[PlanePt].Color = LACUtilities.ColorUtility.Instance.GetColor(
                            colorItem.A, colorItem.R, colorItem.G, colorItem.B);
                    }

                    if (s.Contains("CORNERS"))
                    {
                        // Example: tab, CORNERS = /9 10 11 12/ becomes 9 10 11 12. Only the first
                        // two numbers are used: corners 9 and 10 (indexes 8 and 9) become P1F and
                        // P2F.
                        string[] corners = s.Remove(0, 11).Trim('/').Split(' ');
                        int point = int.Parse(corners[0]) - 1;
                        VenueMdl.VenuePlanes[PlanePt].P1F.Set(pt[point]);

                        point = int.Parse(corners[1]) - 1;
                        VenueMdl.VenuePlanes[PlanePt].P2F.Set(pt[point]);
                    }
                }
                if (bScanComplete)
                {
                    break;
                }
                VenueMdl.NumPlanes++;
            }
            // The plane view models are rebuilt from the model before the file is closed and the
            // venue panel redrawn.
            this.VenueVM.UpdatePlanes();
            sr.Close();
            _bRedraw = true;
            this.VenueVM.panelTextV.Refresh();

            return true;
        }

        /// <summary>
        /// Writes the venue in the format ReadGCF reads. Corners come first, four per plane
        /// numbered from 1, then one [PLANEn] section per plane. NAME, SPL and WEIGHT are written
        /// as fixed values.
        /// </summary>
        private void SaveGCF(string FileName)
        {
            StreamWriter sw = new StreamWriter(FileName, false);
            sw.WriteLine("[CORNERS]");
            string s;
            int i;
            {
                // First order of business is to write out the 4 corners of each plane in L coordinates
                int PlanePt = 1;
                for (i = 0; i < VenueMdl.NumPlanes; i++)
                {
                    VenuePlaneVM ven = this.VenueVM.PlaneList[i];
                    s = i.ToString();
                    // Each plane's two edge points are written twice, with middle coordinates -4.0
                    // and 4.0, giving four corners. Y is stored with the plane's ListeningOffset
                    // taken off.
                    sw.WriteLine("\tXYZ" + (PlanePt).ToString() + " = " + ven.P1L.X.ToString(Form05) + "   -4.0   " + (ven.P1L.Y-ven.ListeningOffset).ToString(Form05));
                    PlanePt++;
                    sw.WriteLine("\tXYZ" + (PlanePt).ToString() + " = " + ven.P2L.X.ToString(Form05) + "   -4.0   " + (ven.P2L.Y - ven.ListeningOffset).ToString(Form05));
                    PlanePt++;
                    sw.WriteLine("\tXYZ" + (PlanePt).ToString() + " = " + ven.P2L.X.ToString(Form05) + "   4.0   " + (ven.P2L.Y - ven.ListeningOffset).ToString(Form05));         
                    PlanePt++;
                    sw.WriteLine("\tXYZ" + (PlanePt).ToString() + " = " + ven.P1L.X.ToString(Form05) + "   4.0   " + (ven.P1L.Y - ven.ListeningOffset).ToString(Form05));
                    PlanePt++;
                }
                for (i = 0; i < VenueMdl.NumPlanes; i++)
                {
                    int p;
                    sw.WriteLine("");
                    VenuePlaneVM ven = this.VenueVM.PlaneList[i];
                    s = (i + 1).ToString();
                    sw.WriteLine("[PLANE" + s + "]");
                    sw.WriteLine("\tNAME = default");
                    // Plane i refers to corners 4i+1 to 4i+4. Example: the third plane (i = 2)
                    // lists /9 10 11 12/.
                    p = i * 4 + 1;
                    int p2 = p + 1;
                    int p3 = p2 + 1;
                    int p4 = p3 + 1;
                    sw.WriteLine("\tCORNERS = /" + (p).ToString() + " " + (p2).ToString() + " " + (p3).ToString() + " " + (p4).ToString() + "/");
                    sw.WriteLine("\tSPL = 100.0");
                    sw.WriteLine("\tWEIGHT = 0");
                    // Architectural and virtual planes are both written as AUDIENCE = 0, and
                    // VIRTUAL = 1 marks the virtual ones.
                    if (VenueMdl.VenuePlanes[i].IsArchitectural || VenueMdl.VenuePlanes[i].IsVirtual)
                    {
                        sw.WriteLine("\tAUDIENCE = 0");
                    }
                    else
                    {
                        sw.WriteLine("\tAUDIENCE = 1");
                    }

                    if (VenueMdl.VenuePlanes[i].IsVirtual)
                        sw.WriteLine("\tVIRTUAL = 1");
                    else
                        sw.WriteLine("\tVIRTUAL = 0");

                    if (VenueMdl.VenuePlanes[i].IsStandingHt)
                        sw.WriteLine("\tSTANDING = 1");
                    else
                        sw.WriteLine("\tSTANDING = 0");

                    sw.WriteLine("\tCOLOR = " + VenueMdl.VenuePlanes[i].Color.ToString());
                }
            }
            sw.Close();
        }

        /// <summary>
        /// Writes a per-box text listing: a header with the total weight in kg, then one [UNITn]
        /// section per used box with its type, top-of-box position, angle and splay. PRESET is left
        /// empty.
        /// </summary>
        private void SaveUCF(string FileName)
        {
            StreamWriter sw = new StreamWriter(FileName, false);
            sw.WriteLine("; Total weight: " + ConfigMdl.TotalWeight.ToString(Form01) + " kg");
            sw.WriteLine(";");
            sw.WriteLine(";");
            sw.WriteLine("; Array reference at top");
            sw.WriteLine("");

            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                string s = (i + 1).ToString();
                sw.WriteLine("[UNIT" + s + "]");
                sw.WriteLine("TYPE = VTX-" + ArrayVM.CabinetList[i].BoxType.Value);
                sw.WriteLine("REV = 00.00");
                sw.WriteLine("XYZ = " + ArrayMdl.Speakers[i].XTopOfBox.ToString(Form03) + "\t0.000\t" + ArrayMdl.Speakers[i].YTopOfBox.ToString(Form03));
                string splay;
                if (i == 0)
                {
                    splay = "0°";
                }
                else
                {
                    // Splay is the difference between this box's BoxActual and the previous box's.
                    // Example: 2 then 5 gives 3, formatted with Form02 and a degree sign. The
                    // first box is always 0°.
                    float splayNum = (float)(ArrayVM.Speakers[i].BoxActual - ArrayVM.Speakers[i - 1].BoxActual);
                    splay = splayNum.ToString(Form02) + "°";
                }
                sw.WriteLine("HVR = 0.00\t" + (ArrayVM.Speakers[i].BoxActualString) + "\t0.00\t;Splay: " + splay);

                sw.WriteLine("PRESET = ");
                sw.WriteLine("");
            }
            sw.Close();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills memberName with the calling member's name when no argument is
        /// given.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string memberName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(memberName));
            }
        }
        #endregion

        // Esc key pressed while Attenuation is running
        private void TabCntrMain_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Esc acts, and never for the SPL ray graph.
            if ((e.KeyCode != Keys.Escape) || (this.MappingVM.MappingGraphType == MappingModel.GraphType.SPLRay))
            {
                return;
            }
            BackgroundWorker bgWorker = null;
            // The worker is chosen by checking SPL mode first, then the Iso graph, then the
            // attenuation graph.
            bool bSPL = this.MappingVM.InSPLMode;
            bool bIso = (this.MappingVM.MappingGraphType == MappingModel.GraphType.Iso);
            bool bAtten = (this.MappingVM.MappingGraphType == MappingModel.GraphType.Atten);
            if (bSPL)
            {
                bgWorker = this.MappingVM.BgWorkerSPL;
            }
            else if (bIso)
            {
                bgWorker = this.MappingVM.BgWorkerIso;
            }
            else if (bAtten)
            {
                bgWorker = this.MappingVM._bgWorkerAtten;
            }
            // Other graphs have no map calculation of these three to stop.
            if (bgWorker != null && bgWorker.IsBusy)
            {
                // Attenuation is running
                bgWorker.CancelAsync();
                // A cancelled BackgroundWorker reports completion through the UI message loop, so
                // messages are pumped here until IsBusy turns false.
                while (bgWorker.IsBusy)
                {
                    Application.DoEvents();
                }
            }
            if (bSPL)
            {
                // In SPL mode the calculation counter and scale are reset whether or not a worker
                // was running.
                this.MappingVM.nCalcNum = 0;
                this.MappingVM.ScaleD = 1F;
            }
        }
    }
}
