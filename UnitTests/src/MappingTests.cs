using System;
using System.Linq;
using System.Windows.Forms;
using ELRITRA;
using LACModel;
using NUnit.Framework;

namespace UnitTests
{
    [TestFixture]
    public class MappingTests
    {
        private LAC lac;

        [SetUp]
        public void Init()
        {
            lac = UnitTests.InitLac();
        }

        /// <summary>The map's level at a venue point (metres): the mesh cell the point falls in.</summary>
        private float MapLevel(float x, float y)
        {
            var vm = lac.MappingVM;
            float cf = lac.UnitsCF;
            int i = (int)Math.Round(((x - lac.ArrayMdl.HorDistTop) * cf - vm.Mesh[0, 0, 0]) / MappingVM.Step0X);
            int j = (int)Math.Round(((y - lac.ArrayMdl.VerDistTop) * cf - vm.Mesh[0, 0, 1]) / MappingVM.Step0Z);
            return vm.SPL[i, j];
        }

        /// <summary>
        /// Eight boxes 4 m over a floor from 2 to 40 m, mapping frequency 1 at band 6 (100 Hz) and
        /// frequency 3 at band 19 (2 kHz). The map is worked out only when asked, so no
        /// background calculation runs beside the test.
        /// </summary>
        private void SetUpArrayOverFloor()
        {
            lac.CheckNumCabsChg(8);
            lac.ArrayMdl.HorDistTop = 0f;
            lac.ArrayMdl.VerDistTop = 4f;
            lac.VenueMdl.NumPlanes = 1;
            lac.VenueMdl.VenuePlanes[0].P1F.Set(2f, 0f);
            lac.VenueMdl.VenuePlanes[0].P2F.Set(40f, 0f);
            lac.VenueVM.UpdatePlanes();
            lac.OptionsMdl.AutomaticallyCalculateSPLMapping = false;
            lac.MappingVM.Frequencies[0].Index = 6;
            lac.MappingVM.Frequencies[2].Index = 19;
        }

        [Test]
        public void Mapping_SPLFallsWithDistanceAlongAPlane()
        {
            SetUpArrayOverFloor();
            lac.MappingVM.FrequencyRadio[0].Value = true; // 100 Hz, where the array is wide

            lac.DLLInit(true);
            lac.MappingVM.ColMapCalc(_direct: true);

            var plane = lac.VenueVM.PlaneList[0];
            // Half a metre over the listening line: seats below it are shadowed by the plane.
            float near = MapLevel(plane.P1L.X + 3f, plane.P1L.Y + 0.5f);
            float far = MapLevel(plane.P2L.X - 3f, plane.P2L.Y + 0.5f);
            Assert.Greater(far, 0f);
            Assert.Greater(near, far + 6f);
        }

        [Test]
        public void Mapping_ChosenBandGivesItsOwnMapAndPolarPlot()
        {
            SetUpArrayOverFloor();
            var vm = lac.MappingVM;
            vm.FrequencyRadio[0].Value = true;
            lac.Calculate_Click();
            var lowMap = (float[,])vm.SPL.Clone();
            var lowPolar = (float[])lac.PPGraph.SPL.Clone();

            // The third frequency's check box: in the SPL map it is the one band shown.
            vm.FrequencyRadio[2].Value = true;
            lac.Calculate_Click();
            Assert.IsFalse(vm.FrequencyRadio[0].Value);
            Assert.AreEqual(19, lac.iFr0);
            Assert.AreEqual(19, lac.PPGraph.nFr);
            CollectionAssert.AreNotEqual(lowMap, vm.SPL);
            CollectionAssert.AreNotEqual(lowPolar, lac.PPGraph.SPL);
        }

        [Test]
        public void Mapping_ProbeMenuPlacesAndHidesTheClickedProbe()
        {
            SetUpArrayOverFloor();
            var room = lac.MappingVM.MappingPanel.PanelRoom;
            Assert.AreSame(lac.contMenuFR1, room.ContextMenuStrip);
            lac.MappingVM.PanelScale.CalcAutoSize();
            var plane = lac.VenueVM.PlaneList[0];
            var at = lac.MappingVM.PanelScale.ToPanel(plane.P1L.X + 10f, plane.P1L.Y);
            var click = new MouseEventArgs(MouseButtons.Right, 1, (int)at.X, (int)at.Y, 0);

            // No venue plane chosen yet (a fresh start): there is no plane to put a probe on.
            lac.ProbeMenu_MouseDown(room, click);
            lac.contMenuFR1.Items[0].PerformClick(); // Show Frequency Response
            Assert.IsFalse(lac.VenueMdl.FreqProbes[0].enabled);

            lac.VenueVM.SelectedPlaneIndex = 0;
            lac.ProbeMenu_MouseDown(room, click);
            lac.contMenuFR1.Items[0].PerformClick();
            Assert.IsTrue(lac.VenueMdl.FreqProbes[0].enabled);
            Assert.AreEqual(10f, lac.VenueMdl.FreqProbes[0].pos.X, 0.2f);

            lac.ProbeMenu_MouseDown(room, click);
            lac.contMenuFR1.Items[1].PerformClick(); // Hide Frequency Response
            Assert.IsFalse(lac.VenueMdl.FreqProbes[0].enabled);
        }

        /// <summary>Ground subs on end: four containers of two S28, covering 90 degrees.</summary>
        private void SetUpGroundSubs()
        {
            lac.ArrayVM.SetArrayType(ClusterType.GSoE, lac);
            for (int i = 0; i < 12; i++) lac.ArrayMdl.Speakers[i].Type = BoxTypes.VTX_S28;
            lac.Ncont_Leave(4);
            lac.Nsubs_Leave(2);
            lac.MappingGSoEVM.CoverageAngle.UserText = "90";
        }

        [Test]
        public void Mapping_GSoEContainersStandApartByTheirSpacingAndTheirDelaysFollow()
        {
            SetUpGroundSubs();
            lac.MappingGSoEVM.Spacing.UserText = "3";
            var s = lac.ArrayMdl.Speakers;
            float h = s[0].YTopOfBox - s[0].YBotOfBox;
            for (int c = 1; c < 4; c++)
            {
                // Centres 3 m apart along the line; the subs of a container side by side.
                Assert.AreEqual(3f, s[2 * c - 2].YTopOfBox - s[2 * c].YTopOfBox, 1e-4f);
                Assert.AreEqual(s[2 * c].YBotOfBox, s[2 * c + 1].YTopOfBox, 1e-4f);
            }
            Assert.AreEqual(9f + 2 * h, lac.MappingGSoEVM.SubwooferArrayLength.Value, 1e-4f);

            lac.CalcAnglesOrDelays();
            float outer = s[0].Del;
            Assert.AreEqual(outer, s[7].Del, 1e-3f);
            Assert.Greater(outer, s[3].Del);
            lac.MappingGSoEVM.Spacing.UserText = "4";
            lac.CalcAnglesOrDelays();
            Assert.Greater(s[0].Del, outer + 0.5f);
        }

        [Test]
        public void Mapping_GSoEProjectReopensWithItsLayoutDelaysAndFields()
        {
            // Lying subs, 3 m between the containers' sides, their delays worked out.
            SetUpGroundSubs();
            lac.MappingGSoEVM.Spacing.UserText = "3";
            lac.MappingVM.GSOrientation.Index = 1;
            lac.MappingVM.SpacingOptions.Index = 1;
            lac.CalcAnglesOrDelays();
            string Layout(LAC l) => string.Join(" ", Enumerable.Range(0, 8).Select(i => $"{l.ArrayMdl.Speakers[i].YTopOfBox:0.000}/{l.ArrayMdl.Speakers[i].Del:0.000}"));
            string saved = Layout(lac), length = lac.MappingGSoEVM.SubwooferArrayLength.Text;
            string file = UnitTests.TestFile("GroundSubs.lac3");
            lac.WriteProject(file);

            var reopened = UnitTests.InitLac();
            Assert.IsTrue(reopened.OpenProject(file, true));
            Assert.AreEqual(saved, Layout(reopened));
            var gsoe = reopened.MappingGSoEVM;
            Assert.AreEqual(new[] { 4, 2 }, new[] { gsoe.NumContainers.Value, gsoe.NumSubsPerContainer.Value });
            Assert.AreEqual(new[] { length, "3.000 m", "90°", "Horizontal", "Edge to Edge" },
                new[] { gsoe.SubwooferArrayLength.Text, gsoe.Spacing.Text, gsoe.CoverageAngle.Text, reopened.MappingVM.GSOrientation.Value, reopened.MappingVM.SpacingOptions.Value });
        }

        [Test]
        public void Mapping_AllContainersTakeTheFirstOnesBoxes()
        {
            SetUpGroundSubs();
            lac.ArrayMdl.Speakers[5].Type = BoxTypes.VTX_S28_C;
            lac.MappingVM.MakeAllContainerSameCommand.Execute(null);
            Assert.AreEqual(8, lac.ArrayMdl.NumBoxes);
            for (int i = 2; i < 8; i++)
                Assert.AreEqual(BoxTypes.VTX_S28, lac.ArrayMdl.Speakers[i].Type);
        }

        [Test]
        public void Mapping_CircuitModeGroupsBoxes()
        {
            lac.CheckNumCabsChg(8);
            for (int i = 0; i < 8; i++) lac.SetBoxType(i, LACModel.BoxTypes.VTX_V25_II, false);
            lac.MappingVM.EvaluateSpeakerSettings(true);
            // Two 8-ohm boxes make one 4-ohm circuit: eight boxes of one type give four circuits.
            foreach (var settings in lac.MappingVM.SpeakerSettings)
                settings.CircuitMode.ModelValue = LACModel.CircuitModeType.Single4Ohm;
            lac.MappingVM.EvaluateCircuting(true);
            Assert.AreEqual(4, lac.ColGroups.Count);
            Assert.AreEqual(4, lac.MappingVM.CircuitFilterInfo.Count);
        }

        [Test]
        public void Mapping_EscapeOnAGraphWithNoMapCalculationStopsNothing()
        {
            lac.MappingVM.MappingGraphType = MappingModel.GraphType.FrequencyRes;
            var onKeyDown = typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Assert.DoesNotThrow(() => onKeyDown.Invoke(lac, new object[] { new KeyEventArgs(Keys.Escape) })); // the form's KeyDown
        }
    }
}
