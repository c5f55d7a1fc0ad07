/*
 * Drives the Mapping panel's fields through the engine's handlers and view-model fields, then
 * reads the model to see what each input did. Start builds an engine, sends every message box to a
 * delegate that records its text in message and answers OK, prepares ground-stack venue planes for
 * a Stack, and switches the array type. Each test then spins or types a value and checks that the
 * model changed or, for refused input, kept its value and left a message.
 */
using ELRITRA;
using LACModel;
using LACUtilities;
using NUnit.Framework;
using System.Windows.Forms;

namespace UnitTests
{
    /// <summary>
    /// The Mapping panel's fields as its handlers drive the engine: the flown-sub coverage, texts
    /// typed into boxes that carry a DataSource (NumericEditBoxValidationRule hands them to it when
    /// focus leaves), a ground stack's frame angle, and the texts of the cabinet rows.
    /// </summary>
    [TestFixture]
    public class MappingFieldsTests
    {
        /// <summary>
        /// Text of the last message box; cleared before each test so that assertions see only
        /// messages from that test.
        /// </summary>
        private string message;

        [SetUp]
        public void Init()
        {
            message = null;
        }

        private LAC Start(ClusterType kind)
        {
            LAC lac = UnitTests.InitLac();
            // Replacing the static show method keeps dialogs from blocking the test and captures
            // their text.
            BaseMessageBox.AlternateShowMethod = (text, caption, b, i, d) => { message = text; return DialogResult.OK; };
            // A Stack gets its ground-stack venue planes before the type change, in the same order
            // as in the onboarding test.
            if (kind == ClusterType.Stack) lac.InitVenuePlanesGS();
            LAC.SelectedArrayTypeChanged(lac, kind); // as onboarding's Continue
            return lac;
        }

        [Test]
        public void Flown_sub_coverage_spins_down_and_up()
        {
            LAC lac = Start(ClusterType.SuspendedSubs);
            var coverage = lac.MappingVM.FlownSubwooferCoverageAngle; // FlownSubwooferCoverageAngleSpin's DataSource
            Assert.AreEqual(90f, lac.MappingMdl.FlownSubwooferCoverageAngle);
            // Each spin step moves the coverage by one degree: 90 to 89 and back to 90.
            ScrollHelper.DoScroll(coverage, null, SpinDirection.Down);
            Assert.AreEqual(89f, lac.MappingMdl.FlownSubwooferCoverageAngle);
            ScrollHelper.DoScroll(coverage, null, SpinDirection.Up);
            Assert.AreEqual(90f, lac.MappingMdl.FlownSubwooferCoverageAngle);
        }

        [Test]
        public void Typed_coverage_and_sub_delay_reach_the_model_and_junk_is_refused()
        {
            LAC lac = Start(ClusterType.SuspendedSubs);
            // Both fields are used through IValidateString, the interface a box's validation rule
            // calls with its text.
            IValidateString coverage = lac.MappingVM.FlownSubwooferCoverageAngle, delay = lac.ArrayVM.CabinetList[1].FlownSubDelay;
            // The degree sign is accepted with the number; the junk text that follows is refused,
            // and 60 stays.
            Assert.IsTrue(coverage.Validate("60°"));
            Assert.AreEqual(60f, lac.MappingMdl.FlownSubwooferCoverageAngle);
            Assert.IsFalse(coverage.Validate("abc"));
            Assert.AreEqual(60f, lac.MappingMdl.FlownSubwooferCoverageAngle);

            Assert.IsTrue(delay.Validate("12 ms"));
            Assert.AreEqual(12f, lac.ArrayMdl.Speakers[1].FlownSubDelay);
            // A refused delay shows the "Wrong input data." message box, whose text message now
            // holds.
            delay.Validate("abc");
            Assert.AreEqual("Wrong input data.", message);
            Assert.AreEqual(12f, lac.ArrayMdl.Speakers[1].FlownSubDelay);
        }

        [Test]
        public void A_ground_stack_is_tilted_in_the_frame_angle_field()
        {
            // The frame angle field is shown for a Stack but not for ground subs.
            Assert.IsFalse(Start(ClusterType.GroundSubsOne).MappingVM.IsFrameAngleDisplayed);
            LAC lac = Start(ClusterType.Stack);
            Assert.IsTrue(lac.MappingVM.IsFrameAngleDisplayed);
            float x = lac.ArrayMdl.Speakers[0].XTopOfBox;

            // Returns true when the text is accepted; a new angle moves the boxes, so the top
            // box's X changes.
            Assert.IsTrue(lac.SA1A_Leave("5")); // FrameAngle_PreviewLostKeyboardFocus
            Assert.AreEqual(5f, lac.ArrayMdl.Angle);
            Assert.AreNotEqual(x, lac.ArrayMdl.Speakers[0].XTopOfBox);
            x = lac.ArrayMdl.Speakers[0].XTopOfBox;
            // SmallDecrement is the spin's up direction; only a change in angle and position is
            // checked, not its size.
            lac.ArrayAng_Scroll(null, new ScrollEventArgs(ScrollEventType.SmallDecrement, 0)); // FrameAngle_Spin, up
            Assert.AreNotEqual(5f, lac.ArrayMdl.Angle);
            Assert.AreNotEqual(x, lac.ArrayMdl.Speakers[0].XTopOfBox);

            float angle = lac.ArrayMdl.Angle;
            // 60 is outside the allowed range: the message explains this, and the angle stays as
            // it was.
            lac.SA1A_Leave("60");
            StringAssert.StartsWith("The frame angle must be between", message);
            Assert.AreEqual(angle, lac.ArrayMdl.Angle);
        }

        [Test]
        public void Rows_show_a_shrunk_stack_bottom_splay_and_a_new_sub_delay()
        {
            LAC lac = Start(ClusterType.Stack);
            Assert.AreEqual(10f, lac.ArrayMdl.Speakers[1].AngDeg);
            // Cutting the stack from its boxes to two makes box 1 the bottom box: its splay shows
            // 0 instead of 10 degrees, and its inclination matches box 0's.
            lac.CheckNumCabsChg(2); // box 1 is the bottom box now
            Assert.AreEqual("0", lac.ArrayVM.CabinetList[1].BoxAngle);
            Assert.AreEqual(lac.ArrayMdl.Speakers[0].InclinationAngle, lac.ArrayMdl.Speakers[1].InclinationAngle, 1e-4);

            lac = UnitTests.InitLac(); // S28 over two V25-II, flown
            // Choosing S28 for row 1 by index brings up its flown-sub delay field, which starts at
            // "0 ms".
            lac.ArrayVM.CabinetList[1].BoxIndex = lac.ArrayVM.Speakers[1].BoxType.IndexOf("S28"); // SpeakerType_SelectionChanged
            Assert.IsTrue(lac.ArrayVM.CabinetList[1].ShowFlownSubDelay);
            Assert.AreEqual("0 ms", lac.ArrayVM.CabinetList[1].FlownSubDelay.Text);
        }

        [Test]
        public void Gain_and_frame_angle_spins_stop_at_the_ends_of_their_range()
        {
            LAC lac = Start(ClusterType.Suspended);
            Assert.IsTrue(lac.BoxAttEd_Leave("-0.3", 1)); // a gain off the spinner's 0.5 dB steps
            // Wherever the first step from -0.3 dB lands, the second step cannot pass 0 dB, the
            // top of the gain range.
            lac.BoxAtt_Scroll(1, new ScrollEventArgs(ScrollEventType.SmallDecrement, 0)); // Gain spin, up
            lac.BoxAtt_Scroll(1, new ScrollEventArgs(ScrollEventType.SmallDecrement, 0));
            Assert.AreEqual(0f, lac.ArrayMdl.Speakers[1].Att);

            // Starting just under the limit, two up-steps end at exactly 90 degrees and go no
            // further.
            lac.ArrayMdl.Angle = 89.95f;
            lac.ArrayAng_Scroll(null, new ScrollEventArgs(ScrollEventType.SmallDecrement, 0)); // FrameAngle_Spin, up
            lac.ArrayAng_Scroll(null, new ScrollEventArgs(ScrollEventType.SmallDecrement, 0));
            Assert.AreEqual(90f, lac.ArrayMdl.Angle);
        }
    }
}
