using System.Drawing;
using System.Windows.Forms;

namespace ELRITRA
{
    /// <summary>
    /// Layout of the one-page line-array rigging report. PDF reads the positions of its labels,
    /// rectangles and panels (in layout units, about 0.65 page points each) and draws the page from
    /// them; the form itself is not shown.
    /// </summary>
    public partial class Printout : Form
    {
        public Point pntTitle = new Point(90, 2);
        public Point pntCopyright = new Point(90, 22);
        // Where the red block message starts, below the Other section.
        public Point pntMessage = new Point(0, 765);

        public Rectangle rProjectP = new Rectangle(170, 45, 210, 20);
        public Rectangle rLocation = new Rectangle(170, 69, 210, 20);
        public Rectangle rAuthor = new Rectangle(170, 93, 210, 20);
        public Rectangle rDate = new Rectangle(170, 117, 210, 20);
        public Rectangle rDescription = new Rectangle(170, 141, 210, 56);
        public Rectangle rArrayStat = new Rectangle(0, 210, 380, 20);
        public Rectangle rBoxNumber = new Rectangle(170, 234, 210, 20);
        public Rectangle rTotalArrSize = new Rectangle(170, 258, 210, 20);
        public Rectangle rTotalArrDepth = new Rectangle(170, 282, 210, 20);
        public Rectangle rHighPoint = new Rectangle(170, 306, 210, 20);
        public Rectangle rBottomElev = new Rectangle(170, 330, 210, 20);
        public Rectangle rArrayWeight = new Rectangle(0, 360, 380, 20);
        public Rectangle rTotalWeight = new Rectangle(170, 384, 210, 20);
        public Rectangle rFrPointLoad = new Rectangle(170, 408, 210, 20);
        public Rectangle rRrPointLoad = new Rectangle(170, 432, 210, 20);
        public Rectangle rCableWeight = new Rectangle(170, 456, 210, 20);
        public Rectangle rArrayFrame = new Rectangle(0, 486, 380, 20);
        public Rectangle rTopFrType = new Rectangle(170, 510, 210, 20);
        public Rectangle rBottomFrType = new Rectangle(170, 534, 210, 20);
        public Rectangle rNumberPoints = new Rectangle(170, 558, 210, 20);
        public Rectangle rFrPoint = new Rectangle(170, 582, 210, 20);
        public Rectangle rRrPoint = new Rectangle(170, 606, 210, 20);
        public Rectangle rAttachSpan = new Rectangle(170, 630, 210, 20);
        public Rectangle rRevTopFr = new Rectangle(170, 654, 210, 20);
        public Rectangle rOther = new Rectangle(0, 684, 380, 20);
        public Rectangle rExtensionBar = new Rectangle(170, 708, 210, 20);
        public Rectangle rExtBarPos = new Rectangle(170, 732, 210, 20);
        public Rectangle rBoxes = new Rectangle(395, 45, 330, 20);
        public Rectangle rWiringLayout = new Rectangle(395, 495, 330, 20);
        public Rectangle rArrayOverview = new Rectangle(740, 45, 345, 20);

        // Gray bands of the cabinet list below rBoxes: rBox2 is the second 16-unit row, and each
        // band is followed by a white row, so 13 bands and the rows between them hold 26 rows.
        public Rectangle rBox2 = new Rectangle(395, 81, 330, 16);
        public Rectangle rBox4 = new Rectangle(395, 113, 330, 16);
        public Rectangle rBox6 = new Rectangle(395, 145, 330, 16);
        public Rectangle rBox8 = new Rectangle(395, 177, 330, 16);
        public Rectangle rBox10 = new Rectangle(395, 209, 330, 16);
        public Rectangle rBox12 = new Rectangle(395, 241, 330, 16);
        public Rectangle rBox14 = new Rectangle(395, 273, 330, 16);
        public Rectangle rBox16 = new Rectangle(395, 305, 330, 16);
        public Rectangle rBox18 = new Rectangle(395, 337, 330, 16);
        public Rectangle rBox20 = new Rectangle(395, 369, 330, 16);
        public Rectangle rBox22 = new Rectangle(395, 401, 330, 16);
        public Rectangle rBox24 = new Rectangle(395, 433, 330, 16);
        public Rectangle rBox26 = new Rectangle(395, 465, 330, 16);

        public Printout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Top-left corner and size of the array plot panel.
        /// </summary>
        public Point pntPlotPrintout => panPlotPrintout.Location;
        public int panPlotPrintoutWidth => panPlotPrintout.Width;
        public int panPlotPrintoutHeight => panPlotPrintout.Height;
    }
}
