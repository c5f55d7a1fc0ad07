/*
 * Builds the configuration view's WinForms panels, works out where the top-frame centre of gravity
 * falls as a fraction of the drawn frame, shows hover coordinates for plotted points, and maps
 * frame selections to rigging values. CreateConfigWinFormsPanel must run before any other method
 * here, because the rest read panelTopFrame, panelConfig and tbMess. Each Get...CoG method turns
 * model angles and _cgXaxis1 into panel pixels and divides them back by the frame's pixel box, so
 * it writes a size-independent result into Lac.tfCoG.lacPos. Mouse handlers map pixels back to
 * plot units using the same Wgr, Hgr, _xminPl and _ymaxPl that GetPointFFromXY uses forward.
 * Rigging lookups go through FrameToRiggingMap, with bRevTopFrNo choosing front or rear entries.
 */
using Util = LACUtilities.ModelUtilities;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LACModel;
using LACUtilities;
using System.Collections.Generic;

namespace ELRITRA
{
    public partial class ConfigVM : VMBase
    {
        /// <summary>
        /// Forwards the bar's new position to Configuration_scroll with false as the second
        /// argument; with Minimum 8, Maximum 71 and LargeChange 8, the user can reach values 8 to
        /// 64, since WinForms stops the thumb at Maximum - LargeChange + 1.
        /// </summary>
        private void ScaleA_Scroll(object sender, ScrollEventArgs e)
        {
            Configuration_scroll(e.NewValue, false);
        }
        /// <summary>
        /// Creates three panel groups: panelTopFrame holding its caption label; panelConfig holding
        /// the hidden hover text box; and panelTextC holding the scale bar and panelConfig. lac
        /// supplies the context menu that panelConfig starts with. panelTopFrame is built here but
        /// is not parented by this method.
        /// </summary>
        public void CreateConfigWinFormsPanel(LAC lac)
        {
            lblTopFrame = new Label
            {
                Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top| System.Windows.Forms.AnchorStyles.Left)| System.Windows.Forms.AnchorStyles.Right)),
                AutoSize = true,
                Font = new Font("Arial", 9, FontStyle.Bold, GraphicsUnit.Point, 0),
                Location = new Point(89, 0),
                Name = "lblTopFrame",
                Size = new Size(194, 18),
                TabIndex = 0,
                Text = "Top Frame Attachment Location",
                UseCompatibleTextRendering=true
            };
            panelTopFrame = new DoubleBufferPanel();
            // SuspendLayout followed by ResumeLayout(false) and PerformLayout batches the property
            // changes into one layout pass, as the designer pattern does.
            panelTopFrame.SuspendLayout();
            panelTopFrame.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            panelTopFrame.BackColor = ColorUtility.Instance.GetDrawingColor("SilverColor");
            panelTopFrame.Controls.Add(lblTopFrame);
            panelTopFrame.Location = new Point(595, 6);
            panelTopFrame.Name = "panelTopFrame";
            panelTopFrame.Size = new Size(386, 70);
            panelTopFrame.TabIndex = 921;
            // Size and paint handlers are hooked before layout resumes, so any later resize routes
            // through PanelTopFrame_SizeChanged.
            panelTopFrame.SizeChanged += new EventHandler(PanelTopFrame_SizeChanged);
            panelTopFrame.Paint += new PaintEventHandler(PanelTopFrame_Paint);            
            panelTopFrame.ResumeLayout(false);
            panelTopFrame.PerformLayout();            

            // Starts at 24 within an 8 to 71 range; SmallChange moves it by 2 and LargeChange by 8
            // per click.
            vsbScale = new VScrollBar()
            {
                LargeChange = 8,
                Location = new Point(11, 25),
                Maximum = 71,
                Minimum = 8,
                Name = "vsbScaleA",
                Size = new Size(21, 252),
                SmallChange = 2,
                TabIndex = 94,
                Value = 24
            };
            // Each user scroll step reaches Configuration_scroll through ScaleA_Scroll.
            vsbScale.Scroll += new ScrollEventHandler(ScaleA_Scroll);

            // These two controls overlay the config/top frame panel display and are added
            // to the controls on that panel.
            tbMess = new TextBox()
            {
                Location = new Point(116, 447),
                Name = "tbMess",
                Size = new Size(227, 20),
                TabIndex = 0,
                Visible = false
            };

            // Main drawing surface; the hover handlers attached below read its size to keep tbMess
            // inside it.
            panelConfig = new DoubleBufferPanel();
            panelConfig.SuspendLayout();
            panelConfig.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            panelConfig.BorderStyle = BorderStyle.FixedSingle;
            // Starting menu only; PanelPlotA_MouseDown replaces it on every right press depending
            // on whether the cluster has boxes.
            panelConfig.ContextMenuStrip = lac.contMenuSusp;
            panelConfig.Controls.Add(tbMess);
            panelConfig.Location = new Point(74, 20);
            panelConfig.Name = "panelConfig";
            panelConfig.Size = new Size(420, 480);
            panelConfig.TabIndex = 0;
            panelConfig.Paint += new PaintEventHandler(PanelConfig_Paint);
            // Right click and hide behavior.
            panelConfig.MouseDown += new MouseEventHandler(PanelPlotA_MouseDown);
            panelConfig.MouseMove += new MouseEventHandler(PanelPlotA_MouseMove);
            panelConfig.MouseMove += new MouseEventHandler(PanelPlotA_MouseMove);
            panelConfig.MouseLeave += new EventHandler(PanelPlotA_MouseLeave);
            panelConfig.ResumeLayout(false);
            panelConfig.PerformLayout();

            // Outer container that places the scale bar to the left of panelConfig and stretches
            // on all four anchors.
            panelTextC = new DoubleBufferPanel();
            panelTextC.SuspendLayout();
            panelTextC.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            panelTextC.BackColor = ColorUtility.Instance.GetDrawingColor("SilverColor");
            panelTextC.Controls.Add(vsbScale);
            panelTextC.Controls.Add(panelConfig);
            panelTextC.Location = new Point(5, 16);
            panelTextC.Margin = new System.Windows.Forms.Padding(2);
            panelTextC.Name = "panelTextC";
            panelTextC.Size = new Size(505, 528);
            panelTextC.TabIndex = 1;
            panelTextC.Paint += new PaintEventHandler(PanelTextConfig_Paint);
            panelTextC.ResumeLayout(false);
            panelTextC.PerformLayout();
        }

        #region Top Frame CoG

        /// <summary>
        /// Computes the CoG fraction for the frame family whose width comes either from
        /// TopFrameDepth (short frame) or from the span of the first holes in FrameChartTopHolesX.
        /// isAF is not read. Nothing is written when the array angle is at or beyond ±89 degrees.
        /// </summary>
        public void GetV89CoG(bool isAF)
        {
            // Integer arithmetic: a 70-pixel panel gives 70 * 3 / 7 = 30 pixels of frame height.
            int frameHeight = panelTopFrame.Height * 3 / 7;
            float ratio = frameHeight / Data.TopFrameHeight;
            // Number of top holes that bound the frame width: 6 for a short frame, otherwise 11.
            int TopFrTypOff = Model.RiggingTop == Rigging.TopShortFrame ? 6 : 11;
            int TopFrameWidth;
            int TfXmarg;
            int TfXmax;
            int TfYmarg;
            float XMinFr;
            float YMaxFr;
            float _cgYAxisX2;

            float YTopFr;
            float CoG = _cgXaxis1;

            if (Model.RiggingTop == Rigging.TopShortFrame)
            {
                TopFrameWidth = (int)(Data.TopFrameDepth * ratio);
            }
            else
            {
                // Uses the hole at index TopFrTypOff - 1 (index 10 for non-short frames) as the
                // far end of the span measured from hole 0.
                float x60 = Data.FrameChartTopHolesX[TopFrTypOff - 1];
                float wArray = (Data.FrameChartTopHolesX[0] - x60) * ratio;
                // Widens the hole span by 12/11 before truncating to whole pixels.
                TopFrameWidth = (int)(wArray * 1.0909090909090908);
            }
            // Centres the frame horizontally; for the 386-pixel default panel and a 100-pixel
            // frame, TfXmarg is 143 and TfXmax is 243.
            TfXmarg = (panelTopFrame.Width - TopFrameWidth) / 2;
            TfXmax = panelTopFrame.Width - TfXmarg;
            TfYmarg = panelTopFrame.Height / 3;
            XMinFr = 0.0f;
            YMaxFr = 0.0f;
            YTopFr = 0.0f;
            _cgYAxisX2 = CoG;
            // The angle guard keeps the divide by cos and the tan term away from their blow-up
            // near ±90 degrees; outside it, lacPos keeps its previous value.
            if (ArrayMdl.Angle > -89.0 && ArrayMdl.Angle < 89.0)
            {
                // YTopFr is the CoG distance projected by the array angle, less the box-type
                // offset from getBoxOffSet, plus the Hole1Height lever arm times tan(angle).
                double opp = _cgYAxisX2 / Math.Cos(ArrayMdl.RadAngle());
                double hp = Data.Hole1Height * Math.Tan(ArrayMdl.RadAngle());
                double offs = getBoxOffSet(ArrayMdl.BoxZero.Type);
                YTopFr = (float)(opp - offs + hp);
                // Starts from the frame's right edge, so the x fraction below comes out as 1 +
                // YTopFr * ratio / TopFrameWidth; values above 1 lie to the right of the frame.
                XMinFr = TfXmax + YTopFr * ratio;
                YMaxFr = (int)(TfYmarg + Data.FrameChartTopHolesY[0] * ratio);
                // Divides by the frame's pixel box so lacPos is relative: x from TfXmarg across
                // TopFrameWidth, y from TfYmarg down frameHeight.
                Lac.tfCoG.lacPos = new PointF((XMinFr - TfXmarg) / TopFrameWidth, (YMaxFr - TfYmarg) / frameHeight);
            }
        }

        /// <summary>
        /// Same fraction for a frame with fixed 0.17 height and 0.762 depth. Because ratio =
        /// frameHeight / 0.17, the panel size cancels out: x = 1 + opp / 0.762 and y =
        /// FrameChartTopHolesY[0] / 0.17.
        /// </summary>
        public void GetV25CoG()
        {

            float frameHeight = 0.45f * panelTopFrame.Height;
            float ratio = frameHeight / 0.17f;
            float TopFrameWidth = 0.762f * ratio;

            float TfXmarg = (panelTopFrame.Width - TopFrameWidth) / 2;
            // Height / 2 is integer division before the -1; a 70-pixel panel gives 34.
            float TfYmarg = panelTopFrame.Height / 2 - 1;
            float YMaxFr = TfYmarg + Data.FrameChartTopHolesY[0] * ratio;

            float CoG = _cgXaxis1;
            if (ArrayMdl.Angle > -89f && ArrayMdl.Angle < 89f)
            {
                // Projected CoG offset: CoG / cos(angle), minus 0.057, plus 0.1540 * tan(angle),
                // all in the same units as the 0.762 depth.
                float opp = (float)(CoG / Math.Cos(ArrayMdl.RadAngle()) - 0.057f + 0.1540f * Math.Tan(ArrayMdl.RadAngle()));
                float XMinFr = panelTopFrame.Width - TfXmarg + opp * ratio;

                Lac.tfCoG.lacPos = new PointF((XMinFr - TfXmarg) / TopFrameWidth, (YMaxFr - TfYmarg) / frameHeight);
            }
        }

        /// <summary>
        /// Same scheme as GetV25CoG with 0.159 height and 0.508 depth, so x = 1 + opp / 0.508 and y
        /// = FrameChartTopHolesY[0] / 0.159 whatever the panel size.
        /// </summary>
        public void GetV20CoG()
        {

            float frameHeight = 0.55f * panelTopFrame.Height;
            float ratio = frameHeight / 0.159f;
            float TopFrameWidth = 0.508f * ratio;
            float TfXmarg = (panelTopFrame.Width - TopFrameWidth) / 2;
            float TfYmarg = 0.4f * panelTopFrame.Height;
            float YMaxFr = TfYmarg + Data.FrameChartTopHolesY[0] * ratio;
            float CoG = _cgXaxis1;

            if (ArrayMdl.Angle > -89 && ArrayMdl.Angle < 89)
            {
                // Projected offset with the constants 0.01 and 0.14 in place of GetV25CoG's 0.057
                // and 0.1540.
                float opp = (float)(CoG / Math.Cos(ArrayMdl.RadAngle()) - 0.01 + 0.14 * Math.Tan(ArrayMdl.RadAngle()));
                float XMinFr = panelTopFrame.Width - TfXmarg + opp * ratio;

                Lac.tfCoG.lacPos = new PointF((XMinFr - TfXmarg) / TopFrameWidth, (YMaxFr - TfYmarg) / frameHeight);
            }
        }




        /// <summary>
        /// Finds where a vertical line through _cgXaxis1 meets the frame outline given by THX/THY,
        /// stores that height in Model.pntCrA8.Y, and converts the tilted offset into a fraction of
        /// the frame's pixel box. Model.pntCrA8 is shared model state written on every call that
        /// passes the height check.
        /// </summary>
        public void GetA8CoG()
        {

            // A zero frame height would divide by zero in ratio, so nothing is computed and lacPos
            // is left as it was.
            if (Data.TopFrameHeight == 0)
                return;

            int Ptht = panelTopFrame.Height;
            int Ptwd = panelTopFrame.Width;

            // A 70-pixel panel gives (int)(70 * 4.5 / 7) = 45 pixels of frame height.
            int FrameHeight = (int)(Ptht * 4.5f / 7f);
            float ratio = FrameHeight / Data.TopFrameHeight;

            int TopFrameWidth = (int)((float)Data.TopFrameDepth * ratio);
            // If the depth scaled by height would overflow the panel, the width is fixed at 90% of
            // the panel instead, and ratio and height are recomputed from that width to keep the
            // aspect.
            if (TopFrameWidth > Ptwd)
            {
                TopFrameWidth = (int)(Ptwd * 0.9);
                ratio = TopFrameWidth / Data.TopFrameDepth;
                FrameHeight = (int)(Data.TopFrameHeight * ratio);
            }

            // Locate at center of panel      
            int TfXmarg = (Ptwd - TopFrameWidth) / 2;
            // Frame top at one fifth of the panel height; with 70 pixels, TfYmarg is 14 and TfYmax
            // is 59 when FrameHeight is 45.
            int TfYmarg = Ptht / 5;
            int TfYmax = FrameHeight + TfYmarg;

            // Selects which THX/THY entries form the outline: by default inner 6, outer 0 and
            // bottom 14; the A8EBForwardFrame top swaps to inner 8, outer 14 and bottom 0. The
            // check reads Model.FrameTop, not RiggingTop.
            int TopFrTypOff = 6;
            int FTopTyp1 = 0;
            int FTopTyp2 = 14;
            if (Model.FrameTop == FrameCtrlType.A8EBForwardFrame)
            {
                TopFrTypOff = 8;
                FTopTyp1 = 14;
                FTopTyp2 = 0;
            }
            PointF Inner = new PointF(THX[TopFrTypOff], THY[TopFrTypOff]);
            PointF Outer = new PointF(THX[FTopTyp1], THY[FTopTyp1]);
            PointF Bott = new PointF(THX[FTopTyp2], THY[FTopTyp2]);
            PointF LocCoG = new PointF(_cgXaxis1, 0.0f);
            // Two points sharing x = _cgXaxis1 define a vertical line through the CoG for the
            // intersection test.
            PointF CGVert = new PointF(_cgXaxis1, -10.0f);

            double CrInt;
            // CrInt is used as the fraction along Inner to Outer; when it is not positive (zero
            // included), the Bott to Inner segment is tried instead and interpolated from Bott.
            Util.LineSLineS(Inner, Outer, LocCoG, CGVert, out CrInt);
            if (CrInt > 0)
                Model.pntCrA8.Y = (float)(Inner.Y + CrInt * (Outer.Y - Inner.Y));
            else
            {
                Util.LineSLineS(Bott, Inner, LocCoG, CGVert, out CrInt);
                Model.pntCrA8.Y = (float)(Bott.Y + CrInt * (Inner.Y - Bott.Y));
            }

            // Height of the crossing above the frame's first corner TopFrameY1.
            float YTopFr = Model.pntCrA8.Y - TopFrameY1;
            float OffSet1 = (float)(YTopFr * Math.Tan(ArrayMdl.BoxZero.ActualPointingAngle));
            float A88Angle = ArrayMdl.BoxZero.ActualPointingAngle;
            if (Model.RiggingTop == Rigging.TopA8AFEB2XForwardFrame)
                OffSet1 = (float)(YTopFr * Math.Tan(A88Angle));

            // The TopA8AFEB2XForwardFrame rigging uses these sin and cos of the box pointing
            // angle; other riggings use the _apa1Sin and _apa1Cos fields.
            float sin = (float)Math.Sin(A88Angle);
            float cos = (float)Math.Cos(A88Angle);

            float _cgYAxisX4 = _cgXaxis1; //  At bottom of frame instead of CoG
            // Horizontal CoG distance from the frame corner TopFrameX1, less the lean OffSet1
            // caused by the pointing angle.
            float _cgYAxisX5 = _cgYAxisX4 - TopFrameX1 - OffSet1;
            // OffSet2 is the vertical extent in model units; multiplied by ratio below, it moves
            // the CoG up from TfYmax.
            float OffSet2 = YTopFr / _apa1Cos + _cgYAxisX5 * _apa1Sin;   // Horz scaled	/ ratio
            if (Model.RiggingTop == Rigging.TopA8AFEB2XForwardFrame)
                OffSet2 = YTopFr / cos + _cgYAxisX5 * sin;   // Horz scaled	/ ratio

            if (ArrayMdl.Angle > -89f && ArrayMdl.Angle < 89f)
            {
                float COSTHET = Model.RiggingTop == Rigging.TopA8AFEB2XForwardFrame ? cos : _apa1Cos;
                // Right-edge start again, so the x fraction is 1 + _cgYAxisX5 * COSTHET * ratio /
                // TopFrameWidth; the 0.5 adds half a pixel before the division.
                float XMinFr = TfXmarg + TopFrameWidth + _cgYAxisX5 * COSTHET * ratio + 0.5f;
                // Y fraction works out to 1 - OffSet2 * ratio / FrameHeight plus a half-pixel, so
                // 1 is the frame bottom and smaller values are higher.
                float YMaxCg = TfYmax - OffSet2 * ratio + 0.5f;
                Lac.tfCoG.lacPos = new PointF((XMinFr - TfXmarg) / TopFrameWidth, (YMaxCg - TfYmarg) / FrameHeight);
            }
        }


        /// <summary>
        /// A12 counterpart of GetA8CoG: same scaling and fraction output, with the crossing height
        /// stored in Model.pntCrA12.Y and the pointing angle reduced by Data.A12_Angle for the
        /// riggings that use local sin and cos.
        /// </summary>
        public void GetA12CoG()
        {

            if (Data.TopFrameHeight == 0)
                return;

            int Ptht = panelTopFrame.Height;
            int Ptwd = panelTopFrame.Width;

            int FrameHeight = (int)(Ptht * 4.5f / 7f);
            float ratio = FrameHeight / Data.TopFrameHeight;

            int TopFrameWidth = (int)((float)(Data.TopFrameDepth) * ratio);
            if (TopFrameWidth > Ptwd)
            {
                TopFrameWidth = (int)(Ptwd * 0.9);
                ratio = TopFrameWidth / Data.TopFrameDepth;
                FrameHeight = (int)(Data.TopFrameHeight * ratio);
            }

            // Locate at center of panel      
            int TfXmarg = (Ptwd - TopFrameWidth) / 2;
            int TfYmarg = Ptht / 5;
            int TfYmax = FrameHeight + TfYmarg;

            // Inner outline point is hole 9, or hole 10 for the forward, aft and AFEB2X-forward
            // A12 riggings; the outer point is hole 0 and the fallback segment starts at hole 19.
            int FTopTyp1 = 9;

            if (Model.RiggingTop == Rigging.TopA12FrameFwd || Model.RiggingTop == Rigging.TopA12FrameAft ||
                Model.RiggingTop == Rigging.TopA12AFEB2XFwd)
                FTopTyp1 = 10;


            PointF Inner = new PointF(THX[FTopTyp1], THY[FTopTyp1]);
            PointF Outer = new PointF(THX[0], THY[0]);
            PointF Other = new PointF(THX[19], THY[19]);
            PointF LocCoG = new PointF(_cgXaxis1, 0.0f);
            PointF CGVert = new PointF(_cgXaxis1, -10.0f);

            double CrInt;
            // As in GetA8CoG, a non-positive CrInt on the Inner to Outer segment falls back to the
            // Other to Inner segment.
            Util.LineSLineS(Inner, Outer, LocCoG, CGVert, out CrInt);
            if (CrInt > 0)
                Model.pntCrA12.Y = (float)(Inner.Y + CrInt * (Outer.Y - Inner.Y));
            else
            {
                Util.LineSLineS(Other, Inner, LocCoG, CGVert, out CrInt);
                Model.pntCrA12.Y = (float)(Other.Y + CrInt * (Inner.Y - Other.Y));
            }

            float YTopFr = Model.pntCrA12.Y - TopFrameY1;
            float OffSet1 = (float)(YTopFr * Math.Tan(ArrayMdl.BoxZero.ActualPointingAngle));
            // The local angle subtracts the frame's own tilt; only the aft rigging, or the
            // AFEB2X-forward rigging facing Forward, uses it in OffSet1, OffSet2 and COSTHET.
            float A88Angle = ArrayMdl.BoxZero.ActualPointingAngle - Data.A12_Angle;
            if (Model.RiggingTop == Rigging.TopA12FrameAft || 
                (Model.RiggingTop == Rigging.TopA12AFEB2XFwd && Model.FrameOrientation == FrameOrientationType.Forward))
                OffSet1 = (float)(YTopFr * Math.Tan(A88Angle));

            float sin = (float)Math.Sin(A88Angle);
            float cos = (float)Math.Cos(A88Angle);

            float _cgYAxisX4 = _cgXaxis1; //  At bottom of frame instead of CoG
            float _cgYAxisX5 = _cgYAxisX4 - TopFrameX1 - OffSet1;
            float OffSet2 = YTopFr / _apa1Cos + _cgYAxisX5 * _apa1Sin;   // Horz scaled	/ ratio
            if (Model.RiggingTop == Rigging.TopA12FrameAft ||
                (Model.RiggingTop == Rigging.TopA12AFEB2XFwd && Model.FrameOrientation == FrameOrientationType.Forward))
                OffSet2 = YTopFr / cos + _cgYAxisX5 * sin;   // Horz scaled	/ ratio

            if (ArrayMdl.Angle > -89f && ArrayMdl.Angle < 89f)
            {
                // The same condition as above picks the local cos; every other A12 rigging
                // projects with _apa1Cos.
                float COSTHET = Model.RiggingTop == Rigging.TopA12FrameAft ||
                (Model.RiggingTop == Rigging.TopA12AFEB2XFwd && Model.FrameOrientation == FrameOrientationType.Forward) 
                ? cos : _apa1Cos;
                float XMinFr = TfXmarg + TopFrameWidth + _cgYAxisX5 * COSTHET * ratio + 0.5f;
                float YMaxCg = TfYmax - OffSet2 * ratio + 0.5f;
                Lac.tfCoG.lacPos = new PointF((XMinFr - TfXmarg) / TopFrameWidth, (YMaxCg - TfYmarg) / FrameHeight);
            }
        }

        #endregion Top Frame CoG

        #region Mouse Movement

        /// <summary>
        /// Decided on each right press: with zero boxes the panel has no context menu, otherwise it
        /// gets Lac's suspension menu again.
        /// </summary>
        private void PanelPlotA_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Suppress context Menu if no boxes in cluster			
                panelConfig.ContextMenuStrip = ArrayMdl.NumBoxes == 0 ? null : Lac.contMenuSusp;
            }
        }

        // uses mouse position on panel to calculate position
        // in definition units
        private void PanelPlotA_MouseMove(object sender, MouseEventArgs e)
        {
            // Inverse of GetPointFFromXY: pixel x divided by Wgr plus _xminPl, and pixel y flipped
            // from _ymaxPl, since screen y grows downward.
            PointF pMouse = new PointF(e.X / Wgr + _xminPl, _ymaxPl - e.Y / Hgr);
            pMouse = new PointF(pMouse.X / UnitsCF, pMouse.Y / UnitsCF);

            if (ClusterType == ClusterType.Ground)
            {
                // Ground clusters subtract Xoffs and Yoffs so the mouse compares against stored
                // points that carry no offset.
                pMouse = new PointF(
                    (e.X / Wgr + _xminPl - Xoffs) / UnitsCF,
                    (_ymaxPl - e.Y / Hgr - Yoffs) / UnitsCF
                    );
            }

            // 5 pixel radius for active diameter converted to definition units
            float Radius = 5.0f / Wgr;
            bool Found = false;
            float Dx = 0f;
            float Dy = 0f;
            // display box position
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                // top flown point
                if (Util.Distance(new PointF(_boxTopX[i], _boxTopY[i]), pMouse) < Radius)
                {
                    Dx = _boxTopX[i]; Dy = _boxTopY[i]; Found = true;
                    break;
                }
                // bottom flown point
                if (Util.Distance(new PointF(_boxBottomX[i], _boxBottomY[i]), pMouse) < Radius)
                {
                    Dx = _boxBottomX[i]; Dy = _boxBottomY[i]; Found = true;
                    break;
                }
                if (Util.Distance(new PointF(_xb3[i], _yb3[i]), pMouse) < Radius)
                {
                    Dx = _xb3[i]; Dy = _yb3[i]; Found = true;
                    break;
                }
                if (Util.Distance(new PointF(_xb4[i], _yb4[i]), pMouse) < Radius)
                {
                    Dx = _xb4[i]; Dy = _yb4[i]; Found = true;
                    break;
                }
            }

            // Adds the offset back in display units; after the later * UnitsCF, the text shows
            // point * UnitsCF + Xoffs.
            if (ClusterType == ClusterType.Ground)
            {
                Dx += Xoffs / UnitsCF; Dy += Yoffs / UnitsCF;
            }

            if (Found)
            {
                tbMess.Text = "X = " + (Dx * UnitsCF).ToString(Form02) + ", Z = " + (Dy * UnitsCF).ToString(Form02);
            }
            // CG point
            else if (Util.Distance(new PointF(CGXYaxisX1, CGXYaxisY1), pMouse) < Radius)
            {
                if (ClusterType == ClusterType.Ground)
                {
                    Dx = CGXYaxisX1 + Xoffs / UnitsCF;
                    Dy = CGXYaxisY1 + Yoffs / UnitsCF;
                }
                else
                {
                    Dx = CGXYaxisX1;
                    Dy = CGXYaxisY1;
                }
                tbMess.Text = "CGX = " + (Dx * UnitsCF).ToString(Form02) + ", CGZ = " + (Dy * UnitsCF).ToString(Form02);
                Found = true;
            }
            // Use previously calculated frame values
            else if (ClusterType == ClusterType.Flying)
            {
                // TOP Frame 
                if (Model.RiggingTop > Rigging.BottomNoFrame && (int)Model.RiggingTop < 5)
                {
                    if (Util.Distance(new PointF(TopFrameX1, TopFrameY1), pMouse) < Radius)
                    {
                        Dx = TopFrameX1; Dy = TopFrameY1; Found = true;
                    }
                    else if (Util.Distance(new PointF(TopFrameX2, TopFrameY2), pMouse) < Radius)
                    {
                        Dx = TopFrameX2; Dy = TopFrameY2; Found = true;
                    }
                    else if (Util.Distance(new PointF(TopFrameX5, TopFrameY5), pMouse) < Radius)
                    {
                        Dx = TopFrameX5; Dy = TopFrameY5; Found = true;
                    }
                    else if (Util.Distance(new PointF(TopFrameX4, TopFrameY4), pMouse) < Radius)
                    {
                        Dx = TopFrameX4; Dy = TopFrameY4; Found = true;
                    }
                    if (Found)
                    {
                        tbMess.Text = "TFX = " + (Dx * UnitsCF).ToString(Form02) + ", TFZ = " + (Dy * UnitsCF).ToString(Form02);
                    }
                }
                // Also runs when a top-frame point was already found; a bottom-frame hit then
                // replaces Dx, Dy and the text.
                if (ClusterType == ClusterType.Flying && Model.RiggingTop > Rigging.BottomNoFrame && (int)Model.RiggingTop < 5 &&
                    Model.RiggingBot > Rigging.BottomNoFrame && (int)Model.RiggingBot < 5)
                {
                    //BOTTOM Frame 
                    if (Util.Distance(new PointF(Model.BottomFrameX1, Model.BottomFrameY1), pMouse) < Radius)
                    {
                        Dx = Model.BottomFrameX1; Dy = Model.BottomFrameY1; Found = true;
                    }
                    else if (Util.Distance(new PointF(Model.BottomFrameX2, Model.BottomFrameY2), pMouse) < Radius)
                    {
                        Dx = Model.BottomFrameX2; Dy = Model.BottomFrameY2; Found = true;
                    }
                    else if (Util.Distance(new PointF(Model.BottomFrameX5, Model.BottomFrameY5), pMouse) < Radius)
                    {
                        Dx = Model.BottomFrameX5; Dy = Model.BottomFrameY5; Found = true;
                    }
                    else if (Util.Distance(new PointF(Model.BottomFrameX4, Model.BottomFrameY4), pMouse) < Radius)
                    {
                        Dx = Model.BottomFrameX4; Dy = Model.BottomFrameY4; Found = true;
                    }
                    if (Found)
                    {
                        tbMess.Text = "BFX = " + (Dx * UnitsCF).ToString(Form02) + ", BFZ = " + (Dy * UnitsCF).ToString(Form02);
                    }
                }
            }
            else
            {
                // Ground frame points 1 to 4; the offset at the end is added even on a miss, which
                // only matters when Found is true.
                if (Util.Distance(new PointF(Model.GroundFrameX1, Model.GroundFrameY1), pMouse) < Radius)
                {
                    Dx = Model.GroundFrameX1; Dy = Model.GroundFrameY1; Found = true;
                }
                else if (Util.Distance(new PointF(Model.GroundFrameX2, Model.GroundFrameY2), pMouse) < Radius)
                {
                    Dx = Model.GroundFrameX2; Dy = Model.GroundFrameY2; Found = true;
                }

                else if (Util.Distance(new PointF(Model.GroundFrameX3, Model.GroundFrameY3), pMouse) < Radius)
                {
                    Dx = Model.GroundFrameX3; Dy = Model.GroundFrameY3; Found = true;
                }
                else if (Util.Distance(new PointF(Model.GroundFrameX4, Model.GroundFrameY4), pMouse) < Radius)
                {
                    Dx = Model.GroundFrameX4; Dy = Model.GroundFrameY4; Found = true;
                }
                Dx += Xoffs / UnitsCF; Dy += Yoffs / UnitsCF;
                if (Found)
                {
                    tbMess.Text = "GFX = " + (Dx * UnitsCF).ToString(Form02) + ", GFZ = " + (Dy * UnitsCF).ToString(Form02);
                }
            }



            // Tophole mouse
            if (!Found)
            {
                if (Model.RiggingTop > Rigging.BottomNoFrame)
                {
                    // Number of top holes to test: 11, or 6 when a short top frame has no bottom
                    // frame or a short bottom frame.
                    int TopFrTypOff = 11;
                    if (Model.RiggingTop == Rigging.TopShortFrame)
                    {
                        if (Model.RiggingBot == Rigging.BottomNoFrame || Model.RiggingBot == Rigging.TopShortFrame)
                        {
                            TopFrTypOff = 6;
                        }
                    }
                    for (int Th = 0; Th < TopFrTypOff; Th++)
                    {
                        if (Util.Distance(new PointF(THX[Th], THY[Th]), pMouse) < Radius)
                        {
                            Dx = THX[Th]; Dy = THY[Th]; Found = true;
                            break;
                        }
                    }
                }

                if (Found)
                {
                    tbMess.Text = "THX = " + (Dx * UnitsCF).ToString(Form02) +
                                 ", THZ = " + (Dy * UnitsCF).ToString(Form02);
                }

                //SINGLE POINT "S", "SRR", AND "MRR"
                else if (!IsDualFrontBackSuspensionPoint() && !IsQuadSuspensionPoint())
                {
                    if (Model.RiggingTop > Rigging.BottomNoFrame)
                    {
                        if (Util.Distance(new PointF(SinglePointaxisX1, SinglePointaxisY1), pMouse) < Radius)
                        {
                            tbMess.Text = "X = " + (SinglePointaxisX1 * UnitsCF).ToString(Form02) +
                                            ", Z = " + (SinglePointaxisY1 * UnitsCF).ToString(Form02);
                            Found = true;
                        }
                    }
                }

                //DUAL POINT "D" or a DD
                else if (Model.RiggingTop == Rigging.TopArrayFrame ||
                    Model.RiggingTop == Rigging.TopShortFrame)
                {
                    if (Model.RiggingBot == Rigging.TopShortFrame)
                    {
                        if (Util.Distance(new PointF(RearRigPointaxisX1, RearRigPointaxisY1), pMouse) < Radius)
                        {
                            tbMess.Text = "X = " + (RearRigPointaxisX1 * UnitsCF).ToString(Form02) +
                                            ", Z = " + (RearRigPointaxisY1 * UnitsCF).ToString(Form02);
                            Found = true;
                        }
                    }
                }
            }

            // CGs
            if (!Found)
            {
                // Flying clusters test the top-frame CG first, then the bottom-frame CG only for
                // the array/short top over short bottom combination; other cluster types test the
                // bottom-frame CG with offsets added after scaling.
                if (ClusterType == ClusterType.Flying)
                {
                    if (Util.Distance(new PointF(TopFrameCGX, TopFrameCGY), pMouse) < Radius)
                    {
                        tbMess.Text = "TFCGX = " + (TopFrameCGX * UnitsCF).ToString(Form02) +
                                        ", TFCGZ = " + (TopFrameCGY * UnitsCF).ToString(Form02);
                        Found = true;
                    }
                    else if ((Model.RiggingTop == Rigging.TopArrayFrame ||
                                     Model.RiggingTop == Rigging.TopShortFrame) &&
                                      Model.RiggingBot == Rigging.TopShortFrame &&
                                     Util.Distance(new PointF(BottomFrameCGX, BottomFrameCGY), pMouse) < Radius)
                    {
                        tbMess.Text = "BFCGX = " + (BottomFrameCGX * UnitsCF).ToString(Form02) +
                                        ", BFCGZ = " + (BottomFrameCGY * UnitsCF).ToString(Form02);

                        Found = true;

                    }
                }
                else if (Util.Distance(new PointF(BottomFrameCGX, BottomFrameCGY), pMouse) < Radius)
                {
                    tbMess.Text = "GFCGX = " + (BottomFrameCGX * UnitsCF + Xoffs).ToString(Form02) +
                                    ", GFCGZ = " + (BottomFrameCGY * UnitsCF + Yoffs).ToString(Form02);
                    Found = true;
                }
            }

            if (Found)
            {
                // Sizes the box to the measured text; it sits 5 pixels right and 20 below the
                // cursor unless that would leave panelConfig.
                SizeF sizeF = grMess.MeasureString(tbMess.Text, tbMess.Font);
                tbMess.Width = (int)sizeF.Width;
                int newX = e.Location.X + 5;
                int newY = e.Location.Y + 20;
                // Right-edge clamp: with panel width 420, cursor x 400 and text width 60, 465
                // exceeds 420, so newX becomes 420 - 60 - 1 = 359.
                if (e.Location.X + 5 + sizeF.Width > panelConfig.Width)
                {
                    newX = panelConfig.Width - (int)sizeF.Width - 1;
                }
                // If it would spill past the bottom, the box is placed its own height above the
                // cursor instead.
                if (e.Location.Y + 20 + tbMess.Height > panelConfig.Height)
                {
                    newY = e.Location.Y - tbMess.Height;
                }
                tbMess.Location = new Point(newX, newY);
                tbMess.Visible = true;
            }
            else
            {
                tbMess.Visible = false;
            }
        }

        /// <summary>
        /// Hides the hover text as soon as the pointer leaves the panel, so no stale coordinates
        /// remain.
        /// </summary>
        private void PanelPlotA_MouseLeave(object sender, EventArgs e)
        {
            tbMess.Visible = false;
        }

        #endregion Mouse Movement

        #region Frame-to-Rigging Mapping

        /// <summary>
        /// Collapses back/forward variants onto their base frame before the map lookup, so each
        /// pair shares one FrameToRiggingMap entry. ArrayFrame and ShortFrame map directly without
        /// the map, and any unlisted frame gives BottomNoFrame.
        /// </summary>
        public Rigging GetRigging(FrameCtrlType selectedFrame)
        {
            Rigging Retval;

            switch (selectedFrame)
            {
                case FrameCtrlType.NoFrame:
                case FrameCtrlType.V25Frame:
                case FrameCtrlType.V25EBFrame:
                case FrameCtrlType.V25EB2xFrame:
                case FrameCtrlType.V20Frame:
                case FrameCtrlType.V20EBFrame:
                case FrameCtrlType.V20EB2xFrame:
                case FrameCtrlType.V20FieldTest:
                case FrameCtrlType.V20FieldTestEB:
                case FrameCtrlType.V20FieldTest2XEB:
                case FrameCtrlType.V20PB:
                case FrameCtrlType.V20PBEB:
                case FrameCtrlType.VT25PB:
                case FrameCtrlType.V25PBAF:
                case FrameCtrlType.V25PB_EB:
                case FrameCtrlType.VT48AFFrame:
                case FrameCtrlType.VT48SFFrame:
                case FrameCtrlType.V25EB2XFRFrame:
                case FrameCtrlType.V20DF:
                case FrameCtrlType.V20DF_EB:
                case FrameCtrlType.A12Frame:
                case FrameCtrlType.A12SBFrame:
                case FrameCtrlType.A12VTGND:
                case FrameCtrlType.A8Frame:
                case FrameCtrlType.A8SBFrame:
                case FrameCtrlType.A8MFFrame:
                case FrameCtrlType.A8SB_SBFrame:
                case FrameCtrlType.A8AFEB2XFrame:
                case FrameCtrlType.A12AFEB2XFrame:
                case FrameCtrlType.B28Frame:
                case FrameCtrlType.A12BP:
                case FrameCtrlType.V20BP:
                case FrameCtrlType.B28GND:
                case FrameCtrlType.B28VT:
                case FrameCtrlType.A6SBFrame:
                case FrameCtrlType.A6MFFrame:
                case FrameCtrlType.A6SB_SBFrame:
                case FrameCtrlType.SRX906LA_AF:
                case FrameCtrlType.SRX910LA_AF:
                    // Listed frames are looked up under their own key, with bRevTopFrNo choosing
                    // the rear entry where the map holds two or more.
                    Retval = GetRiggingForFrame(selectedFrame);
                    break;
                case FrameCtrlType.A8EBBackFrame:
                case FrameCtrlType.A8EBForwardFrame:
                    Retval = GetRiggingForFrame(FrameCtrlType.A8Frame);
                    break;
                case FrameCtrlType.A8MFBackFrame:
                case FrameCtrlType.A8MFForwardFrame:
                    Retval = GetRiggingForFrame(FrameCtrlType.A8MFFrame);
                    break;
                case FrameCtrlType.A6MFBackFrame:
                case FrameCtrlType.A6MFForwardFrame:
                    Retval = GetRiggingForFrame(FrameCtrlType.A6MFFrame);
                    break;
                case FrameCtrlType.SRX906LA_AF_Back:
                case FrameCtrlType.SRX906LA_AF_Forward:
                    Retval = GetRiggingForFrame(FrameCtrlType.SRX906LA_AF);
                    break;
                case FrameCtrlType.SRX910LA_AF_Back:
                case FrameCtrlType.SRX910LA_AF_Forward:
                    Retval = GetRiggingForFrame(FrameCtrlType.SRX910LA_AF);
                    break;
                case FrameCtrlType.ArrayFrame:
                    Retval = Rigging.TopArrayFrame;
                    break;
                case FrameCtrlType.ShortFrame:
                    Retval = Rigging.TopShortFrame;
                    break;
                default:
                    Retval = Rigging.BottomNoFrame;
                    break;
            }
            return Retval;
        }

        /// <summary>
        /// Returns the string form of DirectionalArrayFrameType followed by an underscore.
        /// </summary>
        public string getFrameTypePrefix()
        {
            return DirectionalArrayFrameType.ToString() + "_";
        }

        /// <summary>
        /// Plot-to-pixel mapping, the inverse of the first step in PanelPlotA_MouseMove; with
        /// _xminPl 0 and Wgr 10, x = 2.5 maps to 25 pixels.
        /// </summary>
        private PointF GetPointFFromXY(float x, float y)
        {
            return new PointF((x - _xminPl) * Wgr, (_ymaxPl - y) * Hgr);
        }

        /// <summary>
        /// Picks a rigging from the frame's map entry: a missing key gives BottomNoFrame, one value
        /// is returned whatever isRear is, and two values give index 0 for front or 1 for rear.
        /// With three values, A12Frame takes index 2 when ExtBarLoc.Index is 2, and V20EB2xFrame
        /// takes index 2 under quad suspension; otherwise isRear chooses 0 or 1.
        /// </summary>
        private Rigging GetRiggingForFrame(FrameCtrlType frameCtrlType, bool isRear)
        {
            Rigging Retval = Rigging.BottomNoFrame;

            List<Rigging> Values;
            if (FrameToRiggingMap.TryGetValue(frameCtrlType, out Values))
            {
                if (Values.Count == 1)
                {
                    Retval = Values[0];
                }
                else if (Values.Count == 2)
                {
                    Retval = isRear ? Values[1] : Values[0];
                }
                else if (Values.Count == 3)
                {
                    if (frameCtrlType == FrameCtrlType.A12Frame)
                    {
                        if (ExtBarLoc.Index == 2)
                        {
                            Retval = Values[2];
                        }
                        else if (isRear == false)
                        {
                            Retval = Values[0];
                        }
                        else
                        {
                            Retval = Values[1];
                        }
                    }
                    else if (frameCtrlType == FrameCtrlType.V20EB2xFrame)
                    {
                        if (IsQuadSuspensionPoint())
                        {
                            Retval = Values[2];
                        }
                        else if (isRear == false)
                        {
                            Retval = Values[0];
                        }
                        else
                        {
                            Retval = Values[1];
                        }
                    }
                    else
                    {
                        // Any other three-value key, or a list of 0 or more than 3 entries, shows
                        // a message and returns BottomNoFrame.
                        BaseMessageBox.Show("Unhandled combination of 3 in GetRiggingForFrame");
                    }
                }
                else
                {
                    BaseMessageBox.Show("Unhandled combination of " + Values.Count + " in GetRiggingForFrame");
                }
            }

            return Retval;
        }

        /// <summary>
        /// Uses bRevTopFrNo as the rear flag, so callers get front or rear riggings from that
        /// shared field.
        /// </summary>
        private Rigging GetRiggingForFrame(FrameCtrlType frameCtrlType)
        {
            return GetRiggingForFrame(frameCtrlType, bRevTopFrNo);
        }

        #endregion Frame-to-Rigging Mapping
    }
}
