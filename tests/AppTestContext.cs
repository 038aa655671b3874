using System.Net;
using System.Reflection;
using System.Text.Json;
using Blazored.LocalStorage;
using Bunit;
using Framework.Common;
using FrameworkPresentation.Shared;
using FrameworkPresentation.Shared.Global;
using FrameworkPresentation.Shared.Services;
using Microsoft.Extensions.DependencyInjection;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Framework.Presentation.PWA.Tests;

/// <summary>
/// The services as host/Program.cs registers them, with local storage behind bUnit's JS interop and
/// the server answered by Routes.
/// </summary>
public abstract class AppTestContext : BunitContext
{
    protected Dictionary<string, Func<HttpRequestMessage, object>> Routes { get; } = new();

    protected AppTestContext()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddBlazoredLocalStorageAsSingleton();
        Services.AddSingleton<ITokenManager, TokenManager>();
        Services.AddSingleton<TranscriptService>();
        SharedApplication.HttpClient = new HttpClient(new Server(Routes)) { BaseAddress = new Uri("http://server/") };
        SharedApplication.TokenManager = Services.GetRequiredService<ITokenManager>();
        MainApplication.Modules.Clear();
        // Handlers that an earlier test put on these static events itself are let go here.
        foreach (var manager in new[] { typeof(AlertManager), typeof(LoaderManager) })
        {
            manager.GetFields(BindingFlags.NonPublic | BindingFlags.Static).Single().SetValue(null, null);
        }
    }

    /// <summary>
    /// Reads the token once here, so that a render and the drawer's load on a pool thread never
    /// record the first local-storage read at the same time.
    /// </summary>
    protected void StoreToken(string token)
    {
        JSInterop.Setup<string>("localStorage.getItem", "_t").SetResult(token);
        SharedApplication.TokenManager.GetToken();
    }

    /// <summary>
    /// Answers each request with the JSON of its route's result, by path; a route that is not
    /// there gets a 401, as the server gives without a valid token.
    /// </summary>
    private class Server(Dictionary<string, Func<HttpRequestMessage, object>> routes) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            Task.FromResult(routes.TryGetValue(request.RequestUri.AbsolutePath, out var route)
                ? new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(JsonSerializer.Serialize(route(request), JsonSerializerOptions.Web)) }
                : new HttpResponseMessage(HttpStatusCode.Unauthorized));
    }
}
