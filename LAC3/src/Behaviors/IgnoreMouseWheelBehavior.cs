/*
 * Swallows wheel input at the tunnelling preview stage of the attached element, then raises a new
 * bubbling MouseWheel event from that element with the same device, timestamp and delta.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Input;

namespace LAC3.Behaviors {
    public sealed class IgnoreMouseWheelBehavior : Behavior<UIElement> {
        protected override void OnAttached() {
            base.OnAttached();
            AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
        }

        protected override void OnDetaching() {
            AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
            base.OnDetaching();
        }

        void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e) {
            e.Handled = true;
            var routedEvent              = UIElement.MouseWheelEvent;
            // The replacement is raised as MouseWheel only, so this preview handler does not run
            // again for it.
            var newEvent                 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            newEvent.RoutedEvent         = routedEvent;
            AssociatedObject.RaiseEvent(newEvent);
        }
    }
}
