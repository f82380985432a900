using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GaldaTra.Common.Components.ProductComponents
{
    public class ProductHistoryCompV2 : ProductHistoryCompV2Base
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }
    }
}
