/*
 * Renders a product card showing a barcode and name. Hovering over it opens a popup with the
 * product image and the code, price before tax, tax and total. The first hover looks the product
 * up through posProductService, and only when the barcode is exactly 13 characters long. A
 * successful result is cached in Product, while a failed lookup leaves Product null so that the
 * next hover tries again. The render tree is built by hand, and every element carries the scope
 * attribute.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Options;
using SoldaRa.Shared.ViewModels;
using CompanyView = SoldaRa.PointOfSale.ViewModels.CompanyView;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.Services;
using GaldaTra.Common.Helper;
using SoldaRa.PointOfSale.ViewModels;

namespace GaldaTra.Common.Components.BillingComponents
{
    public class ProductDescriptionCard : ComponentBase, IDisposable
    {
        /// <summary>
        /// Added with no value to each rendered element, including the raw br markup, so that
        /// styles keyed to this attribute apply inside the component.
        /// </summary>
        private const string ScopeAttribute = "b-x714q6j59z";

        [Parameter]
        public string Name { set; get; } = string.Empty;
        [Parameter]
        public string Barcode { set; get; } = string.Empty;
        [Parameter]
        public CompanyView CompanyInfo { set; get; } = new CompanyView();
        [Inject]
        public PosProductService posProductService { set; get; }
        [Inject]
        public DictionaryService dictionaryService { set; get; }
        [Inject]
        public HelperMethods _HelperMethods { set; get; }
        [Inject]
        public NavigationManager NavigationManager { set; get; }
        [Inject]
        public IOptions<ApplicationSettings> AppSettings { set; get; }
        [CascadingParameter(Name = "ApiAddress")]
        public string ApiAddress { set; get; }
        /// <summary>
        /// Stays null until a lookup succeeds. While it is null the popup shows translated fallback
        /// text and no detail rows.
        /// </summary>
        private ProductView? Product { set; get; }
        private string Translate(string key)
        {
            return dictionaryService.GetDictionaryValue(key);
        }

        private bool isModalOpen;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "quote-card");
            // Both the outer div and the h5 toggle the popup. Moving the pointer between them
            // fires an out event and then an over event, so the popup closes and reopens in the
            // same motion.
            builder.AddAttribute(2, "onmouseover", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleModal(true)));
            builder.AddAttribute(3, "onmouseout", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleModal(false)));
            builder.AddAttribute(4, ScopeAttribute);

            builder.OpenElement(5, "h5");
            builder.AddAttribute(6, "class", "quote-text");
            builder.AddAttribute(7, "onmouseover", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleModal(true)));
            builder.AddAttribute(8, "onmouseout", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleModal(false)));
            builder.AddAttribute(9, ScopeAttribute);
            builder.AddContent(10, Barcode);
            // Written as raw markup so that the line break carries the scope attribute as well.
            builder.AddMarkupContent(11, " <br " + ScopeAttribute + "> ");
            builder.AddContent(12, Name);
            builder.CloseElement();

            builder.OpenElement(14, "div");
            // The popup div is always rendered and is shown only through the added "open" class.
            builder.AddAttribute(15, "class", "quote-modal " + (isModalOpen ? "open" : ""));
            builder.AddAttribute(16, ScopeAttribute);

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "d-flex justify-content-center");
            builder.AddAttribute(19, ScopeAttribute);
            if (Product != null)
            {
                builder.OpenElement(20, "img");
                builder.AddAttribute(21, "src", GetProductImageUrl(Product));
                builder.AddAttribute(22, "alt", "Image");
                builder.AddAttribute(23, "class", "quote-modal-image");
                builder.AddAttribute(24, "width", "45");
                builder.AddAttribute(25, ScopeAttribute);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(26, "span");
                builder.AddAttribute(27, ScopeAttribute);
                builder.AddContent(28, Translate("Information Not Available"));
                builder.CloseElement();
            }
            builder.CloseElement();

            if (Product != null)
            {
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, ScopeAttribute);
                // Each row uses up to nine sequence numbers counted from its start, and the starts
                // are spaced so the ranges never overlap. For example, Price takes 39 through 47
                // and Tax starts at 49. The decimal-places setting is passed as the format string
                // to ToString.
                AddDetailRow(builder, 31, "Code", ": ", Product.Barcode, false);
                AddDetailRow(builder, 39, "Price", ":", CalculateProductPriceNoTax(Product).ToString(CompanyInfo.CurrencyDecimalPlaces), true);
                AddDetailRow(builder, 49, "Tax", ": ", CalculateTax(Product).ToString(CompanyInfo.CurrencyDecimalPlaces), true);
                AddDetailRow(builder, 59, "Amount", ": ", CalculateAmount(Product).ToString(CompanyInfo.CurrencyDecimalPlaces), true);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Writes the translated label, then the separator and the value. When withCurrency is set,
        /// it also writes a space and the company currency name.
        /// </summary>
        private void AddDetailRow(RenderTreeBuilder builder, int sequence, string label, string separator, string value, bool withCurrency)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, ScopeAttribute);
            builder.OpenElement(sequence + 2, "span");
            builder.AddAttribute(sequence + 3, ScopeAttribute);
            builder.AddContent(sequence + 4, Translate(label));
            builder.CloseElement();
            builder.AddContent(sequence + 5, separator);
            builder.AddContent(sequence + 6, value);
            if (withCurrency)
            {
                builder.AddContent(sequence + 7, " ");
                builder.AddContent(sequence + 8, CompanyInfo.CurrencyName);
            }
            builder.CloseElement();
        }

        private string GetProductImageUrl(ProductView product)
        {
            // The subdomain comes from the navigation address when UIFramework is "Client" and
            // from settings otherwise. An empty subdomain omits the query. For barcode
            // 1234567890123 and subdomain "shop", the result is ApiAddress followed by
            // "api/PosProducts/1234567890123/Image?subdomain=shop". ApiAddress is joined directly,
            // so it needs a trailing slash.
            var subdomain = AppSettings.Value.UIFramework == "Client" ? NavigationManager.GetSubdomain() : AppSettings.Value.Subdomain;
            var query = string.IsNullOrEmpty(subdomain) ? string.Empty : "?subdomain=" + subdomain;
            return $"{ApiAddress}api/PosProducts/{product.Barcode}/Image{query}";
        }

        private async Task ToggleModal(bool isOpen)
        {
            // Any exception from the lookup is swallowed and Product stays null. The open state is
            // set whether or not the lookup ran or succeeded.
            if (!string.IsNullOrEmpty(Barcode) && Barcode.Length == 13 && Product == null)
            {
                try
                {
                    Product = await posProductService.FindProduct(Barcode);
                }
                catch 
                {
                    Product = null;
                }
            }
                isModalOpen = isOpen;
        }
        public void Dispose()
        {           
            // Clears the parameters and the cached product when the component is removed.
            Name = string.Empty;
            Barcode = string.Empty;    
            Product = null;
        }

        private double CalculateProductPriceNoTax(ProductView product)
        {
            // For tax-inclusive prices the tax is backed out and the result is rounded to one more
            // place than DecimalPlaces. For example, price 118 with tax 18 and DecimalPlaces 2
            // gives 118 / 1.18 = 100.000.
            return (double)(product.IsTaxInclusive ? _HelperMethods.RoundValue(product.Price / (1 + product.Tax / 100), CompanyInfo.DecimalPlaces + 1)
                : _HelperMethods.RoundValue(product.Price, CompanyInfo.DecimalPlaces + 1));
        }

        private double CalculateAmount(ProductView product)
        {
            var priceNoTax = CalculateProductPriceNoTax(product);
            var quantity = 1;
            // Adds the tax share to the net price with quantity fixed at 1. Continuing the
            // example, 100 plus 18 gives 118.
            return priceNoTax * quantity + (double)(product.Tax / 100 * (decimal)priceNoTax * quantity);
        }
        private double CalculateTax(ProductView product)
        {
            var priceNoTax = CalculateProductPriceNoTax(product);
            var quantity = 1;
            // Computes the tax share alone from the same net price, giving 18 for the 100 net and
            // 18 percent example.
            return (double)(product.Tax / 100 * (decimal)priceNoTax * quantity);
        }
    }
}
