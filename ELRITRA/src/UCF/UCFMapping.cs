using System;
using System.Reflection;

namespace ELRITRA.UCF
{
    /// <summary>
    /// Ties a member of a Master* export enum to the model value it stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    class UCFMapAttribute : Attribute
    {
        public UCFMapAttribute(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    /// <summary>
    /// Reads the UCFMap attributes of the Master* enums.
    /// </summary>
    static class UCFMapping
    {
        /// <summary>
        /// Name of the TMaster member mapped to value. A value that no member maps keeps its own
        /// name, e.g. CircuitModeType.One_Box is written as "One_Box".
        /// </summary>
        public static string MapEnum<TSource, TMaster>(TSource value)
        {
            foreach (FieldInfo field in typeof(TMaster).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                UCFMapAttribute map = field.GetCustomAttribute<UCFMapAttribute>();
                if (map != null && Equals(map.Value, value))
                {
                    return field.Name;
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// TMaster member named name, or the member whose mapped value has that name. Anything
        /// else gives the first member (Unknown).
        /// </summary>
        public static TMaster ToEnum<TMaster>(string name) where TMaster : struct
        {
            TMaster result;
            if (Enum.TryParse(name, true, out result) && Enum.IsDefined(typeof(TMaster), result))
            {
                return result;
            }
            foreach (FieldInfo field in typeof(TMaster).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                UCFMapAttribute map = field.GetCustomAttribute<UCFMapAttribute>();
                if (map != null && string.Equals(map.Value.ToString(), name, StringComparison.OrdinalIgnoreCase))
                {
                    return (TMaster)field.GetValue(null);
                }
            }
            return default(TMaster);
        }
    }
}
