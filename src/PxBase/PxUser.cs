// Stand-in for the site's sign-in service: a name and e-mail form, no password.
using System;
using jQueryApi;
using PnxBase;
using ZendeNex;

namespace PxBase
{
    public static class PxUser
    {
        /// <summary>
        /// Set by PnxBaseMain.SetUser from the server's loggedIn value.
        /// </summary>
        public static bool IsLoggedIn;

        private const string Css = @"
#PxLogin { position: fixed; top: 40px; right: 20px; width: 320px; padding: 12px; background: #fff;
    border: 1px solid #999; border-radius: 8px; box-shadow: 0 4px 16px rgba(0,0,0,.3); z-index: 9000; }
#PxLogin input { display: block; width: 100%; margin: 4px 0; box-sizing: border-box; }
";

        /// <summary>
        /// Shows el with the sign-in form. Signing in tells the server, calls back true and then
        /// triggers PxUserKnownEv and PxUserLoggedIn; cancel calls back false.
        /// </summary>
        public static void Login(Action<bool> callback, jQueryObject el)
        {
            // The style is keyed by this class's full name, and Close removes any earlier box so
            // that only one #PxLogin is shown.
            MyCss.AddStyleOnce(typeof(PxUser).FullName, Css);
            Close();
            // el sits above the form in a fixed box appended to body.
            var box = jQuery.FromHtml("<div id='PxLogin'/>").AppendTo("body").Append(el);
            var form = jQuery.FromHtml("<form><input name='name' placeholder='name'/><input name='email' placeholder='e-mail'/>"
                + "<button type='submit' class='PxSignIn'>sign in</button> <button type='button' class='PxCancel'>cancel</button></form>").AppendTo(box);
            form.On("submit", delegate(jQueryEvent e) {
                e.PreventDefault();
                // The name and e-mail are sent as typed; the form has no password field.
                var data = new Dictionary("name", form.Find("input[name=name]").GetValue(), "email", form.Find("input[name=email]").GetValue());
                new Await().AddAw(BrowserUser.PostAw, "/api/login", data).AddDx(delegate(Await aw) {
                    PnxBaseMain.SetUser((Dictionary)aw.Result);
                    // If the server answers signed out, the box stays open and the callback is not
                    // called, so the user can try again or cancel.
                    if (!IsLoggedIn)
                        return;
                    Close();
                    callback(true);
                    // Both events fire after the callback has run.
                    jQuery.Document.Trigger("PxUserKnownEv");
                    jQuery.Document.Trigger("PxUserLoggedIn");
                }).Commit();
            });
            // Cancel closes the box and calls back false without sending anything.
            form.Find(".PxCancel").Click(delegate {
                Close();
                callback(false);
            });
        }

        public static void Close()
        {
            jQuery.Select("#PxLogin").Remove();
        }
    }
}
