/*
 * Renders a grid cell that shows a parent category name and a category name, separated by a
 * chevron icon. Both names come from a dynamically typed row object through its Products member,
 * and null values along that path become empty strings.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.Components.GridComponents
{
    public class CategoryColumn : ComponentBase
    {
        [Parameter, EditorRequired] public dynamic Context { get; set; }

        public string GetCategoryName() => Context?.Products?.CategoryName ?? string.Empty;

        public string GetParentCategoryName() => Context?.Products?.ParentCategoryName ?? string.Empty;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The block renders only when the parent name is present, so a row with just a
            // category name shows nothing but the style.
            if (!string.IsNullOrEmpty(GetParentCategoryName()))
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "disc_div");

                builder.OpenElement(2, "div");
                builder.AddContent(3, GetParentCategoryName());
                builder.CloseElement();

                builder.AddMarkupContent(4, "\n        ");
                builder.AddMarkupContent(5, "<div class=\"arrow_icon\"><i class=\"fa-solid fa-chevron-right\" style=\"color: #2699fb;\"></i></div>\n        ");

                builder.OpenElement(6, "div");
                builder.AddContent(7, GetCategoryName());
                builder.CloseElement();

                builder.CloseElement();
            }

            // Emitted for every row whether or not the block rendered, this style mirrors the
            // chevron in right-to-left layouts so it points in the reading direction.
            builder.AddMarkupContent(8, "<style>\n    [dir=\"rtl\"] .arrow_icon {\n        transform: rotateY(180deg);\n    }\n</style>");
        }
    }
}
