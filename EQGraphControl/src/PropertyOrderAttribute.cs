/*
 * Attribute for any target that stores an integer given at construction and returns it through
 * Order.
 */
using System;

namespace EQGraphControl
{
    [AttributeUsage(AttributeTargets.All)]
    public class PropertyOrderAttribute : Attribute
    {
        private int order;

        public PropertyOrderAttribute(int order)
        {
            this.order = order;
        }

        public int Order
        {
            get { return order; }
        }
    }
}
