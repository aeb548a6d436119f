/*
 * Small page helpers. A CSS spinner can be placed fixed at the toolbar corner or in the middle of
 * the page, with its style added under one key. Page script is called to run prefixfree and to
 * blur the focused element. Mail is posted through the server's /api/mail. A single clipboard
 * keeps store records and saves them only when ClipboardOpen was called before ClipboardClose. Its
 * one record under Topic holds the clipboard itself and is written without any caller waiting.
 */
using System;
using System.Collections.Generic;
using jQueryApi;
using ZendeNex;

namespace PnxCommon
{
    public static class CssSpinners
    {
        private const string Css = @"
.Spinner1 { width: 32px; height: 32px; margin: 8px auto; border: 4px solid rgba(160,196,132,.3);
    border-top-color: #A0C484; border-radius: 50%; animation: Spinner1 800ms linear infinite; }
@keyframes Spinner1 { to { transform: rotate(360deg); } }
.ToolbarSpinner { position: fixed; top: 4px; right: 4px; margin: 0; }
.SurfaceSpinner { position: fixed; top: 45%; left: 50%; width: 64px; height: 64px; margin: 0 0 0 -32px; z-index: 9500; }
";

        public static jQueryObject Spinner1()
        {
            // The style key is this class's full name, so every spinner call passes the same key
            // and the same stylesheet.
            MyCss.AddStyleOnce(typeof(CssSpinners).FullName, Css);
            return jQuery.FromHtml("<div class='Spinner1'/>");
        }
    }

    /// <summary>The spinner of the toolbar, shown while the table is saved.</summary>
    public static class PnxToolbar
    {
        public static void Spinner(bool on)
        {
            // Any existing toolbar spinner is removed first, so repeated Spinner(true) calls leave
            // just one, and Spinner(false) only removes.
            jQuery.Select(".ToolbarSpinner").Remove();
            if (on)
                CssSpinners.Spinner1().AddClass("ToolbarSpinner").AppendTo("body");
        }
    }

    /// <summary>The page's spinner.</summary>
    public static class Surface
    {
        public static void SpinnerOn()
        {
            // Each call appends another spinner, and SpinnerOff removes every element with the
            // class.
            CssSpinners.Spinner1().AddClass("SurfaceSpinner").AppendTo("body");
        }

        public static void SpinnerOff()
        {
            jQuery.Select(".SurfaceSpinner").Remove();
        }
    }

    public static class PrefixFree
    {
        /// <summary>Hands the page's styles on to prefixfree.</summary>
        public static void Process()
        {
            Script.Literal("StyleFix.process()");
        }
    }

    public static class Dom
    {
        public static void UnFocus()
        {
            // The && check skips the blur when no element is focused.
            Script.Literal("document.activeElement && document.activeElement.blur()");
        }
    }

    public class SendMailData
    {
        public string to;
        public string from;
        public string subject;
        public string content;
    }

    public static class CloudMail
    {
        public static void SendMailAw(Await awp, SendMailData sm)
        {
            // Committing to awp makes it go on with the server's answer as Result, or throws into
            // it if the post fails.
            new Await().AddAw(BrowserUser.PostAw, "/api/mail", new Dictionary("to", sm.to, "from", sm.from, "subject", sm.subject, "content", sm.content)).Commit(awp);
        }
    }

    /// <summary>Keeps the items added to it under its own topic.</summary>
    public class Clipboard
    {
        public const string Topic = "/Pnx/Clipboard";
        public static readonly Clipboard Instance = new Clipboard();
        /// <summary>
        /// Static and shared. ClipboardOpen sets it and ClipboardClose clears it before writing.
        /// </summary>
        private static bool _open;

        public List<SqlThingData> Items = new List<SqlThingData>();
        public SqlThingData _SqlData;

        public void AddItem(SqlThingData d)
        {
            Items.Add(d);
        }

        public static void ClipboardOpen()
        {
            _open = true;
        }

        /// <summary>Drops items with no thing and those that keep rejects.</summary>
        public void Cleanup(Func<SqlThingData, bool> keep)
        {
            // A null keep drops only items without a thing. With three items, one without a thing
            // and one that keep rejects, one item is left.
            Items.RemoveAll(d => d.thing == null || (keep != null && !keep(d)));
        }

        /// <summary>Saves the items under the clipboard's topic.</summary>
        public static void ClipboardClose()
        {
            // Without an earlier ClipboardOpen nothing is written, and a second close in a row
            // writes nothing either.
            if (!_open)
                return;
            _open = false;
            // The record is created on the first save and reused on later closes.
            Instance._SqlData = Instance._SqlData ?? new SqlThingData().Topic(Topic);
            Instance._SqlData.thing = Instance;
            // AsyncAw is the parent, so nobody waits on the write.
            SqlThings.WriteAw(Await.AsyncAw, Instance._SqlData);
        }
    }
}
