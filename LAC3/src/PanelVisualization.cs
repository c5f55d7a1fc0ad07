using ELRITRA;
using LAC3.Utilities;
using LACUtilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace LAC3
{
    /// <summary>
    /// Maps an integer source to one radio button in a group, where each button carries its own
    /// index as a string ConverterParameter.
    /// </summary>
    [ValueConversion(typeof(int), typeof(bool))]
    public class IndexBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // int.Parse throws on a non-numeric parameter, and the cast throws unless the source
            // is a boxed int. With no string parameter the target falls back to its default value.
            if (parameter is string strParam)
                return int.Parse(strParam) == (int)value;
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // When a button is unchecked it returns DoNothing, so only the checked button writes
            // back and the others never overwrite the source. The value written back is the
            // parameter string, not an int.
            if (!value.Equals(true))
                return Binding.DoNothing;

            return parameter;
        }
    }

    /// <summary>
    /// Builds an enum-to-label dictionary from the enum type of the bound value, for use as an
    /// ItemsSource with key/value paths.
    /// </summary>
    [ValueConversion(typeof(Enum), typeof(Dictionary<Enum, String>))]
    public class EnumToCollectionConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be non-null and an enum member. Its type, not the value itself,
            // decides the list.
            Type enum_type = value.GetType();
            if (!enum_type.IsEnum)
                throw new ArgumentException("t must be an enum type");

            // Enum members that share a numeric value produce duplicate keys, and ToDictionary
            // throws in that case.
            return Enum.GetValues(enum_type).Cast<Enum>().ToDictionary(x => x, x => Description(x) as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Returning itself lets the converter be declared inline in a binding without a resource
        /// entry.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        static string Description(Enum value)
        {
            string stringName = value.ToString();
            object[] attributes = value.GetType().GetField(stringName).GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Uses the first DescriptionAttribute text if there is one, or the member name
            // otherwise.
            return attributes.Any() ? (attributes.First() as DescriptionAttribute).Description : stringName;
        }
    }

    /// <summary>
    /// Binds a pair of radio buttons to one bool, with each button's parameter being "True" or
    /// "False".
    /// </summary>
    [ValueConversion(typeof(bool), typeof(bool))]
    public class RadioButtonBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.GetType() != typeof(bool) || !(parameter is string))
                return DependencyProperty.UnsetValue;

            // Convert.ToBoolean on a string accepts only "True" or "False", in any letter case.
            // Any other text throws.
            return System.Convert.ToBoolean(parameter) == (bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value.Equals(true))
                return Binding.DoNothing;

            return parameter;
        }
    }

    /// <summary>
    /// Return the height of the panel
    /// </summary>
    public class RowHeightConverter : IValueConverter
    {
        /// <summary>
        /// Which bool value shows the row. This is fixed per subclass, because the parameterless
        /// constructor is private.
        /// </summary>
        private bool _expectedValue;
        private RowHeightConverter() { /*no default constructor*/ }
        public RowHeightConverter(bool expectedValue) { _expectedValue = expectedValue; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The source must be a boxed bool, or the cast throws. A mismatch collapses the row to
            // zero height.
            if (_expectedValue != (bool)value)
                return new GridLength(0);
            float convHeight;
            
            // The parameter is parsed with the current culture. For example, "120" gives a fixed
            // 120-pixel row, while a missing or unparsable parameter gives a 1* row that fills the
            // remaining space.
            if (!(parameter is string) || !float.TryParse((string)parameter, out convHeight))
                return new GridLength(1, GridUnitType.Star);
            return new GridLength(convHeight);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Windows.Data.Binding.DoNothing;
        }
    }

    /// <summary>
    /// When False, returns a height.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(System.Windows.GridLength))]
    public class InverseBoolToRowHeightConverter : RowHeightConverter
    {
        public InverseBoolToRowHeightConverter() : base(false) { /*no implementation*/  }
    }

    /// <summary>
    /// When True, returns a height.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(System.Windows.GridLength))]
    public class BoolToRowHeightConverter: RowHeightConverter
    {
        public BoolToRowHeightConverter() : base(true) { /*no implementation*/  }
    }

    /// <summary>
    /// Returns a colour string rather than a brush, which relies on XAML converting the string to a
    /// brush for the target property.
    /// </summary>
    [ValueConversion(typeof(int), typeof(string))]
    public class IndexToFillConverter : IValueConverter
    {
        const string DRADETIA_ORANGE = "#fff94515";
        const string NO_COLOR = "#00000000";

        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            string fillColor = NO_COLOR;
            string paramString = (string)parameter;
            if ( paramString != null && value != null )
            {
                bool convResult = false;
                // A non-numeric parameter throws here.
                int paramInt = int.Parse( paramString );
                Tuple<int,int> tupleValue = value as Tuple<int,int>;
                if ( tupleValue != null )
                {
                    // A pair value lights the cell when either item matches. For example, (2,5)
                    // with parameter "5" is orange.
                    convResult = tupleValue.Item1 == paramInt || tupleValue.Item2 == paramInt;
                } else
                {
                    // Any other value must be convertible to an int, or this throws.
                    convResult = System.Convert.ToInt32( value ) == paramInt;
                }
                
                fillColor = convResult ? DRADETIA_ORANGE : NO_COLOR;
            }

            return fillColor;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if ( !value.Equals( true ) )
                return Binding.DoNothing;

            return parameter;
        }
    }

    [ValueConversion(typeof(bool), typeof(System.Windows.Media.Brush))]
    public class BoolToFillConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // arrange converter defaults to an empty brush
            SolidColorBrush arrangeFillMediaBrush = ColorUtility.Instance.GetTransparentMediaBrush();

            // Expects three bindings in this order: seat selected, selected frame index (-1 for
            // none), and frame selected by seat. If any check fails, the result is transparent.
            if (values != null // We have values to convert
                && values.Length == 3
                && values[0] != null // We have the 3 values we need for the conversion
                && values[1] != null 
                && values[2] != null
                && bool.TryParse(values[0].ToString(), out bool seatSelected) // Verify that our values can be converted into the correct primitives.
                && int.TryParse(values[1].ToString(), out int selectedFrame)
                && bool.TryParse(values[2].ToString(), out bool frameSelectedBySeat)
                && parameter != null // We have a parameter value
                && !string.IsNullOrWhiteSpace(parameter.ToString())) // We have a parameter value
            {
                // The parameter is "firstKey:secondKey". Any other number of parts leaves the
                // result transparent.
                string[] arrangeColors = parameter.ToString().Split(':'); // This parameter is a string keyName that is a pair of resource keys separated by a ':'. 

                if (arrangeColors != null
                    && arrangeColors.Length == 2)
                {
                    string colorKey = string.Empty;

                    if (seatSelected) // If a seat is selected...
                    {
                        if (selectedFrame == -1 || !frameSelectedBySeat) // ...but a Frame is not selected or we are not in Frame mode, show the brush defined by the first string in the parameter array.
                            colorKey = arrangeColors[0];
                        else // Otherwise, show the brush defined by the second string in the parameter array. For Set occupying seats, this will also be the same as the first string.
                            colorKey = arrangeColors[1];
                    }
                    else if (frameSelectedBySeat) // If a frame is selected via the frame layer instead, show the brush defined by the first string in the parameter array
                        colorKey = arrangeColors[0];


                    // An empty key means nothing is selected. A key with no matching resource also
                    // falls back to transparent.
                    if (!string.IsNullOrWhiteSpace(colorKey))
                        arrangeFillMediaBrush = ColorUtility.Instance.GetBrush(colorKey, ColorUtility.Instance.GetTransparentMediaBrush());
                }
            }

            return arrangeFillMediaBrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class ArrayFrameAngleVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = Visibility.Collapsed;

            // Expects exactly two bool bindings: no angles, then no frames.
            if (values != null
                && values.Length == 2
                && values.All(v => !string.IsNullOrWhiteSpace(v.ToString()))
                && bool.TryParse(values[0].ToString(), out bool hasNoAngles)
                && bool.TryParse(values[1].ToString(), out bool hasNoFrames))
            {
                if (parameter == null) // In the case where parameter is not specified
                {
                    if (hasNoAngles | hasNoFrames) // Default to the visibility behavior of "OR", where if one is true the element is visible.
                        visibility = Visibility.Visible;
                    // Otherwise we'll return the default initialized visible/collapsed value
                }
                else
                {
                    if (!string.IsNullOrEmpty(parameter.ToString()) 
                        && bool.TryParse(parameter.ToString(), out bool booleanValue))
                    {
                        // == binds tighter than &&, so this reads as hasNoAngles && (hasNoFrames
                        // == parameter). For example, with parameter "False" the element shows
                        // only when there are no angles but frames do exist. An unparsable
                        // parameter leaves it collapsed.
                        if (hasNoAngles && hasNoFrames == booleanValue)
                            visibility = Visibility.Visible;
                    }
                }
            }

            return visibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { System.Windows.Data.Binding.DoNothing };
        }
    }

    /// <summary>
    /// Shows the element only when every binding matches, in order, the bool pattern in the
    /// parameter. For example, "True:False" with bindings true and false gives Visible.
    /// </summary>
    public class CombinationVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = Visibility.Collapsed;

            if (values != null
                && values.Length >= 1
                && parameter != null)
            {
                List<bool> parameterBoolDataList = new List<bool>();
                string[] stringValues = parameter.ToString().Split(':'); // Split the parameter into the boolean conditions the layers are expected to return. 

                foreach (string booleanString in stringValues)
                {
                    // Parts of the parameter that are not bools are dropped, which shortens the
                    // pattern.
                    if (bool.TryParse(booleanString, out bool convertedBool))
                        parameterBoolDataList.Add(convertedBool);
                }

                List<bool> valueBoolDataList = new List<bool>();

                foreach (object value in values)
                {
                    // Null or non-bool bindings are dropped too. Any drop on either side makes the
                    // counts or sequence differ, and the element stays collapsed.
                    if (value != null && bool.TryParse(value.ToString(), out bool convertedBool))
                    {
                        valueBoolDataList.Add(convertedBool);
                    }
                }

                if (valueBoolDataList.Count == parameterBoolDataList.Count && valueBoolDataList.SequenceEqual(parameterBoolDataList))
                    visibility = Visibility.Visible;
            }

            return visibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { System.Windows.Data.Binding.DoNothing };
        }
    }

    public class BooleanDatePickerValueConverter : IValueConverter
    {
        /// <summary>
        /// Takes a value and returns a string value to be populated in the DatePicker TextBox based its value.
        /// </summary>
        /// <param name="value">Corresponds to OnBoardingMode value</param>
        /// <param name="targetType">Target type of the binding.</param>
        /// <param name="parameter">The parameter should be a string representing a date format.</param>
        /// <param name="culture">The culture object.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string result = string.Empty;

            if (value != null
                && parameter != null
                && !string.IsNullOrWhiteSpace(parameter.ToString())
                && Enum.TryParse(value.ToString(), out OnBoardingMode mode)
                && parameter.ToString().Contains("|"))
            {
                string[] parameterValues = parameter.ToString().Split('|');

                if (mode == OnBoardingMode.From)
                {
                    result = parameterValues[0];
                }
                else if (mode == OnBoardingMode.Scheduled)
                {
                    // Any mode other than From or Scheduled yields an empty hint.
                    result = parameterValues[1];
                }
            }

            return result;
        }

        /// <summary>
        /// Makes no implementation because ConvertBack is not used for this PicerDate box
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">Target type of the binding.</param>
        /// <param name="parameter">This parameter is not used.</param>
        /// <param name="culture">The culture object.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    public class FrameWeightLegendConverter : IMultiValueConverter
    {
        private readonly string MagentaBrush = "MagentaBrush";
        private readonly string DRADETIAOrangeBrush = "DRADETIAOrange";
        private readonly string FrameNumberBrush = "FrameNumberBrush";

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush RetVal = new SolidColorBrush(Colors.Transparent);

            // values[0] (frame selected by seat) must always be present and parse as a bool.
            // Otherwise the brush stays transparent.
            if(values != null && bool.TryParse(values[0].ToString(), out bool FrameSelectedBySeat))
            {
                bool IsFramePairMatch = false;
                bool IsFrameNumber = false;

                // Only with a second binding can the frame-pair highlight or the plain
                // frame-number colour apply.
                if (values.Length == 2)
                {
                    // An int parameter compares against the frame pair. A missing or non-int
                    // parameter marks this as a frame-number label.
                    if (parameter != null && int.TryParse(parameter.ToString(), out int FrameNo))
                    {
                        if (values[1] is Tuple<int, int> FrameDataTuple)
                        {
                            IsFramePairMatch = FrameDataTuple.Item1 == FrameNo || FrameDataTuple.Item2 == FrameNo;
                        }
                    }
                    else
                        IsFrameNumber = true;
                }

                // Precedence is pair match (orange), then frame selected by seat (magenta), then
                // frame number.
                if (IsFramePairMatch)
                    RetVal = GetBrush(DRADETIAOrangeBrush);
                else if (FrameSelectedBySeat)
                    RetVal = GetBrush(MagentaBrush);
                else if (IsFrameNumber)
                    RetVal = GetBrush(FrameNumberBrush);
            }

            return RetVal;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { System.Windows.Data.Binding.DoNothing };
        }

        private SolidColorBrush GetBrush(string value)
        {
            return ColorUtility.Instance.GetBrush(value, ColorUtility.Instance.GetTransparentMediaBrush());
        }
    }

    /// <summary>
    /// A GDI+ colour of the engine's view models (FloatVM.Color, as UpdateDesignFactorLabel sets
    /// it) as a WPF brush.
    /// </summary>
    [ValueConversion(typeof(System.Drawing.Color), typeof(Brush))]
    public class DrawingColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var c = (System.Drawing.Color)value;
            return new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
