using System.Linq;
using ELRITRA;
using LACModel;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// The start screen as onboard.xaml.cs drives the engine: a choice of array, the project
    /// details, then Continue, which leaves the onboarding for the Config and Mapping tabs.
    /// </summary>
    [TestFixture]
    public class OnboardingTests
    {
        [TestCase(ClusterType.Suspended)]
        [TestCase(ClusterType.SuspendedSubs)]
        [TestCase(ClusterType.Stack)]
        [TestCase(ClusterType.GroundSubsOne)]
        public void Continue_leaves_an_array_of_the_chosen_kind_with_the_project_details(ClusterType choice)
        {
            LAC lac = UnitTests.InitLac();
            var onboarding = new OnboardingVM(lac);
            onboarding.CopyIn(ClusterType.Suspended);
            onboarding.ClusterType = choice;
            onboarding.Location = "Hall";

            // Continue_Click, then LeaveOnboarding's tab entries as LACConverters.SelectedTabChanged runs them.
            onboarding.CopyOut(lac);
            if (onboarding.ClusterType == ClusterType.Stack) lac.InitVenuePlanesGS();
            else if (onboarding.ClusterType == ClusterType.GroundSubsOne) lac.InitVenuePlanesGSoE();
            LAC.SelectedArrayTypeChanged(lac, onboarding.ClusterType);
            lac.TabArrayConf_Enter();
            Assert.AreEqual(lac.ArrayMdl.NumBoxes, lac.ArrayVM.CabinetList.Count); // the Config tab's list (QR code, exports)
            lac.TabMapping_Enter();

            Assert.AreEqual(choice, lac.ArrayMdl.ClusterType);
            Assert.Greater(lac.ArrayMdl.NumBoxes, 0);
            // A system the kind offers, and boxes of it: each list shows its choice.
            CollectionAssert.Contains(lac.MappingVM.SpeakerTypes.Options, lac.MappingVM.SpeakerTypes.Value);
            for (int i = 0; i < lac.ArrayMdl.NumBoxes; i++)
                CollectionAssert.Contains(lac.ArrayVM.Speakers[i].BoxType.Options, lac.ArrayVM.Speakers[i].BoxType.Value);
            Assert.AreEqual("Hall", lac.ProjMdl.Location);
        }

        [Test]
        public void New_leaves_the_project_of_a_fresh_start()
        {
            LAC lac = UnitTests.InitLac();
            AssertCabinetsListed(lac);
            float bottom = lac.ArrayMdl.VerDistBot, front = lac.ConfigMdl.FrontLoadMetric;
            lac.CheckNumCabsChg(12);
            lac.VenueMdl.VenuePlanes[0].P2F.Set(30f, 0f);
            lac.ProjMdl.Name = "Old";
            lac.MarkDirty(false);

            lac.NewProject();
            Assert.AreEqual(3, lac.ArrayMdl.NumBoxes);
            AssertCabinetsListed(lac);
            Assert.AreEqual(bottom, lac.ArrayMdl.VerDistBot, 1e-4);
            Assert.AreEqual(front, lac.ConfigMdl.FrontLoadMetric, 1e-3);
            Assert.AreEqual(38.1, lac.VenueMdl.VenuePlanes[0].P2F.X, 1e-4);
            Assert.AreEqual("", lac.ProjMdl.Name);
            Assert.IsFalse(lac.FileChange);
        }

        /// <summary>A row per box, each offered its system's types with its own chosen.</summary>
        static void AssertCabinetsListed(LAC lac)
        {
            Assert.AreEqual(lac.ArrayMdl.NumBoxes, lac.ArrayVM.CabinetList.Count);
            foreach (var cabinet in lac.ArrayVM.CabinetList)
                Assert.AreEqual(cabinet.BoxName, cabinet.BoxType.Options.ElementAtOrDefault(cabinet.BoxIndex));
        }
    }
}
