// Replacement for Script#'s jQueryApi: every call is handed on to the real jQuery in the page.
using System;
using System.Html;
using System.Runtime.InteropServices.JavaScript;

namespace jQueryApi
{
    public delegate void jQueryEventHandler(jQueryEvent e);

    public static class jQuery
    {
        public static jQueryObject Select(string selector)
        {
            return new jQueryObject(Page.Select(selector));
        }

        public static jQueryObject FromHtml(string html)
        {
            return new jQueryObject(Page.FromHtml(html));
        }

        public static jQueryObject FromObject(object o)
        {
            // A jQueryObject passed in is returned as the same wrapper, unlike jQuery, where
            // $(obj) makes a new jQuery object holding the same elements.
            return o as jQueryObject ?? new jQueryObject(Page.Select(Page.ToJs(o)));
        }

        public static jQueryObject FromElement(Element e)
        {
            return new jQueryObject(Page.Select(e.Js));
        }

        public static jQueryObject Document
        {
            get { return new jQueryObject(Page.OfDocument()); }
        }

        public static jQueryObject Window
        {
            get { return new jQueryObject(Page.OfWindow()); }
        }

        public static void OnDocumentReady(Action fn)
        {
            Page.OnReady(fn);
        }
    }

    public class jQueryEvent
    {
        internal readonly JSObject Js;

        internal jQueryEvent(JSObject js)
        {
            Js = js;
        }

        public int Button
        {
            get { return Convert.ToInt32(Page.Get(Js, "button") ?? 0); }
        }

        public bool CtrlKey
        {
            get { return Page.Get(Js, "ctrlKey") is true; }
        }

        public int Which
        {
            get { return Convert.ToInt32(Page.Get(Js, "which") ?? 0); }
        }

        public void PreventDefault()
        {
            Page.Call(Js, "preventDefault", new object[0]);
        }

        public Element Target
        {
            get { return new Element((JSObject)Page.Get(Js, "target")); }
        }
    }

    public class jQueryObject
    {
        internal readonly JSObject Js;

        internal jQueryObject(JSObject js)
        {
            Js = js;
        }

        private object Call(string method, params object[] args)
        {
            return Page.Call(Js, method, Page.ToJs(args));
        }

        private jQueryObject Chain(string method, params object[] args)
        {
            // Every chained call makes a new wrapper, even where jQuery returns the same object
            // (append, addClass and others). Wrappers therefore cannot be compared by reference,
            // although they share the page's object.
            return new jQueryObject((JSObject)Call(method, args));
        }

        public int Length
        {
            get { return Convert.ToInt32(Page.Get(Js, "length")); }
        }

        public jQueryObject Append(object content) { return Chain("append", content); }
        public jQueryObject AppendTo(object target) { return Chain("appendTo", target); }
        public jQueryObject Prepend(object content) { return Chain("prepend", content); }
        public jQueryObject PrependTo(object target) { return Chain("prependTo", target); }
        public jQueryObject Empty() { return Chain("empty"); }
        public jQueryObject Remove() { return Chain("remove"); }
        public jQueryObject Find(string selector) { return Chain("find", selector); }
        public jQueryObject Closest(string selector) { return Chain("closest", selector); }
        public jQueryObject AddClass(string names) { return Chain("addClass", names); }
        public jQueryObject RemoveClass(string names) { return Chain("removeClass", names); }
        public jQueryObject Attribute(string name, string value) { return Chain("attr", name, value); }
        public string GetAttribute(string name) { return (string)Call("attr", name); }
        public jQueryObject CSS(Dictionary css) { return Chain("css", css); }
        public jQueryObject Html(string html) { return Chain("html", html); }
        public jQueryObject Trigger(string eventName) { return Chain("trigger", eventName); }
        public jQueryObject Off(string events) { return Chain("off", events); }
        public jQueryObject Focus() { return Chain("focus"); }
        public string GetValue() { return (string)Call("val"); }
        public int GetWidth() { return Convert.ToInt32(Call("width")); }
        public int GetHeight() { return Convert.ToInt32(Call("height")); }

        public jQueryObject On(string events, jQueryEventHandler handler)
        {
            return On(events, null, handler);
        }

        public jQueryObject On(string events, string selector, jQueryEventHandler handler)
        {
            return new jQueryObject(Page.On(Js, events, selector, e => handler(new jQueryEvent(e))));
        }

        public jQueryObject Click(jQueryEventHandler handler)
        {
            return On("click", handler);
        }

        /// <summary>
        /// The options' "complete" callback runs once for each animated element, as in jQuery.
        /// </summary>
        public jQueryObject Animate(Dictionary properties, Dictionary options)
        {
            var complete = (Action)options["complete"];
            var rest = new Dictionary();
            foreach (var kv in (System.Collections.Generic.Dictionary<string, object>)options)
                if (kv.Key != "complete")
                    rest[kv.Key] = kv.Value;
            return new jQueryObject(Page.Animate(Js, (JSObject)Page.ToJs(properties), (JSObject)Page.ToJs(rest), complete ?? delegate { }));
        }
    }
}
