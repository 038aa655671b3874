/*
 * bUnit tests that render the MainMenu component and click its ".k-link" entries, checking which
 * labels are rendered, which items ExpandedItems holds and which hrefs the links carry; the last
 * test mocks a JavaScript module to check that ExampleJsInterop's Prompt returns that module's
 * answer.
 */
using Bunit;
using Framework.Presentation.PWA.Shared;
using Xunit;

namespace Framework.Presentation.PWA.Tests;

public class LibraryPartsTests : BunitContext
{
    /// <summary>
    /// Queries again on each call, so it reflects the latest render after a click.
    /// </summary>
    private static string[] Texts(IRenderedComponent<MainMenu> cut) =>
        cut.FindAll(".k-link").Select(e => e.TextContent).ToArray();

    [Fact]
    public void KeepsOneBranchOpenAtATime()
    {
        var cut = Render<MainMenu>();

        cut.FindAll(".k-link").Single(e => e.TextContent == "Projects").Click();
        // Looked up only after Projects is clicked, because Single throws unless exactly one
        // rendered entry matches.
        cut.FindAll(".k-link").Single(e => e.TextContent == "Sales Forecasts").Click();
        Assert.Contains("Q2 Forecast", Texts(cut));

        cut.FindAll(".k-link").Single(e => e.TextContent == "Programs").Click();
        Assert.Contains("Monday", Texts(cut));
        // Opening Programs collapses the Projects branch, so its child labels vanish from the
        // render.
        Assert.DoesNotContain("Sales Forecasts", Texts(cut));
        Assert.Equal(new[] { "Programs" }, cut.Instance.ExpandedItems.Cast<MainMenu.TreeItem>().Select(i => i.Text));
    }

    [Fact]
    public void LinksEntriesWithUrlAndLocksTheDisabledOne()
    {
        var cut = Render<MainMenu>();

        Assert.Equal("/Weather", cut.Find("a.k-link").GetAttribute("href"));
        cut.FindAll(".k-link").Single(e => e.TextContent == "Communication").Click();
        // Clicking Communication must leave no disabled item in ExpandedItems.
        Assert.DoesNotContain(cut.Instance.ExpandedItems, i => ((MainMenu.TreeItem)i).Disabled);

        cut.FindAll(".k-link").Single(e => e.TextContent == "Projects").Click();
        cut.FindAll(".k-link").Single(e => e.TextContent == "Sales Forecasts").Click();
        Assert.Equal("/counter", cut.FindAll("a.k-link").Single(e => e.TextContent == "صفحه اول").GetAttribute("href"));
    }

    [Fact]
    public async Task PromptGoesThroughTheModule()
    {
        var module = JSInterop.SetupModule("./_content/Framework.Presentation.PWA/exampleJsInterop.js");
        // Answers only a showPrompt call whose argument is exactly "Your name?".
        module.Setup<string>("showPrompt", "Your name?").SetResult("Sara");

        await using var interop = new ExampleJsInterop(JSInterop.JSRuntime);

        Assert.Equal("Sara", await interop.Prompt("Your name?"));
    }
}
