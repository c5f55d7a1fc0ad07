/*
 * NUnit tests for the EQ view model reached through lac.eqgraph. A fresh LAC is built before each
 * test. One test moves the ASC gain through UpdateGain and checks the clamped numeric value and
 * its text. The other checks each band's default frequency in Hz and its kHz text.
 */
using ELRITRA;

using LACModel;

using NUnit.Framework;

using LACUtilities;

namespace UnitTests
{
    class EqTests
    {
        /// <summary>
        /// Rebuilt in SetUp before every test, so the gain changes made in EqTests_MoveASCGain
        /// never reach the frequency test.
        /// </summary>
        LAC lac;

        [SetUp]
        public void Init()
        {
            lac = UnitTests.InitLac();
        }
        [Test(Author = "Legacy Code")]
        public void EqTests_MoveASCGain()
        {
            // Numeric checks allow a tolerance of 1, while the text must match exactly, with one
            // decimal and "dB" attached.
            Assert.AreEqual(0, lac.eqgraph.eqVM.ASC.Gain.Value, 1);
            Assert.AreEqual("0.0dB", lac.eqgraph.eqVM.ASC.Gain.Text);
            // A request of 100 comes back as 15, which shows the gain is capped at 15 dB. The
            // later -6 is inside the range and is kept as given.
            lac.eqgraph.UpdateGain(lac.eqgraph.eqVM.ASC.Gain, 100);
            Assert.AreEqual(15, lac.eqgraph.eqVM.ASC.Gain.Value, 1);
            Assert.AreEqual("15.0dB", lac.eqgraph.eqVM.ASC.Gain.Text);
            lac.eqgraph.UpdateGain(lac.eqgraph.eqVM.ASC.Gain, -6);
            Assert.AreEqual(-6, lac.eqgraph.eqVM.ASC.Gain.Value, 1);
            Assert.AreEqual("-6.0dB", lac.eqgraph.eqVM.ASC.Gain.Text);
        }
        [Test(Author = "Legacy Code")]
        public void EqTests_FrequencyValues()
        {
            // Values are in Hz, and the text shows kHz with three decimals: 6300 becomes
            // "6.300kHz" and 12000 becomes "12.000kHz".
            Assert.AreEqual(1000, lac.eqgraph.eqVM.ASC.Freq.Value, 1);
            Assert.AreEqual(3000, lac.eqgraph.eqVM.UPEQ1.Freq.Value, 1);
            Assert.AreEqual(6300, lac.eqgraph.eqVM.UPEQ2.Freq.Value, 1);
            Assert.AreEqual(12000, lac.eqgraph.eqVM.AAC.Freq.Value, 1);
            Assert.AreEqual(6300, lac.eqgraph.eqVM.TDC.Freq.Value, 1);
            Assert.AreEqual("6.300kHz", lac.eqgraph.eqVM.UPEQ2.Freq.Text);
            Assert.AreEqual("3.000kHz", lac.eqgraph.eqVM.UPEQ1.Freq.Text);
            Assert.AreEqual("6.300kHz", lac.eqgraph.eqVM.TDC.Freq.Text);
            Assert.AreEqual("12.000kHz", lac.eqgraph.eqVM.AAC.Freq.Text);
            Assert.AreEqual("1.000kHz", lac.eqgraph.eqVM.ASC.Freq.Text);
        }
    }
}
