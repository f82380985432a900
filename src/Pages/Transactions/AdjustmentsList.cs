/*
 * Shows the adjustments list as an InventoryStockHeaders child fixed to the Adjustments document
 * type, with its own base route and screen code. It also hands the child a title fragment for its
 * top-centre slot. The title text is picked from DictionaryService.IsEnglish each time the
 * fragment renders, so a language switch shows up on the next render.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.Transactions.Components;
using GaldaTra.Common.Services;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Pages.Transactions
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/Adjustments")]
    public class AdjustmentsList : ComponentBase
    {
        [Inject] public DictionaryService dictionaryService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<InventoryStockHeaders>(0);
            builder.AddComponentParameter(1, "DocumentTypeId", (byte)InventoryTransactionHeaderId.Adjustments);
            builder.AddComponentParameter(2, "CallerId", 1);
            builder.AddComponentParameter(3, "BaseRoute", "/BO/Adjustments");
            builder.AddComponentParameter(4, "ScreenCode", "IIA");
            builder.AddComponentParameter(5, "ShowSupplier", false);
            // Passing the method group as a RenderFragment lets InventoryStockHeaders place the
            // title; RenderTitle runs inside the child's own render, not here.
            builder.AddComponentParameter(6, "TopCenterContent", (RenderFragment)RenderTitle);
            builder.CloseComponent();
        }

        private void RenderTitle(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Title>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, dictionaryService.IsEnglish ? "Adjustments" : "التسويات")));
            builder.CloseComponent();
        }
    }


}
