using System;
using System.Linq;
using ELRITRA;
using ELRITRA.SGF;
using ELRITRA.UCF;
using LACModel;
using LACModel.SGFData;
using LACModel.SGFData.CommonEnums;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// SGFOperations on a started engine with a small flown array: the JSON it writes reads back
    /// into the same model, and type names outside the SGF model are refused.
    /// </summary>
    class SGFTests
    {
        private static SGFOperations Operations() => Operations(UnitTests.InitLac());

        private static SGFOperations Operations(LAC lac)
        {
            lac.CheckNumCabsChg(3);
            for (int i = 0; i < 3; i++)
                lac.SetBoxType(i, BoxTypes.VTX_A12, false);
            lac.BoxesInit();
            lac.ArrayVM.BoxesFromOld(lac); // the cabinet list, as MainVM builds it
            return new SGFOperations(new SGFProvider(lac));
        }

        [Test]
        public void SGF_RoundTrip()
        {
            var operations = Operations();
            var json = operations.ConvertToJSON(operations.GenerateSGF());
            var parsed = operations.ParseSGF(json);

            Assert.IsNotNull(parsed);
            Assert.AreEqual(json, operations.ConvertToJSON(parsed));
            Assert.AreEqual("#5FEB5C", parsed.Groups[0].Color);
            Assert.AreEqual(3, parsed.Groups[0].Arrays[0].Speakers.Count);
        }

        [Test]
        public void SGF_ParametricEQCarriesQ()
        {
            var lac = UnitTests.InitLac();
            var operations = Operations(lac);
            lac.Flts[0, 1].enable = true; // the first box's first EQ, a PEQ by default
            lac.Flts[0, 1].q = 2.5f;

            var parsed = operations.ParseSGF(operations.ConvertToJSON(operations.GenerateSGF()));
            var eq = parsed.Groups[0].Arrays[0].Filters.CircuitGroup[0].Equalizers[0];

            Assert.AreEqual(EQFilterType.ParametricEQ, eq.Type);
            Assert.AreEqual(2.5, eq.QOrSlope, 1e-6);
        }

        [Test]
        public void SGF_and_UCF_take_the_array_wide_filters_from_the_first_speaker_below_the_sub()
        {
            var lac = UnitTests.InitLac(); // the default project: its sub over two main boxes
            lac.ArrayVM.BoxesFromOld(lac); // the cabinet list, as MainVM builds it
            lac.MappingVM.EvaluateSpeakerSettings(true); // as the mapping panel does on entry
            // EqBtn_Click on cabinet 2, the first speaker, and the window it opens.
            lac.InitEqHandlers(1);
            lac.InitEqFilters();
            lac.InitEqControls(1);
            var vm = new EqPanelVM(lac.eqgraph, lac);
            vm.SetCircuit(1);
            vm.ASC.Gain.Leave(vm.ASC.Gain, "-3");
            vm.ASC.BtnEnable.Command.Execute(null);
            vm.AAC.Freq.Leave(vm.AAC.Freq, "10");
            vm.AAC.Gain.Leave(vm.AAC.Gain, "2");
            vm.AAC.BtnEnable.Command.Execute(null);

            var sgf = new SGFOperations(new SGFProvider(lac)).GenerateSGF().Groups[0].Arrays[0].Filters;
            var ucfOperations = new UCFOperations(new UCFProvider(lac));
            var ucf = ucfOperations.ParseUCF(ucfOperations.GenerateUCF()).Groups[0].Arrays[0].UcfFilters;
            Assert.AreEqual("-3 dB True", $"{sgf.ArraySizeCompensation.DbValue} dB {sgf.ArraySizeCompensation.IsEnabled}");
            Assert.AreEqual("10000 Hz 2 dB True", $"{sgf.AtomosphericAbsorptionCompensation.Frequency} Hz {sgf.AtomosphericAbsorptionCompensation.Gain} dB {sgf.AtomosphericAbsorptionCompensation.IsEnabled}");
            Assert.AreEqual("-3 dB True", $"{ucf.ArraySizeCompensation.DbValue} dB {ucf.ArraySizeCompensation.IsEnabled}");
            Assert.AreEqual("10000 Hz 2 dB True", $"{ucf.AtomosphericAbsorptionCompensation.Frequency} Hz {ucf.AtomosphericAbsorptionCompensation.Gain} dB {ucf.AtomosphericAbsorptionCompensation.IsEnabled}");
        }

        /// <summary>
        /// A model type from outside the SGF model's assembly, which the JSON could otherwise load.
        /// </summary>
        public class ForeignModel : SGFModel { }

        [Test]
        public void SGF_ForeignTypeNameRefused()
        {
            var operations = Operations();

            Assert.IsNull(operations.ParseSGF("{\"$type\":\"UnitTests.SGFTests+ForeignModel, UnitTests\",\"groups\":[]}"));
        }
    }
}
