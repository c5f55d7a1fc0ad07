using LAC3.MessageBox;
using LACUtilities;
using NUnit.Framework;
using System;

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
    public class MessageTests
    {
        [Test(Author = "Legacy Code")]
        public void MessageBox_Create()
        {
            // Has no assertions: it passes as long as construction and both setters do not throw.
            MessageBoxData data = new MessageBoxData();
            // The handler only echoes changed values to the test output, so a missing or misnamed
            // PropertyChanged notification will not fail the test.
            data.PropertyChanged += (o, e) => {
                if (e.PropertyName == nameof(data.Title))
                    Console.WriteLine($"Title: {data.Title}");
                if (e.PropertyName == nameof(data.Message))
                    Console.WriteLine($"Message: {data.Message}");
            };
            // Title is set before Message, so the output shows the two notifications in that
            // order.
            data.Title = "Lorem ipsum dolor sit amet";
            data.Message = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua. Ut enim ad minim veniam, quis nostrud exercitation ullamco laboris nisi ut aliquip ex ea commodo consequat. Duis aute irure dolor in reprehenderit in voluptate velit esse cillum dolore eu fugiat nulla pariatur. Excepteur sint occaecat cupidatat non proident, sunt in culpa qui officia deserunt mollit anim id est laborum.";
        }

    }
}
