/*
 * Renders AppHeader for a signed-in user whose token does or does not carry the admin role and
 * whose profile is bound to some application and domains, or to none. The tests check the query
 * the header sends for the application view, the two select lists in the avatar popup and which
 * option each selects, the choice written to local storage, and where sign-out leads. Requests are
 * answered through the Routes of AppTestContext.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Bunit;
using Framework.Presentation.PWA.Shared;
using FrameworkPresentation.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Framework.Presentation.PWA.Tests;

public class AppHeaderTests : AppTestContext
{
    /// <summary>
    /// These are static, so they are created once and shared by every test in the class.
    /// </summary>
    private static readonly Guid A1 = Guid.NewGuid(), A2 = Guid.NewGuid(), A3 = Guid.NewGuid();
    private static readonly Guid D11 = Guid.NewGuid(), D12 = Guid.NewGuid(), D21 = Guid.NewGuid(), D22 = Guid.NewGuid();

    /// <summary>
    /// The anonymous objects serialise to camelCase JSON, as the view's DTOs expect. App3 has no
    /// domains, which lets a test reach an empty domain list.
    /// </summary>
    private static readonly object[] AllApplications =
    {
        new { applicationId = A1, title = "App1", domains = new[] { new { domainId = D11, title = "D11" }, new { domainId = D12, title = "D12" } } },
        new { applicationId = A2, title = "App2", domains = new[] { new { domainId = D21, title = "D21" }, new { domainId = D22, title = "D22" } } },
        new { applicationId = A3, title = "App3", domains = Array.Empty<object>() }
    };

    /// <summary>
    /// xUnit makes a new instance for each test, so this list holds only the current test's
    /// requests.
    /// </summary>
    private readonly List<string> applicationQueries = new();

    /// <summary>
    /// Signs in a user with this profile; the server's application view answers with the given
    /// applications and records what it was asked.
    /// </summary>
    private IRenderedComponent<AppHeader> SignedIn(bool admin, Guid? applicationId, string domainIds, params object[] applications)
    {
        // The token is written without a signature; TokenManager only reads its claims.
        var claims = admin ? new[] { new Claim("role", "Admin") } : Array.Empty<Claim>();
        StoreToken(new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: claims)));
        Routes["/api/identity/profile"] = _ => new { userName = "sara", firstName = "Sara", lastName = "Ahmadi", applicationId, domainIds };
        Routes["/api/applications/view"] = request =>
        {
            // Query is "" when the request has no query string and otherwise starts with "?".
            applicationQueries.Add(request.RequestUri.Query);
            return new { result = applications };
        };
        var cut = Render<AppHeader>();
        // Waits for the avatar link, which appears once the header shows the signed-in state.
        cut.WaitForAssertion(() => cut.Find(".k-avatar a"));
        return cut;
    }

    private static void OpenPopup(IRenderedComponent<AppHeader> cut)
    {
        cut.Find(".k-avatar a").Click();
        // Waits for both lists, the applications first and the domains second.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".k-popup select").Count));
    }

    /// <summary>Each list's options, with * before the selected one.</summary>
    private static string[][] Lists(IRenderedComponent<AppHeader> cut) => cut.FindAll(".k-popup select")
        .Select(select => select.QuerySelectorAll("option")
            .Select(option => (option.GetAttribute("value") == select.GetAttribute("value") ? "*" : "") + option.TextContent).ToArray())
        .ToArray();

    /// <summary>
    /// The value of the latest localStorage.setItem call, which these tests expect to be the stored
    /// choice.
    /// </summary>
    private string StoredChoice() => (string)JSInterop.Invocations["localStorage.setItem"].Last().Arguments[1];

    [Fact]
    public void BoundUserGetsHisApplicationWithTheListedDomains()
    {
        // The profile's domain list has an empty entry; the expected query shows it dropped, and
        // the first domain, D11, becomes the chosen one.
        var cut = SignedIn(false, A1, $"{D11},,{D12}", AllApplications[0]);
        OpenPopup(cut);

        Assert.Equal($"?applicationId={A1}&domainIds={D11},{D12}", applicationQueries.Last());
        Assert.Contains("Sara Ahmadi", cut.Find(".k-popup").TextContent);
        Assert.Equal(new[] { new[] { "*App1" }, new[] { "*D11", "D12" } }, Lists(cut));
        Assert.Equal(D11, SharedApplication.TokenManager.GetDomainId());
    }

    [Fact]
    public void AdminBoundToNoneGetsAllApplications()
    {
        // With no application in the profile the query has no string at all, so the view lists
        // every application, and the first is selected.
        var cut = SignedIn(true, null, "", AllApplications);
        OpenPopup(cut);

        Assert.Equal("", applicationQueries.Last());
        Assert.Equal(new[] { "*App1", "App2", "App3" }, Lists(cut)[0]);
    }

    [Fact]
    public void UserBoundToNoneWhoIsNoAdminGetsNone()
    {
        // Without an application and without the admin role, no request is sent and both lists
        // stay empty.
        var cut = SignedIn(false, null, "", AllApplications);
        OpenPopup(cut);

        Assert.Empty(applicationQueries);
        Assert.Equal(new[] { Array.Empty<string>(), Array.Empty<string>() }, Lists(cut));
    }

    [Fact]
    public void ApplicationSwitchMovesTheDomainListAndKeepsTheChoice()
    {
        // A choice of (A1, D12) already in storage is restored: D12 is selected rather than the
        // first domain.
        JSInterop.Setup<string>("localStorage.getItem", "_c").SetResult($"{{\"ApplicationId\":\"{A1}\",\"DomainId\":\"{D12}\"}}");
        var cut = SignedIn(true, null, "", AllApplications);
        var navigation = Services.GetRequiredService<NavigationManager>();
        // Navigating away first lets the test check that switching application leaves the page as
        // it is.
        navigation.NavigateTo("/page");
        OpenPopup(cut);
        Assert.Equal(new[] { new[] { "*App1", "App2", "App3" }, new[] { "D11", "*D12" } }, Lists(cut));

        // Option "1" is App2. The domain list moves to its domains with the first selected, and
        // the new choice is stored at once.
        cut.FindAll(".k-popup select")[0].Change("1");
        Assert.Equal(new[] { "*D21", "D22" }, Lists(cut)[1]);
        Assert.Equal($"{{\"ApplicationId\":\"{A2}\",\"DomainId\":\"{D21}\"}}", StoredChoice());
        Assert.Equal("http://localhost/page", navigation.Uri);

        // App3 has no domains, so the stored choice has a null domain.
        cut.FindAll(".k-popup select")[0].Change("2");
        Assert.Empty(Lists(cut)[1]);
        Assert.Equal($"{{\"ApplicationId\":\"{A3}\",\"DomainId\":null}}", StoredChoice());

        // Opened again, the empty domain list keeps the domain cleared.
        cut.Find(".k-popup-backdrop").Click();
        // Reopening the popup reloads the lists without bringing a domain back.
        OpenPopup(cut);
        Assert.Null(SharedApplication.TokenManager.GetDomainId());
    }

    [Fact]
    public void DomainSwitchIsStored()
    {
        var cut = SignedIn(true, null, "", AllApplications);
        OpenPopup(cut);

        // Choosing the second domain stores it and keeps A1 as the application.
        cut.FindAll(".k-popup select")[1].Change("1");

        Assert.Equal(new[] { "D11", "*D12" }, Lists(cut)[1]);
        Assert.Equal($"{{\"ApplicationId\":\"{A1}\",\"DomainId\":\"{D12}\"}}", StoredChoice());
    }

    [Theory]
    [InlineData("/page", "http://localhost/login?returnurl=http%3A%2F%2Flocalhost%2Fpage")]
    [InlineData("/login?returnurl=x", "http://localhost/login?returnurl=x")]
    public void SignOutClearsTheStoreAndGoesToLogin(string page, string landing)
    {
        var cut = SignedIn(true, null, "", AllApplications);
        var navigation = Services.GetRequiredService<NavigationManager>();
        navigation.NavigateTo(page);
        OpenPopup(cut);

        cut.Find(".k-popup .k-button").Click();

        // Sign-out removes the three keys in this order.
        Assert.Equal(new[] { "_t", "_r", "_c" }, JSInterop.Invocations["localStorage.removeItem"].Select(i => i.Arguments[0]));
        Assert.Equal(landing, navigation.Uri);
        // The avatar disappears once signed out.
        Assert.Empty(cut.FindAll(".k-avatar"));
    }
}
