using System.Net.Http.Json;
using AngleSharp.Dom;
using Bunit;
using GaldaTra.Common.Pages.Transactions.TransactionDetail;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.ViewModels.Documents;
using Microsoft.AspNetCore.Components;

namespace GaldaTra.Common.Tests;

/// <summary>Inventory transactions (purchases, sales, adjustments, their documents) and suppliers.</summary>
public class TransactionsTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>Signed in as admin, with the company and location that the home page chooses.</summary>
    private static async Task<TestHost> SignedIn()
    {
        var host = new TestHost();
        await host.SignIn();
        host.Store("CompanyId", "1");
        host.Store("LocationId", "1");
        await host.Get<SharedAuthService>().GetActiveUserCompany();
        return host;
    }

    private static IElement Button<T>(IRenderedComponent<T> page, string text) where T : IComponent =>
        page.FindAll("button").First(b => b.TextContent.Trim() == text);

    private static Task<GrnHeader> Stored(TestHost host, int id) =>
        host.Get<HttpClient>().GetFromJsonAsync<GrnHeader>($"api/Grn/Header/{id}");

    [Fact]
    public async Task Goods_received_note_takes_a_supplier_and_lines_by_code_and_saves_them()
    {
        await using var host = await SignedIn();
        var page = host.Context.Render<GoodsRecievedNote>();
        page.WaitForAssertion(() => Assert.Contains("Draft", page.Markup), Wait);

        page.FindAll("select.e-dropdownlist")[0].Change("0");
        page.WaitForAssertion(() => Assert.NotNull(page.FindAll("button.e-tbar-btn").First(b => b.TextContent == "Add")), Wait);
        page.FindAll("button.e-tbar-btn").First(b => b.TextContent == "Add").Click();
        page.WaitForElement("#ProductCode_1", Wait).Change("P-1001");
        // The supplier's own reference for the product replaces the typed SKU.
        page.WaitForAssertion(() => Assert.Equal("AQ-500", page.Find("#ProductCode_1").GetAttribute("value")), Wait);
        page.Find("#Qty_1").Change("10");
        Button(page, "Save").Click();

        page.WaitForAssertion(() => Assert.EndsWith("/BO/GoodsReceivedNote/7", host.Get<NavigationManager>().Uri), Wait);
        var line = (await Stored(host, 7)).StockDetails.Single();
        Assert.Equal(("AQ-500", 10d, 1.2, 12d, 1.8), (line.ProductCode, line.Qty, line.UnitCost, line.Amount.Value, line.TaxAmount.Value));
    }
}
