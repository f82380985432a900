/*
 * Renders the shared PosReports component with its PageUrl parameter set to
 * "/BO/SalesSummaryReport", inside MainLayout and only for authorized users; the page adds no
 * markup or logic of its own.
 */
using Microsoft.AspNetCore.Authorization;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.PointofSales.Components;

namespace GaldaTra.Common.Pages.PointofSales.Reports
{
    [Authorize]
    [Microsoft.AspNetCore.Components.Layout(typeof(MainLayout))]
    public class PosFinancialStatement : Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<PosReports>(0);
            // TypeCheck only makes the compiler check that the value is a string; the path is
            // passed through unchanged.
            __builder.AddComponentParameter(1, "PageUrl", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("/BO/SalesSummaryReport"));
            __builder.CloseComponent();
        }
    }
}
