using Bunit;
using Framework.Presentation.PWA.Layout;
using Xunit;

namespace Framework.Presentation.PWA.Tests;

public class LayoutTests : AppTestContext
{
    private IRenderedComponent<MainAppLayout> RenderLayout() =>
        Render<MainAppLayout>(p => p.Add(x => x.Body, b => b.AddMarkupContent(0, "<p id=\"page\">page</p>")));

    [Fact]
    public void SignedOutShowsHeaderAndPageWithoutDrawer()
    {
        var cut = RenderLayout();

        cut.WaitForAssertion(() => Assert.NotNull(cut.Find("#page")));
        Assert.NotNull(cut.Find(".custom-toolbar .k-button"));
        Assert.Empty(cut.FindAll(".k-avatar"));
        Assert.Empty(cut.FindAll(".k-drawer"));
    }
}
