/*
 * Signs in a user who has a saved fruit, then opens the in-page Plates test page and waits for it
 * to finish. It checks the reported counts, that nothing failed, that both canvases were drawn on,
 * and that the user's records are gone from records.json by the end.
 */
using OpenQA.Selenium;
using Xunit;

namespace Plates.Tests;

/// <summary>WriteFruit.Write, a waited-on SaveAw and UnitTest.DeleteTestsAw, called by the in-page PlatesUnitTests.</summary>
[Collection("server")]
public class UnreachedCallTests(Server server)
{
    /// <summary>
    /// arguments[0] is the canvas id; the script returns true when any byte of its pixel data is
    /// not zero, meaning something was drawn.
    /// </summary>
    private const string Painted = "const c = document.getElementById(arguments[0]);"
        + "return c.getContext('2d').getImageData(0, 0, c.width, c.height).data.some(v => v !== 0);";

    [Fact]
    public void WriteFruitSaveAwAndDeleteTestsAwWorkWhenCalled()
    {
        using var b = DragTests.SignedInWithFruits(server, "Hal", "grapes");
        b.Open("/plates.test.html");
        // These in-page tests may take up to 60 seconds rather than the usual 30.
        var heading = b.Wait(d => d.FindElement(By.Id("MasterRun")).Text.StartsWith("Done") ? d.FindElement(By.Id("MasterRun")).Text : null, 60);
        Assert.Matches(@"^Done with 4 tests and 8 verifications in \d+ sec$", heading);
        Assert.Empty(b.All("li.failed"));
        Assert.True((bool)b.Driver.ExecuteScript(Painted, "Short"));
        Assert.True((bool)b.Driver.ExecuteScript(Painted, "Long"));
        // The user's name no longer appears in records.json once the in-page tests have run.
        Assert.DoesNotContain("Hal", server.Records);
    }
}
