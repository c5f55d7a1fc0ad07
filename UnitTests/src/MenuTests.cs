using System.Collections.Generic;
using System.IO;
using LACUtilities;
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

            lac.saveFileDialog2.FilterIndex = 2; // an earlier Save As exported the venue as GCF
            lac.ArrayMdl.VerDistTop = 8.5f;
            lac.MarkDirty(true);
            lac.SaveToolStripButton_Click(); // Save_Click still writes the project
            Assert.IsTrue(reopened.OpenProject(path, false));
            Assert.AreEqual(8.5f, reopened.ArrayMdl.VerDistTop, 1e-3);
        }

        [Test]
        public void Closing_keeps_the_project_open_when_its_save_fails()
        {
            var lac = UnitTests.InitLac();
            lac.FileName = UnitTests.TestFile(Path.Combine("NoSuchFolder", "UnitTest.Close.lac3"));
            lac.MarkDirty(true);
            var handle = lac.Handle; // the engine's form is created, as MainWindow's host has it

            lac.Close(); // MainWindow_Closing; the save prompt is answered Yes

            Assert.IsFalse(lac.IsDisposed);
            Assert.IsTrue(lac.FileChange);
            lac.FileName = UnitTests.TestFile("UnitTest.Close.lac3");
            lac.Close(); // saved, so the engine closes
            Assert.IsTrue(lac.IsDisposed);
        }

        [Test]
        public void A_failed_open_says_why_and_Save_still_writes()
        {
            var lac = UnitTests.InitLac();
            var shown = new List<string>();
            BaseMessageBox.AlternateShowMethod = (t, c, b, i, d) => { shown.Add(t); return System.Windows.Forms.DialogResult.OK; };
            string junk = UnitTests.TestFile("UnitTest.MenuJunk.lac3");
            File.WriteAllText(junk, "not a project");

            Assert.IsFalse(lac.OpenProject(junk)); // the project is now an empty one named after it
            Assert.IsFalse(lac.OpenProject(UnitTests.TestFile("UnitTest.NoSuchFile.lac3"))); // a stale recent entry
            Assert.AreEqual(2, shown.Count);
            StringAssert.Contains("UnitTest.NoSuchFile.lac3", shown[1]);
            lac.ArrayMdl.VerDistTop = 7.5f;
            lac.MarkDirty(true);
            lac.SaveToolStripButton_Click(); // Save_Click

            var reopened = UnitTests.InitLac();
            Assert.IsTrue(reopened.OpenProject(junk, true));
            Assert.AreEqual(7.5f, reopened.ArrayMdl.VerDistTop, 1e-3);
        }

        [Test]
        public void Save_and_SaveAs_show_the_saved_name_unmarked()
        {
            var lac = UnitTests.InitLac();
            string title = null;
            lac.SetDirty += (o, e) => title = lac.Text; // MainVM raises ProjectTitle, which shows lac.Text
            lac.WriteProject(UnitTests.TestFile("UnitTest.MenuTitle.lac3"));
            lac.MarkDirty(true);

            lac.SaveToolStripButton_Click(); // Save_Click
            Assert.AreEqual("LAC II - UnitTest.MenuTitle.lac3", title);

            lac.MarkDirty(true);
            lac.WriteProject(UnitTests.TestFile("UnitTest.MenuTitleAs.lac3")); // Save As, past its dialog
            Assert.AreEqual("LAC II - UnitTest.MenuTitleAs.lac3", title);
        }
    }
}
