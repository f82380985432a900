/*
 * Authorized currency denominations page under the main layout. Its only content is
 * CurrencyDenominations with the module name "POS" passed as a literal string.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.PointofSales.Components;

namespace GaldaTra.Common.Pages.PointofSales
{
    [Authorize]
    [Route("/BO/CurrencyDenominations")]  
    [Layout(typeof(MainLayout))]
    public class PosCurrencydenominations : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CurrencyDenominations>(0);
            builder.AddComponentParameter(1, "Module", "POS");
            builder.CloseComponent();
        }
    }
}
