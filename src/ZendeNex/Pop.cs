/*
 * Message boxes. Show builds a fixed box in the body with the message, an OK button and, when
 * asked, a Cancel button. Clicking either button removes the box and passes true for OK or false
 * for Cancel to the answer callback. Ok ignores the answer. OkAw and OkCancelAw hand the answer to
 * their Await's Done.
 */
using System;
using jQueryApi;

namespace ZendeNex
{
    public class PopOptions
    {
        public string Msg;
        public string OkFace = "OK";
        public string CancelFace = "Cancel";
    }

    /// <summary>A message box with an OK button, and a Cancel button when asked.</summary>
    public static class Pop
    {
        private const string Css = @"
.Pop { position: fixed; top: 80px; left: 50%; width: 420px; margin-left: -210px; padding: 12px 16px;
    background: #fff; border: 1px solid #999; border-radius: 8px; box-shadow: 0 4px 16px rgba(0,0,0,.3); z-index: 10000; }
.Pop .PopButtons { text-align: right; margin-top: 10px; }
";

        private static void Show(PopOptions po, bool cancel, Action<bool> answer)
        {
            // Keyed by the type's full name, so the stylesheet is added once however many boxes
            // are shown. Boxes shown together overlap at the same fixed position.
            MyCss.AddStyleOnce(typeof(Pop).FullName, Css);
            var box = jQuery.FromHtml("<div class='Pop'><div class='PopMsg'></div><div class='PopButtons'></div></div>").AppendTo("body");
            // Msg and the button faces go through jQuery's append, so a string is taken as HTML
            // markup as well as text.
            box.Find(".PopMsg").Append(po.Msg);
            jQuery.FromHtml("<button class='PopOk'/>").Append(po.OkFace).AppendTo(box.Find(".PopButtons")).Click(delegate {
                box.Remove();
                answer(true);
            });
            if (cancel)
                jQuery.FromHtml("<button class='PopCancel'/>").Append(po.CancelFace).AppendTo(box.Find(".PopButtons")).Click(delegate {
                    box.Remove();
                    answer(false);
                });
        }

        public static void Ok(string msg)
        {
            Show(new PopOptions { Msg = msg }, false, delegate(bool ok) { });
        }

        /// <summary>Goes on when OK is clicked.</summary>
        public static void OkAw(Await awp, string msg)
        {
            // With no Cancel button, the answer is always true, so Done gets true once OK is
            // clicked.
            Show(new PopOptions { Msg = msg }, false, delegate(bool ok) { awp.Done(ok); });
        }

        /// <summary>fn fills the options; Result is true for OK.</summary>
        public static void OkCancelAw(Await awp, Action<PopOptions> fn)
        {
            var po = new PopOptions();
            // fn can set OkFace and CancelFace before the box is built; any it leaves alone stay
            // "OK" and "Cancel".
            fn(po);
            Show(po, true, delegate(bool ok) { awp.Done(ok); });
        }
    }
}
