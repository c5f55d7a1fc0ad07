using System;
using System.Linq;
using LACUtilities;

namespace EQGraphControl
{
	/// <summary>
	/// One second-order section in analog form, H(s) = (A·s² + B·ωc·s + C·ωc²) / (D·s² + E·ωc·s +
	/// F·ωc²), with ωc = OmegaC on the same scale as FilterMath.ComputeOmega.
	/// </summary>
	public class BiquadCoeff
	{
		public double A, B, C, D, E, F;
		public double OmegaC;

		public BiquadCoeff(double a, double b, double c, double d, double e, double f, double omegaC)
		{
			A = a; B = b; C = c; D = d; E = e; F = f;
			OmegaC = omegaC;
		}
	}

	/// <summary>
	/// Filter specs per filter type and the section coefficients of each shape (the analog
	/// prototypes of the RBJ audio EQ cookbook), plus the Q, slope and band-edge conversions.
	/// </summary>
	public static class FilterMath
	{
		/// <summary>
		/// The rate the SRX tables and FIR taps were made for; frequencies become ω = 2π·f / rate.
		/// </summary>
		public const double SampleRate = 48000;

		public const double MinQ = 0.1;
		public const double MaxQ = 35;

		public enum FilterShape
		{
			FLAT,
			PEAK,
			LOW_SHELF,
			HIGH_SHELF,
			LOW_SHELF_1,
			HIGH_SHELF_1,
			LOW_PASS,
			HIGH_PASS
		}

		public class FilterSpec
		{
			public FilterGenus _genus;
			public bool _useQSlope;
			public string _shortLabel;
			public string _label;
			public FilterShape _shape;

			public FilterSpec(FilterGenus genus, bool useQSlope, string shortLabel, string label, FilterShape shape)
			{
				_genus = genus;
				_useQSlope = useQSlope;
				_shortLabel = shortLabel;
				_label = label;
				_shape = shape;
			}
		}

		/// <summary>
		/// Indexed by the filter type's integer value.
		/// </summary>
		public static FilterSpec[] _filterSpecs;

		/// <summary>
		/// Builds the spec of every filter type from its name, so the table follows the enum
		/// whatever its order.
		/// </summary>
		public static void InitFilterSpecs()
		{
			var types = (FilterType[])Enum.GetValues(typeof(FilterType));
			var specs = new FilterSpec[types.Max(t => (int)t) + 1];
			foreach (var t in types)
			{
				specs[(int)t] = SpecFor(t.ToString());
			}
			_filterSpecs = specs;
		}

		private static FilterSpec SpecFor(string name)
		{
			switch (name)
			{
				case "PEQ":
				case "PARAMETRIC_2":
				case "Peak":
				case "ParametricEQ":
					return new FilterSpec(FilterGenus.PARAMETRIC, true, "PEQ", "Parametric EQ", FilterShape.PEAK);
				case "LowShelf":
					return new FilterSpec(FilterGenus.SHELF, true, "LS", "Low Shelf", FilterShape.LOW_SHELF);
				case "HighShelf":
				case "HPSh2":
					return new FilterSpec(FilterGenus.SHELF, true, "HS", "High Shelf", FilterShape.HIGH_SHELF);
				case "LPSh1":
					return new FilterSpec(FilterGenus.SHELF, false, "LS6", "Low Shelf 6dB/oct", FilterShape.LOW_SHELF_1);
				case "HPSh1":
					return new FilterSpec(FilterGenus.SHELF, false, "HS6", "High Shelf 6dB/oct", FilterShape.HIGH_SHELF_1);
				case "LPBt12":
					return new FilterSpec(FilterGenus.VARIABLE_Q, false, "LP12", "Low Pass Butterworth 12dB/oct", FilterShape.LOW_PASS);
				case "HPBt12":
					return new FilterSpec(FilterGenus.VARIABLE_Q, false, "HP12", "High Pass Butterworth 12dB/oct", FilterShape.HIGH_PASS);
				default:
					return new FilterSpec(FilterGenus.PARAMETRIC, false, "-", name, FilterShape.FLAT);
			}
		}

		private static FilterSpec Spec(FilterType type)
		{
			if (_filterSpecs == null)
			{
				InitFilterSpecs();
			}
			return _filterSpecs[(int)type];
		}

		public static double ComputeOmega(double frequency)
		{
			return 2 * Math.PI * frequency / SampleRate;
		}

		/// <summary>
		/// The sections of a filter of this type. Shelves and peaks reach gainDB (a shelf at its far
		/// end, a peak at its centre) and shelves pass half of it at the corner; the 6dB/oct shelves
		/// are first order and take no Q; pass filters are Butterworth with Q = 1/√2.
		/// </summary>
		public static BiquadCoeff[] ComputeCoefficients(double gainDB, double centerFreq, double Q, FilterType type)
		{
			BiquadCoeff section = Section(Spec(type)._shape, gainDB, ComputeOmega(centerFreq), Q);
			return section == null ? new BiquadCoeff[0] : new[] { section };
		}

		private static BiquadCoeff Section(FilterShape shape, double gainDB, double wc, double Q)
		{
			double A = Math.Pow(10, gainDB / 40);
			double sqA = Math.Sqrt(A);
			const double butterworthQ = 0.70710678118654752;

			switch (shape)
			{
				case FilterShape.PEAK:
					return new BiquadCoeff(1, A / Q, 1, 1, 1 / (A * Q), 1, wc);
				case FilterShape.LOW_SHELF:
					return new BiquadCoeff(A, A * sqA / Q, A * A, A, sqA / Q, 1, wc);
				case FilterShape.HIGH_SHELF:
					return new BiquadCoeff(A * A, A * sqA / Q, A, 1, sqA / Q, A, wc);
				case FilterShape.LOW_SHELF_1:
					return new BiquadCoeff(0, A, A * A, 0, A, 1, wc);
				case FilterShape.HIGH_SHELF_1:
					return new BiquadCoeff(0, A * A, A, 0, 1, A, wc);
				case FilterShape.LOW_PASS:
					return new BiquadCoeff(0, 0, 1, 1, 1 / butterworthQ, 1, wc);
				case FilterShape.HIGH_PASS:
					return new BiquadCoeff(1, 0, 0, 1, 1 / butterworthQ, 1, wc);
				default:
					return null;
			}
		}

		/// <summary>
		/// The lower (left) or upper band edge of a band of this Q around fc: the edges lie
		/// geometrically about fc and are fc/Q apart.
		/// </summary>
		public static double QToHz(double Q, double centerFreq, bool left)
		{
			double half = 1 / (2 * Q);
			double root = Math.Sqrt(1 + half * half);
			return centerFreq * (left ? root - half : root + half);
		}

		/// <summary>
		/// The steepness in dB per octave, at its midpoint, of a shelf of this Q and gain. Below
		/// 0.1 dB the slope of a 0.1 dB shelf is used, so the conversion stays invertible.
		/// </summary>
		public static double QToSlope(double Q, double gainDB)
		{
			double g = Math.Max(Math.Abs(gainDB), 0.1);
			var c = Section(FilterShape.LOW_SHELF, g, 1, Q);
			const double h = 0.001;
			return Math.Abs(SectionDB(c, Math.Pow(2, h)) - SectionDB(c, Math.Pow(2, -h))) / (2 * h);
		}

		/// <summary>
		/// The Q of a shelf whose midpoint slope is the given dB per octave at this gain, found by
		/// bisection and held to MinQ..MaxQ.
		/// </summary>
		public static double SlopeToQ(double slope, double gainDB)
		{
			double lo = Math.Log(MinQ), hi = Math.Log(MaxQ);
			if (slope <= QToSlope(MinQ, gainDB)) return MinQ;
			if (slope >= QToSlope(MaxQ, gainDB)) return MaxQ;
			for (int i = 0; i < 60; i++)
			{
				double mid = (lo + hi) / 2;
				if (QToSlope(Math.Exp(mid), gainDB) < slope) lo = mid; else hi = mid;
			}
			return Math.Exp((lo + hi) / 2);
		}

		// dB of one section at ω = x·ωc.
		private static double SectionDB(BiquadCoeff c, double x)
		{
			double w = x * c.OmegaC;
			double re1 = c.C * c.OmegaC * c.OmegaC - c.A * w * w, im1 = c.B * c.OmegaC * w;
			double re2 = c.F * c.OmegaC * c.OmegaC - c.D * w * w, im2 = c.E * c.OmegaC * w;
			return 10 * Math.Log10((re1 * re1 + im1 * im1) / (re2 * re2 + im2 * im2));
		}
	}
}
