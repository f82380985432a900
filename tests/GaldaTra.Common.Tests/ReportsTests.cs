/*
 * Renders the report pages against a signed-in test host with seeded data, drives their inputs and
 * Filter buttons, and checks grid cells, card totals, exported workbooks, navigation and the query
 * strings each page sends to the API. The private helpers come first and all wait on the markup,
 * because the pages render again while their data loads and an element found too early can be
 * stale or missing. Query reads what a page actually asked for, while Element, Change, Filter and
 * Totals keep retrying until the rendered state matches. Each test builds and disposes its own
 * host, so no state is shared between tests.
 */
using AngleSharp.Dom;
using Blazored.Toast.Services;
using Bunit;
using Bunit.Extensions.WaitForHelpers;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.Reports;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Documents;
using GaldaTra.Common.Services.General;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.Reports;
using Microsoft.AspNetCore.Components;
using NPOI.XSSF.UserModel;

namespace GaldaTra.Common.Tests;

public class ReportsTests
{
    /// <summary>
    /// Takes the most recent request whose path matches, not the first, and returns its unescaped
    /// query with the leading "?"; Last throws if no such request was sent.
    /// </summary>
    private static string Query(TestHost host, string path) =>
        Uri.UnescapeDataString(host.Sent.Last(r => r.RequestUri!.AbsolutePath == path).RequestUri!.Query);

    /// <summary>The first element of the selector whose text is the given one, once the markup has it.</summary>
    private static IElement Element<T>(IRenderedComponent<T> page, string selector, string text) where T : IComponent
    {
        // Assigned inside the assertion so that the element from the attempt that passed is the
        // one returned.
        IElement found = null;
        // WaitForAssertion runs the check again after each render until it passes or times out, so
        // a row that arrives late is still found.
        page.WaitForAssertion(() => Assert.NotNull(found = page.FindAll(selector).FirstOrDefault(e => e.TextContent.Trim() == text)));
        return found;
    }

    /// <summary>Changes the element once it is there, found and changed in one step (the page renders again as it loads).</summary>
    private static Task Change<T>(IRenderedComponent<T> page, string selector, string value) where T : IComponent
    {
        // The element is looked up again inside InvokeAsync, so the change goes to the current
        // render's element and not to one replaced by a later render.
        page.WaitForElement(selector);
        return page.InvokeAsync(() => page.Find(selector).Change(value));
    }

    private static IElement Button<T>(IRenderedComponent<T> page, string text) where T : IComponent => Element(page, "button", text);

    /// <summary>
    /// Matches only the grid's data cells, not headers or other table text.
    /// </summary>
    private static IElement Row<T>(IRenderedComponent<T> page, string text) where T : IComponent => Element(page, "td.e-rowcell", text);

    /// <summary>
    /// Clicks Filter until the grid asks for its rows with the given query part: a grid still
    /// reading its first rows lets a click go.
    /// </summary>
    private static void Filter<T>(IRenderedComponent<T> page, TestHost host, string part) where T : IComponent
    {
        // Looks at every request sent so far, including those before the first click, so a part
        // that was already requested means no click at all. The "&" around most parts keeps a
        // value from matching a longer one.
        bool Asked() => host.Sent.Any(r => Uri.UnescapeDataString(r.RequestUri!.Query).Contains(part));
        for (var tries = 0; !Asked(); tries++)
        {
            Button(page, "Filter").Click();
            // Each try waits three seconds. Failures are swallowed while tries is 0 to 9, so the
            // eleventh failed wait throws, after at most eleven clicks.
            try { page.WaitForAssertion(() => Assert.True(Asked()), TimeSpan.FromSeconds(3)); }
            catch (WaitForFailedException) when (tries < 10) { }
        }
    }

    /// <summary>
    /// Compares only the last values.Length card inputs, in order, so earlier cards on the page are
    /// ignored.
    /// </summary>
    private static void Totals<T>(IRenderedComponent<T> page, params string[] values) where T : IComponent =>
        page.WaitForAssertion(() => Assert.Equal(values, page.FindAll(".e-card input").Select(i => i.GetAttribute("value")).TakeLast(values.Length)));

    /// <summary>The text of the grid's cells of the row whose cells hold the given one, joined by "|".</summary>
    private static string Cells<T>(IRenderedComponent<T> page, params string[] texts) where T : IComponent =>
        page.FindAll("tr").Select(r => string.Join("|", r.QuerySelectorAll("td.e-rowcell").Select(c => c.TextContent.Trim()))).FirstOrDefault(t => texts.All(t.Split('|').Contains)) ?? "";

    [Fact]
    public async Task Inventory_report_works_out_the_stock_of_the_period_from_the_posted_documents_its_excel_button_saves_a_workbook_of_it_and_it_filters_by_location()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<InventoryReport>();
        await Change(page, "input.e-start-date", "2025-02-01");
        // The expected DateFrom is the invariant-culture form of the date, "02/01/2025 00:00:00",
        // so the test checks the page's own formatting of the picked date.
        Filter(page, host, $"&DateFrom={new DateTime(2025, 2, 1).ToString(System.Globalization.CultureInfo.InvariantCulture)}&");

        // Cost, total cost, supplier, location, then opening, in, out and closing. Rice at the Main Store: 22 at the
        // opening balance, 2 delivered in January, 4 in May, and no goods received note posted (INV3-2 is a draft).
        page.WaitForAssertion(() => Assert.EndsWith("|Piece|38.00 SAR|608.00 SAR||Main Store||20|0|4|16", Cells(page, "Basmati Rice 5kg", "Main Store")));
        // Water: 178 at the opening balance, 48 received, 24 delivered and 10 sold at the till (its POS inventory invoice), all in January;
        // at its average cost, of the opening balances' 226 at 1.20 and the 48 received at 1.30.
        Assert.EndsWith("|Piece|1.22 SAR|233.76 SAR|Aqua Springs Co.|Main Store||192|0|0|192", Cells(page, "Mineral Water 500ml", "Main Store"));

        // The Excel button has no text and is found by its icon.
        await page.InvokeAsync(() => page.FindAll("button").First(b => b.QuerySelector("i.fa-file-excel") != null).Click());

        // The workbook is handed to the "saveAs" JS call, and its second argument is the file as
        // base64.
        page.WaitForAssertion(() => Assert.Single(host.Context.JSInterop.Invocations, i => i.Identifier == "saveAs"));
        var saved = host.Context.JSInterop.Invocations.Single(i => i.Identifier == "saveAs");
        var sheet = new XSSFWorkbook(new MemoryStream(Convert.FromBase64String((string)saved.Arguments[1]))).GetSheetAt(0);
        // LastRowNum is zero-based, so 6 means seven rows. The product is then looked for in rows
        // 1 to 6 only.
        Assert.Equal(6, sheet.LastRowNum);
        Assert.Contains(Enumerable.Range(1, 6), r => sheet.GetRow(r).Cells.Any(c => c.ToString() == "Basmati Rice 5kg"));

        // Waits until the location options have loaded before changing the select.
        Element(page, ".e-multiselect select option", "City Branch");
        // Changes the hidden select behind the multiselect to the value "1". The filter that
        // follows waits for the request carrying Locations=2.
        await page.InvokeAsync(() => page.FindAll(".e-multiselect select option").First(o => o.TextContent.Trim() == "City Branch").ParentElement!.Change("1"));
        Filter(page, host, "&Locations=2&");

        // City Branch holds only its opening balance.
        page.WaitForAssertion(() => Assert.EndsWith("|City Branch||4|0|0|4", Cells(page, "Basmati Rice 5kg")));
        // Cells returns "" when no row holds the text, so this proves the Main Store rows are
        // gone.
        Assert.Equal("", Cells(page, "Main Store"));
    }

    [Fact]
    public void A_text_filter_with_an_apostrophe_and_an_ampersand_reaches_the_print_and_excel_query_whole()
    {
        var grid = new Syncfusion.Blazor.Grids.SfGrid<object>();
        // The text "O'Brien & Sons" with Contains builds the filter string without rendering any
        // page.
        grid.FilterSettings.Columns.Add(new() { Field = "SupplierName", Operator = Syncfusion.Blazor.Operator.Contains, Predicate = "and", Value = "O'Brien & Sons" });
        // ParseQueryString decodes the string, so a raw "&" inside the value would split it into
        // another parameter and cut $filter short.
        var query = System.Web.HttpUtility.ParseQueryString(Extensions.SfGridExtensions.GetFilterString(() => grid));
        // The value is lowercased and its apostrophe doubled in the OData way: O'Brien becomes
        // 'o''brien', and "& sons" stays inside the one parameter.
        Assert.Equal("(substringof('o''brien & sons',tolower(SupplierName)))", query["$filter"]);
    }

    [Fact]
    public async Task Inventory_report_search_box_finds_a_product_by_its_barcode_SKU_or_supplier_code()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<InventoryReport>();
        // A barcode, an SKU and a supplier code of the same water, then a code that matches
        // nothing. The last one runs last, so the empty-grid message can be checked after the
        // loop.
        foreach (var code in new[] { "6281001000011", "P-1001", "AQ-500", "NO-SUCH-CODE" })
        {
            await Change(page, "input[placeholder='barcode, SKU, Supplier Code']", code);
            // Whatever kind of code is typed, the page sends it as the SKU parameter.
            Filter(page, host, $"SKU={code}&");
            page.WaitForAssertion(() => Assert.Equal(code == "NO-SUCH-CODE" ? [] : ["Mineral Water 500ml"],
                page.FindAll("td.e-rowcell").Select(c => c.TextContent.Trim()).Where(t => t.EndsWith("ml")).Distinct()));
        }
        Assert.Contains("No records to display", page.Markup);
    }

    [Fact]
    public async Task Credit_sales_list_the_invoices_of_the_company_year_and_filter_them_by_customer()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<CreditSalesReport>();
        page.WaitForAssertion(() => Assert.Contains("INV27-3", page.Markup));

        // Picks the customer through the dropdown's underlying select.
        Element(page, "select.e-dropdownlist option", "Al Noor Restaurant").ParentElement!.Change("1");
        Button(page, "Filter").Click();

        page.WaitForAssertion(() => Assert.True(!page.Markup.Contains("INV27-3") && page.Markup.Contains("INV27-7")));
        // Delivery note 7's one line: 180 and 27 tax.
        Assert.Contains("|180.00 SAR|27.00 SAR|0.00 SAR|0.00 SAR|207.00 SAR|", string.Join("|", page.FindAll("td.e-rowcell").Select(c => c.TextContent.Trim())));
        // The customer chosen on this page reaches the InvoicingProfitReport endpoint as
        // SupplierId.
        Assert.Contains("&SupplierId=2&", Query(host, "/api/InventoryReports/InvoicingProfitReport"));
    }

    [Fact]
    public async Task Sales_summary_lists_the_sales_of_the_company_year_by_category_with_their_totals()
    {
        await using var host = await TestHost.SignedIn();

        var page = host.Context.Render<SalesSummaryReport>();

        page.WaitForAssertion(() => Assert.Contains("Water", page.Markup));
        // With no filter set, the page asks for sales over the whole of 2025.
        Assert.StartsWith("?IsSales=True&DateFrom=2025-01-01&DateTo=2025-12-31&",
            Query(host, "/api/InventoryReports/CategoryWiseSalesStockReport"));
        // The posted delivery notes INV27-3 and INV27-7 and POS inventory invoice INV44-6, before tax, then with 15%.
        Totals(page, "338.00", "0.00", "338.00", "50.70", "388.70");
    }

    [Fact]
    public async Task Sales_summary_filter_sends_the_category_code_and_period()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<SalesSummaryReport>();
        page.WaitForAssertion(() => Assert.Contains("Water", page.Markup));

        // The text input in the side bar is the category code filter.
        page.WaitForElement(".side-bar input[type=text].e-control").Change("RI");
        page.WaitForElement("input.e-start-date").Change("2025-05-01");
        page.WaitForElement("input.e-end-date").Change("2025-05-31");
        Button(page, "Filter").Click();

        page.WaitForAssertion(() => Assert.True(!page.Markup.Contains("Water") && page.Markup.Contains("Rice")));
        // Totals: 4 × 45 = 180, plus 15% tax of 27, gives 207.00.
        Assert.StartsWith("?IsSales=True&DateFrom=2025-05-01&DateTo=2025-05-31&Code=RI&",
            Query(host, "/api/InventoryReports/CategoryWiseSalesStockReport"));
        // INV27-7's 4 pieces of rice at 45, with 15% tax.
        Totals(page, "207.00");
    }

    [Fact]
    public async Task Purchase_summary_lists_the_purchases_and_a_double_click_opens_the_products_of_the_category()
    {
        await using var host = await TestHost.SignedIn();
        // The juice's barcode, edited as its details page does.
        var products = host.Get<ProductsService>();
        // The first barcode of product 2's first unit is changed before the report renders, so the
        // double-clicked view must show the new barcode.
        var barcode = (await products.GetProductsDetails(2)).Products![0].ProductUnits![0].ProductBarcodes![0];
        barcode.Barcode = "6281001000998";
        await products.UpdateProductBarcode(barcode);
        var page = host.Context.Render<PurchaseReport>();
        page.WaitForAssertion(() => Assert.Contains("Juices", page.Markup));
        // The rice of INV3-2, a draft, is not bought yet.
        Assert.DoesNotContain(page.FindAll("td.e-rowcell"), c => c.TextContent.Trim() == "Rice");
        // The breadcrumb links back to the root and to this report's own route.
        Assert.Equal(["/", "/BO/PurchaseSummaryReport"], page.FindAll(".e-breadcrumb-item a").Select(a => a.GetAttribute("href")));

        // Double-clicking a category row opens that category's products.
        await page.InvokeAsync(() => Row(page, "Juices").DoubleClick());

        page.WaitForAssertion(() => Assert.Contains("Orange Juice 1L", page.Markup));
        Assert.Contains("6281001000998", page.Markup);
        Assert.Contains("Category Summary - Juices", page.Markup);
        // The products view asks the purchase endpoint (IsSales=False) for the clicked category's
        // code, JU.
        Assert.Contains("IsSales=False&DateFrom=", Query(host, "/api/InventoryReports/ProductWisePurchaseStockReport"));
        Assert.Contains("&Code=JU&", Query(host, "/api/InventoryReports/ProductWisePurchaseStockReport"));
    }

    [Fact]
    public async Task A_goods_received_note_posted_in_the_program_shows_in_the_purchase_summary_with_its_figures()
    {
        await using var host = await TestHost.SignedIn();
        var notes = host.Get<GrnService>();
        // Two cartons of 12 orange juices at 60, 10 off, 15% tax on the rest, saved and posted as the page does.
        var note = await notes.CreateGrnHeader(new GrnHeader
        {
            DocumentTypeId = 3, SupplierId = 2, CurrencyId = 1, TargetLocationId = 1, DocumentDate = new DateTime(2025, 6, 10),
            StockDetails = [new() { ProductId = 2, ProductCode = "P-1002", PackageUnitTypeId = 2, PackageUnitRatio = 12, Qty = 2, UnitCost = 60,
                Amount = 120, DiscountAmount = 10, TaxAmount = 16.5, TaxId = 1, AvgCost = 5 }],
        });
        // The note is created first and then saved again with status 8, so the report counts it as
        // posted.
        note.DocumentStatusId = 8;
        await notes.UpdateGrnHeaderAndDetails(note);

        // Worked figures: 2 cartons × 12 = 24 pieces plus INV3-1's 12 gives 36. 120 + 12 × 5.20 =
        // 182.40, less 10 gives 172.40. Tax 16.50 + 9.36 (15% of 62.40) = 25.86, and 172.40 +
        // 25.86 = 198.26.
        var page = host.Context.Render<PurchaseReport>();

        // With INV3-1's 12 juices at 5.20: 36 pieces, 182.40 less 10, and 25.86 of tax.
        page.WaitForAssertion(() => Assert.EndsWith("|Juices|36|182.40|10.00|172.40|25.86|198.26", Cells(page, "Juices")));
    }

    [Fact]
    public async Task Live_sales_lists_the_location_sales_with_totals_and_a_double_click_opens_the_products_of_the_category()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<PosLiveSalesReport>();
        // The seed till invoices paid at the Main Store: 9 Basmati Rice 5kg (category Rice) at a cost of 38.
        page.WaitForAssertion(() => Assert.Contains("Rice", page.Markup));
        // The figures fit a gross of 495.00 at 15%: 495 / 1.15 gives 430.43, and the tax is the
        // remaining 64.57.
        Totals(page, "430.43", "0.00", "430.43", "64.57", "495.00");
        Assert.Equal(["/", "/BO/PosLiveSalesReport"], page.FindAll(".e-breadcrumb-item a").Select(a => a.GetAttribute("href")));
        // The cost: 9 × 38 = 342.00. Profit 430.43 − 342.00 = 88.43, and 88.43 / 342 is 25.86%.
        Assert.Contains("342.00", page.Markup);
        // Profit % leaves tax out, as the Profit column does: 88.43 on a cost of 342.00.
        Assert.Contains("25.86 %", Row(page, "Rice").ParentElement!.TextContent);

        await page.InvokeAsync(() => Row(page, "Rice").DoubleClick());

        page.WaitForAssertion(() => Assert.Contains("Basmati Rice 5kg", page.Markup));
        // The products view of the clicked category sends the category code RI as its Barcode
        // parameter.
        Assert.Contains("&Barcode=RI", Query(host, "/api/PosReports/SalesPerformance"));
    }

    [Fact]
    public async Task Tax_declarations_list_the_declarations_and_a_new_one_is_generated_saved_and_approved()
    {
        await using var host = await TestHost.SignedIn();
        // A created product (no tax) delivered in May: an untaxed sale, with no tax to declare.
        var product = await host.NewProduct("Sparkling Water 330ml", "6281001000110", 3.75m);
        // Type 27 is a delivery note: 2 × 3.75 = 7.50, with no tax line.
        var note = await host.Get<GrnService>().CreateGrnHeader(new GrnHeader { DocumentTypeId = 27, SupplierId = 1, CurrencyId = 1, TargetLocationId = 1,
            DocumentDate = new DateTime(2025, 5, 20), StockDetails = [new() { ProductId = product.Id, Qty = 2, Price = 3.75, Amount = 7.5 }] });
        note.DocumentStatusId = 8;
        await host.Get<GrnService>().UpdateGrnHeaderAndDetails(note);
        var list = host.Context.Render<TaxDeclarationsList>();
        list.WaitForAssertion(() => Assert.Contains("TXD-2", list.Markup));
        Button(list, "Add New").Click();
        // Add New only navigates, so the new page is rendered directly below.
        list.WaitForAssertion(() => Assert.EndsWith("/BO/TaxDeclarationReport/New", host.Get<NavigationManager>().Uri));

        var page = host.Context.Render<TaxDeclarationReport>();
        page.WaitForAssertion(() => Assert.Contains("Update Data", page.Markup));
        // Update Data fills in the period's details before anything is saved.
        Button(page, "Update Data").Click();
        // May: INV27-7's 27 of tax, and the 48.75 that the unpaid TXD-2 leaves.
        page.WaitForAssertion(() => Assert.Contains("75.75", page.Markup));
        Button(page, "Save").Click();

        // Saving a new declaration navigates to its new id.
        page.WaitForAssertion(() => Assert.EndsWith("/BO/TaxDeclarationReport/3", host.Get<NavigationManager>().Uri));
        var saved = await host.Get<TaxDeclarationService>().GetTaxDeclaration(3);
        // 75.75 is INV27-7's 27.00 plus the 48.75 brought forward from TXD-2.
        Assert.Equal(("TXD-3", "Draft", 75.75, 1, (byte)1), (saved.Code, saved.StatusName, saved.NetTax, saved.Details.Count, saved.CompanyId));

        Button(page, "Approve").Click();
        page.WaitForAssertion(() => Assert.Contains("Approved", page.Markup));
        // Approving changes the stored status to 2, not just the label on the page.
        Assert.Equal(2, (await host.Get<TaxDeclarationService>().GetTaxDeclaration(3)).StatusId);
    }

    [Fact]
    public async Task Tax_declarations_list_is_searched_from_its_search_bar()
    {
        await using var host = await TestHost.SignedIn();
        var list = host.Context.Render<TaxDeclarationsList>();
        list.WaitForAssertion(() => Assert.Contains("TXD-2", list.Markup));

        list.Find(".search-local input").Input("TXD-1");
        // Input alone does not search; the key-up starts the request.
        list.Find(".search-local input").KeyUp();

        list.WaitForAssertion(() => Assert.Contains("SearchString=TXD-1", Query(host, "/api/TaxDeclaration")));
    }

    [Fact]
    public async Task A_tax_declarations_page_that_fails_to_load_is_asked_again_by_the_next_scroll()
    {
        await using var host = await TestHost.SignedIn();
        // With the two seeded, 32 declarations: two pages of 30.
        for (var i = 0; i < 30; i++)
            await host.Get<TaxDeclarationService>().CreateTaxDeclaration(new() { StatusId = 4 });
        // Opened through the app's route so the list's own paging component is used.
        var app = host.Open("/BO/TaxDeclarationReport");
        app.WaitForAssertion(() => Assert.Contains("TXD-2", app.Markup));
        var list = app.FindComponent<PagedListTemplate<TaxDeclarationDto>>();
        var failed = false;
        // Throws only on the first page-2 request. The flag is set inside the && chain, so every
        // later request goes through.
        host.BeforeSend = r => r.RequestUri!.Query.Contains("PageNumber=2") && !failed && (failed = true) ? throw new HttpRequestException("offline") : Task.CompletedTask;

        await list.InvokeAsync(list.Instance.GetNextSet);
        // The first call fails; the second must ask for page 2 again, not skip to page 3.
        await list.InvokeAsync(list.Instance.GetNextSet);

        Assert.Contains("PageNumber=2&", Query(host, "/api/TaxDeclaration"));
    }

    [Fact]
    public async Task A_declarations_period_is_the_same_in_arabic()
    {
        await using var host = await TestHost.SignedIn();
        var service = host.Get<TaxDeclarationService>();
        var may = await service.GenerateTaxDeclarationDetails(new DateTime(2025, 5, 1), new DateTime(2025, 5, 31));

        // Under the Arabic culture the same May period must produce the same tax amounts, in the
        // same order.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ar");
        var arabic = await service.GenerateTaxDeclarationDetails(new DateTime(2025, 5, 1), new DateTime(2025, 5, 31));

        Assert.Equal(may.Select(d => d.TaxAmount), arabic.Select(d => d.TaxAmount));
    }

    [Theory]
    [InlineData(9, 48.75)]
    [InlineData(4, 0)]
    public async Task A_new_declaration_starts_the_day_after_the_last_one_and_carries_its_net_tax_only_when_unpaid(byte lastStatus, double broughtForward)
    {
        await using var host = await TestHost.SignedIn();
        // Sets the last declaration, TXD-2, to the status under test before the new page loads.
        await host.Get<TaxDeclarationService>().UpdateTaxDeclarationStatus(2, lastStatus);

        var page = host.Context.Render<TaxDeclarationReport>();

        // The start date is expected to be the day after the last declaration's end.
        page.WaitForAssertion(() => Assert.Equal("2025-05-01", page.FindAll("input[type=date]").FirstOrDefault()?.GetAttribute("value")));
        // Status 9 brings TXD-2's 48.75 forward as tax still owed; status 4 brings nothing.
        page.WaitForAssertion(() => Assert.Equal(broughtForward, page.Instance.Header.PrevTaxPaid));
    }

    [Fact]
    public async Task A_new_declaration_is_refused_while_the_last_one_is_not_resolved()
    {
        await using var host = await TestHost.SignedIn();
        // Status 2 is the approved status, as set by the approval test above.
        await host.Get<TaxDeclarationService>().UpdateTaxDeclarationStatus(2, 2);
        var shown = new List<string>();
        host.Get<IToastService>().OnShow += (level, _, _) => shown.Add(level.ToString());
        var list = host.Context.Render<TaxDeclarationsList>();
        list.WaitForAssertion(() => Assert.Contains("TXD-2", list.Markup));

        Button(list, "Add New").Click();

        // Only one Info toast is shown, and the Uri check below confirms the page did not
        // navigate.
        list.WaitForAssertion(() => Assert.Equal(["Info"], shown));
        Assert.DoesNotContain("/New", host.Get<NavigationManager>().Uri);
    }
}
