/*
 * Works out how close a hung loudspeaker array comes to its rigging load limits, keeping the
 * smallest limit-to-load ratio in the shared DesignFactor and setting MessageReporter.ErrMessage
 * when that ratio falls below 4. CheckFrameLoading sends several box families to their own
 * routines, including CheckFrameLoadingA12 here, and otherwise checks the top frame (with
 * pull-back links when the bottom is linked) before walking every box to check the hinge links
 * that carry the boxes below it. The checks only ever lower DesignFactor, so the caller must set
 * its starting value first. StartLoadsExp clears an old report file and sets bOutFile, so the next
 * check also appends tab-separated load tables through the shared writer sw.
 */
#region   Using Directives

using System;
using System.IO;

using ELRITRA;
using LACUtilities;

#endregion

namespace LACModel
{
	/// <summary>
	/// Class ConfigModel.
	/// </summary>
	public partial class  ConfigModel: BaseVM
	{
		#region --------------   Methods --------------


        /// <summary>
        /// Runs in two stages: a frame stage that rates the top frame (or the linked pull-back
        /// path) against the whole array, then a per-box stage that rates each box's hinge links
        /// against the weight hanging below that box. An empty array returns at once, and so do the
        /// box families sent to specialised routines. Each stage compares a limit with a load and
        /// lowers DesignFactor to the smaller ratio.
        /// </summary>
        private void CheckFrameLoading()
        {            
			/*
            OAx Calculation

			tanb = rise/run

			Wx = W - Ws
			Wy = Wb - Wb/Wx*Ws
			OG = Ws * (OGx_sb - OGx_b)/(OGx_b - OGx_o)

			Tx = Wx * (OGx * tanb - OGy)/(OCx * tanb - OCy)
			Ty = Tx * tanb
			OAx = Wx + Tx
			OAy = Wy + Ty

			*/

            if (ArrayMdl.NumBoxes == 0)
                return;

            // Dispatch is decided by the first box alone, and every specialised branch returns, so
            // none of the generic code below runs for these families.
            if (Helper.IsOneOf(ArrayMdl.FirstBox.Type, BoxTypes.MARTIN_LA12, BoxTypes.MARTIN_LA12X))
            {
                CheckFrameLoadingA12();
                return;
            }
            else if (Helper.IsOneOf(ArrayMdl.FirstBox.Type, BoxTypes.CROSS_LA6M5, BoxTypes.CROSS_LA6))            
            {
                CheckFrameLoadingA6();
                return;
            }
            else if (Helper.IsOneOf(ArrayMdl.FirstBox.Type, BoxTypes.CROSS_LA8M5, BoxTypes.CROSS_LA8))            
            {
                CheckFrameLoadingA8();
                return;
            }
            else if (ArrayMdl.FirstBox.Type ==BoxTypes.CROSS_SRX715)            
            {
                // This family is matched with a plain equality test, not Helper.IsOneOf, because
                // it is a single type.
                CheckFrameLoadingB28();
                return;
            }
            else if (ArrayMdl.FirstBox.Type == BoxTypes.CROSS_SRX712 || ArrayMdl.FirstBox.Type == BoxTypes.CROSS_SRX718)            
            {
                CheckFrameLoadingSRX();
                return;
            }

            float TotalWeight = RiggingArrayModel.ArrayWt(ArrayMdl, Data) + FrameWeight;
            float Ax = 0; 			// Total hang weight x location.
            float W = 0;
            float RPx = 0;
            float Beta = ArrayMdl.FirstBox.ActualPointingAngle;
            float P = 0;			// Hinge spacing (inches)
            float Px = 0;			// change in x location from hinge to top of speaker.
            float Ratio = 0;		// limiting front frame ratio
            float Ratio1 = 0;		// frame rear weight ratio

            float PLx = 0;
            float RP = 0;			// rear frame load
            float RA = 0;			// front frame load
            float tanbeta = 0;
            float lx = 0;
            float lox = 0;
            float Ty = 0;
            float Tx = 0;
            float AFx = 0;
            float Wx = 0;			// Frame Weight

            float FOx = 0;
            float FLx = 0;
            float FLy = 0;

            // Builds the weight-weighted sum of x positions (moment) and the total weight for all
            // boxes. A box with the add-on accessory adds Data.V20_DFWeight at AdgravityX of that
            // box. Example: boxes of 50 at x 0.2 and 30 at x 0.6 give Ax 28 and W 80.
            for (int boxIndex = 0; boxIndex < ArrayMdl.NumBoxes; boxIndex++)
            {
                Ax += ArrayMdl.Speakers[boxIndex].XGravityX * RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[boxIndex], Data);
                //sum of the box weights * their cg locations
                W += RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[boxIndex], Data);
                //total weight of the boxes
                if (ArrayMdl.Speakers[boxIndex].Accessory.Value == AccessoryType.ACCESSORY_ADDON)
                {
                    W += Data.V20_DFWeight;
                    Ax += AdgravityX[boxIndex] * Data.V20_DFWeight;
                }
            }

            // Any bottom rigging adds the bottom frame's weight and its moment about the same
            // origin, so the later CG includes that frame.
            if (RiggingBot != Rigging.NONE)
            {
                Ax += BottomFrameCGX * BottomFrameWeight;
                W += BottomFrameWeight;
            }

            // Turns the moment sum into the CG x position; in the example above 28 / 80 gives
            // 0.35. If every summed weight were zero, float division would give NaN here rather
            // than throwing.
            Ax /= W;	//CG of the beacon+boxes. Calculated from the back position of the beacon at (0,0)
            //after the limit frame locations were updated this needs to be recalculated to look the same as what was being done before. 

            bool bBottomLinked = false;

            // Slope used to split the pull-back load into x and y parts; it keeps the value 1
            // unless the bottom is linked.
            float RATIO = 1;
            float OGx = -CGXYaxisX1;                                        // X Coordinate of Top of Beacon Rear Rigging Hole from Flying Frame CG
            float OCx = -FrontRigPointaxisX1;                              // X Coordinate of Front Rear Rigging Hole from Flying Frame CG
            float OAx = -RearRigPointaxisX1;                              // X Coordinate of Rear Rigging Hole from Flying Frame CG
            float OAy = RearRigPointaxisY1;                              // Y Coordinate of Rear Rigging Hole from Flying Frame CG
           
            // The rear rig point values read just above are replaced by element 14 of THX and THY,
            // and only these values reach the calculations that follow.
            OAx = -THX[14];                  // X Coordinate of Rear Rigging Hole from Flying Frame CG
            OAy = THY[14];                  // Y Coordinate of Rear Rigging Hole from Flying Frame CG
    
            // BottomPortion is the adjusted total less the top frame, that is, the weight the top
            // frame's links must carry. Example: 500 total with a 40 top frame gives 460. The
            // local TotalWeight hides the member of the same name, so this.TotalWeight is needed
            // to read the member.
            Wx = GetFrameWeight(this.RiggingTop, ArrayMdl.FirstBox.Type); // Weight of the Top Frame
            TotalWeight = this.TotalWeight;                                  // Adjusted Total Weight
            float BottomPortion = TotalWeight - Wx;

            // if there are two bottom link bars, bottom box is the prime mover and has 4 to 1 DF by itself.
            if ((RiggingBot == Rigging.TWO_HIGH_SINGLE_BAR) || (RiggingBot == Rigging.TWO_HIGH_SINGLE_BAR_CHAINHOIST) ||
                (RiggingBot == Rigging.TWO_HIGH_DOUBLE_BAR) || (RiggingBot == Rigging.TWO_HIGH_DOUBLE_BAR_CHAINHOIST))
            {
                // Marks the linked case, so the per-box stage uses the pull-back geometry and
                // skips the rear-link ratio.
                bBottomLinked = true;
                float Box1LowerLinkX, Box1LowerLinkY, Box1UpperLinkX;
                if (RiggingBot == Rigging.TWO_HIGH_SINGLE_BAR)
                {
                    // new data for single bar rigging (top two boxes are lower)
                    // there appears to be double 0.404 (y) in new part numbers, so need to make
                    // special adjustment to y location.
                    float box1lowerlinky = -(0.404f - (ExtBarPos - 1) * 0.0762f) - 0.546f;
                    // The lower link y offset moves with ExtBarPos in steps of 0.0762. Example:
                    // ExtBarPos 1 gives -(0.404) - 0.546 = -0.95, and ExtBarPos 3 gives -(0.404 -
                    // 0.1524) - 0.546 = -0.7976.
                    Box1LowerLinkX = 0.08f;
                    // _apa1Sin is the sin of AngleProtectorAngle restated (-1* sin(angle))
                    // because sin is the opposition of the y coordinate and hypotenus
                    // so opposed*hypotenus
                    Box1LowerLinkY = box1lowerlinky * _apa1Cos + Box1LowerLinkX * _apa1Sin;
                    // Together with the line above, this rotates the point (Box1LowerLinkX,
                    // box1lowerlinky) by the angle whose cosine and sine are _apa1Cos and
                    // _apa1Sin: the rotated y goes into Box1LowerLinkY and the rotated x into
                    // Box1UpperLinkX.
                    Box1UpperLinkX = -box1lowerlinky * _apa1Sin + Box1LowerLinkX * _apa1Cos;
                    // Lever rule that gives the rear point the share of TotalWeight set by where
                    // OG lies between OC and OA. Example: OCx 0, OAx 1, OGx 0.25 and 400 total
                    // give RPx 100. If OAx equals OCx the result is infinite.
                    RPx = TotalWeight * (OGx - OCx) / (OAx - OCx);
                }
                else if (RiggingBot == Rigging.TWO_HIGH_SINGLE_BAR_CHAINHOIST ||
                    RiggingBot == Rigging.TWO_HIGH_DOUBLE_BAR_CHAINHOIST)
                {//POLYBAR - New J and K 
                    // Chain-hoist variants use their own base, step and offset. Example: ExtBarPos
                    // 1 gives -0.457 - 0.756 = -1.213, and each further position adds 0.0635.
                    float box1lowerlinky = -(0.457f - (ExtBarPos - 1) * 0.0635f) - 0.756f;
                    Box1LowerLinkX = 0.095f;
                    Box1LowerLinkY = box1lowerlinky * _apa1Cos + Box1LowerLinkX * _apa1Sin;
                    Box1UpperLinkX = -box1lowerlinky * _apa1Sin + Box1LowerLinkX * _apa1Cos;
                    RPx = TotalWeight * (OGx - OCx) / (OAx - OCx);
                }
                else
                {
                    // old data for single bar rigging (where bottom box is raised above bottom)
                    Box1LowerLinkY = THX[9];
                    // For the remaining linked case, TWO_HIGH_DOUBLE_BAR, the link point comes
                    // straight from element 9 of THX and THY, and RPx keeps its starting value of
                    // zero.
                    Box1UpperLinkX = THY[9];
                }
                // With no pull-back option chosen the rear share is dropped, so only the moment of
                // BottomPortion drives the tension below.
                if (_lac.ConfigVM.PullBackOptions.ModelValue == PullBackOption.NONE)
                    RPx = 0;
                // Slope between the link point and the element 14 point. Example: THY 0.5, link x
                // 0.1, THX 0.3, link y -0.1 gives 0.4 / -0.4 = -1. Equal x values make the slope
                // infinite, so Tx becomes zero.
                RATIO = (THY[14] - Box1UpperLinkX) / -(THX[14] - Box1LowerLinkY);
                // Moment balance: the moment of BottomPortion about the origin, less that of the
                // rear share at OAx, divided by the lever arm of a force along the slope. That
                // gives the vertical part Ty, and Tx follows from the slope.
                Ty = (OGx * BottomPortion - OAx * RPx) / (OAx - OAy / RATIO);//POLYBAR
                Tx = Ty / RATIO;
                // Magnitude of the pull-back force; Tx 3 and Ty 4 give 5.
                minPullbackLoad = (float)Math.Sqrt((Tx * Tx) + (Ty * Ty));
                // The limit depends on the bottom rigging: single bar uses V20_PB, double-bar
                // chain hoist uses V20_DF, and the other two linked kinds use V25_PB.
                float APullBackLimit = 0;
                if (RiggingBot == Rigging.TWO_HIGH_SINGLE_BAR)
                {
                    APullBackLimit = Data.V20_PB;
                }
                else if (RiggingBot == Rigging.TWO_HIGH_DOUBLE_BAR_CHAINHOIST)
                {
                    APullBackLimit = Data.V20_DF;
                }
                else
                {
                    APullBackLimit = Data.V25_PB;
                }

                // Example: a limit of 2000 over a load of 400 gives 5, which passes. A zero load
                // gives positive infinity, so neither the error flag nor DesignFactor changes.
                float PullBackDF = APullBackLimit / minPullbackLoad;
                bPBLoadError = PullBackDF < 4;
                if (DesignFactor > PullBackDF) DesignFactor = PullBackDF;

                // The top frame carries the box weight W less the vertical pull-back Ty, together
                // with the reaction to the horizontal part. Both parts are combined into one load.
                float wRPy = -Tx;
                float Wy1 = W - Ty;

                float TopPhaseLoad = (float)Math.Sqrt((wRPy * wRPy) + (Wy1 * Wy1));

                // The front limit for the linked case also depends only on whether the bottom is a
                // single bar.
                if (RiggingBot == Rigging.TWO_HIGH_SINGLE_BAR)
                {
                    FrontLimit = Data.V20_AF;
                }
                else
                {
                    FrontLimit = Data.V25_AF;
                }
                float FrontRatio = FrontLimit / TopPhaseLoad;
                if (DesignFactor > FrontRatio)
                    DesignFactor = FrontRatio;

                BoxTypes btype = ArrayMdl.FirstBox.Type;
                // Frame-stage report block. A missing writer, or one with no underlying stream, is
                // replaced by a new one that appends to FileName.
                if (bOutFile)
                {
                    if (sw == null || sw.BaseStream == null)
                        sw = new StreamWriter(FileName, true);

                    sw.WriteLine("Top Box: \t" + btype.ToString());
                    sw.WriteLine("Bottom Box: \t" + ArrayMdl.BoxAtEnd.Type.ToString());
                    sw.WriteLine("Top Frame: \t" + RiggingTop.ToString());
                    sw.WriteLine("Bottom Frame: \t" + RiggingBot.ToString());
                    sw.WriteLine("");
                    sw.WriteLine("Pull Back Limit: \t" + APullBackLimit.ToString("0.#"));
                    sw.WriteLine("minPullbackLoad: \t" + minPullbackLoad.ToString("0.#"));
                    sw.WriteLine("Design Factor:    \t" + PullBackDF.ToString("0.#"));
                    sw.WriteLine("");
                    sw.WriteLine("Frame Front Limit: \t" + FrontLimit.ToString("0.#"));
                    sw.WriteLine("Frame Front Load: \t" + TopPhaseLoad.ToString("0.#"));
                    sw.WriteLine("Design Factor:    \t" + FrontRatio.ToString("0.#"));
                    sw.WriteLine("");
                    sw.WriteLine("OGx: \t" + OGx.ToString("0.###"));
                    sw.WriteLine("OCx: \t" + OAx.ToString("0.###"));
                    sw.WriteLine("OCy: \t" + OAy.ToString("0.###"));
                    sw.WriteLine("W: \t" + BottomPortion.ToString("0.###"));
                    // In this block the "S" line prints RPx and the "tanBeta" line prints RATIO.
                    sw.WriteLine("S: \t" + RPx.ToString("0.###"));
                    sw.WriteLine("tanBeta: \t" + RATIO.ToString("0.###"));
                    sw.WriteLine("Ty: \t" + Ty.ToString("0.###"));
                    sw.WriteLine("Tx: \t" + Tx.ToString("0.###"));
                    sw.WriteLine("");
                }
            }
            else
            {
                // Without linked bottoms there is no pull-back path, so the pull-back error flag
                // is cleared.
                bPBLoadError = false;
                BoxTypes btype = ArrayMdl.FirstBox.Type;
                // For this family the front limit follows the top frame, and the rear limit starts
                // equal to it and is then raised or lowered to suit the bottom rigging.
                if (Helper.IsOneOf(btype, BoxTypes.JBLINE_27, BoxTypes.JBLINE_25F, BoxTypes.JBLINE_SERIES2) )
                {
                    if (RiggingTop == Rigging.SINGLE_BAR_AF)
                    {
                        FrontLimit = Data.AF4889;
                    }
                    else if (RiggingTop == Rigging.SINGLE_BAR_SF)
                    {
                        FrontLimit = Data.SF4889;
                    }
                    else
                    {
                        FrontLimit = Data.V25_AF;
                    }
                    RearLimit = FrontLimit;

                    if (RiggingBot == Rigging.DOUBLE_BAR_PB)
                    {
                        RearLimit = Data.V25_PB;
                    }
                    else if (RiggingBot == Rigging.SINGLE_BAR_SF)
                    {
                        RearLimit = Data.SF4889;
                    }
                    else if (RiggingBot == Rigging.SINGLE_BAR_DF)
                    {
                        RearLimit = Data.V20_DF;
                    }

					// PLx stays at zero for this family, so FOx below is zero too.
					P = Data.BoxHingeSpacingV25;
                } //Box
                else if (Helper.IsOneOf(btype, BoxTypes.V20, BoxTypes.VS22))
                {
                    // This family uses one front limit, and a rear limit that changes only for the
                    // single-bar pull-back bottom.
                    FrontLimit = Data.V20_AF;
                    RearLimit = FrontLimit;
                    if (RiggingBot == Rigging.SINGLE_BAR_PB)
                    {
                        RearLimit = Data.V20_PB;
                    }

                    P = Data.BoxHingeSpacingV20;
                    // Any other first-box type ends the check here, before both the frame stage
                    // and the per-box stage.
                    PLx = Data.V25_FrontLinkX;
                }
                else // if the box is not any of the above, return
                    return;

                // Beta is used as radians by Math.Cos and Math.Tan. Example: P 10 and Beta 0 give
                // Px 10 and tanbeta 0.
                Px = (float)(P * Math.Cos(Beta));                            // Delta x due to speaker ang
                tanbeta = (float)Math.Tan(Beta);                            // Speaker slope
                // Horizontal offset of the front link, scaled by the cosine held in _apa1Cos.
                FOx = PLx * _apa1Cos;

                // These bottom riggings carry part of the weight at the rear point, so the split
                // uses the lever rule and no hinge geometry.
                if (RiggingBot == Rigging.DOUBLE_BAR_PB || RiggingBot == Rigging.SINGLE_BAR_SF ||
                    RiggingBot == Rigging.SINGLE_BAR_PB || RiggingBot == Rigging.SINGLE_BAR_DF)
                {
                    if (RiggingBot == Rigging.DOUBLE_BAR_PB)
                    {
                        AFx = Data.V25_PB;
                    }
                    else if (RiggingBot == Rigging.SINGLE_BAR_SF)
                    {
                        AFx = Data.SF4889;
                    }
                    else if (RiggingBot == Rigging.SINGLE_BAR_PB)
                    {
                        AFx = Data.V20_PB;
                    }
                    else if (RiggingBot == Rigging.SINGLE_BAR_DF)
                    {
                        AFx = Data.V20_DF;
                    }
                    // RA is the remainder, so the front and rear loads always add up to
                    // TotalWeight. Example: 400 total with RPx 100 gives RA 300 and RP 100.
                    RPx = TotalWeight * (OGx - OCx) / (OAx - OCx);
                    RA = TotalWeight - RPx;
                    RP = RPx;
                }
                else
                {
                    // Hinge model: Px(1 + tan²β) equals P / cos β, so lx is the moment of
                    // BottomPortion about the hinge over that arm. Example: P 10, β 0, OGx 0.5 and
                    // 460 give lx 23, lox 0 and RP 23.
                    lx = (OGx * BottomPortion) / (Px * (1 + tanbeta * tanbeta));
                    lox = -lx * tanbeta;
                    FLy = W - lx;
                    FLx = -lox;
                    // The front load is the magnitude of the box weight W less lx vertically,
                    // together with the opposite of the hinge's horizontal part.
                    RA = (float)Math.Sqrt((FLx * FLx) + (FLy * FLy));
                    RP = (float)Math.Sqrt((lox * lox) + (lx * lx));
                }
                Ratio = FrontLimit / RA;
                Ratio1 = RearLimit / RP;
                // With a single pick point the whole weight W sits on one point, so both ratios
                // are taken against W and the geometric loads are ignored.
                if (!DualORQuadPoint)
                {
                    Ratio = FrontLimit / W;
                    Ratio1 = RearLimit / W;
                }

                if (DesignFactor > Ratio)
                    DesignFactor = Ratio;

                if (DesignFactor > Ratio1)
                    DesignFactor = Ratio1;

                if (bOutFile)
                {
                    if (sw == null || sw.BaseStream == null)
                        sw = new StreamWriter(FileName, true);

                    sw.WriteLine("Top Box: \t" + btype.ToString());
                    sw.WriteLine("Bottom Box: \t" + ArrayMdl.BoxAtEnd.Type.ToString());
                    sw.WriteLine("Top Frame: \t" + RiggingTop.ToString());
                    sw.WriteLine("Bottom Frame: \t" + RiggingBot.ToString());
                    sw.WriteLine("");
                    sw.WriteLine("Frame Front Limit: \t" + FrontLimit.ToString("0.#"));
                    sw.WriteLine("Frame Front Load: \t" + RA.ToString("0.#"));
                    sw.WriteLine("Design Factor:    \t" + Ratio.ToString("0.#"));
                    sw.WriteLine("");
                    sw.WriteLine("Frame Rear Limit: \t" + RearLimit.ToString("0.#"));
                    sw.WriteLine("Frame Rear Load:  \t" + RP.ToString("0.#"));
                    sw.WriteLine("Design Factor:    \t" + Ratio1.ToString("F02"));
                    sw.WriteLine("");
                }
            }
            // A frame failure sets the message. Without a report the method stops here; with one
            // it continues so the per-box table is still written.
            if (DesignFactor < 4)
            {
                MessageReporter.ErrMessage = "Array Frame Load Exceeds Load Limit!";
                if (!bOutFile)
                    return;
            }

            if (bOutFile)
            {
                if (sw == null || sw.BaseStream == null)
                    sw = new StreamWriter(FileName, true);
                // Header labels match the row values by position: Ox is FOx, Gx is Ax, OCx is OAx,
                // OA is P, OAx is Px, tan is tanbeta, W is BottomPortion, Ry is lx, Rx is lox, Fy
                // is FLy and Fx is FLx.
                sw.WriteLine("Box # \tBox Type \tFront Load \tFront Limit \tDesignFactor \tRear Load \tRear Limit \tDesignFactor \tOx \tGx \tOGx \tOCx \tOA \tOAx \ttan \tW \tRy \tRx \tFy \tFx");
            }

            // Each box i is checked for the load from boxes i to the end plus the bottom frame.
            // The limits are twice the per-frame values for its type.
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                BoxTypes gt = ArrayMdl.Speakers[i].Type;

                FrontLimit = 0;
                RearLimit = 0;

                if (Helper.IsOneOf(gt, BoxTypes.JBLINE_27, BoxTypes.JBLINE_SERIES2, BoxTypes.JBLINE_SERIES1))
                {
                    FrontLimit = Data.FrameV25_Fr_lim * 2;
                    RearLimit = Data.FrameV25_Rr_lim * 2;
                }
                else if (Helper.IsOneOf(gt, BoxTypes.V20))
                {
                    FrontLimit = Data.FrameV20Fr_lim * 2;
                    RearLimit = Data.FrameV20Rr_lim * 2;
                }
                else if (Helper.IsOneOf(gt, BoxTypes.VS22, BoxTypes.JMO30))
                {
                    FrontLimit = Data.FrameS25_lim * 2;
                    RearLimit =  FrontLimit;
                }
                else if(gt == BoxTypes.JBLINE_25F)
                {
                    FrontLimit = Data.FrameV25_CSFr_lim * 2;
                    RearLimit = Data.FrameV25_CSRr_lim * 2;
                }
                else
                {
                    // An unlisted box type ends the whole check at this box, before the later
                    // boxes are checked and before the writer is closed at the end.
                    return;
                }

                // The sums start again for each box, so box i sees only its own weight and the
                // weight beneath it.
                TotalWeight = 0;
                Ax = 0;

                for (int i1 = i; i1 < ArrayMdl.NumBoxes; i1++)
                {
                    // Sums moment and weight for box i and every box below it, and adds the add-on
                    // accessory's weight at its own x position the same way as the whole-array
                    // sum.
                    Ax += ArrayMdl.Speakers[i1].XGravityX * RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[i1], Data);//calculating the xAXIS cog of the array
                    TotalWeight += RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[i1], Data);
                    if (ArrayMdl.Speakers[i1].Accessory.Value == AccessoryType.ACCESSORY_ADDON)
                    {
                        TotalWeight += Data.V20_DFWeight;
                        Ax += AdgravityX[i1] * Data.V20_DFWeight;
                    }
                }

                // The moment uses BottomFrameWeight, while the weight added below depends on the
                // bottom rigging kind.
                if (RiggingBot != Rigging.NONE)
				  Ax += BottomFrameCGX * BottomFrameWeight;//the 0,0 reference is the front of the beacon.  

				// Bottom kinds not listed here, such as TWO_HIGH_DOUBLE_BAR_CHAINHOIST and
				// SINGLE_BAR_DF, add no frame weight to this total.
				if (RiggingBot == Rigging.SINGLE_BAR_SF) // 1 Single Bar Bottom SF 29.3, 25.1
					TotalWeight += ELRITRA.Data.getValueForDimension(ArrayMdl.LastBox.Type, BoxDimension_.SF_FRAME_WEIGHT);
				else if (RiggingBot == Rigging.SINGLE_BAR_AF) // 1 Single Bar Bottom AF 29.2, 25.1
                    TotalWeight += ELRITRA.Data.getValueForDimension(ArrayMdl.LastBox.Type, BoxDimension_.AF_FRAME_WEIGHT);
				else if (RiggingBot == Rigging.SINGLE_BAR_PB || RiggingBot == Rigging.TWO_HIGH_SINGLE_BAR)
					// 1 Single Bar Bottom PB 29.3, 29.4 (V20 Bottom Frame)
                    TotalWeight += Data.V20_PB_FrameWeight;
				else if (RiggingBot == Rigging.DOUBLE_BAR_PB || RiggingBot == Rigging.TWO_HIGH_DOUBLE_BAR ||
                    RiggingBot == Rigging.TWO_HIGH_SINGLE_BAR_CHAINHOIST) // (V25 Bottom Frame)
                    TotalWeight += Data.V25_PB_FrameWeight;
                // CG of the part hanging from box i, with its origin at the front of the beacon.
                Ax /= TotalWeight;
				//Beta equals the rigging angle of the speaker we're calculating
                Beta = ArrayMdl.Speakers[i].ActualPointingAngle;
					// Hinge spacing follows the type of box i, not of the first box.
					if (Helper.IsOneOf(gt, BoxTypes.JBLINE_SERIES2, BoxTypes.JBLINE_SERIES1, BoxTypes.JBLINE_27,BoxTypes.JBLINE_25F))
						{
						P = Data.BoxHingeSpacingV25;
						}
					else if (Helper.IsOneOf( gt,  BoxTypes.VS22, BoxTypes.JMO30, BoxTypes.V20))
						{
						P = Data.BoxHingeSpacingV20;
						}
					else
						{
						P = Data.BoxHingeSpacing86;
						}
				
                    // Example: P 10 and Beta 0.1 rad give Px ≈ 9.95 and tanbeta ≈ 0.1003.
                    float cosBeta = (float)Math.Cos(Beta);
					tanbeta = (float)Math.Tan(Beta);
       				Px = P * cosBeta;
				
					// Choose one of three load models: no bottom frame, a linked bottom, or a
					// bottom that carries part of the load at the rear.
					if (RiggingBot == Rigging.NONE)
                    {
						FOx = PLx * cosBeta;
                        // Moment arm from the top of box i plus the front-link offset FOx to the
                        // CG of the hanging part, times its weight, over P / cos β. PLx is nonzero
                        // only when the first box is V20 or VS22.
                        lx = -(Ax - ArrayMdl.Speakers[i].XTopOfBox - FOx) * TotalWeight / (Px * (1 + tanbeta * tanbeta));
						lox = -lx*tanbeta;
						FLy = TotalWeight - lx;
						FLx = -lox;
						RA=(float)(Math.Sqrt((FLx*FLx)+(FLy*FLy)));
						RP=(float)(Math.Sqrt((lox*lox)+((lx)*(lx))));
					}
					else if (bBottomLinked)
                    {
						// Same sloped-tension balance as the frame stage, using this box's moment.
						// RP is not updated here, and the rear ratio is not applied to
						// DesignFactor for linked bottoms.
						Ty = Ax * TotalWeight / (THX[14] - THY[14] / RATIO);
                        Tx = Ty / RATIO;
						FLx = -Tx;
						FLy = TotalWeight - Ty;
						RA = (float)(Math.Sqrt((FLx * FLx) + (FLy * FLy)));
					}
                    else
                    {
						// Geometry is taken from the top of box i. RPx keeps the rear share worked
						// out in the frame stage, which is zero unless a rear-carrying bottom
						// rigging was found.
						BottomPortion = TotalWeight;
                        FOx = ArrayMdl.Speakers[i].XTopOfBox;
						OGx = FOx - Ax;//Top of Speaker - CofG of the Array(includes frames).  Beacon @ (0,0)
						OAx = FOx - RearRigPointaxisX1;
                        lx = (OGx * BottomPortion - OAx * RPx) / (Px * (1 + tanbeta * tanbeta));
						lox = -lx*tanbeta;
						// The rear share RPx is taken off the vertical load along with lx, and its
						// moment is taken off in lx.
						FLy = BottomPortion - lx - RPx;
						FLx = -lox;
						RA = (float)(Math.Sqrt((FLx * FLx) + (FLy * FLy)));
						RP = (float)(Math.Sqrt((lox * lox) + ((lx) * (lx))));
					}

                    // Ratios are computed before the report row so that the row shows the values
                    // used for DesignFactor.
                    Ratio = FrontLimit / RA;
                    Ratio1 = RearLimit / RP;
                    
                    // The writer is not reopened here; it relies on the header step above having
                    // opened it.
                    if (bOutFile)
                    {
                        sw.WriteLine((i + 1).ToString() + "\t" + gt.ToString() + "\t" +
                                        RA.ToString("0.#") + "\t" + FrontLimit.ToString("0.#") + "\t" + 
                                        Ratio.ToString("F02") + "\t" +
                                        RP.ToString("0.#") + "\t" +
                                        RearLimit.ToString("0.#") + "\t" + 
                                        Ratio1.ToString("F02") + "\t" +
                                        FOx.ToString("0.###") + "\t" +
                                        Ax.ToString("0.###") + "\t" + 
                                        OGx.ToString("0.###") + "\t" +
                                        OAx.ToString("0.###") + "\t" +
                                        P.ToString("0.###") + "\t" +
                                        Px.ToString("0.###") + "\t" +
                                        tanbeta.ToString("0.###") + "\t" +
                                        BottomPortion.ToString("0.###") + "\t" +
                                        lx.ToString("0.###") + "\t" +
                                        lox.ToString("0.###") + "\t" +
                                        FLy.ToString("0.###") + "\t" +
                                        FLx.ToString("0.###"));
                    }
					// The rear ratio is applied only when bBottomLinked is false.
					if (DesignFactor > Ratio)
						DesignFactor = Ratio;
					if (!bBottomLinked)
					if (DesignFactor > Ratio1)
						DesignFactor = Ratio1;

                    // The message is set only if none is set yet, so an earlier frame-stage
                    // message stays in place.
                    if(MessageReporter.ErrMessage.Length == 0 && DesignFactor < 4)
                    {
                        MessageReporter.ErrMessage = "Array weight/configuration exceeds load limit conditions for 4:1 Safety Factor.";
                    }
			}

			// The report writer is closed once after all boxes. bOutFile stays set after this
			// method.
			if (bOutFile)
				sw.Close();
        }        

        /// <summary>
        /// A12 version of the check. Limits depend on the top rigging and frame orientation, Beta
        /// gets a fixed angle correction, and dual or quad pick points are handled separately from
        /// a single point. It ends with the same per-box hinge pass as the generic method, using
        /// fixed A12 link limits that are not doubled.
        /// </summary>
        private void CheckFrameLoadingA12() //temporarily for A12 type Arrays (tri & dual), 'CheckFrameLoading' checks the rest
        {
            if (ArrayMdl.NumBoxes == 0)
                return;
            float TotalWeight = RiggingArrayModel.ArrayWt(ArrayMdl, Data) + FrameWeight;
            float Ax = 0; 			// Total hang weight x location.
            float W = 0;
            float RPx = 0;
            float Beta = ArrayMdl.FirstBox.ActualPointingAngle;
            float P = 0;			// Hinge spacing (inches)
            float Px = 0;			// change in x location from hinge to top of speaker.
            float Ratio = 0;		// limiting front frame ratio
            float Ratio1 = 0;		// frame rear weight ratio

            float RP = 0;			// rear frame load
            float RA = 0;			// front frame load
            float tanbeta = 0;
            float lx = 0;
            float lox = 0;

            float FOx = 0;
            float FLx = 0;
            float FLy = 0;

            for (int boxIndex = 0; boxIndex < ArrayMdl.NumBoxes; boxIndex++)
            {
                Ax += ArrayMdl.Speakers[boxIndex].XGravityX * RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[boxIndex], Data);
                //sum of the box weights * their cg locations
                W += RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[boxIndex], Data);
                //total weight of the boxes
            }

            if (RiggingBot != Rigging.NONE)
            {
                Ax += BottomFrameCGX * BottomFrameWeight;
                W += BottomFrameWeight;
            }

            Ax /= W;	//CG of the beacon+boxes. Calculated from the back position of the beacon at (0,0)
            //after the limit frame locations were updated this needs to be recalculated to look the same as what was being done before. 

            bPBLoadError = false;
            BoxTypes btype = ArrayMdl.FirstBox.Type;

            // A single rig point uses one limit for front and rear. Breakback-style and
            // optimum-style frames swap which A12 limit is front and which is rear. For any other
            // RiggingTop both limits keep the values they already held.
            if (RiggingTop == Rigging.TOP_AF_SINGLERIGPOINT)
            {
                FrontLimit = Data.A12_SB_B;
                RearLimit = FrontLimit;
            }
            else if (RiggingTop == Rigging.TOP_AF_BREAKBACK || (RiggingTop == Rigging.TOP_AF_HORIZONTAL_ADAPTER && FrameOrientation == FrameOrientationType.ORIGINAL))
            {
                FrontLimit = Data.A12_AF_B;
                RearLimit = Data.A12_AF_O;
            }
            else if (RiggingTop == Rigging.TOP_AF_OPTIMUM || RiggingTop == Rigging.TOP_NEW_A12DualMOCustom ||
                (RiggingTop == Rigging.TOP_AF_HORIZONTAL_ADAPTER && FrameOrientation == FrameOrientationType.BREAKBACK))
            {
                FrontLimit = Data.A12_AF_O;
                RearLimit = Data.A12_AF_B;
            }
            //spacing correction
            float angleCorrectionOptimum = (float)(5.73 / Data.RadToDeg);
            float angleCorrectionBreakBack = (float)(4.03 / Data.RadToDeg);

            if (RiggingTop == Rigging.TOP_AF_OPTIMUM || RiggingTop == Rigging.TOP_NEW_A12DualMOCustom ||
                (RiggingTop == Rigging.TOP_AF_HORIZONTAL_ADAPTER && FrameOrientation == FrameOrientationType.BREAKBACK))
                Beta = Beta - angleCorrectionOptimum;
            else
                Beta = Beta + angleCorrectionBreakBack;

            P = Data.BoxHingeSpacingA12;

            Px = (float)(P * Math.Cos(Beta)); // Delta x due to speaker ang
            tanbeta = (float)Math.Tan(Beta); // Speaker slope    
            // The rear share starts at zero and is set only in the dual-point branch with a
            // single-rig-point bottom, which the per-box pass reuses.
            RPx = 0;

            float OGx = -Ax;
            float OCx = -FrontRigPointaxisX1;
            float OAx = -RearRigPointaxisX1;

            // As in the generic method, BottomPortion is the member total less the top frame
            // weight.
            float Wx1 = GetFrameWeight(this.RiggingTop, ArrayMdl.FirstBox.Type); // Weight of the Top Frame
            float TotalWeight1 = this.TotalWeight;
            float BottomPortion = TotalWeight1 - Wx1;

            if (DualORQuadPoint)
            {
                if (RiggingBot == Rigging.TOP_AF_SINGLERIGPOINT)
                {
                    // With an A6M5 top frame the moments are taken about the front rig point.
                    // Example: FrontRig 1, Ax 0.8 and RearRig 0.2 give OGx 0.2 and OAx 0.8, so 400
                    // total gives RPx 100.
                    if (RiggingTop == Rigging.TOP_SF_A6M5) //if bottom frame is different than top frame, split point is a inch forward.
                    {
                        OGx = FrontRigPointaxisX1 - Ax;
                        OAx = FrontRigPointaxisX1 - RearRigPointaxisX1;
                        RPx = TotalWeight1 * (OGx) / (OAx);
                    }
                    else
                    {
                        // Lever rule split of the total weight between the front and rear points,
                        // the same as in the generic method.
                        RPx = TotalWeight1 * (OGx - OCx) / (OAx - OCx);
                    }

                    RA = TotalWeight1 - RPx;
                    RP = RPx;
                }
                else if (RiggingTop == Rigging.TOP_AF_SINGLERIGPOINT)
                {
                    // A single top rig point takes the full weight W on both sides.
                    RA = W;
                    RP = W;
                }
                else // Frames A12A12 & TRI
                {
                    // Dual-point A12 frames use the hinge model with the CG offset OGx = -Ax.
                    lx = (OGx * BottomPortion) / (Px * (1 + tanbeta * tanbeta));
                    lox = -lx * tanbeta;
                    FLy = W - lx;
                    FLx = -lox;
                    RA = (float)(Math.Sqrt((FLx * FLx) + (FLy * FLy)));
                    RP = (float)(Math.Sqrt((lox * lox) + ((lx) * (lx))));
                }

                Ratio = FrontLimit / RA;
                Ratio1 = RearLimit / RP;

                if (DesignFactor > Ratio)
                    DesignFactor = Ratio;

                if (DesignFactor > Ratio1)
                    DesignFactor = Ratio1;
                
                if (bOutFile)
                {
                    if (sw == null || sw.BaseStream == null)
                        sw = new StreamWriter(FileName, true);
                    sw.WriteLine("Top Box: \t" + btype.ToString());
                    sw.WriteLine("Bottom Box: \t" + ArrayMdl.BoxAtEnd.Type.ToString());
                    sw.WriteLine("Top Frame: \t" + RiggingTop.ToString());
                    sw.WriteLine("Bottom Frame: \t" + RiggingBot.ToString());
                    sw.WriteLine("");
                    sw.WriteLine("Frame Front Limit: \t" + FrontLimit.ToString("0.#"));
                    sw.WriteLine("Frame Front Load: \t" + RA.ToString("0.#"));
                    sw.WriteLine("Design Factor:    \t" + Ratio.ToString("0.#"));
                    sw.WriteLine("Frame Rear Limit: \t" + RearLimit.ToString("0.#"));
                    sw.WriteLine("Frame Rear Load:  \t" + RP.ToString("0.#"));
                    sw.WriteLine("Design Factor:    \t" + Ratio1.ToString("0.#"));
                    sw.WriteLine("");
                }
            }
            else
            {
                if (RiggingTop == Rigging.TOP_AF_SINGLERIGPOINT)
                {
                    // A single point is rated against RiggingArrayModel.ArrayWt alone, without the
                    // FrameWeight added at the start of the method.
                    Ratio = FrontLimit / RiggingArrayModel.ArrayWt(ArrayMdl, Data);

                    if (DesignFactor > Ratio)
                        DesignFactor = Ratio;

                    if (bOutFile)
                    {
                        if (sw == null || sw.BaseStream == null)
                            sw = new StreamWriter(FileName, true);
                        sw.WriteLine("SB Load Limit: \t" + (FrontLimit.ToString()));
                        sw.WriteLine("Total Box Weight: \t" + RiggingArrayModel.ArrayWt(ArrayMdl, Data).ToString());
                        sw.WriteLine("Design Factor:    \t" + Ratio.ToString("0.#"));
                        sw.WriteLine("");
                    }
                }//end of single rigging point
                else
                {
                    // Without dual points the CG offset comes from CGXaxisBoxes, and the vertical
                    // load uses BottomPortion rather than W.
                    OGx = -CGXaxisBoxes;                    // X Coordinate of Speaker Cg from Flying Frame CG
                    lx = (OGx * BottomPortion) / (Px * (1 + tanbeta * tanbeta));
                    lox = -lx * tanbeta;
                    FLy = BottomPortion - lx;
                    FLx = -lox;
                    RA = (float)(Math.Sqrt((FLx * FLx) + (FLy * FLy)));
                    RP = (float)(Math.Sqrt((lox * lox) + ((lx) * (lx))));
                    Ratio = FrontLimit / RA;

                    if (DesignFactor > Ratio)
                        DesignFactor = Ratio;

                    Ratio1 = RearLimit / RP;

                    if (DesignFactor > Ratio1)
                        DesignFactor = Ratio1;
                    
                    if (bOutFile)
                    {
                        if (sw == null || sw.BaseStream == null)
                            sw = new StreamWriter(FileName, true);

                        sw.WriteLine("Top Box: \t" + btype.ToString());
                        sw.WriteLine("Bottom Box: \t" + ArrayMdl.BoxAtEnd.Type.ToString());
                        sw.WriteLine("Top Frame: \t" + RiggingTop.ToString());
                        sw.WriteLine("Bottom Frame: \t" + RiggingBot.ToString());
                        sw.WriteLine("");
                        sw.WriteLine("Frame Front Limit: \t" + FrontLimit.ToString("0.#"));
                        sw.WriteLine("Frame Front Load:  \t" + RA.ToString("0.#"));
                        sw.WriteLine("Design Factor:     \t" + Ratio.ToString("0.#"));
                        sw.WriteLine("Frame Rear Limit: \t" + RearLimit.ToString("0.#"));
                        sw.WriteLine("Frame Rear Load:  \t" + RP.ToString("0.#"));
                        sw.WriteLine("Design Factor:    \t" + Ratio1.ToString("F02"));
                        sw.WriteLine("");
                    }
                }
            }
            // The same stop-or-continue rule as the generic method.
            if (DesignFactor < 4)
            {
                MessageReporter.ErrMessage = "Array Frame Load Exceeds Load Limit!";
                if (!bOutFile)
                    return;
            }
            if (bOutFile)
            {
                if (sw == null || sw.BaseStream == null)
                    sw = new StreamWriter(FileName, true);
                sw.WriteLine("Box # \tBox Type \tFront Load \tFront Limit \tDesignFactor \tRear Load \tRear Limit \tDesignFactor \tOx \tGx \tOGx \tOCx \tOA \tOAx \ttan \tW \tRy \tRx \tFy \tFx");
            }

            // A12 link limits are the same for every box.
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                BoxTypes gt = ArrayMdl.Speakers[i].Type;

                FrontLimit = 0;
                RearLimit = 0;

                FrontLimit = Data.FrameA12Fr_lim;
                RearLimit = Data.FrameA12Rr_lim;

                TotalWeight = 0;
                Ax = 0;

                for (int i1 = i; i1 < ArrayMdl.NumBoxes; i1++)
                {
                    Ax += ArrayMdl.Speakers[i1].XGravityX * RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[i1], Data);//calculating the xAXIS cog of the array
                    TotalWeight += RiggingSpeakerModel.BoxWeight(ArrayMdl.Speakers[i1], Data);
                    if (ArrayMdl.Speakers[i1].Accessory.Value == AccessoryType.ACCESSORY_ADDON)
                    {
                        TotalWeight += Data.V20_DFWeight;
                        Ax += AdgravityX[i1] * Data.V20_DFWeight;
                    }
                }
                // Here the bottom frame adds BottomFrameWeight to both the moment and the weight,
                // unlike the rigging-dependent weights in the generic method.
                if (RiggingBot != Rigging.NONE)
                    Ax += BottomFrameCGX * BottomFrameWeight;//the 0,0 reference is the front of the beacon.   
                if (RiggingBot != Rigging.NONE)
                    TotalWeight += BottomFrameWeight;
                Ax /= TotalWeight;

                Beta = ArrayMdl.Speakers[i].ActualPointingAngle;//Beta equals the rigging angle of the speaker we're calculating

                P = Data.BoxHingeSpacingA12;

                angleCorrectionOptimum = (float)(5.73 / Data.RadToDeg);
                angleCorrectionBreakBack = (float)(4.03 / Data.RadToDeg);

                // The same Beta correction as the frame stage is applied to each box's own
                // pointing angle.
                if (RiggingTop == Rigging.TOP_AF_OPTIMUM || RiggingTop == Rigging.TOP_NEW_A12DualMOCustom ||
                    (RiggingTop == Rigging.TOP_AF_HORIZONTAL_ADAPTER && FrameOrientation == FrameOrientationType.BREAKBACK))
                    Beta = Beta - angleCorrectionOptimum;
                else
                    Beta = Beta + angleCorrectionBreakBack;

                Px = (float)(P * Math.Cos(Beta));

                tanbeta = (float)Math.Tan(Beta);
                
                FOx = ArrayMdl.Speakers[i].XTopOfBox;
                BottomPortion = TotalWeight;
                OGx = FOx - Ax;
                OAx = FOx - RearRigPointaxisX1;

                // A single-rig-point bottom removes the rear share RPx from both the moment and
                // the vertical load. Otherwise the plain hinge model measured from the top of the
                // box is used.
                if (RiggingBot == Rigging.TOP_AF_SINGLERIGPOINT)
                {
                    lx = (OGx * BottomPortion - OAx * RPx) / (Px * (1 + tanbeta * tanbeta));
                    lox = -lx * tanbeta;
                    FLy = BottomPortion - lx - RPx;
                    FLx = -lox;
                    RA = (float)(Math.Sqrt((FLx * FLx) + (FLy * FLy)));
                    RP = (float)(Math.Sqrt((lox * lox) + ((lx) * (lx))));
                }
                else
                {
                    lx = -(Ax - FOx) * TotalWeight / (Px * (1 + tanbeta * tanbeta));
                    lox = -lx * tanbeta;
                    FLy = TotalWeight - lx;
                    FLx = -lox;
                    RA = (float)(Math.Sqrt((FLx * FLx) + (FLy * FLy)));
                    RP = (float)(Math.Sqrt((lox * lox) + ((lx) * (lx))));
                }
                Ratio = FrontLimit / RA;

                if (DesignFactor > Ratio)
                    DesignFactor = Ratio;

                Ratio1 = RearLimit / RP;

                if (DesignFactor > Ratio1)
                    DesignFactor = Ratio1;

                if (bOutFile)
                {
                    sw.WriteLine((i + 1).ToString() + "\t" + gt.ToString() + "\t" +
                                        RA.ToString("0.#") + "\t" + FrontLimit.ToString("0.#") + "\t" +
                                        Ratio.ToString("F02") + "\t" +
                                        RP.ToString("0.#") + "\t" +
                                        RearLimit.ToString("0.#") + "\t" +
                                        Ratio1.ToString("F02") + "\t" +
                                        FOx.ToString("0.###") + "\t" +
                                        Ax.ToString("0.###") + "\t" +
                                        OGx.ToString("0.###") + "\t" +
                                        OAx.ToString("0.###") + "\t" +
                                        P.ToString("0.###") + "\t" +
                                        Px.ToString("0.###") + "\t" +
                                        tanbeta.ToString("0.###") + "\t" +
                                        BottomPortion.ToString("0.###") + "\t" +
                                        lx.ToString("0.###") + "\t" +
                                        lox.ToString("0.###") + "\t" +
                                        FLy.ToString("0.###") + "\t" +
                                        FLx.ToString("0.###"));
                }
                // Both inner checks set the same text. If DesignFactor went below 4 in an earlier
                // stage while both of this box's ratios are 4 or more, no message is set here.
                if (MessageReporter.ErrMessage.Length == 0 && DesignFactor < 4)
                {
                    if (Ratio < 4)
                        MessageReporter.ErrMessage = "Array weight/configuration exceeds load limit conditions for 4:1 Safety Factor.";
                    if (Ratio1 < 4)
                        MessageReporter.ErrMessage = "Array weight/configuration exceeds load limit conditions for 4:1 Safety Factor.";
                }
            }
            // Clearing bOutFile here means the report is written only for the one check that
            // follows StartLoadsExp.
            if (bOutFile)
            {
                bOutFile = false;
                sw.Close();
            }
        }

        #endregion

        /// <summary>
        /// Starts the loads exp.
        /// </summary>
        public void  StartLoadsExp()
		{
			// The report goes in the user's Personal (Documents) folder. Its name defaults to
			// LoadData.txt and changes with the first box's family.
			string os = Environment.GetFolderPath(Environment.SpecialFolder.Personal); // Get My Documents folder			
			string ss = Path.Combine(os, "LoadData.txt");

            if (Helper.IsOneOf(ArrayMdl.FirstBox.Type, BoxTypes.CROSS_LA6M5, BoxTypes.CROSS_LA6))
                ss = Path.Combine(os, "LoadDataA6.txt");
            else if (Helper.IsOneOf(ArrayMdl.FirstBox.Type, BoxTypes.CROSS_LA8M5, BoxTypes.CROSS_LA8))
                ss = Path.Combine(os, "LoadDataA8.txt");
            else if (Helper.IsOneOf(ArrayMdl.FirstBox.Type, BoxTypes.MARTIN_LA12, BoxTypes.MARTIN_LA12X))
                ss = Path.Combine(os, "LoadDataA12.txt");
            else if (Helper.IsOneOf(ArrayMdl.FirstBox.Type, BoxTypes.CROSS_SRX712, BoxTypes.CROSS_SRX718))
                ss = Path.Combine(os, "LoadDataSRX.txt");

			// Deleting any earlier report means the appends that follow start from an empty file.
			if (File.Exists(ss))
				File.Delete(ss);

			// Setting this flag makes the next frame-loading check write its tables as well as
			// compute DesignFactor.
			bOutFile = true;        
		}
	} // Class end
}
