// Stand-in for the Extended WPF Toolkit spinner (Spinner, SpinEventArgs, ValidSpinDirections, Location),
// which the registry does not serve. Only what LAC3 uses (NumericEditBox derives from Spinner).
// The direction is LACUtilities.SpinDirection, the type LAC3's handlers pass on to the view models.
using System;
using System.Windows;
using System.Windows.Controls;
using LACUtilities;

namespace LAC3
{
    /// <summary>Which way a spinner may change its value.</summary>
    [Flags]
    public enum ValidSpinDirections
    {
        None = 0,
        Increase = 1,
        Decrease = 2
    }

    /// <summary>Which side of the text the spin buttons sit on.</summary>
    public enum Location
    {
        Left,
        Right
    }

    /// <summary>Data of a Spin event: the direction, and whether the mouse wheel caused it.</summary>
    public class SpinEventArgs : RoutedEventArgs
    {
        public SpinEventArgs(SpinDirection direction) : this(direction, false) { }

        public SpinEventArgs(SpinDirection direction, bool usingMouseWheel)
        {
            Direction = direction;
            UsingMouseWheel = usingMouseWheel;
        }

        public SpinDirection Direction { get; private set; }

        public bool UsingMouseWheel { get; private set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((EventHandler<SpinEventArgs>)genericHandler)(genericTarget, this);
        }
    }

    /// <summary>Base of a control that raises Spin when its value is to be stepped up or down.</summary>
    public abstract class Spinner : Control
    {
        public static readonly RoutedEvent SpinEvent = EventManager.RegisterRoutedEvent(
            "Spin", RoutingStrategy.Bubble, typeof(EventHandler<SpinEventArgs>), typeof(Spinner));

        public static readonly DependencyProperty ValidSpinDirectionProperty = DependencyProperty.Register(
            "ValidSpinDirection", typeof(ValidSpinDirections), typeof(Spinner),
            new PropertyMetadata(ValidSpinDirections.Increase | ValidSpinDirections.Decrease, OnValidSpinDirectionPropertyChanged));

        /// <summary>Raised for each step the user asks for (buttons, arrow keys, mouse wheel).</summary>
        public event EventHandler<SpinEventArgs> Spin
        {
            add { AddHandler(SpinEvent, value); }
            remove { RemoveHandler(SpinEvent, value); }
        }

        /// <summary>The directions the spinner currently allows; the others' buttons are disabled.</summary>
        public ValidSpinDirections ValidSpinDirection
        {
            get { return (ValidSpinDirections)GetValue(ValidSpinDirectionProperty); }
            set { SetValue(ValidSpinDirectionProperty, value); }
        }

        private static void OnValidSpinDirectionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Spinner)d).OnValidSpinDirectionChanged((ValidSpinDirections)e.OldValue, (ValidSpinDirections)e.NewValue);
        }

        protected virtual void OnValidSpinDirectionChanged(ValidSpinDirections oldValue, ValidSpinDirections newValue) { }

        /// <summary>Raises Spin from this control.</summary>
        protected virtual void OnSpin(SpinEventArgs e)
        {
            e.RoutedEvent = SpinEvent;
            e.Source = this;
            RaiseEvent(e);
        }
    }
}
