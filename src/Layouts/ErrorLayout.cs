/*
 * Wraps child content in an ErrorBoundary and, for each caught exception, shows either the content
 * again or a crash screen. Each exception renders an AsyncOperation handed a callback to
 * HandleError, which counts errors and sets Crash once a second one arrives before the previous
 * one's 300 ms window ends. CrashTemplate's reload button calls Recover, which navigates to the
 * base path and clears Crash.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Layouts
{
    public class ErrorLayout : LayoutComponentBase
    {
        [Parameter]
        public Microsoft.AspNetCore.Components.RenderFragment ChildContent { get; set; }
        [CascadingParameter]
        public Shared.Error error { get; set; }
        [Inject]
        public NavigationManager navigationManager { get; set; }
        [Inject]
        public LanguageHelper languageHelper { get; set; }

        public int ErrorCount { get; set; }
        public bool Crash { get; set; }


        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ErrorBoundary>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)((builder2) =>
            {
                builder2.AddContent(2, ChildContent);
            }));
            builder.AddAttribute(3, "ErrorContent", (RenderFragment<Exception>)((exception) => builder2 =>
            {
                builder2.OpenComponent<AsyncOperation>(4);
                builder2.AddComponentParameter(5, "AsyncOpertaion", EventCallback.Factory.Create(this, () => HandleError(exception)));
                builder2.CloseComponent();
                // Crash is read when this fragment renders, so a change made by HandleError shows
                // only on a later render.
                if (Crash)
                {
                    builder2.OpenComponent<CrashTemplate>(6);
                    builder2.AddComponentParameter(7, "OnReloadClicked", EventCallback.Factory.Create(this, Recover));
                    builder2.CloseComponent();
                }
                else
                {
                    // Below the crash threshold the same ChildContent is rendered again in the
                    // error state instead of an error message.
                    builder2.AddContent(8, ChildContent);
                }
            }));
            builder.CloseComponent();
        }

        public ErrorBoundary errorBoundary { get; set; }

        public async Task HandleError(Exception exception)
        {
            try
            {
                // Cancel the previous timer
                cancellationTokenSource.Cancel();

                // Start a new timer
                cancellationTokenSource = new CancellationTokenSource();

                // Example: errors at 0 ms and 100 ms give a count of 2 and set Crash, because the
                // second call cancels the first one's reset; errors 400 ms apart each start from 0
                // and stop at 1.
                ErrorCount++;
                if (ErrorCount >= 2)
                {
                    // Crash
                    Crash = true;
                }
                // If a later call cancels this token first, the TaskCanceledException is caught
                // and ErrorCount is not reset, so the new call keeps counting.
                await Task.Delay(300, cancellationTokenSource.Token);

                // No further error occurred within the interval
                ErrorCount = 0;
            }
            catch (TaskCanceledException ex)
            {
                // do Nothing
            }
        }

        /// <summary>
        /// Shared by all HandleError calls so each new error can cancel the reset still pending
        /// from the one before.
        /// </summary>
        public CancellationTokenSource cancellationTokenSource { get; set; } = new CancellationTokenSource();

        public void Recover()
        {
            // The empty relative URI is the app's base path, opened without a forced reload and
            // without replacing the history entry.
            navigationManager.NavigateTo("", false, false);
            // Clearing Crash lets the next error render ChildContent again rather than
            // CrashTemplate.
            Crash = false;
        }


    }
}
