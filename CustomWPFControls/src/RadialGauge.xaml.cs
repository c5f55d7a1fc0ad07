/*
 * Shows a value as a half-circle gauge. Setting GaugeValue stores it in a field, turns its
 * position between GaugeMin and GaugeMax into a rotation angle of up to 180 degrees, and rebuilds
 * the GaugeReadout text. GaugeUnits feeds the same readout, so changing either the value or the
 * units refreshes it. The brush and label properties are plain dependency properties with no logic
 * of their own.
 */
#region References

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


#endregion

namespace CustomWPFControls
{
    public partial class RadialGauge : UserControl
    {
        /// <summary>
        /// Backing field for GaugeValue, which is a plain CLR property rather than a dependency
        /// property.
        /// </summary>
        private double _gaugeValue = 0;

        public static readonly DependencyProperty GaugeColorProperty =
          DependencyProperty.Register("GaugeColor", typeof(Brush), typeof(RadialGauge));

        public static readonly DependencyProperty GaugeBGProperty =
          DependencyProperty.Register("GaugeBackground", typeof(Brush), typeof(RadialGauge));

        public static readonly DependencyProperty ReadoutColorProperty =
          DependencyProperty.Register("ReadoutColor", typeof(Brush), typeof(RadialGauge));
        public static readonly DependencyProperty GaugeReadoutProperty =
          DependencyProperty.Register("GaugeReadout", typeof(string), typeof(RadialGauge));

        public static readonly DependencyProperty LabelColorProperty =
          DependencyProperty.Register("LabelColor", typeof(Brush), typeof(RadialGauge));
        public static readonly DependencyProperty GaugeLabelProperty =
          DependencyProperty.Register("GaugeLabel", typeof(string), typeof(RadialGauge));

        /// <summary>
        /// The change callback covers sets made through XAML or bindings, which skip the CLR
        /// setter; a set through that setter refreshes the readout once more after the callback.
        /// </summary>
        public static readonly DependencyProperty GaugeUnitsProperty =
            DependencyProperty.Register("GaugeUnits", typeof(string), typeof(RadialGauge),
                new PropertyMetadata(null, (d, e) => ((RadialGauge)d).UpdateReadout()));

        #region Properties
        public Brush GaugeColor
        {
            set { SetValue(GaugeColorProperty, value); }
            get { return GetValue(GaugeColorProperty) as Brush; }
        }

        public Brush GaugeBackground
        {
            set { SetValue(GaugeBGProperty, value); }
            get { return GetValue(GaugeBGProperty) as Brush; }
        }

        public Brush ReadoutColor
        {
            set { SetValue(ReadoutColorProperty, value); }
            get { return GetValue(ReadoutColorProperty) as Brush; }
        }

        public Brush LabelColor
        {
            set { SetValue(LabelColorProperty, value); }
            get { return GetValue(LabelColorProperty) as Brush; }
        }

        public string GaugeReadout
        {
            set { SetValue(GaugeReadoutProperty, value); }
            get { return (string)GetValue(GaugeReadoutProperty); }
        }

        public string GaugeLabel
        {
            set { SetValue(GaugeLabelProperty, value); }
            get { return (string)GetValue(GaugeLabelProperty); }
        }

        public string GaugeUnits
        {
            set
            {
                SetValue(GaugeUnitsProperty, value);
                UpdateReadout();
            }
            get { return (string)GetValue(GaugeUnitsProperty); }
        }

        private void UpdateReadout()
        {
            // Adds 0.5 and truncates, so 42.5 shows "43" and 42.4 shows "42"; a null GaugeUnits
            // leaves a trailing space.
            GaugeReadout = string.Format("{0} {1}", (int)(GaugeValue + 0.5), GaugeUnits);
        }

        public double GaugeValue
        {
            set
            {
                _gaugeValue = value;
                // Linear mapping: with Min 0 and Max 100, a value of 25 gives 45 degrees and 150
                // gives 270, which is capped at 180 below; only the upper end is capped.
                var rot = ((_gaugeValue - GaugeMin) / (GaugeMax - GaugeMin)) * 180;
                // If the rotation transform is null, the angle is skipped and only the readout is
                // refreshed.
                if (this._rotationTransform != null)
                {
                    _rotationTransform.Angle = Math.Min(180, rot);
                }
                UpdateReadout();
            }
            get
            {
                return _gaugeValue;
            }
        }

        /// <summary>
        /// Changing the bounds does not move the needle; the new range applies at the next
        /// GaugeValue set.
        /// </summary>
        public double GaugeMax { get; set; }

        public double GaugeMin { get; set; }

        public RadialGauge()
        {
            GaugeMin = 0;
            GaugeMax = 100;
            // Set before InitializeComponent, so the readout starts as "0 " and the angle step
            // relies on the setter's null check.
            GaugeValue = 0;
            InitializeComponent();
        }
        #endregion
    }
}
