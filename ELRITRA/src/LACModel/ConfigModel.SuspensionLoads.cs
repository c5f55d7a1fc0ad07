/*
 * Checks whether the rigging in the configuration can carry the cabinets hung from it, and places
 * the single-suspension centre of gravity on the frame image. Single point, dual point and dual
 * frame checks each map the top rigging (and for frames also the bottom rigging) to a hole count.
 * They map the box type of ArrayMdl.BoxZero (and for frames also LastBox) to a load class, look up
 * the rated limits on Data, and compare them with the weight from RiggingArrayModel.ArrayWt. They
 * share state with the rest of ConfigModel: they reset nErrHole1 and nErrHole2, write ErrMessageSH
 * and MessageReporter.ErrMessage, and only ever lower DesignFactor. When bOutFile is set they also
 * append a short report through the shared StreamWriter sw. GetFrameWeight supplies frame weights
 * to the dual checks, and the CG helpers compare the configured CG X with the hole positions held
 * in THX.
 */
using ELRITRA;
using LACUtilities;
using System;
using System.IO;

namespace LACModel
{
    public partial class ConfigModel : BaseVM
    {
        /// <summary>
        /// Publishes the stored ErrMaxNumber text as the reporter's current error message,
        /// replacing whatever message MessageReporter held before.
        /// </summary>
        public void SetErrorMaxNumber()
        {
            MessageReporter.ErrMessage = ErrMaxNumber;
        }


        //------------------------------------------------------------------------------
        private void updateSingleSuspensionCGForImageAfterCalcRiggingValues()
        {            
            // Dual or quad point setups return at once and leave NewSingleSuspensionCGXForImage at
            // its previous value; only single suspension is drawn here.
            if (DualORQuadPoint)
                return;

            // Only applies when the bottom frame is the level-only kind; any other bottom frame
            // keeps the earlier image position.
            if (FrameBottom != FrameCtrlType.LevelOnly_)
                return;

            // A directional top frame that is itself level-only gets no CG position, so the method
            // stops here too.
            if (DirectionalFrameTop == FrameCtrlType.LevelOnly_)
                return;

            // Only these top riggings are mapped onto the frame image; for any other rigging the
            // property is not touched, not even reset to -1.
            if ((RiggingTop == Rigging.AF_SB_A8_AIR ||
                    RiggingTop == Rigging.STACK_AF_A8_MANUAL ||
                    RiggingTop == Rigging.STACK_AF_A6_MANUAL ||
                    RiggingTop == Rigging.AF_SB_A8_MANUAL ||
                    RiggingTop == Rigging.AF_SRX906LA_AIR ||
                    RiggingTop == Rigging.AF_SRX910LA_AIR))
            {
                // The directional top frame selects which frame geometry ConfigVM returns.
                FrameCtrlType SelectedFrame = DirectionalFrameTop;

                // Hole count, left edge and plot width come from ConfigVM; if no dimensions exist
                // for the selected frame nothing is updated.
                if (ConfigVM.GetFrameDimensions(SelectedFrame, out ConfigVM.FrameDimensions_ fd))
                {
                    int nFrameIndex = 0;
                    // Stays false unless a hole pair containing the CG is found, and that decides
                    // whether the -1 value is written below.
                    bool computed = false;

                    // idx1 and idx2 start as the first and last hole; THX holds the X position of
                    // each hole in frame order.
                    int idx1 = 0;
                    int idx2 = fd._numHoles - 1;

                    // If hole X grows with the index the two ends are swapped, so in either order
                    // THX[idx1] is the larger-X end and THX[idx2] the smaller. Example: THX[0]=0
                    // and THX[14]=70 give idx1=14, idx2=0.
                    if ((THX[idx2] - THX[idx1]) > 0)
                    {
                        idx1 = idx2;
                        idx2 = 0;
                    }

                    // Tests the CG X (CGXYaxisX1) against the span between the two end holes
                    // before searching; a CG outside the span goes straight to the -1 result.
                    if (MathHelper.InBetween(THX[idx2], THX[idx1], CGXYaxisX1))
                    {
                        // Walks adjacent hole pairs from index 0 and stops at the first pair whose
                        // X range holds the CG; at most _numHoles-1 pairs are checked.
                        while (nFrameIndex < fd._numHoles - 1)
                        {
                            if (MathHelper.InBetween(THX[nFrameIndex + 1], THX[nFrameIndex], CGXYaxisX1))
                            {
                                // The ratio is measured over the whole end-to-end span, not the
                                // matched pair: 0 at the smaller-X end, 1 at the larger. Example:
                                // THX[idx2]=0, THX[idx1]=70 and a CG X of 17.5 give
                                // (0-17.5)/(0-70)=0.25.
                                double ratio = (THX[idx2] - CGXYaxisX1) / (THX[idx2] - THX[idx1]);
                                // Bounds the ratio with 0 and 1 so the drawn point stays within
                                // the frame's plot width.
                                ratio = MathHelper.Clamp(0, ratio, 1);

                                // Maps the ratio onto the image: with _left 100 and plotWidth()
                                // 400, a ratio of 0.25 gives x 200.
                                double xPos = (double)fd._left + ratio * fd.plotWidth();

                                NewSingleSuspensionCGXForImage = xPos;
                                computed = true;
                                break;
                            }

                            nFrameIndex += 1;
                        }
                    }

                    if (!computed)
                    {
                        // -1 marks that no image position was found, either because the CG lies
                        // outside the hole span or because no hole pair contained it.
                        NewSingleSuspensionCGXForImage = -1;
                    }
                }
            }
        }


        /// <summary>
        /// X position in image coordinates of the single-suspension CG marker, or -1 when none was
        /// found; the value is held in the field dy.
        /// </summary>
        public double NewSingleSuspensionCGXForImage { 
            get 
            {
                return dy;
            } 
            
            set
            {
                // Exact double comparison: only a changed value raises PropertyChanged, so setting
                // the same result again sends no change notification.
                if (dy == value)
                    return;
                dy = value;
                OnPropertyChanged(nameof(NewSingleSuspensionCGXForImage));
            }
        }

        //------------------------------------------------------------------------------
        private void CheckForA12SBError()
        {
            // Checks whether the configured CG X can be reached at the splay angle of the first
            // box, allowing a 0.1 step in the angle either way.
            float sAngle = ArrayMdl.BoxZero.SAngle;
            float cgX = 0;
            float cgXp1 = 0;
            float cgXp2 = 0;

            // Computes the CG X that CalcA12CG gives at the current angle and at 0.1 below and
            // above it.
            if (RiggingTop == Rigging.AF_SB_A12)
            {
                cgX = CalcA12CG(sAngle);
                cgXp1 = CalcA12CG(sAngle - 0.1f);
                cgXp2 = CalcA12CG(sAngle + 0.1f);
            }
            else
            {
                // CalcA8CG is used the same way; for any top rigging other than these two, cgX,
                // cgXp1 and cgXp2 all stay 0.
                if (RiggingTop == Rigging.AF_SB_A8)
                {
                    cgX = CalcA8CG(sAngle);
                    cgXp1 = CalcA8CG(sAngle - 0.1f);
                    cgXp2 = CalcA8CG(sAngle + 0.1f);
                }
            }

            // Distance from the wanted CG X to the CG produced at the current angle.
            float dx = CGXYaxisX1 - cgX;

            // ddx1 and ddx2 are the same distances for the neighbouring angles; opposite signs
            // mean the wanted CG lies strictly between those two CGs.
            float ddx1 = CGXYaxisX1 - cgXp1;
            float ddx2 = CGXYaxisX1 - cgXp2;


            // Treats the CG as unreachable until one of the two tests below clears it.
            bool frameNGError = true;

            // Example: CGXYaxisX1 10, cgXp1 9.9 and cgXp2 10.1 give ddx1 0.1 and ddx2 -0.1,
            // product -0.01, so there is no error. When all three CG values are 0, both distances
            // equal CGXYaxisX1 and the product is never negative.
            if (ddx1 * ddx2 < 0)
            {
                frameNGError = false;
            }

            // A CG within 0.002 of the one at the current angle also counts as valid, even when
            // the two neighbouring distances share a sign.
            if (Math.Abs(dx) < 0.002)
            {
                frameNGError = false;
            }

            if (frameNGError)
            {
                // The error goes through SetPointLoadMessage; a valid CG clears the point load
                // message instead.
                SetPointLoadMessage("Invalid CG Location");
            }
            else
            {
                PointLoadMessage.Value = "";
            }
        }

        //------------------------------------------------------------------------------
        private float GetFrameWeight(Rigging Rig, BoxTypes boxType)
        {
            // Returns the weight of the frame hardware for a rigging, read from Data; riggings not
            // listed give 0, so callers add nothing for them.
            float frWt = 0.0f;

            switch (Rig)
            {
                // For the array ramp the weight depends on the cover kit fitted to the boxes. Each
                // matching box overwrites frWt, so the last box in the list with a listed kit
                // decides the value; the weights are not summed.
                case Rigging.ARRAYRAMP:
                    frWt = 0.0f;
                    for (int i = 0; i < ArrayMdl.NumBoxes; i++)
                    {
                        switch (ArrayMdl.Speakers[i].Accessory.Value)
                        {                            
                            case AccessoryType.COVER_KIT_X1_SRX906P:
                                // This kit leaves frWt as it is; continue moves on to the next
                                // box.
                                continue;
                            
                            case AccessoryType.COVER_KIT_SRX906LA:
                                frWt = Data.A6_BPWeight;
                                continue;
                            
                            case AccessoryType.COVER_KIT_X1:
                                frWt = Data.A8_BPWeight;
                                continue;
                                
                            case AccessoryType.COVER_KIT_X1_L:

                                frWt = Data.A12_BPWeight;
                                continue;

                            case AccessoryType.COVER_KIT_X2:
                                frWt = Data.SRX906LA_BP;
                                continue;
                            case AccessoryType.COVER_KIT_X2_L:
                                frWt = Data.SRX910LA_BP;
                                continue;
                        }
                    }
                // Boxes with no kit or an unlisted kit also leave frWt unchanged, so with no match
                // at all the ramp weighs 0.
                break;

                case Rigging.AF_MANUAL:
                    // Manual frames take their weight from the per-box-type dimension table;
                    // boxType is used only by these two riggings.
                    frWt = ELRITRA.Data.getValueForDimension(boxType, BoxDimension_.AF_FRAME_WEIGHT);
                break;
                case Rigging.SF_MANUAL:
                    frWt = ELRITRA.Data.getValueForDimension(boxType, BoxDimension_.SF_FRAME_WEIGHT);
                break;
                case Rigging.PB_AIR:
                    frWt = Data.V25_AF_T_FrameWeight;
                break;
                // Extension variants add one or two extension bar weights to the base frame
                // weight.
                case Rigging.PB_AIR_2_MODULE_HEIGHT_18_05_INCHES:
                case Rigging.PB_AIR_EXT:
                    frWt = Data.V25_AF_T_FrameWeight + Data.V25_AF_T_ExtBarWeight;
                break;
                case Rigging.PB_AIR_EXT_MOTOR_USES_ONLY_1_HOLE_FOR_RIGGING:
                case Rigging.PB_AIR_EXT_2_MODULE_HEIGHT_18_05_INCHES:
                case Rigging.PB_AIR_EXT_2_MODULE_HEIGHT_25_24_INCHES:
                    frWt = Data.V25_AF_T_FrameWeight + 2 * Data.V25_AF_T_ExtBarWeight;
                break;
                case Rigging._V20p_30p_LIFTS_AIR:
                    frWt = Data.V20_AF_T_FrameWeight;
                break;
                case Rigging.PB_V20_AIR:
                    frWt = Data.V20_BPWeight;
                break;
                case Rigging._V20p_30p_LIFTS_AIR_EXT:
                case Rigging._V20p_30p_LIFTS_AIR_EXT_MOTOR:
                    frWt = Data.V20_AF_T_FrameWeight + Data.V20_AF_T_ExtBarWeight;
                break;
                case Rigging._V20p_30p_LIFTS:
                case Rigging._V20p_30p_LIFTS_AIR_EXT_2_MODULE_HEIGHT_18_05_INCHES:
                case Rigging._V20p_30p_LIFTS_AIR_EXT_VPAD:
                    frWt = Data.V20_AF_T_FrameWeight + 2 * Data.V20_AF_T_ExtBarWeight;
                break;
                case Rigging.VPAD_FT_AIR_AIR:
                    frWt = Data.V20_FT_FrameWeight;
                break;
                case Rigging.VPAD_FT_DF_AIR:
                case Rigging.VPAD_DF_AIR:
                    frWt = Data.V20_DF_FrameWeight;
                break;
                case Rigging.VPAD_FT_AIR_EXT:
                case Rigging.VPAD_FT_AIR_EXT_MOTOR:
                    frWt = Data.V20_FT_FrameWeight + Data.V20_FT_ExtBarWeight;
                break;
                case Rigging.VPAD_FT_AIR_EXT_2_MODULE_HEIGHT_18_05_INCHES:
                case Rigging.VPAD_FT_AIR_EXT_2_MODULE_HEIGHT_25_24_INCHES:
                    frWt = Data.V20_FT_FrameWeight + 2 * Data.V20_FT_ExtBarWeight;
                break;
                case Rigging.VPAD_PB_AIR_AIR:
                    frWt = Data.V20_PB_FrameWeight;
                break;
                case Rigging.VPAD_PB_EXT:
                case Rigging.VPAD_PB_2_MODULE_HEIGHT_18_05_INCHES:
                case Rigging.VPAD_PB_2_MODULE_HEIGHT_25_24_INCHES:
                    frWt = Data.V25_PB_FrameWeight;
                break;
                case Rigging.AF_SB_MANUAL:
                case Rigging.AF_SB_AIR:
                case Rigging._V28_VT_AIR:
                    
                    // Dual plate suspension counts two extension bars, any other suspension point
                    // one. Example: frame 20 and bar 5 give 30 for dual plate, 25 otherwise.
                    if (SuspensionPoint == SuspensionPointType.PLATE_sDual || SuspensionPoint == SuspensionPointType.PLATEdual)
                    {
                        frWt = Data.A12_AFWeight + 2 * Data.A12_AFExtBarWeight;
                    }
                    else
                    {
                        frWt = Data.A12_AFWeight + Data.A12_AFExtBarWeight;
                    }
                break;
                // AF_SB counts two bars whatever the suspension point.
                case Rigging.AF_SB:
                    frWt = Data.A12_AFWeight + 2 * Data.A12_AFExtBarWeight;
                break;
                case Rigging.AF_SB_A12:
                    frWt = Data.A12_SB_FrameWeight;
                break;
                case Rigging.AF_SB_A8:
                    frWt = Data.A8_SB_FrameWeight;
                break;
                case Rigging.AF_SB_A8_END:
                    // The END variants count the frame weight twice.
                    frWt = Data.A8_SB_FrameWeight * 2;
                break;
                case Rigging.AF_SB_A6_END:
                    frWt = Data.A6_SB_FrameWeight * 2;
                break;
                case Rigging.AF_SB_A8_AIR:
                    // Same dual plate rule as above, with the A8 frame and bar weights.
                    if (SuspensionPoint == SuspensionPointType.PLATE_sDual || SuspensionPoint == SuspensionPointType.PLATEdual)
                    {
                        frWt = Data.A8_AFWeight + 2 * Data.A8_AFExtBarWeight;
                    }
                    else
                    {
                        frWt = Data.A8_AFWeight + Data.A8_AFExtBarWeight;
                    }
                break;
                case Rigging.AF_SB_A8_MANUAL:
                    frWt = Data.A8_AFWeight + 2 * Data.A8_AFExtBarWeight;
                break;
                case Rigging.STACK_AF_A8_MANUAL:
                    frWt = Data.A8_MFWeight + Data.A8_MFSpreaderWeight;
                break;
                case Rigging.STACK_AF_A6_MANUAL:
                    frWt = Data.A6_MFWeight + Data.A6_MFSpreaderWeight;
                break;
                case Rigging.A6_FLY_BAR_STACK:
                    frWt = Data.A6_SB_FrameWeight;
                break;
                case Rigging.B28_FLY_BAR_STACK:
                    frWt = Data.B28_SB_FrameWeight;
                break;
                case Rigging.PB_A12_MANUAL:
                    frWt = Data.A12_BPWeight;
                break;
                case Rigging._V28_VT_MANUAL:
                    frWt = Data.V28_VT_FrameWeight;
                break;
                case Rigging.AF_SRX906LA_AIR:
                    frWt = Data.SRX906LA_AF_FrameWeight;
                break;
                case Rigging.AF_SRX910LA_AIR:
                    frWt = Data.SRX910LA_AF_FrameWeight;
                break;
                case Rigging.PB_SRX900_MANUAL:
                    frWt = Data.SRX900PB_FrameWeight;
                break;
                // Unlisted riggings, ARRAYRAMP aside, add no frame weight.
                default:
                    frWt = 0.0f;
                break;
            }

            return frWt;
        }


        private void SetCGErrorMsg(string msg)
        {
            // bErrorCoG is set only when the stored text is exactly "Invalid CG Location"; any
            // other wording clears it.
            ErrCGMessage = msg;
            bErrorCoG = ErrCGMessage == "Invalid CG Location";

            // The DualCrosspartsChecker cluster never raises the CG error flag, whatever the
            // message.
            if(ClusterType == ClusterType.DualCrosspartsChecker)
            {
                bErrorCoG = false;
            }
        }

    
        //------------------------------------------------------------------------------
        private void CheckSinglePointLoad()
        {
            
            // No boxes means no weight to check; this also keeps arrayWt from being zero in the
            // divisions below.
            if (ArrayMdl.NumBoxes == 0)
            {
                return;
            }

            int numHoles;

            // These flags record the rigging family, used below to pick the top limit for load
            // class 1.
            bool screwOnRigging = false;
            bool pinOnRigging = false;
            bool motorRigging = false;

            // Clears any hole previously marked as overloaded; this check never marks one, so both
            // stay -1 on every path past this point.
            nErrHole1 = -1;
            nErrHole2 = -1;

            // Maps the top rigging, and for manual frames also the bottom rigging, to the number
            // of holes on the top frame. Example: an AF_MANUAL top with an ARRAYRAMP bottom uses
            // 11 holes and counts as screw-on rigging.
            if (RiggingTop == Rigging.AF_MANUAL && (RiggingBot == Rigging.ARRAYRAMP || RiggingBot == Rigging.SF_MANUAL))
            {
                numHoles = 11;
                screwOnRigging = true;
            }

            else if (    
                     (RiggingTop == Rigging.SF_MANUAL) ||

                     (RiggingTop == Rigging.AF_MANUAL && RiggingBot == Rigging.AF_MANUAL)
                )
            {
                // SF_MANUAL on top is pin-on with 6 holes, whatever the bottom; AF_MANUAL over
                // AF_MANUAL is screw-on with 9 holes.
                if (RiggingTop == Rigging.SF_MANUAL)
                {
                    numHoles = 6;
                    pinOnRigging = true;
                }
                else
                {
                    numHoles = 9;
                    screwOnRigging = true;
                }
            }
            else if ((RiggingTop == Rigging.PB_AIR) ||
                     (RiggingTop == Rigging.PB_AIR_2_MODULE_HEIGHT_18_05_INCHES) || (RiggingTop == Rigging.PB_AIR_EXT) ||
                     (RiggingTop == Rigging.PB_AIR_EXT_MOTOR_USES_ONLY_1_HOLE_FOR_RIGGING) ||
                     (RiggingTop == Rigging.PB_AIR_EXT_2_MODULE_HEIGHT_18_05_INCHES) || (RiggingTop == Rigging.PB_AIR_EXT_2_MODULE_HEIGHT_25_24_INCHES))
            {
                // Pull-back air riggings count as motor rigging; the two listed extension variants
                // have 11 holes, the rest 9.
                if (RiggingTop == Rigging.PB_AIR_EXT ||
                    RiggingTop == Rigging.PB_AIR_EXT_2_MODULE_HEIGHT_18_05_INCHES)
                {
                    numHoles = 11;
                }
                else
                {
                    numHoles = 9;
                }

                motorRigging = true;
            }
            else if ((RiggingTop == Rigging._V20p_30p_LIFTS_AIR) ||
                     (RiggingTop == Rigging._V20p_30p_LIFTS_AIR_EXT_2_MODULE_HEIGHT_18_05_INCHES) || (RiggingTop == Rigging._V20p_30p_LIFTS_AIR_EXT) ||
                     (RiggingTop == Rigging._V20p_30p_LIFTS_AIR_EXT_MOTOR) || (RiggingTop == Rigging._V20p_30p_LIFTS))
            {
                
                // Lift riggings set no family flag, so a load class 1 box on them keeps a top
                // limit of 0. The _EXT_MOTOR and 18_05 variants have 14 holes, the others 11.
                if (RiggingTop == Rigging._V20p_30p_LIFTS_AIR_EXT_MOTOR || RiggingTop == Rigging._V20p_30p_LIFTS_AIR_EXT_2_MODULE_HEIGHT_18_05_INCHES)
                {
                    numHoles = 14;
                }
                else
                {
                    numHoles = 11;
                }

            }
            else if ((RiggingTop == Rigging.VPAD_FT_AIR_AIR) ||
                     (RiggingTop == Rigging.VPAD_FT_AIR_EXT) || (RiggingTop == Rigging.VPAD_FT_AIR_EXT_MOTOR) ||
                     (RiggingTop == Rigging.VPAD_FT_AIR_EXT_2_MODULE_HEIGHT_18_05_INCHES) ||
                     (RiggingTop == Rigging.VPAD_FT_AIR_EXT_2_MODULE_HEIGHT_25_24_INCHES))
            {
                // The _EXT_MOTOR and 25_24 front-frame variants have 8 holes, the others 6.
                if (RiggingTop == Rigging.VPAD_FT_AIR_EXT_MOTOR ||
                    RiggingTop == Rigging.VPAD_FT_AIR_EXT_2_MODULE_HEIGHT_25_24_INCHES)
                {
                    numHoles = 8;
                }
                else
                {
                    numHoles = 6;
                }
            }
            else if ((RiggingTop == Rigging.AF_SB ||
                      RiggingTop == Rigging.AF_SB_AIR || RiggingTop == Rigging.AF_SB_MANUAL ) ||
                      (RiggingTop == Rigging._V28_VT_AIR))
            {
                // These four riggings share a 20-hole layout.
                numHoles = 20;
            }
            else if(RiggingTop == Rigging.STACK_AF_A8_MANUAL)
            {
                numHoles = 22;
            }
            else if (RiggingTop == Rigging.STACK_AF_A6_MANUAL)
            {
                numHoles = 30;
            }
            else if (RiggingTop == Rigging.AF_SRX906LA_AIR || RiggingTop == Rigging.AF_SRX910LA_AIR)
            {
                numHoles = 18;
            }
            else if (RiggingTop >= Rigging.AF_SB_A8_AIR)
            {
                numHoles = 15;
            }
            else
            {
                // Any other rigging has no hole layout here and is not checked.
                return;
            }

            int nx;
            int nIndex = -1;
               

            // Scans holes from index 1 for the first whose X is at or below the CG X (_cgXaxis1);
            // index 0 is never tested on its own.
            for (nx = 1; nx < numHoles; nx++)
            {
                if (THX[nx] <= _cgXaxis1)
                {
                    nIndex = nx;
                    break;
                }
            }

            // With no hole at or below the CG, the last hole is taken.
            if (nIndex == -1)
            {                                            
                nH0 = numHoles - 1;
            }
            else if (_cgXaxis1 - THX[nIndex] > THX[nIndex - 1] - _cgXaxis1)
            {
                nH0 = nIndex - 1;
            }
            else
            {
                nH0 = nIndex;
            }

            bool flagErrNum = true;

            // The load class comes from the type of BoxZero, and unlisted box types return without
            // any check. Classes here: 1 for the 4889 family, 2 for 1282 and 8882, 3 for 8845, 4
            // for the two scrim types, 5 for the B28 bump.
            BoxTypes boxType = ArrayMdl.BoxZero.Type;
            int ld1;
            switch (boxType)
            {
                case (BoxTypes._PUMA_4889):
                case (BoxTypes._JUNIOUR_4889_V25_28):
                case (BoxTypes._4889_BASS_BUMP):
                case (BoxTypes._JUNIOUR_4889_V25_25):
                ld1 = 1;
                    break;
                
                case (BoxTypes._PUMA_1282):
                case (BoxTypes._1282_BASS_BUMP):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_24):
                case (BoxTypes._8882_BASS_BUMP):
                case (BoxTypes._PUMA_8882):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_25):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_28):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_30):
                ld1 = 2;
                    break;

                case (BoxTypes._JUNIOUR_8845):
                case (BoxTypes._8845_BASS_BUMP):
                case (BoxTypes._MAJOUR_8845_V20):
                ld1 = 3;
                    break;

                case (BoxTypes._SRX906PLA_scrim):
                case (BoxTypes._SRX910PLA_scrim):
                ld1=4;
                    break;

                case (BoxTypes._B28_BASS_BUMP):
                ld1 = 5;
                    break;

                default:
                    return;
                    
            }


            // Total cabinet weight, used as the load on the single point.
            float arrayWt = RiggingArrayModel.ArrayWt(ArrayMdl, Data);

            // Both limits stay 0 when no branch below matches; a maxTop of 0 then yields a ratio
            // below 1 and the cabinet-limit message. maxRear is set only where Data has a matching
            // _B value.
            float maxTop = 0;
            float maxRear = 0;

            if (flagErrNum)
            {
                switch (ld1)
                {
                    case 1:

                    // The class 1 limit follows the rigging family found above; with no family
                    // flag it stays 0.
                    if (screwOnRigging)
                    {
                        maxTop = Data.AF4889_SH;
                    }
                    else if (pinOnRigging)
                    {
                        maxTop = Data.SF4889_SH;
                    }
                    else if (motorRigging)
                    {
                        maxTop = Data.V25_AF_SH;
                    }

                    break;

                    case 2:
                    {
                        // Order matters: the rigging-specific tests run before the 1282 box-type
                        // test, so the A12 values apply only when none of the A6 or A8 riggings
                        // matched.
                        if (RiggingTop == Rigging.STACK_AF_A6_MANUAL)
                        {
                            maxTop = Data.A6_MF_SH;
                        }
                        else if (RiggingTop == Rigging.A6_FLY_BAR_STACK)
                        {
                            maxTop = Data.A6_SB;
                            maxRear = Data.A6_SB_B;
                        }
                        else if (RiggingTop == Rigging.AF_SB_A8)
                        {
                            maxTop = Data.A8_SB;
                            maxRear = Data.A8_SB_B;
                        }
                        else if (RiggingTop == Rigging.AF_SB_A8_AIR || RiggingTop == Rigging.AF_SB_A8_MANUAL)
                        {
                            maxTop = Data.A8_AF_SH;
                        }
                        else if (RiggingTop == Rigging.STACK_AF_A8_MANUAL)
                        {
                            maxTop = Data.A8_MF_SH;
                        }
                        else if (boxType == BoxTypes._1282_BASS_BUMP || boxType == BoxTypes._PUMA_1282)
                        {
                            // AF_SB_A12 uses both a top and a rear limit; other riggings with
                            // these box types use the single A12 AF limit.
                            if (RiggingTop == Rigging.AF_SB_A12)
                            {
                                maxTop = Data.A12_SB;
                                maxRear = Data.A12_SB_B;
                            }
                            else
                            {
                                maxTop = Data.A12_AF_SH;
                            }
                        }
                        break;
                    }
                    case 3:
                    {
                        maxTop = Data.V20_AF_SH;
                    break;
                    }
                    case 4:
                    {
                        // For class 4 only AF_SRX906LA_AIR and AF_SRX910LA_AIR set a limit; any
                        // other rigging leaves maxTop at 0.
                        if (RiggingTop == Rigging.AF_SRX906LA_AIR)
                        {
                            maxTop = Data.SRX906LA_AF_SH;
                        }
                        else if (RiggingTop == Rigging.AF_SRX910LA_AIR)
                            {
                        maxTop = Data.SRX910LA_AF_SH;
                            }
                    break;
                    }
                    case 5:
                    {
                        // B28 boxes always carry both a top and a rear limit.
                        maxTop = Data.B28_SB;
                        maxRear = Data.B28_SB_B;
                        break;
                    }
                }

                // When bOutFile is set, the limit and weight are appended to FileName before any
                // check runs. After Close, a StreamWriter's BaseStream is null, so each report
                // reopens the file in append mode.
                if (bOutFile)
                {
                    if (sw == null || sw.BaseStream == null)
                    {
                        sw = new StreamWriter(FileName, true);
                    }

                    sw.WriteLine("Single Point Load");
                    sw.WriteLine("Limit: \t" + maxTop.ToString());
                    sw.WriteLine("Total Boxes Weight: \t" + arrayWt.ToString());
                    sw.WriteLine("");

                    sw.Close();

                }

                  

                // Rigging name for messages, with underscores turned into hyphens: AF_SB_A8_AIR
                // becomes AF-SB-A8-AIR.
                string rname = Enum.GetName(typeof(Rigging), (Rigging)RiggingTop).Replace("_", "-");
                        
                // A ratio below 1 means the cabinets weigh more than the top limit. Example: limit
                // 2000 and weight 2500 give 0.8 and the message. ErrMessageSH is only set here,
                // never cleared, so an earlier message stays when the array is within the limit.
                if (maxTop / arrayWt < 1.0f)
                {
                    ErrMessageSH = "The number of cabinets exceeds the maximum limit for the " + rname;                    
                }

                nErrHole1 = -1;

                // Only riggings with a rear limit constrain the design factor: DesignFactor is
                // lowered to maxRear / arrayWt if that is smaller. Example: maxRear 10000 and
                // weight 2000 give 5, so a DesignFactor of 7 drops to 5 with no error; weight 3000
                // gives about 3.33 and the error. A DesignFactor already below 4 also raises it.
                if (maxRear > 0.0f)
                {
                    float maxDesignFactor = maxRear / arrayWt;
                            
                    if (DesignFactor > maxDesignFactor)
                    {
                        DesignFactor = maxDesignFactor;
                    }

                    if (DesignFactor < 4.0f)
                    {
                        MessageReporter.ErrMessage = "Total Weight Exceeds Load Limit for " + rname;
                    }
                }

                nErrHole2 = -1;
            }
        }

        //------------------------------------------------------------------------------
        private void CheckDualPointsLoad()
        {             
            // don't check if box isn't present
            if (ArrayMdl.NumBoxes == 0)
            {
                return;
            }

            // -1 is kept only for the END riggings, which pass the rigging gate below without a
            // hole count.
            int numHoles = -1;
            BoxTypes boxType;

            bool screwOnRigging = false;
            bool pinOnRigging = false;
            bool motorRigging = false;

            nErrHole1 = -1;
            nErrHole2 = -1;


            // The load class below uses BoxZero, while the frame weight subtracted later uses
            // FirstBox.
            boxType = ArrayMdl.BoxZero.Type;


            // Same rigging-to-hole mapping as the single point check, except that SF_MANUAL on top
            // only counts with an ARRAYRAMP, AF_MANUAL or SF_MANUAL bottom, and the A8 air and
            // manual riggings are named directly instead of found by enum order.
            if (RiggingTop == Rigging.AF_MANUAL && (RiggingBot == Rigging.ARRAYRAMP || RiggingBot == Rigging.SF_MANUAL))
            {
                numHoles = 11;
                screwOnRigging = true;
            }

            else if (RiggingTop == Rigging.SF_MANUAL && (RiggingBot == Rigging.ARRAYRAMP || RiggingBot == Rigging.AF_MANUAL || RiggingBot == Rigging.SF_MANUAL))
            {
                numHoles = 6;
                pinOnRigging = true;
            }

            else if (RiggingTop == Rigging.AF_MANUAL && RiggingBot == Rigging.AF_MANUAL)
            {
                numHoles = 9;
                screwOnRigging = true;
            }
            else if ((RiggingTop == Rigging.PB_AIR) ||
                     (RiggingTop == Rigging.PB_AIR_2_MODULE_HEIGHT_18_05_INCHES) || (RiggingTop == Rigging.PB_AIR_EXT) ||
                     (RiggingTop == Rigging.PB_AIR_EXT_MOTOR_USES_ONLY_1_HOLE_FOR_RIGGING) ||
                     (RiggingTop == Rigging.PB_AIR_EXT_2_MODULE_HEIGHT_18_05_INCHES) || (RiggingTop == Rigging.PB_AIR_EXT_2_MODULE_HEIGHT_25_24_INCHES))
            {
                if (RiggingTop == Rigging.PB_AIR_EXT || RiggingTop == Rigging.PB_AIR_EXT_2_MODULE_HEIGHT_18_05_INCHES)
                {
                    numHoles = 11;
                }
                else
                {
                    numHoles = 9;
                }

                motorRigging = true;
            }
            else if ((RiggingTop == Rigging._V20p_30p_LIFTS_AIR) ||
                     (RiggingTop == Rigging._V20p_30p_LIFTS_AIR_EXT_2_MODULE_HEIGHT_18_05_INCHES) || (RiggingTop == Rigging._V20p_30p_LIFTS_AIR_EXT) ||
                     (RiggingTop == Rigging._V20p_30p_LIFTS_AIR_EXT_MOTOR) || (RiggingTop == Rigging._V20p_30p_LIFTS))
            {
                 
                if (RiggingTop == Rigging._V20p_30p_LIFTS_AIR_EXT_MOTOR || RiggingTop == Rigging._V20p_30p_LIFTS_AIR_EXT_2_MODULE_HEIGHT_18_05_INCHES)
                {
                    numHoles = 14;
                }
                else
                {
                    numHoles = 11;
                }
                 
            }
            else if ((RiggingTop == Rigging.VPAD_FT_AIR_AIR) ||
                     (RiggingTop == Rigging.VPAD_FT_AIR_EXT) || (RiggingTop == Rigging.VPAD_FT_AIR_EXT_MOTOR) ||
                     (RiggingTop == Rigging.VPAD_FT_AIR_EXT_2_MODULE_HEIGHT_18_05_INCHES) ||
                     (RiggingTop == Rigging.VPAD_FT_AIR_EXT_2_MODULE_HEIGHT_25_24_INCHES))
            {
                if (RiggingTop == Rigging.VPAD_FT_AIR_EXT_MOTOR || RiggingTop == Rigging.VPAD_FT_AIR_EXT_2_MODULE_HEIGHT_25_24_INCHES)
                {
                    numHoles = 8;
                }
                else
                {
                    numHoles = 6;
                }
            }

            else if (RiggingTop == Rigging.AF_SB_MANUAL || RiggingTop == Rigging.AF_SB_AIR ||
                     RiggingTop == Rigging._V28_VT_AIR || RiggingTop == Rigging.AF_SB)
            {
                numHoles = 20;
            }
            else if (RiggingTop == Rigging.AF_SB_A8_AIR || RiggingTop == Rigging.AF_SB_A8_MANUAL)
            {
                numHoles = 15;
            }
            
            else if (RiggingTop == Rigging.STACK_AF_A8_MANUAL)
            {
                numHoles = 22;
            }
            else if (RiggingTop == Rigging.STACK_AF_A6_MANUAL)
            {
                numHoles = 30;
            }
            else if(RiggingTop == Rigging.AF_SRX906LA_AIR || RiggingTop == Rigging.AF_SRX910LA_AIR)
            {
                numHoles = 18;
            }
            else if (RiggingTop != Rigging.AF_SB_A8_END && RiggingTop != Rigging.AF_SB_A6_END)
            {
                return;
            }



            int ld1;
            // Same load classes as the single point check, but B28 boxes have no class here and
            // return.
            switch (boxType)
            {
                case (BoxTypes._PUMA_4889):
                case (BoxTypes._JUNIOUR_4889_V25_28):
                case (BoxTypes._4889_BASS_BUMP):
                case (BoxTypes._JUNIOUR_4889_V25_25):
                    ld1 = 1;
                    break;

                case (BoxTypes._PUMA_1282):
                case (BoxTypes._1282_BASS_BUMP):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_24):
                case (BoxTypes._8882_BASS_BUMP):
                case (BoxTypes._PUMA_8882):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_25):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_28):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_30):
                    ld1 = 2;
                    break;

                case (BoxTypes._JUNIOUR_8845):
                case (BoxTypes._8845_BASS_BUMP):
                case (BoxTypes._MAJOUR_8845_V20):
                    ld1 = 3;
                    break;

                case (BoxTypes._SRX906PLA_scrim):
                case (BoxTypes._SRX910PLA_scrim):
                    ld1 = 4;
                    break;

                default:
                    return;
            }


            float maxTop = 0;
            float maxRear = 0;
            // Weight the dual points carry: TotalWeight less the top frame's own weight from
            // GetFrameWeight. Example: a total of 1200 with a frame of 60 gives 1140. It feeds the
            // rear design factor and the report, while the cabinet check below uses arrayWt.
            float arrayFrameWeight = TotalWeight - GetFrameWeight(RiggingTop, ArrayMdl.FirstBox.Type);
            switch (ld1)
            {
                case 1:
                {
                    if (screwOnRigging)
                    {
                        maxTop = Data.AF4889_SH;
                    }
                    else if (pinOnRigging)
                    {
                        maxTop = Data.SF4889_SH;
                    }
                    else if (motorRigging)
                    {
                        maxTop = Data.V25_AF_SH;
                    }

                    break;
                }
                case 2:
                {
                    // Class 2 adds the END riggings: AF_SB_A6_END shares the A6 top and rear
                    // limits and AF_SB_A8_END the A8 ones.
                    if(RiggingTop == Rigging.STACK_AF_A6_MANUAL)
                    {
                        maxTop = Data.A6_MF_SH;
                    }
                    else if (RiggingTop == Rigging.A6_FLY_BAR_STACK || RiggingTop == Rigging.AF_SB_A6_END)
                    {
                        maxTop = Data.A6_SB;
                        maxRear = Data.A6_SB_B;
                    }
                    else if (RiggingTop == Rigging.AF_SB_A8 || RiggingTop == Rigging.AF_SB_A8_END)
                    {
                        maxTop = Data.A8_SB;
                        maxRear = Data.A8_SB_B;
                    }
                    else if (RiggingTop == Rigging.AF_SB_A8_AIR || RiggingTop == Rigging.AF_SB_A8_MANUAL)
                    {
                            maxTop = Data.A8_AF_SH;
                    }
                    else if (RiggingTop == Rigging.STACK_AF_A8_MANUAL)
                    {
                        maxTop = Data.A8_MF_SH;
                    }
                    else if (boxType == BoxTypes._1282_BASS_BUMP || boxType == BoxTypes._PUMA_1282)
                    {
                        if (RiggingTop == Rigging.AF_SB_A8)
                        {
                            maxTop = Data.A12_SB;
                            maxRear = Data.A12_SB_B;
                        }
                        else
                        {
                            maxTop = Data.A12_AF_SH;
                        }
                    }
                    break;
                }
                case 3:
                {
                    maxTop = Data.V20_AF_SH;

                    break;
                }
                case 4:
                {
                    // For class 4, any rigging other than AF_SRX906LA_AIR gets the SRX910LA limit.
                    if(RiggingTop == Rigging.AF_SRX906LA_AIR)
                    {
                        maxTop = Data.SRX906LA_AF_SH;
                    }
                    else
                    {
                        maxTop = Data.SRX910LA_AF_SH;
                    }
                    break;
                }

                default:
                {
                    return;
                }
            }

            float arrayWt = RiggingArrayModel.ArrayWt(ArrayMdl, Data);
            // Same cabinet-limit test as the single point check, against the array weight without
            // frames.
            if (maxTop / arrayWt < 1.0f)
            {
                string rname = Enum.GetName(typeof(Rigging), (Rigging)RiggingTop).Replace("_", "-");
                ErrMessageSH = "The number of cabinets exceeds the maximum limit for the " + rname;
            } 

                // The rear limit divided by arrayFrameWeight gives the largest design factor the
                // frame allows; DesignFactor only moves down to it, and anything below 4 raises
                // the frame load message.
                if (maxRear > 0.0f)
            {
                float maxDesignFactor = maxRear / arrayFrameWeight;

                if (DesignFactor > maxDesignFactor)
                {
                    DesignFactor = maxDesignFactor;
                }

                if (DesignFactor < 4.0f)
                {
                    MessageReporter.ErrMessage = "Array Frame Load Exceeds Load Limit!";
                }

            }

            // The dual point check never marks a hole; its report is written after the checks and
            // shows the frame-adjusted weight.
            nErrHole1 = -1;

            if (bOutFile)
            {
                if (sw == null || sw.BaseStream == null)
                {
                    sw = new StreamWriter(FileName, true);
                }

                sw.WriteLine("Dual Point Load");
                sw.WriteLine("Point Limit: \t" + maxTop.ToString());
                sw.WriteLine("Weight: \t" + arrayFrameWeight.ToString());
                sw.WriteLine("");

                sw.Close();

            }
        }

        //------------------------------------------------------------------------------
        private void CheckDualFramesLoad()
        {
             
            // Needs boxes and a real bottom frame; with an ARRAYRAMP bottom there is no second
            // frame to load.
            if ((ArrayMdl.NumBoxes == 0) || RiggingBot == Rigging.ARRAYRAMP)
            {
                return;
            }            

            // Top rigging family: AF_MANUAL is screw-on, SF_MANUAL pin-on, and by enum order every
            // value from PB_AIR on counts as motor rigging. A top rigging that fits none of them
            // is not checked.
            bool screwOnRigging = RiggingTop == Rigging.AF_MANUAL;
            bool pinOnRigging = RiggingTop == Rigging.SF_MANUAL;
            bool motorRigging = RiggingTop >= Rigging.PB_AIR;

            if (!(screwOnRigging || pinOnRigging || motorRigging))
            {
                return;
            }



            nErrHole1 = -1;
            nErrHole2 = -1;


            // Top load class comes from BoxZero, and the numbering differs from the two point
            // checks: 8845 boxes are class 2 and 1282 or 8882 boxes class 3 here, and class 4
            // covers more scrim types.
            BoxTypes boxTypeTop = ArrayMdl.BoxZero.Type;
            int ld1;

            switch (boxTypeTop)
            {
                case (BoxTypes._PUMA_4889):
                case (BoxTypes._JUNIOUR_4889_V25_28):
                case (BoxTypes._4889_BASS_BUMP):
                case (BoxTypes._JUNIOUR_4889_V25_25):
                    ld1 = 1;
                    break;

                case (BoxTypes._JUNIOUR_8845):
                case (BoxTypes._8845_BASS_BUMP):
                case (BoxTypes._MAJOUR_8845_V20):
                    ld1 = 2;
                    break;

                case (BoxTypes._PUMA_1282):
                case (BoxTypes._1282_BASS_BUMP):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_24):
                case (BoxTypes._8882_BASS_BUMP):
                case (BoxTypes._PUMA_8882):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_25):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_28):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_30):
                    ld1 = 3;
                    break;

                case (BoxTypes._SRX906PLA_scrim):
                case (BoxTypes._SRX910PLA_scrim):
                case (BoxTypes._SRX900PB_scrim):
                case (BoxTypes._SRX906LA_scrim):
                case (BoxTypes._SRX910LA_scrim):
                case (BoxTypes._SRX900_scrim):
                    ld1 = 4;
                    break;

                case (BoxTypes._B28_BASS_BUMP):
                    ld1 = 5;
                    break;

                default:
                    return;
            }


            // Bottom load class comes from LastBox, with the same numbering as the top but no B28
            // class; an unlisted bottom box returns.
            BoxTypes boxTypeBot = ArrayMdl.LastBox.Type;
            int ld2;

            switch (boxTypeBot)
            {
                case (BoxTypes._PUMA_4889):
                case (BoxTypes._JUNIOUR_4889_V25_28):
                case (BoxTypes._4889_BASS_BUMP):
                case (BoxTypes._JUNIOUR_4889_V25_25):
                    ld2 = 1;
                    break;

                case (BoxTypes._JUNIOUR_8845):
                case (BoxTypes._8845_BASS_BUMP):
                case (BoxTypes._MAJOUR_8845_V20):
                    ld2 = 2;
                    break;

                case (BoxTypes._PUMA_1282):
                case (BoxTypes._1282_BASS_BUMP):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_24):
                case (BoxTypes._8882_BASS_BUMP):
                case (BoxTypes._PUMA_8882):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_25):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_28):
                case (BoxTypes._JUNIOUR_8882_V20_Horn_30):
                    ld2 = 3;
                    break;

                case (BoxTypes._SRX906PLA_scrim):
                case (BoxTypes._SRX910PLA_scrim):
                case (BoxTypes._SRX900PB_scrim):
                case (BoxTypes._SRX906LA_scrim):
                case (BoxTypes._SRX910LA_scrim):
                case (BoxTypes._SRX900_scrim):
                    ld2 = 4;
                    break;

                default:
                    return;
            }




            // frameWt is the cabinets plus both frames, each frame weight looked up with the box
            // type next to that frame.
            float arrayWt = RiggingArrayModel.ArrayWt(ArrayMdl, Data);
            float frameWt = arrayWt;
            if (RiggingBot != Rigging.ARRAYRAMP)
            {
                float wtBot = GetFrameWeight(RiggingBot, ArrayMdl.LastBox.Type);
                frameWt += wtBot;
            }

            if (RiggingTop != Rigging.ARRAYRAMP)
            {
                float wtTop = GetFrameWeight(RiggingTop, ArrayMdl.FirstBox.Type);
                frameWt += wtTop;
            }

            // Splits the total between the frames by lever arms: the top share uses the distance
            // from the rear to the CG and the bottom share the distance from the front. Example:
            // 1000 with XRearToCG 3, XFrontToCG 1 and XFrameLength 4 gives 750 on top and 250 on
            // the bottom.
            float topFrameLoad = frameWt * XRearToCG / XFrameLength;
            float bottomFrameLoad = frameWt * XFrontToCG / XFrameLength;





            float temp = 0;
            float maxDownStage = 0;
            float maxUpStage = 0;

            float bpTop2 = 0;
            float bpBot2 = 0;

            // Hole count of the top frame, needed to mirror the chosen hole when the frame is
            // reversed; it stays 11 unless a case below changes it.
            int nUp = 11;


            nErrHole1 = -1;
            nErrHole2 = -1;
            switch (RiggingTop)
            {
                case Rigging.AF_MANUAL:
                    // AF_MANUAL over any other bottom keeps 11.
                    if (RiggingBot == Rigging.ARRAYRAMP || RiggingBot == Rigging.SF_MANUAL)
                    {
                        nUp = 11;
                    }
                    else if (RiggingBot == Rigging.AF_MANUAL)  
                    {
                        nUp = 9;
                    }
                    break;

                case Rigging.SF_MANUAL:
                    nUp = 6;
                    break;


                case Rigging.PB_AIR:
                    nUp = 9;
                    break;

                default:
                    // These ranges rely on enum order between the named members, so reordering
                    // Rigging changes which riggings fall in them.
                    if (RiggingTop >= Rigging._V20p_30p_LIFTS_AIR_EXT && RiggingTop <= Rigging._V20p_30p_LIFTS)
                    {
                        nUp = 14;
                    }
                    else if (RiggingTop >= Rigging.PB_AIR_2_MODULE_HEIGHT_18_05_INCHES && RiggingTop <= Rigging.PB_AIR_EXT_MOTOR_USES_ONLY_1_HOLE_FOR_RIGGING)
                    {
                        nUp = 11;
                    }
                    else if (RiggingTop == Rigging.AF_SB_MANUAL || RiggingTop == Rigging.AF_SB_AIR || RiggingTop == Rigging._V28_VT_AIR || RiggingTop == Rigging.AF_SB)
                    {
                        nUp = 20;
                    }
                    else if (RiggingTop == Rigging.AF_SB_A8_AIR || RiggingTop == Rigging.AF_SB_A8_MANUAL)
                    {
                        nUp = 15;
                    }
                    else if(RiggingTop == Rigging.STACK_AF_A6_MANUAL)
                    {
                        nUp = 30;
                    }
                    else if (RiggingTop == Rigging.AF_SRX906LA_AIR || RiggingTop == Rigging.AF_SRX910LA_AIR)
                    {
                        nUp = 18;
                    }
                    else if (RiggingTop != Rigging.AF_SB_A8)
                    {
                        return;
                    }
                    break;
            }

            // temp is the zero-based index of the chosen top-frame hole, since TFrRPHoleChoice
            // counts from 1. A reversed top frame, unless bRevTopFrNo is set, counts from the
            // other end: with nUp 9 and a choice of 3 the index is 2 normally and 6 reversed.
            temp = TFrRPHoleChoice - 1;
            if (Reversing == ReverseMode.ReverseTopFrame && !bRevTopFrNo)
            {
                temp = nUp - TFrRPHoleChoice;
            }




            // maxUpStage is the top frame limit and bpTop2 its second rating used for the design
            // factor; both stay 0 where no branch matches.
            switch (ld1)
            {
                case 1:
                {
                    if (screwOnRigging)
                    {
                        maxUpStage = Data.AF4889_SH;
                    }
                    else if (pinOnRigging)
                    {
                        maxUpStage = Data.SF4889_SH;
                    }
                    else if (motorRigging)
                    {
                        maxUpStage = Data.V25_AF_SH;
                    }

                    break;
                }

                case 2:
                {
                    // Class 2 (8845 boxes) has a single top limit whatever the rigging.
                    maxUpStage = Data.V20_AF_SH;
                    break;
                }

                case 3:
                {
                    // Order matters in class 3: the rigging-specific tests run before the 1282
                    // box-type test. Here AF_SB_A8_END takes the A6 values, while the dual point
                    // check gives it the A8 ones.
                    if (RiggingTop == Rigging.AF_SB_A8)
                    {
                        maxUpStage = Data.A8_SB;
                        bpTop2 = Data.A8_SB_B;
                    }
                    else if (RiggingTop == Rigging.AF_SB_A8_AIR || RiggingTop == Rigging.AF_SB_A8_MANUAL)
                    {
                            maxUpStage = Data.A8_AF_SH;
                    }
                    else if (RiggingTop == Rigging.STACK_AF_A8_MANUAL)
                    {
                        maxUpStage = Data.A8_MF_SH;
                    }
                    else if (RiggingTop == Rigging.A6_FLY_BAR_STACK || RiggingTop == Rigging.AF_SB_A8_END)
                    {
                        maxUpStage = Data.A6_SB;
                        bpTop2 = Data.A6_SB_B;
                    }
                    else if (RiggingTop == Rigging.STACK_AF_A6_MANUAL)
                    {
                        maxUpStage = Data.A6_MF_SH;
                    }
                    else if (boxTypeTop == BoxTypes._1282_BASS_BUMP || boxTypeTop == BoxTypes._PUMA_1282)
                    {
                        if (RiggingTop == Rigging.AF_SB_A8 || RiggingTop == Rigging.AF_SB_A8_END)
                        {
                            maxUpStage = Data.A12_SB;
                            bpTop2 = Data.A12_SB_B;
                        }
                        else
                        {
                            maxUpStage = Data.A12_AF_SH;
                        }
                    }


                    break;
                }
                case 4:
                {
                    if (RiggingTop == Rigging.AF_SRX906LA_AIR)
                    {
                        maxUpStage = Data.SRX906LA_AF_SH;
                    }
                    else if (RiggingTop == Rigging.AF_SRX910LA_AIR)
                    {
                        maxUpStage = Data.SRX910LA_AF_SH;
                    }
                    break;
                }

                case 5:
                {
                    // B28 top frames carry both a limit and a second rating.
                    maxUpStage = Data.B28_SB;
                    bpTop2 = Data.B28_SB_B;
                    break;
                }
                default:
                {
                    return;
                }
            }

            // cgTop and cgBot hold the design factor each frame allows, not CG positions.
            float cgTop = 0;
            float cgBot = 0;


            // The bottom frame limit maxDownStage and its second rating bpBot2 follow the bottom
            // rigging; a combination with no match leaves both at 0 and skips the bottom checks.
            switch (ld2)
            {
                case 1:
                {
                    // Class 1 bottom limits depend on the kind of bottom frame, and each match
                    // sets both a limit and a second rating.
                    if (RiggingBot == Rigging.SF_MANUAL)
                    {
                        maxDownStage = Data.SF4889_SH;
                        bpBot2 = Data.SF4889;
                    }
                    else if (RiggingBot == Rigging.VPAD_PB_EXT || RiggingBot == Rigging.VPAD_PB_2_MODULE_HEIGHT_18_05_INCHES || RiggingBot == Rigging.VPAD_PB_2_MODULE_HEIGHT_25_24_INCHES)
                    {
                        maxDownStage = Data.V25_PB_SH;
                        bpBot2 = Data.V25_PB;
                    }
                    else if (RiggingBot == Rigging.VPAD_FT_DF_AIR || RiggingBot == Rigging.VPAD_DF_AIR)
                    {
                        maxDownStage = Data.V20_DF_SH;
                        bpBot2 = Data.V20_DF;
                    }
                    break;
                }

                case 2:
                {
                    // Class 2 boxes only get bottom limits with VPAD_PB_AIR_AIR.
                    if (RiggingBot == Rigging.VPAD_PB_AIR_AIR)
                    {
                        maxDownStage = Data.V20_PB_SH;
                        bpBot2 = Data.V20_PB;
                    }
                    break;
                }

                case 3:
                {
                    // Class 3 bottom frames take the matching SB or fly bar stack values.
                    if (RiggingBot == Rigging.AF_SB_A8)
                    {
                        maxDownStage = Data.A8_SB;
                        bpBot2 = Data.A8_SB_B;
                    }
                    else if (RiggingBot == Rigging.A6_FLY_BAR_STACK)
                    {
                        maxDownStage = Data.A6_SB;
                        bpBot2 = Data.A6_SB_B;
                    }
                    else if (RiggingTop == Rigging.AF_SB_A12)
                    {
                        maxDownStage = Data.A12_SB;
                        bpBot2 = Data.A12_SB_B;
                    }
                    break;
                }

                case 4:
                {
                    if (RiggingBot == Rigging.PB_SRX900_MANUAL)
                    {
                        // On a PB_SRX900_MANUAL bottom the 906 scrim type uses the 906 ratings;
                        // any other class 4 box uses the 910 ones.
                        if (boxTypeBot == BoxTypes._SRX906PLA_scrim)
                        {
                            maxDownStage = Data.SRX906LA_PB_SH;
                            bpBot2 = Data.SRX906LA_PB;
                        }
                        else
                        {
                            maxDownStage = Data.SRX910LA_PB_SH;
                            bpBot2 = Data.SRX910LA_PB;
                        }
                    }
                    break;
                }
            }




            // Recomputes the array weight the same way as arrayWt, for the top-limit ratio.
            float arrayFrameWt = RiggingArrayModel.ArrayWt(ArrayMdl, Data);

            // If the cabinets exceed the top limit, the chosen hole is marked in nErrHole1, a
            // short report is written, and the method returns before the bottom and design factor
            // checks.
            if (maxUpStage / arrayFrameWt < 1.0f)
            {
                string rname = Enum.GetName(typeof(Rigging), (Rigging)RiggingTop).Replace("_", "-");
                ErrMessageSH = "The number of cabinets exceeds the maximum limit for the " + rname;

                nErrHole1 = (int)temp;

                if (bOutFile)
                {
                    if (sw == null || sw.BaseStream == null)
                    {
                        sw = new StreamWriter(FileName, true);
                    }

                    sw.WriteLine("Dual Frame Load");
                    sw.WriteLine("Top Frame Limit: \t" + maxUpStage.ToString());
                    sw.WriteLine("Weight: \t" + arrayWt.ToString());
                    sw.WriteLine("");

                    sw.Close();

                }

                return;
            }

            nErrHole1 = -1;

            if (maxDownStage > 0.0f)
            {
                // The bottom limit is compared with RearLoadMetric, not with bottomFrameLoad; a
                // ratio below 1 sets the cabinet-limit message.
                if (maxDownStage / RearLoadMetric < 1.0f)
                {
                    // The bottom rigging name drops "-EB" after hyphenation, so a name containing
                    // _EB is shown without that part.
                    string rname = Enum.GetName(typeof(Rigging), (Rigging)RiggingBot).Replace("_", "-").Replace("-EB", "");
                    ErrMessageSH = "The number of cabinets exceeds the maximum limit for the " + rname;
                }
            }

            nErrHole2 = -1;

            // Full report: weight, top limit, computed bottom load and bottom limit, appended as
            // in the other checks.
            if (bOutFile)
            {
                if (sw == null || sw.BaseStream == null)
                {
                    sw = new StreamWriter(FileName, true);
                }

                sw.WriteLine("Dual Frame Load");
                sw.WriteLine("Weight: \t" + arrayWt.ToString());
                sw.WriteLine("Top Frame Limit: \t" + maxUpStage.ToString());
                sw.WriteLine("Bottom Frame Load: \t" + bottomFrameLoad.ToString());
                sw.WriteLine("Bottom Frame Limit: \t" + maxDownStage.ToString());
                sw.WriteLine("");

                sw.Close();

            }


            // The top frame's second rating over its share of the load gives the design factor it
            // allows. Example: bpTop2 6000 and topFrameLoad 750 give 8. DesignFactor only moves
            // down, and a value under 4 sets the message and returns, so the bottom test cannot
            // overwrite it.
            if (bpTop2 > 0.0f)
            {
                cgTop = bpTop2 / topFrameLoad;

                if (DesignFactor > cgTop)
                {
                    DesignFactor = cgTop;
                }

                if (DesignFactor < 4.0f)
                {
                    MessageReporter.ErrMessage = "Array Frame Load Exceeds Load Limit!";
                    return;
                }
            }


            // Same test for the bottom frame using bottomFrameLoad, ending with a pull-back frame
            // message when the design factor falls under 4.
            if (bpBot2 > 0.0f)
            {
                cgBot = bpBot2 / bottomFrameLoad;

                if (DesignFactor > cgBot)
                {
                    DesignFactor = cgBot;
                }

                if (DesignFactor < 4.0f)
                {
                    MessageReporter.ErrMessage = "Pull Back Frame Load Exceeds Load Limit!";
                    return;
                }
            }
        }
    }
}
