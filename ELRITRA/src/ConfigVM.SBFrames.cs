using System;
using System.Drawing;

namespace ELRITRA
{
    /// <summary>
    /// Names to remember when talking about this software:
    ///     EC - Editor and Config
    ///     UCC - User Controls list
    ///     EB  - Engineerg Bar
    ///     ES - Editor Speaker panel 
    ///     EA - Editor Array panel
    ///     PB - Power Box drawing panel
    ///     SB - Speaker Box drawing panel
    ///     EM - Editor Main panel
    ///     EMT - Editor Menu and toolbar
    ///     EMO - Editor Main Options list panel
    ///     OPT - Options list panel
    ///     DD - Data display
    ///     ED - Editor Download panel
    ///     EVO - Editor View Options list
    ///     EEO - Editor Engineer Options list
    ///     ESO - Editor Speaker Options List
    ///     OPA - Optimize Array Options List
    ///     EO - Export Options List
    ///     SF - Save Files list
    ///     YGL - YAMAL Grid loframe list
    ///     YGH - YAMAL Grid hiframe list
    ///     YOL - YAMAL Options loframe list
    ///     YOH - YAMAL Options hiframe list
    ///     YBC - YAMAL Basic Coverage list
    ///     YDC - YAMAL Detailed Coverage list
    ///     YGH - YAMAL Grid hiframe list
    ///     YSC - YAMAL System check list
    ///     YPR - YAMAL Print list
    ///     OSO - Options speeker output line
    ///     OLS - Options line segment
    ///     OLL - Options load line to Array
    ///     OPL - Options load polygon to array
    ///     PUE - Pop up editor
    ///     PAE - Sub editor
    ///     PMM - Pop up Menu File/Print
    ///     PPJ - Pop up Project
    ///     PCA - Pop up Coverage area
    ///     PMS - Pop up Multifarced Source
    ///     BAR - Hidden engineering details
    ///     OSW - Over load Switch
    ///     ACT - ACtive Rigging
    /// </summary>
    public partial class ConfigVM : VMBase
    {
        private void GetSB_A12(float K, float X0, float Y0,
            bool bPDF = false)
        {
            int i,
            TotNP = 4; // Number of points in polygon
            PointF[] Pts = new PointF[TotNP];
            // Here ch, co and si are computed but never used. All the geometry below is drawn
            // upright.
            var ch = ArrayMdl.LastBox.ActualPointingAngle; // Angle with horizontal
            var co = (float)Math.Cos(ch);
            var si = (float)Math.Sin(ch);
            // In the feet case, U = 12 turns inch constants into feet (0.62/12 ft). In the metric
            // case, U = 12·3.281 ≈ 39.37 turns the same inch constants into metres. Every geometry
            // constant in these methods is therefore in inches.
            float U = 12; // in 1 m;
            // This is the same inch-to-unit conversion as above. The "cm" remark does not match
            // the arithmetic, which yields metres.
            if (!UnitsFeet) U = U * 3.281F; // cm, default

            var coIx = 2; //controls color in the pixel print
            var coIrx = 5; // controls color in the pixel print
            if (bPDF)
            {
                coIx = 6; // controls color in the pdf print
                // On PDF output both the outline and the pin colour change. The pin colour takes
                // the value of the RIG_POINT_FOR_BOTTOM_V20_PB constant.
                coIrx = RIG_POINT_FOR_BOTTOM_V20_PB; // controls color in the pdf print
            }
            int kk = ArrayMdl.NumBoxes - 1;
            // Bottom Frame pointing angle as a result of hydrostatical balance
            float XFx = _xb4[kk] * UnitsCF,
                  YFx = _yb4[kk] * UnitsCF,
                  Xp, Xm, Yp, Ym;
            // With ACT12 top rigging, the anchor moves from the last box's bottom point to the
            // first box's _xb3 point.
            if (Model.RiggingTop == LACModel.Rigging.ACT12)
            {
                XFx = _xb3[0] * UnitsCF;
                YFx = _yb3[0] * UnitsCF;
            }
            // left basket frames
            Xm = XFx - 0.62F / U;
            Ym = YFx + 0.5F / U;
            Pts[0] = new PointF((Xm - _xminPl) * K + X0,
                                    (_ymaxPl - Ym) * K + Y0);
            Xp = Xm;
            Yp = Ym + 3.65F / U;
            Pts[1] = new PointF((Xp - _xminPl) * K + X0,
                                    (_ymaxPl - Yp) * K + Y0);
            float Xo = Xp - 1.99F / U;
            Pts[2] = new PointF((Xo - _xminPl) * K + X0,
                                    (_ymaxPl - Yp) * K + Y0);
            Pts[3] = new PointF((Xo - _xminPl) * K + X0,
                                    (_ymaxPl - Ym) * K + Y0);
            _frameVM.AddPolygon(coIx, Pts);
            // vertical frames
            float Xvert, Yvert;
            float Xs = Xm - 0.2F / U; // left vertical frame: out layer
            Yvert = Yp + 2 / U;
            Xvert = Xs - 1 / U;
            _frameVM.AddLine(coIx, new PointF((Xs - _xminPl) * K + X0, (_ymaxPl - Yp) * K + Y0),
                                    new PointF((Xs - _xminPl) * K + X0, (_ymaxPl - Yvert) * K + Y0));
            _frameVM.AddLine(coIx, new PointF((Xvert - _xminPl) * K + X0, (_ymaxPl - Yp) * K + Y0),
                                    new PointF((Xvert - _xminPl) * K + X0, (_ymaxPl - Yvert) * K + Y0));
            // circle ugloer
            float Xc = Xm - 2F / U;
            float Yc = Yp + 4.5F / U;
            float Dcirc;
            // The diameter is multiplied by K here, but the centre is not offset by the radius.
            // The arc therefore takes its top-left corner at (Xc, Yc).
            Dcirc = 2.6F * K / U;
            RectangleF circ = new RectangleF((Xc - _xminPl) * K + X0,
                                (_ymaxPl - Yc) * K + Y0, Dcirc, Dcirc);
            _frameVM.AddArc(coIrx, circ);
            // hanging pins
            float Xpin = Xs + 0.3F / U;
            float Ypin = Yp + 0.4F / U;
            float Xpin2 = Xvert - 0.3F / U; // left vertical frame: inner layer
            float Yvert2 = Yp + 2.30F / U;
            _frameVM.AddLine(coIrx, new PointF((Xpin - _xminPl) * K + X0, (_ymaxPl - Ypin) * K + Y0),
                                    new PointF((Xpin - _xminPl) * K + X0, (_ymaxPl - Yvert2) * K + Y0));
            _frameVM.AddLine(coIrx, new PointF((Xpin2 - _xminPl) * K + X0, (_ymaxPl - Ypin) * K + Y0),
                                    new PointF((Xpin2 - _xminPl) * K + X0, (_ymaxPl - Yvert2) * K + Y0));
        }
        public void GetTopSB_A6(float K, float X0, float Y0, // pixel/pt conversion factor; X,Y - offset
            bool bPDF = false)
        {
            int i,
            TotNP = 4; // Number of points in polygon
            PointF[] Pts = new PointF[TotNP];
            var ch = ArrayMdl.Speakers[0].ActualPointingAngle; // Angle with horizontal
            var co = (float)Math.Cos(ch);
            var si = (float)Math.Sin(ch);
            float U = 12; // in 1 m;
            if (!UnitsFeet) U = U * 3.281F; // cm, default
            var coIx = 2; //controls color in the pixel print
            var coIrx = 5; // controls color in the pixel print
            if (bPDF)
            {
                coIx = 6; // controls color in the pdf print
                coIrx = RIG_POINT_FOR_BOTTOM_V20_PB; // controls color in the pdf print
            }
            //
            // Bottom bar parameters
            // Vectors are represented via polygones
            //
            // Bottom Frame pointing angle as a result of hydrostatical balance
            float XFx = _xb3[0] * UnitsCF; // in feet
            float YFx = _yb3[0] * UnitsCF; // in feet
            // The anchor defaults to the first box's _xb3 point. Only a PB20 first box overrides
            // it: with BOT_20_ACT12 top rigging and no bottom rigging it uses the origin, and
            // otherwise a rotated frame offset.
            if (ArrayMdl.FirstBox.Type == LACModel.BoxTypes.PB20)
                if (Model.RiggingBot == LACModel.Rigging.BOT_NONE)
                    if (Model.RiggingTop == LACModel.Rigging.BOT_20_ACT12)
                    {   // Stack Rigging
                        XFx = 0;
                        YFx = 0;
                    }
                    else
                    {
                        // The rig frame length (-0.2848) and the brace (0.002) are rotated by the
                        // pointing angle, then shifted by -0.0117. All values are in metres scaled
                        // by UnitsCF. The same expression appears in the branch below and must
                        // stay identical.
                        float LenRigFrame = -0.2848F * UnitsCF,
                              LenRigBrace = 0.002F * UnitsCF,
                              // X-offset from X-origin to Mid-Axis-Frame Crossectiomn
                              Xoff = LenRigFrame * co + LenRigBrace * si - 0.0117F * UnitsCF,
                              // Y-offset from Y-origin to Mid-Axis-Frame Crossection
                              Yoff = -LenRigFrame * si + LenRigBrace * co;
                        XFx = Xoff;
                        YFx = Yoff;
                    }
                else if(Model.RiggingBot == LACModel.Rigging.BOT_20_BOT_A6)
                {   // Stack Rigging
                    float LenRigFrame = -0.2848F * UnitsCF,
                            LenRigBrace = 0.002F * UnitsCF,
                            // X-offset from X-origin to Mid-Axis-Frame Crossectiomn
                            Xoff = LenRigFrame * co + LenRigBrace * si - 0.0117F * UnitsCF,
                            // Y-offset from Y-origin to Mid-Axis-Frame Crossection
                            Yoff = -LenRigFrame * si + LenRigBrace * co;
                    XFx = Xoff;
                    YFx = Yoff;

                }
            //
            // Draw SB stuff including optional vertical support Frame
            //
            float X1, Y1, Xp, Yp, X1p, Y1p, N1, M1, NM, U1, D1;
            RectangleF circ; // circle parameters

            X1 = XFx + 0.3F / U;
            Y1 = YFx + 0.5F / U;
            Pts[0] = new PointF((X1 - _xminPl) * K + X0,
                                    (_ymaxPl - Y1) * K + Y0);
            N1 = X1;
            M1 = Y1 + 2.34F / U;
            Pts[1] = new PointF((N1 - _xminPl) * K + X0,
                                    (_ymaxPl - M1) * K + Y0);
            NM = N1 + 0.74F / U;
            Pts[2] = new PointF((NM - _xminPl) * K + X0,
                                    (_ymaxPl - M1) * K + Y0);
            U1 = NM;
            D1 = Y1;
            Pts[3] = new PointF((U1 - _xminPl) * K + X0,
                                    (_ymaxPl - D1) * K + Y0);

            _frameVM.AddPolygon(coIx, Pts);
            // circle ugloer
            Xp = X1 - 0.43F / U;
            Yp = M1 + 1.35F / U;
            float Dcirc;
            // The diameter of 1.6 inches is scaled by K. It must match the A6 bottom bar so that
            // the top and bottom pins line up.
            Dcirc = 1.6f * K / U;
            circ = new RectangleF((Xp - _xminPl) * K + X0, (_ymaxPl - Yp) * K + Y0, Dcirc, Dcirc);
            _frameVM.AddArc(coIrx, circ);

            // hanging pins
            X1p = X1 - 0.1F / U;
            Y1p = Y1 + 0.9F / U;
            float X2p = NM + 0.1F / U;
            // Adding 0 inches keeps the pin's upper end level with the bar top M1.
            float Y2p = M1 + 0F / U;
            _frameVM.AddLine(coIrx, new PointF((X1p - _xminPl) * K + X0, (_ymaxPl - Y1p) * K + Y0),
                                    new PointF((X1p - _xminPl) * K + X0, (_ymaxPl - Y2p) * K + Y0));
            _frameVM.AddLine(coIrx, new PointF((X2p - _xminPl) * K + X0, (_ymaxPl - Y1p) * K + Y0),
                                    new PointF((X2p - _xminPl) * K + X0, (_ymaxPl - Y2p) * K + Y0));

        }
        private void GetPB_SRX(float K, float X0, float Y0,
            bool bPDF = false)
        {
            int k,
            TotNP = 22; // Number of points in polygon
            PointF[] Pts = new PointF[TotNP];
            // The outline is rotated by the pointing angle minus 38°, clamped so that it never
            // turns past horizontal (ch <= 0). For example, a pointing angle of 30° gives -8°,
            // while 45° gives +7°, which is clamped to 0 and drawn unrotated.
            var ch = ArrayMdl.LastBox.ActualPointingAngle - 38 * DegToRad; // - 38°;
            if (ch > 0)
                ch = 0; // Angle with horizontal
            var co = (float)Math.Cos(ch);
            var si = (float)Math.Sin(ch);
            var coIrx = 2; // controls color in the pixel print
            if (bPDF)
                coIrx = 6; // controls color in the pdf print

            int kk = ArrayMdl.NumBoxes - 1;
            // Bottom Frame pointing angle as a result of hydrostatical balance
            float XFx = _xb4[kk] * UnitsCF, // ft
                  YFx = _yb4[kk] * UnitsCF; // ft
            // These are outline offsets for the frame, taken relative to the last box's anchor
            // (_xb4, _yb4). DX and DY must both have TotNP (22) entries, because the loop fills
            // Pts by the DX index. A shorter DY would throw, and a shorter DX would leave points
            // at (0,0).
            float[] DX = new float[]{ 0,-.0041f,-.0094f,-.0165f,-.0206f,-.0226f,-.0209f,-.0159f,-.0079f ,
				0, .0074f, .0118f, .0147f,  .0156f, .0147f, .0103f, .0038f , .0009f,  -.0009f,  .0044f,  .0059f, .0044f  };

            float[] DY = new float[]{ -.0056f, -.0047f,   0,   .0088f,   .0182f,   .0309f,   .0432f,   .0541f,   .0621f,   .0647f,
					.0629f,   .0588f,   .0544f,   .0488f,   .0432f,   .0376f,   .0324f,   .0285f,   .0229f,   .0047f,    0,  -.0038f  };

            float Xo, Yo, X, Y;
            for (int i = 0; i < DX.Length; i++)
            {
                Xo = DX[i] * UnitsCF;
                Yo = DY[i] * UnitsCF;
                // This is a clockwise rotation by ch: X' = x·cos + y·sin, Y' = -x·sin + y·cos. The
                // sign of ch therefore decides which way the outline leans.
                X = XFx + Xo * co + Yo * si;
                Y = YFx + (-Xo * si + Yo * co);
                Pts[i] = new PointF((X - _xminPl) * K + X0,
          (_ymaxPl - Y) * K + Y0);
            }
            _frameVM.AddPolygon(coIrx, Pts);

            ch = ArrayMdl.LastBox.InclinationAngle; // ch as a result  of hydrostatical balance
            if (ch > 38) ch = 38;
            ch = ch * DegToRad;
            co = (float)Math.Cos(ch);
            si = (float)Math.Sin(ch);
            // The centre of gravity uses InclinationAngle, treated here as degrees (capped at 38
            // and then converted), while the outline above uses ActualPointingAngle, treated as
            // radians. The two must not be swapped. The same rotation form as the outline loop is
            // applied to the Data.SRX_PB offsets.
            Model.BottomFrameCGX = XFx + (Data.SRX_PB_X * co + Data.SRX_PB_Y * si) * UnitsCF; // X of ctr of gravity of Bottom Frame of SRX at pointing
            Model.BottomFrameCGY = YFx + (-Data.SRX_PB_X * si + Data.SRX_PB_Y * co) * UnitsCF; // Y of ctr of gravity of Bottom Frame of SRX at pointing

        }
        private void GetSB_A6(float K, float X0, float Y0, // pixel/pt conversion factor; X,Y - offset
          bool bPDF = false)
        {
            int i,
            TotNP = 4; // Number of points in polygon
            PointF[] Pts = new PointF[TotNP];
            var ch = ArrayMdl.LastBox.ActualPointingAngle; // Angle with horizontal
            var co = (float)Math.Cos(ch);
            var si = (float)Math.Sin(ch);
            float U = 12; // in 1 m;
            if (!UnitsFeet) U = U * 3.281F; // cm, default

            var coIx = 2; //controls color in the pixel print
            var coIrx = 5; // controls color in the pixel print
            if (bPDF)
            {
                coIx = 6; // controls color in the pdf print
                coIrx = RIG_POINT_FOR_BOTTOM_V20_PB; // controls color in the pdf print
            }
            int kk = ArrayMdl.NumBoxes - 1;
            // Bottom Frame pointing angle as a result of hydrostatical balance
            float XFx = _xb4[kk] * UnitsCF,
                  YFx = _yb4[kk] * UnitsCF,
                  Xp, Xm, Yp, Ym;
            // Unlike the A12 bottom bar, the switch to the top anchor happens here only for
            // BOT_20_ACT12 top rigging.
            if (Model.RiggingTop == LACModel.Rigging.BOT_20_ACT12)
            {
                XFx = _xb3[0] * UnitsCF;
                YFx = _yb3[0] * UnitsCF;
            }
            // left frame
            Xm = XFx - 1.4F / U;
            Ym = YFx;
            Pts[0] = new PointF((Xm - _xminPl) * K + X0,
                                    (_ymaxPl - Ym) * K + Y0);
            Xp = Xm;
            Yp = Ym + 2.34F / U;
            Pts[1] = new PointF((Xp - _xminPl) * K + X0,
                                    (_ymaxPl - Yp) * K + Y0);
            float Xr = Xp + 0.74F / U;
            Pts[2] = new PointF((Xr - _xminPl) * K + X0,
                                    (_ymaxPl - Yp) * K + Y0);
            Pts[3] = new PointF((Xr - _xminPl) * K + X0,
                                    (_ymaxPl - Ym) * K + Y0);
            _frameVM.AddPolygon(coIx, Pts);
            // circle ugloer
            float Xc = Xm - 0.43F / U;
            float Yc = Yp + 1.35F / U;
            float Dcirc;
            Dcirc = 1.6f * K / U;
            RectangleF circ = new RectangleF((Xc - _xminPl) * K + X0,
                                (_ymaxPl - Yc) * K + Y0, Dcirc, Dcirc);
            _frameVM.AddArc(coIrx, circ);

            // hanging pins
            float Xp1 = Xm - 0.1F / U;
            float Yp1 = Ym + 0.9F / U;
            float Xm1 = Xr + 0.1F / U;
            float Ym1 = Yp + 0F / U;
            _frameVM.AddLine(coIrx, new PointF((Xp1 - _xminPl) * K + X0, (_ymaxPl - Yp1) * K + Y0),
                                    new PointF((Xp1 - _xminPl) * K + X0, (_ymaxPl - Ym1) * K + Y0));
            _frameVM.AddLine(coIrx, new PointF((Xm1 - _xminPl) * K + X0, (_ymaxPl - Yp1) * K + Y0),
                                    new PointF((Xm1 - _xminPl) * K + X0, (_ymaxPl - Ym1) * K + Y0));
        }
        public void GetTopB28_SB(float K, float X0, float Y0, // pixel/pt conversion factor; X,Y - offset
            bool bPDF = false)
        {
            int k,
            TotNP = 4; // Number of points in polygon
            PointF[] Pts = new PointF[TotNP];
            var ch = ArrayMdl.Speakers[0].ActualPointingAngle; // Angle with horizontal
            var co = (float)Math.Cos(ch);
            var si = (float)Math.Sin(ch);
            float U = 12; // ft in 1 m;
            if (!UnitsFeet) U = U * 3.281F; // cm, default

            var coIx = 2; //controls color in the pixel print
            var coIrx = 5; // controls color in the pixel print
            if (bPDF)
            {
                coIx = 6; // controls color in the pdf print
                coIrx = RIG_POINT_FOR_BOTTOM_V20_PB; // controls color in the pdf print
            }

            // Bottom Frame pointing angle as a result of hydrostatical balance
            float Xcm = _xb3[0] * UnitsCF / 2,
                  Ycm = _yb3[0] * UnitsCF / 2;

            float Wcm = 0.748F / U, // width of box, ft
                  Hcm = 5.2F / U, // height of box, ft 
                  X, Y, Xm, Ym, Xp, Yp;

            X = Xcm - Wcm / 2;
            Y = Ycm;
            Pts[0] = new PointF((X - _xminPl) * K + X0,
                                    (_ymaxPl - Y) * K + Y0);
            Xm = Xcm + Wcm / 2;
            Ym = Ycm;
            Pts[1] = new PointF((Xm - _xminPl) * K + X0,
                                    (_ymaxPl - Ym) * K + Y0);
            Xp = Xm;
            Yp = Ym + Hcm;
            Pts[2] = new PointF((Xp - _xminPl) * K + X0,
                                    (_ymaxPl - Yp) * K + Y0);

            X = Xcm - Wcm / 2;
            Y = Yp;
            Pts[3] = new PointF((X - _xminPl) * K + X0,
                                    (_ymaxPl - Y) * K + Y0);
            _frameVM.AddPolygon(coIx, Pts);

            // circles
            float Dcirc = 2.6F / U, // 2.6 inch
                X1 = Xcm - Dcirc / 2, Xp1, Yp1, Xm1, Ym1;
            X = X1;
            Y = Yp + 2F / U; // 2 inch
            RectangleF circ = new RectangleF((X - _xminPl) * K + X0,
                                (_ymaxPl - Y) * K + Y0,
                                Dcirc * K, Dcirc * K);
            _frameVM.AddArc(coIrx, circ);
            // screws
            Xp1 = X1 + 0.6F / U; // 0.6 inch;
            Yp1 = Yp - 0.1F / U; // 0.1 inch
            // The right screw is inset 0.6 inch from the circle's right edge, mirroring the left
            // screw.
            Xm1 = X1 + Dcirc - 0.6F / U;
            Ym1 = Yp - 1.7F / U;
            _frameVM.AddLine(coIrx, new PointF((Xp1 - _xminPl) * K + X0, (_ymaxPl - Yp1) * K + Y0),
                                   new PointF((Xp1 - _xminPl) * K + X0, (_ymaxPl - Ym1) * K + Y0));
            _frameVM.AddLine(coIrx, new PointF((Xm1 - _xminPl) * K + X0, (_ymaxPl - Yp1) * K + Y0),
                                    new PointF((Xm1 - _xminPl) * K + X0, (_ymaxPl - Ym1) * K + Y0));
        }
        private void GetBottom_A12(float K, float X0, float Y0,
            bool bPrint, bool bPDF = false)
        {
            int k, i,
            TotNP = 4; // Number of points in polygon
            PointF[] Pts = new PointF[TotNP];

            TotNP = 6;
            PointF[] pts1 = new PointF[TotNP];

            TotNP = 11;
            PointF[] pts3 = new PointF[TotNP];

            float sa, sb;
            // k indexes the last box. With NumBoxes = 0 it becomes -1, and the indexing of
            // Speakers and _xb4 below would fail if the method got past the RiggingBot check.
            k = ArrayMdl.NumBoxes - 1;
            // Nothing is drawn when there is no bottom rigging. This check comes after k is set,
            // so an empty array still reaches here before the early exit.
            if (Model.RiggingBot == LACModel.Rigging.BOT_NONE)
                return;
            float Un = 12; // in 1 m;
            if (!UnitsFeet) Un = Un * 3.281F; // cm, default

            int coI = 2; //controls color in the pixel print
            if (bPDF)
            {
                coI = 6; // controls color in the pdf print
            }
            float xGr = ArrayMdl.Speakers[k].XBotOfBox * UnitsCF,
                yGr = ArrayMdl.Speakers[k].YBotOfBox * UnitsCF;
            // The rotation angle is the array angle plus 15, negated and converted to radians
            // through Data.RadToDeg. Every offset below is rotated with the same sa/sb formula as
            // the PB_SRX loop.
            float angleRot = -(ArrayMdl.Angle + 15) / this.Data.RadToDeg;
            float cosRot = (float)Math.Cos(angleRot);
            float sinRot = (float)Math.Sin(angleRot);
            // Drawing Black point
            float sz = 0.5f / Un;
            sa = sz * cosRot;
            sb = -sz * sinRot;
            pts3[0] = PointConvert(_xb4[k] * UnitsCF + sa, _yb4[k] * UnitsCF + sb, X0, Y0);

            float sc = 1.3F / Un;
            float sd = -2.2F / Un;
            sa = sc * cosRot + sd * sinRot;
            sb = -sc * sinRot + sd * cosRot;
            pts3[1] = PointConvert(_xb4[k] * UnitsCF + sa, _yb4[k] * UnitsCF + sb, X0, Y0);

            float se = 3.3F / Un;
            float sf = -4.6F / Un;
            sa = se * cosRot + sf * sinRot;
            sb = -se * sinRot + sf * cosRot;
            pts3[2] = PointConvert(_xb4[k] * UnitsCF + sa, _yb4[k] * UnitsCF + sb, X0, Y0);

            float sg = 4.5F / Un;
            float sh = -5.3F / Un;
            sa = sg * cosRot + sh * sinRot;
            sb = -sg * sinRot + sh * cosRot;
            pts3[3] = PointConvert(_xb4[k] * UnitsCF + sa, _yb4[k] * UnitsCF + sb, X0, Y0);

            float xi = 6F / Un;
            float sj = -5.7F / Un;
            sa = xi * cosRot + sj * sinRot;
            sb = -xi * sinRot + sj * cosRot;
            pts3[4] = PointConvert(_xb4[k] * UnitsCF + sa, _yb4[k] * UnitsCF + sb, X0, Y0);
            // Point 5 sits at the bottom of the last box. Points 6 to 8 are offsets from this
            // point, while points 0 to 4, 9 and 10 are offsets from the _xb4/_yb4 anchor. Both
            // anchors share one polygon.
            pts3[5] = PointConvert(xGr, yGr, X0, Y0);

            float xk = 5F / Un;
            float sl = -0.5F / Un;
            sa = xk * cosRot + sl * sinRot;
            sb = -xk * sinRot + sl * cosRot;
            pts3[6] = PointConvert(xGr + sa, yGr + sb, X0, Y0);

            float xm = -4.5F / Un;
            sa = xk * cosRot + xm * sinRot;
            sb = -xk * sinRot + xm * cosRot;
            pts3[7] = PointConvert(xGr + sa, yGr + sb, X0, Y0);



            float xp = -19F / Un;
            float sm = xm;
            sa = xp * cosRot + sm * sinRot;
            sb = -xp * sinRot + sm * cosRot;
            pts3[8] = PointConvert(xGr + sa, yGr + sb, X0, Y0);

            float sn = -0.8F / Un;
            float so = -3F / Un;
            sa = sn * cosRot + so * sinRot;
            sb = -sn * sinRot + so * cosRot;
            pts3[9] = PointConvert(_xb4[k] * UnitsCF + sa, _yb4[k] * UnitsCF + sb, X0, Y0);

            float sp = -0.5F / Un;
            sa = sp * cosRot;
            sb = -sp * sinRot;
	   pts3[10] = PointConvert(_xb4[k] * UnitsCF + sa, _yb4[k] * UnitsCF + sb, X0, Y0);

            _frameVM.AddPolygon(coI, pts3);

            float Dcirc = K * 5F / Un, Rcirc = Dcirc / 2;
            float xq = 1.5F / Un;
            float yr = -8.1F / Un;
            sa = xq * cosRot + yr * sinRot;
            sb = -xq * sinRot + yr * cosRot;
            // Xoffs and Yoffs are added only to the circle centres, not to the points built with
            // PointConvert. The radius is subtracted so that the rectangle is centred on the
            // rotated point.
            RectangleF circ = new RectangleF()
            {
                X = (xGr + sa + Xoffs - _xminPl) * K + X0 - Rcirc,
                Y = (_ymaxPl - (yGr + sb + Yoffs)) * K + Y0 - Rcirc,
                Width = Dcirc,
                Height = Dcirc
            };
            _frameVM.AddEllipse(coI, circ);

            float xs = -15.5F / Un;
            float ys = yr;
            sa = xs * cosRot + ys * sinRot;
            sb = -xs * sinRot + ys * cosRot;
            circ = new RectangleF()
            {
                X = (xGr + sa + Xoffs - _xminPl) * K + X0 - Rcirc,
                Y = (_ymaxPl - (yGr + sb + Yoffs)) * K + Y0 - Rcirc,
                Width = Dcirc,
                Height = Dcirc
            };
            _frameVM.AddEllipse(coI, circ);

            // This is the left clamp shape, built from the pts8 corner (xp, sm). The right clamp
            // below mirrors it about xk by negating every x step. The two blocks must change
            // together.
            xq = xp + 0.25F / Un;
            sa = xq * cosRot + sm * sinRot;
            sb = -xq * sinRot + sm * cosRot;
            pts1[0] = PointConvert(xGr + sa, yGr + sb, X0, Y0);
            float xr = xp + 2.5F / Un;
            float ye = sm - 4F / Un;
            sa = xr * cosRot + ye *sinRot;
            sb = -xr * sinRot + ye*cosRot;            
            pts1[1] = PointConvert(xGr + sa, yGr + sb, X0, Y0);
            float xs1 = xr + 1.2F / Un;
            float yf = ye - 0.5F / Un;
            sa = xs1 * cosRot + yf *sinRot;
            sb = -xs1 * sinRot + yf*cosRot;
            pts1[2] = PointConvert(xGr + sa, yGr + sb, X0, Y0);
            float xt = xs1 + 0.8F / Un;
            float yg = yf + 0.5F / Un;
            sa = xt * cosRot + yg * sinRot;
            sb = -xt * sinRot + yg* cosRot;
            pts1[3] = PointConvert(xGr + sa, yGr + sb, X0, Y0);
            float yu = yg + 1F / Un;
            sa = xt * cosRot + yu * sinRot;
            sb = -xt * sinRot + yu * cosRot;
            pts1[4] = PointConvert(xGr + sa, yGr + sb, X0, Y0);
            float xv = xq + 2.8F / Un;
            float yh = sm;
            sa = xv * cosRot + yh * sinRot;
            sb = -xv * sinRot + yh * cosRot;
            pts1[5] = PointConvert(xGr + sa, yGr + sb, X0, Y0);

            // The fill is white for print, clipboard and PDF, and a near-black (17,17,17) brush on
            // screen. A fresh SolidBrush is created on every call.
            Brush bru = bPrint || _clipboard.bClipboard ?
                LACUtilities.ColorUtility.Instance.GetDrawingBrush("WhiteColor") :
                new SolidBrush(LACUtilities.ColorUtility.Instance.GetDrawingColor(17, 17, 17));
            _frameVM.AddFilledPolygon(bPDF ?
                LACUtilities.ColorUtility.Instance.GetDrawingBrush("WhiteColor") : bru, pts1);
            _frameVM.AddPolygon(coI, pts1);

            xq = xk - 0.25F / Un;
            sa = xq * cosRot + sm * sinRot;
            sb = -xq * sinRot + sm * cosRot;
            pts1[0] = PointConvert(xGr + sa, yGr + sb, X0, Y0);
            xr = xk - 2.5F / Un;
            sa = xr * cosRot + ye * sinRot;
            sb = -xr * sinRot + ye * cosRot;
            pts1[1] = PointConvert(xGr + sa, yGr + sb, X0, Y0);
            xs1 = xr - 1.2F / Un;
            yf = ye - 0.5F / Un;
            sa = xs1 * cosRot + yf * sinRot;
            sb = -xs1 * sinRot + yf * cosRot;
            pts1[2] = PointConvert(xGr + sa, yGr + sb, X0, Y0);
            xt = xs1 - 0.8F / Un;
            yg = yf + 0.5F / Un;
            sa = xt * cosRot + yg * sinRot;
            sb = -xt * sinRot + yg * cosRot;
            pts1[3] = PointConvert(xGr + sa, yGr + sb, X0, Y0);
            sa = xt * cosRot + yu * sinRot;
            sb = -xt * sinRot + yu * cosRot;
            pts1[4] = PointConvert(xGr + sa, yGr + sb, X0, Y0);
            xv = xq - 2.8F / Un;
            yh = sm;
            sa = xv * cosRot + yh * sinRot;
            sb = -xv * sinRot + yh * cosRot;
            pts1[5] = PointConvert(xGr + sa, yGr + sb, X0, Y0);

            _frameVM.AddFilledPolygon(bPDF ?
                LACUtilities.ColorUtility.Instance.GetDrawingBrush("WhiteColor") :
                bru, pts1);
            _frameVM.AddPolygon(coI, pts1);
            // plate
            float px = 15.7F / Un, py = 7.64F / Un;
            float pxRot = px * cosRot + py * sinRot;
            float pyRot = -px * sinRot + py * cosRot;
            // The plate is not rotated. The term px - pxRot shifts the plate by how much its
            // corner would move under rotation. The plate stays axis-aligned, but its position
            // follows the angle.
            float xRight = xGr + 12.49F / Un + (px - pxRot);
            // The plate is 43.25 units of Un wide. With Un = 12 that is about 3.6, and with Un =
            // 39.37 it is about 1.1.
            float xLeft = xRight - 43.25F / Un;
            float yTop = yGr - 5.39F / Un + (py - pyRot);
            float yBot = yTop - 2.7F / Un;
            Pts[0] = PointConvert(xLeft, yTop, X0, Y0);
            Pts[1] = PointConvert(xRight, yTop, X0, Y0);
            Pts[2] = PointConvert(xRight, yBot, X0, Y0);
            Pts[3] = PointConvert(xLeft, yBot, X0, Y0);

            _frameVM.AddFilledPolygon(bPDF ?
                LACUtilities.ColorUtility.Instance.GetDrawingBrush("WhiteColor") :
                bru, Pts);
            _frameVM.AddPolygon(coI, Pts);
            // The tabs hang below the plate, sd deep and spanning from sz to sc in from each end.
            // Each tab is followed by a flared foot sw wide.
            sz = 0.25F / Un; sc = 1.25F / Un; sd = 1.5F / Un;
            Pts[0] = PointConvert(xLeft + sz, yBot, X0, Y0);
            Pts[1] = PointConvert(xLeft + sz, yBot - sd, X0, Y0);
            Pts[2] = PointConvert(xLeft + sc, yBot - sd, X0, Y0);
            Pts[3] = PointConvert(xLeft + sc, yBot, X0, Y0);
            _frameVM.AddPolygon(coI, Pts);
            float sw = 1F / Un;
            pts1[0] = PointConvert(xLeft + sz, yBot - sd, X0, Y0);
            pts1[1] = PointConvert(xLeft + sz - sw, yBot - sd - sw / 2F, X0, Y0);
            pts1[2] = PointConvert(xLeft + sz - sw, yBot - sd - sw, X0, Y0);
            pts1[3] = PointConvert(xLeft + sc + sw, yBot - sd - sw, X0, Y0);
            pts1[4] = PointConvert(xLeft + sc + sw, yBot - sd - sw / 2F, X0, Y0);
            pts1[5] = PointConvert(xLeft + sc, yBot - sd, X0, Y0);
            _frameVM.AddPolygon(coI, pts1);

            Pts[0] = PointConvert(xRight - sz, yBot, X0, Y0);
            Pts[1] = PointConvert(xRight - sz, yBot - sd, X0, Y0);
            Pts[2] = PointConvert(xRight - sc, yBot - sd, X0, Y0);
            Pts[3] = PointConvert(xRight - sc, yBot, X0, Y0);
            _frameVM.AddPolygon(coI, Pts);
            pts1[0] = PointConvert(xRight - sz, yBot - sd, X0, Y0);
            pts1[1] = PointConvert(xRight - sz + sw, yBot - sd - sw / 2F, X0, Y0);
            pts1[2] = PointConvert(xRight - sz + sw, yBot - sd - sw, X0, Y0);
            pts1[3] = PointConvert(xRight - sc - sw, yBot - sd - sw, X0, Y0);
            pts1[4] = PointConvert(xRight - sc - sw, yBot - sd - sw / 2F, X0, Y0);
            pts1[5] = PointConvert(xRight - sc, yBot - sd, X0, Y0);
            _frameVM.AddPolygon(coI, pts1);

            // Clearing these locals has no effect on what has already been handed to _frameVM.
            Pts = null;
            pts1 = null;
            pts3 = null;
        }
    }
}
