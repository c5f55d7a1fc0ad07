/*
 * Type converters for the property grid. FilterTypeConverter maps a FilterType to and from the
 * label in FilterMath's filter specs, indexed by the enum's integer value, and builds the specs on
 * first use. HProColorArrayConverter turns a Color array into a semicolon-separated list and back,
 * passing each colour through one shared ColorConverter. Values that neither converter handles
 * fall through to the base converter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using LACUtilities;

namespace EQGraphControl
{
	/// <summary>
	/// Shows a filter type in the property grid by its label from the filter specs, and reads a
	/// label (or an enum name) back.
	/// </summary>
	public class FilterTypeConverter : EnumConverter
	{
		public FilterTypeConverter() : base(typeof(FilterType))
		{
		}

		public FilterTypeConverter(Type type) : base(type)
		{
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is FilterType)
			{
				if (FilterMath._filterSpecs == null)
				{
					FilterMath.InitFilterSpecs();
				}
				// The spec at the enum's integer value supplies the label, e.g. the member with
				// value 3 shows the label of spec 3.
				return FilterMath._filterSpecs[(int)(FilterType)value]._label;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				if (FilterMath._filterSpecs == null)
				{
					FilterMath.InitFilterSpecs();
				}
				// A label's position in the specs is taken as the enum value, and null slots are
				// skipped. A missing label, or an index with no enum member, falls back to the
				// base converter, which parses enum names.
				int index = Array.FindIndex(FilterMath._filterSpecs, s => s != null && s._label == text);
				if (index >= 0 && Enum.IsDefined(typeof(FilterType), index))
				{
					return (FilterType)index;
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
	}

	/// <summary>
	/// Shows a colour array as its colours separated by semicolons and reads such a list back.
	/// </summary>
	public class HProColorArrayConverter : ArrayConverter
	{
		private static readonly ColorConverter s_color = new ColorConverter();

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			Color[] colors = value as Color[];
			if (destinationType == typeof(string) && colors != null)
			{
				return string.Join("; ", colors.Select(c => s_color.ConvertToString(context, culture, c)));
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				// Zero-length pieces, such as the one after a trailing semicolon, are dropped, and
				// each piece is trimmed before parsing, so "Red; Blue;" gives two colours.
				return text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(t => (Color)s_color.ConvertFromString(context, culture, t.Trim()))
					.ToArray();
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
