/*
 * Loads the chain of categories for CategoryId from CategoriesService each time parameters are set
 * and renders it as a row of names, each followed by a chevron. Depending on the flags, the
 * selected category and top-level entries (null ParentId) are dropped. In edit mode, the remaining
 * non-top-level entries are links. A click reloads the chain for that category and reports its id
 * through CategoryIdChanged, and the arrow direction follows the language's reading direction.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.ViewModels.Categories;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Components.ProductComponents
{
    [Authorize]
    public class CategoryHierarchyComp : ComponentBase
    {
        #region Parameters
        [Parameter]
        public int CategoryId { get; set; } = 0;

        [Parameter]
        public EventCallback<int> CategoryIdChanged { get; set; }

        [Parameter]
        public bool EditState { get; set; } = true;

        [Parameter]
        public bool ShowSelectedCategory { get; set; } = false;

        [Parameter]
        public bool HideLevel1Category { get; set; } = false;

        #endregion

        #region Using

        [Inject]
        public CategoriesService categoriesService { get; set; }

        [Inject]
        private LanguageHelper _languageHelper { get; set; }

        #endregion

        #region Variables

        /// <summary>
        /// Filled by OnParametersSetAsync and ChangeCategory; while empty, only the style block
        /// renders.
        /// </summary>
        public List<CategoryHierarchy> categoryHierarchies { get; set; } = new();

        public string arrowIcon { get; set; } = string.Empty;
        #endregion

        #region Layout
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (categoryHierarchies.Count > 0)
            {
                builder.OpenElement(0, "div");
                builder.OpenElement(1, "span");
                builder.AddAttribute(2, "class", "d-flex flex-wrap");
                builder.AddAttribute(3, "style", "align-items:flex-start;");

                foreach (var category in categoryHierarchies)
                {
                    // Top-level entries and the current category always render as plain text. For
                    // example, with A > B > C, CategoryId = C and default flags, C is removed, A
                    // is plain text and B is a link.
                    if (category.ParentId != null && category.Id != CategoryId && EditState)
                    {
                        builder.OpenElement(4, "a");
                        builder.AddAttribute(5, "class", "Name");
                        // Each foreach iteration has its own category variable, so each link
                        // passes its own Id.
                        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeCategory(category.Id)));
                        builder.AddContent(7, category.CategoryName);
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(8, "span");
                        builder.AddAttribute(9, "class", "Name");
                        builder.AddContent(10, category.CategoryName);
                        builder.CloseElement();
                    }

                    // An arrow follows every entry, including the last one.
                    builder.OpenElement(11, "span");
                    builder.OpenElement(12, "i");
                    builder.AddAttribute(13, "class", arrowIcon);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.AddMarkupContent(14, "<style>\n    .ArrowIcon {\n        font-weight: bold;\n        padding: 0.3rem;\n        color: #007FEB;\n    }\n\n    .Name{\n        font-weight: bold;\n        font-size: 1.3rem;\n    }\n</style>");
        }
        #endregion

        #region Events
        protected override async Task OnParametersSetAsync()
        {

            // Right-to-left languages point the chevron left, so the arrows follow the direction
            // of reading.
            if (_languageHelper.IsRTL)
            {
                arrowIcon = "e-icons e-chevron-left ArrowIcon";
            }
            else
            {
                arrowIcon = "e-icons e-chevron-right ArrowIcon";
            }

            // CategoryId 0 means no category, giving an empty list and no breadcrumb.
            if (CategoryId != 0)
            {
                categoryHierarchies = await categoriesService.GetCategoryHierarchy(CategoryId);

                if (!ShowSelectedCategory)
                {
                    // Filtering happens only here, after every fetch triggered by a parameter
                    // change.
                    categoryHierarchies.RemoveAll(c => { return c.Id == CategoryId; });
                }
                if (HideLevel1Category)
                {
                    categoryHierarchies.RemoveAll(c => { return c.ParentId == null; });
                }
            }
            else
            {
                categoryHierarchies = new();
            }

        }
        #endregion

        #region Methods
        /// <summary>
        /// The argument shadows the CategoryId property, which is left unchanged. The list is
        /// reloaded without the two filters, which run again only when OnParametersSetAsync does.
        /// </summary>
        public async Task ChangeCategory(int CategoryId)
        {
            categoryHierarchies = await categoriesService.GetCategoryHierarchy(CategoryId);
            await CategoryIdChanged.InvokeAsync(CategoryId);
        }
        #endregion
    }
}
