using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LACUtilities;

namespace EQGraphControl
{
	/// <summary>
	/// The edit row of one EQ filter: enable button, filter type, gain, frequency, Q and slope.
	/// Every change is applied to the row's curve and reported to the SubscribeChanged handlers.
	/// </summary>
	public class EqRowVM : BaseVM
	{
		public const float MaxGain = 15;
		public const float MinFreq = 20;
		public const float MaxFreq = 20000;

		private class Band
		{
			public float Gain, Freq = 1000, Q = 4, Slope = 4;
		}

		private readonly Band _band = new Band();
		private readonly string[] _typeNames;
		private readonly LACUtilities.FilterType[] _curveTypes;
		private Action<EqRowVM> _changed;
		private bool _batch;

		/// <summary>
		/// typeNames and curveTypes give, per option of FilterType, the type written to the filter
		/// record and the filter the curve draws.
		/// </summary>
		public EqRowVM(int index, ParametricEQCurve curve, string[] options, string[] typeNames, LACUtilities.FilterType[] curveTypes)
		{
			Index = index;
			Curve = curve;
			_typeNames = typeNames;
			_curveTypes = curveTypes;

			BtnEnable = new ButtonVM(() => BtnEnable.Checked = !BtnEnable.Checked);
			BtnEnable.PropertyChanged += (o, e) => { if (e.PropertyName == "Checked") Apply(); };

			FilterType = new ItemSelectionVM();
			FilterType.SetOptionsAndIndex(options);
			FilterType.IndexChanged += (o, e) => Apply();

			Gain = NewField(b => b.Gain, "dB", "0.0", v => SetGain(v), (v, up, big) => v + (up ? 1 : -1) * GainStep * (big ? 6 : 1));
			Freq = NewField(b => b.Freq, "kHz", "0,.000", v => SetFreq(v), (v, up, big) => v * (float)Math.Pow(2, (up ? 1 : -1) / (big ? 1.0 : 12.0)));
			Q = NewField(b => b.Q, "", "0.0", v => SetQ(v), (v, up, big) => v + (up ? 1 : -1) * (big ? 1 : 0.1f));
			Slope = NewField(b => b.Slope, "dB/oct", "0.0", v => Slope.Value = v, (v, up, big) => v + (up ? 1 : -1) * (big ? 1 : 0.1f));
			Apply();
		}

		public int Index { get; private set; }
		public ParametricEQCurve Curve { get; private set; }

		public ButtonVM BtnEnable { get; private set; }
		public ItemSelectionVM FilterType { get; private set; }
		public ScrollableFloatVM Gain { get; private set; }
		public ScrollableFloatVM Freq { get; private set; }
		public ScrollableFloatVM Q { get; private set; }
		public ScrollableFloatVM Slope { get; private set; }

		/// <summary>
		/// The table that ties this filter's frequency and slope to its gain, or null.
		/// </summary>
		public GainRefinement Refinement { get; set; }

		private float GainStep
		{
			get { return Refinement != null ? (float)(Refinement.Gains[1] - Refinement.Gains[0]) : 0.5f; }
		}

		public void SubscribeChanged(Action<EqRowVM> handler)
		{
			_changed += handler;
		}

		public void TriggerDisable()
		{
			BtnEnable.Checked = false;
		}

		/// <summary>
		/// The gain held to ±MaxGain; with a refinement table, the nearest table step, which also
		/// sets the frequency and slope of that step.
		/// </summary>
		public void SetGain(float value)
		{
			if (Refinement == null)
			{
				Gain.Value = Math.Max(-MaxGain, Math.Min(MaxGain, value));
				return;
			}
			Refinement.SetGain(value);
			Batch(() =>
			{
				Gain.Value = (float)Refinement.Gain;
				Freq.Value = Refinement.Freq;
				Slope.Value = (float)Refinement.Slope;
			});
		}

		/// <summary>
		/// The frequency in whole hertz, as the filter record keeps it.
		/// </summary>
		public void SetFreq(float value)
		{
			Freq.Value = (float)Math.Round(Math.Max(MinFreq, Math.Min(MaxFreq, value)));
		}

		public void SetQ(float value)
		{
			Q.Value = (float)Math.Max(FilterMath.MinQ, Math.Min(FilterMath.MaxQ, value));
		}

		/// <summary>
		/// The row as a filter record.
		/// </summary>
		public filter Filter
		{
			get
			{
				var f = new filter();
				f.enable = BtnEnable.Checked;
				f.gain = Gain.Value;
				f.freq = (int)Math.Round(Freq.Value);
				f.q = Q.Value;
				f.slope = Slope.Value;
				f.type = _typeNames[Math.Max(0, FilterType.Index)];
				return f;
			}
		}

		/// <summary>
		/// Shows a filter record; a type this row does not offer selects its first option.
		/// </summary>
		public void Load(filter f)
		{
			Batch(() =>
			{
				FilterType.Index = Math.Max(0, Array.IndexOf(_typeNames, f.type));
				Freq.Value = f.freq;
				Gain.Value = f.gain;
				Q.Value = f.q;
				Slope.Value = f.slope;
				BtnEnable.Checked = f.enable;
			});
		}

		/// <summary>
		/// Takes over what a drag on the graph changed; returns whether anything did.
		/// </summary>
		public bool ReadCurve()
		{
			if (Curve.Active == BtnEnable.Checked && Curve.GainDB == Gain.Value && Curve.CenterFreq == Freq.Value
				&& Curve.Q == Q.Value && Curve.Slope == Slope.Value)
			{
				return false;
			}
			Batch(() =>
			{
				BtnEnable.Checked = Curve.Active;
				SetFreq((float)Curve.CenterFreq);
				Q.Value = (float)Curve.Q;
				Slope.Value = (float)Curve.Slope;
				SetGain((float)Curve.GainDB);
			});
			return true;
		}

		// Runs several changes as one: the curve is updated and the change reported once.
		private void Batch(Action changes)
		{
			bool outer = !_batch;
			_batch = true;
			try
			{
				changes();
			}
			finally
			{
				if (outer)
				{
					_batch = false;
					Apply();
				}
			}
		}

		private void Apply()
		{
			if (_batch || Slope == null)
			{
				return;
			}
			Gain.ConstructText("0.0");
			Freq.ConstructText("0,.000");
			Q.ConstructText("0.0");
			Slope.ConstructText("0.0");

			Curve.BeginInit();
			Curve.Filter = _curveTypes[Math.Max(0, FilterType.Index)];
			Curve.CenterFreq = Freq.Value;
			Curve.Q = Q.Value;
			Curve.Slope = Slope.Value;
			Curve.EndInit();
			Curve.GainDB = Gain.Value;
			Curve.Active = BtnEnable.Checked;

			if (_changed != null)
			{
				_changed(this);
			}
		}

		// A field over one band value: typed text goes through set, spins step the value.
		private ScrollableFloatVM NewField(System.Linq.Expressions.Expression<Func<Band, float>> value, string units, string format,
			Action<float> set, Func<float, bool, bool, float> step)
		{
			var vm = new ScrollableFloatVM(new ValueType<Band, float>(_band, value)) { Units = units };
			vm.ValueChanged += (o, e) => Apply();
			vm.Leave = (t, text) =>
			{
				float v;
				try
				{
					v = Local.parseUIFloat(Regex.Replace(text ?? "", @"[^0-9.,+\-]+$", ""));
				}
				catch (FormatException)
				{
					return false;
				}
				// Frequencies are typed in kHz, as shown.
				set(vm == Freq ? v * 1000 : v);
				return true;
			};
			vm.Scroll = (o, e) =>
			{
				bool up = e.Type == ScrollEventType.SmallDecrement || e.Type == ScrollEventType.LargeDecrement;
				bool big = e.Type == ScrollEventType.LargeDecrement || e.Type == ScrollEventType.LargeIncrement;
				set(step(vm.Value, up, big));
			};
			vm.ConstructText(format);
			return vm;
		}
	}
}
