/*
 * Handles edits to the speaker array on the main form. It steps box delays, reacts when the user
 * picks a new box type at one index, and works out which box types each following position may
 * hold. CBBoxChanged writes the chosen type into ArrayMdl, then adjusts angle fields, rigging,
 * frame options and neighbouring boxes in ArrayVM. It then calls SetDescendantBoxes and refreshes
 * circuiting and speaker settings. The allowed-type chain runs from SetNewDescendantBox through
 * GetNewDescendantBoxOptions, which asks the model for descendant lists, then
 * refineAllowableAtIndex, which narrows them, then setAllowableBoxTypes, which pushes them to the
 * view model. Every step between neighbouring boxes uses TraverseOneBox.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using System.Windows.Controls;
using System.Windows.Forms;

using ELRITRA.Properties;

using LACModel;

using LACUtilities;
#endregion

namespace ELRITRA
{
    public partial class LAC : Form, IFileManager, IClipboardManager, IErrMessage, INotifyPropertyChanged
    {
        /// <summary>
        /// Moves box n's delay up or down by one DelStep and never lets it go below zero. For
        /// example, Del 0.5 with DelStep 1 and a decrement gives -0.5, which is stored as 0. A
        /// subwoofer changes alone; every other box is written with the same value.
        /// </summary>
        private void HandleDelayChange(int n, bool increment)
        {
            // The new value is built from the selected box's current Del, even when it is then
            // copied to all full-range boxes.
            float del = ArrayMdl.Speakers[n].Del + (increment ? DelStep : -DelStep);
            if (del < 0) del = 0;
            if (ArrayMdl.Speakers[n].IsSub)
            {
                // The chained assignment stores the clamped value in Del and then gives DelDisp
                // that same value.
                ArrayMdl.Speakers[n].DelDisp = ArrayMdl.Speakers[n].Del = del;
            }
            else
            {
                // Full-range boxes move together: each takes the selected box's new, clamped
                // delay, as a delay typed on any of them does.
                for (int i = 0; i < ArrayMdl.NumBoxes; i++)
                {
                    if (!ArrayMdl.Speakers[i].IsSub)
                    {
                        ArrayMdl.Speakers[i].Del = del;
                        ArrayMdl.Speakers[i].DelDisp = ArrayMdl.Speakers[i].Del;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the box-type selector at index ind changes. ind indexes both
        /// ArrayMdl.Speakers and ArrayVM.Speakers, and nothing here checks it against NumBoxes.
        /// Model changes come first, then angle and enable-state fixes for this box and its
        /// neighbours, then top-box or pair presets, and last the descendant and circuiting
        /// refresh, which sees all the earlier edits.
        /// </summary>
        public void CBBoxChanged(int ind)
        {
            // An empty array returns before any speaker slot is read or written.
            if (ArrayMdl.NumBoxes == 0) return;

            // Store the current configuration in the Array Model
            ArrayMdl.Speakers[ind].Type = GetBT(ArrayVM.Speakers[ind].BoxType.Value);

            // Keeps the type just stored, per index, in dataTMprev.
            dataTMprev[ind] = ArrayMdl.Speakers[ind].Type;

            // The top frame control is enabled exactly when the array is flown.
            ConfigVM.ArrayFrameTop.Enabled = ArrayMdl.IsFlown;

            // prev can be -1 and next can run past the used boxes. The code below reads prev only
            // when ind > 0 and next only when ind < 23 or ind < NumBoxes - 1.
            var prev = ind - 1;
            var next = ind + 1;

            // Reset the CnA and Dly values for the changed box
            FiltersInitInd(ind);

            // Only a change at the first or the last box rebuilds frame and rigging options.
            if (ind == 0 || ArrayMdl.IsLastBox(ind))
            {
                if (ArrayMdl.IsFlown)
                {
                    // A flown array gets its configuration options rebuilt from the current system
                    // type.
                    ConfigVM.SetConfigOptions(MappingMdl.GetCurrentSystemType());
                }
                else if (ArrayMdl.ClusterType == ClusterType.GROUNDSTACK && MappingMdl.GetCurrentSystemType().IsOneOf(SystemTypes.SX18, SystemTypes.SX28, SystemTypes.VT18, SystemTypes.VT28))
                {
                    // A ground stack of SX18, SX28, VT18 or VT28 enables the bottom frame. SX28
                    // also forces bottom rigging to RG_HangCartF. SX18 resets the actual-angle
                    // text to "0" for the four listed box types.
                    ConfigVM.FrameBottom.Enabled = true;

                    if (MappingMdl.GetCurrentSystemType() == SystemTypes.SX28)
                    {
                        ConfigMdl.RiggingBot = Rigging.RG_HangCartF;
                    }
                    else if (MappingMdl.GetCurrentSystemType() == SystemTypes.SX18)
                    {
                        if (ArrayMdl.Speakers[ind].Type.IsOneOf(BoxTypes.BoxAngle_7_50, BoxTypes.BoxAngle_7_5172, BoxTypes.BoxAngle_7_50_172, BoxTypes.BoxAngle_7_50_Combo))
                        {
                            ArrayVM.Speakers[ind].BoxActualString = "0";
                        }
                    }
                }
            }

            // The next box's pin limit is recomputed after this box's new type is stored, and a
            // larger pin is pulled down to it. For example, a limit of 5 and a pin of 8 leave the
            // pin at 5.
            if (ind < (ArrayMdl.NumBoxes - 1))
            {
                int trimAngT = ArrayModelLogic.GetAngTMax(ArrayMdl, ind + 1);
                if (ArrayMdl.Speakers[ind + 1].AngPin > trimAngT)
                {
                    ArrayMdl.Speakers[ind + 1].AngPin = trimAngT;                   
                }
            }

            // A subwoofer locks its angle at 0 when it sits below another subwoofer or a
            // BoxAngleMin, and then updates the box after it.
            if (ArrayMdl.Speakers[ind].Type == BoxTypes.BoxAngleSubwoofer)
            {
                if (ind > 0)
                {
                    if (ArrayMdl.Speakers[prev].Type == BoxTypes.BoxAngleSubwoofer || ArrayMdl.Speakers[prev].Type == BoxTypes.BoxAngleMin)
                    {
                        ArrayMdl.Speakers[ind].AngPin = 0;
                        ArrayMdl.Speakers[ind].AngDeg = 0;
                        ArrayVM.Speakers[ind].BoxAngleString.Text = "0";
                        ArrayVM.Speakers[ind].BoxAngleString.Enabled = false;
                    }
                }

                if (ind < 23)
                {
                    // A subwoofer after this one is zeroed and locked too. A BoxAngleMin after it
                    // is unlocked, and a pin above 1 becomes pin 1 shown as 10 degrees.
                    if (ArrayMdl.Speakers[next].Type == BoxTypes.BoxAngleSubwoofer)
                    {
                        ArrayMdl.Speakers[next].AngPin = 0;
                        ArrayMdl.Speakers[next].AngDeg = 0;
                        ArrayVM.Speakers[next].BoxAngleString.Text = "0";
                        ArrayVM.Speakers[next].BoxAngleString.Enabled = false;
                    }
                    else if (ArrayMdl.Speakers[next].Type == BoxTypes.BoxAngleMin)
                    {
                        ArrayVM.Speakers[next].BoxAngleString.Enabled = true;
                        if (ArrayMdl.Speakers[next].AngPin > 1)
                        {
                            ArrayMdl.Speakers[next].AngPin = 1;

                            ArrayMdl.Speakers[next].AngDeg = 10;
                            ArrayVM.Speakers[next].BoxAngleString.Text = "10";
                        }
                    }
                }
            }
            else if (ArrayMdl.Speakers[ind].Type == BoxTypes.BoxAngle2Zero && ArrayMdl.ClusterType == ClusterType.GROUNDSTACK)
            {
                // In a ground stack, a BoxAngle2Zero cannot have its own angle edited.
                ArrayVM.Speakers[ind].BoxAngleString.Enabled = false;
            }
            else if (ArrayMdl.Speakers[ind].Type == BoxTypes.BoxAngleMin && ArrayMdl.ClusterType == ClusterType.GROUNDSTACK)
            {
                // A ground-stacked BoxAngleMin re-enables the angle of a subwoofer directly after
                // it, which the subwoofer branch above may have locked.
                if (ind < (ArrayMdl.NumBoxes - 1))
                {
                    int nextIndex = ind + 1;
                    if (ArrayMdl.Speakers[nextIndex].Type == BoxTypes.BoxAngleSubwoofer)
                    {
                        ArrayVM.Speakers[nextIndex].BoxAngleString.Enabled = true;
                    }
                }
            }
            else
            {
                // Every other type, including a flown BoxAngleMin, unlocks its own angle field and
                // the next one.
                ArrayVM.Speakers[ind].BoxAngleString.Enabled = true;

                if (ind < 23)
                {
                    ArrayVM.Speakers[next].BoxAngleString.Enabled = true;
                }

                // In a ground stack the limits apply to the next box. A pin above 10 becomes 10
                // degrees, and a shown "7.5" is replaced by "8" in both model and view.
                if (ArrayMdl.ClusterType == ClusterType.GROUNDSTACK)
                {
                    if (ind < (ArrayMdl.NumBoxes - 1))
                    {
                        int nextIndex = ind + 1;
                        if (ArrayMdl.Speakers[nextIndex].AngPin > 10)
                        {
                            ArrayMdl.Speakers[nextIndex].AngPin = 10;

                            ArrayMdl.Speakers[nextIndex].AngDeg = 10;
                            ArrayVM.Speakers[nextIndex].BoxAngleString.Text = "10";
                        }
                        else if (ArrayVM.Speakers[nextIndex].BoxAngleString.Text == "7.5")
                        {
                            ArrayMdl.Speakers[nextIndex].AngDeg = 8;
                            ArrayVM.Speakers[nextIndex].BoxAngleString.Text = "8";
                        }
                    }
                }
                else if (ArrayMdl.Speakers[ind].Type == BoxTypes.BoxAngleMin)
                {
                    if (ArrayMdl.Speakers[ind].AngPin > 12)
                    {
                        ArrayMdl.Speakers[ind].AngPin = 12;

                        ArrayMdl.Speakers[ind].AngDeg = 12.5F;
                        ArrayVM.Speakers[ind].BoxAngleString.ConstructText(null);
                    }
                }
                else if (ArrayMdl.Speakers[ind].AngPin > 10)
                {
                    ArrayMdl.Speakers[ind].AngPin = 10;

                    ArrayMdl.Speakers[ind].AngDeg = 10;
                    ArrayVM.Speakers[ind].BoxAngleString.Text = "10";
                }
                else
                {
                    // This test compares against 7.5 formatted with the current culture, while the
                    // ground-stack test above compares against the literal "7.5".
                    if (ArrayVM.Speakers[ind].BoxAngleString.Text == 7.5F.ToString())
                    {
                        ArrayMdl.Speakers[ind].AngDeg = 8;
                        ArrayVM.Speakers[ind].BoxAngleString.Text = "8";
                    }
                }
            }

            // In a flown array, a BoxAngleMin placed after a BoxCornerZero or BoxAngle2 may have
            // at most six boxes from ind to the end.
            if (ArrayMdl.ClusterType == ClusterType.FLOWN)
            {
                if (ArrayMdl.Speakers[ind].Type == BoxTypes.BoxAngleMin && ind > 0 && (ArrayMdl.Speakers[prev].Type == BoxTypes.BoxCornerZero || ArrayMdl.Speakers[prev].Type == BoxTypes.BoxAngle2))
                {
                    // Counts the boxes from ind to the end. For example, NumBoxes 12 and ind 3
                    // give 9, so 3 boxes are cut and 9 remain, leaving indices 3 to 8, which is
                    // six boxes.
                    int bxsB28 = ArrayMdl.NumBoxes - ind;
                    if (bxsB28 > 6)
                    {
                        BaseMessageBox.Show(Resources.WarningVTX8, "WARNING", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        int numBoxesOld = ArrayMdl.NumBoxes;

                        // The count is cut through the form's NumBoxes property. TabInit is then
                        // given the count read before the cut and ArrayMdl.NumBoxes read after it.
                        NumBoxes = NumBoxes - (bxsB28 - 6);
                        TabInit(numBoxesOld, ArrayMdl.NumBoxes);

                    }
                }
            }
            else if (ArrayMdl.ClusterType == ClusterType.GROUNDSTACK)
            {
                bWSet = false;
            }

            // Pushes this box's data to the configuration view model after the angle and count
            // edits above.
            ConfigVM.SetBoxData(ind, true, true);

            // The top box gets presets based on ArrayMdl.BoxZero's type. The first five cases
            // leave it as it is.
            if (ind == 0)
            {
                #region // Handle the top box of the array
                switch (ArrayMdl.BoxZero.Type)
                {
                    case BoxTypes.BoxAngleMin:
                        break;
                    case BoxTypes.BoxAngleSubwoofer:
                        break;
                    case BoxTypes.BoxAngle2Zero:
                        break;
                    case BoxTypes.BoxAngle_7_5172:
                        break;
                    case BoxTypes.BoxAngle_7_50_Combo:
                        break;
                    case BoxTypes.BoxCornerZero:
                    // A corner or angle-0 top box shows angle "0" under every rigging choice.
                    case BoxTypes.BoxAngle0:
                        if (ConfigMdl.RiggingTop.IsOneOf(Rigging.RG_Veritcal, Rigging.RG_VerticalL20, Rigging.RG_VerticalRight, Rigging.RG_VerticalRight154, Rigging.RG_VerticalRight20))
                        {
                            ArrayVM.Speakers[0].BoxAngleString.Text = "0";
                        }
                        else
                        {
                            ArrayVM.Speakers[0].BoxAngleString.Text = "0";
                        }
                        break;
                    case BoxTypes.BoxAngle2:
                        ArrayVM.Speakers[0].BoxAngleString.Text = "0";
                        break;
                    case BoxTypes.BoxAngle2Q_90i:
                    case BoxTypes.BoxAngle2_90i:

                        // For the two 90i types, RG_VerticalLBAxisS sets the angle value to .25,
                        // and any other rigging sets the user text to "0".
                        if (ConfigMdl.RiggingTop == Rigging.RG_VerticalLBAxisS)
                        {
                            ArrayVM.Speakers[0].BoxAngleString.Value = .25F;
                        }
                        else
                        {
                            ArrayVM.Speakers[0].BoxAngleString.UserText = "0";
                        }

                        if (ArrayMdl.ClusterType == ClusterType.GROUNDSTACK)
                        {
                            // A ground-stacked 90i top box sets the frame angle to -15 in GSFrAng
                            // and ArrayMdl.Angle before BoxesInit and CalcBoxes run, then sets
                            // both riggings.
                            GSFrAng = -15;

                            ArrayMdl.Angle = GSFrAng;

                            BoxesInit();

                            ConfigVM.CalcBoxes();

                            ConfigMdl.RiggingTop = Rigging.RG_Arrayy5; // RG_Arrayy5 is the first one allowable. The combobox changed event handler will set it, anyway
                            ConfigMdl.RiggingBot = Rigging.RG_HangCartF;
                        }
                        break;
                    case BoxTypes.BoxAngle_10:
                        if (ArrayMdl.ClusterType != ClusterType.GROUNDSTACK)
                        {
                            // Outside a ground stack, a BoxAngle_10 top box gets the value 6 with
                            // user text "0".
                            ArrayVM.Speakers[0].BoxAngleString.Value = 6;
                            ArrayVM.Speakers[0].BoxAngleString.UserText = "0";
                        }
                        break;
                    case BoxTypes.BoxAngle_7_5:
                        if (ArrayMdl.ClusterType != ClusterType.GROUNDSTACK)
                        {
                            // Outside a ground stack, a BoxAngle_7_5 top box gets the value 4 with
                            // user text "0".
                            ArrayVM.Speakers[0].BoxAngleString.Value = 4;
                            ArrayVM.Speakers[0].BoxAngleString.UserText = "0";
                        }
                        break;
                    case BoxTypes.BoxAngle_0_10:
                        ArrayVM.Speakers[0].BoxAngleString.UserText = "0";
                        // When box 1 is the partner type, a BoxAngle_0_10 on top raises "BoxAngle"
                        // on cabinet 1 so that view re-reads its angle.
                        if (ArrayMdl.NumBoxes > 1 && BoxTypes.BoxAngle_10 == ArrayMdl.Speakers[1].Type)
                        {
                            ArrayVM.CabinetList[1].OnPropertyChanged("BoxAngle");
                        }
                        break;
                    case BoxTypes.BoxAngle_7_50:
                        ArrayVM.Speakers[0].BoxAngleString.UserText = "0";
                        // Same as the BoxAngle_0_10 case, with BoxAngle_7_5 as the partner type of
                        // box 1.
                        if (ArrayMdl.NumBoxes > 1 && BoxTypes.BoxAngle_7_5 == ArrayMdl.Speakers[1].Type)
                        {
                            ArrayVM.CabinetList[1].OnPropertyChanged("BoxAngle");
                        }
                        break;
                    case BoxTypes.BoxAngle_7_50_172:
                        ArrayVM.Speakers[0].BoxAngleString.UserText = "0";
                        if (ArrayMdl.NumBoxes > 1 && BoxTypes.BoxAngle_7_5 == ArrayMdl.Speakers[1].Type)
                        {
                            ArrayVM.CabinetList[1].OnPropertyChanged("BoxAngle");
                        }
                        break;
                }
                #endregion  
            }
            else
            {
                #region // This is a good time to check for Coincidental Cab Equalities...
                // A box below the top may form a pair with the box before it. When it does, its
                // pin and degrees become 0 and its fields take fixed values. For example, a
                // BoxAngle_10 at index 4 after a BoxAngle_0_10 gets pin 0, degrees 0, value 6,
                // user text "0" and C text "6".
                switch (ArrayMdl.Speakers[ind].Type)
                {
                    case BoxTypes.BoxAngle_10:
                        if (ArrayMdl.Speakers[ind - 1].Type == BoxTypes.BoxAngle_0_10 || ArrayMdl.Speakers[ind - 1].Type == BoxTypes.BoxAngle_0_172)
                        {
                            ArrayMdl.Speakers[ind].AngPin = 0;
                            ArrayMdl.Speakers[ind].AngDeg = 0;

                            ArrayVM.Speakers[ind].BoxAngleString.Value = 6;
                            ArrayVM.Speakers[ind].BoxAngleString.UserText = "0";
                            ArrayVM.Speakers[ind].BoxAngleStringC.UserText = "6";
                        }
                        break;
                    case BoxTypes.BoxAngle_7_5:
                        if (ArrayMdl.Speakers[ind - 1].Type == BoxTypes.BoxAngle_7_50 || ArrayMdl.Speakers[ind - 1].Type == BoxTypes.BoxAngle_7_5172 || ArrayMdl.Speakers[ind - 1].Type == BoxTypes.BoxAngle_7_50_172 || ArrayMdl.Speakers[ind - 1].Type == BoxTypes.BoxAngle_7_50_Combo)
                        {
                            ArrayMdl.Speakers[ind].AngPin = 0;
                            ArrayMdl.Speakers[ind].AngDeg = 0;

                            ArrayVM.Speakers[ind].BoxAngleString.Value = 4;
                            ArrayVM.Speakers[ind].BoxAngleString.UserText = "0";
                            ArrayVM.Speakers[ind].BoxAngleStringC.UserText = "4";
                        }
                        break;
                    // BoxAngle_0_10 checks both ways: backward against the box before it, and
                    // forward against a BoxAngle_10 after it.
                    case BoxTypes.BoxAngle_0_10:
                        if (ArrayMdl.Speakers[ind - 1].Type == BoxTypes.BoxAngle_0_10 || ArrayMdl.Speakers[ind - 1].Type == BoxTypes.BoxAngle_0_172)
                        {
                            ArrayMdl.Speakers[ind].AngPin = 0;
                            ArrayMdl.Speakers[ind].AngDeg = 0;

                            ArrayVM.Speakers[ind].BoxAngleString.Value = 0;
                            ArrayVM.Speakers[ind].BoxAngleString.UserText = "0";
                            ArrayVM.Speakers[ind].BoxAngleStringC.UserText = "0";
                            ArrayVM.CabinetList[ind].OnPropertyChanged("BoxAngle");
                        }

                        // The forward check is guarded by NumBoxes, so the last box never reads
                        // past the array.
                        if (ind < (ArrayMdl.NumBoxes - 1) && ArrayMdl.Speakers[ind + 1].Type == BoxTypes.BoxAngle_10)
                        {
                            int nextInd = ind + 1;

                            ArrayMdl.Speakers[nextInd].AngPin = 0;
                            ArrayMdl.Speakers[nextInd].AngDeg = 0;

                            ArrayVM.Speakers[nextInd].BoxAngleString.Value = 6;
                            ArrayVM.Speakers[nextInd].BoxAngleString.UserText = "0";
                            ArrayVM.Speakers[nextInd].BoxAngleStringC.UserText = "6";
                            ArrayVM.CabinetList[nextInd].OnPropertyChanged("BoxAngle");
                        }
                        break;
                    // BoxAngle_7_50 also checks both ways: backward against the 7_50 and 7_5172
                    // types, forward against a following BoxAngle_7_5.
                    case BoxTypes.BoxAngle_7_50:
                        if (ArrayMdl.Speakers[ind - 1].Type == BoxTypes.BoxAngle_7_50 || ArrayMdl.Speakers[ind - 1].Type == BoxTypes.BoxAngle_7_5172)
                        {
                            ArrayMdl.Speakers[ind].AngPin = 0;
                            ArrayMdl.Speakers[ind].AngDeg = 0;

                            ArrayVM.Speakers[ind].BoxAngleString.Value = 0;
                            ArrayVM.Speakers[ind].BoxAngleString.UserText = "0";
                            ArrayVM.Speakers[ind].BoxAngleStringC.UserText = "0";
                            ArrayVM.CabinetList[ind].OnPropertyChanged("BoxAngle");
                        }

                        if (ind < (ArrayMdl.NumBoxes - 1) && ArrayMdl.Speakers[ind + 1].Type == BoxTypes.BoxAngle_7_5)
                        {
                            int nextInd = ind + 1;

                            ArrayMdl.Speakers[nextInd].AngPin = 0;
                            ArrayMdl.Speakers[nextInd].AngDeg = 0;

                            ArrayVM.Speakers[nextInd].BoxAngleString.Value = 4;
                            ArrayVM.Speakers[nextInd].BoxAngleString.UserText = "0";
                            ArrayVM.Speakers[nextInd].BoxAngleStringC.UserText = "4";
                            ArrayVM.CabinetList[nextInd].OnPropertyChanged("BoxAngle");
                        }
                        break;
                    // BoxAngle_7_50_172 checks only the box before it, with no forward fix.
                    case BoxTypes.BoxAngle_7_50_172:
                        if (ArrayMdl.Speakers[ind - 1].Type == BoxTypes.BoxAngle_7_50_172 || ArrayMdl.Speakers[ind - 1].Type == BoxTypes.BoxAngle_7_50_Combo)
                        {
                            ArrayMdl.Speakers[ind].AngPin = 0;
                            ArrayMdl.Speakers[ind].AngDeg = 0;

                            ArrayVM.Speakers[ind].BoxAngleString.Value = 0;
                            ArrayVM.Speakers[ind].BoxAngleString.UserText = "0";
                            ArrayVM.Speakers[ind].BoxAngleStringC.UserText = "0";
                            ArrayVM.CabinetList[ind].OnPropertyChanged("BoxAngle");
                        }
                        break;
                }
                #endregion  
            }

            // These run last so that descendant options, circuiting and speaker evaluation all see
            // the types and angles set above.
            SetDescendantBoxes(ind);

            MappingVM.RefineCircuiting(ind);

            MappingVM.EvaluateSpeakerSettings(true);
        }

        /// <summary>
        /// Gets the allowed types for the box after one of type prevBoxType. The Ref list is tried
        /// only when isLastBox is true, then DescEx, then Desc, and the first key found wins. If
        /// the model reports failure or no key is present, the out list is a new empty list and the
        /// result is false.
        /// </summary>
        private bool GetNewDescendantBoxOptions(BoxTypes prevBoxType, out List<BoxTypes> descendantBoxTypes, bool isLastBox = true)
        {
            // A new dictionary is made for each call and filled by the model through ref.
            var boxTypes = new Dictionary<BoxReference, System.Collections.Generic.List<BoxTypes>>();
            if (ArrayMdl.GetAllowableDescendants(MappingMdl.GetCurrentSystemType(), prevBoxType, ref boxTypes))
            {
                if ((isLastBox && boxTypes.TryGetValue(BoxReference.Ref, out descendantBoxTypes)) || boxTypes.TryGetValue(BoxReference.DescEx, out descendantBoxTypes) || boxTypes.TryGetValue(BoxReference.Desc, out descendantBoxTypes))
                {
                    return true;
                }
            }

            descendantBoxTypes = new List<BoxTypes>();
            return false;
        }

        /// <summary>
        /// Same lookup, with the previous box given by its name and turned into a type by GetBT.
        /// isLastBox must be given here.
        /// </summary>
        private bool GetNewDescendantBoxOptions(string boxName, out List<BoxTypes> descendantBoxTypes, bool isLastBox)
        {
            var prevBoxType = GetBT(boxName);
            return GetNewDescendantBoxOptions(prevBoxType, out descendantBoxTypes, isLastBox);
        }


        #region // This section contains the code for creating a set of allowable box options for a given index...

        /// <summary>
        /// Removes from allowableBoxTypes, in place, the types not allowed at workingIndex.
        /// Ground-stack rules run first, then rules for the current system type. It reads boxes one
        /// TraverseOneBox step back, so workingIndex must have a box before it in that direction.
        /// </summary>
        private void refineAllowableAtIndex(int workingIndex, ref List<BoxTypes> allowableBoxTypes)
        {
            if (ArrayMdl.ClusterType == ClusterType.GROUNDSTACK)
            {
                int kk = 0;
                int ss = 0;
                int rr = 0;
                // Looks back at no more than three earlier boxes. The loop has no lower index
                // bound: it stops only at a BoxTypeZero entry or after three steps. ss counts
                // subwoofers and rr counts REAR subwoofers. The first non-sub box it meets removes
                // every sub type and ends the walk.
                for (int i = workingIndex - TraverseOneBox; ArrayMdl.Speakers[i].Type != BoxTypes.BoxTypeZero && kk < 3; i -= TraverseOneBox, kk++)
                {
                    if (ArrayMdl.Speakers[i].IsSub)
                    {
                        ss++;
                        if (ArrayMdl.Speakers[i].IsREAR) rr++;
                    }
                    else
                    {
                        allowableBoxTypes.RemoveAll(box => SpeakerModel.IsSubBox(box)); // remove all Subwoofers
                        break;
                    }
                }
                // The first two indices may not hold REAR types in a ground stack.
                if (workingIndex <= 1) allowableBoxTypes.RemoveAll(box => SpeakerModel.IsREARBox(box)); // remove all REAR
                // VT28 and B28 ground stacks never offer BoxAngleMin.
                if (MappingMdl.GetCurrentSystemType().IsOneOf(SystemTypes.VT28, SystemTypes.B28)) allowableBoxTypes.RemoveAll(box => box == BoxTypes.BoxAngleMin);
            }

            // Is there a coincidental advantage for certain Box Pairs?..yes, here's the explanation...
            // Take a look at the function "CBBoxChanged(.)" to see how the CnA and Dly for each associated
            // DESCENDANT box are set accordingly.
            switch (MappingMdl.GetCurrentSystemType())
            {
                case SystemTypes.VT28:
                case SystemTypes.B28:
                    // For VT28 and B28, a sub one step back removes BoxAngleMin only at the last
                    // box. A BoxAngleMin one step back keeps only types that IsBoxNotSameAs does
                    // not reject for it.
                    if (ArrayMdl.Speakers[workingIndex - TraverseOneBox].IsSub)
                    {
                        if (ArrayMdl.IsLastBox(workingIndex)) allowableBoxTypes.RemoveAll(box => box == BoxTypes.BoxAngleMin);
                    }
                    else if (BoxTypes.BoxAngleMin == ArrayMdl.Speakers[workingIndex - TraverseOneBox].Type)
                    {
                        allowableBoxTypes.RemoveAll(box => SpeakerModel.IsBoxNotSameAs(box, ArrayMdl.Speakers[workingIndex - TraverseOneBox].Type));
                    }
                    break;
                case SystemTypes.SX18:
                case SystemTypes.B18:
                case SystemTypes.V18R:
                    // distFr counts from the top when flown and from the last index otherwise. For
                    // example, a 10-box ground stack at workingIndex 3 gives 9 - 3 = 6.
                    int distFr = ArrayMdl.IsFlown ? workingIndex : (ArrayMdl.NumBoxes - 1) - workingIndex;
                    int? adjNum = null;
                    if (ArrayMdl.NumB18s > 0)
                    {
                        adjNum = 24;
                    }
                    else if (ArrayMdl.NumB28s > 0)
                    {
                        adjNum = 24;
                    }

                    // A null adjNum fails the first test through its null check, and the lifted
                    // comparison distFr == null in the else is false, so nothing is removed. With
                    // 24, distFr 24 or more drops subs, and distFr 23 drops REAR types.
                    if (distFr >= adjNum.GetValueOrDefault() && adjNum != null)
                    {
                        allowableBoxTypes.RemoveAll(box => SpeakerModel.IsSubBox(box)); // Just SUB
                    }
                    else if (distFr == adjNum - 1)
                    {
                        allowableBoxTypes.RemoveAll(box => SpeakerModel.IsREARBox(box)); // All 918(S) and 928(S)
                    }
                    break;
                case SystemTypes.B15:
                case SystemTypes.V15R:
                    // B15 and V15R use the same distance rule, but only NumB15s can set adjNum.
                    distFr = ArrayMdl.IsFlown ? workingIndex : (ArrayMdl.NumBoxes - 1) - workingIndex;
                    adjNum = null;
                    if (ArrayMdl.NumB15s > 0)
                    {
                        adjNum = 24;
                    }

                    if (distFr >= adjNum.GetValueOrDefault() && adjNum != null)
                    {
                        allowableBoxTypes.RemoveAll(box => SpeakerModel.IsSubBox(box)); // Just SUB
                    }
                    else if (distFr == adjNum - 1)
                    {
                        allowableBoxTypes.RemoveAll(box => SpeakerModel.IsREARBox(box)); // All 918(S) and 928(S)
                    }
                    break;

                case SystemTypes.SX18S:
                case SystemTypes.SX28S:
                    // SX18S and SX28S always count from the last index, whether or not the array
                    // is flown.
                    distFr = (ArrayMdl.NumBoxes - 1) - workingIndex;
                    adjNum = null;
                    if (ArrayMdl.Num918Ss > 0)
                    {
                        adjNum = 24;
                    }
                    else if (ArrayMdl.Num928Ss > 0)
                    {
                        adjNum = 24;
                    }

                    if (distFr >= adjNum.GetValueOrDefault() && adjNum != null)
                    {
                        allowableBoxTypes.RemoveAll(box => SpeakerModel.IsSubBox(box)); // SUB
                    }
                    else if (distFr == adjNum - 1)
                    {
                        allowableBoxTypes.RemoveAll(box => SpeakerModel.IsREARBox(box)); // All 918(S) and 928(S)
                    }
                    break;
            }
        }

        /// <summary>
        /// Narrows the list for workingIndex, keeps the current type if it is still allowed, and
        /// otherwise picks a replacement. It returns true when the model type changed or the view
        /// model reported new options or a new selection.
        /// </summary>
        private bool setAllowableBoxTypes(int workingIndex, List<BoxTypes> allowableBoxTypes)
        {
            bool changed = false;

            // This copies the reference and not the list, so refineAllowableAtIndex shrinks the
            // caller's list. That is also why NextIndex, handed allowableBoxTypes, indexes the
            // refined list.
            var allowableAtWorkingIndex = allowableBoxTypes;

            refineAllowableAtIndex(workingIndex, ref allowableAtWorkingIndex);  // optionally modifies the allowableAtWorkingIndex

            var newBoxInd = allowableAtWorkingIndex.IndexOf(ArrayMdl.Speakers[workingIndex].Type);
            // With an empty refined list, newBoxInd stays -1 and the model type is left as it was.
            if (newBoxInd < 0 && allowableAtWorkingIndex.Count > 0)
            {
                newBoxInd = this.NextIndex(workingIndex, allowableBoxTypes);
                ArrayMdl.Speakers[workingIndex].Type = allowableAtWorkingIndex[newBoxInd];
                // The replacement type also sets Draft, from the type's HALF_ANGLE_DRAFT dimension
                // in Data.
                ArrayMdl.Speakers[workingIndex].Draft = Data.getValueForDimension(allowableAtWorkingIndex[newBoxInd], BoxDimension_.HALF_ANGLE_DRAFT);

                changed = true;
            }

            // The refined list and chosen index are sent to the view model, which reports whether
            // anything differed.
            var boxTypesChanged = ArrayVM.Speakers[workingIndex].SetOptionsAndIndexIfDifferent(0, newBoxInd, allowableAtWorkingIndex.ToArray());

            return changed || boxTypesChanged;
        }

        // The next index calculation needs to consider the options of the next lower speaker to which this speaker will be adjacent...
        //      if the current speaker has no allowable options, and is the first split's first box that has been set...
        //      we know that we've already set speaker we will be adjacent to
        private int NextIndex(int workingIndex, List<BoxTypes> allowableBoxTypes)
        {
            // Defaults to 0, the first allowed type. Only in a ground stack whose first box is
            // REAR, with workingIndex two steps past IndexOfFirstBox, does it pick the position of
            // the type of the box one step back.
            int nextInd = 0;
            var isRearOfFirstSplit = ArrayMdl.ClusterType == ClusterType.GROUNDSTACK && ArrayMdl.FirstBox.IsREAR && (workingIndex - TraverseOneBox - TraverseOneBox) == ArrayMdl.IndexOfFirstBox;
            if (isRearOfFirstSplit)
            {
                nextInd = allowableBoxTypes.IndexOf(ArrayMdl.Speakers[workingIndex - ArrayMdl.TraverseOneBox].Type);
            }
            return nextInd;
        }

        // This function looks at the box type of the previous box (with regard to the degree of FLOWN traversed),
        // calculates the set of allowable box types for all selection controls below this one, 
        // and selects a new box type for the next index control based on where it is within
        // the boundary of its control group, given its type
        public bool SetNewDescendantBox(int refBoxIndex)
        {
            // A negative index changes nothing and reports false.
            if (refBoxIndex < 0) return false;

            var setBoxIndices = new HashSet<int>();

            var boxTypes = new Dictionary<BoxReference, List<BoxTypes>>();
            var descendantBoxTypes = new List<BoxTypes>();
            // When HadNoDescendants holds, the reference box is checked first against what the box
            // one step before it allows. Only DescEx and Desc are used here, never Ref.
            if (HadNoDescendants(refBoxIndex))
            {
                var ind = refBoxIndex - TraverseOneBox;
                if (ind >= 0 && ArrayMdl.GetAllowableDescendants(MappingMdl.GetCurrentSystemType(), ArrayMdl.Speakers[ind].Type, ref boxTypes))
                {
                    if (boxTypes.TryGetValue(BoxReference.DescEx, out descendantBoxTypes) || boxTypes.TryGetValue(BoxReference.Desc, out descendantBoxTypes))
                    {
                        if (setAllowableBoxTypes(refBoxIndex, descendantBoxTypes))
                        {
                            setBoxIndices.Add(refBoxIndex);
                        }
                    }
                }
            }

            // The box one step on is then limited by the reference box's type. The Ref list is
            // allowed only when that box is the last index.
            var workingIndex = refBoxIndex + TraverseOneBox;
            if (GetNewDescendantBoxOptions(ArrayMdl.Speakers[refBoxIndex].Type, out descendantBoxTypes, isLastBox: (workingIndex == ArrayMdl.NumBoxes - 1)))
            {
                if (setAllowableBoxTypes(workingIndex, descendantBoxTypes))
                {
                    setBoxIndices.Add(workingIndex);
                }

                // UpdatedComboBox is raised once per changed index, and only on the path where
                // descendant options were found.
                foreach (var boxInd in setBoxIndices)
                {
                    this.UpdatedComboBox?.Invoke(this.ArrayVM.Speakers[boxInd].BoxType, new EventArgs());
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Gives ArrayMdl.TraverseOneBox. Every walk between neighbouring boxes in this code moves
        /// by it.
        /// </summary>
        public int TraverseOneBox
        {
            get { return ArrayMdl.TraverseOneBox; }
        }
        #endregion

        #region Event Handlers //
        /// <summary>
        /// In a flown array only the last index qualifies. Otherwise index 1 qualifies, or any
        /// index whose box one step further is BoxTypeZero.
        /// </summary>
        private bool HadNoDescendants(int index)
        {
            var result = false;
            if (ArrayMdl.IsFlown)
            {
                result = index == (ArrayMdl.NumBoxes - 1);
            }
            else
            {
                result = index == 1 || ArrayMdl.Speakers[index + ArrayMdl.TraverseOneBox].Type == BoxTypes.BoxTypeZero;
            }
            return result;
        }

        /// <summary>
        /// Same flown rule as HadNoDescendants, but otherwise only index 0 qualifies.
        /// </summary>
        private bool HasNoDescendants(int index)
        {
            var result = false;
            if (ArrayMdl.IsFlown)
            {
                result = index == (ArrayMdl.NumBoxes - 1);
            }
            else
            {
                result = index == 0;
            }
            return result;
        }

        // Shared Properties //
        private bool IsWithinBoundaryMinusOne(int index)
        {
            return MathHelper.InRange(1, index, (ArrayMdl.NumBoxes - 1) - 1);
        }

        /// <summary>
        /// The boundary check itself is left to ArrayMdl.
        /// </summary>
        public bool IsWithinBoundary(int index)
        {
            return ArrayMdl.IsWithinBoundary(index);
        }

        #endregion
    }
}
