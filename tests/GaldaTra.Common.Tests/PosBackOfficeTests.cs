/*
 * Drives the point-of-sale back-office pages with bUnit against a signed-in TestHost and checks
 * what each page lists from the seed and what it sends. Most tests use Shows, which renders a page
 * and waits for the given texts; the test owns the returned host and disposes it with await using.
 * host.Sent records every request, so a test can check which calls were made, and BeforeSend can
 * make one call fail. Sell and the services taken from the host set up sales, hand-overs and
 * closed shifts before a page is rendered again to read the result.
 */
using System.Net.Http.Json;
using System.Text;
using Bunit;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Pages.PointofSales;
using GaldaTra.Common.Pages.PointofSales.Components;
using GaldaTra.Common.Pages.PointofSales.Reports;
using GaldaTra.Common.Pages.Products.ProductLists;
using GaldaTra.Common.Pages.Transactions;
using GaldaTra.Common.Pages.Transactions.TransactionDetail;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Documents;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.POS;
using Microsoft.AspNetCore.Components;
using SoldaRa.PointOfSale.ViewModels;

namespace GaldaTra.Common.Tests;

public class PosBackOfficeTests
{
    /// <summary>
    /// Upper bound for every WaitForAssertion and WaitForState here; bUnit re-runs the check after
    /// each render until it passes or this time runs out, then throws.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    /// <summary>Renders a page and waits until its markup shows each text.</summary>
    private static async Task<(TestHost Host, IRenderedComponent<T> Page)> Shows<T>(Action<ComponentParameterCollectionBuilder<T>> parameters, params string[] texts) where T : IComponent
    {
        // Each call signs in a new host, and the page is rendered in that host's own bUnit
        // context.
        var host = await TestHost.SignedIn();
        var page = host.Context.Render(parameters);
        // The check passes only when every text is in the markup; if any is still missing when
        // Wait ends, the wait throws and the test fails.
        page.WaitForAssertion(() => Assert.All(texts, t => Assert.Contains(t, page.Markup)), Wait);
        return (host, page);
    }

    /// <summary>
    /// Overload for pages rendered without parameters.
    /// </summary>
    private static Task<(TestHost Host, IRenderedComponent<T> Page)> Shows<T>(params string[] texts) where T : IComponent => Shows<T>(_ => { }, texts);

    [Fact]
    public async Task Pos_profiles_list_the_locations_and_a_profile_opens_with_its_location()
    {
        var (host, _) = await Shows<PosLocations>("Main Store", "City Branch");
        await using var __ = host;
        // A second host for the profile page, so the two pages share no state; both hosts are
        // disposed when the test ends.
        var (profileHost, profile) = await Shows<PosProfile>(p => p.Add(c => c.Id, 1), "Pos Profile / Main Store");
        await using var ___ = profileHost;
        // The default opening balance is read from the component's loaded profile, not from the
        // markup.
        Assert.Equal(500, profile.Instance.posProfile.DefaultOpeningBalance);
    }

    [Fact]
    public async Task A_saved_profile_change_is_what_the_profile_shows_again()
    {
        var (host, page) = await Shows<PosProfile>(p => p.Add(c => c.Id, 1), "Hold Sales", "Number of Copies required for Each Invoice", "Payment Setup", "US Dollar");
        await using var _ = host;
        // Finds the first table row or highlighted row containing the label, so the label has to
        // be specific enough not to match an earlier row.
        AngleSharp.Dom.IElement Row(IRenderedComponent<PosProfile> p, string text) => p.FindAll("tr, .row-highlight").First(r => r.TextContent.Contains(text));
        // Change(false) clears the Hold Sales checkbox, and the next line sets the copy count to
        // 3; both are checked again after the reload.
        Row(page, "Hold Sales").QuerySelector("input[type=checkbox]")!.Change(false);
        Row(page, "Number of Copies").QuerySelector("input")!.Change("3");
        page.Find("#PaymentGrid_Add").Click();
        // The grid's new row and its select render after the add click, so choosing Mobile Wallet
        // is retried until the select and that option exist. Change is given the option's value
        // attribute, looked up by its text.
        page.WaitForAssertion(() => page.Find("#PaymentGrid select").Change(page.FindAll("#PaymentGrid option").First(o => o.TextContent == "Mobile Wallet").GetAttribute("value")), Wait);
        // The grid's own Save commits the new payment row.
        page.WaitForAssertion(() => page.FindAll("#PaymentGrid button").First(b => b.TextContent.Trim() == "Save").Click(), Wait);
        // That grid save posts the payment type on its own, exactly once, before the profile is
        // saved.
        page.WaitForAssertion(() => Assert.Single(host.Sent, r => r.Method == HttpMethod.Post && r.RequestUri!.AbsolutePath == "/api/PosPaymentType"), Wait);
        page.WaitForAssertion(() => page.FindAll("button").First(b => b.TextContent.Trim() == "Save").Click(), Wait);
        // The profile's Save asks for confirmation, and the PUT checked below is sent only after
        // Yes.
        page.WaitForAssertion(() => page.FindAll("button").First(b => b.TextContent.Trim() == "Yes").Click(), Wait);
        // Save leaves the page once all that the page saves has been answered.
        page.WaitForAssertion(() => Assert.DoesNotContain(page.FindAll("button"), b => b.TextContent.Trim() == "Save"), Wait);
        Assert.Contains(host.Sent, r => r.Method == HttpMethod.Put && r.RequestUri!.AbsolutePath == "/api/PosProfile");

        // Rendered again in the same host, so the values come from what the server stored, not
        // from the first page's component state.
        var again = host.Context.Render<PosProfile>(p => p.Add(c => c.Id, 1));
        again.WaitForAssertion(() => Assert.Contains("Mobile Wallet", again.Find("#PaymentGrid").TextContent), Wait);
        // An unchecked checkbox renders without a checked attribute, which is how the cleared Hold
        // Sales setting is seen.
        Assert.False(Row(again, "Hold Sales").QuerySelector("input[type=checkbox]")!.HasAttribute("checked"));
        Assert.Equal("3", Row(again, "Number of Copies").QuerySelector("input")!.GetAttribute("value"));
    }

    [Fact]
    public async Task Machines_and_printers_list_their_seed()
    {
        var (host, _) = await Shows<Machines>("GalneZa POS");
        await using var __ = host;
        var (printersHost, _) = await Shows<Printers>("Receipt Printer");
        await using var ___ = printersHost;
    }

    [Fact]
    public async Task A_printer_added_in_its_dialog_is_listed_and_a_search_shows_only_its_matches()
    {
        var (host, page) = await Shows<Printers>("Receipt Printer");
        await using var _ = host;
        // The scroll sentinel below the grid comes into view twice, past the one page there is.
        await page.InvokeAsync(page.Instance.GetNextSet);
        await page.InvokeAsync(page.Instance.GetNextSet);
        // The dialog opens from its button, and its name input is awaited before typing.
        page.FindAll("button").First(b => b.TextContent.Trim() == "Add New Printer").Click();
        page.WaitForElement("input[placeholder='Printer Name']", Wait).Input("Bar Printer");
        page.FindAll("button").First(b => b.TextContent.Trim() == "Save").Click();
        // Listed keeps only cell texts ending in Printer, in grid order, so other columns are
        // ignored and the new printer must come after the seeded two.
        string[] Listed() => page.FindAll("td").Select(c => c.TextContent.Trim()).Where(t => t.EndsWith("Printer")).ToArray();
        page.WaitForAssertion(() => Assert.Equal(new[] { "Receipt Printer", "Kitchen Printer", "Bar Printer" }, Listed()), Wait);

        // The search text is set on the pagination state directly, and HandleSearch reloads, so
        // only matching rows should remain.
        page.Instance.pagination.SearchString = "Kitchen";
        await page.InvokeAsync(page.Instance.HandleSearch);
        page.WaitForAssertion(() => Assert.Equal(new[] { "Kitchen Printer" }, Listed()), Wait);
    }

    [Fact]
    public async Task Pos_roles_and_permissions_list_their_seed()
    {
        var (host, _) = await Shows<PosUserRoles>("Cashier", "Supervisor");
        await using var __ = host;
        var (permsHost, _) = await Shows<PosPermissions>("Billing page", "Quantity Supervision");
        await using var ___ = permsHost;
    }

    [Fact]
    public async Task Pos_customers_list_the_loyalty_customers()
    {
        var (host, _) = await Shows<PosCustomers>("LC0001", "Sara Ali");
        await using var __ = host;
    }

    [Fact]
    public async Task A_new_pos_customer_is_saved_and_listed()
    {
        var (host, page) = await Shows<PosCustomers>("LC0001");
        await using var _ = host;
        // OpenDialog is called on the AddNewCustomer child through the renderer's dispatcher, like
        // the page's other state changes here.
        await page.InvokeAsync(page.FindComponent<AddNewCustomer>().Instance.OpenDialog);
        // The fields are filled only once the dialog has rendered its country list box.
        page.WaitForElement("#CountryListBox", Wait);
        page.Find("#AddNewCustomer input[placeholder=Name]").Change("Omar Hadi");
        // Change needs the option's value attribute, so the option is found by its country text
        // first; Single fails if that country is listed twice.
        page.Find("#CountryListBox").Change(page.FindAll("#CountryListBox option").Single(o => o.TextContent == "Saudi Arabia").GetAttribute("value"));
        page.Find("#AddNewCustomer input[placeholder=Contact]").Change("551112233");
        page.Find("#AddNewCustomer .Confirm-button").Click();
        // The confirm button only asks a question; the customer is saved once Yes is clicked.
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("button"), b => b.TextContent.Trim() == "Yes"), Wait);
        page.FindAll("button").First(b => b.TextContent.Trim() == "Yes").Click();

        // The contact is listed with the chosen country's dialling prefix in front of the typed
        // number, so the wait is on the combined text.
        page.WaitForAssertion(() => Assert.Contains("+966551112233", page.Markup), Wait);
        Assert.Contains("Omar Hadi", page.Markup);
    }

    [Fact]
    public async Task Pos_categories_show_the_tree()
    {
        var (host, _) = await Shows<PosCategories>("Drinks", "Groceries");
        await using var __ = host;
    }

    [Fact]
    public async Task Currency_denominations_show_each_pos_currency()
    {
        var (host, _) = await Shows<PosCurrencydenominations>("SAR", "USD");
        await using var __ = host;
    }

    [Fact]
    public async Task Invoice_designer_shows_the_company_labels()
    {
        var (host, _) = await Shows<PosInvoiceDesigner>("Reference No.");
        await using var __ = host;
    }

    [Fact]
    public async Task A_label_whose_save_failed_is_put_back_to_the_stored_one_by_discard()
    {
        var (host, page) = await Shows<PosInvoiceDesigner>("Reference No.");
        await using var _ = host;
        // Every PUT to UpdateDesign throws before it is sent, as if the server could not be
        // reached; all other requests go through untouched.
        host.BeforeSend = r => r.Method == HttpMethod.Put && r.RequestUri!.AbsolutePath == "/api/PosInvoiceDesigner/UpdateDesign" ? throw new HttpRequestException("The server is unreachable.") : Task.CompletedTask;
        page.Find("input[placeholder=Paid]").Input("Amount Paid");
        // Both Input and Change are raised, so the field takes the new label whether the page
        // binds on input or on change.
        page.Find("input[placeholder=Paid]").Change("Amount Paid");

        // The failed save surfaces as an exception from ConfirmSave, and the edited label stays on
        // the page.
        await Assert.ThrowsAsync<HttpRequestException>(() => page.InvokeAsync(page.Instance.ConfirmSave));
        Click(page, "Discard");
        // Discard asks for confirmation, and only Yes puts the stored label back.
        Click(page, "Yes");

        // The stored label was never changed, so after discarding, the field's value is Paid
        // again.
        page.WaitForAssertion(() => Assert.Equal("Paid", page.Find("input[placeholder=Paid]").GetAttribute("value")), Wait);
    }

    [Fact]
    public async Task WhatsApp_link_shows_the_session_state()
    {
        var (host, _) = await Shows<WhatsAppConnection>("Not connected");
        await using var __ = host;
    }

    [Fact]
    public async Task All_invoices_list_the_location_bills()
    {
        var (host, _) = await Shows<AllInvoices>("INV-0001", "INV-0003");
        await using var __ = host;
    }

    [Fact]
    public async Task Shifts_list_the_shift_sessions()
    {
        var (host, _) = await Shows<Shifts>("SH-2/2025");
        await using var __ = host;
    }

    [Fact]
    public async Task Reconciliation_report_of_all_shifts_shows_their_users_and_opening_balances()
    {
        var (host, page) = await Shows<AllConcilReport>("SH-2/2025", "2025-05-31");
        await using var __ = host;
        // The open shift and the closed one each had two users, whose sessions opened with 500 and 300;
        // the open shift's sessions have ended, so it has no current users.
        string[] Cells(IRenderedComponent<AllConcilReport> report, int row) => report.FindAll("tr.e-row")[row].QuerySelectorAll("td").Select(c => c.TextContent.Trim()).ToArray();
        // Row 0 is the open shift. Only its number, user count and total are compared, because its
        // other columns are not fixed here.
        page.WaitForAssertion(() => Assert.Equal(("SH-1/2025", "0", "800.00"), (Cells(page, 0)[0], Cells(page, 0)[2], Cells(page, 0)[3])), Wait);
        Assert.Equal(new[] { "SH-2/2025", "2025-05-31", "2", "800.00" }, Cells(page, 1).Take(4));

        // A cashier who opens a session at the till is a current user of the open shift.
        await host.Get<HttpClient>().PostAsJsonAsync("api/PosAuth/CreateUserPosShift", new { Id = "cashier", Password = "Cashier@123", DeviceInfo = "GalneZa POS", LocationId = 1, OpeningBalance = 100 });
        // A fresh render is needed because the first page loaded its rows before the new session
        // opened.
        var again = host.Context.Render<AllConcilReport>();
        again.WaitForAssertion(() => Assert.Equal(("1", "900.00"), (Cells(again, 0)[2], Cells(again, 0)[3])), Wait);
    }

    [Fact]
    public async Task The_shift_history_follows_its_filter_once_applied_and_once_cleared()
    {
        var (host, page) = await Shows<AllConcilReport>("SH-2/2025");
        await using var _ = host;
        // With FilterBy 2 and a shift text of SH-9, SH-2/2025 must drop out of the list;
        // ClearFilter must then bring it back.
        page.Instance.ReportParameters.FilterBy = 2;
        page.Instance.ReportParameters.Shift = "SH-9";
        await page.InvokeAsync(page.Instance.Filter);
        page.WaitForAssertion(() => Assert.DoesNotContain("SH-2/2025", page.Markup), Wait);

        await page.InvokeAsync(page.Instance.ClearFilter);
        page.WaitForAssertion(() => Assert.Contains("SH-2/2025", page.Markup), Wait);
    }

    [Fact]
    public async Task Sales_report_finds_the_shift_of_the_number_typed()
    {
        var (host, page) = await Shows<InvoiceReportsPage>("Voided Items Report");
        await using var __ = host;
        Click(page, "Sold & Return Items Report");
        Click(page, "Report Of Specific Shift");
        page.WaitForElement("input[placeholder='Shift Id']", Wait).Input("SH-2/2025");
        Click(page, "Retreive");

        // Assert.Single fails unless the grid holds exactly one row, and that row must be the
        // typed shift.
        page.WaitForAssertion(() => Assert.Contains("SH-2/2025", Assert.Single(page.FindAll("tr.e-row")).TextContent), Wait);
    }

    /// <summary>
    /// Clicks the first button whose trimmed text equals the given text. It retries until that
    /// button exists, and fails the test if it is still missing when Wait runs out.
    /// </summary>
    private static void Click<T>(IRenderedComponent<T> page, string text) where T : IComponent =>
        page.WaitForAssertion(() => page.FindAll("button").First(b => b.TextContent.Trim() == text).Click(), Wait);

    [Fact]
    public async Task A_shift_opens_its_add_user_dialog()
    {
        var (host, page) = await Shows<Shift>(p => p.Add(c => c.Id, 1), "Funds Reconciliation Pending");
        await using var _ = host;
        await OpenAddUserDialog(host, page);
    }

    [Fact]
    public async Task Once_its_shift_is_closed_the_location_shift_page_offers_to_start_a_new_one()
    {
        var (host, _) = await Shows<LocationShift>("Funds Reconciliation Pending");
        await using var __ = host;
        // The shift is closed through the service, so the location page is rendered again to load
        // the new state.
        await host.Get<PosShiftService>().CloseShift(1);
        var again = host.Context.Render<LocationShift>();
        again.WaitForAssertion(() => Assert.Contains("No active shift found! Would you like to start a new shift?", again.Markup), Wait);
    }

    private static async Task OpenAddUserDialog(TestHost host, IRenderedComponent<Shift> page)
    {
        // The page's connection check reads the logins once on its timer and refreshes the grid,
        // which closes an edit dialog opened before it.
        page.WaitForAssertion(() => Assert.True(host.Sent.Count(r => r.RequestUri!.AbsolutePath == "/api/Shifts/PosLogins") >= 2), Wait);
        // If the dialog still disappears, the add click is retried. Each try waits up to three
        // seconds, the first ten failed waits are swallowed, and the eleventh failure escapes and
        // fails the test.
        for (var tries = 0; !page.Markup.Contains("Only employees with POS-related roles can be added here."); tries++)
        {
            await page.InvokeAsync(page.Instance.HandleAddClicked);
            try { page.WaitForAssertion(() => Assert.Contains("Only employees with POS-related roles can be added here.", page.Markup), TimeSpan.FromSeconds(3)); }
            catch (Bunit.Extensions.WaitForHelpers.WaitForFailedException) when (tries < 10) { }
        }
    }

    [Fact]
    public async Task A_session_opened_with_counted_notes_keeps_its_balance_and_the_next_starts_from_the_default_counts()
    {
        var (host, page) = await Shows<Shift>(p => p.Add(c => c.Id, 1), "Funds Reconciliation Pending");
        await using var _ = host;
        // The denomination rows must be loaded first, because a note count is set on one of them
        // after the dialog opens.
        page.WaitForState(() => page.Instance.DenominationCount.Count > 0, Wait);
        await OpenAddUserDialog(host, page);
        var users = page.FindComponent<SearchPosUsers>().Instance;
        // The employee is picked by raising the SearchPosUsers callbacks in the search box's
        // order: the id first, then the chosen user.
        await page.InvokeAsync(() => users.EmployeeIdValueChanged.InvokeAsync(2));
        await page.InvokeAsync(() => users.EmployeeChosen.InvokeAsync(new UserDto { Id = 2, UserName = "cashier", MachineId = 1, MachineName = "GalneZa POS" }));
        // Three notes of 100 give the session an opening balance of 3 × 100 = 300.
        await page.InvokeAsync(() => page.Instance.MinusorPlusCurrencyCount(page.Instance.DenominationCount.Single(d => d.DenominationValue == 100), 3));
        // There is more than one Save button, and the last in the markup is used for the dialog.
        page.FindAll("button").Last(b => b.TextContent.Trim() == "Save").Click();
        // The dialog is known to have closed once its role hint is gone.
        page.WaitForAssertion(() => Assert.DoesNotContain("Only employees with POS-related roles", page.Markup), Wait);

        // The session saved is the one the dialog edited, as the grid now holds it.
        var sent = host.Sent.Single(r => r.Method == HttpMethod.Put && r.RequestUri!.AbsolutePath == "/api/Shifts");
        // JsonContent keeps the object it serializes in Value, so the body is checked as a
        // ShiftUserView without reading any JSON.
        var session = Assert.IsType<ShiftUserView>(((JsonContent)sent.Content!).Value);
        Assert.Equal(300, session.OpeningBalance);
        Assert.Single(session.OpeningBalaceByDenomination, d => d.Count == 3);
        // After the save the page's counts return to the defaults, so the next session starts from
        // 0, not from 300.
        page.WaitForAssertion(() => Assert.Equal(0, page.Instance.TotalOpeningBalance), Wait);
    }

    [Fact]
    public async Task Profile_denominations_sum_to_the_opening_balance_and_a_change_is_refused_during_the_active_shift()
    {
        var (host, page) = await Shows<PosProfile>(p => p.Add(c => c.Id, 1), "Pos Profile / Main Store");
        await using var _ = host;
        var profile = page.Instance;
        await page.InvokeAsync(() =>
        {
            // 3 × 100 + 2 × 10 = 320, the total checked below.
            profile.MinusorPlusCurrencyCount(profile.DenominationCount.Single(d => d.DenominationValue == 100), 3);
            profile.MinusorPlusCurrencyCount(profile.DenominationCount.Single(d => d.DenominationValue == 10), 2);
        });
        Assert.Equal(320, profile.TotalOpeningBalance);

        // This is the profile of the location whose shift is still open in the seed, so the save
        // is refused with an alert and no PUT is sent.
        await page.InvokeAsync(profile.ConfirmSave);

        Assert.Equal("Shift Policies Can't Be Updated During An Active Shift", profile.AlertMessage);
        Assert.DoesNotContain(host.Sent, r => r.Method == HttpMethod.Put && r.RequestUri!.AbsolutePath == "/api/PosProfile");
    }

    [Fact]
    public async Task Discarded_denomination_counts_are_put_back_and_not_written_by_the_next_save()
    {
        var (host, page) = await Shows<PosProfile>(p => p.Add(c => c.Id, 1), "Pos Profile / Main Store");
        await using var _ = host;
        var profile = page.Instance;
        await page.InvokeAsync(() => profile.MinusorPlusCurrencyCount(profile.DenominationCount.Single(d => d.DenominationValue == 100), 3));

        // ConfirmDiscard must put every count back to 0 and the total to 0.
        await page.InvokeAsync(profile.ConfirmDiscard);
        Assert.Equal(0, profile.TotalOpeningBalance);
        Assert.All(profile.DenominationCount, d => Assert.Equal(0, d.Count));
        // After the discard, the save still writes the profile but must send no denomination
        // counts.
        await page.InvokeAsync(profile.ConfirmSave);

        Assert.Contains(host.Sent, r => r.Method == HttpMethod.Put && r.RequestUri!.AbsolutePath == "/api/PosProfile");
        // StartsWith matches this path with or without anything appended after it.
        Assert.DoesNotContain(host.Sent, r => r.Method == HttpMethod.Put && r.RequestUri!.AbsolutePath.StartsWith("/api/PosCurrency/AddOpeningBalanceDenomination"));
    }

    [Fact]
    public async Task A_payment_type_added_and_removed_again_is_not_saved_with_the_profile()
    {
        var (host, page) = await Shows<PosProfile>(p => p.Add(c => c.Id, 1), "Pos Profile / Main Store");
        await using var _ = host;
        var profile = page.Instance;
        var wallet = profile.paymentTypes.Single(t => t.PaymentTypeName == "Mobile Wallet");
        await page.InvokeAsync(() =>
        {
            // Adding and then removing the same type before saving must leave the payments as
            // seeded: Cash, then Card, in that order.
            profile.HandleAddPaymentType(new() { ItemData = wallet });
            profile.HandleRemovePaymentType(new() { ItemData = wallet });
        });
        await page.InvokeAsync(profile.ConfirmSave);

        var sent = host.Sent.Single(r => r.Method == HttpMethod.Put && r.RequestUri!.AbsolutePath == "/api/PosProfile");
        Assert.Equal(new[] { "Cash", "Card" }, Assert.IsType<GaldaTra.Common.ViewModels.POS.PosProfileView>(((JsonContent)sent.Content!).Value).PosProfilePayments.Select(p => p.PaymentTypeName));
    }

    [Fact]
    public async Task The_opening_balance_policy_put_back_for_missing_denominations_is_still_guarded_during_the_active_shift()
    {
        var host = await TestHost.SignedIn();
        await using var _ = host;
        // The dollar's notes have been removed on the denominations page.
        var currencies = host.Get<CurrencyDenominationService>();
        var dollar = (await currencies.GetPosCurrencies()).Single(c => c.CurrencyName == "USD");
        // An empty list replaces the dollar's notes, and AddorUpdateDenominations saves that for
        // the dollar's Id.
        dollar.PosCurrencyDenominations = new();
        await currencies.AddorUpdateDenominations(dollar, dollar.Id);
        var page = host.Context.Render<PosProfile>(p => p.Add(c => c.Id, 1));
        page.WaitForAssertion(() => Assert.Contains("Pos Profile / Main Store", page.Markup), Wait);

        Click(page, "Update");
        // Turning the denomination policy off is a shift policy change too, so during the active
        // shift it must be refused just like a count change.
        page.FindAll(".row-highlight").First(r => r.TextContent.Contains("Opening Balance by Currency Denomination")).QuerySelector("input[type=checkbox]")!.Change(false);
        await page.InvokeAsync(page.Instance.ConfirmSave);

        Assert.Equal("Shift Policies Can't Be Updated During An Active Shift", page.Instance.AlertMessage);
        Assert.DoesNotContain(host.Sent, r => r.Method == HttpMethod.Put && r.RequestUri!.AbsolutePath == "/api/PosProfile");
    }

    [Fact]
    public async Task Cashier_reconciliation_loads_the_shift_counts_and_totals_each_edited_difference()
    {
        var host = await TestHost.SignedIn();
        await using var _ = host;
        // Id 2, ShiftId 2 and ShiftUserId 1 select a seeded hand-over with two payment rows.
        var page = host.Context.Render<PosConcilReportUser>(p => p.Add(c => c.Id, 2).Add(c => c.ShiftId, 2).Add(c => c.ShiftUserId, 1));
        page.WaitForAssertion(() => Assert.Equal(2, page.Instance.CashHandoverRecord.Count), Wait);
        var report = page.Instance;
        // The two seeded rows sum to a loss of 10.
        Assert.Equal(-10, report.TotalGainLoss);

        await page.InvokeAsync(() =>
        {
            // Changehappend recomputes row 1's GainLoss from the edited actual value, then the
            // total, and flags the change. Row 1 goes to +5 while row 0 stays at -10, so the total
            // goes from -10 to -5.
            report.CashHandoverRecord[1].ActualValue = 120;
            report.Changehappend(1);
        });

        Assert.Equal(5, report.CashHandoverRecord[1].GainLoss);
        Assert.Equal(-5, report.TotalGainLoss);
        Assert.True(report.ChangeOccured);
    }

    [Fact]
    public async Task A_cash_handover_counted_by_notes_is_saved_and_read_back()
    {
        var host = await TestHost.SignedIn();
        await using var _ = host;
        // Open renders the report for Id 1, ShiftId 1 and ShiftUserId 3, then waits for its title.
        // It is called twice, so the second render reads what the first one saved.
        PosConcilReportUser Open(out IRenderedComponent<PosConcilReportUser> page)
        {
            page = host.Context.Render<PosConcilReportUser>(p => p.Add(c => c.Id, 1).Add(c => c.ShiftId, 1).Add(c => c.ShiftUserId, 3));
            // A lambda cannot capture an out parameter, so the rendered page is copied to a local
            // first.
            var rendered = page;
            rendered.WaitForAssertion(() => Assert.Contains("Cash Handover Dashboard", rendered.Markup), Wait);
            return page.Instance;
        }
        var report = Open(out var page);
        Assert.Equal("1", page.FindComponents<Syncfusion.Blazor.Inputs.SfTextBox>()[0].Instance.Value);
        await page.InvokeAsync(() =>
        {
            // ShowDenomination opens the note counts of row 0, the cash row, before they are set.
            report.ShowDenomination(0, 0);
            // 5 × 100 + 1 × 50 + 4 × 10 = 590 for cash.
            foreach (var (note, count) in new[] { (100, 5), (50, 1), (10, 4) })
                report.MinusorPlusCurrencyCount(report.CashHandoverRecord[0].ActualValueDenomination.Single(d => d.DenominationValue == note), count);
            // Row 1 is entered as a plain amount of 50, without notes.
            report.CashHandoverRecord[1].ActualValue = 50;
            report.Changehappend(1);
        });
        await page.InvokeAsync(report.ConfirmSave);
        // Saving keeps both rows on the page.
        Assert.Equal(2, report.CashHandoverRecord.Count);

        var again = Open(out var reloaded);
        // The second render finds the saved hand-over, so it opens in edit mode with the stored
        // amounts.
        Assert.True(again.IsEditPage);
        Assert.Equal(new[] { 590.0, 50.0 }, again.CashHandoverRecord.Select(r => r.ActualValue));
        Assert.Equal(-10, again.TotalGainLoss);
    }

    [Fact]
    public async Task User_reconciliation_report_filters_by_user_and_period()
    {
        var host = await TestHost.SignedIn();
        await using var _ = host;
        var page = host.Context.Render<UserReconcilationReport>();
        // The filter is set only after Render turns true, once the page has loaded.
        page.WaitForState(() => page.Instance.Render, Wait);
        var report = page.Instance;
        // The seed's hand-overs of the shift of 31 May 2025: the cashier's cash and card, the admin's cash.
        report.ReportParameters.DateFrom = new DateTime(2025, 1, 1);
        report.ReportParameters.DateTo = new DateTime(2025, 12, 31);
        await page.InvokeAsync(report.Filter);
        Assert.Equal(3, report.Data.Count);

        // Restricting the same period to user 1 leaves only the admin's one hand-over.
        report.ReportParameters.UserId = 1;
        await page.InvokeAsync(report.Filter);
        Assert.Equal("admin", Assert.Single(report.Data).UserName);

        // A year with no hand-overs must give an empty list, not keep the previous result.
        report.ReportParameters.DateFrom = new DateTime(2024, 1, 1);
        report.ReportParameters.DateTo = new DateTime(2024, 12, 31);
        await page.InvokeAsync(report.Filter);
        Assert.Empty(report.Data);
    }

    /// <summary>
    /// What the till sends when the user opens a session on the location's shift and sells one item,
    /// paid in cash; answers the paid invoice.
    /// </summary>
    private static async Task<InvoiceHeaderViewModel> Sell(TestHost host, string user, string password, string code, decimal amount, decimal tax)
    {
        // A separate client at the same address plays the till, so its login token is never added
        // to the host's own client.
        using var till = new HttpClient { BaseAddress = host.Get<HttpClient>().BaseAddress };
        var login = await till.PostAsJsonAsync("api/Auth/Login", new { Email = user, Password = password });
        // Login answers with the token in a response header, and every later request from the till
        // sends it.
        till.DefaultRequestHeaders.Add("token", login.Headers.GetValues("token").Single());
        // The session opened with 100 attaches the user to location 1's shift, which the invoice
        // below is posted to.
        await till.PostAsJsonAsync("api/PosAuth/CreateUserPosShift", new { Id = user, Password = password, DeviceInfo = "GalneZa POS", LocationId = 1, OpeningBalance = 100 });
        var line = new InvoiceDetailViewModel { ProductCode = code, Quantity = "1", Price = amount, Amount = amount, Tax = tax, TaxPercentage = 15 };
        // The created invoice comes back with its Id and InvoiceGuid, used to pay it and to read
        // it back.
        var invoice = await (await till.PostAsJsonAsync("api/PosInvoices", new InvoiceHeaderViewModel { InvoiceDetails = [line] })).Content.ReadFromJsonAsync<InvoiceHeaderViewModel>();
        // The payment is the amount plus tax, for example 45 + 6.75 = 51.75, so the invoice is
        // paid in full.
        await till.PostAsJsonAsync("api/PosInvoices/AddPayment", new InvoicePaymentView { InvoiceHeaderId = invoice!.Id, PaymentTypeId = 1, Amount = amount + tax });
        // The invoice is read back by its guid, and the caller uses its ShiftId and ShiftUserId.
        return (await till.GetFromJsonAsync<InvoiceHeaderViewModel>($"api/PosInvoices/InvoiceGuid/{invoice.InvoiceGuid}"))!;
    }

    [Fact]
    public async Task Two_cashiers_selling_on_one_shift_are_listed_on_its_page_the_one_handed_over_marked_and_his_report_prints_the_difference_in_cents()
    {
        var host = await TestHost.SignedIn();
        await using var _ = host;
        await Sell(host, "admin", "Admin@123", "6281001000011", 2m, 0.30m);
        // Sales are 2 + 0.30 = 2.30 for the admin and 45 + 6.75 = 51.75 for the cashier, the
        // amounts looked for in the shift's grid.
        var cashier = await Sell(host, "cashier", "Cashier@123", "6281001000035", 45m, 6.75m);

        // The cashier hands over 20 cents more than his 100 and 51.75 of cash, as his hand-over page saves it.
        await host.Get<ConcilReportService>().SaveUserData([new UserReconciliation { ShiftUserId = cashier.ShiftUserId, PaymentTypeId = 1, BookValue = 151.75, ActualValue = 151.95, GainLoss = 151.95 - 151.75 }], cashier.ShiftId);
        var shift = host.Context.Render<ConcilReport>(p => p.Add(c => c.ShiftID, cashier.ShiftId));
        // A row counts as handed over when it holds the database icon.
        bool Listed(string user, string sales, bool reconciled) => shift.FindAll("tr.e-row").Any(r => r.TextContent.Contains(user) && r.TextContent.Contains(sales) && (r.QuerySelector(".fa-database") != null) == reconciled);
        shift.WaitForAssertion(() => Assert.True(Listed("cashier", "51.75", true) && Listed("admin", "2.30", false)), Wait);
        // Only the cashier's session was handed over, so exactly one icon is shown.
        Assert.Single(shift.FindAll(".fa-database"));

        // The till's cash-handover report is the PDF itself, its amounts in cents.
        var pdf = Encoding.Latin1.GetString(Convert.FromBase64String(await host.Get<ConcilReportService>().Getbreakdownreport(cashier.ShiftId, 2, cashier.ShiftUserId)));
        Assert.StartsWith("%PDF", pdf);
        Assert.Contains("GainLoss: 0.20)", pdf);
    }

    [Fact]
    public async Task A_shift_whose_sessions_have_ended_and_been_handed_over_is_closed_by_its_Z_report_and_joins_the_history()
    {
        var host = await TestHost.SignedIn();
        await using var _ = host;
        // The open shift's two sessions end and are handed over, as the shift and hand-over pages do it.
        var shifts = host.Get<PosShiftService>();
        foreach (var session in (await shifts.GetShift(1)).ShiftUsers)
            await shifts.EndUserSesion(session);
        // One cash hand-over row each for sessions 3 and 4 of shift 1.
        await host.Get<ConcilReportService>().SaveUserData([new UserReconciliation { ShiftUserId = 3, PaymentTypeId = 1 }, new UserReconciliation { ShiftUserId = 4, PaymentTypeId = 1 }], 1);

        var page = host.Context.Render<Shift>(p => p.Add(c => c.Id, 1));
        page.WaitForAssertion(() => Assert.Contains("Dormant", page.Markup), Wait);
        // Both the Dormant state and the Z report button must show before PrintZReport is called.
        page.WaitForAssertion(() => Assert.Contains("Print Z Report", page.Markup), Wait);
        await page.InvokeAsync(page.Instance.PrintZReport);
        // The wait ends once the page opens its PDF dialog.
        page.WaitForState(() => page.Instance.ShowPDFDialog, Wait);

        // A fresh render reads the shift's new Concluded state.
        var reloaded = host.Context.Render<Shift>(p => p.Add(c => c.Id, 1));
        reloaded.WaitForAssertion(() => Assert.Contains("Concluded", reloaded.Markup), Wait);
        // The history lists it first (its day is the later one) with its two users; no shift is active.
        var history = host.Context.Render<AllConcilReport>();
        string[] Cells(int row) => history.FindAll("tr.e-row")[row].QuerySelectorAll("td").Select(c => c.TextContent.Trim()).ToArray();
        history.WaitForAssertion(() => Assert.Equal(new[] { "SH-1/2025", "2025-06-01", "2" }, Cells(0).Take(3)), Wait);
        // Only two shifts are listed: this one and the seeded closed one.
        Assert.Equal(2, history.FindAll("tr.e-row").Count);
        // Closing it made its POS inventory invoice, posted: the four rice of its paid bill, 150.00 with tax.
        var sales = host.Context.Render<SaleTransactions>(p => p.Add(c => c.SetDocumentType, 44));
        // The INV44-10 row's cell texts are joined with bars. The regex needs SAR, then 150.000,
        // and a last cell ending in Posted.
        sales.WaitForAssertion(() => Assert.Matches(@"\|SAR\|150\.000\|.*Posted$", string.Join("|", sales.FindAll("tr").First(r => r.TextContent.Contains("INV44-10")).QuerySelectorAll("td").Select(c => c.TextContent.Trim()))), Wait);
    }

    [Fact]
    public async Task A_created_products_cost_once_received_shows_in_the_product_list_and_on_the_POS_inventory_invoice_of_its_sales()
    {
        var host = await TestHost.SignedIn();
        await using var _ = host;
        // NewProduct creates the product with a price of 3.75, and the note below uses the Id of
        // its first product.
        var product = (await host.NewProduct("Sparkling Water 330ml", "6281001000110", 3.75m)).Products[0].Id;
        // 30 pieces at 1.50 received and posted (INV3-10), as the goods received note page does it.
        var notes = host.Get<GrnService>();
        var note = await notes.CreateGrnHeader(new GrnHeader { DocumentTypeId = 3, SupplierId = 1, CurrencyId = 1, TargetLocationId = 1, DocumentDate = DateTime.Today,
            StockDetails = [new() { ProductId = product, Qty = 30, UnitCost = 1.5, Amount = 45 }] });
        // The note is created first, then its status is changed and saved by a second call.
        note.DocumentStatusId = 8;
        await notes.UpdateGrnHeaderAndDetails(note);

        var list = host.Context.Render<ProductsListComp>();
        // The regex needs whitespace after Cost: and a space after 1.50, so a longer number such
        // as 1.505 would not match.
        list.WaitForAssertion(() => Assert.Matches(@"Cost:\s+1\.50 ", list.FindAll(".product-card").Single(c => c.TextContent.Contains("Sparkling Water 330ml")).TextContent), Wait);
        // One sold at the till; closing the shift makes its POS inventory invoice (INV44-11), whose line costs 1.5.
        var sold = await Sell(host, "admin", "Admin@123", "6281001000110", 3.75m, 0.56m);
        await host.Get<PosShiftService>().CloseShift(sold.ShiftId);
        var invoice = host.Context.Render<PosInventory>(p => p.Add(c => c.DocumentId, 11));
        // The row is found by product name, and one of its cells must read 1.5, the received unit
        // cost.
        invoice.WaitForAssertion(() => Assert.Contains("1.5", invoice.FindAll("tr.e-row").Single(r => r.TextContent.Contains("Sparkling Water 330ml")).QuerySelectorAll("td").Select(c => c.TextContent.Trim())), Wait);
    }

    [Fact]
    public async Task The_sales_statements_of_a_shift_and_of_a_cashier_in_it_hold_that_shifts_bills()
    {
        var (host, page) = await Shows<PosSalesReport>("Report Of Specific Shift");
        await using var _ = host;
        // Report filter 1 is chosen before the Shift Id input is filled.
        await page.InvokeAsync(() => page.Instance.CheckReportFilter(1));
        page.Find("input[placeholder='Shift Id']").Input("SH-2/2025");
        Click(page, "Retrieve");
        async Task<string> Statement(int kind, int userId)
        {
            // Finds the print component whose filter has the given sub-filter and user id, prints
            // it, and decodes the Base64 PDF as Latin-1 so bill numbers can be searched.
            var print = page.WaitForComponents<PrintReport>(Wait).First(p => p.Instance.ObjectPatameter is ReportSelectionFilterViewV2 f && f.SelectedSubFilterValue == kind && f.UserId == userId);
            await print.InvokeAsync(print.Instance.ExternalPrint);
            return Encoding.Latin1.GetString(Convert.FromBase64String(print.Instance.Base64));
        }
        // The shift's bills are the cashier's first two and the admin's third; the admin's fourth is of the shift after.
        var shift = await Statement(1, 0);
        Assert.All(new[] { "9000000000002212", "9000000000002222", "9000000000002134" }, b => Assert.Contains(b, shift));
        // A bill of the following shift must be left out of this shift's statement.
        Assert.DoesNotContain("9000000000001142", shift);
        var admin = await Statement(4, 1);
        Assert.Contains("9000000000002134", admin);
        // The admin's statement must hold neither the cashier's bill nor the one from the
        // following shift.
        Assert.All(new[] { "9000000000002212", "9000000000001142" }, b => Assert.DoesNotContain(b, admin));
    }
}
