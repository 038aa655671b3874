using Microsoft.AspNetCore.Components;

namespace Framework.Presentation.PWA.Shared
{
    public partial class SideBar : ComponentBase
    {
    }
}
