// Replacement for Script#'s System library: the JavaScript behaviour that src/ relies on.
using System.Collections.Generic;
using System.Html;
using System.Reflection;

namespace System
{
    public static class Script
    {
        /// <summary>Evaluates a JavaScript expression in the page.</summary>
        public static object Literal(string js)
        {
            return Page.Evaluate(js);
        }

        public static bool IsUndefined(object o)
        {
            return o == null;
        }

        /// <summary>
        /// Sets the named fields of o, as Script# made an object literal of an [ScriptName("Object")]
        /// class from name/value pairs.
        /// </summary>
        public static void SetFields(object o, object[] nameValuePairs)
        {
            for (int i = 0; i + 1 < nameValuePairs.Length; i += 2)
            {
                var field = o.GetType().GetField((string)nameValuePairs[i]);
                var v = nameValuePairs[i + 1];
                field.SetValue(o, v == null || field.FieldType.IsInstanceOfType(v) ? v : Convert.ChangeType(v, field.FieldType));
            }
        }

        /// <summary>JavaScript's a || b.</summary>
        public static T Value<T>(T a, T b)
        {
            return EqualityComparer<T>.Default.Equals(a, default(T)) ? b : a;
        }
    }

    public class Date
    {
        private readonly long _ms;

        private Date(long ms)
        {
            _ms = ms;
        }

        public static Date Now
        {
            get { return new Date(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()); }
        }

        /// <summary>
        /// Milliseconds since 1970 as Script# typed them, an int: they wrap, and the difference of
        /// two calls less than 24 days apart is still right.
        /// </summary>
        public int GetTime()
        {
            return unchecked((int)_ms);
        }
    }

    /// <summary>
    /// Script#'s untyped object: a string-keyed map made from name/value pairs.
    /// </summary>
    public class Dictionary
    {
        private readonly Dictionary<string, object> _items;

        private Dictionary(Dictionary<string, object> items)
        {
            _items = items;
        }

        public Dictionary(params object[] nameValuePairs)
        {
            _items = new Dictionary<string, object>();
            for (int i = 0; i + 1 < nameValuePairs.Length; i += 2)
                _items[(string)nameValuePairs[i]] = nameValuePairs[i + 1];
        }

        public object this[string key]
        {
            get { object v; return _items.TryGetValue(key, out v) ? v : null; }
            set { _items[key] = value; }
        }

        public static explicit operator Dictionary(Dictionary<string, object> d)
        {
            return d == null ? null : new Dictionary(d);
        }

        public static explicit operator Dictionary<string, object>(Dictionary d)
        {
            return d == null ? null : d._items;
        }
    }

    public static class ScriptExtensions
    {
        /// <summary>JavaScript's charAt: "" out of range.</summary>
        public static string CharAt(this string s, int i)
        {
            return i >= 0 && i < s.Length ? s[i].ToString() : "";
        }

        /// <summary>The items from index on.</summary>
        public static List<T> Extract<T>(this List<T> list, int index)
        {
            return list.GetRange(Math.Min(index, list.Count), Math.Max(list.Count - index, 0));
        }

        extension(Type)
        {
            /// <summary>JavaScript's typeof.</summary>
            public static string GetScriptType(object o)
            {
                switch (o)
                {
                    case null: return "undefined";
                    case string: return "string";
                    case bool: return "boolean";
                    case Delegate: return "function";
                    case IConvertible c when c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Decimal: return "number";
                    default: return "object";
                }
            }

            /// <summary>JavaScript's delete o[name]: the member goes back to unset.</summary>
            public static void DeleteField(object o, string name)
            {
                var field = o.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                    field.SetValue(o, null);
            }
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.All)]
    public class AlternateSignatureAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class PreserveCaseAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class ScriptNameAttribute : Attribute
    {
        public ScriptNameAttribute(string name) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ImportedAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class IgnoreNamespaceAttribute : Attribute { }
}

namespace ZendeNex
{
    /// <summary>SvgFruit.cs marks its constants [PreserveCase] importing only ZendeNex.</summary>
    public class PreserveCaseAttribute : System.Runtime.CompilerServices.PreserveCaseAttribute { }
}
