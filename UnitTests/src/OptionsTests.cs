using ELRITRA;
using LACModel;
using LACUtilities;
using NUnit.Framework;

namespace UnitTests
{
    [TestFixture]
    public class OptionsTests
    {
        /// <summary>
        /// Rebuilt by Init before every test, so a project opened in one test cannot leak into the
        /// next.
        /// </summary>
        private LAC lac;

        [SetUp]
        public void Init()
        {
            lac = UnitTests.InitLac();
        }

        #region Unit tests

        [Test(Author = "Legacy Code")]
        public void Options_CelsiusToFahrenheit()
        {
            // Units switch before the value is set, so 22 is stored while imperial is active and
            // must still read 22 after returning to metric.
            lac.OptionsMdl.Units = DataUnits.IMPERIAL;    // Switch to imperial units
            lac.OptionsMdl.Temperature = 22;         // Set temperature to 22
            lac.OptionsMdl.Units = DataUnits.METRIC;      // Switch back to Celcius and check that the temp was preserved
            Assert.That(lac.OptionsMdl.Temperature, Is.EqualTo(22));
        }
        #endregion // Unit tests

        #region Method tests

        [Test(Author = "Legacy Code")]
        public void Options_TemperatureChanges()
        {
            // The view model wraps the options model; CopyFrom must run before any assertion on
            // its Model.
            var OPT = new OptionsPanelVM(lac.OptionsMdl);
            OPT.CopyFrom(lac);
            Assert.AreEqual(22, (int)OPT.Model.Temperature);
            OPT.SetImperial(true);
            Assert.AreEqual(true, OPT.Imperial);
            Assert.AreEqual(true, OPT.Temperature.converter.units.IsImperial);
            // OPT.Model is expected to be a separate object from lac.OptionsMdl, so changes in the
            // panel do not reach the project until applied.
            Assert.AreNotEqual(OPT.Model, lac.OptionsMdl);
            Assert.AreEqual(OPT.Model, OPT.Temperature.converter.units);
            Assert.AreEqual(22, (int)OPT.Model.Temperature);
            // 22 °C * 9/5 + 32 = 71.6 °F, which rounds to 72; Model.Temperature itself stays in
            // Celsius.
            Assert.AreEqual(72, OPT.Model.DisplayedTemperature); // 22° = 71.6 ° => 72°
            Assert.AreEqual("72°", OPT.Temperature.UserText);

            // Now check that when loading a new file, that units ar the same (bug), and only the temperature changes
            lac.OpenProject(UnitTests.TestFile("Staples Center V20.lac3"), true);
            // CopyFrom is repeated after the load because the panel's model is separate from the
            // project's options.
            OPT.CopyFrom(lac);
            OPT.SetImperial(true);
            // The temperature converter must keep pointing at the panel's model after the reload,
            // otherwise the displayed units would drift from Imperial.
            Assert.AreEqual(OPT.Model, OPT.Temperature.converter.units);
            Assert.AreEqual(22, (int)lac.OptionsMdl.Temperature);
            Assert.AreEqual(true, OPT.Imperial);
            Assert.AreEqual(22, (int)OPT.Model.Temperature);
            Assert.AreEqual(72, OPT.Model.DisplayedTemperature); // 22 °C = 71.6 °F => 72 rounded
            Assert.AreEqual("72°", OPT.Temperature.UserText);

            // Now test that too by switching back to Metric
            OPT.SetImperial(false);
            Assert.AreEqual(OPT.Model, OPT.Temperature.converter.units);
            Assert.AreEqual(22, (int)lac.OptionsMdl.Temperature);
            Assert.AreEqual(false, OPT.Imperial);
            Assert.AreEqual(22, (int)OPT.Model.Temperature);
            Assert.AreEqual(22, OPT.Model.DisplayedTemperature); // Should be 22
            Assert.AreEqual("22°", OPT.Temperature.UserText);
        }

        [Test(Author = "Legacy Code")]
        public void Options_HumidityChanges()
        {
            var OPT = new OptionsPanelVM(lac.OptionsMdl);
            OPT.CopyFrom(lac);
            // 50 is the humidity after InitLac; the same value is expected after loading the
            // project file.
            Assert.AreEqual(50, (int)OPT.Model.Humidity);
            Assert.AreEqual("50%", OPT.Humidity.UserText);

            // Now check that when loading a new file that humidity is not changed
            lac.OpenProject(UnitTests.TestFile("Staples Center V20.lac3"), true);
            OPT.CopyFrom(lac);
            Assert.AreEqual(50, (int)OPT.Model.Humidity);
            Assert.AreEqual("50%", OPT.Humidity.UserText);
        }
        #endregion // Method tests

    }
}
