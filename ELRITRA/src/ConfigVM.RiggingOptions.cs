/*
 * Fills the rigging option controls of the configuration view model and loads per-box dimension
 * data. The controls are suspension mode, suspension points, extension bar position and location,
 * frame orientation, pull-back option and bottom frame, and each is set from the system type and
 * the current frames. SetConfigOptions calls the setters in a fixed order: suspension modes and
 * points first, then top and bottom frames, then the controls that read ArrayFrameTop.ModelValue.
 * Several setters read Model.SuspensionMode, Model.RiggingTop or Model.RiggingBot, so those model
 * values must be current before the setters run. Changing the suspension mode or the pull-back
 * option re-derives the dependent controls and the rigging values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
    public partial class ConfigVM : VMBase
    {
        #region ConfigOptions
        /// <summary>
        /// Copies dimension data for speaker nN into the view model: frame offsets, rear hole
        /// depth, top frame weight, draft and block note. It then optionally rebuilds the boxes and
        /// recalculates rigging. A NoBox slot returns at once with nothing changed. Every dimension
        /// lookup is skipped when Data is null, but the redraw part still runs.
        /// </summary>
        public void SetBoxData(int nN, bool bRedrawBoxes, bool recalcRigging = true)
        {
            var boxType = ArrayMdl.Speakers[nN].Type;
            if (boxType == BoxTypes.NoBox)
                return;

            // The reverse AF/SF frame offsets come only from the top box (index 0), and not when
            // it is VT25PB, VTX25PB, VT28DFEB or VT48DF. In those cases the earlier offsets stay
            // in place.
            if (nN == 0 && boxType != BoxTypes.VT25PB && boxType != BoxTypes.VTX25PB && boxType != BoxTypes.VT28DFEB &&
                boxType != BoxTypes.VT48DF && Data != null)
            {
                RevAFFrameOffset = Data.getValueForDimension(boxType, BoxDimension_.REV_AF_OFF_SET_DEPTH);
                RevSFFrameOffset = Data.getValueForDimension(boxType, BoxDimension_.REV_SF_OFF_SET_DEPTH);
            }

            if (Data != null)
            {
                // The rear hole depth for box nN is loaded for every box type except VT25PB,
                // VTX25PB, VT28DFEB and VT48DF. For those four, SFframeRearHole[nN] keeps its
                // previous value.
                switch (boxType)
                {
                    case BoxTypes.VT25PB:
                    case BoxTypes.VTX25PB:
                    case BoxTypes.VT28DFEB:
                        break;
                    default:
                        if (!(boxType == BoxTypes.VT48DF))
                        {
                            SFframeRearHole[nN] = Data.getValueForDimension(boxType, BoxDimension_.SF_REAR_HOLE_DEPTH);
                        }
                        break;
                }

                // The top frame weight is the base frame weight plus zero, one or two extension
                // bar weights, chosen by the top rigging. For example, V25EB2xFrame_08 gives
                // V25_AF_T_FrameWeight + 2 × V25_AF_T_ExtBarWeight. A rigging not listed here
                // leaves AF_T_FrameWeight unchanged.
                if (Model.RiggingTop == Rigging.V25Frame_05)
                {
                    AF_T_FrameWeight = Data.V25_AF_T_FrameWeight;
                }
                else if (Model.RiggingTop == Rigging.V25EBFrame_06 || Model.RiggingTop == Rigging.V25Frame_07)
                {
                    AF_T_FrameWeight = Data.V25_AF_T_FrameWeight + Data.V25_AF_T_ExtBarWeight;
                }
                else if (Model.RiggingTop == Rigging.V25EB2xFrame_08 || Model.RiggingTop == Rigging.V25EB2XFRFrame_09)
                {
                    AF_T_FrameWeight = Data.V25_AF_T_FrameWeight + 2 * Data.V25_AF_T_ExtBarWeight;
                }
                else if (Model.RiggingTop == Rigging.V20Frame_11)
                {
                    AF_T_FrameWeight = Data.V20_AF_T_FrameWeight;
                }
                else if (Model.RiggingTop == Rigging.V20EBFrame_12 || Model.RiggingTop == Rigging.V20Frame_13)
                {
                    AF_T_FrameWeight = Data.V20_AF_T_FrameWeight + Data.V20_AF_T_ExtBarWeight;
                }
                else if (Model.RiggingTop == Rigging.V20EB2xFrame_14 || Model.RiggingTop == Rigging.V20Frame_13c)
                {
                    AF_T_FrameWeight = Data.V20_AF_T_FrameWeight + 2 * Data.V20_AF_T_ExtBarWeight;
                }

                ArrayMdl.Speakers[nN].Draft = Data.getValueForDimension(boxType, BoxDimension_.HALF_ANGLE_DRAFT);
                string blockNote;
                // The block note is applied to both the flown and the ground layouts, and only
                // when the lookup reports that a note exists.
                if (Data.getValueForDimension(boxType, BoxDimension_.BLOCK_NOTE, out blockNote))
                {
                    Lac.BlockNoteFlown = blockNote;
                    Lac.BlockNoteGround = blockNote;
                }
            }
            
            if (bRedrawBoxes)
            {
                Lac.BoxesInit();

                // For A12 clusters BoxesInit runs a second time after CalcSA1, so box
                // initialization follows that calculation.
                if (ArrayMdl.ClusterType == ClusterType.A12Cluster)
                {
                    Lac.CalcSA1();
                    Lac.BoxesInit();
                }

                if (recalcRigging)
                {
                    CalcRiggingValues();
                }

                // The text panel is repainted only when both the recalc flag and the redraw flag
                // are set.
                if (Lac.DoRecalc && Lac._bRedraw)
                {
                    panelTextC.Refresh();
                }
            }
        }

        /// <summary>
        /// The order matters. The top frame is set before the bottom frame, and lines below read
        /// ArrayFrameTop.ModelValue only after the top frame options have been set. Suspension
        /// points are set before frames because the bottom frame choices depend on the suspension
        /// point.
        /// </summary>
        public void SetConfigOptions(SystemTypes systemType)
        {
            SetSuspensionModes(systemType);
            SetSuspensionPoints(systemType);
            SetTopFrameOptionsAndSetDefaultTo(systemType, FrameCtrlType.COUNT);
            SetBottomFrameOptionsForRiggingTop(systemType, Model.RiggingTop);

            SetFrameOrientation(ArrayFrameTop.ModelValue);
            SetExtBarPosOptions(systemType, ArrayFrameTop.ModelValue);
            SetExtBarLocOptions(systemType, ArrayFrameTop.ModelValue);
            SetPullBackOption(systemType);
        }
        #endregion

        #region SuspensionMode
        /// <summary>
        /// Selects the first allowed mode unless defaultValue is in the allowed list. The control
        /// is hidden when the result is None. That happens when the list is null or empty, for
        /// example when the array is not flown.
        /// </summary>
        public void SetSuspensionModes(SystemTypes systemType, SuspensionMode? defaultValue = null)
        {
            var suspensionMode = SuspensionMode.None;
            var suspensionModes = GetSuspensionMode(systemType); 

            if (suspensionModes != null && suspensionModes.Count > 0)
            {
                suspensionMode = suspensionModes.First();
                if (defaultValue.HasValue && suspensionModes.Contains(defaultValue.Value))
                {
                    suspensionMode = defaultValue.Value;
                }
            }

            SuspensionModes.SetOptions(suspensionModes, suspensionMode);

            SuspensionModes.IsVisible = suspensionMode != SuspensionMode.None;
        }
        /// <summary>
        /// Returns null when ArrayMdl.IsFlown is false or the system type has no entry in
        /// SuspensionModeMap. The caller treats null and an empty list the same way.
        /// </summary>
        private List<SuspensionMode> GetSuspensionMode(SystemTypes systemType)
        {
            List<SuspensionMode> suspensionModes = null;
            if (ArrayMdl.IsFlown && Data.SuspensionModeMap.ContainsKey(systemType))
            {
                suspensionModes = Data.SuspensionModeMap[systemType];
            }
            return suspensionModes;
        }

        /// <summary>
        /// The suspension point choices depend on Model.SuspensionMode, so they are rebuilt before
        /// the acoustic restart.
        /// </summary>
        private void SuspensionModeChanged()
        {
            SetSuspensionPoints(Lac.MappingMdl.GetCurrentSystemType());
            _lac.AcousticRestart(true);
        }
        #endregion SuspensionMode

        #region SuspensionPoint
        /// <summary>
        /// Resolves the wanted point and selects it in the control. An explicit value that is not
        /// allowed is replaced by the first allowed point. Math.Max(0, IndexOf) selects index 0 if
        /// the value is still missing. Example: VT_DF with no request gets list {Normal, Quad} and
        /// default Normal, so index 0 is selected. A generic system gets Quad, which is index 1 of
        /// its four-item list.
        /// </summary>
        public void SetSuspensionPoints(SystemTypes systemType, SuspensionPointType? suspentionPointValue = null)
        {
            var suspensionPoints = GetSuspensionPoints(systemType);
            if (suspensionPoints != null && suspensionPoints.Count > 0)
            {
                if (suspentionPointValue.HasValue)
                {
                    if (!suspensionPoints.Contains(suspentionPointValue.Value))
                    {
                        // An explicit request that this system does not offer is replaced by the
                        // first allowed point.
                        var _ = suspensionPoints.First();
                        suspentionPointValue = _;
                    }
                }
                else
                {
                    // With no requested value, these systems default to Normal and all others
                    // default to Quad. A default that the list does not contain falls back to
                    // the first point in the list.
                    if (systemType.IsOneOf(SystemTypes.MFB, SystemTypes.A12_BL, SystemTypes.A12_FR_BL, SystemTypes.VT_DF, SystemTypes.VT_DF_EB))
                    {
                        suspentionPointValue = SuspensionPointType.Normal;
                    }
                    else
                    {
                        suspentionPointValue = SuspensionPointType.Quad;
                    }
                }

                SuspensionPoints.SetOptionsAndIndexIfDifferent(
                    0,
                    Math.Max(0, suspensionPoints.IndexOf(suspentionPointValue.Value)),
                    suspensionPoints.Select(r => r.GetDescription()).ToArray());

                // The control is enabled only when there is a real choice. Under MechanicalFlown
                // the list is {Quad} alone, so the control is disabled.
                SuspensionPoints.Enabled = suspensionPoints.Count > 1;
            }
        }

        /// <summary>
        /// The branch order matters. MechanicalFlown overrides every system type, and MFB or
        /// A8MFFrame_45 is checked before the VT DF systems. Every branch returns a non-empty list.
        /// </summary>
        private List<SuspensionPointType> GetSuspensionPoints(SystemTypes systemType)
        {
            var suspensionTypes = new List<SuspensionPointType>();
            if (Model.SuspensionMode == SuspensionMode.MechanicalFlown)
            {
                suspensionTypes = new List<SuspensionPointType> { SuspensionPointType.Quad };
            }
            else if (systemType == SystemTypes.MFB || Model.RiggingTop == Rigging.A8MFFrame_45)
            {
                suspensionTypes = new List<SuspensionPointType> { SuspensionPointType.Normal, SuspensionPointType.ExtendedB };
            }
            //15% Modification for VT DF
            else if (systemType == SystemTypes.VT_DF || systemType == SystemTypes.VT_DF_EB)
            {
                suspensionTypes = new List<SuspensionPointType> { SuspensionPointType.Normal, SuspensionPointType.Quad };
            }
            else
            {
                // T160 Support
                suspensionTypes = new List<SuspensionPointType> { SuspensionPointType.Normal, SuspensionPointType.Quad, SuspensionPointType.ExtendedB, SuspensionPointType.T160 };
            }
            return suspensionTypes;
        }
        #endregion SuspensionPoint

        #region ExtBarPos
        /// <summary>
        /// Position labels used by the A8, A12 and SRX frames.
        /// </summary>
        private const string SBA = "A";
        private const string SBB = "B";
        private const string SBC = "C";

        /// <summary>
        /// Sets the extension bar positions for the top frame. A8, A12 and SRX frames get A–C, V25
        /// EB frames get 1–6 and V20 EB frames get 1–5. For V25EB2XFRFrame the control is disabled
        /// only with V25EB_HIGH; otherwise its options and enabled state are left as they were.
        /// </summary>
        public void SetExtBarPosOptions(SystemTypes systemType, FrameCtrlType topFrame)
        {
            switch (topFrame)
            {
                case FrameCtrlType.A8Frame:
                case FrameCtrlType.A8AFEB2XFrame:
                    ExtBarPos.Enabled = true;
                    ExtBarPos.SetOptionsAndIndex(SBA, SBB, SBC);
                    break;
                case FrameCtrlType.A12Frame:
                case FrameCtrlType.A12AFEB2XFrame:
                    ExtBarPos.Enabled = true;
                    ExtBarPos.SetOptionsAndIndex(SBA, SBB, SBC);
                    break;
                case FrameCtrlType.V25EBFrame:
                case FrameCtrlType.V25EB2xFrame:
                    ExtBarPos.SetOptionsAndIndex("1", "2", "3", "4", "5", "6");
                    ExtBarPos.Enabled = true;
                    break;
                case FrameCtrlType.V20EBFrame:
                case FrameCtrlType.V20EB2xFrame:
                    ExtBarPos.SetOptionsAndIndex("1", "2", "3", "4", "5");
                    ExtBarPos.Enabled = true;
                    break;
                case FrameCtrlType.V25EB2XFRFrame:
                    if (SystemTypes.V25EB_HIGH == systemType)
                    {
                        ExtBarPos.Enabled = false;
                    }
                    break;
                case FrameCtrlType.SRX910LA_AF:
                case FrameCtrlType.SRX906LA_AF:
                    ExtBarPos.Enabled = true;
                    ExtBarPos.SetOptionsAndIndex(SBA, SBB, SBC);
                    break;
                default:
                    ExtBarPos.Enabled = false;
                    break;
            }
        }
        #endregion ExtBarPos

        #region ExtBarLoc

        /// <summary>
        /// Offers two orientations, with Type1 as the default.
        /// </summary>
        private void SetFrameOrientationOptions()
        {
            FrameOrientation.SetOptions(new List<FrameOrientationType> { FrameOrientationType.Type1, FrameOrientationType.Type2 }, FrameOrientationType.Type1);
        }

        /// <summary>
        /// The orientation control is visible only for A12 frames, but A12EBReversed is updated for
        /// every frame. It is true only for Type2, and bound views are notified by property name.
        /// </summary>
        public void SetFrameOrientation(FrameCtrlType topFrame, FrameOrientationType orientation = FrameOrientationType.Type1)
        {
            FrameOrientation.IsVisible = topFrame == FrameCtrlType.A12Frame || topFrame == FrameCtrlType.A12AFEB2XFrame;
            FrameOrientation.ModelValue = orientation;
            A12EBReversed = FrameOrientation.ModelValue == FrameOrientationType.Type2;

            OnPropertyChanged("A12EBReversed");
        }

        /// <summary>
        /// Rebuilds the extension bar locations from Model.FrameTop, then refreshes the reversed
        /// flag in the same way as SetFrameOrientation.
        /// </summary>
        public void FrameOrientation_Changed(SystemTypes systemType)
        {
            SetExtBarLocOptions(systemType, Model.FrameTop);
            A12EBReversed = FrameOrientation.ModelValue == FrameOrientationType.Type2;

            OnPropertyChanged("A12EBReversed");
        }
        #endregion ExtBarLoc

        #region PullBackOption

        private void ConfigurePullBackOptions()
        {
            //// This function is user even after multiple tab change therefore setting the values of Pullback options here
            PullBackOptions.SetOptions(new List<PullBackOption> { PullBackOption.Standard, PullBackOption.PushStraps }, PullBackOption.PushStraps);
            // Removing the handler before adding it keeps exactly one subscription, however often
            // this method runs.
            PullBackOptions.ValueChanged -= PullBackOptions_ValueChanged;
            PullBackOptions.ValueChanged += PullBackOptions_ValueChanged;
        }

        /// <summary>
        /// Invalidates the QR code, updates attach point ranges and the rear attach point, then
        /// recalculates rigging before the panel repaints. The rigging calculation runs after the
        /// attach point updates.
        /// </summary>
        private void PullBackOptions_ValueChanged(object sender, EventArgs e)
        {
            InvalidateQrCode();
            SetRangeForAttachPoints();
            EvaluatePullBackRearAttachPoint();
            CalcRiggingValues();

            panelTextC.Refresh();
        }

        /// <summary>
        /// The pull-back choice is shown only for a suspended V25EB_HIGH system, where the label
        /// reads as a compression load. Otherwise the control is hidden and the label reads as a
        /// pull-back load. The stored option value is left unchanged when the control is hidden.
        /// </summary>
        public void SetPullBackOption(SystemTypes systemType, PullBackOption value = PullBackOption.PushStraps)
        {
            if (IsSuspended && SystemTypes.V25EB_HIGH == systemType)
            {
                PullBackOptions.IsVisible = true;
                PullBackOptions.ModelValue = value;
                MinPullBackLoadLabel.Value = "Min. Compression Load";
                EvaluatePullBackRearAttachPoint();
            }
            else
            {
                PullBackOptions.IsVisible = false;
                MinPullBackLoadLabel.Value = "Min. Pull Back Load:";
            }

            OnPropertyChanged("OtherFrame");
        }

        /// <summary>
        /// The rear attach point is editable only with PushStraps. The notified property name is
        /// built from the frame type prefix plus "AttachPoints".
        /// </summary>
        private void EvaluatePullBackRearAttachPoint()
        {
            RearAttachPoint.Enabled = PullBackOptions.ModelValue == PullBackOption.PushStraps;
            OnPropertyChanged(getFrameTypePrefix() + "AttachPoints");
        }
        #endregion

        #region ExtBarLoc
        /// <summary>
        /// Rebuilds the extension bar location list for the system and top frame. When there are
        /// entries it selects the first one and flags a recalculation. With no entries the control
        /// is cleared and disabled, and no recalculation is flagged.
        /// </summary>
        public void SetExtBarLocOptions(SystemTypes systemType, FrameCtrlType topFrame)
        {
            var options = new List<string>();

            GetExtBarLocOptionsFor(systemType, topFrame, ref options);

            if (options.Count > 0)
            {
                ExtBarLoc.SetOptions(options.ToArray());
                Lac.DoRecalc = true;
                ExtBarLoc.Index = 0;
            }
            else
            {
                ExtBarLoc.ClearOptionsAndIndex();
            }

            ExtBarLoc.Enabled = options.Count > 0;
        }
        #endregion ExtBarLoc

        #region BottomFrameOption
        /// <summary>
        /// Shows the given frame as the only bottom choice when the suspension point is dual
        /// front/back or quad. The control stays disabled if that frame is NoFrame. In every other
        /// case the options are left untouched and the control is disabled.
        /// </summary>
        public void SetBottomFrameOption(FrameCtrlType bottomFrame)
        {
            FrameBottom.Enabled = IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint();
            if (FrameBottom.Enabled)
            {
                var frameName = LAC.GetFrameName(bottomFrame);
                FrameBottom.SetOptionsAndValueIfDifferent(frameName, frameName);
                FrameBottom.Enabled = bottomFrame != FrameCtrlType.NoFrame;
            }

            OnPropertyChanged("IsSuspendedAndFrameBottom");
        }

        public void SetBottomFrameOptionForRiggingBottom(Rigging riggingBottom)
        {
            SetBottomFrameOption(GetFrameForRiggingType(riggingBottom));
        }

        /// <summary>
        /// Loads the bottom frame names and selects defaultValue. IndexOf returns -1 when the
        /// default is absent, and the Clamp call bounds the index by 0 and options.Count - 1. An
        /// empty list clears the control and resets Model.RiggingBot to None.
        /// </summary>
        private void SetBottomFrameOptions(List<FrameCtrlType> bottomFrames, FrameCtrlType defaultValue = FrameCtrlType.NoFrame)
        {
            var options = new List<string>();
            LAC.GetFrameNames(ref options, bottomFrames.ToArray());

            if (options.Count > 0)
            {
                var index = MathHelper.Clamp(0, bottomFrames.IndexOf(defaultValue), options.Count - 1);
                FrameBottom.SetOptionsAndIndexIfDifferent(0, index, options.ToArray());
            }
            else
            {
                FrameBottom.ClearOptionsAndIndex();
                Model.RiggingBot = Rigging.None;
            }

            FrameBottom.Enabled = options.Count > 0;

            OnPropertyChanged("IsSuspendedAndFrameBottom");
        }

        public void SetBottomFrameOptionsForRiggingBottom(Rigging riggingBottom, SystemTypes systemType, FrameCtrlType topFrame)
        {
            SetBottomFrameOptions(systemType, topFrame, GetFrameForRiggingType(riggingBottom));
        }

        /// <summary>
        /// Does nothing when GetBottomFrameOptions returns false, so the current bottom options
        /// remain.
        /// </summary>
        public void SetBottomFrameOptions(SystemTypes systemType, FrameCtrlType topFrame, FrameCtrlType defaultValue = FrameCtrlType.NoFrame)
        {
            List<FrameCtrlType> bottomFrames;
            if (GetBottomFrameOptions(systemType, topFrame, out bottomFrames))
            {
                SetBottomFrameOptions(bottomFrames, defaultValue);
            }
        }

        /// <summary>
        /// Systems other than the two 2XFR types take their bottom frame list from
        /// GetBottomFrameOptions. The 2XFR systems build the list here from the top rigging, the
        /// suspension point and the type of the last box. A single suspension point gives an empty
        /// list, which clears the control and sets RiggingBot to None.
        /// </summary>
        public void SetBottomFrameOptionsForRiggingTop(SystemTypes systemType, Rigging riggingTop)
        {
            if (!systemType.IsOneOf(SystemTypes.V25EB2XFR, SystemTypes.V20EB2XFR))
            {
                SetBottomFrameOptions(systemType, GetFrameForRiggingType(riggingTop));
            }
            else
            {
                var bottomFrames = new List<FrameCtrlType>();
                if (IsSingleSuspensionPoint())
                {
                    SetBottomFrameOptions(bottomFrames);
                    return;
                }

                // A top rigging not listed below leaves the list empty, so the bottom frame is
                // cleared.
                switch (riggingTop)
                {
                    case Rigging.ArrayFrame_02:
                    case Rigging.ShortFrame_03:
                        if (IsDualFrontBackSuspensionPoint() && ArrayMdl.BoxAtEnd.Type != BoxTypes.VT25PB)
                        {
                            bottomFrames.Add(FrameCtrlType.NoFrame);
                            bottomFrames.Add(FrameCtrlType.VT25PB);
                            bottomFrames.Add(FrameCtrlType.VT48SFFrame);
                        }
                        break;
                    case Rigging.V25EB2xFrame_08:
                    case Rigging.V25EB2XFRFrame_09:
                        if (IsQuadSuspensionPoint())
                        {
                            bottomFrames.Add(FrameCtrlType.NoFrame);
                            // When the last box is a VT25PB, V20DF is the only frame offered
                            // besides NoFrame.
                            if (ArrayMdl.BoxAtEnd.Type == BoxTypes.VT25PB)
                            {
                                bottomFrames.Add(FrameCtrlType.V20DF);
                            }
                            else
                            {
                                bottomFrames.Add(FrameCtrlType.VT25PB);
                                if (IsDualFrontBackSuspensionPoint())
                                {
                                    bottomFrames.Add(FrameCtrlType.VT48SFFrame);
                                }
                                bottomFrames.Add(FrameCtrlType.V20DF);
                            }
                        }
                        break;
                    case Rigging.V25Frame_05:
                    case Rigging.V25EBFrame_06:
                    case Rigging.V25Frame_07:
                        if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                        {
                            bottomFrames.Add(FrameCtrlType.NoFrame);
                            if (ArrayMdl.BoxAtEnd.Type == BoxTypes.VT25PB)
                            {
                                bottomFrames.Add(FrameCtrlType.V20DF);
                            }
                            else
                            {
                                bottomFrames.Add(FrameCtrlType.VT25PB);
                                bottomFrames.Add(FrameCtrlType.VT48SFFrame);
                                bottomFrames.Add(FrameCtrlType.V20DF);
                            }
                        }
                        break;
                    case Rigging.V20Frame_11:
                    case Rigging.V20EBFrame_12:
                    case Rigging.V20Frame_13:
                    case Rigging.T160_44:
                        // For V20 and T160 tops the choices depend on the mode. MechanicalRigged
                        // offers NoFrame or V20PB. MechanicalFlown offers only V20PBEB, with no
                        // NoFrame, and only for dual front/back points.
                        if (Model.SuspensionMode == SuspensionMode.MechanicalRigged)
                        {
                            if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                            {
                                bottomFrames.Add(FrameCtrlType.NoFrame);
                                bottomFrames.Add(FrameCtrlType.V20PB);
                            }
                        }
                        else if (Model.SuspensionMode == SuspensionMode.MechanicalFlown)
                        {
                            if (IsDualFrontBackSuspensionPoint())
                            {
                                bottomFrames.Add(FrameCtrlType.V20PBEB);
                            }
                        }
                        break;
                }

                // The current Model.RiggingBot is kept when it is still offered. Otherwise Clamp
                // falls back to the first entry, which is NoFrame where the list includes it.
                SetBottomFrameOptions(bottomFrames, GetFrameForRiggingType(Model.RiggingBot));
            }
        }
        #endregion BottomFrameOption

    }
}
