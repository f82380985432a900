/*
 * Renders the back-office dashboard as a hand-built render tree: a page header, filter buttons, a
 * help line, point-of-sale shift cards, a shortcuts card, a top-sales pie chart and a low-stock
 * grid. OnInitializedAsync loads translations, the user's screen permissions, the card figures,
 * the category sales and a list of menus, then sets Render and hides the spinner. BuildRenderTree
 * and the Build/Add helpers read that shared state on every render. SelectedFilter and the
 * permission keys together decide which sections appear, and ChangeFilter is the only path that
 * changes the filter after load.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Charts;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Syncfusion.Blazor.Navigations;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Cards;
using Card = GaldaTra.Common.UIComponents.Cards.Card;
using GaldaTra.Common.ViewModels.Dashboard;

namespace GaldaTra.Common.Pages
{
    /// <summary>
    /// The page is reachable only by authorized users at /BO/Dashboard and is wrapped in
    /// MainLayout. Everything it shows is produced in BuildRenderTree, not in markup.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/Dashboard")]
    public class Dashboard : ComponentBase
    {
        /// <summary>
        /// Filter codes come from the buttons in BuildDashboardBody: 2 is All, 3 is Point-of-Sale,
        /// 4 is Inventory. The default of 2 shows every section the user's permissions allow.
        /// </summary>
        public int SelectedFilter { get; set; } = 2;
        /// <summary>
        /// Starts true so the spinner dialog covers the first render while data loads.
        /// OnInitializedAsync sets it false, and the dialog can also clear it through
        /// ShowSpinnerChanged.
        /// </summary>
        public bool showSpinnerBox { get; set; } = true;
        /// <summary>
        /// Stays false until every load in OnInitializedAsync has finished. Until then
        /// BuildDashboardBody stops after the filter bar and the help line, so no data section
        /// reads half-loaded state.
        /// </summary>
        public bool Render { get; set; }
        /// <summary>
        /// Passed to every dictionary lookup that scopes a translation to this screen. The value is
        /// used as it stands.
        /// </summary>
        public int ScreenCodeId { get; set; } = 3398;
        public string ScreenCode { get; set; } = "DHLT";
        /// <summary>
        /// Replaced by the API result in OnInitializedAsync. It feeds every shift card, the
        /// shift-active checks, the currency and the null check that gates the chart card.
        /// </summary>
        public SMBCardsView DataCard { get; set; } = new SMBCardsView();
        public List<CategoryCountView> TopSaleCategory { get; set; } = new List<CategoryCountView>();
        /// <summary>
        /// Radius, StartAngle, ConnectorLength and Size are read only by BuildTopSalesChart, for
        /// the pie and its outside data labels.
        /// </summary>
        public string Radius { get; set; } = "50%";
        public double StartAngle { get; set; } = 30;
        public string ConnectorLength { get; set; } = "12px";
        public string Size { get; set; } = "12px";
        /// <summary>
        /// Menus from GetUserMenusRandom. Entries 0 to 2 and 3 to 5 fill the shortcut rows that a
        /// missing permission leaves empty.
        /// </summary>
        public List<ViewModels.DictionaryViewModels.UserMenuViewModel> RandomMenus { get; set; } = new List<ViewModels.DictionaryViewModels.UserMenuViewModel>();
        public Theme Theme { get; set; }
        /// <summary>
        /// Only the keys are checked, with ContainsKey, and the values are never read. An empty
        /// dictionary hides the PoS and Inventory filters, the shift cards, the chart and the grid.
        /// </summary>
        public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();
        [Inject] public Services.DictionaryService dictionaryService { get; set; }
        [Inject] public Helper.HttpClientHelper httpClientHelper { get; set; }
        [Inject] public Services.AuthproviderServices.AuthService authService { get; set; }
        [Inject] public Services.AuthproviderServices.SharedAuthService sharedAuthService { get; set; }
        /// <summary>
        /// Blazor renders once at the first await, with Render false and the spinner showing. It
        /// renders again automatically when this method completes. The catch rethrows the original
        /// exception unchanged.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Runs first so the screen's translations are in place before any later render
                // calls GetDictionaryValue.
                await dictionaryService.PrepareScreenDictionaryAsync(ScreenCodeId);
                // Loads the permission keys that BuildDashboardBody turns into showPosCard and
                // showProductsCard.
                Perms = await authService.GetUserScreenPerms(ScreenCode);

                // Both dashboard calls pass true as the second argument of the shared HTTP helper.
                // Their results replace the default DataCard and the empty category list.
                DataCard = await httpClientHelper.Get<SMBCardsView>("api/SMBDashboard/DataCards", true);
                TopSaleCategory = await httpClientHelper.Get<List<CategoryCountView>>("api/SMBDashboard/TopCategorySales", true);
                RandomMenus = await sharedAuthService.GetUserMenusRandom();
                // Set only after all four loads succeed, so the data sections never render with a
                // partial set of results.
                Render = true;

                // Clearing the spinner last keeps it visible through every await above.
                showSpinnerBox = false;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Called from each filter button's OnClick. It stores the filter code and asks for a
        /// re-render, so the button colours and the visible sections follow the new value.
        /// </summary>
        public void ChangeFilter(int Filter)
        {
            SelectedFilter = Filter;
            // The re-render recolours the buttons through the SelectedFilter comparison in
            // AddFilterButton and re-evaluates every section condition in BuildDashboardBody.
            StateHasChanged();
        }

        /// <summary>
        /// Emits two sibling components: the PageTemplate with header text and the dashboard body,
        /// then the spinner dialog. The spinner is placed after the page, not inside it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTemplate>(0);
            builder.AddComponentParameter(1, "BodyPadding", "1rem");
            // TopLeft and BottomLeft are passed as lambda RenderFragments, so their translated
            // text is looked up each time PageTemplate renders them.
            builder.AddComponentParameter(2, "TopLeft", (RenderFragment)(top =>
            {
                top.OpenElement(0, "h2");
                top.AddAttribute(1, "class", "fw-bold");
                top.AddContent(2, dictionaryService.GetDictionaryValue("Dashboard"));
                top.CloseElement();
            }));
            builder.AddComponentParameter(3, "BottomLeft", (RenderFragment)(bottom =>
            {
                bottom.OpenElement(0, "h3");
                bottom.AddAttribute(1, "style", "font-weight: normal;");
                bottom.AddContent(2, dictionaryService.GetDictionaryValue("Navigate Your Data Universe: Dashboard - Your Gateway to Insights.", ScreenCodeId));
                bottom.CloseElement();
            }));
            // Passing the method group as ChildContent makes PageTemplate call BuildDashboardBody
            // whenever it renders its body.
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildDashboardBody);
            builder.CloseComponent();

            // The spinner's value and its change callback together form a two-way binding to
            // showSpinnerBox.
            builder.OpenComponent<SpinnerDialogBox>(5);
            builder.AddComponentParameter(6, "ShowSpinner", showSpinnerBox);
            // When the dialog reports a new value, it is written back into showSpinnerBox. The
            // callback is bound to this component, which then re-renders.
            builder.AddComponentParameter(7, "ShowSpinnerChanged", EventCallback.Factory.Create<bool>(this, value => showSpinnerBox = value));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the body in a fixed order: filter bar, help line, break line, then the data
        /// sections once Render is true. Each data section checks both SelectedFilter and the
        /// matching permission flag, so a filter the user cannot select still shows nothing they
        /// lack rights for.
        /// </summary>
        private void BuildDashboardBody(RenderTreeBuilder builder)
        {
            // Both flags are computed once per render and passed down to BuildShortcuts, so every
            // section agrees on the same permissions.
            bool showPosCard = Perms.ContainsKey("View PoS Cards");
            bool showProductsCard = Perms.ContainsKey("View Products Cards");

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "display: flex; flex-direction:column; gap: 0.5rem; justify-content: center; align-items: center;");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "style", "display: flex; gap: 2rem; justify-content: center;  flex-wrap: wrap;");
            // The All button is always shown. The Point-of-Sale and Inventory buttons appear only
            // with their permission keys, so a user without either sees a single button.
            AddFilterButton(builder, 2, "fa-solid fa-save", "All");
            if (showPosCard)
            {
                AddFilterButton(builder, 3, "fa-solid fa-display", "Point-of-Sale");
            }
            if (showProductsCard)
            {
                AddFilterButton(builder, 4, "fa-solid fa-tags", "Inventory");
            }
            builder.CloseElement();

            builder.OpenElement(4, "h5");
            builder.AddAttribute(5, "style", "cursor: default;");
            builder.AddContent(6, dictionaryService.GetDictionaryValue("Need Help Learning"));
            // Chooses the question mark by language: a plain one for English and an Arabic
            // question mark otherwise.
            builder.AddContent(7, dictionaryService.IsEnglish ? "?" : "؟");
            builder.AddContent(8, " ");
            builder.AddContent(9, dictionaryService.GetDictionaryValue("Read Our Documentation at"));
            builder.AddContent(10, " ");
            builder.OpenElement(11, "a");
            builder.AddAttribute(12, "target", "_blank");
            // The documentation link target depends on IsEnglish. It opens in a new tab because of
            // target _blank.
            builder.AddAttribute(13, "href", dictionaryService.IsEnglish ? "https://docs.example/documentation/" : "https://docs.example/ar/%d8%af%d9%84%d9%8a%d9%84-%d8%a7%d9%84%d9%85%d8%b3%d8%aa%d8%ae%d8%af%d9%85/");
            builder.AddContent(14, dictionaryService.GetDictionaryValue("GalneZa Documentation"));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            // The filter bar, help line and break line render before the Render check, so they are
            // visible while data is still loading.
            builder.OpenComponent<BreakLine>(15);
            builder.CloseComponent();

            // Until OnInitializedAsync sets Render, rendering ends here. This covers the first
            // render triggered at the first await.
            if (!Render)
            {
                return;
            }

            // The two shift rows appear for All (2) or Point-of-Sale (3), and only with the PoS
            // permission. For example, with filter 4 both rows are skipped.
            if ((SelectedFilter == 2 || SelectedFilter == 3) && showPosCard)
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "style", "overflow: hidden;");
                builder.OpenComponent<DashboardCardBase>(18);
                // CardByRow is 3, and each of the two fragments emits exactly three cards: the
                // clock, the active users and the sales card, then returns, cancelled and tax.
                builder.AddComponentParameter(19, "CardByRow", 3);
                builder.AddComponentParameter(20, "Cards", (RenderFragment)BuildShiftOverviewCards);
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "style", "overflow: hidden;");
                builder.OpenComponent<DashboardCardBase>(23);
                builder.AddComponentParameter(24, "CardByRow", 3);
                builder.AddComponentParameter(25, "Cards", (RenderFragment)BuildShiftAmountCards);
                builder.CloseComponent();
                builder.CloseElement();
            }

            // A Bootstrap row with two columns on large screens and one column at every smaller
            // breakpoint. The shortcuts card and the chart card share it.
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "row row-cols-lg-2 row-cols-md-1 row-cols-sm-1 row-cols-xs-1 row-cols-1");

            builder.OpenComponent<Card>(28);
            builder.AddComponentParameter(29, "Theme", Card.Themes.Theme1);
            builder.AddComponentParameter(30, "Height", "unset");
            builder.AddComponentParameter(31, "Title", dictionaryService.GetDictionaryValue("Shortcuts", ScreenCodeId));
            builder.AddComponentParameter(32, "TitleSize", "2rem");
            // The lambda captures the permission flags computed above, so the shortcuts match the
            // rest of this render.
            builder.AddComponentParameter(33, "ChildContent", (RenderFragment)(shortcuts => BuildShortcuts(shortcuts, showPosCard, showProductsCard)));
            builder.CloseComponent();

            // The chart card needs filter 2 or 4, a non-null DataCard and the products permission.
            // The shortcuts card above it has no condition and always renders once Render is true.
            if ((SelectedFilter == 2 || SelectedFilter == 4) && DataCard != null && showProductsCard)
            {
                builder.OpenComponent<Card>(34);
                builder.AddComponentParameter(35, "Theme", Card.Themes.Theme1);
                builder.AddComponentParameter(36, "Height", "unset");
                builder.AddComponentParameter(37, "Title", dictionaryService.GetDictionaryValue("Top Sales by category", ScreenCodeId));
                builder.AddComponentParameter(38, "TitleSize", "2rem");
                builder.AddComponentParameter(39, "HiddenAmount", true);
                builder.AddComponentParameter(40, "ChildContent", (RenderFragment)BuildTopSalesChart);
                builder.CloseComponent();
            }

            builder.CloseElement();

            // The low-stock grid uses the same filter and permission test as the chart but gets a
            // row of its own, so it sits below the shortcuts and chart pair.
            if ((SelectedFilter == 2 || SelectedFilter == 4) && showProductsCard)
            {
                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "row row-cols-lg-2 row-cols-md-1 row-cols-sm-1 row-cols-xs-1 row-cols-1");
                builder.OpenComponent<Card>(43);
                builder.AddComponentParameter(44, "Theme", Card.Themes.Theme1);
                builder.AddComponentParameter(45, "Height", "unset");
                builder.AddComponentParameter(46, "Title", dictionaryService.GetDictionaryValue("Critical Inventory Level", ScreenCodeId));
                builder.AddComponentParameter(47, "TitleSize", "2rem");
                builder.AddComponentParameter(48, "HiddenAmount", true);
                builder.AddComponentParameter(49, "ChildContent", (RenderFragment)BuildInventoryGrid);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Renders one filter button. The filter value is captured in its click handler, and the
        /// button is Primary when it matches SelectedFilter and Secondary otherwise. For example,
        /// with SelectedFilter 3 only the Point-of-Sale button is Primary.
        /// </summary>
        private void AddFilterButton(RenderTreeBuilder builder, int filter, string iconClass, string text)
        {
            builder.OpenComponent<MdButton>(0);
            builder.AddComponentParameter(1, "IconClass", iconClass);
            // The lambda closes over the filter parameter, so each button passes its own code to
            // ChangeFilter.
            builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create(this, () => ChangeFilter(filter)));
            builder.AddComponentParameter(3, "Width", "18rem");
            builder.AddComponentParameter(4, "Color", SelectedFilter == filter ? MdButton.Colors.Primary : MdButton.Colors.Secondary);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(0, dictionaryService.GetDictionaryValue(text, ScreenCodeId));
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits the first shift row: a clock card, the active-cashier card and the current shift's
        /// sales card. All three read DataCard, which must already be loaded.
        /// </summary>
        private void BuildShiftOverviewCards(RenderTreeBuilder builder)
        {
            // With an active shift, 2 active of 5 total users gives "2 / 5 " followed by the
            // translated "Cashier(s)". Without an active shift the card shows "N/A".
            string activeShiftUsers = DataCard.isShiftActive
                ? $"{DataCard.ActiveShiftUsers} / {DataCard.TotalShiftUsers} {dictionaryService.GetDictionaryValue("Cashier(s)", ScreenCodeId)}"
                : "N/A";

            builder.OpenComponent<Card>(0);
            builder.AddComponentParameter(1, "HeadingFirst", true);
            builder.AddComponentParameter(2, "Title", dictionaryService.GetDictionaryValue("Date & Time", ScreenCodeId));
            builder.AddComponentParameter(3, "Theme", Card.Themes.Theme1);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(clock =>
            {
                clock.OpenComponent<PointofSales.Components.DashboardClock>(0);
                clock.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Card>(5);
            builder.AddComponentParameter(6, "IsShiftCard", true);
            builder.AddComponentParameter(7, "HeadingFirst", true);
            builder.AddComponentParameter(8, "Amount", activeShiftUsers);
            builder.AddComponentParameter(9, "Title", dictionaryService.GetDictionaryValue("Current Active Shift Users", ScreenCodeId));
            builder.AddComponentParameter(10, "TextColor", "#1abc9c");
            builder.AddComponentParameter(11, "Icon", "fa-solid fa-users");
            builder.AddComponentParameter(12, "IsShiftActive", DataCard.isShiftActive);
            builder.AddComponentParameter(13, "ShiftSequence", DataCard.ShiftSequenceString);
            builder.AddComponentParameter(14, "Theme", Card.Themes.Theme1);
            builder.CloseComponent();

            // The null isGood leaves the IsGood parameter unset for sales, so the Card's own
            // default applies.
            AddShiftAmountCard(builder, DataCard.Sales.Amount, DataCard.Sales.AmountBefore, "Current Shift Total Sales", "#1abc9c", "fa-solid fa-cart-shopping", null);
        }

        /// <summary>
        /// Emits the second shift row. Returns and cancelled amounts pass isGood false, and tax
        /// passes null, like sales.
        /// </summary>
        private void BuildShiftAmountCards(RenderTreeBuilder builder)
        {
            AddShiftAmountCard(builder, DataCard.Returns.Amount, DataCard.Returns.AmountBefore, "Current Shift Returns Amount", "#2d91ea", "fa-solid fa-receipt", false);
            AddShiftAmountCard(builder, DataCard.Cancelled.Amount, DataCard.Cancelled.AmountBefore, "Shift Cancelled Amount", "#2d91ea", "fa-solid fa-credit-card", false);
            AddShiftAmountCard(builder, DataCard.TaxCollected.Amount, DataCard.TaxCollected.AmountBefore, "Current Shift Tax Collected", "#1abc9c", "fa-solid fa-money-bill-trend-up", null);
        }

        /// <summary>
        /// Shared builder for amount cards. The current and previous amounts, the shift state, the
        /// shift sequence and the currency all come from the arguments and DataCard.
        /// </summary>
        private void AddShiftAmountCard(RenderTreeBuilder builder, double amount, double amountBefore, string title, string textColor, string icon, bool? isGood)
        {
            builder.OpenComponent<Card>(0);
            builder.AddComponentParameter(1, "IsShiftCard", true);
            builder.AddComponentParameter(2, "HiddenAmount", true);
            builder.AddComponentParameter(3, "AmountDouble", amount);
            builder.AddComponentParameter(4, "Title", dictionaryService.GetDictionaryValue(title, ScreenCodeId));
            builder.AddComponentParameter(5, "TextColor", textColor);
            builder.AddComponentParameter(6, "Icon", icon);
            // IsGood is added only when a value is given. A null argument leaves the parameter out
            // entirely rather than sending false.
            if (isGood.HasValue)
            {
                builder.AddComponentParameter(7, "IsGood", isGood.Value);
            }
            builder.AddComponentParameter(8, "IsShiftActive", DataCard.isShiftActive);
            builder.AddComponentParameter(9, "ShiftSequence", DataCard.ShiftSequenceString);
            // The previous amount is passed boxed as a nullable double.
            builder.AddComponentParameter(10, "BeforeAmount", (double?)amountBefore);
            builder.AddComponentParameter(11, "Currency", DataCard.CurrencyName);
            builder.AddComponentParameter(12, "Theme", Card.Themes.Theme1);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds two shortcut rows. Each row holds three fixed links when its permission is held,
        /// and otherwise falls back to entries from RandomMenus: indices 0 to 2 for the first row
        /// and 3 to 5 for the second.
        /// </summary>
        private void BuildShortcuts(RenderTreeBuilder builder, bool showPosCard, bool showProductsCard)
        {
            if (showPosCard)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "row text-center mb-5 mt-5");
                AddCardButton(builder, dictionaryService.GetDictionaryValue("POS Shift", ScreenCodeId), "fa-solid fa-user-clock", "BO/Shifts");
                AddCardButton(builder, dictionaryService.GetDictionaryValue("Sales Summary", ScreenCodeId), "fa-solid fa-file-invoice-dollar", "/BO/SalesSummaryReport");
                AddCardButton(builder, dictionaryService.GetDictionaryValue("Credit Sales", ScreenCodeId), "fa-solid fa-scale-unbalanced", "BO/Sales");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "row text-center mb-5 mt-5");
                // Without the PoS permission, the first row shows up to three random menus,
                // starting at index 0.
                AddRandomMenuButtons(builder, 0, 3);
                builder.CloseElement();
            }

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row text-center mb-5");
            // The second row's outer div is always emitted. Only its content changes with the
            // products permission.
            if (showProductsCard)
            {
                AddCardButton(builder, dictionaryService.GetDictionaryValue("Customers", ScreenCodeId), "fa-solid fa-users", "/BO/POS/Customers");
                AddCardButton(builder, dictionaryService.GetDictionaryValue("Products", ScreenCodeId), "fa-solid fa-tags", "BO/Products");
                AddCardButton(builder, dictionaryService.GetDictionaryValue("Purchases", ScreenCodeId), "fa-solid fa-shapes", "BO/Purchases");
            }
            else
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "row text-center mb-5 mt-5");
                // This fallback is wrapped in its own row div, inside the outer row, and starts at
                // index 3 so it does not repeat the menus shown in the first row.
                AddRandomMenuButtons(builder, 3, 6);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one CardButton for each menu in the half-open range from..to. The range is
        /// clipped to the list length.
        /// </summary>
        private void AddRandomMenuButtons(RenderTreeBuilder builder, int from, int to)
        {
            // Both bounds are checked, so a short list is handled. With 4 menus, the range 3 to 6
            // yields only index 3, and with 2 menus it yields nothing.
            for (int i = from; i < to && i < RandomMenus.Count; i++)
            {
                AddCardButton(builder, RandomMenus[i].MenuName, RandomMenus[i].IconCss, RandomMenus[i].MenuPath);
            }
        }

        /// <summary>
        /// Emits a single CardButton with a fixed font size of 3. The URL is passed as given, with
        /// or without a leading slash.
        /// </summary>
        private void AddCardButton(RenderTreeBuilder builder, string title, string icon, string url)
        {
            builder.OpenComponent<CardButton>(0);
            builder.AddComponentParameter(1, "Title", title);
            builder.AddComponentParameter(2, "FontSize", 3d);
            builder.AddComponentParameter(3, "Icon", icon);
            builder.AddComponentParameter(4, "URL", url);
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws the category sales pie when a shift is active. Otherwise it shows a translated "No
        /// active shift found!" heading and returns before any chart component is opened.
        /// </summary>
        private void BuildTopSalesChart(RenderTreeBuilder builder)
        {
            // The shift check comes from DataCard. TopSaleCategory is not consulted here, so an
            // empty list with an active shift still renders an empty chart.
            if (!DataCard.isShiftActive)
            {
                builder.OpenElement(0, "h1");
                builder.AddAttribute(1, "class", "title-style");
                builder.AddContent(2, dictionaryService.GetDictionaryValue("No active shift found!", ScreenCodeId));
                builder.CloseElement();
                return;
            }

            // The nesting follows the Syncfusion accumulation chart structure: tooltip, legend and
            // a series collection. The single series holds data label settings, which in turn hold
            // the connector and font.
            builder.OpenComponent<SfAccumulationChart>(3);
            builder.AddComponentParameter(4, "EnableBorderOnMouseMove", false);
            builder.AddComponentParameter(5, "Theme", Theme);
            builder.AddComponentParameter(6, "Height", "230px");
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(chart =>
            {
                chart.OpenComponent<AccumulationChartTooltipSettings>(0);
                chart.AddComponentParameter(1, "Header", "");
                // The ${point.x} and ${point.y} placeholders are filled by the chart with each
                // slice's category name and count.
                chart.AddComponentParameter(2, "Format", "<b>${point.x}</b><br>Count: <b>${point.y} Quantity(ies)</b>");
                chart.AddComponentParameter(3, "Enable", true);
                chart.CloseComponent();

                chart.OpenComponent<AccumulationChartLegendSettings>(4);
                chart.AddComponentParameter(5, "Visible", false);
                chart.CloseComponent();

                chart.OpenComponent<AccumulationChartSeriesCollection>(6);
                chart.AddComponentParameter(7, "ChildContent", (RenderFragment)(seriesCollection =>
                {
                    seriesCollection.OpenComponent<AccumulationChartSeries>(0);
                    // The list is passed as IEnumerable<object>. XName and YName map each item's
                    // CategoryName and Count properties to the slice label and the slice size.
                    seriesCollection.AddComponentParameter(1, "DataSource", (IEnumerable<object>)TopSaleCategory);
                    seriesCollection.AddComponentParameter(2, "XName", "CategoryName");
                    seriesCollection.AddComponentParameter(3, "YName", "Count");
                    seriesCollection.AddComponentParameter(4, "Radius", Radius);
                    seriesCollection.AddComponentParameter(5, "StartAngle", StartAngle);
                    seriesCollection.AddComponentParameter(6, "InnerRadius", "20%");
                    seriesCollection.AddComponentParameter(7, "Name", "Project");
                    seriesCollection.AddComponentParameter(8, "Explode", true);
                    seriesCollection.AddComponentParameter(9, "ExplodeOffset", "10%");
                    // Explode with ExplodeIndex 0 pulls the first data item's slice out by the 10%
                    // offset.
                    seriesCollection.AddComponentParameter(10, "ExplodeIndex", 0d);
                    seriesCollection.AddComponentParameter(11, "ChildContent", (RenderFragment)(series =>
                    {
                        series.OpenComponent<AccumulationDataLabelSettings>(0);
                        series.AddComponentParameter(1, "Visible", true);
                        series.AddComponentParameter(2, "Name", "DataLabelMappingName");
                        series.AddComponentParameter(3, "Position", AccumulationLabelPosition.Outside);
                        series.AddComponentParameter(4, "ChildContent", (RenderFragment)(label =>
                        {
                            label.OpenComponent<AccumulationChartConnector>(0);
                            label.AddComponentParameter(1, "Length", ConnectorLength);
                            label.AddComponentParameter(2, "Type", ConnectorType.Line);
                            label.CloseComponent();

                            label.OpenComponent<AccumulationChartDataLabelFont>(3);
                            label.AddComponentParameter(4, "FontWeight", "600");
                            label.AddComponentParameter(5, "Size", Size);
                            label.CloseComponent();
                        }));
                        series.CloseComponent();
                    }));
                    seriesCollection.CloseComponent();
                }));
                chart.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows a paged grid of low-stock products. Rows are not loaded here: the grid asks the
        /// SfDataManager, which uses the custom adaptor pointed at the ProductLowQtyByLocation
        /// endpoint.
        /// </summary>
        private void BuildInventoryGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<ProductOutOfStockView>>(0);
            builder.AddComponentParameter(1, "style", "margin: 0 -1.5rem;margin-bottom: -1.5rem;");
            builder.AddComponentParameter(2, "AllowPaging", true);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<SfDataManager>(0);
                // CustomAdaptor mode hands data requests to the adaptor component nested inside
                // the data manager.
                grid.AddComponentParameter(1, "Adaptor", Adaptors.CustomAdaptor);
                grid.AddComponentParameter(2, "ChildContent", (RenderFragment)(dataManager =>
                {
                    dataManager.OpenComponent<CustomAdapterV2<ProductOutOfStockView>>(0);
                    dataManager.AddComponentParameter(1, "URl", "api/SMBDashboard/ProductLowQtyByLocation");
                    dataManager.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(3);
                grid.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildInventoryColumns);
                grid.CloseComponent();

                // Each page holds 6 rows, and the pager shows up to 5 page numbers at a time.
                grid.OpenComponent<GridPageSettings>(5);
                grid.AddComponentParameter(6, "PageCount", 5);
                grid.AddComponentParameter(7, "PageSize", 6);
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Defines four columns: name, barcode and quantity are bound to fields, while the status
        /// column has no Field and is computed only in its template.
        /// </summary>
        private void BuildInventoryColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", "ProductName");
            builder.AddComponentParameter(2, "HeaderText", dictionaryService.GetDictionaryValue("Product Name", ScreenCodeId));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(3);
            builder.AddComponentParameter(4, "Field", "ProductBarcode");
            builder.AddComponentParameter(5, "HeaderText", dictionaryService.GetDictionaryValue("SKU", ScreenCodeId));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(6);
            builder.AddComponentParameter(7, "Field", "Qty");
            builder.AddComponentParameter(8, "HeaderText", dictionaryService.GetDictionaryValue("Qty", ScreenCodeId));
            // The cell is filled only when the row is a ProductOutOfStockView. Any other context
            // leaves the cell empty.
            builder.AddComponentParameter(9, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is ProductOutOfStockView product)
                {
                    cell.OpenElement(0, "h5");
                    // Quantity uses the "N" format with the active company's decimal places. For
                    // example, 1234.5 with 2 decimals shows as 1,234.50 in a culture that groups
                    // with commas.
                    cell.AddContent(1, product.Qty.ToString($"N{sharedAuthService.ActiveCompany.DecimalPlaces}"));
                    cell.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(10);
            builder.AddComponentParameter(11, "HeaderText", dictionaryService.GetDictionaryValue("Status", ScreenCodeId));
            // Status is derived from Qty rather than read from a field.
            builder.AddComponentParameter(12, "Template", (RenderFragment<object>)(context => cell =>
            {
                ProductOutOfStockView product = context as ProductOutOfStockView;
                // A null row counts as quantity 0. Any quantity of 0 or less shows red "Out of
                // stock", while a positive one, even 0.5, shows green "In stock".
                if ((product?.Qty ?? 0d) <= 0d)
                {
                    cell.OpenElement(0, "p");
                    cell.AddAttribute(1, "style", "color:red; margin:0;");
                    cell.AddContent(2, dictionaryService.GetDictionaryValue("Out of stock", ScreenCodeId));
                    cell.CloseElement();
                    return;
                }

                cell.OpenElement(3, "p");
                cell.AddAttribute(4, "style", "color:green; margin:0;");
                cell.AddContent(5, dictionaryService.GetDictionaryValue("In stock", ScreenCodeId));
                cell.CloseElement();
            }));
            builder.CloseComponent();
        }

    }
}
