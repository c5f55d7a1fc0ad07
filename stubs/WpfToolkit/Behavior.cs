// Stand-in for System.Windows.Interactivity (Blend SDK) Behavior<T>, which the registry does not serve.
// Only what LAC3's behaviours use: AssociatedObject, OnAttached and OnDetaching, plus Attach/Detach.
using System;
using System.Windows;

namespace System.Windows.Interactivity
{
    /// <summary>A piece of reusable code that hooks into the element it is attached to.</summary>
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        /// <summary>The element this behaviour is attached to; null while detached.</summary>
        protected T AssociatedObject { get; private set; }

        /// <summary>Attaches the behaviour to an element, which must be a T; one element at a time.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObject) return;
            if (AssociatedObject != null) throw new InvalidOperationException("The behaviour is already attached to another element.");
            T element = dependencyObject as T;
            if (element == null) throw new InvalidOperationException("The behaviour can only be attached to a " + typeof(T).Name + ".");
            AssociatedObject = element;
            OnAttached();
        }

        /// <summary>Detaches the behaviour from its element.</summary>
        public void Detach()
        {
            if (AssociatedObject == null) return;
            OnDetaching();
            AssociatedObject = null;
        }

        /// <summary>Called once AssociatedObject is set: hook the element's events here.</summary>
        protected virtual void OnAttached() { }

        /// <summary>Called while AssociatedObject is still set: unhook the element's events here.</summary>
        protected virtual void OnDetaching() { }
    }
}
