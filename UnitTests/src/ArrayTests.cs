/*
 * Checks that every box of the loaded array has a real speaker type and a selected view-model
 * entry. It does this first for the default array, then after switching the stack to GSOE. In the
 * GSOE case it also checks that the box count equals containers times subs per container, as
 * reported by two separate mapping view models.
 */
using System;
using System.Linq;
using ELRITRA;
using LAC3;
using LACModel;
using NUnit.Framework;

namespace UnitTests
{
    [TestFixture]
    [Category("Wpf")] // InitMainVM loads LAC3's MainVM/MainWindow (WPF), which Mono cannot run
    public class ArrayTests
    {
        /// <summary>
        /// Rebuilt by Init before each test, so no test sees array state left by another.
        /// </summary>
        private LAC lac;
        private MainVM mainVM;

        [SetUp]
        public void Init() {
            lac = UnitTests.InitLac();
            mainVM = UnitTests.InitMainVM(lac);
        }

        [Test(Author = "Alex Morgan")]
        public void Array_Suspended() {
            for (var c = 0; c < lac.ArrayMdl.NumBoxes; c++) {
                Assert.AreNotEqual(lac.ArrayMdl.Speakers[c].Type, BoxTypes.NONE);
                Assert.AreNotEqual(lac.ArrayVM.Speakers[c].BoxType.Index, -1);
            }
        }

        [Test(Author = "Legacy Code")]
        public void Array_GSOE()
        {
            var perContainer = mainVM.MappingVM.NumberOfSubsPerContainer.Value;
            var containers = mainVM.MappingVM.NumberOfSubwooferContainers.Value;
            mainVM.SetStackType(ClusterType.GSOE);
            Assert.AreEqual(ClusterType.GSOE, mainVM.StackType);
            Assert.AreEqual(ClusterType.GSOE, lac.ArrayMdl.ClusterType);

            // Called directly with a null sender and null args, like an event handler, before any
            // GSOE mapping counts are read.
            lac.TabMapping_Enter(null, null);

            // The product is compared against both the array model's box count and MainVM's own
            // mapping view, so all three must agree.
            var numberOfSubs =  lac.MappingGSoEVM.NumContainers.Value * lac.MappingGSoEVM.NumSubsPerContainer.Value;
            Assert.AreEqual(lac.ArrayMdl.NumBoxes, numberOfSubs);
            Assert.AreEqual(mainVM.MappingVM.NumberOfSubsPerContainer.Value * mainVM.MappingVM.NumberOfSubwooferContainers.Value, numberOfSubs);

            for (var c = 0; c < numberOfSubs; c++) {
                Assert.AreNotEqual(lac.ArrayMdl.Speakers[c].Type, BoxTypes.NONE);
                Assert.AreNotEqual(lac.ArrayVM.Speakers[c].cbSubsArr.Index, -1);
            }
        }
    }
}
