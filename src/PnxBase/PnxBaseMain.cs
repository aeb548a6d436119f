/*
 * Asks the server at /api/user who the visitor is and stores the answer: the MasterId, name,
 * e-mail and signed-in flag, plus a LoggedIn class on the page body. The login links open PxUser's
 * sign-in box. The logout links post /api/logout, pass the answer through the same SetUser, then
 * trigger PxUserLoggedOut.
 */
using System;
using System.Html;
using jQueryApi;
using PxBase;
using ZendeNex;

namespace PnxBase
{
    public static class PnxBaseMain
    {
        /// <summary>Learns the visitor from the server; the session lock is held until then.</summary>
        public static void Load()
        {
            // PostAw calls Done with the server's answer as Result, and only then does the AddDx
            // step hand it to SetUser.
            new Await().AddAw(BrowserUser.PostAw, "/api/user", new Dictionary()).AddDx(delegate(Await aw) {
                SetUser((Dictionary)aw.Result);
            }).Commit();
        }

        /// <summary>Takes the user that the server answered: MasterId, name, e-mail, signed in or not.</summary>
        public static void SetUser(Dictionary user)
        {
            Snsb.MasterId = (string)user["masterId"];
            Project.Config.UserName = (string)user["userName"];
            Project.Config.Email = (string)user["email"];
            // Only a boolean true counts as signed in; any other value, such as the string "true",
            // leaves IsLoggedIn false.
            PxUser.IsLoggedIn = user["loggedIn"] is true;
            // The class is removed first, so a signed-out answer leaves it off, since adding the
            // empty string adds no class.
            jQuery.FromObject(Document.Body).RemoveClass("LoggedIn").AddClass(PxUser.IsLoggedIn ? "LoggedIn" : "");
        }
    }

    public static class PnxSite
    {
        /// <summary>The page's login and logout links.</summary>
        public static void InstallUserEvents()
        {
            // Delegated on the document, so login and logout links added to the page later also
            // respond.
            jQuery.Document.On("click", "a.login", delegate(jQueryEvent e) {
                e.PreventDefault();
                // The callback ignores the outcome, because Login triggers its own events on
                // success.
                PxUser.Login(delegate(bool loggedIn) { }, jQuery.FromHtml("<div><span>login</span></div>"));
            });
            jQuery.Document.On("click", "a.logout", delegate(jQueryEvent e) {
                e.PreventDefault();
                new Await().AddAw(BrowserUser.PostAw, "/api/logout", new Dictionary()).AddDx(delegate(Await aw) {
                    PnxBaseMain.SetUser((Dictionary)aw.Result);
                    jQuery.Document.Trigger("PxUserLoggedOut");
                }).Commit();
            });
        }
    }
}
