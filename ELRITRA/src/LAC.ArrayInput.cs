/*
 * Handles user edits on the LAC form's array and configuration views: array count, cabinet count,
 * sight angles, per-box splay and accessory angles, extension bar location, suspension points,
 * cable weight, a set-all command, saving, and entering the config tab. Each handler parses or
 * reads a view-model value and checks it against limits that depend on cluster type, rigging and
 * the current system package. It then writes the accepted value into ArrayMdl, ConfigMdl or
 * MappingVM and runs a chain of recalculations such as BoxesInit, CalcSA1, ConfigVM.CalcBoxes,
 * CalcRiggingValues, DataChanged and AcousticRestart. Refused input mostly shows a message box and
 * returns early before the models change. The shared flags DoRecalc, _bSetAll and _bRedraw gate
 * this work: SetAllA_Click turns DoRecalc off while it rewrites box types, and the text panel
 * repaints only when _bRedraw is set.
 */
using LACModel;
using LACUtilities;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ELRITRA
{
    public partial class LAC : Form, IErrMessage
    {
        #region Method - Other

        /// <summary>
        /// Parses the text with Local.parseUIInt. A count from 1 to 32 is stored in
        /// MappingVM.NumberOfArrays and returns true. A count outside that range returns false with
        /// no message, and text that fails to parse shows the exception's message and also returns
        /// false.
        /// </summary>
        public bool CheckNumArrayChange(string value)
        {
            var result = false;
            try
            {
                var val = Local.parseUIInt(value);
                if (IsValidArrayCount(val))
                {
                    MappingVM.NumberOfArrays = val;
                    result = true;
                }
            }
            catch (Exception ex)
            {
                BaseMessageBox.Show("Wrong input. Reason: " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return result;
        }
        /// <summary>
        /// Both bounds are inclusive, so 1 and 32 pass while 0 and 33 fail.
        /// </summary>
        public bool IsValidArrayCount(int value)
        {
            return (value >= 1 && value <= 32);
        }

        /// <summary>
        /// Returns a warning text for a proposed cabinet count, or an empty string when the count
        /// is accepted; it changes no box data. The checks run in this order: below 1, above the
        /// upper limit, a shrinking mixed array that would keep no speaker, and finally the
        /// PackageD limit on V20 boxes in a flown array.
        /// </summary>
        public string IsCabinetChangeValid(int newNumberOfBoxes)
        {
            var lowerLimit = 1;
            var upperLimit = 24;
            var arrangement = string.Empty;
            var message = string.Empty;
            // For a flown array with the VTX A12 single-bar rigging at either end, the limit of 18
            // is reported only through ConfigMdl.ErrMaxNumber. The returned message still follows
            // the general limits below, so 19 boxes sets the ErrMaxNumber text while the return
            // can still be empty.
            if (ArrayMdl.ClusterType == ClusterType.Flown)
            {
                if (ConfigMdl.RiggingTop == Rigging.VTX_A12_single_bar_A12 || ConfigMdl.RiggingBot == Rigging.VTX_A12_single_bar_A12)
                {
                    if (newNumberOfBoxes > 18)
                    {
                        ConfigMdl.ErrMaxNumber = "The number of cabinets exceeds the Working Load Limit (18 x A12) of the VTX A12 SB";
                    }
                    else
                    {
                        ConfigMdl.ErrMaxNumber = string.Empty;
                    }
                }
            }
            else if (ArrayMdl.ClusterType == ClusterType.VTXB12Sub)
            {
                if (MappingMdl.IsCurrentSystemType(SystemTypes.PackageI))
                {
                    upperLimit = 24;
                }
                else if (MappingMdl.IsCurrentSystemType(SystemTypes.PackageJ))
                {
                    upperLimit = 24;
                }
                else if (MappingMdl.IsCurrentSystemType(SystemTypes.PackageK))
                {
                    upperLimit = 24;
                }
            }

            if (newNumberOfBoxes < lowerLimit)
            {
                message = "Array should have atleast one box.";
            }
            else if (newNumberOfBoxes > upperLimit)
            {
                if (string.IsNullOrWhiteSpace(message))
                {
                    message = string.Format("You can only use {0} to {1} total boxes {2}", lowerLimit, upperLimit, arrangement);
                }
            }
            else if (newNumberOfBoxes < NumBoxes && ArrayMdl.IsMixed)
            {
                var hasSpeaker = false;
                // This runs only when a mixed array shrinks, and scans the boxes that remain for
                // at least one with IsSpeaker set. Flown arrays keep the first boxes and ground
                // arrays keep the last. With NumBoxes 8 and a new count of 5 (diff 3), a flown
                // array scans indices 4 down to 0 and a ground array scans 7 down to 3.
                var diff = NumBoxes - newNumberOfBoxes;
                var start = ArrayMdl.IsFlown ? NumBoxes - diff : NumBoxes;
                var end = ArrayMdl.IsFlown ? 0 : diff;

                for (int i = start - 1; i >= end; i--)
                {
                    if (ArrayMdl.Speakers[i].IsSpeaker)
                    {
                        hasSpeaker = true;
                        break;
                    }
                }

                if (!hasSpeaker)
                {
                    message = "Mixed Array should have atleast one speaker.";
                }
            }
            else
            {
                if (ArrayMdl.ClusterType == ClusterType.Flown)
                {
                    if (MappingMdl.IsCurrentSystemType(SystemTypes.PackageD))
                    {
                        // Counts V20 boxes among the current NumBoxes entries, not the proposed
                        // count. More than 6 returns the WarningVTX8 resource text.
                        var v20count = ArrayMdl.Speakers.Take(NumBoxes).Count(c => c.IsV20);
                        if (v20count > 6)
                        {
                            message = ELRITRA.Properties.Resources.WarningVTX8;
                        }
                        else
                        {
                            message = string.Empty;
                        }
                    }
                    else
                    {
                        message = string.Empty;
                    }
                }
                else
                {
                    message = string.Empty;
                }

            }
            return message;
        }

        /// <summary>
        /// Checks for Cabinet Change typed as text; text that is not a whole number is refused.
        /// </summary>
        public bool CheckNumCabsChg(string value)
        {
            // Any exception from parseUIInt becomes false before the count is checked. A parsed
            // number goes to the int overload, and its result is returned.
            int boxNum;
            try { boxNum = value.parseUIInt(); }
            catch (Exception) { return false; }
            return CheckNumCabsChg(boxNum);
        }

        /// <summary>
        /// Checks for Cabinet Change
        /// </summary>
        /// <param name="boxNum">New Box Count</param>
        public bool CheckNumCabsChg(int boxNum)
        {
            // An equal count does nothing. A count that IsCabinetChangeValid rejects shows the
            // warning and leaves NumBoxes as it was. An accepted count sets NumBoxes and then
            // rebuilds in order: TabInit with old and new counts, ConfigVM.CalcBoxes,
            // DLLInit(true), DataChanged, and the flown sub delay reset. Every one of these paths
            // returns true.
            var result = true;
            if (boxNum != NumBoxes)
            {
                // When a ground stack grows, the current last box (index NumBoxes - 1, so NumBoxes
                // must be at least 1) gets angle 0 in both its view text and the model, before the
                // count changes.
                if (boxNum > NumBoxes && ArrayMdl.ClusterType == ClusterType.Ground)
                {
                    //default 0 for new box
                    ArrayVM.Speakers[NumBoxes - 1].BoxAngleString.Text = "0";
                    ArrayMdl.Speakers[NumBoxes - 1].AngPin = 0;
                    ArrayMdl.Speakers[NumBoxes - 1].AngDeg = 0;
                }

                // The validity check runs after the ground-growth reset, so that reset stays in
                // place even when the new count is then refused.
                var warnMessage = IsCabinetChangeValid(boxNum);
                if (!string.IsNullOrWhiteSpace(warnMessage))
                {
                    BaseMessageBox.Show(warnMessage, "WRONG NUMBER OF BOXES!", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return result;
                }
                else
                {
                    // For PackageA and PackageB, an accepted count also clears ErrMessage and
                    // bBoxError, the box error state kept on the form.
                    if (MappingMdl.IsCurrentSystemType(SystemTypes.PackageA) || MappingMdl.IsCurrentSystemType(SystemTypes.PackageB))
                    {
                        ErrMessage = string.Empty;
                        bBoxError = false;
                    }
                }

                // valid number of boxes
                int oldNum = NumBoxes;
                // NumBoxes must hold the new count before TabInit and CalcBoxes run; the old count
                // survives only in oldNum, which is passed to TabInit.
                NumBoxes = boxNum;
                // On a ground shrink from 8 boxes to 5, index 4 becomes the last box and its angle
                // is zeroed in text and model.
                if (boxNum < oldNum && ArrayMdl.ClusterType == ClusterType.Ground)
                {
                    // the new bottom box stands at 0, as the old one does when the stack grows
                    ArrayVM.Speakers[boxNum - 1].BoxAngleString.Text = "0";
                    ArrayMdl.Speakers[boxNum - 1].AngPin = 0;
                    ArrayMdl.Speakers[boxNum - 1].AngDeg = 0;
                }
                TabInit(oldNum, boxNum);

                ConfigVM.CalcBoxes();

                DLLInit(true);

                DataChanged();
                // As the count box's spin does when it changes the list itself.
                MappingVM.FlownSubResetDelays(testGlobalDelays: true);
            }
            return result;
        }

        /// <summary>
        /// Maps a frame name from the combo boxes to its type with GetFrameType, then lets ConfigVM
        /// pick the rigging for that type.
        /// </summary>
        private Rigging GetRiggingForFrame(string frameName)
        {
            return ConfigVM.GetRigging(GetFrameType(frameName));
        }

        /// <summary>
        /// The A12 top frame has two standard extension riggings, chosen by ConfigVM.bRevTopFrNo:
        /// ext2 when it is set, ext1 otherwise. Every other frame type gets the rigging ConfigVM
        /// gives for it.
        /// </summary>
        private Rigging GetRiggingForTopFrame(FrameCtrlType selectedFrame)
        {
            Rigging rigging = Rigging.BlankFrame;
            if (selectedFrame == FrameCtrlType.A12Frame)
            {
                rigging = ConfigVM.bRevTopFrNo ? Rigging.A12_1_bar_hor_std_ext2 : Rigging.A12_1_bar_hor_std_ext1;
            }
            else
            {
                rigging = ConfigVM.GetRigging(selectedFrame);
            }
            return rigging;
        }

        private void ExtBarLoc_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Does nothing while DoRecalc is false, which SetAllA_Click sets while it rewrites box
            // types. Index 0 of ExtBarLoc sets bRevTopFrNo, and the rest of the handler derives
            // rigging from that flag.
            if (!DoRecalc)
            {
                return;
            }

            ConfigVM.bRevTopFrNo = ConfigVM.ExtBarLoc.Index == 0;

            // The top frame type is read from the combo's displayed name, so the branches below
            // depend on GetFrameType mapping that name.
            var selectedFrame = GetFrameType(ConfigVM.ArrayFrameTop.Value);
            if (selectedFrame == FrameCtrlType.A12Frame)
            {
                // A landscape A12 top frame takes the extended one-bar rigging whatever the bar
                // location. Other orientations pick ext2 or ext1 from bRevTopFrNo, in the same way
                // GetRiggingForTopFrame does.
                if (ConfigVM.FrameOrientation.ModelValue == FrameOrientationType.Landscape)
                {
                    ConfigMdl.RiggingTop = Rigging.A12_1_bar_hor_extended;
                }
                else
                {
                    ConfigMdl.RiggingTop = ConfigVM.bRevTopFrNo ? Rigging.A12_1_bar_hor_std_ext2 : Rigging.A12_1_bar_hor_std_ext1;
                }

                ConfigVM.FrameTypeChanged(MappingMdl.GetCurrentSystemType(), false);
            }
            else if (selectedFrame != FrameCtrlType.A8Frame
                && selectedFrame != FrameCtrlType.A8MFFrame
                && ConfigVM.Reversing == ConfigModel.ReverseMode.ReverseExtensionBar)
            {
                // For flown arrays the top rigging is recomputed. A bottom pickup bar that pairs
                // only with certain top riggings is then replaced by another bar, and the bottom
                // combo's text is updated to match.
                if (ArrayMdl.ClusterType == ClusterType.Flown)
                {
                    ConfigMdl.RiggingTop = GetRiggingForTopFrame(selectedFrame);
                    if (ConfigMdl.RiggingTop != Rigging.SCV20_HC_SCV25_18
                        && ConfigMdl.RiggingTop != Rigging.SCV25_A_V25
                        && ConfigMdl.RiggingBot == Rigging.VT25XT_HC_A12_PB)
                    {
                        ConfigMdl.RiggingBot = Rigging.V_20_VTX_A12_PB;
                        ConfigVM.FrameBottom.Value = GetFrameName(FrameCtrlType.V20PB);
                    }

                    if (ConfigMdl.RiggingTop != Rigging.V25XT_HC_V25_18
                        && ConfigMdl.RiggingBot == Rigging.V25_SCV25_V20_PB_SF)
                    {
                        ConfigMdl.RiggingBot = Rigging.VT25_HC_A8_PB;
                        ConfigVM.FrameBottom.Value = GetFrameName(FrameCtrlType.VT25PB);
                    }
                }
                else if (ArrayMdl.ClusterType == ClusterType.Ground)
                {
                    // For ground stacks the bottom rigging is read again from the bottom frame
                    // name. Its four V25XT/SCV20 variant pairs set the allowed frame angle range:
                    // the maximum is entry 1 of one extension table, and the minimum is the
                    // negated entry 1 of the other, with the tables swapped for the _18 variants.
                    // Any other rigging keeps the previous GSFrAngMax and GSFrAngMin.
                    ConfigMdl.RiggingBot = GetRiggingForFrame(ConfigVM.FrameBottom.Value);
                    var doSplaysV25xt0 = (ConfigMdl.RiggingBot == Rigging.V25XT_HC_V25) || (ConfigMdl.RiggingBot == Rigging.V25XT_24_tab_V25);
                    var doSplaysV25xt18 = (ConfigMdl.RiggingBot == Rigging.V25XT_HC_V25_18) || (ConfigMdl.RiggingBot == Rigging.V25XT_24_tab_V25_18);

                    var doSplaysSrcV25xt18 = (ConfigMdl.RiggingBot == Rigging.SCV20_HC_SCV25_18) || (ConfigMdl.RiggingBot == Rigging.SCV20_24_tab_SCV25_18);
                    var doSplaysSrcV25xt0 = (ConfigMdl.RiggingBot == Rigging.SCV20_HC_SCV25) || (ConfigMdl.RiggingBot == Rigging.SCV20_24_tab_SCV25);

                    if (doSplaysV25xt0)
                    {
                        GSFrAngMax = ConfigVM.Data.GSAngMaxV25Ext1[1];
                        GSFrAngMin = -ConfigVM.Data.GSAngMaxV25Ext2[1];
                    }
                    else if (doSplaysV25xt18)
                    {
                        GSFrAngMax = ConfigVM.Data.GSAngMaxV25Ext2[1];
                        GSFrAngMin = -ConfigVM.Data.GSAngMaxV25Ext1[1];
                    }
                    else if (doSplaysSrcV25xt0)
                    {
                        GSFrAngMax = ConfigVM.Data.GSAngMaxV20Ext1[1];
                        GSFrAngMin = -ConfigVM.Data.GSAngMaxV20Ext2[1];
                    }
                    else if (doSplaysSrcV25xt18)
                    {
                        GSFrAngMax = ConfigVM.Data.GSAngMaxV20Ext2[1];
                        GSFrAngMin = -ConfigVM.Data.GSAngMaxV20Ext1[1];
                    }

                    // The frame angle and the array sight angle are reset to 0, and the stack is
                    // recalculated from that, so an earlier ground angle does not survive a bar
                    // change.
                    GSFrAng = 0;

                    ArrayMdl.Angle = GSFrAng;
                    CalcSA1();
                    BoxesInit();
                }

                ConfigVM.FrameTypeChanged(MappingMdl.GetCurrentSystemType(), false);
            }

            // SetFlownTopFrame gets the same index-0 flag. When it returns true the frame type
            // update runs again, so FrameTypeChanged can run twice in one call.
            if (SetFlownTopFrame(ConfigVM.ExtBarLoc.Index == 0))
            {
                ConfigVM.FrameTypeChanged(MappingMdl.GetCurrentSystemType(), false);
            }

            // Box 0's angle text is reset and rigging values are recomputed after all rigging
            // changes. The top frame panel repaints on every call, and the text panel only when
            // _bRedraw is set.
            setBoxZeroAngle();

            DataChanged();

            ConfigVM.CalcRiggingValues();
            ConfigVM.panelTopFrame.Refresh();

            if (_bRedraw)
            {
                ConfigVM.panelTextC.Refresh();
            }
        }

        /// <summary>
        /// Writes only box 0's view text; that box's model values AngPin and AngDeg are not touched
        /// here.
        /// </summary>
        private void setBoxZeroAngle()
        {
            // Always set BoxZeroAngle to 0.
            ArrayVM.Speakers[0].BoxAngleString.Text = "0";
        }

        /// <summary>
        /// Cable Weight ReScroll Event
        /// </summary>
        /// <param name="sender">CW ScrollBar</param>
        /// <param name="e">Scroll event data</param>
        public void CW_Scroll(object sender, ScrollEventArgs e)
        {
            // The scroll direction is inverted: SmallDecrement adds one step to
            // ConfigMdl.CableWeight and SmallIncrement removes one. The step is 25 passed through
            // weightConverter.ImperialToMetric, so the stored weight is in the converter's metric
            // unit. Other scroll types change nothing but still run the check and recalculation
            // below.
            var ClusterWgtScrollChng = OptionsMdl.weightConverter.ImperialToMetric(25F);
            var ClusterWgt = ConfigMdl.CableWeight;
            if (e.Type == ScrollEventType.SmallDecrement)
            {
                ClusterWgt += ClusterWgtScrollChng;
            }
            else if (e.Type == ScrollEventType.SmallIncrement)
            {
                // A weight already at 0 returns at once with no recalculation. A remainder smaller
                // than one step is clamped to 0.
                if (ClusterWgt == 0)
                {
                    return;
                }
                ClusterWgt -= ClusterWgtScrollChng;
                if (ClusterWgt < 0)
                {
                    ClusterWgt = 0;
                }
            }

            // 25 Lb steps
            float clusterMaxIn = 1000F;
            // The limit of 1000 and the new weight are compared in the display unit. For English
            // units both are multiplied by kg2lbl and rounded half up by adding 0.5 and
            // truncating; otherwise only the weight is rounded this way. In metric, 1000.4 rounds
            // to 1000 and passes, while 1000.6 rounds to 1001 and is refused without being stored.
            float currentClusterWgtIn = ClusterWgt;
            if (OptionsMdl.Units == DataUnits.English)
            {
                clusterMaxIn = (int)(clusterMaxIn * kg2lbl + 0.5F);
                currentClusterWgtIn = (int)(ClusterWgt * kg2lbl + 0.5F);
            }
            else
            {
                currentClusterWgtIn = (int)(ClusterWgt + 0.5F);
            }

            if (currentClusterWgtIn > clusterMaxIn)
            {
                BaseMessageBox.Show("Cable weight cannot be more than " + Math.Round(clusterMaxIn) + " " + StrUnits, "ERROR",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The new weight is written back only here. The text box is then rebuilt from the
            // model and rigging values are recalculated.
            ConfigMdl.CableWeight = ClusterWgt;
            ConfigVM.CableWeight.ConstructText("0");

            ConfigVM.CalcRiggingValues();

            DataChanged();

            if (_bRedraw)
            {
                ConfigVM.panelTextC.Refresh();
            }
        }

        /// <summary>
        /// Sight Angle Leave Event Handler
        /// </summary>
        /// <param name="value">SA text</param>
        public bool SA_Leave(string value)
        {
            // Unparsable text shows the parse error and returns false. An angle equal to the
            // current one returns true without recalculating. Flown and VTXB12Sub arrays accept
            // any value after clamping and rounding, while ground stacks pass it to a setter that
            // can refuse it.
            strBuf = value;
            /* General case */

            float ang;
            try
            {
                ang = Local.parseUIFloat(strBuf);
            }
            catch (Exception ex)
            {
                BaseMessageBox.Show("Wrong input. Reason: " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (ArrayMdl.Angle == ang)
            {
                return true;
            }

            if (ArrayMdl.ClusterType == ClusterType.Flown || ArrayMdl.ClusterType == ClusterType.VTXB12Sub)
            {
                // Values beyond ±90 are clamped; others are rounded to one decimal, half away from
                // zero. For example, 12.37 gives 123.7 + 0.5 = 124.2, truncated to 124, so 12.4.
                // Likewise -3.46 gives -34.6 - 0.5 = -35.1, truncated toward zero to -35, so -3.5.
                if (ang > 90)
                {
                    ang = 90;
                }
                else if (ang < -90)
                {
                    ang = -90;
                }
                else
                {
                    if (ang < 0)
                    {
                        ang = ((int)(ang * 10 - 0.5)) / 10.0f;
                    }
                    else
                    {
                        ang = ((int)(ang * 10 + 0.5)) / 10.0f;
                    }
                }

                ArrayMdl.Angle = ang;
                ArrayMdl.OnPropertyChanged("Angle");
                // The scrollbar value truncates the shifted angle before doubling it, so -90 to 90
                // maps to 0 to 360 in even steps. For example, 12.4 gives (int)102.4 = 102, times
                // 2 = 204.
                ArrayVM.SbSA1.Value = (int)(ang + 90) * 2;
                BoxesInit();
            }
            else
            {
                // validate user input only if ground stack

                if (ConfigMdl.RiggingBot >= Rigging.AL28_3_bar_ext)
                {
                    // The rigging test relies on enum order: bottom riggings from AL28_3_bar_ext
                    // onward use SetGSangV25, and all earlier ones use SetGSang. A setter
                    // returning false ends the call with true and no recalculation.
                    if (!SetGSangV25(ang))
                    {
                        return true;
                    }
                }
                else if (!SetGSang(ang))
                { //4-8
                    return true;
                }

                // BoxesInit runs both before and after CalcSA1, the same sequence used after other
                // ground angle changes in this class.
                BoxesInit();
                CalcSA1();
                BoxesInit();
            }

            DataChanged();

            ConfigVM.CalcBoxes();

            ConfigVM.CalcRiggingValues();

            if (_bRedraw)
            {
                ConfigVM.panelTextC.Refresh();
            }

            // After the shared recalculation, the sight angles are applied again through
            // SetSightAngles.
            SetSightAngles();

            return true;
        }


        /// <summary>
        /// Sight Angle Leave Event Handler for SA1A
        /// </summary>
        /// <param name="value">SA text</param>
        public bool SA1A_Leave(string value)
        {
            // Follows SA_Leave's parsing, refusal and clamping rules, with the rounding written as
            // a single ±0.5 offset. Ground stacks are also pivoted for the current package before
            // recalculating. The call ends with AcousticRestart and FrRespUpdate instead of a
            // panel repaint and SetSightAngles.
            strBuf = value;
            /* General case */

            float ang;
            try
            {
                ang = Local.parseUIFloat(strBuf);
            }
            catch (Exception ex)
            {
                BaseMessageBox.Show("Wrong input. Reason: " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (ArrayMdl.Angle == ang)
            {
                return true;
            }

            if (ArrayMdl.ClusterType == ClusterType.Flown || ArrayMdl.ClusterType == ClusterType.VTXB12Sub)
            {
                if (ang > 90)
                {
                    ang = 90;
                }
                else if (ang < -90)
                {
                    ang = -90;
                }
                else
                {
                    var offset = (ang < 0) ? -0.5f : 0.5f;
                    ang = ((int)(ang * 10 + offset)) / 10.0f;
                }

                ArrayMdl.Angle = ang;
                ArrayMdl.OnPropertyChanged("Angle");
                ArrayVM.SbSA1.Value = (int)(ang + 90) * 2;
                BoxesInit();
            }
            else
            {
                // validate user input only if ground stack for Sight angle
                if (ConfigMdl.RiggingBot >= Rigging.AL28_3_bar_ext)
                {
                    if (!SetGSangV25(ang))
                    {
                        return true;
                    }
                }
                else if (!SetGSang(ang))
                { //4-8
                    return true;
                }

                if (ArrayMdl.ClusterType == ClusterType.Ground)
                {
                    // The pivot depends on the package. PackageB pivots A12, PackageC pivots V20,
                    // and PackageD pivots V25 unless the bottom rigging is A12_AL28_1_bar_ext or
                    // AL28_2_bar_ext. Other packages skip the pivot.
                    var systemType = MappingMdl.GetCurrentSystemType();
                    if (systemType == SystemTypes.PackageB)
                    {
                        // Do Pivot A12
                        DoPivotA12();
                    }
                    else if (systemType == SystemTypes.PackageC)
                    {
                        // Do Pivot V20
                        DoPivotV20();
                    }
                    else if ((systemType == SystemTypes.PackageD) &&
                            ((ConfigMdl.RiggingBot != Rigging.A12_AL28_1_bar_ext) &&
                            (ConfigMdl.RiggingBot != Rigging.AL28_2_bar_ext)))
                    {
                        // Do Pivot V25
                        DoPivotV25();
                    }

                    BoxesInit();
                    CalcSA1();
                    BoxesInit();
                }
            }

            ConfigVM.CalcBoxes();
            ConfigVM.CalcRiggingValues();

            DataChanged();

            AcousticRestart(true);

            FrRespUpdate();

            return true;
        }


        /// <summary>
        /// Reads one box's accessory angle text and drops any degree symbol, so "5°" is parsed as
        /// 5. The value is accepted only when float.TryParse succeeds and SetAccessoryAngle takes
        /// it; SetAccessoryAngle is not called when parsing fails. On refusal the allowed angles
        /// are listed, and the text is restored from the model's current AngleValue.
        /// </summary>
        public bool AccessoryAngle_Leave(int boxNumber)
        {
            var angleVM = ArrayVM.Speakers[boxNumber].AccessoryVM.Angle;
            var strValue = angleVM.Text;
            if (!string.IsNullOrWhiteSpace(angleVM.Text) && angleVM.Text.Contains(OptionsModel.DegreeSymbol))
            {
                strValue = angleVM.Text.Replace(OptionsModel.DegreeSymbol, string.Empty);
            }
            var result = float.TryParse(strValue, out var val) && ArrayVM.Speakers[boxNumber].AccessoryVM.SetAccessoryAngle(val);

            if (!result && BaseMessageBox.Show("Valid values : " + ArrayVM.Speakers[boxNumber].AccessoryVM.PossibleAngles, "WRONG ANGLE!", MessageBoxButtons.OK, MessageBoxIcon.Error) == DialogResult.OK)
            {
                angleVM.Text = ArrayMdl.Speakers[boxNumber].Accessory.AngleValue.ToString();
            }

            return result;
        }

        /// <summary>
        /// After an accessory angle change, a ground stack derives its sight angle with CalcSA1,
        /// while other cluster types use SetSightAngles. Both paths then rebuild boxes, rigging,
        /// acoustics and frequency response.
        /// </summary>
        public void AccessoryAngle_Change()
        {
            if (ArrayMdl.ClusterType == ClusterType.Ground)
            {
                CalcSA1();
            }
            else
            {
                SetSightAngles();
            }
            BoxesInit();
            ConfigVM.CalcBoxes();
            DataChanged();

            ConfigVM.CalcRiggingValues();

            AcousticRestart(true);

            FrRespUpdate();
        }

        /// <summary>
        /// An index at or beyond ArrayMdl.NumBoxes only gets the text 0 and returns true. For other
        /// boxes, the box type picks the mode number passed to GetSA, which writes into the model's
        /// AngPin by reference. A false from GetSA returns false before anything is recalculated.
        /// </summary>
        public bool SA2A_Leave(int boxNum)
        {
            // auto 0 angle for add box
            if (boxNum >= ArrayMdl.NumBoxes)
            {
                ArrayVM.Speakers[boxNum].BoxAngleString.Text = "0";
                return true;
            }
            if (ArrayMdl.Speakers[boxNum].Type == BoxTypes.AC28 || ArrayMdl.Speakers[boxNum].Type == BoxTypes.AM28)
            {
                if (!GetSA(boxNum, ref ArrayMdl.Speakers[boxNum].AngPin, 1))
                {
                    return false;
                }
            }
            else if (ArrayMdl.Speakers[boxNum].Type == BoxTypes.SB218)
            {
                if (!GetSA(boxNum, ref ArrayMdl.Speakers[boxNum].AngPin, 9))
                {
                    return false;
                }
            }
            else if (ArrayMdl.Speakers[boxNum].Type == BoxTypes.AS28)
            {
                // An AS28 in a flown array reads the previous box, so boxNum must be at least 1
                // here. After an AS28 it uses mode 7, after an ASB28 mode 8, and after any other
                // type GetSA is not called.
                if (ArrayMdl.ClusterType == ClusterType.Flown)
                {
                    if (ArrayMdl.Speakers[boxNum - 1].Type == BoxTypes.AS28)
                    {
                        if (!GetSA(boxNum, ref ArrayMdl.Speakers[boxNum].AngPin, 7))
                        {
                            return false;
                        }
                    }
                    else if (ArrayMdl.Speakers[boxNum - 1].Type == BoxTypes.ASB28)
                    {
                        if (!GetSA(boxNum, ref ArrayMdl.Speakers[boxNum].AngPin, 8))
                        {
                            return false;
                        }
                    }
                }
                else if (ArrayMdl.ClusterType == ClusterType.Ground)
                {
                    if (!GetSA(boxNum, ref ArrayMdl.Speakers[boxNum].AngPin, 7))
                    {
                        return false;
                    }
                }
            }
            else if (ArrayMdl.Speakers[boxNum].Type == BoxTypes.ASB28)
            {
                // An ASB28 is handled only from index 2 on, and only after an AS28; any other
                // ASB28 skips GetSA.
                if (boxNum > 1 && ArrayMdl.Speakers[boxNum - 1].Type == BoxTypes.AS28)
                {
                    if (!GetSA(boxNum, ref ArrayMdl.Speakers[boxNum].AngPin, 8))
                    {
                        return false;
                    }
                }
            }
            else if (ArrayMdl.Speakers[boxNum].Type == BoxTypes.AL28 ||
                     ArrayMdl.Speakers[boxNum].Type == BoxTypes.ABA28 ||
                     ArrayMdl.Speakers[boxNum].Type == BoxTypes.WB28)
            {
                if (!GetSA(boxNum, ref ArrayMdl.Speakers[boxNum].AngPin, 11))
                {
                    return false;
                }
            }
            else if (ArrayMdl.Speakers[boxNum].Type == BoxTypes.A160)
            {
                if (!GetSA(boxNum, ref ArrayMdl.Speakers[boxNum].AngPin, 12))
                {
                    return false;
                }
            }
            else if (ArrayMdl.Speakers[boxNum].Type == BoxTypes.V12 ||
                     ArrayMdl.Speakers[boxNum].Type == BoxTypes.V15)
            {
                if (!GetSA(boxNum, ref ArrayMdl.Speakers[boxNum].AngPin, 13))
                {
                    return false;
                }
            }
            else
            {
                // Every box with one before it (the top box of a flown array has none).
                if (boxNum - TraverseOneBox >= 0)
                {
                    if (!GetSA(boxNum, ref ArrayMdl.Speakers[boxNum].AngPin, 1))
                    {
                        return false;
                    }
                }
            }

            // Change detection compares the text with OldBoxAngleString, so an unchanged value
            // skips DataChanged, the acoustic restart and the sub delay reset. FrRespUpdate and
            // the BoxAngleReset event run either way.
            if (ArrayVM.Speakers[boxNum].BoxAngleString.Text != ArrayVM.Speakers[boxNum].OldBoxAngleString)
            {
                DataChanged();
                AcousticRestart(true);
                ArrayVM.Speakers[boxNum].OldBoxAngleString = ArrayVM.Speakers[boxNum].BoxAngleString.Text;
                MappingVM.FlownSubResetDelays(false);
            }

            FrRespUpdate();
            BoxAngleReset?.Invoke(this, new EventArgs());
            return true;
        }


        /// <summary>
        /// Returns false, after a warning, only under all of these conditions: dual front/back
        /// suspension, a blank bottom frame, one of the three listed top riggings, both attach
        /// points non-zero, and the points 3 or fewer apart. For example, front 5 and rear 8 differ
        /// by 3 and are refused, while 5 and 9 pass. The outer if has no braces and governs only
        /// the nested if.
        /// </summary>
        bool suspensionPointsAreApartEnough()
        {
            // A12/AL28 dual suspension point and Dual Top Frame
            if (ConfigVM.IsDualFrontBackSuspensionPoint() && ConfigMdl.RiggingBot == Rigging.BlankFrame &&
                IsOneOf(ConfigMdl.RiggingTop, Rigging.A12_AL28_1_bar_ext, Rigging.AL28_2_bar_ext, Rigging.AL28_3_bar_ext))
                if ((ConfigVM.RearAttachPoint.IntValue) != 0 &&
                   (ConfigVM.FrontAttachPoint.IntValue) != 0)
                {
                    if (Math.Abs(ConfigVM.FrontAttachPoint.IntValue - ConfigVM.RearAttachPoint.IntValue) <= 3)
                    {
                        BaseMessageBox.Show("Suspension points must be 4 holes apart!", "WRONG FRONT ATTACH POINT",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }

            return true;
        }

        /// <summary>
        /// CalcRiggingValues runs on every call. Marking data changed and repainting wait for
        /// DoRecalc, and the text panel also needs _bRedraw.
        /// </summary>
        void refreshAfterAttachPointChange()
        {
            ConfigVM.CalcRiggingValues();
            if (DoRecalc)
            {
                DataChanged();

                if (_bRedraw)
                {
                    ConfigVM.panelTextC.Refresh();
                }

                ConfigVM.panelTopFrame.Refresh();
            }
        }

        /// <summary>
        /// Only flown arrays react. If the front point is too close to the rear one, the front
        /// combo is moved to the entry 2 places before the rear entry for the two listed riggings,
        /// or 3 places before for others, provided that entry exists. For example, rear index 6
        /// with a gap of 3 gives front index 3. FrontRigPoint then takes the combo's value unless
        /// it is 0.
        /// </summary>
        private void FrontPoint_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!ArrayMdl.IsFlown)
            {
                return;
            }

            if (!suspensionPointsAreApartEnough())
            {
                var pointsApart = 3;

                if (ConfigMdl.RiggingTop == Rigging.A12_AL28_1_bar_ext || ConfigMdl.RiggingTop == Rigging.AL28_2_bar_ext)
                {
                    pointsApart = 2;
                }

                if ((ConfigVM.RearAttachPoint.Index - pointsApart) >= 0)
                {
                    ConfigVM.FrontAttachPoint.Index = ConfigVM.RearAttachPoint.Index - pointsApart;
                }
            }

            if (ConfigVM.FrontAttachPoint.IntValue != 0)
            {
                ConfigMdl.FrontRigPoint = ConfigVM.FrontAttachPoint.IntValue;
            }

            refreshAfterAttachPointChange();
        }

        /// <summary>
        /// Mirrors the front handler: a rear point too close to the front one is moved 2 or 3
        /// entries after the front entry. RearRigPoint then takes the combo's value unless it is 0.
        /// </summary>
        private void RearPoint_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!ArrayMdl.IsFlown)
            {
                return;
            }

            if (!suspensionPointsAreApartEnough())
            {
                if (ConfigMdl.RiggingTop == Rigging.A12_AL28_1_bar_ext || ConfigMdl.RiggingTop == Rigging.AL28_2_bar_ext)
                {
                    ConfigVM.RearAttachPoint.Index = ConfigVM.FrontAttachPoint.Index + 2;
                }
                else
                {
                    ConfigVM.RearAttachPoint.Index = ConfigVM.FrontAttachPoint.Index + 3;
                }
            }

            if (ConfigVM.RearAttachPoint.IntValue != 0)
            {
                ConfigMdl.RearRigPoint = ConfigVM.RearAttachPoint.IntValue;
            }

            refreshAfterAttachPointChange();
        }
        #region Method - Handler

        /// <summary>
        /// Gives every box after box 0 the type of box 0; nothing happens with no boxes or for
        /// VTXB12Sub clusters. DoRecalc is false and _bSetAll is true while boxes are rewritten, so
        /// handlers that check DoRecalc stay idle. Both flags are restored before the recalculation
        /// chain at the end.
        /// </summary>
        public void SetAllA_Click()
        {
            if (ArrayMdl.NumBoxes == 0 || ArrayMdl.ClusterType == ClusterType.VTXB12Sub)
            {
                return;
            }

            _bSetAll = true;

            // Box 0's list index is used only for ASB28 and AM28 subs; its displayed name is used
            // for all other boxes.
            var bufBTypePosition = ArrayVM.Speakers[0].BoxType.Index;
            var bufBType = ArrayMdl.BoxZero.Type;
            var BName = ArrayVM.Speakers[0].BoxType.Value;
            DoRecalc = false;

            if (ArrayMdl.NumBoxes > 1)
            {
                var i = 1;
                // This test holds for flown and ground clusters. Any other cluster type keeps its
                // box types but still gets the angle enabling below.
                if (ArrayMdl.ClusterType == ClusterType.Flown || (ArrayMdl.ClusterType == ClusterType.Ground))
                {
                    var bIsFirstFrontOrSubwoofer = bufBType == BoxTypes.AL28 || bufBType == BoxTypes.ABA28;
                    for (var j = i; j < ArrayMdl.NumBoxes; j++)
                    {
                        // Orientation false marks a sub. ASB28 and AM28 keep subs on the next list
                        // entry after box 0's type; any other type turns the sub into a
                        // front-facing box with normal polarity.
                        // Box 0's type is chosen by its name: the lists below the top box are
                        // shorter, so its place in box 0's list is no place in theirs.
                        if (ArrayMdl.Speakers[j].Orientation)
                        {
                            ArrayVM.Speakers[j].BoxType.Value = BName;
                        }
                        else if ((bufBType == BoxTypes.ASB28) || (bufBType == BoxTypes.AM28))
                        {
                            ArrayVM.Speakers[j].BoxType.Index = bufBTypePosition + 1;
                        }
                        else
                        {
                            ArrayVM.Speakers[j].BoxType.Value = BName;
                            ArrayMdl.Speakers[j].Polarity = true;
                            ArrayMdl.Speakers[j].Orientation = true;
                        }

                        // If the model type still differs from box 0's, an AL28 or ABA28 top box
                        // sets the type directly, while any other top type goes through
                        // CBBoxChanged so the box's dependent settings follow. In both cases
                        // dataTMprev records box 0's type for that box.
                        var bIsDifferentType = ArrayMdl.Speakers[j].Type != bufBType;
                        if (bIsDifferentType)
                        {
                            if (bIsFirstFrontOrSubwoofer)
                            {
                                ArrayMdl.Speakers[j].Type = bufBType;
                            }
                            else  //to update selected Box and their behavior
                            {
                                CBBoxChanged(j);
                            }

                            dataTMprev[j] = bufBType;
                        }
                    }
                }
            }

            // Angle fields are then enabled from orientations. A front box's angle is enabled only
            // when the box before it is also front, and a sub disables its own angle and the next
            // box's. With front, front, sub, front, box 1 stays enabled while boxes 2 and 3 are
            // disabled; CheckEnableAngle then runs on each box after this.
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                if (ArrayMdl.Speakers[i].Orientation) //if its not subwoofer then disable angle except which precedes subs
                {
                    if (i > 0)
                    {
                        ArrayVM.Speakers[i].BoxAngleString.Enabled = ArrayMdl.Speakers[i - 1].Orientation;
                    }

                    if ((i < ArrayMdl.NumBoxes - 1) && ArrayMdl.Speakers[i + 1].Orientation)
                    {
                        ArrayVM.Speakers[i + 1].BoxAngleString.Enabled = true;
                    }
                }
                else //enable angle only for preceding box
                {
                    if (i > 0)
                    {
                        ArrayVM.Speakers[i].BoxAngleString.Enabled = false;
                    }

                    if (i < ArrayMdl.NumBoxes - 1)
                    {
                        ArrayVM.Speakers[i + 1].BoxAngleString.Enabled = false;
                    }
                }
            }

            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                CheckEnableAngle(i);
            }

            // Recalculation resumes only after the flags are restored: BoxesInit, a ground sight
            // angle pass, sub and frequency response checks, rigging, an acoustic restart, and a
            // new frequency response calculation.
            DataChanged();
            _bSetAll = false;
            DoRecalc = true;
            BoxesInit();

            if (ArrayMdl.ClusterType == ClusterType.Ground)
            {
                CalcSA1();
                BoxesInit();
            }

            CheckSubs();
            FRcheck();
            ConfigVM.CalcRiggingValues();

            AcousticRestart(true);
            MappingVM.StartFRcalc();

        }
        #endregion

        #region INFO Menu Item events		
        /// <summary>
        /// save new project
        /// </summary>
        public void WriteProject(string fname)
        {
            // An empty name saves with null, and any other name saves under that name, both
            // without the dialog flag. fname must not be null, because its Length is read.
            if (fname.Length == 0)
            {
                SaveProject(null, false);
            }
            else
            {
                SaveProject(fname, false);
            }
        }
        #region FILE toolStrip Menu Item event handlers

        /// <summary>
        /// Save toolstripButton saving
        /// </summary>
        public void SaveToolStripButton_Click(object a = null, EventArgs __ = null)
        {
            // Saves under the current FileName through WriteProject, so an empty FileName reaches
            // SaveProject as null.
            WriteProject(FileName);
        }

        /// <summary>
        /// SaveAs toolstrip menu item with dialog box	
        /// </summary> 
        public void SaveAsToolStripMenuItem_Click(object a = null, EventArgs __ = null)
        {
            // Passes only the file name part of FileName, without its folder, and sets the dialog
            // flag.
            SaveProject(Path.GetFileName(FileName), true);
        }
        #endregion FILE
        #endregion INFO

        #endregion

        #region Method - On/Off SPL Portal Related Menu Handler

        /// <summary>
        /// Config tab pressed
        /// </summary>
        public void TabArrayConf_Enter()
        {
            // Requests cancellation of the first busy background worker in the order SPL, Iso,
            // _bgWorkerAtten; only one worker is asked per call. CancelAsync only requests the
            // stop and does not wait for it.
            if (MappingVM.BgWorkerSPL.IsBusy)
            {
                MappingVM.BgWorkerSPL.CancelAsync();
            }
            else if (MappingVM.BgWorkerIso.IsBusy)
            {
                MappingVM.BgWorkerIso.CancelAsync();
            }
            else if (MappingVM._bgWorkerAtten.IsBusy)
            {
                MappingVM._bgWorkerAtten.CancelAsync();
            }

            // ExtBarPos is saved before the view models are rebuilt and written back afterwards.
            // The combo index is one less than the stored position, so position 2 selects entry 1.
            var bufExtBarPos = ConfigVM.Model.ExtBarPos;
            SetupConfigViewModels(ArrayVM, ConfigVM, MappingMdl.GetCurrentSystemType());
            ConfigVM.Model.ExtBarPos = bufExtBarPos;
            ConfigVM.ExtBarPos.Index = bufExtBarPos - 1;

            // update sight angle text box from model
            int basePlateIdx = GetIndexOfBasePlate();
            // Any index above -1 counts as a base plate, and the array's sight angle is then taken
            // from that box's accessory angle.
            if (basePlateIdx > -1)
            {
                ArrayMdl.Angle = ArrayMdl.Speakers[basePlateIdx].Accessory.AngleValue;
            }
        }
        /// <summary>
        /// Rebuilds the config view models for the current system type, without the worker
        /// cancellation, extension bar restore and base plate step that TabArrayConf_Enter adds.
        /// </summary>
        public void SetupConfigViewModels()
        {
            SetupConfigViewModels(ArrayVM, ConfigVM, MappingMdl.GetCurrentSystemType());
        }

        #endregion On/Off SPL Portal Related Menu Handler
    }
}
