/*
 * Checks a loudspeaker array hung from rigging frames against load limits, and computes the
 * horizontal centre of gravity used to place the hang point. CheckFrameLoadingSRX and
 * CheckHingeLoad turn box and frame weights, rig point positions and pointing angles into loads.
 * Each divides a limit by its load and lowers the shared DesignFactor to the smallest ratio,
 * posting a message when it falls below 4. The Calc…CG methods chain each box's position down the
 * array from a start angle, sum weighted CG offsets with the top frame, and divide by
 * TotalClusterWeight. FindPPnt maps CGXYaxisX1 onto the frame's hard point table THX,
 * CheckPushForceV25 tests it against two pivot points, and results leave through fields such as
 * DesignFactor, TopFrameCGX, Amin, Ft and bPushForce and through MessageReporter and
 * PointLoadMessage.
 */
using ELRITRA;
using LACUtilities;
using System;
using System.Linq;

namespace LACModel
{
    public partial class ConfigModel : BaseVM
    {
        #region Calculations
        /// <summary>
        /// Checks SRX906LA/SRX910LA arrays in two passes. The first checks the whole array against
        /// the frame limits for the top box type; the second checks each box against its own
        /// limits, using the boxes from it down to the bottom. Both passes use the same moment
        /// balance and only ever lower DesignFactor, so afterwards it holds the smallest ratio
        /// seen. When bOutFile is set, a tab-separated report of the intermediate values is
        /// appended to FileName.
        /// </summary>
        private void CheckFrameLoadingSRX()
        {
            // An empty array has no FirstBox angle or CG to work from, so nothing is checked and
            // DesignFactor keeps its value.
            if (ArrayMdl.NumBoxes == 0) { return; }
            float SoloWeight = RiggingArrayModel.ArrayWt(ArrayMdl, Data) + FrameWeight;
            float btmBoxXtop = 0f;
            float BtmBoxWt = 0f;
            float currTilt = ArrayMdl.FirstBox.ActualPointingAngle;
            float HingeSpace = 0f;
            float CosOrientAngle = 0f;
            float TanOrientAngle = 0f;
            float P4Ganged_LX2 = 0f;
            float P4Ganged_UY2 = 0f;
            float P5Ganged_UX2 = 0f;
            float P5Ganged_LY2 = 0f;
            float PBYvalue = 0f;
            float PBXvalue = 0f;
            float PBFactor = 0f;
            float DesignFrontLoad = 0f;
            float DesignRearLoad = 0f;
            float FrontLoadFactor = 0f;
            float RearLoadFactor = 0f;

            // Builds the weight-averaged CG X of every box: the sum of XGravityX times box weight,
            // divided later by the summed weight. Example: weights 50 and 30 at X -0.2 and -0.4
            // give (-10 - 12) / 80 = -0.275.
            for (int bc = 0; bc < ArrayMdl.NumBoxes; bc++)
            {
                btmBoxXtop = btmBoxXtop + ((ArrayMdl.Speakers[bc].XGravityX) * RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[bc], Data));
                BtmBoxWt = BtmBoxWt + RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[bc], Data);
            }
            // The bottom frame counts as part of the hanging load unless the bottom rigging is
            // RigNoFrame, both in the moment and in the weight.
            if (RiggingBot != Rigging.RigNoFrame)
            {
                btmBoxXtop = btmBoxXtop + (BottomFrameCGX * BottomFrameWeight);
                BtmBoxWt = BtmBoxWt + BottomFrameWeight;
            }
            btmBoxXtop = btmBoxXtop / BtmBoxWt;
            // bPBLoadError is cleared at the start of each check.
            bPBLoadError = false;
            var mType = ArrayMdl.FirstBox.Type;
            // Only the first box's type picks the hinge spacing, and any type other than SRX906LA
            // gets the 910LA spacing.
            HingeSpace = mType == BoxTypes.SpeakerBoxSRX906LA ? Data.BoxHingeSpacing906LA : Data.BoxHingeSpacing910LA;
            // For SRX906LA one value serves as both front and rear limit. For any other type
            // neither branch runs, and FrontLimit and RearLimit keep whatever they held before.
            if (mType == BoxTypes.SpeakerBoxSRX906LA)
            {
                FrontLimit = Data.SRX906LA_AF;
                RearLimit = Data.SRX906LA_AF;
            }
            else if (mType == BoxTypes.SpeakerBoxSRX910LA)
            {
                FrontLimit = Data.SRX910LA_AF_Front;
                RearLimit = Data.SRX910LA_AF_Rear;
            }

            // TotalWeight covers the whole hang including the top frame, whose weight is taken off
            // again for BotWt.
            float totWt = TotalWeight;
            // Signs are flipped so the CG and both rig points are measured in the same positive
            // direction used by the lever formulas below.
            float nBtmCG = -btmBoxXtop;
            float xFr = -FrontRigPointaxisX1;
            float xRr = -RearRigPointaxisX1;
            // currTilt goes straight into Math.Cos and Math.Tan, which take radians.
            // CosOrientAngle already includes the hinge spacing, so the later divisor
            // CosOrientAngle * (1 + tan²) equals HingeSpace / cos(tilt).
            CosOrientAngle = (float)(HingeSpace * Math.Cos(currTilt)) ;
            TanOrientAngle = (float)Math.Tan(currTilt);
            // PBXvalue stays 0 unless the bottom rigging is RigSB15_SH, so in every other case the
            // PB terms drop out of the hinge equations below.
            PBXvalue = 0f;
            if (RiggingBot == Rigging.RigSB15_SH)
            {
                // Lever rule: the share of the total weight taken by the rear point, found from
                // where the CG sits between the front and rear points. Example: totWt 100, nBtmCG
                // 0.3, xFr 0 and xRr 1 give 100 * 0.3 / 1 = 30. PBFactor is only written to the
                // report and never lowers DesignFactor.
                PBXvalue = totWt * (nBtmCG - xFr) / (xRr - xFr);
                if (ArrayMdl.FirstBox.Type == BoxTypes.SpeakerBoxSRX906LA)
                { PBFactor = Data.SRX906LA_PB / PBXvalue; }
                else { PBFactor = Data.SRX910LA_PB / PBXvalue; }
            }
            // The top frame hangs above the first hinge, so its weight is removed from the load
            // that hinge carries.
            float TopWt = GetFrameWeight(RiggingTop, ArrayMdl.FirstBox.Type);
            float BotWt = totWt - TopWt;
            // Moment of the hanging weight less the PB moment, divided by HingeSpace / cos(tilt).
            // Since 1 + tan² = 1 / cos², this equals (nBtmCG * BotWt - xRr * PBXvalue) * cos(tilt)
            // / HingeSpace. Example at tilt 0 with HingeSpace 0.5, nBtmCG 0.2, BotWt 100 and no
            // PB: 20 / 0.5 = 40.
            P5Ganged_UX2 = (nBtmCG * BotWt - xRr * PBXvalue) / (CosOrientAngle * (1 + (TanOrientAngle * TanOrientAngle)));
            P5Ganged_LY2 = -P5Ganged_UX2 * TanOrientAngle;
            // Vertical balance: whatever the rear link and PB do not carry falls on the front
            // link. Continuing the example, 100 - 40 - 0 = 60.
            P4Ganged_UY2 = BotWt - P5Ganged_UX2 - PBXvalue;
            PBYvalue = -P5Ganged_LY2;
            // Each load is the magnitude of its two components. At tilt 0 the example gives a
            // front load of 60 and a rear load of 40.
            DesignFrontLoad = (float)Math.Sqrt((PBYvalue * PBYvalue) + (P4Ganged_UY2 * P4Ganged_UY2));
            DesignRearLoad = (float)Math.Sqrt((P5Ganged_LY2 * P5Ganged_LY2) + (P5Ganged_UX2 * P5Ganged_UX2));
            // Ratio of limit to load. DesignFactor is only lowered here, never raised, so it
            // becomes the minimum of its old value and both ratios. A zero load gives a ratio that
            // never passes the comparison, which leaves DesignFactor unchanged.
            FrontLoadFactor = FrontLimit / DesignFrontLoad;
            if (DesignFactor > FrontLoadFactor) { DesignFactor = FrontLoadFactor; }
            RearLoadFactor = RearLimit / DesignRearLoad;
            if (DesignFactor > RearLoadFactor) { DesignFactor = RearLoadFactor; }

            if (bOutFile)
            {
                // An open writer is reused; otherwise a new one is created with append set to
                // true, so each run adds to FileName.
                if ((sw == null) || (sw.BaseStream == null))
                { sw = new System.IO.StreamWriter(FileName, true); }
                sw.WriteLine("Top Box: \t" + ArrayMdl.FirstBox.Type.ToString());
                sw.WriteLine("Bottom Box: \t" + ArrayMdl.BoxAtEnd.Type.ToString());
                sw.WriteLine("Top Frame: \t" + RiggingTop.ToString());
                sw.WriteLine("Bottom Frame: \t" + RiggingBot.ToString());
                sw.WriteLine("");
                sw.WriteLine("Frame Front Limit: \t" + FrontLimit.ToString("0.#"));
                sw.WriteLine("Frame Front Load: \t" + DesignFrontLoad.ToString("0.#"));
                sw.WriteLine("Design Factor:    \t" + FrontLoadFactor.ToString("0.#"));
                sw.WriteLine("Frame Rear Limit: \t" + RearLimit.ToString("0.#"));
                sw.WriteLine("Frame Rear Load:  \t" + DesignRearLoad.ToString("0.#"));
                sw.WriteLine("Design Factor:    \t" + RearLoadFactor.ToString("F02"));
                sw.WriteLine("");
                if (RiggingBot == Rigging.RigSB15_SH)
                {
                    if (ArrayMdl.FirstBox.Type == BoxTypes.SpeakerBoxSRX906LA)
                        sw.WriteLine("PB Limit: \t" + Data.SRX906LA_PB_SH.ToString("0.#"));
                    else { sw.WriteLine("PB Limit: \t" + Data.SRX910LA_PB_SH.ToString("0.#")); }
                    sw.WriteLine("PB Load:  \t" + PBXvalue.ToString("0.#"));
                    sw.WriteLine("Design Factor:    \t" + PBFactor.ToString("F02"));
                    sw.WriteLine("");
                }
            }
            // Below a 4:1 ratio the whole-array check fails. Without a report file the method
            // stops here and skips the per-box pass; with one it carries on so the table is still
            // written.
            if (DesignFactor < 4f)
            {
                MessageReporter.ErrMessage = "Array Frame Load Exceeds Load Limit!";
                if (!bOutFile) { return; }
            }
            // The S line reports PBXvalue, the rear point load, for checking.
            if (bOutFile)
            {
                // ++++++++++++++++++ used in checking ++++++++++++++
                sw.WriteLine("S: " + PBXvalue.ToString("0.###"));
                sw.WriteLine("");
               
            }
            // Column header for the per-box rows written inside the loop below; the column order
            // must match the concatenation there.
            if (bOutFile)
            {
                sw.WriteLine("Box # \tBox Type \tFront Load \tFront Limit \tDesignFactor \tRear Load \tRear Limit \tDesignFactor \tOx \tGx \tOGx \tOCx \tOA \tOAx \ttan \tW \tRy \tRx \tFy \tFx");
            }
            int numBoxes = ArrayMdl.NumBoxes;
            for (int box = 0; box < numBoxes; box++)
            {
                BoxTypes bType = ArrayMdl.Speakers[box].Type;
                // Limits are chosen per box type from the frame tables. A box that is neither
                // SRX906LA nor SRX910LA keeps 0, so with a nonzero load its ratios come out 0 and
                // DesignFactor drops to 0.
                FrontLimit = 0f; RearLimit = 0f;
                if (bType == BoxTypes.SpeakerBoxSRX906LA)
                { FrontLimit = Data.Frame906LAFr_lim; RearLimit = Data.Frame906LARr_lim; }
                else if (bType == BoxTypes.SpeakerBoxSRX910LA)
                { FrontLimit = Data.Frame910LAFr_lim; RearLimit = Data.Frame910LARr_lim; }
                SoloWeight = 0; btmBoxXtop = 0f; BtmBoxWt = 0f;
                // Sums only this box and the boxes below it, since those are what its hinge
                // carries. Example: box 2 of 5 sums boxes 2, 3 and 4.
                for (int bs = box; bs < ArrayMdl.NumBoxes; bs++)
                {
                    btmBoxXtop = btmBoxXtop + (ArrayMdl.Speakers[bs].XGravityX * RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[bs], Data));
                    BtmBoxWt = BtmBoxWt + RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[bs], Data);
                }
                // As in the loop above, the bottom frame weight is added to both the moment and
                // BtmBoxWt, so the average here includes the frame.
                if (RiggingBot != Rigging.RigNoFrame) { btmBoxXtop = btmBoxXtop + (BottomFrameCGX * BottomFrameWeight); BtmBoxWt = BtmBoxWt + BottomFrameWeight; }
                btmBoxXtop = btmBoxXtop / BtmBoxWt;
                // Each box uses its own pointing angle, again as radians, but the hinge spacing
                // chosen from the first box.
                currTilt = ArrayMdl.Speakers[box].ActualPointingAngle;
                CosOrientAngle = (float)(HingeSpace * Math.Cos(currTilt));
                TanOrientAngle = (float)Math.Tan(currTilt);
                float TopOfBoxX = ArrayMdl.Speakers[box].XTopOfBox;
                // Distances are now measured from this box's top instead of the frame origin, so
                // the same moment formula applies at each hinge. PBXvalue is reused unchanged from
                // the whole-array pass.
                nBtmCG = TopOfBoxX - btmBoxXtop;
                xRr = TopOfBoxX - RearRigPointaxisX1;
                BotWt = BtmBoxWt;
                // Same moment balance as the whole-array case, with the top frame weight no longer
                // subtracted since only boxes and the bottom frame hang below this hinge.
                P5Ganged_UX2 = (nBtmCG * BotWt - xRr * PBXvalue) / (CosOrientAngle * (1 + (TanOrientAngle * TanOrientAngle)));
                P5Ganged_LY2 = -P5Ganged_UX2 * TanOrientAngle;
                P4Ganged_UY2 = BotWt - P5Ganged_UX2 - PBXvalue;
                PBYvalue = -P5Ganged_LY2;
                DesignFrontLoad = (float)Math.Sqrt((PBYvalue * PBYvalue) + (P4Ganged_UY2 * P4Ganged_UY2));
                DesignRearLoad = (float)Math.Sqrt((P5Ganged_LY2 * P5Ganged_LY2) + (P5Ganged_UX2 * P5Ganged_UX2));
                // Unlike in the whole-array pass, these ratios are written to the report before
                // DesignFactor is lowered.
                FrontLoadFactor = FrontLimit / DesignFrontLoad;
                RearLoadFactor = RearLimit / DesignRearLoad;
                if (bOutFile)
                {
                    sw.WriteLine(
                        (box + 1).ToString() + "\t" +
                        bType.ToString() + "\t" +
                        DesignFrontLoad.ToString("0.#") + "\t" +
                        FrontLimit.ToString("0.#") + "\t" +
                        FrontLoadFactor.ToString("F02") + "\t" +
                        DesignRearLoad.ToString("0.#") + "\t" +
                        RearLimit.ToString("0.#") + "\t" +
                        RearLoadFactor.ToString("F02") + "\t" +
                        TopOfBoxX.ToString("0.###") + "\t" +
                        btmBoxXtop.ToString("0.###") + "\t" +
                        nBtmCG.ToString("0.###") + "\t" +
                        xRr.ToString("0.###") + "\t" +
                        HingeSpace.ToString("0.###") + "\t" +
                        CosOrientAngle.ToString("0.###") + "\t" +
                        TanOrientAngle.ToString("0.###") + "\t" +
                        BotWt.ToString("0.###") + "\t" +
                        P5Ganged_UX2.ToString("0.###") + "\t" +
                        P5Ganged_LY2.ToString("0.###") + "\t" +
                        P4Ganged_UY2.ToString("0.###") + "\t" +
                        PBYvalue.ToString("0.###"));
                }
                if (DesignFactor > FrontLoadFactor) { DesignFactor = FrontLoadFactor; }
                if (DesignFactor > RearLoadFactor) { DesignFactor = RearLoadFactor; }
                // A message set earlier, such as the whole-array one, is kept. Both branches set
                // the same text. DesignFactor may already be below 4 from an earlier check even
                // when this box's own ratios are not.
                if (MessageReporter.ErrMessage.Length == 0 && DesignFactor < 4f)
                {
                    if (FrontLoadFactor < 4)
                        MessageReporter.ErrMessage = "Array weight/configuration exceeds load limit conditions for 4:1 Safety Factor.";
                    if (RearLoadFactor < 4)
                        MessageReporter.ErrMessage = "Array weight/configuration exceeds load limit conditions for 4:1 Safety Factor.";
                }
            }
            // The early return above is taken only when bOutFile is false, so this is the only
            // place an opened writer is closed.
            if (bOutFile)
            { sw.Close(); }
        }

        /// <summary>
        /// Checks the hinge at the middle of a two-frame suspension. A quarter of the box weight is
        /// resolved along the first box's tilt and a moment term from the bottom of the last box is
        /// added. The ratio of the type's hinge limit to that load may lower DesignFactor.
        /// </summary>
        private void CheckHingeLoad()
        {
            if (ArrayMdl.NumBoxes == 0) { return; }
            // Frame weight is taken out so only the boxes load the hinge, and dividing by 4 gives
            // the share used below. Example: a 500 cluster less 100 of frames gives 100.
            float BoxesWeight = (TotalClusterWeight - TotalFrameWeight) / 4f;
            float currTilt = ArrayMdl.FirstBox.ActualPointingAngle;
            float BotOfArrayX = -ArrayMdl.BoxAtEnd.XBotOfBox;
            BoxTypes mType = ArrayMdl.FirstBox.Type;
            float HingeSpace = 0f;
            float HingeLimit = 0f;
            // The first box's type picks the hinge spacing and the limit. The chain is ordered, so
            // the final enum comparison only catches types at or above SpeakerBoxV20 that were not
            // matched earlier. A type matching nothing leaves both values at 0.
            if (Helper.IsOneOf(mType, BoxTypes.SpeakerBoxV25, BoxTypes.SpeakerBoxV25CS, BoxTypes.SpeakerBoxV25II, BoxTypes.SpeakerBoxV25IICS))
            { HingeSpace = Data.BoxHingeSpacingV25; HingeLimit = Data.FrameV25_CSFr_lim; }
            else if (Helper.IsOneOf(mType, BoxTypes.SpeakerBoxA12, BoxTypes.SpeakerBoxA12W))
            { HingeSpace = Data.BoxHingeSpacingA12; HingeLimit = Data.FrameA12Fr_lim; }
            else if (mType == BoxTypes.SpeakerBoxA8SB)
            { HingeSpace = Data.BoxHingeSpacingA8; HingeLimit = Data.FrameA8Rr_lim; }
            else if (Helper.IsOneOf(mType, BoxTypes.SpeakerBoxA8T, BoxTypes.SpeakerBoxB18))
            {
                // With the dual frame the hinge spacing doubles, which halves the moment term in
                // HingeMoment.
                if (RiggingTop == Rigging.Rig_A8_Dual) { HingeSpace = Data.BoxHingeSpacingA8 * 2f; }
                else { HingeSpace = Data.BoxHingeSpacingA8; }
                HingeLimit = Data.FrameB18FrRr_lim;
            }
            else if (mType == BoxTypes.SpeakerBoxA6)
            { HingeSpace = Data.BoxHingeSpacingA6; HingeLimit = Data.FrameA6Rr_lim; }
            else if (Helper.IsOneOf(mType, BoxTypes.SpeakerBoxA6SEB, BoxTypes.SpeakerBoxB15))
            {
                if (RiggingTop == Rigging.Rig_A6_Dual) { HingeSpace = Data.BoxHingeSpacingA6 * 2f; }
                else { HingeSpace = Data.BoxHingeSpacingA6; }
                HingeLimit = Data.FrameB15Rr_lim;
            }
            else if (mType == BoxTypes.SpeakerBoxSRX906LA)
            { HingeSpace = Data.BoxHingeSpacing906LA; HingeLimit = Data.Frame906LA_Rr_lim; }
            else if (mType == BoxTypes.SpeakerBoxSRX910LA)
            { HingeSpace = Data.BoxHingeSpacing910LA; HingeLimit = Data.Frame910LA_Rr_lim; }
            else if (mType >= BoxTypes.SpeakerBoxV20)
            { HingeSpace = Data.BoxHingeSpacingV20; HingeLimit = Data.FrameV20Rr_lim; }
            // Moment term: a further quarter of BoxesWeight, times sin(tilt), times the lever
            // BotOfArrayX, spread over HingeSpace. Example: BoxesWeight 100, tilt 0.1 rad,
            // BotOfArrayX 2 and HingeSpace 0.5 give 25 * 0.0998 * 2 / 0.5 ≈ 9.98.
            float HingeMoment = (float)(0.25f * BoxesWeight * Math.Sin(currTilt) * BotOfArrayX / HingeSpace);
            // Continuing the example, 100 * cos(0.1) + 9.98 ≈ 109.5, and a limit of 800 then gives
            // a HingeFactor of about 7.3.
            float HingeLoad = (float)(BoxesWeight * Math.Cos(currTilt) + HingeMoment);
            float HingeFactor = HingeLimit / HingeLoad;
            if (DesignFactor > HingeFactor) { DesignFactor = HingeFactor; }
            // Sets its message only if no earlier check left one; DesignFactor may already be
            // below 4 because of those checks.
            if (MessageReporter.ErrMessage.Length == 0 && DesignFactor < 4f)
            {
                MessageReporter.ErrMessage = "Exceeds hinge load for 2 frame suspension at middle of array";
            }
        }

        /// <summary>
        /// Returns the 1-based number of the frame hard point nearest the horizontal CG CGXYaxisX1.
        /// When the CG lies between two points it returns both numbers joined by " - ". It returns
        /// an empty string when no single pick point applies or the CG lies beyond the ends of THX.
        /// THX holds the hard point X positions, and hardpts says how many of them are used.
        /// </summary>
        public string FindPPnt() //find frame point numbers
        {
            // Dual or quad point hangs and an invalid point location have no single pick point to
            // report.
            if (DualORQuadPoint || bInvPointLoc) { return string.Empty; }
            // 11 is the point count for any top rigging not listed in the switch.
            int hardpts = 11;
            switch (RiggingTop)
            {
                case Rigging.Rig_Ft_Vp: hardpts = 6; break;
                case Rigging.Rig_FB_25: hardpts = 9; break;
                case Rigging.Rig_A12A12_Lt: case Rigging.Rig_A12_Lt: case Rigging.Rig_A12_Vp: case Rigging.Rig_A12_Ft: hardpts = 14; break;
                case Rigging.Rig908A: case Rigging.Rig908E: case Rigging.Rig908F: case Rigging.RigSB15_LA: hardpts = 20; break;
                case Rigging.Rig_A8_Vp: case Rigging.Rig_A8_Rr: hardpts = 15; break;
                case Rigging.Rig_CS15_Rr: hardpts = 22; break;
                case Rigging.RigSRX906LA: hardpts = 30; break;
                case Rigging.RigSRX910LA_Rear: case Rigging.RigSRX910LA_Front:
                    hardpts = 18; break; //32 in drawings but only increments of 2 reported
                default: break;
            }
            // Tolerance for counting the CG as on a point: 20% of the gap between the first two
            // points. Example: THX[0] 0.50 and THX[1] 0.45 give 0.01, so a CG within 0.01 of a
            // point reports that point alone. The sign follows the direction of THX.
            float ortVal = 0.2f * (THX[0] - THX[1]);//default value selected for all
            if (RiggingTop == Rigging.Rig_CS15_Rr
             || RiggingTop == Rigging.RigSRX906LA
             || RiggingTop == Rigging.RigSRX910LA_Front
             || RiggingTop == Rigging.RigSRX910LA_Rear)
            {
                // These frames use half the gap, so when the gaps are even, every CG between two
                // points is within tolerance of one of them.
                ortVal = 0.5f * (THX[0] - THX[1]);
                // Unless the top frame numbering is reversed, these frames are searched with THX
                // ascending. If that search finds no point, control falls through to the
                // descending search below with the same ortVal.
                if (!bRevTopFrNo)
                {
                    ortVal = 0.5f * (THX[1] - THX[0]);
                    // A CG more than the tolerance beyond the first or the last point has no pick
                    // point.
                    if (CGXYaxisX1 < THX[0] - ortVal
                        || CGXYaxisX1 > THX[hardpts - 1] + ortVal)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        for (int i = 1; i < hardpts; i++)
                        {
                            // The first point beyond the CG brackets it with the one before. Point
                            // i-1 has number i and point i has number i+1, so a CG near THX[i-1]
                            // returns i and one near THX[i] returns i+1.
                            if (CGXYaxisX1 < THX[i])
                            {
                                if (CGXYaxisX1 < THX[i - 1] + ortVal)
                                {
                                    return i.ToString(); // exact match
                                }
                                if (CGXYaxisX1 > THX[i] - ortVal)
                                {
                                    return (i + 1).ToString(); // exact match
                                }
                            }
                        }
                    }
                }
            }
            // Descending search: THX is taken to fall from THX[0], so the bounds apply the
            // tolerance the other way round.
            if (CGXYaxisX1 > THX[0] + ortVal
                || CGXYaxisX1 < THX[hardpts - 1] - ortVal)
            {
                return string.Empty;
            }
            else
            {
                int rHdPt = 0;//for rev. reporting
                // With the extension bar on the A8 rear or Vp frames, numbers are counted from the
                // other end.
                bool eBar = ExtBarLocation == 1 &&
                    (RiggingTop == Rigging.Rig_A8_Rr || RiggingTop == Rigging.Rig_A8_Vp);
                for (int i = 1; i < hardpts; i++)
                {
                    // The first point below the CG brackets it with THX[i-1]. rHdPt mirrors the
                    // number: hardpts 15 and i 3 give 13.
                    if (CGXYaxisX1 > THX[i])
                    {
                        rHdPt = hardpts - i + 1;// 1 MORE bc EXTBAR position !!
                        // Near THX[i-1] it returns i, or rHdPt when mirrored; near THX[i] it
                        // returns i+1, or rHdPt-1; otherwise both numbers come back as a range.
                        // Example for i 3 and hardpts 15: '3', '4' or '3 - 4', mirrored '13', '12'
                        // or '12 - 13'.
                        if (CGXYaxisX1 > THX[i - 1] - ortVal)
                        {
                            if (eBar) { return rHdPt.ToString(); }//rev direction 
                            else { return i.ToString(); }
                        }
                        else if (CGXYaxisX1 < THX[i] + ortVal)
                        {
                            if (eBar) { return (rHdPt - 1).ToString(); }//rev hdpt numbers
                            else { return (i + 1).ToString(); }
                        }
                        else
                        {
                            if (eBar) { return (rHdPt - 1).ToString() + " - " + rHdPt.ToString(); }//rev number
                            else { return i.ToString() + " - " + (i + 1).ToString(); } //to i=hardpts
                        }
                    }
                }
            }
            // Reached when the descending loop finds no point below the CG, so the last point
            // number is returned.
            return hardpts.ToString();
        }
        /// <summary>
        /// Computes the horizontal CG of an array of A6 and A6SEB boxes for a first-box angle SA.
        /// It chains each box's start and end points down the array, takes each box's CG offset
        /// from its start point, weights it, adds the top frame and divides by TotalClusterWeight.
        /// Any box that is not A6 is given the A6SEB dimensions. TopFrameCGX is set as a side
        /// effect.
        /// </summary>
        public float CalcA6CG(float SA)
        {
            float nGangedGravX = 0f;
            float LOffset;
            var typeAt19Dict = ELRITRA.Data.getBoxDimensionsForType(BoxTypes.SpeakerBoxA6);
            float TypeAt19CGy = (float)typeAt19Dict[BoxDimension_.CG_DEPTH];
            // The CG is located in polar form from the box's reference corner, at angle
            // atan(CG_HEIGHT / CG_DEPTH) and distance CG_DEPTH / cos(angle). Example: depth 0.3
            // and height 0.4 give about 0.927 rad and 0.5.
            float TypeAt19AngleRad = (float)Math.Atan((float)typeAt19Dict[BoxDimension_.CG_HEIGHT] / TypeAt19CGy);
            float TypeAt19Wt = (float)typeAt19Dict[BoxDimension_.WEIGHT];
            float TypeAt19Height = (float)typeAt19Dict[BoxDimension_.HEIGHT];
            double TypeAt19HypCG = TypeAt19CGy / Math.Cos(TypeAt19AngleRad);
            var otherTypeDict = ELRITRA.Data.getBoxDimensionsForType(BoxTypes.SpeakerBoxA6SEB);
            float TypeA6SEBCGy = (float)otherTypeDict[ELRITRA.BoxDimension_.CG_DEPTH];
            float TypeA6SEBAngleRad = (float)Math.Atan((float)otherTypeDict[ELRITRA.BoxDimension_.CG_HEIGHT] / TypeA6SEBCGy);
            float TypeA6SEBWt = (float)otherTypeDict[ELRITRA.BoxDimension_.WEIGHT];
            float TypeA6SEBHeight = (float)otherTypeDict[ELRITRA.BoxDimension_.HEIGHT];
            double TypeA6SEBHypCG = TypeA6SEBCGy / Math.Cos(TypeA6SEBAngleRad);
            int idx;
            // Fixed size 24: a NumBoxes above 24 makes the indexing below throw
            // IndexOutOfRangeException.
            float[] ArrayRunningSALocAbsoluteInDeg = new float[24];
            float[] ArrayRunningSALocAbsoluteInRads = new float[24];
            float[] ArrayRunningSALocRelative = new float[24];
            float[] ArrayRunningSALocRelativeRads = new float[24];
            float[] ArrayTmpSALocRelative = new float[24];
            float[] ArrayTmpSALocRelativeRads = new float[24];
            // Index 0 is the first box. Each later angle adds that box's SAngle to the one above,
            // so the angles are absolute down the array, and they are converted with Data.RadToDeg
            // before going to Math.Sin and Math.Cos.
            ArrayRunningSALocAbsoluteInDeg[0] = (float)(SA);
            ArrayRunningSALocAbsoluteInRads[0] = ArrayRunningSALocAbsoluteInDeg[0] / Data.RadToDeg;
            float sinVal = (float)Math.Sin(ArrayRunningSALocAbsoluteInRads[0]);
            float cosVal = (float)Math.Cos(ArrayRunningSALocAbsoluteInRads[0]);
            ArrayTmpSALocRelative[0] = 0f;
            ArrayTmpSALocRelativeRads[0] = 0f;

            var firstBoxType = ArrayMdl.BoxZero.Type;
            if (firstBoxType == BoxTypes.SpeakerBoxA6)
            {
                // The first box's end point is offset by its height along the _apa1Sin/_apa1Cos
                // direction, not along SA itself.
                ArrayRunningSALocRelative[0] = (float)(-TypeAt19Height * _apa1Sin);
                ArrayRunningSALocRelativeRads[0] = (float)(-TypeAt19Height * _apa1Cos);
            }
            else
            {
                ArrayRunningSALocRelative[0] = (float)((float)(-TypeA6SEBHeight * _apa1Sin));
                ArrayRunningSALocRelativeRads[0] = (float)((float)(-TypeA6SEBHeight * _apa1Cos));
            }
            float YWallDimy1 = 0.07f;//!< *** Speaker Enclosure Wall + 1/2 Foam Gap :
            float YWallDimy2 = 0.0017f;//!< *** Speaker Wall Flex Thickness :
            // The wall values set above are replaced in every loop pass before they are used.
            bool IsCurrentSpkrA6 = true;
            for (idx = 1; idx < ArrayMdl.NumBoxes; idx++)
            {
                ArrayRunningSALocAbsoluteInDeg[idx] = ArrayRunningSALocAbsoluteInDeg[idx - 1] + ArrayMdl.Speakers[idx].SAngle;
                ArrayRunningSALocAbsoluteInRads[idx] = ArrayRunningSALocAbsoluteInDeg[idx] / Data.RadToDeg;
                var currBox = ArrayMdl.Speakers[idx];
                IsCurrentSpkrA6 = currBox.Type == BoxTypes.SpeakerBoxA6;
                // A6 boxes get 0.092 for YWallDimy1 and 0 for YWallDimy2; other types get 0 for
                // both.
                if (IsCurrentSpkrA6)
                {
                    YWallDimy1 = 0.092f;
                    YWallDimy2 = 0f;
                }
                else
                {
                    YWallDimy1 = 0f;
                    YWallDimy2 = 0f;
                }
                //geometry: rel ref to absolute ref.angle(R and LSide)
                if (ArrayRunningSALocAbsoluteInRads[idx] == ArrayRunningSALocAbsoluteInRads[idx - 1])
                {
                    float runningLocRelative = ArrayRunningSALocAbsoluteInRads[idx];
                    sinVal = (float)Math.Sin(runningLocRelative);
                    cosVal = (float)Math.Cos(runningLocRelative);
                    // Start point: the previous end point moved back 2 * YWallDimy2 along the
                    // current angle, which with YWallDimy2 at 0 is the previous end point itself.
                    // The end point then moves on by the box height.
                    ArrayTmpSALocRelative[idx] =
                        ArrayRunningSALocRelative[idx - 1]
                        - 2f * YWallDimy2 * sinVal;
                    ArrayTmpSALocRelativeRads[idx] =
                        (float)(ArrayRunningSALocRelativeRads[idx - 1]
                        - 2f * YWallDimy2 * cosVal);
                    if (IsCurrentSpkrA6)
                    {
                        ArrayRunningSALocRelative[idx] =
                            (float)(ArrayTmpSALocRelative[idx] - TypeAt19Height * sinVal);
                        ArrayRunningSALocRelativeRads[idx] =
                            (float)(ArrayTmpSALocRelativeRads[idx] - TypeAt19Height * cosVal);
                    }
                    else
                    {
                        ArrayRunningSALocRelative[idx] =
                            (float)(ArrayTmpSALocRelative[idx] - TypeA6SEBHeight * sinVal);
                        ArrayRunningSALocRelativeRads[idx] =
                            (float)(ArrayTmpSALocRelativeRads[idx] - TypeA6SEBHeight * cosVal);
                    }
                    //stacked 
                }
                else
                {
                    // Splayed case: the wall offset is taken along the previous box's angle.
                    // YWallDimy1 is subtracted and then added along the same direction, so
                    // runningSAc and runningASb equal the previous end point, and only the
                    // YWallDimy2 term moves the start. The end point uses the new angle and the A6
                    // height whatever the box type.
                    float runningLocRelative = ArrayRunningSALocAbsoluteInRads[idx - 1];
                    sinVal = (float)Math.Sin(runningLocRelative);
                    cosVal = (float)Math.Cos(runningLocRelative);
                    float prevLoc = ArrayRunningSALocRelative[idx - 1];
                    float prevLocRads = ArrayRunningSALocRelativeRads[idx - 1];

                    float wallLoc = prevLoc - YWallDimy1 * cosVal;
                    float wallLocRads = prevLocRads + YWallDimy1 * sinVal;

                    float runningSAc = wallLoc + YWallDimy1 * cosVal;
                    float runningASb = wallLocRads - YWallDimy1 * sinVal;
                    // left/right 
                    ArrayTmpSALocRelative[idx] =
                        (float)(runningSAc + YWallDimy2 * sinVal);
                    ArrayTmpSALocRelativeRads[idx] =
                        (float)(runningASb - YWallDimy2 * cosVal);
                    ArrayRunningSALocRelative[idx] =
                        (float)(ArrayTmpSALocRelative[idx] - TypeAt19Height * Math.Sin(ArrayRunningSALocAbsoluteInRads[idx]));
                    ArrayRunningSALocRelativeRads[idx] =
                        (float)(ArrayTmpSALocRelativeRads[idx] - TypeAt19Height * Math.Cos(ArrayRunningSALocAbsoluteInRads[idx]));
                }
            }
            // Second pass: each box's CG lies HypCG from its start point, at its absolute angle
            // less the CG angle. LOffset is that CG's X, and it is weighted by the box weight into
            // the moment sum.
            for (idx = 0; idx < ArrayMdl.NumBoxes; idx++)
            {
                IsCurrentSpkrA6 = ArrayMdl.Speakers[idx].Type == BoxTypes.SpeakerBoxA6;
                if (IsCurrentSpkrA6)
                {
                    LOffset = ArrayTmpSALocRelative[idx]
                        - (float)(TypeAt19HypCG
                        * Math.Cos(ArrayRunningSALocAbsoluteInRads[idx] - TypeAt19AngleRad));
                    nGangedGravX += (LOffset) * TypeAt19Wt;
                }
                else
                {
                    LOffset = ArrayTmpSALocRelative[idx]
                        - (float)(TypeA6SEBHypCG
                        * Math.Cos(ArrayRunningSALocAbsoluteInRads[idx] - TypeA6SEBAngleRad));
                    nGangedGravX += (LOffset) * TypeA6SEBWt;
                }
            }
            TopFrameCGX = _xb3[0] + 0.002f; //x1 from top of 20a to cg of A6 Rigging frame=.002m
                                            //if has ExtBar add weight, shift.
            if (ArrayMdl.FirstBox.Type == BoxTypes.SpeakerBoxA6SEB)
            {
                if (RiggingBot == Rigging.RigNoFrame || RiggingBot == Rigging.RigA6SEB_LA)
                {
                    float extBarCGx = -0.2848f;
                    TopFrameCGX = (float)(extBarCGx * _apa1Cos + 0.002f); //new cg for rig20a+extbar(A6), multiple by cosinus
                }
            }
            // The top frame adds its moment at TopFrameCGX, weighted by the frame weight for the
            // top rigging and first box type. Dividing the total moment by TotalClusterWeight
            // gives the CG X.
            nGangedGravX += TopFrameCGX * GetFrameWeight(RiggingTop, firstBoxType);
            return nGangedGravX / TotalClusterWeight;
        }
        /// <summary>
        /// Same chain as CalcA6CG, for A8SB and A8T boxes. Any box that is not A8SB uses the A8T
        /// dimensions, and TopFrameCGX is set as a side effect.
        /// </summary>
        public float CalcA8CG(float SA)
        {
            float nGangedGravX = 0f;
            float LOffset;
            var SpkrType14Dict = ELRITRA.Data.getBoxDimensionsForType(BoxTypes.SpeakerBoxA8SB);
            float SpkrType14CGy = (float)SpkrType14Dict[BoxDimension_.CG_DEPTH];
            float SpkrType14AngleRad = (float)Math.Atan((float)SpkrType14Dict[BoxDimension_.CG_HEIGHT] / SpkrType14CGy);
            float SpkrType14Wt = (float)SpkrType14Dict[BoxDimension_.WEIGHT];
            float SpkrType14Height = (float)SpkrType14Dict[BoxDimension_.HEIGHT];
            double SpkrType14HypCG = SpkrType14CGy / Math.Cos(SpkrType14AngleRad);
            var otherTypeDict = ELRITRA.Data.getBoxDimensionsForType(BoxTypes.SpeakerBoxA8T);
            float SpkrType15CGy = (float)otherTypeDict[ELRITRA.BoxDimension_.CG_DEPTH];
            float SpkrType15AngleRad = (float)Math.Atan((float)otherTypeDict[ELRITRA.BoxDimension_.CG_HEIGHT] / SpkrType15CGy);
            float SpkrType15Wt = (float)otherTypeDict[ELRITRA.BoxDimension_.WEIGHT];
            float SpkrType15Height = (float)otherTypeDict[ELRITRA.BoxDimension_.HEIGHT];
            double SpkrType15HypCG = SpkrType15CGy / Math.Cos(SpkrType15AngleRad);
            int idx;
            float[] ArrayRunningSALocAbsoluteInDeg = new float[24];
            float[] ArrayRunningSALocAbsoluteInRads = new float[24];
            float[] ArrayRunningSALocRelative = new float[24];
            float[] ArrayRunningSALocRelativeRads = new float[24];
            float[] ArrayTmpSALocRelative = new float[24];
            float[] ArrayTmpSALocRelativeRads = new float[24];
            ArrayRunningSALocAbsoluteInDeg[0] = (float)(SA);
            ArrayRunningSALocAbsoluteInRads[0] = ArrayRunningSALocAbsoluteInDeg[0] / Data.RadToDeg;
            float sinVal = (float)Math.Sin(ArrayRunningSALocAbsoluteInRads[0]);
            float cosVal = (float)Math.Cos(ArrayRunningSALocAbsoluteInRads[0]);

            ArrayTmpSALocRelative[0] = 0f;
            ArrayTmpSALocRelativeRads[0] = 0f;
            var firstBoxType = ArrayMdl.BoxZero.Type;
            if (firstBoxType == BoxTypes.SpeakerBoxA8SB)
            {
                ArrayRunningSALocRelative[0] = (float)(-SpkrType14Height * _apa1Sin);
                ArrayRunningSALocRelativeRads[0] = (float)(-SpkrType14Height * _apa1Cos);
            }
            else
            {
                ArrayRunningSALocRelative[0] = (float)(-SpkrType15Height * _apa1Sin);
                ArrayRunningSALocRelativeRads[0] = (float)(-SpkrType15Height * _apa1Cos);
            }

            float YWallDimy1 = 0.07f;//!< *** Speaker Enclosure Wall + 1/2 Foam Gap :
            float YWallDimy2 = 0.0017f;//!< *** Speaker Wall Flex Thickness :
            bool IsCurrentSpkrA8B15 = true;
            for (idx = 1; idx < ArrayMdl.NumBoxes; idx++)
            {
                ArrayRunningSALocAbsoluteInDeg[idx] = ArrayRunningSALocAbsoluteInDeg[idx - 1] + ArrayMdl.Speakers[idx].SAngle;
                ArrayRunningSALocAbsoluteInRads[idx] = ArrayRunningSALocAbsoluteInDeg[idx] / Data.RadToDeg;
                var currBox = ArrayMdl.Speakers[idx];
                var prevBox = ArrayMdl.Speakers[idx - 1];
                // Gaps: an A8SB gets 0.07 and 0.0017, or 0.004 for YWallDimy2 when the box above
                // is an A8T; any other box gets 0 and 0.0023. Example: two stacked A8SB boxes
                // start 2 * 0.0017 = 0.0034 apart along the angle.
                IsCurrentSpkrA8B15 = currBox.Type == BoxTypes.SpeakerBoxA8SB;
                if (IsCurrentSpkrA8B15)
                {
                    YWallDimy1 = 0.07f;
                    YWallDimy2 = 0.0017f;
                    if (prevBox.Type == BoxTypes.SpeakerBoxA8T)
                    {
                        YWallDimy2 = 0.004f;
                    }
                }
                else
                {
                    YWallDimy1 = 0f;
                    YWallDimy2 = 0.0023f;
                }
                //geometry: rel ref to absolute ref.angle(R and LSide)
                if (ArrayRunningSALocAbsoluteInRads[idx] == ArrayRunningSALocAbsoluteInRads[idx - 1])
                {
                    float runningLocRelative = ArrayRunningSALocAbsoluteInRads[idx];
                    sinVal = (float)Math.Sin(runningLocRelative);
                    cosVal = (float)Math.Cos(runningLocRelative);
                    ArrayTmpSALocRelative[idx] =
                        ArrayRunningSALocRelative[idx - 1]
                        - 2f * YWallDimy2 * sinVal;
                    ArrayTmpSALocRelativeRads[idx] =
                        (float)(ArrayRunningSALocRelativeRads[idx - 1]
                        - 2f * YWallDimy2 * cosVal);
                    if (IsCurrentSpkrA8B15)
                    {
                        ArrayRunningSALocRelative[idx] =
                            (float)(ArrayTmpSALocRelative[idx] - SpkrType14Height * sinVal);
                        ArrayRunningSALocRelativeRads[idx] =
                            (float)(ArrayTmpSALocRelativeRads[idx] - SpkrType14Height * cosVal);
                    }
                    else
                    {
                        ArrayRunningSALocRelative[idx] =
                            (float)(ArrayTmpSALocRelative[idx] - SpkrType15Height * sinVal);
                        ArrayRunningSALocRelativeRads[idx] =
                            (float)(ArrayTmpSALocRelativeRads[idx] - SpkrType15Height * cosVal);
                    }
                    //stacked 
                }
                else
                {
                    // As in CalcA6CG, the YWallDimy1 terms cancel and YWallDimy2 is applied once
                    // rather than twice. The end point uses the A8SB height whatever the box type.
                    float runningLocRelative = ArrayRunningSALocAbsoluteInRads[idx - 1];
                    sinVal = (float)Math.Sin(runningLocRelative);
                    cosVal = (float)Math.Cos(runningLocRelative);
                    float prevLoc = ArrayRunningSALocRelative[idx - 1];
                    float prevLocRads = ArrayRunningSALocRelativeRads[idx - 1];

                    float wallLoc = prevLoc - YWallDimy1 * cosVal;
                    float wallLocRads = prevLocRads + YWallDimy1 * sinVal;

                    float runningSAc = wallLoc + YWallDimy1 * cosVal;
                    float runningASb = wallLocRads - YWallDimy1 * sinVal;
                    // left/right 
                    ArrayTmpSALocRelative[idx] =
                        (float)(runningSAc + YWallDimy2 * sinVal);
                    ArrayTmpSALocRelativeRads[idx] =
                        (float)(runningASb - YWallDimy2 * cosVal);
                    ArrayRunningSALocRelative[idx] =
                        (float)(ArrayTmpSALocRelative[idx] - SpkrType14Height * Math.Sin(ArrayRunningSALocAbsoluteInRads[idx]));
                    ArrayRunningSALocRelativeRads[idx] =
                        (float)(ArrayTmpSALocRelativeRads[idx] - SpkrType14Height * Math.Cos(ArrayRunningSALocAbsoluteInRads[idx]));
                }
            }
            for (idx = 0; idx < ArrayMdl.NumBoxes; idx++)
            {
                IsCurrentSpkrA8B15 = ArrayMdl.Speakers[idx].Type == BoxTypes.SpeakerBoxA8SB;
                if (IsCurrentSpkrA8B15)
                {
                    LOffset = ArrayTmpSALocRelative[idx]
                        - (float)(SpkrType14HypCG
                        * Math.Cos(ArrayRunningSALocAbsoluteInRads[idx] - SpkrType14AngleRad));
                    nGangedGravX += (LOffset) * SpkrType14Wt;
                }
                else
                {
                    LOffset = ArrayTmpSALocRelative[idx]
                        - (float)(SpkrType15HypCG
                        * Math.Cos(ArrayRunningSALocAbsoluteInRads[idx] - SpkrType15AngleRad));
                    nGangedGravX += (LOffset) * SpkrType15Wt;
                }
            }
            TopFrameCGX = _xb3[0] + Data.SB_X1_TOP; //x1 from top of 20a to cg of A8 Rigging frame=.002m SB_X1_TOP=.00635m
            // The extension bar CG, scaled by _apa1Cos, is used only with an A8T on top and either
            // no bottom frame or RigB15_LA.
            if (ArrayMdl.FirstBox.Type == BoxTypes.SpeakerBoxA8T)
            {
                if (RiggingBot == Rigging.RigNoFrame || RiggingBot == Rigging.RigB15_LA)
                {
                    float extBarCGx = -0.3673f;
                    TopFrameCGX = (float)(extBarCGx * _apa1Cos + 0.00635f); //new cg for rig20a+extbar(A8B15), multiple by cosinus
                }
            }
            nGangedGravX += TopFrameCGX * GetFrameWeight(RiggingTop, firstBoxType);
            return nGangedGravX / TotalClusterWeight;
        }
        /// <summary>
        /// Same chain for arrays of A12 boxes only. Every box uses the A12 dimensions and the fixed
        /// gaps 0.081 and 0.00012, and TopFrameCGX is not set.
        /// </summary>
        public float CalcA12CG(float SA)
        {
            float nGangedGravX = 0f;
            float LOffset = 0;
            var A12Dict = ELRITRA.Data.getBoxDimensionsForType(BoxTypes.SpeakerBoxA12);
            float A12CGy = (float)A12Dict[BoxDimension_.CG_DEPTH];
            float A12AngleRad = (float)Math.Atan((float)A12Dict[BoxDimension_.CG_HEIGHT] / A12CGy);
            float A12Wt = (float)A12Dict[BoxDimension_.WEIGHT];
            float A12Height = (float)A12Dict[BoxDimension_.HEIGHT];
            double A12HypCG = A12CGy / Math.Cos(A12AngleRad);

            int idx;
            float[] ArrayRunningSALocAbsoluteInDeg = new float[24];
            float[] ArrayRunningSALocAbsoluteInRads = new float[24];
            float[] ArrayRunningSALocRelative = new float[24];
            float[] ArrayRunningSALocRelativeRads = new float[24];
            float[] ArrayTmpSALocRelative = new float[24];
            float[] ArrayTmpSALocRelativeRads = new float[24];
            ArrayRunningSALocAbsoluteInDeg[0] = (float)SA;
            ArrayRunningSALocAbsoluteInRads[0] = ArrayRunningSALocAbsoluteInDeg[0] / Data.RadToDeg; ;

            float sinVal = (float)Math.Sin(ArrayRunningSALocAbsoluteInRads[0]);
            float cosVal = (float)Math.Cos(ArrayRunningSALocAbsoluteInRads[0]);

            ArrayTmpSALocRelative[0] = 0f;
            ArrayTmpSALocRelativeRads[0] = 0f;
            // Unlike in CalcA6CG and CalcA8CG, the first box's end point here uses the sine and
            // cosine of SA itself.
            ArrayRunningSALocRelative[0] = (float)(-A12Height * sinVal);
            ArrayRunningSALocRelativeRads[0] = (float)(-A12Height * cosVal);

            float YWallDimy1 = 0.081f;//!< *** Speaker Enclosure Wall + 1/2 Foam Gap :
            float YWallDimy2 = 0.00012f;//!< *** Speaker Wall Flex Thickness :

            for (idx = 1; idx < ArrayMdl.NumBoxes; idx++)
            {
                ArrayRunningSALocAbsoluteInDeg[idx] = ArrayRunningSALocAbsoluteInDeg[idx - 1] + ArrayMdl.Speakers[idx].SAngle;
                ArrayRunningSALocAbsoluteInRads[idx] = ArrayRunningSALocAbsoluteInDeg[idx] / Data.RadToDeg;
                //geometry: rel ref to absolute ref.angle(R and LSide)
                if (ArrayRunningSALocAbsoluteInRads[idx] == ArrayRunningSALocAbsoluteInRads[idx - 1])
                {
                    float runningLocRelative = ArrayRunningSALocAbsoluteInRads[idx];
                    sinVal = (float)Math.Sin(runningLocRelative);
                    cosVal = (float)Math.Cos(runningLocRelative);

                    // Stacked boxes start 2 * 0.00012 = 0.00024 back along the angle from the
                    // previous end point; splayed ones start 0.00012 along the previous angle.
                    ArrayTmpSALocRelative[idx] =
                        (float)(ArrayRunningSALocRelative[idx - 1]
                        - 2f * YWallDimy2 * sinVal);
                    ArrayTmpSALocRelativeRads[idx] =
                        (float)(ArrayRunningSALocRelativeRads[idx - 1]
                        - 2f * YWallDimy2 * cosVal);

                    ArrayRunningSALocRelative[idx] =
                        (float)(ArrayTmpSALocRelative[idx] - A12Height * sinVal);
                    ArrayRunningSALocRelativeRads[idx] =
                        (float)(ArrayTmpSALocRelativeRads[idx] - A12Height * cosVal);
                    //stacked 
                }
                else
                {
                    float runningLocRelative = ArrayRunningSALocAbsoluteInRads[idx - 1];
                    sinVal = (float)Math.Sin(runningLocRelative);
                    cosVal = (float)Math.Cos(runningLocRelative);
                    float prevLoc = ArrayRunningSALocRelative[idx - 1];
                    float prevLocRads = ArrayRunningSALocRelativeRads[idx - 1];

                    float wallLoc = prevLoc - YWallDimy1 * cosVal;
                    float wallLocRads = prevLocRads + YWallDimy1 * sinVal;

                    float runningSAc = wallLoc + YWallDimy1 * cosVal;
                    float runningASb = wallLocRads - YWallDimy1 * sinVal;
                    // left/right 
                    ArrayTmpSALocRelative[idx] =
                        (float)(runningSAc + YWallDimy2 * sinVal);
                    ArrayTmpSALocRelativeRads[idx] =
                        (float)(runningASb - YWallDimy2 * cosVal);

                    ArrayRunningSALocRelative[idx] =
                        (float)(ArrayTmpSALocRelative[idx] - A12Height * Math.Sin(ArrayRunningSALocAbsoluteInRads[idx]));
                    ArrayRunningSALocRelativeRads[idx] =
                        (float)(ArrayTmpSALocRelativeRads[idx] - A12Height * Math.Cos(ArrayRunningSALocAbsoluteInRads[idx]));
                }
            }
            for (idx = 0; idx < ArrayMdl.NumBoxes; idx++)
            {
                LOffset = ArrayTmpSALocRelative[idx]
                - (float)(A12HypCG
                * Math.Cos(ArrayRunningSALocAbsoluteInRads[idx] - A12AngleRad));
                nGangedGravX += (LOffset) * A12Wt;
            }
            // cosVal is whatever the loop left: the previous box's angle if the last step was
            // splayed, the last box's angle if it was stacked, or SA's cosine for a single box.
            float TopCGX = _xb3[0] + Data.SB_X1_TOP * cosVal;
            nGangedGravX += TopCGX * GetFrameWeight(RiggingTop, ArrayMdl.BoxZero.Type);
            return nGangedGravX / TotalClusterWeight;
        }
        /// <summary>
        /// Same chain for B28 boxes with no gaps: each start point is the previous end point.
        /// Rear-facing boxes measure their CG from the far face.
        /// </summary>
        public float CalcB28CG(float SA)
        {
            float nGangedGravX = 0f;
            float LOffset = 0;
            var B28Dict = ELRITRA.Data.getBoxDimensionsForType(BoxTypes.SpeakerBoxB28);
            float B28CGy = (float)B28Dict[BoxDimension_.CG_DEPTH];
            float B28AngleRad = (float)Math.Atan((float)B28Dict[BoxDimension_.CG_HEIGHT] / B28CGy);
            float B28Wt = (float)B28Dict[BoxDimension_.WEIGHT];
            float B28Height = (float)B28Dict[BoxDimension_.HEIGHT];
            double B28HypCG = B28CGy / Math.Cos(B28AngleRad);
            // Distance to the CG from the rear face: the depth left after CG_DEPTH, divided by the
            // same cosine.
            double B28HypRr = ((float)B28Dict[BoxDimension_.DEPTH] - B28CGy) / Math.Cos(B28AngleRad);
            int idx;
            float[] ArrayRunningSALocAbsoluteInDeg = new float[24];
            float[] ArrayRunningSALocAbsoluteInRads = new float[24];
            float[] ArrayRunningSALocRelative = new float[24];
            float[] ArrayRunningSALocRelativeRads = new float[24];
            float[] ArrayTmpSALocRelative = new float[24];
            float[] ArrayTmpSALocRelativeRads = new float[24];
            ArrayRunningSALocAbsoluteInDeg[0] = (float)SA;
            ArrayRunningSALocAbsoluteInRads[0] = ArrayRunningSALocAbsoluteInDeg[0] / Data.RadToDeg;

            float sinVal = (float)Math.Sin(ArrayRunningSALocAbsoluteInRads[0]);
            float cosVal = (float)Math.Cos(ArrayRunningSALocAbsoluteInRads[0]);

            ArrayTmpSALocRelative[0] = 0f;
            ArrayTmpSALocRelativeRads[0] = 0f;

            ArrayRunningSALocRelative[0] = (float)(-B28Height * sinVal);
            ArrayRunningSALocRelativeRads[0] = (float)(-B28Height * cosVal);

            for (idx = 1; idx < ArrayMdl.NumBoxes; idx++)
            {
                ArrayRunningSALocAbsoluteInDeg[idx] =
                    ArrayRunningSALocAbsoluteInDeg[idx - 1]
                    + ArrayMdl.Speakers[idx].SAngle;

                ArrayRunningSALocAbsoluteInRads[idx] = ArrayRunningSALocAbsoluteInDeg[idx] / Data.RadToDeg;
                //geometry: rel ref to absolute ref.angle(R and LSide)
                if (ArrayRunningSALocAbsoluteInRads[idx] == ArrayRunningSALocAbsoluteInRads[idx - 1])
                {
                    float RunningLocRelative = ArrayRunningSALocAbsoluteInRads[idx];
                    sinVal = (float)Math.Sin(RunningLocRelative);
                    cosVal = (float)Math.Cos(RunningLocRelative);

                    // Both branches carry the previous end point over unchanged. They differ only
                    // in which angle sets sinVal and cosVal, and the end point uses the current
                    // angle either way.
                    ArrayTmpSALocRelative[idx] = ArrayRunningSALocRelative[idx - 1];
                    ArrayTmpSALocRelativeRads[idx] = (float)(ArrayRunningSALocRelativeRads[idx - 1]);

                    ArrayRunningSALocRelative[idx] = (float)(ArrayTmpSALocRelative[idx] - B28Height * sinVal);
                    ArrayRunningSALocRelativeRads[idx] = (float)(ArrayTmpSALocRelativeRads[idx] - B28Height * cosVal);
                    //stacked 
                }
                else
                {
                    float RunningLocRelative = ArrayRunningSALocAbsoluteInRads[idx - 1];
                    sinVal = (float)Math.Sin(RunningLocRelative);
                    cosVal = (float)Math.Cos(RunningLocRelative);

                    float tmpl = ArrayRunningSALocRelative[idx - 1];
                    float tmpm = ArrayRunningSALocRelativeRads[idx - 1];

                    float tmpo = tmpl;
                    float tmpn = tmpm;

                    float tmpSAc = tmpo;
                    float tmpASb = tmpn;
                    // left/right 
                    ArrayTmpSALocRelative[idx] = tmpSAc;
                    ArrayTmpSALocRelativeRads[idx] = (float)(tmpASb);

                    ArrayRunningSALocRelative[idx] = (float)(ArrayTmpSALocRelative[idx] -
                        B28Height * Math.Sin(ArrayRunningSALocAbsoluteInRads[idx]));
                    ArrayRunningSALocRelativeRads[idx] =
                        (float)(ArrayTmpSALocRelativeRads[idx] -
                        B28Height * Math.Cos(ArrayRunningSALocAbsoluteInRads[idx]));
                }
            }
            for (idx = 0; idx < ArrayMdl.NumBoxes; idx++)
            {
                // IsREAR boxes use B28HypRr in place of B28HypCG.
                if (ArrayMdl.Speakers[idx].IsREAR)
                {
                    LOffset = ArrayTmpSALocRelative[idx]
                   - (float)(B28HypRr
                   * Math.Cos(ArrayRunningSALocAbsoluteInRads[idx] - B28AngleRad));
                }
                else
                {
                    LOffset = ArrayTmpSALocRelative[idx]
                    - (float)(B28HypCG
                    * Math.Cos(ArrayRunningSALocAbsoluteInRads[idx] - B28AngleRad));

                }
                nGangedGravX += (LOffset) * B28Wt;

            }
            // The top frame's moment is taken at half of _xb3[0].
            float THorigin = _xb3[0] / 2;
            nGangedGravX += THorigin * GetFrameWeight(RiggingTop, ArrayMdl.BoxZero.Type);
            return nGangedGravX / TotalClusterWeight;
        }
        #endregion
        /// <summary>
        /// True when either the point load message or the CG error message holds the
        /// invalid-location text, compared exactly.
        /// </summary>
        public bool IsInvalid()
        {
            return PointLoadMessage.Value.Equals("Invalid CG Location") ||
                ErrCGMessage.Equals("Invalid CG Location");
        }

        /// <summary>
        /// With no top frame the message is cleared and hidden whatever msg says. Otherwise msg is
        /// shown in red when non-empty and hidden when empty, leaving the colour as it was. Because
        /// its Length is read, msg must not be null when a top frame is set.
        /// </summary>
        private void SetPointLoadMessage(string msg)
        {
            if (FrameTop == FrameCtrlType.Frame_None)
            {
                PointLoadMessage.Value = string.Empty;
                PointLoadMessage.Enabled = false;
            }
            else
            {
                PointLoadMessage.Value = msg;
                if (msg.Length > 0)
                {
                    PointLoadMessage.Color = ColorUtility.Instance.GetDrawingColor("RedColor");
                    PointLoadMessage.Enabled = true;
                }
                else
                {
                    PointLoadMessage.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Checks a V25 hang against two pivot points. It places both pivots in rotated coordinates
        /// and reports an invalid CG if CGXYaxisX1 lies outside them. Otherwise it derives the
        /// tipping angle Amin and the push force Ft from the nearer pivot. H divides the moment for
        /// Ft and Yg is the CG height used for Amin. bPushForce is only ever set to true.
        /// </summary>
        private void CheckPushForceV25(float H, float Yg)
        {
            float spaceToX1 = Data.V25Pos_PivotPointX;
            float legDistance = Data.V25_DistLegsX12;
            // Patterns 6 and 8 move both the pivot and the leg spacing with ExtBarPos; patterns 7
            // and 9 move only the leg spacing.
            bool spkrFacingDn12 = RiggingBot == Rigging.RigNSB251C_Ptn6 || RiggingBot == Rigging.RigNSB251C_Ptn8;
            bool spkrFacingDn13 = RiggingBot == Rigging.RigNSB251C_Ptn7 || RiggingBot == Rigging.RigNSB251C_Ptn9;
            if (spkrFacingDn12)
            {
                // Each extension bar position past the first subtracts 2.5 / 39.371998. Example:
                // ExtBarPos 3 gives 0.4206 - 5 / 39.371998 ≈ 0.2936.
                spaceToX1 = 0.4206f - (ExtBarPos - 1) * 2.5f / 39.371998f;
                legDistance = (Data.V25_DistLegsX1 - (ExtBarPos - 1) * 2.5f) / 39.371998f;
            }
            else if (spkrFacingDn13)
            {
                legDistance = (Data.V25_DistLegsX1 - (ExtBarPos - 1) * 2.5f) / 39.371998f;
            }
            // top front coordinates of box
            float xboxTFront = ArrayMdl.FirstBox.XBotOfBox;
            float airGap = 0.076f;
            //frame without equator height (estetic reasons) ptn; NO EXT. BAR!!!
            float xp = spaceToX1;
            float yp = Data.V25_PivotPointY;
            // With a negative array angle the pivot is raised by the leg spacing times the tangent
            // of the angle. ArrayMdl.Angle is multiplied by DegToRad before Math.Tan.
            if (ArrayMdl.Angle < 0)
            {//condition to pipteeth.
                yp += (float)(legDistance * Math.Tan(-ArrayMdl.Angle * DegToRad));
            }
            // The pivot offset is rotated by ApaCos and ApaSin onto the box reference and half the
            // air gap is added, giving the upper X limit.
            float xrotbot2 = xboxTFront + xp * this.ApaCos + yp * this.ApaSin + airGap / 2;
            // The other pivot lies legDistance back. Its height is recomputed from the base value
            // and raised only for positive angles, and patterns 6 and 8 replace its X with
            // V25Neg_PivotPointX. Half the air gap is subtracted, giving the lower X limit.
            xp = xp - legDistance;
            yp = Data.V25_PivotPointY;
            if (ArrayMdl.Angle > 0)
            {
                yp += (float)(legDistance * Math.Tan(ArrayMdl.Angle * DegToRad));
            }
            if (spkrFacingDn12)
            {
                xp = Data.V25Neg_PivotPointX;
            }
            //pivot point coord[xr+yr], internal bar, no ext.bar
            float xrotbot1 = xboxTFront + xp * this.ApaCos + yp * this.ApaSin - airGap / 2;
            // The CG must lie between the two pivots, ends included.
            if ((CGXYaxisX1 < xrotbot1) || (CGXYaxisX1 > xrotbot2))
            {
                SetCGErrorMsg("Invalid CG Location");
            }
            else
            {
                float lCG = CGXYaxisX1 - xrotbot1;
                float hCG = xrotbot2 - CGXYaxisX1;
                // minDist is the distance from the CG to the nearer pivot.
                float minDist = lCG;
                if (lCG > hCG) { minDist = hCG; }
                // Angle at which the CG would pass over that pivot, from the height Yg - yp above
                // the second pivot, converted back from radians by dividing by DegToRad.
                Amin = (float)(Math.Atan(minDist / (Yg - yp))
                    / DegToRad);
                // Moment balance over H. Example: minDist 0.05, TotalWeight 500 and H 1 give Ft =
                // 25.
                Ft = minDist * TotalWeight / H;
                // With bPushNew both the angle test and the force test must pass; otherwise either
                // one sets bPushForce. A failing check leaves bPushForce as it was.
                if (bPushNew)
                {
                    if (Amin < 16f && Ft < Data.Fpush)
                    {
                        bPushForce = true;
                    }
                }
                else
                {
                    if (Amin < 16f)
                    {
                        bPushForce = true;
                    }
                    if (Ft < Data.Fpush)
                    {
                        bPushForce = true;
                    }
                }
            }
        }
    }
}
