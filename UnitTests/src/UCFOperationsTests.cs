/*
 * Builds a flown array of four A12 with a cabinet list and speaker settings, exports it as UCF
 * through UCFOperations over a UCFProvider of the engine, and parses the text back. The first
 * array of the first group must keep the type, the humidity and the four units.
 */
using ELRITRA;
using ELRITRA.UCF;
using LACModel;
using NUnit.Framework;

namespace UnitTests
{
    class UCFOperationsTests
    {
        [Test]
        public void UCF_ExportOfAStartedEngineReadsBack()
        {
            LAC lac = UnitTests.InitLac();
            lac.CheckNumCabsChg(4);
            for (int i = 0; i < 4; i++) lac.SetBoxType(i, BoxTypes.VTX_A12, false);
            lac.BoxesInit();
            lac.ArrayVM.BoxesFromOld(lac); // the cabinet list, as MainVM builds it
            lac.MappingVM.EvaluateSpeakerSettings(true); // as the mapping panel does on entry
            lac.OptionsMdl.Humidity = 40;

            IUCFOperations operations = new UCFOperations(new UCFProvider(lac));
            // The generated text goes straight into the parser, with no file in between.
            var model = operations.ParseUCF(operations.GenerateUCF());

            Assert.IsNotNull(model);
            var array = model.Groups[0].Arrays[0];
            Assert.AreEqual("Flown", array.Type);
            Assert.AreEqual(40.0, array.Humidity, 0.01);
            Assert.AreEqual(4, array.UnitsRelatives.Count);
        }
    }
}
