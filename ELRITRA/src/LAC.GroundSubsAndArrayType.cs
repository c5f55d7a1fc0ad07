/*
 * Event handlers on the main form that edit a ground-stacked subwoofer layout (subs per stack,
 * spacing between stacks, total array length, coverage angle, stack count), the array angle, the
 * array type and the suspension points. Typed values are parsed and checked first. A rejected
 * value gets a message box and the shown value is restored. An accepted one is written to
 * MappingGSoEMdl or ArrayMdl, and then box positions are rebuilt with BoxesInit and
 * ConfigVM.CalcBoxes, with DoRecalc set for the duration. Delays are reset and the view switches
 * to the room panel. DoRecalc also gates SuspensionPoints_Change, and _bRedraw is cleared while
 * Nsubs_Leave repacks the speaker array.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using Data = ELRITRA.Data;
using LACUtilities;
using LACModel;

namespace ELRITRA
{
    public partial class LAC : Form, IFileManager, IClipboardManager, IErrMessage, INotifyPropertyChanged
    {
        /// <summary>
        /// Sets the boxes per stack to N and repacks ArrayMdl.Speakers so stack i starts at index i
        /// * N. Returns false after a message when N is out of range or the stacks would not fit
        /// the spacing. Returns true when N already equals the current count or the change is
        /// complete.
        /// </summary>
        public bool Nsubs_Leave(int N)
        {
            // A running SPL calculation is cancelled before any validation, so it is stopped even
            // when N is later rejected.
            if (MappingVM.BgWorkerSPL.IsBusy)
            {
                MappingVM.BgWorkerSPL.CancelAsync();
            }
            // The old stride is needed because the model count is only updated after the repack,
            // and the rejection path restores this value.
            int nSubsPerContainerOld = MappingGSoEMdl.NumSubsPerContainer;

            // InRange is called with 1 as the lower bound, matching the message of 1 to 12.
            if (!MathHelper.InRange(1, N, 12))
            {
                MappingGSoEVM.NumSubsPerContainer.Value = 0;
                BaseMessageBox.Show("You can only use 1 to 12 subs in container.", "WRONG NUMBER OF SUBS!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // On rejection, both the model count and the control go back to the old value, so
                // the array is left untouched.
                MappingGSoEMdl.nSubsNum = nSubsPerContainerOld;
                MappingGSoEVM.NumSubsPerContainer.Value = MappingGSoEMdl.nSubsNum;
                OnPropertyChanged("Value");
                return false;
            }
            var boxType = ArrayMdl.BoxZero.Type;

            // An unchanged count moves nothing and still reports success.
            if (N == MappingGSoEMdl.NumSubsPerContainer) return true;

            // This applies only with centre-to-centre spacing, more than one stack and vertical
            // boxes. The new count must fit between adjacent stacks at the current container
            // distance.
            if (MappingMdl.SubSpacingCtoC && MappingGSoEMdl.numSubStacks > 1 && !ArrayMdl.HorizontalGSoEBoxes)
            {
                for (int j = 1; j < MappingGSoEMdl.NumContainers; j += 1)
                {
                    // Box heights are read at the old stride, because the boxes have not been
                    // moved yet, so these indices land at the first box of each stack.
                    var heightN1 = RiggingSpeakerModel.BoxHeight(ArrayMdl.Speakers[(j - 1) * nSubsPerContainerOld], ConfigVM.Data, false);
                    var heightN2 = RiggingSpeakerModel.BoxHeight(ArrayMdl.Speakers[j * nSubsPerContainerOld], ConfigVM.Data, false);

                    // Example: first-box heights of 0.5 and 0.5 with N = 4 give (0.5 + 0.5) * 4 /
                    // 2 = 2.0. A ContDistance of 1.8 therefore rejects the change.
                    if ((heightN1 + heightN2) * N / 2 > MappingGSoEMdl.ContDistance)
                    {
                        BaseMessageBox.Show("The spacing entered is not sufficient given the number of subwoofers used.", "WARNING", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        Switch2panelRoom();
                        MappingVM.MappingPanel.PanelRoom.Refresh();
                        MappingGSoEVM.NumSubsPerContainer.Value = MappingGSoEMdl.nSubsNum;
                        MappingVM.NumberOfSubsPerContainer.OnPropertyChanged("Value");
                        return false;
                    }
                }
            }

            // Redraw stays off while boxes are copied one by one and is turned back on once the
            // recalculation has finished.
            _bRedraw = false;
            int i = 0;
            int target = 0;
            int source = 0;
            if (N < MappingGSoEMdl.NumSubsPerContainer)					//remove subs 
            {
                // Removing boxes packs the stacks downwards in ascending order. Stack 0 is skipped
                // because its first N boxes already sit at 0..N-1. Every target i * N lies below
                // its source i * old, and later sources start above the range being written, so no
                // unread box is overwritten. Example: old 4, N 2 moves 4,5 to 2,3 and 8,9 to 4,5.
                for (i = 1; i < MappingGSoEMdl.numSubStacks; i++)
                {
                    target = i * N ;
                    source = i * MappingGSoEMdl.NumSubsPerContainer ;
                    for (int j = 0; j < N; j++)
                    {
                        int n1 = target + j;
                        cloneSpeakerInArray(source + j, n1);

                        setArrayVMToMatchSpeakerType(n1, j == 0);
                        // bRedrawBoxes is false, so the third argument (recalcRigging) is not used
                        // here.
                        ConfigVM.SetBoxData(n1, false, j == MappingGSoEMdl.NumSubsPerContainer - 1);
                    }

                }
                // The slots vacated past the packed stacks are marked Undefined. Example: old 4, N
                // 2 and 3 containers clear slots 6 to 11.
                for (int n3 = N * MappingGSoEMdl.NumContainers; n3 < MappingGSoEMdl.NumSubsPerContainer * MappingGSoEMdl.NumContainers; n3++)
                    ArrayMdl.Speakers[n3].Type = BoxTypes.Undefined;
            }
            else
            {
                // Adding boxes spreads the stacks upwards, from the last stack to the first. Each
                // stack's new range lies above every lower stack's source range, so a stack is
                // never overwritten before it has been copied.
                for (i = MappingGSoEMdl.NumContainers - 1; i >= 0; i--)
                {
                    target = i * N ;
                    source = i * MappingGSoEMdl.NumSubsPerContainer ;
                    // The new slots (j from the old count up to N - 1) get a default type derived
                    // from the stack's first box, which is read at its old index before it is
                    // moved.
                    for (int j = MappingGSoEMdl.NumSubsPerContainer; j < N; j++)
                    {
                        int n1 = target + j;
                        ArrayMdl.Speakers[n1].Type = getDefaultBoxTypeForGivenFirstBoxInContainer(ArrayMdl.Speakers[source].Type);
                        setArrayVMToMatchSpeakerType(n1, false);
                        ConfigVM.SetBoxData(n1, false, j == MappingGSoEMdl.NumSubsPerContainer - 1);
                    }

                    // The kept boxes are copied from the top down. The forward shift is i * (N -
                    // old), so a slot is written only after its contents have been read. The i > 0
                    // condition skips stack 0, whose source and target are the same. Example: old
                    // 2, N 3 copies 3 to 4, then 2 to 3.
                    for (int j = MappingGSoEMdl.NumSubsPerContainer - 1; j >= 0 && i > 0; j--)
                    {
                        int n1 = target + j;
                        cloneSpeakerInArray(source + j, n1);
                        setArrayVMToMatchSpeakerType(n1, j == 0);
                        ConfigVM.SetBoxData(n1, false, j == MappingGSoEMdl.NumSubsPerContainer - 1);
                    }
                }
            }
            MappingGSoEMdl.nSubsNum = N;
            MappingGSoEVM.NumSubsPerContainer.Value = MappingGSoEMdl.nSubsNum;
            // The box count is stacks times boxes per stack, for example 3 * 2 = 6. Slots 6 up to
            // MaxBoxes are then marked Undefined.
            ArrayMdl.NumBoxes = MappingGSoEMdl.nSubsNum * MappingGSoEMdl.numSubStacks;
            for (int n = ArrayMdl.NumBoxes; n < ArrayModel.MaxBoxes; n++) ArrayMdl.Speakers[n].Type = BoxTypes.Undefined;
            ArrayMdl.HorDistTop = 0.0f;
            // DoRecalc is held true only across the box and rigging recalculation and is cleared
            // before redraw and delay reset.
            DoRecalc = true;
            BoxesInit();
            ConfigVM.CalcBoxes();
            MappingGSoEVM.SubwooferArrayLength.ConstructText(Form03);
            // VerDistTop is set to minus half of LastSpkY and is read after CalcBoxes has run with
            // the new count.
            ArrayMdl.VerDistTop = -ArrayMdl.LastSpkY / 2.0f;
            DoRecalc = false;
            _bRedraw = true;
            Switch2panelRoom();
            ResetDelays();
            MappingVM.MappingPanel.panelText.Refresh();
            return true;
        }

        /// <summary>
        /// Full recalculation: box positions, rigging, the engine initialisation, then the polar
        /// plot and the colour map at the chosen band.
        /// </summary>
        public void Calculate_Click()
        {
            // DoRecalc is set here and is not cleared by this method.
            DoRecalc = true;

            BoxesInit();
            ConfigVM.CalcRiggingValues();

            DLLInit(_bRecalc: true);
            MappingVM.MappingGraphType = MappingModel.GraphType.PolarPlot;
            MappingVM.ChooseBand();

            if (this.PPGraph != null)
            {
                // A running SPL worker is cancelled with RestartWorker cleared and nCalcNum reset
                // to 1 before the polar recalculation starts.
                if (MappingVM.BgWorkerSPL.IsBusy)
                {
                    MappingVM.RestartWorker = false;
                    MappingVM.BgWorkerSPL.CancelAsync();
                    MappingVM.nCalcNum = 1;
                }
                _bRedraw = true;
                PolarCalc();
                // The polar graph gets the freshly computed SPL_PP together with the current
                // frequency index and averaging flag, and then redraws.
                this.PPGraph.SPL = SPL_PP;
                this.PPGraph.nFr = iFr0;
                this.PPGraph.bFreqAver = bFreqAver;
                this.PPGraph.UpdatePP();
            }
            MappingVM.ColMapCalc(_direct: true);
            MappingVM.bSPLdraw = true;
        }

        /// <summary>
        /// Parses a full coverage angle in degrees from the text box and stores half of it in
        /// CoverAngle. Returns false after a message on a parse error or a value outside (0, 180].
        /// </summary>
        public bool CovAngle_Leave(IText source, string strBuf)
        {

            if (strBuf.Contains(strSymDeg))
            {
                // TrimEnd removes any trailing characters found in the degree symbol's character
                // set.
                strBuf = strBuf.TrimEnd(strSymDeg.ToCharArray());
            }
            float fNew;
            try
            {
                fNew = Local.parseUIFloat(strBuf);
            }
            catch (Exception ex)
            {
                BaseMessageBox.Show("Wrong input. Reason: " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            // The comparison uses the half angle, so entering 90 while CoverAngle is 45 is
            // accepted with nothing redone. This check runs before the range check.
            if (MappingGSoEMdl.CoverAngle == fNew / 2) return true;
            if (fNew <= 0.0f || fNew > 180.0f)
            {
                BaseMessageBox.Show("Wrong Value for Coverage Angle", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            MappingGSoEMdl.CoverAngle = fNew / 2.0f;
            // The cast applies to CoverAngle before the doubling, so this tests whether the half
            // angle is a whole number. Example: 90 gives 45, and 45 * 2 == 90 selects
            // ConstructText(null). 91 gives 45.5, and (int)45.5 * 2 = 90 != 91 selects "F0".
            if ((int)MappingGSoEMdl.CoverAngle * 2 == MappingGSoEMdl.CoverAngle * 2.0f)
            {
                MappingGSoEVM.CoverageAngle.ConstructText(null);
            }
            else
                MappingGSoEVM.CoverageAngle.ConstructText("F0");

            ResetDelays();
            Switch2panelRoom();
            DataChanged();
            return true;
        }

        /// <summary>
        /// Parses the container spacing in user units, checks it and converts it to internal units.
        /// Stacks are then re-laid at the new distance. Returns false after a message on a parse
        /// error, a value above the limit, a negative value, or spacing too small for the boxes.
        /// </summary>
        public bool Spacing_Leave(IText source, string strBuf)
        {
            // The metre symbol is trimmed of spaces for the Contains test, but TrimEnd uses all of
            // its characters, including any space.
            if (strBuf.Contains(strSymFt)) strBuf = strBuf.TrimEnd(strSymFt.ToCharArray());
            else if (strBuf.Contains(strSymM.Trim(' '))) strBuf = strBuf.TrimEnd(strSymM.ToCharArray()); ;


            float fs;
            try
            {
                fs = Local.parseUIFloat(strBuf);
            }
            catch (Exception ex)
            {
                BaseMessageBox.Show("Wrong input. Reason: " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            // The limit is checked in user units before conversion. Example: 65 is rejected in
            // metres but accepted in feet.
            int fsmax = UnitsFeet
                        ? 200
                        : 60;
            string units = UnitsFeet ? " ft" : " m";
            if (fs > fsmax)
            {
                BaseMessageBox.Show("Container Spacing is limited to " + fsmax + units, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                MappingGSoEVM.Spacing.ConstructText(Form03);
                return false;
            }

            fs = OptionsMdl.distanceConverter.FromUserUnits(fs);

            // An unchanged value returns before the worker is cancelled.
            if (MappingGSoEMdl.ContDistance == fs) return true;
            if (MappingVM.BgWorkerSPL.IsBusy) MappingVM.BgWorkerSPL.CancelAsync();
            // The negative check runs on the converted value, so a spacing of 0 is accepted.
            if (fs < 0.0f)
            {
                BaseMessageBox.Show("Wrong Value for Container Spacing", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            if (MappingMdl.SubSpacingCtoC && MappingGSoEMdl.numSubStacks > 1 && !ArrayMdl.HorizontalGSoEBoxes)
            {
                for (int j = 1; j < MappingGSoEMdl.numSubStacks; j++)
                {
                    float hnm1 = Data.getValueForDimension(ArrayMdl.Speakers[(j - 1) * MappingGSoEMdl.nSubsNum].Type, BoxDimension_.HEIGHT);
                    float hn = Data.getValueForDimension(ArrayMdl.Speakers[j * MappingGSoEMdl.nSubsNum].Type, BoxDimension_.HEIGHT);

                    // Example: first-box heights of 0.6 and 0.6 with 3 subs need (0.6 + 0.6) * 3 /
                    // 2 = 1.8. A spacing of 1.5 is refused and the field shows the old value
                    // again.
                    if ((hnm1 + hn) * MappingGSoEMdl.nSubsNum /2 > fs)
                    {
                        BaseMessageBox.Show("The spacing entered is not sufficient given the number of subwoofers used.", "WARNING", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        Switch2panelRoom();
                        MappingVM.MappingPanel.PanelRoom.Refresh();
                        MappingGSoEVM.Spacing.ConstructText(Form03);
                        return false;
                    }
                }
            }

            // The new distance is stored before BoxesInit, which uses it to place the stacks.
            MappingGSoEMdl.ContDistance = fs;

            DoRecalc = true;

            BoxesInit();
            ConfigVM.CalcBoxes();

            MappingGSoEVM.Spacing.ConstructText(Form03);
            MappingGSoEVM.SubwooferArrayLength.ConstructText(Form03);

            ArrayMdl.VerDistTop = -ArrayMdl.LastSpkY / 2.0f;
            DoRecalc = false;
            ResetDelays();
            Switch2panelRoom();
            MappingVM.MappingPanel.PanelRoom.Refresh();
            DataChanged();
            return true;
        }

        /// <summary>
        /// A single stack has no spacing to derive, so the field is redrawn with the current value
        /// and the entry is refused.
        /// </summary>
        public bool SubwooferArrayLength_Leave(IText source, string strBuf)
        {
            if (MappingGSoEMdl.numSubStacks == 1)
            {
                MappingGSoEVM.SubwooferArrayLength.ConstructText(Form03);
                return false;
            }

            return SubwooferArrayLength_Set(source, strBuf);
        }

        /// <summary>
        /// The same single-stack guard here keeps the divisor numSubStacks - 1 below from being
        /// zero when this method is called directly.
        /// </summary>
        public bool SubwooferArrayLength_Set(IText source, string strBuf)
        {
            if (MappingGSoEMdl.numSubStacks == 1)
            {
                MappingGSoEVM.SubwooferArrayLength.ConstructText(Form03);
                return false;
            }

            strBuf = strBuf.NumberStringWithoutUnits();
            float fArrayLength;
            try
            {
                fArrayLength = Local.parseUIFloat(strBuf);
            }
            catch (Exception ex)
            {
                BaseMessageBox.Show("Wrong input. Reason: " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            // When the entry is over the limit, the field value is rebuilt from the bottom of the
            // last box. In feet mode it is converted with M2Ft.
            if (UnitsFeet)
            {
                if (fArrayLength > 200)
                {
                    BaseMessageBox.Show("Array Length is limited to 200 ft", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    MappingGSoEVM.SubwooferArrayLength.Value = -ArrayMdl.LastBox.YBotOfBox * LAC.M2Ft;
                    MappingGSoEVM.SubwooferArrayLength.ConstructText(Form03);
                    return false;
                }
            }
            else if (fArrayLength > 60)
            {
                BaseMessageBox.Show("Array Length is limited to 60 m", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                MappingGSoEVM.SubwooferArrayLength.Value = -ArrayMdl.LastBox.YBotOfBox;
                MappingGSoEVM.SubwooferArrayLength.ConstructText(Form03);
                return false;
            }

            // Each stack's height in user units is the span from its first box's top to its last
            // box's bottom, negated and scaled by UnitsCF. Example: two stacks spanning 0 to -1.5
            // with UnitsCF 1 give heights 1.5 and 1.5, a total of 3.0.
            float fBoxesLength = 0;
            float[] heightGroup = new float[MappingGSoEMdl.numSubStacks];
            int j = 0;
            int lastBoxN = 0;
            for (int i = 0; i < MappingGSoEMdl.numSubStacks; i++)
            {
                j = i * MappingGSoEMdl.nSubsNum;
                lastBoxN = j + MappingGSoEMdl.nSubsNum - 1;
                heightGroup[i] = -(ArrayMdl.Speakers[lastBoxN].YBotOfBox - ArrayMdl.Speakers[j].YTopOfBox) * UnitsCF;

                fBoxesLength += heightGroup[i];
            }

            // The entered length must at least hold all stacks placed edge to edge.
            if (fBoxesLength > fArrayLength)
            {
                BaseMessageBox.Show("The Array Length entered is not sufficient given the number of subwoofers used.\n\nIncrease the Array Length or reduce the number of subwoofers.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                MappingGSoEVM.SubwooferArrayLength.ConstructText(Form03);
                return false;
            }

            // Edge-to-edge mode splits the space left over evenly between the stacks. Example: a
            // length of 9 with a total of 3 and 2 stacks gives (9 - 3) / 1 = 6, divided by UnitsCF
            // to get internal units.
            if (!MappingMdl.SubSpacingCtoC) MappingGSoEMdl.ContDistance = (fArrayLength - fBoxesLength) /  UnitsCF / (MappingGSoEMdl.numSubStacks - 1);
            else
            {
                // Centre-to-centre mode subtracts half of the first and the last stack heights.
                // Example: 9 - (1.5 + 1.5) / 2 = 7.5 for 2 stacks.
                if (ArrayMdl.HorizontalGSoEBoxes)
                    MappingGSoEMdl.ContDistance = (fArrayLength - (heightGroup[0] + heightGroup[MappingGSoEMdl.numSubStacks - 1]) / 2.0f) / UnitsCF / (MappingGSoEMdl.numSubStacks - 1);
                else MappingGSoEMdl.ContDistance = (fArrayLength - (heightGroup[0] + heightGroup[MappingGSoEMdl.numSubStacks - 1] ) / 2.0f) / UnitsCF / (MappingGSoEMdl.numSubStacks - 1);

            }
            MappingGSoEVM.Spacing.ConstructText(Form03);

            // The field keeps the typed length, not one recomputed from the new box positions.
            MappingGSoEVM.SubwooferArrayLength.Value = fArrayLength;
            MappingGSoEVM.SubwooferArrayLength.ConstructText(Form03);
            DoRecalc = true;

            BoxesInit();
            ConfigVM.CalcBoxes();

            DoRecalc = false;
            ResetDelays();
            Switch2panelRoom();
            MappingVM.MappingPanel.PanelRoom.Refresh();
            DataChanged();
            return true;
        }
    

        /// <summary>
        /// A small decrement adds a stack. A small increment removes one only while more than one
        /// stack remains. Any other scroll type does nothing.
        /// </summary>
        public void Ncont_Scroll(object sender, ScrollEventArgs e)
        {
            int i = 0;
            if (e.Type == ScrollEventType.SmallDecrement)
                i = +1;
            else if (e.Type == ScrollEventType.SmallIncrement && MappingGSoEMdl.numSubStacks > 1)
                i = -1;
            else return;
            Switch2panelRoom();
            Ncont_Leave(MappingGSoEMdl.numSubStacks + i);
            DataChanged();
            ResetDelays();
        }

        /// <summary>
        /// Works the same way for boxes per stack. The lower bound of 1 is enforced here, and going
        /// past 12 reaches the range check in Nsubs_Leave. DataChanged and ResetDelays run whatever
        /// Nsubs_Leave returns.
        /// </summary>
        public void Nsubs_Scroll(object sender, ScrollEventArgs e)
        {
            int i = 0;
            if (e.Type == ScrollEventType.SmallDecrement)
                i = +1;
            else if (e.Type == ScrollEventType.SmallIncrement && MappingGSoEMdl.nSubsNum > 1)
            {
                i = -1;
            }

            else return;
            Switch2panelRoom();
            Nsubs_Leave(MappingGSoEMdl.nSubsNum + i);
            DataChanged();
            ResetDelays();
        }

        private void CalcMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool FreqAver = this.MappingGSoEVM.CalcMethod.Index == 1 ;			// Frequency Averaged
            this.bFreqAver = FreqAver;

            // The single-frequency selector is disabled while frequency averaging is chosen.
            this.MappingGSoEVM.Frequency.Enabled = !FreqAver;
            Switch2panelRoom();
            DataChanged();
        }

        private void Freq_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only switches to the room panel. The new band is applied by a later calculation.
            Switch2panelRoom();
        }

        /// <summary>
        /// Steps the array angle by one scroll unit. Ground stacks go through frame-specific angle
        /// logic and pivots. Other array types step Angle by 0.1 degree. The boxes, sight angles
        /// and rigging are then recomputed and the acoustics restarted.
        /// </summary>
        public void ArrayAng_Scroll(object sender, ScrollEventArgs e)
        {
            DataChanged();
            if (ArrayMdl.ClusterType == ClusterType.GroundStack)
            {
                // For these two systems the scroll maps to the large frame-angle buttons, and the
                // method returns without the recalculation below.
                if (MappingMdl.IsCurrentSystemType(SystemTypes.T2B8) || MappingMdl.IsCurrentSystemType(SystemTypes.T2DS7))
                {
                    if (e.Type == ScrollEventType.SmallDecrement)
                    {
                        FrameAngleBigIncrease_Click(true);
                    }
                    else if (e.Type == ScrollEventType.SmallIncrement)
                    {
                        FrameAngleBigDecrease_Click(true);
                    }
                    return;
                }
                else
                {
                    int SA1Max = this.ArrayVM.SbSA1.Maximum;
                    if (e.Type == ScrollEventType.SmallIncrement)
                    {
                        
                        // With a bottom rigging at or beyond LR1 in the enum order, the angle
                        // itself steps by 0.1 within GSFrAngMin..GSFrAngMax. Otherwise only the
                        // scroll bar value steps, and the method returns early at either end.
                        if (ConfigMdl.RiggingBot >= Rigging.LR1)
                        {
                            if (GSFrAng < GSFrAngMax)
                            {
                                GSFrAng += 0.1f;
                            }
                            if (GSFrAng > GSFrAngMax)
                            {
                                GSFrAng = GSFrAngMax;
                            }
                            // The scroll value is GSMidValue minus the angle, truncated. Example:
                            // with a mid value of 10 and an angle of 2.3, (int)7.7 gives 7.
                            // Raising the angle therefore lowers the scroll value.
                            ArrayVM.SbSA1.Value = (int) (GSMidValue - GSFrAng);
                            // An angle within 0.05 of the minimum snaps exactly to it, with the
                            // scroll bar at its maximum, which removes the drift from repeated 0.1
                            // float steps.
                            if ((-GSFrAngMin + GSFrAng) < 0.05)
                            {
                                GSFrAng = GSFrAngMin;
                                ArrayVM.SbSA1.Value = ArrayVM.SbSA1.Maximum;
                            }
                        }
                        else
                        {
                            if (ArrayVM.SbSA1.Value < SA1Max)
                                ArrayVM.SbSA1.Value++;
                            else return;
                        }
                    }
                    else if (e.Type == ScrollEventType.SmallDecrement)
                    {
                        if (ConfigMdl.RiggingBot >= Rigging.LR1)
                        {
                            if (GSFrAng > GSFrAngMin)
                            {
                                GSFrAng -= 0.1f;
                            }
                            if (GSFrAng < GSFrAngMin)
                            {
                                GSFrAng = GSFrAngMin;
                            }
                            ArrayVM.SbSA1.Value = (int) (GSMidValue - GSFrAng);
                            if ((-GSFrAngMin + GSFrAng) < 0.05)
                            {
                                GSFrAng = GSFrAngMin;
                                ArrayVM.SbSA1.Value = ArrayVM.SbSA1.Maximum;
                            }
                        }
                        else
                        {
                            if (ArrayVM.SbSA1.Value > ArrayVM.SbSA1.Minimum)
                                ArrayVM.SbSA1.Value--;
                            else return;
                        }
                    }
                    // CalcSA1 runs before Angle is copied from GSFrAng.
                    CalcSA1();
                    ArrayMdl.Angle = GSFrAng;
                }
            }
            else
            {
                if (e.Type == ScrollEventType.SmallDecrement)
                {
                    // The angle is clamped to ±90 after each 0.1 step. The scroll bar uses
                    // half-degree units offset by 180, so -90..90 maps to 0..360.
                    if (ArrayMdl.Angle >= 90.0f) return;
                    ArrayMdl.Angle = Math.Min(ArrayMdl.Angle + 0.1f, 90.0f);
                }
                else if (e.Type == ScrollEventType.SmallIncrement)
                {
                    if (ArrayMdl.Angle <= -90.0f) return;
                    ArrayMdl.Angle = Math.Max(ArrayMdl.Angle - 0.1f, -90.0f);
                }
                // Examples: -90 maps to 0, 12.5 maps to 205 and 90 maps to 360. The cast truncates
                // toward zero, so -0.3 gives (int)-0.6 = 0, which maps to 180.
                ArrayVM.SbSA1.Value = (int)(ArrayMdl.Angle * 2) + 180;
            }
            // Ground stacks run BoxesInit again after CalcSA1 and then apply the pivot for their
            // system.
            BoxesInit();
            if (ArrayMdl.ClusterType == ClusterType.GroundStack)
            {
                CalcSA1();
                BoxesInit();
                var systemType = MappingMdl.GetCurrentSystemType();
                if (systemType == SystemTypes.T2B8)
                {
                    DoPivotA12();
                }
                else if (systemType == SystemTypes.T1DS25)
                {
                    // The pivot point is changed only for frame angles from -1 to 1. The V20 or
                    // V25 pivot is applied at any angle.
                    if (GSFrAng >= -1 && GSFrAng <= 1)
                        ChangePivotPoint(GSFrAng);
                    DoPivotV20();
                }
                else if (systemType == SystemTypes.T1B8 && ConfigMdl.RiggingBot != Rigging.T2B8RED && ConfigMdl.RiggingBot != Rigging.T2B8BlueRed)
                {
                    if (GSFrAng >= -1 && GSFrAng <= 1)
                        ChangePivotPoint(GSFrAng);
                    DoPivotV25();
                }
            }
            SetSightAngles();
            ConfigVM.CalcRiggingValues();
            AcousticRestart(_hardRolloff: true);
            ConfigVM.panelTextC.Refresh();
            ConfigVM.panelTopFrame.Refresh();
        }

        /// <summary>
        /// Static entry that switches the given form to a new array type. DoRecalc is set, and the
        /// setter for that type runs before the system and box types are reconciled. Other values
        /// run no setter.
        /// </summary>
        public static void SelectedArrayTypeChanged(LAC lac, ClusterType clusterType)
        {

            lac.DoRecalc = true;
            if (clusterType == ClusterType.Flown)
                lac.SetFlown(lac, true, lac.MappingVM, lac.ArrayVM, lac.VenueVM, lac.ConfigVM, lac._bRedraw);
            else if (clusterType == ClusterType.GroundStack)
                lac.SetGroundStack(true);
            else if (clusterType == ClusterType.FlownSubs)
                lac.SetFlownSubs(true);
            else if (clusterType == ClusterType.GroundStackOnEnd)
                lac.SetGroundStackOnEnd(true);

            // The systems offered follow the kind of array; a kind that does not offer the current
            // system starts from its own default system. The boxes take types the system offers.
            ProductType product = lac.MappingMdl.ProductType;
            // If the current system is not offered but no default exists, the else branch still
            // runs and only the box type options are refreshed.
            if (!MappingModel.GetSystemDescriptions(clusterType, product).Contains(lac.MappingMdl.GetCurrentSystemType().GetDescription())
                && MappingModel.GetAllowableDefaultSystemType(clusterType, product, out SystemTypes system))
                lac.MappingVM.ChangeSystemType(system);
            else
                lac.SetBoxTypeOptions(true);
            lac.MappingVM.InitializeSPLMappingStep();
        }

        /// <summary>
        /// Forwards to SuspensionPoints_Change with an empty previous value, so it can be wired
        /// both as an event handler and as a direct call.
        /// </summary>
        private void SuspensionPoints_SelectedIndexChanged(object a = null, EventArgs __ = null) => SuspensionPoints_Change(string.Empty);

        public void SuspensionPoints_Change(string oldValue)
        {
            // Nothing happens while DoRecalc is false, so this method is inert during batch
            // updates that clear the flag.
            if (!DoRecalc)
                return;
            DataChanged();
            // Clearing DoRecalc while the top-frame options are reset makes any nested call to
            // this method return at the check above.
            DoRecalc = false;
            if (ArrayMdl.IsFlown && 
                IsOneOf(MappingMdl.GetCurrentSystemType(), SystemTypes.T2DS7, SystemTypes.T2DS25, SystemTypes.T2CBTN,
                                                         SystemTypes.T1DS25, SystemTypes.T2B8,
                                                         SystemTypes.T1B8, SystemTypes.T1B8f, SystemTypes.T1B1,
                                                         SystemTypes.T2B1, SystemTypes.T1B10Bx, SystemTypes.T2B10Bx))
            {
                ConfigVM.SetTopFrameOptionsAndSetDefaultTo(MappingMdl.GetCurrentSystemType(),
                    ConfigVM.GetFrameForRiggingType(ConfigMdl.RiggingTop));
                ConfigVM.TopFrame_Changed(MappingMdl.GetCurrentSystemType());
            }

            DoRecalc = true;
            // Dual front/back or quad suspension enables the attach points and sets the bottom
            // rigging to suit the top rigging. A single point disables them.
            if (ConfigVM.IsDualFrontBackSuspensionPoint() || ConfigVM.IsQuadSuspensionPoint())
            {
                this.ConfigVM.FrontAttachPoint.Enabled = true;
                ConfigVM.FrameTypeChanged(MappingMdl.GetCurrentSystemType(), false);
                this.ConfigVM.SetRangeForAttachPoints(-1, -1);
                // The rear point's state is taken from the bottom rigging before the
                // system-specific branches below reassign it.
                this.ConfigVM.RearAttachPoint.Enabled = ConfigMdl.RiggingBot == Rigging.LST1 || ConfigMdl.RiggingBot == Rigging.STDBy;
                if (MappingMdl.GetCurrentSystemType() == SystemTypes.T2B8)
                {
                    // For T2B8 the bottom rigging follows a Y top frame and otherwise becomes
                    // LST1. The full option list is rebuilt for that bottom rigging.
                    ConfigMdl.RiggingBot = ConfigMdl.RiggingTop == Rigging.T2B8Y ? Rigging.T2B8Y : Rigging.LST1;
                    this.ConfigVM.SetBottomFrameOptionsForRiggingBottom(ConfigMdl.RiggingBot, MappingMdl.GetCurrentSystemType(),
                        ConfigVM.GetFrameForRiggingType(ConfigMdl.RiggingTop));
                }
                    
                else if (MappingMdl.GetCurrentSystemType() == SystemTypes.T2DS7 || MappingMdl.GetCurrentSystemType() == SystemTypes.T2DS25)
                {
                    // Certain top riggings fix the bottom rigging and use the single-option
                    // setter, while other tops fall back to LST1 with the full option list.
                    // Systems not listed below keep their bottom rigging.
                    if (ConfigMdl.RiggingTop == Rigging.T2DS6)
                    {
                        ConfigMdl.RiggingBot = Rigging.LST1;
                        this.ConfigVM.SetBottomFrameOptionForRiggingBottom(ConfigMdl.RiggingBot);
                    }
                    else if (ConfigMdl.RiggingTop == Rigging.T2DS5 ||
                             ConfigMdl.RiggingTop == Rigging.T2DS4)
                    {
                        ConfigMdl.RiggingBot = Rigging.T2DS5;
                        this.ConfigVM.SetBottomFrameOptionForRiggingBottom(ConfigMdl.RiggingBot);
                    }
                    else
                    {
                        ConfigMdl.RiggingBot = Rigging.LST1;
                        this.ConfigVM.SetBottomFrameOptionsForRiggingBottom(ConfigMdl.RiggingBot, MappingMdl.GetCurrentSystemType(),
                            ConfigVM.GetFrameForRiggingType(ConfigMdl.RiggingTop));
                    }
                }
                    
                else if (MappingMdl.GetCurrentSystemType() == SystemTypes.T1B1 || MappingMdl.GetCurrentSystemType() == SystemTypes.T2B1)
                {
                    if (ConfigMdl.RiggingTop == Rigging.T1B1A)
                    {
                        ConfigMdl.RiggingBot = Rigging.LST1;
                        this.ConfigVM.SetBottomFrameOptionForRiggingBottom(ConfigMdl.RiggingBot);
                    }
                    else if (ConfigMdl.RiggingTop == Rigging.T1B1J ||
                             ConfigMdl.RiggingTop == Rigging.T1B1K)
                    {
                        ConfigMdl.RiggingBot = Rigging.T1B1K;
                        this.ConfigVM.SetBottomFrameOptionForRiggingBottom(ConfigMdl.RiggingBot);
                    }
                    else
                    {
                        ConfigMdl.RiggingBot = Rigging.LST1;
                        this.ConfigVM.SetBottomFrameOptionsForRiggingBottom(ConfigMdl.RiggingBot, MappingMdl.GetCurrentSystemType(),
                            ConfigVM.GetFrameForRiggingType(ConfigMdl.RiggingTop));
                    }
                }
                else if (MappingMdl.GetCurrentSystemType() == SystemTypes.T1B10Bx || MappingMdl.GetCurrentSystemType() == SystemTypes.T2B10Bx)
                {
                    ConfigMdl.RiggingBot = Rigging.LST1;
                    this.ConfigVM.SetBottomFrameOptionsForRiggingBottom(ConfigMdl.RiggingBot, MappingMdl.GetCurrentSystemType(),
                        ConfigVM.GetFrameForRiggingType(ConfigMdl.RiggingTop));
                }
            }
            else
            {
                this.ConfigVM.FrontAttachPoint.Enabled = false;
                this.ConfigVM.RearAttachPoint.Enabled = false;
                this.ConfigVM.FrameBottom.Enabled = false;
                ConfigVM.FrameTypeChanged(MappingMdl.GetCurrentSystemType(), false);
                this.ConfigVM.SetExtBarLocOptions(MappingMdl.GetCurrentSystemType(), ConfigMdl.FrameTop);
                // With single suspension, the bottom rigging is forced to LST1 unless it is one of
                // the three kept values.
                if (ConfigMdl.RiggingBot != Rigging.L_FC_S3 && ConfigMdl.RiggingBot != Rigging.STDBy &&
                    ConfigMdl.RiggingBot != Rigging.T2DS25)
                    ConfigMdl.RiggingBot = Rigging.LST1;
            }

            ConfigVM.CalcRiggingValues();
            // Rigging values are recomputed on every path through the method, but the panels
            // redraw only while redraw is enabled.
            if (_bRedraw)
            {
                this.ConfigVM.panelTopFrame.Refresh();
                ConfigVM.panelTextC.Refresh();
            }
        }

        /// <summary>
        /// Forwards the orientation change together with the current system type.
        /// </summary>
        private void FrameOrientation_SelectionChanged(object sender, EventArgs e)
        { 
            ConfigVM.FrameOrientation_Changed(MappingMdl.GetCurrentSystemType());
        }
    }
}
