/*
 * These tests check how the venue's planes behave on a newly started engine. Each test drives
 * lac.VenueVM, or a project file, venue text, the venue menu or a typed field, and then checks
 * that the plane rows in PlaneList match the planes in VenueMdl. The tests cover adding and
 * deleting planes, exporting, importing, copying and pasting venue geometry, hiding planes,
 * removing a probe's plane, checking typed corner text, and switching units under two cultures.
 * InitLac also sets the message-box answer back to Yes, so a handler that one test installs does
 * not reach the next test.
 */
using ELRITRA;
using LACModel;
using LACUtilities;
using NUnit.Framework;
using System;
using System.Globalization;

namespace UnitTests
{
    [TestFixture]
    public class VenueTests
    {
        /// <summary>
        /// SetUp replaces this engine before every test, so each test starts from the default
        /// project.
        /// </summary>
        private LAC lac;

        [SetUp]
        public void Init()
        {
            lac = UnitTests.InitLac();
        }

        #region Updating Venue Planes

        [Test(Author = "Legacy Code")]
        public void Venue_UpdatingVenuePlaneList()
        {
            lac.MarkDirty(false);
            lac.OpenProject(UnitTests.TestFile("Staples Center V20.lac3"), true);
            // More than one row shows that the list was rebuilt from the file's planes, and the
            // row count must equal the model's plane count.
            Assert.Greater(lac.VenueVM.PlaneList.Count, 1);
            Assert.AreEqual(lac.VenueVM.PlaneList.Count, lac.VenueMdl.NumPlanes);
        }

        [Test]
        public void Venue_AddAndDeletePlane()
        {
            int n = lac.VenueMdl.NumPlanes;
            // The old last plane is kept so that its rear corner can be compared with the front
            // corner of the new plane.
            var last = lac.VenueMdl.VenuePlanes[n - 1];
            lac.VenueVM.AddPlane();
            // The new plane goes after the last one, starts at its rear corner and is selected.
            Assert.AreEqual(n + 1, lac.VenueMdl.NumPlanes);
            Assert.AreEqual(n + 1, lac.VenueVM.PlaneList.Count);
            // SelectedPlaneIndex counts from zero, so n selects the plane that was just added.
            Assert.AreEqual(n, lac.VenueVM.SelectedPlaneIndex);
            Assert.AreEqual(last.P2F.Get(), lac.VenueMdl.VenuePlanes[n].P1F.Get());

            // The new plane's rear corner identifies it after the deletion moves it from index n
            // to index n - 1.
            var added = lac.VenueMdl.VenuePlanes[n].P2F.Get();
            lac.VenueVM.DeletePlane(n - 1);
            // The later plane moves up into the deleted one's place.
            Assert.AreEqual(n, lac.VenueMdl.NumPlanes);
            Assert.AreEqual(n, lac.VenueVM.PlaneList.Count);
            Assert.AreEqual(added, lac.VenueMdl.VenuePlanes[n - 1].P2F.Get());
        }

        [Test]
        public void Venue_PlaneLimits()
        {
            // This fills the venue to MaxPlanes, so the AddPlane call after the loop, made at the
            // limit, must leave the count unchanged.
            while (lac.VenueMdl.NumPlanes < VenueModel.MaxPlanes)
                lac.VenueVM.AddPlane();
            lac.VenueVM.AddPlane();
            Assert.AreEqual(VenueModel.MaxPlanes, lac.VenueVM.PlaneList.Count);

            // Planes are deleted from the front until one is left, so the extra DeletePlane call
            // must not empty the list.
            while (lac.VenueMdl.NumPlanes > 1)
                lac.VenueVM.DeletePlane(0);
            // The last plane stays.
            lac.VenueVM.DeletePlane(0);
            Assert.AreEqual(1, lac.VenueVM.PlaneList.Count);
        }

        [Test, Apartment(System.Threading.ApartmentState.STA)]
        public void Venue_ExportImportCopyPaste_KeepOneRowPerPlane()
        {
            // Three planes: a floor, a standing balcony and a virtual plane, each in its own colour.
            float[][] corners = { new[] { 3f, 0f, 30f, 1.5f }, new[] { 30f, 4f, 40f, 6.5f }, new[] { 12f, 8f, 25f, 9.25f } };
            while (lac.VenueMdl.NumPlanes < 3)
                lac.VenueVM.AddPlane();
            for (int i = 0; i < 3; i++)
            {
                var plane = lac.VenueMdl.VenuePlanes[i];
                plane.P1F.Set(corners[i][0], corners[i][1]);
                plane.P2F.Set(corners[i][2], corners[i][3]);
                // The literal is larger than int.MaxValue, so it wraps when cast with unchecked.
                // Adding i gives each plane its own colour.
                plane.ColorArgb = unchecked((int)0xFF102030) + i;
            }
            lac.VenueMdl.VenuePlanes[1].IsStandingHt = true;
            lac.VenueMdl.VenuePlanes[2].PlaneType = PlaneTypeEnum.Virtual;
            // This text is the reference that the import and the paste must reproduce exactly.
            string exported = lac.GCF2Clipboard();
            string file = UnitTests.TestFile("ThreePlanes.gcf");
            new VenueFile(lac).ExportVenueToFile(file);

            void AssertThreePlanes()
            {
                // One row per plane, in order, and a copy writes the three planes as exported.
                Assert.AreEqual(3, lac.VenueVM.PlaneList.Count);
                for (int i = 0; i < 3; i++)
                {
                    Assert.AreEqual(i + 1, lac.VenueVM.PlaneList[i].Number);
                    Assert.AreEqual(corners[i][3], lac.VenueMdl.VenuePlanes[i].P2F.Y);
                }
                Assert.AreEqual(exported, lac.GCF2Clipboard());
            }

            // Deleting from the end leaves one plane, so a count of three after the import shows
            // that the import replaced the planes instead of adding to the one left.
            lac.VenueVM.DeletePlane(2);
            lac.VenueVM.DeletePlane(1);
            new VenueFile(lac).ImportVenueFromFile(file);
            AssertThreePlanes();

            // Copy and Paste Venue Geometry, from the menu of the venue drawing.
            var menu = lac.VenueVM.panelRoomV.ContextMenuStrip;
            // Item 1 copies the geometry. The first plane is deleted before item 2 pastes, so only
            // the paste can bring all three planes back.
            menu.Items[1].PerformClick();
            lac.VenueVM.DeletePlane(0);
            menu.Items[2].PerformClick();
            AssertThreePlanes();
        }

        [Test]
        public void Venue_PlanesMovedOrGone_TheirRowsAndProbesFollow()
        {
            // A snapshot of the one-plane venue, which is pasted at the end to remove every later
            // plane.
            string one = lac.GCF2Clipboard();
            lac.VenueVM.AddPlane();
            lac.VenueVM.AddPlane();
            lac.VenueVM.PlaneList[1].IsHidden = true;
            var first = lac.VenueVM.PlaneList[0];
            bool shown = false;
            // The handler is attached to the first row object itself, so shown becomes true only
            // if that same row is updated to hidden and is not replaced by a new row.
            first.PropertyChanged += (o, e) => shown |= e.PropertyName == "IsHidden" && first.IsHidden;

            // The hidden plane moves up into the first row, which shows it hidden.
            lac.VenueVM.DeletePlane(0);
            Assert.IsTrue(shown);

            // A probe on the second plane, then one plane pasted: the probe's plane is gone.
            var probe = lac.VenueMdl.FreqProbes[0];
            probe.enabled = probe.activated = true;
            // Plane 1 does not exist once the one-plane text is pasted, so the probe must be
            // switched off.
            probe.plane = 1;
            lac.GCFfromClipbord(one);
            Assert.IsFalse(probe.enabled);
        }

        [Test]
        public void Venue_CornerText_IsCheckedBeforeItIsStored()
        {
            var plane = lac.VenueMdl.VenuePlanes[0];
            plane.P1F.Set(3f, 0f);
            plane.P2F.Set(30.04f, 1.5f);
            int messages = 0;
            // Rejected text is counted instead of being shown, and OK answers each message at
            // once.
            BaseMessageBox.AlternateShowMethod = (t, c, b, i, d) => { messages++; return System.Windows.Forms.DialogResult.OK; };
            // What a corner field (Venue.xaml.cs ProcessDistTextBox) hands on: its text and its
            // plane and field, here the first plane's rear X.
            bool Leave(string text)
            {
                // The using block disposes the TextBox once Dist_Leave returns its verdict.
                using (var box = new System.Windows.Forms.TextBox { Text = text, Tag = new[] { 0, 2 } })
                    return lac.Dist_Leave(box);
            }

            // No number, or one beyond ±1500, is answered by the message and leaves the plane.
            Assert.IsFalse(Leave("abc"));
            Assert.IsFalse(Leave("99999 m"));
            // Both rejected texts produced a message each, and neither one changed the stored rear
            // X.
            Assert.AreEqual(2, messages);
            Assert.AreEqual(30.04f, plane.P2F.X);

            // The text the field shows ("30 m"), handed back as the focus passes through, keeps
            // the digits it rounds away.
            Assert.IsTrue(Leave(lac.VenueVM.PlaneList[0].RearX));
            Assert.AreEqual(30.04f, plane.P2F.X);

            Assert.IsTrue(Leave("45.72 m"));
            Assert.AreEqual(45.72f, plane.P2F.X, 1e-4f);
            // Accepted text raises no message, so the count stays at 2.
            Assert.AreEqual(2, messages);
        }

        #endregion // Updating Venue Planes

        [Test]
        public void A_distance_typed_for_a_vertex_on_the_range_finder_leaves_it_there()
        {
            lac.VenueMdl.IsDisplayCoordinates = false; // distance and angle, as a project may store it
            // The front corner is placed exactly on the range-finder point, and typing into FrontX
            // must leave it there.
            lac.VenueMdl.VenuePlanes[0].P1F.Set(lac.VenueMdl.RangeFinderPt.Get());
            lac.VenueVM.PlaneList[0].FrontX = "5";
            Assert.AreEqual(lac.VenueMdl.RangeFinderPt.Get(), lac.VenueMdl.VenuePlanes[0].P1F.Get());
        }

        #region Unit changes

        [Test(Author = "Legacy Code")]
        public void Venue_UnitChanges()
        {
            var oldCulture = CultureInfo.CurrentCulture;

            lac.MarkDirty(false);
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR"); // French culture uses "," instead of "."
            lac.OpenProject(UnitTests.TestFile("S25 w V20 Susp.lac3"), true);
            // This switches the display to feet. TestUnitCommon then checks that the stored metre
            // values did not change.
            lac.UnitsChange(true);
            Assert.AreEqual(true, lac.UnitsFeet);
            TestUnitCommon();
            TestUnitImperial();
            lac.UnitsChange(false);
            Assert.AreEqual(false, lac.UnitsFeet);
            TestUnitCommon();
            TestUnitMetric();

            // Part2 : US culture
            lac.MarkDirty(false);
            // The second half starts from a new project and a cleared FileChange flag before it
            // reopens the same file.
            lac.NewProject();
            lac.MarkDirty(false);
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            lac.OpenProject(UnitTests.TestFile("S25 w V20 Susp.lac3"), true);
            lac.UnitsChange(true);
            Assert.AreEqual(true, lac.UnitsFeet);
            TestUnitCommon();
            TestUnitImperial();
            lac.UnitsChange(false);
            Assert.AreEqual(false, lac.UnitsFeet);
            TestUnitCommon();
            TestUnitMetric();
            CultureInfo.CurrentCulture = oldCulture;
        }

        private void TestUnitCommon()
        {
            Assert.AreEqual(1, lac.VenueMdl.NumPlanes);
            // The stored corners are 30, 10, 90 and 15 feet converted to metres at 0.3048 each:
            // 9.144, 3.048, 27.432 and 4.572.
            Assert.AreEqual(9.14, (double)lac.VenueMdl.VenuePlanes[0].P1F.X, 0.01);
            Assert.AreEqual(3.048, (double)lac.VenueMdl.VenuePlanes[0].P1F.Y, 0.01);
            Assert.AreEqual(27.43, (double)lac.VenueMdl.VenuePlanes[0].P2F.X, 0.01);
            Assert.AreEqual(4.57, (double)lac.VenueMdl.VenuePlanes[0].P2F.Y, 0.01);
        }

        private void TestUnitMetric()
        {
            // The metric text is checked only under en-US, because under fr-FR the decimal
            // separator is a comma.
            if (CultureInfo.CurrentCulture.Name == "en-US")
            {
                // The values are rounded to one decimal place: 9.144 becomes 9.1, 3.048 becomes 3
                // with the zero dropped, 27.432 becomes 27.4 and 4.572 becomes 4.6.
                Assert.AreEqual("9.1 m", lac.VenueVM.PlaneList[0].FrontX);
                Assert.AreEqual("3 m", lac.VenueVM.PlaneList[0].FrontY);
                Assert.AreEqual("27.4 m", lac.VenueVM.PlaneList[0].RearX);
                Assert.AreEqual("4.6 m", lac.VenueVM.PlaneList[0].RearY);
            }
        }

        private void TestUnitImperial()
        {
            // Whole feet have no decimal separator, so the same strings hold under both cultures.
            Assert.AreEqual("30'", lac.VenueVM.PlaneList[0].FrontX);
            Assert.AreEqual("10'", lac.VenueVM.PlaneList[0].FrontY);
            Assert.AreEqual("90'", lac.VenueVM.PlaneList[0].RearX);
            Assert.AreEqual("15'", lac.VenueVM.PlaneList[0].RearY);
        }
        #endregion //Unit changes

    }

}
