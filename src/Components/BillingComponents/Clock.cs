/*
 * Shows the current local time as long time text in a span, refreshed every second by a timer that
 * OnInitialized starts and Dispose stops.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Threading;

namespace GaldaTra.Common.Components.BillingComponents
{
    public class Clock : ComponentBase, IDisposable
    {
        private System.Threading.Timer aTimer;
        private string theTime = string.Empty;
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "span");
            __builder.AddContent(1, theTime);
            __builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            // A due time of 0 fires the first tick at once, then every 1000 ms.
            aTimer = new Timer(Tick, null, 0, 1000);
        }

        void Tick(object state)
        {
            theTime = DateTime.Now.ToLongTimeString();
            // The timer calls back on a thread-pool thread, so InvokeAsync moves the re-render
            // onto the component's dispatcher.
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            aTimer?.Dispose();
        }
    }
}
