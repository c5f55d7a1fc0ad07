using System;
using System.Drawing;
using System.Windows.Forms;

namespace LACUtilities
{
    /// <summary>
    /// Direction of a spin button or of a scroll step. The names of one direction (the spin box
    /// raises Increase, the handlers test Up or SpinUp) are one value.
    /// </summary>
    public enum SpinDirection
    {
        Up = 0,
        SpinUp = Up,
        Increase = Up,
        Down = 1,
        Decrease = Down,
        Plus15 = 2,
        BigIncrease = Plus15,
        Minus15 = 3,
        BigDecrease = Minus15
    }

    /// <summary>A text field with units, as passed to Leave handlers.</summary>
    public interface IText
    {
        string Units { get; }
    }

    /// <summary>A field that takes scroll-bar steps.</summary>
    public interface IScroll
    {
        Action<object, ScrollEventArgs> Scroll { get; }
    }

    /// <summary>A field that can check the text a user typed before it is accepted.</summary>
    public interface IValidateString
    {
        bool Validate(string text);
    }

    /// <summary>
    /// Turns a spin into the scroll event a vertical scroll bar would send: up-type directions
    /// are SmallDecrement (the bar's up arrow), down-type ones SmallIncrement, and the big or 15
    /// steps are the Large variants.
    /// </summary>
    public static class ScrollHelper
    {
        public static void DoScroll(IScroll scroll, object sender, SpinDirection direction)
        {
            if (scroll?.Scroll == null)
                return;
            ScrollEventType type;
            switch (direction)
            {
                case SpinDirection.Up:
                    type = ScrollEventType.SmallDecrement;
                    break;
                case SpinDirection.Plus15:
                    type = ScrollEventType.LargeDecrement;
                    break;
                case SpinDirection.Minus15:
                    type = ScrollEventType.LargeIncrement;
                    break;
                default:
                    type = ScrollEventType.SmallIncrement;
                    break;
            }
            scroll.Scroll(sender, new ScrollEventArgs(type, 0));
        }
    }

    /// <summary>
    /// A float model value shown as text. Value is in the user's units (the converter turns it
    /// into model units and back); the base ValueVM&lt;float&gt;.Value stays in model units.
    /// Text is what the field shows, units included, and is built by ConstructText. UserText is
    /// the field as the user edits it: a new entry goes to Leave, or, without a Leave handler,
    /// is parsed (units stripped) and stored.
    /// </summary>
    public class FloatVM : ValueVM<float>, IText, IValidateString
    {
        public UnitConverter converter;

        private string _text = string.Empty;
        private string _units;
        private string _format = "0";
        private bool _enabled = true;
        private Color _color;

        public FloatVM(IBaseInterface<float> model) : this(model, null) { }

        public FloatVM(IBaseInterface<float> model, UnitConverter converter) : base(model)
        {
            this.converter = converter;
        }

        /// <summary>
        /// Called with the field and the typed text; returns false to reject the entry.
        /// </summary>
        public Func<IText, string, bool> Leave { get; set; }

        public new float Value
        {
            get { return converter == null ? base.Value : converter.ToUserUnits(base.Value); }
            set { base.Value = converter == null ? value : converter.FromUserUnits(value); }
        }

        /// <summary>The units appended to the text; without one set, the converter's label.</summary>
        public string Units
        {
            get { return _units ?? converter?.UnitsLabel ?? string.Empty; }
            set
            {
                if (_units == value) return;
                _units = value;
                OnPropertyChanged();
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                if (string.Equals(_text, value, StringComparison.Ordinal)) return;
                _text = value ?? string.Empty;
                OnPropertyChanged("Text");
                OnPropertyChanged("UserText");
            }
        }

        /// <summary>Shows text in place of the number (for example "Invalid CoG").</summary>
        public void SetText(string text)
        {
            Text = text;
        }

        public string UserText
        {
            get { return Text; }
            set
            {
                if (!Validate(value))
                {
                    // Rejected: the field shows the stored text again.
                    OnPropertyChanged("UserText");
                }
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; OnPropertyChanged(); }
        }

        public Color Color
        {
            get { return _color; }
            set { if (_color == value) return; _color = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Accepts or rejects typed text: Leave decides when set. Otherwise the number (units
        /// stripped) is stored and the text rebuilt; text that is not a number is rejected.
        /// </summary>
        public bool Validate(string text)
        {
            if (Leave != null)
                return Leave(this, text);
            float v;
            try
            {
                v = Local.parseUIFloat((text ?? string.Empty).NumberStringWithoutUnits());
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                return false;
            }
            Value = v;
            ConstructText(_format);
            return true;
        }

        /// <summary>Text rounded to a whole number, plus the units: 71.6 with "°" gives "72°".</summary>
        public void ConstructText()
        {
            ConstructText("0");
        }

        /// <summary>
        /// Text in the given .NET number format (null for the general format) in the UI culture,
        /// plus the units. The format is kept for texts rebuilt after a typed entry.
        /// </summary>
        public void ConstructText(string format)
        {
            _format = format;
            Text = Value.ToString(format, Local.CultureNumberProvider) + Units;
        }

        /// <summary>
        /// Text with at most one decimal, plus the units: 1.26 with " m" gives "1.3 m", 2 gives
        /// "2 m".
        /// </summary>
        public void ConstructPrec1Text()
        {
            ConstructText("0.#");
        }
    }

    /// <summary>A FloatVM that also takes scroll steps (spin buttons or a scroll bar).</summary>
    public class ScrollableFloatVM : FloatVM, IScroll
    {
        public ScrollableFloatVM(IBaseInterface<float> model) : base(model) { }

        public ScrollableFloatVM(IBaseInterface<float> model, UnitConverter converter) : base(model, converter) { }

        public Action<object, ScrollEventArgs> Scroll { get; set; }

        public void Spin(object sender, SpinDirection direction)
        {
            ScrollHelper.DoScroll(this, sender, direction);
        }
    }

    /// <summary>
    /// An integer scroll bar: Value always stays between Minimum and Maximum (a value set
    /// outside is clamped, and moving a bound moves the value with it).
    /// </summary>
    public class ScrollableInteger : BaseVM, IScroll
    {
        private int _value;
        private int _minimum;
        private int _maximum = 100;
        private int _largeChange = 10;
        private bool _enabled = true;

        public int Value
        {
            get { return _value; }
            set
            {
                int v = MathHelper.Clamp(_minimum, value, _maximum);
                if (_value == v) return;
                _value = v;
                OnPropertyChanged("Value");
                OnPropertyChanged("ValueString");
            }
        }

        public string ValueString => Value.ToString(Local.CultureNumberProvider);

        public int Minimum
        {
            get { return _minimum; }
            set
            {
                if (_minimum == value) return;
                _minimum = value;
                if (_maximum < value) Maximum = value;
                OnPropertyChanged();
                Value = _value;
            }
        }

        public int Maximum
        {
            get { return _maximum; }
            set
            {
                if (_maximum == value) return;
                _maximum = value;
                if (_minimum > value) Minimum = value;
                OnPropertyChanged();
                Value = _value;
            }
        }

        public int LargeChange
        {
            get { return _largeChange; }
            set { if (_largeChange == value) return; _largeChange = value; OnPropertyChanged(); }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; OnPropertyChanged(); }
        }

        public Action<object, ScrollEventArgs> Scroll { get; set; }
    }
}
