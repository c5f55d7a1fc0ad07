using System.Collections.Generic;
using ELRITRA.UCF;
using LACModel.UCFData;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// UCFOperations with a fixed provider; the engine-driven cases are in UCFTests.
    /// </summary>
    class UCFOperationsTests
    {
        private class FixedProvider : IUCFProvider
        {
            public bool CanGenerateUCF() => true;
            public string GetCultureInformation() => "en-US";
            public string GetArratType() => "Flown";
            public float GetTemprature() => 25f;
            public float GetHumidity() => 40f;
            public string GetAmplificationType() => "Unknown";
            public List<UCFUnitsRelativeInput> GetUCFUnitsRelativeInput() => new List<UCFUnitsRelativeInput> { new UCFUnitsRelativeInput { Id = "uRel_1", Cgroup = 1 } };
            public UCFFilters GetFilters() => new UCFFilters();
        }

        [Test]
        public void UCF_RoundTrip()
        {
            IUCFOperations operations = new UCFOperations(new FixedProvider());
            var model = operations.ParseUCF(operations.GenerateUCF());

            Assert.IsNotNull(model);
            Assert.AreEqual("en-US", model.FileInfo.CultureInfo);
            var array = model.Groups[0].Arrays[0];
            Assert.AreEqual("Array_1", array.Id);
            Assert.AreEqual("Flown", array.Type);
            Assert.AreEqual(40.0, array.Humidity);
            Assert.AreEqual("uRel_1", array.UnitsRelatives[0].Id);
        }
    }
}
