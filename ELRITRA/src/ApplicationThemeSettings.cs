using System;
using System.Drawing;
using Microsoft.Win32;

namespace ELRITRA
{
    /// <summary>
    /// Applies the light or dark theme to the program's windows: the theme the user chose in the
    /// options (ApplicationThemeSettings.UserTheme.cs reads it from the engine's options), or, without a
    /// choice, the Windows apps theme (AppsUseLightTheme), followed while the program runs.
    /// No field holds a WPF type, so the engine can call ApplyTheme where WPF is absent; the WPF
    /// work runs only after Initialize.
    /// </summary>
    public partial class ApplicationThemeSettings
    {
        private const string PersonalizeKey = @"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Themes\Personalize";

        private static readonly Lazy<ApplicationThemeSettings> lazy =
            new Lazy<ApplicationThemeSettings>(() => new ApplicationThemeSettings());

        public static ApplicationThemeSettings Instance
        {
            get { return lazy.Value; }
        }

        private RegistryMonitor _monitor;
        private Icon _lightIcon;
        private Icon _darkIcon;
        private bool _initialized;
        private bool _windowsUsesLightTheme = true;
        /// <summary>The user's choice: true dark, false light; null (no engine yet) follows Windows.</summary>
        private bool? _userDark;

        private ApplicationThemeSettings()
        {
        }

        /// <summary>True when the dark theme is in force.</summary>
        public bool IsDarkTheme
        {
            get { return _userDark ?? !_windowsUsesLightTheme; }
        }

        /// <summary>The window icon of the theme in force.</summary>
        public Icon Icon
        {
            get { return IsDarkTheme ? _darkIcon : _lightIcon; }
        }

        /// <summary>
        /// Starts theming the application's windows with the icon for each theme, reads the
        /// Windows theme and watches it for changes.
        /// </summary>
        public void Initialize(System.Windows.Application application, Icon lightThemeIcon, Icon darkThemeIcon)
        {
            _lightIcon = lightThemeIcon;
            _darkIcon = darkThemeIcon;
            _windowsUsesLightTheme = ReadWindowsUsesLightTheme();
            _initialized = true;
            try
            {
                _monitor = new RegistryMonitor(PersonalizeKey);
                // The monitor reports from its own thread; the theme is applied on the UI thread.
                _monitor.RegChanged += value =>
                    application.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _windowsUsesLightTheme = value != 0;
                        ApplyTheme();
                    }));
                _monitor.Start();
            }
            catch (Exception)
            {
                // Without the key the Windows theme is not followed; the rest still works.
                _monitor = null;
            }
            ApplyTheme();
        }

        /// <summary>Stops following the Windows theme (the program is closing).</summary>
        public void Uninitialize()
        {
            if (_monitor != null)
            {
                _monitor.Dispose();
                _monitor = null;
            }
            _initialized = false;
        }

        /// <summary>Applies the theme in force again, after the user's choice or Windows' changed.</summary>
        public void ApplyTheme()
        {
            ReadUserTheme();
            if (_initialized)
                ApplyToApplication();
        }

        /// <summary>Reads the user's theme choice from the engine (ApplicationThemeSettings.UserTheme.cs).</summary>
        partial void ReadUserTheme();

        /// <summary>
        /// Sets the application resources WindowBackgroundBrush and WindowForegroundBrush, which
        /// the windows take their colours from, and gives each window the theme's icon.
        /// </summary>
        private void ApplyToApplication()
        {
            var app = System.Windows.Application.Current;
            if (app == null) return;
            bool dark = IsDarkTheme;
            app.Resources["WindowBackgroundBrush"] = new System.Windows.Media.SolidColorBrush(
                dark ? System.Windows.Media.Color.FromRgb(0x21, 0x21, 0x21) : System.Windows.Media.Color.FromRgb(0xF5, 0xF5, 0xF5));
            app.Resources["WindowForegroundBrush"] = new System.Windows.Media.SolidColorBrush(
                dark ? System.Windows.Media.Color.FromRgb(0xE0, 0xE0, 0xE0) : System.Windows.Media.Color.FromRgb(0x21, 0x21, 0x21));

            Icon icon = Icon;
            if (icon == null) return;
            var image = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                icon.Handle, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            foreach (System.Windows.Window window in app.Windows)
                window.Icon = image;
        }

        /// <summary>Windows' apps theme: AppsUseLightTheme 0 means dark; a missing value means light.</summary>
        private static bool ReadWindowsUsesLightTheme()
        {
            try
            {
                object value = Registry.GetValue(PersonalizeKey, "AppsUseLightTheme", 1);
                return !(value is int) || (int)value != 0;
            }
            catch (Exception)
            {
                return true;
            }
        }
    }
}
