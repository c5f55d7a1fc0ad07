using System;
using System.Linq;
using ELRITRA;
using ELRITRA.SGF;
using LACModel.SGFData;
using LACModel.SGFData.CommonEnums;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// SGFOperations with a fixed provider: the JSON it writes reads back into the same model, and
    /// type names outside the SGF model are refused.
    /// </summary>
    class SGFTests
    {
        private class FixedProvider : ISGFProvider
        {
            public void Initialize() { }
            public string GetCultureInformation() => "en-US";

            public SGFGroup GetGroup()
            {
                var filters = new SGFFilters();
                filters.CircuitGroup.Add(new SGFCircuitGroup(1, new SGFFilterCompensation { IsEnabled = true, Frequency = 125, Type = EQFilterType.PEQ }, new SGFFilterCompensation[0]));
                var speaker = new SGFSpeaker { Id = "Speaker_1", Type = SpeakerType.vtxs28, Cgroup = 1, Preset = new SGFPreset(Crossover.Hz_60) };
                var array = new SGFArray(Guid.NewGuid(), "Array 1", AmplificationType.BiAmp, filters, new[] { speaker });
                return new SGFGroup(Guid.NewGuid(), "#5252F8", "Group 1", Symmetry.Asymmetry, false, ProductType.VTX, ArrayType.Unknown, new[] { array });
            }
        }

        [Test]
        public void SGF_RoundTrip()
        {
            var operations = new SGFOperations(new FixedProvider());
            var json = operations.ConvertToJSON(operations.GenerateSGF());
            var parsed = operations.ParseSGF(json);

            Assert.IsNotNull(parsed);
            Assert.AreEqual(json, operations.ConvertToJSON(parsed));
            var speaker = parsed.Groups[0].Arrays[0].Speakers.Single();
            Assert.AreEqual(SpeakerType.vtxs28, speaker.Type);
            Assert.AreEqual(Crossover.Hz_60, speaker.Preset.Crossover);
        }

        /// <summary>
        /// A model type from outside the SGF model's assembly, which the JSON could otherwise load.
        /// </summary>
        public class ForeignModel : SGFModel { }

        [Test]
        public void SGF_ForeignTypeNameRefused()
        {
            var operations = new SGFOperations(new FixedProvider());

            Assert.IsNull(operations.ParseSGF("{\"$type\":\"UnitTests.SGFTests+ForeignModel, UnitTests\",\"groups\":[]}"));
        }
    }
}
