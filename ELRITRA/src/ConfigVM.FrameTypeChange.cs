/*
 * Updates ConfigVM's rigging controls after the top frame or rigging changes, and keeps the array
 * angle and the design-factor label in step with them. FrameTypeChanged reads Model.RiggingTop and
 * Model.RiggingBot. From them it enables or disables FrontAttachPoint and RearAttachPoint,
 * rebuilds their option lists, and calls the bottom-frame option helpers, all while Lac.DoRecalc
 * is held off. It then restores the flag and picks default selections. On the old calculation
 * path, a direct-rig top over a legacy fixed bottom has its array angle tilted toward a
 * centre-of-gravity target, and FindArrAngle refines it by stepping. UpdateDesignFactorLabel
 * formats the design factor as a ratio, and the paint handler forwards drawing to DrawPanelTextA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LACModel;
using LACUtilities;
using System.Media;
using System.Drawing.Drawing2D;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace ELRITRA
{
    public partial class ConfigVM : VMBase
    {
        /// <summary>
        /// Rebuilds the attach-point and bottom-frame controls for the current top and bottom
        /// rigging. triggeredByBottomFrameChange tells the method that the call came from a
        /// bottom-frame change, so the bottom-frame option lists are left alone and not rebuilt.
        /// systemType chooses which bottom-frame helper runs for some top riggings.
        /// </summary>
        public void FrameTypeChanged(SystemTypes systemType, bool triggeredByBottomFrameChange = false)
        {

            // An empty array or an install cluster returns at once, before Lac.DoRecalc is
            // touched, so there is no flag to restore on this path.
            if (ArrayMdl.NumBoxes == 0 || ClusterType == ClusterType.Install)
            {
                return;
            }

            List<string> configErrors = new List<string>();
            // The earlier value is saved so that only a caller that had recalculation on gets it
            // switched back on at the end. A caller that had it off still has it off when the
            // method returns.
            bool prevDoRecalc = Lac.DoRecalc; // store previous setting
            Lac.DoRecalc = false;

            // All the control changes happen for flown arrays. For other arrays, only the shared
            // defaulting and recalculation steps after this block run.
            if (ArrayMdl.IsFlown)
            {

                // For any top rigging except the legacy fixed one, the attach-point enable states
                // are set here first. The switch below may then override them for particular top
                // riggings.
                if (Model.RiggingTop != Rigging._Legacy_x5F_Non_x5F_Motorized_x5F__x5F_Fixed)
                {

                    // In dual or quad suspension, the front point is always enabled. The rear
                    // point is enabled only when the bottom rigging is one of the listed values,
                    // and disabled for every other bottom rigging.
                    if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                    {
                        FrontAttachPoint.Enabled = true;
                        if (Model.RiggingBot == Rigging._Legacy_x5F_Non_x5F_Motorized_x5F__x5F_Fixed || Model.RiggingBot == Rigging.VT225PB__x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_Use_x5F_Retained_KickbackBar_xA__Below_x5F__x5F__x5F_Non_x5F_Motorized || Model.RiggingBot == Rigging.V20PB__x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_Use_x5F_Retained_KickbackBar_xA__Below_x5F__x5F__x5F_Motorized || Model.RiggingBot == Rigging.SBDolly || Model.RiggingBot == Rigging.FourFtSBDolly_x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_300Rig_x5F__x5F_or__x5F__x5F_NonMotorizedBoleII_x5F__x5F__x5F__x5F_Use_x5F_12ApPtOction || Model.RiggingBot == Rigging.A8DirectRig || Model.RiggingBot == Rigging._18tonDirectRigMotorized || Model.RiggingBot == Rigging.A6DirectRig || Model.RiggingBot == Rigging._18tonDirectRigFixed)
                        {
                            RearAttachPoint.Enabled = true;
                        }
                        else
                        {
                            RearAttachPoint.Enabled = false;
                        }
                    }

                    // These three top riggings lock the extension-bar location control. Other top
                    // riggings leave its enabled state as it was.
                    if (Model.RiggingTop == Rigging.C7__x5F__x5F_B18_xB7_xC3_x5F__x5F_200Rig || Model.RiggingTop == Rigging.RigB28_xA_B18Addition || Model.RiggingTop == Rigging._Legacy_x5F_B28_x5F_3_xA_sb_x5F_5_x5F_A10_x5F_with_x5F_6ft_x5F_Bars_x5F_sb_x5F_5_x5F_Non_x5F_Motorized_x5F__x5F_Fixed)
                    {
                        ExtBarLoc.Enabled = false;
                    }
                    SuspensionPoints.IsVisible = true;
                }
                else
                {
                    // With the legacy fixed top, the design-factor text and the attachment span
                    // text are blanked instead of showing suspension points.
                    DesignFactor.SetText(string.Empty);
                    AttachmentPointSpan.Text = string.Empty;
                }

                // This switch runs after the generic enable logic above, so any case that writes
                // Enabled has the last word for that top rigging. Top riggings not listed here
                // keep whatever the block above set.
                switch (Model.RiggingTop)
                {
                   
                    case Rigging._Legacy_x5F_Non_x5F_Motorized_x5F__x5F_Fixed:
                    case Rigging.A12DirectRig:
                    case Rigging.A8DirectRig:
                    case Rigging._18tonDirectRigMotorized:
                    case Rigging.A6DirectRig:
                    case Rigging._18tonDirectRigFixed:
                        {
                            // Both points are disabled first and re-enabled below only in dual or
                            // quad suspension. In single-point suspension, both stay off for these
                            // six top riggings.
                            FrontAttachPoint.Enabled = false;
                            RearAttachPoint.Enabled = false;
                            // Moving the extension-bar location back to index 0 raises
                            // bRevTopFrNo. The flag is raised only when the index actually
                            // changed, so an index that was already 0 leaves it as it was.
                            if (ExtBarLoc.Index != 0)
                            {
                                ExtBarLoc.Index = 0;
                                bRevTopFrNo = true;
                            }
                            if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                            {
                                 FrontAttachPoint.Enabled = true;
                                 RearAttachPoint.Enabled = true;
                            }

                            ExtBarLoc.Enabled = false;
                            SuspensionPoints.IsVisible = true;
                        }
                        break;
                    case Rigging.X2m_x5F_Long_x5F_PickUp__x5F_Non_x5F_Motorize_x5F__x5F_or__x5F__x5F_Non_x5F_Motorized:
                        {
                            // The bottom-frame choices are rebuilt from the top rigging only when
                            // this call did not start from a bottom-frame change.
                            if (!triggeredByBottomFrameChange)
                            {
                                SetBottomFrameOptionsForRiggingTop(systemType, Model.RiggingTop);
                            }
                            if (Model.RiggingBot == Rigging.VT225PB__x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_Use_x5F_12ApPtOction)
                            {
                                // The inner switch below also matches this bottom rigging and runs
                                // afterwards. Its rear option list and rear disable therefore come
                                // after the dummy call.
                                if (IsDualFrontBackSuspensionPoint()) FrontAttachPoint.Enabled = true;
                                MakeRearAttachPointDummy();
                            }

                            // The bottom rigging decides how the front and rear option lists are
                            // sized and which rig points are pushed to the model. SBDolly
                            // deliberately changes nothing.
                            switch (Model.RiggingBot)
                            {
                                case Rigging.SBDolly:
                                    break;
                                case Rigging._Legacy_x5F_Non_x5F_Motorized_x5F__x5F_Fixed:
                                case Rigging.SB2_x5F_Center_x5F_Post_x5F__x5F_or__x5F__x5F_NonMotorized_x5F__x5F_Use_x5F_12ap_x5F_Onction:
                                    {
                                        // SetRangeForAttachPoints is given -1 for both ends. In
                                        // dual suspension, both controls are then enabled.
                                        SetRangeForAttachPoints(-1, -1);
                                        if (IsDualFrontBackSuspensionPoint())
                                        {
                                            FrontAttachPoint.Enabled = true;
                                            RearAttachPoint.Enabled = true;
                                        }
                                    }
                                    break;
                                case Rigging.X2m_x5F_Long_x5F_PickUp__x5F_Non_x5F_Motorize_x5F__x5F_or__x5F__x5F_Non_x5F_Motorized:
                                    // Only a flown cluster gets numbered attach points here. Any
                                    // other cluster type has both lists emptied and both controls
                                    // disabled.
                                    if (ClusterType == ClusterType.Flown)
                                    {
#pragma warning disable CS0618 // Type or member is obsolete
                                        // The old index is clamped to 0..8 so it can be kept when
                                        // the option list is already the right size. If the list
                                        // has to be rebuilt, the selection restarts at the first
                                        // point.
                                        int mtrind = MathHelper.Clamp(0, FrontAttachPoint.Index, 8);
#pragma warning restore CS0618 // Type or member is obsolete
                                        if (FrontAttachPoint.Options.Count != 9)
                                        {
                                            FrontAttachPoint.Options.SetNumberRange(1, 9);
                                            mtrind = 0;
                                        }
                                        // The rear list is rebuilt only when its count differs
                                        // from 12. The front index chosen above does not depend on
                                        // the rear list.
                                        if (RearAttachPoint.Options.Count != 12)
                                        {
                                            RearAttachPoint.Options.SetNumberRange(1, 11);
                                        }
                                        // The zero-based front index becomes a one-based rig
                                        // point. For example, a kept index of 4 sends rig point 5,
                                        // and a freshly rebuilt list sends rig point 1.
                                        this.SetRigPoints(mtrind + 1, RIG_POINT_FOR_BOTTOM_V20_PB);

                                        if (this.IsDualFrontBackSuspensionPoint()) FrontAttachPoint.Enabled = true;
                                        RearAttachPoint.Enabled = false;
                                    }
                                    else
                                    {
                                        // Setting the index to -1 before clearing the options
                                        // leaves no selection pointing into the emptied list.
                                        FrontAttachPoint.Index = -1;
                                        FrontAttachPoint.Options.Clear();
                                        FrontAttachPoint.Enabled = false;
                                        RearAttachPoint.Index = -1;
                                        RearAttachPoint.Options.Clear();
                                        RearAttachPoint.Enabled = false;
                                    }
                                    break;
                                case Rigging._Legacy_x5F_4ft_x5F_Pickup__x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_300Rig_x5F__x5F_or__x5F__x5F_Non_x5F_MotorizedX4__x5F__x5F__x5F__x5F_Use_x5F_12ApPtOction:
                                case Rigging.VT225PB__x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_Use_x5F_Retained_KickbackBar_xA__Below_x5F__x5F__x5F_Non_x5F_Motorized:
                                case Rigging.VT225PB__x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_Use_x5F_12ApPtOction:
                                    {
#pragma warning disable CS0618 // Type or member is obsolete
                                        // This is the same keep-or-restart rule as the flown
                                        // branch above, but for an 11-entry front list. The index
                                        // is bounded to 0..10, and a rebuild restarts it at 0, so
                                        // the model gets rig point 1.
                                        int mtrind = MathHelper.Clamp(0, FrontAttachPoint.Index, 10);
#pragma warning restore CS0618 // Type or member is obsolete
                                        if (FrontAttachPoint.Options.Count != 11)
                                        {
                                            FrontAttachPoint.Options.SetNumberRange(1, 11);
                                            mtrind = 0;
                                        }
                                        if (RearAttachPoint.Options.Count != 12)
                                        {
                                            RearAttachPoint.Options.SetNumberRange(1, 11);
                                        }
                                        this.SetRigPoints(mtrind + 1, RIG_POINT_FOR_BOTTOM_V20_PB);
                                        // Only the front control is enabled, and only in dual
                                        // suspension. The rear control always ends disabled in
                                        // this branch.
                                        if (this.IsDualFrontBackSuspensionPoint()) FrontAttachPoint.Enabled = true;
                                        RearAttachPoint.Enabled = false;
                                    }
                                    break;
                            }
                        }
                        break;
                    case Rigging._Legacy_x5F_4ft_x5F_Pickup__x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_300Rig_x5F__x5F_or__x5F__x5F_Non_x5F_MotorizedX4__x5F__x5F__x5F__x5F_Use_x5F_12ApPtOction:
                        {
                            // This uses the same guard as the other top-rigging cases: a
                            // bottom-frame-triggered call must not rebuild the bottom-frame
                            // choices.
                            if (!triggeredByBottomFrameChange)
                            {
                                SetBottomFrameOptionsForRiggingTop(systemType, Model.RiggingTop);
                            }
                            if (Model.RiggingBot == Rigging.VT225PB__x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_Use_x5F_12ApPtOction)
                            {
                                // The switch below has no case for this bottom rigging, so the
                                // dummy call is the last change made to the rear control in this
                                // branch.
                                if (IsDualFrontBackSuspensionPoint()) FrontAttachPoint.Enabled = true;
                                MakeRearAttachPointDummy();
                            }
                            switch (Model.RiggingBot)
                            {
                                case Rigging._Legacy_x5F_Non_x5F_Motorized_x5F__x5F_Fixed:
                                    {
                                        // The legacy fixed bottom under this top rigging gets the
                                        // same -1, -1 range and dual-suspension enabling as under
                                        // the other pickup top.
                                        SetRangeForAttachPoints(-1, -1);
                                        if (IsDualFrontBackSuspensionPoint())
                                        {
                                            FrontAttachPoint.Enabled = true;
                                            RearAttachPoint.Enabled = true;
                                        }
                                    }
                                    break;
                                case Rigging.X2m_x5F_Long_x5F_PickUp__x5F_Non_x5F_Motorize_x5F__x5F_or__x5F__x5F_Non_x5F_Motorized:
                                    {
#pragma warning disable CS0618 // Type or member is obsolete
                                        // The previous front index is kept, limited to 0..2, while
                                        // the front list already holds 7 entries. Otherwise the
                                        // list becomes 1..7 and the selection restarts at index 0,
                                        // which is rig point 1.
                                        var index = MathHelper.Clamp(0, FrontAttachPoint.Index, 2);
#pragma warning restore CS0618 // Type or member is obsolete
                                        if (FrontAttachPoint.Options.Count != 7)
                                        {
                                            FrontAttachPoint.Options.SetNumberRange(1, 7);
                                            index = 0;
                                        }
                                        // Here the rear list is checked against 9 entries and
                                        // rebuilt as 1..8.
                                        if (RearAttachPoint.Options.Count != 9)
                                        {
                                            RearAttachPoint.Options.SetNumberRange(1, 8);
                                        }

                                        this.SetRigPoints(index + 1, RIG_POINT_FOR_BOTTOM_V20_PB);
                                        if (this.IsDualFrontBackSuspensionPoint()) FrontAttachPoint.Enabled = true;
                                        RearAttachPoint.Enabled = false;
                                    }
                                    break;
                                case Rigging._Legacy_x5F_4ft_x5F_Pickup__x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_300Rig_x5F__x5F_or__x5F__x5F_Non_x5F_MotorizedX4__x5F__x5F__x5F__x5F_Use_x5F_12ApPtOction:
                                case Rigging.VT225PB__x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_Use_x5F_Retained_KickbackBar_xA__Below_x5F__x5F__x5F_Non_x5F_Motorized:
                                    {
#pragma warning disable CS0618 // Type or member is obsolete
                                        // The front list holds 6 entries and the index is bounded
                                        // to 0..5. For example, a previous index of 7 on a 6-entry
                                        // list ends at 5, which sends rig point 6.
                                        var index = MathHelper.Clamp(0, FrontAttachPoint.Index, 5);
#pragma warning restore CS0618 // Type or member is obsolete
                                        if (FrontAttachPoint.Options.Count != 6)
                                        {
                                            FrontAttachPoint.Options.SetNumberRange(1, 6);
                                            index = 0;
                                        }
                                        if (RearAttachPoint.Options.Count != 9)
                                        {
                                            RearAttachPoint.Options.SetNumberRange(1, 8);
                                        }
                                        this.SetRigPoints(index + 1, RIG_POINT_FOR_BOTTOM_V20_PB);
                                        // The rear point is disabled first, so only dual
                                        // suspension re-enables it. Unlike the neighbouring
                                        // branches, both points are enabled in dual mode here.
                                        RearAttachPoint.Enabled = false;
                                        if (this.IsDualFrontBackSuspensionPoint())
                                        {
                                            FrontAttachPoint.Enabled = true;
                                            RearAttachPoint.Enabled = true;
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                    case Rigging.C7__x5F__x5F_B18_xB7_xC3_x5F__x5F_200Rig:
                    case Rigging.A10_x5F__x5F_B18_xB7_xC3_x5F__x5F_200Rig:
                    case Rigging.XsBal_xA_25_x5F_Degree__x5F__x5F_A10_xA_25deg_Balancer:
                    case Rigging.C78b28B18_25_x5F_Degree__x5F__x5F_200RIg:
                    case Rigging.X2m_Long_Bar_With_C6B28B18_2m_x5F__x5F_or__x5F__x5F_x5F__x5F_or__x5F__x5F_B28A10_xB7_xC3_x5F__x5F_200Rig_2m:
                        {
                            // The system type picks how the bottom frame is prepared. LINARAY_GT
                            // uses the generic helper with NoFrame, and the other two listed
                            // systems use the top-rigging helper. Any other system type skips this
                            // step.
                            if (systemType == SystemTypes.LINARAY_GT)
                            {
                                if (!triggeredByBottomFrameChange)
                                {
                                    // The top frame's model value is passed with NoFrame, and the
                                    // attach range is reset together with it. Both happen only
                                    // when the call did not come from the bottom frame.
                                    SetBottomFrameOptions(systemType, ArrayFrameTop.ModelValue, FrameCtrlType.NoFrame);
                                    SetRangeForAttachPoints(-1, -1);
                                }
                            }
                            else if (systemType == SystemTypes.ELECTRO_VOICE)
                            {
                                // For ELECTRO_VOICE, this bottom rigging gets the same
                                // front-enable and dummy-rear treatment as in the pickup cases
                                // above.
                                if (!triggeredByBottomFrameChange)
                                {
                                    SetBottomFrameOptionsForRiggingTop(systemType, Model.RiggingTop);
                                }
                                if (Model.RiggingBot == Rigging.VT225PB__x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_Use_x5F_12ApPtOction)
                                {
                                    if (IsDualFrontBackSuspensionPoint()) FrontAttachPoint.Enabled = true;
                                    MakeRearAttachPointDummy();
                                }
                            }
                            else if (systemType == SystemTypes.EV_A10)
                            {
                                // EV_A10 rebuilds only the bottom-frame options and does not touch
                                // the rear control here.
                                if (!triggeredByBottomFrameChange)
                                {
                                    SetBottomFrameOptionsForRiggingTop(systemType, Model.RiggingTop);
                                }
                            }
                            // For these three bottom riggings, the exact top rigging inside this
                            // group decides the attach setup. All other bottom riggings fall to
                            // the else branch, which resets the range and enables both points in
                            // dual mode.
                            if (Model.RiggingBot == Rigging._Legacy_x5F_Non_x5F_Motorized_x5F__x5F_Fixed || Model.RiggingBot == Rigging.SBDolly || Model.RiggingBot == Rigging.FourFtSBDolly_x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_300Rig_x5F__x5F_or__x5F__x5F_NonMotorizedBoleII_x5F__x5F__x5F__x5F_Use_x5F_12ApPtOction)
                            {
                                if (Model.RiggingTop == Rigging.C7__x5F__x5F_B18_xB7_xC3_x5F__x5F_200Rig)
                                {
                                    SetRangeForAttachPoints(-1, -1);
                                    if (IsDualFrontBackSuspensionPoint())
                                    {
                                        FrontAttachPoint.Enabled = true;
                                        RearAttachPoint.Enabled = true;
                                    }
                                }
                                else if (Model.RiggingTop == Rigging.A10_x5F__x5F_B18_xB7_xC3_x5F__x5F_200Rig || Model.RiggingTop == Rigging.C78b28B18_25_x5F_Degree__x5F__x5F_200RIg)
                                {
#pragma warning disable CS0618 // Type or member is obsolete
                                    // The previous front and rear indexes are read within 0..1 and
                                    // 0..8 before the lists are rebuilt. This keeps an earlier
                                    // choice available for the fallback.
                                    int mtrind = MathHelper.Clamp(0, FrontAttachPoint.Index, 1);
                                    int mtrIdx = MathHelper.Clamp(0, RearAttachPoint.Index, 8);
#pragma warning restore CS0618 // Type or member is obsolete
                                    // The front list offers points 1 and 2, and the rear list
                                    // offers points 3 to 11, which is 9 entries with indexes 0..8.
                                    FrontAttachPoint.Options.SetNumberRange(1, 2);
                                    RearAttachPoint.Options.SetNumberRange(3, 11);
                                    FrontAttachPoint.Index = mtrind;
                                    // A stored rear rig point of 3..11 maps straight to its list
                                    // index. For example, RearRigPoint 7 selects index 4, which
                                    // shows point 7.
                                    if (Model.RearRigPoint > 2 && Model.RearRigPoint <= 11)
                                    {
                                        RearAttachPoint.Index = Model.RearRigPoint - 3;
                                    }
                                    else
                                    {
                                        // If the stored point is outside 3..11, the earlier
                                        // clamped index is reused and the model's rear point is
                                        // set to 11.
                                        RearAttachPoint.Index = mtrIdx;
                                        Model.RearRigPoint = 11;
                                    }
                                    if (IsDualFrontBackSuspensionPoint())
                                    {
                                        FrontAttachPoint.Enabled = true;
                                        RearAttachPoint.Enabled = true;
                                    }
                                }
                                else if (Model.RiggingTop == Rigging.XsBal_xA_25_x5F_Degree__x5F__x5F_A10_xA_25deg_Balancer || Model.RiggingTop == Rigging.X2m_Long_Bar_With_C6B28B18_2m_x5F__x5F_or__x5F__x5F_x5F__x5F_or__x5F__x5F_B28A10_xB7_xC3_x5F__x5F_200Rig_2m)
                                {
                                    // The remaining two top riggings in this group only get the
                                    // -1, -1 range. Their enable states are left as set above.
                                    SetRangeForAttachPoints(-1, -1);
                                }
                            }
                            else
                            {
                                // Enabling comes before the range reset here, in reverse of the
                                // branch above.
                                if (IsDualFrontBackSuspensionPoint())
                                {
                                    FrontAttachPoint.Enabled = true;
                                    RearAttachPoint.Enabled = true;
                                }
                                SetRangeForAttachPoints(-1, -1);
                            }
                        }
                        break;
                    case Rigging.C9B28B18__x5F_B28_or_x5F__x5F_B18Addition_x5F__x5F_200RigNM4E:
                        // Only LINARAY_GT does anything for this top rigging. Every other system
                        // type leaves the controls as the generic block set them.
                        if (systemType == SystemTypes.LINARAY_GT)
                        {
                            if (!triggeredByBottomFrameChange)
                            {
                                SetBottomFrameOptions(systemType, ArrayFrameTop.ModelValue, FrameCtrlType.NoFrame);
                                SetRangeForAttachPoints(-1, -1);
                            }
                        }
                        break;
                    case Rigging.RigB28_xA_B18Addition:
                    case Rigging.A8_xA_8ftTopSB:
                    case Rigging.B28_xA_2BarsB18Dir:
                    case Rigging._19ft_xB_8ft_xA_CGCorrectors:
                    case Rigging.A12_x5F__x5F_FixedRig:
                    case Rigging.B28_xA_3ftTopSB:
                        {
                            // STANDARD_LINE_ARRAY and COMPACT_LINE_ARRAY rebuild the bottom
                            // choices the same way. Other system types skip the rebuild.
                            if (!triggeredByBottomFrameChange)
                            {
                                if (systemType == SystemTypes.STANDARD_LINE_ARRAY)
                                {
                                    SetBottomFrameOptionsForRiggingTop(systemType, Model.RiggingTop);
                                }
                                else if (systemType == SystemTypes.COMPACT_LINE_ARRAY)
                                {
                                    SetBottomFrameOptionsForRiggingTop(systemType, Model.RiggingTop);
                                }
                            }
                            // This bottom rigging gets a dummy rear point. The legacy fixed bottom
                            // and the listed V20PB bottom instead get the -1, -1 range.
                            if (Model.RiggingBot == Rigging.VT225PB_x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_Use_x5F_Retained_KickbackBar_xA__Above_x5F__x5F__x5F_Non_x5F_Motorized)
                            {
                                MakeRearAttachPointDummy();
                            }
                            else if (Model.RiggingBot == Rigging._Legacy_x5F_Non_x5F_Motorized_x5F__x5F_Fixed || Model.RiggingBot == Rigging.V20PB__x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_Use_x5F_Retained_KickbackBar_xA__Below_x5F__x5F__x5F_Motorized)
                            {
                                SetRangeForAttachPoints(-1, -1);
                            }
                        }
                        break;
                    case Rigging.SBGroundStack:
                    case Rigging.SBGroundStackInverted:
                    case Rigging.SBGroundStackFine:
                        {
                            // For the ground-stack tops, the rear point is enabled in dual or quad
                            // mode unless the bottom rigging is A12DirectRig.
                            if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                            {
                                FrontAttachPoint.Enabled = true;
                                RearAttachPoint.Enabled = Model.RiggingBot != Rigging.A12DirectRig;
                            }
                            // The bottom-frame options are rebuilt from the bottom rigging on
                            // every call here, whether or not the call came from a bottom-frame
                            // change.
                            SetBottomFrameOptionsForRiggingBottom(Model.RiggingBot, systemType, ArrayFrameTop.ModelValue);
                            // The first speaker's BoxAngleStringC text is overwritten with "0.25"
                            // for SBGroundStackFine and with "10" for the other two ground-stack
                            // tops. This discards whatever was typed there before.
                            if (Model.RiggingTop == Rigging.SBGroundStackFine)
                            {
                                this.ArrayVM.Speakers[0].BoxAngleStringC.Text = "0.25";
                            }
                            else
                            {
                                this.ArrayVM.Speakers[0].BoxAngleStringC.Text = "10";
                            }
                        }
                        break;
                    case Rigging.ExtBarRig:
                        // bRevTopFrNo follows the extension-bar location: it is true exactly when
                        // the index is 0, and false otherwise.
                        bRevTopFrNo = ExtBarLoc.Index == 0;
                        break;
                    case Rigging.C6_xA_Pickup:
                    case Rigging.AConnectedPickupOpt:
                    case Rigging.C6A_SB:
                        if (IsDualFrontBackSuspensionPoint() || IsQuadSuspensionPoint())
                        {
                            FrontAttachPoint.Enabled = true;
                            // For these three top riggings, the rear point is enabled in dual or
                            // quad mode unless the bottom rigging is A8DirectRig.
                            RearAttachPoint.Enabled = Model.RiggingBot != Rigging.A8DirectRig;
                        }
                        break;
                    case Rigging.SingleGridTop:
                        if (IsDualFrontBackSuspensionPoint())
                        {
                            FrontAttachPoint.Enabled = true;
                            // For a single grid top, the rear point is left disabled when the
                            // bottom rigging is GridBottomNone. The bottom-frame options are then
                            // rebuilt from the bottom rigging.
                            RearAttachPoint.Enabled = Model.RiggingBot != Rigging.GridBottomNone;
                        }
                        SetBottomFrameOptionsForRiggingBottom(Model.RiggingBot, systemType, ArrayFrameTop.ModelValue);
                        break;
                    case Rigging.DualGridTop:
                        if (IsDualFrontBackSuspensionPoint())
                        {
                            FrontAttachPoint.Enabled = true;
                            // The dual grid top follows exactly the same rule as the single grid
                            // top.
                            RearAttachPoint.Enabled = Model.RiggingBot != Rigging.GridBottomNone;
                        }
                        SetBottomFrameOptionsForRiggingBottom(Model.RiggingBot, systemType, ArrayFrameTop.ModelValue);
                        break;
                }
            }
            else
            {
                if (ClusterType == ClusterType.Grid)
                {
                    switch (Model.RiggingBot)
                    {
                        default:
                            break;
                    }

                }

            }

            // The flag is switched back on only if it was on when the method started.
            if (prevDoRecalc)
            {
                Lac.DoRecalc = true;
            }

            // A front control with options but no selection defaults to the first option, index 0.
            // A front control with an empty list keeps index -1.
            if (FrontAttachPoint.Index < 0 && FrontAttachPoint.Options.Count > 0)
            {
                FrontAttachPoint.Index = 0;
            }
            // A rear control with no selection defaults to its last option. For example, 11
            // options give index 10. This default is skipped for the frame types and bottom
            // riggings that rearAttachEnabledButNotUsed lists.
            if (RearAttachPoint.Index < 0 && !rearAttachEnabledButNotUsed() && RearAttachPoint.Options.Count > 0)
            {
                RearAttachPoint.Index = RearAttachPoint.Options.Count - 1;
            }

            // The angle alignment below runs only when the new calculation is not supported.
            // Rigging values are recalculated first, so that CGXYaxisX1, CGXYaxisY1, _xb3 and _yb3
            // can be read.
            if (!isNewCalcSupported())
            {
                this.CalcRiggingValues();
                // The outer condition admits only four top riggings, so exactly one of the four CG
                // helpers below runs. The inner condition further requires the legacy fixed
                // bottom.
                if (Model.RiggingTop == Rigging.A8DirectRig ||
                    Model.RiggingTop == Rigging.B28_x5F_DirectRig ||
                    Model.RiggingTop == Rigging.A12DirectRig ||
                    Model.RiggingTop == Rigging.A6DirectRig)
                    if (Model.RiggingBot == Rigging._Legacy_x5F_Non_x5F_Motorized_x5F__x5F_Fixed)
                    {
                        //let us assume that the first box is the one hanging
                        float angleInRad = ArrayMdl.FirstBox.ActualPointingAngle;
                        // ActualPointingAngle is passed straight to Math.Cos as radians. The
                        // resulting cosVal feeds the x3 formulas for two box types.
                        float cosVal = (float)Math.Cos(angleInRad);
                        float sinVal = (float)Math.Sin(angleInRad);
                        // x3 is the horizontal target for the first box. This default is kept for
                        // any box type not matched below, and EX18XA sets the same value
                        // explicitly.
                        float x3 = _xb3[0] + Data.SB_X1_TOP;


                        if (ArrayMdl.FirstBox.Type == BoxTypes.ELPSXRLP)
                        {
                            // For example, a pointing angle of 0 gives cos 1, so x3 = -0.3673 +
                            // 0.00635 = -0.36095.
                            x3 = -0.3673F * cosVal + 0.00635F;
                        }
                        else if (ArrayMdl.FirstBox.Type == BoxTypes.EX12ZA)
                        {
                            x3 = -0.2848F * cosVal + 0.0020F;

                        }
                        else if (ArrayMdl.FirstBox.Type == BoxTypes.EX15ZA)
                        {
                            x3 = _xb3[0] / 2.0f;
                        }
                        else if (ArrayMdl.FirstBox.Type == BoxTypes.EX18XA)
                        {
                            x3 = _xb3[0] + Data.SB_X1_TOP;
                        }

                        // The offsets run from the CG axis point to the target, using the first
                        // entries of _xb3 and _yb3.
                        float dX = (x3 - CGXYaxisX1);
                        float dY = (_yb3[0] - CGXYaxisY1);
                        float alpha = (float)(Math.Atan(dX / dY));
                        // The arctangent is in radians and is converted to degrees before being
                        // added to the array angle. For example, dX 0.05 and dY 0.5 give atan(0.1)
                        // ≈ 0.0997 rad ≈ 5.71°. A dY of 0 makes the float division infinite, which
                        // gives ±90°, or NaN when dX is also 0.
                        ArrayMdl.Angle += (float)(alpha * 180.0 / Math.PI);

                        //recalculate everything due to the fly bar angle change
                        Lac.BoxesInit();
                        this.CalcBoxes();

                        float curAngle = -ArrayMdl.Angle;  //all calculation are done in reversed angle
                        float tempX = 0, tempXm = 0, tempXp = 0;
                        // Each helper is evaluated at the current reversed angle and at 0.1 below
                        // and above it. This lets the check below see whether the target lies
                        // between the two neighbours.
                        if (Model.RiggingTop == Rigging.A12DirectRig)
                        {
                            tempX = Model.CalcA12CG(curAngle);
                            tempXm = Model.CalcA12CG(curAngle - 0.1f);
                            tempXp = Model.CalcA12CG(curAngle + 0.1f);
                        }
                        else if (Model.RiggingTop == Rigging.A8DirectRig)
                        {
                            tempX = Model.CalcA8CG(curAngle); //target
                            tempXm = Model.CalcA8CG(curAngle - 0.1f);
                            tempXp = Model.CalcA8CG(curAngle + 0.1f);

                        }
                        else if (Model.RiggingTop == Rigging.A6DirectRig)
                        {
                            tempX = Model.CalcA6CG(curAngle);
                            tempXm = Model.CalcA6CG(curAngle - 0.1f);
                            tempXp = Model.CalcA6CG(curAngle + 0.1f);
                        }
                        else if (Model.RiggingTop == Rigging.B28_x5F_DirectRig)
                        {
                            tempX = Model.CalcB28CG(curAngle);
                            tempXm = Model.CalcB28CG(curAngle - 0.1f);
                            tempXp = Model.CalcB28CG(curAngle + 0.1f);
                        }
                        // Each difference is the target x3 minus the CG value at that angle. A
                        // sign change between the minus and plus differences means the target x3
                        // lies between the CG values 0.1 below and 0.1 above the current angle.
                        float diff = (x3 - tempX);
                        float diffMinus = (x3 - tempXm);
                        float diffPlus = (x3 - tempXp);
                        bool stopSearch = false;
                        // For example, diffMinus = 0.002 and diffPlus = -0.001 give a negative product,
                        // so the search stops.
                        if (diffMinus * diffPlus < 0.0f || Math.Abs(diff) < 1e-3)
                            stopSearch = true;

                        if (!stopSearch)
                        {
                            // The stepped search runs only when neither the bracket test nor the
                            // 1e-3 closeness test has passed.
                            FindArrAngle();
                        }

                        // Rigging values and sight angles are recomputed after the final angle is
                        // set, whether the search ran or not.
                        this.CalcRiggingValues();
                        Lac.SetSightAngles();
                    }
            }

            // The text panel is refreshed only when recalculation is on and Lac._bRedraw is set.
            if (Lac.DoRecalc && Lac._bRedraw)
                panelTextC.Refresh();

        }

        /// <summary>
        /// Steps the array angle in 0.1-degree increments toward the angle where the top rigging's
        /// CG helper meets the first box's target x3. Each step rebuilds the boxes so that the CG
        /// is evaluated on the new geometry. After at most 40 steps, or on the first bracket or
        /// closeness hit, it writes that angle back to ArrayMdl.
        /// </summary>
        public void FindArrAngle()
        {
            // The step size is in degrees, since curAngle is converted with DegToRad for the
            // cosine. Forty steps therefore move the angle by at most 4 degrees.
            float scale = 0.1f;
            float curAngle = -ArrayMdl.Angle;
            float backLineCof;
            float x3;
            float tempX = 0, tempXm = 0, tempXp = 0;
            // This is the same per-box-type target as in FrameTypeChanged, but here the cosine
            // uses the reversed array angle in degrees instead of the box's pointing angle. Box
            // types not listed use _xb3[0] + Data.SB_X1_TOP.
            if (ArrayMdl.FirstBox.Type == BoxTypes.ELPSXRLP)
            {
                float x4 = -0.3673f;
                backLineCof = (float)Math.Cos(curAngle * DegToRad);
                x3 = x4 * backLineCof + 0.00635f;
            }
            else if (ArrayMdl.FirstBox.Type == BoxTypes.EX12ZA)
            {
                float x4 = -0.2848F;
                backLineCof = (float)Math.Cos(curAngle * DegToRad);
                x3 = x4 * backLineCof + 0.0020F;

            }
            else if (ArrayMdl.FirstBox.Type == BoxTypes.EX15ZA)
            {
                x3 = _xb3[0] / 2.0f;
            }
            else if (ArrayMdl.FirstBox.Type == BoxTypes.EX18XA)
            {
                x3 = _xb3[0] + Data.SB_X1_TOP;
            }
            else
            {
                x3 = _xb3[0] + Data.SB_X1_TOP;
            }

            // If the top rigging is none of these four, tempX stays 0, and the direction test
            // below compares the target against 0.
            if (Model.RiggingTop == Rigging.A12DirectRig)
            {
                tempX = Model.CalcA12CG(curAngle);
            }
            else if (Model.RiggingTop == Rigging.A8DirectRig)
            {
                tempX = Model.CalcA8CG(curAngle); //target
            }
            else if (Model.RiggingTop == Rigging.A6DirectRig)
            {
                tempX = Model.CalcA6CG(curAngle);
            }
            else if (Model.RiggingTop == Rigging.B28_x5F_DirectRig)
            {
                tempX = Model.CalcB28CG(curAngle);
            }

            // The search moves toward the target. For example, with tempX 0.1 and x3 0.2, the step
            // becomes -0.1, so curAngle goes from -3 to -3.1 and ArrayMdl.Angle becomes 3.1.
            if (tempX < x3)
                scale = -scale;

            for (int i = 0; i < 40; i++)
            {
                curAngle += scale;
                // The model holds the negated angle, matching the reversed convention used for
                // curAngle.
                ArrayMdl.Angle = -curAngle;
#pragma warning disable CS0612 // Type or member is obsolete
                Lac.BoxesInit();
#pragma warning restore CS0612 // Type or member is obsolete
                this.CalcBoxes();
                // The target is recomputed on every step, because for ELPSXRLP and EX12ZA it
                // depends on curAngle.
                if (ArrayMdl.FirstBox.Type == BoxTypes.ELPSXRLP)
                {
                    float x4 = -0.3673f;
                    backLineCof = (float)Math.Cos(curAngle * DegToRad);
                    x3 = x4 * backLineCof + 0.00635f;
                }
                else if (ArrayMdl.FirstBox.Type == BoxTypes.EX12ZA)
                {
                    float x4 = -0.2848F;
                    backLineCof = (float)Math.Cos(curAngle * DegToRad);
                    x3 = x4 * backLineCof + 0.0020F;

                }
                else if (ArrayMdl.FirstBox.Type == BoxTypes.EX15ZA)
                {
                    x3 = _xb3[0] / 2.0f;
                }
                else if (ArrayMdl.FirstBox.Type == BoxTypes.EX18XA)
                {
                    x3 = _xb3[0] + Data.SB_X1_TOP;
                }
                else
                {
                    x3 = _xb3[0] + Data.SB_X1_TOP;
                }
                // The same ±0.1 bracket as in FrameTypeChanged is evaluated at the new angle.
                if (Model.RiggingTop == Rigging.A12DirectRig)
                {
                    tempX = Model.CalcA12CG(curAngle);
                    tempXm = Model.CalcA12CG(curAngle - 0.1f);
                    tempXp = Model.CalcA12CG(curAngle + 0.1f);
                }
                else if (Model.RiggingTop == Rigging.A8DirectRig)
                {
                    tempX = Model.CalcA8CG(curAngle); //target
                    tempXm = Model.CalcA8CG(curAngle - 0.1f);
                    tempXp = Model.CalcA8CG(curAngle + 0.1f);

                }
                else if (Model.RiggingTop == Rigging.A6DirectRig)
                {
                    tempX = Model.CalcA6CG(curAngle);
                    tempXm = Model.CalcA6CG(curAngle - 0.1f);
                    tempXp = Model.CalcA6CG(curAngle + 0.1f);
                }
                else if (Model.RiggingTop == Rigging.B28_x5F_DirectRig)
                {
                    tempX = Model.CalcB28CG(curAngle);
                    tempXm = Model.CalcB28CG(curAngle - 0.1f);
                    tempXp = Model.CalcB28CG(curAngle + 0.1f);
                }
                float diff = (x3 - tempX);
                float diffMinus = (x3 - tempXm);
                float diffPlus = (x3 - tempXp);
                bool stopSearch = false;
                // A step stops the loop when the target falls between the CG values 0.1 below and
                // 0.1 above the new angle, or when the current CG is within 1e-3 of it. Otherwise
                // the loop continues until 40 steps have been taken.
                if (diffMinus * diffPlus < 0.0f || Math.Abs(diff) < 1e-3)
                    stopSearch = true;
                if (stopSearch) break;

            }
            // The last angle tried is written back and the boxes are rebuilt once more. The model
            // therefore ends at the angle the loop stopped on, whether it stopped early or after
            // all 40 steps.
            ArrayMdl.Angle = -curAngle;
            Lac.BoxesInit();
            this.CalcBoxes();
        }

        /// <summary>
        /// Returns true when ArrayFrameType is NoFrame or one of the five listed SB frame types.
        /// All other frame types give false.
        /// </summary>
        private bool noAttachScenarios()
        {
            return ArrayFrameType == FrameCtrlType.NoFrame ||
                    ArrayFrameType == FrameCtrlType.A8SBFrame ||
                    ArrayFrameType == FrameCtrlType.A8SB_SBFrame ||
                    ArrayFrameType == FrameCtrlType.A12SBFrame ||
                    ArrayFrameType == FrameCtrlType.A6SB_SBFrame ||
                    ArrayFrameType == FrameCtrlType.A6SBFrame;
        }
        /// <summary>
        /// Returns true when the bottom frame is one of three frame types, or the bottom rigging is
        /// one of five riggings. FrameTypeChanged uses it to keep a rear control with no selection
        /// from being defaulted to its last option.
        /// </summary>
        private bool rearAttachEnabledButNotUsed()
        {
            return FrameBottom.ModelValue == FrameCtrlType.VT25PB ||
                FrameBottom.ModelValue == FrameCtrlType.V20PB ||
                FrameBottom.ModelValue == FrameCtrlType.VT48SFFrame ||
                Model.RiggingBot == Rigging.VT225PB__x5F_or__x5F__x5F_Non_x5F_Motorized_x5F__x5F_Use_x5F_12ApPtOction ||
                Model.RiggingBot == Rigging.A12DirectRig ||
                Model.RiggingBot == Rigging.A8DirectRig ||
                Model.RiggingBot == Rigging.A6DirectRig ||
                Model.RiggingBot == Rigging.GridBottomNone;
        }
        /// <summary>
        /// Shows the design factor as an integer ratio for flown arrays with a frame. A non-flown
        /// array or NoFrame blanks the label, and an invalid model shows "Invalid CoG" without
        /// changing the colour.
        /// </summary>
        public void UpdateDesignFactorLabel()
        {
            if (ArrayMdl.IsFlown)
            {
                if (ArrayFrameType == FrameCtrlType.NoFrame)
                {
                    DesignFactor.SetText(string.Empty);
                }
                else if (Model.IsInvalid())
                {
                    DesignFactor.SetText("Invalid CoG");
                }
                else
                {
                    // The value is truncated to an int before any test. For example, 3.9 becomes
                    // 3, which is shown red as "< 4 : 1". A value of 10.7 becomes 10, shown black
                    // as "10 : 1", and 11 shows "> 10 : 1".
                    int currlabel = (int)DesignFactor.Value;
                    if (currlabel >= 4)
                        DesignFactor.Color = ColorUtility.Instance.GetDrawingColor("BlackColor");
                    else
                        DesignFactor.Color = ColorUtility.Instance.GetDrawingColor("RedColor");

                    // The colour is set before the text, so values from 4 up, including those over
                    // 10, are black, and values below 4 are red.
                    if (currlabel > 10)
                    {
                        DesignFactor.SetText("> 10 : 1");
                    }
                    else if (currlabel < 4)
                    {
                        DesignFactor.SetText("< 4 : 1");
                    }
                    else
                    {
                        DesignFactor.SetText(currlabel.ToString() + " : 1");
                    }
                }
            }
            else
            {
                DesignFactor.SetText(string.Empty);
            }
        }

        /// <summary>
        /// Forwards the Windows Forms paint event's Graphics to DrawPanelTextA, which does all the
        /// drawing.
        /// </summary>
        private void PanelTextConfig_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            DrawPanelTextA(e.Graphics);
        }
    }
}
