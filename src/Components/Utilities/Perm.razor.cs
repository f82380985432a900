/*
 * Shows its child template only when the current user holds RequiredPerm on the screen named by
 * ScreenCode, and can send the user to RedirectRoute when that screen's VIEW permission is
 * missing. On a ScreenCode change it fetches the user's permission map from AuthService, redirects
 * if needed, then sets Show. The same map is passed to the template so inner markup can test other
 * keys.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Services.AuthproviderServices;

namespace GaldaTra.Common.Components.Utilities
{
    public class Perm : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Show starts false, so nothing renders until the first permission load has finished.
            if (Show)
            {
                // ChildContent is nullable, so nothing is rendered when no child template is set.
                __builder.AddContent(0, ChildContent?.Invoke(Perms));
            }
        }

        [Parameter]
        public string ScreenCode { get; set; } = string.Empty;

        [Parameter]
        public string RedirectRoute { get; set; } = string.Empty;

        [Parameter]
        public bool Redirect { get; set; } = true;

        [Parameter]
        public string RequiredPerm { get; set; } = "VIEW";

        [Parameter]
        public RenderFragment<Dictionary<string, string>>? ChildContent { get; set; }

        public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();

        public string PrevScreenCode { get; set; }

        [Inject]
        public AuthService authService { get; set; }

        [Inject]
        public NavigationManager NavManager { get; set; }
        public bool Show { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            // Because loading is keyed on ScreenCode, changing only RequiredPerm or Redirect
            // neither reloads nor recomputes Show. On the first call PrevScreenCode is null, so
            // even the default empty ScreenCode triggers a load.
            if (PrevScreenCode == ScreenCode)
                return;
            PrevScreenCode = ScreenCode;
            Perms = await authService.GetUserScreenPerms(ScreenCode);
            // The redirect always tests VIEW, whatever RequiredPerm is. Navigating does not end
            // the method, so Show is still assigned afterwards.
            if(!Perms.ContainsKey("VIEW") && Redirect)
            {
                 NavManager.NavigateTo(RedirectRoute, false);
            }
            // Show is recomputed for every new ScreenCode.
            Show = Perms.ContainsKey(RequiredPerm);
        }
    }
}
