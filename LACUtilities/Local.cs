using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace LACUtilities
{
    /// <summary>
    /// Numbers as the user reads and types them: CultureNumberProvider gives the decimal and
    /// group separators (fr-FR shows 23.45 as "23,45"). Text that is not a number makes the
    /// parse methods throw (FormatException), and callers report it.
    /// </summary>
    public static class Local
    {
        private static CultureInfo _culture = CultureInfo.CurrentCulture;

        public static CultureInfo CultureNumberProvider
        {
            get { return _culture; }
            set { _culture = value ?? CultureInfo.CurrentCulture; }
        }

        public static float parseUIFloat(this string text)
        {
            return float.Parse(text.Trim(), NumberStyles.Float, CultureNumberProvider);
        }

        public static int parseUIInt(this string text)
        {
            return int.Parse(text.Trim(), NumberStyles.Integer, CultureNumberProvider);
        }

        /// <summary>Parses an integer written by a program (database, file), not by the user.</summary>
        public static int parseInt(string text)
        {
            return int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public static string ToUIString(float value)
        {
            return value.ToString(CultureNumberProvider);
        }

        public static string ToUIString(double value)
        {
            return value.ToString(CultureNumberProvider);
        }

        /// <summary>
        /// value in format for the UI, without a sign on zero ("-0.00" is shown "0.00") and with
        /// 0 in place of NaN or an infinity.
        /// </summary>
        public static string GetNoNonSenseNumericValue(this double value, string format)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                value = 0;
            string text = value.ToString(format, CultureNumberProvider);
            double shown;
            if (double.TryParse(text, NumberStyles.Float, CultureNumberProvider, out shown) && shown == 0)
                text = 0.0.ToString(format, CultureNumberProvider);
            return text;
        }

        private static readonly Regex LeadingNumber = new Regex(@"^\s*[-+]?(\d[\d.,]*|[.,]\d[\d.,]*)([eE][-+]?\d+)?");

        /// <summary>
        /// The number at the start of the text, without the units after it: "12.5 ms" gives
        /// "12.5", "72°" gives "72". Text that does not start with a number is returned trimmed,
        /// so parsing it still fails.
        /// </summary>
        public static string NumberStringWithoutUnits(this string text)
        {
            if (text == null)
                return string.Empty;
            var m = LeadingNumber.Match(text);
            return m.Success ? m.Value.Trim().TrimEnd('.', ',') : text.Trim();
        }

        /// <summary>The number at the start of the text in the UI culture, or NaN if there is none.</summary>
        public static float NumberWithoutUnits(this string text)
        {
            float f;
            return float.TryParse(text.NumberStringWithoutUnits(), NumberStyles.Float, CultureNumberProvider, out f) ? f : float.NaN;
        }
    }
}
