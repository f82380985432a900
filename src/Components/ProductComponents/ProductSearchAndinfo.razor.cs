/*
 * Renders a product autocomplete whose suggestions come from a server endpoint filtered by the
 * current category. Each suggestion shows the name with the typed text highlighted, plus the
 * retail price, barcode and SKU under a translated header row. OnParametersSetAsync rebuilds the
 * endpoint URL and refreshes the captured autocomplete. Opened blocks the popup while no category
 * is set and decides whether paging restarts. valueChanged pushes the chosen name back to the
 * parent, finds the matching loaded product and raises the selection callbacks.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.Components.ProductComponents
{
    public class ProductSearchAndinfo : ComponentBase
    {
        [Parameter]
        public string SelectedName { get; set; }

        [Parameter]
        public int? CategoryId { get; set; }
        [Parameter]
        public ProductListDto ProductSearch { get; set; }
        [Parameter]
        public string TextboxPlaceholder { get; set; } = string.Empty;
        [Parameter]
        public bool IsEditing { get; set; } = true;
        [Parameter]
        public string CssClass { get; set; } = string.Empty;
        [Parameter]
        public EventCallback<string> SelectedNameChanged { get; set; }

        [Parameter]
        public EventCallback<bool> IsEditingChanged { get; set; }

        [Parameter]
        public EventCallback<bool> OnNameSelected { get; set; }
        [Parameter]
        public EventCallback<int?> CategoryIdChanged { get; set; }
        /// <summary>
        /// Category seen at the last popup open; Opened compares it with CategoryId to set
        /// ResetPage.
        /// </summary>
        protected int? CategoryIdPrevious { get; set; }

        [Parameter]
        public EventCallback<ProductListDto> NameChosen { get; set; }
        [Parameter]
        public EventCallback<ProductListDto> ProductSearchChanged { get; set; }

        [Inject]
        public DictionaryService Dictionary { get; set; }
        /// <summary>
        /// Rebuilt on every parameter set; a null CategoryId yields an empty query value, as in
        /// "categoryId=".
        /// </summary>
        public string urlstring { get; set; }=string.Empty;
        /// <summary>
        /// Filled by the reference capture during rendering, so it is null before the first render;
        /// OnParametersSetAsync checks for that, but valueChanged and the item template use it
        /// directly.
        /// </summary>
        public SfAutoComplete<string, ProductListDto>? ProductsAutoComplete { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The autocomplete is rendered only when value is true, which OnInitializedAsync sets;
            // the style block below is emitted either way.
            if (value)
            {
                builder.OpenComponent<SfAutoComplete<string, ProductListDto>>(0);
                builder.AddComponentParameter(1, "CssClass", CssClass);
                builder.AddComponentParameter(2, "ShowPopupButton", true);
                builder.AddComponentParameter(3, "PopupWidth", "500px");
                builder.AddComponentParameter(4, "Enabled", IsEditing);
                builder.AddComponentParameter(5, "Placeholder", TextboxPlaceholder);
                // Selection is routed through valueChanged rather than bound straight to
                // SelectedName, so the product lookup and parent callbacks run on every change.
                builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
                builder.AddComponentParameter(7, "Value", SelectedName);
                builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<AutoCompleteEvents<string, ProductListDto>>(9);
                    content.AddComponentParameter(10, "Opened", EventCallback.Factory.Create<PopupEventArgs>(this, Opened));
                    content.CloseComponent();
                    content.AddMarkupContent(11, "\n        ");

                    content.OpenComponent<SfDataManager>(12);
                    // Data is fetched by the nested CustomAdaptor component, using the Url and
                    // ResetPage state held by this component.
                    content.AddComponentParameter(13, "Adaptor", Adaptors.CustomAdaptor);
                    content.AddAttribute(14, "ChildContent", (RenderFragment)(manager =>
                    {
                        manager.OpenComponent<CustomAdaptor<ProductListDto>>(15);
                        manager.AddComponentParameter(16, "ResetPageNumber", ResetPage);
                        manager.AddComponentParameter(17, "ExtraParamsIncluded", true);
                        manager.AddComponentParameter(18, "Url", urlstring);
                        manager.CloseComponent();
                    }));
                    content.CloseComponent();
                    content.AddMarkupContent(19, "\n        ");

                    content.OpenComponent<AutoCompleteFieldSettings>(20);
                    // ProductName is both the displayed text and the string that valueChanged
                    // matches against the loaded items.
                    content.AddComponentParameter(21, "Value", "ProductName");
                    content.CloseComponent();
                    content.AddMarkupContent(22, "\n        ");

                    content.OpenComponent<AutoCompleteTemplates<ProductListDto>>(23);
                    content.AddAttribute(24, "ItemTemplate", (RenderFragment<ProductListDto>)(product => item =>
                    {
                        item.OpenElement(25, "span");
                        item.AddAttribute(26, "class", "item");
                        item.OpenElement(27, "span");
                        item.AddAttribute(28, "class", "name");
                        // The highlighted name is returned as markup and cast to MarkupString so
                        // the highlight tags render as HTML instead of escaped text; Contains
                        // marks the typed text wherever it occurs in the name.
                        item.AddContent(29, (MarkupString)ProductsAutoComplete.HighLightSearch(product.ProductName, true, FilterType.Contains, null));
                        item.CloseElement();
                        item.AddMarkupContent(30, "\n                    ");
                        item.OpenElement(31, "span");
                        item.AddAttribute(32, "class", "retail");
                        item.AddContent(33, product.Retail);
                        item.CloseElement();
                        item.AddMarkupContent(34, "\n                    ");
                        item.OpenElement(35, "span");
                        item.AddAttribute(36, "class", "barcode");
                        item.AddContent(37, product.Barcode);
                        item.CloseElement();
                        item.AddMarkupContent(38, "\n                    ");
                        item.OpenElement(39, "span");
                        item.AddAttribute(40, "class", "barcode");
                        item.AddContent(41, product.SKU);
                        item.CloseElement();
                        item.CloseElement();
                    }));
                    content.AddAttribute(42, "HeaderTemplate", (RenderFragment)(header =>
                    {
                        header.OpenElement(43, "span");
                        header.AddAttribute(44, "class", "head");
                        header.OpenElement(45, "span");
                        header.AddAttribute(46, "class", "name");
                        header.OpenElement(47, "b");
                        header.AddContent(48, TranslateTxt("Name"));
                        header.CloseElement();
                        header.CloseElement();
                        header.AddMarkupContent(49, "\n                    ");
                        header.OpenElement(50, "span");
                        header.AddAttribute(51, "class", "retail");
                        header.OpenElement(52, "b");
                        header.AddContent(53, TranslateTxt("Retail"));
                        header.CloseElement();
                        header.CloseElement();
                        header.AddMarkupContent(54, "\n                    ");
                        header.OpenElement(55, "span");
                        header.AddAttribute(56, "class", "barcode");
                        header.OpenElement(57, "b");
                        header.AddContent(58, TranslateTxt("Barcode"));
                        header.CloseElement();
                        header.CloseElement();
                        header.AddMarkupContent(59, "                   \n                    ");
                        // Unlike the other three column headings, this one is fixed markup and is
                        // not passed through TranslateTxt.
                        header.AddMarkupContent(60, "<span class='barcode'><b>\"Sku\"</b></span>");
                        header.CloseElement();
                    }));
                    content.CloseComponent();
                }));
                builder.AddComponentReferenceCapture(61, reference => ProductsAutoComplete = (SfAutoComplete<string, ProductListDto>)reference);
                builder.CloseComponent();
            }
            // Header and item rows share the same class names, so these table-cell widths keep the
            // header columns aligned with each suggestion's columns.
            builder.AddMarkupContent(62, "<style>\n\n    .head, .item {\n        display: table;\n        width: 500px;\n        margin: auto;\n    }\n\n    .head {\n        height: 40px;\n        font-size: 15px;\n        text-indent: 16px;\n    }\n\n    .name {\n        display: table-cell;\n        width: 250px;\n        font-size: 1.3rem;\n    }\n\n    .retail {\n        display: table-cell;\n        align-content: end;\n        width: 100px;\n        font-size: 1.3rem;\n    }\n\n    .barcode {\n        display: table-cell;\n        align-content: end;\n        width: 100px;\n        font-size: 1.3rem;\n    }\n\n</style>");
        }

        protected override async Task OnInitializedAsync()
        {
            // An empty placeholder is replaced by the dictionary entry; a non-empty one from the
            // parent is kept.
            TextboxPlaceholder = TextboxPlaceholder.Length == 0 ? Dictionary.GetDictionaryValue("Select a Name") : TextboxPlaceholder;
            value = true;
        }

        protected override async Task OnParametersSetAsync()
        {
            // For CategoryId 7 this gives "api/Product/ProductSearchAndinfo?categoryId=7". The
            // refresh runs on every parameter set, not only when the category changes.
            urlstring = $"api/Product/ProductSearchAndinfo?categoryId={CategoryId}";
            if (ProductsAutoComplete != null)
                await ProductsAutoComplete.RefreshDataAsync();
        }

        /// <summary>
        /// Inside valueChanged, the string parameter named value hides this property.
        /// </summary>
        public bool value { get; set; }
        /// <summary>
        /// The parent is notified of the new name before the lookup, so it sees the text even when
        /// no product matches. Only items the autocomplete currently holds are searched.
        /// CategoryIdChanged is raised with the unchanged category. For example, free text "Milk"
        /// with no exact match sets ProductSearch to null and raises OnNameSelected(false);
        /// NameChosen and ProductSearchChanged are not raised, so the parent keeps its previous
        /// product.
        /// </summary>
        public async Task valueChanged(string value)
        {
            SelectedName = value;
            await SelectedNameChanged.InvokeAsync(SelectedName);
            var filterData = await ProductsAutoComplete.GetItemsAsync();
            // The == comparison is ordinal and case-sensitive, so "milk" does not match "Milk";
            // with duplicate names the first loaded item wins.
            ProductListDto? filterDataItems = filterData.Where(S => S.ProductName == value).FirstOrDefault();
            ProductSearch = filterDataItems;
            await CategoryIdChanged.InvokeAsync(CategoryId);

            if (filterDataItems != null)
            {
                await OnNameSelected.InvokeAsync(true);
                await NameChosen.InvokeAsync(filterDataItems);
                await ProductSearchChanged.InvokeAsync(ProductSearch);
            }
            else
            {
                await OnNameSelected.InvokeAsync(false);
            }
        }
        /// <summary>
        /// Starts true so the first popup open requests paging from the beginning.
        /// </summary>
        public bool ResetPage { get; set; } = true;
        /// <summary>
        /// When CategoryId is null the popup is cancelled, yet the tracking below still runs. For
        /// example, with a previous category of null and a current one of 3, ResetPage becomes true
        /// and 3 is stored; reopening with 3 then gives false, so paging continues.
        /// </summary>
        public void Opened(PopupEventArgs args)
        {
            if (CategoryId == null)
            {
                args.Cancel = true;
            }
            ResetPage = CategoryIdPrevious != CategoryId;
            CategoryIdPrevious = CategoryId;
        }

        /// <summary>
        /// Looks up key in the injected dictionary service; used for the header labels.
        /// </summary>
        public string TranslateTxt(string key)
        {
            return Dictionary.GetDictionaryValue(key);
        }
    }
}
