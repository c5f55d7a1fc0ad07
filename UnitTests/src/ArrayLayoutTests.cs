using System.Linq;
using ELRITRA;
using LACModel;
using LACUtilities;
using NUnit.Framework;
using System.Windows.Forms;

namespace UnitTests
{
    /// <summary>
    /// The array layout of the Mapping panel on a started engine (system VTX_25_II: S28, V25-II,
    /// V20): the box types the cabinets are offered, the cabinet list after an open, the splays
    /// the cabinets show (typed, calculated, when a ground stack grows), Set All.
    /// </summary>
    [TestFixture]
    public class ArrayLayoutTests
    {
        private LAC lac;

        [SetUp]
        public void Init()
        {
            lac = UnitTests.InitLac();
            lac.CheckNumCabsChg(4);
        }

        [Test]
        public void A_new_cabinet_is_offered_the_system_boxes_and_takes_one()
        {
            lac.MappingVM.MappingPanel.PanelRoom.Visible = false; // the Config panel is shown
            lac.ArrayVM.Speakers[3].BoxType.Value = "V20";
            Assert.IsTrue(lac._bRedraw); // redraws come back on after the change
            lac.MappingVM.MappingPanel.PanelRoom.Visible = true;
            lac.NumBoxes = 2; // as a shorter project read from a file leaves boxes 2 and 3
            lac.CheckNumCabsChg(4); // they join again as the box above them, not as they were
            Assert.AreEqual(BoxTypes.VTX_V25_II, lac.ArrayMdl.Speakers[3].Type);
            Assert.AreEqual("0", lac.ArrayVM.CabinetList[3].BoxAngle);
            CollectionAssert.AreEqual(new[] { "V25-II", "V20" }, lac.ArrayVM.Speakers[3].BoxType.Options);

            lac.MappingVM.ChangeSystemType(SystemTypes.VTX_A12);
            Assert.AreEqual("VTX_A12", lac.MappingVM.SpeakerTypes.Value);
            CollectionAssert.AreEqual(new[] { "B28", "A12", "A12W" }, lac.ArrayVM.Speakers[0].BoxType.Options);
            for (int i = 0; i < 4; i++)
            {
                Assert.AreEqual(BoxTypes.VTX_A12, lac.ArrayMdl.Speakers[i].Type);
                Assert.AreEqual("A12", lac.ArrayVM.Speakers[i].BoxType.Value);
            }
        }

        [Test]
        public void An_opened_project_lists_a_cabinet_per_box()
        {
            lac.CheckNumCabsChg(6);
            lac.SA2A_Scroll(2, new ScrollEventArgs(ScrollEventType.SmallIncrement, 0)); // a splay of 9
            string path = UnitTests.TestFile("UnitTest.CabinetList.lac3");
            lac.WriteProject(path);
            lac.SA2A_Scroll(2, new ScrollEventArgs(ScrollEventType.SmallIncrement, 0));
            lac.CheckNumCabsChg(2);
            lac.MarkDirty(false);

            Assert.IsTrue(lac.OpenProject(path, true));
            CollectionAssert.AreEqual(Enumerable.Range(0, 6), lac.ArrayVM.CabinetList.Select(c => c.Index));
            Assert.AreEqual("V25-II", lac.ArrayVM.CabinetList[5].BoxName);
            Assert.AreEqual("9", lac.ArrayVM.CabinetList[2].BoxAngle);
        }

        [Test]
        public void A_typed_splay_tilts_the_box()
        {
            // The second cabinet, the first with a box above it; as BoxAngle_PreviewLostKeyboardFocus hands it on.
            lac.ArrayVM.Speakers[1].BoxAngleString.Text = "4";
            Assert.IsTrue(lac.SA2A_Leave(1));
            Assert.AreEqual(4f, lac.ArrayMdl.Speakers[1].AngDeg);
            Assert.AreEqual(lac.ArrayMdl.Speakers[0].InclinationAngle + 4, lac.ArrayMdl.Speakers[1].InclinationAngle, 1e-4);
        }

        [Test]
        public void A_ground_stack_grows_below_its_bottom_box_at_the_splay_shown()
        {
            lac.CheckNumCabsChg(3); // the fresh project's boxes, 10 degrees apart
            LAC.SelectedArrayTypeChanged(lac, ClusterType.GroundStack);
            lac.CheckNumCabsChg(4);
            Assert.AreEqual("0", lac.ArrayVM.CabinetList[2].BoxAngle);
            Assert.AreEqual(lac.ArrayMdl.Speakers[3].InclinationAngle, lac.ArrayMdl.Speakers[2].InclinationAngle, 1e-4);
        }

        [Test]
        public void Calculated_angles_below_the_sub_lay_out_the_splays_the_cabinets_show()
        {
            lac.CalcAnglesOrDelays(); // CalcAngleBtn_Click
            for (int i = 1; i < 4; i++)
                Assert.AreEqual(lac.ArrayVM.CabinetList[i].BoxAngle.NumberWithoutUnits(),
                    lac.ArrayMdl.Speakers[i].InclinationAngle - lac.ArrayMdl.Speakers[i - 1].InclinationAngle, 1e-3);
        }

        [Test]
        public void Set_all_gives_every_cabinet_the_top_cabinet_type()
        {
            lac.ArrayVM.Speakers[2].BoxType.Value = "V20"; // the boxes below follow
            Assert.AreEqual(BoxTypes.VTX_V20, lac.ArrayMdl.Speakers[3].Type);

            BoxTypes top = lac.ArrayMdl.Speakers[0].Type;
            string name = lac.ArrayVM.Speakers[0].BoxType.Value;
            lac.SetAllA_Click();
            for (int i = 0; i < 4; i++)
            {
                Assert.AreEqual(top, lac.ArrayMdl.Speakers[i].Type);
                Assert.AreEqual(name, lac.ArrayVM.Speakers[i].BoxType.Value);
            }
        }
    }
}
