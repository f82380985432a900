/*
 * Wraps page content in a padded sidebar container and picks a back-arrow icon that suits the text
 * direction. OnInitializedAsync sets dic and BackIcon, and BuildRenderTree reads dic to decide
 * whether the child content is rendered. The two style blocks are emitted on every render,
 * whatever dic holds. GoBack steps back through the browser history by calling into JavaScript.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.Pages.Products
{
    [Route("/ProductPageslayout")]
    public partial class ProductPagesLayout : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // dic starts false and is set to true in OnInitializedAsync, so the child content only
            // appears once initialization has run.
            if (dic)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "SideBarContent");
                __builder.OpenElement(2, "div");
                __builder.AddContent(3, ChildContent);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            // The styles sit outside the if, so the padding and narrow-screen rules are emitted
            // even when the wrapper is not.
            __builder.AddMarkupContent(4, "<style>\n    \n    .SideBarContent{\n        padding: 1rem 1rem;\n    }\n\n</style>\n");
            __builder.AddMarkupContent(5, "<style media=\"only screen and (max-width: 550px)\">\n    .header {\n        grid-template-columns: repeat(1,1fr);\n    }\n</style>");
        }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Inject]
        public DictionaryService Dictionary { get; set; }

        public bool dic { get; set; }

        public bool SidebarToggle { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                dic = true;
                // In right-to-left languages "back" points right, so the arrow flips. dic is set
                // before this check, so if the helper throws, content still renders but BackIcon
                // stays empty.
                if (_languageHelper.IsRTL)
                {
                    BackIcon = "fa-solid fa-arrow-right";
                }
                else
                {
                    BackIcon = "fa-solid fa-arrow-left";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public async Task GoBack()
        {
            // Goes through the browser history instead of NavigationManager, so it returns to
            // whatever page came before, which may lie outside the app.
            await JSRuntime.InvokeVoidAsync("history.back");
        }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private LanguageHelper _languageHelper { get; set; }

        [Parameter]
        public string PageTitle { get; set; } = string.Empty;

        [Parameter]
        public bool ShowSidebar { get; set; } = true;

        [Parameter]
        public bool ShowToolbar { get; set; } = true;

        [CascadingParameter]
        public Dictionary<string, string> Screens { get; set; } = new Dictionary<string, string>();

        public string BackIcon { get; set; } = string.Empty;
    }
}
