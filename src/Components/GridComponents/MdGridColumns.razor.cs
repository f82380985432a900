/*
 * Builds the columns collection of a Syncfusion grid with a fixed checkbox selection column first,
 * followed by whatever columns the caller supplies as child content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using ColumnType = Syncfusion.Blazor.Grids.ColumnType;
using System.Collections.Generic;

namespace GaldaTra.Common.Components.GridComponents
{
    public class MdGridColumns : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            RenderFragment columns = columnsBuilder =>
            {
                // The checkbox column is always present and 50 wide, and its cells get tabindex -1
                // so Tab skips them.
                columnsBuilder.OpenComponent<GridColumn>(2);
                columnsBuilder.AddComponentParameter(3, "Type", ColumnType.CheckBox);
                columnsBuilder.AddComponentParameter(4, "Width", "50");
                columnsBuilder.AddComponentParameter(5, "CustomAttributes", new Dictionary<string, object>
                {
                    { "tabindex", "-1" }
                });
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(6, "\n    ");
                columnsBuilder.AddContent(7, ChildContent);
            };

            builder.OpenComponent<GridColumns>(0);
            // The assembled fragment becomes the ChildContent of GridColumns, so the checkbox
            // column always comes before the caller's columns.
            builder.AddAttribute(1, "ChildContent", columns);
            builder.CloseComponent();
        }

        [Parameter]
        public RenderFragment? ChildContent { get; set; }
    }
}
