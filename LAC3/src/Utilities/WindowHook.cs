using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace LAC3.Utilities {
    /// <summary>
    /// Hook class used as a way to force the window forcibly into fullscreen and
    /// prevent the system from undoing it
    /// </summary>
    internal static class WindowHook {
        [DllImport("user32.dll")]
        private static extern int GetSystemMetrics(int which);

        [DllImport("user32.dll")]
        private static extern void SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter,
            int X, int Y, int width, int height, uint flags);

        private const int SWP_NOMOVE = 0x0002;
        private const int SWP_NOSIZE = 0x0001;
        private const int WM_WINDOWPOSCHANGING = 0x0046;
        private static IntPtr HWND_TOP = IntPtr.Zero;
        private const int SM_CXSCREEN = 0;
        private const int SM_CYSCREEN = 1;
        private const int SWP_SHOWWINDOW = 0x0040;

        private static int ScreenX {
            get { return GetSystemMetrics(SM_CXSCREEN); }
        }

        private static int ScreenY {
            get { return GetSystemMetrics(SM_CYSCREEN); }
        }

        /// <summary>
        /// Method call to set the window as fullscreen.
        /// This will also prevent the window from being taken out of fullscreen.
        /// </summary>
        /// <param name="window">Target main window</param>
        public static void SetFullScreen(MainWindow window) {
            // This call comes before the hook is added, so it is the one resize that goes through;
            // after Lock every later move or resize is vetoed. The window covers the primary
            // screen from the origin, in pixels.
            SetWindowPos(new WindowInteropHelper(window).Handle, HWND_TOP, 0, 0, ScreenX, ScreenY, SWP_SHOWWINDOW);
            Lock(window);
        }

        /// <summary>
        /// Fields must stay in this order because the struct is read from and written back over the
        /// native message data in place.
        /// </summary>
        private struct WINDOWPOS {
            public IntPtr hwnd;
            public IntPtr hwndInsertAfter;
            public int    x;
            public int    y;
            public int    cx;
            public int    cy;
            public int    flags;
        }

        /// <summary>
        /// Every position change gets NOMOVE and NOSIZE added, so the system can still change
        /// z-order or visibility but never position or size. handled stays false, so WPF still
        /// processes the message.
        /// </summary>
        private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
            if (msg == WM_WINDOWPOSCHANGING) {
                var wp = Marshal.PtrToStructure<WINDOWPOS>(lParam);
                wp.flags |= SWP_NOMOVE | SWP_NOSIZE;
                // The edited struct must be written back for the flags to take effect; there is
                // nothing owned in it to free.
                Marshal.StructureToPtr(wp, lParam, false);
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Method call to release the fullscreen lock
        /// </summary>
        /// <param name="window">Target main window</param>
        public static void ClearFullScreen(MainWindow window) {
            Unlock(window);
        }

        /// <summary>
        /// FromVisual gives null until the window has a presentation source, so Lock and Unlock
        /// need the window to be shown first.
        /// </summary>
        private static HwndSource GetWindowSource(MainWindow window) {
            return PresentationSource.FromVisual(window) as HwndSource;
        }

        private static void Lock(MainWindow window) {
            GetWindowSource(window).AddHook(WndProc);
        }

        private static void Unlock(MainWindow window) {
            GetWindowSource(window).RemoveHook(WndProc);
        }
    }
}
