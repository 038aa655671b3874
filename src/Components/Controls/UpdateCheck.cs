using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Framework.Presentation.PWAComponents.Controls
{
    /// <summary>
    /// Watches the app's service worker. When a newer version is waiting, the layout's bottom bar
    /// #currentVT tells the user and lets them load it.
    /// </summary>
    public class UpdateCheck : ComponentBase
    {
        [Inject]
        public IJSRuntime JS { get; set; }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                var module = await JS.InvokeAsync<IJSObjectReference>("import", "./_content/Framework.Presentation.PWA/updateCheck.js");
                await module.InvokeVoidAsync("watch", "currentVT", "نسخه جدید برنامه آماده است.", "بارگذاری");
            }
        }
    }
}
