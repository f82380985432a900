/*
 * Renders a horizontal rule with class hr-5, followed by an inline style block that gives rules a
 * primary-colour background and gives hr-5 a 3px double top border in the secondary colour.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.UIComponents
{
    public class BreakLine : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<hr class=\"hr-5\">\n\n");
            builder.AddMarkupContent(1, "<style>\n    hr {\n        background-color: var(--sn-primary);\n        padding: 0;\n    }\n\n        hr.hr-5 {\n            border: 0;\n            border-top: 3px double var(--sn-secondary);\n        }\n</style>");
        }
    }
}
