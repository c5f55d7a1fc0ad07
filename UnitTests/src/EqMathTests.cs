using System;
using EQGraphControl;
using LACUtilities;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// The band responses the EQ graph draws and sums, read through ParametricEQCurve as the
    /// graph reads them. Expected values are worked out by hand from the filter formulas.
    /// </summary>
    class EqMathTests
    {
        [Test]
        public void PeakReachesItsGainAtTheCentreAndIsFlatFarAway()
        {
            var curve = new ParametricEQCurve { Filter = FilterType.PARAMETRIC_2, CenterFreq = 1000, Q = 4, GainDB = 10 };
            // At the centre |H| = A² with A = 10^(10/40), i.e. the full 10 dB.
            Assert.AreEqual(10.0, curve.ComputeGainDB(1000), 1e-9);
            // At 20 Hz (x = 0.02): |1 − x² + j·x·A/Q|² / |1 − x² + j·x/(A·Q)|² = 1.0000712, 0.0003 dB.
            Assert.AreEqual(0.0003, curve.ComputeGainDB(20), 0.0001);
        }

        [Test]
        public void LowShelfHasItsGainBelowHalfAtTheCornerAndNoneAbove()
        {
            var curve = new ParametricEQCurve { Filter = FilterType.LowShelf, CenterFreq = 100, Slope = 6, GainDB = 6 };
            Assert.AreEqual(6.0, curve.ComputeGainDB(1), 0.01);
            // A shelf passes through half its dB gain at the corner: |H(j)| = A.
            Assert.AreEqual(3.0, curve.ComputeGainDB(100), 1e-9);
            Assert.AreEqual(0.0, curve.ComputeGainDB(20000), 0.01);
            Assert.AreEqual(6.0, FilterMath.QToSlope(FilterMath.SlopeToQ(6, 6), 6), 1e-6);
        }

        [Test]
        public void HighPassIsTwelveDbPerOctaveDown()
        {
            var curve = new ParametricEQCurve { Filter = FilterType.HPBt12, CenterFreq = 1000, GainDB = 0 };
            // Butterworth: |H|² = x⁴ / (1 + x⁴); an octave below (x = 1/2) that is 1/17, −12.304 dB.
            Assert.AreEqual(10 * Math.Log10(1.0 / 17), curve.ComputeGainDB(500), 1e-6);
            Assert.AreEqual(-3.0103, curve.ComputeGainDB(1000), 1e-4);
        }

        [Test]
        public void WindowReportsTheResponseOfSwitchedOnFiltersOnly()
        {
            var window = new EQGraphControl.EQGraphControl(5, true, true);
            var peak = new filter { enable = true, type = "PEQ", freq = 3000, gain = 6, q = 4, slope = 4 };
            window.updateControls(1, peak);
            peak.enable = false;
            window.updateControls(2, peak);
            var dB = new float[1];
            var phase = new float[1];
            window.GetGainPhase(new[] { 3000 }, dB, phase);
            // Only the switched-on band counts: 6 dB, not 12, and a peak has no phase at its centre.
            Assert.AreEqual(6.0, dB[0], 1e-4);
            Assert.AreEqual(0.0, phase[0], 1e-6);
        }
    }
}
