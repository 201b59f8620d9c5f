// Stand-in for the Boo.Lang runtime (not served by NuGet here): ICallable and the few
// RuntimeServices helpers that the scripts call.
using System;

namespace Boo.Lang
{
    public interface ICallable
    {
        object Call(object[] args);
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>Numbers compare by value across types (a long 0 equals an int 0); others by Equals.</summary>
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == null || rhs == null) return lhs == rhs;
            if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
            return lhs.Equals(rhs);
        }

        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            return toType == typeof(string) ? value.ToString() : Convert.ChangeType(value, toType);
        }

        public static int UnboxInt32(object value) { return Convert.ToInt32(value); }

        static bool IsNumber(object o) { return o is int || o is long || o is double || o is float || o is short || o is byte || o is decimal; }
    }
}
