using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace FrameworkPresentation.Shared.Services
{
    /// <summary>
    /// What the app sets up at start and the data managers share: the token manager and the
    /// HttpClient that reaches the server.
    /// </summary>
    public static class SharedApplication
    {
        public static ITokenManager TokenManager { get; set; }

        public static HttpClient HttpClient { get; set; }

        /// <summary>
        /// Sends a request with the token manager's token and reads the JSON answer. An answer
        /// that is not a success throws.
        /// </summary>
        public static async Task<T> SendAsync<T>(HttpMethod method, string url, object body, CancellationToken cancellationToken)
        {
            using var request = new HttpRequestMessage(method, url);
            var token = TokenManager?.GetToken();
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            if (body != null)
            {
                request.Content = JsonContent.Create(body);
            }
            using var response = await HttpClient.SendAsync(request, cancellationToken);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<T>(cancellationToken);
        }

        public static Task<T> GetAsync<T>(string url, CancellationToken cancellationToken) =>
            SendAsync<T>(HttpMethod.Get, url, null, cancellationToken);
    }
}
