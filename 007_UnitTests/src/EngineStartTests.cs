using System.Drawing;
using ELRITRA;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// The engine as the program starts it (InitLac: new LAC, LACinit, LAC_Load): the array laid
    /// out and handed to the acoustic engine, whose levels follow the cabinets' settings.
    /// </summary>
    [TestFixture]
    public class EngineStartTests
    {
        [Test]
        public void Start_lays_out_the_array_from_its_top()
        {
            LAC lac = UnitTests.InitLac();
            Assert.Greater(lac.ArrayMdl.NumBoxes, 1);
            // Each box hangs from the front bottom corner of the box above it.
            for (int i = 1; i < lac.ArrayMdl.NumBoxes; i++)
            {
                Assert.AreEqual(lac.ArrayMdl.Speakers[i - 1].XBotOfBox, lac.ArrayMdl.Speakers[i].XTopOfBox, 1e-4);
                Assert.AreEqual(lac.ArrayMdl.Speakers[i - 1].YBotOfBox, lac.ArrayMdl.Speakers[i].YTopOfBox, 1e-4);
                Assert.Less(lac.ArrayMdl.Speakers[i].YTopOfBox, lac.ArrayMdl.Speakers[i - 1].YTopOfBox);
            }
        }

        [Test]
        public void Attenuating_every_cabinet_lowers_a_probe_by_as_much()
        {
            LAC lac = UnitTests.InitLac();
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
