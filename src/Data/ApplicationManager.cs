using Framework.Common;
using FrameworkPresentation.Shared.Services;
using LormeTix.Framework.Modules.App.Application.DTO.View;

namespace App.Presentation.Data
{
    public class ApplicationManager
    {
        /// <summary>
        /// All applications with all their domains, or, given an application, only that one with
        /// only the given domains.
        /// </summary>
        public Task<ServiceResult<List<GetAllApplicationViewDTO>>> GetAllApplicationView(Guid? applicationId, List<Guid> domainIds, CancellationToken cancellationToken)
        {
            var url = "api/applications/view";
            if (applicationId != null)
            {
                url += $"?applicationId={applicationId}&domainIds={string.Join(",", domainIds ?? new List<Guid>())}";
            }
            return SharedApplication.GetAsync<ServiceResult<List<GetAllApplicationViewDTO>>>(url, cancellationToken);
        }
    }
}
