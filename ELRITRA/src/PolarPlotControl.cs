using System.Drawing;
using System.Windows.Forms;

namespace ELRITRA
{
    /// <summary>
    /// The polar plot of the mapping panel (LAC.PPGraph). Its colours are shared by every plot and
    /// set once by the program's window (MainWindow) from the theme colours; the drawing part
    /// reads them when it paints.
    /// </summary>
    public partial class PolarPlotControl : UserControl
    {
        /// <summary>The plot's background.</summary>
        public static Color BackgroundColor { get; set; } = Color.FromArgb(38, 38, 38);
        /// <summary>The brush of the angle and level labels.</summary>
        public static Brush FontBrush { get; set; } = Brushes.White;
        /// <summary>The outer circle (the 0 dB ring).</summary>
        public static Color OuterCircleColor { get; set; } = Color.Gray;
        /// <summary>The inner level circles and the angle spokes.</summary>
        public static Color InnerGraphColor { get; set; } = Color.DimGray;
        /// <summary>The marker at the plot's origin.</summary>
        public static Color OriginColor { get; set; } = Color.LightGray;
        /// <summary>The plotted curve.</summary>
        public static Color PlotColor { get; set; } = Color.White;
        /// <summary>The border between the plot and its neighbours.</summary>
        public static BorderStyle SeparationBorderStyle { get; set; } = BorderStyle.FixedSingle;

        public PolarPlotControl()
        {
            DoubleBuffered = true;
            BackColor = BackgroundColor;
            BorderStyle = SeparationBorderStyle;
        }
    }
}
