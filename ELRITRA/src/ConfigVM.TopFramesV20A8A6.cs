/*
 * Draws top-frame outlines and hole markers into _frameVM, for screen output or for PDF when bPDF
 * is true. Each method turns local frame dimensions into plot coordinates. Local points are
 * rotated by the _apa1Cos/_apa1Sin angle where that applies, shifted by _xminPl and _ymaxPl,
 * scaled by k, offset by x0/y0, and flipped in y so that larger model y is drawn higher. The PDF
 * path uses a thicker pen and draws filled circles where the screen path draws diamonds. All
 * methods read shared fields (Wgr, UnitsCF, the plot bounds, the rotation terms, Model, THX/THY),
 * so these must be set before any method is called. GetTopAFT_V20 also writes Xpb_eb and Ypb_eb in
 * one of its branches.
 */
using LACUtilities;
using LACModel;

namespace ELRITRA
{
    using System.Drawing;

    public partial class ConfigVM : VMBase
    {
        /// <summary>
        /// Every local coordinate here is written in the same small units and divided by ff. Each
        /// point (a, b) is rotated to u = a·cos + b·sin, v = −a·sin + b·cos, then mapped to ((u −
        /// _xminPl)·k + x0, (_ymaxPl − v)·k + y0). Which extension bar and marks are drawn depends
        /// on Model.RiggingTop, Model.ExtBarLocation and Model.ExtBarPos.
        /// </summary>
        public void GetTopAFT_V20(float k, float x0, float y0, bool bPDF = false)
        {
            PointF[] pts = new PointF[4];
            PointF[] pps = new PointF[6];

            // Dividing by 12 turns the literal dimensions into feet, and dividing by 12 × 3.281
            // (39.372) turns them into meters. For example, the 20.0 frame length becomes 20/12 ≈
            // 1.667 ft, or 20/39.372 ≈ 0.508 m.
            float ff = 12.0f;
            if (_optionsMdl.Units == DataUnits.METERS)
                ff *= 3.281f;


            // Screen output uses a 2-pixel pen and a plus-sign scale of 2. For PDF both grow,
            // because the PDF drawing is done at a larger scale.
            int iPenW = 2;
            int iScale = 2;
            if (bPDF)
            {
                iPenW = 6;
                // The PDF plus size follows Wgr in the same units as ff, truncated to int. A small
                // Wgr can therefore give a scale of 0.
                iScale = (int)(Wgr / 4.0f / ff);
            }

            // (xi, yi) is the frame's reference corner, placed 0.39 in both directions from the
            // local origin. Every later point is measured from xi, yi or the values derived from
            // them.
            float xi = 0.39f / ff;
            float yi = 0.39f / ff;
            // (u, v) is (xi, yi) rotated into plot axes. The next line maps it to the page. With
            // no rotation (cos = 1, sin = 0) u and v are just xi and yi.
            float u = xi * _apa1Cos + yi * _apa1Sin;
            float v = -xi * _apa1Sin + yi * _apa1Cos;
            pts[0] = new PointF((u - _xminPl) * k + x0, (_ymaxPl - v) * k + y0);
            // yw is the frame's far end, 20 units toward negative local x from xi. It is reused
            // later as the anchor for the bar on that side.
            float yw = xi - 20.0f / ff;
            float zp = yi;
            float zq = yw * _apa1Cos + zp * _apa1Sin;
            float zr = -yw * _apa1Sin + zp * _apa1Cos;
            pts[1] = new PointF((zq - _xminPl) * k + x0, (_ymaxPl - zr) * k + y0);
            float zs = yw;
            // zt is the top of the 4-unit-tall frame body. The four corners are (xi, yi), (yw,
            // yi), (yw, zt) and (xi, zt).
            float zt = yi + 4.0f / ff;
            float zu = zs * _apa1Cos + zt * _apa1Sin;
            float zv = -zs * _apa1Sin + zt * _apa1Cos;
            pts[2] = new PointF((zu - _xminPl) * k + x0, (_ymaxPl - zv) * k + y0);
            float zw = xi;
            float zx = zt;
            float zy = zw * _apa1Cos + zx * _apa1Sin;
            float zz = -zw * _apa1Sin + zx * _apa1Cos;
            pts[3] = new PointF((zy - _xminPl) * k + x0, (_ymaxPl - zz) * k + y0);
            // The closed rectangle of the frame body.
            _frameVM.AddPolygon(iPenW, pts);

            // The raised outline on top of the body starts 0.25 inside the far end. It rises 1.75,
            // then takes a 0.5 × 0.5 chamfer, runs 18.5 across, takes a second chamfer, and drops
            // back to zt at xi − 0.25. This makes it 19.5 wide and centred on the 20-wide body.
            float aaa = zs + 0.25f / ff;
            float abb = zt;
            float acc = aaa * _apa1Cos + abb * _apa1Sin;
            float add = -aaa * _apa1Sin + abb * _apa1Cos;
            pps[0] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
            abb += 1.75f / ff;
            acc = aaa * _apa1Cos + abb * _apa1Sin;
            add = -aaa * _apa1Sin + abb * _apa1Cos;
            pps[1] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
            float aee = 0.5f / ff;
            float ag1 = aaa + aee;
            abb += aee;
            // ahh holds the outline's top height, yi + 6.25. The end caps below reuse it so their
            // tops line up with this outline.
            float ahh = abb;
            acc = ag1 * _apa1Cos + abb * _apa1Sin;
            add = -ag1 * _apa1Sin + abb * _apa1Cos;
            pps[2] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
            float ai1 = ag1 + 18.5f / ff;
            acc = ai1 * _apa1Cos + abb * _apa1Sin;
            add = -ai1 * _apa1Sin + abb * _apa1Cos;
            pps[3] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
            float aj1 = ai1 + aee;
            abb -= aee;
            acc = aj1 * _apa1Cos + abb * _apa1Sin;
            add = -aj1 * _apa1Sin + abb * _apa1Cos;
            pps[4] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
            abb = zx;
            acc = aj1 * _apa1Cos + abb * _apa1Sin;
            add = -aj1 * _apa1Sin + abb * _apa1Cos;
            pps[5] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
            // The outline is open at both ends because its ends sit on the body's top edge.
            _frameVM.AddPolyline(iPenW, pps);

            // The row of 11 marks starts 1.56 in from xi at height yi + 5.125 and steps 1.688
            // toward yw. The last mark falls at xi − 1.56 − 10 × 1.688 = xi − 18.44.
            float abk = zw - 1.56f / ff;
            float abl = zx + 1.125f / ff;
            float abm = 1.688f / ff;
            // abn is the radius of the PDF hole circles, Wgr/2 in plot units.
            float abn = Wgr / 2.0f / ff;
            for (int aao = 0; aao < 11; aao++)
            {
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                float hx = (acc - _xminPl) * k + x0;
                float hy = (_ymaxPl - add) * k + y0;
                // PDF output gets a filled black circle of radius abn centred on the mark. Screen
                // output gets a fixed-size diamond.
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(hx - abn, hy - abn, 2.0f * abn, 2.0f * abn));
                else
                    _frameVM.AddDiamond(hx, hy, 3);
                abk -= abm;
            }

            // This branch draws the extension bar on the xi (positive local x) side of the frame.
            // It ends with a return, so the opposite-side branch below is never drawn as well.
            if (Model.RiggingTop == Rigging.TwoPointSuspension ||
                Model.RiggingTop == Rigging.TwoPointHanging ||
                (Model.RiggingTop == Rigging.TwoPointPickup && Model.ExtBarLocation == 1))
            {
                PointF[] PtD = new PointF[4];
                // The bar length shrinks by 3 for each ExtBarPos step. ExtBarPos 1 gives 15.88, 3
                // gives 9.88 and 5 gives 3.88.
                float aar = 15.88f - (Model.ExtBarPos - 1) * 3.0f;
                float abi = aar / ff;
                // The bar spans yi + 0.25 to yi + 3.75, inside the 4-unit body height.
                float abo = yi + 3.75f / ff;
                float abj = yi + 0.25f / ff;
                acc = xi * _apa1Cos + abo * _apa1Sin;
                add = -xi * _apa1Sin + abo * _apa1Cos;
                PtD[0] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                float abp = xi + abi;
                acc = abp * _apa1Cos + abo * _apa1Sin;
                add = -abp * _apa1Sin + abo * _apa1Cos;
                PtD[1] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                acc = abp * _apa1Cos + abj * _apa1Sin;
                add = -abp * _apa1Sin + abj * _apa1Cos;
                PtD[2] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                acc = xi * _apa1Cos + abj * _apa1Sin;
                add = -xi * _apa1Sin + abj * _apa1Cos;
                PtD[3] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                // The bar is a three-sided outline whose open side lies against the frame edge at
                // xi.
                _frameVM.AddPolyline(iPenW, PtD);
                // At the shortest position a 3-long stub is also drawn against the far end yw. A
                // plus marks its hole at yw − 2, at the bar's mid-height yi + 2.
                if (Model.ExtBarPos == 5)
                {
                    acc = yw * _apa1Cos + abo * _apa1Sin;
                    add = -yw * _apa1Sin + abo * _apa1Cos;
                    PtD[0] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                    float aq1 = yw - 3.0f / ff;
                    acc = aq1 * _apa1Cos + abo * _apa1Sin;
                    add = -aq1 * _apa1Sin + abo * _apa1Cos;
                    PtD[1] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                    acc = aq1 * _apa1Cos + abj * _apa1Sin;
                    add = -aq1 * _apa1Sin + abj * _apa1Cos;
                    PtD[2] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                    acc = yw * _apa1Cos + abj * _apa1Sin;
                    add = -yw * _apa1Sin + abj * _apa1Cos;
                    PtD[3] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                    _frameVM.AddPolyline(iPenW, PtD);
                    abk = aq1 + 1.0f / ff;
                    abl = (abo + abj) / 2.0f;
                    acc = abk * _apa1Cos + abl * _apa1Sin;
                    add = -abk * _apa1Sin + abl * _apa1Cos;
                    float xg = (acc - _xminPl) * k + x0;
                    float yh = (_ymaxPl - add) * k + y0;
                    _frameVM.AddPlus(iPenW, xg, yh, iScale);
                }

                // The end cap starts 3.51 back from the bar tip abp and reaches 3.25 beyond it.
                // Its top matches the raised outline, at yi + 5.75 up to ahh, with 0.5 chamfers at
                // both top corners and the bottom outer corner. It closes back at the bar tip on
                // the bar's lower edge.
                PtD = new PointF[8];
                float ar1 = 3.51f / ff;
                float as1 = 3.25f / ff;
                float at1 = abp - ar1;
                acc = at1 * _apa1Cos + abo * _apa1Sin;
                add = -at1 * _apa1Sin + abo * _apa1Cos;
                PtD[0] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                float yn = ahh - aee;
                acc = at1 * _apa1Cos + yn * _apa1Sin;
                add = -at1 * _apa1Sin + yn * _apa1Cos;
                PtD[1] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                float au1 = at1 + aee;
                acc = au1 * _apa1Cos + ahh * _apa1Sin;
                add = -au1 * _apa1Sin + ahh * _apa1Cos;
                PtD[2] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                float av1 = abp + as1 - aee;
                acc = av1 * _apa1Cos + ahh * _apa1Sin;
                add = -av1 * _apa1Sin + ahh * _apa1Cos;
                PtD[3] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                float aw1 = av1 + aee;
                acc = aw1 * _apa1Cos + yn * _apa1Sin;
                add = -aw1 * _apa1Sin + yn * _apa1Cos;
                PtD[4] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                yn = abj + aee;
                acc = aw1 * _apa1Cos + yn * _apa1Sin;
                add = -aw1 * _apa1Sin + yn * _apa1Cos;
                PtD[5] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                float ax1 = aw1 - aee;
                acc = ax1 * _apa1Cos + abj * _apa1Sin;
                add = -ax1 * _apa1Sin + abj * _apa1Cos;
                PtD[6] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                acc = abp * _apa1Cos + abj * _apa1Sin;
                add = -abp * _apa1Sin + abj * _apa1Cos;
                PtD[7] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                _frameVM.AddPolyline(iPenW, PtD);
                // There are four cap holes. Three sit at height yi + 5.25, at abp − 2.13, abp −
                // 0.13 and abp + 1.87. The fourth is 2.5 lower, under the outermost one.
                abk = abp - 2.13f / ff;
                abl = abj + 5.0f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                float nb = (acc - _xminPl) * k + x0;
                float nc = (_ymaxPl - add) * k + y0;
                if (bPDF)
                {
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(nb - abn, nc - abn, 2.0f * abn, 2.0f * abn));
                }
                else
                {
                    _frameVM.AddDiamond(nb, nc, 3);
                }
                abk += 2.0f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                nb = (acc - _xminPl) * k + x0;
                nc = (_ymaxPl - add) * k + y0;
                if (bPDF)
                {
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(nb - abn, nc - abn, 2.0f * abn, 2.0f * abn));
                }
                else
                {
                    _frameVM.AddDiamond(nb, nc, 3);
                }
                abk += 2.0f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                nb = (acc - _xminPl) * k + x0;
                nc = (_ymaxPl - add) * k + y0;
                if (bPDF)
                {
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(nb - abn, nc - abn, 2.0f * abn, 2.0f * abn));
                }
                else
                {
                    _frameVM.AddDiamond(nb, nc, 3);
                }
                abl -= 2.5f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                nb = (acc - _xminPl) * k + x0;
                nc = (_ymaxPl - add) * k + y0;
                if (bPDF)
                {
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(nb - abn, nc - abn, 2.0f * abn, 2.0f * abn));
                }
                else
                {
                    _frameVM.AddDiamond(nb, nc, 3);
                }
                // The pluses at height yi + 2 mark fixed holes in the frame body at xi − 1, xi −
                // 10 and xi − 19, measured from xi.
                abl = zt - 2.0f / ff;
                abk = xi - 1.0f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                float xy = (acc - _xminPl) * k + x0;
                float op = (_ymaxPl - add) * k + y0;
                _frameVM.AddPlus(iPenW, xy, op, iScale);
                abk = xi - 1.0f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                xy = (acc - _xminPl) * k + x0;
                op = (_ymaxPl - add) * k + y0;
                _frameVM.AddPlus(iPenW, xy, op, iScale);
                abk = xi - 10.0f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                xy = (acc - _xminPl) * k + x0;
                op = (_ymaxPl - add) * k + y0;
                _frameVM.AddPlus(iPenW, xy, op, iScale);
                abk = xi - 19.0f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                xy = (acc - _xminPl) * k + x0;
                op = (_ymaxPl - add) * k + y0;
                _frameVM.AddPlus(iPenW, xy, op, iScale);
                // These pluses mark the bar holes from abp − 4.88 back toward the frame in steps
                // of 3, one plus for each position below 5. For ExtBarPos 1, abp = xi + 15.88, so
                // pluses fall at xi + 11, 8, 5 and 2. For ExtBarPos 4 only xi + 2 is drawn. The
                // holes stay at fixed offsets from xi while their count drops as the bar shortens.
                if (Model.ExtBarPos < 5)
                {
                    abk = abp - 4.88f / ff;
                    int bkn = 5 - Model.ExtBarPos;
                    for (int bko = 0; bko < bkn; bko++)
                    {
                        acc = abk * _apa1Cos + abl * _apa1Sin;
                        add = -abk * _apa1Sin + abl * _apa1Cos;
                        xy = (acc - _xminPl) * k + x0;
                        op = (_ymaxPl - add) * k + y0;
                        _frameVM.AddPlus(iPenW, xy, op, iScale);
                        abk -= 3.0f / ff;
                    }
                }

                // Leaving here keeps the three-point branch from also drawing.
                return;
            }

            // Mirror of the branch above. Here the bar extends from yw toward negative local x,
            // and every x offset changes sign. A RiggingTop value covered by neither branch gets
            // only the frame body, outline and hole row.
            if (Model.RiggingTop == Rigging.ThreePointSuspension ||
                Model.RiggingTop == Rigging.ThreePointHanging ||
                (Model.RiggingTop == Rigging.TwoPointPickup && Model.ExtBarLocation == 0))
            {
                PointF[] PtD = new PointF[4];
                float aar = 15.88f - (Model.ExtBarPos - 1) * 3.0f;
                float abi = aar / ff;
                float abo = yi + 3.75f / ff;
                float abj = yi + 0.25f / ff;
                acc = yw * _apa1Cos + abo * _apa1Sin;
                add = -yw * _apa1Sin + abo * _apa1Cos;
                PtD[0] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                // abp is the bar tip. For ExtBarPos 1 it lies 15.88 beyond yw.
                float abp = yw - abi;
                acc = abp * _apa1Cos + abo * _apa1Sin;
                add = -abp * _apa1Sin + abo * _apa1Cos;
                PtD[1] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                acc = abp * _apa1Cos + abj * _apa1Sin;
                add = -abp * _apa1Sin + abj * _apa1Cos;
                PtD[2] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                acc = yw * _apa1Cos + abj * _apa1Sin;
                add = -yw * _apa1Sin + abj * _apa1Cos;
                PtD[3] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                _frameVM.AddPolyline(iPenW, PtD);
                // At the shortest position the extra stub sits against xi, from xi to xi + 3, with
                // its plus at xi + 2.
                if (Model.ExtBarPos == 5)
                {
                    acc = zw * _apa1Cos + abo * _apa1Sin;
                    add = -zw * _apa1Sin + abo * _apa1Cos;
                    PtD[0] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                    float aq1 = zw + 3.0f / ff;
                    acc = aq1 * _apa1Cos + abo * _apa1Sin;
                    add = -aq1 * _apa1Sin + abo * _apa1Cos;
                    PtD[1] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                    acc = aq1 * _apa1Cos + abj * _apa1Sin;
                    add = -aq1 * _apa1Sin + abj * _apa1Cos;
                    PtD[2] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                    acc = zw * _apa1Cos + abj * _apa1Sin;
                    add = -zw * _apa1Sin + abj * _apa1Cos;
                    PtD[3] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                    _frameVM.AddPolyline(iPenW, PtD);
                    abk = aq1 - 1.0f / ff;
                    abl = (abo + abj) / 2.0f;
                    acc = abk * _apa1Cos + abl * _apa1Sin;
                    add = -abk * _apa1Sin + abl * _apa1Cos;
                    float xg = (acc - _xminPl) * k + x0;
                    float yh = (_ymaxPl - add) * k + y0;
                    _frameVM.AddPlus(iPenW, xg, yh, iScale);
                }

                PtD = new PointF[8];
                float ar1 = 3.51f / ff;
                float as1 = 3.25f / ff;
                // The same chamfered end cap as the other branch, flipped. It starts 3.51 inboard
                // of abp, toward the frame, and extends 3.25 past abp outward.
                float at1 = abp + ar1;
                acc = at1 * _apa1Cos + abo * _apa1Sin;
                add = -at1 * _apa1Sin + abo * _apa1Cos;
                PtD[0] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                float yn = ahh - aee;
                acc = at1 * _apa1Cos + yn * _apa1Sin;
                add = -at1 * _apa1Sin + yn * _apa1Cos;
                PtD[1] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                float au1 = at1 - aee;
                acc = au1 * _apa1Cos + ahh * _apa1Sin;
                add = -au1 * _apa1Sin + ahh * _apa1Cos;
                PtD[2] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                float av1 = abp - as1 + aee;
                acc = av1 * _apa1Cos + ahh * _apa1Sin;
                add = -av1 * _apa1Sin + ahh * _apa1Cos;
                PtD[3] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                float aw1 = av1 - aee;
                acc = aw1 * _apa1Cos + yn * _apa1Sin;
                add = -aw1 * _apa1Sin + yn * _apa1Cos;
                PtD[4] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                yn = abj + aee;
                acc = aw1 * _apa1Cos + yn * _apa1Sin;
                add = -aw1 * _apa1Sin + yn * _apa1Cos;
                PtD[5] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                float ax1 = aw1 + aee;
                acc = ax1 * _apa1Cos + abj * _apa1Sin;
                add = -ax1 * _apa1Sin + abj * _apa1Cos;
                PtD[6] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                acc = abp * _apa1Cos + abj * _apa1Sin;
                add = -abp * _apa1Sin + abj * _apa1Cos;
                PtD[7] = new PointF((acc - _xminPl) * k + x0, (_ymaxPl - add) * k + y0);
                _frameVM.AddPolyline(iPenW, PtD);
                // The three upper cap holes run outward from abp + 2.13 in steps of 2, the mirror
                // of the positive-side order. The fourth is again 2.5 below the last.
                abk = abp + 2.13f / ff;
                abl = abj + 5.0f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                float nb = (acc - _xminPl) * k + x0;
                float nc = (_ymaxPl - add) * k + y0;
                if (bPDF)
                {
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(nb - abn, nc - abn, 2.0f * abn, 2.0f * abn));
                }
                else
                {
                    _frameVM.AddDiamond(nb, nc, 3);
                }
                abk -= 2.0f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                nb = (acc - _xminPl) * k + x0;
                nc = (_ymaxPl - add) * k + y0;
                if (bPDF)
                {
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(nb - abn, nc - abn, 2.0f * abn, 2.0f * abn));
                }
                else
                {
                    _frameVM.AddDiamond(nb, nc, 3);
                }
                abk -= 2.0f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                nb = (acc - _xminPl) * k + x0;
                nc = (_ymaxPl - add) * k + y0;
                if (bPDF)
                {
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(nb - abn, nc - abn, 2.0f * abn, 2.0f * abn));
                }
                else
                {
                    _frameVM.AddDiamond(nb, nc, 3);
                }
                abl -= 2.5f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                nb = (acc - _xminPl) * k + x0;
                nc = (_ymaxPl - add) * k + y0;
                // Only this branch stores the lowest cap hole, in rotated model units before page
                // scaling, for use outside this method.
                Xpb_eb = acc;
                Ypb_eb = add;
                if (bPDF)
                {
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(nb - abn, nc - abn, 2.0f * abn, 2.0f * abn));
                }
                else
                {
                    _frameVM.AddDiamond(nb, nc, 3);
                }

                // There are three body pluses at yw + 1, yw + 10 and yw + 19, all at height yi +
                // 2.
                abl = zt - 2.0f / ff;
                abk = yw + 1.0f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                float xy = (acc - _xminPl) * k + x0;
                float op = (_ymaxPl - add) * k + y0;
                _frameVM.AddPlus(iPenW, xy, op, iScale);
                abk = yw + 10.0f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                xy = (acc - _xminPl) * k + x0;
                op = (_ymaxPl - add) * k + y0;
                _frameVM.AddPlus(iPenW, xy, op, iScale);
                abk = yw + 19.0f / ff;
                acc = abk * _apa1Cos + abl * _apa1Sin;
                add = -abk * _apa1Sin + abl * _apa1Cos;
                xy = (acc - _xminPl) * k + x0;
                op = (_ymaxPl - add) * k + y0;
                _frameVM.AddPlus(iPenW, xy, op, iScale);
                // The bar hole pluses run from abp + 4.88 back toward yw in steps of 3. For
                // ExtBarPos 1 they fall at yw − 11, −8, −5 and −2.
                if (Model.ExtBarPos < 5)
                {
                    abk = abp + 4.88f / ff;
                    int xz = 5 - Model.ExtBarPos;
                    for (int ya = 0; ya < xz; ya++)
                    {
                        acc = abk * _apa1Cos + abl * _apa1Sin;
                        add = -abk * _apa1Sin + abl * _apa1Cos;
                        xy = (acc - _xminPl) * k + x0;
                        op = (_ymaxPl - add) * k + y0;
                        _frameVM.AddPlus(iPenW, xy, op, iScale);
                        abk += 3.0f / ff;
                    }
                }
            }

        }

        /// <summary>
        /// Draws a four-corner frame from TopFrame corner fields, then 22 hole marks from the
        /// THX/THY tables. THX and THY must hold at least 22 entries.
        /// </summary>
        public void GetTopA8_MF(float K, float X0, float Y0, bool bPDF = false)
        {
            PointF[] pts = new PointF[4];

            float x, y;
            int iPenW = 2;
            // The PDF hole radius is Wgr scaled by UnitsCF and divided by 100. The screen path
            // does not use it.
            float r = Wgr * UnitsCF / 100.0f;
            if (bPDF)
                iPenW = 6;

            // Only corners 1, 2, 5 and 4, in that order, form this outline; corner 3 is not used.
            // Each corner is converted by UnitsCF and then handed to GetPointFFromXY for page
            // placement.
            pts[0] = GetPointFFromXY(TopFrameX1 * UnitsCF, TopFrameY1 * UnitsCF);
            pts[1] = GetPointFFromXY(TopFrameX2 * UnitsCF, TopFrameY2 * UnitsCF);
            pts[2] = GetPointFFromXY(TopFrameX5 * UnitsCF, TopFrameY5 * UnitsCF);
            pts[3] = GetPointFFromXY(TopFrameX4 * UnitsCF, TopFrameY4 * UnitsCF);

            // The explicit pen width and black colour are passed only for PDF. Screen output uses
            // the two-argument-free overload, and iPenW has no effect there.
            if (bPDF)
                _frameVM.AddPolygon(iPenW, GetBlackColor(bPDF), pts);
            else
                _frameVM.AddPolygon(pts);

            int ni = 22;

            for (int i = 0; i < ni; i++)
            {
                // Hole positions are scaled by UnitsCF and mapped with the same offset, scale and
                // y-flip as the other shapes. No rotation is applied to them here.
                x = (THX[i] * UnitsCF - _xminPl) * K + X0;
                y = (_ymaxPl - THY[i] * UnitsCF) * K + Y0;
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(x - r, y - r, 2.0f * r, 2.0f * r));
                else
                    _frameVM.AddDiamond(x, y, 3);
            }
        }

        /// <summary>
        /// Same drawing as the A8 variant, but with 30 hole marks and a smaller PDF circle. THX and
        /// THY must hold at least 30 entries.
        /// </summary>
        public void GetTopA6_MF(float K, float X0, float Y0, bool bPDF = false)
        {
            PointF[] pts = new PointF[4];

            float x, y;
            int iPenW = 2;
            // Dividing Wgr by 150 instead of 100 gives circles two thirds the size of the A8
            // variant's.
            float r = Wgr * UnitsCF / 150.0f;
            if (bPDF)
                iPenW = 6;

            pts[0] = GetPointFFromXY(TopFrameX1 * UnitsCF, TopFrameY1 * UnitsCF);
            pts[1] = GetPointFFromXY(TopFrameX2 * UnitsCF, TopFrameY2 * UnitsCF);
            pts[2] = GetPointFFromXY(TopFrameX5 * UnitsCF, TopFrameY5 * UnitsCF);
            pts[3] = GetPointFFromXY(TopFrameX4 * UnitsCF, TopFrameY4 * UnitsCF);

            if (bPDF)
                _frameVM.AddPolygon(iPenW, GetBlackColor(bPDF), pts);
            else
                _frameVM.AddPolygon(pts);

            int ni = 30;

            for (int i = 0; i < ni; i++)
            {
                x = (THX[i] * UnitsCF - _xminPl) * K + X0;
                y = (_ymaxPl - THY[i] * UnitsCF) * K + Y0;
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(x - r, y - r, 2.0f * r, 2.0f * r));
                else
                    _frameVM.AddDiamond(x, y, 3);
            }
        }

        /// <summary>
        /// Draws a five-corner frame and 15 table-driven hole marks, then a rotated 12-point bar
        /// outline built from literal dimensions.
        /// </summary>
        public void GetTopAF_A8(float K, float X0, float Y0, bool bPDF = false)
        {
            PointF[] pts = new PointF[5];

            float x, y;
            int iPenW = 2;
            float r = Wgr * UnitsCF / 100.0f;
            if (bPDF)
                iPenW = 6;

            // The five corners are used in order 1 to 5 and mapped directly, without rotation. The
            // polygon closes from corner 5 back to corner 1.
            x = TopFrameX1 * UnitsCF;
            y = TopFrameY1 * UnitsCF;
            pts[0] = new PointF((x - _xminPl) * K + X0, (_ymaxPl - y) * K + Y0);
            x = TopFrameX2 * UnitsCF;
            y = TopFrameY2 * UnitsCF;
            pts[1] = new PointF((x - _xminPl) * K + X0, (_ymaxPl - y) * K + Y0);
            x = TopFrameX3 * UnitsCF;
            y = TopFrameY3 * UnitsCF;
            pts[2] = new PointF((x - _xminPl) * K + X0, (_ymaxPl - y) * K + Y0);
            x = TopFrameX4 * UnitsCF;
            y = TopFrameY4 * UnitsCF;
            pts[3] = new PointF((x - _xminPl) * K + X0, (_ymaxPl - y) * K + Y0);
            x = TopFrameX5 * UnitsCF;
            y = TopFrameY5 * UnitsCF;
            pts[4] = new PointF((x - _xminPl) * K + X0, (_ymaxPl - y) * K + Y0);

            // Unlike the two methods above, this call passes the pen width on the screen path too.
            // The screen line is 2 wide and the PDF line is 6.
            _frameVM.AddPolygon(iPenW, pts);
            // THX and THY must hold at least 15 entries.
            int ni = 15;

            for (int i = 0; i < ni; i++)
            {
                x = (THX[i] * UnitsCF - _xminPl) * K + X0;
                y = (_ymaxPl - THY[i] * UnitsCF) * K + Y0;
                if (bPDF)
                    _frameVM.FillEllipse(GetBlackBrush(bPDF), new RectangleF(x - r, y - r, 2.0f * r, 2.0f * r));
                else
                    _frameVM.AddDiamond(x, y, 3);
            }

            // The same inch-to-unit divisor as GetTopAFT_V20, but chosen from UnitsFeet rather
            // than the options model.
            float f = 12.0f;
            if (!UnitsFeet) f *= 3.281f;  // meters = 3.281 ft

            // yyh is the 0.25 chamfer size used on every cut corner of the bar outline.
            float yyh = 0.25f / f;
            PointF[] PDD = new PointF[12];
            float xr = 0.08f / f;
            float yso = 0.8f / f;
            // The outline starts at (0.08, 0.8) locally. It uses the same rotation and page
            // mapping as GetTopAFT_V20.
            float zyy = xr * _apa1Cos + yso * _apa1Sin;
            float zzo = -xr * _apa1Sin + yso * _apa1Cos;
            PDD[0] = new PointF((zyy - _xminPl) * K + X0, (_ymaxPl - zzo) * K + Y0);
            float ssf = yso + 3.5f / f;
            float xrg = xr;
            // For ThreePointPickup, or when IsQuadSuspensionPoint() is true, the bar top is
            // lowered by Data.A8_ExtBarYoffs. That offset is scaled by UnitsCF and is not divided
            // by f. Without the offset, the top sits at 0.8 + 3.5 = 4.3 units.
            if ((Model.RiggingTop == Rigging.ThreePointPickup) || (IsQuadSuspensionPoint()))
                ssf = ssf - (Data.A8_ExtBarYoffs * UnitsCF);
            zyy = xrg * _apa1Cos + ssf * _apa1Sin;
            zzo = -xrg * _apa1Sin + ssf * _apa1Cos;
            PDD[1] = new PointF((zyy - _xminPl) * K + X0, (_ymaxPl - zzo) * K + Y0);
            // The first lug is 1.36 wide, from x 0.08 to −1.28. It rises yyh above ssf, with a
            // chamfer on each top corner.
            float xrc = xrg - yyh;
            float ssk = ssf + yyh;
            zyy = xrc * _apa1Cos + ssk * _apa1Sin;
            zzo = -xrc * _apa1Sin + ssk * _apa1Cos;
            PDD[2] = new PointF((zyy - _xminPl) * K + X0, (_ymaxPl - zzo) * K + Y0);
            float xri = xr - 1.36f / f + yyh;
            float ssm = ssk;
            zyy = xri * _apa1Cos + ssm * _apa1Sin;
            zzo = -xri * _apa1Sin + ssm * _apa1Cos;
            PDD[3] = new PointF((zyy - _xminPl) * K + X0, (_ymaxPl - zzo) * K + Y0);
            float xrk = xri - yyh;
            float ssl = ssf;
            zyy = xrk * _apa1Cos + ssl * _apa1Sin;
            zzo = -xrk * _apa1Sin + ssl * _apa1Cos;
            PDD[4] = new PointF((zyy - _xminPl) * K + X0, (_ymaxPl - zzo) * K + Y0);
            float xrm = xrk;
            // Between the lugs the top edge drops 0.8 below ssf. This forms a notch from x −1.28
            // to x −13.52.
            float sso = ssl - 0.8f / f;
            zyy = xrm * _apa1Cos + sso * _apa1Sin;
            zzo = -xrm * _apa1Sin + sso * _apa1Cos;
            PDD[5] = new PointF((zyy - _xminPl) * K + X0, (_ymaxPl - zzo) * K + Y0);
            // The second lug mirrors the first at the far end, from x −13.52 to −14.88. The bar is
            // 14.96 wide in total.
            float xro = xr - 13.6f / f;
            float ssp = sso;
            zyy = xro * _apa1Cos + ssp * _apa1Sin;
            zzo = -xro * _apa1Sin + ssp * _apa1Cos;
            PDD[6] = new PointF((zyy - _xminPl) * K + X0, (_ymaxPl - zzo) * K + Y0);
            float ssq = ssl;
            zyy = xro * _apa1Cos + ssq * _apa1Sin;
            zzo = -xro * _apa1Sin + ssq * _apa1Cos;
            PDD[7] = new PointF((zyy - _xminPl) * K + X0, (_ymaxPl - zzo) * K + Y0);
            float xrq = xro - yyh;
            float ssr = ssk;
            zyy = xrq * _apa1Cos + ssr * _apa1Sin;
            zzo = -xrq * _apa1Sin + ssr * _apa1Cos;
            PDD[8] = new PointF((zyy - _xminPl) * K + X0, (_ymaxPl - zzo) * K + Y0);
            float xrs = xrk - 13.6f / f + yyh;
            float sst = ssr;
            zyy = xrs * _apa1Cos + sst * _apa1Sin;
            zzo = -xrs * _apa1Sin + sst * _apa1Cos;
            PDD[9] = new PointF((zyy - _xminPl) * K + X0, (_ymaxPl - zzo) * K + Y0);
            float xru = xrs - yyh;
            float ssu = sst - yyh;
            zyy = xru * _apa1Cos + ssu * _apa1Sin;
            zzo = -xru * _apa1Sin + ssu * _apa1Cos;
            PDD[10] = new PointF((zyy - _xminPl) * K + X0, (_ymaxPl - zzo) * K + Y0);
            // The last point returns to the starting height 0.8 at the far end. The polygon's
            // closing edge then forms the bar's straight bottom.
            float ssv = yso;
            zyy = xru * _apa1Cos + ssv * _apa1Sin;
            zzo = -xru * _apa1Sin + ssv * _apa1Cos;
            PDD[11] = new PointF((zyy - _xminPl) * K + X0, (_ymaxPl - zzo) * K + Y0);

            _frameVM.AddPolygon(iPenW, PDD);
        }
    }
}
