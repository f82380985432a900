/*
 * Shows a modal dialog warning that a product reference is already used by another supplier, lists
 * the products found for that reference, and asks the user whether to keep it. A caller invokes
 * Open, which stores the reference, fetches matching products over HTTP and sets Show. The render
 * tree draws the dialog only when Show and dic are both true. The dialog's grid takes
 * SearchedProducts, loads each row's image through RowDataBound, and renders supplier references
 * and barcodes through cell templates. The YES and NO buttons hide the dialog and pass the answer
 * to the SaveSupplier callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.ViewModels.Categories;
using GaldaTra.Common.ViewModels.Products;

namespace GaldaTra.Common.Components.ProductComponents
{
    public class SearchProductsByReference : ComponentBase
    {

        /// <summary>
        /// Used by Open to fetch the products that match a reference.
        /// </summary>
        [Inject]
        public HttpClientHelper httpClientHelper { get; set; }

        [Inject] public DictionaryService DictionarySrv { get; set; }
        /// <summary>
        /// Supplies the Base64 image data for each grid row as it is bound.
        /// </summary>
        [Inject]
        public ProductsService ProductsService { get; set; }

        [Parameter]
        public string SelectedRef { get; set; }
        [Parameter]
        public EventCallback<string> SelectedRefChanged { get; set; }

        [Parameter]
        public EventCallback<ProductForSearch> OnRefSelected { get; set; }

        [Parameter]
        public EventCallback<bool> SaveSupplier { get; set; }

        [CascadingParameter(Name = "ApiAddress")]
        public string ApiAddress { get; set; } = string.Empty;

        public SfGrid<ProductForSearch> Grid { get; set; } = new SfGrid<ProductForSearch>();
        public List<ProductForSearch> ProductDto { get; set; } = new List<ProductForSearch>();
        /// <summary>
        /// Rows for the dialog's grid, replaced on every Open call.
        /// </summary>
        public IEnumerable<ProductForSearch> SearchedProducts { get; set; }
        public Boolean Show { get; set; }
        public Int32 SearchType { get; set; } = 0;

        /// <summary>
        /// Set to true by OnInitializedAsync; until then the dialog is not rendered, even when Show
        /// is true.
        /// </summary>
        public Boolean dic { get; set; }

        /// <summary>
        /// The dialog markup sits inside a modal-container div and is emitted only when both flags
        /// are set. The style block defining FlexEnd and FlexCenter, used by the footer columns, is
        /// always emitted after it. Sequence numbers are fixed per source position and distinct
        /// across every fragment of this component, which Blazor's diffing relies on to match
        /// frames between renders, so keep each number tied to its call when editing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Show && dic)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "modal-container");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "modal-body");
                builder.OpenComponent<SfDialog>(4);
                builder.AddComponentParameter(5, "EnableResize", true);
                builder.AddComponentParameter(6, "AllowDragging", true);
                builder.AddComponentParameter(7, "Width", "700");
                builder.AddComponentParameter(8, "Height", "500");
                builder.AddComponentParameter(9, "ShowCloseIcon", false);
                builder.AddComponentParameter(10, "IsModal", true);
                builder.AddAttribute(11, "ChildContent", (RenderFragment)RenderDialogTemplates);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.AddMarkupContent(86, "<style>\n    .FlexEnd {\n        display: flex;\n        justify-content: flex-end;\n    }\n\n    .FlexCenter {\n        display: flex;\n        justify-content: center;\n    }\n</style>");
        }

        /// <summary>
        /// Fills the dialog's DialogTemplates with a translated header text, the results grid as
        /// content and the confirmation footer.
        /// </summary>
        private void RenderDialogTemplates(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DialogTemplates>(12);
            builder.AddAttribute(13, "Header", (RenderFragment)(header =>
            {
                header.AddContent(14, TranslateTxt("This Reference is already in use by another supplier"));
            }));
            builder.AddAttribute(15, "Content", (RenderFragment)RenderDialogContent);
            builder.AddAttribute(63, "FooterTemplate", (RenderFragment)RenderDialogFooter);
            builder.CloseComponent();
        }

        private void RenderDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "frame");
            builder.OpenComponent<SfGrid<ProductForSearch>>(18);
            builder.AddComponentParameter(19, "AllowPaging", true);
            builder.AddComponentParameter(20, "AllowSorting", true);
            // SearchedProducts is null while Open awaits the request, so the grid shows no rows
            // from an earlier search until the new results arrive.
            builder.AddComponentParameter(21, "DataSource", SearchedProducts);
            builder.AddComponentParameter(22, "ChildContent", (RenderFragment)RenderGridContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridEvents<ProductForSearch>>(23);
            // RowDataBound fires for each row as the grid binds it, letting RowDataBoundHandler
            // attach the image data that the image column shows.
            builder.AddComponentParameter(24, "RowDataBound", EventCallback.Factory.Create<RowDataBoundEventArgs<ProductForSearch>>(this, RowDataBoundHandler));
            builder.CloseComponent();
            builder.OpenComponent<GridColumns>(26);
            builder.AddAttribute(27, "ChildContent", (RenderFragment)RenderGridColumns);
            builder.CloseComponent();
        }

        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(28);
            builder.AddComponentParameter(29, "Field", "Id");
            builder.AddComponentParameter(30, "Visible", false);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(32);
            builder.AddComponentParameter(33, "Width", "auto");
            builder.AddAttribute(34, "Template", (RenderFragment<object>)ImageTemplate);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(42);
            builder.AddComponentParameter(43, "Field", "ProductName");
            builder.AddComponentParameter(44, "HeaderText", TranslateTxt("Product Name"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(46);
            builder.AddComponentParameter(47, "HeaderText", TranslateTxt("Supplier"));
            builder.AddAttribute(48, "Template", (RenderFragment<object>)SupplierTemplate);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(55);
            builder.AddComponentParameter(56, "HeaderText", TranslateTxt("Barcode"));
            builder.AddAttribute(57, "Template", (RenderFragment<object>)BarcodeTemplate);
            builder.CloseComponent();
        }

        private RenderFragment ImageTemplate(object context) => builder =>
        {
            // Grid templates receive the row as object; a context of another type falls back to an
            // empty ProductForSearch rather than throwing on the cast.
            var product = context as ProductForSearch ?? new ProductForSearch();
            // A null path shows the NoImage.jpg placeholder; any other path uses Base64Image,
            // which RowDataBoundHandler fills only when the path is non-empty.
            if (product.FeaturedImagePath == null)
            {
                builder.AddMarkupContent(35, "<div class=\"image\"><img src=\"NoImage.jpg\" style=\"height:50px;width:50px;\"></div>");
                return;
            }
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "image");
            builder.OpenElement(38, "img");
            builder.AddAttribute(39, "src", product.Base64Image);
            builder.AddAttribute(40, "style", "height:50px;width:50px;");
            builder.CloseElement();
            builder.CloseElement();
        };

        private RenderFragment SupplierTemplate(object context) => builder =>
        {
            var product = context as ProductForSearch ?? new ProductForSearch();
            // Each supplier reference renders a "Ref: " line, followed by the supplier name only
            // when a supplier is attached; for example, two references, one without a supplier,
            // give three lines.
            foreach (ProductSearchSupplierReferenceDto supplierReference in product.ProductSupplierReferences)
            {
                builder.OpenElement(49, "div");
                builder.AddContent(50, "Ref: ");
                builder.AddContent(51, supplierReference.ProductReference);
                builder.CloseElement();
                if (supplierReference.Supplier != null)
                {
                    builder.OpenElement(52, "div");
                    builder.AddContent(53, supplierReference.Supplier.SupplierName);
                    builder.CloseElement();
                }
            }
        };

        private RenderFragment BarcodeTemplate(object context) => builder =>
        {
            var product = context as ProductForSearch ?? new ProductForSearch();
            if (product.ProductUnits.Any())
            {
                // Each unit renders its unit name followed by a colon, then one line for each
                // barcode of that unit.
                foreach (ProductUnitPO unit in product.ProductUnits)
                {
                    builder.OpenElement(58, "div");
                    builder.AddContent(59, unit.UnitOfMeasure.UnitName);
                    builder.AddContent(60, ":");
                    builder.CloseElement();
                    foreach (ProductSearchBarcodeDto barcode in unit.ProductBarcodes)
                    {
                        builder.OpenElement(61, "div");
                        builder.AddContent(62, barcode.Barcode);
                        builder.CloseElement();
                    }
                }
            }
        };

        /// <summary>
        /// Lays out a two-column row: the translated question on the left and the YES and NO
        /// buttons on the right, both centred with FlexCenter.
        /// </summary>
        private void RenderDialogFooter(RenderTreeBuilder builder)
        {
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "row");

            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "col-sm-6 FlexCenter");
            builder.AddMarkupContent(68, "<br>");
            builder.OpenElement(69, "h4");
            builder.OpenElement(70, "strong");
            builder.AddContent(71, TranslateTxt("Would you like to continue using this reference?"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "col-sm-6 FlexCenter");
            builder.OpenComponent<SfButton>(75);
            builder.AddComponentParameter(76, "CssClass", "e-primary");
            // Each button passes a fixed answer to OnSaveSupplier: true for YES, false for NO.
            builder.AddComponentParameter(77, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSaveSupplier(true)));
            builder.AddAttribute(78, "ChildContent", (RenderFragment)(content => content.AddContent(79, TranslateTxt("YES"))));
            builder.CloseComponent();
            builder.OpenComponent<SfButton>(81);
            builder.AddComponentParameter(82, "CssClass", "e-danger");
            builder.AddComponentParameter(83, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSaveSupplier(false)));
            builder.AddAttribute(84, "ChildContent", (RenderFragment)(content => content.AddContent(85, TranslateTxt("NO"))));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // dic becomes true only after initialization completes, and BuildRenderTree uses it to
            // gate the dialog.
            await Task.Run(() =>
            {
                dic = true;
            });
        }

        /// <summary>
        /// Every visible text of the dialog goes through this lookup in DictionarySrv, keyed by the
        /// English phrase.
        /// </summary>
        public String TranslateTxt(String key)
        {
            return DictionarySrv.GetDictionaryValue(key);
        }

        /// <summary>
        /// Reuses the previously set SelectedRef when Reference is null; a null SelectedRef is sent
        /// as an empty value.
        /// </summary>
        public async Task Open(string Reference = null)
        {
            // Only change the reference if a non-null value is provided
            if (Reference != null)
            {
                SelectedRef = Reference;
            }

            // Fetch new products based on the SelectedRef
            SearchedProducts = null;
            // Uri.EscapeDataString percent-encodes the reference so that characters such as & or
            // spaces stay inside the query value; for example, "A&B 1" becomes "A%26B%201".
            SearchedProducts = await httpClientHelper.Get<IEnumerable<ProductForSearch>>("/api/Helper/SearchProduct?productRefrence=" + Uri.EscapeDataString(SelectedRef ?? string.Empty), true);
            // Show is set only after the request finishes, so the dialog appears together with its
            // results; if the request throws, Show keeps its previous value.
            Show = true;
        }

        /// <summary>
        /// Hides the dialog before notifying the parent, so the parent's handler runs with Show
        /// already false.
        /// </summary>
        public async Task OnSaveSupplier(Boolean saved)
        {
            Show = false;
            await SaveSupplier.InvokeAsync(saved);
        }

        public async Task RowDataBoundHandler(RowDataBoundEventArgs<ProductForSearch> args)
        {
            // Rows with a null or empty path are skipped, and their Base64Image keeps its previous
            // value. Otherwise the service result's Base64 text is stored on the row object
            // itself, which the image template reads.
            if (args.Data.FeaturedImagePath != null && args.Data.FeaturedImagePath.Length > 0)
            {
                var imagePath = args.Data.FeaturedImagePath;

                var res = await ProductsService.GetBase64Image(imagePath);
                args.Data.Base64Image = res.Base64;
            }
        }
    }
}
