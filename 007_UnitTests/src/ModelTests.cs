using System.Collections.Generic;
using LACModel;
using LACUtilities;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// The model layer on its own: options units, the walking order of an array, and the system
    /// tables that decide which boxes an array may hold.
    /// </summary>
    [TestFixture]
    public class ModelTests
    {
        [Test]
        public void Options_TemperatureStaysCelsiusAndShowsInUserUnits()
        {
            var options = new OptionsModel { Units = DataUnits.IMPERIAL };
            // Bound the way the options page binds it: model value in °C, converter from the model.
            var field = new ScrollableFloatVM(new ValueType<OptionsModel, float>(options, x => x.Temperature), options.temperatureConverter);
            options.SetTemperature(true, 71.6f);
            Assert.AreEqual(22.0, options.Temperature, 1e-4);
            Assert.AreEqual(72, options.DisplayedTemperature);
            field.ConstructText();
            Assert.AreEqual("72°", field.Text);

            options.Units = DataUnits.METRIC;
            field.ConstructText();
            Assert.AreEqual(22, options.DisplayedTemperature);
            Assert.AreEqual("22°", field.Text);
            Assert.AreEqual(1.0f, options.UnitsCF);
        }

        [Test]
        public void Array_FlownWalksDownAndStackWalksUp()
        {
            var array = new ArrayModel(ClusterType.Flown) { NumBoxes = 4 };
            Assert.AreEqual(0, array.IndexOfFirstBox);
            Assert.AreEqual(1, array.TraverseOneBox);
            Assert.IsTrue(array.IsLastBox(3));
            Assert.AreSame(array.Speakers[3], array.BoxAtEnd);

            array.ClusterType = ClusterType.GroundStack;
            Assert.AreEqual(3, array.IndexOfFirstBox);
            Assert.AreEqual(-1, array.TraverseOneBox);
            Assert.IsTrue(array.IsLastBox(0));
            Assert.IsFalse(array.IsWithinBoundary(4));
        }

        [Test]
        public void Array_BoxChangeKeepsTheSystemsFamilyOrder()
        {
            SystemTypes system;
            Assert.IsTrue(MappingModel.GetAllowableDefaultSystemType(ClusterType.Flown, ProductType.VTX, out system));
            var array = new ArrayModel(ClusterType.Flown) { NumBoxes = 3 };
            array.Speakers[0].Type = BoxTypes.VTX_S28;
            array.Speakers[1].Type = BoxTypes.VTX_V25_II;
            array.Speakers[2].Type = BoxTypes.VTX_V25_II;

            string msg = "";
            // A sub may hang above the full-range boxes but not below them.
            Assert.IsFalse(array.IsBoxChangeAllowed(system, 2, "S28", 1, ref msg));
            Assert.IsNotEmpty(msg);
            Assert.IsTrue(array.IsBoxChangeAllowed(system, 2, "V20", 1, ref msg));
            Assert.IsFalse(array.IsBoxChangeAllowed(system, 1, "A12", 1, ref msg));

            // A sub stack's options come from its first box: the front-facing sub, then the rear one.
            var sys = MappingModel.GetSystemTypeForBoxZeroType(ClusterType.GSoE, ProductType.VTX, BoxTypes.VTX_S28);
            var names = new List<string>();
            var types = new List<BoxTypes>();
            Assert.IsTrue(MappingModel.GetAllowableBoxesForSystemType(ProductType.VTX, sys, ref names, ref types));
            Assert.AreEqual(BoxTypes.VTX_S28, MappingModel.GetBoxTypeFromDescription(names[0]));
            Assert.IsTrue(SpeakerModel.IsREARBox(types[1]));
        }
    }
}
