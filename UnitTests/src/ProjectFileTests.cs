/*
 * Checks that project files read back only when whole. A helper builds a FileIO over new, empty
 * models, saves it to a temp file and opens it again. Copies one byte short, or with an altered
 * first byte, must then be refused. A full engine project is saved, replaced by a new one and
 * reopened; its boxes, pins, venue plane, frame and rig points must match, and the project must
 * not be marked changed. A text file or a missing path must leave the current array as it was, and
 * the shipped sample must load all twelve cabinets.
 */
using System.IO;
using System.Linq;
using LACModel;
using LACUtilities;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>The project file refuses what it cannot read back whole.</summary>
    [TestFixture]
    public class ProjectFileTests
    {
        /// <summary>
        /// Each model the FileIO reads or writes is set to a new instance. Every save or open
        /// therefore works on its own models. The filter table has MaxBoxes rows of 8.
        /// </summary>
        private static LACModel.FileIO NewFileIO() => new LACModel.FileIO(ClusterType.Flown)
        {
            ProjMdl = new ProjectModel(), VenueMdl = new VenueModel(), ArrayMdl = new ArrayModel(ClusterType.Flown),
            MappingMdl = new MappingModel(), OptionsMdl = new OptionsModel(), FltsArray = new filter[ArrayModel.MaxBoxes, 8]
        };

        private static bool Open(string path)
        {
            var fileIO = NewFileIO();
            // The stream from OpenFileForRead goes straight into OpenProject, and only that call's
            // success is returned. Each open reads into a new FileIO of its own.
            return fileIO.OpenProject(fileIO.OpenFileForRead(path), path);
        }

        [Test]
        public void A_file_of_another_version_or_cut_short_is_refused()
        {
            // One temp path serves all three checks, and each run overwrites it.
            string path = Path.Combine(Path.GetTempPath(), "ProjectFileTests.lac3");
            var saved = NewFileIO();
            using (var fs = saved.OpenFileForWrite(path))
                Assert.IsTrue(saved.SaveProject(fs, false));
            // The good file's bytes are kept so that both damaged copies are made from them.
            byte[] bytes = File.ReadAllBytes(path);
            Assert.IsTrue(Open(path));

            // An N-byte file is rewritten as its first N-1 bytes.
            File.WriteAllBytes(path, bytes.Take(bytes.Length - 1).ToArray());
            Assert.IsFalse(Open(path));

            // Take built a new array, so this one still holds the whole file; the copy written
            // next is full length and differs only in its first byte.
            bytes[0]++; // the version number comes first
            File.WriteAllBytes(path, bytes);
            Assert.IsFalse(Open(path));
        }

        [Test]
        public void A_saved_project_opens_as_it_was()
        {
            var lac = UnitTests.InitLac();
            lac.CheckNumCabsChg(6);
            for (int i = 0; i < 6; i++)
            {
                // Boxes 0 and 1 are S25 and boxes 2 to 5 are V20.
                lac.SetBoxType(i, i < 2 ? BoxTypes.VTX_S25 : BoxTypes.VTX_V20, false);
                lac.ArrayMdl.Speakers[i].AngPin = i == 0 ? 0 : 3;
                // The top box takes pin 0 and is paired with its own type. Every other box takes
                // pin 3 and is paired with the type of the box above it.
                lac.SetAngle(i, lac.ArrayMdl.Speakers[i].Type, lac.ArrayMdl.Speakers[i == 0 ? 0 : i - 1].Type, true);
            }
            lac.ArrayMdl.VerDistTop = 9f;
            lac.BoxesInit();
            lac.VenueMdl.VenuePlanes[0].P2F.Set(30f, 2f);
            lac.ConfigVM.Init(SystemTypes.V20_SA_EU); // hung from the V20 frame by hole 3
            lac.ConfigVM.SetRigPoints(3, 9);
            string rear = lac.ConfigVM.RearAttachPoint.Value; // "0" where the bottom frame takes the rear load
            // Read before saving, so the expected bottom distance after the load is 9 plus this
            // value.
            float lastY = lac.ArrayMdl.LastSpkY;
            string path = UnitTests.TestFile("UnitTest.SavedProject.lac3");
            lac.WriteProject(path);

            // The dirty flag is cleared before and after NewProject, so FileChange checked at the
            // end reflects the load itself.
            lac.MarkDirty(false);
            lac.NewProject();
            lac.MarkDirty(false);
            Assert.IsTrue(lac.OpenProject(path, true));
            Assert.AreEqual(6, lac.ArrayMdl.NumBoxes);
            Assert.AreEqual(BoxTypes.VTX_S25, lac.ArrayMdl.Speakers[1].Type);
            Assert.AreEqual(BoxTypes.VTX_V20, lac.ArrayMdl.Speakers[5].Type);
            Assert.AreEqual(3, lac.ArrayMdl.Speakers[5].AngPin);
            Assert.AreEqual(9f, lac.ArrayMdl.VerDistTop, 1e-3);
            Assert.AreEqual(9f + lastY, lac.ArrayMdl.VerDistBot, 1e-3);
            Assert.AreEqual(30f, lac.VenueMdl.VenuePlanes[0].P2F.X, 1e-3);
            Assert.AreEqual(FrameCtrlType.V20Frame, lac.ConfigVM.ArrayFrameTop.ModelValue);
            Assert.AreEqual("3", lac.ConfigVM.FrontAttachPoint.Value);
            Assert.AreEqual(rear, lac.ConfigVM.RearAttachPoint.Value);
            Assert.AreEqual(3, lac.ConfigMdl.FrontRigPoint);
            Assert.IsFalse(lac.FileChange);
        }

        [Test]
        public void A_file_that_is_no_project_or_missing_is_not_opened()
        {
            var lac = UnitTests.InitLac();
            lac.CheckNumCabsChg(6);
            lac.MarkDirty(false);
            string path = UnitTests.TestFile("UnitTest.NotAProject.lac3");
            File.WriteAllText(path, "not a project");

            // Neither failed open may change the six-box array set up above.
            Assert.IsFalse(lac.OpenProject(path, true));
            Assert.AreEqual(6, lac.ArrayMdl.NumBoxes);
            Assert.IsFalse(lac.OpenProject(UnitTests.TestFile("UnitTest.NoSuchFile.lac3"), true));
            Assert.AreEqual(6, lac.ArrayMdl.NumBoxes);
        }

        [Test]
        public void The_S25_sample_shows_the_type_of_every_cabinet()
        {
            var lac = UnitTests.InitLac();
            // The sample holds four S25 over eight V20, giving twelve cabinets. A BoxIndex of -1
            // would mark a cabinet whose type was not found.
            Assert.IsTrue(lac.OpenProject(UnitTests.TestFile("S25 w V20 Susp.lac3"), true));
            Assert.AreEqual(12, lac.ArrayVM.CabinetList.Count);
            Assert.IsTrue(lac.ArrayVM.CabinetList.All(c => c.BoxIndex != -1));
            Assert.AreEqual("S25", lac.ArrayVM.CabinetList[0].BoxName);
        }
    }
}
