using System.Net.Http.Json;
using AngleSharp.Dom;
using Blazored.Toast.Services;
using Bunit;
using GaldaTra.Common.Components.GridComponents.ImportExcel;
using GaldaTra.Common.Pages.Partners;
using GaldaTra.Common.Pages.Products.ProductDetails;
using GaldaTra.Common.Pages.Products.ProductLists;
using GaldaTra.Common.Pages.Transactions;
using GaldaTra.Common.Pages.Transactions.TransactionDetail;
using GaldaTra.Common.Pages.Transactions.TransactionDetail.Components;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.ViewModels.Documents;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using NPOI.XSSF.UserModel;
using Mobile = GaldaTra.Common.Pages.Transactions.TransactionDetail.Components.Mobile;

namespace GaldaTra.Common.Tests;

/// <summary>
/// Inventory transactions (purchase and sales lists, adjustments, goods received and delivery
/// notes, returns, the mobile and POS documents, Excel imports) and suppliers, on the stand-in's
/// seed (stubs/Api/data/stockHeaders.json, their lines in stockDetails.json: GRNs INV3-1 posted and
/// INV3-2 draft, delivery notes INV27-3 and INV27-7, adjustment INV14-4, purchase return INV19-5, POS
/// invoice INV44-6, the opening balances INV14-8 and INV14-9; a new document is numbered from 10).
/// </summary>
[Collection(nameof(TransactionsTests))]
public class TransactionsTests
{
    /// <summary>These pages run many requests a step: the class runs alone, after the others.</summary>
    [CollectionDefinition(nameof(TransactionsTests), DisableParallelization = true)]
    public class Alone;

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>Signed in, in the language the shell sets at start.</summary>
    private static async Task<TestHost> SignedIn()
    {
        var host = await TestHost.SignedIn();
        // The language the shell sets at start (English: nothing stored), whatever an earlier test left as the default culture.
        await host.Get<Services.DictionaryService>().GetCurrentLanguageAsync();
        return host;
    }

    /// <summary>The texts of the toasts the pages show from now on.</summary>
    private static List<RenderFragment> Toasts(TestHost host)
    {
        var shown = new List<RenderFragment>();
        host.Get<IToastService>().OnShow += (_, message, _) => shown.Add(message);
        return shown;
    }

    private static string Text(TestHost host, List<RenderFragment> toasts) =>
        string.Join(" | ", toasts.ToList().Select(t => host.Context.Render(t).Markup));

    private static IElement Button<T>(IRenderedComponent<T> page, string text) where T : IComponent =>
        page.FindAll("button").First(b => b.TextContent.Trim() == text);

    private static IElement Tool<T>(IRenderedComponent<T> page, string text) where T : IComponent =>
        page.FindAll("button.e-tbar-btn").First(b => b.TextContent == text);

    /// <summary>Clicks once the element is there and wired (the page may still be rendering).</summary>
    private static void Click<T>(IRenderedComponent<T> page, Func<IElement> find) where T : IComponent =>
        page.WaitForAssertion(() => find().Click(), Wait);

    /// <summary>Adds a line through the grid's Add once the page lets it (a partner chosen).</summary>
    private static void AddLine<T>(IRenderedComponent<T> page, Func<bool> editable) where T : IComponent
    {
        // The grid's Add takes the AllowAdding its edit settings were last rendered with.
        page.WaitForAssertion(() => Assert.True(editable() && ((IRenderedComponent<IComponent>)page).FindComponents<Syncfusion.Blazor.Grids.GridEditSettings>().Any(e => e.Instance.AllowAdding)), Wait);
        Click(page, () => Tool(page, "Add"));
        page.WaitForElement("#ProductCode_1", Wait);
    }

    /// <summary>
    /// The adjustment page, editable. It reads the screen's permissions, which its Perm wrapper loads
    /// beside it, once it has loaded; drawn before they came (under load) it stays read-only, so it is
    /// drawn again.
    /// </summary>
    private static IRenderedComponent<Adjustment> EditableAdjustment(TestHost host, int documentId = 0)
    {
        for (var tries = 0; ; tries++)
        {
            var page = host.Context.Render<Adjustment>(p => p.Add(x => x.DocumentId, documentId));
            var adjustment = page.FindComponent<AdjustmentComponent>().Instance;
            page.WaitForState(() => adjustment.render, Wait);
            if (!adjustment.IsApproved || tries == 2) return page;
        }
    }

    private static bool Editable(IRenderedComponent<IComponent> page) =>
        page.FindComponent<StockDetailComponent>().Instance.EnableDetailsEdit;

    private static bool Sent(TestHost host, HttpMethod method, string path) =>
        host.Sent.Any(r => r.Method == method && r.RequestUri!.PathAndQuery.StartsWith(path));

    private static Task<GrnHeader> Stored(TestHost host, int id) =>
        host.Get<HttpClient>().GetFromJsonAsync<GrnHeader>($"api/Grn/Header/{id}");

    /// <summary>Saves a new document (the tenth) and posts it, as its page does; answers it as stored.</summary>
    private static async Task<GrnHeader> SavedAndPosted(TestHost host, GrnHeader header)
    {
        var grn = host.Get<Services.Documents.GrnService>();
        await grn.CreateGrnHeader(header);
        await grn.UpdateGrnHeaderAndDetails(new GrnHeader { Id = 10, DocumentStatusId = 8, StockDetails = [] });
        return await Stored(host, 10);
    }

    private static Task<SoldaRa.Application.Shared.StockSummary> Stock(TestHost host, int productId) =>
        host.Get<Services.Documents.GrnService>().GetProductStockSummary(productId, 1, null);

    private static string Saved(TestHost host) => host.Get<NavigationManager>().Uri;

    /// <summary>
    /// Picks the first partner (a supplier or a customer) once the page's box lists it, and waits for the
    /// page's handling of it (tax type, a grid refresh that would drop a line added meanwhile) to end with
    /// the partner's currencies.
    /// </summary>
    private static void Partner<T>(TestHost host, IRenderedComponent<T> page, string first) where T : IComponent
    {
        page.WaitForAssertion(() => Assert.Contains(first, page.Find("select.e-dropdownlist").InnerHtml), Wait);
        page.Find("select.e-dropdownlist").Change("0");
        page.WaitForAssertion(() => Assert.True(Sent(host, HttpMethod.Get, "/api/Currency/AllPartnerCurrencies")), Wait);
    }

    /// <summary>Saves a document of two lines (15 % tax on top) as its page does: 12 + 1.8 and 40 + 6.</summary>
    private static Task<GrnHeader> SaveTwoLines(TestHost host, byte documentTypeId, int partnerId) =>
        host.Get<Services.Documents.GrnService>().CreateGrnHeader(new GrnHeader
        {
            DocumentTypeId = documentTypeId, SupplierId = partnerId, CurrencyId = 1, TargetLocationId = 1, DocumentDate = DateTime.Today,
            StockDetails = [new() { ProductId = 1, ProductCode = "P-1001", Qty = 10, UnitCost = 1.2, Amount = 12, TaxAmount = 1.8 },
                new() { ProductId = 3, ProductCode = "P-1003", Qty = 1, UnitCost = 40, Amount = 40, TaxAmount = 6 }],
        });

    /// <summary>The cells of a list's row that holds the reference, "|" between them.</summary>
    private static string Row<T>(IRenderedComponent<T> page, string reference) where T : IComponent =>
        page.FindAll("table.e-table tbody tr").Select(r => string.Join("|", r.QuerySelectorAll("td").Select(c => c.TextContent.Trim()))).First(t => t.Split('|').Contains(reference));

    private static void Search<T>(IRenderedComponent<T> page, string text) where T : IComponent
    {
        page.Find("input[placeholder^='Search by']").Input(text);
        page.Find(".search-local button").Click();
    }

    [Fact]
    public async Task Purchases_list_shows_the_goods_received_notes_and_switches_to_purchase_returns()
    {
        await using var host = await SignedIn();
        await SaveTwoLines(host, 3, 2);
        var page = host.Context.Render<PurchaseTransactions>();

        page.WaitForAssertion(() => Assert.Contains("INV3-10", page.Markup), Wait);
        // The saved note shows its supplier, its total with tax and its two lines.
        page.WaitForAssertion(() => Assert.Matches(@"\|Gulf Foods Trading\|SAR\|59\.800\|.*\|2\|Draft$", Row(page, "INV3-10")), Wait);
        Assert.Contains("Aqua Springs Co.", Row(page, "INV3-1"));
        Assert.DoesNotContain("INV19-5", page.Markup);

        Search(page, "gulf");
        page.WaitForAssertion(() => Assert.DoesNotContain(">INV3-1<", page.Markup), Wait);
        Assert.Contains("INV3-10", page.Markup);
        Assert.Contains("INV3-2", page.Markup);
        Search(page, "");
        page.WaitForAssertion(() => Assert.Contains(">INV3-1<", page.Markup), Wait);

        Click(page, () => Button(page, "Purchase Return"));
        page.WaitForAssertion(() => Assert.Contains("INV19-5", page.Markup), Wait);
        Assert.DoesNotContain("INV3-2", page.Markup);
    }

    [Fact]
    public async Task Sales_list_shows_the_delivery_notes_and_switches_to_POS_inventory_invoices()
    {
        await using var host = await SignedIn();
        await SaveTwoLines(host, 27, 2);
        var page = host.Context.Render<SaleTransactions>();

        page.WaitForAssertion(() => Assert.Contains("INV27-10", page.Markup), Wait);
        // The customer's name, not the supplier's of the same number.
        page.WaitForAssertion(() => Assert.Matches(@"\|Al Noor Restaurant\|SAR\|59\.800\|.*\|2\|Draft$", Row(page, "INV27-10")), Wait);
        Assert.Contains("|SAR|207.000|", Row(page, "INV27-7"));
        Search(page, "noor");
        page.WaitForAssertion(() => Assert.DoesNotContain("INV27-3", page.Markup), Wait);
        Search(page, "");
        page.WaitForAssertion(() => Assert.Contains("INV27-3", page.Markup), Wait);
        Click(page, () => Button(page, "POS Inventory Invoices"));
        page.WaitForAssertion(() => Assert.Contains("INV44-6", page.Markup), Wait);
        Assert.DoesNotContain("INV27-3", page.Markup);
    }

    [Fact]
    public async Task Adjustment_is_saved_with_its_reason_and_counted_lines()
    {
        await using var host = await SignedIn();
        var page = EditableAdjustment(host);
        page.WaitForAssertion(() => Assert.Contains("Stock count", page.Markup), Wait);
        AddLine(page, () => page.FindComponent<AdjustmentComponent>().Instance.EnableDetailsEdit);
        page.Find("#ProductCode_1").Change("P-1003");
        page.WaitForAssertion(() => Assert.True(Sent(host, HttpMethod.Get, "/api/Grn/GetProductStockSummary?productId=3")), Wait);
        page.Find("#Qty_1").Change("18");
        // Enter in the last line's quantity opens the next line; the counted one stays.
        await page.InvokeAsync(() => page.Find("#Qty_1").KeyDown(new Microsoft.AspNetCore.Components.Web.KeyboardEventArgs { Key = "Enter" }));
        page.WaitForElement("#ProductCode_2", Wait).Change("P-1001");
        page.WaitForAssertion(() => Assert.True(Sent(host, HttpMethod.Get, "/api/Grn/GetProductStockSummary?productId=1")), Wait);
        page.Find("#Qty_2").Change("230");
        Assert.Equal("18", page.Find("#Qty_1").GetAttribute("value"));
        Button(page, "Save").Click();

        page.WaitForAssertion(() => Assert.EndsWith("/BO/Adjustments/10", Saved(host)), Wait);
        var saved = await Stored(host, 10);
        Assert.Equal(((byte)14, (byte?)1), (saved.DocumentTypeId, saved.ReasonTypeId));
        Assert.Equal([18d, 230d], saved.StockDetails.Select(l => l.Qty));
        Assert.Equal(2, saved.StockDetails.Select(l => l.Id).Distinct().Count(id => id > 0));

        var list = host.Context.Render<AdjustmentsList>();
        list.WaitForAssertion(() => Assert.Matches(@"^INV14-10\|Main Store\|Stock count\|.*\|2\|Draft$", Row(list, "INV14-10")), Wait);
    }

    [Fact]
    public async Task Draft_adjustment_line_edit_is_kept_and_posted_sets_the_stock_to_the_count()
    {
        await using var host = await SignedIn();
        var page = EditableAdjustment(host, 4);
        page.WaitForAssertion(() => Assert.Contains("P-1002", page.Markup), Wait);

        Click(page, () => page.Find("table.e-table tbody tr td:nth-child(2)")); // selects the line
        await page.InvokeAsync(() => page.Find("table.e-table tbody tr td:nth-child(2)").DoubleClick());
        page.WaitForElement("#Qty_1", Wait);
        await page.InvokeAsync(() => page.Find("#Qty_1").Change("55"));
        await page.InvokeAsync(() => page.Find("table.e-table tbody tr button:has(.e-save)").Click());

        // The grid reads its lines again once the line is saved.
        page.WaitForAssertion(() => Assert.Contains("55 x PCS", page.Markup), Wait);
        Assert.True(Sent(host, HttpMethod.Put, "/api/grn/v2/details"));
        Assert.Equal(55d, (await Stored(host, 4)).StockDetails.Single().Qty);
        var again = EditableAdjustment(host, 4);
        again.WaitForAssertion(() => Assert.Contains("55 x PCS", again.Markup), Wait);

        // Posted, the count of 55 against the Main Store's book of 48 (the City Branch holds 12 more) is its stock, and the line, opened again, shows them.
        Click(again, () => Button(again, "POST"));
        again.WaitForAssertion(() => Assert.Contains("UnPost", again.Markup), Wait);
        var posted = host.Context.Render<Adjustment>(p => p.Add(x => x.DocumentId, 4));
        posted.WaitForAssertion(() => Assert.Equal(["55 x PCS", "48 x PCS", "7 x PCS"], posted.FindAll("table.e-table tbody td span").Select(e => e.TextContent).Where(t => t.Contains(" x "))), Wait);
        Assert.Equal(55, (await Stock(host, 2)).LocationStockQty);
    }

    [Fact]
    public async Task A_line_added_to_a_saved_adjustment_is_stored_under_it()
    {
        await using var host = await SignedIn();
        var page = EditableAdjustment(host, 4);
        page.WaitForAssertion(() => Assert.Contains("P-1002", page.Markup), Wait);
        Click(page, () => Tool(page, "Add"));
        page.WaitForElement("tr.e-editedrow input[id^=ProductCode_]", Wait).Change("P-1003");
        // Its cost comes with its stock summary.
        page.WaitForAssertion(() => Assert.NotEqual("0", page.Find("tr.e-editedrow input[id^=UnitCost_]").GetAttribute("value")), Wait);
        await page.InvokeAsync(() => page.Find("tr.e-editedrow input[id^=Qty_]").Change("20"));
        await page.InvokeAsync(() => page.Find("tr.e-editedrow button:has(.e-save)").Click());

        // The line is posted as the grid saves it.
        var lines = new List<GrnDetail>();
        for (var tries = 0; tries < 30 && lines.Count < 2; tries++, await Task.Delay(500))
            lines = (await Stored(host, 4)).StockDetails;
        Assert.Equal([("P-1002", 58d), ("P-1003", 20d)], lines.Select(l => (l.ProductCode, l.Qty)));
    }

    [Fact]
    public async Task A_count_of_one_product_in_cartons_and_pieces_sets_its_stock_to_their_sum_and_unposted_gives_back_the_lines_as_entered()
    {
        await using var host = await SignedIn();
        // Water, 192 pieces at the Main Store, counted as 4 cartons of 24 and 3 pieces.
        var posted = await SavedAndPosted(host, new GrnHeader
        {
            DocumentTypeId = 14, ReasonTypeId = 1, CurrencyId = 1, TargetLocationId = 1, DocumentDate = DateTime.Today,
            StockDetails = [new() { ProductId = 1, ProductUnitId = 12, PackageUnitTypeId = 2, PackageUnitRatio = 24, Qty = 4, StockQuantity = 192 },
                new() { ProductId = 1, ProductUnitId = 11, Qty = 3, StockQuantity = 192 }],
        });
        Assert.Equal([(-4d, 96d), (3d, 99d)], posted.StockDetails.Select(l => (l.Qty, l.StockQuantity)));
        Assert.Equal(99, (await Stock(host, 1)).LocationStockQty);

        await host.Get<Services.Documents.GrnService>().UnPostStockHeader(posted);
        Assert.Equal([(4d, 192d), (3d, 192d)], (await Stored(host, 10)).StockDetails.Select(l => (l.Qty, l.StockQuantity)));
        Assert.Equal(192, (await Stock(host, 1)).LocationStockQty);
    }

    [Fact]
    public async Task F9_on_a_line_opens_the_product_search_and_a_picked_product_fills_the_line()
    {
        await using var host = await SignedIn();
        var page = host.Context.Render<GoodsRecievedNote>();
        Partner(host, page, "Aqua Springs Co.");
        AddLine(page, () => Editable((IRenderedComponent<IComponent>)page));

        page.Find("#ProductCode_1").KeyDown(new Microsoft.AspNetCore.Components.Web.KeyboardEventArgs { Key = "F9" });
        // The rice, which does not expire (an expiring product is taken by its barcode alone).
        page.WaitForAssertion(() => Assert.Contains("Basmati Rice 5kg", page.Find(".e-dialog").TextContent), Wait);
        page.FindAll(".e-dialog tr.e-row").First(r => r.TextContent.Contains("P-1003")).QuerySelector("td")!.DoubleClick();
        page.WaitForAssertion(() => Assert.Equal("P-1003", page.Find("#ProductCode_1").GetAttribute("value")), Wait);
    }

    [Fact]
    public async Task Goods_received_note_takes_a_supplier_and_lines_by_code_and_saves_them()
    {
        await using var host = await SignedIn();
        var page = host.Context.Render<GoodsRecievedNote>();
        Partner(host, page, "Aqua Springs Co.");
        AddLine(page, () => Editable((IRenderedComponent<IComponent>)page));

        page.Find("#ProductCode_1").Change("P-1001");
        // The supplier's own reference for the product replaces the typed SKU.
        page.WaitForAssertion(() => Assert.Equal("AQ-500", page.Find("#ProductCode_1").GetAttribute("value")), Wait);
        page.Find("#Qty_1").Change("10");
        // Its cost is the average cost: 226 at 1.2 (the opening balances) and INV3-1's 48 at 1.3. The line's tax comes with the product's taxes,
        // which can answer after its code shows: saved once the totals count it.
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("tr"), r => r.TextContent.Trim() == "Tax1.83 Saudi Riyal"), Wait);
        Button(page, "Save").Click();

        page.WaitForAssertion(() => Assert.EndsWith("/BO/GoodsReceivedNote/10", Saved(host)), Wait);
        var line = (await Stored(host, 10)).StockDetails.Single();
        Assert.Equal(("AQ-500", 10d, 1.2175, 12.175, 1.83), (line.ProductCode, line.Qty, Math.Round(line.UnitCost, 4), Math.Round(line.Amount.Value, 3), Math.Round(line.TaxAmount.Value, 2)));
    }

    [Fact]
    public async Task A_new_date_of_a_goods_received_note_with_lines_is_stored_whatever_the_culture()
    {
        await using var host = await SignedIn();
        var note = await SaveTwoLines(host, 3, 1);
        // Day first, as in en-GB.
        System.Globalization.CultureInfo.CurrentCulture = new("en-GB");
        var changed = await host.Get<Services.Documents.GrnService>().ChangeDocumentHeaderInfo(note, new DateTime(2025, 6, 12), 1);
        Assert.Equal(new DateTime(2025, 6, 12), changed.DocumentDate);
        Assert.Equal(new DateTime(2025, 6, 12), (await Stored(host, note.Id)).DocumentDate);
    }

    [Fact]
    public async Task Delivery_note_refuses_more_than_the_stock_and_saves_within_it()
    {
        await using var host = await SignedIn();
        var toasts = Toasts(host);
        var page = host.Context.Render<DeliveryNote>();
        Partner(host, page, "Walk-in customer");
        AddLine(page, () => Editable((IRenderedComponent<IComponent>)page));
        page.Find("#ProductCode_1").Change("P-1003");
        page.WaitForAssertion(() => Assert.True(Sent(host, HttpMethod.Get, "/api/Product/GetProductTaxes?productId=3")), Wait);

        // 18 rice are more than the Main Store's 16, though the company holds 20 (4 at the City Branch).
        page.Find("#Qty_1").Change("18");
        Button(page, "Save").Click();
        page.WaitForAssertion(() => Assert.Contains("There is no enough stock quantity", Text(host, toasts)), Wait);
        Assert.False(Sent(host, HttpMethod.Post, "/api/Grn/v2"));

        page.Find("#Qty_1").Change("5");
        Button(page, "Save").Click();
        page.WaitForAssertion(() => Assert.EndsWith("/BO/DeliveryNote/10", Saved(host)), Wait);
        var line = (await Stored(host, 10)).StockDetails.Single();
        Assert.Equal((5d, 45d), (line.Qty, line.Price.Value));
    }

    [Fact]
    public async Task Posted_goods_received_note_is_unposted_and_posted_again()
    {
        await using var host = await SignedIn();
        var page = host.Context.Render<GoodsRecievedNote>(p => p.Add(x => x.DocumentId, 1));
        page.WaitForAssertion(() => Assert.Contains("Make Bill", page.Markup), Wait);
        Assert.DoesNotContain(page.FindAll("button"), b => b.TextContent.Trim() is "POST" or "Delete");

        Button(page, "UnPost").Click();
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("button"), b => b.TextContent.Trim() == "POST"), Wait);
        Assert.Equal((byte)1, (await Stored(host, 1)).DocumentStatusId);
        Assert.Contains(page.FindAll("button"), b => b.TextContent.Trim() == "Delete");
        // Its 48 pieces leave the Main Store's stock that the documents check, and come back with the posting.
        Assert.Equal(144, (await Stock(host, 1)).LocationStockQty);

        Button(page, "POST").Click();
        page.WaitForAssertion(() => Assert.Contains("UnPost", page.Markup), Wait);
        Assert.Equal((byte)8, (await Stored(host, 1)).DocumentStatusId);
        Assert.Equal(192, (await Stock(host, 1)).LocationStockQty);
    }

    [Fact]
    public async Task Purchase_return_takes_the_lines_of_a_posted_goods_received_note()
    {
        await using var host = await SignedIn();
        var page = host.Context.Render<PurchaseReturn>();
        page.WaitForAssertion(() => Assert.Contains("Retrieve from reference", page.Markup), Wait);

        page.Find(".retreive-div input[type=text]").Change("INV3-1");
        Button(page, "Retrieve from reference").Click();
        page.WaitForElement("#Qty_2", Wait);
        Button(page, "Save").Click();

        page.WaitForAssertion(() => Assert.EndsWith("/BO/PurchaseReturn/10", Saved(host)), Wait);
        var saved = await Stored(host, 10);
        Assert.Equal(((byte)19, "INV3-1", (int?)1), (saved.DocumentTypeId, saved.DocumentRefNumber, saved.SupplierId));
        Assert.Equal([48d, 12d], saved.StockDetails.Select(l => l.Qty));
    }

    [Fact]
    public async Task Created_product_received_shows_the_receipt_in_its_history()
    {
        await using var host = await SignedIn();
        var products = host.Context.Render<ProductsListComp>();
        Click(products, () => Button(products, "Create Product"));
        ProductsTests.FillNewProduct(products, "Sparkling Water 330ml", "6281001000110", "3.75");
        Click(products, () => products.FindAll(".e-dialog button").First(b => b.TextContent.Trim() == "Save"));
        products.WaitForAssertion(() => Assert.EndsWith("/BO/Products/4", Saved(host)), Wait);

        // 30 pieces at 2.5 on a goods received note, by its barcode in its one unit (pieces, one to a pack), saved and posted.
        var toasts = Toasts(host);
        var page = host.Context.Render<GoodsRecievedNote>();
        Partner(host, page, "Aqua Springs Co.");
        AddLine(page, () => Editable((IRenderedComponent<IComponent>)page));
        page.Find("#ProductCode_1").Change("6281001000110");
        var header = page.FindComponent<StockDetailComponent>().Instance.Header;
        page.WaitForAssertion(() => Assert.Equal((4, (byte)1, 1m), header.StockDetails.Select(l => (l.ProductId, l.UnitOfMeasuresId, l.PackageUnitRatio)).Single()), Wait);
        page.Find("#Qty_1").Change("30");
        page.Find("#UnitCost_1").Change("2.5");
        Button(page, "Save").Click();
        page.WaitForAssertion(() => Assert.EndsWith("/BO/GoodsReceivedNote/10", Saved(host)), Wait);
        Assert.DoesNotContain("Failed to set the pack unit", Text(host, toasts));
        // Its taxes (none) were asked without the page leaving for the not-found page.
        Assert.DoesNotContain(((Bunit.TestDoubles.BunitNavigationManager)host.Get<NavigationManager>()).History, h => h.Uri.EndsWith("/404"));
        var received = host.Context.Render<GoodsRecievedNote>(p => p.Add(x => x.DocumentId, 10));
        Click(received, () => Button(received, "POST"));
        received.WaitForAssertion(() => Assert.Contains("UnPost", received.Markup), Wait);

        // The history lists the receipt with the balance it leaves, and sums it up.
        var details = host.Context.Render<ProductMasterDetailsPage>(p => p.Add(c => c.ProductMasterId, 4).Add(c => c.Product, 4));
        Click(details, () => details.FindAll("button[role=tab]").First(b => b.TextContent == "Product History"));
        details.WaitForAssertion(() => Assert.Equal(["INV3-10|30.00|30.00"], details.FindAll("tr.e-row").Select(r => r.QuerySelectorAll("td").Select(c => c.TextContent.Trim()).ToList())
            .Where(c => c[0].StartsWith("INV")).Select(c => $"{c[0]}|{c[5]}|{c[^1]}")), Wait);
        details.WaitForAssertion(() => Assert.Equal(["Main Store30.00", "Total In30.00", "Total Out0.00", "Balance30.00"], details.FindAll(".sup-child-div").Select(d => d.TextContent.Trim())), Wait);
    }

    [Fact]
    public async Task Rice_received_on_two_lines_from_another_supplier_shows_the_average_of_its_list_on_its_stock_tab_and_history()
    {
        await using var host = await SignedIn();
        // 16 at the Main Store (22 at the opening balance at 38, 6 delivered) and 4 at the City Branch (at 38): 10 and 6 more at 40.
        var posted = await SavedAndPosted(host, new GrnHeader
        {
            DocumentTypeId = 3, SupplierId = 2, CurrencyId = 1, TargetLocationId = 1, DocumentDate = DateTime.Today,
            StockDetails = [new() { ProductId = 3, Qty = 10, UnitCost = 40, Amount = 400 }, new() { ProductId = 3, Qty = 6, UnitCost = 40, Amount = 240 }],
        });
        Assert.Equal([26d, 32d], posted.StockDetails.Select(l => l.StockQuantity));

        var details = host.Context.Render<ProductMasterDetailsPage>(p => p.Add(c => c.ProductMasterId, 3).Add(c => c.Product, 3));
        List<List<string>> Rows() => details.FindAll("tr.e-row").Select(r => r.QuerySelectorAll("td").Select(c => c.TextContent.Trim()).ToList()).ToList();
        Click(details, () => details.FindAll("button[role=tab]").First(b => b.TextContent == "Stock"));
        details.WaitForAssertion(() => Assert.Contains(Rows(), c => (c[0], c[1], c[2][..Math.Min(5, c[2].Length)], c[3]) == ("Main Store", "32", "38.76", "Gulf Foods Trading")), Wait);
        // Today's lines, newest first, with the average after each, opening balances included: the one the list shows after the last.
        Click(details, () => details.FindAll("button[role=tab]").First(b => b.TextContent == "Product History"));
        details.WaitForAssertion(() => Assert.Equal(["INV3-10|38.76", "INV3-10|38.56"],
            Rows().Where(c => c[0].StartsWith("INV")).Select(c => $"{c[0]}|{c[^2]}")), Wait);
    }

    [Fact]
    public async Task Sale_return_refuses_more_than_was_delivered()
    {
        await using var host = await SignedIn();
        var toasts = Toasts(host);
        var page = host.Context.Render<SaleReturn>();
        page.WaitForAssertion(() => Assert.Contains("Retrieve from reference", page.Markup), Wait);

        page.Find(".retreive-div input[type=text]").Change("INV27-3");
        Button(page, "Retrieve from reference").Click();
        page.WaitForElement("#Qty_1", Wait).Change("30");
        Button(page, "Save").Click();

        page.WaitForAssertion(() => Assert.Contains("Returned qty &gt; ordered qty at line: 1", Text(host, toasts)), Wait);
        Assert.False(Sent(host, HttpMethod.Post, "/api/Grn/v2"));
    }

    [Fact]
    public async Task Mobile_goods_received_note_looks_up_the_typed_code()
    {
        await using var host = await SignedIn();
        var page = host.Context.Render<Mobile.StockDetailComponent>();
        page.WaitForElement(".e-carousel input", Wait).Change("6281001000028");

        page.WaitForAssertion(() => Assert.True(Sent(host, HttpMethod.Get, "/api/Grn/GetProductStockSummary?productId=2")), Wait);
        Assert.True(Sent(host, HttpMethod.Get, "/api/Helper/SearchProduct?barcode=6281001000028"));
    }

    [Fact]
    public async Task POS_inventory_invoice_shows_its_sales_and_is_unposted()
    {
        await using var host = await SignedIn();
        var page = host.Context.Render<PosInventory>(p => p.Add(x => x.DocumentId, 6));

        page.WaitForAssertion(() => Assert.Contains("Total Products Sales", page.Markup), Wait);
        Assert.Equal(["20", "0", "3", "0", "23"], page.FindAll("table tr td:nth-child(2) span:first-child, table tr td:nth-child(2) b").Select(e => e.TextContent).TakeLast(5));

        Button(page, "UnPost").Click();
        page.WaitForAssertion(() => Assert.True(Sent(host, HttpMethod.Put, "/api/Grn/V2/UnPost?Id=6")), Wait);
    }

    /// <summary>An .xlsx of the given rows, one cell a value.</summary>
    private static byte[] Sheet(params object[][] rows)
    {
        var book = new XSSFWorkbook();
        var sheet = book.CreateSheet("Lines");
        for (var r = 0; r < rows.Length; r++)
        {
            // A null row or cell is left blank, as Excel leaves an empty one out of the file.
            if (rows[r] == null) continue;
            var row = sheet.CreateRow(r);
            for (var c = 0; c < rows[r].Length; c++)
                if (rows[r][c] != null) row.CreateCell(c).SetCellValue(rows[r][c].ToString());
        }
        using var stream = new MemoryStream();
        book.Write(stream, true);
        return stream.ToArray();
    }

    /// <summary>A new goods received note with a supplier, and its Excel import open.</summary>
    private static IRenderedComponent<ImportGridStock> ImportOn(TestHost host, IRenderedComponent<GoodsRecievedNote> page)
    {
        Partner(host, page, "Aqua Springs Co.");
        page.WaitForAssertion(() => Assert.True(Editable((IRenderedComponent<IComponent>)page)), Wait);
        Click(page, () => Tool(page, "Actions"));
        var import = page.WaitForComponent<ImportGridStock>(Wait);
        Click(import, () => Button(import, "Import Excel"));
        return import;
    }

    [Fact]
    public async Task Excel_import_adds_the_sheet_lines_in_their_units_to_a_goods_received_note()
    {
        await using var host = await SignedIn();
        var page = host.Context.Render<GoodsRecievedNote>();
        var import = ImportOn(host, page);

        // The columns as the import maps them at first: code, packing, price, received quantity.
        import.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(Sheet(["P-1001", "Carton", "30", "2"], ["P-1003", "PCS", "40", "4"]), "lines.xlsx"));
        import.WaitForAssertion(() => Assert.Equal(2, import.Instance.ProductsList.Count), Wait);
        Button(import, "Save Products").Click();

        var header = page.FindComponent<StockDetailComponent>().Instance.Header;
        page.WaitForAssertion(() => Assert.Equal(2, header.StockDetails.Count(l => l.Amount > 0)), Wait);
        var carton = header.StockDetails.First();
        // A carton holds 24 pieces: the Main Store's 192 pieces are 8 cartons, and the 2 cartons count 48 pieces.
        Assert.Equal((24m, 2d, 30d, 8d, 48d), (carton.PackageUnitRatio, carton.Qty, carton.UnitCost, carton.StockQuantityConverted.Value, header.GetProductQty(1).Value));
        Assert.Equal((4d, 40d, 160d), (header.StockDetails[1].Qty, header.StockDetails[1].UnitCost, header.StockDetails[1].Amount.Value));
    }

    [Fact]
    public async Task Excel_import_passes_over_a_blank_row_and_reads_each_row_from_column_A()
    {
        await using var host = await SignedIn();
        var page = host.Context.Render<GoodsRecievedNote>();
        var import = ImportOn(host, page);

        // The second row is blank, and the third has nothing in column A.
        import.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(Sheet(["P-1001", "Carton", "30", "2"], null, [null, "PCS", "40", "4"]), "lines.xlsx"));
        import.WaitForAssertion(() => Assert.Equal(2, import.Instance.ProductsList.Count), Wait);
        var row = import.Instance.ProductsList[1];
        Assert.Equal(("", "PCS", "40", "4"), (row.ProductCode, row.Packing, row.Price, row.RecievedQty));
    }

    [Fact]
    public async Task Excel_import_needs_mapped_columns_and_a_price_column()
    {
        await using var host = await SignedIn();
        var toasts = Toasts(host);
        var page = host.Context.Render<GoodsRecievedNote>();
        var import = ImportOn(host, page);
        var file = InputFileContent.CreateFromBinary(Sheet(["P-1001", "PCS", "30", "2"]), "lines.xlsx");

        import.Instance.ColumnsList.ForEach(c => c.index = null);
        import.FindComponent<InputFile>().UploadFiles(file);
        import.WaitForAssertion(() => Assert.Contains("You Did not select any columns", Text(host, toasts)), Wait);
        Assert.Empty(import.Instance.ProductsList);

        // The configuration numbers the fields in the order they are picked, from column 1.
        Click(import, () => Button(import, "Set Excel Configuration"));
        var fields = import.WaitForComponent<Components.Utilities.SelectDataFields>(Wait);
        foreach (var (field, column) in new[] { ("ProductCode", 1), ("Packing", 2), ("Price", 3), ("RecievedQty", 4) })
        {
            fields.WaitForAssertion(() => Assert.Contains($"Column no. {column}", fields.Markup), Wait);
            var name = import.Instance.ColumnsList.First(c => c.Field == field).FieldAR;
            fields.Find("select").Change(fields.FindAll("select option").First(o => o.TextContent == name).GetAttribute("value"));
        }
        import.FindComponent<InputFile>().UploadFiles(file);
        import.WaitForAssertion(() => Assert.Single(import.Instance.ProductsList), Wait);
        var row = import.Instance.ProductsList[0];
        Assert.Equal(("P-1001", "PCS", "30", "2"), (row.ProductCode, row.Packing, row.Price, row.RecievedQty));
        import.Instance.ColumnsList.First(c => c.Field == "Price").index = null;
        Button(import, "Save Products").Click();
        import.WaitForAssertion(() => Assert.Contains("Cannot Add Products without Price", Text(host, toasts)), Wait);
        Assert.Empty(page.FindComponent<StockDetailComponent>().Instance.Header.StockDetails);
    }

    [Fact]
    public void An_adjustment_import_row_takes_a_cost_in_fractions()
    {
        // The import grid checks an edited row by these attributes.
        var row = new ImportAdjustVM { ProductCode = "P-1001", QtyDifference = "2", PhysicalQty = "10", Cost = "2.75" };
        Assert.True(System.ComponentModel.DataAnnotations.Validator.TryValidateObject(row, new(row), null, true));
    }

    [Fact]
    public async Task Line_amounts_follow_the_tax_type_and_the_line_or_invoice_discount()
    {
        await using var host = await SignedIn();
        var page = host.Context.Render<GoodsRecievedNote>();
        page.WaitForAssertion(() => Assert.Contains("Draft", page.Markup), Wait);
        var doc = page.FindComponent<StockDetailComponent>().Instance;
        GrnDetail Line(byte taxType, bool byInvoice, double? invoicePercent = null)
        {
            doc.Header.TaxType = taxType;
            doc.Header.IsDiscountByInvoice = byInvoice;
            doc.Header.DiscountPercent = invoicePercent;
            var line = new GrnDetail { Qty = 3, UnitCost = 40, DiscountAmount = 12, TaxPercentage = 15, HeaderTaxType = taxType };
            doc.CalculateValues(line);
            return line;
        }

        // Exclusive: 3 x 40 = 120, 12 off (10 %), tax 15 % of 108 = 16.2 on top.
        var exclusive = Line(2, false);
        Assert.Equal((120d, 10d, 16.2, 124.2), (exclusive.Amount.Value, exclusive.DiscountPercentage.Value, Math.Round(exclusive.TaxAmount.Value, 2), Math.Round(exclusive.FxNet.Value, 2)));
        // Inclusive: the 108 after discount already holds its tax, 108 - 108 / 1.15.
        var inclusive = Line(1, false);
        Assert.Equal((14.09, 108d), (Math.Round(inclusive.TaxAmount.Value, 2), inclusive.FxNet.Value));
        // By invoice: the header's 5 % replaces the line's own discount.
        var byInvoice = Line(2, true, 5);
        Assert.Equal((6d, 17.1), (byInvoice.DiscountAmount.Value, Math.Round(byInvoice.TaxAmount.Value, 2)));
    }

    [Fact]
    public async Task Suppliers_are_listed_added_and_a_repeated_name_is_refused()
    {
        await using var host = await SignedIn();
        var page = host.Context.Render<Suppliers>();
        page.WaitForAssertion(() => Assert.Contains("Gulf Foods Trading", page.Markup), Wait);

        void Add(string name, string otherCurrency = null)
        {
            Click(page, () => Tool(page, "Add"));
            page.WaitForElement(".e-dialog input[maxlength='100']", Wait).Input(name);
            page.Find(".e-dialog input[maxlength='100']").Change(name);
            page.Find(".e-dialog select.e-dropdownlist").Change("0");
            if (otherCurrency != null)
            {
                var currencies = page.Find(".e-dialog .e-multiselect select");
                currencies.Change(currencies.QuerySelectorAll("option").First(o => o.TextContent == otherCurrency).GetAttribute("value"));
                page.WaitForAssertion(() => Assert.Contains(otherCurrency, page.Find(".e-dialog .e-chips-collection").TextContent), Wait);
            }
            page.FindAll(".e-dialog button").First(b => b.TextContent == "Add").Click();
        }

        Task<List<ViewModels.Partners.SupplierDto>> All() => host.Get<HttpClient>().GetFromJsonAsync<List<ViewModels.Partners.SupplierDto>>("api/Supplier/GetAllSuppliers");
        int Posts() => host.Sent.Count(r => r.Method == HttpMethod.Post && r.RequestUri!.AbsolutePath == "/api/Supplier");

        var toasts = Toasts(host);
        Add("Nile Traders", "USD");
        // The save handler reloads the list and refreshes the grid, which closes the dialog.
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".e-dialog input[maxlength='100']")), Wait);
        Assert.Equal(1, Posts());
        Assert.Contains("Nile Traders", page.Markup);
        Assert.Equal("SUP-3", (await All()).Last().SupplierCode);
        // The other currency picked for the new supplier is stored with it.
        var currencies = await host.Get<HttpClient>().GetFromJsonAsync<List<ViewModels.Partners.PartnerCurrencyDto>>("api/Supplier/GetSupplierCurrencies?PartnerId=3");
        Assert.Equal([(byte)2], currencies.Select(c => c.CurrencyId));

        Add("Aqua Springs Co.");
        page.WaitForAssertion(() => Assert.Contains("Supplier already exists", Text(host, toasts)), Wait);
        Assert.Equal(1, Posts());
    }

    [Fact]
    public async Task A_supplier_that_a_document_names_is_kept_with_the_servers_message_and_another_is_deleted()
    {
        await using var host = await SignedIn();
        await host.Get<Services.General.SupplierService>().AddSupplier(new() { SupplierName = "Nile Traders", CurrencyId = 1, CountryId = 1 });
        var toasts = Toasts(host);
        var page = host.Context.Render<Suppliers>();
        async Task<string> Names() => string.Join(",", (await host.Get<HttpClient>().GetFromJsonAsync<List<ViewModels.Partners.SupplierDto>>("api/Supplier/GetAllSuppliers")).Select(s => s.SupplierName));
        async Task<string> Delete(string name)
        {
            var shown = toasts.Count;
            Click(page, () => page.FindAll("tr").Last(r => r.TextContent.Contains(name)).QuerySelector("button[title=Delete]"));
            Click(page, () => Button(page, "Yes"));
            page.WaitForAssertion(() => Assert.Equal(shown + 1, toasts.Count), Wait);
            // Drawn on the renderer's thread, once the page has drawn what it had to.
            return await page.InvokeAsync(() => Text(host, toasts));
        }

        // The draft goods received note INV3-2 names Gulf Foods.
        Assert.Contains("cannot be deleted", await Delete("Gulf Foods Trading"));
        Assert.Contains("Gulf Foods Trading", await Names());
        Assert.Contains("Supplier deleted", await Delete("Nile Traders"));
        Assert.Equal("Aqua Springs Co.,Gulf Foods Trading", await Names());
    }
}
