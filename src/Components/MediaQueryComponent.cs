/*
 * On first render the component creates a .NET reference to itself, imports mediaQuery.js and
 * hands that reference and the Queries to the script's watch function. The script calls back
 * OnMediaQueryChange with a query's index and whether it now matches, and the component forwards
 * that to the callback at the same position. DisposeAsync stops the watch and releases the
 * reference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Framework.Presentation.PWAComponents
{
    /// <summary>
    /// Tells whether each of four media queries matches, at start and on every change, through
    /// window.matchMedia. Small is below 600px; medium, large and very large follow.
    /// </summary>
    public class MediaQueryComponent : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// The order here must match the callback array in OnMediaQueryChange. The .98 upper bounds
        /// keep neighbours from overlapping: a width of 600 matches only index 1, and 1023 matches
        /// only index 1.
        /// </summary>
        private static readonly string[] Queries =
        {
            "(max-width: 599.98px)",
            "(min-width: 600px) and (max-width: 1023.98px)",
            "(min-width: 1024px) and (max-width: 1439.98px)",
            "(min-width: 1440px)"
        };

        [Inject]
        public IJSRuntime JS { get; set; }

        [Parameter]
        public EventCallback<bool> OnSmallMediaQueryChange { get; set; }
        [Parameter]
        public EventCallback<bool> OnMediumMediaQueryChange { get; set; }
        [Parameter]
        public EventCallback<bool> OnLargeMediaQueryChange { get; set; }
        [Parameter]
        public EventCallback<bool> OnVeryLargeMediaQueryChange { get; set; }

        private IJSObjectReference watcher;
        private DotNetObjectReference<MediaQueryComponent> reference;

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // The reference is kept in a field so that DisposeAsync can release it after the
                // script stops calling it.
                reference = DotNetObjectReference.Create(this);
                // Only the module reference is disposed when this block ends; the watcher object
                // it returns is a separate reference kept until DisposeAsync.
                await using var module = await JS.InvokeAsync<IJSObjectReference>("import", "./_content/Framework.Presentation.PWA/mediaQuery.js");
                watcher = await module.InvokeAsync<IJSObjectReference>("watch", reference, Queries);
            }
        }

        /// <summary>
        /// An index outside 0 to 3 throws IndexOutOfRangeException. A callback with no parameter
        /// set is a default EventCallback, whose InvokeAsync does nothing.
        /// </summary>
        [JSInvokable]
        public Task OnMediaQueryChange(int index, bool matches) =>
            new[] { OnSmallMediaQueryChange, OnMediumMediaQueryChange, OnLargeMediaQueryChange, OnVeryLargeMediaQueryChange }[index].InvokeAsync(matches);

        public async ValueTask DisposeAsync()
        {
            // The watcher is null if the component is disposed before the first render finished
            // its import; then only the reference, if any, is released.
            if (watcher != null)
            {
                // The script is told to stop watching before its object is released.
                await watcher.InvokeVoidAsync("unwatch");
                await watcher.DisposeAsync();
            }
            reference?.Dispose();
        }
    }
}
