/*
 * Shows products as a paged grid of clickable cards for a point-of-sale screen, fetching each page
 * from posProductService by page number, category, page size and search text. Setting the lang,
 * SelectedCategoryId or SearchString parameters starts a reload that returns to page 1 and
 * recomputes TotalPages from a product count. The pagination buttons fetch a single page with the
 * same filters. After the first render, script receives a .NET reference and can change the page
 * size through UpdatePageSize. Clicking a card raises BarcodeField with the product's barcode or
 * SKU, and the static CompanyInfo supplies currency and language settings.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Options;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.Enums;
using SoldaRa.Shared.ViewModels;
using CompanyView = SoldaRa.PointOfSale.ViewModels.CompanyView;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Components.BillingComponents;

public class ProductsGrid : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Backing field for lang, so the setter can skip a reload when the value is unchanged.
    /// </summary>
    private bool _lang;
    /// <summary>
    /// Starts at 0, so a first parameter value of 0 counts as no change and starts no fetch.
    /// </summary>
    public int _SelectedCategoryId = 0;
    private string QueryParams { get => $"subdomain={navigationManager.GetSubdomain()}"; }

    [Inject]
    public NavigationManager navigationManager { get; set; } = default!;
    [Inject]
    public HttpClient httpClient { get; set; } = default!;

    [Inject]
    public PosProductService posProductService { get; set; } = default!;
    [Inject]
    public DictionaryService DictionaryService { get; set; } = default!;
    [Inject]
    public PosShiftInvoiceService PosInvoiceService { get; set; } = default!;
    [Inject]
    public BillingCompanyService CompanyService { get; set; } = default!;

    [Inject]
    public IJSRuntime jSRuntime { get; set; } = default!;

    [Inject]
    public IOptions<ApplicationSettings> AppSettings { get; set; } = default!;

    [Parameter]
    public bool lang
    {
        get => _lang;
        set
        {
            // Only a changed value starts ResetProducts, which is not awaited, so the setter
            // returns before the new data arrives.
            if (_lang == value) { return; }
            _lang = value;
            ResetProducts();
        }
    }
    [CascadingParameter(Name = "ApiAddress")]
    public string ApiAddress { get; set; } = default!;

    [Parameter]
    public int SelectedCategoryId
    {
        get
        {
            return _SelectedCategoryId;
        }
        set
        {
            // A changed category starts GetCategoryProducts without awaiting it, so page 1 is
            // reloaded using the current search text.
            if (_SelectedCategoryId != value)
            {
                _SelectedCategoryId = value;
                _ = GetCategoryProducts();
            }
        }
    }

    [Parameter]
    public EventCallback<int> SelectedCategoryIdChanged { get; set; }


    /// <summary>
    /// Stays null until OnInitializedAsync finishes, which is why the render checks it for null.
    /// </summary>
    public IEnumerable<ProductView> products { get; set; } = default!;

    public string _SearchString = string.Empty;

    [Parameter]
    public string SearchString
    {
        get { return _SearchString; }

        set
        {
            // A new non-empty value runs a search fetch, for example "" to "milk". A change to
            // null or "" reloads through ResetProducts, for example "milk" to "". Setting the same
            // value does nothing, and the later calls turn a null value into "".
            if (!string.IsNullOrEmpty(value) && _SearchString != value)
            {
                _SearchString = value;
                _ = GetCategoryProducts(_SearchString);
            }
            else if (string.IsNullOrEmpty(value) && _SearchString != value)
            {
                _SearchString = value;
                ResetProducts();
            }

        }
    }


    [Parameter]
    public EventCallback<string> SearchStringChanged { get; set; }

    /// <summary>
    /// Receives the barcode, or the SKU when the barcode is empty, when a card is clicked.
    /// </summary>
    [Parameter]
    public EventCallback<string> BarcodeField { get; set; }

    /// <summary>
    /// One-based page index, and the page number sent to GetProducts.
    /// </summary>
    public int currentPage { get; set; } = 1;
    /// <summary>
    /// Defaults to 12 until script calls UpdatePageSize.
    /// </summary>
    public int ItemsperPage { get; set; } = 12;
    public int TotalPages { get; set; }
    /// <summary>
    /// Number of page buttons shown on each side of the current page.
    /// </summary>
    public int DisplayRange { get; set; } = 4;
    bool IsFirstPage => currentPage == 1;
    bool IsLastPage => currentPage == TotalPages;
    bool IsPrevDisabled => IsFirstPage;
    bool IsNextDisabled => IsLastPage;
    /// <summary>
    /// Recomputed on each read; the render reads it several times in one pass.
    /// </summary>
    private List<int> Pages => CalculatePages();

    /// <summary>
    /// Static, so every instance shares one value, and each OnInitializedAsync replaces it.
    /// </summary>
    public static CompanyView CompanyInfo { get; set; } = new CompanyView();

    /// <summary>
    /// Holds either "?subdomain=&lt;name&gt;" or an empty string, and is appended to every image
    /// URL.
    /// </summary>
    private string SubDomainUrl { get; set; } = string.Empty;

    /// <summary>
    /// Created on the first render and passed to script; it is disposed in DisposeAsync.
    /// </summary>
    private DotNetObjectReference<ProductsGrid>? _dotNetObjectReference;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "products-details " + (!DictionaryService.IsEnglish ? "ltr" : "") + " ");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "products");
        // A null or empty product list shows the "No Products Found" heading in place of the card
        // list.
        if (products != null && products.Any())
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "product-list");
            foreach (var product in products)
            {
                builder.OpenComponent<PosButton>(6);
                builder.AddAttribute(7, "CssClass", "product-card-outer-wrapper");
                builder.AddAttribute(8, "HasPermission", true);
                // Each foreach pass has its own product variable, so each card's callback sends
                // its own barcode. A null barcode becomes "" so that EnterBarcode falls back to
                // the SKU.
                builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<userAuth>(this, () => EnterBarcode(product.Barcode ?? string.Empty, product.Sku)));
                // The card markup is a separate fragment, so its sequence numbers start again at
                // 0.
                builder.AddAttribute(10, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenElement(0, "article");
                    card.AddAttribute(1, "class", "Productcard");

                    card.OpenElement(2, "div");
                    card.AddAttribute(3, "class", "Productcard__img");
                    card.OpenElement(4, "img");
                    // For a barcode of 123 and SubDomainUrl "?subdomain=shop", this gives
                    // "{ApiAddress}api/PosProducts/123/Image?subdomain=shop".
                    card.AddAttribute(5, "src", $"{ApiAddress}api/PosProducts/{product.Barcode}/Image{SubDomainUrl}");
                    card.AddAttribute(6, "alt", product.ProductName);
                    card.CloseElement();
                    card.CloseElement();

                    card.OpenElement(7, "div");
                    card.AddAttribute(8, "class", "Productcard__name");
                    // Product types 2 and 5 get a green label, and all other types get the theme's
                    // secondary colour.
                    card.AddAttribute(9, "style", "background-color: " + (product.ProductTypeId == 2 || product.ProductTypeId == 5 ? "#61CC0F;" : "var(--sn-secondary);"));
                    card.OpenElement(10, "p");
                    card.AddContent(11, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, ProductTypes.GetProductTypeName(product.ProductTypeId)));
                    card.CloseElement();
                    card.CloseElement();

                    card.OpenElement(12, "div");
                    card.AddAttribute(13, "class", "Productcard__precis");
                    card.AddMarkupContent(14, "<a href class=\"Productcard__icon\"><ion-icon name=\"heart-outline\"></ion-icon></a>\n");
                    card.OpenElement(15, "div");
                    card.OpenElement(16, "span");
                    card.AddAttribute(17, "class", "Productcard__preci Productcard__preci--before");
                    // GetProductName chooses between the two names. TrimString returns its input
                    // unchanged.
                    card.AddContent(18, TrimString(GetProductName(product.ProductName, product.ProductName2)));
                    card.CloseElement();
                    card.AddMarkupContent(19, "\n");
                    card.OpenElement(20, "span");
                    card.AddAttribute(21, "class", "Productcard__preci Productcard__preci--now");
                    card.AddContent(22, CompanyInfo.CurrencyName);
                    card.AddContent(23, " ");
                    // CurrencyDecimalPlaces is used as the numeric format string for the price.
                    card.AddContent(24, product.Price.ToString(CompanyInfo.CurrencyDecimalPlaces));
                    card.CloseElement();
                    card.CloseElement();
                    card.AddMarkupContent(25, "\n");
                    card.AddMarkupContent(26, "<a href class=\"Productcard__icon\"><ion-icon name=\"Productcard-outline\"></ion-icon></a>");
                    card.CloseElement();

                    card.CloseElement();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(11, "h1");
            builder.AddAttribute(12, "class", "no-products-h1");
            builder.AddContent(13, DictionaryService.GetDictionaryValue("No Products Found"));
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "d-flex justify-content-center pagination-bar");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "pagination");

        builder.OpenElement(18, "button");
        builder.AddAttribute(19, "class", "IsFirstPage");
        builder.AddAttribute(20, "disabled", IsFirstPage);
        builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToFirstPage));
        builder.AddMarkupContent(22, "<i class=\"fa-solid fa-angle-double-left\"></i>");
        builder.CloseElement();

        builder.OpenElement(23, "button");
        builder.AddAttribute(24, "disabled", IsPrevDisabled);
        builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToPreviousPage));
        builder.AddMarkupContent(26, "<i class=\"fa-solid fa-chevron-left\"></i>");
        builder.CloseElement();

        // Pages is empty when TotalPages is below 2, so no numbered buttons render then.
        if (Pages.Count > 0)
        {
            // The window may not reach either end. With currentPage 7, DisplayRange 4 and
            // TotalPages 20, the window is 3..11, so "1 ..." is added before it and "... 20" after
            // it.
            if (!Pages.Contains(1))
            {
                builder.OpenElement(27, "button");
                builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(1)));
                builder.AddContent(29, "1");
                builder.CloseElement();
                builder.AddMarkupContent(30, "<span>...</span>");
            }
            foreach (int page in Pages)
            {
                builder.OpenElement(31, "button");
                builder.AddAttribute(32, "class", page == currentPage ? "active" : "");
                // Each button captures its own loop page for GoToPage.
                builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(page)));
                builder.AddContent(34, page);
                builder.CloseElement();
            }
            if (!Pages.Contains(TotalPages))
            {
                builder.AddMarkupContent(35, "<span>...</span>");
                builder.OpenElement(36, "button");
                builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(TotalPages)));
                builder.AddContent(38, TotalPages);
                builder.CloseElement();
            }
        }

        builder.OpenElement(39, "button");
        builder.AddAttribute(40, "disabled", IsNextDisabled);
        builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToNextPage));
        builder.AddMarkupContent(42, "<i class=\"fa-solid fa-chevron-right\"></i>");
        builder.CloseElement();

        builder.OpenElement(43, "button");
        builder.AddAttribute(44, "class", "IsLastPage");
        builder.AddAttribute(45, "disabled", IsLastPage);
        builder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToLastPage));
        builder.AddMarkupContent(47, "<i class=\"fa-solid fa-angle-double-right\"></i>");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        builder.AddMarkupContent(48, "<style>\n    .Productcard:hover .Productcard__img {\n        margin-left: 3.5rem;\n    }\n</style>");
    }

    protected override async Task OnInitializedAsync()
    {

        // When UIFramework is "Client", the subdomain comes from the current address; otherwise it
        // comes from configuration.
        SubDomainUrl = AppSettings.Value.UIFramework == "Client" ? navigationManager.GetSubdomain() : AppSettings.Value.Subdomain;
        // For example, "shop" becomes "?subdomain=shop", and an empty or null value adds nothing
        // to image URLs.
        SubDomainUrl = string.IsNullOrEmpty(SubDomainUrl) ? string.Empty : $"?subdomain={SubDomainUrl}";

        // The first page count is taken for SelectedCategoryId with no search text.
        int productsCount = await posProductService.GetProductsCount(SelectedCategoryId, "");

        // For example, 25 products at 12 per page gives Ceiling(2.08), which is 3 pages. A count
        // of 0 gives 0 pages.
        TotalPages = Convert.ToInt32(Math.Ceiling((double)productsCount / ItemsperPage));
        // Company info is loaded before products, so cards rendered afterwards have currency and
        // language settings.
        CompanyInfo = await CompanyService.GetCompanyInfo();
        this.products = await posProductService.GetProducts(currentPage, SelectedCategoryId, ItemsperPage, "", false);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        // The reference and the script call are made only once, after the first render.
        if (firstRender)
        {
            _dotNetObjectReference = DotNetObjectReference.Create(this);
            SetPageSizeBasedOnScreenWidth();
        }
    }

    private void SetPageSizeBasedOnScreenWidth()
    {
        // The returned task is not awaited, so this method returns before the script runs.
        jSRuntime.InvokeVoidAsync("getPageSizeBasedOnWidth", _dotNetObjectReference);
    }

    public async ValueTask DisposeAsync()
    {
        GC.SuppressFinalize(this);

        // No reference means the first render never happened, so there is no script listener to
        // remove.
        if (_dotNetObjectReference is not null)
        {
            // The listener is removed before the reference it calls back into is disposed.
            await jSRuntime.InvokeVoidAsync("removeResizeListener");
            _dotNetObjectReference.Dispose();
        }
    }

    /// <summary>
    /// Called from script with a page size. For example, 30 products at size 8 gives 4 pages, and
    /// the grid goes back to page 1. ResetProducts is not awaited.
    /// </summary>
    [JSInvokable]
    public void UpdatePageSize(int pageSize)
    {
        ItemsperPage = pageSize;
        ResetProducts();
    }

    private async Task EnterBarcode(string Barcode, string SKU)
    {
        // The barcode is preferred, and the SKU is sent only when the barcode is null or empty.
        await BarcodeField.InvokeAsync(string.IsNullOrEmpty(Barcode) ? SKU : Barcode);
    }
    private string GetProductName(string? Name, string? ForeignName)
    {
        // The second name is used when IsEnglish is true and LanguageId is 2, or when IsEnglish is
        // false and LanguageId is 1. An empty second name falls back to Name.
        if ((DictionaryService.IsEnglish && CompanyInfo.LanguageId == 2) ||
            (!DictionaryService.IsEnglish && CompanyInfo.LanguageId == 1))
        {
            if (!string.IsNullOrEmpty(ForeignName))
            {
                return ForeignName;
            }
        }
        return Name;
    }
    /// <summary>
    /// Builds the window currentPage ± DisplayRange, clipped to the range 1..TotalPages. For
    /// example, page 2 of 20 with range 4 gives 1..6.
    /// </summary>
    private List<int> CalculatePages()
    {
        List<int> pages = new List<int>();
        if (TotalPages < 2)
            return pages;

        int start = Math.Max(1, currentPage - DisplayRange);
        int end = Math.Min(TotalPages, currentPage + DisplayRange);

        for (int i = start; i <= end; i++)
        {
            pages.Add(i);
        }
        return pages;
    }

    private async Task GoToPage(int page)
    {

        // Clicking the current page fetches nothing. Other pages reuse the category, page size and
        // search text, and TotalPages is left unchanged.
        if (page != currentPage)
        {
            currentPage = page;
            products = await posProductService.GetProducts(currentPage, SelectedCategoryId, ItemsperPage, _SearchString ?? string.Empty, false);
            StateHasChanged();
        }
    }

    private async Task GoToFirstPage()
    {

        // Skipped on page 1, because the button is also disabled there.
        if (!IsFirstPage)
        {
            currentPage = 1;
            products = await posProductService.GetProducts(currentPage, SelectedCategoryId, ItemsperPage, _SearchString ?? string.Empty, false);
            StateHasChanged();
        }
    }
    private async Task GoToLastPage()
    {

        // Jumps to TotalPages using the page count from the last recount.
        if (!IsLastPage)
        {
            currentPage = TotalPages;
            products = await posProductService.GetProducts(currentPage, SelectedCategoryId, ItemsperPage, _SearchString ?? string.Empty, false);
            StateHasChanged();
        }
    }

    private async Task GoToPreviousPage()
    {
        // Guarded by IsPrevDisabled, so currentPage never drops below 1 through this path.
        if (!IsPrevDisabled)
        {
            currentPage--;
            products = await posProductService.GetProducts(currentPage, SelectedCategoryId, ItemsperPage, _SearchString ?? string.Empty, false);
            StateHasChanged();
        }
    }

    private async Task GoToNextPage()
    {

        // Guarded by IsNextDisabled, which is false while currentPage differs from TotalPages.
        if (!IsNextDisabled)
        {
            currentPage++;
            products = await posProductService.GetProducts(currentPage, SelectedCategoryId, ItemsperPage, _SearchString ?? string.Empty, false);
            StateHasChanged();
        }
    }

    /// <summary>
    /// Resets to page 1 and recomputes TotalPages for the selected category and the current search
    /// text.
    /// </summary>
    private async Task GetCategoryProducts()
    {
        currentPage = 1;
        int count = await posProductService.GetProductsCount(SelectedCategoryId, _SearchString ?? string.Empty);
        TotalPages = Convert.ToInt32(Math.Ceiling((double)count / ItemsperPage));
        this.products = await posProductService.GetProducts(currentPage, SelectedCategoryId, ItemsperPage, _SearchString ?? string.Empty, false);
        StateHasChanged();
    }

    /// <summary>
    /// Runs the same steps as GetCategoryProducts(). It is the reload used by lang changes, cleared
    /// search text and page-size updates.
    /// </summary>
    private async Task ResetProducts()
    {
        currentPage = 1;
        int count = await posProductService.GetProductsCount(SelectedCategoryId, _SearchString ?? string.Empty);
        TotalPages = Convert.ToInt32(Math.Ceiling((double)count / ItemsperPage));
        this.products = await posProductService.GetProducts(currentPage, SelectedCategoryId, ItemsperPage, _SearchString ?? string.Empty, false);
        StateHasChanged();
    }


    /// <summary>
    /// For non-empty text, page 1 is fetched before the recount. For empty text, TotalPages keeps
    /// its previous value.
    /// </summary>
    private async Task GetCategoryProducts(string SearchString)
    {
        currentPage = 1;
        if (!string.IsNullOrEmpty(SearchString))
        {
            this.products = await posProductService.GetProducts(currentPage, SelectedCategoryId, ItemsperPage, SearchString, false);
            int count = await posProductService.GetProductsCount(SelectedCategoryId, SearchString);
            TotalPages = Convert.ToInt32(Math.Ceiling((double)count / ItemsperPage));
        }
        else
        {
            this.products = await posProductService.GetProducts(currentPage, SelectedCategoryId, ItemsperPage, "", false);
        }
        StateHasChanged();
    }

    private string TrimString(string input)
    {
        // Returns the name exactly as given.
        return input;
    }
}
