/*
 * A Spinner-derived templated control that shows a text box with small and big increase/decrease
 * buttons, and turns button clicks, Up/Down keys and the mouse wheel into OnSpin calls carrying a
 * SpinDirection. OnApplyTemplate looks up the named template parts. Each private button property
 * moves the Click handler from the old part to the new one when it is assigned. AllowSpin and the
 * inherited ValidSpinDirection decide, through SetButtonUsage, whether the small buttons are
 * enabled, and AllowSpin also gates every OnSpin call made here. DataSource is read by
 * NumericEditBoxValidationRule to check the typed text.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using LACUtilities;
using System.Windows.Media;

namespace LAC3
{
    [TemplatePart(Name = PART_IncreaseButton, Type = typeof(ButtonBase))]
    [TemplatePart(Name = PART_DecreaseButton, Type = typeof(ButtonBase))]
    [ContentProperty("Content")]
    [TemplatePart(Name = PART_BigDecreaseButton, Type = typeof(ButtonBase))]
    [TemplatePart(Name = PART_BigIncreaseButton, Type = typeof(ButtonBase))]
    public class NumericEditBox : Spinner
    {
        private const string PART_IncreaseButton = "PART_IncreaseButton";

        private const string PART_DecreaseButton = "PART_DecreaseButton";

        /// <summary>
        /// Unlike the other parts this name has no PART_ prefix, so the template must name its text
        /// box exactly "TextDisplayEdit".
        /// </summary>
        private const string PART_TextDisplayEdit = "TextDisplayEdit";

        private const string PART_BigIncreaseButton = "PART_BigIncreaseButton";

        private const string PART_BigDecreaseButton = "PART_BigDecreaseButton";

        /// <summary>
        /// String value defaulting to the empty string; this class only stores it and never reads
        /// it, so its meaning comes from the template and bindings.
        /// </summary>
        public static readonly DependencyProperty NumberProperty = DependencyProperty.Register(
            "Number", typeof(string), typeof(NumericEditBox), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Object that NumericEditBoxValidationRule casts to IValidateString to check entered text;
        /// while it is null or not an IValidateString, that rule adds no check.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
           "DataSource", typeof(object), typeof(NumericEditBox), new UIPropertyMetadata(null));

        /// <summary>
        /// Registered without metadata, so the brush is null until a style, binding or setter
        /// supplies one.
        /// </summary>
        public static readonly DependencyProperty TextColorProperty = DependencyProperty.Register(
            nameof(TextColor),
            typeof(Brush), typeof(NumericEditBox));

        /// <summary>
        /// Defaults to true; the change callback re-runs SetButtonUsage so the small buttons are
        /// disabled as soon as spinning is turned off.
        /// </summary>
        public static readonly DependencyProperty AllowSpinProperty = DependencyProperty.Register(
        "AllowSpin", typeof(bool), typeof(NumericEditBox),
        new UIPropertyMetadata(true, AllowSpinPropertyChanged));

        /// <summary>
        /// Defaults to Location.Right and is not read in this class, so only the template can act
        /// on it.
        /// </summary>
        public static readonly DependencyProperty ButtonSpinnerLocationProperty = DependencyProperty.Register(
        "ButtonSpinnerLocation", typeof(Location), typeof(NumericEditBox),
        new UIPropertyMetadata(Location.Right));

        /// <summary>
        /// The ContentProperty attribute on the class sends XAML child content here; changes go to
        /// the virtual OnContentChanged, which does nothing in this class.
        /// </summary>
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(
            nameof(Content), typeof(object), typeof(NumericEditBox), new PropertyMetadata(null, OnContentPropertyChanged));


        public string Number
        {
            get { return (string)GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        public object DataSource
        {
            get { return GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public Brush TextColor
        {
            get { return (Brush)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether text can be increased or decreased.
        /// </summary>
        public bool AllowSpin
        {
            get { return (bool)GetValue(AllowSpinProperty); }
            set { SetValue(AllowSpinProperty, value); }
        }

        /// <summary>
        /// Hands the change to the instance's virtual OnAllowSpinChanged so subclasses can extend
        /// the reaction.
        /// </summary>
        private static void AllowSpinPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as NumericEditBox).OnAllowSpinChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        /// <summary>
        /// Gets or sets where the buttons are located.
        /// </summary>
        public Location ButtonSpinnerLocation
        {
            get { return (Location)GetValue(ButtonSpinnerLocationProperty); }
            set { SetValue(ButtonSpinnerLocationProperty, value); }
        }

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        private static void OnContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as NumericEditBox).OnContentChanged(e.OldValue, e.NewValue);
        }

        /// <summary>
        /// The setter unsubscribes from the previous button before storing and subscribing to the
        /// new one, so when OnApplyTemplate runs again with a new template the old part stops
        /// sending clicks and no button is subscribed twice.
        /// </summary>
        private ButtonBase DecreaseButton
        {
            get
            {
                return _decreaseButton;
            }
            set
            {
                if (_decreaseButton != null)
                {
                    _decreaseButton.Click -= OnButtonClick;
                }

                _decreaseButton = value;

                if (_decreaseButton != null)
                {
                    _decreaseButton.Click += OnButtonClick;
                }
            }
        }

        private ButtonBase IncreaseButton
        {
            get
            {
                return _increaseButton;
            }

            set
            {
                if (_increaseButton != null)
                {
                    _increaseButton.Click -= OnButtonClick;
                }

                _increaseButton = value;

                if (_increaseButton != null)
                {
                    _increaseButton.Click += OnButtonClick;
                }
            }
        }

        /// <summary>
        /// Set in OnApplyTemplate; null when the template has no TextBox with the expected name,
        /// and every use below checks for that.
        /// </summary>
        private TextBox TextDisplayEdit { get; set; }

        /// <summary>
        /// Reads the text box directly, so it shows typed text even before any binding on Number
        /// has updated; it needs OnApplyTemplate to have found the text box.
        /// </summary>
        public string DisplayedText { get { return TextDisplayEdit.Text; } }

        /// <summary>
        /// Same detach-then-attach wiring as the small buttons, but routed to OnBigButtonClick so
        /// it produces BigIncrease or BigDecrease.
        /// </summary>
        private ButtonBase BigDecreaseButton
        {
            get
            {
                return _bigDecreaseButton;
            }
            set
            {
                if (_bigDecreaseButton != null)
                {
                    _bigDecreaseButton.Click -= OnBigButtonClick;
                }

                _bigDecreaseButton = value;

                if (_bigDecreaseButton != null)
                {
                    _bigDecreaseButton.Click += OnBigButtonClick;
                }
            }
        }

        private ButtonBase BigIncreaseButton
        {
            get
            {
                return _bigIncreaseButton;
            }

            set
            {
                if (_bigIncreaseButton != null)
                {
                    _bigIncreaseButton.Click -= OnBigButtonClick;
                }

                _bigIncreaseButton = value;

                if (_bigIncreaseButton != null)
                {
                    _bigIncreaseButton.Click += OnBigButtonClick;
                }
            }
        }

        /// <summary>
        /// Defaults to true and is not read in this class; only the template can act on it.
        /// </summary>
        public static readonly DependencyProperty ShowButtonSpinnerProperty
              = DependencyProperty.Register(
                  "ShowButtonSpinner", typeof(bool), typeof(NumericEditBox), new UIPropertyMetadata(true));

        public bool ShowButtonSpinner
        {
            get { return (bool)GetValue(ShowButtonSpinnerProperty); }
            set { SetValue(ShowButtonSpinnerProperty, value); }
        }

        /// <summary>
        /// No default metadata, so the value starts false and the big buttons start collapsed; with
        /// no change callback, only the CLR setter below and OnApplyTemplate push the value onto
        /// the buttons.
        /// </summary>
        private static DependencyProperty ShowArrowButtonsProperty = DependencyProperty.Register(
            "ShowArrowButtons", typeof(bool), typeof(NumericEditBox));

        public bool ShowArrowButtons
        {
            get { return (bool)GetValue(ShowArrowButtonsProperty); }
            set
            {
                SetValue(ShowArrowButtonsProperty, value);
                SetArrowButtonVisibility(value);
            }
        }

        /// <summary>
        /// false gives Collapsed rather than Hidden, so hidden big buttons take no layout space;
        /// the null checks cover templates without these parts and calls made before the template
        /// is applied.
        /// </summary>
        private void SetArrowButtonVisibility(bool value)
        {
            if (BigDecreaseButton != null)
            {
                BigDecreaseButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }

            if (BigIncreaseButton != null)
            {
                BigIncreaseButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Points the default style key at this type, so the theme style keyed by NumericEditBox
        /// supplies the template that holds the named parts.
        /// </summary>
        static NumericEditBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(NumericEditBox), new FrameworkPropertyMetadata(typeof(NumericEditBox)));
        }

        /// <summary>
        /// Parts that are missing or of the wrong type become null through the as casts.
        /// SetButtonUsage runs right after the small buttons are found so their IsEnabled matches
        /// AllowSpin and ValidSpinDirection. The big buttons must be assigned before
        /// SetArrowButtonVisibility runs, because it acts on them. SetButtonUsage never touches the
        /// big buttons, so their clicks are limited only by the AllowSpin check in
        /// OnBigButtonClick.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            IncreaseButton =
                GetTemplateChild(PART_IncreaseButton) as ButtonBase;
            DecreaseButton =
                GetTemplateChild(PART_DecreaseButton) as ButtonBase;

            SetButtonUsage();

            TextDisplayEdit =
                GetTemplateChild(PART_TextDisplayEdit) as TextBox;

            BigIncreaseButton =
                GetTemplateChild(PART_BigIncreaseButton) as ButtonBase;
            BigDecreaseButton =
                GetTemplateChild(PART_BigDecreaseButton) as ButtonBase;

            SetArrowButtonVisibility(ShowArrowButtons);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            // When the increase/decrease buttons are disabled, they do not respond to our clicks
            // so we do a hit test ourselves here and mark clicks on them as handled
            if (IncreaseButton != null && !IncreaseButton.IsEnabled)
            {
                // Position relative to the button's top-left corner. For a 20 by 16 button, a
                // click at (5, 8) is inside and gets marked handled. The strict comparisons treat
                // a point exactly on an edge, such as X = 0, as outside.
                var p = e.GetPosition(IncreaseButton);

                if ((p.X > 0) && (p.X < IncreaseButton.ActualWidth)
                    && (p.Y > 0) && (p.Y < IncreaseButton.ActualHeight))
                {
                    e.Handled = true;
                }
            }

            if (DecreaseButton != null && !DecreaseButton.IsEnabled)
            {
                var p = e.GetPosition(DecreaseButton);

                if ((p.X > 0) && (p.X < DecreaseButton.ActualWidth)
                    && (p.Y > 0) && (p.Y < DecreaseButton.ActualHeight))
                {
                    e.Handled = true;
                }
            }

            // Focus on the text box when they click on it, but not if they clicked in one of the spin buttons
            // Otherwise the text will be selected whenever they click on us.
            if (TextDisplayEdit != null)
            {
                var p = e.GetPosition(TextDisplayEdit);

                if ((p.X > 0) && (p.X < TextDisplayEdit.ActualWidth)
                    && (p.Y > 0) && (p.Y < TextDisplayEdit.ActualHeight))
                {
                    // This check does not look at e.Handled, so a click on the text box focuses it
                    // and selects all its text even after the button checks above have run.
                    TextDisplayEdit.Focus();
                    TextDisplayEdit.SelectAll();
                }
            }
        }

        /// <summary>
        /// Base is not called. Up and Down spin only while AllowSpin is true; otherwise they stay
        /// unhandled and pass on to the focused element. Keys other than Up, Down and Return are
        /// left untouched.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    if (AllowSpin)
                    {
                        OnSpin(new SpinEventArgs(SpinDirection.Increase));
                        e.Handled = true;
                    }

                    break;
                case Key.Down:
                    if (AllowSpin)
                    {
                        OnSpin(new SpinEventArgs(SpinDirection.Decrease));
                        e.Handled = true;
                    }

                    break;
                case Key.Return:
                    // If one of our buttons is focused, then let them handle the return, otherwise
                    // focus on the textbox
                    if ((IncreaseButton != null && IncreaseButton.IsFocused)
                        || (DecreaseButton != null && DecreaseButton.IsFocused))
                    {
                        e.Handled = true;
                        break;
                    }

                    if (TextDisplayEdit == null)
                    {
                        break;
                    }

                    // Clears the logical focus of the text box's focus scope, then gives the text
                    // box keyboard focus and selects all its text. Marking the key handled keeps
                    // Return from reaching other handlers.
                    FocusManager.SetFocusedElement(
                        FocusManager.GetFocusScope(TextDisplayEdit), null);
                    TextDisplayEdit.Focus();
                    TextDisplayEdit.SelectAll();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Spins only while keyboard focus is inside the control and nothing else has handled the
        /// wheel. Otherwise e.Handled stays false and the event bubbles on, for example to a
        /// surrounding scroll viewer. One notch toward the user gives a Delta of -120 and a
        /// Decrease. A Delta of 0 spins nothing but still marks the event handled.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            if (IsKeyboardFocusWithin && (!e.Handled) && AllowSpin)
            {
                if (e.Delta < 0)
                {
                    OnSpin(new SpinEventArgs(SpinDirection.Decrease, true));
                }
                else if (e.Delta > 0)
                {
                    OnSpin(new SpinEventArgs(SpinDirection.Increase, true));
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Runs when the base Spinner changes which directions are allowed, so the small buttons
        /// are enabled or disabled to match.
        /// </summary>
        protected override void OnValidSpinDirectionChanged(
        ValidSpinDirections oldValue, ValidSpinDirections newValue)
        {
            SetButtonUsage();
        }

        /// <summary>
        /// Only the two small buttons subscribe here; any sender other than IncreaseButton counts
        /// as Decrease.
        /// </summary>
        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            if (AllowSpin)
            {
                SpinDirection spinDirection = (sender == IncreaseButton) ?
                    SpinDirection.Increase : SpinDirection.Decrease;

                OnSpin(new SpinEventArgs(spinDirection));
            }
        }

        /// <summary>
        /// Only the two big buttons subscribe here; any sender other than BigIncreaseButton counts
        /// as BigDecrease.
        /// </summary>
        private void OnBigButtonClick(object sender, RoutedEventArgs e)
        {
            if (AllowSpin)
            {
                SpinDirection spinDirection = (sender == BigIncreaseButton) ?
                    SpinDirection.BigIncrease : SpinDirection.BigDecrease;

                OnSpin(new SpinEventArgs(spinDirection));
            }
        }

        protected virtual void OnContentChanged(object oldValue, object newValue)
        {
        }

        /// <summary>
        /// An override that skips the base call leaves the small buttons' enabled state unchanged
        /// when AllowSpin changes.
        /// </summary>
        protected virtual void OnAllowSpinChanged(bool oldValue, bool newValue)
        {
            SetButtonUsage();
        }

        /// <summary>
        /// Each button is enabled only if AllowSpin is true and its flag is set in
        /// ValidSpinDirection. For example, with AllowSpin true and ValidSpinDirection equal to
        /// Increase alone, IncreaseButton is enabled and DecreaseButton is disabled. Clicks on a
        /// disabled button are then absorbed by OnMouseLeftButtonUp.
        /// </summary>
        private void SetButtonUsage()
        {
            if (IncreaseButton != null)
            {
                IncreaseButton.IsEnabled = AllowSpin &&
                    ((ValidSpinDirection & ValidSpinDirections.Increase) == ValidSpinDirections.Increase);
            }

            if (DecreaseButton != null)
            {
                DecreaseButton.IsEnabled = AllowSpin &&
                    ((ValidSpinDirection & ValidSpinDirections.Decrease) == ValidSpinDirections.Decrease);
            }
        }

        /// <summary>
        /// Backing fields for the button properties; they are written only through those setters,
        /// which keeps the Click subscriptions in step with the stored buttons.
        /// </summary>
        private ButtonBase _decreaseButton;
        private ButtonBase _increaseButton;
        private ButtonBase _bigDecreaseButton;
        private ButtonBase _bigIncreaseButton;
    }
}
