using LACModel;
using LACUtilities;
using NUnit.Framework;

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
    [TestFixture]
    public class SpeakerTests
    {
        [Test(Author = "Legacy Code")]
        public void Speaker_Create()
        {
            // Only checks that the constructor runs without throwing; there is no assertion, so
            // any exception from SpeakerModel construction is the failure signal.
            SpeakerModel model = new SpeakerModel();
        }

    }
}
