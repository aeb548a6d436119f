/*
 * Drags fruits between the table, the plates and the trash with the mouse, and checks after a
 * reload that the server gives back the same layout. SignedInWithFruits is the setup the other
 * test classes reuse for a signed-in user whose fruits are already saved.
 */
using OpenQA.Selenium;
using Xunit;

namespace Plates.Tests;

[Collection("server")]
public class DragTests(Server server)
{
    /// <summary>
    /// Signs in through the page's login link, reloads once the logout link shows, then adds each
    /// fruit and waits until its text is in records.json, so every test starts from saved state.
    /// </summary>
    public static Browser SignedInWithFruits(Server server, string name, params string[] fruits)
    {
        var b = PlatesPageTests.Loaded(new Browser(server));
        b.Click("a.login", "login");
        b.SignIn(name);
        b.Wait(d => d.FindElements(By.CssSelector("a.logout")).Any(e => e.Displayed));
        PlatesPageTests.Loaded(b);
        foreach (var fruit in fruits)
        {
            b.Click("#Input button", "New");
            b.Type(fruit);
            b.Wait(d => server.Records.Contains(fruit));
        }
        return b;
    }

    [Fact]
    public void FruitsDraggedOntoPlatesStayThereAfterAReload()
    {
        using var b = SignedInWithFruits(server, "Dan", "figs", "kiwis", "limes");
        b.Drag("figs", "#Plate1");
        b.Shows("#Plate1", "figs");
        b.Drag("kiwis", "#Plate1");
        b.Shows("#Plate1", "figs", "kiwis");
        b.Drag("kiwis", "#Plate2");
        b.Drag("limes", "#Plate3");
        b.Drag("limes", "#TableTop");
        b.Shows("#Plate1", "figs");
        b.Shows("#Plate2", "kiwis");
        b.Shows("#TableTop", "limes");
        // Waits until the last move is saved and no toolbar spinner is left; reloading earlier
        // could drop a save still in flight.
        b.Wait(d => server.Records.Contains("limes") && b.All(".ToolbarSpinner").Count == 0);

        PlatesPageTests.Loaded(b);
        b.Shows("#TableTop", "limes");
        b.Shows("#Plate1", "figs");
        b.Shows("#Plate2", "kiwis");
        // No arguments: Plate3 must be empty once limes went back to the table.
        b.Shows("#Plate3");
        Assert.Empty(b.Errors);
    }

    [Fact]
    public void TheTrashEmptiesItselfAndSaves()
    {
        using var b = SignedInWithFruits(server, "Eve", "dates", "plums");
        b.Drag("dates", "#Plate1");
        b.Shows("#Plate1", "dates");
        b.Drag("dates", "#Trash");
        b.Drag("plums", "#Trash");
        b.Shows("#Plate1");
        b.Shows("#TableTop");
        b.Shows("#Trash");
        // Both fruits must leave records.json, showing the trash empties itself and the result is
        // saved.
        b.Wait(d => !server.Records.Contains("dates") && !server.Records.Contains("plums"));
        PlatesPageTests.Loaded(b);
        b.Shows("#TableTop");
        b.Shows("#Plate1");
    }
}
