/*
 * Renders the page body followed by a toast host and keeps an injected NetworkStatusHelper alive
 * for as long as the layout is: started on initialisation, disposed with the layout. Apart from
 * passing true to InitializeAsync, it behaves like EmptyLayout.
 */
using Microsoft.AspNetCore.Components;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;

namespace GaldaTra.Common.Layouts
{
    public class OfflineAlertLayout : LayoutComponentBase,IAsyncDisposable
    {
        [Inject] 
        NetworkStatusHelper NetworkStatusHelper { get; set; }
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Body is the routed page content from LayoutComponentBase; placing it first keeps the
            // toast container last in the markup.
            __builder.AddContent(0, Body);
            __builder.AddMarkupContent(1, "\n\n");
            __builder.OpenComponent<Blazored.Toast.BlazoredToasts>(2);
            __builder.AddComponentParameter(3, "Position", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Blazored.Toast.Configuration.ToastPosition>(Blazored.Toast.Configuration.ToastPosition.TopCenter));
            __builder.AddComponentParameter(4, "Timeout", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(8));
            // With the FontAwesome icon type, the icon parameters below are CSS class names such
            // as fa fa-bug.
            __builder.AddComponentParameter(5, "IconType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Blazored.Toast.Configuration.IconType>(Blazored.Toast.Configuration.IconType.FontAwesome));
            __builder.AddComponentParameter(6, "SuccessClass", "success-toast-override");
            __builder.AddComponentParameter(7, "SuccessIcon", "fa fa-thumbs-up");
            __builder.AddComponentParameter(8, "WarningIcon", "fa fa-exclamation-triangle");
            __builder.AddComponentParameter(9, "InfoIcon", "fa fa-info-circle");
            __builder.AddComponentParameter(10, "ErrorIcon", "fa fa-bug");
            __builder.AddComponentParameter(11, "ShowCloseButton", true);
            __builder.AddComponentParameter(12, "ShowProgressBar", true);
            // With this switch the countdown shown by the progress bar stops while the pointer is
            // over a toast.
            __builder.AddComponentParameter(13, "PauseProgressOnHover", true);
            __builder.CloseComponent();
        }
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Awaited after the base call, so the helper is initialised before this layout's
            // OnParametersSet runs.
            await this.NetworkStatusHelper.InitializeAsync(true);
        }

        public async ValueTask DisposeAsync()
        {
            // Awaiting the helper's disposal means its async cleanup finishes before the layout's
            // own disposal completes.
            await this.NetworkStatusHelper.DisposeAsync();
        }
    }
}
