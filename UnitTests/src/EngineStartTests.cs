using System.Drawing;
using ELRITRA;
using LACModel;
using LACUtilities;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// The engine as the program starts it (InitLac: new LAC, LACinit, LAC_Load), given an array
    /// of six cabinets 3 degrees apart: the array is laid out and handed to the acoustic engine,
    /// whose levels follow the cabinets' settings.
    /// </summary>
    [TestFixture]
    public class EngineStartTests
    {
        private LAC lac;

        [SetUp]
        public void Init()
        {
            lac = UnitTests.InitLac(6, BoxTypes.VTX_A12, 3);
        }

        [Test]
        public void Boxes_hang_from_the_box_above_and_aim_lower()
        {
            for (int i = 1; i < lac.ArrayMdl.NumBoxes; i++)
            {
                var above = lac.ArrayMdl.Speakers[i - 1];
                var box = lac.ArrayMdl.Speakers[i];
                Assert.AreEqual(above.XBotOfBox, box.XTopOfBox, 1e-4);
                Assert.AreEqual(above.YBotOfBox, box.YTopOfBox, 1e-4);
                Assert.Less(box.YBotOfBox, box.YTopOfBox);
                Assert.AreEqual(above.InclinationAngle + box.AngDeg, box.InclinationAngle, 1e-4);
            }
        }

        [Test]
        public void Calculated_angles_aim_the_top_box_from_its_middle_at_the_far_end_of_the_floor()
        {
            lac.ArrayMdl.VerDistTop = 10f;
            lac.VenueMdl.VenuePlanes[0].P1F.Set(5f, 0f);
            lac.VenueMdl.VenuePlanes[0].P2F.Set(40f, 0f);
            lac.VenueVM.UpdatePlanes();
            PointF far = lac.VenueVM.PlaneList[0].P2L; // at ear height
            lac.CalcAnglesOrDelays();
            float tilt = lac.ArrayMdl.Angle;

            // The tilt is aimed from the top box's middle, taken once untilted and once more at
            // the tilt that gives.
            var top = lac.ArrayMdl.Speakers[0];
            float Aim() => -(float)(System.Math.Atan2(10 + top.YCenterPt - far.Y, far.X - top.XCenterPt) * 180 / System.Math.PI);
            lac.ArrayMdl.Angle = 0;
            lac.BoxesInit();
            lac.ArrayMdl.Angle = Aim();
            lac.BoxesInit();
            Assert.Less(top.YCenterPt, -0.1f);
            Assert.AreEqual(Aim(), tilt, 0.01);
            for (int i = 1; i < lac.ArrayMdl.NumBoxes; i++)
            {
                Assert.Greater(lac.ArrayMdl.Speakers[i].AngDeg, 0);
                Assert.AreEqual(lac.ArrayMdl.Speakers[i].AngDeg, lac.ArrayVM.Speakers[i].BoxAngleString.Text.NumberWithoutUnits(), 1e-4);
            }
        }

        [Test]
        public void Attenuating_every_cabinet_lowers_a_probe_by_as_much()
        {
            var probe = lac.VenueMdl.FreqProbes[0];
            probe.plane = 0;
            probe.pos = new PointF(10, 0);
            probe.enabled = true;
            lac.CalcFR();
            float before = lac._levFR[0, 16]; // 1 kHz

            for (int i = 0; i < lac.ArrayMdl.NumBoxes; i++) lac.ArrayMdl.Speakers[i].Att = 6;
            lac.DLLInit(false);
            lac.CalcFR();

            Assert.Greater(before, 6);
            Assert.AreEqual(before - 6, lac._levFR[0, 16], 0.01);
        }
    }
}
