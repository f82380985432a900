/*
 * Authorized page that reads three integer route values and renders PosConcilReportUser with them
 * as its only content. The ":int" route constraints mean a URL with a non-integer segment does not
 * match this page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.PointofSales.Components;

namespace GaldaTra.Common.Pages.PointofSales
{
    [Authorize]
    [Route("/BO/ConcilReport/{Id:int}/{ShiftId:int}/{ShiftUserId:int}")]
    [Layout(typeof(MainLayout))]
    public class ConcilReportUser : ComponentBase
    {
        [Parameter]
        public int Id { get; set; }

        [Parameter]
        public int ShiftId { get; set; }

        [Parameter]
        public int ShiftUserId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The parameter names are plain strings. They must match PosConcilReportUser's public
            // parameters, because a mismatch fails at render time rather than at compile time.
            builder.OpenComponent<PosConcilReportUser>(0);
            builder.AddComponentParameter(1, "Id", Id);
            builder.AddComponentParameter(2, "ShiftId", ShiftId);
            builder.AddComponentParameter(3, "ShiftUserId", ShiftUserId);
            builder.CloseComponent();
        }
    }
}
