using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace LAC3
{
	/// <summary>Causes event in control with Behavior to bubble up (e.g. mouswheel on datagrid to report scrollevent).</summary>
	public sealed class BubbleScrollEvent : Behavior<UIElement>
	{
		protected override void OnAttached()
		{
			base.OnAttached();

			AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
		}

		protected override void OnDetaching()
		{
			AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
			base.OnDetaching();
		}

		private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Marking the preview handled stops the inner control from scrolling. A new MouseWheel
			// event is then raised from the element, and it bubbles to ancestors such as an outer
			// ScrollViewer.
			e.Handled = true;
			var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) {RoutedEvent = UIElement.MouseWheelEvent};
			AssociatedObject.RaiseEvent(e2);
		}
	}
}
