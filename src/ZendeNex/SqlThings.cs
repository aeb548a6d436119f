using System;
using jQueryApi;

namespace ZendeNex
{
    /// <summary>A transaction that came back with a login error, for the handler to decide.</summary>
    public class SqlThingsEvObject
    {
        public Dictionary keys;
        public Await awp;
        public Action<Await> redo;
    }

    /// <summary>
    /// The client of the server's store. Writes by a visitor who is not signed in come back as a
    /// login error, which goes to the handler registered with RegisterLoginErrEvent.
    /// </summary>
    public static class SqlThings
    {
        public const string LoginError = "login";

        private static Action<jQueryEvent, SqlThingsEvObject> _loginErr;

        public static void RegisterLoginErrEvent(Action<jQueryEvent, SqlThingsEvObject> fn)
        {
            _loginErr = fn;
        }

        /// <summary>Sends the named transaction; the server's answer goes in aw["SqlReturn"].</summary>
        public static void RawTransactAw(Await awp, Dictionary keys, string transact)
        {
            keys["transact"] = transact;
            new Await().AddAw(BrowserUser.PostAw, "/api/transact", keys).AddDx(delegate(Await aw) {
                var answer = (Dictionary)aw.Result;
                if ((string)answer["error"] == LoginError)
                {
                    aw.Abort();
                    var eo = new SqlThingsEvObject { keys = keys, awp = awp };
                    eo.redo = delegate(Await a) { RawTransactAw(a, keys, transact); };
                    if (_loginErr == null)
                        awp.ThrowEx(new Exception(LoginError));
                    else
                        _loginErr(null, eo);
                    return;
                }
                aw["SqlReturn"] = answer;
            }).Commit(awp);
        }

        /// <summary>Keeps the data of a transaction in session storage under its topic instead.</summary>
        public static void RawLocalTransactEw(jQueryEvent e, SqlThingsEvObject eo)
        {
            Storage.SetSession((string)eo.keys["topic"], eo.keys["thing"]);
            eo.awp["SqlReturn"] = new Dictionary("result", 0);
            eo.awp.Done();
        }

        /// <summary>Inserts or updates the record d.</summary>
        public static void WriteAw(Await awp, SqlThingData d)
        {
            new Await().AddAw(RawTransactAw, new Dictionary("topic", d.topic, "id", d.id, "thing", d), d.id == 0 ? "insert" : "update")
                .AddDx(delegate(Await aw) {
                    d.id = Convert.ToInt32(((Dictionary)aw["SqlReturn"])["result"]);
                }).Commit(awp);
        }

        /// <summary>
        /// Result is the record of topic from the server; when it has none, the browser's copy,
        /// marked fromLocal.
        /// </summary>
        public static void LoadAw(Await awp, string topic)
        {
            new Await().AddAw(RawTransactAw, new Dictionary("topic", topic), "select").AddDx(delegate(Await aw) {
                var answer = (Dictionary)aw["SqlReturn"];
                var d = (SqlThingData)answer["thing"];
                if (d != null)
                    d.id = Convert.ToInt32(answer["result"]);
                else
                {
                    d = (SqlThingData)Storage.GetSession(topic, true);
                    if (d != null)
                        d.fromLocal = true;
                }
                aw.Result = d;
            }).Commit(awp);
        }
    }
}
