/*
 * A title bar user control with three dependency properties: Title, AllowMinMax and IsFullScreen.
 * The constructor makes the control its own DataContext, so its XAML bindings resolve against
 * these properties.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using LACUtilities;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Interop;

namespace LAC3
{
    /// <summary>
    /// Interaction logic for TitleBarUC.xaml
    /// </summary>
    public partial class TitleBarUC : UserControl
    {

        /// <summary>
        /// Title defaults to an empty string rather than null. AllowMinMax defaults to true, and
        /// IsFullScreen to false.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(TitleBarUC), new PropertyMetadata(String.Empty));
        public static readonly DependencyProperty AllowMinMaxProperty =
            DependencyProperty.Register("AllowMinMax", typeof(bool), typeof(TitleBarUC), new PropertyMetadata(true));
        public static readonly DependencyProperty IsFullScreenProperty =
            DependencyProperty.Register("IsFullScreen", typeof(bool), typeof(TitleBarUC), new PropertyMetadata(false));

        public string Title
        {
            // The CLR wrappers only forward to GetValue and SetValue, because XAML and bindings
            // can set the property without calling them.
            get => (string)GetValue(TitleProperty);
            set { SetValue(TitleProperty, value); }
        }

        public bool AllowMinMax
        {
            get => (bool)GetValue(AllowMinMaxProperty);
            set { SetValue(AllowMinMaxProperty, value); }
        }
        public bool IsFullScreen
        {
            get => (bool)GetValue(IsFullScreenProperty);
            set { SetValue(IsFullScreenProperty, value); }
        }

        public TitleBarUC()
        {
            InitializeComponent();
            // This replaces any DataContext inherited from the parent. Bindings on this control's
            // own tag in parent markup then resolve against the control instead.
            DataContext = this;
        }
        
    }
}
