using System.Drawing;
using System.Windows.Forms;

namespace ELRITRA
{
    /// <summary>
    /// Layout of the one-page report for ground-stacked subwoofer (GSoE) arrays, read by PDF like
    /// Printout; the form itself is not shown.
    /// </summary>
    public partial class PrintoutGSoE : Form
    {
        public Point pntTitle = new Point(90, 2);
        public Point pntCopyright = new Point(90, 22);

        /// <summary>
        /// Value cells start at x 170, right of their labels at x 0; each label sits 4 units below
        /// its cell's top (Project at 49, cell at 45).
        /// </summary>
        public Rectangle rProjectP = new Rectangle(170, 45, 210, 20);
        public Rectangle rLocation = new Rectangle(170, 69, 210, 20);
        public Rectangle rAuthor = new Rectangle(170, 93, 210, 20);
        public Rectangle rDate = new Rectangle(170, 117, 210, 20);
        public Rectangle rDescription = new Rectangle(170, 141, 210, 56);
        /// <summary>
        /// Section bands span the full 380-unit width from x 0; the header label sits at (150, top
        /// + 4), e.g. SubArrayStat at 214.
        /// </summary>
        public Rectangle rSubArrayStat = new Rectangle(0, 210, 380, 20);
        public Rectangle rSubsNumber = new Rectangle(170, 234, 210, 20);
        public Rectangle rOrientation = new Rectangle(170, 258, 210, 20);
        /// <summary>
        /// A new band starts 32 units below the previous row's top: 258 + 32 = 290, and likewise
        /// 370 and 450.
        /// </summary>
        public Rectangle rContInform = new Rectangle(0, 290, 380, 20);
        public Rectangle rContNumber = new Rectangle(170, 314, 210, 20);
        public Rectangle rSubsInCont = new Rectangle(170, 338, 210, 20);
        public Rectangle rSubArrayLength = new Rectangle(0, 370, 380, 20);
        public Rectangle rArrayLength = new Rectangle(170, 394, 210, 20);
        public Rectangle rCoverage = new Rectangle(170, 418, 210, 20);
        public Rectangle rSubSpacing = new Rectangle(0, 450, 380, 20);
        public Rectangle rDistance = new Rectangle(170, 474, 210, 20);
        public Rectangle rSpacing = new Rectangle(170, 498, 210, 20);

        public PrintoutGSoE()
        {
            InitializeComponent();
        }
    }
}
