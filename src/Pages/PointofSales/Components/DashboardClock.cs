/*
 * Shows a live clock in the browser's own time zone. The zone id is fetched once through JS
 * interop when the component starts. A timer then rebuilds the time and date strings every second
 * and asks the component to re-render. Dispose stops the timer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.EntityFrameworkCore;
using Microsoft.JSInterop;
using System.Net.NetworkInformation;
using System.Security.Claims;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;


namespace GaldaTra.Common.Pages.PointofSales.Components
{
    public class DashboardClock : ComponentBase, IDisposable
    {
        /// <summary>
        /// Started only after the time zone is known, so every tick has a zone id to convert with.
        /// </summary>
        private System.Threading.Timer? aTimer;
        private string currentTime = string.Empty;
        private string currentDate = string.Empty;

        /// <summary>
        /// Written once in OnInitializedAsync and read by each tick.
        /// </summary>
        private string userTimeZone = string.Empty;

        /// <summary>
        /// Until the first tick has run, both strings are empty, so the time span and the date
        /// heading render blank.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "clock");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "time");
            __builder.OpenElement(4, "span");
            string __26 = currentTime;
            __builder.AddContent(5, __26);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(6, "\n\n    ");
            __builder.OpenElement(7, "h3");
            __builder.AddAttribute(8, "class", "date");
            string __27 = currentDate;
            __builder.AddContent(9, __27);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(10, "\n\n\n");
            __builder.AddMarkupContent(11, @"<style>
     .clock {
      display: flex;
      flex-direction: column;
      justify-content: center;
      align-items: center;
      padding: 1.2rem;
      background: #ffffff22;
      border-radius: 1.4rem;
      box-shadow: 0 0 1.2rem rgba(0, 0, 0, 0.1);
      color: black;
      cursor: default;
    }

    .time {
      font-size: 4.5rem;
      font-weight: bold;
      cursor: default;
    }

    .date{
        cursor: default;
    }
</style>");
        }

        protected override async Task OnInitializedAsync()
        {
            string userTimeZone = await JS.InvokeAsync<string>("getUserTimeZone");
            this.userTimeZone = userTimeZone;


            // A due time of 0 runs the first tick at once, and a period of 1000 repeats it every
            // second.
            aTimer = new System.Threading.Timer(Tick, null, 0, 1000);
        }

        [Inject]
        private IJSRuntime JS { get; set; }

        private void Tick(object? _)
        {

            // The id from the browser must be one that the server's time zone database can resolve
            // for this conversion.
            var gulfStandardTime = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, userTimeZone);
            currentTime = gulfStandardTime.ToString("HH:mm:ss");
            currentDate = gulfStandardTime.ToString("MMMM dd, yyyy");
            // Tick runs on a thread-pool thread, so the re-render is queued through InvokeAsync
            // onto the renderer's context instead of calling StateHasChanged directly.
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            // Stops the ticks once the component is removed, so no further re-renders are queued
            // for it.
            aTimer?.Dispose();
        }
    }
}
