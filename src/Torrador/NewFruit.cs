/*
 * Opens a text entry for one new fruit and, when the entry finishes, turns the typed text into a
 * BucketItem on Main.TableTop. A static flag lets only one entry be open at a time: the
 * constructor sets it and FinishLine clears it. After the item is added, the table is arranged and
 * then the app-wide save event is triggered.
 */
using System;
using System.Runtime.CompilerServices;
using jQueryApi;
using ZendeNex;

namespace Torrador
{
    public class NewFruit : InputList
    {
        private static bool _fruitUp;

        public NewFruit()
        {
            // A second entry while one is open yields an object that is never appended, so clicks
            // during entry do nothing visible.
            if (_fruitUp)
                return;

            _fruitUp = true;
            AppendTo(jQuery.Select("#Input"), new InputListOptions(
                "place", false,
                "prompt", "Splat about what is on your plate for the day, feeling free to really let go and get it all out!"
                ));
        }

        public static jQueryObject Button()
        {
            return jQuery.FromHtml("<button class='NewFruit'>New</button>").Click(delegate { 
                new NewFruit(); 
            });
        }

        public static NewFruit Input()
        {
            return new NewFruit();
        }

        public const string Topic = "/Pnx/BucketItem/Fruit";

        protected override void FinishLine(jQueryEvent e)
        {
            base.FinishLine(e);
            _fruitUp = false;
            // Only the first line is kept, with null treated as empty. Blank or whitespace-only
            // input adds no item, but the flag is still cleared.
            var txt = (Lines[0] ?? "").Trim();
            Lines.Clear();

            if (String.IsNullOrEmpty(txt))
                return;

            var aFruit = new Fruit();
            aFruit.Text = txt;
            var onScreen = new OnScreen();
            var bucketItem = new BucketItem(Main.TableTop, new SqlThingData().Topic(Topic).Thing(aFruit).OnScreen(onScreen));
            Main.TableTop.AddItem(bucketItem);
            // The save event is queued after ArrangeItemsAw in the same chain.
            new Await().AddAw(Main.TableTop.ArrangeItemsAw).AddDx(delegate(Await a) {
                jQuery.Document.Trigger("AppSaveAll.PnxBase");
            }).Commit();
        }

        protected override void Show()
        {
        }
    };
}
