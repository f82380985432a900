using Bunit;
using GaldaTra.Common.Pages.PointofSales;
using GaldaTra.Common.Pages.PointofSales.Components;
using GaldaTra.Common.Pages.PointofSales.Reports;
using GaldaTra.Common.Services.AuthproviderServices;
using Microsoft.AspNetCore.Components;

namespace GaldaTra.Common.Tests;

public class PosBackOfficeTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    /// <summary>Renders a page and waits until its markup shows each text.</summary>
    private static async Task<(TestHost Host, IRenderedComponent<T> Page)> Shows<T>(Action<ComponentParameterCollectionBuilder<T>> parameters, params string[] texts) where T : IComponent
    {
        var host = await TestHost.SignedIn();
        var page = host.Context.Render(parameters);
        page.WaitForAssertion(() => Assert.All(texts, t => Assert.Contains(t, page.Markup)), Wait);
        return (host, page);
    }

    private static Task<(TestHost Host, IRenderedComponent<T> Page)> Shows<T>(params string[] texts) where T : IComponent => Shows<T>(_ => { }, texts);

    [Fact]
    public async Task Pos_profiles_list_the_locations_and_a_profile_opens_with_its_location()
    {
        var (host, _) = await Shows<PosLocations>("Main Store", "City Branch");
        await using var __ = host;
        var (profileHost, profile) = await Shows<PosProfile>(p => p.Add(c => c.Id, 1), "Pos Profile / Main Store");
        await using var ___ = profileHost;
        Assert.Equal(500, profile.Instance.posProfile.DefaultOpeningBalance);
    }

    [Fact]
    public async Task A_saved_profile_change_is_what_the_profile_shows_again()
    {
        var (host, page) = await Shows<PosProfile>(p => p.Add(c => c.Id, 1), "Hold Sales", "Number of Copies required for Each Invoice", "Payment Setup", "US Dollar");
        await using var _ = host;
        AngleSharp.Dom.IElement Row(IRenderedComponent<PosProfile> p, string text) => p.FindAll("tr, .row-highlight").First(r => r.TextContent.Contains(text));
        Row(page, "Hold Sales").QuerySelector("input[type=checkbox]")!.Change(false);
        Row(page, "Number of Copies").QuerySelector("input")!.Change("3");
        page.Find("#PaymentGrid_Add").Click();
        page.WaitForAssertion(() => page.Find("#PaymentGrid select").Change(page.FindAll("#PaymentGrid option").First(o => o.TextContent == "Mobile Wallet").GetAttribute("value")), Wait);
        page.WaitForAssertion(() => page.FindAll("#PaymentGrid button").First(b => b.TextContent.Trim() == "Save").Click(), Wait);
        page.WaitForAssertion(() => Assert.Single(host.Sent, r => r.Method == HttpMethod.Post && r.RequestUri!.AbsolutePath == "/api/PosPaymentType"), Wait);
        page.WaitForAssertion(() => page.FindAll("button").First(b => b.TextContent.Trim() == "Save").Click(), Wait);
        page.WaitForAssertion(() => page.FindAll("button").First(b => b.TextContent.Trim() == "Yes").Click(), Wait);
        // Save leaves the page once all that the page saves has been answered.
        page.WaitForAssertion(() => Assert.DoesNotContain(page.FindAll("button"), b => b.TextContent.Trim() == "Save"), Wait);
        Assert.Contains(host.Sent, r => r.Method == HttpMethod.Put && r.RequestUri!.AbsolutePath == "/api/PosProfile");

        var again = host.Context.Render<PosProfile>(p => p.Add(c => c.Id, 1));
        again.WaitForAssertion(() => Assert.Contains("Mobile Wallet", again.Find("#PaymentGrid").TextContent), Wait);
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
        page.FindAll("button").First(b => b.TextContent.Trim() == "Add New Printer").Click();
        page.WaitForElement("input[placeholder='Printer Name']", Wait).Input("Bar Printer");
        page.FindAll("button").First(b => b.TextContent.Trim() == "Save").Click();
        string[] Listed() => page.FindAll("td").Select(c => c.TextContent.Trim()).Where(t => t.EndsWith("Printer")).ToArray();
        page.WaitForAssertion(() => Assert.Equal(new[] { "Receipt Printer", "Kitchen Printer", "Bar Printer" }, Listed()), Wait);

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
        await page.InvokeAsync(page.FindComponent<AddNewCustomer>().Instance.OpenDialog);
        page.WaitForElement("#CountryListBox", Wait);
        page.Find("#AddNewCustomer input[placeholder=Name]").Change("Omar Hadi");
        page.Find("#CountryListBox").Change(page.FindAll("#CountryListBox option").Single(o => o.TextContent == "Saudi Arabia").GetAttribute("value"));
        page.Find("#AddNewCustomer input[placeholder=Contact]").Change("551112233");
        page.Find("#AddNewCustomer .Confirm-button").Click();
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("button"), b => b.TextContent.Trim() == "Yes"), Wait);
        page.FindAll("button").First(b => b.TextContent.Trim() == "Yes").Click();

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
    public async Task Reconciliation_report_of_all_shifts_lists_the_closed_ones()
    {
        var (host, _) = await Shows<AllConcilReport>("SH-2/2025");
        await using var __ = host;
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

        page.WaitForAssertion(() => Assert.Contains("SH-2/2025", Assert.Single(page.FindAll("tr.e-row")).TextContent), Wait);
    }

    private static void Click<T>(IRenderedComponent<T> page, string text) where T : IComponent =>
        page.WaitForAssertion(() => page.FindAll("button").First(b => b.TextContent.Trim() == text).Click(), Wait);

    [Fact]
    public async Task A_shift_opens_its_add_user_dialog()
    {
        var (host, page) = await Shows<Shift>(p => p.Add(c => c.Id, 1), "Funds Reconciliation Pending");
        await using var _ = host;
        // The page's connection check reads the logins once on its timer and refreshes the grid,
        // which closes an edit dialog opened before it.
        page.WaitForAssertion(() => Assert.True(host.Sent.Count(r => r.RequestUri!.AbsolutePath == "/api/Shifts/PosLogins") >= 2), Wait);
        for (var tries = 0; !page.Markup.Contains("Only employees with POS-related roles can be added here."); tries++)
        {
            await page.InvokeAsync(page.Instance.HandleAddClicked);
            try { page.WaitForAssertion(() => Assert.Contains("Only employees with POS-related roles can be added here.", page.Markup), TimeSpan.FromSeconds(3)); }
            catch (Bunit.Extensions.WaitForHelpers.WaitForFailedException) when (tries < 10) { }
        }
    }

    [Fact]
    public async Task Profile_denominations_sum_to_the_opening_balance_and_a_change_is_refused_during_the_active_shift()
    {
        var (host, page) = await Shows<PosProfile>(p => p.Add(c => c.Id, 1), "Pos Profile / Main Store");
        await using var _ = host;
        var profile = page.Instance;
        await page.InvokeAsync(() =>
        {
            profile.MinusorPlusCurrencyCount(profile.DenominationCount.Single(d => d.DenominationValue == 100), 3);
            profile.MinusorPlusCurrencyCount(profile.DenominationCount.Single(d => d.DenominationValue == 10), 2);
        });
        Assert.Equal(320, profile.TotalOpeningBalance);

        await page.InvokeAsync(profile.ConfirmSave);

        Assert.Equal("Shift Policies Can't Be Updated During An Active Shift", profile.AlertMessage);
        Assert.DoesNotContain(host.Sent, r => r.Method == HttpMethod.Put && r.RequestUri!.AbsolutePath == "/api/PosProfile");
    }

    [Fact]
    public async Task Cashier_reconciliation_loads_the_shift_counts_and_totals_each_edited_difference()
    {
        var host = await TestHost.SignedIn();
        await using var _ = host;
        var page = host.Context.Render<PosConcilReportUser>(p => p.Add(c => c.Id, 2).Add(c => c.ShiftId, 2).Add(c => c.ShiftUserId, 1));
        page.WaitForAssertion(() => Assert.Equal(2, page.Instance.CashHandoverRecord.Count), Wait);
        var report = page.Instance;
        Assert.Equal(-10, report.TotalGainLoss);

        await page.InvokeAsync(() =>
        {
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
        PosConcilReportUser Open(out IRenderedComponent<PosConcilReportUser> page)
        {
            page = host.Context.Render<PosConcilReportUser>(p => p.Add(c => c.Id, 1).Add(c => c.ShiftId, 1).Add(c => c.ShiftUserId, 3));
            var rendered = page;
            rendered.WaitForAssertion(() => Assert.Contains("Cash Handover Dashboard", rendered.Markup), Wait);
            return page.Instance;
        }
        var report = Open(out var page);
        Assert.Equal("1", page.FindComponents<Syncfusion.Blazor.Inputs.SfTextBox>()[0].Instance.Value);
        await page.InvokeAsync(() =>
        {
            report.ShowDenomination(0, 0);
            foreach (var (note, count) in new[] { (100, 5), (50, 1), (10, 4) })
                report.MinusorPlusCurrencyCount(report.CashHandoverRecord[0].ActualValueDenomination.Single(d => d.DenominationValue == note), count);
            report.CashHandoverRecord[1].ActualValue = 50;
            report.Changehappend(1);
        });
        await page.InvokeAsync(report.ConfirmSave);
        Assert.Equal(2, report.CashHandoverRecord.Count);

        var again = Open(out var reloaded);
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
        page.WaitForState(() => page.Instance.Render, Wait);
        var report = page.Instance;
        report.ReportParameters.DateFrom = new DateTime(2026, 1, 1);
        report.ReportParameters.DateTo = new DateTime(2026, 12, 31);
        await page.InvokeAsync(report.Filter);
        Assert.Equal(3, report.Data.Count);

        report.ReportParameters.UserId = 1;
        await page.InvokeAsync(report.Filter);
        Assert.Equal("admin", Assert.Single(report.Data).UserName);

        report.ReportParameters.DateFrom = new DateTime(2025, 1, 1);
        report.ReportParameters.DateTo = new DateTime(2025, 12, 31);
        await page.InvokeAsync(report.Filter);
        Assert.Empty(report.Data);
    }
}
