/*
 * Wraps a Windows Forms text box, with an optional scroll bar and label, as a bindable view model.
 * Value is the box text with Units after a space. Setting it strips the units, ignores input that
 * is numerically equal within 1E-05, writes the box and runs the Leave callback. Spinning forwards
 * a small scroll step to the Scroll callback, or else adds or subtracts one from the parsed text.
 * The static Validate overloads copy the text of a WPF text box losing focus into a target and
 * hold focus there if the callback rejects it.
 */
using System;
using System.Windows.Forms;
using LACUtilities;

namespace LAC3.Utilities
{
	public class RealTextBoxVM : global::LACUtilities.BaseVM
	{
		private TextBox _tb;
		private VScrollBar _vsb;
		private Label _label;
		private string _units;
		private Func<TextBox, bool> _leave;
		private Action<object, ScrollEventArgs> _scroll;

		public string Units
		{
			get => _units;
			set
			{
				if (string.Equals(_units, value, StringComparison.Ordinal))
				{
					return;
				}

				_units = value;
				// Value and ValueAsReal depend on Units, so their bindings must re-read too.
				OnPropertyChanged("Value");
				OnPropertyChanged("ValueAsReal");
				OnPropertyChanged("Units");
			}
		}

		public string Value
		{
			get
			{
				// Example: text "12.5" with Units "mm" reads "12.5 mm".
				if (Units.Length > 0)
				{
					return string.Join(" ", _tb.Text, Units);
				}

				return _tb.Text;
			}
			set
			{
				if (string.Equals(Value, value, StringComparison.Ordinal))
				{
					return;
				}

				string input = value;
				string numberText = value.NumberStringWithoutUnits();
				// Units are stripped only when present in the input; numberText is used for the
				// numeric comparison either way.
				if (Units.Length > 0 && input.Contains(Units))
				{
					input = numberText;
				}
				if (!(_tb.Text != input))
				{
					return;
				}
				double current = 0.0;
				double parsed = 0.0;
				// Example: box "2.000001", new value "2": they differ by 1E-06, under 1E-05, so
				// nothing is written, called or notified.
				if (double.TryParse(_tb.Text.NumberStringWithoutUnits(), out current) && double.TryParse(numberText, out parsed) && Math.Abs(parsed - current) < 1E-05)
				{
					return;
				}
				_tb.Text = input;
				// The callback's result is ignored; the text stays written even if rejected.
				DoLeave();
				OnPropertyChanged("Value");
				OnPropertyChanged("ValueAsReal");
			}
		}

		public double ValueAsReal
		{
			get
			{
				return Value.NumberWithoutUnits();
			}
			set
			{
				// Goes through Value, so its 1E-05 tolerance can still skip a change that this
				// exact comparison let through.
				if (ValueAsReal != value)
				{
					Value = value.ToString();
					OnPropertyChanged("ValueAsReal");
				}
			}
		}

		public string Label
		{
			get
			{
				if (_label == null)
				{
					return string.Empty;
				}

				return _label.Text;
			}
			set
			{
				if (_label != null)
				{
					_label.Text = value;
					OnPropertyChanged("Label");
				}
			}
		}

		public TextBox TextBox => _tb;

		public Func<TextBox, bool> Leave
		{
			set
			{
				if (!object.Equals(_leave, value))
				{
					_leave = value;
					OnPropertyChanged("Leave");
				}
			}
		}

		public Action<object, ScrollEventArgs> Scroll
		{
			set
			{
				if (!object.Equals(_scroll, value))
				{
					_scroll = value;
					OnPropertyChanged("Scroll");
				}
			}
		}

		public RealTextBoxVM(TextBox tb, VScrollBar vsb = null, Label label = null)
		{
			_tb = tb;
			_vsb = vsb;
			_label = label;
			// Fires for assigned text too, so the Value setter's own notifications follow a second
			// pair raised from here.
			_tb.TextChanged += delegate
			{
				OnPropertyChanged("Value");
				OnPropertyChanged("ValueAsReal");
			};
			if (label != null)
			{
				_label.TextChanged += delegate
				{
					OnPropertyChanged("Label");
				};
			}
			Units = string.Empty;
		}

		public void DoSpin(LACUtilities.SpinDirection spinDirection)
		{
			if (_vsb != null && _scroll != null)
			{
				// SpinUp sends SmallDecrement, as moving up on a vertical scroll bar lowers its
				// value.
				ScrollEventType type = ((spinDirection == LACUtilities.SpinDirection.SpinUp) ? ScrollEventType.SmallDecrement : ScrollEventType.SmallIncrement);
				_scroll(_vsb, new ScrollEventArgs(type, 0));
			}
		}

		public void Spin(object sender, SpinEventArgs e)
		{
			if (_vsb != null && _scroll != null)
			{
				ScrollEventType type = ((e.Direction == LACUtilities.SpinDirection.SpinUp) ? ScrollEventType.SmallDecrement : ScrollEventType.SmallIncrement);
				_scroll(sender, new ScrollEventArgs(type, 0));
			}
			else
			{
				double current;
				if (!double.TryParse(_tb.Text, out current))
				{
					return;
				}
				// Example: "4.5" spun down becomes "3.5"; text that does not parse, including text
				// with units, is left alone.
				double newValue = current + (double)((e.Direction == LACUtilities.SpinDirection.SpinUp) ? 1 : (-1));
				_tb.Text = newValue.ToString();
				DoLeave();
			}
		}

		private bool DoLeave()
		{
			if (_leave != null)
			{
				return _leave(_tb);
			}
			// With no callback every change counts as accepted.
			return true;
		}

		public bool AttemptChange(string newValue)
		{
			if (Units.Length > 0 && newValue.Contains(Units))
			{
				newValue = newValue.NumberStringWithoutUnits();
			}
			if (_tb.Text == newValue)
			{
				return true;
			}
			_tb.Text = newValue;
			return DoLeave();
		}

		public bool Validate(System.Windows.Input.KeyboardFocusChangedEventArgs e)
		{
			return Validate(e, _tb, _leave, Units);
		}

		public static bool Validate(System.Windows.Input.KeyboardFocusChangedEventArgs e, TextBox _tb, Func<TextBox, bool> _leave, string units = "")
		{
			if (_leave == null)
			{
				return true;
			}
			// Only a WPF text box losing focus is checked; any other old focus passes.
			System.Windows.Controls.TextBox textBox = e.OldFocus as System.Windows.Controls.TextBox;
			if (textBox == null)
			{
				return true;
			}
			string strInput = textBox.Text;
			if (units.Length > 0 && strInput.Contains(units))
			{
				strInput = strInput.NumberStringWithoutUnits();
			}
			_tb.Text = strInput;
			if (_leave(_tb))
			{
				return true;
			}
			// On rejection the old box regains focus with its text selected, and the focus event
			// is marked handled.
			textBox.Focus();
			textBox.SelectAll();
			e.Handled = true;
			return false;
		}

		public static bool Validate(System.Windows.Input.KeyboardFocusChangedEventArgs e, LACUtilities.FloatVM src, int boxNum, Func<int, bool> _leave, string units = "")
		{
			if (_leave == null)
			{
				return true;
			}
			System.Windows.Controls.TextBox textBox = e.OldFocus as System.Windows.Controls.TextBox;
			if (textBox == null)
			{
				return true;
			}
			string strInput = textBox.Text;
			if (units.Length > 0 && strInput.Contains(units))
			{
				strInput = strInput.NumberStringWithoutUnits();
			}
			// As above, but the text goes into the FloatVM and the callback gets the box number.
			src.Text = strInput;
			if (_leave(boxNum))
			{
				return true;
			}
			textBox.Focus();
			textBox.SelectAll();
			e.Handled = true;
			return false;
		}

		public static bool ValidateString(System.Windows.Input.KeyboardFocusChangedEventArgs e, Func<string, bool> _leave, string units = "")
		{
			if (_leave == null)
			{
				return true;
			}
			System.Windows.Controls.TextBox textBox = e.OldFocus as System.Windows.Controls.TextBox;
			if (textBox == null)
			{
				return true;
			}

			string strInput = textBox.Text;
			if (units.Length > 0 && strInput.Contains(units))
			{
				strInput = strInput.NumberStringWithoutUnits();
			}
			if (_leave(strInput))
			{
				return true;
			}
			textBox.Focus();
			textBox.SelectAll();
			e.Handled = true;
			return false;
		}
	}
}
