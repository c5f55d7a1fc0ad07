using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace LACUtilities
{
    public static class Helper
    {
        /// <summary>True when value equals one of options.</summary>
        public static bool IsOneOf<T>(this T value, params T[] options)
        {
            return options.Contains(value);
        }

        /// <summary>The enum value's [Description] text, or its name when it has none.</summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attr = field?.GetCustomAttribute<DescriptionAttribute>();
            return attr != null ? attr.Description : value.ToString();
        }

        public static IEnumerable<T> GetEnumValues<T>() where T : struct
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>Every value of the enum keyed by its description, in declaration order.</summary>
        public static Dictionary<string, T> EnumToDictionary<T>() where T : struct
        {
            var result = new Dictionary<string, T>();
            foreach (var v in GetEnumValues<T>())
            {
                var text = ((Enum)(object)v).GetDescription();
                if (!result.ContainsKey(text))
                    result.Add(text, v);
            }
            return result;
        }
    }

    public static class MathHelper
    {
        /// <summary>value limited to min..max: Clamp(0, -1, 5) is 0.</summary>
        public static T Clamp<T>(T min, T value, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0) return min;
            if (value.CompareTo(max) > 0) return max;
            return value;
        }

        /// <summary>min &lt;= value &lt;= max.</summary>
        public static bool InRange<T>(T min, T value, T max) where T : IComparable<T>
        {
            return value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;
        }

        /// <summary>min &lt;= value &lt; max, as for an index into a list of length max.</summary>
        public static bool InRangeExcludingMax<T>(T min, T value, T max) where T : IComparable<T>
        {
            return value.CompareTo(min) >= 0 && value.CompareTo(max) < 0;
        }

        /// <summary>value lies between the two ends, whichever is larger (ends included).</summary>
        public static bool InBetween<T>(T end1, T end2, T value) where T : IComparable<T>
        {
            return end1.CompareTo(end2) <= 0 ? InRange(end1, value, end2) : InRange(end2, value, end1);
        }

        public static T Min<T>(T a, T b) where T : IComparable<T> => a.CompareTo(b) <= 0 ? a : b;

        public static T Max<T>(T a, T b) where T : IComparable<T> => a.CompareTo(b) >= 0 ? a : b;
    }

    public static class PropertyHelper
    {
        /// <summary>The name of the property in the lambda: (x =&gt; x.Humidity) gives "Humidity".</summary>
        public static string GetPropertyName<T>(Expression<Func<T, object>> property)
        {
            Expression body = property.Body;
            if (body is UnaryExpression u)
                body = u.Operand;
            return ((MemberExpression)body).Member.Name;
        }

        /// <summary>
        /// Equal values, or objects of one type whose public properties are all equal.
        /// </summary>
        public static bool IsEqual<T>(T a, T b)
        {
            if (Equals(a, b)) return true;
            if (a == null || b == null || a.GetType() != b.GetType()) return false;
            var type = a.GetType();
            if (type.IsPrimitive || type.IsEnum || a is string) return false;
            return DifferingProperties(a, b).Count == 0;
        }

        /// <summary>Names of the public readable properties whose values differ between a and b.</summary>
        public static List<string> DifferingProperties<T>(T a, T b)
        {
            return ReadableProperties(typeof(T))
                .Where(p => !Equals(p.GetValue(a), p.GetValue(b)))
                .Select(p => p.Name)
                .ToList();
        }

        /// <summary>Copies the named properties from source into target (those it can write).</summary>
        public static void CopyPropertiesFrom<T>(this T target, T source, IEnumerable<string> names)
        {
            foreach (var name in names)
            {
                var p = typeof(T).GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (p != null && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                    p.SetValue(target, p.GetValue(source));
            }
        }

        private static IEnumerable<PropertyInfo> ReadableProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0);
        }
    }

    /// <summary>Plane geometry on screen and model points.</summary>
    public static class ModelUtilities
    {
        public static float Distance(PointF a, PointF b)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        public static float Distance(float x1, float y1, float x2, float y2)
        {
            return Distance(new PointF(x1, y1), new PointF(x2, y2));
        }

        /// <summary>
        /// Crossing of the line through p1, p2 with the line through p3, p4. t1 is the position
        /// along p1-p2 (0 at p1, 1 at p2), t2 along p3-p4. Returns true when the two segments
        /// themselves cross (both in 0..1); parallel lines give false with t1 = t2 = 0.
        /// </summary>
        public static bool LineSLineS(PointF p1, PointF p2, PointF p3, PointF p4, out double t1, out double t2)
        {
            double d1x = p2.X - p1.X, d1y = p2.Y - p1.Y;
            double d2x = p4.X - p3.X, d2y = p4.Y - p3.Y;
            double den = d1x * d2y - d1y * d2x;
            if (Math.Abs(den) < 1e-12)
            {
                t1 = t2 = 0;
                return false;
            }
            double ex = p3.X - p1.X, ey = p3.Y - p1.Y;
            t1 = (ex * d2y - ey * d2x) / den;
            t2 = (ex * d1y - ey * d1x) / den;
            return t1 >= 0 && t1 <= 1 && t2 >= 0 && t2 <= 1;
        }

        public static bool LineSLineS(PointF p1, PointF p2, PointF p3, PointF p4, out double t1)
        {
            return LineSLineS(p1, p2, p3, p4, out t1, out double _);
        }

        /// <summary>Distance from point (px, py) to the segment (ax, ay)-(bx, by).</summary>
        public static float PntToSegmentDistance(float px, float py, float ax, float ay, float bx, float by)
        {
            double dx = bx - ax, dy = by - ay;
            double len2 = dx * dx + dy * dy;
            double t = len2 == 0 ? 0 : ((px - ax) * dx + (py - ay) * dy) / len2;
            t = Math.Max(0, Math.Min(1, t));
            double cx = ax + t * dx - px, cy = ay + t * dy - py;
            return (float)Math.Sqrt(cx * cx + cy * cy);
        }
    }
}
