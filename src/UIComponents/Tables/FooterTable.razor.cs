/*
 * Wraps child content in a table with the footer-table class and emits a style block for that
 * class. The style element carries no scoping attribute, so its rules reach every footer-table on
 * the page. They shade the last row and widen each row's second cell to 60%.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.UIComponents.Tables;

public class FooterTable : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "table");
        builder.AddAttribute(1, "class", "footer-table");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
        builder.AddMarkupContent(3, "\n\n");
        builder.AddMarkupContent(4, "<style>\n\t.footer-table tr:last-child {\n\t\tbackground-color: #F5F6FA;\n\t}\n\n\t.footer-table {\n\t\tborder: 1px solid #BCE0FD;\n\t\tmargin-top: 20px;\n\t}\n\n\t\t.footer-table td {\n\t\t\tborder: 1px solid #BCE0FD;\n\t\t\tpadding: 5px;\n\t\t\tcolor: #606060;\n\t\t\tfont-size: 1.4rem;\n\t\t}\n\n\t\t\t.footer-table td:nth-child(2) {\n\t\t\t\tpadding-left: 1rem;\n\t\t\t\twidth: 60%;\n\t\t\t}\n</style>");
    }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }
}
