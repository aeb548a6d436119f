/*
 * Runs in-page tests through the UnitTest base on a page that holds a #PlatesUnitTests element.
 * They cover WriteFruit's text sizing on canvases, the SaveAw of a ChildBucket and of a
 * YattaBucket, and DeleteTestsAw. The static constructor checks for the element, and the
 * constructor registers the three test methods with AddTest and starts them with RunTests. Each
 * method builds its set with the base calls BeginSet, NewTest, TstDx, WaitDx, AddAw, VerIf and
 * EndSet, passing values between delegates through captured locals or aw.Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Html;
using System.Html.Media.Graphics;
using jQueryApi;
using PnxBase;
using ZendeNex;

namespace Torrador
{
    /// <summary>
    /// In-page tests of the public calls that the Plates page does not reach: WriteFruit.Write,
    /// UnitTest.DeleteTestsAw and a target's SaveAw whose caller waits. They run on a page with a
    /// #PlatesUnitTests element.
    /// </summary>
    public class PlatesUnitTests : UnitTest
    {
        /// <summary>
        /// An Await chain with only an AddDx step runs that step during Commit, so the check
        /// happens as soon as this constructor runs, for example when Program.Main runs every class
        /// constructor.
        /// </summary>
        static PlatesUnitTests()
        {
            (new Await()).AddDx(delegate(Await a)
            {
                if (jQuery.Select("#PlatesUnitTests").Length > 0) new PlatesUnitTests();
            }).Commit();
        }

        public PlatesUnitTests()
        {
            Initialize(jQuery.Select("#PlatesUnitTests"));
            AddTest(TestWriteFruit);
            AddTest(TestSaveAw);
            AddTest(TestDeleteTests);
            RunTests();
        }

        /// <summary>Writes lines on a new canvas of the page with this id.</summary>
        private static Fruit Write(string id, params string[] lines)
        {
            // Each canvas is 320 by 160 and carries the given id, so later checks can find it by
            // id; the canvases are appended to body and never removed.
            var canvas = jQuery.FromHtml("<canvas width='320' height='160'></canvas>").Attribute("id", id).AppendTo("body");
            var fruit = new Fruit();
            // The lines are copied into a new list, and the checks read the fruit's FontSize
            // afterwards.
            WriteFruit.Write(new CanvasElement(canvas).getContext("2d"), new List<string>(lines), fruit);
            return fruit;
        }

        public void TestWriteFruit()
        {
            // These locals are filled by the TstDx step and read by the later wait and checks.
            Fruit small = null, large = null, huge = null, mono = null;
            string last = null;
            var since = 0;
            BeginSet("Test WriteFruit");
            NewTest("Write draws smaller until a long text fits");
            TstDx(delegate(Await aw) {
                small = Write("Short", "figs");
                large = Write("Long", "plums and pears and apples and cherries and melons", "and a second line of many more words");
                // Two hundred "plums" joined by spaces make 1199 characters, which is over 1000.
                huge = Write("Huge", String.Join(" ", Enumerable.Repeat("plums", 200)), "figs");
            });
            // Done once the long texts' sizes have stood still for a second.
            WaitDx(delegate {
                // The key joins both sizes as text, for example "40 12", and any change resets
                // since to now.
                if (large.FontSize + " " + huge.FontSize != last)
                {
                    last = large.FontSize + " " + huge.FontSize;
                    since = Date.Now.GetTime();
                }
                // The first call always records a time, because last starts null. After that, the
                // wait ends once the key has stayed the same for over 1000 ms.
                return Date.Now.GetTime() - since > 1000;
            });
            // The check expects 60 as the size a short text keeps.
            VerIf(delegate(Await aw) { return small.FontSize == 60; }, "a short text keeps the first size");
            VerIf(delegate(Await aw) { return large.FontSize < small.FontSize; }, "a long text ends smaller");
            VerIf(delegate(Await aw) { return huge.FontSize < 15; }, "a text of over 1000 characters shrinks on from the fixed size 15");
            NewTest("Write spaces the letters in the canvas font, whatever the page font");
            TstDx(delegate(Await aw) {
                // The body font becomes monospace before "figs" is drawn again on the ShortMono
                // canvas.
                jQuery.FromObject(Document.Body).CSS(new Dictionary("font-family", "monospace"));
                mono = Write("ShortMono", "figs");
            });
            // Waits until WriteFruit has set a positive FontSize on the new fruit.
            WaitDx(delegate { return mono.FontSize > 0; });
            VerIf(delegate(Await aw) {
                // The two canvases are compared through their PNG data URLs, so any pixel
                // difference fails the check.
                return (bool)Script.Literal("document.getElementById('Short').toDataURL() == document.getElementById('ShortMono').toDataURL()");
            }, "the same text draws the same on a page in another font");
            // Clears the body's font-family so that later tests run in the page's own font.
            TstDx(delegate(Await aw) { jQuery.FromObject(Document.Body).CSS(new Dictionary("font-family", "")); });
            EndSet();
        }

        public void TestSaveAw()
        {
            BeginSet("Test SaveAw");
            NewTest("A plate's and the done target's SaveAw let a waiting caller go on");
            // AddAw holds until the save's write commits to aw, so reaching the VerIf that follows
            // is itself the test.
            AddAw(new ChildBucket().SaveAw);
            VerIf(delegate(Await aw) { return true; }, "the plate's save went on");
            AddAw(new YattaBucket().SaveAw);
            VerIf(delegate(Await aw) { return true; }, "the done target's save went on");
            EndSet();
        }

        public void TestDeleteTests()
        {
            BeginSet("Test DeleteTestsAw");
            NewTest("DeleteTestsAw deletes the user's records");
            // Load starts the /api/user post without being waited on.
            TstDx(delegate(Await aw) { PnxBaseMain.Load(); });
            AddAw(DeleteTestsAw);
            // Expects aw.Result to hold a count of exactly one deleted record.
            VerIf(delegate(Await aw) { return Convert.ToInt32(aw.Result) == 1; }, "the count of deleted records is handed on");
            AddAw(SqlThings.LoadAw, TableTop.StaticTopic);
            // A null Result means no record is left under TableTop.StaticTopic.
            VerIf(delegate(Await aw) { return aw.Result == null; }, "the table is gone from the server");
            EndSet();
        }
    }
}
