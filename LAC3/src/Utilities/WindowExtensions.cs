/*
 * Extension helpers that search the WPF visual tree, keep Windows Forms panels sized together, and
 * keep a WPF window on screen. The tree searches go up to the nearest ancestor of the requested
 * type or down depth first. The panel helpers chain resizes from a hosted panel to an outer panel
 * and on to an inner one at a fixed margin. EnsureVisible clamps a window to the virtual screen
 * and then to its monitor's working area, scaled from device pixels by the magnification helpers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using ELRITRA;

namespace LAC3.Utilities
{
    public static class WindowExtensions
	{
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            // Only strict ancestors are tested; a null child yields null.
            if (child == null) return null;

            T parent = null;

            var parentObject = VisualTreeHelper.GetParent(child);

            while (parentObject != null)
            {
                parent = parentObject as T;
                if (parent != null)
                {
                    return parent;
                }
                parentObject = VisualTreeHelper.GetParent(parentObject);
            }

            return null;
        }

        /// <summary>
        /// Recursive method to find a target Visual Element within visual element
        /// Used to find TabPanel for TabControl
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <returns></returns>
        public static T FindVisualDescendant<T>(this Visual element) where T : Visual
        {
            if (element == null)
                return null;

            // Unlike FindParent, the element itself is returned when it is already a T.
            var target = element as T;
            if (target != null)
                return target;

            (element as FrameworkElement)?.ApplyTemplate();

            // ApplyTemplate above builds a templated control's visual children before they are
            // counted, so a control not yet laid out can still be searched; the first match in
            // depth-first order wins.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); ++i)
            {
                T match = FindVisualDescendant<T>(VisualTreeHelper.GetChild(element, i) as Visual);
                if (match != null)
                    return match;
            }

            return null;
        }

        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    // Descends below matches as well, yielding every T in depth-first order,
                    // parent before children; nothing is walked until the sequence is enumerated.
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Method used to mate a hosted panel with a tabcontrol
        /// </summary>
        /// <param name="hostedPanel"></param>
        /// <param name="outerPanel"></param>
        /// <param name="innerPanel"></param>
        public static void ConnectHeights(this Panel hostedPanel, DoubleBufferPanel outerPanel, DoubleBufferPanel innerPanel) 
        {
            // The margin is taken once from the current sizes and kept. Example: outer 300, inner
            // 260 gives 40, so a hosted height of 500 makes outer 500 and inner 460.
            int yDifference = (outerPanel.Height - innerPanel.Height);
            outerPanel.Height = hostedPanel.Height;
            innerPanel.Height = hostedPanel.Height - yDifference;

            // Hosted resizes set the outer height, whose own SizeChanged then sets the inner
            // height; each call adds another pair of handlers.
            hostedPanel.SizeChanged += (o, r) =>
            {
                outerPanel.Height = hostedPanel.Height;
            };

            outerPanel.SizeChanged += (o, r) =>
            {
                innerPanel.Height = outerPanel.Height - yDifference;
            };
        }

        public static void ConnectSize(this Panel hostedPanel, DoubleBufferPanel outerPanel, DoubleBufferPanel innerPanel) {
            // As ConnectHeights, with a second margin for width.
            int yDifference =  (outerPanel.Height - innerPanel.Height);
            int xDifference =  (outerPanel.Width - innerPanel.Width);
            outerPanel.Height = hostedPanel.Height;
            outerPanel.Width = hostedPanel.Width;

            innerPanel.Height = hostedPanel.Height - yDifference;
            innerPanel.Width = hostedPanel.Width - xDifference;
            hostedPanel.SizeChanged += (o, r) =>
            {
                outerPanel.Height = hostedPanel.Height;
                outerPanel.Width = hostedPanel.Width;
            };

            outerPanel.SizeChanged += (o, r) =>
            {
                innerPanel.Height = outerPanel.Height - yDifference;
                innerPanel.Width = outerPanel.Width - xDifference;
            };
        }

        /// <summary>
        /// Cross-platform method to enforce new width & height (for use when a monitor is lost or something similar).
        /// </summary>
        /// <param name="win">The window triggering this method from within itself. 
        /// An example call would be `this.EnsureVisible()`</param>
        public static void EnsureVisible(this Window win)
        {
            // Clamps to the virtual screen spanning all monitors: width is capped, then Left is
            // pushed in from both sides. Example: virtual left 0, width 1920, a window 800 wide at
            // Left 1500 moves to 1120.
            win.Width  = Math.Min(win.Width, SystemParameters.VirtualScreenWidth);
            win.Left   = Math.Max(win.Left, SystemParameters.VirtualScreenLeft);
            win.Left   = Math.Min(win.Left, SystemParameters.VirtualScreenLeft + 
                                            SystemParameters.VirtualScreenWidth - win.Width);

            win.Height = Math.Min(win.Height, SystemParameters.VirtualScreenHeight);
            win.Top    = Math.Max(win.Top, SystemParameters.VirtualScreenTop);
            win.Top    = Math.Min(win.Top, SystemParameters.VirtualScreenTop + 
                                           SystemParameters.VirtualScreenHeight - win.Height);

            // A second pass uses the working area of the window's monitor in WPF units; only
            // height and top are clamped to it.
            var rect   = win.GetScreenDpiRect();

            win.Height = Math.Min(win.Height, rect.Height);
            win.Top    = Math.Max(win.Top, rect.Top);
            win.Top    = Math.Min(win.Top, rect.Top + rect.Height - win.Height);
        }

        /// <summary>
        /// Method to determine Window's screen DPI then convert it to a cross-platform ratio
        /// </summary>
        /// <param name="win">The window triggering this method from within itself. 
        /// An example call would be `var screenRect   = this.GetScreenDpiRect()`</param>
        /// <returns>Rectangle of resized window according to DPI</returns>
        public static Rect GetScreenDpiRect(this Window win)
        {
            // Only the X factor divides all four edges. Example: at 150% scaling M11 is 1.5, so a
            // working-area height of 1080 pixels becomes 720.
            var dpi    = win.XMagnification();
            var screen = win.Screen();
            return new Rect {
                X      = screen.WorkingArea.X / dpi,
                Y      = screen.WorkingArea.Y / dpi, 
                Width  = screen.WorkingArea.Width / dpi, 
                Height = screen.WorkingArea.Height / dpi
            };
        }

        /// <summary>
        /// M11 and M22 of TransformToDevice are the horizontal and vertical scale from WPF units to
        /// device pixels, 1.0 at 96 DPI.
        /// </summary>
        public static double XMagnification(this Window win) =>
            PresentationSource.FromVisual(win).CompositionTarget.TransformToDevice.M11;

        public static double YMagnification(this Window win) =>
            PresentationSource.FromVisual(win).CompositionTarget.TransformToDevice.M22;

        /// <summary>
        /// FromHandle picks the monitor holding the largest part of the window.
        /// </summary>
        public static Screen Screen(this Window win) => 
            System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(win).Handle);
	}
}
