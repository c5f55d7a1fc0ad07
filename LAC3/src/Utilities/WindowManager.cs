using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace LAC3.Utilities
{
    /// <summary>
    /// Opens, finds and closes the main window's child windows (EQ, options, QR code): at most one
    /// window of each type is open, owned by the main window once it has loaded.
    /// </summary>
    public class WindowManager
    {
        private readonly List<Window> _windows = new List<Window>();
        private Window _owner;

        /// <summary>
        /// Brings up the window of type T: an open one is restored and activated, otherwise a new
        /// one is created and shown. The arguments go to T's constructor when T has one taking
        /// them; otherwise T is created with no arguments.
        /// </summary>
        public T ToggleWindow<T>(params object[] args) where T : Window
        {
            T window = _windows.OfType<T>().FirstOrDefault();
            if (window != null)
            {
                if (window.WindowState == WindowState.Minimized)
                    window.WindowState = WindowState.Normal;
                window.Activate();
                return window;
            }

            Type[] argTypes = (args ?? new object[0]).Select(a => a?.GetType() ?? typeof(object)).ToArray();
            bool takesArgs = argTypes.Length > 0 && typeof(T).GetConstructor(argTypes) != null;
            window = takesArgs ? (T)Activator.CreateInstance(typeof(T), args) : (T)Activator.CreateInstance(typeof(T));

            if (_owner != null && _owner != window && _owner.IsLoaded)
                window.Owner = _owner;
            _windows.Add(window);
            window.Closed += (o, e) => _windows.Remove(window);
            window.Show();
            return window;
        }

        /// <summary>Closes every open window of type T (none open does nothing).</summary>
        public void Close<T>() where T : Window
        {
            foreach (T window in _windows.OfType<T>().ToList())
                window.Close();
        }

        /// <summary>Closes every window opened through this manager.</summary>
        public void CloseChildren()
        {
            foreach (Window window in _windows.ToList())
                window.Close();
        }

        /// <summary>
        /// Called once the main window has loaded: it becomes the owner of the child windows, so
        /// they stay above it and minimize with it, including those opened before it loaded.
        /// </summary>
        public void AfterWindowLoad(Window mainWindow)
        {
            _owner = mainWindow;
            foreach (Window window in _windows.Where(w => w != mainWindow))
                window.Owner = mainWindow;
        }
    }
}
