/*
 * Renders products as a paged Syncfusion grid laid out as cards instead of table rows, inheriting
 * selection, translation and navigation helpers from ProductsListComp. The grid fetches its rows
 * from the Web API endpoint in AdaptorURL, applying CardQuery, and RenderProductCard draws each
 * record as a card. Nothing but the style blocks is rendered until the inherited
 * DictionaryInitialized flag is set and Perms is supplied. The grid instance is captured into
 * ProductsGridCardView, which RefreshGrid uses to point the data manager at a new URL and reload.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor;
using Syncfusion.Blazor.BarcodeGenerator;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Layouts;
using System;

namespace GaldaTra.Common.Pages.Products.ProductLists
{
    [Layout(typeof(MainLayout))]
    public class ProductsGridView : ProductsListComp
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Perms must be non-null because each card checks it for the VCOST key when not in
            // view-only mode. Without this guard the card fragment would dereference a null
            // dictionary.
            if (DictionaryInitialized && Perms != null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "maincontent");
                builder.OpenElement(3, "div");
                builder.OpenComponent<SfGrid<ProductListDto>>(5);
                builder.AddComponentParameter(6, "ID", "ProductCardsGrid");
                builder.AddComponentParameter(7, "Query", CardQuery);
                builder.AddComponentParameter(8, "Width", "auto");
                builder.AddComponentParameter(9, "EnableAltRow", true);
                builder.AddComponentParameter(10, "AllowPaging", true);
                builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<SfDataManager>(12);
                    // Rows, paging and totals come from the endpoint at AdaptorURL rather than
                    // from an in-memory list.
                    gridBuilder.AddComponentParameter(13, "Adaptor", Adaptors.WebApiAdaptor);
                    gridBuilder.AddComponentParameter(14, "Url", AdaptorURL);
                    gridBuilder.CloseComponent();

                    // RowDataBoundHandler and RecordDoubleClickHandler belong to the base
                    // component, so the card view keeps the list's row handling and double-click
                    // behaviour.
                    gridBuilder.OpenComponent<GridEvents<ProductListDto>>(16);
                    gridBuilder.AddComponentParameter(17, "RowDataBound",
                        EventCallback.Factory.Create<RowDataBoundEventArgs<ProductListDto>>(this, RowDataBoundHandler));
                    gridBuilder.AddComponentParameter(18, "OnRecordDoubleClick",
                        EventCallback.Factory.Create<RecordDoubleClickEventArgs<ProductListDto>>(this, RecordDoubleClickHandler));
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<GridPageSettings>(20);
                    // PageCount sets how many page-number buttons the pager shows; the page-size
                    // dropdown offers 6, 9, 12 or 15 cards per page.
                    gridBuilder.AddComponentParameter(21, "PageCount", 5);
                    gridBuilder.AddComponentParameter(22, "PageSizes", (object)new string[] { "6", "9", "12", "15" });
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<GridColumns>(24);
                    gridBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(columnsBuilder =>
                    {
                        // A single column bound to Id supplies the grid header text; the row
                        // content itself comes from the row template below.
                        columnsBuilder.OpenComponent<GridColumn>(26);
                        columnsBuilder.AddComponentParameter(27, "Field", "Id");
                        columnsBuilder.AddComponentParameter(28, "HeaderText", TranslateTxt("Card View"));
                        columnsBuilder.AddComponentParameter(29, "TextAlign", TextAlign.Justify);
                        columnsBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<GridTemplates>(31);
                    // The grid calls this once per record, passing the record as an object that
                    // RenderProductCard casts back to ProductListDto.
                    gridBuilder.AddAttribute(32, "RowTemplate", (RenderFragment<object>)RenderProductCard);
                    gridBuilder.CloseComponent();
                }));
                // The captured instance replaces the placeholder on ProductsGridCardView.
                builder.AddComponentReferenceCapture(144, value => ProductsGridCardView = (SfGrid<ProductListDto>)value);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            // These rules turn the grid's table body into a wrapping CSS grid of cards between
            // 280px and 285px wide. They also keep barcodes centred and left-to-right even on
            // right-to-left pages.
            builder.AddMarkupContent(145, "<style>\n\n        /* Display cards horizontally */\n        .e-gridcontent .e-table {\n            display: flex;\n            flex-wrap: wrap;\n        }\n\n        #ProductCardsGrid .e-gridcontent .e-table tbody {\n            display: grid;\n            grid-template-columns: repeat(auto-fit,minmax(280px,285px));\n            gap: 0.5rem;\n            width: 100%;\n            padding: 2rem;\n            justify-items: center;\n            justify-content: start;\n            align-items: center;\n        }\n\n        .e-gridcontent .e-table tbody .e-row td {\n            flex-wrap: wrap;\n        }\n\n        .e-control.e-barcode.e-lib {\n            text-align: center;\n            direction: ltr;\n        }\n\n    </style>\n\n\n    ");
            // On screens up to 600px wide the card columns stretch to fill the row and are
            // centred.
            builder.AddMarkupContent(146, "<style media=\"screen and (max-width: 600px)\">\n        #ProductCardsGrid .e-gridcontent .e-table tbody {\n            grid-template-columns: repeat(auto-fit,minmax(280px,1fr));\n            justify-content: center;\n        }\n\n            .e-gridcontent .e-table tbody {\n                grid-template-columns: repeat(1,1fr);\n            }\n    </style>");
        }

        private RenderFragment RenderProductCard(object productsContext) => card =>
        {
            // Builds a .NET numeric format from the company's decimal places; for example
            // DecimalPlaces 2 gives "N2", so 1234.5 shows as 1,234.50 under an English culture.
            string numberFormat = $"N{SharedAuthService.ActiveCompany.DecimalPlaces}";
            var product = productsContext as ProductListDto;
            string productName = product.ProductName;
            // The secondary name is used only when the UI language is not the default and
            // ProductName2 has non-whitespace text; otherwise ProductName is kept.
            if (!CurrentLangISDefault && product.ProductName2 != null && product.ProductName2.Trim().Length > 0)
            {
                productName = product.ProductName2 ?? "";
            }
            // The no-image test looks at ImagePath, but when an image exists the src is
            // ImageBase64. When there is no image, a static placeholder is used, with an "-AR"
            // suffixed file for right-to-left languages.
            bool noImage = product.ImagePath == null || product.ImagePath.Trim().Length == 0;
            string imageSource = noImage
                ? "Images/NoImageAvailable" + (_languageHelper.IsRTL ? "-AR" : "") + ".png"
                : product.ImageBase64;

            card.OpenElement(33, "div");
            // Disabled products get an extra CSS class so the whole card can be styled
            // differently.
            card.AddAttribute(34, "class", "product-card " + (product.Disabled ? "Diabled-Product" : ""));
            card.OpenElement(36, "div");
            // Clicking the inner card area opens the product's details through the base component,
            // passing both the master id and the product id.
            card.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                ViewDetailsPage(product.ProductMasterId, product.Id);
            }));
            card.AddAttribute(38, "class", "card-inner");
            card.AddAttribute(39, "style", "--clr:#fff;");
            card.OpenElement(41, "div");
            card.AddAttribute(42, "class", "box");
            card.OpenElement(44, "div");
            card.AddAttribute(45, "class", "imgBox");
            card.OpenElement(47, "img");
            card.AddAttribute(48, "src", imageSource);
            card.AddAttribute(49, "alt", "Product Image");
            // Only the placeholder image gets object-fit: cover; real images keep their default
            // fit.
            card.AddAttribute(50, "style", noImage ? "object-fit: cover;" : "");
            card.CloseElement();
            card.CloseElement();
            card.OpenElement(53, "div");
            card.AddAttribute(54, "class", "icon");
            card.OpenElement(56, "div");
            card.AddAttribute(57, "class", "iconBox " + (_languageHelper.IsRTL ? "iconBox-AR" : ""));
            card.OpenElement(59, "i");
            // The arrow points in the reading direction, left for right-to-left languages and
            // right otherwise.
            card.AddAttribute(60, "class", _languageHelper.IsRTL ? "fa-solid fa-arrow-left" : "fa-solid fa-arrow-right");
            card.AddAttribute(61, "style", "color: white;");
            card.CloseElement();
            card.CloseElement();
            card.CloseElement();
            card.CloseElement();
            card.CloseElement();

            card.OpenElement(64, "div");
            card.AddAttribute(65, "class", "content");
            card.OpenElement(67, "h3");
            // Deactivated products get a red, translated "(Deactivated)" prefix before the name.
            if (product.Disabled)
            {
                card.OpenElement(69, "b");
                card.AddAttribute(70, "style", "color:red;");
                card.AddContent(72, "(");
                card.AddContent(73, TranslateTxt("Deactivated"));
                card.AddContent(74, ") \u00A0 \u00A0");
                card.CloseElement();
            }
            card.AddContent(75, productName);
            card.CloseElement();

            card.OpenElement(77, "p");
            card.OpenElement(79, "b");
            card.AddContent(81, TranslateTxt("Category"));
            card.AddContent(82, ":");
            card.CloseElement();
            card.AddContent(83, " \u00A0\u00A0\u00A0 ");
            card.AddContent(84, product.Category);
            card.CloseElement();

            card.OpenElement(86, "p");
            card.OpenElement(88, "b");
            card.AddContent(90, TranslateTxt("Price"));
            card.AddContent(91, ":");
            card.CloseElement();
            card.AddContent(92, " \u00A0\u00A0\u00A0 ");
            // A missing retail price shows as zero in the same format, so a null Retail renders
            // 0.00 under N2.
            card.AddContent(93, product?.Retail?.ToString(numberFormat) ?? 0.ToString(numberFormat));
            card.AddContent(94, " ");
            card.AddContent(95, SharedAuthService.ActiveCompany.CurrencyName);
            card.CloseElement();

            // The extra detail lines appear only when ViewOnly is false. The cost line
            // additionally needs a VCOST key in Perms, and only the key's presence is checked, not
            // its value.
            if (!ViewOnly)
            {
                if (Perms.ContainsKey("VCOST"))
                {
                    card.OpenElement(96, "p");
                    card.OpenElement(98, "b");
                    card.AddContent(100, TranslateTxt("Cost"));
                    card.AddContent(101, ":");
                    card.CloseElement();
                    card.AddContent(102, " \u00A0\u00A0\u00A0 ");
                    card.AddContent(103, product?.Cost?.ToString(numberFormat) ?? 0.ToString(numberFormat));
                    card.AddContent(104, " ");
                    card.AddContent(105, SharedAuthService.ActiveCompany.CurrencyName);
                    card.CloseElement();
                }
                card.OpenElement(106, "p");
                card.OpenElement(108, "b");
                card.AddContent(110, TranslateTxt("Qty"));
                card.AddContent(111, ":");
                card.CloseElement();
                card.AddContent(112, " \u00A0\u00A0\u00A0 ");
                card.AddContent(113, product.Stock);
                card.CloseElement();

                card.OpenElement(115, "p");
                card.OpenElement(117, "b");
                card.AddContent(119, TranslateTxt("Supplier"));
                card.AddContent(120, ":");
                card.CloseElement();
                card.AddContent(121, " \u00A0\u00A0\u00A0 ");
                // An empty or null supplier name shows a literal "N/A", which is not passed
                // through TranslateTxt.
                card.AddContent(122, !string.IsNullOrEmpty(product.SupplierName) ? product.SupplierName : "N/A");
                card.CloseElement();

                card.OpenElement(124, "p");
                card.OpenElement(126, "b");
                card.AddContent(128, TranslateTxt("Reference"));
                card.AddContent(129, ":");
                card.CloseElement();
                card.AddContent(130, " \u00A0\u00A0\u00A0 ");
                card.AddContent(131, !string.IsNullOrEmpty(product.ProductSupplierCode) ? product.ProductSupplierCode : "N/A");
                card.CloseElement();
            }

            // A barcode is drawn only when one is present; it is rendered as Code 128, which
            // accepts numeric and alphanumeric values of any length.
            if (!string.IsNullOrEmpty(product.Barcode))
            {
                card.OpenComponent<SfBarcodeGenerator>(132);
                card.AddComponentParameter(133, "Width", "185");
                card.AddComponentParameter(134, "Height", "55");
                card.AddComponentParameter(135, "Type", BarcodeType.Code128);
                card.AddComponentParameter(136, "Value", product.Barcode);
                card.CloseComponent();
            }

            card.OpenElement(137, "ul");
            // Each tag becomes one list item; the sequence numbers inside the loop repeat for
            // every tag.
            foreach (string tag in product.ProductTags)
            {
                card.OpenElement(139, "li");
                card.AddAttribute(140, "style", "--clr-tag:#d3b19a;");
                card.AddAttribute(141, "class", "branding");
                card.AddContent(143, tag);
                card.CloseElement();
            }
            // These three closes end the tag list, the content block and the outer product-card
            // element.
            card.CloseElement();
            card.CloseElement();
            card.CloseElement();
        };

        /// <summary>
        /// Passed to the grid's Query, so its conditions go along with every data request the grid
        /// makes to AdaptorURL.
        /// </summary>
        [Parameter]
        public Syncfusion.Blazor.Data.Query? CardQuery { get; set; }
        /// <summary>
        /// Only key presence is read in this class, and a null value keeps the grid from rendering
        /// at all.
        /// </summary>
        [Parameter]
        public Dictionary<string, string>? Perms { get; set; }
        [Parameter]
        public EventCallback<Dictionary<string, string>> PermsChanged { get; set; }
        [Parameter]
        public EventCallback<string> AdaptorURLChanged { get; set; }
        // Method to Refresh the Grid with the New URL
        public async Task RefreshGrid(string newUrl)
        {
            // Update the DataManager URL
            ProductsGridCardView.DataManager.Url = newUrl;

            // Refresh the Grid
            await ProductsGridCardView.Refresh();
        }
        /// <summary>
        /// A relative endpoint that the grid's data manager calls when it first renders.
        /// </summary>
        [Parameter]
        public string AdaptorURL { get; set; } = "api/Product/ListProducts";

        /// <summary>
        /// Holds a placeholder until the real grid is captured during rendering. RefreshGrid
        /// changes the data manager URL on whatever instance is held here and then refreshes it,
        /// without changing AdaptorURL itself.
        /// </summary>
        public SfGrid<ProductListDto> ProductsGridCardView { get; set; } = new SfGrid<ProductListDto>();
    }
}
