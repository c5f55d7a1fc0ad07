using ELRITRA;
using LAC3;
using LACModel;
using NUnit.Framework;
using System.IO;
using System.Windows.Forms;

// - Do not, EVER, call things like AssertLac, for the same reason you woudl not like AssertMainVM..Use Assert.That(), from nUnit, whose intent is more clear.
// - Tests are supposed to run headless. Instanciate the Lac without calling LAC_Random()

/*
 * In short, tests:
 * - do not show UI
 * - deal with the model, but NOT require having a valid view
 * - Are written in C# (much more code, but more control wrt methods, and easier to access to *all* data)
 * Those are often more expensive to write, have a smaller coverage, yet are #QuiteNeeded sometimes
 * 
 * These tests won't be able to find bugs that may all be in the UI.
 */

namespace UnitTests
{
    public static class UnitTests
    {
        #region Setup

        // Should NEVER be null.
        public static LAC InitLac()
        {
            // Any message box the engine raises is answered at once instead of waiting for a click.
            LACUtilities.BaseMessageBox.AlternateShowMethod = (text, caption, b, i, d) => AnswerYes(text, caption, b, i, d);
            // UnitTestInvocation runs actions at once on the calling thread, so work LAC would
            // dispatch finishes before the next assertion.
            LAC lac = new LAC("LAC", true, new UnitTestInvocation());
            lac.LACinit();
            lac.LAC_Load(false);
            // A fresh LAC must start clean; tests that later check FileChange rely on this
            // baseline.
            Assert.AreEqual(false, lac.FileChange); // After initialisation!!
            return lac;
        }

        /// <summary>A started engine holding a flown array of n boxes of one type, each splayed by splay pins from the one above.</summary>
        public static LAC InitLac(int n, BoxTypes type, int splay)
        {
            LAC lac = InitLac();
            lac.CheckNumCabsChg(n);
            for (int i = 0; i < n; i++)
            {
                lac.SetBoxType(i, type, false);
                lac.ArrayMdl.Speakers[i].AngPin = splay;
                lac.SetAngle(i, type, type, true);
            }
            lac.BoxesInit();
            return lac;
        }

        // Should NEVER be null, contains the lac
        public static MainVM InitMainVM(LAC lac)
        {
            MainVM MainVM = new MainVM(lac, typeof(MainWindow).Assembly.GetName().Version);
            // Setting Flying first means SetStackType(Body) is an actual change, so its handling
            // runs.
            lac.ArrayMdl.ClusterType = ClusterType.Flying;
            MainVM.SetStackType(ClusterType.Body); // BODY because this is the most common default
            // SetStackType marks the project dirty; clearing it restores the clean baseline
            // asserted below.
            lac.MarkDirty(false);
            Assert.AreEqual(false, lac.FileChange); // After SetStackType
            return MainVM;
        }

        public static string TestFile(string fname)
        {
            // Test data files are read from a Data folder beside the test assembly, not from the
            // working directory.
            return Path.Combine(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data"), fname);
        }

        public class UnitTestInvocation : LAC.IInvocationHandler
        {
            public void Invoke(System.Action action)
            {
                // Runs the action synchronously; exceptions propagate straight to the test.
                action();
            }
        }

        #endregion

        #region User Dialogs mocks

        // Used for FuncDialogYesNo
        // When asked a question at startup, do nothing
        // When testing a raring (delete a plane), say Yes
        public static DialogResult AnswerYes(string Label, string Title = "", MessageBoxButtons? buttons = null, MessageBoxIcon? icon = null, MessageBoxDefaultButton? defaultButton = null)
        {
            // Always answers Yes, whatever label, buttons or icon are given.
            return DialogResult.Yes;
        }

        // Used when deleting a shape, to be able to keep it
        public static DialogResult AnswerNo(string Label, string Title = "", MessageBoxButtons? buttons = null, MessageBoxIcon? icon = null, MessageBoxDefaultButton? defaultButton = null)
        {
            // Always answers No, so a delete being confirmed can be refused.
            return DialogResult.No;
        }

        #endregion
    }
}
