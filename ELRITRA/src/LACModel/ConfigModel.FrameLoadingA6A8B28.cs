/*
 * Runs the frame-load safety checks for A6, A8 and B28 arrays, each lowering the shared
 * DesignFactor field to the smallest limit-to-load ratio it finds and setting
 * MessageReporter.ErrMessage when that ratio falls below 4. The A6 and A8 checks first find the
 * array's weighted centre of gravity along X, choose rigging limits from RiggingTop and
 * RiggingBot, and split the load between the top rigging points. They then repeat the split for
 * each box, counting only the boxes hanging at and below it. When bOutFile is true they append a
 * summary and a tab-separated per-box table to FileName through the shared sw writer, opening it
 * in append mode whenever sw or its BaseStream is null. The B28 check compares plain hanging
 * weights against its limits and writes no file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;


using LACUtilities;
using ELRITRA;





namespace LACModel
{
    /// <summary>
    /// Contains the CONFIG model, Rigging, and forces check algorithm.
    /// </summary>
    public partial class ConfigModel : BaseVM
    {
        /// <summary>
        /// A check for Type A6 Array
        /// </summary>

        private void CheckFrameLoadingA6()
        {
            // An empty array has no first box to read an angle or type from, so the method returns
            // before reading one, leaving DesignFactor and the messages as they were.
            if (ArrayMdl.NumBoxes == 0) return;

            float totalWt = RiggingArrayModel.ArrayWt(ArrayMdl, Data) + FrameWeight;        //array weight
            float cgx = 0f;
            float weight = 0f;
            // ActualPointingAngle goes straight into Math.Cos and Math.Tan below, and those take
            // radians.
            float tilt = ArrayMdl.FirstBox.ActualPointingAngle;
            float distB15 = 0.0f;       // inches, frame point spacing
            float dfA6 = 0f;		    // inches, distance from rigging pt to first point
            float c59 = 0f;
            float h59 = 0f;
            float Rx1 = 0f;
            float Ry1 = 0f;
            float RearFrmLoad = 0f;
            float FrontFrmLoad = 0f;


            float import2 = 0.0f; 		// Pullback force
            float import4 = 0.0f; 		// Pullback force
            float designFactorFrontA6 = 0.0f;
            float designFactorRearA6 = 0.0f;

            BoxTypes tmpTopBox = ArrayMdl.FirstBox.Type;
            distB15 = Data.BoxHingeSpacingA6;

            // Limits come from the top rigging: the dual and single front points both use A6_SB_B
            // for front and rear, and only the dual point doubles the hinge spacing. Any other
            // RiggingTop value leaves FrontLimit and RearLimit holding whatever they held before
            // this call.
            if (RiggingTop == Rigging.F_dual_point)
            {
                FrontLimit = Data.A6_SB_B;
                RearLimit = FrontLimit;
                distB15 = distB15 * 2;
            }
            else if (RiggingTop == Rigging.F_single_point)
            {
                FrontLimit = Data.A6_SB_B;
                RearLimit = FrontLimit;

            }
            else if (RiggingTop == Rigging.Mid_Fill_double_point)
            {
                FrontLimit = Data.A6_MF;
                RearLimit = Data.A6_MF;

                // With a mid-fill top and a single-point bottom, the rear limit becomes the bottom
                // bar's A6_SB_B while the front keeps A6_MF.
                if (RiggingBot == Rigging.F_single_point)
                {
                    RearLimit = Data.A6_SB_B;
                }

            }

            // Despite the names, weight sums each box's XGravityX times its weight (the moment)
            // and cgx sums the weights; the division below turns them into the CG. Example: boxes
            // of 100 at x=2 and 300 at x=6 give 200+1800=2000 over 400, so the CG is at x=5.
            for (int index = 0; (index < ArrayMdl.NumBoxes); index++)
            {
                weight = weight + ArrayMdl.Speakers[index].XGravityX * RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[index],Data);
                cgx = cgx + RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[index],Data);
            }




            if (RiggingBot != Rigging.None)    // adjust xgravity CG for bottom half rigging
            {
                // The bottom frame counts as one more point mass at BottomFrameCGX, in both the
                // moment sum and the total weight.
                weight = weight + BottomFrameCGX * BottomFrameWeight;
                cgx = cgx + BottomFrameWeight;
            }

            // This is float division, so if every box weighs zero and there is no bottom frame,
            // cgx is zero and the result is NaN or infinity rather than an exception.
            weight = weight / cgx;  // calculate CGX total



            // bPBLoadError is reset on every call; nothing in this method sets it back to true.
            bPBLoadError = false;
            tmpTopBox = ArrayMdl.FirstBox.Type;

            // dfA6 * (1 + h59 * h59), used in the formulas below, equals distB15 / cos(tilt),
            // because 1 + tan² = 1 / cos². At tilt 0 with a spacing of 10, dfA6 is 10 and h59 is
            // 0.
            dfA6 = (float)(distB15 * Math.Cos(tilt));   // distance from rigging pt to top box bottom buttons
            h59 = (float)Math.Tan(tilt);
            float FrontRiggingLoad = 0f;
            // The moment arms are negated X positions: import4 for the CG, import5 for the front
            // rig point and import6 for the rear one. The single-point bottom split below uses
            // them as lever arms.
            import4 = -weight;
            float import5 = -FrontRigPointaxisX1;
            float import6 = -RearRigPointaxisX1;

            // arrayloadwpb is TotalWeight minus the top frame weight that GetFrameWeight gives for
            // this rigging and top box type. The moment formulas below use this net load, while
            // the lever split uses the full TotalWeight.
            float frameweight = GetFrameWeight(RiggingTop, ArrayMdl.FirstBox.Type); ;
            float arrayloadpb = TotalWeight;
            float arrayloadwpb = arrayloadpb - frameweight;
            string boxterm = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            float Sx = 0f;

            // Three cases follow: rigs with DualORQuadPoint set, a lone front single point, and
            // every other top rigging.
            if (DualORQuadPoint == true)
            {


                // A single point on the bottom makes this a two-support lever problem, solved
                // directly from the CG and the X positions of the two rig points.
                if (RiggingBot == Rigging.F_single_point)
                {
                    float bottomloadlimit; // the load limit for the single point SB2
                    bottomloadlimit = Data.A6_SB_B;
                    if (RiggingTop == Rigging.F_single_point)
                    {
                        // Both branches compute TotalWeight * (FrontRigPointaxisX1 - CG) /
                        // (FrontRigPointaxisX1 - RearRigPointaxisX1); the else form only uses the
                        // negated values. Example: a load of 900, front point at 10, rear at -20
                        // and CG at 0 give 900 * 10 / 30 = 300, leaving 600 for RearFrmLoad.
                        import4 = FrontRigPointaxisX1 - weight;
                        import6 = FrontRigPointaxisX1 - RearRigPointaxisX1;
                        FrontRiggingLoad = arrayloadpb * import4 / import6;
                    }
                    else
                    {
                        FrontRiggingLoad = arrayloadpb * (import4 - import5) / (import6 - import5);
                    }
                    RearFrmLoad = arrayloadpb - FrontRiggingLoad;
                    // FrontRiggingLoad outlives this branch: the per-box loop subtracts it when
                    // the bottom is a single point. It stays 0 whenever this branch does not run.
                    FrontFrmLoad = FrontRiggingLoad;
                    designFactorRearA6 = bottomloadlimit / FrontFrmLoad;

                    // For a B15R last box, Sx is FrontFrmLoad times the sine of that box's angle.
                    // Above 176 it sets the pull-back message, which the later frame-load message
                    // can overwrite.
                    if (ArrayMdl.LastBox.Type == BoxTypes.B15R)
                    {
                        Sx = (float)(FrontFrmLoad * Math.Sin(ArrayMdl.LastBox.ActualPointingAngle));

                        if (Sx > 176f) MessageReporter.ErrMessage = "Pull Back Load exceeds Load Limit for B15!";

                    }

                }
                else
                {
                    // Moment balance about the rigging point: c59 = -CG * net load * cos(tilt) /
                    // spacing, import2 is its horizontal partner, and Ry1 is the rest of the
                    // vertical load. Example: CG at -5, net load 800, spacing 10, tilt 0 give c59
                    // = 400 and import2 = 0, so both resultant loads are 400.
                    c59 = import4 * arrayloadwpb / (dfA6 * (1 + h59 * h59));     //F9 in Excel Frame_Load_P4_V2
                    import2 = -c59 * h59; 		//F8 in Excel, value at rigging points
                    Ry1 = arrayloadwpb - c59;
                    Rx1 = -import2;											//F7 in Excel
                    // Each frame load is the magnitude of a two-component force, so FrontFrmLoad
                    // reduces to |c59| / cos(tilt).
                    RearFrmLoad = (float)Math.Sqrt(Rx1 * Rx1 + Ry1 * Ry1);  //sqrt(L103^2+L104^2) in Excel
                    FrontFrmLoad = (float)Math.Sqrt(import2 * import2 + c59 * c59);								//sqrt(L101^2+L102^2)
                }

                // Limits and loads pair crosswise: FrontLimit divides RearFrmLoad, which the
                // report prints as the front load, and RearLimit divides FrontFrmLoad. This method
                // only ever lowers DesignFactor, so it ends as the smallest ratio seen, including
                // the value it held on entry.
                designFactorFrontA6 = FrontLimit / RearFrmLoad;
                if (DesignFactor > designFactorFrontA6) DesignFactor = designFactorFrontA6;
                designFactorRearA6 = RearLimit / FrontFrmLoad;
                if (DesignFactor > designFactorRearA6) DesignFactor = designFactorRearA6;

                if (bOutFile == true)
                {
                    // A closed StreamWriter reports a null BaseStream, so this reopens FileName
                    // for appending after an earlier Close as well as on first use.
                    if (sw == null || sw.BaseStream == null)
                    {
                        sw = new StreamWriter(FileName, true);
                    }
                    sw.WriteLine("Top Box: \t" + tmpTopBox.ToString());
                    sw.WriteLine("Bottom Box: \t" + ArrayMdl.BoxAtEnd.Type.ToString());
                    sw.WriteLine("Top Frame: \t" + RiggingTop.ToString());
                    sw.WriteLine("Bottom Frame: \t" + RiggingBot.ToString());
                    sw.WriteLine("");
                    sw.WriteLine("Frame Front Limit: \t" + FrontLimit.ToString("0.#"));
                    sw.WriteLine("Frame Front Load:  \t" + RearFrmLoad.ToString("0.#"));
                    sw.WriteLine("Design Factor:    \t" + designFactorFrontA6.ToString("0.#"));
                    sw.WriteLine("Frame Rear Limit: \t" + RearLimit.ToString("0.#"));
                    sw.WriteLine("Frame Rear Load:  \t" + FrontFrmLoad.ToString("0.#"));
                    sw.WriteLine("Design Factor:    \t" + designFactorRearA6.ToString("F02"));
                    sw.WriteLine("");

                    if (ArrayMdl.LastBox.Type == BoxTypes.B15R)
                    {
                        sw.WriteLine("Sx: \t" + Sx.ToString("0.#"));
                    }

                    // The header step below reopens the writer, because BaseStream is null after
                    // this Close.
                    sw.Close();
                }
            }
            else if ((RiggingTop == Rigging.F_single_point))
            {
                // Without dual or quad points, the single front point carries the whole box weight
                // from ArrayWt, with no frame or bottom weight added. Example: a limit of 4000
                // over a weight of 800 gives 5.
                designFactorRearA6 = FrontLimit / RiggingArrayModel.ArrayWt(ArrayMdl, Data);
                if (DesignFactor > designFactorRearA6) DesignFactor = designFactorRearA6;

                if (bOutFile == true)
                {
                    if (sw == null || sw.BaseStream == null)
                    {
                        sw = new StreamWriter(FileName, true);
                    }
                    sw.WriteLine("SB Load Limit: \t" + FrontLimit.ToString());
                    sw.WriteLine("Yotal Box Weight: \t" + RiggingArrayModel.ArrayWt(ArrayMdl,Data).ToString());
                    sw.WriteLine("Design Factor:    \t" + designFactorRearA6.ToString("0.#"));
                    sw.WriteLine("");
                }

            }
            else    // for F_SB1,F_AF,F_HF,S_SB1, and S_AF
            {
                // This is the same moment balance as the dual case, but it takes the arm from
                // CGXaxisBoxes instead of the CG computed above.
                import5 = -CGXaxisBoxes;
                c59 = import5 * arrayloadwpb / (dfA6 * (1 + h59 * h59));
                import2 = -c59 * h59;
                Ry1 = arrayloadwpb - c59;
                Rx1 = -import2;
                RearFrmLoad = (float)Math.Sqrt(Rx1 * Rx1 + Ry1 * Ry1);
                FrontFrmLoad = (float)Math.Sqrt(import2 * import2 + c59 * c59);

                designFactorFrontA6 = FrontLimit / RearFrmLoad;
                if (DesignFactor > designFactorFrontA6) DesignFactor = designFactorFrontA6;
                designFactorRearA6 = RearLimit / FrontFrmLoad;
                if (DesignFactor > designFactorRearA6) DesignFactor = designFactorRearA6;


                if (bOutFile == true)
                {
                    if (sw == null || sw.BaseStream == null)
                    {
                        sw = new StreamWriter(FileName, true);
                    }
                    sw.WriteLine("Top Box: \t" + tmpTopBox.ToString());
                    sw.WriteLine("Bottom Box: \t" + ArrayMdl.BoxAtEnd.Type.ToString());
                    sw.WriteLine("Top Frame: \t" + RiggingTop.ToString());
                    sw.WriteLine("Bottom Frame: \t" + RiggingBot.ToString());
                    sw.WriteLine("");
                    sw.WriteLine("Frame Front Limit: \t" + FrontLimit.ToString("0.#"));
                    sw.WriteLine("Frame Front Load:  \t" + RearFrmLoad.ToString("0.#"));
                    sw.WriteLine("Design Factor:     \t" + designFactorFrontA6.ToString("0.#"));
                    sw.WriteLine("Frame Rear Limit: \t" + RearLimit.ToString("0.#"));
                    sw.WriteLine("Frame Rear Load:  \t" + FrontFrmLoad.ToString("0.#"));
                    sw.WriteLine("Design Factor:    \t" + designFactorRearA6.ToString("F02"));
                    sw.WriteLine("");


                }
            }

            // When the overall check fails, the per-box pass is skipped unless a report is being
            // written, so the table still lists every box.
            if (DesignFactor < 4)
            {
                MessageReporter.ErrMessage = "Array Frame Load Exceeds Load Limit!";
                if (bOutFile == false) return;
            }

            if (bOutFile == true)
            {
                if (sw == null || sw.BaseStream == null)
                {
                    sw = new StreamWriter(FileName, true);
                }
                // Column mapping for the rows: Ox is the box's top X, Gx the hanging CG, OGx and
                // OCx the import4 and import6 arms, OA the spacing, OAx dfA6, tan h59, W the
                // hanging weight, Ry c59, Rx import2, Fy Ry1 and Fx Rx1.
                sw.WriteLine("Box # \tBox Type \tFront Load \tFront Limit \tDesignFactor \tRear Load \tRear Limit \tDesignFactor \tOx \tGx \tOGx \tOCx \tOA \tOAx \ttan \tW \tRy \tRx \tFy \tFx");

            }
            /// now calculate for all the boxes in the array
            distB15 = Data.BoxHingeSpacingA6;
            // For single and dual point cases, the distances are the same for both the top box the bottom box hinges 
            if (RiggingTop == Rigging.F_dual_point)
            {
                // distB15 was already doubled once for the summary and has just been reset to the
                // single spacing, so the dual point is doubled only once here.
                distB15 = distB15 * 2f;
            }

            // Each box's frame carries itself and every box below it, so the inner sums start at
            // index and run to the end. Example: three boxes of 100 give hanging weights of 300,
            // 200 and 100 for boxes 1, 2 and 3.
            for (int index = 0; (index < ArrayMdl.NumBoxes); index++)
            {
                BoxTypes tmpBox = ArrayMdl.Speakers[index].Type;
                FrontLimit = 0.0f;
                RearLimit = 0.0f;
                // Any box that is not an A6 is checked against the B15 frame limits.
                if (tmpBox == BoxTypes.A6)
                {
                    FrontLimit = Data.FrameA6Fr_lim;
                    RearLimit = Data.FrameA6Rr_lim;
                }
                else
                {
                    FrontLimit = Data.FrameB15Fr_lim;
                    RearLimit = Data.FrameB15Rr_lim;
                }
                totalWt = 0.0f;
                weight = 0.0f;
                for (int hangingIndex = index; (hangingIndex < ArrayMdl.NumBoxes); hangingIndex++)
                {
                    weight = weight + ArrayMdl.Speakers[hangingIndex].XGravityX * RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[hangingIndex],Data);
                    totalWt = totalWt + RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[hangingIndex],Data);
                }
                if (RiggingBot != Rigging.None)    // adjust xgravity CG for bottom half rigging
                {
                    // The bottom frame's moment goes into the CG numerator, and its weight is
                    // added to totalWt, as at line 94.
                    weight = weight + BottomFrameCGX * BottomFrameWeight;
                    totalWt = totalWt + BottomFrameWeight;
                }
                weight = weight / totalWt;  // calculate CG total
                // Each box uses its own pointing angle, so dfA6 and h59 change down the array
                // while distB15 stays fixed.
                tilt = ArrayMdl.Speakers[index].ActualPointingAngle;
                dfA6 = (float)(distB15 * Math.Cos(tilt));
                h59 = (float)Math.Tan(tilt);
                float topofbox1 = ArrayMdl.Speakers[index].XTopOfBox;

                // Here the arms are measured from the box's own XTopOfBox, not from zero as in the
                // summary.
                import4 = topofbox1 - weight;
                import6 = topofbox1 - RearRigPointaxisX1;
                arrayloadwpb = totalWt;

                if (RiggingBot == Rigging.F_single_point)
                {
                    // With a single-point bottom, the moment of FrontRiggingLoad on the rear rig
                    // point arm is subtracted, and that load is also taken out of Ry1. When the
                    // lever split did not run, FrontRiggingLoad is 0 and this matches the other
                    // branch.
                    c59 = (import4 * totalWt - import6 * FrontRiggingLoad) / (dfA6 * (1 + h59 * h59));
                    import2 = -c59 * h59;
                    Ry1 = totalWt - c59 - FrontRiggingLoad;
                    Rx1 = -import2;											//F7 in Excel
                    RearFrmLoad = (float)Math.Sqrt(Rx1 * Rx1 + Ry1 * Ry1);
                    FrontFrmLoad = (float)Math.Sqrt(import2 * import2 + c59 * c59);
                }
                else
                {
                    c59 = import4 * arrayloadwpb / (dfA6 * (1 + h59 * h59));     //F9 in Excel Frame_Load_P4_V2
                    import2 = 0 - c59 * h59; 		//F8 in Excel, value at rigging points
                    Ry1 = arrayloadwpb - c59;
                    Rx1 = -import2;											//F7 in Excel
                    RearFrmLoad = (float)Math.Sqrt(Rx1 * Rx1 + Ry1 * Ry1);  //sqrt(L103^2+L104^2) in Excel
                    FrontFrmLoad = (float)Math.Sqrt(import2 * import2 + c59 * c59);								//sqrt(L101^2+L102^2)
                }
                // These per-box factors use the box frame limits chosen above, with the same
                // crosswise pairing as the summary.
                designFactorFrontA6 = FrontLimit / RearFrmLoad;
                designFactorRearA6 = RearLimit / FrontFrmLoad;


                if (bOutFile == true)
                {

                    // The header step opens sw whenever bOutFile is true, so rows are written
                    // straight to it, in that header's column order.
                    sw.WriteLine((index + 1).ToString() + "\t"
                        + tmpBox.ToString() + "\t"
                        + RearFrmLoad.ToString("0.#") + "\t"
                        + FrontLimit.ToString("0.#") + "\t"
                        + designFactorFrontA6.ToString("F02") + "\t"
                        + FrontFrmLoad.ToString("0.#") + "\t"
                        + RearLimit.ToString("0.#") + "\t"
                        + designFactorRearA6.ToString("F02") + "\t"
                        + topofbox1.ToString("0.###") + "\t"
                        + weight.ToString("0.###") + "\t"
                        + import4.ToString("0.###") + "\t"
                        + import6.ToString("0.###") + "\t"
                        + distB15.ToString("0.###") + "\t"
                        + dfA6.ToString("0.###") + "\t"
                        + h59.ToString("0.###") + "\t"
                        + totalWt.ToString("0.###") + "\t"
                        + c59.ToString("0.###") + "\t"
                        + import2.ToString("0.###") + "\t"
                        + Ry1.ToString("0.###") + "\t"
                        + Rx1.ToString("0.###"));

                }

                if (DesignFactor > designFactorFrontA6) DesignFactor = designFactorFrontA6;
                if (DesignFactor > designFactorRearA6) DesignFactor = designFactorRearA6;

                // The 4:1 message is set only when no earlier message exists and this box's own
                // factor is below 4; a low DesignFactor carried from an earlier box or check does
                // not set it alone.
                if ((MessageReporter.ErrMessage.Length == 0) && (DesignFactor < 4))
                {
                    if (designFactorFrontA6 < 4) MessageReporter.ErrMessage = "Array weight/configuration exceeds load limit conditions for 4:1 Safety Factor.";
                    if (designFactorRearA6 < 4) MessageReporter.ErrMessage = "Array weight/configuration exceeds load limit conditions for 4:1 Safety Factor.";

                }
            }
            if (bOutFile == true)
            {
                // Unlike the A8 check, this check leaves bOutFile true after closing.
                sw.Close();
            }

        }


        /// <summary>
        ///  Check for Type_A8 Arrays
        /// </summary>

        private void CheckFrameLoadingA8()
        {

            // Same empty-array exit as the A6 check.
            if (ArrayMdl.NumBoxes == 0) return;

            float totalWt = RiggingArrayModel.ArrayWt(ArrayMdl, Data) + FrameWeight;        //array weight
            float cgx = 0f;
            float weight = 0f;
            float tilt = ArrayMdl.FirstBox.ActualPointingAngle;
            float distB18 = 0.0f;       // inches, frame point spacing
            float dfA8 = 0f;		    // inches, distance from rigging pt to first point
            float c59 = 0f;
            float h59 = 0f;
            float Rx1 = 0f;
            float Ry1 = 0f;
            float RearFrmLoad = 0f;
            float FrontFrmLoad = 0f;

            float designFactorFrontA8 = 0.0f;
            float designFactorRearA8 = 0.0f;

            // These are the same moment and weight sums as in the A6 check; cgx keeps the summed
            // weight, and a later branch uses it again as a load.
            for (int index = 0; (index < ArrayMdl.NumBoxes); index++)
            {
                weight = weight + ArrayMdl.Speakers[index].XGravityX * RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[index],Data);
                cgx = cgx + RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[index],Data);
            }

            if (RiggingBot != Rigging.None)    // adjust xgravity CG for bottom half rigging
            {
                weight = weight + BottomFrameCGX * BottomFrameWeight;
                cgx = cgx + BottomFrameWeight;
            }

            weight = weight / cgx;  // calculate CGX total

            // Check Frame Load for SB-2 array
            float import2 = 0.0f; 		// Pullback force
            float import4 = 0.0f; 		// Pullback force

            bPBLoadError = false;
            BoxTypes tmpTopBox = ArrayMdl.FirstBox.Type;
            distB18 = Data.BoxHingeSpacingA8;

            // S_dual_point and S_single_point use A8_SB_B, and only the dual one doubles the
            // spacing; M_single_point uses A8_MF, and either AF point uses A8_AF. Any other value
            // leaves the limits as they were.
            if (RiggingTop == Rigging.S_dual_point)
            {
                FrontLimit = Data.A8_SB_B;
                RearLimit = FrontLimit;
                distB18 *= 2;
            }
            else if (RiggingTop == Rigging.S_single_point)
            {
                FrontLimit = Data.A8_SB_B;
                RearLimit = FrontLimit;

            }
            else if (RiggingTop == Rigging.M_single_point)
            {
                FrontLimit = Data.A8_MF;
                RearLimit = FrontLimit;
            }
            else if ((RiggingTop == Rigging.S_AF_point) || RiggingTop == Rigging.F_AF_point)
            {
                FrontLimit = Data.A8_AF;
                RearLimit = FrontLimit;
            }

            // A single-point bottom sets the rear limit to A8_SB_B, whatever the top rigging is.
            if (RiggingBot == Rigging.S_single_point)
            {
                RearLimit = Data.A8_SB_B;
            }

            dfA8 = (float)(distB18 * Math.Cos(tilt));   // distance from rigging pt to top box bottom buttons
            h59 = (float)Math.Tan(tilt);
            float FrontRiggingLoad = 0f;
            import4 = -weight;
            float import5 = -FrontRigPointaxisX1;
            float import6 = -RearRigPointaxisX1;

            float frameweight = GetFrameWeight(RiggingTop, ArrayMdl.FirstBox.Type); ;
            float arrayloadpb = TotalWeight;
            float arrayloadwpb = arrayloadpb - frameweight;
            string boxterm = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // This is the enum name with underscores turned into hyphens, so M_single_point reads
            // as M-single-point in the message.
            string rigName = System.Enum.GetName(typeof(Rigging), RiggingTop).Replace("_", "-"); ;

            // Msg to User if the top half rigging is MF-2 and the given load is greater then the set load for the MF-2 
            if (RiggingTop == Rigging.M_single_point && Data.A8_MF_SH / RiggingArrayModel.ArrayWt(ArrayMdl,Data) < 1.0f)
            {
                // The ratio is below 1 exactly when ArrayWt exceeds A8_MF_SH. This sets
                // ErrMessageSH, not MessageReporter.ErrMessage, and leaves DesignFactor unchanged.
                ErrMessageSH = "The number of cabinets exceeds the maximum limit for the " + rigName ;
            }


            if (DualORQuadPoint == true)
            {
                if (RiggingBot == Rigging.S_single_point)
                {
                    // PB Flown Load 
                    
                    float bottomloadlimit; // the load limit for the single point SB2
                    bottomloadlimit = Data.A8_SB_B;

                    if (RiggingTop == Rigging.S_single_point)
                    {
                        import4 = FrontRigPointaxisX1 - weight;
                        import6 = FrontRigPointaxisX1 - RearRigPointaxisX1;
                        // This is the same lever split as the A6 check; both forms reduce to
                        // TotalWeight * (front X - CG) / (front X - rear X).
                        FrontRiggingLoad = arrayloadpb * import4 / import6;
                    }
                    else
                    {
                        FrontRiggingLoad = arrayloadpb * (import4 - import5) / (import6 - import5);
                    }
                    RearFrmLoad = arrayloadpb - FrontRiggingLoad;
                    FrontFrmLoad = FrontRiggingLoad;
                    designFactorRearA8 = bottomloadlimit / FrontFrmLoad;

                }
                else if (RiggingTop == Rigging.S_single_point)
                {
                    // A single top point with no single-point bottom puts the whole cgx weight
                    // (the boxes plus any bottom frame) on both frame loads.
                    FrontFrmLoad = cgx;
                    RearFrmLoad = cgx;
                }
                else // no extra standard or advanced flying bars
                {
                    c59 = import4 * arrayloadwpb / (dfA8 * (1 + h59 * h59));     //F9 in Excel Frame_Load_P4_V2
                    import2 = -c59 * h59; 		//F8 in Excel, value at rigging points
                    // Here Ry1 subtracts c59 from cgx, the summed box and bottom frame weight,
                    // while c59 itself scales the net load (TotalWeight minus the top frame).
                    Ry1 = cgx - c59;
                    Rx1 = -import2;											//F7 in Excel
                    RearFrmLoad = (float)Math.Sqrt(Rx1 * Rx1 + Ry1 * Ry1);  //sqrt(L103^2+L104^2) in Excel
                    FrontFrmLoad = (float)Math.Sqrt(import2 * import2 + c59 * c59);								//sqrt(L101^2+L102^2)
                }

                designFactorFrontA8 = FrontLimit / RearFrmLoad;
                if (DesignFactor > designFactorFrontA8) DesignFactor = designFactorFrontA8;
                designFactorRearA8 = RearLimit / FrontFrmLoad;
                if (DesignFactor > designFactorRearA8) DesignFactor = designFactorRearA8;

                if (bOutFile == true)
                {

                    if ((sw == null) || (sw.BaseStream == null))
                    {
                        sw = new StreamWriter(FileName, true);
                    }

                    sw.WriteLine("Top Box: \t" + tmpTopBox.ToString());
                    sw.WriteLine("Bottom Box: \t" + ArrayMdl.BoxAtEnd.Type.ToString());
                    sw.WriteLine("Top Frame: \t" + RiggingTop.ToString());
                    sw.WriteLine("Bottom Frame: \t" + RiggingBot.ToString());
                    sw.WriteLine("");
                    sw.WriteLine("Frame Front Limit: \t" + FrontLimit.ToString("0.#"));
                    sw.WriteLine("Frame Front Load: \t" + RearFrmLoad.ToString("0.#"));
                    sw.WriteLine("Design Factor:    \t" + designFactorFrontA8.ToString("0.#"));
                    sw.WriteLine("Frame Rear Limit: \t" + RearLimit.ToString("0.#"));
                    sw.WriteLine("Frame Rear Load:  \t" + FrontFrmLoad.ToString("0.#"));
                    sw.WriteLine("Design Factor:    \t" + designFactorRearA8.ToString("F02"));
                    sw.WriteLine("");
                }
            }
            else if ((RiggingTop == Rigging.S_single_point))
            {
                // Same whole-weight check as the A6 single front point: the limit over ArrayWt
                // alone.
                designFactorRearA8 = FrontLimit / RiggingArrayModel.ArrayWt(ArrayMdl, Data);
                if (DesignFactor > designFactorRearA8) DesignFactor = designFactorRearA8;

                if (bOutFile == true)
                {
                    if ((sw == null) || (sw.BaseStream == null))
                    {
                        sw = new StreamWriter(FileName, true);
                    }

                    sw.WriteLine("SB Load Limit: \t" + FrontLimit.ToString());
                    sw.WriteLine("Yotal Box Weight: \t" + RiggingArrayModel.ArrayWt(ArrayMdl,Data).ToString());
                    sw.WriteLine("Design Factor:    \t" + designFactorRearA8.ToString("0.#"));
                    sw.WriteLine("");
                }

            }
            else    // for M_SB1,S_AF,S_HF,S_SB1, and S_AF
            {
                // Moment balance as in the A6 fallback, with the arm taken from CGXaxisBoxes.
                import5 = -CGXaxisBoxes;
                c59 = import5 * arrayloadwpb / (dfA8 * (1 + h59 * h59));
                import2 = -c59 * h59;
                Ry1 = arrayloadwpb - c59;
                Rx1 = -import2;
                RearFrmLoad = (float)Math.Sqrt(Rx1 * Rx1 + Ry1 * Ry1);
                FrontFrmLoad = (float)Math.Sqrt(import2 * import2 + c59 * c59);

                designFactorFrontA8 = FrontLimit / RearFrmLoad;
                if (DesignFactor > designFactorFrontA8) DesignFactor = designFactorFrontA8;
                designFactorRearA8 = RearLimit / FrontFrmLoad;
                if (DesignFactor > designFactorRearA8) DesignFactor = designFactorRearA8;

                if (bOutFile == true)
                {
                    if ((sw == null) || (sw.BaseStream == null))
                    {
                        sw = new StreamWriter(FileName, true);
                    }
                    sw.WriteLine("Top Box: \t" + tmpTopBox.ToString());
                    sw.WriteLine("Bottom Box: \t" + ArrayMdl.BoxAtEnd.Type.ToString());
                    sw.WriteLine("Top Frame: \t" + RiggingTop.ToString());
                    sw.WriteLine("Bottom Frame: \t" + RiggingBot.ToString());
                    sw.WriteLine("");
                    sw.WriteLine("Frame Front Limit: \t" + FrontLimit.ToString("0.#"));
                    sw.WriteLine("Frame Front Load:  \t" + RearFrmLoad.ToString("0.#"));
                    sw.WriteLine("Design Factor:     \t" + designFactorFrontA8.ToString("0.#"));
                    sw.WriteLine("Frame Rear Limit: \t" + RearLimit.ToString("0.#"));
                    sw.WriteLine("Frame Rear Load:  \t" + FrontFrmLoad.ToString("0.#"));
                    sw.WriteLine("Design Factor:    \t" + designFactorRearA8.ToString("F02"));
                    sw.WriteLine("");
                }
            }
            // As in the A6 check, a failed overall check skips the per-box pass only when no
            // report is being written.
            if (DesignFactor < 4)
            {
                MessageReporter.ErrMessage = "Array Frame Load Exceeds Load Limit!";
                if (bOutFile == false) return;
            }

            if (bOutFile == true)
            {
                if ((sw == null) || (sw.BaseStream == null))
                {
                    sw = new StreamWriter(FileName, true);
                }
                sw.WriteLine("Box # \tBox Type \tFront Load \tFront Limit \tDesignFactor \tRear Load \tRear Limit \tDesignFactor \tOx \tGx \tOGx \tOCx \tOA \tOAx \ttan \tW \tRy \tRx \tFy \tFx");

            }
            /// now calculate for all the boxes in the array
            for (int index = 0; index < ArrayMdl.NumBoxes; index++)
            {
                BoxTypes tmpBox = ArrayMdl.Speakers[index].Type;
                FrontLimit = 0.0f;
                RearLimit = 0.0f;

                // Boxes that are not A8 use the B18 centre limit for the front and the B18
                // front/rear limit for the rear.
                if (tmpBox == BoxTypes.A8)
                {
                    FrontLimit = Data.FrameA8Fr_lim;
                    RearLimit = Data.FrameA8Rr_lim;
                }
                else
                {
                    FrontLimit = Data.FrameB18Cntr_lim;
                    RearLimit = Data.FrameB18FrRr_lim;
                }

                totalWt = 0.0f;
                weight = 0.0f;

                for (int hangingIndex = index; (hangingIndex < ArrayMdl.NumBoxes); hangingIndex++)
                {
                    weight = weight + ArrayMdl.Speakers[hangingIndex].XGravityX * RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[hangingIndex], Data);
                    totalWt = totalWt + RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[hangingIndex], Data);
                }

                if (RiggingBot != Rigging.None)    // adjust xgravity CG for bottom half rigging
                {
                    weight = weight + BottomFrameCGX * BottomFrameWeight;
                    totalWt = totalWt + BottomFrameWeight;
                }

                weight = weight / totalWt;  // calculate CG total
                tilt = ArrayMdl.Speakers[index].ActualPointingAngle;
                // The spacing is reset inside the loop, and doubled for S_dual_point, so every box
                // starts from the same value.
                distB18 = Data.BoxHingeSpacingA8;
                float topofbox1 = ArrayMdl.Speakers[index].XTopOfBox;

                if (RiggingTop == Rigging.S_dual_point)
                {
                    distB18 = distB18 * 2f;
                }

                dfA8 = (float)(distB18 * Math.Cos(tilt));
                h59 = (float)Math.Tan(tilt);

                arrayloadwpb = totalWt;
                import4 = topofbox1 - weight;
                import6 = topofbox1 - RearRigPointaxisX1;

                if (RiggingBot == Rigging.S_single_point)
                {
                    c59 = (import4 * totalWt - import6 * FrontRiggingLoad) / (dfA8 * (1 + h59 * h59));
                    import2 = -c59 * h59;
                    Ry1 = totalWt - c59 - FrontRiggingLoad;
                    Rx1 = -import2;											//F7 in Excel
                    RearFrmLoad = (float)Math.Sqrt(Rx1 * Rx1 + Ry1 * Ry1);
                    FrontFrmLoad = (float)Math.Sqrt(import2 * import2 + c59 * c59);

                }
                else
                {

                    // -(weight - topofbox1) equals import4, so this is the same moment balance as
                    // the A6 loop.
                    c59 = -(weight - topofbox1) * totalWt / (dfA8 * (1 + h59 * h59));   //F9 in Excel Frame_Load_P4_V2
                    import2 = -c59 * h59; 		//F8 in Excel, value at rigging points
                    Ry1 = totalWt - c59;
                    Rx1 = -import2;											//F7 in Excel
                    RearFrmLoad = (float)Math.Sqrt(Rx1 * Rx1 + Ry1 * Ry1);  //sqrt(L103^2+L104^2) in Excel
                    FrontFrmLoad = (float)Math.Sqrt(import2 * import2 + c59 * c59);								//sqrt(L101^2+L102^2)

                }

                designFactorFrontA8 = FrontLimit / RearFrmLoad;
                designFactorRearA8 = RearLimit / FrontFrmLoad;

                if (bOutFile == true)
                {

                    // Same column order as the header: Ox, Gx, OGx, OCx, OA, OAx, tan, W, Ry, Rx,
                    // Fy and Fx follow the load, limit and factor columns.
                    sw.WriteLine((index + 1).ToString() + "\t"
                        + tmpBox.ToString() + "\t"
                        + RearFrmLoad.ToString("0.#") + "\t"
                        + FrontLimit.ToString("0.#") + "\t"
                        + designFactorFrontA8.ToString("F02") + "\t"
                        + FrontFrmLoad.ToString("0.#") + "\t"
                        + RearLimit.ToString("0.#") + "\t"
                        + designFactorRearA8.ToString("F02") + "\t"
                        + topofbox1.ToString("0.###") + "\t"
                        + weight.ToString("0.###") + "\t"
                        + import4.ToString("0.###") + "\t"
                        + import6.ToString("0.###") + "\t"
                        + distB18.ToString("0.###") + "\t"
                        + dfA8.ToString("0.###") + "\t"
                        + h59.ToString("0.###") + "\t"
                        + totalWt.ToString("0.###") + "\t"
                        + c59.ToString("0.###") + "\t"
                        + import2.ToString("0.###") + "\t"
                        + Ry1.ToString("0.###") + "\t"
                        + Rx1.ToString("0.###"));

                }

                if (DesignFactor > designFactorFrontA8) DesignFactor = designFactorFrontA8;
                if (DesignFactor > designFactorRearA8) DesignFactor = designFactorRearA8;

                if ((MessageReporter.ErrMessage.Length == 0) && (DesignFactor < 4))
                {
                    if (designFactorFrontA8 < 4) MessageReporter.ErrMessage = "Array weight/configuration exceeds load limit conditions for 4:1 Safety Factor.";
                    if (designFactorRearA8 < 4) MessageReporter.ErrMessage = "Array weight/configuration exceeds load limit conditions for 4:1 Safety Factor.";

                }
            }
            if (bOutFile == true)
            {
                // Clearing the flag before closing means later calls skip file output until
                // bOutFile is set to true again.
                bOutFile = false;

                sw.Close();
            }
        }



        /// <summary>
        /// Check a B28 Array
        /// </summary>
        private void CheckFrameLoadingB28()
        {
            // An empty array leaves nothing to check.
            if (ArrayMdl.NumBoxes == 0) return;

            // This total includes FrameWeight, unlike the per-box sums below, which add only box
            // weights.
            float totalWt = RiggingArrayModel.ArrayWt(ArrayMdl, Data) + FrameWeight;        //array weight

            bPBLoadError = false;
            BoxTypes tmpTopBox = ArrayMdl.FirstBox.Type;

            // The whole-array factor is B28_SB_B over the total weight. Example: a limit of 2000
            // over a total of 400 gives 5, which passes the 4:1 test.
            float designFactorFrontB28 = Data.B28_SB_B / totalWt;
            if (DesignFactor > designFactorFrontB28) DesignFactor = designFactorFrontB28;

            // A failing whole-array check ends the method unless bOutFile is true, even though
            // this method writes no report lines.
            if (DesignFactor < 4)
            {
                MessageReporter.ErrMessage = "Array Frame Load Exceeds Load Limit!";
                if (bOutFile == false) return;
            }

            // Each box's frame holds itself and all boxes below it. With three boxes of 100 and a
            // limit of 1600, the factors are 5.33, 8 and 16, so the top box decides.
            for (int index = 0; (index < ArrayMdl.NumBoxes); index++)
            {
                BoxTypes tmpBox = ArrayMdl.Speakers[index].Type;
                totalWt = 0.0f;

                for (int hangingIndex = index; (hangingIndex < ArrayMdl.NumBoxes); hangingIndex++)
                {
                    totalWt = totalWt + RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[hangingIndex], Data);
                }

                designFactorFrontB28 = Data.FrameB28Cntr_lim / totalWt;
                if (DesignFactor > designFactorFrontB28) DesignFactor = designFactorFrontB28;

                // The message is set only when none is already set and this box's own factor is
                // below 4.
                if ((MessageReporter.ErrMessage.Length == 0) && (DesignFactor < 4) && (designFactorFrontB28 < 4)) MessageReporter.ErrMessage = "Array weight exceeds load limit conditions for 4:1 Safety Factor.";

            }
        }
    }
}
