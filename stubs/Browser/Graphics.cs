// Replacement for Script#'s System.Html.Media.Graphics: the page's canvas behind the abstract
// ZendeNex.Canvas and ZendeNex.Ctx. Each drawing call is handed on to the canvas's 2d context.
using System.Collections.Generic;
using System.Runtime.InteropServices.JavaScript;
using jQueryApi;
using ZendeNex;

namespace System.Html.Media.Graphics
{
    public class CanvasElement : Canvas
    {
        private readonly JSObject _js;

        /// <summary>The first canvas element of jq, with its width and height.</summary>
        public CanvasElement(jQueryObject jq)
        {
            // Width and height are read once here, so a later change to the page canvas's size is
            // not seen through these fields, unlike the browser's live properties.
            _js = (JSObject)Page.Get(jq.Js, "0");
            width = Convert.ToInt32(Page.Get(_js, "width"));
            height = Convert.ToInt32(Page.Get(_js, "height"));
        }

        public override Ctx getContext(string contextId)
        {
            return new CanvasContext(this, Page.Context(_js, contextId));
        }
    }

    public class CanvasGradient : Grd
    {
        internal readonly JSObject Js;

        internal CanvasGradient(JSObject js)
        {
            Js = js;
        }

        public override void addColorStop(double d, string stl)
        {
            Page.Call(Js, "addColorStop", new object[] { d, stl });
        }
    }

    /// <summary>
    /// The drawing state lives in Ctx's fields: it is written to the page's context before each
    /// drawing call, and save and restore keep it on a stack as the browser keeps its own.
    /// </summary>
    public class CanvasContext : Ctx
    {
        private readonly JSObject _js;
        private readonly Stack<object[]> _saved = new Stack<object[]>();

        internal CanvasContext(Canvas owner, JSObject js)
        {
            canvas = owner;
            _js = js;
            fillStyle = "#000";
            strokeStyle = "#000";
            lineWidth = 1;
            shadowColor = "rgba(0,0,0,0)";
            font = "10px sans-serif";
        }

        private object[] State()
        {
            return new object[] { fillStyle, strokeStyle, lineWidth, shadowBlur, shadowColor, shadowOffsetX, shadowOffsetY, font };
        }

        private object Call(string method, params object[] args)
        {
            // The eight fields are copied to the page's context before every call. Setting a field
            // therefore reaches the page only at the next call. Reading a field gives back exactly
            // what was set, unlike the browser, which normalizes colours (e.g. "#000" reads back
            // as "#000000") and ignores invalid values such as a negative lineWidth.
            Page.Set(_js, "fillStyle", fillStyle is CanvasGradient g ? g.Js : fillStyle);
            Page.Set(_js, "strokeStyle", strokeStyle);
            Page.Set(_js, "lineWidth", lineWidth);
            Page.Set(_js, "shadowBlur", shadowBlur);
            Page.Set(_js, "shadowColor", shadowColor);
            Page.Set(_js, "shadowOffsetX", shadowOffsetX);
            Page.Set(_js, "shadowOffsetY", shadowOffsetY);
            Page.Set(_js, "font", font);
            return Page.Call(_js, method, Page.ToJs(args));
        }

        public override void beginPath() { Call("beginPath"); }
        public override void moveTo(double x, double y) { Call("moveTo", x, y); }
        public override void rect(double x, double y, double w, double h) { Call("rect", x, y, w, h); }
        public override void arc(double x, double y, double radius, double startr, double stopr) { Call("arc", x, y, radius, startr, stopr); }
        public override void lineTo(double x, double y) { Call("lineTo", x, y); }
        public override void closePath() { Call("closePath"); }
        public override void clip() { Call("clip"); }
        public override void fillRect(double x, double y, double w, double h) { Call("fillRect", x, y, w, h); }
        public override void fill() { Call("fill"); }
        public override void stroke() { Call("stroke"); }
        public override void rotate(double radians) { Call("rotate", radians); }
        public override void clearRect(int x, int y, int w, int h) { Call("clearRect", x, y, w, h); }
        public override void setTransform(int a, int b, int c, int d, int e, int f) { Call("setTransform", a, b, c, d, e, f); }
        public override void translate(int dx, int dy) { Call("translate", dx, dy); }
        public override void fillText(string tx, int x, int y) { Call("fillText", tx, x, y); }

        public override Grd createLinearGradient(double a, double b, double c, double d)
        {
            return new CanvasGradient((JSObject)Call("createLinearGradient", a, b, c, d));
        }

        public override Grd createRadialGradient(double x1, double y1, double r1, double x2, double y2, double r2)
        {
            return new CanvasGradient((JSObject)Call("createRadialGradient", x1, y1, r1, x2, y2, r2));
        }

        public override void save()
        {
            _saved.Push(State());
            Call("save");
        }

        public override void restore()
        {
            Call("restore");
            if (_saved.Count == 0)
                return;
            var s = _saved.Pop();
            fillStyle = s[0];
            strokeStyle = (string)s[1];
            lineWidth = (double)s[2];
            shadowBlur = (double)s[3];
            shadowColor = (string)s[4];
            shadowOffsetX = (double)s[5];
            shadowOffsetY = (double)s[6];
            font = (string)s[7];
        }
    }
}
