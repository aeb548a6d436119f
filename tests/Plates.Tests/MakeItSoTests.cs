/*
 * Checks what "Make It So" does: it mails Plate1's items to the signed-in user's e-mail, empties
 * Plates 1 and 3, marks them with done images and saves the changed table. The server writes each
 * mail as a JSON file in the outbox, which Mails reads back, and Record reads one saved topic from
 * records.json. The outbox is shared by the whole collection, so checks pick mails out by
 * recipient or content.
 */
using System.Text.Json;
using OpenQA.Selenium;
using Xunit;

namespace Plates.Tests;

[Collection("server")]
public class MakeItSoTests(Server server)
{
    /// <summary>
    /// Every mail written so far, by any test in the collection.
    /// </summary>
    private List<JsonElement> Mails() => Directory.GetFiles(Path.Combine(server.Data, "outbox"))
        .Select(f => JsonDocument.Parse(File.ReadAllText(f)).RootElement).ToList();

    /// <summary>
    /// The saved JSON text of one user's topic; a missing user or topic makes GetProperty throw
    /// KeyNotFoundException.
    /// </summary>
    private string Record(string user, string topic) =>
        JsonDocument.Parse(server.Records).RootElement.GetProperty(user).GetProperty(topic).GetProperty("Thing").GetString();

    [Fact]
    public void MakeItSoMailsPlate1AndEmptiesPlates1And3()
    {
        using var b = DragTests.SignedInWithFruits(server, "Fay", "oats", "rice", "corn", "yams");
        b.Drag("oats", "#Plate1");
        b.Drag("rice", "#Plate1");
        b.Drag("corn", "#Plate2");
        b.Drag("yams", "#Plate3");
        b.Shows("#Plate1", "oats", "rice");
        b.Shows("#Plate3", "yams");

        b.Click("#Yatta button", "Make It So");
        Assert.Equal("Your plate items are sent to Fay@example.com", b.Find(".Pop .PopMsg").Text);
        var mail = Mails().Single(m => m.GetProperty("to").GetString() == "Fay@example.com");
        Assert.Equal("noreply@plates.example", mail.GetProperty("from").GetString());
        Assert.Equal("Your Plate", mail.GetProperty("subject").GetString());
        // An ordered list of Plate1's items in plate order, with CRLF after each item.
        Assert.Equal("<ol><li>oats</li>\r\n<li>rice</li>\r\n</ol>", mail.GetProperty("content").GetString());
        // By the time the message shows, no surface spinner is left.
        Assert.Empty(b.All(".SurfaceSpinner"));

        b.Click(".Pop button", "OK");
        b.Shows("#Plate1");
        b.Shows("#Plate3");
        b.Shows("#Plate2", "corn");
        Assert.Contains("aniBobble", b.Find("#Plate1 img.DoneImg").GetAttribute("class"));
        Assert.Contains("aniInnerCircle", b.Find("#Plate3 img.DoneImg").GetAttribute("class"));
        // Both animations have to end within 5 seconds.
        b.Wait(d => d.FindElements(By.CssSelector(".aniBobble, .aniInnerCircle")).Count == 0, 5);
        Assert.DoesNotContain("OffScreen", b.Find("#Plate1 img.DoneImg").GetAttribute("class"));
        // The saved table has lost the Plate1 and Plate3 fruits; the Plate2 fruit is still there.
        b.Wait(d => !Record("Fay", "/Pnx/TableTop").Contains("oats") && !Record("Fay", "/Pnx/TableTop").Contains("yams"));
        Assert.Contains("corn", Record("Fay", "/Pnx/TableTop"));
        // For this user no clipboard topic is saved at all.
        Assert.Throws<KeyNotFoundException>(() => Record("Fay", "/Pnx/Clipboard"));

        b.Drag("corn", "#Plate1");
        b.Shows("#Plate1", "corn");
        // Putting a fruit on Plate1 removes its done image, while Plate3 keeps its own.
        b.Wait(d => d.FindElements(By.CssSelector("#Plate1 img.DoneImg")).Count == 0);
        Assert.Single(b.All("#Plate3 img.DoneImg"));
        Assert.Empty(b.Errors);
    }

    [Fact]
    public void PX6KeepsTheMadeItemsOnTheClipboard()
    {
        // Under this user name the made items go to a clipboard record as well.
        using var b = DragTests.SignedInWithFruits(server, "PX6", "beans", "peas");
        b.Drag("beans", "#Plate1");
        b.Drag("peas", "#Plate3");
        b.Shows("#Plate3", "peas");
        b.Click("#Yatta button", "Make It So");
        b.Click(".Pop button", "OK");
        b.Shows("#Plate1");
        b.Wait(d => server.Records.Contains("/Pnx/Clipboard"));
        var clipboard = Record("PX6", "/Pnx/Clipboard");
        Assert.Contains("beans", clipboard);
        Assert.Contains("peas", clipboard);
    }

    [Fact]
    public void PlateOneEmptySendsNothing()
    {
        using var b = DragTests.SignedInWithFruits(server, "Gus", "nuts");
        b.Click("#Yatta button", "Make It So");
        // Plate1 is empty, so no mail goes out and the fruit stays on the table.
        Assert.Equal("Nothing on your preferred plate to do?", b.Find(".Pop .PopMsg").Text);
        Assert.DoesNotContain(Mails(), m => m.GetProperty("to").GetString() == "Gus@example.com");
        b.Shows("#TableTop", "nuts");
    }

    [Fact]
    public void NotSignedInCancellingTheLoginSendsAndEmptiesNothing()
    {
        using var b = PlatesPageTests.Loaded(new Browser(server));
        b.Type("sago");
        b.Click("#PxLogin button", "no thanks");
        b.Click(".Pop button", "OK");
        b.Drag("sago", "#Plate1");
        b.Shows("#Plate1", "sago");
        b.Click("#Yatta button", "Make It So");
        // Not signed in, Make It So first asks for a login.
        Assert.Equal("please login to continue", b.Find("#PxLogin span").Text);
        b.Click("#PxLogin button", "cancel");
        Assert.Equal("You must be logged in so that we can send you an email do list and track your items.", b.Find(".Pop .PopMsg").Text);
        Assert.DoesNotContain(Mails(), m => m.GetProperty("content").GetString().Contains("sago"));
        // Cancelling sends nothing and leaves Plate1 as it was.
        b.Shows("#Plate1", "sago");
    }
}
