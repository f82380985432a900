/*
 * Renders one two-cell table row: the Label text in the first cell and ChildContent wrapped in a
 * div in the second. Because it emits a bare tr, it must be placed inside a table body provided by
 * the parent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.Components.Utilities
{
    public class TableItem : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // When Visible is false the row is left out of the markup entirely rather than hidden,
            // so the table has one row fewer.
            if (Visible)
            {
                __builder.OpenElement(0, "tr");
                __builder.OpenElement(1, "td");
                __builder.AddContent(2, Label);
                __builder.CloseElement();
                __builder.OpenElement(4, "td");
                __builder.OpenElement(5, "div");
                __builder.AddContent(6, ChildContent);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string Label { get; set; } = string.Empty;

        [Parameter]
        public bool Visible { get; set; } = true;
    }
}
