/*
 * Checks the Plates page's layout once it has loaded: the table, three plates with their titles
 * and extra lines, the trash, the Make It So button and the input with its prompt. Loaded is the
 * page-ready step every browser test here uses, both on first opening and for reloads.
 */
using OpenQA.Selenium;
using Xunit;

namespace Plates.Tests;

[Collection("server")]
public class PlatesPageTests(Server server)
{
    public const string Prompt = "Splat about what is on your plate for the day, feeling free to really let go and get it all out!";

    /// <summary>Opens the Plates page and waits until the table, its plates and the input are up.</summary>
    public static Browser Loaded(Browser b)
    {
        // Navigates even when the page is already open, so calling this again is a reload.
        b.Open("/");
        b.Find("#Input .InputList textarea");
        // The page counts as ready only when its input shows and no spinner is left.
        b.Wait(d => d.FindElements(By.CssSelector(".MySpinner")).Count == 0);
        return b;
    }

    [Fact]
    public void OpeningThePageShowsTheTablePlatesTrashMakeItSoAndInput()
    {
        using var b = Loaded(new Browser(server));
        Assert.Equal("My Plate", b.Find("#TableTop label.BucketTitle").Text);
        Assert.NotEmpty(b.All("#TableTop div.MainPlate svg"));
        foreach (var (plate, title, more) in new[] {
            ("#Plate1", "stuff I feel solidly ready to take care of today", "you can tell you're ready because when you think about doing it you feel good, no negative buzz or procrastination"),
            ("#Plate2", "stuff I have to take care of but don't feel ready for whatever reason", "all the stuff here goes into the magic vibrational tune up machine"),
            ("#Plate3", "stuff that is on my plate but doesn't feel like it belongs there and I want to give away now, and let the Verse take care of it", null) })
        {
            Assert.Equal(title, b.Find(plate + " label.BucketTitle").Text);
            // Plate3 has no extra line: SingleOrDefault gives null, matching the null in the table
            // above.
            Assert.Equal(more, b.All(plate + " .BucketMore").SingleOrDefault()?.Text);
            Assert.NotEmpty(b.All(plate + " div.BucketPlate svg"));
        }
        Assert.Single(b.All("#Trash .BucketOuter"));
        Assert.Equal("Make It So", b.Find("#Yatta button.MakeItSo").Text);
        Assert.Equal(Prompt, b.Find("#Input textarea").GetAttribute("placeholder"));
        Assert.Equal("New", b.Find("#Input button.NewFruit").Text);
        Assert.Empty(b.All(".MySpinner"));
        Assert.Empty(b.Errors);
        // Loading the page logs a ping line of master id, project and event, tab-separated, so the
        // line holds a tab before Plates.
        Assert.Contains("\tPlates\tLoadPage", File.ReadAllText(Path.Combine(server.Data, "pings.log")));
    }
}
