using LormeTix.Framework.Modules.App.Application.DTO.View.ApplicationDomain;

namespace LormeTix.Framework.Modules.App.Application.DTO.View
{
    /// <summary>
    /// An application with its domains, as the server's application view lists it.
    /// </summary>
    public class GetAllApplicationViewDTO
    {
        public Guid ApplicationId { get; set; }
        public string Title { get; set; }
        public List<ApplicationDomainViewDTO> Domains { get; set; } = new();
    }
}

namespace LormeTix.Framework.Modules.App.Application.DTO.View.ApplicationDomain
{
    public class ApplicationDomainViewDTO
    {
        public Guid DomainId { get; set; }
        public string Title { get; set; }
    }
}
