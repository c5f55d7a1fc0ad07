using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace LAC3.Utilities
{
    /// <summary>
    /// Animates a GridLength (a grid row's Height) from From to To in pixels.
    /// </summary>
    public class GridLengthAnimation : AnimationTimeline
    {
        /// <summary>A collapsed row keeps its header strip.</summary>
        private const double CollapsedHeight = 20;

        public GridLength From { get; set; }
        public GridLength To { get; set; }

        public override Type TargetPropertyType { get { return typeof(GridLength); } }

        protected override Freezable CreateInstanceCore() { return new GridLengthAnimation(); }

        public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock)
        {
            double progress = animationClock.CurrentProgress ?? 1.0;
            return new GridLength(From.Value + (To.Value - From.Value) * progress);
        }

        /// <summary>
        /// Grows the row to expandedHeight, or shrinks it to its header, over a quarter second.
        /// </summary>
        public static void AnimateGridRowExpandCollapse(RowDefinition row, bool expand, double expandedHeight)
        {
            var animation = new GridLengthAnimation
            {
                From = new GridLength(row.ActualHeight),
                To = new GridLength(expand ? expandedHeight : CollapsedHeight),
                Duration = TimeSpan.FromMilliseconds(250),
                FillBehavior = FillBehavior.HoldEnd
            };
            row.BeginAnimation(RowDefinition.HeightProperty, animation);
        }
    }
}
