/*
 * Adds fruits through the input and checks where the table is kept. A visitor who is not signed in
 * and picks "no thanks" keeps the table in session storage, and nothing reaches the server;
 * signing in saves the table to the server and removes the browser copy. TwoTables sets up a user
 * with a table on the server and another in the browser, and the last two tests check each answer
 * to the page's question of which to keep.
 */
using OpenQA.Selenium;
using Xunit;

namespace Plates.Tests;

[Collection("server")]
public class FruitTests(Server server)
{
    /// <summary>
    /// The background colours a fruit may get; the test accepts any of them, so membership is
    /// checked rather than one fixed colour.
    /// </summary>
    private static readonly string[] Tints = { "rgba(255, 165, 0, 0.44)", "rgba(221, 152, 221, 0.44)", "rgba(214, 255, 0, 0.44)", "rgba(226, 150, 150, 0.44)", "rgba(255, 64, 64, 0.44)" };

    [Fact]
    public void AFruitIsAddedAndNoThanksKeepsTheTableInTheBrowser()
    {
        using var b = PlatesPageTests.Loaded(new Browser(server));
        // Spaces around the line are trimmed: it shows as "apples and pears".
        b.Type("  apples and pears  ");
        b.Shows("#TableTop", "apples and pears");
        var fruit = b.Find("#TableTop .BucketItem");
        Assert.Contains(fruit.GetCssValue("background-color"), Tints);
        Assert.Equal("8px", fruit.GetCssValue("border-radius"));
        Assert.Equal("please login to save content", b.Find("#PxLogin span").Text);

        b.Click("#PxLogin button", "no thanks");
        Assert.StartsWith("Creating a free account allows you to save your stuff", b.Find(".Pop h3").Text);
        b.Click(".Pop button", "OK");
        b.Wait(d => (b.BrowserCopy() ?? "").Contains("apples and pears"));

        // Pressing New twice still leaves a single input list open.
        b.Click("#Input button", "New");
        b.Click("#Input button", "New");
        Assert.Single(b.All("#Input .InputList"));
        // A blank line adds no fruit, as the later check for exactly two fruits confirms.
        b.Type("   ");
        b.Click("#Input button", "New");
        b.Type("cherries");
        b.Wait(d => (b.BrowserCopy() ?? "").Contains("cherries"));
        Assert.Equal(new[] { "apples and pears", "cherries" }, b.Fruits("#TableTop"));
        Assert.Empty(b.All("#PxLogin"));
        // While not signed in nothing is written to the server; no other test uses "apples", so
        // the shared file can be checked.
        Assert.DoesNotContain("apples", server.Records);

        PlatesPageTests.Loaded(b);
        b.Shows("#TableTop", "apples and pears", "cherries");
        Assert.Contains(b.Find("#TableTop .BucketItem").GetCssValue("background-color"), Tints);
        Assert.Empty(b.Errors);
    }

    [Fact]
    public void SigningInInsteadSavesTheTableOnTheServer()
    {
        using var b = PlatesPageTests.Loaded(new Browser(server));
        b.Type("bananas");
        b.SignIn("Ann");
        b.Wait(d => server.Records.Contains("bananas"));
        b.Wait(d => d.FindElements(By.CssSelector("a.logout")).Any(e => e.Displayed));
        PlatesPageTests.Loaded(b);
        b.Shows("#TableTop", "bananas");
        // After sign-in the browser copy has been removed.
        Assert.Null(b.BrowserCopy());
    }

    /// <summary>
    /// A user with a table on the server signs out, keeps a table in the browser and signs in
    /// again: the page asks which to keep.
    /// </summary>
    private static Browser TwoTables(Server server, string name)
    {
        // First a server table saved under the name, then sign-out and a browser-only table, then
        // sign-in again with the same name.
        var b = DragTests.SignedInWithFruits(server, name, "server fruit");
        b.Click("a.logout", "logout");
        b.Wait(d => d.FindElements(By.CssSelector("a.login")).Any(e => e.Displayed));
        PlatesPageTests.Loaded(b);
        b.Type("browser fruit");
        b.Click("#PxLogin button", "no thanks");
        b.Wait(d => (b.BrowserCopy() ?? "").Contains("browser fruit"));
        b.Click(".Pop button", "OK");
        b.Click("a.login", "login");
        b.SignIn(name);
        // The heading breaks across lines, so newlines are removed before comparing.
        Assert.Equal($"Hi {name}, it appears you have a desktop on the server and an anonymous desktop in your browser.Please choose the one you wish to keep.",
            b.Find(".Pop h2").Text.Replace("\n", ""));
        return b;
    }

    [Fact]
    public void ChoosingBrowserKeepsTheBrowserCopyAndSavesItToTheServer()
    {
        using var b = TwoTables(server, "Bea");
        b.Click(".Pop button", "browser");
        b.Shows("#TableTop", "browser fruit");
        // The browser table replaces the server record rather than merging with it.
        b.Wait(d => server.Records.Contains("browser fruit") && !server.Records.Contains("server fruit"));
        Assert.Null(b.BrowserCopy());
    }

    [Fact]
    public void ChoosingServerKeepsTheServerTable()
    {
        using var b = TwoTables(server, "Cal");
        b.Click(".Pop button", "server");
        b.Shows("#TableTop", "server fruit");
        Assert.Null(b.BrowserCopy());
        Assert.Empty(b.Errors);
    }
}
