using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Linq;
using System.IO.Ports;
using LACModel;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using ListBox = System.Windows.Forms.ListBox;
using ProgressBar = System.Windows.Forms.ProgressBar;
using TextBox = System.Windows.Forms.TextBox;
using System.Net.NetworkInformation;
using EQGraphControl;
using System.Security.Cryptography;
using System.Dynamic;
using Newtonsoft.Json;

namespace ELRITRA
{
    public partial class LAC : Form, IFileManager, IClipboardManager
    {
        #region General private and protected methods
        private void SA1_Scroll(object sender, ScrollEventArgs e)
        {
            // EndScroll comes after the move that has already been handled, so handling it again
            // would apply the step twice.
            if (e.Type == ScrollEventType.EndScroll)
            {
                return;
            }

            // A zero-length move would still mark the data as changed and redo the whole layout,
            // so it is dropped here.
            if (e.OldValue == e.NewValue)
            {
                return;
            }

            // The data is marked changed before any clamping, so a move that the rigging limits
            // undo still counts as a change.
            DataChanged();

            // DeltaBumpers rigging tracks the tilt in GSFrAng, in whole degrees, clamped to the
            // rigging limits; other clusters read the angle straight from the slider.
            if (ArrayMdl.ClusterType == ClusterType.DeltaBumpers)
            {
                // Each range check relies on the Rigging enum order: every rigging between the two
                // bounds shares that family's limits.
                if (ConfigMdl.RiggingBot >= Rigging.V7_V13 && ConfigMdl.RiggingBot <= Rigging.V9_V26V26_FH_Set2_B)
                {
                    // The first rigging of each family is clamped to a fixed maximum from
                    // ConfigVM.Data; the others use GSFrAngMin and GSFrAngMax.
                    if (ConfigMdl.RiggingBot == Rigging.V7_V13)
                    {
                        //Arigging part =======================================================
                        //  Deal with the case where the bot angle is a fraction like 15.5
                        if (Math.Abs(GSFrAngMax - GSFrAng) < 0.05)
                        {
                            //  The angle was top positive and has been capped at the top, and angle is positive
                            if (GSFrAng > 0 && e.OldValue < e.NewValue)
                            {
                                // The int cast drops the fraction toward zero, so a capped angle
                                // of 15.5 becomes 15; the next step then runs from whole degrees
                                // again.
                                GSFrAng = (int)GSFrAngMax;
                            }
                        }
                        else if (Math.Abs(GSFrAngMin - GSFrAng) < 0.05)
                        {
                            //  The angle was bottom negative and has been capped at the bottom, and angle is negative
                            if (GSFrAng < 0 && e.OldValue > e.NewValue)
                            {
                                GSFrAng = (int)GSFrAngMin;
                            }
                        }
                        else
                        {
                            //  Start dealing with angles which are conventional like 20.0 degrees or 17.0 degrees
                            GSFrAng += (e.OldValue - e.NewValue);
                        }

                        if (GSFrAng > 0)
                        {
                            // For this rigging the angle is held to plus or minus GSAngMaxV25, not
                            // to GSFrAngMin and GSFrAngMax.
                            if (GSFrAng > ConfigVM.Data.GSAngMaxV25)
                            {
                                //  Top range angle positive
                                GSFrAng = ConfigVM.Data.GSAngMaxV25;
                            }
                            // This repeats the check just above, so after it the angle is already
                            // within the limit.
                            if (e.OldValue == 0 && GSFrAng > ConfigVM.Data.GSAngMaxV25)
                            {
                                //  Top range angle zero
                                GSFrAng = ConfigVM.Data.GSAngMaxV25;
                            }
                        }
                        else
                        {
                            if (GSFrAng < -ConfigVM.Data.GSAngMaxV25)
                            {
                                //  Top range angle negative
                                GSFrAng = -ConfigVM.Data.GSAngMaxV25;
                            }

                            // As above, this only runs after the angle is already clamped, so it
                            // changes nothing.
                            if (e.OldValue == ArrayVM.SbSA1.Maximum && GSFrAng < -ConfigVM.Data.GSAngMaxV25)
                            {
                                //  Bottom range angle is negative
                                GSFrAng = -ConfigVM.Data.GSAngMaxV25;
                            }
                        }
                        // Arigging part <======================================
                    }
                    else
                    {
                        //  Deal with the case where the bot angle is a fraction like 15.5
                        if (Math.Abs(GSFrAng - GSFrAngMax) < 0.05)
                        {
                            //  The angle has been capped at the top, and angle is positive
                            if (e.OldValue < e.NewValue)
                            {
                                // An integer limit needs no rounding, so the ordinary step
                                // applies; only a fractional limit such as 15.5 is snapped to its
                                // whole part.
                                if ((int)GSFrAngMax == (double)GSFrAngMax)
                                {
                                    //  The upper limit is an integer
                                    GSFrAng += (e.OldValue - e.NewValue);
                                }
                                else
                                {
                                    //  The upper limit has a fraction so use that as the upper limit
                                    GSFrAng = (int)GSFrAngMax;
                                }
                            }
                        }
                        else if (Math.Abs(GSFrAng - GSFrAngMin) < 0.05)
                        {
                            //  The angle has been capped at the bottom, and angle is positive
                            if (e.OldValue > e.NewValue)
                            {
                                if ((int)GSFrAngMin == (double)GSFrAngMin)
                                {
                                    //  The lower limit is an integer
                                    GSFrAng += (e.OldValue - e.NewValue);
                                }
                                else
                                {
                                    //  The lower limit has a fraction so use that as the upper limit
                                    //  The int() below rounds down away from zero and is performed so the negative
                                    //  upper limit is sent to GSFrAng, such as -5 instead of -4.5.
                                    //  Also the Value line slightly below is dependent on this (GSFrAng = int()).
                                    GSFrAng = -(int)(-GSFrAngMin);
                                }
                            }
                        }
                        else
                        {
                            //  Start dealing with angles which are conventional like 20.0 degrees or 17.0 degrees
                            GSFrAng += (e.OldValue - e.NewValue);
                        }

                        // Only one side is clamped per branch: a positive angle is checked against
                        // GSFrAngMax, anything at or below zero against GSFrAngMin.
                        if (GSFrAng > 0)
                        {
                            if (GSFrAng > GSFrAngMax)
                            {
                                GSFrAng = GSFrAngMax;
                            }
                        }
                        else if (GSFrAng < GSFrAngMin)
                        {
                            GSFrAng = GSFrAngMin;
                        }
                    }
                }
                else if (ConfigMdl.RiggingBot >= Rigging._14RV25_V20 && ConfigMdl.RiggingBot <= Rigging.V15_V20V20_FH_Set2)
                {
                    // Same clamping as the V7_V13 family, using the GSAngMaxV20 limit.
                    if (ConfigMdl.RiggingBot == Rigging._14RV25_V20)
                    {
                        //Arigging part =======================================================
                        //  Deal with the case where the bot angle is a fraction like 15.5
                        if (Math.Abs(GSFrAngMax - GSFrAng) < 0.05)
                        {
                            //  The angle was top positive and has been capped at the top, and angle is positive
                            if (GSFrAng > 0 && e.OldValue < e.NewValue)
                            {
                                GSFrAng = (int)GSFrAngMax;
                            }
                        }
                        else if (Math.Abs(GSFrAngMin - GSFrAng) < 0.05)
                        {
                            //  The angle was bottom negative and has been capped at the bottom, and angle is negative
                            if (GSFrAng < 0 && e.OldValue > e.NewValue)
                            {
                                GSFrAng = (int)GSFrAngMin;
                            }
                        }
                        else
                        {
                            //  Start dealing with angles which are conventional like 20.0 degrees or 17.0 degrees
                            GSFrAng += (e.OldValue - e.NewValue);
                        }
                        if (GSFrAng > 0)
                        {
                            if (GSFrAng > ConfigVM.Data.GSAngMaxV20)
                            {
                                //  Top range angle positive
                                GSFrAng = ConfigVM.Data.GSAngMaxV20;
                            }
                            if (e.OldValue == 0 && GSFrAng > ConfigVM.Data.GSAngMaxV20)
                            {
                                //  Top range angle zero
                                GSFrAng = ConfigVM.Data.GSAngMaxV20;
                            }
                        }
                        else
                        {
                            if (GSFrAng < -ConfigVM.Data.GSAngMaxV20)
                            {
                                //  Top range angle negative
                                GSFrAng = -ConfigVM.Data.GSAngMaxV20;
                            }

                            if (e.OldValue == ArrayVM.SbSA1.Maximum && GSFrAng < -ConfigVM.Data.GSAngMaxV20)
                            {
                                //  Bottom range angle is negative
                                GSFrAng = -ConfigVM.Data.GSAngMaxV20;
                            }
                        }
                        // Arigging part <======================================
                    }
                    else
                    {
                        //  Deal with the case where the bot angle is a fraction like 15.5
                        if (Math.Abs(GSFrAng - GSFrAngMax) < 0.05)
                        {
                            //  The angle has been capped at the top, and angle is positive
                            if (e.OldValue < e.NewValue)
                            {
                                if ((int)GSFrAngMax == (double)GSFrAngMax)
                                {
                                    //  The upper limit is an integer
                                    GSFrAng += (e.OldValue - e.NewValue);
                                }
                                else
                                {
                                    //  The upper limit has a fraction so use that as the upper limit
                                    GSFrAng = (int)GSFrAngMax;
                                }
                            }
                        }
                        else if (Math.Abs(GSFrAng - GSFrAngMin) < 0.05)
                        {
                            //  The angle has been capped at the bottom, and angle is positive
                            if (e.OldValue > e.NewValue)
                            {
                                if ((int)GSFrAngMin == (double)GSFrAngMin)
                                {
                                    //  The lower limit is an integer
                                    GSFrAng += (e.OldValue - e.NewValue);
                                }
                                else
                                {
                                    //  The lower limit has a fraction so use that as the upper limit
                                    //  The int() below rounds down away from zero and is performed so the negative
                                    //  upper limit is sent to GSFrAng, such as -5 instead of -4.5.
                                    //  Also the Value line slightly below is dependent on this (GSFrAng = int()).
                                    GSFrAng = -(int)(-GSFrAngMin);
                                }
                            }
                        }
                        else
                        {
                            //  Start dealing with angles which are conventional like 20.0 degrees or 17.0 degrees
                            GSFrAng += (e.OldValue - e.NewValue);
                        }

                        if (GSFrAng > 0)
                        {
                            if (GSFrAng > GSFrAngMax)
                            {
                                GSFrAng = GSFrAngMax;
                            }
                        }
                        else if (GSFrAng < GSFrAngMin)
                        {
                            GSFrAng = GSFrAngMin;
                        }
                    }
                }
                else if (ConfigMdl.RiggingBot >= Rigging.V17_V28 && ConfigMdl.RiggingBot <= Rigging.V18_V28_FH_Set2)
                {
                    // Same clamping as the V7_V13 family, using the GSAngMaxV20_FT limit.
                    if (ConfigMdl.RiggingBot == Rigging.V17_V28)
                    {
                        //Arigging part =======================================================
                        //  Deal with the case where the bot angle is a fraction like 15.5
                        if (Math.Abs(GSFrAngMax - GSFrAng) < 0.05)
                        {
                            //  The angle was top positive and has been capped at the top, and angle is positive
                            if (GSFrAng > 0 && e.OldValue < e.NewValue)
                            {
                                GSFrAng = (int)GSFrAngMax;
                            }
                        }
                        else if (Math.Abs(GSFrAngMin - GSFrAng) < 0.05)
                        {
                            //  The angle was bottom negative and has been capped at the bottom, and angle is negative
                            if (GSFrAng < 0 && e.OldValue > e.NewValue)
                            {
                                GSFrAng = (int)GSFrAngMin;
                            }
                        }
                        else
                        {
                            //  Start dealing with angles which are conventional like 20.0 degrees or 17.0 degrees
                            GSFrAng += (e.OldValue - e.NewValue);
                        }
                        if (GSFrAng > 0)
                        {
                            if (GSFrAng > ConfigVM.Data.GSAngMaxV20_FT)
                            {
                                //  Top range angle positive
                                GSFrAng = ConfigVM.Data.GSAngMaxV20_FT;
                            }
                            if (e.OldValue == 0 && GSFrAng > ConfigVM.Data.GSAngMaxV20_FT)
                            {
                                //  Top range angle zero
                                GSFrAng = ConfigVM.Data.GSAngMaxV20_FT;
                            }
                        }
                        else
                        {
                            if (GSFrAng < -ConfigVM.Data.GSAngMaxV20_FT)
                            {
                                //  Top range angle negative
                                GSFrAng = -ConfigVM.Data.GSAngMaxV20_FT;
                            }

                            if (e.OldValue == ArrayVM.SbSA1.Maximum && GSFrAng < -ConfigVM.Data.GSAngMaxV20_FT)
                            {
                                //  Bottom range angle is negative
                                GSFrAng = -ConfigVM.Data.GSAngMaxV20_FT;
                            }
                        }
                        // Arigging part <======================================
                    }
                    else
                    {
                        //  Deal with the case where the bot angle is a fraction like 15.5
                        if (Math.Abs(GSFrAng - GSFrAngMax) < 0.05)
                        {
                            //  The angle has been capped at the top, and angle is positive
                            if (e.OldValue < e.NewValue)
                            {
                                if ((int)GSFrAngMax == (double)GSFrAngMax)
                                {
                                    //  The upper limit is an integer
                                    GSFrAng += (e.OldValue - e.NewValue);
                                }
                                else
                                {
                                    //  The upper limit has a fraction so use that as the upper limit
                                    GSFrAng = (int)GSFrAngMax;
                                }
                            }
                        }
                        else if (Math.Abs(GSFrAng - GSFrAngMin) < 0.05)
                        {
                            //  The angle has been capped at the bottom, and angle is positive
                            if (e.OldValue > e.NewValue)
                            {
                                if ((int)GSFrAngMin == (double)GSFrAngMin)
                                {
                                    //  The lower limit is an integer
                                    GSFrAng += (e.OldValue - e.NewValue);
                                }
                                else
                                {
                                    //  The lower limit has a fraction so use that as the upper limit
                                    //  The int() below rounds down away from zero and is performed so the negative
                                    //  upper limit is sent to GSFrAng, such as -5 instead of -4.5.
                                    //  Also the Value line slightly below is dependent on this (GSFrAng = int()).
                                    GSFrAng = -(int)(-GSFrAngMin);
                                }
                            }
                        }
                        else
                        {
                            //  Start dealing with angles which are conventional like 20.0 degrees or 17.0 degrees
                            GSFrAng += (e.OldValue - e.NewValue);
                        }

                        if (GSFrAng > 0)
                        {
                            if (GSFrAng > GSFrAngMax)
                            {
                                GSFrAng = GSFrAngMax;
                            }
                        }
                        else if (GSFrAng < GSFrAngMin)
                        {
                            GSFrAng = GSFrAngMin;
                        }
                    }
                }

                // The clamped angle goes to the model before CalcSA1, which works from
                // ArrayMdl.Angle.
                ArrayMdl.Angle = GSFrAng;  // Store the end value
                CalcSA1();
            }
            else
            {
                // For non-DeltaBumpers clusters the slider value is the angle in half-degree
                // steps: 0 maps to -90, 180 to 0 and 360 to 90, so 205 gives 12.5 degrees.
                ArrayMdl.Angle = (e.NewValue / 2.0f) - 90.0f;
            }

            // The slider is set to the raw new position even when clamping moved the angle, so the
            // thumb can differ from the stored angle.
            ArrayVM.SbSA1.Value = e.NewValue;
            BoxesInit();

            // Riggings ordered before V7_V13 skip the clamping branches above, so the boxes are
            // computed and laid out once more here.
            if (ArrayMdl.ClusterType == ClusterType.DeltaBumpers && ConfigMdl.RiggingBot < Rigging.V7_V13)
            {
                CalcSA1();
                BoxesInit();
            }
            // Sight angles and rigging values depend on the box positions, so they are computed
            // after BoxesInit.
            SetSightAngles();
            ConfigVM.CalcRiggingValues();
            ConfigVM.panelTopFrame.Refresh();
            if (_bRedraw)
            {
                ConfigVM.panelTextC.Refresh();
            }
        }

        //Big Frame Up
        public void FrameAngleBigIncrease_Click(bool needAcousticRestart = true)
        {
            // One press moves the frame by one degree; the Btn1Deg methods handle clamping and
            // slider sync.
            Btn1DegUp();  //1 Degree

            if (needAcousticRestart)
            {
                // The acoustic calculation restarts only when asked; callers pass false when they
                // change the angle in bulk.
                AcousticRestart(true);
            }
            SetSightAngles();
            if (_bRedraw)
            {
                ConfigVM.panelTextC.Refresh();
            }
            ConfigVM.panelTopFrame.Refresh();
        }

        //Big Frame down
        public void FrameAngleBigDecrease_Click(bool needAcousticRestart = true)
        {
            Btn1DegDn();  //1 Degree

            if (needAcousticRestart)
            {
                AcousticRestart(true);
            }
            if (_bRedraw)
            {
                ConfigVM.panelTextC.Refresh();
            }
            ConfigVM.panelTopFrame.Refresh();

            // The frequency response is updated only after the acoustic restart above, and only
            // when one was asked for.
            if (needAcousticRestart)
            {
                FrRespUpdate();
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Raises the frame tilt by one degree for the current rigging, keeps the slider in step
        /// with the angle, then recomputes boxes, pivot distances and rigging values.
        /// </summary>
        private void Btn1DegUp()
        {
            /* Exit routines from the CancellationPending check are the first
             * instructions of this routine, so if the user clicked this routine
             * while CancellationPending is true then the routine will exit immediately
             * before doing anything.
             * The purpose is to prevent a click from really doing anything if something
             * has already been started, because that could then lead to a race condition. */
            if (MappingVM.BgWorkerSPL.CancellationPending)
            {
                return;
            }

            if (ArrayMdl.ClusterType == ClusterType.DeltaBumpers)
            {
                /* The SA1_Scroll can leave GSFrAng being at a fractional point like
                 * 20.0, 20.5, 21.0, and 15.5.  So first use that as a seed to get
                 * those values defined. */
                int SA1_Max = ArrayVM.SbSA1.Maximum;
                // The seed comes from the model, so a fractional angle left by a scroll is the
                // starting point for this step.
                GSFrAng = ArrayMdl.Angle;

                int indx = GetIndexOfBasePlate();
                // When a base plate is fitted, the tilt is changed through the base plate's scroll
                // handler, not through the frame slider.
                if (indx > -1)
                {
                    //  Increase the basePlate angle
                    AccessoryAngleScroll(indx, new ScrollEventArgs(ScrollEventType.SmallDecrement, 0));
                    GSFrAng = ArrayMdl.Angle;
                }
                else
                {
                    // This two-row rigging moves two degrees per slider step, and the slider only
                    // runs from 0 to 10.
                    if (ConfigMdl.RiggingBot == Rigging.V8_TwoRowV26_V8V26_FH_Set2)
                    {
                        /* Deal with the case where the SB Control is at the end of its range, reduce
                         * the angle at double the lower speed, like from -30 to -28. */
                        if (ArrayVM.SbSA1.Value < 10)
                        {
                            ArrayVM.SbSA1.Value++;
                            GSFrAng += 2;
                        }
                        else
                            return;
                    }
                    else if ((int)ConfigMdl.RiggingBot >= (int)Rigging.V7_V13)
                    {
                        if (GSFrAng > GSFrAngMin)
                        {
                            //  Update the GrandScale click-wheel variable
                            --GSFrAng;
                        }
                        if (GSFrAng < GSFrAngMin)
                        {
                            GSFrAng = GSFrAngMin;
                        }
                        //  Update the SpeedBump variable to match the new click-wheel variable
                        ArrayVM.SbSA1.Value = (int)(GSMidValue - GSFrAng);
                        // Within 0.05 of the minimum the angle snaps to the exact limit and the
                        // slider moves to its maximum, so a fractional limit still reaches the end
                        // of the bar.
                        if (-GSFrAngMin + GSFrAng < 0.05)
                        {
                            GSFrAng = GSFrAngMin;
                            ArrayVM.SbSA1.Value = ArrayVM.SbSA1.Maximum;
                        }
                    }
                    else if (ArrayVM.SbSA1.Value < SA1_Max)
                    {
                        ArrayVM.SbSA1.Value += 1;
                    }
                    else
                        return;
                }
                //  Store SB End value to Angle
                ArrayMdl.Angle = GSFrAng;
                CalcSA1();
            }
            else
            {
                // Exact float compare is fine here: the clamp below sets exactly 90 when the top
                // is reached.
                if (ArrayMdl.Angle == 90.0f)
                    return;

                ArrayMdl.Angle += 1.0f;

                // Slider position is twice the angle offset by 180, so -90..90 degrees maps to
                // 0..360; e.g. 12.0 degrees gives 204 and -45.5 degrees gives 89.
                int arraySpeedGUIValue = (int)(ArrayMdl.Angle * 2.0f) + 180;
                // If the step would reach either end, both the slider and the angle are pinned to
                // that end, so the two always agree there.
                if (arraySpeedGUIValue <= ArrayVM.SbSA1.Minimum)
                {
                    ArrayVM.SbSA1.Value = ArrayVM.SbSA1.Minimum;
                    ArrayMdl.Angle = -90.0f;
                }
                else if (arraySpeedGUIValue >= 360)
                {
                    ArrayVM.SbSA1.Value = 360;
                    ArrayMdl.Angle = 90.0f;
                }
                else
                {
                    ArrayVM.SbSA1.Value = arraySpeedGUIValue;
                }
            }

            // Box positions must be rebuilt before the pivot distances are read, since those use
            // LastBox.
            BoxesInit();
            if (ArrayMdl.ClusterType == ClusterType.DeltaBumpers)
            {
                CalcSA1();
                BoxesInit();

                SystemTypes settings = MappingMdl.GetCurrentSystemType();
                if (settings == SystemTypes.IsoCurve)
                {
                    DoPivotA12();
                }
                else if (settings == SystemTypes.Delta)
                {
                    // The pivot point is moved only when the angle is in the band from -1 up to
                    // just below 0, where a step up crosses zero and the pivot side changes.
                    if (GSFrAng < 0.0f && GSFrAng >= -1.0f)
                    {
                        ChangePivotPoint(GSFrAng);
                    }
                    DoPivotV20();
                }
                else if (settings == SystemTypes.Power)
                {
                    // These two Power riggings get no pivot-distance update.
                    if (ConfigMdl.RiggingBot != Rigging._14RV25_AS10_V20_FH_Set1 &&
                        ConfigMdl.RiggingBot != Rigging._14RV25_AS10_V20_FH_Set2)
                    {
                        if (GSFrAng <= 0.0f && GSFrAng >= -1.0f)
                        {
                            ChangePivotPoint(GSFrAng);
                        }
                        DoPivotV25();
                    }
                }
            }

            ConfigVM.CalcBoxes();
            MappingVM.ClearIsoSPLFlags(false);
            DataChanged();
            ConfigVM.CalcRiggingValues();
        }

        /// <summary>
        /// Mirror of Btn1DegUp: lowers the tilt by one degree, and also refreshes the sight angles
        /// itself.
        /// </summary>
        private void Btn1DegDn()
        {
            /* Exit routines from the CancellationPending check are the first
             * instructions of this routine, so if the user clicked this routine
             * while CancellationPending is true then the routine will exit immediately
             * before doing anything.
             * The purpose is to prevent a click from really doing anything if something
             * has already been started, because that could then lead to a race condition. */
            if (MappingVM.BgWorkerSPL.CancellationPending)
            {
                return;
            }

            if (ArrayMdl.ClusterType == ClusterType.DeltaBumpers)
            {
                /* The SA1_Scroll can leave GSFrAng being at a fractional point like
                 * 20.0, 20.5, 21.0, and 15.5.  So first use that as a seed to get
                 * those values defined. */
                GSFrAng = ArrayMdl.Angle;
                int indx = GetIndexOfBasePlate();
                if (indx > -1)
                {
                    //  Decrease the basePlate angle
                    AccessoryAngleScroll(indx, new ScrollEventArgs(ScrollEventType.SmallIncrement, 0));
                    GSFrAng = ArrayMdl.Angle;
                }
                else
                {
                    if (ConfigMdl.RiggingBot == Rigging.V8_TwoRowV26_V8V26_FH_Set2)
                    {
                        /* Deal with the case where the SB Control is at the end of its range, increase the angle
                         * at double the lower speed, like from 28 to 30. */
                        if (ArrayVM.SbSA1.Value > 0)
                        {
                            ArrayVM.SbSA1.Value--;
                            GSFrAng -= 2;
                        }
                        else
                            return;
                    }
                    else if ((int)ConfigMdl.RiggingBot >= (int)Rigging.V7_V13)
                    {
                        if (GSFrAng < GSFrAngMax)
                        {
                            //  Update the GrandScale click-wheel variable
                            ++GSFrAng;
                        }
                        if (GSFrAng > GSFrAngMax)
                        {
                            GSFrAng = GSFrAngMax;
                        }
                        //  Update the SpeedBump variable to match the new click-wheel variable
                        ArrayVM.SbSA1.Value = (int)(GSMidValue - GSFrAng);
                        // Within 0.05 of the maximum the angle snaps to the exact limit and the
                        // slider goes to 0, its top end.
                        if (GSFrAngMax - GSFrAng < 0.05)
                        {
                            GSFrAng = GSFrAngMax;
                            ArrayVM.SbSA1.Value = 0;
                        }
                    }
                    else if (ArrayVM.SbSA1.Value > ArrayVM.SbSA1.Minimum)
                    {
                        ArrayVM.SbSA1.Value -= 1;
                    }
                    else
                        return;
                }
                //  Store SB End value to Angle
                ArrayMdl.Angle = GSFrAng;
                CalcSA1();
            }
            else
            {
                if (ArrayMdl.Angle == -90.0f)
                    return;
                ArrayMdl.Angle -= 1.0f;

                int arraySpeedGUIValue = (int)(ArrayMdl.Angle * 2.0f) + 180;
                if (arraySpeedGUIValue <= ArrayVM.SbSA1.Minimum)
                {
                    ArrayVM.SbSA1.Value = ArrayVM.SbSA1.Minimum;
                    ArrayMdl.Angle = -90.0f;
                }
                else if (arraySpeedGUIValue >= 360)
                {
                    ArrayVM.SbSA1.Value = 360;
                    ArrayMdl.Angle = 90.0f;
                }
                else
                {
                    ArrayVM.SbSA1.Value = arraySpeedGUIValue;
                }
            }

            BoxesInit();
            if (ArrayMdl.ClusterType == ClusterType.DeltaBumpers)
            {
                CalcSA1();
                BoxesInit();

                SystemTypes settings = MappingMdl.GetCurrentSystemType();
                if (settings == SystemTypes.IsoCurve)
                {
                    DoPivotA12();
                }
                else if (settings == SystemTypes.Delta)
                {
                    // The band from 0 to 1 is where a step down crosses zero.
                    if (GSFrAng >= 0.0f && GSFrAng <= 1.0f)
                    {
                        ChangePivotPoint(GSFrAng);
                    }
                    DoPivotV20();
                }
                else if (settings == SystemTypes.Power)
                {
                    if (ConfigMdl.RiggingBot != Rigging._14RV25_AS10_V20_FH_Set1 &&
                        ConfigMdl.RiggingBot != Rigging._14RV25_AS10_V20_FH_Set2)
                    {
                        // Unlike the step up, the Power branch moves the pivot point on every step
                        // down, whatever the angle.
                        ChangePivotPoint(GSFrAng);
                        DoPivotV25();
                    }
                }
            }

            ConfigVM.CalcBoxes();
            MappingVM.ClearIsoSPLFlags(false);
            DataChanged();
            SetSightAngles();
            ConfigVM.CalcRiggingValues();
        }

        /// <summary>
        /// Turns the pivot offset by the array angle plus 15 degrees, then gives the bottom and top
        /// distances from ArrayMdl's pivot point in display units.
        /// </summary>
        private void DoPivotA12()
        {
            // The rotation is by the negated angle, so x*cos + y*sin gives the rotated horizontal
            // offset and -x*sin + y*cos the vertical one.
            float negAng = -(ArrayMdl.Angle + 15.0f) * DegToRad;
            float cAng = (float)Math.Cos(negAng);
            float sAng = (float)Math.Sin(negAng);
            float x = ConfigVM.Data.A12_PivotPointX;
            float y = ConfigVM.Data.A12_PivotPointY;

            ((LACUtilities.ValueVM<float>)MappingVM.BottomHorDist).Value = (ArrayMdl.PivotPointX - (x * cAng + y * sAng)) * UnitsCF;
            ((LACUtilities.ValueVM<float>)MappingVM.BottomVerDist).Value = (ArrayMdl.PivotPointY - (-x * sAng + y * cAng)) * UnitsCF;
            MappingVM.BottomHorDist.ConstructPrec1Text();
            MappingVM.BottomVerDist.ConstructPrec1Text();

            ((LACUtilities.ValueVM<float>)MappingVM.TopHorDist).Value = ((LACUtilities.ValueVM<float>)MappingVM.BottomHorDist).Value - ArrayMdl.LastBox.XBotOfBox;
            ((LACUtilities.ValueVM<float>)MappingVM.TopVerDist).Value = ((LACUtilities.ValueVM<float>)MappingVM.BottomVerDist).Value - ArrayMdl.LastBox.YBotOfBox;
            MappingVM.TopHorDist.ConstructPrec1Text();
            MappingVM.TopVerDist.ConstructPrec1Text();
        }

        /// <summary>
        /// Same distance calculation as DoPivotA12, but with no 15-degree offset, and the pivot
        /// offset changes with the tilt side and the extension bar.
        /// </summary>
        private void DoPivotV20()
        {
            // The box layout is rebuilt first, because LastBox is read below.
            BoxesInit();

            float negAng = -ArrayMdl.Angle * DegToRad;
            float cAng = (float)Math.Cos(negAng);
            float sAng = (float)Math.Sin(negAng);
            // A zero angle counts as the right pivot.
            ArrayMdl.PivotPointRight = ArrayMdl.Angle >= 0.0f;
            float x = ArrayMdl.PivotPointRight ? ConfigVM.Data.V20Pos_PivotPointX : ConfigVM.Data.V20Neg_PivotPointX;
            float y = ConfigVM.Data.V20_PivotPointY;
            bool extend = ConfigMdl.RiggingBot == Rigging.V12_V20V20V20 ||
                          ConfigMdl.RiggingBot == Rigging.V14_V20V20_FH_Set1;
            bool contract = ConfigMdl.RiggingBot == Rigging.V13_V20V20V20_FH_Set2 ||
                            ConfigMdl.RiggingBot == Rigging.V15_V20V20_FH_Set2;

            if (ArrayMdl.PivotPointRight)
            {
                // Extending riggings move the right pivot outward, and contracting riggings move
                // the left pivot inward. Each bar position above 1 takes 3 inches off the leg
                // distance, and the total is turned from inches to feet and then to metres with
                // Ft2M.
                if (extend)
                    x += (ConfigVM.Data.V20_DistLegsX2 - (ConfigMdl.ExtBarPos - 1) * 3f) / 12.0f * Ft2M;
            }
            else
            {
                if (contract)
                    x -= (ConfigVM.Data.V20_DistLegsX2 - (ConfigMdl.ExtBarPos - 1) * 3f) / 12.0f * Ft2M;
            }

            ((LACUtilities.ValueVM<float>)MappingVM.BottomHorDist).Value = (ArrayMdl.PivotPointX - (x * cAng + y * sAng)) * UnitsCF;
            ((LACUtilities.ValueVM<float>)MappingVM.BottomVerDist).Value = (ArrayMdl.PivotPointY - (-x * sAng + y * cAng)) * UnitsCF;
            MappingVM.BottomHorDist.ConstructPrec1Text();
            MappingVM.BottomVerDist.ConstructPrec1Text();

            ((LACUtilities.ValueVM<float>)MappingVM.TopHorDist).Value = ((LACUtilities.ValueVM<float>)MappingVM.BottomHorDist).Value - ArrayMdl.LastBox.XBotOfBox;
            ((LACUtilities.ValueVM<float>)MappingVM.TopVerDist).Value = ((LACUtilities.ValueVM<float>)MappingVM.BottomVerDist).Value - ArrayMdl.LastBox.YBotOfBox;
            MappingVM.TopHorDist.ConstructPrec1Text();
            MappingVM.TopVerDist.ConstructPrec1Text();
        }

        private void DoPivotV25()
        {
            BoxesInit();

            float negAng = -ArrayMdl.Angle * DegToRad;
            float cAng = (float)Math.Cos(negAng);
            float sAng = (float)Math.Sin(negAng);
            ArrayMdl.PivotPointRight = ArrayMdl.Angle >= 0.0f;
            float x = ArrayMdl.Angle >= 0.0f ? ConfigVM.Data.V25Pos_PivotPointX : ConfigVM.Data.V25Neg_PivotPointX;
            float y = ConfigVM.Data.V25_PivotPointY;
            bool extend = ConfigMdl.RiggingBot == Rigging.V6_V26V26 ||
                          ConfigMdl.RiggingBot == Rigging.V8_V26V26_FH_Set2;
            bool contract = ConfigMdl.RiggingBot == Rigging.V7_V26V26_FH_Set1 ||
                            ConfigMdl.RiggingBot == Rigging.V9_V26V26_FH_Set2_B;

            if (ArrayMdl.PivotPointRight)
            {
                // Same as in DoPivotV20, but each bar position takes 2.5 inches.
                if (extend)
                    x += (ConfigVM.Data.V25_DistLegsX2 - (ConfigMdl.ExtBarPos - 1) * 2.5f) /
                         12.0f * Ft2M;
            }
            else
            {
                if (contract)
                    x -= (ConfigVM.Data.V25_DistLegsX2 - (ConfigMdl.ExtBarPos - 1) * 2.5f) /
                         12.0f * Ft2M;
            }

            ((LACUtilities.ValueVM<float>)MappingVM.BottomHorDist).Value = (ArrayMdl.PivotPointX - (x * cAng + y * sAng)) * UnitsCF;
            ((LACUtilities.ValueVM<float>)MappingVM.BottomVerDist).Value = (ArrayMdl.PivotPointY - (-x * sAng + y * cAng)) * UnitsCF;
            MappingVM.BottomHorDist.ConstructPrec1Text();
            MappingVM.BottomVerDist.ConstructPrec1Text();

            ((LACUtilities.ValueVM<float>)MappingVM.TopHorDist).Value = ((LACUtilities.ValueVM<float>)MappingVM.BottomHorDist).Value - ArrayMdl.LastBox.XBotOfBox;
            ((LACUtilities.ValueVM<float>)MappingVM.TopVerDist).Value = ((LACUtilities.ValueVM<float>)MappingVM.BottomVerDist).Value - ArrayMdl.LastBox.YBotOfBox;
            MappingVM.TopHorDist.ConstructPrec1Text();
            MappingVM.TopVerDist.ConstructPrec1Text();
        }
        #endregion
    }
}
