/*
 * Wraps a list of enum-typed components in an object that itself carries an enum Type. Items go
 * into a private inner collection whose filter and flag drive HasComponent and IsEnabled. Lookups
 * by enum value or by display text return the first match, or the subclass's NullType()
 * placeholder instead of null.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ELRITRA.FrameConfiguration.BaseClasses;

namespace ELRITRA.FrameConfiguration.BaseClasses
{
    public abstract class ComponentCollection<T, U, V> : HasType<T>
        where T : struct, IConvertible
        where U : struct, IConvertible
        where V : HasType<U>
    {
        /// <summary>
        /// Gives the abstract ComponentCollection&lt;V&gt; a concrete type so the inner list can be
        /// created.
        /// </summary>
        private class CollectionValues : ComponentCollection<V>
        {
            public CollectionValues() : base() { }
        }
        private ComponentCollection<V> _Components = new CollectionValues();
        private bool _IsEnabled = true;

        protected abstract V NullType();

        public bool HasComponent
        {
            get { return (GetComponent().HasComponent); }
        }

        public bool IsEnabled
        {
            // A choice needs the inner collection's own check (more than one filtered item and its
            // flag) and this object's flag to be true.
            get { return GetComponent().IsEnabled && _IsEnabled; }
            set { _IsEnabled = value; }
        }

        public ComponentCollection<V> Components
        {
            get { return GetComponent(); }
        }

        public ComponentCollection()
        {
        }

        public ComponentCollection(IEnumerable<V> items)
        {
            Additems(items);
        }

        public ComponentCollection(params V[] items)
        {
            Additems(items);
        }

        public ComponentCollection(IEnumerable<V> items, U defaultValue)
        {
            Additems(items, defaultValue);
        }

        public virtual V GetComponent(U value)
        {
            V v = GetComponent().FirstOrDefault(x => Equal(x.Type, value));
            if(v == null)
            {
                v = NullType();
            }
            return v;
       }

        public virtual V GetComponent(string value)
        {
            V v = GetComponent().FirstOrDefault(x => x.TypeDescription == value);
            if (v == null)
            {
                v = NullType();
            }
            return v;
        }

        protected virtual void Additems(IEnumerable<V> items, U? defaultValue = null)
        {
            _Components.AddRange(items);
            // With items A, B, C and defaultValue B the default becomes B. With no defaultValue
            // the predicate is always true, so it becomes A. If nothing matches, null is stored
            // and the inner getter falls back to its first filtered item.
            Components.DefaultComponent = Components.FirstOrDefault(v => defaultValue.HasValue ? Equal(v.Type, defaultValue.Value) : true);
        }

        protected virtual bool Equal(U x, U y)
        {
            return EqualityComparer<U>.Default.Equals(x, y);
        }

        protected virtual ComponentCollection<V> GetComponent()
        {
            return _Components;
        }
    }
}
