// Replacement for Script#'s System.Html: the page's document body and its elements.
using System.Runtime.InteropServices.JavaScript;

namespace System.Html
{
    public class Element
    {
        internal readonly JSObject Js;

        internal Element(JSObject js)
        {
            Js = js;
        }
    }

    public static class Document
    {
        public static Element Body
        {
            get { return new Element(Page.Body()); }
        }
    }
}
