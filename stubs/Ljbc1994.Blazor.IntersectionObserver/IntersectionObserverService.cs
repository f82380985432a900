// Stand-in for the Ljbc1994.Blazor.IntersectionObserver package (not the real one): watches
// elements with the browser's IntersectionObserver through the script module in wwwroot, and
// calls back the .NET object that asked.
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Ljbc1994.Blazor.IntersectionObserver
{
    public class IntersectionObserverService : IAsyncDisposable
    {
        private const string ScriptPath = "./_content/Ljbc1994.Blazor.IntersectionObserver/intersection-observer.js";
        private readonly IJSRuntime jsRuntime;
        private Task<IJSObjectReference> module;

        public IntersectionObserverService(IJSRuntime jsRuntime)
        {
            this.jsRuntime = jsRuntime;
        }

        private Task<IJSObjectReference> Module => module ??= jsRuntime.InvokeAsync<IJSObjectReference>("import", ScriptPath).AsTask();

        /// <summary>
        /// Starts watching the element; the target's OnIntersectionChanged(bool) is invoked each
        /// time the element enters or leaves the view. Returns the id to stop watching with.
        /// </summary>
        internal async Task<string> Observe<T>(ElementReference element, DotNetObjectReference<T> target) where T : class
        {
            var id = Guid.NewGuid().ToString("N");
            await (await Module).InvokeVoidAsync("observe", id, element, target);
            return id;
        }

        internal async Task Unobserve(string id)
        {
            await (await Module).InvokeVoidAsync("unobserve", id);
        }

        public async ValueTask DisposeAsync()
        {
            if (module != null)
            {
                try
                {
                    await (await module).DisposeAsync();
                }
                catch (JSDisconnectedException)
                {
                }
            }
        }
    }

    public static class IntersectionObserverServiceCollectionExtensions
    {
        public static IServiceCollection AddIntersectionObserver(this IServiceCollection services)
        {
            return services.AddScoped<IntersectionObserverService>();
        }
    }
}
