using System.Drawing;
using ELRITRA;
using LACModel;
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
            lac = UnitTests.InitLac();
            lac.CheckNumCabsChg(6);
            for (int i = 0; i < 6; i++)
            {
                lac.SetBoxType(i, BoxTypes.VTX_A12, false);
                lac.ArrayMdl.Speakers[i].AngPin = 3;
                lac.SetAngle(i, BoxTypes.VTX_A12, BoxTypes.VTX_A12, true);
            }
            lac.BoxesInit();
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
