/*
 * Wraps a JavaScript module that is loaded through a dynamic import and exposes its showPrompt
 * function to .NET. The Lazy wrapper imports the module once, on the first Prompt call, and every
 * later call reuses it.
 */
using Microsoft.JSInterop;

namespace Framework.Presentation.PWA
{
    public class ExampleJsInterop : IAsyncDisposable
    {
        private readonly Lazy<Task<IJSObjectReference>> moduleTask;

        public ExampleJsInterop(IJSRuntime jsRuntime)
        {
            moduleTask = new(() => jsRuntime.InvokeAsync<IJSObjectReference>(
                "import", "./_content/Framework.Presentation.PWA/exampleJsInterop.js").AsTask());
        }

        public async ValueTask<string> Prompt(string message)
        {
            var module = await moduleTask.Value;
            return await module.InvokeAsync<string>("showPrompt", message);
        }

        public async ValueTask DisposeAsync()
        {
            // Checking IsValueCreated avoids importing the module only to dispose it.
            if (moduleTask.IsValueCreated)
            {
                var module = await moduleTask.Value;
                await module.DisposeAsync();
            }
        }
    }
}
