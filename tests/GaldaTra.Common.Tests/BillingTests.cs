using System.Net.Http.Json;
using Bunit;
using GaldaTra.Common.Pages.Billing;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper.BillingAuth;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Services.BillingServices;

namespace GaldaTra.Common.Tests;

public class BillingTests
{
    private static async Task<(TestHost Host, Dictionary<string, string> Session)> Till()
    {
        var host = new TestHost();
        var (local, session) = host.UseBrowserStorage();
        var response = await host.Get<HttpClient>().PostAsJsonAsync("api/Auth/Login", new { Email = "admin", Password = "Admin@123" });
        local["token"] = response.Headers.GetValues("token").Single();
        local["refreshToken"] = response.Headers.GetValues("refreshToken").Single();
        local["CompanyId"] = "1";
        local["LocationId"] = "1";
        return (host, session);
    }

    /// <summary>
    /// The billing page in its layout, as the POS sign-in leaves it: the shift opened, the layout
    /// online so that it fills the POS store from the stand-in; Online then answers the browser's
    /// online check.
    /// </summary>
    private static async Task<(TestHost Host, IRenderedComponent<BillingLoading> Cut, PosPageMin Page, BunitJSInterop Js)> OpenBilling()
    {
        var (host, _) = await Till();
        await host.Get<BillingAuthService>().CreateUserShift(new NewUserShiftView { Id = "1", Password = "Admin@123", DeviceInfo = "GalneZa POS", LocationId = 1, CompanyId = 1, OpeningBalance = 500 });
        var cut = host.Context.Render<BillingLoading>(p => p.Add(l => l.Body, b => { b.OpenComponent<PosPageMin>(0); b.CloseComponent(); }));
        cut.WaitForElement("#Barcode-line", TimeSpan.FromSeconds(30));
        return (host, cut, cut.FindComponent<PosPageMin>().Instance, host.Context.JSInterop);
    }

    private static void Offline(TestHost host) => host.Context.JSInterop.Setup<bool>("getOnlineStatus").SetResult(false);

    /// <summary>Fires an event on the page, again when a re-render (the clock, the printer status) replaced its handler first.</summary>
    private static void Fire(Action fire)
    {
        for (var i = 0; ; i++)
        {
            try { fire(); return; }
            catch (Bunit.Rendering.UnknownEventHandlerIdException) when (i < 5) { }
        }
    }

    private static void Type(IRenderedComponent<BillingLoading> cut, string selector, string text) => Fire(() => cut.Find(selector).Input(text));

    private static void Scan(IRenderedComponent<BillingLoading> cut, string code)
    {
        Type(cut, "#Barcode-line", code);
        Fire(() => cut.Find("#Barcode-line").KeyDown(new KeyboardEventArgs { Key = "Enter", Code = "Enter" }));
    }

    private static void Press(IRenderedComponent<BillingLoading> cut, string text) =>
        Fire(() => cut.FindAll(".button, .payment-type, .final-button, button").First(b => b.TextContent.Trim() == text).Click());

    [Fact]
    public async Task Two_items_scanned_and_paid_by_card_and_cash_make_a_paid_invoice_with_change()
    {
        var (host, cut, page, _) = await OpenBilling();
        await using var _ = host;
        Offline(host);
        Scan(cut, "6281000000011");
        cut.WaitForAssertion(() => Assert.Single(page.PosInvoice.InvoiceDetails), TimeSpan.FromSeconds(10));
        Thread.Sleep(3000); Console.WriteLine("ERR1 " + page.ErrorMessage + " ID " + page.PosInvoice.Id + " LINES " + string.Join(",", page.PosInvoice.InvoiceDetails.Select(d => d.ProductCode + "x" + d.Quantity)));
        Scan(cut, "2*6281000000028");
        Thread.Sleep(3000); using (var db = await host.Get<SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface.ISqliteWasmDbContextFactory<POSDbContext>>().CreateDbContextAsync()) Console.WriteLine("DB " + string.Join(";", db.Invoices.Select(i => i.Id + ":" + i.StatusId)) + " DET " + string.Join(";", db.InvoiceDetails.Select(d => d.InvoiceHeaderId + ":" + d.ProductCode)));
        Console.WriteLine("ERR " + page.ErrorMessage + " ID " + page.PosInvoice.Id + " LINES " + string.Join(",", page.PosInvoice.InvoiceDetails.Select(d => d.ProductCode + "x" + d.Quantity)));
        cut.WaitForAssertion(() => Assert.Equal(2, page.PosInvoice.InvoiceDetails.Count), TimeSpan.FromSeconds(10));
        Console.WriteLine("TOTAL " + page.Total + " TAX " + page.PosInvoice.TaxAmount);
        Press(cut, "PAY");
        cut.WaitForElement("#Amount-line");
        Type(cut, "#Amount-line", "10");
        Press(cut, "Card");
        cut.WaitForAssertion(() => Assert.Single(page.PosInvoice.InvoicePayments), TimeSpan.FromSeconds(10));
        Type(cut, "#Amount-line", "20");
        Press(cut, "Cash");
        cut.WaitForAssertion(() => Assert.Equal(2, page.PosInvoice.StatusId), TimeSpan.FromSeconds(10));
        Console.WriteLine("BAL " + page.Balance);
    }

    private static void Click(IRenderedComponent<IComponent> cut, string text) =>
        cut.FindAll("button").First(b => b.TextContent.Trim() == text).Click();

    [Fact]
    public async Task A_cashier_without_a_shift_opens_one_at_the_POS_sign_in_and_goes_on_to_billing()
    {
        var (host, session) = await Till();
        await using var _ = host;
        var cut = host.Context.Render<BillingLoginComp>(p => p.Add(c => c.Visibility, true));
        cut.WaitForState(() => cut.Instance.IsRender, TimeSpan.FromSeconds(10));
        cut.Find("input[type=password]").Change("Admin@123");
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Contains("User Has No Active Shift!", cut.Markup), TimeSpan.FromSeconds(10));
        Click(cut, "Yes");
        cut.WaitForAssertion(() => Assert.Equal("500.00", cut.Find("#PasswordDialogeBox .e-numeric input").GetAttribute("value")), TimeSpan.FromSeconds(10));
        Console.WriteLine(cut.Find("#PasswordDialogeBox").OuterHtml);
        Click(cut, "Ok");
        var nav = host.Get<NavigationManager>();
        cut.WaitForAssertion(() => Assert.EndsWith("/POS/Billing", nav.Uri), TimeSpan.FromSeconds(10));
        Assert.True((await host.Get<BillingHelperMethods>().GetShiftUserIdFromClaimsAsync()).shiftUserId > 0);
    }
}
