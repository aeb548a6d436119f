using System;
using System.Collections.Generic;

namespace ZendeNex
{
    /// <summary>
    /// Named filters that Bucket runs: "first-load" on each loaded bucket before it is shown, and
    /// "after-remote-load" on the data that the server returned, whose result replaces it.
    /// </summary>
    public class Filters
    {
        private static readonly Dictionary<string, List<Action<object>>> Plain = new Dictionary<string, List<Action<object>>>();
        private static readonly Dictionary<string, List<Action<Await, object>>> Chained = new Dictionary<string, List<Action<Await, object>>>();

        private static List<T> Named<T>(Dictionary<string, List<T>> all, string name)
        {
            List<T> list;
            if (!all.TryGetValue(name, out list))
                all[name] = list = new List<T>();
            return list;
        }

        public static void AddFilter(string name, Action<object> fn)
        {
            Named(Plain, name).Add(fn);
        }

        public static void AddAwFilter(string name, Action<Await, object> fn)
        {
            Named(Chained, name).Add(fn);
        }

        public static void Run(string name, object o)
        {
            foreach (var fn in Named(Plain, name))
                fn(o);
        }

        /// <summary>Runs each filter on the result of the one before; awp gets the last.</summary>
        public static void RunAw(Await awp, string name, object o)
        {
            var a = new Await();
            a.Result = o;
            foreach (var fn in Named(Chained, name))
            {
                var filter = fn;
                a.AddDl(delegate(Await aw) { filter(aw, aw.Result); });
            }
            a.Commit(awp);
        }
    }
}
