using Microsoft.JSInterop;

namespace Framework.Presentation.PWA.InteropService
{
    /// <summary>
    /// Passes the browser's resizes, which the layout's browserResize script reports, to the
    /// subscribers of OnResize.
    /// </summary>
    public static class BrowserHelper
    {
        public static event Func<Task> OnResize;

        public static ValueTask<int> GetInnerWidth(IJSRuntime js) => js.InvokeAsync<int>("browserResize.getInnerWidth");

        [JSInvokable]
        public static Task OnBrowserResize() => OnResize?.Invoke() ?? Task.CompletedTask;
    }
}
