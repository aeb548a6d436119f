/*
 * Adjusts saved things on first load, resolves a conflict between server and browser desktops
 * after a remote load, and asks for login before local inserts. The static constructor registers
 * the two filters and a PxUserKnownEv handler that resets the load question and the no-account
 * choice. LoadQuestionAsked, AskingLoadQuestionNow and LoadFromBrowser are shared by every call,
 * so the server-or-browser question is asked at most once until that event fires, and concurrent
 * loads reuse one answer. RawLocalTransactEw and LoginToContinueAw both route through
 * PxUser.Login, passing a div to show with the login.
 */
using System;
using System.Collections.Generic;
using PxBase;
using ZendeNex;
using jQueryApi;
using Torrador;
using System.Html;
using System.Html.Media.Graphics;
using PnxBase;

namespace Plates
{
    public class PlatesFilters : ZendeNex.Filters
    {
        /// <summary>
        /// A session value of true under this key means the user declined to log in, after which
        /// inserts go through without prompting.
        /// </summary>
        public const string NoAccountKey = "NoAccount.PlatesFilters";
        /// <summary>
        /// True when the user picked "browser" (Cancel) in the load dialog, false when they picked
        /// "server" (OK).
        /// </summary>
        public static bool LoadFromBrowser;
        public static bool LoadQuestionAsked;
        /// <summary>
        /// Set while the load dialog is open so that a second remote load waits for the answer
        /// instead of opening another dialog.
        /// </summary>
        public static bool AskingLoadQuestionNow;

        static PlatesFilters()
        {
            Filters.AddFilter("first-load", OnFirstLoad);
            Filters.AddAwFilter("after-remote-load", AfterRemoteLoadFilterAw);
            // Once the user is known, the load question may be asked again and the earlier
            // no-account choice is dropped.
            jQuery.Document.On("PxUserKnownEv", delegate(jQueryEvent a) {
                LoadQuestionAsked = false;
                Storage.RemoveSession(NoAccountKey);
            });
        }

        // OnFirstLoad ................. my
        //
        public static void OnFirstLoad(object bucket)
        {
            var bucky = (Bucket)bucket;
            var w = jQuery.Window.GetWidth();
            var h = jQuery.Window.GetHeight();
            Fruit thing;
            Dictionary css;
            foreach (var st in bucky.SavedThings)
            {
                // Missing thing and OnScreen objects are created so the writes below never meet
                // null.
                thing = (Fruit)st.Value.thing ?? new Fruit();
                thing.OnScreen = thing.OnScreen ?? new OnScreen();
                Type.DeleteField(thing.OnScreen, "style");

                if (! String.IsNullOrEmpty(thing.Type))
                {
                    // Existing css entries are kept; only background-color, looked up in
                    // BgColorMap by Type, and a border-radius of 8 are set.
                    css = (Dictionary)thing.OnScreen.css ?? new Dictionary();
                    css["background-color"] = Fruit.BgColorMap[thing.Type];
                    css["border-radius"] = 8;
                    thing.OnScreen.css = (Dictionary<string, object>)css;
                }

                if (bucky.AutoArrange)
                {
                    // The thing is moved up and left by the full window size, e.g. a 1200x800
                    // window gives top -800 and left -1200.
                    thing.OnScreen.top = -h;
                    thing.OnScreen.left = -w;
                }

                st.Value.thing = thing;
            }
        }



        // AfterRemoteLoadFilter .............. my
        //
        public static void AfterRemoteLoadFilterAw(Await awp, object sqlThingData)
        {
            Await a;
            // The dialog path is taken only for data that did not come from local storage and
            // whose topic also has a browser copy; otherwise awp is completed straight away.
            if (!Snsb.IsEmpty(sqlThingData) && ! ((SqlThingData)sqlThingData).fromLocal &&
                !Snsb.IsEmpty(Torrador.TableTop.LoadBrowserThing(((SqlThingData)sqlThingData).topic)))
            {
                a = new Await();
                if (! LoadQuestionAsked)
                {
                    // A concurrent call polls until the first caller's done step clears the flag,
                    // then reads the same LoadFromBrowser.
                    if (AskingLoadQuestionNow)
                        a.WaitDx(delegate {
                            return (AskingLoadQuestionNow == false);
                        });
                    else
                    {
                        AskingLoadQuestionNow = true;
                        a.AddAw(Pop.OkCancelAw, delegate(PopOptions po) {
                            po.Msg = ("<h2>Hi {0}, it appears you have a desktop on the server and an anonymous desktop in your browser."
                                + "<br><br>Please choose the one you wish to keep.</h2>").Fmt(Project.Config.UserName);
                            po.OkFace = "server";
                            po.CancelFace = "browser";
                        }).AddDx(delegate(Await aw) {
                            // OK is labelled "server", so negating the result makes true mean
                            // "keep the browser desktop".
                            LoadFromBrowser = ! (bool)aw.Result;
                            LoadQuestionAsked = true;
                            AskingLoadQuestionNow = false;
                        });
                    }
                }
                // Runs after the wait or the dialog, or at once when the question was already
                // answered earlier.
                a.AddDx(delegate(Await aw) {
                    if (LoadFromBrowser)
                    {
                        // With browser chosen, the data transferred from the browser becomes the
                        // result and is marked unsaved when present.
                        var d = Torrador.TableTop.TransferFromBrowser((SqlThingData)sqlThingData);
                        aw.Result = d;
                        if (!Snsb.IsEmpty(d))
                            d.unsaved = true;
                        // this is to cause the "Save desktop " button to be activated
                        Snsb.Defer(delegate {
                            jQuery.Document.Trigger("AppSaveAll.PnxBase");
                        });
                    }
                    else
                    {
                        aw.Result = sqlThingData;
                    }
                    // The session entry for the topic is removed whichever desktop was kept.
                    Storage.RemoveSession(((SqlThingData)sqlThingData).topic);
                }).Commit(awp);
            }
            else
                awp.Done();
        }

        // RawLocalTransactEw ..............
        //
        public static void RawLocalTransactEw(jQueryEvent e, SqlThingsEvObject eo)
        {
            // Non-insert transactions, and all transactions after the user opted out, pass
            // straight to SqlThings; an insert otherwise waits on a login prompt.
            if (Storage.GetSession(NoAccountKey) is true || (string)eo.keys["transact"] != "insert")
            {
                SqlThings.RawLocalTransactEw(e, eo);
            }
            else
            {
                var div = jQuery.FromHtml("<div><span>please login to save content</span><button>no thanks</button></div>");
                div.Find("button").Click(delegate(jQueryEvent a) {
                    // Choosing "no thanks" records the opt-out, closes the login, shows a notice
                    // and reruns the transaction through eo.redo.
                    Storage.SetSession(NoAccountKey, true);
                    PxUser.Close();
                    Pop.Ok(@"
            <h3>Creating a free account allows you to save your stuff for another visit and gives you access to additional featurs!</h3>
            <p>Click on ""login"" anytime if you wish to create a free account.</p>
            ");
                    eo.redo(eo.awp);
                });
                PxUser.Login(delegate(bool loggedIn) {
                    if (loggedIn)
                        eo.redo(eo.awp);
                    else
                    {
                        // The opt-out is stored before recursing, so the second call takes the
                        // pass-through branch instead of prompting again.
                        Storage.SetSession(NoAccountKey, true);
                        RawLocalTransactEw(e, eo);
                    }

                }, div);
            }
        }

        #region Pop
        // LoginToContinueAw ...................
        //
        public static void LoginToContinueAw(Await awp, string title)
        {
            // Completes awp with true at once for a logged-in user, otherwise with the outcome of
            // the login prompt.
            if (PxUser.IsLoggedIn)
            {
                awp.Done(true);
            }
            else
            {
                var div = jQuery.FromHtml("<div><span>{0}</span></div>".Fmt(title));
                PxUser.Login(delegate(bool loggedIn) {
                    awp.Done(loggedIn);
                }, div);
            }
        }
        #endregion Pop

    } // PlatesFilters

} // Plates
