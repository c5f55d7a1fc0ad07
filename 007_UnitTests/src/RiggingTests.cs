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
            lac.BoxesInit();
            lac.ConfigVM.SetConfigOptions(SystemTypes.V20_SA_EU); // works the rigging out

            var c = lac.ConfigMdl;
            Assert.AreEqual("Dual-Point Front-Back", lac.ConfigVM.SuspensionPoints.Value);
            Assert.GreaterOrEqual(c.TotalWeight, 8 * 60f); // eight V20 and their frame
            Assert.Greater(c.FrontLoadMetric, 0);
            Assert.Greater(c.RearLoadMetric, 0);
            Assert.AreEqual(c.TotalWeight, c.FrontLoadMetric + c.RearLoadMetric, 0.5);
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
