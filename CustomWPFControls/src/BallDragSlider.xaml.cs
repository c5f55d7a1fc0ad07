/*
 * Extends the WPF Slider so that each value change also writes a formatted string into ValueText,
 * chosen by SliderType. Percent shows the truncated number, Freq treats the value as an index into
 * a fixed frequency table, and DB rounds to the Steps increment. Changing SliderType resets
 * Minimum, Maximum and Value to a range for that mode. The Units, HasSpaceSeperator and
 * SliderDescription setters call OnValueChanged(Value, Value) to rebuild the text. The other
 * dependency properties carry the colors, visibilities and track height that the constructor gives
 * defaults.
 */
#region References

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

#endregion

namespace CustomWPFControls
{
    public partial class BallDragSlider : Slider
    {
        #region UI Properties

        public const double NUDGE_BUTTON_PORTION = 0.1667;

        public static readonly DependencyProperty ThumbColorProperty = DependencyProperty.Register("ThumbColor", typeof(Brush), typeof(BallDragSlider));
        public static readonly DependencyProperty LeftTrackColorProperty = DependencyProperty.Register("LeftTrackColor", typeof(Brush), typeof(BallDragSlider));
        public static readonly DependencyProperty RightTrackColorProperty = DependencyProperty.Register("RightTrackColor", typeof(Brush), typeof(BallDragSlider));
        public static readonly DependencyProperty ValueTextProperty = DependencyProperty.Register("ValueText", typeof(string), typeof(BallDragSlider));
        public static readonly DependencyProperty SliderDescriptionProperty = DependencyProperty.Register("SliderDescription", typeof(object), typeof(BallDragSlider));

        public static readonly DependencyProperty UpperTextLabelVisibilityProperty =
            DependencyProperty.Register("UpperTextLabelVisibility", typeof(Visibility), typeof(BallDragSlider));

        public static readonly DependencyProperty LowerTextLabelVisibilityProperty =
            DependencyProperty.Register("LowerTextLabelVisibility", typeof(Visibility), typeof(BallDragSlider));

        public enum SliderTypes
        {
            Percent,
            Freq,
            DB
        }

        public static readonly DependencyProperty SliderTypeProperty =
            DependencyProperty.Register("SliderType", typeof(SliderTypes), typeof(BallDragSlider), new UIPropertyMetadata(SliderTypeChangedHandler));

        public static readonly DependencyProperty NudgeButtonVisibilityProperty = 
            DependencyProperty.Register("NudgeButtonVisibility", typeof(Visibility), typeof(BallDragSlider));

        public static readonly DependencyProperty TrackHeightProperty =
            DependencyProperty.Register("TrackHeight", typeof(float), typeof(BallDragSlider));

        public static readonly DependencyProperty NudgeButtonColorProperty =
            DependencyProperty.Register("NudgeButtonColor", typeof(Brush), typeof(BallDragSlider));

        public static readonly DependencyProperty NudgeButtonBackgroundProperty =
            DependencyProperty.Register("NudgeButtonBackground", typeof(Brush), typeof(BallDragSlider));

        /// <summary>
        /// Coercion turns a null, non-numeric or near-zero step (absolute value under 0.001) into
        /// 1.0, so the DB rounding always has a usable divisor; for example 0.0005 becomes 1.0
        /// while -0.5 is kept.
        /// </summary>
        public static readonly DependencyProperty StepsProperty =
            DependencyProperty.Register(
                "Steps",
                typeof(double), typeof(BallDragSlider),
                new PropertyMetadata(1.0d, null,
                    (d, stepValue) =>
                    {
                        double val;
                        return stepValue != null && double.TryParse(stepValue.ToString(), out val) && !(Math.Abs(val) < 0.001)
                                   ? stepValue
                                   : 1.0d;
                    }));

        /// <summary>
        /// Lookup table for Freq mode: the slider value, truncated to an int, is the index, so
        /// index 0 shows 20 and index 16 shows 1000, while an index outside the array shows ERROR!.
        /// </summary>
        private int[] allowedFreqs = { 20, 31, 40, 50, 63, 80, 100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000, 12500, 16000 };

        public double Steps
        {
            get { return (double) GetValue(StepsProperty); }
            set { SetValue(StepsProperty, value); }
        }

        public SliderTypes SliderType
        {
            get { return (SliderTypes) GetValue(SliderTypeProperty); }
            set
            {
                SetValue(SliderTypeProperty, value);
                // Each mode overwrites the range and the current value, so a Minimum, Maximum or
                // Value set before SliderType is lost; set SliderType first.
                if (value == SliderTypes.Freq)
                {
                    Minimum = 0;
                    Maximum = 26;
                    Value = 16; // index for 1KHz
                }
                else if (value == SliderTypes.Percent)
                {
                    Minimum = 1;
                    Maximum = 100;
                    Value = 30;
                }
                else
                {
                    Minimum = -21;
                    Maximum = 24;
                    Value = 0;
                }
            }
        }

        /// <summary>
        /// Runs when SliderType is changed through SetValue, a binding or XAML, which skip the CLR
        /// setter, and forwards to that setter so the range reset happens too; the setter then
        /// stores an equal value, which raises no second change callback, so the loop ends.
        /// </summary>
        public static void SliderTypeChangedHandler(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var slider = (BallDragSlider)sender;
            var newValue = (SliderTypes) e.NewValue;
            slider.SliderType = newValue;
        }

        public Brush ThumbColor
        {
            get { return (Brush)GetValue(ThumbColorProperty); }
            set { SetValue(ThumbColorProperty, value); }
        }

        public Brush LeftTrackColor
        {
            get { return (Brush)GetValue(LeftTrackColorProperty); }
            set { SetValue(LeftTrackColorProperty, value); }
        }

        public Brush RightTrackColor
        {
            get { return (Brush)GetValue(RightTrackColorProperty); }
            set { SetValue(RightTrackColorProperty, value); }
        }

        /// <summary>
        /// Plain field appended after the number; its setter reruns OnValueChanged so ValueText
        /// shows the new suffix at once.
        /// </summary>
        string _units;

        public string Units
        {
            get { return _units; }
            set
            {
                _units = value;
                // Repaint value
                OnValueChanged(Value, Value);
            }
        }

        /// <summary>
        /// Builds ValueText from newValue, then passes the truncated or rounded newValue to the
        /// base, whose ValueChanged event carries it; Value itself is not altered here.
        /// </summary>
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            if (SliderType == SliderTypes.Percent)
            {
                // Truncates rather than rounds: 30.9 with Units "%" and the separator on gives "30
                // %".
                ValueText = $"{(int)newValue}{(HasSpaceSeperator ? " " : string.Empty)}{Units}";
            }
            else if (SliderType == SliderTypes.Freq)
            {
                newValue = (int)newValue;
                // When the base reports a move that stays within the same index, oldValue differs
                // from Value and the method returns early, leaving ValueText as it was and
                // skipping base.OnValueChanged, so no ValueChanged is raised. Refresh calls pass
                // Value twice and so fall through.
                if (newValue == (int)oldValue && oldValue != Value) return;

                if (newValue < 0 || newValue > allowedFreqs.Count() - 1) 
                {
                    ValueText = "ERROR!";
                } else {
                    // Freq mode always puts a space before Units, whatever HasSpaceSeperator
                    // holds.
                    ValueText = $"{allowedFreqs[(int)newValue]}{" "}{Units}";
                }
            }
            else
            {
                if (Steps != 0)
                {
                    // Snaps to the nearest multiple of Steps with banker's rounding: Steps 0.5 and
                    // value 1.3 give 2.6, rounded to 3, so 1.5; value 1.25 gives 2.5, rounded to
                    // even 2, so 1.0.
                    newValue = Math.Round(newValue / Steps, MidpointRounding.ToEven) * Steps;
                }
                else
                {
                    newValue = Math.Round(newValue, 0);
                }
                ValueText = $"{newValue}{(HasSpaceSeperator ? " " : string.Empty)}{Units}";
            } 

            base.OnValueChanged(oldValue, newValue);
        }


        public string ValueText
        {
            get { return (string)GetValue(ValueTextProperty); }
            set { SetValue(ValueTextProperty, value); }
        }

        public object SliderDescription
        {
            get { return GetValue(SliderDescriptionProperty); }
            set
            {
                // SliderDescription is not used in the text; the refresh only rebuilds ValueText
                // from the current Value.
                SetValue(SliderDescriptionProperty, value);
                OnValueChanged(Value, Value);
            }
        }

        /// <summary>
        /// Adds the space between number and Units in Percent and DB modes; the setter refreshes
        /// ValueText.
        /// </summary>
        bool _hasSpaceSeperator;
        public bool HasSpaceSeperator
        {
            get { return _hasSpaceSeperator; }
            set
            {
                _hasSpaceSeperator = value;

                OnValueChanged(Value, Value);
            }
        }

        public BallDragSlider()
        {
            // This setter already builds a ValueText with the default SliderType, Percent.
            // SliderType is not set here, so Minimum and Maximum keep the Slider defaults until a
            // mode is chosen.
            HasSpaceSeperator = true;
            UpperTextLabelVisibility = Visibility.Collapsed;
            LowerTextLabelVisibility = Visibility.Collapsed;
            ThumbColor = Brushes.HotPink;
            LeftTrackColor = Brushes.YellowGreen;
            RightTrackColor = Brushes.DarkTurquoise;
            NudgeButtonVisibility = Visibility.Visible;
            TrackHeight = 6;
            NudgeButtonBackground = Brushes.Black;
            NudgeButtonColor = Brushes.White;
            InitializeComponent();
        }

        public Visibility UpperTextLabelVisibility
        {
            get { return (Visibility) GetValue(UpperTextLabelVisibilityProperty); }
            set { SetValue(UpperTextLabelVisibilityProperty, value); }
        }

        public Visibility LowerTextLabelVisibility
        {
            get { return (Visibility)GetValue(LowerTextLabelVisibilityProperty); }
            set { SetValue(LowerTextLabelVisibilityProperty, value); }
        }

		public Visibility NudgeButtonVisibility
        {
		    get { return (Visibility) GetValue(NudgeButtonVisibilityProperty); }
		    set { SetValue(NudgeButtonVisibilityProperty, value); }
        }

        public Brush NudgeButtonColor 
        {
		    get { return (Brush)GetValue(NudgeButtonColorProperty); }
		    set { SetValue(NudgeButtonColorProperty, value); }
        }

        public Brush NudgeButtonBackground 
        {
		    get { return (Brush)GetValue(NudgeButtonBackgroundProperty); }
		    set { SetValue(NudgeButtonBackgroundProperty, value); }
        }

        /// <summary>
        /// Registered as float, so SetValue must receive a float; the constructor's 6 is converted
        /// through this typed setter.
        /// </summary>
        public float TrackHeight 
        {
			get { return (float)GetValue(TrackHeightProperty); }
			set { SetValue(TrackHeightProperty, value); }
        }
        #endregion
    }
}
