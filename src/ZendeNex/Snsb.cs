using System;
using System.Collections;
using System.Collections.Generic;
using System.Html;
using jQueryApi;

namespace ZendeNex
{
    public static class Snsb
    {
        /// <summary>The visitor's or signed-in user's id, as the server knows it.</summary>
        public static string MasterId;

        private static readonly Random Rnd = new Random();

        /// <summary>Runs fn on the page's timer after ms milliseconds.</summary>
        public static void Defer(Action fn, int ms = 0)
        {
            Page.SetTimer(fn, ms);
        }

        /// <summary>True for null, an empty string and an empty collection.</summary>
        public static bool IsEmpty(object o)
        {
            if (o == null)
                return true;
            if (o is string)
                return ((string)o).Length == 0;
            if (o is ICollection)
                return ((ICollection)o).Count == 0;
            return false;
        }

        /// <summary>A whole number from 0 to n inclusive.</summary>
        public static int RandomOf(int n)
        {
            return Rnd.Next(n + 1);
        }
    }

    public static class MyCss
    {
        private static readonly HashSet<string> Added = new HashSet<string>();

        /// <summary>Adds one style element a key.</summary>
        public static void AddStyleOnce(string key, string css)
        {
            if (!Added.Add(key))
                return;
            jQuery.FromHtml("<style type='text/css'></style>").Html(css).AppendTo("head");
        }
    }

    public static class Inform
    {
        public static void Debug(string format, params object[] args)
        {
            Console.WriteLine(format.Fmt(args));
        }

        public static void Error(string format, params object[] args)
        {
            Console.Error.WriteLine(format.Fmt(args));
        }
    }

    public static class StringExtensions
    {
        public static string Fmt(this string format, params object[] args)
        {
            return String.Format(format, args);
        }
    }
}
