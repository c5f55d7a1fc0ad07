using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Shell;

namespace LAC3
{
    /// <summary>
    /// Base of the program's windows: a window drawn without the system frame, whose title bar is
    /// TitleBarUC (title, minimize, maximize/restore, close and the full-screen toggle).
    /// </summary>
    public partial class LACWindow : Window
    {
        /// <summary>Height of the title bar; the window can be dragged by it.</summary>
        private const double TitleBarHeight = 30;

        // The title bar's own properties (and defaults), shared so the template binds one to the other.
        public static readonly DependencyProperty AllowMinMaxProperty =
            TitleBarUC.AllowMinMaxProperty.AddOwner(typeof(LACWindow));
        public static readonly DependencyProperty IsFullScreenProperty =
            TitleBarUC.IsFullScreenProperty.AddOwner(typeof(LACWindow));

        /// <summary>Shows the minimize and maximize/restore buttons; false leaves only close.</summary>
        public bool AllowMinMax
        {
            get => (bool)GetValue(AllowMinMaxProperty);
            set { SetValue(AllowMinMaxProperty, value); }
        }

        /// <summary>Whether the window is in full-screen mode (set by MainVM.IsFullScreen).</summary>
        public bool IsFullScreen
        {
            get => (bool)GetValue(IsFullScreenProperty);
            set { SetValue(IsFullScreenProperty, value); }
        }

        public LACWindow()
        {
            // The system frame is replaced by the template's title bar; the chrome keeps the
            // window's resize borders and lets the title bar drag the window.
            WindowChrome.SetWindowChrome(this, new WindowChrome
            {
                CaptionHeight = TitleBarHeight,
                ResizeBorderThickness = new Thickness(4),
                GlassFrameThickness = new Thickness(0),
                CornerRadius = new CornerRadius(0)
            });
            Template = CreateTemplate();
            // The theme's colours (ApplicationThemeSettings sets these application resources).
            SetResourceReference(BackgroundProperty, "WindowBackgroundBrush");
            SetResourceReference(ForegroundProperty, "WindowForegroundBrush");
        }

        /// <summary>The title bar above the window's content, inside a border painted with the window's background.</summary>
        private static ControlTemplate CreateTemplate()
        {
            var titleBar = new FrameworkElementFactory(typeof(TitleBarUC), "PART_TitleBar");
            titleBar.SetValue(DockPanel.DockProperty, Dock.Top);
            titleBar.SetValue(FrameworkElement.HeightProperty, TitleBarHeight);
            titleBar.SetValue(TitleBarUC.TitleProperty, new TemplateBindingExtension(TitleProperty));
            titleBar.SetValue(TitleBarUC.AllowMinMaxProperty, new TemplateBindingExtension(AllowMinMaxProperty));
            titleBar.SetValue(TitleBarUC.IsFullScreenProperty, new TemplateBindingExtension(IsFullScreenProperty));

            var content = new FrameworkElementFactory(typeof(ContentPresenter));

            var dock = new FrameworkElementFactory(typeof(DockPanel));
            dock.AppendChild(titleBar);
            dock.AppendChild(content);

            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            border.AppendChild(dock);

            return new ControlTemplate(typeof(LACWindow)) { VisualTree = border };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var titleBar = GetTemplateChild("PART_TitleBar") as TitleBarUC;
            if (titleBar == null) return;

            Hook(titleBar, "PART_CLOSE", () => Close());
            Hook(titleBar, "PART_MINIMIZE", () => WindowState = WindowState.Minimized);
            Hook(titleBar, "PART_MAXIMIZE_RESTORE", () =>
                WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized);
            var fullScreen = titleBar.FindName("PART_FULL_SCREEN") as ButtonBase;
            if (fullScreen != null)
            {
                WindowChrome.SetIsHitTestVisibleInChrome(fullScreen, true);
                // Hidden unless HookFullScreen gives it something to do.
                fullScreen.Visibility = Visibility.Collapsed;
                HookFullScreen(fullScreen);
            }
        }

        /// <summary>Joins the full-screen toggle to the program's full-screen command (LACWindow.FullScreen.cs).</summary>
        partial void HookFullScreen(ButtonBase fullScreenButton);

        private static void Hook(TitleBarUC titleBar, string name, System.Action action)
        {
            var button = titleBar.FindName(name) as ButtonBase;
            if (button == null) return;
            // Buttons inside the caption area must take clicks instead of starting a window drag.
            WindowChrome.SetIsHitTestVisibleInChrome(button, true);
            button.Click += (o, e) => action();
        }
    }
}
