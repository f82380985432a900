/*
 * Exposes two render-fragment parameters, so a parent can supply a property's label and its value
 * content.
 */
using Microsoft.AspNetCore.Components;

namespace GaldaTra.Common.Components.ProductComponents
{
    public partial class PropertyValueComp : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public RenderFragment PropertyLabel { get; set; }
    }
}
