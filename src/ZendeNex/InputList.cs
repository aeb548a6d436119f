/*
 * A one-shot line of text input. AppendTo puts a styled textarea into the given element, uses the
 * prompt as its placeholder and focuses it. Pressing Enter calls FinishLine, which adds the text
 * to Lines, removes the box and calls Show to add one div per line to the same element. A subclass
 * can override FinishLine and Show to change what finishing and showing do.
 */
using System;
using System.Collections.Generic;
using jQueryApi;

namespace ZendeNex
{
    public class InputListOptions
    {
        public bool place;
        public string prompt;

        /// <summary>
        /// Arguments alternate between a field name of this class and its value, so new
        /// InputListOptions("prompt", "Name?") sets prompt.
        /// </summary>
        public InputListOptions(params object[] nameValuePairs)
        {
            Script.SetFields(this, nameValuePairs);
        }
    }

    /// <summary>
    /// A text box in its element showing the prompt. Enter finishes the line: the text goes into
    /// Lines, the box closes and Show lists the finished lines.
    /// </summary>
    public class InputList
    {
        private const string Css = @"
.InputList textarea { width: 100%; height: 100%; box-sizing: border-box; border: none; resize: none;
    padding: 6px 60px 6px 8px; font: inherit; background: transparent; }
";

        public List<string> Lines = new List<string>();
        protected jQueryObject Element;
        protected jQueryObject Box;

        public void AppendTo(jQueryObject element, InputListOptions options)
        {
            // The key is the type's full name, so the stylesheet is added once however many lists
            // are made.
            MyCss.AddStyleOnce(typeof(InputList).FullName, Css);
            Element = element;
            Box = jQuery.FromHtml("<div class='InputList'><textarea></textarea></div>").AppendTo(element);
            Box.Find("textarea").Attribute("placeholder", options.prompt).On("keydown", delegate(jQueryEvent e) {
                // Which is 13 for Enter, Shift+Enter included. Preventing the default keeps typed
                // newlines out of the box.
                if (e.Which != 13)
                    return;
                e.PreventDefault();
                FinishLine(e);
            });
            Focus(null);
        }

        protected virtual void FinishLine(jQueryEvent e)
        {
            // Newlines reach the text only by other means, such as pasting, and split it into
            // several entries of Lines.
            Lines.AddRange(Box.Find("textarea").GetValue().Split('\n'));
            Box.Remove();
            Show();
        }

        protected virtual void Show()
        {
            foreach (var line in Lines)
                jQuery.FromHtml("<div class='InputLine'/>").Append(line).AppendTo(Element);
        }

        public void Focus(jQueryEvent e)
        {
            Box.Find("textarea").Focus();
        }
    }
}
