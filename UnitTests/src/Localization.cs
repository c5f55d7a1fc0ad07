/*
 * Checks that LACUtilities.Local formats and parses floats by the culture held in
 * CultureNumberProvider. It round-trips one value under fr-FR and under en-US, then puts back the
 * culture it found.
 */
using System;
using NUnit.Framework;
using System.Globalization;

namespace UnitTests
{
    [TestFixture]
    public class Localization
    {
        private ELRITRA.LAC lac;
        [SetUp]
        public void Init()
        {
            lac = UnitTests.InitLac();
        }

        [Test(Author = "Legacy Code")]
        public void Localization_Temperature()
        {
            // Saved because CultureNumberProvider is read through LACUtilities.Local rather than
            // the test instance, so other tests would see a changed culture.
            var current = LACUtilities.Local.CultureNumberProvider;

            // check that the temperature is correct

            var temperature = 23.45f;

            // fr-FR writes the decimal separator as a comma, so 23.45f must format as "23,45".
            LACUtilities.Local.CultureNumberProvider = new CultureInfo("fr-FR");
            string temperatureStr = LACUtilities.Local.ToUIString(temperature);
            Assert.AreEqual("23,45", temperatureStr);
            var temperatureParsed = LACUtilities.Local.parseUIFloat(temperatureStr);
            // 23.45 has no exact float form, so the parsed value is compared within 0.001 rather
            // than for equality.
            Assert.LessOrEqual(Math.Abs(temperature - temperatureParsed), 0.001f);

            // en-US writes a dot, so the same value must format as "23.45".
            LACUtilities.Local.CultureNumberProvider = new CultureInfo("en-US");
            temperatureStr = LACUtilities.Local.ToUIString(temperature);
            Assert.AreEqual("23.45", temperatureStr);
            temperatureParsed = LACUtilities.Local.parseUIFloat(temperatureStr);
            Assert.LessOrEqual(Math.Abs(temperature - temperatureParsed), 0.001f);


            LACUtilities.Local.CultureNumberProvider = current;

        }


    }
}
