using System.IO;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>The hamburger menu's engine calls (HamMenu.xaml.cs handlers).</summary>
    [TestFixture]
    public class MenuTests
    {
        [Test]
        public void Save_WritesTheOpenedProjectToItsFile()
        {
            string path = UnitTests.TestFile("UnitTest.MenuSave.lac3");
            File.Copy(UnitTests.TestFile("S25 w V20 Susp.lac3"), path, true);
            var lac = UnitTests.InitLac();
            Assert.IsTrue(lac.OpenProject(path, true));
            string saved = null;
            lac.LacSaveFile += (o, e) => saved = e.PropertyName; // LAC3 puts it on the recent list
            lac.ArrayMdl.VerDistTop = 7.5f;
            lac.MarkDirty(true);

            lac.SaveToolStripButton_Click(); // Save_Click

            Assert.AreEqual(path, saved);
            Assert.IsFalse(lac.FileChange);
            var reopened = UnitTests.InitLac();
            Assert.IsTrue(reopened.OpenProject(path, true));
            Assert.AreEqual(7.5f, reopened.ArrayMdl.VerDistTop, 1e-3);
        }
    }
}
