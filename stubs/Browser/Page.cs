// Replacement for Script#'s runtime: the [JSImport] binding through which the stubs of System,
// System.Html and jQueryApi hand each call on to the page (stubs/Browser/binding.js).
using System.Runtime.InteropServices.JavaScript;

namespace System.Html
{
    internal static partial class Page
    {
        public const string Module = "binding";

        [JSImport("select", Module)]
        public static partial JSObject Select([JSMarshalAs<JSType.Any>] object x);

        [JSImport("fromHtml", Module)]
        public static partial JSObject FromHtml(string html);

        [JSImport("ofDocument", Module)]
        public static partial JSObject OfDocument();

        [JSImport("ofWindow", Module)]
        public static partial JSObject OfWindow();

        [JSImport("body", Module)]
        public static partial JSObject Body();

        [JSImport("onReady", Module)]
        public static partial void OnReady([JSMarshalAs<JSType.Function>] Action fn);

        [JSImport("call", Module)]
        [return: JSMarshalAs<JSType.Any>]
        public static partial object Call(JSObject target, string method, [JSMarshalAs<JSType.Array<JSType.Any>>] object[] args);

        [JSImport("get", Module)]
        [return: JSMarshalAs<JSType.Any>]
        public static partial object Get(JSObject target, string name);

        [JSImport("set", Module)]
        public static partial void Set(JSObject target, string name, [JSMarshalAs<JSType.Any>] object value);

        [JSImport("makeObject", Module)]
        public static partial JSObject MakeObject(string[] names, [JSMarshalAs<JSType.Array<JSType.Any>>] object[] values);

        [JSImport("on", Module)]
        public static partial JSObject On(JSObject jq, string events, string selector, [JSMarshalAs<JSType.Function<JSType.Object>>] Action<JSObject> fn);

        [JSImport("animate", Module)]
        public static partial JSObject Animate(JSObject jq, JSObject props, JSObject options, [JSMarshalAs<JSType.Function>] Action complete);

        [JSImport("draggable", Module)]
        public static partial JSObject Draggable(JSObject jq, JSObject options);

        [JSImport("droppable", Module)]
        public static partial JSObject Droppable(JSObject jq, JSObject options, [JSMarshalAs<JSType.Function<JSType.Object, JSType.Object>>] Action<JSObject, JSObject> drop);

        [JSImport("setTimer", Module)]
        public static partial void SetTimer([JSMarshalAs<JSType.Function>] Action fn, int ms);

        [JSImport("evaluate", Module)]
        [return: JSMarshalAs<JSType.Any>]
        public static partial object Evaluate(string js);

        [JSImport("session", Module)]
        public static partial JSObject Session();

        [JSImport("context", Module)]
        public static partial JSObject Context(JSObject canvas, string kind);

        /// <summary>
        /// A value as the page takes it: stub wrappers give their JavaScript object, a Dictionary
        /// becomes a plain object, and whole numbers of any width become numbers.
        /// </summary>
        public static object ToJs(object value)
        {
            switch (value)
            {
                case null: return null;
                case jQueryApi.jQueryObject jq: return jq.Js;
                case Element el: return el.Js;
                // A Dictionary reaches the page as a plain object built from its entries, with the
                // values converted as well. Changes the page makes to that object do not come back
                // to the Dictionary, unlike Script#, where a Dictionary is itself the JavaScript
                // object.
                case Dictionary d: return ToJs((Collections.Generic.Dictionary<string, object>)d);
                case Collections.Generic.IDictionary<string, object> d:
                    var names = new string[d.Count];
                    var values = new object[d.Count];
                    int i = 0;
                    foreach (var kv in d)
                    {
                        names[i] = kv.Key;
                        values[i++] = ToJs(kv.Value);
                    }
                    return MakeObject(names, values);
                case int n: return (double)n;
                case long n: return (double)n;
                case float n: return (double)n;
                default: return value;
            }
        }

        public static object[] ToJs(object[] values)
        {
            var r = new object[values.Length];
            for (int i = 0; i < values.Length; i++)
                r[i] = ToJs(values[i]);
            return r;
        }
    }
}
