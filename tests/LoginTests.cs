/*
 * Tests for the Login page rendered as the Body of MainAppLayout, which starts at a login URL
 * carrying a return URL. SignIn fills in and submits the form and records every loader show or
 * hide event. Routes maps an API path to a fake response. The tests then check the localStorage
 * write made through JS interop, the navigation back, the warning and error notifications, and the
 * loader sequence.
 */
using Bunit;
using Framework.Presentation.PWA.Layout;
using Framework.Presentation.PWA.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Framework.Presentation.PWA.Tests;

/// <summary>
/// The login page inside the layout, which shows its alerts and its loader.
/// </summary>
public class LoginTests : AppTestContext
{
    private readonly List<bool> loaderShown = new();

    private IRenderedComponent<MainAppLayout> SignIn(string userName, string password)
    {
        Services.GetRequiredService<NavigationManager>().NavigateTo("/login?returnurl=%2Fapp%2Fx");
        var cut = Render<MainAppLayout>(p => p.Add(x => x.Body, b =>
        {
            b.OpenComponent<Login>(0);
            b.CloseComponent();
        }));
        // Subscribed after rendering, so only the loader events raised by this sign-in are
        // recorded.
        Framework.Common.LoaderManager.OnShowLoader += (_, e) => loaderShown.Add(e.Show);
        cut.Find("#username").Change(userName);
        cut.Find("#password").Change(password);
        cut.Find("#signin").Click();
        return cut;
    }

    [Fact]
    public void SignInStoresTheTokenAndGoesBack()
    {
        // Returns a token only for this exact JSON body; any other body gives null.
        Routes["/api/identity/login"] = request =>
            request.Content.ReadAsStringAsync().Result == "{\"userName\":\"sara\",\"password\":\"sara123\"}" ? new { token = "t1" } : null;

        var cut = SignIn("sara", "sara123");

        cut.WaitForAssertion(() => JSInterop.VerifyInvoke("localStorage.setItem"));
        Assert.Equal(new object[] { "_t", "t1" }, JSInterop.VerifyInvoke("localStorage.setItem").Arguments);
        Assert.Equal("http://localhost/app/x", Services.GetRequiredService<NavigationManager>().Uri);
        // The loader is shown once and then hidden once around the request.
        Assert.Equal(new[] { true, false }, loaderShown);
    }

    [Fact]
    public void EmptyFieldWarnsWithoutAsking()
    {
        var cut = SignIn("sara", "");

        cut.WaitForAssertion(() => cut.Find(".k-notification-warning"));
        // An empty password never raises a loader event.
        Assert.Empty(loaderShown);
        Assert.Empty(cut.FindAll(".custom-toolbar"));
    }

    [Fact]
    public void WrongCredentialsGiveAnError()
    {
        var cut = SignIn("sara", "wrong");

        cut.WaitForAssertion(() => cut.Find(".k-notification-error"));
        // A failed login writes no token, yet the loader is still shown and hidden.
        JSInterop.VerifyNotInvoke("localStorage.setItem");
        Assert.Equal(new[] { true, false }, loaderShown);
    }
}
