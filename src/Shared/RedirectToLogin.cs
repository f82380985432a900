using Microsoft.AspNetCore.Components;

namespace GaldaTra.Common.Shared;

/// <summary>
/// Rendered by App for a page the user may not see while signed out: sends the browser to the
/// login page.
/// </summary>
public class RedirectToLogin : ComponentBase
{
    [Inject] public NavigationManager NavigationManager { get; set; }

    protected override void OnInitialized() => NavigationManager.NavigateTo("/Login");
}
