using System.Html;
using System.Runtime.InteropServices.JavaScript;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ZendeNex
{
    /// <summary>
    /// The page's session storage. Values are kept as JSON naming their classes, so
    /// GetSession(key, true) gives back the stored object as it was.
    /// </summary>
    public static class Storage
    {
        /// <summary>
        /// Members whose names start with an underscore belong to the page and are not kept.
        /// </summary>
        private class PageStateResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                if (p.PropertyName.StartsWith("_"))
                    p.Ignored = true;
                return p;
            }
        }

        public static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ContractResolver = new PageStateResolver(),
        };

        public static string ToJson(object value)
        {
            return JsonConvert.SerializeObject(value, typeof(object), Json);
        }

        public static object FromJson(string json, bool classes)
        {
            if (json == null)
                return null;
            return classes ? JsonConvert.DeserializeObject(json, Json) : JsonConvert.DeserializeObject(json);
        }

        private static JSObject Session
        {
            get { return Page.Session(); }
        }

        public static object GetSession(string key, bool classes = false)
        {
            return FromJson((string)Page.Call(Session, "getItem", new object[] { key }), classes);
        }

        public static void SetSession(string key, object value)
        {
            Page.Call(Session, "setItem", new object[] { key, ToJson(value) });
        }

        public static void RemoveSession(string key)
        {
            Page.Call(Session, "removeItem", new object[] { key });
        }
    }
}
