// Stand-in for DropDownCustomColorPicker.CustomColorPicker (assembly CustomColorPicker), which is not served.
// Only what LAC3 uses: a drop-down colour button whose SelectedColorChanged passes the picked colour
// (Venue.xaml: SelectedColorChanged="CustomColorPicker_SelectedColorChanged", handler (Color)).
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DropDownCustomColorPicker
{
    /// <summary>A button showing the current colour; clicking it drops down a palette to pick from.</summary>
    public class CustomColorPicker : UserControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(CustomColorPicker), new PropertyMetadata(Colors.Black, OnSelectedColorPropertyChanged));

        /// <summary>Raised with the new colour each time SelectedColor changes.</summary>
        public event Action<Color> SelectedColorChanged;

        private readonly Border _swatch;
        private readonly ToggleButton _button;
        private readonly Popup _popup;

        public CustomColorPicker()
        {
            _swatch = new Border { Width = 16, Height = 16, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Background = new SolidColorBrush(SelectedColor) };
            _button = new ToggleButton { Content = _swatch, Padding = new Thickness(1) };

            // Every named colour of System.Windows.Media.Colors except Transparent, in a grid of 12 per row.
            var palette = new UniformGrid { Columns = 12 };
            foreach (Color c in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static)
                                              .Select(p => (Color)p.GetValue(null, null))
                                              .Where(c => c.A == 255))
            {
                var cell = new Button { Width = 16, Height = 16, Margin = new Thickness(1), Background = new SolidColorBrush(c), ToolTip = c.ToString() };
                Color picked = c;
                cell.Click += (o, e) =>
                {
                    _popup.IsOpen = false;
                    SelectedColor = picked;
                };
                palette.Children.Add(cell);
            }

            _popup = new Popup
            {
                Child = new Border { Background = SystemColors.ControlBrush, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = palette },
                PlacementTarget = _button,
                Placement = PlacementMode.Bottom,
                StaysOpen = false
            };
            // The toggle shows whether the palette is open; closing it by clicking elsewhere unchecks it.
            _button.Checked += (o, e) => _popup.IsOpen = true;
            _popup.Closed += (o, e) => _button.IsChecked = false;

            var root = new Grid();
            root.Children.Add(_button);
            root.Children.Add(_popup);
            Content = root;
        }

        /// <summary>The colour last picked.</summary>
        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        private static void OnSelectedColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (CustomColorPicker)d;
            Color color = (Color)e.NewValue;
            if (picker._swatch != null) picker._swatch.Background = new SolidColorBrush(color);
            picker.SelectedColorChanged?.Invoke(color);
        }
    }
}
