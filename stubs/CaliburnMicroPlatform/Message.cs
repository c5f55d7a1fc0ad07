// Stand-in for Caliburn.Micro's Message.Attach attached property (WPF platform part, not served):
// "[Event E] = [Action M]" calls the parameterless method M of the element's DataContext when event E fires.
using System;
using System.Text.RegularExpressions;
using System.Windows;

namespace Caliburn.Micro
{
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        /// <summary>
        /// Action parameters such as [Action M($this)] do not match this pattern, so such a trigger
        /// is ignored; Caliburn.Micro parses and passes them.
        /// </summary>
        private static readonly Regex Trigger = new Regex(@"\[Event\s+(\w+)\]\s*=\s*\[Action\s+(\w+)\]");

        public static string GetAttach(DependencyObject d) => (string)d.GetValue(AttachProperty);

        public static void SetAttach(DependencyObject d, string value) => d.SetValue(AttachProperty, value);

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            foreach (Match trigger in Trigger.Matches((string)e.NewValue ?? ""))
            {
                var eventInfo = d.GetType().GetEvent(trigger.Groups[1].Value);
                var action = new ActionCall((FrameworkElement)d, trigger.Groups[2].Value);
                eventInfo.AddEventHandler(d, Delegate.CreateDelegate(eventInfo.EventHandlerType, action,
                    typeof(ActionCall).GetMethod(nameof(ActionCall.Fire))));
            }
        }

        private class ActionCall
        {
            private readonly FrameworkElement _element;
            private readonly string _methodName;

            public ActionCall(FrameworkElement element, string methodName)
            {
                _element = element;
                _methodName = methodName;
            }

            public void Fire(object sender, EventArgs e)
            {
                var target = _element.DataContext;
                // A method that is missing or takes parameters is silently skipped here, and no
                // Can guard is applied; Caliburn.Micro reports a missing target method.
                target?.GetType().GetMethod(_methodName, Type.EmptyTypes)?.Invoke(target, null);
            }
        }
    }
}
