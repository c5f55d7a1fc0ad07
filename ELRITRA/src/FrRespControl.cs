/*
 * Shows a dialog that plots sound level against frequency for up to eight probe curves plus an
 * optional energy average. The frequency axis is logarithmic and the level window spans 40 dB.
 * Levels come from levFR and the enabled flags from the venue model's FreqProbes. PanFR_Paint
 * caches the plot size and the pixels-per-decade scale, then draws the grid and smooth curves
 * built by CSpline; the outer panel's paint handler auto-fits PmaxFR and draws the axis labels. A
 * marker, placed with the mouse and moved with the arrow keys, snaps to the nearest of the 29
 * bands and to the nearest curve. Copy to Clipboard sets a flag so the next plot paint also
 * renders the chart into an enhanced metafile on the clipboard.
 */
using Util = LACUtilities.ModelUtilities;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
    public class FrRespControl : Form
    {

        /// <summary>
        /// Slots 0 to MaxProbes-1 are the real probes; the code treats the enabled flag of slot
        /// MaxProbes as the switch for drawing the average curve, so the model array needs
        /// MaxProbes+1 entries.
        /// </summary>
        public ProbeModel[] Probes
        {
            get { return VenueMdl.FreqProbes; }
        }

        public FrRespControl(VenueModel VenueMdl)
        {
            this.VenueMdl = VenueMdl;
            this.InitializeComponent();
            MaxProbes = 8;
            // One color per curve slot, with the extra slot at index MaxProbes used for the
            // average curve.
            this.clrFR = new Color[MaxProbes + 1];
            this.clrFR[0] = ColorUtility.Instance.GetDrawingColor(0x00, 0x47, 0xA1); // Dark Blue
            this.clrFR[1] = ColorUtility.Instance.GetDrawingColor(0x82, 0x77, 0x17); // Dark Yellow
            this.clrFR[2] = ColorUtility.Instance.GetDrawingColor(0xE6, 0x51, 0x00); // Dark Orange
            this.clrFR[3] = ColorUtility.Instance.GetDrawingColor(0x88, 0xE, 0x4F); // Dark Pink
            this.clrFR[4] = ColorUtility.Instance.GetDrawingColor(0x4A, 0x14, 0x8C); // Dark violet
            this.clrFR[5] = ColorUtility.Instance.GetDrawingColor(0x31, 0x1B, 0x92); // Dark indigo
            this.clrFR[6] = ColorUtility.Instance.GetDrawingColor(0x1B, 0x5E, 0x20); // Dark green
            this.clrFR[7] = ColorUtility.Instance.GetDrawingColor(0xF5, 0x7F, 0x17); // Dark Amber
            this.clrFR[8] = ColorUtility.Instance.GetDrawingColor("WhiteColor");  // Avg probes for LAC3
        }

        public struct Spline1Dinterpolant
        {
            public double[] C;
            public int K;
            public int N;
            public bool Periodic;
            public double[] X;
        }


        /// <summary>
        /// Levels in dB indexed as [curve slot, band]; the band index runs 0..28 in step with
        /// _frequency, and row MaxProbes is overwritten by DrawFR with the computed average.
        /// </summary>
        public float[,] levFR;
        public Color[] clrFR;
        /// <summary>
        /// The 29 band centre frequencies; every curve, the marker band index Nmark and the spline
        /// use this order.
        /// </summary>
        private readonly int[] _frequency = new int[] { 20, 31, 40, 50, 63, 80, 100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000, 12500, 16000};
        /// <summary>
        /// Pixels per decade of frequency: panel width divided by log10(Fmax/Fmin), so a frequency
        /// f sits at CoefX*log10(f/Fmin) from the left edge.
        /// </summary>
        private float CoefX;
        private int MaxProbes;  // Number of FR probes (not counting the average probes value for LAC'3)
        /// <summary>
        /// PmaxFR is the level at the top edge of the plot and PminFR the level at the bottom; a
        /// PmaxFR of 0 asks the label painter to auto-fit it from the data.
        /// </summary>
        public float PminFR;
        public float PmaxFR;
        public float Fmax, Fmin;
        public bool showProbeAvg;
        public bool RunningLAC3 { get; set; }
        /// <summary>
        /// Plot panel width and height cached by PanFR_Paint; the mouse handlers convert pixel Y to
        /// dB with Yh.
        /// </summary>
        private float Xw, Yh;
        /// <summary>
        /// Lives only inside CreateFRMEtafile and is disposed once it has been placed on the
        /// clipboard.
        /// </summary>
        private Metafile mf;
        /// <summary>
        /// Set by the Copy menu item and cleared after the metafile is built, so only one copy is
        /// made per request.
        /// </summary>
        bool bClipboardFR;

        // vars for Marker on the FrRespCtl window
        public bool bShowMarker;
        bool bLegendTop = true;
        /// <summary>
        /// fmark is the snapped marker frequency in Hz and Nmark its band index into _frequency;
        /// Xmark is the marker's pixel X and NumCurve the curve slot whose level the marker reads.
        /// </summary>
        int fmark;
        float Xmark;
        int NumCurve;
        int Nmark;
        const string Form01 = "F01";
        /// <summary>
        /// Parallel arrays: the frequencies where axis labels go and the text printed for each.
        /// </summary>
        readonly int[] nMF = { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
        string[] strMF = { "20", "50", "100", "200", "500", "1k", "2k", "5k", "10k", "20k" };

        public Color GridColor = ColorUtility.Instance.GetDrawingColor("LightGrayColor");
        public Brush TextBrush = ColorUtility.Instance.GetDrawingBrush("BlackColor");
        int IndMax;//Maximum number of FR curve = 9 if Show Average

        private VenueModel VenueMdl
        {
            get { return this.venueMdl; }
            set { this.venueMdl = value; }
        }

        /// <summary>
        /// Paints the axis labels on the outer panel around the plot. When PmaxFR is 0, the scale
        /// is auto-fitted first.
        /// </summary>
        private void PanFRtxt_Paint(object sender, PaintEventArgs e)
        {
            float xc;
            if (this.PmaxFR == 0)
            {
                //Определить пределы по вертикальной оси
                for (int i = 0; i < this.MaxProbes; i++) //Default MaxProbes value==8
                {
                    // Only the real probes (indices below MaxProbes) set the top of the scale; the
                    // average slot is not scanned.
                    if (this.VenueMdl.FreqProbes[i].enabled)
                    {
                        for (int j = 0; j < 29; j++)
                        {
                            if (this.PmaxFR < this.levFR[i, j])
                                this.PmaxFR = this.levFR[i, j];
                        }
                    }
                }
                // With no enabled probe above 0 dB, nothing is labelled and PmaxFR stays 0, so the
                // next paint tries again.
                if (this.PmaxFR == 0) return;
                // Rounds up to the next multiple of 5 and adds another 5 if that leaves under 1 dB
                // of headroom: 87.3 gives 90, 89.5 gives 95, and an exact 85 gives 90.
                float temp = ((int)(this.PmaxFR / 5.0) + 1) * 5; //Это следующая пратная 5 величина после PmaxFR
                if ((temp - this.PmaxFR) < 1) this.PmaxFR = temp + 5;
                else this.PmaxFR = temp;
                // The window is always 40 dB tall, matching the four 10 dB grid rows drawn by
                // DrawGridFR.
                this.PminFR = this.PmaxFR - 40;
            }

            try
            {
                Graphics gr = e.Graphics;
                StringFormat sf = new StringFormat();
                using (Font f = new Font("Arial", 8))
                {
                    float fontHeight = f.GetHeight(gr);
                    xc = this.panFR.Location.X - fontHeight / 4.0f;
                    sf.Alignment = StringAlignment.Far;
                    // Five labels, from PmaxFR down in 10 dB steps, go at the quarter heights of
                    // the plot panel, right-aligned just left of it; for PmaxFR 90 they read 90,
                    // 80, 70, 60, 50.
                    if (this.PmaxFR > 0)
                    {
                        //Подпись вертикальных координат
                        float y = this.PmaxFR;
                        for (int i = 0; i < 5; i++)
                        {
                            float yc = this.panFR.Location.Y + i * this.panFR.Height / 4;
                            gr.DrawString(y.ToString(), f, this.TextBrush, xc, yc - fontHeight / 2.0f, sf);
                            y = y - 10;
                        }
                    }
                    //Подпись горизонтальных координат
                    sf.Alignment = StringAlignment.Center;
                    float yc1 = this.panFR.Location.Y + this.panFR.Height;
                    // Example: a plot 726 px wide with Fmin 20 and Fmax 20000 spans 3 decades, so
                    // CoefX is 242 and the "1k" label lands at 242*log10(50), about 411 px from
                    // the plot's left edge.
                    this.CoefX = (float)(this.panFR.Width / Math.Log10(this.Fmax / this.Fmin));
                    for (int i = 0; i < 10; i++)
                    {
                        xc = this.panFR.Location.X + (float)(this.CoefX * Math.Log10(nMF[i] / this.Fmin));
                        gr.DrawString(this.strMF[i], f, this.TextBrush, xc, yc1, sf);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Repaints the inner plot after the labels, so curves and marker are redrawn with any
            // PmaxFR just fitted here.
            this.panFR.Refresh();
        }

        /// <summary>
        /// Renders the chart into an EMF+ dual metafile and puts it on the clipboard. The paint
        /// call's device context serves as the reference device and is released before drawing.
        /// Coordinates are relative to the plot's origin, so the level labels fall at negative X,
        /// left of the plot. Curves come from DrawFRmf as straight segments rather than splines.
        /// </summary>
        private void CreateFRMEtafile(PaintEventArgs e)
        {
            IntPtr ip;
            ip = e.Graphics.GetHdc();
            try
            {
                this.mf = new Metafile(ip, EmfType.EmfPlusDual);
            }
            catch (Exception ex)
            {
                BaseMessageBox.Show(ex.Message, "");
                return;
            }
            e.Graphics.ReleaseHdc(ip);
            Graphics gr = Graphics.FromImage(this.mf);
            DrawGridFR(gr);
            DrawFRmf(gr);
            using (Pen p = new Pen(ColorUtility.Instance.GetFixedBrush("BlackColor")))
            {
                p.Width = 0.5f;
                gr.DrawRectangle(p, 0, 0, this.panFR.Width, this.panFR.Height);
            }
            float xc;
            StringFormat sf = new StringFormat();
            using (Font f = new Font("Arial", 8))
            {
                float fontHeight = f.GetHeight(gr);
                xc = - fontHeight / 4.0f;
                sf.Alignment = StringAlignment.Far;
                // Level labels are drawn only if at least one real probe is enabled and a scale
                // has been fitted.
                bool draw = false;
                float yc;
                for (int i = 0; i < this.MaxProbes; i++)
                {
                    if (this.Probes[i].enabled)
                        draw = true;
                }
                if (draw && PmaxFR > 0)
                {
                    float y = this.PmaxFR;
                    for (int i = 0; i < 5; i++)
                    {
                        yc = i * panFR.Height / 4.0f;
                        gr.DrawString(y.ToString(), f, ColorUtility.Instance.GetFixedBrush("BlackColor"), xc, yc - fontHeight / 2.0f, sf);
                        y = y - 10;
                    }
                }
                //Подпись горизонтальных координат
                sf.Alignment = StringAlignment.Center;
                yc = panFR.Height + 2;
                CoefX = (float)(this.panFR.Width / Math.Log10(Fmax / Fmin));
                for (int i = 0; i < 10; i++)
                {
                    xc = (float)(CoefX * Math.Log10(this.nMF[i] / this.Fmin));
                    gr.DrawString(strMF[i], f, ColorUtility.Instance.GetFixedBrush("BlackColor"), xc, yc, sf);
                }
            }
            gr.Dispose();
            // The clipboard receives the finished metafile; the flag is then cleared so later
            // paints draw only to the screen.
            ClipboardMetafileHelper.PutEnhMetafileOnClipboard(this.Handle, this.mf);
            this.bClipboardFR = false;
            this.mf.Dispose();
            this.mf = null;
        }

        /// <summary>
        /// Xw, Yh and CoefX must be refreshed before anything is drawn, because the grid, curves
        /// and metafile all read them. The metafile step runs ahead of the on-screen drawing when a
        /// copy was requested.
        /// </summary>
        private void PanFR_Paint(object sender, PaintEventArgs e)
        {
            this.Xw = this.panFR.Width;
            this.Yh = this.panFR.Height;
            CoefX = (float)(this.Xw / Math.Log10(Fmax / Fmin));
            Graphics gr = e.Graphics;
            if (this.bClipboardFR)
                this.CreateFRMEtafile(e);
            this.DrawGridFR(gr);
            this.DrawFR(gr);
        }

        /// <summary>
        /// Horizontal lines split the height into four 10 dB rows. Vertical lines fall at 30 to 100
        /// Hz in 10 Hz steps, then 200 to 1000 in 100s and 2000 to 10000 in 1000s, all placed on
        /// the log scale.
        /// </summary>
        private void DrawGridFR(Graphics gr)
        {
            int[] Hz = { 20, 30, 40, 50, 60, 70, 80, 90, 100 };
            float f;
            float fmult = 1f;
            float yc = this.Yh / 4.0F;
            using (Pen p = new Pen(this.GridColor))
            {
                for (int k = 1; k < 4; k++)
                {
                    float y = yc * k;
                    gr.DrawLine(p, 0, y, this.Xw, y);
                }
                for (int k = 1; k < 9; k++)
                {
                    f = Hz[k] * fmult;
                    float x = (float)(this.CoefX * Math.Log10(f / this.Fmin));
                    gr.DrawLine(p, x, 0, x, this.Yh);
                }
                fmult = 10;
                for (int j = 1; j < 3; j++)
                {
                    for (int k = 0; k < 9; k++)
                    {
                        f = Hz[k] * fmult;
                        float x = (float)(this.CoefX * Math.Log10(f / this.Fmin));
                        gr.DrawLine(p, x, 0F, x, this.Yh);
                    }
                    fmult = fmult * 10;
                }
            }
        }

        /// <summary>
        /// Draws each enabled curve as a smooth line: the 29 band points are converted to pixels,
        /// CSpline fits a cubic through them, and three extra points are evaluated between each
        /// pair of bands. Also computes the average curve and draws the marker and its readout.
        /// </summary>
        private void DrawFR(Graphics gr)
        {
            PointF[] p = new PointF[29];
            StringFormat sf = new StringFormat();
            // Pixels per dB, since the plot height covers 40 dB; with Yh 377 that is about 9.4 px,
            // so a level 10 dB under PmaxFR sits about 94 px from the top.
            float csh = this.Yh / 40.0f;
            // 113 = 28 gaps * 4 + 1: band k goes to index 4k and indices 4k+1..4k+3 hold the
            // spline points between bands k and k+1, so every entry is rewritten for each curve
            // and the array can be reused.
            PointF[] P = new PointF[113];
            float[] xc = new float[29];
            float[] yc = new float[29];
            double[] x = new double[29];
            double[] y = new double[29];
            float[] yd0 = new float[29];
            float[] yd1 = new float[29];
            float[] yd2 = new float[29];
            float[] yd3 = new float[29];

            var oldSmoothing = gr.SmoothingMode;
            gr.SmoothingMode = SmoothingMode.AntiAlias;
            // This check covers every slot including the average one, so the hint shows only when
            // nothing at all is enabled.
            bool hasAnyProbe = Probes.Any(c => c.enabled);
            if (!hasAnyProbe)
            {
                int fontSize = 12;
                using (Font f = new Font("Arial", fontSize, FontStyle.Italic))
                {
                    sf.Alignment = StringAlignment.Center;
                    gr.DrawString("Right-click on plane to add", f, ColorUtility.Instance.GetDrawingBrush("LightBlueColor"), panFR.Width / 2, panFR.Height / 4 + 5, sf);
                    gr.DrawString("frequency response probes", f, ColorUtility.Instance.GetDrawingBrush("LightBlueColor"), panFR.Width / 2, panFR.Height / 2 + 5, sf);
                }
            }
            //Calculate average probes value
            int enabledProbes = Probes.Count(c => c.enabled);
            // The average slot is not a measurement, so it is removed from the count used to
            // divide the energy sum.
            if (Probes[MaxProbes].enabled)
                enabledProbes--;
            IndMax = this.MaxProbes; //Number FR curve if don't Show Average
            // The average is computed, and slot MaxProbes becomes drawable, only when at least two
            // real probes are enabled; it is still drawn only if that slot itself is enabled.
            if (enabledProbes > 1)
            {
                IndMax++;//If Show Average IndMax = 9
                for (int k = 0; k < 29; k++)
                {
                    double Q = 0;
                    for (int r = 0; r < this.MaxProbes; r++)
                        if (this.Probes[r].enabled)
                            Q += Math.Pow(10, (this.levFR[r, k] / 10));
                    Q = Q / enabledProbes;
                    // Energy average: levels are turned into power, averaged and converted back.
                    // For 80 and 90 dB, (1e8 + 1e9)/2 = 5.5e8, giving about 87.4 dB.
                    this.levFR[MaxProbes, k] = (float)(10 * Math.Log10(Q));
                }
            }
            // X positions depend only on frequency, so they are computed once and shared by all
            // curves.
            for (int k = 0; k < 29; k++)
                p[k].X = (float)(this.CoefX * Math.Log10(this._frequency[k] / this.Fmin));
            for (int j = 0; j < IndMax; j++)
            {
                if (this.Probes[j].enabled)
                {
                    for (int k = 0; k < 29; k++)
                    {
                        // Inverts the level so PmaxFR sits at the top edge; levels below PminFR
                        // fall below the visible area.
                        float yb = (PmaxFR - this.levFR[j, k]) * csh;
                        p[k].Y = yb;
                        P[k * 4] = p[k];
                        xc[k] = p[k].X;
                        yc[k] = p[k].Y;
                    }

                    // Fills yd0..yd3 with value, slope, second and third derivative at each band's
                    // left end, which the Taylor-form evaluation below uses.
                    this.CSpline(29, xc, yc, yd0, yd1, yd2, yd3);

                    for (int k = 0; k < 28; k++)
                    {
                        float X1 = p[k].X;
                        // Splits each gap into quarters and evaluates the cubic at 1/4, 2/4 and
                        // 3/4 of the gap.
                        float delta = (p[k + 1].X - X1) / 4;
                        float x1 = X1 + delta;
                        int k1 = k * 4 + 1;
                        P[k1].X = x1;
                        float dx = x1 - X1;
                        P[k1].Y = yd0[k] + dx * (yd1[k] + dx * ((yd2[k] / 2) + dx * yd3[k] / 6));
                        x1 = X1 + 2 * delta;
                        k1 = k1 + 1;
                        P[k1].X = x1;
                        dx = x1 - X1;
                        P[k1].Y = yd0[k] + dx * (yd1[k] + dx * ((yd2[k] / 2) + dx * yd3[k] / 6));
                        x1 = X1 + 3 * delta;
                        k1 = k1 + 1;
                        P[k1].X = x1;
                        dx = x1 - X1;
                        P[k1].Y = yd0[k] + dx * (yd1[k] + dx * ((yd2[k] / 2) + dx * yd3[k] / 6));
                    }
                    using (var p1 = new Pen(this.clrFR[j]))
                    {
                        p1.Width = 2;
                        // The average curve is drawn dashed in its own color from the last slot of
                        // clrFR.
                        if (j == this.MaxProbes)
                            p1.DashStyle = DashStyle.Dash; //Average enable
                        gr.DrawLines(p1, P);
                    }
                }
            }

            gr.SmoothingMode = oldSmoothing;
            p = null;
            // The marker uses the curve color of NumCurve: a vertical line at fmark and a
            // horizontal line at that curve's level in band Nmark.
            if (bShowMarker && enabledProbes>0)
            {
                Xmark= (float)(CoefX * Math.Log10(fmark / Fmin));
                using (var p1 = new Pen(clrFR[NumCurve]))
                {
                    gr.DrawLine(p1, new PointF(this.Xmark, 0), new PointF(this.Xmark, this.panFR.Height));
                    float ymark = (PmaxFR - levFR[NumCurve, Nmark]) * csh;
                    gr.DrawLine(p1, new PointF(0, ymark), new PointF(this.panFR.Width, ymark));
                }
                if (enabledProbes > 0)
                {
                    using (Font f = new Font("Arial", 8))
                    {
                        sf.Alignment = StringAlignment.Near;
                        string s;
                        // Frequencies of 1000 Hz or more are shown in kHz, so 1250 becomes "F =
                        // 1.25 kHz,"; the level is printed with one decimal.
                        if (fmark >= 1000)
                        {
                            float fm = fmark / 1000F;
                            s = "F = " + fm + " kHz,";
                        }
                        else
                            s = "F = "+fmark+" Hz,";
                        int y1 = 0;
                        // The readout sits in the top-right corner, or 20 px above the bottom when
                        // the legend is moved to the bottom.
                        if (!bLegendTop)
                            y1 = panFR.Height - 20;
                        gr.DrawString(s, f, TextBrush, this.panFR.Width-140, y1, sf);
                        gr.DrawString("P = " + levFR[NumCurve, Nmark].ToString(Form01) + " dB", f, TextBrush,this.panFR.Width-70, y1, sf);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the curves for the metafile as straight polylines and clips them at the PminFR
        /// floor. Bands at or above PminFR are gathered into runs in points, with kmin counting the
        /// points in the current run. When a curve crosses the bottom edge, the crossing point is
        /// used as the run's first or last point. The X output of LineSLineS serves as the fraction
        /// of the way from Pf to Ps. IndMax holds the value left by the most recent DrawFR call.
        /// </summary>
        private void DrawFRmf(Graphics gr)
        {
            PointF[] points = new PointF[29];
            float csh = this.Yh / 40.0f;
            var oldSmoothing = gr.SmoothingMode;
            gr.SmoothingMode = SmoothingMode.AntiAlias;

            bool GoNow = true;
            int kmin = 0;
            double X, Y;
            PointF[] X1 = null;
            PointF line1st = new PointF(0, this.panFR.Height);
            PointF line2nd = new PointF(this.panFR.Width, this.panFR.Height);

            for (int j = 0; j < this.IndMax; j++)
            {
                if (this.Probes[j].enabled)
                {
                    GoNow = true;
                    using (var Pen1 = new Pen(this.clrFR[j]))
                    {
                        Pen1.Width = 2;
                        // In the metafile the average curve is black and dashed rather than in its
                        // screen color.
                        if (j == this.MaxProbes)
                        {
                            Pen1.Color = ColorUtility.Instance.GetFixedColor("BlackColor");//Black
                            Pen1.DashStyle = DashStyle.Dash;
                        }

                        for (int k = 0; k < 29; k++)
                        {
                            if (this.levFR[j, k] >= this.PminFR)
                            {
                                if (GoNow)
                                {
                                    GoNow = false;
                                    kmin = 1;
                                    // Entering the visible range after band 0 starts the run at
                                    // the crossing between the previous band and this one,
                                    // followed by this band's point.
                                    if (k > 0)
                                    {
                                        PointF Pf = new PointF((float)(CoefX * Math.Log10(this._frequency[k - 1] / this.Fmin)), (float)(PmaxFR - levFR[j, k - 1]) * csh);
                                        PointF Ps = new PointF((float)(CoefX * Math.Log10(this._frequency[k] / this.Fmin)), (float)(PmaxFR - levFR[j, k]) * csh);
                                        Util.LineSLineS(Pf, Ps, line1st, line2nd, out X, out Y);
                                        points[0].X = (float)(Pf.X + X * (Ps.X - Pf.X));
                                        points[0].Y = (float)(Pf.Y + X * (Ps.Y - Pf.Y));
                                        points[1] = Ps;
                                        kmin = 2;
                                    }
                                    else
                                    {
                                        points[0].X = (float)(CoefX * Math.Log10(this._frequency[k] / this.Fmin));
                                        points[0].Y = (PmaxFR - this.levFR[j, k]) * csh;
                                    }
                                }
                                else
                                {
                                    points[kmin].X = (float)(CoefX * Math.Log10(this._frequency[k] / this.Fmin));
                                    points[kmin].Y = (PmaxFR - this.levFR[j, k]) * csh;
                                    kmin++;
                                }
                            }
                            else
                            {
                                // Leaving the visible range ends the run at its crossing point and
                                // draws it, and GoNow is set so the next in-range band starts a
                                // new run.
                                if (!GoNow)
                                {
                                    var Pf = points[kmin - 1];
                                    PointF Ps = new PointF((float)(CoefX * Math.Log10(this._frequency[k] / this.Fmin)), (float)(PmaxFR - this.levFR[j, k]) * csh);
                                    Util.LineSLineS(Pf, Ps, line1st, line2nd, out X, out Y);
                                    points[kmin].X = (float)(Pf.X + X * (Ps.X - Pf.X));
                                    points[kmin].Y = (float)(Pf.Y + X * (Ps.Y - Pf.Y));
                                    kmin++;
                                    if (kmin > 1)
                                    {
                                        X1 = new PointF[kmin];
                                        for (int i = 0; i < kmin; i++)
                                            X1[i] = points[i];
                                        gr.DrawLines(Pen1, X1);
                                    }
                                    GoNow = true;
                                }
                            }
                        }
                        // A run still open after band 28 is drawn here; a run of a single point is
                        // not drawn.
                        if ((!GoNow) && kmin > 1)
                        {
                            X1 = new PointF[kmin];
                            for (int i = 0; i < kmin; i++)
                                X1[i] = points[i];
                            gr.DrawLines(Pen1, X1);
                        }
                    }
                }
            }
            gr.SmoothingMode = oldSmoothing;
            points = null;
            X1 = null;
        }

        /// <summary>
        /// Fits a cubic spline through n points with strictly increasing x, since every gap is a
        /// divisor. It solves for a slope at each point, then turns the slopes into Taylor
        /// coefficients per interval. On return yd0 is the value, yd1 the slope, yd2 the second and
        /// yd3 the third derivative at each interval's left point. During the solve the same arrays
        /// hold temporary tridiagonal data.
        /// </summary>
        private void CSpline(int n, float[] x, float[] y, float[] yd0, float[] yd1, float[] yd2, float[] yd3)
        { // Кубический перенормированный сплайн
            if (n == 1) // Линейная интерполяция
            { //n = 1 - Только одна точка. Задано единственное значение.
                yd0[0] = y[0];
                yd1[0] = 0;
                yd2[0] = 0;
                yd3[0] = 0;
            }
            else if (n == 2) // n = 2. Интерполящия прямой.
            {// Задано   два значения - две координаты двух точек
                //если два коэффициента в конце не нулевые получаются ужасы
                yd0[0] = y[0];
                yd0[1] = y[1];
                yd1[0] = yd1[1] = (y[1] - y[0]) / (x[1] - x[0]);
                yd2[0] = yd2[1] = 0;
                yd3[0] = yd3[1] = 0;
            }
            else
            {
                int i, j;
                float t;
                float h0 = x[1] - x[0];
                float h1 = x[2] - x[1];
                float H1 = h0 + h1;
                float z0 = (y[1] - y[0]) / h0;
                float z1 = (y[2] - y[1]) / h1;
                float c = (h0 + H1) / H1;
                float a = -h0 / H1;
                // The start slope b comes from a three-point estimate, set to 0 if it opposes the
                // first segment's slope and capped at three times that slope when the first two
                // slopes differ in sign. With equal gaps, z0 = 1 and z1 = -5, b is 4 and is capped
                // to 3.
                float b = c * z0 + a * z1;
                if (b * z0 <= 0)
                    b = 0;
                else if (z0 * z1 < 0)
                {
                    t = 3 * z0;
                    if (Math.Abs(b) > Math.Abs(t))
                        b = t;
                }
                // The end slope d is estimated the same way from the last three points.
                h0 = x[n - 2] - x[n - 3];
                h1 = x[n - 1] - x[n - 2];
                H1 = h0 + h1;
                z0 = (y[n - 2] - y[n - 3]) / h0;
                z1 = (y[n - 1] - y[n - 2]) / h1;
                a = -h1 / H1;
                c = (h1 + H1) / H1;
                float d = a * z0 + c * z1;
                if (d * z1 <= 0)
                    d = 0;
                else if (z0 * z1 < 0)
                {
                    t = 3 * z1;
                    if (Math.Abs(d) > Math.Abs(t)) d = t;
                }
                // A first-row coefficient of 1 leaves the slope at point 0 uncoupled, so the solve
                // returns exactly b there; the zero at n-1 does the same for d.
                yd0[0] = 1;
                yd2[0] = 2 * b;
                for (i = 1; i < n - 1; i++)
                {
                    h0 = x[i] - x[i - 1];
                    h1 = x[i + 1] - x[i];
                    z0 = (y[i] - y[i - 1]) / h0;
                    z1 = (y[i + 1] - y[i]) / h1;
                    // Interior rows: t*s[i-1] + 2*s[i] + (1-t)*s[i+1] = yd2[i], with t =
                    // h1/(h0+h1) weighting the two neighbour slopes by the opposite gap.
                    t = h1 / (h0 + h1);
                    yd0[i] = t;
                    yd2[i] = 3 * (t * z0 + (1 - t) * z1);
                }
                yd0[n - 1] = 0;
                yd2[n - 1] = 2 * d;
                // Forward elimination of the tridiagonal system: yd3 stores the multipliers and
                // yd1 the reduced right-hand side.
                t = 2;
                yd1[0] = yd2[0] / t;
                for (i = 1; i < n; i++)
                {
                    yd3[i] = (1 - yd0[i - 1]) / t;
                    t = 2 - yd0[i] * yd3[i];
                    yd1[i] = (yd2[i] - yd0[i] * yd1[i - 1]) / t;
                }
                // Back substitution turns yd1 into the final slopes.
                i = n - 2;
                while (i >= 0)
                {
                    yd1[i] -= yd3[i + 1] * yd1[i + 1];
                    i -= 1;
                }
                for (i = 0; i < n; i++)
                { yd0[i] = y[i]; }
                for (i = 0; i < n - 1; i++)
                {
                    h1 = x[i + 1] - x[i];
                    z1 = (y[i + 1] - y[i]) / h1;
                    // From the end slopes s0, s1 and chord slope z1 of each interval of width h:
                    // second derivative 2*(3*z1 - 2*s0 - s1)/h and third derivative 6*(s0 + s1 -
                    // 2*z1)/h^2.
                    d = yd1[i] + yd1[i + 1] - 2 * z1;
                    yd2[i] = 2 * (z1 - yd1[i] - d) / h1;
                    yd3[i] = d / h1 * (6 / h1);
                }
                // The last point has no interval to its right, so its second derivative is
                // extended from the last interval and its third derivative is copied.
                yd2[n - 1] = yd2[n - 2] + (x[n - 1] - x[n - 2]) * yd3[n - 2];
                yd3[n - 1] = yd3[n - 2];
            }
        }

        /// <summary>
        /// Only requests the copy; the refresh triggers PanFR_Paint, which builds the metafile.
        /// </summary>
        private void CopyToToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.bClipboardFR = true;
            this.panFR.Refresh();
        }

        private void ShowMarkerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With no enabled curve the marker is forced off and the item reset. Items[2] is the
            // show-marker entry, after the copy entry and the separator.
            if (Probes.Count(c => c.enabled) == 0)
            {
                this.showMarkerToolStripMenuItem.Checked = false;
                this.bShowMarker = false;
                this.contMenuFrResp.Items[2].Text = "Show Marker";
                return;
            }
            showMarkerToolStripMenuItem.Checked = !showMarkerToolStripMenuItem.Checked;
            bShowMarker = showMarkerToolStripMenuItem.Checked;
            if (bShowMarker)
            {
                // Turning the marker on snaps it using the Xmark left by the last mouse click or
                // drag.
                GetMarkFreq();
                this.contMenuFrResp.Items[2].Text = "Hide Marker";
            }
            else
                this.contMenuFrResp.Items[2].Text = "Show Marker";
            this.panFR.Refresh();
        }

        /// <summary>
        /// Snaps Xmark to the nearest band. Past the 16 kHz position it picks band 28; at or left
        /// of the plot edge, band 0. Otherwise the first band to the right of Xmark is compared
        /// with the band before it. Example with CoefX 242 and Fmin 20: Xmark 420 lies between 1000
        /// Hz at 411.2 and 1250 Hz at 434.6, so 1000 Hz (band 16) is nearer and is chosen. If no
        /// band is found, 1000 Hz is used.
        /// </summary>
        void GetMarkFreq()
        {
            this.fmark = -1;
            float xtemp = 0;
            float xc = (float)(this.CoefX * Math.Log10(16000 / this.Fmin));
            if (this.Xmark > xc)
            {
                this.fmark = 16000;
                this.Nmark = 28;
                return;
            }
            if (Xmark <= 0)
            {
                this.fmark = 20;
                Nmark = 0;
                return;
            }
            for (int i = 0; i < 29; i++)
            {
                xc = (float)(CoefX * Math.Log10(_frequency[i] / Fmin));
                if (xc > Xmark)
                {
                    if ((xc - Xmark) < (Xmark - xtemp))
                    {
                        fmark = _frequency[i];
                        Nmark = i;
                        break;
                    }
                    fmark = _frequency[i - 1];
                    Nmark = i - 1;
                    break;
                }

                xtemp = xc;
            }
            if (this.fmark == -1)
            {
                this.fmark = 1000;
                this.Nmark = 16;
            }
        }

        /// <summary>
        /// Items[3] is the legend entry; its text names the position the next click will switch to.
        /// </summary>
        private void LegendAtBottomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.legendAtBottomToolStripMenuItem.Checked = !this.legendAtBottomToolStripMenuItem.Checked;
            this.bLegendTop = !legendAtBottomToolStripMenuItem.Checked;
            if (this.bLegendTop)
                this.contMenuFrResp.Items[3].Text = "Legend at Bottom";
            else
                this.contMenuFrResp.Items[3].Text = "Legend at Top";
            this.panFR.Refresh();
        }

        private void PanFR_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click records the marker position and picks the real probe curve nearest in
            // dB to the pointer within 40 dB; the average slot is left out. It also enables the
            // copy item only when some probe is enabled.
            if (e.Button == MouseButtons.Right)
            {
                this.Xmark = e.X;
                bool SomeProbe = false;
                GetMarkFreq();
                float csh = this.Yh / 40.0f;
                // Converts pixel Y back to dB with the inverse of the curve mapping, PmaxFR -
                // y/csh.
                float yc = this.PmaxFR - e.Y / csh;
                float dx = 40;

                for (int i = 0; i < this.MaxProbes; i++)
                {
                    if (Probes[i].enabled)
                    {
                        SomeProbe = true;
                        if (dx > Math.Abs(yc - levFR[i, Nmark]))
                        {
                            dx = (float)(Math.Abs(yc - levFR[i, Nmark]));
                            NumCurve = i;
                        }
                    }
                }
                contMenuFrResp.Items[0].Enabled = SomeProbe;
            }
            else if (e.Button == MouseButtons.Left)
            {
                // A left click moves the marker only while it is shown, and here the average slot
                // can also be picked.
                if (!bShowMarker) return;
                this.Xmark = e.X;
                GetMarkFreq();
                float csh = this.Yh / 40.0F;
                float yc = this.PmaxFR - e.Y / csh;
                float dx = 40;

                for (int i = 0; i <= this.MaxProbes; i++)
                {
                    if (Probes[i].enabled)
                    {
                        if (dx > Math.Abs(yc - levFR[i, Nmark]))
                        {
                            dx = (float)(Math.Abs(yc - this.levFR[i, Nmark]));
                            NumCurve = i;
                        }
                    }
                }
                // Refreshing the label panel also repaints the plot, because its paint handler
                // refreshes panFR.
                this.panFRtxt.Refresh();
            }
        }

        /// <summary>
        /// Dragging with the left button moves the marker's frequency while keeping the chosen
        /// curve.
        /// </summary>
        private void PanFR_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            if (!bShowMarker) return;
            this.Xmark = e.X;
            GetMarkFreq();
            panFR.Refresh();
        }

        /// <summary>
        /// While the marker is shown and the plot has focus: Left and Right step one band, stopping
        /// at bands 0 and 28. Up and Down cycle NumCurve through the enabled curves with
        /// wrap-around, but only when more than one of the first IndMax slots is enabled.
        /// </summary>
        public void FormKeyDown(Keys keyData)
        {
            if (bShowMarker)
            {
                if (this.panFR.Focused)
                {
                    int n = 0;
                    for (int i = 0; i < this.IndMax; i++)
                    {
                        if (Probes[i].enabled)
                            n++;
                    }

                    int mmm = NumCurve;
                    if (keyData == Keys.Left)
                    {
                        if (this.Nmark > 0)
                        {
                            this.Nmark = this.Nmark - 1;
                            this.fmark = this._frequency[this.Nmark];
                        }
                    }
                    else if (keyData == Keys.Right)
                    {
                        if (Nmark < 28)
                        {
                            this.Nmark = this.Nmark + 1;
                            this.fmark = _frequency[this.Nmark];
                        }
                    }
                    if (n > 1)
                    {
                        if (keyData == Keys.Up)
                        {
                            // Up moves to the next higher enabled slot; if there is none, it wraps
                            // to the lowest enabled slot.
                            for (int i = 0; i < this.IndMax; i++)
                            {
                                if (this.Probes[i].enabled && i > this.NumCurve)
                                {
                                    this.NumCurve = i;
                                    break;
                                }
                            }
                            if (mmm == NumCurve)
                            {
                                for (int i = 0; i < NumCurve; i++)
                                {
                                    if (this.Probes[i].enabled)
                                    {
                                        this.NumCurve = i;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (keyData == Keys.Down)
                        {
                            // Down moves to the next lower enabled slot, starting the search from
                            // the average slot; if there is none, it wraps to the highest enabled
                            // slot above the current one.
                            for (int i = this.MaxProbes; i >= 0; i--)
                            {
                                if (this.Probes[i].enabled && i < this.NumCurve)
                                {
                                    NumCurve = i;
                                    break;
                                }
                            }
                            if (mmm == this.NumCurve)
                            {
                                for (int i = this.MaxProbes; i > this.NumCurve; i--)
                                {
                                    if (this.Probes[i].enabled)
                                    {
                                        NumCurve = i;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    this.panFR.Refresh();
                }
            }
        }
        /// <summary>
        /// Every command key is passed to the marker handler first and then given to the normal
        /// form processing.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            this.FormKeyDown(keyData);
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void PanFR_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The legend item is usable only while the marker is shown, since the legend is the marker
        /// readout; with no enabled curves the marker is reset as in the menu click.
        /// </summary>
        private void ContMenuFrResp_Opening(object sender, CancelEventArgs e)
        {
            legendAtBottomToolStripMenuItem.Enabled = this.showMarkerToolStripMenuItem.Checked;
            if (Probes.Count(c => c.enabled) == 0)
            {
                this.showMarkerToolStripMenuItem.Checked = false;
                this.bShowMarker = false;
                this.contMenuFrResp.Items[2].Text = "Show Marker";
                return;
            }

        }
        #region ========== Windows Form Designer generated code ==========
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Windows Forms Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnOK = new System.Windows.Forms.Button();
            this.panFR = new ELRITRA.DoubleBufferPanel();
            this.contMenuFrResp = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.showMarkerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.legendAtBottomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panFRtxt = new ELRITRA.DoubleBufferPanel();
            this.contMenuFrResp.SuspendLayout();
            this.panFRtxt.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOK.BackColor = System.Drawing.SystemColors.Control;
            this.btnOK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnOK.Font = new System.Drawing.Font("Segoe UI", 6.75F, System.Drawing.FontStyle.Bold);
            this.btnOK.ForeColor = System.Drawing.Color.Black;
            this.btnOK.Location = new System.Drawing.Point(382, 493);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(50, 20);
            this.btnOK.TabIndex = 59;
            this.btnOK.Tag = "5";
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // panFR
            // 
            this.panFR.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panFR.BackColor = System.Drawing.Color.White;
            this.panFR.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panFR.ContextMenuStrip = this.contMenuFrResp;
            this.panFR.Location = new System.Drawing.Point(31, 19);
            this.panFR.Name = "panFR";
            this.panFR.Size = new System.Drawing.Size(726, 377);
            this.panFR.TabIndex = 0;
            this.panFR.Paint += new System.Windows.Forms.PaintEventHandler(this.PanFR_Paint);
            this.panFR.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanFR_MouseDown);
            this.panFR.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanFR_MouseMove);
            // 
            // contMenuFrResp
            // 
            this.contMenuFrResp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToToolStripMenuItem,
            this.toolStripSeparator2,
            this.showMarkerToolStripMenuItem,
            this.legendAtBottomToolStripMenuItem});
            this.contMenuFrResp.Name = "contMenuFrResp";
            this.contMenuFrResp.Size = new System.Drawing.Size(172, 98);
            this.contMenuFrResp.Opening += new System.ComponentModel.CancelEventHandler(this.ContMenuFrResp_Opening);
            // 
            // copyToToolStripMenuItem
            // 
            this.copyToToolStripMenuItem.Name = "copyToToolStripMenuItem";
            this.copyToToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.copyToToolStripMenuItem.Text = "Copy to Clipboard";
            this.copyToToolStripMenuItem.Click += new System.EventHandler(this.CopyToToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(168, 6);
            // 
            // showMarkerToolStripMenuItem
            // 
            this.showMarkerToolStripMenuItem.Name = "showMarkerToolStripMenuItem";
            this.showMarkerToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.showMarkerToolStripMenuItem.Text = "Show Marker";
            this.showMarkerToolStripMenuItem.Click += new System.EventHandler(this.ShowMarkerToolStripMenuItem_Click);
            // 
            // legendAtBottomToolStripMenuItem
            // 
            this.legendAtBottomToolStripMenuItem.Name = "legendAtBottomToolStripMenuItem";
            this.legendAtBottomToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.legendAtBottomToolStripMenuItem.Text = "Legend at Bottom";
            this.legendAtBottomToolStripMenuItem.Click += new System.EventHandler(this.LegendAtBottomToolStripMenuItem_Click);
            // 
            // panFRtxt
            // 
            this.panFRtxt.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panFRtxt.Controls.Add(this.panFR);
            this.panFRtxt.Location = new System.Drawing.Point(52, 12);
            this.panFRtxt.Name = "panFRtxt";
            this.panFRtxt.Size = new System.Drawing.Size(769, 423);
            this.panFRtxt.TabIndex = 460;
            this.panFRtxt.Paint += new System.Windows.Forms.PaintEventHandler(this.PanFRtxt_Paint);
            // 
            // FrRespControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(824, 525);
            this.ControlBox = false;
            this.Controls.Add(this.panFRtxt);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrRespControl";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Frequency Response with DRADETIA Professional Factory-Approved Presets";
            this.contMenuFrResp.ResumeLayout(false);
            this.panFRtxt.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        private System.ComponentModel.IContainer components = null;
        private VenueModel venueMdl;
        private Button btnOK;
        public DoubleBufferPanel panFR;
        public DoubleBufferPanel panFRtxt;
        private ToolStripMenuItem copyToToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem showMarkerToolStripMenuItem;
        private ToolStripMenuItem legendAtBottomToolStripMenuItem;
        public ContextMenuStrip contMenuFrResp;       

    }
}
