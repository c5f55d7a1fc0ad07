/*
 * Draws the polar plot of the SPL levels. UpdatePP re-reads the shared static colours and queues a
 * repaint. OnPaint then derives a radius from the client size and draws three inner rings, an
 * outer ring and cross axes. It scales every level against the array's maximum into a closed
 * polygon and finishes with a text label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELRITRA
{
    /// <summary>
    /// The drawing part of the polar plot (LAC.PPGraph): the level on a circle around the array,
    /// one value per degree (LAC.PolarCalc), drawn relative to its maximum over a 40 dB range.
    /// </summary>
    public partial class PolarPlotControl
    {
        /// <summary>
        /// Levels this far or further below the maximum are drawn at the centre.
        /// </summary>
        const float RangeDB = 40f;
        /// <summary>
        /// nFr indexes this list for the label; an index outside it leaves the band text empty.
        /// </summary>
        static readonly int[] Bands = { 20, 31, 40, 50, 63, 80, 100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000, 12500, 16000 };

        /// <summary>Levels in dB, index = angle in degrees (0 = forward, counter-clockwise).</summary>
        public float[] SPL = new float[360];
        /// <summary>Band index of the levels (into LAC._frequency).</summary>
        public int nFr;
        public bool bFreqAver;

        /// <summary>Shows new levels.</summary>
        public void UpdatePP()
        {
            // Re-applies the static colours, which may have changed after construction.
            BackColor = BackgroundColor;
            BorderStyle = SeparationBorderStyle;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics gr = e.Graphics;
            // Half the shorter side less a 14-unit margin; a 200×150 client gives r = 61.
            float r = Math.Min(ClientSize.Width, ClientSize.Height) / 2f - 14;
            if (r <= 0 || SPL == null || SPL.Length == 0) return;
            float cx = ClientSize.Width / 2f, cy = ClientSize.Height / 2f;
            using (var inner = new Pen(InnerGraphColor))
            {
                // k = 1, 2 and 3 draw rings at a quarter, half and three quarters of r.
                for (int k = 1; k < 4; k++) gr.DrawEllipse(inner, cx - r * k / 4, cy - r * k / 4, r * k / 2, r * k / 2);
            }
            using (var outer = new Pen(OuterCircleColor)) gr.DrawEllipse(outer, cx - r, cy - r, 2 * r, 2 * r);
            using (var origin = new Pen(OriginColor))
            {
                gr.DrawLine(origin, cx - r, cy, cx + r, cy);
                gr.DrawLine(origin, cx, cy - r, cx, cy + r);
            }
            float max = float.MinValue;
            foreach (float l in SPL) max = Math.Max(max, l);
            var pts = new PointF[SPL.Length];
            for (int deg = 0; deg < SPL.Length; deg++)
            {
                // With max 100, a level of 80 gives (80 − 60) / 40 = 0.5, half the radius; a level
                // of 50 goes negative and is clamped to the centre.
                float rel = Math.Max(0, (SPL[deg] - (max - RangeDB)) / RangeDB) * r;
                double a = deg * 2 * Math.PI / SPL.Length;
                // Y is subtracted because screen y grows downward, so angles run
                // counter-clockwise.
                pts[deg] = new PointF(cx + rel * (float)Math.Cos(a), cy - rel * (float)Math.Sin(a));
            }
            using (var plot = new Pen(PlotColor, 2)) gr.DrawPolygon(plot, pts);
            using (var f = new Font("Arial", 8))
            {
                // bFreqAver takes precedence over nFr.
                string band = bFreqAver ? "Average" : nFr >= 0 && nFr < Bands.Length ? $"{Bands[nFr]} Hz" : "";
                gr.DrawString($"{band}  max {max:F1} dB, {RangeDB} dB range", f, FontBrush, 2, 2);
            }
        }
    }
}
