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
        private static LACModel.FileIO NewFileIO() => new LACModel.FileIO(ClusterType.Flown)
        {
            ProjMdl = new ProjectModel(), VenueMdl = new VenueModel(), ArrayMdl = new ArrayModel(ClusterType.Flown),
            MappingMdl = new MappingModel(), OptionsMdl = new OptionsModel(), FltsArray = new filter[ArrayModel.MaxBoxes, 8]
        };

        private static bool Open(string path)
        {
            var fileIO = NewFileIO();
            return fileIO.OpenProject(fileIO.OpenFileForRead(path), path);
        }

        [Test]
        public void A_file_of_another_version_or_cut_short_is_refused()
        {
            string path = Path.Combine(Path.GetTempPath(), "ProjectFileTests.lac3");
            var saved = NewFileIO();
            using (var fs = saved.OpenFileForWrite(path))
                Assert.IsTrue(saved.SaveProject(fs, false));
            byte[] bytes = File.ReadAllBytes(path);
            Assert.IsTrue(Open(path));

            File.WriteAllBytes(path, bytes.Take(bytes.Length - 1).ToArray());
            Assert.IsFalse(Open(path));

            bytes[0]++; // the version number comes first
            File.WriteAllBytes(path, bytes);
            Assert.IsFalse(Open(path));
        }
    }
}
