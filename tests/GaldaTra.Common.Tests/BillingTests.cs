/*
 * Drives the point-of-sale till end to end through bUnit, acting as a cashier would: it scans
 * codes, presses buttons and calls component methods. Each test builds a TestHost and signs in
 * over its HttpClient, which puts tokens, company and location into browser storage. It then opens
 * a shift and renders BillingLoading with PosPageMin as its body. The helpers are meant to run in
 * order: Till, then OpenBilling (with an optional back-office step before the shift opens), then
 * Offline, then Scan, Press, Type and PayCash. Checks read page properties, markup, JS interop
 * calls, the local POS database and server answers, each waited for up to the shared Wait.
 */
using System.Net.Http.Json;
using System.Text;
using Bunit;
using GaldaTra.Common.Components.BillingComponents;
using GaldaTra.Common.Pages.Billing;
using GaldaTra.Common.Pages.PointofSales;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingAuth;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Tests;

public class BillingTests
{
    /// <summary>
    /// Signs in the way the till expects before any page renders, and hands back the session
    /// storage for tests that render the sign-in component themselves.
    /// </summary>
    private static async Task<(TestHost Host, Dictionary<string, string> Session)> Till()
    {
        // A new host per call, so every test starts from its own server data and local store;
        // tests dispose it with await using.
        var host = new TestHost();
        // The till speaks English here, whatever language another test left as the default.
        host.Get<LanguageHelper>().LangCode = "en";
        // Local storage is what the pages read their token, company and location from, so it has
        // to be filled before OpenBilling renders anything.
        var (local, session) = host.UseBrowserStorage();
        // The login answer carries the tokens in response headers, not in its body; Single throws
        // if a header is missing or repeated, which stops the test at sign-in rather than at a
        // later, less clear step.
        var response = await host.Get<HttpClient>().PostAsJsonAsync("api/Auth/Login", new { Email = "admin", Password = "Admin@123" });
        local["token"] = response.Headers.GetValues("token").Single();
        local["refreshToken"] = response.Headers.GetValues("refreshToken").Single();
        // Company 1 and location 1 match the CompanyId and LocationId the shift is opened with in
        // OpenBilling.
        local["CompanyId"] = "1";
        local["LocationId"] = "1";
        return (host, session);
    }

    /// <summary>
    /// The billing page in its layout, as the POS sign-in leaves it: the shift opened, the layout
    /// online so that it fills the POS store from the stand-in; Online then answers the browser's
    /// online check.
    /// </summary>
    private static async Task<(TestHost Host, IRenderedComponent<BillingLoading> Cut, PosPageMin Page, BunitJSInterop Js)> OpenBilling(Func<TestHost, Task> first = null)
    {
        // Only the host is kept; the session dictionary is needed just by the sign-in test.
        var (host, _) = await Till();
        // The optional step runs before the shift is opened and before the page loads, so a
        // product disabled, a product created or a policy changed in it is already in place when
        // the till fills its store.
        if (first is not null) await first(host);
        // Opens the shift with an opening balance of 500, which the end-of-shift handover later
        // counts as its opening balance (500 plus 18.18 of cash sales gives the book value of
        // 518.18).
        await host.Get<BillingAuthService>().CreateUserShift(new NewUserShiftView { Id = "1", Password = "Admin@123", DeviceInfo = "GalneZa POS", LocationId = 1, CompanyId = 1, OpeningBalance = 500 });
        // The layout and page read the current address, so the navigation has to happen before
        // Render.
        host.Get<NavigationManager>().NavigateTo("/POS/Billing");
        // PosPageMin is written into the layout's Body fragment by hand, the way a routed page
        // would sit inside BillingLoading.
        var cut = host.Context.Render<BillingLoading>(p => p.Add(l => l.Body, b => { b.OpenComponent<PosPageMin>(0); b.CloseComponent(); }));
        // The barcode input only appears once the page has loaded its data; every later Scan
        // relies on it.
        cut.WaitForElement("#Barcode-line", Wait);
        return (host, cut, cut.WaitForComponent<PosPageMin>(Wait).Instance, host.Context.JSInterop);
    }

    /// <summary>
    /// Makes the browser's online check answer false from now on. This keeps the sale in the local
    /// POS store instead of sending it to the server, until a test sets the result back to true.
    /// </summary>
    private static void Offline(TestHost host) => host.Context.JSInterop.Setup<bool>("getOnlineStatus").SetResult(false);

    /// <summary>Fires an event on the page, again when a re-render (the clock, the printer status) replaced its handler first.</summary>
    private static void Fire(Action fire)
    {
        // Tries up to six times in all: the filter lets the first five stale-handler failures pass
        // silently, and a sixth failure is thrown to the test.
        for (var i = 0; ; i++)
        {
            // Any exception other than UnknownEventHandlerIdException is thrown at once, on the
            // first try.
            try { fire(); return; }
            catch (Bunit.Rendering.UnknownEventHandlerIdException) when (i < 5) { }
        }
    }

    /// <summary>
    /// Waits for the field first, because Find throws at once when the element is not yet rendered.
    /// </summary>
    private static void Type(IRenderedComponent<BillingLoading> cut, string selector, string text)
    {
        cut.WaitForElement(selector, Wait);
        Fire(() => cut.Find(selector).Input(text));
    }

    /// <summary>
    /// Types the code and presses Enter in one step, then waits for the till to clear its line, which
    /// it does once it has handled the scan (a first line's invoice made), as the next scan needs.
    /// </summary>
    private static void Scan(IRenderedComponent<BillingLoading> cut, string code)
    {
        // The scan field can be briefly absent while the page re-renders after the previous scan.
        cut.WaitForElement("#Barcode-line", Wait);
        // Input and Enter are sent inside one dispatcher call, so no render can swap the field's
        // handlers between them; a stale handler still makes Fire repeat both steps together.
        Fire(() => cut.InvokeAsync(() =>
        {
            cut.Find("#Barcode-line").Input(code);
            cut.Find("#Barcode-line").KeyDown(new KeyboardEventArgs { Key = "Enter", Code = "Enter" });
        }).GetAwaiter().GetResult());
        // A missing value attribute counts as empty. An error keeps the scan from finishing, so a
        // test that expects a refusal scans an empty code next.
        cut.WaitForAssertion(() => Assert.Equal("", cut.Find("#Barcode-line").GetAttribute("value") ?? ""), Wait);
    }

    /// <summary>Clicks the element showing the text, once the markup has it.</summary>
    private static void Press(IRenderedComponent<IComponent> cut, string text, string clickable = ".button, .payment-type, .final-button, .option-type, button")
    {
        // Matches on the whole trimmed text, so "Cash" does not pick a button reading "Cash Out".
        // The default selector covers the till's button styles; the sign-in and replacement tests
        // pass a narrower one.
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(clickable), b => b.TextContent.Trim() == text), Wait);
        // Looks the element up again inside Fire, so a retry clicks the element from the newest
        // render.
        Fire(() => cut.FindAll(clickable).First(b => b.TextContent.Trim() == text).Click());
    }

    /// <summary>
    /// One long limit for every wait, because the page reaches most states only after HTTP calls,
    /// timers and database writes finish.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    [Fact]
    public void The_customer_dialog_takes_Saudi_Moroccan_and_Russian_numbers_of_their_national_length()
    {
        // Needs no host: the phone rules are checked on the service alone.
        var countries = new CountryService();
        Assert.True(countries.IsValidPhoneNumber("+966 55 111 2233", "SA"));
        Assert.True(countries.IsValidPhoneNumber("612345678", "MA"));
        Assert.True(countries.IsValidPhoneNumber("+7 912 345 6789", "RU"));
        // A Saudi number given without its country code comes back with +966 in front and no
        // spaces.
        Assert.Equal("+966551112233", countries.FormatPhoneNumber("551112233", "SA"));
    }

    [Fact]
    public async Task Two_items_scanned_and_paid_by_card_and_cash_make_a_paid_invoice_its_change_and_its_receipt()
    {
        // Left online until after OpenBilling, so the layout fills the POS store from the server
        // first; only then is the till taken offline.
        var (host, cut, page, js) = await OpenBilling();
        await using var _ = host;
        Offline(host);
        Scan(cut, "6281001000011");
        cut.WaitForAssertion(() => Assert.Single(page.PosInvoice.InvoiceDetails), Wait);
        // The 2* prefix sets the quantity: one item at 2.30 plus two at 8.625 (7.50 plus 15% tax)
        // gives 2.30 + 17.25 = 19.55.
        Scan(cut, "2*6281001000028");
        cut.WaitForAssertion(() => Assert.Equal(2, page.PosInvoice.InvoiceDetails.Count), Wait);
        cut.WaitForAssertion(() => Assert.Equal(19.55m, page.Total), Wait);
        Press(cut, "PAY");
        cut.WaitForElement("#Amount-line", Wait);
        // 10 of the 19.55 is paid by card first; the invoice stays open with one payment.
        Type(cut, "#Amount-line", "10");
        Press(cut, "Card");
        cut.WaitForAssertion(() => Assert.Single(page.PosInvoice.InvoicePayments), Wait);
        Type(cut, "#Amount-line", "20");
        // 20 more in cash brings the paid amount to 30, so the invoice is paid (status 2) and the
        // balance shows the change as 19.55 - 30 = -10.45.
        Press(cut, "Cash");
        cut.WaitForAssertion(() => Assert.Equal(2, page.PosInvoice.StatusId), Wait);
        cut.WaitForAssertion(() => Assert.Equal(-10.45m, page.Balance), Wait);
        // The receipt is saved through the saveAsFile call, with a file name starting with the
        // invoice code.
        cut.WaitForAssertion(() => Assert.Contains(js.Invocations, i => i.Identifier == "saveAsFile" && ((string)i.Arguments[0]).StartsWith("INV-")), Wait);
        var store = host.Get<ISqliteWasmDbContextFactory<POSDbContext>>();
        cut.WaitForAssertion(() =>
        {
            using var db = store.CreateDbContextAsync().Result;
            // In the local store the payments add up to the invoice's 19.55, and the 10.45 of
            // change is kept apart as ExtraAmount.
            Assert.Equal((2, 19.55m, 10.45m), (db.Invoices.Single().StatusId, db.InvoicePayments.Sum(p => p.Amount), db.InvoicePayments.Sum(p => p.ExtraAmount)));
        }, Wait);
    }

    /// <summary>
    /// Overload for a sale with no step before the till opens.
    /// </summary>
    private static Task<(TestHost Host, IRenderedComponent<BillingLoading> Cut, PosPageMin Page)> OfflineSale(params string[] codes) => OfflineSale(null, codes);

    /// <summary>Scans the codes offline on a till opened after the first step.</summary>
    private static async Task<(TestHost Host, IRenderedComponent<BillingLoading> Cut, PosPageMin Page)> OfflineSale(Func<TestHost, Task> first, params string[] codes)
    {
        var (host, cut, page, _) = await OpenBilling(first);
        Offline(host);
        // Pairs each code with its position, so after the n-th scan the invoice must hold n lines.
        // This holds only when every code is a different product, since a repeated code adds to
        // its line.
        foreach (var (code, i) in codes.Select((c, i) => (c, i)))
        {
            Scan(cut, code);
            cut.WaitForAssertion(() => Assert.Equal(i + 1, page.PosInvoice.InvoiceDetails.Count), Wait);
        }
        return (host, cut, page);
    }

    [Fact]
    public async Task Item_lines_add_up_a_repeated_code_and_refuse_unknown_disabled_and_absurd_quantities()
    {
        // The rice is disabled in the back office (its details page's switch) before the till opens.
        var (host, cut, page) = await OfflineSale(h => h.Get<ProductsService>().ProductActiveState(3, true), "6281001000011");
        await using var _ = host;
        // The same code with 3* adds to the existing line instead of making a new one: 1 + 3 = 4,
        // kept as the string "4".
        Scan(cut, "3*6281001000011");
        cut.WaitForAssertion(() => Assert.Equal("4", page.PosInvoice.InvoiceDetails.Single().Quantity), Wait);
        // Each refused code is matched by a part of its error text: a deactivated product, an
        // unknown code, and a quantity of 200000, which the till counts as invalid.
        foreach (var (code, error) in new[] { ("6281001000035", "Deactivated"), ("123", "could not be found"), ("200000*6281001000011", "quantity entered is invalid") })
        {
            Scan(cut, code);
            cut.WaitForAssertion(() => Assert.Contains(error, page.ErrorMessage), Wait);
            // The empty scan lets the next code be tried on its own.
            Scan(cut, "");
        }
        // Only the first line is left, 4 at 2.30 = 9.20, so none of the refused scans added
        // anything.
        cut.WaitForAssertion(() => Assert.Equal(9.20m, page.Total), Wait);
        Assert.Single(page.PosInvoice.InvoiceDetails);
    }

    [Fact]
    public async Task A_product_created_in_the_back_office_is_sold_by_its_barcode_at_its_price()
    {
        var (host, cut, page) = await OfflineSale(h => h.NewProduct("Sparkling Water 330ml", "6281001000110", 3.75m), "6281001000110");
        await using var _ = host;
        var line = page.PosInvoice.InvoiceDetails.Single();
        Assert.Equal(("Sparkling Water 330ml", 3.75m, 3.75m), (line.ProductDescription, line.Price, page.Total));
    }

    [Fact]
    public async Task Tax_comes_out_of_inclusive_prices_and_discounts_by_percent_and_by_amount_lower_the_lines()
    {
        // The company's retail prices include tax (its policy 26, set on the policies page).
        var (host, cut, page) = await OfflineSale(h => h.Get<PolicySetupService>().UpdatePolicy(new ViewModels.GeneralViewModels.Policy { Id = 26, PolicyValue = true }), "6281001000035", "6281001000011");
        await using var _ = host;
        var rice = page.PosInvoice.InvoiceDetails[0];
        // With tax inside the price, the first line's net amount is 39.13 and its tax 39.13 × 0.15
        // = 5.8695.
        cut.WaitForAssertion(() => Assert.Equal((39.13m, 5.8695m), (rice.Amount, rice.Tax)), Wait);
        cut.WaitForAssertion(() => Assert.Equal(47.00m, page.Total), Wait);
        var modal = cut.WaitForComponent<DiscountModal>(Wait).Instance;
        // Sets which modal field the keys go to, types the keys and confirms, all in one
        // dispatcher call, like a cashier at the modal's keypad.
        async Task Discount(byte input, params string[] keys)
        {
            await cut.InvokeAsync(() =>
            {
                modal.InputHighligted = input;
                foreach (var key in keys) modal.HandleNumKeyClicked(key);
                modal.DiscountConfirmed();
            });
        }
        // A 25% discount is refused with the percentage limit message, and the total stays as it
        // was.
        await Discount(2, "2", "5");
        cut.WaitForAssertion(() => Assert.Contains("Discount Percentage Exceeded", page.ErrorMessage), Wait);
        // The clear button empties the typed 25 before the next discount is entered.
        await cut.InvokeAsync(modal.HandleClearClicked);
        await Discount(2, "1", "0");
        // 10% off 47.00 gives 42.30. The first line drops by the same 10%: 39.13 × 0.9 = 35.217
        // net and 5.8695 × 0.9 = 5.28255 tax.
        cut.WaitForAssertion(() => Assert.Equal(42.30m, page.Total), Wait);
        Assert.Equal((35.217m, 5.28255m), (rice.Amount, rice.Tax));
        // The discount shown includes its tax, as the policy says: 4.70, not 4.09.
        cut.WaitForAssertion(() => Assert.Contains("4.70", cut.Find(".discount-info").TextContent), Wait);
        // Switches to discount type 3, then enters 0.345 in field 1. The check below is on the
        // second line's net amount, which comes to 1.439.
        await cut.InvokeAsync(() => { modal.ChangeDiscountType(3); modal.InputHighligted = 3; modal.HandleNumKeyClicked("2"); });
        await Discount(1, "0", ".", "3", "4", "5");
        cut.WaitForAssertion(() => Assert.Equal(1.439m, page.PosInvoice.InvoiceDetails[1].Amount), Wait);
    }

    [Fact]
    public async Task A_held_invoice_leaves_the_screen_and_comes_back_once_by_its_barcode_as_a_pending_copy_with_its_lines()
    {
        // Two lines: 2.30 and 8.625, so the recalled copy totals 10.925, shown as 10.92.
        var (host, cut, page) = await OfflineSale("6281001000011", "6281001000028");
        await using var _ = host;
        var held = page.PosInvoice;
        // Holding takes the invoice off the screen (a new empty one takes its place) and gives the
        // held one status 3.
        Press(cut, "HOLD");
        cut.WaitForAssertion(() => Assert.Empty(page.PosInvoice.InvoiceDetails), Wait);
        cut.WaitForAssertion(() => Assert.Equal(3, held.StatusId), Wait);
        // Opens the recall modal from the page and calls the invoice by the given barcode.
        async Task Recall(string barcode)
        {
            await cut.InvokeAsync(() => page.HandleRetrieveClicked(null));
            var modal = cut.WaitForComponent<HoldRetrivalModal>(Wait).Instance;
            await cut.InvokeAsync(() => { modal.Barcode = barcode; modal.CallHoldedInvoice(); });
        }
        // An unknown barcode is refused as not a valid barcode.
        await Recall("123");
        cut.WaitForAssertion(() => Assert.Contains("Valid Barcode", page.ErrorMessage), Wait);
        await Recall(held.Barcode);
        cut.WaitForAssertion(() => Assert.Equal(2, page.PosInvoice.InvoiceDetails.Count), Wait);
        // What comes back is a new invoice in status 1 with the same lines and total, pointing to
        // the held invoice through CalledInvoiceGuid.
        cut.WaitForAssertion(() => Assert.Equal((1, 10.92m, held.InvoiceGuid), (page.PosInvoice.StatusId, page.Total, page.PosInvoice.CalledInvoiceGuid)), Wait);
        // Once its copy is paid, the held invoice does not come back again.
        PayCash(cut, page, "20");
        // After the copy is paid, the same barcode finds no held invoice.
        await Recall(held.Barcode);
        cut.WaitForAssertion(() => Assert.Contains("No Holded Invoice is Found", page.ErrorMessage), Wait);
    }

    [Fact]
    public async Task A_hold_by_a_cashier_without_the_hold_permission_is_refused_and_the_invoice_stays_open()
    {
        var (host, cut, page) = await OfflineSale("6281001000011");
        await using var _ = host;
        var store = host.Get<ISqliteWasmDbContextFactory<POSDbContext>>();
        // The permission is removed from the local store after the till has opened, so the hold
        // check reads it at the moment HOLD is pressed.
        await using (var db = await store.CreateDbContextAsync())
        {
            db.UserPermissins.RemoveRange(db.UserPermissins.Where(p => p.UserId == 1 && p.PermName == "Get hold receipt"));
            await db.SaveChangesAsync();
        }
        Press(cut, "HOLD");
        // The refusal shows a message naming the permission, and the local invoice is still the
        // single open one, status 1.
        cut.WaitForAssertion(() => Assert.Contains("Permission", page.ErrorMessage), Wait);
        await using (var db = await store.CreateDbContextAsync())
            Assert.Equal(1, db.Invoices.Single().StatusId);
    }

    /// <summary>
    /// Pays the whole sale in one cash payment and waits for the paid status; the amount must cover
    /// the total.
    /// </summary>
    private static void PayCash(IRenderedComponent<BillingLoading> cut, PosPageMin page, string amount)
    {
        Press(cut, "PAY");
        cut.WaitForElement("#Amount-line", Wait);
        Type(cut, "#Amount-line", amount);
        Press(cut, "Cash");
        cut.WaitForAssertion(() => Assert.Equal(2, page.PosInvoice.StatusId), Wait);
    }

    [Fact]
    public async Task A_sale_paid_at_the_till_counts_in_the_dashboards_current_shift_sales_tax_and_cashiers()
    {
        var (host, cut, page, _) = await OpenBilling();
        await using var _ = host;
        // This test stays online, so the sale is sent to the server, where the dashboard reads it.
        Scan(cut, "2*6281001000011");
        cut.WaitForAssertion(() => Assert.Equal(4.60m, page.Total), Wait);
        // 2 × 2.30 = 4.60: 4.00 net and 0.60 tax, paid with 5.
        PayCash(cut, page, "5");
        // The billing components are removed before the dashboard is opened on the same host.
        await host.Context.DisposeComponentsAsync();

        // The Main Store's open shift held a paid invoice of 150.00 with 19.57 tax; now its cashier's session is open.
        var app = host.Open("/BO/Dashboard");
        string Card(string title) => app.FindAll(".dashboard-card").Single(c => c.TextContent.Contains(title)).TextContent;
        // 150.00 already in the shift plus this sale's 4.60 gives 154.60; the tax is 19.57 + 0.60
        // = 20.17.
        app.WaitForAssertion(() => Assert.Contains("154.60SAR", Card("Current Shift Total Sales")), Wait);
        Assert.Contains("20.17SAR", Card("Current Shift Tax Collected"));
        // This cashier's session joins the shift's other user, one of two active.
        Assert.Contains("1 / 2 Cashier(s)", Card("Current Active Shift Users"));
    }

    [Fact]
    public async Task A_paid_line_returned_makes_a_credit_note_that_pays_a_new_sale_once()
    {
        var (host, cut, page) = await OfflineSale("6281001000011");
        await using var _ = host;
        PayCash(cut, page, "5");
        var paid = page.PosInvoice.Barcode;
        // Invokes the modal's callback directly rather than clicking the button that raises it.
        await cut.InvokeAsync(() => cut.FindComponent<ReplacementRetrievalModal>().Instance.GoToReplacementPage.InvokeAsync());
        var replacement = cut.WaitForComponent<ReplacementPage>(Wait);
        await cut.InvokeAsync(async () =>
        {
            // Input type 2 makes EnterClicked look the bill up by the barcode set in BillCode.
            replacement.Instance.SelectedInputType = 2;
            replacement.Instance.BillCode = paid;
            await replacement.Instance.EnterClicked();
        });
        cut.WaitForAssertion(() => Assert.Single(replacement.Instance.OriginalBill.InvoiceDetails), Wait);
        // Moves every line of the original bill to the return side, then completes the return,
        // which makes the credit note.
        await cut.InvokeAsync(async () => { replacement.Instance.MoveAllRight(); await replacement.Instance.ReplaceClicked(); });
        cut.WaitForAssertion(() => Assert.Equal("Replacement Completed", replacement.Instance.Message), Wait);
        string creditNote;
        await using (var db = await host.Get<ISqliteWasmDbContextFactory<POSDbContext>>().CreateDbContextAsync())
            creditNote = db.Invoices.Single(i => i.CalledInvoiceGuid != "").Barcode;

        Scan(cut, "6281001000028");
        cut.WaitForAssertion(() => Assert.Single(page.PosInvoice.InvoiceDetails), Wait);
        await cut.InvokeAsync(() => page.RetrievalConfirmed(creditNote));
        // The new sale of 8.625 less the credit note's 2.30 leaves 6.325, shown as 6.32.
        cut.WaitForAssertion(() => Assert.Equal(6.32m, page.Balance), Wait);
        await cut.InvokeAsync(() => page.RetrievalConfirmed(creditNote));
        // A second use of the same credit note is refused as already used, and the balance is not
        // lowered again.
        cut.WaitForAssertion(() => Assert.Contains("already used", page.ErrorMessage), Wait);
    }

    [Fact]
    public async Task A_credit_note_returns_one_of_a_paid_line_of_three_and_the_till_shows_amounts_to_the_companys_two_decimals()
    {
        var (host, cut, page, _) = await OpenBilling();
        await using var _ = host;
        Scan(cut, "3*6281001000028");
        PayCash(cut, page, "30");
        var paid = page.PosInvoice.Barcode;
        await cut.InvokeAsync(() => cut.FindComponent<ReplacementRetrievalModal>().Instance.GoToReplacementPage.InvokeAsync());
        var replacement = cut.WaitForComponent<ReplacementPage>(Wait);
        // This time the input type is left as the page sets it.
        await cut.InvokeAsync(async () => { replacement.Instance.BillCode = paid; await replacement.Instance.EnterClicked(); });
        // The bill's line of 3 at 7.50 with 15% tax: 25.875.
        cut.WaitForAssertion(() => Assert.Contains("25.88", replacement.Find("[id='1'] tbody tr").TextContent), Wait);
        Fire(() => replacement.Find("[id='1'] tbody tr").Click());
        await cut.InvokeAsync(replacement.Instance.MoveRight);
        // Taps 1 on the return keypad, so one of the three items is returned.
        Press(replacement, "1", ".num");
        // One item of 7.50 with 15% tax is 8.625, shown as 8.63.
        cut.WaitForAssertion(() => Assert.Contains("8.63", replacement.Find(".replacement-bill .payment-info").TextContent), Wait);
        await cut.InvokeAsync(replacement.Instance.ReplaceClicked);
        cut.WaitForAssertion(() => Assert.Equal("Replacement Completed", replacement.Instance.Message), Wait);
        var (shiftUserId, _) = await host.Get<BillingHelperMethods>().GetShiftUserIdFromClaimsAsync();
        // The credit note is read from the server by its status 5.
        var creditNote = (await Read<List<InvoiceHeaderViewModel>>(host, $"api/PosInvoices/GetAllInvoices/{shiftUserId}")).Single(i => i.StatusId == 5);
        Assert.Equal(("1", 8.625m), (creditNote.InvoiceDetails.Single().Quantity, creditNote.GrandTotal));
        // The bill, returned in part, is not offered again.
        await cut.InvokeAsync(async () => { (replacement.Instance.SelectedInputType, replacement.Instance.BillCode) = (2, paid); await replacement.Instance.EnterClicked(); });
        // The lookup is refused once any part of the bill has been returned.
        cut.WaitForAssertion(() => Assert.Equal("Invoice Has Already Been Called For Return", replacement.Instance.ErrorMessage), Wait);
    }

    [Fact]
    public async Task A_line_discounted_by_percent_keeps_its_discount_per_unit_when_its_return_quantity_is_lowered_twice()
    {
        var (host, cut, page, _) = await OpenBilling();
        await using var _ = host;
        Scan(cut, "3*6281001000028");
        var modal = cut.WaitForComponent<DiscountModal>(Wait).Instance;
        // Discount type 2 with the keys 1 and 0 is a 10% discount on the only line.
        await cut.InvokeAsync(() => { modal.ChangeDiscountType(2); modal.HandleNumKeyClicked("1"); modal.HandleNumKeyClicked("0"); modal.DiscountConfirmed(); });
        // 10% of the line of 3 at 7.50 with 15% tax: 2.25 before tax.
        cut.WaitForAssertion(() => Assert.Equal(20.25m, page.PosInvoice.InvoiceDetails.Single().Amount), Wait);
        PayCash(cut, page, "30");
        var paid = page.PosInvoice.Barcode;
        await cut.InvokeAsync(() => cut.FindComponent<ReplacementRetrievalModal>().Instance.GoToReplacementPage.InvokeAsync());
        var replacement = cut.WaitForComponent<ReplacementPage>(Wait).Instance;
        await cut.InvokeAsync(async () => { (replacement.SelectedInputType, replacement.BillCode) = (2, paid); await replacement.EnterClicked(); });
        cut.WaitForAssertion(() => Assert.Single(replacement.OriginalBill.InvoiceDetails), Wait);
        var line = replacement.OriginalBill.InvoiceDetails.Single();
        // Selects the returned line, then lowers its return quantity twice, from 3 to 1.
        await cut.InvokeAsync(() => { replacement.MoveAllRight(); replacement.LineIsSelected(line, 5); replacement.QtyOperationClicked(-1); replacement.QtyOperationClicked(-1); });
        // The discount is 2.25 / 3 = 0.75 per unit, so one unit keeps 0.75 off and comes to 7.50 -
        // 0.75 = 6.75.
        Assert.Equal(("1", 0.75m, 6.75m), (line.Quantity, line.DiscountAmount, line.Amount));
    }

    [Fact]
    public async Task The_keypads_backspace_and_clear_buttons_edit_the_code_typed_on_it()
    {
        await using var context = new BunitContext();
        var code = "";
        // Renders the keypad alone and keeps every value it reports.
        var pad = context.Render<UIComponents.NumPad>(p => p.Add(n => n.ValueChanged, v => code = v));
        foreach (var key in new[] { "1", "2" }) pad.FindAll(".num").First(k => k.TextContent == key).Click();
        // The first Numpadbutton removes the last digit ("12" to "1"), and the second clears all
        // that is left.
        pad.FindAll(".Numpadbutton")[0].Click();
        Assert.Equal("1", code);
        pad.FindAll(".Numpadbutton")[1].Click();
        Assert.Equal("", code);
    }

    /// <summary>What the stand-in server holds, read as the signed-in user.</summary>
    private static Task<T> Read<T>(TestHost host, string route) => host.Get<HttpClient>().GetFromJsonAsync<T>(route);

    [Fact]
    public async Task A_sale_left_midway_is_taken_up_on_re_entry_and_the_shift_ends_with_its_own_statement()
    {
        var (host, cut, page, _) = await OpenBilling();
        await using var _ = host;
        Scan(cut, "6281001000011");
        cut.WaitForAssertion(() => Assert.Equal(2.30m, page.Total), Wait);
        Scan(cut, "3*6281001000028");
        // 2.30 plus three at 8.625 (25.875) gives 28.175, shown as 28.18.
        cut.WaitForAssertion(() => Assert.Equal(28.18m, page.Total), Wait);

        // Leaving billing and signing in to the till again brings the open invoice back from the server.
        var nav = host.Get<NavigationManager>();
        // EXIT goes back to the base address; the open invoice was already saved on the server.
        Press(cut, "EXIT");
        cut.WaitForAssertion(() => Assert.Equal(nav.BaseUri, nav.Uri), Wait);
        await host.Context.DisposeComponentsAsync();
        // Signs in to the till again without opening a new shift, so the same shift user finds its
        // open invoice.
        await host.Get<BillingAuthService>().Login(new userAuth { Id = "1", Password = "Admin@123", DeviceInfo = "GalneZa POS" });
        nav.NavigateTo("/POS/Billing");
        cut = host.Context.Render<BillingLoading>(p => p.Add(l => l.Body, b => { b.OpenComponent<PosPageMin>(0); b.CloseComponent(); }));
        page = cut.WaitForComponent<PosPageMin>(Wait).Instance;
        cut.WaitForAssertion(() => Assert.Equal((2, 28.18m), (page.PosInvoice.InvoiceDetails.Count, page.Total)), Wait);
        // An unknown code shows an error and leaves the till on the billing page.
        Scan(cut, "9999999999999");
        cut.WaitForAssertion(() => Assert.Contains("could not be found", page.ErrorMessage), Wait);
        Assert.EndsWith("/POS/Billing", nav.Uri);
        Scan(cut, "");
        Press(cut, "PAY");
        Type(cut, "#Amount-line", "10");
        Press(cut, "Card");
        cut.WaitForAssertion(() => Assert.Single(page.PosInvoice.InvoicePayments), Wait);
        Type(cut, "#Amount-line", "50");
        // 10 by card and 50 in cash against 28.18 leaves 60 - 28.18 = 31.82 of change, kept as
        // ExtraAmount on the server.
        Press(cut, "Cash");
        cut.WaitForAssertion(() => Assert.Equal(2, page.PosInvoice.StatusId), Wait);
        var (shiftUserId, _) = await host.Get<BillingHelperMethods>().GetShiftUserIdFromClaimsAsync();
        var sold = Assert.Single(await Read<List<InvoiceHeaderViewModel>>(host, $"api/PosInvoices/GetAllInvoices/{shiftUserId}"));
        Assert.Equal((2, page.PosInvoice.Barcode, 2, 31.82m), (sold.StatusId, sold.Barcode, sold.InvoiceDetails.Count, sold.InvoicePayments.Sum(p => p.ExtraAmount)));

        // Ending the shift is refused offline; online the cash handover counts the drawer against the shift's own statement.
        Offline(host);
        Press(cut, "OPTIONS");
        Press(cut, "Print X Report");
        // The X report needs a connection: offline, it only shows the refusal.
        cut.WaitForAssertion(() => Assert.Contains("Cannot End Shift while Offline", page.ErrorMessage), Wait);
        host.Context.JSInterop.Setup<bool>("getOnlineStatus").SetResult(true);
        // Had its connection check (every 5 s) seen the till offline, the till stays offline until a later check sees it online and clears that.
        var connectivity = host.Get<POSConnectivityHelper>();
        // Waits until the connectivity helper has seen the till online again, because the next X
        // report would be refused until then.
        cut.WaitForState(() => connectivity._isConnected, Wait);
        Scan(cut, "");
        Press(cut, "Print X Report");
        Press(cut, "Yes");
        var handover = cut.WaitForComponent<BillingCashHandover>(Wait).Instance;
        cut.WaitForAssertion(() => Assert.True(handover.IsRender), Wait);
        var rows = handover.CashHandoverRecord;
        // Cash book value: 500 opening plus 28.18 - 10 of cash sales = 518.18; card: 10.
        Assert.Equal(new[] { (1, 518.18d), (2, 10d) }, rows.Select(r => ((int)r.PaymentTypeId, r.BookValue)));
        Assert.Equal((18.18d, 500d), (handover.ConcilReportData.Cash, handover.ConcilReportData.OpeningBalance));
        await cut.InvokeAsync(() =>
        {
            handover.ShowDenomination(1, 0);
            rows[0].ActualValueDenomination[0].Count = 5;
            rows[0].ActualValueDenomination[2].Count = 2;
            // Five of the first denomination and two of the third count 520, so the gain is 520 -
            // 518.18 = 1.82.
            handover.CountDenomination();
        });
        Assert.Equal((520d, 1.82d), (rows[0].ActualValue, Math.Round(rows[0].GainLoss, 2)));
        // A key typed in the handover reaches the billing screen too, which redraws it.
        Fire(() => cut.Find("#MainScreen").KeyDown(new KeyboardEventArgs { Key = "Tab", Code = "Tab" }));
        // The redraw after the key did not ask for the reconciliation again: it is still the one
        // request.
        Assert.Single(host.Sent, r => r.RequestUri.AbsolutePath == "/api/PosReports/GetUserFundsReconciliation");
        await cut.InvokeAsync(handover.FundsSave);
        await cut.InvokeAsync(() => handover.ShowBreakdownReport = false);
        cut.WaitForState(() => page.ShowPDFDialog, Wait);
        // The X report holds the session's bills, not those of the admin's earlier session on this shift.
        var xReport = Encoding.Latin1.GetString(Convert.FromBase64String(page.Base64));
        Assert.Contains(sold.Barcode, xReport);
        Assert.DoesNotContain("9000000000001142", xReport);
        await cut.InvokeAsync(() => page.ShowPDFDialog = false);
        // Closing the PDF dialog sends the end-of-shift PUT.
        cut.WaitForAssertion(() => Assert.Contains(host.Sent, r => r.Method == HttpMethod.Put && r.RequestUri.AbsolutePath == "/api/Shifts/EndShift"), Wait);
        // The PUT is recorded as it goes out: its answer is awaited here, off the renderer.
        var status = 0;
        // Polls the shift user every 500 ms, up to 60 times (about 30 s), until its status is 3.
        for (var tries = 0; tries < 60 && (status = (await Read<ShiftUserView>(host, $"api/Shifts/1/{sold.ShiftId}/{shiftUserId}")).StatusId) != 3; tries++) await Task.Delay(500);
        Assert.Equal(3, status);
        var handedOver = await Read<List<UserReconciliation>>(host, $"api/PosReports/GetUserFundsReconciliation?ShiftId={sold.ShiftId}&UserId=1&ShiftUserId={shiftUserId}");
        // The handover saved what was counted: 520 in cash and 0 by card.
        Assert.Equal(new[] { 520d, 0d }, handedOver.Select(r => r.ActualValue));
    }

    [Fact]
    public async Task A_lost_connection_sends_the_cashier_to_the_offline_page_and_back_when_it_returns()
    {
        // Uses a host that is already signed in instead of the till's sign-in.
        await using var host = await TestHost.SignedIn();
        var nav = host.Get<NavigationManager>();
        var app = host.Open("/BO/Dashboard");
        // The layout starts listening before it reads the location that its header shows.
        app.WaitForAssertion(() => Assert.Contains(": Main Store", app.Find(".page-header").TextContent), Wait);
        // What the browser's online and offline events call: the reference that the last
        // monitorNetworkStatus was given, unless removeNetworkStatusListener came after it.
        DotNetObjectReference<NetworkStatusHelper> Listener()
        {
            // Takes whichever of the two calls came last, so a listener that was removed is not
            // used.
            var last = host.Context.JSInterop.Invocations.Last(i => i.Identifier is "monitorNetworkStatus" or "removeNetworkStatusListener");
            Assert.Equal("monitorNetworkStatus", last.Identifier);
            return (DotNetObjectReference<NetworkStatusHelper>)last.Arguments[0];
        }
        app.WaitForAssertion(() => Listener(), Wait);
        // Calls the .NET method that the browser's offline event would call.
        await app.InvokeAsync(() => Listener().Value.UpdateNetworkStatus(false));
        app.WaitForAssertion(() => Assert.Contains("Your Internet Connection is Currently Unavailable!", app.Markup), Wait);
        await app.InvokeAsync(() => Listener().Value.UpdateNetworkStatus(true));
        // When the connection returns, the cashier goes back to the base address.
        app.WaitForAssertion(() => Assert.Equal(nav.BaseUri, nav.Uri), Wait);
        // Home listens too, and stays where it is when the connection goes.
        app.WaitForAssertion(() => Assert.Contains("Point of Sale", app.Markup), Wait);
        await app.InvokeAsync(() => Listener().Value.UpdateNetworkStatus(false));
        // On the home page, losing the connection leaves the address where it is.
        Assert.Equal(nav.BaseUri, nav.Uri);
    }

    [Fact]
    public async Task A_sale_made_offline_is_sent_to_the_server_when_the_connection_returns_and_numbered_there_as_an_online_one()
    {
        var (host, cut, page) = await OfflineSale("6281001000011");
        await using var _ = host;
        PayCash(cut, page, "5");
        var guid = page.PosInvoice.InvoiceGuid;
        var db = host.Get<ISqliteWasmDbContextFactory<POSDbContext>>();
        // While offline, the paid sale waits in the local sync log, marked as not synced.
        cut.WaitForAssertion(() => { using var s = db.CreateDbContextAsync().Result; Assert.Contains(s.SyncLogs, l => !l.IsSynced); }, Wait);
        host.Context.JSInterop.Setup<bool>("getOnlineStatus").SetResult(true);
        // The button sends the waiting records to api/OfflineSync once the online check says true.
        Press(cut, "SYNC & Work Online");
        cut.WaitForAssertion(() => Assert.Contains(host.Sent, r => r.Method == HttpMethod.Post && r.RequestUri.AbsolutePath == "/api/OfflineSync"), Wait);
        cut.WaitForAssertion(() => { using var s = db.CreateDbContextAsync().Result; Assert.All(s.SyncLogs, l => Assert.True(l.IsSynced)); }, Wait);

        // The server numbers it in its session and codes it; the invoice lookup finds it by its barcode.
        var synced = await Read<InvoiceHeaderViewModel>(host, $"api/PosInvoices/InvoiceGuid/{guid}");
        // On the server the sale is invoice 1 of its session, coded INV- with its Id padded to
        // four digits (Id 7 gives INV-0007), with a 16-character barcode.
        Assert.Equal(((int?)1, $"INV-{synced.Id:0000}", 16), (synced.InvoiceNo, synced.InvoiceCode, synced.Barcode.Length));
        var lookup = host.Context.Render<PosInvoiceLookup>();
        lookup.WaitForState(() => lookup.Instance.IsRender, Wait);
        lookup.Instance.Barcode = synced.Barcode;
        await lookup.InvokeAsync(lookup.Instance.GetA4Invoice);
        // A lookup by that barcode opens no error dialog; the message is shown if it does.
        Assert.False(lookup.Instance.ShowDialogBox, lookup.Instance.DialogBoxMesage);
    }

    [Fact]
    public async Task A_cashier_without_a_shift_opens_one_at_the_POS_sign_in_and_goes_on_to_billing()
    {
        var (host, session) = await Till();
        await using var _ = host;
        // Renders the sign-in component alone, without the billing layout.
        var cut = host.Context.Render<BillingLoginComp>(p => p.Add(c => c.Visibility, true));
        cut.WaitForState(() => cut.Instance.IsRender, Wait);
        cut.WaitForElement("input[type=password]", Wait);
        Fire(() => cut.Find("input[type=password]").Change("Admin@123"));
        Fire(() => cut.WaitForElement("form", Wait).Submit());
        // Signing in without an open shift offers to open one.
        cut.WaitForAssertion(() => Assert.Contains("User Has No Active Shift!", cut.Markup), Wait);
        Press(cut, "Yes", "button");
        // The opening-balance field starts at 500.00 before Ok is pressed.
        cut.WaitForAssertion(() => Assert.Equal("500.00", cut.Find("#PasswordDialogeBox .e-numeric input").GetAttribute("value")), Wait);
        Press(cut, "Ok", "button");
        var nav = host.Get<NavigationManager>();
        cut.WaitForAssertion(() => Assert.EndsWith("/POS/Billing", nav.Uri), Wait);
        // The sign-in stored claims that now name a shift user, so billing opens on the new shift.
        Assert.True((await host.Get<BillingHelperMethods>().GetShiftUserIdFromClaimsAsync()).shiftUserId > 0);
    }
}
