/*
 * Holds a left margin as an attached property that passes down from a window to the elements
 * inside it. AdaptToNewSize sets that margin on the window, choosing the larger or smaller
 * thickness from the window's current width.
 */
using System.Windows;
using LACUtilities;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls;

namespace LAC3
{
    public class ThemeProperties : BaseVM
    {

        public static Thickness LargerLeftInteriorMargin = new Thickness(15, 0, 0, 0);
        public static Thickness SmallerLeftInteriorMargin = new Thickness(5, 0, 0, 0);

        public const int widthBoundary = 1400;
        public const int heightBoundary = 800;

        /// <summary>
        /// With the Inherits option, elements inside the window read the value set on the window.
        /// The default copies LargerLeftInteriorMargin when the class is loaded, so changing that
        /// field later leaves the default unchanged.
        /// </summary>
        public static readonly DependencyProperty LeftInteriorMarginProperty =
            DependencyProperty.RegisterAttached("LeftInteriorMargin", typeof(Thickness), typeof(ThemeProperties),
                new FrameworkPropertyMetadata(LargerLeftInteriorMargin, FrameworkPropertyMetadataOptions.Inherits));
        public static Thickness GetLeftInteriorMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(LeftInteriorMarginProperty);
        }
        public static void SetLeftInteriorMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(LeftInteriorMarginProperty, value);
        }

        public static void AdaptToNewSize(Window win)
        {
            // The comparison is strict: a width of 1500 gives a 15-unit left margin, while a width
            // of exactly 1400 gives 5.
            ThemeProperties.SetLeftInteriorMargin(win, win.ActualWidth > ThemeProperties.widthBoundary ? ThemeProperties.LargerLeftInteriorMargin : ThemeProperties.SmallerLeftInteriorMargin);
        }
    }
}
