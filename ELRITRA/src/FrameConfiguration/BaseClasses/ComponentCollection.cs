using ELRITRA.FrameConfiguration.BaseClasses;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace ELRITRA.FrameConfiguration.BaseClasses
{
    /// <summary>
    /// List of allowed choices with an optional filter and default. Every read goes through
    /// GetComponents, so the filter shapes count, descriptions, default and IsEnabled alike.
    /// </summary>
    public abstract class ComponentCollection<T> : Collection<T>
    {
        private bool _IsEnabled = true;
        private T _DefaultComponent;
        private Predicate<T> _Filter;

        // Returns true is the collection has at least one component in it
        public bool HasComponent
        {
            // Counts the filtered items, not the raw list, so a filter that hides everything makes
            // this false while items remain stored.
            get { return (GetComponents().Count() > 0); }
        }

        // Returns the Description (ToString()) of all the components in the collection
        public string[] Descriptions
        {
            get { return (GetComponents().Select(t => t.ToString()).ToArray()); }
        }

        // Returns true is there is a choice of components i.e. the count is greater than 1
        public bool IsEnabled
        {
            // A single visible option is not a choice, so one item reads as disabled even when the
            // flag is true.
            get { return (GetComponents().Count() > 1 && _IsEnabled); }
            set { _IsEnabled = value; }
        }

        // Returns the default component for the collection. If that is set then returns the set component or if not set
        // returns the first component in the collection if there are components in it
        public T DefaultComponent
        {
            get
            {
                IEnumerable<T> cols = GetComponents();
                // A stored default that the current filter hides is ignored and the first visible
                // item is used; with nothing visible this is default(T), null for reference types.
                if (_DefaultComponent == null || !cols.Contains(_DefaultComponent))
                {
                    return cols.FirstOrDefault();
                }
                
                return _DefaultComponent;
            }
            set
            {
                _DefaultComponent = value;
            }
        }

        // Returns the default components ToString() description
        public string DefaultComponentDescription
        {
            get
            {
                if (DefaultComponent == null)
                {
                    return string.Empty;
                }
                return DefaultComponent.ToString();
            }
        }

        // If set will override the the predicate to a custom call, default predicate is to select all items
        public Predicate<T> Filter
        {
            // A null filter is read as accept-all, so assigning null restores the full list.
            private get { var pred = _Filter; return pred != null ? pred : t => true; }
            set { _Filter = value; }
        }

        // Adds a collection of allowable component(s)
        public ComponentCollection(IEnumerable<T> items)
        {
            AddItems(items);
        }
        
        // Adds an array of allowable component(s)
        public ComponentCollection(params T[] items)
        {
            AddItems(items);
        }

        // Constructor to be used for inheritance
        public ComponentCollection()
        {

        }

        // Adds an array of allowable component(s)
        public void AddRange(params T[] items)
        {
            AddItems(items);
        }

        // Adds a collection of allowable component(s)
        public void AddRange(IEnumerable<T> items)
        {
            AddItems(items);
        }

        // Adds a collection of allowable component(s)
        protected virtual void AddItems(IEnumerable<T> items)
        {
            if (items != null)
            {
                foreach (T item in items)
                {
                    // Null items are dropped silently, so the count can be lower than the number
                    // of items passed in.
                    if (item != null)
                    {
                        this.Add(item);
                    }
                }
            }
        }

        // Override this to use more complex filters
        protected virtual IEnumerable<T> GetComponents()
        {
            return this.Where(t => Filter(t));
        }
    }
}
