/*
 * Asks for confirmation before the user leaves a page with unsaved changes. A NavigationLock is
 * rendered only while ChangeHasOccured is true, so clearing the flag removes the lock. Internal
 * navigation is routed to ReallyLeave, while external navigation uses the browser's own prompt
 * through ConfirmExternalNavigation.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Components.Utilities
{
    public class NavigationLockComponent : ComponentBase
    {
        [Inject] public IJSRuntime _JSRuntime { get; set; }
        [Inject] public LanguageHelper _LanguageHelper { get; set; }

        [Parameter] public bool ChangeHasOccured { get; set; }
        [Parameter] public EventCallback<bool> ChangeHasOccuredChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (ChangeHasOccured)
            {
                builder.OpenComponent<NavigationLock>(0);
                builder.AddComponentParameter(1, "OnBeforeInternalNavigation", EventCallback.Factory.Create<LocationChangingContext>(this, ReallyLeave));
                builder.AddComponentParameter(2, "ConfirmExternalNavigation", true);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Shows window.confirm with the right-to-left or English message, chosen by IsRTL. Only a
        /// false result cancels navigation; confirming lets it proceed.
        /// </summary>
        public async Task ReallyLeave(LocationChangingContext context)
        {
            var message = (_LanguageHelper.IsRTL ?
            "؟لديك تغييرات غير محفوظة. هل أنت متأكد أنك تريد أن تترك وتجاهل التغييرات"
            : "You have unsaved changes. Are you sure you want to leave and discard your changes?");
            if (await _JSRuntime.InvokeAsync<bool>("window.confirm", message) == false)
            {
                context.PreventNavigation();
            }
        }
    }
}
