/*
 * These are the event handlers and configuration steps of the LAC form. They recalculate angles or
 * delays according to the cluster type and fill in each box's calculated angle text for the
 * configuration view. They also handle angle-pin and box-count scrolling, box grouping, the EQ
 * dialog closing, box type changes, and the closing sequence. Venue planes are copied to and
 * pasted from the clipboard in a sectioned text format whose corner numbering ties each plane to
 * its points. The handlers share ArrayMdl, ArrayVM, ConfigVM, MappingVM and VenueMdl, and most of
 * those that change the array call DataChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using EQGraphControl;
using ELRITRA.Properties;
using LACModel;
using LACUtilities;
using static ELRITRA.ArrayModelLogic;
using static ELRITRA.OptionsModelLogic;
using static ELRITRA.VenueVM;

namespace ELRITRA
{
    public partial class LAC : Form, IFileManager, IClipboardManager, IErrMessage, INotifyPropertyChanged
    {
        #region Configuration

        /// <summary>
        /// DataChanged runs before the cluster-specific work. Ground subwoofer clusters get their
        /// delays calculated and the display switched to the room panel. Ground-stacked clusters
        /// use their own angle calculation, and every other cluster type uses CalcAngles.
        /// </summary>
        public void CalcAnglesOrDelays()
        {
            DataChanged();

            if (ArrayMdl.ClusterType == ClusterType.GroundSubwoofer)
            {
                CalcGSoEDelays();
                Switch2panelRoom();
            }
            else if (ArrayMdl.ClusterType == ClusterType.GroundStacked)
            {
                this.CalcAnglesGS();
            }
            else
            {
                CalcAngles();
            }
        }

        /// <summary>
        /// Fills each speaker's BoxAngleStringC text from either the neighbouring box's angle
        /// string or a pin-position string, then recalculates the rigging values. Static, so it
        /// works only on the view models passed in and the given system type.
        /// </summary>
        public static void SetupConfigViewModels(ArrayVM ArrayVM, ConfigVM ConfigVM, SystemTypes currSystemType)
        {
            ConfigModel ConfigMdl = ConfigVM.Model;
            ArrayModel ArrayMdl = ArrayVM.Model;

            // Ground-stacked arrays lose all top-frame options and keep only the bottom frame
            // enabled, while line arrays re-enable the top frame. Any other cluster type leaves
            // both frames as they are.
            if (ArrayMdl.ClusterType == ClusterType.GroundStacked)
            {
                ConfigVM.ArrayFrameTop.Options.Clear();
                ConfigVM.ArrayFrameTop.Enabled = false;
                ConfigVM.FrameBottom.Enabled = true;
            }
            else if (ArrayMdl.ClusterType == ClusterType.Line)
            {
                ConfigVM.ArrayFrameTop.Enabled = true;
            }

            // The sight angles are set before any angle text is copied below, so the copied
            // strings are the updated ones.
            SetSightAngles(ArrayVM, currSystemType);

            // i and loopEnd are indices of the first box and the box at the end. The loops below
            // step between them by TraverseOneBox.
            int i = ArrayMdl.IndexOfFirstBox;
            int loopEnd = ArrayMdl.IndexOfBoxAtEnd;

            if (currSystemType == SystemTypes.DualHF)
            {
                // albus stays true when no speaker has a Boss accessory, and then no angle text is
                // set for a ground-stacked DualHF array. bossIndex ends at the position of the
                // first Boss speaker.
                bool albus = true;
                if (ArrayMdl.ClusterType == ClusterType.GroundStacked)
                {
                    int bossIndex = 0;
                    foreach (var item in ArrayVM.Speakers)
                    {
                        if (item.AccessoryVM.Type == AccessoryType.Boss)
                        {
                            albus = false;
                            break;
                        }

                        bossIndex++;
                    }

                    if (!albus)
                    {
                        for (int i1 = 0; i1 < ArrayMdl.NumBoxes; i1++)
                        {
                            if (i1 == bossIndex)
                            {
                                // For the Boss box, an accessory AngleValue of -3 shows "12.5",
                                // and any other value shows 15 plus the value. For example, an
                                // AngleValue of -5 gives "10".
                                if (ArrayMdl.Speakers[i1].Accessory.AngleValue == -3)
                                {
                                    ArrayVM.Speakers[i1].BoxAngleStringC.Text = "12.5";
                                }

                                else
                                {
                                    ArrayVM.Speakers[i1].BoxAngleStringC.Text = (15 + ArrayMdl.Speakers[i1].Accessory.AngleValue).ToString();

                                }
                            }
                            else
                            {
                                // Every other box shows its own angle string unchanged.
                                ArrayVM.Speakers[i1].BoxAngleStringC.Text = ArrayVM.Speakers[i1].BoxAngleString.Text;
                            }
                        }
                    }
                }
                else
                {
                    // The loop ends through the break on the MathHelper.InBetween test over i,
                    // loopEnd - TraverseOneBox and i1, since its own condition tests i, which the
                    // loop never changes. When i equals loopEnd it does not run at all.
                    for (int i1 = i; i != loopEnd; i1 += ArrayMdl.TraverseOneBox)
                    {
                        if (!MathHelper.InBetween(i, loopEnd - ArrayMdl.TraverseOneBox, i1))
                        {
                            break;
                        }

                        // Each box takes the angle string of the next box in the traversal
                        // direction, so the angle between two boxes is shown on the first of them.
                        ArrayVM.Speakers[i1].BoxAngleStringC.Text = ArrayVM.Speakers[i1 + ArrayMdl.TraverseOneBox].BoxAngleString.Text;
                    }

                    // The box at the end has no next box, so its calculated angle is shown as "0".
                    ArrayVM.Speakers[loopEnd].BoxAngleStringC.Text = "0";
                }
            }
            else
            {
                // The pin-position strings are built with the invariant culture, so they use a
                // decimal point whatever the user's locale. They are indexed by box position, like
                // ArrayVM.Speakers.
                string[] pinPosStrings = GetPinPosStrings(ArrayMdl, ConfigMdl, ArrayVM, CultureInfo.InvariantCulture);
                for (int i1 = i; i != loopEnd; i1 += ArrayMdl.TraverseOneBox)
                {
                    if (!MathHelper.InBetween(i, loopEnd - ArrayMdl.TraverseOneBox, i1))
                    {
                        break;
                    }

                    // AV7215 boxes and boxes whose accessory counts for the calculation show the
                    // next box's angle string. Every other box shows its pin-position string.
                    if (PropertyHelper.IsEqual(GetStrType(BoxTypes.AV7215), ArrayVM.Speakers[i1].BoxType.Value) || ArrayVM.Speakers[i1].AccessoryVM.ConsiderForCalculation)
                    {
                        ArrayVM.Speakers[i1].BoxAngleStringC.Text = ArrayVM.Speakers[i1 + ArrayMdl.TraverseOneBox].BoxAngleString.Text;
                    }
                    else
                    {
                        ArrayVM.Speakers[i1].BoxAngleStringC.Text = pinPosStrings[i1];
                    }
                }

                // At the end box an AV7215 shows "0", matching the case above where there is no
                // next box to copy from. Other types show their own pin-position string.
                if (PropertyHelper.IsEqual(GetStrType(BoxTypes.AV7215), ArrayVM.Speakers[loopEnd].BoxType.Value))
                {
                    ArrayVM.Speakers[loopEnd].BoxAngleStringC.Text = "0";
                }
                else
                {
                    ArrayVM.Speakers[loopEnd].BoxAngleStringC.Text = pinPosStrings[loopEnd];
                }
            }


            // The rigging values are recalculated after all angle texts are set. The
            // IsFrameAngleDisplayed notification then tells anything bound to the config view
            // model to re-read that property.
            ConfigVM.CalcRiggingValues();

            ConfigVM.OnPropertyChanged("IsFrameAngleDisplayed");

            return;
        }
        #endregion

        #region ListBoxAngle Changes
        /// <summary>
        /// The directions are inverted: SmallIncrement selects the previous angle of the box's
        /// accessory and SmallDecrement the next. When the scrolled box is the base plate, the
        /// array's own Angle is set to that accessory's new angle.
        /// </summary>
        public void AccessoryAngleScroll(int boxNum, ScrollEventArgs e)
        {
            if (e.Type == ScrollEventType.SmallIncrement)
            {
                ArrayVM.Speakers[boxNum].AccessoryVM.SetPreviousAngle();
            }
            else if (e.Type == ScrollEventType.SmallDecrement)
            {
                ArrayVM.Speakers[boxNum].AccessoryVM.SetNextAngle();
            }

            if (boxNum == GetIndexOfBasePlate())
            {
                ArrayMdl.Angle = ArrayVM.Speakers[boxNum].AccessoryVM.Angle.Value;
            }
        }

        /// <summary>
        /// Moves a box's angle pin one step and, only when the pin actually moved, runs the full
        /// recalculation chain. Box numbers at or beyond NumBoxes are ignored.
        /// </summary>
        public void SA2A_Scroll(int boxNum, ScrollEventArgs e)
        {
            if (boxNum >= ArrayMdl.NumBoxes)
            {
                return;
            }

            // maxTag is the highest pin index allowed for this box, and 0 is the lowest.
            int maxTag = ArrayModelLogic.GetAngTMax(ArrayMdl, boxNum);
            BoxTypes BoxType, previousType;
            // The neighbouring type passed to SetAngle comes from the box at boxNum + 1 for
            // ground-stacked arrays and from boxNum - 1 otherwise, because the stacking order runs
            // the opposite way.
            if (ArrayMdl.ClusterType == ClusterType.GroundStacked)
            {
                BoxType = ArrayMdl.Speakers[boxNum].Type;
                previousType = ArrayMdl.Speakers[boxNum + 1].Type;
            }
            else
            {
                BoxType = ArrayMdl.Speakers[boxNum].Type;
                previousType = ArrayMdl.Speakers[boxNum - 1].Type;
            }

            // SmallDecrement raises AngPin and SmallIncrement lowers it. At either limit the
            // method returns with nothing recalculated. For example, with maxTag 4 and AngPin 4, a
            // decrement leaves everything as it was.
            if (e.Type == ScrollEventType.SmallDecrement)
            {
                if (ArrayMdl.Speakers[boxNum].AngPin < maxTag)
                {
                    ArrayMdl.Speakers[boxNum].AngPin++;
                    SetAngle(boxNum, BoxType, previousType, true);
                }
                else
                {
                    return;
                }
            }
            else if (e.Type == ScrollEventType.SmallIncrement)
            {
                if (ArrayMdl.Speakers[boxNum].AngPin > 0)
                {
                    ArrayMdl.Speakers[boxNum].AngPin--;
                    SetAngle(boxNum, BoxType, previousType, false);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Scroll types other than the two small steps make no change.
                return;
            }

            // Ground-stacked arrays recalculate with CalcSA1, and flown arrays reset the flown-sub
            // delays, before the shared steps below.
            if (ArrayMdl.ClusterType == ClusterType.GroundStacked)
            {
                CalcSA1();
            }
            else if (ArrayMdl.ClusterType == ClusterType.Flown)
            {
                MappingVM.FlownSubResetDelays(false);
            }

            // The boxes are initialised before their positions and rigging values are calculated.
            // The acoustic and frequency-response updates run last, on the new geometry.
            BoxesInit();
            ConfigVM.CalcBoxes();
            DataChanged();
            ConfigVM.CalcRiggingValues();
            AcousticRestart(true);
            FrRespUpdate();

            return;
        }
        #endregion

        /// <summary>
        /// Tries to change the box count by one. For example, 8 boxes and EChangeBoxes.Increment
        /// request 9. The result of CheckNumCabsChg is returned, and only when it is true are the
        /// subs checked, the room panel redrawn and DataChanged called.
        /// </summary>
        public bool BoxNumA_Scroll(EChangeBoxes changeBoxes)
        {
            bool rslt;
            int nb = ArrayMdl.NumBoxes + ((changeBoxes == EChangeBoxes.Increment) ? 1 : -1);
            if ( rslt = CheckNumCabsChg(nb))
            {
                CheckSubs();
                MappingVM.MappingPanel.PanelRoom.Refresh();
                DataChanged();
            }
            return rslt;
        }
        #region Event handlers
        /// <summary>
        /// With no unsaved change the form closes at once. Otherwise it closes only when the user
        /// confirms the discard.
        /// </summary>
        private void Cancel_Click(object sender, EventArgs e)
        {
            if (!FileChange)
            {
                Close();
                return;
            }

            if (BaseMessageBox.Show("Do you want to discard all changes and return to Performance Manager?", "LAC - Cancel", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                Close();
            }
        }

        /// <summary>
        /// Runs only for the GSoE mapping, where the delays are cleared and the display moves to
        /// the room panel.
        /// </summary>
        public void ResetDelays_Click()
        {
            if (!MappingVM.IsGSoE)
            {
                return;
            }
            ResetDelays();
            Switch2panelRoom();
        }

        /// <summary>
        /// Sets every ground-sub delay to zero in both the model and its view, then enables the
        /// start button only if a delay calculation is possible for the current layout.
        /// </summary>
        public void ResetDelays()
        {
            for (int index = 0; index < MappingGSoEMdl.numSubStacks; ++index)
            {
                for (int subIndex = 0; subIndex < MappingGSoEMdl.nSubsNum; ++subIndex)
                {
                    // Speakers are stored stack by stack. With nSubsNum = 3, stack 1's sub 2 is
                    // speaker 1 * 3 + 2 = 5.
                    ArrayMdl.Speakers[index * MappingGSoEMdl.nSubsNum + subIndex].Del = 0.0f;
                    ArrayVM.Speakers[index * MappingGSoEMdl.nSubsNum + subIndex].RefreshGroundSubDelay();
                }
            }
            MappingVM.BtnStart.Enabled = IsDelayCalcable();
        }

        /// <summary>
        /// Line, ground-stacked and ground subwoofer clusters can have delays calculated, and every
        /// other cluster type cannot. Ground subwoofer layouts with more than two containers always
        /// pass. Smaller layouts fail when they are horizontal, when there is one container with at
        /// most two subs, or when there are two containers of one sub each.
        /// </summary>
        public bool IsDelayCalcable()
        {
            bool rslt = ArrayMdl.ClusterType == ClusterType.Line || ArrayMdl.ClusterType == ClusterType.GroundStacked || ArrayMdl.ClusterType == ClusterType.GroundSubwoofer;
            if (rslt && ArrayMdl.ClusterType == ClusterType.GroundSubwoofer)
            {
                // The vertical subs and horiz subs cannot be together so this will test if $nSubs > 2
                if (MappingGSoEMdl.NumContainers <= 2)
                {
                    if (MappingVM.IsOrientationHorizontal)
                        rslt = false;
                    else
                    {
                        // For example, one vertical container of three subs passes, while one
                        // container of two subs does not.
                        if (MappingGSoEMdl.NumContainers == 1)
                        {
                            if (MappingGSoEMdl.NumSubsPerContainer <= 2)
                            {
                                rslt = false;
                            }
                        }
                        else
                        {
                            if (MappingGSoEMdl.NumContainers == 2 && MappingGSoEMdl.NumSubsPerContainer == 1)
                            {
                                rslt = false;
                            }

                        }
                    }
                    return rslt;
                }

            }
            return rslt;
        }

        #endregion

        /// <summary>
        /// Every box flagged in bGrNum must have the same type, or an error is shown and no group
        /// is added. The new group stores 1-based box numbers: selecting boxes 0 and 2 stores {1,
        /// 3}. With nothing selected, an empty group is added.
        /// </summary>
        public void AddGroupToolStripMenuItem_Click(Object __ = null, EventArgs ___ = null)
        {
            // None marks that no selected box has been seen yet.
            BoxTypes BTseed = BoxTypes.None;
            bool bMix = true;
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                if (bGrNum[i])
                {
                    if (BTseed == BoxTypes.None)
                    {
                        BTseed = ArrayMdl.Speakers[i].Type;
                    }
                    else if (BTseed != ArrayMdl.Speakers[i].Type)
                    {
                        bMix = false;
                        break;
                    }
                }
            }
            if (!bMix)
            {
                BaseMessageBox.Show("Cannot group unlike boxes", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // nk is the index the new group gets, because it is appended at the end of ColGroups.
            int nk = ColGroups.Count;
            ColGroups.Add(new Collection<int>());
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                if (bGrNum[i])
                {
                    ColGroups[nk].Add(i + 1);
                }
            }
            RefreshGroups();
            DataChanged();
            return;
        }

        /// <summary>
        /// _nGr of -1 means no group is selected, so there is nothing to remove. Otherwise that
        /// group is removed by index and the groups are redrawn.
        /// </summary>
        public void RemoveGroupToolStripMenuItem_Click(Object __ = null, EventArgs ___ = null)
        {
            if (_nGr == -1)
            {
                return;
            }

            ColGroups.RemoveAt(_nGr);
            RefreshGroups();
            return;
        }

        /// <summary>
        /// Each busy background worker is cancelled first, and Application.DoEvents pumps messages
        /// until it stops. The save prompt and release of resources follow only after that.
        /// </summary>
        private void LAC_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (MappingVM.InSPLMode && MappingVM.BgWorkerSPL.IsBusy)
            {
                MappingVM.BgWorkerSPL.CancelAsync();
                while (MappingVM.BgWorkerSPL.IsBusy)
                {
                    Application.DoEvents();
                }
            }

            if (MappingVM.MappingGraphType == MappingModel.GraphType.SPL && MappingVM.BgWorkerIso.IsBusy)
            {
                MappingVM.BgWorkerIso.CancelAsync();
                while (MappingVM.BgWorkerIso.IsBusy)
                {
                    Application.DoEvents();
                }
            }

            if (MappingVM.MappingGraphType == MappingModel.GraphType.Loss && MappingVM._bgWorkerAtten.IsBusy)
            {
                MappingVM._bgWorkerAtten.CancelAsync();
                while (MappingVM._bgWorkerAtten.IsBusy)
                {
                    Application.DoEvents();
                }
            }

            if (MappingVM.BgWorkerFR.IsBusy)
            {
                MappingVM.BgWorkerFR.CancelAsync();
                while (MappingVM.BgWorkerFR.IsBusy)
                {
                    Application.DoEvents();
                }
            }

            // Yes saves, and a failed save cancels the close. Cancel keeps the form open, and No
            // closes without saving. An untitled project is saved with a null file name, and a
            // named one to its existing path.
            if (FileChange)
            {
                if (FileName.Length == 0)
                {
                    DialogResult dialogResult = BaseMessageBox.Show("Do you want to save the changes to \"Untitled\"", "", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                    if (dialogResult == DialogResult.Yes)
                    {
                        // A project that fails to save keeps the form open so the changes are
                        // not lost.
                        if (!SaveProject(null, false))
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                    else if (dialogResult == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                else
                {
                    DialogResult dialogResult = BaseMessageBox.Show("Do you want to save the changes to \"" + Path.GetFileName(FileName) + "\"", "", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                    if (dialogResult == DialogResult.Yes)
                    {
                        if (!SaveProject(FileName, false))
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                    else if (dialogResult == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
            // The options are saved and redraws are turned off before the graph window and GL
            // window are torn down.
            OptionsModelLogic.SaveProperties(OptionsMdl);
            _bRedraw = false;

            // The EQ graph's event handlers are removed before it is closed and disposed, so it
            // can no longer call back into this form.
            if (eqgraph != null)
            {
                eqgraph.CurveChanged -= MappingVM.Eqgraph_CurveChanged;
                eqgraph.UpdateGraph -= Eqgraph_UpdateGraph;
                eqgraph.LMouseDown -= Eqgraph_MouseDown;
                eqgraph.CloseOK -= Eqgraph_CloseOK;
                eqgraph.CloseCancel -= Eqgraph_CloseCancel;
                eqgraph.Close();
                if (!eqgraph.IsDisposed)
                {
                    eqgraph.Dispose();
                }
            }

            if (MappingVM.MappingPanel.GLwin != null)
            {
                MappingVM.MappingPanel.GLwin.Draw -= MappingVM.GLwin_Draw;
                MappingVM.MappingPanel.GLwin.Dispose();
                MappingVM.MappingPanel.GLwin = null;
            }

            // The native library is freed only when a handle was loaded, and the LAC data buffer
            // is released.
            if (hDll != IntPtr.Zero)
            {
                FreeLibrary(hDll);
            }

            byteLACdata = null;

            // A full collection and finalizer pass runs after the windows and buffers are
            // released.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // Unless running as LAC3, the whole process is killed, and any exception from that is
            // ignored.
            if (!RunningLAC3)
            {
                try
                {
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
                catch { }
            }
        }

        /// <summary>
        /// bClipboard is set before any panel is refreshed. In mapping mode either the
        /// SPL-over-distance text panel or the general text panel is refreshed, and in venue mode
        /// the venue text panel. In any other mode the config panel is refreshed, after ConfigReset
        /// when the XDmax, XDmin or YDmin extents lie outside the _xmaxPl, _xminPl or _yminPl
        /// limits.
        /// </summary>
        private void CopyToClipboardToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            bClipboard = true;
            if (PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping)
            {
                if (MappingVM.MappingGraphType == MappingModel.GraphType.SplOverDistance)
                {
                    MappingVM.MappingPanel.splOverDistancePanelText.Refresh();
                }
                else
                {
                    MappingVM.MappingPanel.panelText.Refresh();
                }
            }
            else if (PanelVM.CurPanelMode == PanelVM.PanelModes.Venue)
            {
                this.VenueVM.panelTextV.Refresh();
            }

            else
            {
                if (ConfigVM.XDmax > ConfigVM._xmaxPl || ConfigVM.XDmin < ConfigVM._xminPl || ConfigVM.YDmin < ConfigVM._yminPl)
                {
                    ConfigVM.ConfigReset();
                }

                ConfigVM.panelConfig.Refresh();
            }
        }

        /// <summary>
        /// Puts the text built by GCF2Clipboard on the clipboard as plain text.
        /// </summary>
        private void copyVenueGeometryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string cbdata = this.GCF2Clipboard();
            Clipboard.SetText(cbdata);
        }                
        
        /// <summary>
        /// Writes the venue planes of the model as text: a CORNERS section with four numbered
        /// points per plane, then one PLANE section per plane whose corners refer to those
        /// numbers. The middle value is always -4.0 or 4.0 and the Y value is the floor height.
        /// </summary>
        public string GCF2Clipboard()
        {
            StringBuilder str = new StringBuilder();
            string crlf = "\r\n";
            int i;
            VenuePlaneModel plane;

            // Lines are joined with "\r\n", which GCFfromClipbord splits on when reading the text
            // back.
            str.Append("[CORNERS]" + crlf);

            int sequenceNbr = 1;
            for (i = 0; i < VenueMdl.NumPlanes; i++)
            {
                plane = VenueMdl.VenuePlanes[i];

                // The four corners run P1 and P2 at -4.0, then P2 and P1 at 4.0, which traces the
                // plane's edge as a closed loop. Numbers use the Form05 format in the invariant
                // culture, so the decimal separator is always a point.
                str.Append($"\tXYZ{sequenceNbr} = {plane.P1F.X.ToString(Form05, CultureInfo.InvariantCulture)}   -4.0   {plane.P1F.Y.ToString(Form05, CultureInfo.InvariantCulture)}{crlf}"); sequenceNbr++;
                str.Append($"\tXYZ{sequenceNbr} = {plane.P2F.X.ToString(Form05, CultureInfo.InvariantCulture)}   -4.0   {plane.P2F.Y.ToString(Form05, CultureInfo.InvariantCulture)}{crlf}"); sequenceNbr++;
                str.Append($"\tXYZ{sequenceNbr} = {plane.P2F.X.ToString(Form05, CultureInfo.InvariantCulture)}   4.0   {plane.P2F.Y.ToString(Form05, CultureInfo.InvariantCulture)}{crlf}"); sequenceNbr++;
                str.Append($"\tXYZ{sequenceNbr} = {plane.P1F.X.ToString(Form05, CultureInfo.InvariantCulture)}   4.0   {plane.P1F.Y.ToString(Form05, CultureInfo.InvariantCulture)}{crlf}"); sequenceNbr++;
            }

            for (i = 0; i < VenueMdl.NumPlanes; i++)
            {
                str.Append(crlf);
                string istring = (i + 1).ToString();

                str.Append($"[PLANE{istring}]{crlf}");
                str.Append($"\tNAME = default{crlf}");

                // Each plane wrote four corners in order, so plane i's corners are 4i+1 to 4i+4.
                // The third plane (i = 2) lists /9 10 11 12/.
                int c0 = 1 + 4 * i;
                int c1 = c0 + 1;
                int c2 = c1 + 1;
                int c3 = c2 + 1;
                str.Append($"\tCORNERS = /{c0} {c1} {c2} {c3}/{crlf}");
                str.Append($"\tSPL = 100.0{crlf}");
                str.Append($"\tWEIGHT = 0{crlf}");

                // Architectural planes are written with AUDIENCE = 0 and all others with 1.
                // VIRTUAL and STANDING are written as 1 or 0 from their flags.
                if (VenueMdl.VenuePlanes[i].IsArchitectural)
                {
                    str.Append($"\tAUDIENCE = 0{crlf}");
                }
                else
                {
                    str.Append($"\tAUDIENCE = 1{crlf}");
                }

                if (VenueMdl.VenuePlanes[i].IsVirtual)
                {
                    str.Append($"\tVIRTUAL = 1{crlf}");
                }
                else
                {
                    str.Append($"\tVIRTUAL = 0{crlf}");
                }

                if (VenueMdl.VenuePlanes[i].IsStandingHt)
                {
                    str.Append($"\tSTANDING = 1{crlf}");
                }
                else
                {
                    str.Append($"\tSTANDING = 0{crlf}");
                }

                // COLOR (#AARRGGBB) ends without a line break, so the text ends directly after the
                // last color.
                str.Append($"\tCOLOR = #{VenueMdl.VenuePlanes[i].ColorArgb:X8}");
            }

            return str.ToString();
        }


        

        /// <summary>
        /// Only clipboard text is read, and it is passed to the venue geometry parser.
        /// </summary>
        private void pasteVenueGeometryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Clipboard.ContainsData("Text"))
            {
                string clipText = Clipboard.GetText();
                this.GCFfromClipbord(clipText);
            }
        }

        /// <summary>
        /// Reads the text format written by GCF2Clipboard back into VenueMdl. The corners are read
        /// first into vert, then each PLANE section picks its P1F and P2F from vert by corner
        /// number. Any missing section or unexpected end returns or stops without raising an error,
        /// and the planes read up to that point are kept.
        /// </summary>
        public void GCFfromClipbord(string InpStr)
        {
            // Room for 24 planes of four corners each, indexed by corner number minus one.
            PointF[] vert = new PointF[24 * 4];
            // Only "\r\n" separates lines, so text with bare "\n" line ends reads as a single
            // line.
            string[] token = InpStr.Split(new[] { "\r\n" }, StringSplitOptions.None);
            int nLines = token.Length;
            string buff;

            int line = 0;
            // Lines are skipped until one contains [CORNERS]. Text without it changes nothing.
            do
            {
                if (line >= nLines) return;
                buff = token[line++];
                if (buff == null) return;
            }
            while (!buff.Contains("[CORNERS]"));

            int i;
            // At most 100 corner lines are read. Empty lines are skipped, and the corner section
            // ends at a [PLANE header or at any line without XYZ.
            for (i = 0; i < 100; i++)
            {
                if (line >= nLines)
                {
                    return;
                }

                buff = token[line++];

                if (buff == null)
                {
                    return;
                }

                if (PropertyHelper.IsEqual(buff, string.Empty))
                {
                    continue; // empty line
                }
                if (buff.Contains("[PLANE") || !buff.Contains("XYZ"))
                {
                    break;          // if we have reached end of corners section      
                }

                // For "\tXYZ3 = 1.50000   4.0   2.00000", tk holds "XYZ3", "=", "1.50000", empty
                // strings, "4.0", and so on. XYZ3 gives n = 2.
                string[] tk = buff.TrimStart('\t').Split('\t', ' ');
                int n = 0;
                int i2;
                for (i2 = 0; i2 < tk.Length; i2++)
                {
                    if (tk[i2].Contains("XYZ"))
                    {
                        n = (int.Parse(tk[i2].TrimStart('X', 'Y', 'Z')) - 1);
                        break;
                    }
                }

                bool bX = false, bY = false;

                // After skipping empty tokens and "=", the first number becomes X, the second (the
                // ±4.0 depth) is skipped, and the third becomes Y. The example above gives vert[2]
                // = (1.5, 2.0).
                for (i2 = i2 + 1; i2 < tk.Length; i2++)
                {
                    if (tk[i2] == "" || tk[i2] == "=") continue;
                    if (!bX)
                    {
                        vert[n].X = float.Parse(tk[i2], CultureInfo.InvariantCulture);
                        bX = true;
                        continue;
                    }
                    if (!bY)
                    {
                        bY = true;
                        continue;
                    }
                    vert[n].Y = float.Parse(tk[i2], CultureInfo.InvariantCulture);
                }
            }

            // Parsing continues only when the corner loop stopped at a plane header, whose text is
            // still in buff.
            if (!buff.Contains("[PLANE")) return;           // no planes - exit

           int planeNum = 0;
            int number = 0;
           // NumPlanes starts at 1 because the last plane ends at the end of the text. That sets
           // bErr and skips its increment. With three planes, the first two raise the count to 3,
           // and the third ends the loop with the count still 3.
           VenueMdl.NumPlanes = 1;

            bool bErr = false;

            for (i = 0; i < 24; i++)    // 24 planes maximum - who does 25 VenuePlanes??
            {
                // The header number is 1-based: "[PLANE3]" trims to "3" and selects plane index 2.
                planeNum = int.Parse(buff.Trim('[', 'P', 'L', 'A', 'N', 'E', ']')) - 1;

                // At most 10 lines are read per plane. A line holding the next [PLANE header ends
                // the plane and stays in buff for the next outer pass.
                for (int i2 = 0; i2 < 10; i2++)
                {
                    if (line >= nLines)
                    {
                        bErr = true;
                        break;
                    }

                    buff = token[line++];
                    if (buff == null)
                    {
                        bErr = true;
                        break;
                    }

                    if (buff.Contains("[PLANE")) break;         // start of next plane
                    // Remove(0, 11) drops the tab, the key and most of " = ". int.Parse accepts
                    // the leading space that remains. A value of 0 makes the plane a Ceiling and
                    // any other value an Audience plane.
                    if (buff.Contains("AUDIENCE"))
                    {
                        number = int.Parse(buff.Remove(0, 11));
                        VenueMdl.VenuePlanes[planeNum].PlaneType = number == 0 ? PlaneTypeEnum.Ceiling : PlaneTypeEnum.Audience;
                        continue;
                    }

                    // VIRTUAL comes after AUDIENCE in the written text, so a value of 1 overrides
                    // the type set above. A value of 0 leaves it as it was.
                    if (buff.Contains("VIRTUAL"))
                    {
                        number = int.Parse(buff.Remove(0, 10));
                        if (number == 1)
                        {
                            VenueMdl.VenuePlanes[planeNum].PlaneType = PlaneTypeEnum.Virtual;
                        }
                        continue;
                    }

                    // STANDING sets IsStandingHt only for the value 1.
                    if (buff.Contains("STANDING"))
                    {
                        number = int.Parse(buff.Remove(0, 11));
                        VenueMdl.VenuePlanes[planeNum].IsStandingHt = number == 1;
                        continue;

                    }

                    // The colour text is converted with ColorTranslator.FromHtml and stored as its
                    // ARGB integer.
                    if (buff.Contains("COLOR"))
                    {
                        System.Drawing.Color rColor = System.Drawing.ColorTranslator.FromHtml(buff.Remove(0, 8));
                        VenueMdl.VenuePlanes[planeNum].ColorArgb = rColor.ToArgb();
                        continue;
                    }

                    // "\tCORNERS = /1 2 3 4/" becomes "1 2 3 4". Only the first two numbers are
                    // used, and they fill P1F and P2F from vert. Those are P1 and P2 as
                    // GCF2Clipboard writes them.
                    if (buff.Contains("CORNERS"))
                    {
                        string[] tk = buff.Remove(0,11).Trim('/').Split(' ');
                        int nVtx = int.Parse(tk[0]) - 1;
                        VenueMdl.VenuePlanes[planeNum].P1F.Set(vert[nVtx]);
                        nVtx = int.Parse(tk[1]) - 1;
                        VenueMdl.VenuePlanes[planeNum].P2F.Set(vert[nVtx]);
                        continue;
                    }
                }

                // An unexpected end of text stops reading the planes, without counting the plane
                // that was being read.
                if (bErr)
                {
                    break;
                }
                VenueMdl.NumPlanes++;

            }   // for(p); p < 24


            // Planes read before an error are kept, and the list follows them with one row per
            // plane; probes on planes past them are cleared, as a deleted plane's are.
            foreach (var probe in VenueMdl.FreqProbes)
                if (probe.plane >= VenueMdl.NumPlanes) probe.Clear();
            // The venue view models are rebuilt from the plane list. Redraws are then turned back
            // on before the venue text panel is refreshed.
            this.VenueVM.UpdatePlanes();

            _bRedraw = true;
            this.VenueVM.panelTextV.Refresh();
            DataChanged();
        }

        #region EQ

        /// <summary>
        /// On cancel the saved enable flags and the first five filters of every box are restored,
        /// and every box's EQ curve is worked out again from them.
        /// </summary>
        private void Eqgraph_CloseCancel(object sender, EventArgs e)
        {
            // bEnableAllBtn0 and Flts0 hold the values saved for the cancel case, and only the
            // first five filters of each box are copied back.
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                bEnableAllBtn[i] = bEnableAllBtn0[i];

                for (int j = 0; j < 5; j++)
                {
                    Flts[i, j] = Flts0[i, j];
                }
            }

            // Listeners are told the filters were reset before the curves are rebuilt and the GEQ
            // acoustic calculation restarts. The null-conditional call lets the event have no
            // subscribers.
            AllFiltersReset?.Invoke(this, new EventArgs());
            RebuildEqCurves();
            AcousticRestartGEQ();
            return;
        }

        /// <summary>
        /// On OK the edited filters are kept, and the listeners are only told of the reset.
        /// </summary>
        private void Eqgraph_CloseOK(object sender, EventArgs e)
        {
            AllFiltersReset?.Invoke(this, new EventArgs());
            return;
        }
        #endregion EQ

        /// <summary>
        /// The combo box Tag holds the box index. A pick for a box beyond the current count has its
        /// selection cleared with Index = -1.
        /// </summary>
        private void Box_SelectionChangeCommitted(object sender, EventArgs e)
        {
            var ctrl = (ComboBox)sender;
            int boxNum = (int)(ctrl.Tag);
            if (boxNum >= ArrayMdl.NumBoxes)
            {
                ArrayVM.Speakers[boxNum].BoxType.Index = -1;
                return;
            }
        }
        #region BoxA
        /// <summary>
        /// Handles a change of a box's type picker. It updates neighbouring boxes and rigging that
        /// depend on the type, then runs the box and rigging recalculation. Nothing happens while
        /// _bSetAll is set or DoRecalc is off.
        /// </summary>
        public void BoxA_SelectedIndexChanged(Object sender, EventArgs ___ = null)
        {
            if (_bSetAll || !DoRecalc)
            {
                return;
            }

            BaseSelectionVM senderCntrl = sender as BaseSelectionVM;
            // The box index is found by locating the speaker whose BoxType view model raised the
            // change.
            int boxNum = Array.FindIndex(ArrayVM.Speakers, c => c.BoxType == senderCntrl);
          
            BoxTypes tmpBT = GetBT(ArrayVM.Speakers[boxNum].BoxType.Value);
            // A pick that matches the model's current type needs no work.
            if (ArrayMdl.Speakers[boxNum].Type == tmpBT)
            {
                return;
            }

            BoxSelectionChanged(boxNum, true);          // dirty flag & clean up

            if (ArrayMdl.ClusterType == ClusterType.GroundSubwoofer)
            {
                if (boxNum == 0)
                {
                    // In a ground subwoofer cluster, the other boxes' type pickers are enabled
                    // only when box 0 is set to JRC1.
                    bool bEnblSubs = tmpBT == BoxTypes.JRC1;
                    for (int j = 1; j < ArrayMdl.NumBoxes; j++)
                    {
                        ArrayVM.Speakers[j].BoxType.Enabled = bEnblSubs;
                    }
                }
                // Only the top box has its model type written directly from the picker here.
                if (ArrayMdl.Speakers[boxNum].IsTopBox)
                {
                    ArrayMdl.Speakers[boxNum].Type = GetBT(ArrayVM.Speakers[boxNum].BoxType.Value);
                }
            }
            else if (ArrayMdl.ClusterType == ClusterType.GroundStacked)
            {
                if (boxNum > 0)  // NOT the bottom box
                {
                    if (tmpBT == BoxTypes.Sub || tmpBT == BoxTypes.Boss || tmpBT == BoxTypes.Transducer)  // sub or SA2
                    {
                        // When a box above the bottom becomes a Sub, Boss or Transducer, the boxes
                        // below it down to index 2 are converted while they are AudaminiSA1 or
                        // SA2, stopping at the first box already of the new type. For example,
                        // choosing Sub at box 5 with boxes 4 and 3 as SA1 and box 2 as Sub
                        // converts boxes 4 and 3. Boxes 0 and 1 are never reached.
                        for (int i = boxNum - 1; i > 1; i--)
                        {
                            if (ArrayMdl.Speakers[i].Type == tmpBT)   // sub or SA2
                            {
                                break;
                            }

                            if (ArrayMdl.Speakers[i].Type == BoxTypes.AudaminiSA1 || ArrayMdl.Speakers[i].Type == BoxTypes.AudaminiSA2)
                            {
                                ArrayMdl.Speakers[i].Type = tmpBT;
                                ConfigVM.SetBoxData(i, false, true);
                            }
                        }
                    }
                }
                // Choosing AudaminiSA1W on a ground-stacked array sets bWSet.
                if (tmpBT == BoxTypes.AudaminiSA1W)
                {
                    bWSet = true;
                }
            }

            bool bRedraw = _bRedraw;                    // save
            // Redraws are held off while the box change is applied and restored afterwards, also
            // when neither room view is visible and the method returns early.
            _bRedraw = false;                           // stop interrim updates
            CBBoxChanged(boxNum); // <- here is the work
            // Ground-stacked arrays then run HandleGroundStackChange with the current box count.
            if (ArrayMdl.ClusterType == ClusterType.GroundStacked)
            {
                HandleGroundStackChange(ArrayMdl.NumBoxes);
            }
            // if the bottom box changes, we need to change the rigging frames

            if (boxNum == 0)
            {
                if (ArrayMdl.ClusterType == ClusterType.GroundSubwoofer)
                {
                    // When bSetAllSubs is set, a new bottom-box pick in a ground subwoofer cluster
                    // is copied to every other box's picker.
                    if (bSetAllSubs)
                    {
                        for (int j = 1; j < ArrayMdl.NumBoxes; j++)
                        {
                            ArrayVM.Speakers[j].BoxType.Index = ArrayVM.Speakers[0].BoxType.Index;
                        }
                    }
                }
                else if (ArrayMdl.ClusterType == ClusterType.GroundStacked)
                {
                    // A single-box ground stack whose bottom becomes a Boss or Transducer gets a
                    // -15 degree frame angle with tilt-up top and ground-stack-top bottom rigging.
                    if (tmpBT == BoxTypes.Boss || tmpBT == BoxTypes.Transducer)
                    {
                        if (ArrayMdl.NumBoxes == 1)                     // changed from more than one box??                
                        {
                            GSFrAng = -15f;
                            ArrayMdl.Angle = GSFrAng;
                            ConfigMdl.RiggingTop = Rigging.StdTiltUp;
                            ConfigMdl.RiggingBot = Rigging.StdGndStackTop;
                        }

                    }
                }

                // With an AV7215 or AudaminiSA1W as box zero, top rigging values from 2 to 10 are
                // replaced by StdTiltDown at picker index 1. This happens only when the top frame
                // has options to select.
                if (ArrayMdl.BoxZero.Type == BoxTypes.AV7215 || ArrayMdl.BoxZero.Type == BoxTypes.AudaminiSA1W)
                {
                    if ((int)ConfigMdl.RiggingTop > 1 && (int)ConfigMdl.RiggingTop < 11 && ConfigVM.ArrayFrameTop.Options.Count > 0)
                    {
                        ConfigVM.ArrayFrameTop.Index = 1;
                        ConfigMdl.RiggingTop = Rigging.StdTiltDown;
                    }
                }

            }
            // The cabinet list is told that CannotHaveVariableAngle may have changed for this box,
            // and the frame type is rechecked for the current system type.
            ArrayVM.CabinetList[boxNum].OnPropertyChanged("CannotHaveVariableAngle");
            ConfigVM.FrameTypeChanged(MappingMdl.GetCurrentSystemType(), false);
            if (ArrayMdl.ClusterType == ClusterType.GroundStacked)
            {
                CalcSA1();
            }

            FRcheck();    // before BOXESinit() !!!

            BoxesInit();
            // Ground-stacked arrays get their sight angles set after the first BoxesInit, and then
            // BoxesInit runs a second time.
            if (ArrayMdl.IsGroundStacked)
            {
                SetSightAngles();
                BoxesInit();
            }
            ConfigVM.CalcBoxes();
            CheckSubs();

            ConfigVM.CalcRiggingValues();
            _bRedraw = bRedraw;
            // When neither the room panel nor the GL window is visible, the method ends here, so
            // the filter init, acoustic restart and DataChanged below are skipped.
            if (!MappingVM.MappingPanel.PanelRoom.Visible && !MappingVM.MappingPanel.GLwin.Visible)
            {
                return;
            }
            if (_bRedraw)
            {
                MappingVM.MappingPanel.PanelRoom.Refresh();
            }

            // In mapping mode the frequency-response graph restarts its own calculation, and every
            // other graph type restarts the acoustic calculation.
            FiltersInitInd(boxNum);
            if (PanelVM.CurPanelMode == PanelVM.PanelModes.Mapping)
            {

                if (MappingVM.MappingGraphType != MappingModel.GraphType.FrequencyRes)
                {
                    AcousticRestart(true);
                }
                else
                {
                    MappingVM.StartFRcalc();
                }
            }


            if (DoRecalc)
            {
                DataChanged();
            }
        }

        
        /// <summary>
        /// Records that the mouse button went down on the EQ graph control, in
        /// MappingVM.bEQctrlMouseDown.
        /// </summary>
        private void Eqgraph_MouseDown(object sender, EventArgs e)
        {
            MappingVM.bEQctrlMouseDown = true;
        }
        #endregion
    }
}
