/*
 * A Blazor component for viewing and editing one product. It shows the main and foreign names,
 * SKU, remarks, stock and cost figures, images, and tabs for units, suppliers, stock and history.
 * OnInitializedAsync loads user, company and policy settings once. OnParametersSetAsync reloads
 * the company stock record and the opening-balance permission each time parameters arrive.
 * BuildRenderTree reads Product and those loaded fields, and its callbacks write user edits back
 * into Product or into the stock and cost buffers. SaveChanges then validates the name and turns
 * changed buffers into an opening-balance record through ProductsService. Caught exceptions go to
 * the cascaded Error.
 */
using System.Linq.Expressions;
using Blazored.Toast.Services;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Components.ProductComponents;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Pages.Products.ProductDetails;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.Shared;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.Products.Pricing;

namespace GaldaTra.Common.Pages.Products.ProductDetailsComponents
{
    /// <summary>
    /// The markup is built by hand in BuildRenderTree, so every element and component carries a
    /// literal sequence number. The diff uses these to match output between renders, so each number
    /// must stay unique within its builder and unchanged across renders. Gaps between numbers are
    /// harmless.
    /// </summary>
    public class ProductDetailsComponent : ComponentBase
    {
        /// <summary>
        /// Only IsRTL is read from this helper, to set the tab strip's direction.
        /// </summary>
        [Inject] public LanguageHelper _languageHelper { get; set; }
        /// <summary>
        /// SaveChanges and both lifecycle methods pass their caught exceptions to ProcessError
        /// here. The one exception is HttpRequestException in SaveChanges. The initializer gives
        /// the property a value even when no ancestor cascades one.
        /// </summary>
        [CascadingParameter] public Error Error { get; set; } = new Error();
        /// <summary>
        /// Product is changed in place. BaseUnitName is set on each parameter pass, the name and
        /// remarks editors write into it, and SaveChanges overwrites StockQuantity and Cost.
        /// Because it is a reference, whoever passed it sees the same object.
        /// </summary>
        [Parameter] public NewProductDto Product { get; set; } = new NewProductDto();
        /// <summary>
        /// This component only tests keys ("EditStock", "VCOST") and never reads the values. The
        /// whole dictionary is also handed to ProductUnits, ProductSupplierReferencesComponent and
        /// StockDetails.
        /// </summary>
        [Parameter] public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();
        [Inject] public ProductsService ProductsService { get; set; } = null!;
        [Inject] public SharedAuthService SharedAuthService { get; set; } = null!;
        [Inject] public IToastService ToastService { get; set; } = null!;

        /// <summary>
        /// ScreenId scopes every TranslateTxt lookup and is passed on to the units, suppliers and
        /// stock tabs.
        /// </summary>
        [Parameter] public int ScreenId { get; set; }
        /// <summary>
        /// EditState switches the name and remarks fields between editors and plain text, and it is
        /// one of the gates on the stock and cost inputs. AutoCompleteProductName can reset it
        /// through IsEditingChanged, which writes this local copy.
        /// </summary>
        [Parameter] public bool EditState { get; set; }
        /// <summary>
        /// Disabled is two-way bound with ProductImages and ProductUnits, so either child can
        /// change it. While it is true, the stock and cost inputs are replaced by read-only figures
        /// and SaveChanges skips the opening balance.
        /// </summary>
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public bool HasVariants { get; set; }
        /// <summary>
        /// CategoryId only travels to both AutoCompleteProductName editors and back through their
        /// CategoryIdChanged callbacks.
        /// </summary>
        [Parameter] public int CategoryId { get; set; }
        [Parameter] public bool Expires { get; set; }

        /// <summary>
        /// UnitCategory and SalesTax are not used here; both are passed straight to ProductUnits.
        /// </summary>
        [Parameter] public int? UnitCategory { get; set; }
        [Parameter] public ProductTax SalesTax { get; set; }

        [Inject] public PolicySetupService policyService { get; set; } = null!;
        [Inject] public PriceGroupService PriceGroupService { get; set; } = null!;
        [Inject] public DictionaryService DictionarySrv { get; set; } = null!;

        /// <summary>
        /// The English literals passed in throughout the render are the lookup keys. Each lookup is
        /// scoped by ScreenId.
        /// </summary>
        public string TranslateTxt(string key) => DictionarySrv.GetDictionaryValue(key, ScreenId);

        /// <summary>
        /// This holds the company-wide stock record, as opposed to Product.StockQuantity, which the
        /// render labels as stock in the user's location. The render replaces a null value with an
        /// empty record, so its AvgCost, InitialCost and StockQty then read as 0.
        /// </summary>
        public CompanyProductStock ProductStockInCompany { get; set; }
        public bool LocationIsInventory { get; set; } = false;
        /// <summary>
        /// Set from CanEditProductOB on each parameter pass. It gates both the stock and cost
        /// inputs and the opening-balance branch of SaveChanges.
        /// </summary>
        public bool CanEditStock { get; set; } = false;
        /// <summary>
        /// This is the company's decimal places, used to round every cost shown or passed on. For
        /// example, with 2, an AvgCost of 12.3456 becomes 12.35.
        /// </summary>
        public byte decimalplaces { get; set; }
        /// <summary>
        /// stock and cost are edit buffers for the opening balance, bound to the two numeric boxes.
        /// OnParametersSetAsync copies them from Product only when CanEditStock is true and a
        /// company stock record exists; otherwise they keep their last values, which start at 0.
        /// </summary>
        public double stock { get; set; }

        public double cost { get; set; }

        /// <summary>
        /// When true, the CSS classes of the main-name and foreign-name editors are swapped.
        /// </summary>
        public bool DefaultLangIsAR { get; set; }

        /// <summary>
        /// AllowEditingPrice, ShowBarcode and TaxPolicy start as true and are overwritten from
        /// policies in OnInitializedAsync. If an earlier await fails, the later flags keep true.
        /// All three are only passed to ProductUnits.
        /// </summary>
        public bool AllowEditingPrice { get; set; } = true;

        public UserLocationAccessView UserLocation { get; set; } = new UserLocationAccessView();
        public bool ShowBarcode { get; set; } = true;
        public bool TaxPolicy { get; set; } = true;
        /// <summary>
        /// This is the price group of the user's location, fetched once and passed to ProductUnits.
        /// </summary>
        public PriceGroups LocationPriceGroup { get; set; } = new PriceGroups();

        /// <summary>
        /// These attributes are spread onto the remarks text box, so the browser limits typed
        /// remarks to 200 characters.
        /// </summary>
        public Dictionary<string, object> Max200Chars { get; set; } = new Dictionary<string, object>()
        {
            { "maxlength", "200" }
        };


        /// <summary>
        /// Runs once per instance, before the first OnParametersSetAsync completes. The awaits run
        /// one after another inside a single try, so an exception stops the rest: for example, a
        /// failure at the second policy leaves AllowEditingPrice, TaxPolicy and LocationPriceGroup
        /// at their initial values.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // If this returned null, reading IsInventory on the next line would throw into the
                // catch, and every later setting would keep its default.
                UserLocation = await SharedAuthService.GetUserDefaultLocation();
                LocationIsInventory = UserLocation.IsInventory;
                // DecimalPlaces and LanguageCode come from the company cached in
                // SharedAuthService, with no await.
                decimalplaces = SharedAuthService.ActiveCompany.DecimalPlaces;
                // The comparison lowercases the code first, so "AR" and "ar" both count as Arabic.
                DefaultLangIsAR = SharedAuthService.ActiveCompany.LanguageCode.ToLower() == "ar";
                ShowBarcode = (await policyService.getSinglePolicy(20))
                    .PolicyValue; //shows barcode if true
                // Each policy is fetched by its numeric id with its own awaited call, and only its
                // PolicyValue is kept.
                AllowEditingPrice =
                    (await policyService.getSinglePolicy(22))
                    .PolicyValue;
                TaxPolicy = (await policyService.getSinglePolicy(26))
                    .PolicyValue;

                LocationPriceGroup = await PriceGroupService.GetPriceGroupByLocation();
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }

        /// <summary>
        /// Blazor treats reference-type parameters such as Product and Perms as changed whenever
        /// the parent re-renders. So this runs on every parent render, repeats both service calls
        /// and, in the copy branch, resets stock and cost to Product's values, replacing anything
        /// typed but not yet saved.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                // The stock record can come back null. The render substitutes an empty record, and
                // later reads use null-conditional defaults.
                ProductStockInCompany = await ProductsService.CompanyProductStock(Product.Id);

                // The base unit is the first unit whose PackUnits is 1. For units Box (PackUnits
                // 12) and Piece (PackUnits 1), the name is "Piece". With no units, or no unit of
                // 1, it is an empty string, and the stock lines show only the number.
                Product.BaseUnitName =
                    Product.ProductUnits?.FirstOrDefault(u => u.PackUnits == 1)?.UoMName ?? string.Empty;

                CanEditStock = await ProductsService.CanEditProductOB(Product.Id);

                // The buffers are seeded only when editing is allowed and a company record exists,
                // so a product without one keeps whatever the buffers last held.
                if (CanEditStock && ProductStockInCompany != null)
                {
                    cost = Product.Cost ?? 0;
                    stock = Product.StockQuantity ?? 0;
                }
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }

        /// <summary>
        /// Returns true when the name is present and either nothing needs saving or the opening
        /// balance was created. It returns false on a validation warning or any exception. An
        /// HttpRequestException returns false without being passed to Error, so that failure gives
        /// no message from this method.
        /// </summary>
        public async Task<bool> SaveChanges()
        {
            try
            {
                // Only the main name is required here; ProductName2 may be empty.
                if (string.IsNullOrEmpty(Product.ProductName))
                {
                    ToastService.ShowWarning(TranslateTxt("You must Enter the Product Name in the Main Language of the company"));
                    return false;
                }

                // These are the same gates that show the stock and cost inputs, except EditState,
                // which is not checked here.
                if (Perms.ContainsKey("EditStock") && !Disabled && LocationIsInventory &&
                    CanEditStock) //disabled == false means editing is allowed
                {
                    // If both buffers are 0, nothing is written and the method returns true.
                    if (stock > 0 || cost > 0)
                    {
                        // An unchanged balance is skipped. For example, with Product at stock 10
                        // and cost 5, entering 10 and 5 skips the call, while entering 12 and 5
                        // continues. A null Product.Cost compares as 0.
                        if (stock != Product.StockQuantity || cost != (Product.Cost ?? 0))
                        {
                            // Once a change is detected, both values must be positive. For
                            // example, stock 5 with cost 0 shows the warning and returns false,
                            // with nothing sent.
                            if (stock <= 0 || cost <= 0)
                            {
                                ToastService.ShowWarning(TranslateTxt("Creating an Opening Balance Requires that both Cost and Stock are Greater than ZERO"));
                                return false;
                            }

                            // The local record and Product are updated only after this call
                            // returns. If it throws, they keep their old values and the method
                            // returns false.
                            await ProductsService.CreateNewProductStock(Product.Id, stock, cost);
                            // The local company record is rebuilt from the saved values, so the
                            // read-only stock and cost view shows the new balance without another
                            // fetch. Both AvgCost and InitialCost become the entered cost.
                            ProductStockInCompany = new()
                            {
                                AvgCost = cost,
                                InitialCost = cost,
                                StockQty = stock,
                                CompanyId = SharedAuthService.ActiveCompany.Id,
                                ProductId = Product.Id
                            };
                            // StockQuantity and Product.Cost are both updated here, so a later
                            // save compares against the values just saved.
                            Product.StockQuantity = stock;
                            Product.Cost = cost;
                        }
                    }
                }

                return true;
            }
            catch (HttpRequestException)
            {
                return false;
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
                return false;
            }
        }

        /// <summary>
        /// Bound to the tab strip's Selecting event. Only swipe-driven switches are cancelled;
        /// clicks and taps still change tabs.
        /// </summary>
        public void Select(SelectingEventArgs args)
        {
            if (args.IsSwiped)
            {
                // Prevent tab swipe
                args.Cancel = true;
            }
        }

        /// <summary>
        /// The layout is a row with a wide left column and a narrow right column holding
        /// ProductImages. The left column holds the name grid, then SKU and remarks, then either
        /// the stock and cost inputs or the read-only stock figures. Below the row come the tab
        /// strip and a footer of creator and modifier details.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col-md");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "Two-Col-Grid");

            // For Arabic, the main-name editor gets "e-custom" and the foreign-name editor gets
            // "e-custom2"; otherwise it is the reverse.
            string class1 = "e-custom2";
            string class2 = "e-custom";
            if (DefaultLangIsAR)
            {
                class1 = "e-custom";
                class2 = "e-custom2";
            }

            builder.OpenComponent<PropertyValueComp>(9);
            builder.AddComponentParameter(10, "PropertyLabel", (RenderFragment)(b => b.AddContent(11, TranslateTxt("Product Name"))));
            builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(b =>
            {
                if (EditState)
                {
                    b.OpenComponent<AutoCompleteProductName>(13);
                    b.AddComponentParameter(14, "CssClass", class1);
                    b.AddComponentParameter(15, "IsEditing", EditState);
                    // The Changed callbacks are created with this component as receiver, so after
                    // each child update the value lands in this component's field or in Product,
                    // and this component re-renders.
                    b.AddComponentParameter(16, "IsEditingChanged", EventCallback.Factory.Create<bool>(this, value => EditState = value));
                    b.AddComponentParameter(17, "CategoryId", CategoryId);
                    b.AddComponentParameter(18, "CategoryIdChanged", EventCallback.Factory.Create<int>(this, value => CategoryId = value));
                    b.AddComponentParameter(19, "SelectedName", Product.ProductName);
                    b.AddComponentParameter(20, "SelectedNameChanged", EventCallback.Factory.Create<string>(this, value => Product.ProductName = value));
                    b.CloseComponent();
                }
                else
                {
                    b.AddContent(21, Product.ProductName);
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<PropertyValueComp>(23);
            builder.AddComponentParameter(24, "PropertyLabel", (RenderFragment)(b => b.AddContent(25, TranslateTxt("Product Foreign Name"))));
            builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(b =>
            {
                // This mirrors the main-name block but binds ProductName2 and uses the other CSS
                // class.
                if (EditState)
                {
                    b.OpenComponent<AutoCompleteProductName>(27);
                    b.AddComponentParameter(28, "CssClass", class2);
                    b.AddComponentParameter(29, "IsEditing", EditState);
                    b.AddComponentParameter(30, "IsEditingChanged", EventCallback.Factory.Create<bool>(this, value => EditState = value));
                    b.AddComponentParameter(31, "CategoryId", CategoryId);
                    b.AddComponentParameter(32, "CategoryIdChanged", EventCallback.Factory.Create<int>(this, value => CategoryId = value));
                    b.AddComponentParameter(33, "SelectedName", Product.ProductName2);
                    b.AddComponentParameter(34, "SelectedNameChanged", EventCallback.Factory.Create<string>(this, value => Product.ProductName2 = value));
                    b.CloseComponent();
                }
                else
                {
                    b.AddContent(35, Product.ProductName2);
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "Two-Col-Grid Padding-Top-3px");
            builder.OpenElement(40, "div");

            builder.OpenComponent<PropertyValueComp>(42);
            builder.AddComponentParameter(43, "PropertyLabel", (RenderFragment)(b => b.AddContent(44, TranslateTxt("SKU"))));
            // The SKU is always shown as text, even in edit state.
            builder.AddComponentParameter(45, "ChildContent", (RenderFragment)(b => b.AddContent(46, Product.Sku)));
            builder.CloseComponent();

            builder.OpenComponent<PropertyValueComp>(48);
            builder.AddComponentParameter(49, "PropertyLabel", (RenderFragment)(b => b.AddContent(50, TranslateTxt("Remarks"))));
            builder.AddComponentParameter(51, "ChildContent", (RenderFragment)(b =>
            {
                if (EditState)
                {
                    b.OpenComponent<SfTextBox>(52);
                    b.AddComponentParameter(53, "Enabled", EditState);
                    b.AddComponentParameter(54, "Multiline", true);
                    // Max200Chars passes the maxlength attribute to the underlying input.
                    b.AddComponentParameter(55, "HtmlAttributes", Max200Chars);
                    b.AddComponentParameter(56, "Placeholder", TranslateTxt("Write the remarks here"));
                    b.AddComponentParameter(57, "Value", Product.Remarks);
                    b.AddComponentParameter(58, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Product.Remarks = value));
                    // ValueExpression tells the text box which property it is bound to, which it
                    // needs alongside Value and ValueChanged.
                    b.AddComponentParameter(59, "ValueExpression", (Expression<Func<string>>)(() => Product.Remarks));
                    b.CloseComponent();
                }
                else
                {
                    b.OpenElement(60, "p");
                    b.AddAttribute(61, "style", "font-size: 1rem;");
                    b.AddContent(63, Product.Remarks);
                    b.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(65, "div");
            // Inputs appear only when all five conditions hold; otherwise the read-only stock and
            // cost figures are shown. The inputs write into the stock and cost buffers, not into
            // Product, until SaveChanges succeeds.
            if (EditState && Perms.ContainsKey("EditStock") && CanEditStock && LocationIsInventory && !Disabled)
            {
                builder.OpenComponent<PropertyValueComp>(67);
                builder.AddComponentParameter(68, "PropertyLabel", (RenderFragment)(b => b.AddContent(69, TranslateTxt("Stock"))));
                builder.AddComponentParameter(70, "ChildContent", (RenderFragment)(b =>
                {
                    b.OpenComponent<SfNumericTextBox<double>>(71);
                    // Min 0 blocks negative entries but still allows 0. SaveChanges rejects a
                    // change in which either value is not positive.
                    b.AddComponentParameter(72, "Min", 0d);
                    b.AddComponentParameter(73, "Value", stock);
                    b.AddComponentParameter(74, "ValueChanged", EventCallback.Factory.Create<double>(this, value => stock = value));
                    b.AddComponentParameter(75, "ValueExpression", (Expression<Func<double>>)(() => stock));
                    b.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<PropertyValueComp>(77);
                builder.AddComponentParameter(78, "PropertyLabel", (RenderFragment)(b => b.AddContent(79, TranslateTxt("Cost"))));
                builder.AddComponentParameter(80, "ChildContent", (RenderFragment)(b =>
                {
                    b.OpenComponent<SfNumericTextBox<double>>(81);
                    // Cost has the same lower bound as stock.
                    b.AddComponentParameter(82, "Min", 0d);
                    b.AddComponentParameter(83, "Value", cost);
                    b.AddComponentParameter(84, "ValueChanged", EventCallback.Factory.Create<double>(this, value => cost = value));
                    b.AddComponentParameter(85, "ValueExpression", (Expression<Func<double>>)(() => cost));
                    b.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                // This assignment happens during rendering and replaces a null record with an
                // empty one. It stays until the next OnParametersSetAsync fetch, so the AvgCost
                // and InitialCost reads below need no null checks.
                if (ProductStockInCompany == null)
                {
                    ProductStockInCompany = new CompanyProductStock();
                }

                // With a loaded location, the label names it, for example the translated "Stock"
                // and "In" around the location's name. With a null location, a generic "In Current
                // Location" label is used.
                string LocationStockTitle = UserLocation == null
                    ? TranslateTxt("Stock") + " (" + TranslateTxt("In Current Location") + ")"
                    : $"{TranslateTxt("Stock")} ({TranslateTxt("In")} {UserLocation.LocationName})";
                string CompanyStockTitle = TranslateTxt("Stock") + " (" + TranslateTxt("In Company") + ")";

                builder.OpenElement(86, "div");
                builder.AddAttribute(87, "class", "Two-Col-Grid-Always");

                builder.OpenComponent<PropertyValueComp>(89);
                builder.AddComponentParameter(90, "PropertyLabel", (RenderFragment)(b => b.AddContent(91, LocationStockTitle)));
                builder.AddComponentParameter(92, "ChildContent", (RenderFragment)(b =>
                {
                    // Location stock comes from Product.StockQuantity. A null value renders as an
                    // empty number followed by the base unit name.
                    string text = $"{Product.StockQuantity} {Product.BaseUnitName}";
                    b.OpenElement(93, "b");
                    b.AddAttribute(94, "style", "color:blue;");
                    b.AddContent(96, text);
                    b.CloseElement();
                }));
                builder.CloseComponent();

                builder.OpenComponent<PropertyValueComp>(98);
                builder.AddComponentParameter(99, "PropertyLabel", (RenderFragment)(b => b.AddContent(100, CompanyStockTitle)));
                builder.AddComponentParameter(101, "ChildContent", (RenderFragment)(b =>
                {
                    // Company stock comes from the record's StockQty, shown as 0 when it is null.
                    string text = $"{ProductStockInCompany?.StockQty ?? 0} {Product.BaseUnitName}";
                    b.OpenElement(102, "b");
                    b.AddAttribute(103, "style", "color:blue;");
                    b.AddContent(105, text);
                    b.CloseElement();
                }));
                builder.CloseComponent();

                // The initial and average cost figures are shown only when Perms contains the
                // "VCOST" key.
                if (Perms.ContainsKey("VCOST"))
                {
                    // Both figures are rounded to the company's decimal places; a missing value
                    // shows as 0.
                    double Cost = Math.Round(ProductStockInCompany.AvgCost ?? 0, decimalplaces);
                    double initialCost = Math.Round(ProductStockInCompany.InitialCost ?? 0, decimalplaces);

                    builder.OpenComponent<PropertyValueComp>(106);
                    builder.AddComponentParameter(107, "PropertyLabel", (RenderFragment)(b => b.AddContent(108, TranslateTxt("Initial Cost"))));
                    builder.AddComponentParameter(109, "ChildContent", (RenderFragment)(b =>
                    {
                        // Each cost is followed by the active company's currency name.
                        string text = $"{initialCost} {SharedAuthService.ActiveCompany.CurrencyName}";
                        b.OpenElement(110, "b");
                        b.AddAttribute(111, "style", "color:blue;");
                        b.AddContent(113, text);
                        b.CloseElement();
                    }));
                    builder.CloseComponent();

                    builder.OpenComponent<PropertyValueComp>(115);
                    builder.AddComponentParameter(116, "PropertyLabel", (RenderFragment)(b => b.AddContent(117, TranslateTxt("Avg. Cost"))));
                    builder.AddComponentParameter(118, "ChildContent", (RenderFragment)(b =>
                    {
                        string text = $"{Cost} {SharedAuthService.ActiveCompany.CurrencyName}";
                        b.OpenElement(119, "b");
                        b.AddAttribute(120, "style", "color:blue;");
                        b.AddContent(122, text);
                        b.CloseElement();
                    }));
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // This right-hand column sits beside the details and shares the same Disabled binding
            // as ProductUnits.
            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "col-md-3  d-flex align-items-center");
            builder.OpenComponent<ProductImages>(127);
            builder.AddComponentParameter(128, "ProductDetails", Product);
            builder.AddComponentParameter(129, "Disabled", Disabled);
            builder.AddComponentParameter(130, "DisabledChanged", EventCallback.Factory.Create<bool>(this, value => Disabled = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SfTab>(132);
            // The tab strip follows the language helper's right-to-left setting.
            builder.AddComponentParameter(133, "EnableRtl", _languageHelper.IsRTL);
            builder.AddComponentParameter(134, "ChildContent", (RenderFragment)(tab =>
            {
                tab.OpenComponent<TabItems>(135);
                tab.AddComponentParameter(136, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<TabItem>(137);
                    items.AddComponentParameter(138, "HeaderTemplate", (RenderFragment)(h => h.AddContent(139, TranslateTxt("Product Units"))));
                    items.AddComponentParameter(140, "ContentTemplate", (RenderFragment)(content =>
                    {
                        content.OpenComponent<SfCard>(141);
                        content.AddComponentParameter(142, "CssClass", "Details-TabContent-Card");
                        content.AddComponentParameter(143, "ChildContent", (RenderFragment)(card =>
                        {
                            card.OpenComponent<CardContent>(144);
                            card.AddComponentParameter(145, "ChildContent", (RenderFragment)(b =>
                            {
                                b.OpenComponent<ProductUnits>(146);
                                b.AddComponentParameter(147, "ScreenId", ScreenId);
                                b.AddComponentParameter(148, "ProductId", Product.Id);
                                b.AddComponentParameter(149, "UnitsListDto", Product.ProductUnits);
                                b.AddComponentParameter(150, "ProductName", Product.ProductName);
                                b.AddComponentParameter(151, "ProductName2", Product.ProductName2);
                                b.AddComponentParameter(152, "UnitCategory", UnitCategory);
                                b.AddComponentParameter(153, "Perms", Perms);
                                // This is the same rounded company average cost shown in the
                                // read-only view, boxed as a nullable double. A missing record
                                // gives 0.
                                b.AddComponentParameter(154, "ProductCost", (double?)Math.Round(ProductStockInCompany?.AvgCost ?? 0, decimalplaces));
                                b.AddComponentParameter(155, "SalesTax", SalesTax);
                                b.AddComponentParameter(156, "Expires", Expires);
                                b.AddComponentParameter(157, "ShowBarcode", ShowBarcode);
                                b.AddComponentParameter(158, "TaxPolicy", TaxPolicy);
                                b.AddComponentParameter(159, "AllowEditingPrice", AllowEditingPrice);
                                b.AddComponentParameter(160, "LocationPriceGroup", LocationPriceGroup);
                                b.AddComponentParameter(161, "Disabled", Disabled);
                                // ProductUnits can change Disabled, which changes both this
                                // component's inputs and ProductImages.
                                b.AddComponentParameter(162, "DisabledChanged", EventCallback.Factory.Create<bool>(this, value => Disabled = value));
                                b.CloseComponent();
                            }));
                            card.CloseComponent();
                        }));
                        content.CloseComponent();
                    }));
                    items.CloseComponent();

                    items.OpenComponent<TabItem>(164);
                    items.AddComponentParameter(165, "HeaderTemplate", (RenderFragment)(h => h.AddContent(166, TranslateTxt("Suppliers"))));
                    items.AddComponentParameter(167, "ContentTemplate", (RenderFragment)(content =>
                    {
                        content.OpenComponent<SfCard>(168);
                        content.AddComponentParameter(169, "CssClass", "Details-TabContent-Card");
                        content.AddComponentParameter(170, "ChildContent", (RenderFragment)(card =>
                        {
                            card.OpenComponent<CardContent>(171);
                            card.AddComponentParameter(172, "ChildContent", (RenderFragment)(b =>
                            {
                                b.OpenComponent<ProductSupplierReferencesComponent>(173);
                                // The suppliers tab receives the product's supplier references
                                // list along with EditState and Disabled, so its editing follows
                                // this component's state.
                                b.AddComponentParameter(174, "SuppliersList", Product.ProductSupplierReferences);
                                b.AddComponentParameter(175, "ScreenId", ScreenId);
                                b.AddComponentParameter(176, "Perms", Perms);
                                b.AddComponentParameter(177, "EditState", EditState);
                                b.AddComponentParameter(178, "Disabled", Disabled);
                                b.AddComponentParameter(179, "Sku", Product.Sku);
                                b.AddComponentParameter(180, "ProductId", Product.Id);
                                b.CloseComponent();
                            }));
                            card.CloseComponent();
                        }));
                        content.CloseComponent();
                    }));
                    items.CloseComponent();

                    items.OpenComponent<TabItem>(182);
                    items.AddComponentParameter(183, "HeaderTemplate", (RenderFragment)(h => h.AddContent(184, TranslateTxt("Stock"))));
                    items.AddComponentParameter(185, "ContentTemplate", (RenderFragment)(content =>
                    {
                        content.OpenComponent<SfCard>(186);
                        content.AddComponentParameter(187, "CssClass", "Details-TabContent-Card");
                        content.AddComponentParameter(188, "ChildContent", (RenderFragment)(card =>
                        {
                            card.OpenComponent<CardContent>(189);
                            card.AddComponentParameter(190, "ChildContent", (RenderFragment)(b =>
                            {
                                b.OpenComponent<StockDetails>(191);
                                b.AddComponentParameter(192, "Perms", Perms);
                                b.AddComponentParameter(193, "ScreenId", ScreenId);
                                b.AddComponentParameter(194, "ProductId", Product.Id);
                                // The stock tab receives only the product id, permissions and
                                // screen id, with isMaster set to false.
                                b.AddComponentParameter(195, "isMaster", false);
                                b.CloseComponent();
                            }));
                            card.CloseComponent();
                        }));
                        content.CloseComponent();
                    }));
                    items.CloseComponent();

                    items.OpenComponent<TabItem>(197);
                    items.AddComponentParameter(198, "HeaderTemplate", (RenderFragment)(h => h.AddContent(199, TranslateTxt("Product History"))));
                    items.AddComponentParameter(200, "ContentTemplate", (RenderFragment)(content =>
                    {
                        content.OpenComponent<SfCard>(201);
                        content.AddComponentParameter(202, "CssClass", "Details-TabContent-Card");
                        content.AddComponentParameter(203, "ChildContent", (RenderFragment)(card =>
                        {
                            card.OpenComponent<CardContent>(204);
                            card.AddComponentParameter(205, "ChildContent", (RenderFragment)(b =>
                            {
                                b.OpenComponent<ProductHistoryCompV2>(206);
                                b.AddComponentParameter(207, "ShowAsTab", true);
                                b.AddComponentParameter(208, "IsMaster", false);
                                b.AddComponentParameter(209, "HideProductInfo", false);
                                // The history tab is shown embedded as a tab for this one product,
                                // with product info visible.
                                b.AddComponentParameter(210, "ProductId", (int?)Product.Id);
                                b.CloseComponent();
                            }));
                            card.CloseComponent();
                        }));
                        content.CloseComponent();
                    }));
                    items.CloseComponent();
                }));
                tab.CloseComponent();

                tab.OpenComponent<TabEvents>(212);
                // Select is hooked up here to cancel swipe-driven tab changes.
                tab.AddComponentParameter(213, "Selecting", EventCallback.Factory.Create<SelectingEventArgs>(this, Select));
                tab.CloseComponent();

                tab.OpenComponent<TabAnimationSettings>(215);
                tab.AddComponentParameter(216, "ChildContent", (RenderFragment)(animation =>
                {
                    animation.OpenComponent<TabAnimationNext>(217);
                    // Effect None in both directions switches tabs instantly, without animation.
                    animation.AddComponentParameter(218, "Effect", AnimationEffect.None);
                    animation.CloseComponent();
                    animation.OpenComponent<TabAnimationPrevious>(220);
                    animation.AddComponentParameter(221, "Effect", AnimationEffect.None);
                    animation.CloseComponent();
                }));
                tab.CloseComponent();
            }));
            builder.CloseComponent();

            // The footer shows a bold translated label and colon, a space, then the value, for
            // creator, creation date, modifier and last-modified date.
            builder.OpenElement(223, "div");
            builder.AddAttribute(224, "class", "d-flex justify-content-start gap-5 flex-wrap Padding-Top-3px");

            builder.OpenElement(226, "div");
            builder.OpenElement(228, "b");
            builder.AddContent(230, TranslateTxt("Created By"));
            builder.AddContent(231, ":");
            builder.CloseElement();
            builder.AddContent(232, " ");
            builder.AddContent(233, Product.CreatedByName);
            builder.CloseElement();

            builder.OpenElement(235, "div");
            builder.OpenElement(237, "b");
            builder.AddContent(239, TranslateTxt("Date Created"));
            builder.AddContent(240, ":");
            builder.CloseElement();
            builder.AddContent(241, " ");
            // Dates are formatted as two-digit day, two-digit month and four-digit year, separated
            // by hyphens.
            builder.AddContent(242, $"{Product.DateCreated:dd-MM-yyyy}");
            builder.CloseElement();

            builder.OpenElement(244, "div");
            builder.OpenElement(246, "b");
            builder.AddContent(248, TranslateTxt("Modified By"));
            builder.AddContent(249, ":");
            builder.CloseElement();
            builder.AddContent(250, " ");
            builder.AddContent(251, Product.UpdatedByName);
            builder.CloseElement();

            builder.OpenElement(253, "div");
            builder.OpenElement(255, "b");
            builder.AddContent(257, TranslateTxt("Last Modified Date"));
            builder.AddContent(258, ":");
            builder.CloseElement();
            builder.AddContent(259, " ");
            builder.AddContent(260, $"{Product.DateLastModified:dd-MM-yyyy}");
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
