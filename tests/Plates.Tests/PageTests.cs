/*
 * Opens the in-page unit test page, waits until its heading reports it is done, and checks the
 * counts of tests and passed verifications, and that nothing failed. Last it checks an info block
 * opens on a click and closes on a Ctrl-click.
 */
using OpenQA.Selenium;
using Xunit;

namespace Plates.Tests;

[Collection("server")]
public class PageTests(Server server)
{
    [Fact]
    public void UnitTestPageRunsTheAwaitTests()
    {
        using var b = new Browser(server).Open("/tests.html");
        // Returns the heading only once it starts with "Done"; null before that keeps Wait
        // polling.
        var heading = b.Wait(d => d.FindElement(By.Id("MasterRun")).Text.StartsWith("Done") ? d.FindElement(By.Id("MasterRun")).Text : null);
        Assert.Matches(@"^Done with 2 tests and 14 verifications in \d+ sec$", heading);
        Assert.Equal(new[] { "Test Await scenarios", "Test Await Throw scenarios" }, b.All("#Log h2").Select(e => e.Text));
        Assert.Equal(14, b.All("li.passed").Count);
        Assert.Empty(b.All("li.failed"));
        var block = b.Find("li.info.closed");
        block.Click();
        Assert.Contains("open", block.GetAttribute("class"));
        // Ctrl-click closes the block again.
        new OpenQA.Selenium.Interactions.Actions(b.Driver).KeyDown(Keys.Control).Click(block).KeyUp(Keys.Control).Perform();
        Assert.Contains("closed", block.GetAttribute("class"));
    }
}
