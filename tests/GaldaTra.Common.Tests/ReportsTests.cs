using AngleSharp.Dom;
using Blazored.Toast.Services;
using Bunit;
using Bunit.Extensions.WaitForHelpers;
using GaldaTra.Common.Pages.Reports;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.General;
using Microsoft.AspNetCore.Components;
using NPOI.XSSF.UserModel;

namespace GaldaTra.Common.Tests;

public class ReportsTests
{
    private static string Query(TestHost host, string path) =>
        Uri.UnescapeDataString(host.Sent.Last(r => r.RequestUri!.AbsolutePath == path).RequestUri!.Query);

    /// <summary>The first element of the selector whose text is the given one, once the markup has it.</summary>
    private static IElement Element<T>(IRenderedComponent<T> page, string selector, string text) where T : IComponent
    {
        IElement found = null;
        page.WaitForAssertion(() => Assert.NotNull(found = page.FindAll(selector).FirstOrDefault(e => e.TextContent.Trim() == text)));
        return found;
    }

    /// <summary>Changes the element once it is there, found and changed in one step (the page renders again as it loads).</summary>
    private static Task Change<T>(IRenderedComponent<T> page, string selector, string value) where T : IComponent
    {
        page.WaitForElement(selector);
        return page.InvokeAsync(() => page.Find(selector).Change(value));
    }

    private static IElement Button<T>(IRenderedComponent<T> page, string text) where T : IComponent => Element(page, "button", text);

    private static IElement Row<T>(IRenderedComponent<T> page, string text) where T : IComponent => Element(page, "td.e-rowcell", text);

    /// <summary>
    /// Clicks Filter until the grid asks for its rows with the given query part: a grid still
    /// reading its first rows lets a click go.
    /// </summary>
    private static void Filter<T>(IRenderedComponent<T> page, TestHost host, string part) where T : IComponent
    {
        bool Asked() => host.Sent.Any(r => Uri.UnescapeDataString(r.RequestUri!.Query).Contains(part));
        for (var tries = 0; !Asked(); tries++)
        {
            Button(page, "Filter").Click();
            try { page.WaitForAssertion(() => Assert.True(Asked()), TimeSpan.FromSeconds(3)); }
            catch (WaitForFailedException) when (tries < 10) { }
        }
    }

    private static void Totals<T>(IRenderedComponent<T> page, params string[] values) where T : IComponent =>
        page.WaitForAssertion(() => Assert.Equal(values, page.FindAll(".e-card input").Select(i => i.GetAttribute("value")).TakeLast(values.Length)));

    [Fact]
    public async Task Inventory_report_lists_the_stock_moves_of_the_period_filters_them_by_location_and_its_excel_button_saves_a_workbook_of_them()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<InventoryReport>();
        await Change(page, "input.e-start-date", "2025-01-01");
        Filter(page, host, $"&DateFrom={new DateTime(2025, 1, 1)}&");
        page.WaitForAssertion(() => Assert.Contains("Potato Chips", page.Markup));

        Element(page, ".e-multiselect select option", "City Branch");
        await page.InvokeAsync(() => page.FindAll(".e-multiselect select option").First(o => o.TextContent.Trim() == "City Branch").ParentElement!.Change("1"));
        Filter(page, host, "&Locations=2&");

        page.WaitForAssertion(() => Assert.True(page.Markup.Contains("Fresh Milk 1L") && !page.Markup.Contains("Potato Chips")));
        Assert.Contains("&Locations=2&", Query(host, "/api/InventoryReports/InventoryReportV2"));

        await page.InvokeAsync(() => page.FindAll("button").First(b => b.QuerySelector("i.fa-file-excel") != null).Click());

        page.WaitForAssertion(() => Assert.Single(host.Context.JSInterop.Invocations, i => i.Identifier == "saveAs"));
        var saved = host.Context.JSInterop.Invocations.Single(i => i.Identifier == "saveAs");
        var sheet = new XSSFWorkbook(new MemoryStream(Convert.FromBase64String((string)saved.Arguments[1]))).GetSheetAt(0);
        Assert.Equal(1, sheet.LastRowNum);
        Assert.Contains("Fresh Milk 1L", sheet.GetRow(1).Cells.Select(c => c.StringCellValue));
    }

    [Fact]
    public async Task Credit_sales_list_the_invoices_of_the_company_year_and_filter_them_by_customer()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<CreditSalesReport>();
        page.WaitForAssertion(() => Assert.Contains("INV27-3", page.Markup));

        Element(page, "select.e-dropdownlist option", "Al Noor Restaurant").ParentElement!.Change("1");
        Button(page, "Filter").Click();

        page.WaitForAssertion(() => Assert.True(!page.Markup.Contains("INV27-3") && page.Markup.Contains("INV27-7")));
        // Delivery note 7's one line: 180 and 27 tax.
        Assert.Contains("|180.00 SAR|27.00 SAR|0.00 SAR|0.00 SAR|207.00 SAR|", string.Join("|", page.FindAll("td.e-rowcell").Select(c => c.TextContent.Trim())));
        Assert.Contains("&SupplierId=2&", Query(host, "/api/InventoryReports/InvoicingProfitReport"));
    }

    [Fact]
    public async Task Sales_summary_lists_the_sales_of_the_company_year_by_category_with_their_totals()
    {
        await using var host = await TestHost.SignedIn();

        var page = host.Context.Render<SalesSummaryReport>();

        page.WaitForAssertion(() => Assert.Contains("Snacks", page.Markup));
        Assert.StartsWith("?IsSales=True&DateFrom=2025-01-01&DateTo=2025-12-31&",
            Query(host, "/api/InventoryReports/CategoryWiseSalesStockReport"));
        Totals(page, "1180.00", "30.00", "1150.00", "172.50", "1322.50");
    }

    [Fact]
    public async Task Sales_summary_filter_sends_the_category_code_and_period()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<SalesSummaryReport>();
        page.WaitForAssertion(() => Assert.Contains("Snacks", page.Markup));

        page.WaitForElement(".side-bar input[type=text].e-control").Change("DRY");
        page.WaitForElement("input.e-start-date").Change("2025-05-01");
        page.WaitForElement("input.e-end-date").Change("2025-05-31");
        Button(page, "Filter").Click();

        page.WaitForAssertion(() => Assert.True(!page.Markup.Contains("Snacks") && page.Markup.Contains("Dairy")));
        Assert.StartsWith("?IsSales=True&DateFrom=2025-05-01&DateTo=2025-05-31&Code=DRY&",
            Query(host, "/api/InventoryReports/CategoryWiseSalesStockReport"));
        Totals(page, "287.50");
    }

    [Fact]
    public async Task Purchase_summary_lists_the_purchases_and_a_double_click_opens_the_products_of_the_category()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<PurchaseReport>();
        page.WaitForAssertion(() => Assert.Contains("Beverages", page.Markup));
        Assert.DoesNotContain("Snacks", page.Markup);
        Assert.Equal(["/", "/BO/PurchaseSummaryReport"], page.FindAll(".e-breadcrumb-item a").Select(a => a.GetAttribute("href")));

        await page.InvokeAsync(() => Row(page, "Beverages").DoubleClick());

        page.WaitForAssertion(() => Assert.Contains("Orange Juice 1L", page.Markup));
        Assert.Contains("Category Summary - Beverages", page.Markup);
        Assert.Contains("IsSales=False&DateFrom=", Query(host, "/api/InventoryReports/ProductWisePurchaseStockReport"));
        Assert.Contains("&Code=BEV&", Query(host, "/api/InventoryReports/ProductWisePurchaseStockReport"));
    }

    [Fact]
    public async Task Live_sales_lists_the_location_sales_with_totals_and_a_double_click_opens_the_products_of_the_category()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<PosLiveSalesReport>();
        // The seed till invoices paid at the Main Store: 9 Basmati Rice 5kg (category Rice) at a cost of 38.
        page.WaitForAssertion(() => Assert.Contains("Rice", page.Markup));
        Totals(page, "430.43", "0.00", "430.43", "64.57", "495.00");
        Assert.Equal(["/", "/BO/PosLiveSalesReport"], page.FindAll(".e-breadcrumb-item a").Select(a => a.GetAttribute("href")));
        Assert.Contains("342.00", page.Markup);

        await page.InvokeAsync(() => Row(page, "Rice").DoubleClick());

        page.WaitForAssertion(() => Assert.Contains("Basmati Rice 5kg", page.Markup));
        Assert.Contains("&Barcode=RI", Query(host, "/api/PosReports/SalesPerformance"));
    }

    [Fact]
    public async Task Tax_declarations_list_the_declarations_and_a_new_one_is_generated_saved_and_approved()
    {
        await using var host = await TestHost.SignedIn();
        var list = host.Context.Render<TaxDeclarationsList>();
        list.WaitForAssertion(() => Assert.Contains("TXD-2", list.Markup));
        Button(list, "Add New").Click();
        list.WaitForAssertion(() => Assert.EndsWith("/BO/TaxDeclarationReport/New", host.Get<NavigationManager>().Uri));

        var page = host.Context.Render<TaxDeclarationReport>();
        page.WaitForAssertion(() => Assert.Contains("Update Data", page.Markup));
        Button(page, "Update Data").Click();
        page.WaitForAssertion(() => Assert.Contains("68.25", page.Markup));
        Button(page, "Save").Click();

        page.WaitForAssertion(() => Assert.EndsWith("/BO/TaxDeclarationReport/3", host.Get<NavigationManager>().Uri));
        var saved = await host.Get<TaxDeclarationService>().GetTaxDeclaration(3);
        Assert.Equal(("TXD-3", "Draft", 68.25, 2), (saved.Code, saved.StatusName, saved.NetTax, saved.Details.Count));

        Button(page, "Approve").Click();
        page.WaitForAssertion(() => Assert.Contains("Approved", page.Markup));
        Assert.Equal(2, (await host.Get<TaxDeclarationService>().GetTaxDeclaration(3)).StatusId);
    }

    [Theory]
    [InlineData(9, 48.75)]
    [InlineData(4, 0)]
    public async Task A_new_declaration_starts_the_day_after_the_last_one_and_carries_its_net_tax_only_when_unpaid(byte lastStatus, double broughtForward)
    {
        await using var host = await TestHost.SignedIn();
        await host.Get<TaxDeclarationService>().UpdateTaxDeclarationStatus(2, lastStatus);

        var page = host.Context.Render<TaxDeclarationReport>();

        page.WaitForAssertion(() => Assert.Equal("2025-05-01", page.FindAll("input[type=date]").FirstOrDefault()?.GetAttribute("value")));
        page.WaitForAssertion(() => Assert.Equal(broughtForward, page.Instance.Header.PrevTaxPaid));
    }

    [Fact]
    public async Task A_new_declaration_is_refused_while_the_last_one_is_not_resolved()
    {
        await using var host = await TestHost.SignedIn();
        await host.Get<TaxDeclarationService>().UpdateTaxDeclarationStatus(2, 2);
        var shown = new List<string>();
        host.Get<IToastService>().OnShow += (level, _, _) => shown.Add(level.ToString());
        var list = host.Context.Render<TaxDeclarationsList>();
        list.WaitForAssertion(() => Assert.Contains("TXD-2", list.Markup));

        Button(list, "Add New").Click();

        list.WaitForAssertion(() => Assert.Equal(["Info"], shown));
        Assert.DoesNotContain("/New", host.Get<NavigationManager>().Uri);
    }
}
