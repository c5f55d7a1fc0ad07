/*
 * Decides, for each rigging or box family, whether the bottom of a hung array may be handled with
 * a push force, and finds where the rigging cable meets the top frame. Each CheckPushForce method
 * places two support edges in x and rejects a centre of gravity CGXYaxisX1 outside them through
 * SetCGErrorMsg. Otherwise it uses the distance to the nearer edge to derive the angle Amin and
 * the force Ft, both stored on the instance. These methods only ever set bPushForce to true, so a
 * stale true survives unless the caller clears it first. GetCableConnection writes XcableR and
 * YcableR, either from the THX/THY tables or by rotating a frame-local point.
 */
using LACUtilities;
using ELRITRA;
using System;
using System.Windows;
using static ELRITRA.RiggingSpeakerModel;
using System.Drawing;

namespace LACModel
{
    public partial class ConfigModel : BaseVM
    {
        /// <summary>
        /// Plain holder with no behaviour of its own: a message string, the System.Drawing colour
        /// to show it in, and an on/off flag.
        /// </summary>
        public class PointLoadMessageClass
        {
            public string Value { get; set; }
            public System.Drawing.Color Color { get; set; }
            public bool Enabled { get; set; }
        }

        public enum ReverseMode
        {
            ReverseNone,
            ReverseTopFrame,
            ReverseExtensionBar,
        }

        #region CALCULATIONS

        #region GENERIC
        /// <summary>
        /// V20 check: the two edges come from the V20 leg pivots, rotated by the array angle
        /// through ApaCos/ApaSin and pushed outward by half the frame width. XleftForce is the
        /// lower bound and XrightForce the upper. H divides the moment to give Ft, and Yg is the
        /// height the tip angle is measured against.
        /// </summary>
        private void CheckPushForceV20(float H, float Yg)
        {
            float XBackLeg = Data.V20Pos_PivotPointX;
            float FrontBackLegSep = Data.V20_DistLegsX12;
            // Deg2rad is pi/180, so dividing a radian result by it yields degrees, as the Amin
            // line does.
            float Deg2rad = (float)Math.PI / 180.0F;// 57.295780181884766;

            // The two flags pick the leg-bar geometry; a RiggingBot value in neither set keeps the
            // Data defaults for both leg position and separation.
            bool bHiCLegBar = (RiggingBot == Rigging.VERT20_STD_FRONT) || (RiggingBot == Rigging.VERT20_HICONT_FRONT);
            bool bLowCLegBar = (RiggingBot == Rigging.VERT20_HICONT) || (RiggingBot == Rigging.VERT20_STD);

            if (bHiCLegBar)
            {
                //.375 = 95.3mm distance from TSB to Front AF Pivot
                XBackLeg = 0.3753f - (ExtBarPos - 1) * 3.0f / 39.371998f;
                // The separation shrinks by 3 units per extension-bar step past the first, and the
                // result is converted to metres by dividing by 39.372 inches per metre. With
                // ExtBarPos = 3 the shift is 6 / 39.372 ≈ 0.152 m.
                FrontBackLegSep = (Data.V20_DistLegsX1 - (ExtBarPos - 1) * 3.0f) / 39.371998f;
            }
            else if (bLowCLegBar) 
            {
                // Same separation formula as above, but XBackLeg keeps Data.V20Pos_PivotPointX.
                FrontBackLegSep = (Data.V20_DistLegsX1 - (ExtBarPos - 1) * 3.0f) / 39.371998f;
            }

            //Bottom Rear AF Pivot: the AF pivot from V20. Not the one from APA1
            float X0 = ArrayMdl.FirstBox.XBotOfBox;
            // Frame width in metres; half of it is added to the right edge and subtracted from the
            // left, so each edge is the outer face of the frame.
            float aFrameWd = 0.076f;

            float Xrf = XBackLeg;
            float Yp = Data.V20_PivotPointY;
            if (ArrayMdl.Angle < 0.0F) Yp += (float)(FrontBackLegSep * Math.Tan((-ArrayMdl.Angle * Deg2rad)));//This shouldn't happen with V20
            // (Xrf, Yp) is rotated into the array frame by ApaCos/ApaSin and offset by the
            // bottom-box x X0 to give a world x.
            float XrightForce = X0 + Xrf * ApaCos + Yp * ApaSin + aFrameWd / 2;

            // The second pivot lies FrontBackLegSep behind the first. Yp is reset and recomputed
            // the same way, so both pivots share one height.
            Xrf -= FrontBackLegSep;
            Yp = Data.V20_PivotPointY;
            if (ArrayMdl.Angle < 0.0F) Yp += (float)(FrontBackLegSep * Math.Tan((-ArrayMdl.Angle * Deg2rad)));//This shouldn't happen with V20

            if (bHiCLegBar) //The position of Back AF wheel is in different place
            {
                // For the high-contour leg bar the second pivot x comes straight from Data,
                // replacing the subtraction above.
                Xrf = Data.V20Neg_PivotPointX;
            }

            float XleftForce = X0 + Xrf * ApaCos + Yp * ApaSin - aFrameWd / 2;

            // On a CG outside the span the method returns at once, leaving Amin, Ft and bPushForce
            // as a previous call left them.
            if (CGXYaxisX1 < XleftForce || CGXYaxisX1 > XrightForce)
            {
                SetCGErrorMsg("Invalid CG Location");
                return;
            }

            float DLeft = CGXYaxisX1 - XleftForce;
            float DRight = XrightForce - CGXYaxisX1;

            // Distance from the CG to the nearer edge. With edges at 0.0 and 0.6 and CG at 0.45,
            // DLeft = 0.45, DRight = 0.15, so Dmin = 0.15.
            float Dmin = DLeft < DRight ? DLeft : DRight;

            // Angle in degrees between the vertical through the CG and the line to the nearer
            // edge, over height Yg − Yp. With Dmin 0.15 and height 0.75, atan(0.2) ≈ 11.3°. A CG
            // exactly on an edge gives 0°.
            this.Amin = (float)(Math.Atan(Dmin / (Yg - Yp)) / Deg2rad);
            // Ft is the weight's moment about the nearer edge divided by H. With Dmin 0.15,
            // TotalWeight 400 and H 2, Ft = 30. H = 0 yields infinity or NaN.
            this.Ft = Dmin * TotalWeight / H;

            // With bPushNew both the angle limit and Data.Fpush must hold; in the other branch
            // either one alone suffices.
            if (bPushNew)
            {
                if (this.Amin < 16.0f && this.Ft < Data.Fpush)
                    bPushForce = true;
            }
            else
            {
                if (this.Amin < 16.0f) //16 Degrees from bottom box have to be free of any other elements like speakers
                {
                    bPushForce = true;
                    // The early return makes the legacy branch an OR: Ft is only tested when the
                    // angle test fails.
                    return;
                }
                if (this.Ft < Data.Fpush)
                {
                    bPushForce = true;
                }
            }
        }

        /// <summary>
        /// A12 check: the upper edge follows how far the A-frame wheel moves in x when the box
        /// tilts, and the lower edge sits a fixed 1.0604 m below it.
        /// </summary>
        private void CheckPushForceA12(float H, float Yg)
        {
            float X0 = ArrayMdl.FirstBox.XBotOfBox;

            // Array angle plus 15 degrees, negated, then turned into radians by dividing by
            // Data.RadToDeg. An array angle of −15 gives BoxAngle 0.
            float BoxAngle = -(ArrayMdl.Angle + 15) / Data.RadToDeg;

            float SinBoxAngle = (float)(Math.Sin(BoxAngle));
            float CosBoxAngle = (float)(Math.Cos(BoxAngle));

            float XFrontAFw = 0.39876056F;
            float YAFw = 0.19404654F;

            // x of the wheel point (XFrontAFw, YAFw) after rotation by BoxAngle. At BoxAngle 0
            // this equals XFrontAFw, so the correction below is zero.
            float NewXBackAFw = XFrontAFw * CosBoxAngle + YAFw * SinBoxAngle;

            float pivotOffset = 0.29818144F;

            // Upper edge: X0 plus the pivot offset plus the x shift caused by the rotation. At
            // array angle −15 it is X0 + 0.298.
            float XLForce = X0 + pivotOffset + (XFrontAFw - NewXBackAFw);
            // In this method XRForce is the lower bound and XLForce the upper, so the range test
            // and DLeft/DRight use them that way round.
            float XRForce = XLForce - 1.0603983F;

            if (CGXYaxisX1 < XRForce || CGXYaxisX1 > XLForce)
            {
                SetCGErrorMsg("Invalid CG Location");
                return;
            }

            float DLeft = CGXYaxisX1 - XRForce;
            float DRight = XLForce - CGXYaxisX1;

            float Dmin = DLeft < DRight ? DLeft : DRight;

            // Height for the angle is Yg + 0.243. Dividing by DegToRad gives degrees.
            this.Amin = (float)(Math.Atan(Dmin / (Yg + 0.243f)) / DegToRad);
            this.Ft = Dmin * TotalWeight / H;

            if (bPushNew)
            {
                if (this.Amin < 16.0f && this.Ft < Data.Fpush)
                    bPushForce = true;
            }
            else
            {
                if (this.Amin < 16.0f) //16 Degrees from bottom box have to be free of any other elements like speakers
                {
                    bPushForce = true;
                    return;
                }
                if (this.Ft < Data.Fpush)
                {
                    bPushForce = true;
                }
            }
        }

        #endregion

        #region BP_A12

        /// <summary>
        /// A12 on a base plate: a fixed span of 547.4 mm whose upper edge is 15.8 mm ahead of the
        /// bottom-box x. Array angle plays no part.
        /// </summary>
        private void CheckPushForceA12_BP(float H, float Yg)
        {
            float XLForce = this.ArrayMdl.FirstBox.XBotOfBox + 15.8f / 1000.0f;
            float XRForce = XLForce - 547.4f / 1000.0f;

            if (CGXYaxisX1 < XRForce || CGXYaxisX1 > XLForce)
            {
                SetCGErrorMsg("Invalid CG Location");
                return;
            }

            float DLeft = CGXYaxisX1 - XRForce;
            float DRight = XLForce - CGXYaxisX1;

            float Dmin = DLeft < DRight ? DLeft : DRight;

            // RadToDeg converts radians to degrees. The same factor appears in the methods below.
            this.Amin = (float)(Math.Atan(Dmin / (Yg + 60.0f / 1000.0f)) * Data.RadToDeg);
            this.Ft = Dmin * TotalWeight / H;

            if (bPushNew)
            {
                if (this.Amin < 16.0f && this.Ft < Data.Fpush)
                    bPushForce = true;
            }
            else
            {
                if (this.Amin < 16.0f) //16 Degrees from bottom box have to be free of any other elements like speakers
                {
                    bPushForce = true;
                    return;
                }
                if (this.Ft < Data.Fpush)
                {
                    bPushForce = true;
                }
            }
        }

        #endregion

        #region BP_BS_B12
        /// <summary>
        /// B15: the span is the first box's depth behind X0, inset 41.5 mm at each end unless the
        /// truss base accessory is fitted.
        /// </summary>
        private void CheckPushForceB15(float H, float Yg) // Rev  3-25-21
        {
            float leftF = 41.5f / 1000.0f;
            float X0 = ArrayMdl.FirstBox.XBotOfBox;
            // rightF is the rear face of the box: X0 minus the depth BoxDepth returns for the
            // first box.
            float rightF = X0 - ELRITRA.RiggingSpeakerModel.BoxDepth(ArrayMdl.FirstBox, Data);
            // Index of the last speaker; the accessory is read from it while the geometry comes
            // from the first box. NumBoxes of 0 gives index −1 and the list access throws.
            int Nb = ArrayMdl.NumBoxes - 1;

            float XLForce = X0 - leftF;
            float XRForce = rightF + leftF;
            
            // With the truss base the edges move out to the full box faces, widening the span by
            // 83 mm.
            if (ArrayMdl.Speakers[Nb].Accessory.Value == AccessoryType.Underhung_Truss_w_BSBase) 
            {
                XLForce = X0;
                XRForce = rightF;
            }

            if (CGXYaxisX1 < XRForce || CGXYaxisX1 > XLForce)
            {
                SetCGErrorMsg("Invalid CG Location");
                return;
            }

            float DLeft = CGXYaxisX1 - XRForce;
            float DRight = XLForce - CGXYaxisX1;

            float Dmin = DLeft < DRight ? DLeft : DRight;

            // Height is Yg alone. Yg = 0 with Dmin > 0 gives atan(+∞) = 90°, which fails the 16°
            // test.
            this.Amin = (float)(Math.Atan(Dmin / (Yg)) * Data.RadToDeg);
            this.Ft = Dmin * TotalWeight / H;

            if (bPushNew)
            {
                if (this.Amin < 16.0f && this.Ft < Data.Fpush)
                    bPushForce = true;
            }
            else
            {
                if (this.Amin < 16.0f) //16 Degrees from bottom box have to be free of any other elements like speakers
                {
                    bPushForce = true;
                    return;
                }
                if (this.Ft < Data.Fpush)
                {
                    bPushForce = true;
                }
            }
        }

        /// <summary>
        /// B18/B28: the span starts from the first box's full depth and is then inset or widened
        /// according to the box type and the last speaker's accessory.
        /// </summary>
        private void CheckPushForceB18_28(float H, float Yg) // Rev  3-25-21
        {
            float leftF, rightF;
            float X0 = ArrayMdl.FirstBox.XBotOfBox;
            float interiorSpace = ELRITRA.RiggingSpeakerModel.BoxDepth(ArrayMdl.FirstBox, Data);

            rightF = X0;
            leftF = X0 - interiorSpace;
            int Nb = ArrayMdl.NumBoxes - 1;

            float XLForce;
            float XRForce;

            // Spider-frame types are inset only 0.0085 m at each end (0.085 / 10).
            if ((ArrayMdl.FirstBox.Type == BoxTypes.TRIPLEX) || (ArrayMdl.FirstBox.Type == BoxTypes.SINGLE_R_SPIDER))
            {    // include spider frame in calc
                rightF = X0 - 0.085F / 10.0F;
                leftF = leftF + 0.085F / 10.0F;
            }
            else
            {
                // Default inset of 83 mm at each end; the two accessory branches below replace it
                // with a wider span.
                rightF = X0 - 0.083F;
                leftF = leftF + 0.083F;
                if (ArrayMdl.Speakers[ArrayMdl.NumBoxes - 1].Accessory.Value == AccessoryType.Underhung_w__BSBase)
                {
                    // Widens the span symmetrically to 1.06 m overall. With depth 0.90, delta =
                    // 0.08, so the edges are X0 + 0.08 and X0 − 0.98.
                    float delta = (1.06F - ELRITRA.RiggingSpeakerModel.BoxDepth(ArrayMdl.FirstBox, Data)) / 2.0F;
                    rightF = X0 + delta;
                    leftF = X0 - interiorSpace - delta;
                }
                else if (ArrayMdl.Speakers[Nb].Accessory.Value == AccessoryType.Underhung_w_Struts)
                {
                    // Same symmetric widening for struts, to 0.95 m overall.
                    float delta = (0.95F - ELRITRA.RiggingSpeakerModel.BoxDepth(ArrayMdl.FirstBox, Data)) / 2.0F;
                    leftF = X0 - interiorSpace - delta;
                    rightF = X0 + delta;
                }
            }

            // rightF is the upper bound and leftF the lower; the rest of the method uses them
            // through XLForce/XRForce.
            XLForce = rightF;
            XRForce = leftF;

            if (CGXYaxisX1 < XRForce || CGXYaxisX1 > XLForce)
            {
                SetCGErrorMsg("Invalid CG Location");
                return;
            }

            float DLeft = CGXYaxisX1 - XRForce;
            float DRight = XLForce - CGXYaxisX1;

            float Dmin = DLeft < DRight ? DLeft : DRight;

            // The base accessory adds 224 mm to the height used for the angle; other cases use Yg
            // alone.
            if(ArrayMdl.Speakers[Nb].Accessory.Value == AccessoryType.Underhung_w__BSBase)
                this.Amin = (float)(Math.Atan(Dmin / (Yg + 224.0f / 1000.0f)) * Data.RadToDeg);
            else
                this.Amin = (float)(Math.Atan(Dmin / (Yg)) * Data.RadToDeg);
            this.Ft = Dmin * TotalWeight / H;

            if (bPushNew)
            {
                if (this.Amin < 16.0f && this.Ft < Data.Fpush)
                    bPushForce = true;
            }
            else
            {
                if (this.Amin < 16.0f) //16 Degrees from bottom box have to be free of any other elements like speakers
                {
                    bPushForce = true;
                    return;
                }
                if (this.Ft < Data.Fpush)
                {
                    bPushForce = true;
                }
            }
        }
        #endregion

        #region BP_S25
        /// <summary>
        /// S25: the span is exactly the first box's depth, from X0 back to X0 − BoxDepth, with no
        /// inset. Depth 0.5 and X0 = 1.0 give edges 0.5 and 1.0.
        /// </summary>
        private void CheckPushForceS25(float H, float Yg) // Rev  3-25-21
        {
            float X0 = ArrayMdl.FirstBox.XBotOfBox;
            float interiorSpace = ELRITRA.RiggingSpeakerModel.BoxDepth(ArrayMdl.FirstBox, Data);

            float rightF = X0;
            float leftF = X0 - interiorSpace;

            int Nb = ArrayMdl.NumBoxes - 1;

            float XLForce = rightF;
            float XRForce = leftF;

            if (CGXYaxisX1 < XRForce || CGXYaxisX1 > XLForce)
            {
                SetCGErrorMsg("Invalid CG Location");
                return;
            }

            float DLeft = CGXYaxisX1 - XRForce;
            float DRight = XLForce - CGXYaxisX1;

            float Dmin = DLeft < DRight ? DLeft : DRight;

            this.Amin = (float)(Math.Atan(Dmin / (Yg)) * Data.RadToDeg);
            this.Ft = Dmin * TotalWeight / H;

            if (bPushNew)
            {
                if (this.Amin < 16.0f && this.Ft < Data.Fpush)
                    bPushForce = true;
            }
            else
            {
                if (this.Amin < 16.0f) //16 Degrees from bottom box have to be free of any other elements like speakers
                {
                    bPushForce = true;
                    return;
                }
                if (this.Ft < Data.Fpush)
                {
                    bPushForce = true;
                }
            }
        }
        #endregion

        #region BP_SRX_S

        /// <summary>
        /// Same geometry and tests as the S25 case: full first-box depth and height Yg.
        /// </summary>
        private void CheckPushForceSRX_S(float H, float Yg) // Rev  3-25-21
        {
            float X0 = ArrayMdl.FirstBox.XBotOfBox;
            float interiorSpace = ELRITRA.RiggingSpeakerModel.BoxDepth(ArrayMdl.FirstBox, Data);

            float rightF = X0;
            float leftF = X0 - interiorSpace;

            float XRForce = leftF;
            float XLForce = rightF;

            if (CGXYaxisX1 < XRForce || CGXYaxisX1 > XLForce)
            {
                SetCGErrorMsg("Invalid CG Location");
                return;
            }

            float DLeft = CGXYaxisX1 - XRForce;
            float DRight = XLForce - CGXYaxisX1;

            float Dmin = DLeft < DRight ? DLeft : DRight;

            this.Amin = (float)(Math.Atan(Dmin / (Yg)) * Data.RadToDeg);
            this.Ft = Dmin * TotalWeight / H;

            if (bPushNew)
            {
                if (this.Amin < 16.0f && this.Ft < Data.Fpush)
                    bPushForce = true;
            }
            else
            {
                if (this.Amin < 16.0f) //16 Degrees from bottom box have to be free of any other elements like speakers
                {
                    bPushForce = true;
                    return;
                }
                if (this.Ft < Data.Fpush)
                {
                    bPushForce = true;
                }
            }
        }
        #endregion

        #region BP_SRX
        /// <summary>
        /// SRX: a fixed span from 7.8 mm ahead of X0 to 420 mm behind it, for 427.8 mm in all.
        /// </summary>
        private void CheckPushForceSRX(float H, float Yg)
        {
            float XLForce = this.ArrayMdl.FirstBox.XBotOfBox + 7.8f / 1000.0f;
            float XRForce = this.ArrayMdl.FirstBox.XBotOfBox - 0.42f;

            // The SRX936S type gets a wider span: 10.7 mm ahead and 512 mm behind, 522.7 mm in
            // all.
            if (this.ArrayMdl.FirstBox.Type == BoxTypes.SRX936S)
            {
                XLForce = this.ArrayMdl.FirstBox.XBotOfBox + 10.7f / 1000.0f;
                XRForce = this.ArrayMdl.FirstBox.XBotOfBox - 0.512f;
            }

            if (CGXYaxisX1 < XRForce || CGXYaxisX1 > XLForce)
            {
                SetCGErrorMsg("Invalid CG Location");
                return;
            }

            float DLeft = CGXYaxisX1 - XRForce;
            float DRight = XLForce - CGXYaxisX1;

            float Dmin = DLeft < DRight ? DLeft : DRight;

            // Height for the angle is Yg + 48.9 mm.
            this.Amin = (float)(Math.Atan(Dmin / (Yg + 48.9f / 1000.0f)) * Data.RadToDeg);
            this.Ft = Dmin * TotalWeight / H;

            if (bPushNew)
            {
                if (this.Amin < 16.0f && this.Ft < Data.Fpush)
                    bPushForce = true;
            }
            else
            {
                if (this.Amin < 16.0f) //16 Degrees from bottom box have to be free of any other elements like speakers
                {
                    bPushForce = true;
                    return;
                }
                if (this.Ft < Data.Fpush)
                {
                    bPushForce = true;
                }
            }
        }
        #endregion

        #region BP_A6
        /// <summary>
        /// A6: the span runs 301 mm back from the bottom-box x, and the height is Yg + 15 mm.
        /// </summary>
        private void CheckPushForceA6(float H, float Yg)
        {
            float XLForce = this.ArrayMdl.FirstBox.XBotOfBox;
            float XRForce = XLForce - 301.0f / 1000.0f;

            if (CGXYaxisX1 < XRForce || CGXYaxisX1 > XLForce)
            {
                SetCGErrorMsg("Invalid CG Location");
                return;
            }

            float DLeft = CGXYaxisX1 - XRForce;
            float DRight = XLForce - CGXYaxisX1;

            float Dmin = DLeft < DRight ? DLeft : DRight;

            this.Amin = (float)(Math.Atan(Dmin / (Yg + 0.015f)) * Data.RadToDeg);
            this.Ft = Dmin * TotalWeight / H;

            if (bPushNew)
            {
                if (this.Amin < 16.0f && this.Ft < Data.Fpush)
                    bPushForce = true;
            }
            else
            {
                if (this.Amin < 16.0f) //16 Degrees from bottom box have to be free of any other elements like speakers
                {
                    bPushForce = true;
                    return;
                }
                if (this.Ft < Data.Fpush)
                {
                    bPushForce = true;
                }
            }
        }
        #endregion

        #region BP_A8
        /// <summary>
        /// A8: the span runs 406 mm back from the bottom-box x, and the height is Yg + 48.9 mm.
        /// </summary>
        private void CheckPushForceA8(float H, float Yg)
        {
            float XLForce = this.ArrayMdl.FirstBox.XBotOfBox;
            float XRForce = XLForce - 406.0f / 1000.0f;

            if (CGXYaxisX1 < XRForce || CGXYaxisX1 > XLForce)
            {
                SetCGErrorMsg("Invalid CG Location");
                return;
            }

            float DLeft = CGXYaxisX1 - XRForce;
            float DRight = XLForce - CGXYaxisX1;

            float Dmin = DLeft < DRight ? DLeft : DRight;

            this.Amin = (float)(Math.Atan(Dmin / (Yg + 48.9f / 1000.0f)) * Data.RadToDeg);
            this.Ft = Dmin * TotalWeight / H;

            if (bPushNew)
            {
                if (this.Amin < 16.0f && this.Ft < Data.Fpush)
                    bPushForce = true;
            }
            else
            {
                if (this.Amin < 16.0f) //16 Degrees from bottom box have to be free of any other elements like speakers
                {
                    bPushForce = true;
                    return;
                }
                if (this.Ft < Data.Fpush)
                {
                    bPushForce = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// V20 base plate: the pivot is derived from the last box's top corner (_boxTopX/_boxTopY)
        /// and its accessory angle. The edges and height are then taken from that pivot, not from
        /// the bottom-box x.
        /// </summary>
        private void CheckPushForceV20_BP(float H, float Yg)
        {
            int iLastBox = ArrayMdl.NumBoxes - 1;

            float h = 85.0f / 1000.0f;
            float w = 296.0f / 1000.0f;

            float XPivotPoint = 0.0f;
            float YPivotPoint = 0.0f;

            // At AngleValue −3 the general formula below has angle 0 (cos 1, sin 0, width = h).
            // This branch therefore gives the same pivot without the trigonometry.
            if ((this.ArrayMdl.Speakers[iLastBox].Accessory.AngleValue == -3)) //Anglebar
                {
                    XPivotPoint = _boxTopX[iLastBox] - h + 33.0f / 1000.0f;
                    YPivotPoint = _boxTopY[iLastBox] - w + 15.0F / 1000.0f;
                }
            else
            {
                // Horizontal extent of the h × w block tilted by the accessory angle. AngleValue 2
                // gives 5°: 0.085·0.9962 − 0.296·0.0872 ≈ 0.0589 m. Only the x of the pivot
                // depends on the angle.
                float angle = this.ArrayMdl.Speakers[iLastBox].Accessory.AngleValue + 3.0f;
                float sinAngle = (float)Math.Sin(angle * DegToRad);
                float cosAngle = (float)Math.Cos(angle * DegToRad);
                float width = h * cosAngle - w * sinAngle;
                XPivotPoint = _boxTopX[iLastBox] - width + 33.0f / 1000.0f;
                YPivotPoint = _boxTopY[iLastBox] - w + 15.0F / 1000.0f;
            }


            float XRForce = XPivotPoint;
            // The span is 312 mm back from the pivot, and the reference height sits 36 mm below
            // the pivot.
            float XLForce = XRForce - 312.0f / 1000.0f;
            float YLForce = YPivotPoint - 36.0f / 1000.0f;

            // Here XLForce is the lower bound and XRForce the upper, the reverse of most methods
            // above.
            if (CGXYaxisX1 < XLForce || CGXYaxisX1 > XRForce)
            {
                SetCGErrorMsg("Invalid CG Location");
                return;
            }

            float DLeft = CGXYaxisX1 - XLForce;
            float DRight = XRForce - CGXYaxisX1;

            float Dmin = DLeft < DRight ? DLeft : DRight;

            // The height is the CG y (CGXYaxisY1) above YLForce; the Yg argument is not used for
            // the angle.
            this.Amin = (float)(Math.Atan(Dmin / (CGXYaxisY1 - YLForce)) * Data.RadToDeg);
            this.Ft = Dmin * TotalWeight / H;

            if (bPushNew)
            {
                if (this.Amin < 16.0f && this.Ft < Data.Fpush)
                    bPushForce = true;
            }
            else
            {
                if (this.Amin < 16.0f) //16 Degrees from bottom box have to be free of any other elements like speakers
                {
                    bPushForce = true;
                    return;
                }
                if (this.Ft < Data.Fpush)
                {
                    bPushForce = true;
                }
            }
        }

        /// <summary>
        /// Sets the cable point (XcableR, YcableR) for the current RiggingTop. Some cases copy a
        /// point from the THX/THY tables at a fixed index. Others build a frame-local (Xc, Yc) and
        /// rotate it with _apa1Cos/_apa1Sin. Any RiggingTop without a case leaves both values
        /// unchanged.
        /// </summary>
        public void GetCableConnection()
        {
            float Xc = 0, Yc = 0;
            // Subtracting cableOffset·(sin, cos) equals rotating the local point (0, −cableOffset)
            // with the same transform. The offset cases therefore shift the table point 63.5 mm
            // along the frame's own y axis.
            float cableOffset = 0.0634969f;

            switch (RiggingTop)
            {
                case Rigging.AF_VERT_KICK:
                    XcableR = THX[10];
                    YcableR = THY[10];
                    break;

                case Rigging.APA1_VERTICAL:
                    XcableR = THX[5];
                    YcableR = THY[5];
                    break;

                case Rigging.VERTICAL:
                    XcableR = THX[8];
                    YcableR = THY[8];
                    break;

                case Rigging.A12_A12:
                    if (FrameOrientation == FrameOrientationType.Normal)
                    {
                        // ExtBarLocation 0 is the rear hole; any other value takes the front. Each
                        // step past position 1 moves the hole by the A12 EXT_BAR_SHIFT, added at
                        // the rear and subtracted at the front. ExtBarPos 1 gives no shift, and 3
                        // gives two shifts.
                        if (ExtBarLocation == 0)//Rear location
                            Xc = Data.A12_CableRearX1 + (ExtBarPos - 1) * ELRITRA.Data.getValueForDimension(BoxTypes.A12, ELRITRA.BoxDimension_.EXT_BAR_SHIFT);
                        else
                            Xc = Data.A12_CableFrontX1 - (ExtBarPos - 1) * ELRITRA.Data.getValueForDimension(BoxTypes.A12, ELRITRA.BoxDimension_.EXT_BAR_SHIFT);
                        Yc = Data.A12_CableY1 - Data.A12_ExtBarYoffs;
                    }
                    else
                    {
                        // Reverse orientation: the front hole, raised by A12_AF_Rev, is first
                        // rotated by the A12 frame angle (CosA12/SinA12). The result then goes
                        // through the same _apa1 rotation as the normal case.
                        float cx = Data.A12_CableFrontX1 - (ExtBarPos - 1) * ELRITRA.Data.getValueForDimension(BoxTypes.A12, ELRITRA.BoxDimension_.EXT_BAR_SHIFT);
                        float cy = Data.A12_CableY1 + Data.A12_AF_Rev - Data.A12_ExtBarYoffs;

                        Xc = cx * CosA12 - cy * SinA12;
                        Yc = cx * SinA12 + cy * CosA12;
                    }

                    // Rotation of the local point: X = Xc·cos + Yc·sin, Y = −Xc·sin + Yc·cos.
                    XcableR = Xc * _apa1Cos + Yc * _apa1Sin;
                    YcableR = -Xc * _apa1Sin + Yc * _apa1Cos;
                    break;    

                case Rigging.AF_A12_EBARFRONT:
                case Rigging.AF_A12_EBARREAR:
                    // The two labels share one body; the branch picks the rear hole, shifted
                    // forward, or the front hole, shifted back. Y is the plain cable height, with
                    // no extension-bar offset.
                    if (RiggingTop == Rigging.AF_A12_EBARREAR)
                    {
                        Xc = Data.A12_CableRearX1 + (ExtBarPos - 1) * ELRITRA.Data.getValueForDimension(BoxTypes.A12, ELRITRA.BoxDimension_.EXT_BAR_SHIFT);
                    }
                    else if (RiggingTop == Rigging.AF_A12_EBARFRONT)
                    {
                        Xc = Data.A12_CableFrontX1 - (ExtBarPos - 1) * ELRITRA.Data.getValueForDimension(BoxTypes.A12, ELRITRA.BoxDimension_.EXT_BAR_SHIFT);
                    }
                    Yc = Data.A12_CableY1;

                    XcableR = Xc * _apa1Cos + Yc * _apa1Sin;
                    YcableR = -Xc * _apa1Sin + Yc * _apa1Cos;
                    break;

                case Rigging.AF_A12_EBARFRONT_REV:
                    Xc = Data.A12_CableFrontX1 - (ExtBarPos - 1) * ELRITRA.Data.getValueForDimension(BoxTypes.A12, ELRITRA.BoxDimension_.EXT_BAR_SHIFT);
                    // Reversed frame: the front hole with A12_AF_Rev added to the height.
                    Yc = Data.A12_CableY1 + Data.A12_AF_Rev;

                    XcableR = Xc * _apa1Cos + Yc * _apa1Sin;
                    YcableR = -Xc * _apa1Sin + Yc * _apa1Cos;
                    break;

                case Rigging.VERT20_HICONT_FRONT:
                case Rigging.VERT20_STD_FRONT:
                    XcableR = THX[13];
                    YcableR = THY[13];
                    break;

                case Rigging.VERT20_HICONT:
                case Rigging.VERT20_STD:
                    // Same table point as the front-bar case, moved by the cable offset.
                    XcableR = THX[13] - cableOffset * _apa1Sin;
                    YcableR = THY[13] - cableOffset * _apa1Cos;
                    break;

                case Rigging.A8_A12_Sub:
                case Rigging.A8_A12_SubEarOrientedVert:
                    // Rear location computes the hole from A8 data. Any other ExtBarLocation
                    // copies table point 14.
                    if (ExtBarLocation == 0)//Rear location
                    {
                        Xc = Data.A8_CableX1 + (ExtBarPos - 1) * ELRITRA.Data.getValueForDimension(BoxTypes.A8, ELRITRA.BoxDimension_.EXT_BAR_SHIFT);
                        Yc = Data.A8_CableY1;

                        // The ear-oriented variant lowers the hole by A8_ExtBarYoffs.
                        if (RiggingTop == Rigging.A8_A12_SubEarOrientedVert)
                            Yc -= Data.A8_ExtBarYoffs;

                        XcableR = Xc * _apa1Cos + Yc * _apa1Sin;
                        YcableR = -Xc * _apa1Sin + Yc * _apa1Cos;
                   }
                    else
                    { 
                        XcableR = THX[14];
                        YcableR = THY[14];
                    }
                    break;

                case Rigging.A8_BS_Sub:
                    if (ExtBarLocation == 0)//Rear location
                    {
                        XcableR = THX[21];
                        YcableR = THY[21];
                    }
                    else
                    {
                        XcableR = THX[0];
                        YcableR = THY[0];
                    }
                    break;

                case Rigging.A12_APA1:
                    if (ExtBarLocation == 0)//Rear location
                    {
                        XcableR = THX[29];
                        YcableR = THY[29];
                    }
                    else 
                    { 
                        XcableR = THX[0];
                        YcableR = THY[0];
                    }
                    break;

                case Rigging.A8_S25_Frame2:
                    if (ExtBarLocation == 0)//Rear location
                    {
                        // Rear hole for this frame: a local point shifted by the S25 extension-bar
                        // step.
                        float off_a8 = ELRITRA.Data.getValueForDimension(BoxTypes.S25, ELRITRA.BoxDimension_.EXT_BAR_SHIFT);
                        Xc = -0.5643f + (ExtBarPos - 1) * off_a8;
                        Yc = 0.061f;

                        XcableR = Xc * _apa1Cos + Yc * _apa1Sin;
                        YcableR = -Xc * _apa1Sin + Yc * _apa1Cos;
                    }
                    else 
                    {
                        XcableR = THX[0];
                        YcableR = THY[0];
                    }
                    break;
                case Rigging.A8_S25:
                    if (ExtBarLocation == 0)//Rear location
                    {
                        // This case steps the rear hole by the SRX936S shift, from a different
                        // local base point than the Frame2 case.
                        float off_a8 = ELRITRA.Data.getValueForDimension(BoxTypes.SRX936S, ELRITRA.BoxDimension_.EXT_BAR_SHIFT);
                        Xc = -0.704f + (ExtBarPos - 1) * off_a8;
                        Yc = 0.103f;

                        XcableR = Xc * _apa1Cos + Yc * _apa1Sin;
                        YcableR = -Xc * _apa1Sin + Yc * _apa1Cos;
                }
                else
                { 
                    XcableR = THX[0];
                    YcableR = THY[0];
                }
                    break;

                case Rigging.BS4_A12_Sub:
                    if (ExtBarLocation == 0)//Rear location
                    {
                        // Rear location uses table point 13 moved by the cable offset; front uses
                        // it unchanged.
                        XcableR = THX[13] - cableOffset * _apa1Sin;
                        YcableR = THY[13] - cableOffset * _apa1Cos;
                    }
                    else
                    {
                        XcableR = THX[13];
                        YcableR = THY[13];
                    }
                    break;
                case Rigging.BSUB:
                    // BSUB, BS3 and BS15 all use table point 10 unchanged; their Sub variants
                    // below apply the cable offset.
                    XcableR = THX[10];
                    YcableR = THY[10];
                    break;
                case Rigging.BS3:
                    XcableR = THX[10];
                    YcableR = THY[10];
                    break;
                case Rigging.BS3_Sub:
                    XcableR = THX[12] - cableOffset * _apa1Sin;
                    YcableR = THY[12] - cableOffset * _apa1Cos;
                    break;
                case Rigging.BS3_BSUB:
                    XcableR = THX[10] - cableOffset * _apa1Sin;
                    YcableR = THY[10] - cableOffset * _apa1Cos;
                    break;

                case Rigging.BS15:
                    XcableR = THX[10];
                    YcableR = THY[10];
                    break;

                case Rigging.BS15_Sub:
                    XcableR = THX[10] - cableOffset * _apa1Sin;
                    YcableR = THY[10] - cableOffset * _apa1Cos;
                    break;
            }
        }
        #endregion
    }
}
