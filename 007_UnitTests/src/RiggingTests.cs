using System.Globalization;
using ELRITRA;
using LACModel;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// The configuration view as the engine works it out without the WPF window: the rigging
    /// loads of a flown array and the QR code a rigger reads on site.
    /// </summary>
    [TestFixture]
    public class RiggingTests
    {
        [Test]
        public void Rigging_TheArrayWeightIsSharedBetweenTheTwoPoints()
        {
            LAC lac = UnitTests.InitLac();
            lac.CheckNumCabsChg(8);
            for (int i = 0; i < 8; i++)
            {
                lac.SetBoxType(i, BoxTypes.VTX_V20, false);
                lac.ArrayMdl.Speakers[i].AngPin = 2;
                lac.SetAngle(i, BoxTypes.VTX_V20, BoxTypes.VTX_V20, true);
            }
            lac.SetFrameAngle(0); // the frame level
            lac.ConfigVM.Init(SystemTypes.V20_SA_EU); // two points, front and back
            Assert.AreEqual("Dual-Point Front-Back", lac.ConfigVM.SuspensionPoints.Value);

            // Hung from the V20 frame the system selects, by holes 1 and 11: the span is nine
            // hole steps and the wide gap between holes 5 and 6.
            var c = lac.ConfigMdl;
            Assert.AreEqual(FrameCtrlType.V20Frame, lac.ConfigVM.ArrayFrameTop.ModelValue);
            Assert.AreEqual(Rigging.V20_Gnd, c.RiggingTop);
            c.FrontRigPoint = 1;
            c.RearRigPoint = 11;
            lac.ConfigVM.CalcRiggingValues();
            var d = new Data();
            float span = 9 * d.HoleSpacing + d.AFHole6_7Spacing;
            Assert.AreEqual(span, c.AttachmentPointSpan, 0.001);
            float front = c.THX[0], rear = front - span;

            // Eight boxes of the same weight: the CG is the mean of the box CGs.
            float box = Data.getValueForDimension(BoxTypes.VTX_V20, BoxDimension_.WEIGHT), cg = 0;
            for (int i = 0; i < 8; i++) cg += lac.ArrayMdl.Speakers[i].XGravityX / 8;
            float total = 8 * box + c.FrameWeight;
            Assert.AreEqual(total, c.TotalWeight, 0.01);
            Assert.AreEqual(total * (cg - rear) / span, c.FrontLoadMetric, 0.1); // lever rule
            Assert.AreEqual(total * (front - cg) / span, c.RearLoadMetric, 0.1);
            Assert.IsFalse(c.bErrorCoG);

            // Rear point on hole 5: the CG lies behind both points, no design factor is given.
            c.RearRigPoint = 5;
            lac.ConfigVM.CalcRiggingValues();
            Assert.Less(cg, c.THX[4]);
            Assert.AreEqual(1000, c.DesignFactor);
            Assert.AreEqual("Invalid CoG", lac.ConfigVM.DesignFactor.Text);
        }

        [Test]
        public void QRCode_PayloadIsTheSameInEveryCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                LAC lac = UnitTests.InitLac();
                lac.OpenProject(UnitTests.TestFile("S25 w V20 Susp.lac3"), true);
                lac.ArrayVM.BoxesFromOld(lac); // the cabinet list, as MainVM builds it after a load
                var builder = new ConfigQrCodeBuilder(lac.ConfigVM, lac);

                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                string data = builder.BuildQRCodeData();
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.AreEqual(data, builder.BuildQRCodeData());

                // The tenth field is the top cabinet's sight angle, written with a point.
                var fields = data.Split(',');
                Assert.AreEqual(lac.ArrayVM.CabinetList[0].BoxActual, float.Parse(fields[9], CultureInfo.InvariantCulture), 0.01);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
