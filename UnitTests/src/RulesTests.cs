/*
 * Each test gets a new engine. Message boxes are redirected so that a refusal is seen by its
 * caption, and no dialog opens.
 */
using ELRITRA;
using LACModel;
using LACUtilities;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// Inputs the engine refuses: each is reported in a message box and leaves the project as it
    /// was.
    /// </summary>
    [TestFixture]
    public class RulesTests
    {
        private LAC lac;
        private string shown;

        [SetUp]
        public void Init()
        {
            lac = UnitTests.InitLac();
            shown = null;
            // The replacement records the caption and answers OK, standing in for the user's
            // click.
            BaseMessageBox.AlternateShowMethod = (text, caption, b, i, d) => { shown = caption; return System.Windows.Forms.DialogResult.OK; };
        }

        [Test]
        public void Rules_AFlownArrayTakesOneTo24Cabinets()
        {
            lac.CheckNumCabsChg(6);
            Assert.IsNull(shown);

            // 25 is one over the top of the range, so the count must stay at 6.
            lac.CheckNumCabsChg(25);
            Assert.AreEqual("WRONG NUMBER OF BOXES!", shown);
            Assert.AreEqual(6, lac.ArrayMdl.NumBoxes);
        }

        [Test]
        public void Rules_AContainerTakesOneTo12Subs()
        {
            int before = lac.MappingGSoEMdl.NumSubsPerContainer;
            // Nsubs_Leave returns false when it refuses the count.
            Assert.IsFalse(lac.Nsubs_Leave(13));
            Assert.AreEqual("WRONG NUMBER OF SUBS!", shown);
            Assert.AreEqual(before, lac.MappingGSoEMdl.NumSubsPerContainer);
        }
    }
}
