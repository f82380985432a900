/*
 * Base component whose only member is an injected NavigationManager, which billing pages use to
 * navigate.
 */
using Microsoft.AspNetCore.Components;

namespace GaldaTra.Common.Components.BillingComponents
{
    public partial class POSBase: ComponentBase
    {
        [Inject] public NavigationManager NavigationManager { get; set; }
    }
}
