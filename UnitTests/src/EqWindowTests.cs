using System.Drawing;
using ELRITRA;
using ELRITRA.SGF;
using ELRITRA.UCF;
using LACModel;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// The EQ window as a cabinet's EQ button opens it (MappingPanel.EqBtn_Click, then EQPanel3 with
    /// its EqPanelVM), on six cabinets with a probe 10 m out on the floor; edits go through the
    /// window's rows as its edit boxes hand them on.
    /// </summary>
    [TestFixture]
    public class EqWindowTests
    {
        private LAC lac;
        private float before;

        [SetUp]
        public void Init()
        {
            lac = UnitTests.InitLac(6, BoxTypes.VTX_A12, 3);
            var probe = lac.VenueMdl.FreqProbes[0];
            probe.plane = 0;
            probe.pos = new PointF(10, 0);
            probe.enabled = true;
            lac.CalcFR();
            before = lac._levFR[0, 16]; // 1 kHz
        }

        /// <summary>What EqBtn_Click calls for the 0-based cabinet, and the window it opens.</summary>
        private EqPanelVM OpenEq(int cabinet)
        {
            lac.InitEqHandlers(cabinet);
            lac.InitEqFilters();
            lac.InitEqControls(cabinet);
            var vm = new EqPanelVM(lac.eqgraph, lac);
            vm.SetCircuit(cabinet);
            return vm;
        }

        /// <summary>The first user filter typed to 1 kHz and +12 dB (as its boxes lose focus) and switched on.</summary>
        private static void Boost(EqPanelVM vm)
        {
            vm.UPEQ1.Freq.Leave(vm.UPEQ1.Freq, "1");
            vm.UPEQ1.Gain.Leave(vm.UPEQ1.Gain, "12");
            vm.UPEQ1.BtnEnable.Command.Execute(null);
        }

        [Test]
        public void An_edit_on_the_last_cabinet_reaches_the_probe_and_master_reset_takes_it_back()
        {
            var vm = OpenEq(5);
            Assert.AreEqual("Cabinet(s): 6", vm.BoxNumbersText);
            Boost(vm);

            Assert.AreEqual(12, lac.Flts[5, 1].gain);
            Assert.AreEqual(0, lac.Flts[4, 1].gain);
            Assert.Greater(lac._levFR[0, 16], before + 1);

            lac.MasterResetEQFilters(); // MasterResetCommand, once its message box is answered
            Assert.AreEqual(before, lac._levFR[0, 16], 0.01);
            Assert.AreEqual(3000, vm.UPEQ1.Freq.Value); // the row shows the reset filter
        }

        [Test]
        public void A_ground_stacks_edit_stays_on_its_cabinet_after_reopening_and_in_the_exports()
        {
            LAC.SelectedArrayTypeChanged(lac, ClusterType.GroundStack); // six V25-II standing on the floor
            Boost(OpenEq(1));
            float live = lac._levFR[0, 16];
            string path = UnitTests.TestFile("UnitTest.GroundStackEq.lac3");
            lac.WriteProject(path);

            lac.MarkDirty(false);
            lac.NewProject();
            lac.MarkDirty(false);
            Assert.IsTrue(lac.OpenProject(path, true));
            lac.CalcFR();
            Assert.AreEqual(live, lac._levFR[0, 16], 0.01);

            lac.ArrayVM.BoxesFromOld(lac); // the cabinet list, as MainVM builds it
            var sgf = new SGFOperations(new SGFProvider(lac)).GenerateSGF().Groups[0].Arrays[0].Filters.CircuitGroup[1].Equalizers[0];
            var ucf = new UCFOperations(new UCFProvider(lac));
            var user = ucf.ParseUCF(ucf.GenerateUCF()).Groups[0].Arrays[0].UcfFilters.CircuitGroup[1].User[0];
            Assert.AreEqual("1000 Hz 12 dB True", $"{sgf.Frequency} Hz {sgf.Gain} dB {sgf.IsEnabled}"); // circuit 2, first user EQ
            Assert.AreEqual("1000 Hz 12 dB True", $"{user.Frequency} Hz {user.Gain} dB {user.IsEnabled}");
        }

        [Test]
        public void Master_bypass_on_the_first_cabinet_takes_its_edit_out_of_the_prediction()
        {
            var vm = OpenEq(0);
            Boost(vm);
            vm.MasterBypass = true;
            Assert.AreEqual(before, lac._levFR[0, 16], 0.01);
            vm.MasterBypass = false;
            Assert.Greater(lac._levFR[0, 16], before + 1);
        }

        [Test]
        public void A_group_takes_the_open_cabinets_filters_and_the_window_keeps_its_cabinet_on_regrouping()
        {
            OpenEq(1).UPEQ2.BtnEnable.Command.Execute(null); // cabinet 2's own filter
            for (int i = 0; i < 6; i++) lac.bGrNum[i] = i < 2;
            lac.AddGroupToolStripMenuItem_Click();
            lac.MappingVM.EvaluateCircuitsFilterInfo();
            Boost(OpenEq(0));
            Assert.IsFalse(lac.Flts[1, 2].enable); // cabinet 1's filters, whose curve the group is given

            var vm = OpenEq(3);
            lac._nGr = 0;
            lac.RemoveGroupToolStripMenuItem_Click();
            lac.MappingVM.EvaluateCircuitsFilterInfo(); // circuit 2 is now cabinet 3's
            Assert.AreEqual("Cabinet(s): 4", vm.BoxNumbersText);
        }

        [Test]
        public void A_group_shares_an_edit_cancel_takes_it_back_and_regrouping_relists_the_circuits()
        {
            for (int i = 0; i < 6; i++) lac.bGrNum[i] = true;
            lac.AddGroupToolStripMenuItem_Click();
            lac.MappingVM.EvaluateCircuitsFilterInfo(); // as the cabinet list does on GroupsReset
            var vm = OpenEq(3);
            Assert.AreEqual("Cabinet(s): 1, 2, 3, 4, 5, 6", vm.BoxNumbersText);
            Boost(vm);

            for (int i = 0; i < 6; i++) Assert.AreEqual(12, lac.Flts[i, 1].gain);
            // Every cabinet 12 dB up at 1 kHz: the probe is too.
            Assert.AreEqual(before + 12, lac._levFR[0, 16], 0.01);

            lac.eqgraph.Show();
            lac.eqgraph.Close(); // closed other than by OK: Cancel
            Assert.AreEqual(0, lac.Flts[5, 1].gain);
            Assert.AreEqual(before, lac._levFR[0, 16], 0.01);

            // Taking the group apart: the open window lists the circuits anew.
            lac._nGr = 0;
            lac.RemoveGroupToolStripMenuItem_Click();
            lac.MappingVM.EvaluateCircuitsFilterInfo();
            Assert.AreEqual("Cabinet(s): 1", vm.BoxNumbersText);
        }
    }
}
