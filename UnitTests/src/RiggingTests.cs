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
        /// <summary>A flown array of eight V20, each splayed 2 degrees from the one above.</summary>
        static LAC EightV20()
        {
            LAC lac = UnitTests.InitLac(8, BoxTypes.VTX_V20, 2);
            lac.SetFrameAngle(0); // the frame level
            lac.BoxesInit();
            return lac;
        }

        [Test]
        public void Rigging_TheArrayWeightIsSharedBetweenTheTwoPoints()
        {
            LAC lac = EightV20();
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

        /// <summary>
        /// After a change of system the Config panel offers the new system's frames (the boxes
        /// stay), and the frame and bar choices it binds reach the rigging results.
        /// </summary>
        [Test]
        public void Rigging_ASystemChangeOffersItsFramesAndTheChoicesReachTheResults()
        {
            LAC lac = EightV20();
            ConfigVM v = lac.ConfigVM;
            ConfigModel c = lac.ConfigMdl;
            v.Init(SystemTypes.VTX_25_II); // as SetFlown starts a flown array of the default system
            Assert.AreEqual("V25 AF", v.ArrayFrameTop.Value);

            lac.MappingVM.ChangeSystemType(SystemTypes.VTX_V20);
            CollectionAssert.AreEqual(new[] { "No Frame", "V20 AF", "V20 AF + EB", "V20 AF + 2x EB" }, v.ArrayFrameTop.Options);
            CollectionAssert.AreEqual(new[] { "No Frame", "V20 PB", "V20 PB + V20 LH" }, v.FrameBottom.Options);
            Assert.AreEqual(FrameCtrlType.V20Frame, c.FrameTop);
            Assert.AreEqual(8, lac.ArrayMdl.NumBoxes);

            // Hung by holes 1 and 11: a pull-back frame under the array makes it taller.
            v.RearAttachPoint.Value = "11";
            Assert.AreEqual("> 10 : 1", v.DesignFactor.Text);
            float height = c.ArrayHeight;
            v.FrameBottom.Value = "V20 PB";
            Assert.AreEqual(Rigging.VTX_V20_PB, c.RiggingBot);
            Assert.Greater(c.ArrayHeight, height);

            // Without a top frame there is no span and no design factor.
            Assert.IsNotEmpty(v.AttachmentPointSpan.Text);
            v.ArrayFrameTop.Value = "No Frame";
            Assert.IsEmpty(v.AttachmentPointSpan.Text);
            Assert.IsEmpty(v.DesignFactor.Text);

            // The frame with an extension bar offers its positions; the one chosen goes into the
            // rigging record of the QR code.
            v.ArrayFrameTop.Value = "V20 AF + EB";
            Assert.IsTrue(v.ExtBarPos.Enabled);
            lac.ArrayVM.BoxesFromOld(lac);
            var qr = new ConfigQrCodeBuilder(v, lac);
            string data = qr.BuildQRCodeData();
            v.ExtBarPos.Index = 2;
            Assert.AreEqual(3, c.ExtBarPos);
            Assert.AreNotEqual(data, qr.BuildQRCodeData());
        }

        /// <summary>
        /// Every hole the Config panel's rear picker offers has a position: the extension bar
        /// holes 12 to 14 of the V20 AF + EB and the A12 AF's holes up to 20 carry on behind hole
        /// 11 at the hole spacing, so a pick there gives a span and loads by the lever rule.
        /// </summary>
        [TestCase(SystemTypes.VTX_V20, BoxTypes.VTX_V20, "V20 AF + EB", 13)]
        [TestCase(SystemTypes.VTX_A12, BoxTypes.VTX_A12, "A12 AF", 20)]
        public void Rigging_EveryRearHoleOfferedCarriesTheLoad(SystemTypes system, BoxTypes box, string frame, int hole)
        {
            LAC lac = UnitTests.InitLac(8, box, 2);
            lac.SetFrameAngle(0);
            lac.BoxesInit();
            ConfigVM v = lac.ConfigVM;
            v.Init(system);
            v.ArrayFrameTop.Value = frame;
            v.FrontAttachPoint.Value = "1";
            v.RearAttachPoint.Value = hole.ToString();

            var c = lac.ConfigMdl;
            var d = new Data();
            float span = (hole - 2) * d.HoleSpacing + d.AFHole6_7Spacing;
            Assert.AreEqual(span, c.AttachmentPointSpan, 0.001);
            float front = c.THX[0], rear = front - span, cg = c.CGXYaxisX1;
            Assert.AreEqual(c.TotalWeight * (cg - rear) / span, c.FrontLoadMetric, 0.1);
            Assert.AreEqual(c.TotalWeight * (front - cg) / span, c.RearLoadMetric, 0.1);
            Assert.AreEqual("> 10 : 1", v.DesignFactor.Text);
        }

        /// <summary>
        /// A ground stack made as onboarding makes one is written as a ground stack: no top frame,
        /// although the Config panel still holds the flown array's frame.
        /// </summary>
        [Test]
        public void QRCode_AGroundStackIsWrittenAsOne()
        {
            LAC lac = UnitTests.InitLac();
            var onboarding = new OnboardingVM(lac);
            onboarding.CopyIn(ClusterType.Suspended);
            onboarding.ClusterType = ClusterType.Stack;
            // onboard.xaml.cs Continue_Click, then the Config tab's entry.
            onboarding.CopyOut(lac);
            lac.InitVenuePlanesGS();
            LAC.SelectedArrayTypeChanged(lac, onboarding.ClusterType);
            lac.TabArrayConf_Enter();

            string[] fields = new ConfigQrCodeBuilder(lac.ConfigVM, lac).BuildQRCodeData().Split(',');
            Assert.AreEqual(ClusterType.GroundStack, lac.ArrayMdl.ClusterType);
            Assert.AreEqual("V25 AF", lac.ConfigVM.ArrayFrameTop.Value);
            Assert.AreEqual("0", fields[6]); // TopFrameType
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
