// Replacement for Script#'s jQueryApi.UI: draggable and droppable handed on to the real jQuery UI.
using System;
using System.Html;
using System.Runtime.InteropServices.JavaScript;

namespace jQueryApi.UI.Interactions
{
    /// <summary>
    /// The ui argument of a drop: the element being dragged.
    /// </summary>
    public class DropEvent
    {
        public jQueryObject Draggable;
    }

    public static class InteractionsExtensions
    {
        public static jQueryObject Draggable(this jQueryObject jq, Dictionary options)
        {
            return new jQueryObject(Page.Draggable(jq.Js, (JSObject)Page.ToJs(options)));
        }

        public static jQueryObject Droppable(this jQueryObject jq, Dictionary options, Action<jQueryEvent, DropEvent> drop)
        {
            return new jQueryObject(Page.Droppable(jq.Js, (JSObject)Page.ToJs(options), (e, ui) =>
                drop(new jQueryEvent(e), new DropEvent { Draggable = new jQueryObject((JSObject)Page.Get(ui, "draggable")) })));
        }
    }
}

namespace jQueryApi.UI.Widgets
{
}
