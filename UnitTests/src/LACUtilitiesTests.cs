/*
 * Tests the field view models from LACUtilities against two small test types: a units object with
 * a settable imperial flag, and a model whose one float raises PropertyChanged. Before each test
 * the shared number culture is switched to en-US and afterwards the previous one is put back, so
 * decimal points parse and print alike on any machine. FloatVM is checked for unit conversion, a
 * refusing Leave hook and non-numeric text, ScrollableInteger for clamping, and ItemSelectionVM
 * for how often it raises IndexChanged.
 */
using System.ComponentModel;
using System.Globalization;
using LACUtilities;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// The text and value rules of the engine's field view models (LACUtilities), which every
    /// numeric box and drop-down of the panels goes through.
    /// </summary>
    [TestFixture]
    public class LACUtilitiesTests
    {
        /// <summary>
        /// Implements IUnits only so that DistanceConverter can be switched between metric and
        /// imperial.
        /// </summary>
        private class Units : IUnits
        {
            public bool IsImperial { get; set; }
        }

        /// <summary>
        /// Raises PropertyChanged on every set of Length, even when the value is unchanged.
        /// </summary>
        private class Model : INotifyPropertyChanged
        {
            private float _length;
            public float Length
            {
                get { return _length; }
                set { _length = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Length))); }
            }
            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// Local.CultureNumberProvider is static, so its value from before each test is kept here;
        /// without the restore in TearDown, later tests would run under en-US.
        /// </summary>
        private CultureInfo _culture;

        [SetUp]
        public void Init()
        {
            _culture = Local.CultureNumberProvider;
            Local.CultureNumberProvider = new CultureInfo("en-US");
        }

        [TearDown]
        public void Restore()
        {
            Local.CultureNumberProvider = _culture;
        }

        [Test]
        public void FloatVM_UserTextInFeetIsStoredInMetres()
        {
            var model = new Model { Length = 1f };
            var length = new FloatVM(new ValueType<Model, float>(model, x => x.Length), new DistanceConverter(new Units { IsImperial = true }));

            // Typed with its units; the number is read in feet and the model keeps metres.
            length.UserText = "32.81'";

            Assert.AreEqual(10f, model.Length, 1e-4);
            // The text is rebuilt from the stored metres rather than echoing the input, so about
            // 10 m comes back rounded to whole feet as 33'.
            Assert.AreEqual("33'", length.UserText);
        }

        [Test]
        public void FloatVM_RejectedLeaveKeepsModelAndRefreshesText()
        {
            var model = new Model { Length = 2.26f };
            var length = new FloatVM(new ValueType<Model, float>(model, x => x.Length)) { Units = " m" };
            // One decimal place: 2.26 is shown as "2.3 m".
            length.ConstructPrec1Text();
            string passed = null;
            // The hook receives the raw text, units included, and returning false refuses the
            // edit.
            length.Leave = (field, text) => { passed = text; return false; };
            var raised = 0;
            length.PropertyChanged += (o, e) => { if (e.PropertyName == "UserText") raised++; };

            length.UserText = "-5 m";

            Assert.AreEqual("-5 m", passed);
            Assert.AreEqual(2.26f, model.Length);
            Assert.AreEqual("2.3 m", length.UserText);
            // A refused edit refreshes the box from the model with exactly one UserText
            // notification.
            Assert.AreEqual(1, raised);
        }

        [Test]
        public void FloatVM_TextThatIsNoNumberIsRejected()
        {
            var model = new Model { Length = 2f };
            var length = new FloatVM(new ValueType<Model, float>(model, x => x.Length));

            Assert.IsFalse(length.Validate("abc"));
            Assert.AreEqual(2f, model.Length);
        }

        [Test]
        public void ScrollableInteger_ValueStaysWithinBounds()
        {
            var bar = new ScrollableInteger { Maximum = 45, Minimum = 1 };

            bar.Value = 60;
            Assert.AreEqual(45, bar.Value);

            // Lowering Maximum below the current Value pulls Value down with it: 45 becomes 20.
            bar.Maximum = 20;
            Assert.AreEqual(20, bar.Value);

            bar.Value = -3;
            Assert.AreEqual(1, bar.Value);
        }

        [Test]
        public void ItemSelectionVM_SelectionChangeRaisesIndexChangedOnce()
        {
            var list = new ItemSelectionVM();
            list.SetOptionsAndIndex("20", "31", "40");
            var changes = 0;
            list.IndexChanged += (o, e) => changes++;

            list.Value = "40";
            Assert.AreEqual(2, list.Index);
            Assert.AreEqual(1, changes);

            // New options that still offer the selected text keep it selected.
            list.SetOptions("40", "50");
            // "40" is still offered, so the selection follows it from index 2 to index 0, and that
            // move counts as one more change.
            Assert.AreEqual(0, list.Index);
            Assert.AreEqual("40", list.Value);
            Assert.AreEqual(2, changes);

            // Unchanged options and index are no change at all.
            Assert.IsFalse(list.SetOptionsAndIndexIfDifferent(0, 0, "40", "50"));
            Assert.AreEqual(2, changes);
        }
    }
}
