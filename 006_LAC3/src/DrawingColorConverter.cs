using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace LAC3
{
    /// <summary>
    /// A view model's System.Drawing colour (such as a cabinet's EQ group colour) as a WPF brush;
    /// Color.Empty gives no brush.
    /// </summary>
    [ValueConversion(typeof(System.Drawing.Color), typeof(Brush))]
    public class DrawingColorConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is System.Drawing.Color c) || c.IsEmpty)
                return null;
            return new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        /// <summary>Declared inline in a binding, as EnumToCollectionConverter is.</summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
