// Stand-in for Syncfusion Blazor (not the real package): the card and its header, content and
// footer, as plain divs.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Cards
{
    public class SfCard : SfBaseComponent
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "div", "e-card");
            b.AddContent(10, ChildContent);
            b.CloseElement();
        }
    }

    public class CardHeader : ComponentBase
    {
        [Parameter] public string Title { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "e-card-header");
            if (Title != null) { b.OpenElement(2, "div"); b.AddAttribute(3, "class", "e-card-header-title"); b.AddContent(4, Title); b.CloseElement(); }
            b.AddContent(8, ChildContent);
            b.CloseElement();
        }
    }

    public class CardContent : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "e-card-content");
            b.AddContent(3, ChildContent);
            b.CloseElement();
        }
    }

    public class CardFooter : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "e-card-actions");
            b.AddContent(2, ChildContent);
            b.CloseElement();
        }
    }

    public class CardFooterContent : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }
}
