/*
 * Renders MainAppLayout around a placeholder page. The tests check the drawer menu built from
 * MainApplication.Modules, the drawer's open state, mode and side as the width and the media
 * queries change, and that alerts and the loader raised through the static managers appear. The
 * getInnerWidth call stays pending until a test sets its result, so each test decides when the
 * layout learns the width.
 */
using Bunit;
using Framework.Common;
using Framework.Presentation.PWA.InteropService;
using Framework.Presentation.PWA.Layout;
using Framework.Presentation.PWAComponents;
using FrameworkPresentation.Shared.Global;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Framework.Presentation.PWA.Tests;

public class LayoutTests : AppTestContext
{
    private IRenderedComponent<MainAppLayout> RenderLayout() =>
        Render<MainAppLayout>(p => p.Add(x => x.Body, b => b.AddMarkupContent(0, "<p id=\"page\">page</p>")));

    /// <summary>
    /// Signed in, with a module of two groups, whose second group's dynamic commands fail, and a
    /// module without groups.
    /// </summary>
    private IRenderedComponent<MainAppLayout> RenderSignedIn(int width, bool mediaQueryFirst = false)
    {
        // A stored token is what separates this case from
        // SignedOutShowsHeaderAndPageWithoutDrawer, where no drawer is shown.
        StoreToken("t");
        var group = Guid.NewGuid();
        // Only G1 gets a route. G2's request falls to a 401, so SendAsync throws for it and G2
        // keeps only its static command.
        Routes[$"/api/modules/groups/{group}/commands"] = _ => new[] { new { caption = "dynamic", url = "/a/dynamic", id = Guid.NewGuid() } };
        MainApplication.Modules.Add(new BaseModule
        {
            Name = "A",
            ID = Guid.NewGuid(),
            ModuleGroups =
            {
                new BaseModuleGroup { Caption = "G1", ID = group, ModuleCommands = { new BaseModuleCommand { Caption = "static1", URL = "/a/static1", ID = Guid.NewGuid() } } },
                new BaseModuleGroup { Caption = "G2", ID = Guid.NewGuid(), ModuleCommands = { new BaseModuleCommand { Caption = "static2", URL = "/a/static2", ID = Guid.NewGuid() } } }
            }
        });
        // The expected items show that a module without groups is left out of the drawer.
        MainApplication.Modules.Add(new BaseModule { Name = "Empty", ID = Guid.NewGuid() });
        var cut = RenderLayout();
        // Two top-level entries, the dashboard and module A.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".k-drawer li").Count));
        // As in the browser, the width comes after the first render, then the media query that
        // matches it reports; the layout has taken the width by then. When the width answers
        // later, the media query reports first.
        var mediaQuery = cut.FindComponent<MediaQueryComponent>().Instance;
        if (mediaQueryFirst)
        {
            // Index 0 is the small query and 1 the medium: a width of 500 gives 0 and 1000 gives
            // 1.
            cut.InvokeAsync(() => mediaQuery.OnMediaQueryChange(width < 600 ? 0 : 1, true)).Wait();
        }
        // The result is set on the renderer's dispatcher, because the layout's awaiting code
        // resumes from it.
        cut.InvokeAsync(() => innerWidth.SetResult(width)).Wait();
        if (!mediaQueryFirst)
        {
            cut.InvokeAsync(() => mediaQuery.OnMediaQueryChange(width < 600 ? 0 : 1, true)).Wait();
        }
        return cut;
    }

    /// <summary>
    /// It is set up in the constructor, before any render, so the layout's first getInnerWidth call
    /// waits on it.
    /// </summary>
    private readonly JSRuntimeInvocationHandler<int> innerWidth;

    public LayoutTests()
    {
        innerWidth = JSInterop.Setup<int>("browserResize.getInnerWidth");
    }

    /// <summary>Each drawer entry's text, with # before a group header and * before the selected one.</summary>
    private static string[] Items(IRenderedComponent<MainAppLayout> cut) => cut.FindAll(".k-drawer li")
        .Select(li => (li.ClassList.Contains("separator") ? "#" : "") + (li.ClassList.Contains("k-selected") ? "*" : "") + li.QuerySelector(".k-item-text").TextContent)
        .ToArray();

    private static void Choose(IRenderedComponent<MainAppLayout> cut, string text) =>
        cut.FindAll(".k-drawer li").Single(li => li.QuerySelector(".k-item-text").TextContent == text).Click();

    private static bool DrawerOpen(IRenderedComponent<MainAppLayout> cut) => cut.Find(".k-drawer-container").ClassList.Contains("k-drawer-expanded");

    [Fact]
    public void SignedOutShowsHeaderAndPageWithoutDrawer()
    {
        var cut = RenderLayout();

        cut.WaitForAssertion(() => Assert.NotNull(cut.Find("#page")));
        // The toolbar button is shown even when signed out.
        Assert.NotNull(cut.Find(".custom-toolbar .k-button"));
        Assert.Empty(cut.FindAll(".k-avatar"));
        Assert.Empty(cut.FindAll(".k-drawer"));
    }

    [Fact]
    public void DrawerListsModulesWithGroupHeadersThenStaticThenDynamicCommands()
    {
        var cut = RenderSignedIn(1000);
        Assert.Equal(new[] { "داشبورد", "A" }, Items(cut));

        Choose(cut, "A");

        // Group headers are marked # and static commands come before the dynamic ones. G2 has no
        // dynamic command because its load failed.
        Assert.Equal(new[] { "داشبورد", "*A", "#G1", "static1", "dynamic", "#G2", "static2" }, Items(cut));
        // Group headers have no click handler, so bUnit throws.
        Assert.Throws<MissingEventHandlerException>(() => cut.Find("li.separator").Click());
    }

    [Fact]
    public void CommandNavigatesAndDashboardKeepsItsBranchOpen()
    {
        var cut = RenderSignedIn(1000);
        Choose(cut, "A");

        Choose(cut, "static1");
        Assert.Equal("http://localhost/a/static1", Services.GetRequiredService<NavigationManager>().Uri);
        Assert.Contains("*static1", Items(cut));
        // At a width of 1000, navigating leaves the drawer open.
        Assert.True(DrawerOpen(cut));

        Choose(cut, "داشبورد");
        // Choosing the dashboard keeps A's branch expanded.
        Assert.Equal(new[] { "*داشبورد", "A", "#G1", "static1", "dynamic", "#G2", "static2" }, Items(cut));

        Choose(cut, "A");
        // Choosing A again collapses its branch.
        Assert.Equal(new[] { "داشبورد", "*A" }, Items(cut));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NarrowScreenStartsClosedAndClosesAfterNavigating(bool mediaQueryFirst)
    {
        // A width of 500 starts the drawer closed, as an overlay on the right, whichever of the
        // two reports arrives first.
        var cut = RenderSignedIn(500, mediaQueryFirst);
        Assert.False(DrawerOpen(cut));
        Assert.Contains("k-drawer-overlay k-drawer-right", cut.Find(".k-drawer-container").ClassName);

        cut.Find(".custom-toolbar .k-button").Click();
        cut.WaitForAssertion(() => Assert.True(DrawerOpen(cut)));

        Choose(cut, "A");
        Choose(cut, "static1");
        // On a narrow screen, navigating from a command closes the drawer again.
        cut.WaitForAssertion(() => Assert.False(DrawerOpen(cut)));
    }

    [Fact]
    public async Task ResizeAcross600ClosesOrOpensTheDrawer()
    {
        var cut = RenderSignedIn(1000);
        Assert.True(DrawerOpen(cut));

        // The result is set before the resize is raised, because OnBrowserResize makes the layout
        // read the width again.
        innerWidth.SetResult(500);
        await cut.InvokeAsync(BrowserHelper.OnBrowserResize);
        Assert.False(DrawerOpen(cut));

        innerWidth.SetResult(1000);
        await cut.InvokeAsync(BrowserHelper.OnBrowserResize);
        Assert.True(DrawerOpen(cut));
    }

    [Fact]
    public async Task MediaQueriesSetModeAndPosition()
    {
        var cut = RenderSignedIn(1000);
        var mediaQuery = cut.FindComponent<MediaQueryComponent>().Instance;

        // The small query gives overlay on the right, and the medium query gives push on the left.
        await cut.InvokeAsync(() => mediaQuery.OnMediaQueryChange(0, true));
        Assert.Contains("k-drawer-overlay k-drawer-right", cut.Find(".k-drawer-container").ClassName);

        await cut.InvokeAsync(() => mediaQuery.OnMediaQueryChange(1, true));
        Assert.Contains("k-drawer-push k-drawer-left", cut.Find(".k-drawer-container").ClassName);
    }

    [Theory]
    [InlineData(AlertType.Error, "error")]
    [InlineData(AlertType.Warning, "warning")]
    [InlineData(AlertType.Success, "success")]
    public void AlertShowsInItsColour(AlertType alertType, string colour)
    {
        var cut = RenderLayout();

        // This is not awaited, so the assertion waits for the notification to render.
        cut.InvokeAsync(() => AlertManager.Show(alertType, "message"));

        // The alert type picks the notification's colour class.
        cut.WaitForAssertion(() => Assert.Equal("message", cut.Find($".k-notification-{colour} .stock-info-message").TextContent));
    }

    [Fact]
    public async Task LoaderShowsAndHides()
    {
        var cut = RenderLayout();

        await cut.InvokeAsync(() => LoaderManager.Show(true));
        // The loader's container exists only while it is shown.
        Assert.NotNull(cut.Find(".k-loader-container"));

        await cut.InvokeAsync(() => LoaderManager.Show(false));
        Assert.Empty(cut.FindAll(".k-loader-container"));
    }
}
