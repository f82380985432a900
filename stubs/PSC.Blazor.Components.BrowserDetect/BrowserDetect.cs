// Stand-in for the PSC.Blazor.Components.BrowserDetect package (not the real one): a component
// that renders nothing, reads navigator.userAgent through its script module once it is in the
// page, and hands the parsed BrowserInfo to its two-way bound BrowserInfo parameter.
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace PSC.Blazor.Components.BrowserDetect
{
    public class BrowserDetect : ComponentBase
    {
        [Inject] private IJSRuntime JSRuntime { get; set; }

        [Parameter] public BrowserInfo BrowserInfo { get; set; }

        [Parameter] public EventCallback<BrowserInfo> BrowserInfoChanged { get; set; }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender)
                return;
            await using var module = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/PSC.Blazor.Components.BrowserDetect/browser-detect.js");
            var userAgent = await module.InvokeAsync<string>("getUserAgent");
            BrowserInfo = BrowserInfo.Parse(userAgent);
            await BrowserInfoChanged.InvokeAsync(BrowserInfo);
        }
    }
}
