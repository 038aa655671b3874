/*
 * The token is read from local storage on every call, and its role claim is decoded to tell
 * admins. The names are held only in memory. The application and domain choice lives in a cached
 * record: the setters replace it in memory only, and ApplicationOrDomainChange writes it to
 * storage, so a choice that is never written is lost on reload.
 */
using System.IdentityModel.Tokens.Jwt;
using Blazored.LocalStorage;

namespace FrameworkPresentation.Shared.Services
{
    /// <summary>
    /// Reads the token that sign-in stored as "_t", and keeps the chosen application and domain
    /// under "_c".
    /// </summary>
    public class TokenManager : ITokenManager
    {
        /// <summary>
        /// The synchronous store lets properties read storage without awaiting.
        /// </summary>
        private readonly ISyncLocalStorageService _localStorage;
        private Choice _choice;

        public TokenManager(ISyncLocalStorageService localStorage)
        {
            _localStorage = localStorage;
        }

        /// <summary>
        /// A record, so that with builds a new copy; it is stored as JSON like
        /// {"ApplicationId":"…","DomainId":null}.
        /// </summary>
        public record Choice(Guid? ApplicationId, Guid? DomainId);

        public string Token => GetToken();

        public string GetToken() => _localStorage.GetItemAsString("_t");

        public bool UserIsAdmin
        {
            get
            {
                var token = GetToken();
                // ReadJwtToken decodes the token without checking it, and throws on a string that
                // is not a JWT. A token whose claims include role = Admin gives true, and an empty
                // or missing token gives false.
                return !string.IsNullOrEmpty(token) &&
                    new JwtSecurityTokenHandler().ReadJwtToken(token).Claims.Any(c => c.Type == "role" && c.Value == "Admin");
            }
        }

        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        /// <summary>
        /// After a reload the choice starts from what ApplicationOrDomainChange stored.
        /// </summary>
        private Choice Current => _choice ??= _localStorage.GetItem<Choice>("_c") ?? new Choice(null, null);

        public Guid? GetApplicationId() => Current.ApplicationId;

        /// <summary>
        /// Current is read first, so a stored choice is loaded before one half changes: with (A1,
        /// D12) stored, SetApplicationId(A2) gives (A2, D12) until the domain is set as well.
        /// </summary>
        public void SetApplicationId(Guid? applicationId) => _choice = Current with { ApplicationId = applicationId };

        public Guid? GetDomainId() => Current.DomainId;

        public void SetDomainId(Guid? domainId) => _choice = Current with { DomainId = domainId };

        /// <summary>
        /// Writes whatever Current holds, which is (null, null) when nothing was set or stored.
        /// </summary>
        public void ApplicationOrDomainChange() => _localStorage.SetItem("_c", Current);
    }
}
