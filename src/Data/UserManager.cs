/*
 * Declares the profile DTO and the UserManager, which signs in and reads that profile through
 * SharedApplication. Login posts the credentials and returns the token field of the answer.
 * GetUserSimpleInfo sends the stored token with its request. Because SendAsync throws on any
 * status that is not a success, a 401 surfaces as an HttpRequestException.
 */
using FrameworkPresentation.Shared.Services;
using LormeTix.Modules.Identity.Application.DTO.View.User;

namespace LormeTix.Modules.Identity.Application.DTO.View.User
{
    /// <summary>
    /// The signed-in user's profile. DomainIds is a comma-separated list.
    /// </summary>
    public class UserSimpleInfoDTO
    {
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Guid? ApplicationId { get; set; }
        public string DomainIds { get; set; }
    }
}

namespace LormeTix.Modules.Identity.Presentation.Data
{
    public class UserManager
    {
        /// <summary>
        /// The server answers with {"token": ...}; ReadFromJsonAsync matches names
        /// case-insensitively, so token fills Token.
        /// </summary>
        public record LoginResult(string Token);

        /// <summary>
        /// Signs in and returns the token; wrong credentials throw.
        /// </summary>
        public async Task<string> Login(string userName, string password, CancellationToken cancellationToken)
        {
            // The anonymous body is serialised as JSON with camelCase names, userName and
            // password.
            var result = await SharedApplication.SendAsync<LoginResult>(HttpMethod.Post, "api/identity/login", new { userName, password }, cancellationToken);
            return result.Token;
        }

        public Task<UserSimpleInfoDTO> GetUserSimpleInfo(CancellationToken cancellationToken) =>
            SharedApplication.GetAsync<UserSimpleInfoDTO>("api/identity/profile", cancellationToken);
    }
}
