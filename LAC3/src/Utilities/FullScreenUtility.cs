using System;
using System.Windows;
using System.Windows.Input;

namespace LAC3.Utilities {
    /// <summary>
    /// Singleton utility class for handling fullscreen functionality
    /// </summary>
    public sealed class FullScreenUtility {
        /// <summary>
        /// Lazy creates the instance once, thread-safely, on first access.
        /// </summary>
        private static readonly Lazy<FullScreenUtility> lazy =
            new Lazy<FullScreenUtility>(() => new FullScreenUtility());

        public static FullScreenUtility Instance {
            get { return lazy.Value; }
        }
        private MainWindow _view;
        private Action<bool> _handler;

        /// <summary>
        /// The mouse-shown bar hides once the pointer is this far below the start line. A swipe
        /// must move at least 10 down to show it. A click can dismiss a touch-shown bar only after
        /// 500 ms.
        /// </summary>
        private const int _mouseOffSet = 45;
        private const int _touchOffSet = 10;
        private const int _timeOffSet = 500;
        private bool _displayTitleBarTouch = false;
        private bool _displayTitleBarMaouse = false;
        private DateTime? _timeStamp = null;
        /// <summary>
        /// Never assigned, so it stays 0.0. The bar appears at y &lt;= 0 and hides again at y &gt;=
        /// 45.
        /// </summary>
        private readonly double _mouseStart;

        /// <summary>
        /// Method to check if calling system has touch capabilities
        /// </summary>
        /// <returns></returns>
        private bool HasTouchEnabled() {
            foreach (TabletDevice device in Tablet.TabletDevices) {
                if (device.Type == TabletDeviceType.Touch) {
                    return true;
                }
            }

            return false;
        }

        private FullScreenUtility() {

        }

        /// <summary>
        /// Set FullScreenMode
        /// </summary>
        /// <param name="view">view to set on FullScreenMode</param>
        /// <param name="handler">Action delegate to be called when FullScreen viewing mode changes</param>
        public void SetFullScreenMode(MainWindow view, Action<bool> handler) {
            // State is reset so a bar shown in an earlier session does not carry over.
            _view = view;
            _handler = handler;
            _displayTitleBarMaouse = false;
            _displayTitleBarTouch = false;
            _timeStamp = null;

            WindowHook.SetFullScreen(_view);

            // set events
            InitializeEvents();

            // start mouse hook service
            MouseHook.Start();
        }

        /// <summary>
        /// Remove fullscreen mode
        /// </summary>
        public void ClearFullScreenMode() {
            // reset values
            _displayTitleBarMaouse = false;
            _displayTitleBarTouch = false;
            _timeStamp = null;

            // ClearFullScreenMode may run before SetFullScreenMode, when no view is stored yet.
            if (_view != null) {
                // remove fullscreen
                WindowHook.ClearFullScreen(_view);
            }

            // remove events
            UninitializeEvents();

            //stop mouse hook service
            MouseHook.stop();
        }

        /// <summary>
        /// Initialize mouse events
        /// </summary>
        private void InitializeEvents() {
            if (HasTouchEnabled()) {
                // Removing before adding keeps repeated SetFullScreenMode calls from attaching a
                // handler twice.
                _view.ManipulationStarting -= ManipulationStarting;
                _view.ManipulationStarting += ManipulationStarting;

                _view.ManipulationCompleted -= ManipulationCompleted;
                _view.ManipulationCompleted += ManipulationCompleted;
            }

            MouseHook.MouseMoveAction -= MouseMove;
            MouseHook.MouseMoveAction += MouseMove;

            _view.MouseDown -= MouseDown;
            _view.MouseDown += MouseDown;
        }

        /// <summary>
        /// Remove mouse events
        /// </summary>
        private void UninitializeEvents() {
            if (HasTouchEnabled() && _view != null) {
                _view.ManipulationStarting -= ManipulationStarting;
                _view.ManipulationCompleted -= ManipulationCompleted;
            }

            MouseHook.MouseMoveAction -= MouseMove;
            if (_view != null)
                _view.MouseDown -= MouseDown;
        }

        /// <summary>
        /// Mouse move event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseMove(object sender, MouseHookEventArgs e) {
            var y = (double)e.Y;

            // While the bar is shown by touch, pointer movement neither shows nor hides it.
            if (!_displayTitleBarTouch) {
                if (y <= _mouseStart) {
                    _displayTitleBarMaouse = true;
                    RaiseNotification();
                    return;
                }

                // Between 0 and 45 the state is left as it is, so the bar does not flicker at the
                // edge.
                if (_displayTitleBarMaouse && y >= _mouseStart + _mouseOffSet) {
                    _displayTitleBarMaouse = false;
                    RaiseNotification();
                }
            }
        }

        /// <summary>
        /// Mouse down event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseDown(object sender, MouseButtonEventArgs e) {
            double y = e.GetPosition(_view).Y;

            // A click hides a touch-shown bar only if 500 ms have passed since the swipe and the
            // click is at least 45 below the window top. Clicks on the bar area keep it.
            if (_timeStamp != null) {
                if (DateTime.Now.Subtract((DateTime)_timeStamp).TotalMilliseconds >= _timeOffSet &&
                    _displayTitleBarTouch && y >= _mouseOffSet) {
                    _displayTitleBarTouch = false;
                    _timeStamp = null;
                    RaiseNotification();
                }
            }
        }

        /// <summary>
        /// Touch manipulation starting event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ManipulationStarting(object sender, ManipulationStartingEventArgs e) {
            // Clearing the time stamp means clicks made during a gesture cannot dismiss the bar.
            _timeStamp = null;
            // Measuring against the window makes the translation relative to the window, not to
            // the touched child.
            e.ManipulationContainer = _view;
            e.Handled = true;
        }

        /// <summary>
        /// Touch manipulation Completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ManipulationCompleted(object sender, ManipulationCompletedEventArgs e) {
            // A downward move of 10 or more anywhere in the window shows the bar, e.g. 12 down. A
            // shorter or upward gesture hides a touch-shown bar.
            if (e.TotalManipulation.Translation.Y >= _touchOffSet) {
                _displayTitleBarTouch = true;
                _timeStamp = DateTime.Now;
            } else {
                _displayTitleBarTouch = false;
                _timeStamp = null;
            }

            RaiseNotification();
            e.Handled = true;
        }

        /// <summary>
        /// Raise handler notification
        /// </summary>
        private void RaiseNotification() {
            // The bar is visible if either the mouse or touch wants it.
            _handler?.Invoke(_displayTitleBarMaouse || _displayTitleBarTouch);
        }
    }
}
