using System;
using System.Net.Http;
using System.Text;
using jQueryApi;
using Newtonsoft.Json;

namespace ZendeNex
{
    /// <summary>
    /// The page's calls to its server. The session lock is held while a call is under way, so that
    /// a page reload or a step that needs the user waits for them.
    /// </summary>
    public static class BrowserUser
    {
        private static int _sessionLock;
        private static HttpClient _http;

        /// <summary>Posts data as JSON to the page's server; Result is its answer.</summary>
        public static async void PostAw(Await awp, string path, Dictionary data)
        {
            _sessionLock++;
            Dictionary result;
            try
            {
                _http = _http ?? new HttpClient { BaseAddress = new Uri((string)Script.Literal("location.origin")) };
                var json = JsonConvert.SerializeObject((System.Collections.Generic.Dictionary<string, object>)data, Storage.Json);
                var answer = await _http.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json"));
                var text = await answer.Content.ReadAsStringAsync();
                result = (Dictionary)JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, object>>(text, Storage.Json);
            }
            catch (Exception ex)
            {
                _sessionLock--;
                awp.ThrowEx(ex);
                return;
            }
            _sessionLock--;
            awp.Done(result);
        }

        public static void WaitSessionLockAw(Await awp)
        {
            new Await().WaitDx(delegate { return _sessionLock == 0; }).Commit(awp);
        }

        public static void ReloadPage()
        {
            new Await().AddAw(WaitSessionLockAw).AddDx(delegate(Await aw) {
                Script.Literal("location.reload()");
            }).Commit();
        }
    }

    /// <summary>The project's settings, which MyConfig overrides.</summary>
    public class MyBase
    {
        public virtual string ProjectCss { get { return ""; } }
        public virtual string ChangeFile { get { return ""; } }
        public virtual string ProjectName { get { return ""; } }

        public MyBase()
        {
            MyCss.AddStyleOnce(ProjectName, ProjectCss);
        }

        /// <summary>Tells the server that the page event ev happened.</summary>
        public void Ping(string ev)
        {
            new Await().AddAw(BrowserUser.PostAw, "/api/ping", new Dictionary("project", ProjectName, "event", ev)).Commit();
        }
    }
}
