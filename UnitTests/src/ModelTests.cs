using System.Collections.Generic;
using LACModel;
using LACUtilities;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// The model layer on its own: the system tables that decide which boxes an array may hold.
    /// </summary>
    [TestFixture]
    public class ModelTests
    {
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
