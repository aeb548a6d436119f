/*
 * Runs the server program as a child process on a free loopback port with a fresh temporary data
 * folder, and drives headless chromium against it through Selenium. xunit builds one Server for
 * every class marked with the "server" collection, so those tests share one process, one
 * records.json and one outbox, and each signs in under its own name. Each Browser has its own
 * driver, so its own cookies and session storage. The extension classes below all rest on
 * Browser.Wait, which polls until a predicate gives a non-null, non-false result.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium.Support.UI;
using Xunit;

namespace Plates.Tests;

/// <summary>The stand-in server on a free loopback port with a fresh data folder.</summary>
public sealed class Server : IDisposable
{
    /// <summary>
    /// Five levels above tests/Plates.Tests/bin/Debug/&lt;framework&gt;/ is the checkout, which
    /// holds both the server build and the pages it serves.
    /// </summary>
    public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
    public readonly string Data = Directory.CreateTempSubdirectory("plates-data").FullName;
    public readonly string Url;
    private readonly Process _process;

    public Server()
    {
        // Binding port 0 makes the OS pick a free port; the listener is stopped straight away so
        // the server process can bind that port itself.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = $"http://127.0.0.1:{port}";
        // Starts the server's Debug build with the checkout, data folder and port as settings, so
        // the server project has to be built before the tests run; its output is redirected so it
        // stays out of the test output.
        _process = Process.Start(new ProcessStartInfo("dotnet",
            $"\"{Root}/stubs/Server/bin/Debug/net10.0/Plates.Server.dll\" --Root=\"{Root}\" --Data=\"{Data}\" --Port={port}")
            { RedirectStandardOutput = true, RedirectStandardError = true });
        using var http = new HttpClient();
        // Polls the root page up to 100 times, 100 ms apart, so about ten seconds; .Result wraps a
        // refused connection in AggregateException, which only means the server is not listening
        // yet.
        for (var i = 0; i < 100; i++)
        {
            try
            {
                if (http.GetAsync(Url).Result.IsSuccessStatusCode)
                    return;
            }
            catch (AggregateException) { }
            Thread.Sleep(100);
        }
        throw new Exception("the stand-in server did not start");
    }

    /// <summary>
    /// Empty until the server's first write, so Contains checks on it return false before anything
    /// is saved instead of throwing.
    /// </summary>
    public string Records => File.Exists(Path.Combine(Data, "records.json")) ? File.ReadAllText(Path.Combine(Data, "records.json")) : "";

    public void Dispose()
    {
        // Kill(true) ends the whole process tree, and then the data folder goes, with everything
        // the tests caused to be written there.
        _process.Kill(true);
        Directory.Delete(Data, true);
    }
}

/// <summary>
/// The name matches [Collection("server")] on the test classes; xunit creates the Server once for
/// them all and disposes it after the last one.
/// </summary>
[CollectionDefinition("server")]
public class ServerCollection : ICollectionFixture<Server> { }

/// <summary>A fresh headless Debian chromium: its own cookies and session storage.</summary>
public sealed class Browser : IDisposable
{
    public readonly ChromeDriver Driver;
    private readonly Server _server;

    public Browser(Server server)
    {
        _server = server;
        var options = new ChromeOptions { BinaryLocation = "/usr/bin/chromium" };
        options.AddArguments("--headless", "--no-sandbox", "--disable-gpu", "--disable-background-networking",
            "--disable-component-update", "--disable-sync", "--no-first-run", "--window-size=1280,1400");
        // Console output is logged at every level so that Errors can pick out warnings and errors
        // afterwards.
        options.SetLoggingPreference(LogType.Browser, LogLevel.All);
        Driver = new ChromeDriver(ChromeDriverService.CreateDefaultService("/usr/bin", "chromedriver"), options);
    }

    public Browser Open(string page = "/")
    {
        Driver.Navigate().GoToUrl(_server.Url + page);
        return this;
    }

    /// <summary>
    /// Returns the first result of until that is neither null nor false, checked again and again
    /// for up to seconds; when time runs out it throws WebDriverTimeoutException.
    /// </summary>
    public T Wait<T>(Func<IWebDriver, T> until, int seconds = 30)
    {
        var wait = new WebDriverWait(Driver, TimeSpan.FromSeconds(seconds));
        // An element may be replaced while it is looked at; the next look finds the new one.
        wait.IgnoreExceptionTypes(typeof(StaleElementReferenceException), typeof(UnknownErrorException));
        return wait.Until(until);
    }

    /// <summary>
    /// Only displayed elements count, so hidden copies of the same selector are passed over until a
    /// visible one shows up.
    /// </summary>
    public IWebElement Find(string css) => Wait(d => d.FindElements(By.CssSelector(css)).FirstOrDefault(e => e.Displayed));

    /// <summary>Does act to the first shown element that css selects, once it is there.</summary>
    public void Act(string css, Action<IWebElement> act) => Wait(d =>
    {
        // Looking up and acting happen in one poll, so an element replaced between the two is
        // retried with a fresh lookup.
        var e = d.FindElements(By.CssSelector(css)).FirstOrDefault(e => e.Displayed);
        if (e != null)
            act(e);
        return e != null;
    });

    /// <summary>
    /// No waiting, and hidden elements are included: a snapshot of what the page holds right now.
    /// </summary>
    public IReadOnlyCollection<IWebElement> All(string css) => Driver.FindElements(By.CssSelector(css));

    /// <summary>
    /// Keeps browser log entries at Warning and above; tests assert this list is empty to catch
    /// script errors.
    /// </summary>
    public List<string> Errors => Driver.Manage().Logs.GetLog(LogType.Browser)
        .Where(e => e.Level >= LogLevel.Warning).Select(e => e.Message).ToList();

    public void Dispose() => Driver.Quit();
}

public static class Visitor
{
    /// <summary>Types a line into the open input and presses Enter.</summary>
    public static void Type(this Browser b, string line) => b.Act("#Input .InputList textarea", e => e.SendKeys(line + Keys.Enter));

    /// <summary>
    /// Text of each item in the bucket in page order, e.g. ["figs", "kiwis"]; an empty bucket gives
    /// an empty list.
    /// </summary>
    public static List<string> Fruits(this Browser b, string bucket) =>
        b.All(bucket + " .BucketItem").Select(e => e.Text).ToList();

    /// <summary>
    /// The server signs in by name and e-mail with no password, so an address derived from the name
    /// is enough.
    /// </summary>
    public static void SignIn(this Browser b, string name)
    {
        b.Act("#PxLogin input[name=name]", e => e.SendKeys(name));
        b.Act("#PxLogin input[name=email]", e => e.SendKeys(name + "@example.com"));
        b.Act("#PxLogin .PxSignIn", e => e.Click());
    }

    /// <summary>
    /// Waits until a displayed element has exactly this text, then clicks it; several buttons share
    /// one selector and differ only by text.
    /// </summary>
    public static void Click(this Browser b, string css, string text) => b.Wait(d =>
    {
        var e = d.FindElements(By.CssSelector(css)).FirstOrDefault(e => e.Displayed && e.Text == text);
        e?.Click();
        return e != null;
    });

    /// <summary>
    /// The page's browser-side copy of the table, or null when none is stored; tests use null to
    /// check that signing in removed it.
    /// </summary>
    public static string BrowserCopy(this Browser b) =>
        (string)b.Driver.ExecuteScript("return sessionStorage.getItem('/Pnx/TableTop')");
}

public static class Fruit
{
    /// <summary>Waits until bucket shows exactly these fruits, in this order.</summary>
    public static void Shows(this Browser b, string bucket, params string[] fruits)
    {
        try
        {
            // Polls until the bucket's fruits equal the expected list in order.
            b.Wait(d => b.Fruits(bucket).SequenceEqual(fruits));
        }
        catch (WebDriverTimeoutException)
        {
            // On timeout this checks again with Assert.Equal, so the failure shows the expected
            // and the actual lists.
            Assert.Equal(fruits, b.Fruits(bucket));
        }
    }
}

public static class Mouse
{
    /// <summary>Drags the fruit with this text onto the bucket with the mouse.</summary>
    public static void Drag(this Browser b, string fruit, string bucket)
    {
        // Finds the fruit by exact text in any bucket, taking the first match.
        var item = b.Wait(d => d.FindElements(By.CssSelector(".BucketItem")).FirstOrDefault(e => e.Text == fruit));
        // Pressing, then moving a few pixels, gives the page mouse moves so a drag starts; the
        // drop point is 40 pixels below the bucket's centre, and a last small move comes before
        // release.
        new OpenQA.Selenium.Interactions.Actions(b.Driver).ClickAndHold(item).MoveByOffset(5, 5)
            .MoveToElement(b.Find(bucket), 0, 40).MoveByOffset(2, 2).Release().Perform();
    }
}
