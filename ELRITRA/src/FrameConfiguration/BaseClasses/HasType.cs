/*
 * Base for objects tagged with an enum value, checked at construction since the generic constraint
 * also admits non-enum structs. TypeDescription reads the member's Description attribute by
 * reflection and falls back to the member name.
 */
using System;

namespace ELRITRA.FrameConfiguration.BaseClasses
{
    public abstract class HasType<T> where T : struct, IConvertible
    {
        public HasType()
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T should be an enum");
            }
        }

        public T Type { get; set; }

        public string TypeDescription
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            string s = null;
            var attributes = typeof(T).GetField(Type.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0 && attributes[0] is System.ComponentModel.DescriptionAttribute)
            {
                s = (attributes[0] as System.ComponentModel.DescriptionAttribute).Description;
            }

            // For example, Dual_Front_Back gives "Dual Front-Back", and Quad gives "Quad".
            return s ?? Type.ToString();
        }
    }
}
