/*
 * Backs a paged product picker for a point-of-sale screen. Products are fetched through
 * posProductService.GetSimilarProducts using the page number, category id, page size and search
 * text, and the component keeps the product list, current page and total page count as its own
 * state. Setters on the bound parameters for category, search text and language reload page one
 * when their value changes. The navigation methods move currentPage and refetch. Picking a product
 * clears the visibility flag and hands a barcode or SKU to the BarcodeField callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;
using System.Collections;
using System.Net.Http.Json;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.Enums;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;
using static PSC.Blazor.Components.BrowserDetect.Device;
using Microsoft.AspNetCore.Components.Web.Virtualization;
namespace GaldaTra.Common.Components.BillingComponents
{
    public partial class SimilarProductsGrid
    {
        [Inject]
        public NavigationManager navigationManager { get; set; }
        [Inject]
        public HttpClient httpClient { get; set; }
        [Inject]
        public PosProductService posProductService { get; set; }
        [Inject]
        public DictionaryService DictionaryService { get; set; }
        [Inject]
        public PosShiftInvoiceService PosInvoiceService { get; set; }
        [Inject]
        public BillingCompanyService CompanyService { get; set; }
        [Parameter]
        public bool ShowSimilarProductsPopup
        {
            get => _ShowSimilarProductsPopup;
            set
            {
                // Only a real change stores the value and raises ShowSimilarProductsPopupChanged,
                // so assigning the current value again does not fire the callback.
                if (_ShowSimilarProductsPopup != value)
                {
                    _ShowSimilarProductsPopup = value;
                    ShowSimilarProductsPopupChanged.InvokeAsync(value);
                }
            }
        }

        private bool _ShowSimilarProductsPopup = false;

        [Parameter] public EventCallback<bool> ShowSimilarProductsPopupChanged { get; set; }

        [Parameter] public bool lang
        {
            get => _lang;
            set
            {
                if (_lang != value)
                {
                    _lang = value;
                    // A language switch reloads page one with the same category and search text,
                    // so the product list is rebuilt for the new language.
                    ResetProducts();
                }
            }
        }
        private bool _lang = false;

        [Parameter]
        public int SelectedCategoryId
        {
            get => _SelectedCategoryId;
            set
            {
                if (_SelectedCategoryId != value)
                {
                    _SelectedCategoryId = value;
                    // A new category starts again at page one, and GetCategoryProducts also
                    // recomputes TotalPages for the new result set.
                    GetCategoryProducts();
                }
            }
        }
        public int _SelectedCategoryId = 0;

        /// <summary>
        /// Because this is static, every instance of the component shares one value.
        /// OnInitializedAsync sets it and GetProductName reads it.
        /// </summary>
        public static CompanyView CompanyInfo { get; set; } = new CompanyView();
        [Parameter] public EventCallback<int> SelectedCategoryIdChanged { get; set; }
        public string _SearchString = string.Empty;
        [Parameter]
        public string SearchString
        {
            get => _SearchString;
            set
            {
                // Non-empty new text runs a search from page one, and an empty or null value
                // resets the list. Assigning the same text does nothing. Going from an empty
                // string to null still takes the reset branch, because the two values differ.
                if (!string.IsNullOrEmpty(value) && _SearchString != value)
                {
                    _SearchString = value;
                    GetCategoryProducts(_SearchString);
                }
                else if (string.IsNullOrEmpty(value) && _SearchString != value)
                {
                    _SearchString = value;
                    ResetProducts();
                }
            }
        }

        [Parameter] public EventCallback<string> SearchStringChanged { get; set; }
        [Parameter] public EventCallback<string> BarcodeField { get; set; }

        public IEnumerable<ProductView> products { get; set; }

        public int currentPage
            { get; set; } = 1;
        public int TotalPages { get; set; }
        public int ItemsperPage { get; set; } = 6;
       
        private bool IsFirstPage => currentPage == 1;
        /// <summary>
        /// This compares against TotalPages, so it is only accurate after a fetch has computed that
        /// count.
        /// </summary>
        private bool IsLastPage => currentPage == TotalPages;
        public int DisplayRange { get; set; } = 4; // Number of pages to display around currentPage
        private bool IsPrevDisabled => IsFirstPage;
        private bool IsNextDisabled => IsLastPage;
        /// <summary>
        /// The list is rebuilt from currentPage and TotalPages each time it is read, so it never
        /// holds a stale window.
        /// </summary>
        private List<int> Pages => CalculatePages();
        protected override async Task OnInitializedAsync()
        {
            CompanyInfo = await CompanyService.GetCompanyInfo();
            var ProductsResult = await posProductService.GetSimilarProducts(currentPage, SelectedCategoryId, ItemsperPage, SearchString, false);
            products = ProductsResult.Products;
            // Math.Max makes zero results give one page rather than zero. With one page,
            // currentPage 1 is both first and last, so previous and next are disabled.
            TotalPages = Math.Max(1, Convert.ToInt32((ProductsResult.TotalCount + ItemsperPage - 1) / ItemsperPage));
        }

        private async Task EnterBarcode(string Barcode, string SKU)
        {
            if (ShowSimilarProductsPopup)
            {
                ShowSimilarProductsPopup = false;
            }
            // The barcode is preferred, and the SKU is sent only when the barcode is null or
            // empty.
            await BarcodeField.InvokeAsync(string.IsNullOrEmpty(Barcode) ? SKU : Barcode);
        }


        private string GetProductName(string Name, string ForeignName)
        {
            // ForeignName is chosen when the UI is English and the company language is
            // LatinArabic, or the UI is not English and the company language is Arabic, provided
            // ForeignName is non-empty. Every other case falls back to Name.
            if ((DictionaryService.IsEnglish && CompanyInfo.LanguageId == (byte)LanguageIds.LatinArabic
               || (!DictionaryService.IsEnglish && CompanyInfo.LanguageId == (byte)LanguageIds.Arabic)
               )
               && !string.IsNullOrEmpty(ForeignName))
            {
                return ForeignName;
            }
            else
            {
                return Name;
            }
        }
        /// <summary>
        /// This builds a window of up to DisplayRange pages on each side of currentPage, clamped to
        /// 1..TotalPages. For example, TotalPages 20, currentPage 3 and DisplayRange 4 give start
        /// max(1,-1)=1 and end min(20,7)=7, so the pages are 1 to 7. With fewer than two pages the
        /// list is empty.
        /// </summary>
        private List<int> CalculatePages()
        {
            var pages = new List<int>();
            if (TotalPages < 2)
            {
                return pages;
            }
            var startPage = Math.Max(1, currentPage - DisplayRange);
            var endPage = Math.Min(TotalPages, currentPage + DisplayRange);

            for (var i = startPage; i <= endPage; i++)
            {
                pages.Add(i);
            }
            return pages;
        }
        /// <summary>
        /// This method and the other navigation methods replace only products. TotalPages keeps the
        /// value from the last reset, category change or search.
        /// </summary>
        async Task GoToPage(int page)
        {
            if (page != currentPage)
            {
                currentPage = page;
                var ProductsResult = await posProductService.GetSimilarProducts(currentPage, SelectedCategoryId, ItemsperPage, SearchString, false);
                products = ProductsResult.Products;
                StateHasChanged();
            }
        }
        async Task GoToFirstPage()
        {
            if (!IsFirstPage)
            {
                currentPage = 1;
                var ProductsResult = await posProductService.GetSimilarProducts(currentPage, SelectedCategoryId, ItemsperPage, SearchString, false);
                products = ProductsResult.Products;
                StateHasChanged();
            }
        }
        async Task GoToLastPage()
        {
            if (!IsLastPage)
            {
                currentPage = TotalPages;
                var ProductsResult = await posProductService.GetSimilarProducts(currentPage, SelectedCategoryId, ItemsperPage, SearchString, false);
                products = ProductsResult.Products;
                StateHasChanged();
            }
        }
        async Task GoToPreviousPage()
        {
            if (!IsPrevDisabled)
            {
                // The pre-decrement updates currentPage before the request, so the stored page and
                // the fetched page match.
                var ProductsResult = await posProductService.GetSimilarProducts(--currentPage, SelectedCategoryId, ItemsperPage, SearchString, false);
                products = ProductsResult.Products;
                StateHasChanged();
            }
        }
        async Task GoToNextPage()
        {
            if (!IsNextDisabled)
            {
                // The pre-increment advances currentPage before fetching, so the stored page and
                // the fetched page stay in step.
                var ProductsResult = await posProductService.GetSimilarProducts(++currentPage, SelectedCategoryId, ItemsperPage, SearchString, false);
                products = ProductsResult.Products;
                StateHasChanged();
            }
        }
        /// <summary>
        /// This uses the SearchString property as it currently stands, so an active search stays
        /// applied when the category changes.
        /// </summary>
        private async Task GetCategoryProducts()
        {
            currentPage = 1;
            var ProductsResult = await posProductService.GetSimilarProducts(currentPage, SelectedCategoryId, ItemsperPage, SearchString, false);
            products = ProductsResult.Products;
            // The page count rounds up, with at least one page. For example, a TotalCount of 14
            // with 6 items per page gives TotalPages 3.
            TotalPages = Math.Max(1, Convert.ToInt32((ProductsResult.TotalCount + ItemsperPage - 1) / ItemsperPage));
            StateHasChanged();
        }

        /// <summary>
        /// Returns to page one and refetches with the current category and search text, recomputing
        /// TotalPages with the same rounding as GetCategoryProducts.
        /// </summary>
        private async Task ResetProducts()
        {
            currentPage = 1;

            var ProductsResult = await posProductService.GetSimilarProducts(currentPage, SelectedCategoryId, ItemsperPage, SearchString, false);
            products = ProductsResult.Products;
            TotalPages = Math.Max(1, Convert.ToInt32((ProductsResult.TotalCount + ItemsperPage - 1) / ItemsperPage));

            StateHasChanged();
        }

        /// <summary>
        /// The parameter hides the SearchString property. Both branches make the same request, but
        /// only the non-empty branch recomputes TotalPages. An empty argument therefore keeps the
        /// previous page count.
        /// </summary>
        private async Task GetCategoryProducts(string SearchString)
        {
            currentPage = 1;
            if (!string.IsNullOrEmpty(SearchString))
            {
                var ProductsResult = await posProductService.GetSimilarProducts(currentPage, SelectedCategoryId, ItemsperPage, SearchString, false);
                products = ProductsResult.Products;
                TotalPages = Math.Max(1, Convert.ToInt32((ProductsResult.TotalCount + ItemsperPage - 1) / ItemsperPage));
            }
            else
            {
                var ProductsResult = await posProductService.GetSimilarProducts(currentPage, SelectedCategoryId, ItemsperPage, SearchString, false);
                products = ProductsResult.Products;
            }
            StateHasChanged();
        }
        private async Task GetSimilarCategoryProducts(string SearchString)
        {
            currentPage = 1;
            if (!string.IsNullOrEmpty(SearchString))
            {
                var ProductsResult = await posProductService.GetSimilarProducts(currentPage, SelectedCategoryId, ItemsperPage, SearchString, false);
                products = ProductsResult.Products;
                // This is plain integer division with no minimum. For example, 14 items at 6 per
                // page gives 2 pages, and 5 items gives 0 pages.
                TotalPages = Convert.ToInt32(ProductsResult.TotalCount / ItemsperPage);
            }
            else
            {
                var ProductsResult = await posProductService.GetSimilarProducts(currentPage, SelectedCategoryId, ItemsperPage, SearchString, false);
                products = ProductsResult.Products;
            }
            StateHasChanged();
        }
        /// <summary>
        /// The local lang here hides the lang parameter and reads DictionaryService.IsEnglish
        /// instead.
        /// </summary>
        private string TrimString(string input)
        {
            var lang = DictionaryService.IsEnglish;
            // Strings of 20 characters or fewer are returned as they are. Longer strings are cut
            // to 20 characters, for example a 25-character name becomes 17 characters plus the
            // ellipsis.
            if (input.Length <= 20)
            {
                return input;
            }
            else
            {
                if (lang)
                {
                    return input.Substring(0, 17) + "...";
                }
                else
                {
                    return "..." + input.Substring(input.Length - 17);
                }
            }
        }
        private void CancelClick()
        {
            // This goes through the property setter, so ShowSimilarProductsPopupChanged is raised
            // when the flag was true.
            ShowSimilarProductsPopup = false;
        }
    }
}
