namespace FrameworkPresentation.Shared
{
    /// <summary>
    /// The signed-in user's token, names and current application and domain.
    /// </summary>
    public interface ITokenManager
    {
        string Token { get; }
        string GetToken();
        bool UserIsAdmin { get; }
        string UserName { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        Guid? GetApplicationId();
        void SetApplicationId(Guid? applicationId);
        Guid? GetDomainId();
        void SetDomainId(Guid? domainId);

        /// <summary>
        /// Keeps the current application and domain, so that they survive a reload.
        /// </summary>
        void ApplicationOrDomainChange();
    }
}
