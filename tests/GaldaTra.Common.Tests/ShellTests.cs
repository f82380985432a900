/*
 * Runs the app's router through bUnit tests on a TestHost. Each test opens an address, either
 * anonymously or after host.SignIn, then waits for rendered markup or for the NavigationManager's
 * URI to change. Checks on what reached the server read host.Sent, the requests the host recorded.
 * Checks on browser storage read the recorded JS interop calls. Every wait uses the shared Wait
 * limit because pages fill in only after their requests to the host return. Each test creates its
 * own host and disposes it with await using, so no state carries from one test to the next.
 */
using System.Net.Http.Json;
using Bunit;
using Microsoft.AspNetCore.Components;

namespace GaldaTra.Common.Tests;

/// <summary>The start: sign-in, home, forgot password, dashboard, profile and the main layout, through the app's router.</summary>
public class ShellTests
{
    /// <summary>
    /// One limit for every WaitFor call, so that pages that fetch data before rendering have up to
    /// 15 seconds to settle.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>
    /// Compares only AbsolutePath, so a query string is ignored. The path must match exactly,
    /// leading slash included, as in "/api/Auth/Login".
    /// </summary>
    private static bool Asked(TestHost host, string path) => host.Sent.Any(r => r.RequestUri!.AbsolutePath == path);

    /// <summary>
    /// Signs in through the host before opening the page, so the router renders as an authenticated
    /// user from the start. The defaults are the admin seed credentials.
    /// </summary>
    private static async Task<IRenderedComponent<App>> OpenSignedIn(TestHost host, string uri, string user = "admin", string password = "Admin@123")
    {
        await host.SignIn(user, password);
        return host.Open(uri);
    }

    /// <summary>
    /// Waits for the form because the login page may render it after loading. Find throws unless
    /// the text and password inputs exist.
    /// </summary>
    private static void SignInOnPage(IRenderedComponent<App> app, string user, string password)
    {
        app.WaitForElement("form", Wait);
        app.Find("input[type=text]").Change(user);
        app.Find("input[type=password]").Change(password);
        app.Find("form").Submit();
    }

    [Fact]
    public async Task Login_shows_the_servers_message_for_a_wrong_password_and_goes_home_with_the_right_one()
    {
        // A wrong password must show the server's own message, and the right one must land on the
        // root address with a token stored.
        await using var host = new TestHost();
        var app = host.Open("/Login");

        SignInOnPage(app, "admin", "wrong");
        // The message is waited for because the login answer arrives asynchronously.
        app.WaitForAssertion(() => Assert.Contains("Invalid user name or password.", app.Find("h6").TextContent), Wait);

        SignInOnPage(app, "admin", "Admin@123");
        // The root of the test host's base address, so equality means the router went home.
        app.WaitForAssertion(() => Assert.Equal("http://localhost/", host.Get<NavigationManager>().Uri), Wait);
        // Read from a copy: the home page, still loading, may store more meanwhile.
        Assert.Contains(host.Context.JSInterop.Invocations["localStorage.setItem"].ToArray(), i => (string)i.Arguments[0]! == "token");
    }

    [Fact]
    public async Task Login_refuses_empty_fields_without_asking_the_server()
    {
        // An empty form must fail on the client, and a blank user name must never reach the login
        // endpoint.
        await using var host = new TestHost();
        var app = host.Open("/Login");

        app.WaitForElement("form", Wait).Submit();
        app.WaitForAssertion(() => Assert.Equal("Please provide a password", app.Find(".validation-message").TextContent), Wait);

        // A single space, a case apart from the empty form, which must also stop before any
        // request.
        SignInOnPage(app, " ", "Admin@123");
        // A fixed pause gives a wrongly started request time to be recorded, because a WaitFor
        // would pass at once on an assertion that is already true.
        await Task.Delay(500);
        Assert.False(Asked(host, "/api/Auth/Login"));
        Assert.EndsWith("/Login", host.Get<NavigationManager>().Uri);
    }

    [Fact]
    public async Task Home_shows_the_company_the_location_and_the_open_shifts_start_switches_language_and_opens_the_back_office()
    {
        await using var host = new TestHost();
        // Signs in before posting, because the shift call below goes through the host's client.
        await host.SignIn();
        // The user's shift is open at the till.
        await host.Get<HttpClient>().PostAsJsonAsync("api/PosAuth/CreateUserPosShift", new { Id = "admin", Password = "Admin@123", DeviceInfo = "GalneZa POS", LocationId = 1, OpeningBalance = 500 });
        var app = host.Open("/");

        // Waits on the navbar because the company name comes from the server after the home page
        // loads.
        app.WaitForAssertion(() => Assert.Contains("GaldaTra Trading", app.Find(".home-navbar").TextContent), Wait);
        Assert.Contains("Main Store", app.Find(".form-container").TextContent);
        Assert.Contains("Starting Time", app.Find(".form-container").TextContent);

        // Single throws unless exactly one navbar button carries the Arabic label. Clicking it
        // switches the culture, after which a button offers English, and the choice is stored
        // under BlazorCulture as "ar".
        app.FindAll(".home-navbar-button button").Single(b => b.TextContent.Contains("عربي")).Click();
        app.WaitForAssertion(() => Assert.Contains(app.FindAll(".home-navbar-button button"), b => b.TextContent.Contains("English")), Wait);
        Assert.Contains(host.Context.JSInterop.Invocations["localStorage.setItem"].ToArray(), i => (string)i.Arguments[0]! == "BlazorCulture" && (string)i.Arguments[1]! == "ar");

        // The last block of the home module list is the one that leads to the back-office
        // dashboard.
        app.FindAll(".home-module .block").Last().Click();
        app.WaitForAssertion(() => Assert.EndsWith("/BO/Dashboard", host.Get<NavigationManager>().Uri), Wait);
    }

    [Fact]
    public async Task Dashboard_shows_the_shift_cards_the_top_categories_and_the_menus_in_the_sidebar()
    {
        await using var host = new TestHost();
        // Uses the admin defaults, so every dashboard card and menu is allowed.
        var app = await OpenSignedIn(host, "/BO/Dashboard");

        // The Main Store's open shift: its paid seed invoice sold 4 Basmati Rice 5kg (category Rice), its last closed one 345.00.
        app.WaitForAssertion(() => Assert.Contains("SH-1/2025", app.Find(".body-wrapper").TextContent), Wait);
        var body = app.Find(".body-wrapper").TextContent;
        Assert.Contains("Current Active Shift Users", body);
        // Compared as an exact sequence: only one category cell and one quantity cell are expected
        // in the chart's table.
        Assert.Equal(["Rice", "4"], app.FindAll(".e-chart-series td").Select(td => td.TextContent));
        Assert.Contains("150.00SAR", body);
        Assert.Contains("Last Shift: 345.00 SAR", body);
        // The sidebar menus load on their own, so the Users link is waited for separately from the
        // body.
        app.WaitForAssertion(() => Assert.Contains(app.FindAll(".sidebar a"), a => a.GetAttribute("href") == "/BO/Users"), Wait);
    }

    [Fact]
    public async Task A_page_opened_by_its_address_starts_with_the_active_company_loaded()
    {
        await using var host = new TestHost();
        // Delays only the UserCompanies request by a second. The product code below must still
        // appear, so the Products page has to wait for the active company instead of rendering
        // without it.
        host.BeforeSend = r => r.RequestUri!.AbsolutePath == "/api/Company/UserCompanies" ? Task.Delay(1000) : Task.CompletedTask;
        var app = await OpenSignedIn(host, "/BO/Products");

        app.WaitForAssertion(() => Assert.Contains("6281001000011", app.Find(".body-wrapper").TextContent), Wait);
    }

    [Fact]
    public async Task The_sidebar_and_the_dashboard_follow_the_users_permissions()
    {
        await using var host = new TestHost();
        // The cashier seed user, whose permissions cut the sidebar and the dashboard down.
        var app = await OpenSignedIn(host, "/BO/Dashboard", "cashier", "Cashier@123");

        app.WaitForAssertion(() => Assert.Contains("Point of Sale", app.Find(".sidebar").TextContent), Wait);
        var sidebar = app.Find(".sidebar").TextContent;
        // Neither the Administration section nor the Users link may appear, while the shift card
        // stays and the inventory card is hidden.
        Assert.DoesNotContain("Administration", sidebar);
        Assert.DoesNotContain(app.FindAll(".sidebar a"), a => a.GetAttribute("href") == "/BO/Users");
        app.WaitForAssertion(() => Assert.Contains("Current Active Shift Users", app.Find(".body-wrapper").TextContent), Wait);
        Assert.DoesNotContain("Critical Inventory Level", app.Find(".body-wrapper").TextContent);
    }

    [Fact]
    public async Task The_cashier_opens_each_screen_that_his_sidebar_and_dashboard_shortcuts_offer()
    {
        await using var host = new TestHost();
        var app = await OpenSignedIn(host, "/BO/Dashboard", "cashier", "Cashier@123");
        app.WaitForAssertion(() => Assert.Contains("POS Shift", app.Find(".body-wrapper").TextContent), Wait);
        app.WaitForAssertion(() => Assert.Contains(app.FindAll(".sidebar a"), a => a.GetAttribute("href") == "/BO/SalesReport"), Wait);
        // Collects the sidebar hrefs and each CardButton URL with exactly one leading slash. For
        // example, "BO/Shifts" and "/BO/Shifts" both become "/BO/Shifts", so both sources compare
        // equal to the list below.
        var offered = app.FindAll(".sidebar a").Select(a => a.GetAttribute("href"))
            .Concat(app.FindComponents<UIComponents.Cards.CardButton>().Select(b => "/" + b.Instance.URL.TrimStart('/'))).ToList();

        // Each screen with the code its page asks the VIEW permission of; without it the page goes home.
        (string Uri, string Code)[] screens = [("/BO/PosProfile", "RRMEZ"), ("/BO/Machines", "NWFVJ"), ("/BO/Printers", "RBNLW"),
            ("/BO/POS/Roles", "ILLBB"), ("/BO/Shifts", "UNZIR"), ("/BO/Permissions", "WCQAC"), ("/BO/POS/Customers", "DBRHB"),
            ("/POS/Category", "RVQAD"), ("/BO/CurrencyDenominations", "YPGER"), ("/BO/InvoiceDesigner", "POSRD"),
            ("/BO/WhatsAppLink", "PWC"), ("/BO/PosInvoice", "OWODF"), ("/BO/Shifts/LocationShift", "UNZIR"),
            ("/BO/AllConcilReport", "IVVHU"), ("/BO/SalesReport", "EEPGO"), ("/BO/SalesSummaryReport", "SSR")];
        // Each screen must be offered. Navigating to it must then render a Perm for its code with
        // Show true, and the URI must still end with the screen, which proves the page did not
        // send the cashier home.
        foreach (var (uri, code) in screens)
        {
            Assert.Contains(uri, offered);
            host.Get<NavigationManager>().NavigateTo(uri);
            // Matches any Perm on the page, so a page that holds several passes if one of them is
            // for this code and shows.
            app.WaitForAssertion(() => Assert.Contains(app.FindComponents<Components.Utilities.Perm>(), p => p.Instance.ScreenCode == code && p.Instance.Show), Wait);
            Assert.EndsWith(uri, host.Get<NavigationManager>().Uri);
        }
    }

    [Fact]
    public async Task Forgot_password_sends_the_address_to_the_server_and_says_a_mail_is_on_its_way()
    {
        await using var host = new TestHost();
        var app = host.Open("/ForgotPassword");

        // The first input on the page is the address field.
        app.WaitForElement("input", Wait).Change("admin@galdatra.test");
        app.Find("form").Submit();

        app.WaitForAssertion(() => Assert.Contains("An email has been sent to you", app.Markup), Wait);
        // Checked after the message, so the request was recorded by then.
        Assert.True(Asked(host, "/api/Auth/ForgotPassword"));
    }

    [Fact]
    public async Task Profile_shows_the_user_changes_the_password_on_the_server_and_opens_the_dialog_again()
    {
        await using var host = new TestHost();
        // The lowercase "profile" address also has to resolve through the router.
        var app = await OpenSignedIn(host, "/BO/profile");

        // The email and the locations load separately, so each is waited for on its own.
        app.WaitForAssertion(() => Assert.Equal("admin@galdatra.test", app.Find(".email").TextContent), Wait);
        app.WaitForAssertion(() => Assert.Contains("Main Store", app.Find(".locations").TextContent), Wait);
        app.FindAll(".actions button").First(b => b.TextContent.Contains("Change Password")).Click();
        app.WaitForElement("input[placeholder='Current Password']", Wait).Change("Admin@123");
        app.Find("input[placeholder='New Password']").Change("Admin@456");
        // Input raises the input event, while the two fields above use Change.
        app.Find("input[placeholder='Confirm Password']").Input("Admin@456");
        // The OK button in the dialog footer submits the password change.
        app.FindAll(".e-footer-content button").First(b => b.TextContent == "OK").Click();

        app.WaitForAssertion(() => Assert.True(Asked(host, "/api/Auth/ChangePassword")), Wait);
        // The request has gone; its answer (the new password kept) may still be on its way.
        for (var i = 0; ; i++)
        {
            // Retries sign-in with the new password up to 50 times, 200 ms apart, about ten
            // seconds in all. host.SignIn throws InvalidOperationException while the old password
            // still holds. Once i reaches 50, the filter no longer matches and the exception fails
            // the test.
            try { await host.SignIn("admin", "Admin@456"); break; }
            catch (InvalidOperationException) when (i < 50) { await Task.Delay(200); }
        }
        // Opening the dialog again after a change checks that it can be shown twice.
        app.FindAll(".actions button").First(b => b.TextContent.Contains("Change Password")).Click();
        app.WaitForElement("input[placeholder='Current Password']", Wait);
    }

    [Fact]
    public async Task A_location_card_on_the_profile_becomes_the_default_location_read_at_home()
    {
        await using var host = new TestHost();
        var app = await OpenSignedIn(host, "/BO/profile");

        // The click sits inside WaitForAssertion, so it is retried until the locations have loaded
        // and exactly one card names City Branch.
        app.WaitForAssertion(() => app.FindAll(".locations .sn-card").Single(c => c.TextContent.Contains("City Branch")).Click(), Wait);

        // The page reloads the app at home, which reads the user and the default location afresh.
        app.WaitForAssertion(() => Assert.Equal("http://localhost/", host.Get<NavigationManager>().Uri), Wait);
        // Checks the default location both in the client service and in the server's user details,
        // so the choice must have reached both.
        Assert.Equal("City Branch", (await host.Get<Services.AuthproviderServices.SharedAuthService>().GetUserDefaultLocation()).LocationName);
        Assert.Equal("City Branch", (await host.Get<Helper.HttpClientHelper>().Get<SoldaRa.PointOfSale.ViewModels.UserDto>("api/User/UserDetails")).DefaultLocationName);
    }

    [Fact]
    public async Task The_layout_logs_out_to_the_login_page()
    {
        await using var host = new TestHost();
        var app = await OpenSignedIn(host, "/BO/Dashboard");

        // Log Out in the page header only opens a confirmation dialog. Its default button
        // confirms.
        app.WaitForElement(".page-header", Wait).QuerySelectorAll("button").Single(b => b.TextContent.Contains("Log Out")).Click();
        app.WaitForElement(".page-header .e-dialog button.default-button", Wait).Click();

        app.WaitForAssertion(() => Assert.EndsWith("/Login", host.Get<NavigationManager>().Uri), Wait);
        // Logging out must remove the token from localStorage.
        Assert.Contains(host.Context.JSInterop.Invocations["localStorage.removeItem"].ToArray(), i => (string)i.Arguments[0]! == "token");
    }

    [Fact]
    public async Task The_layout_shows_when_the_browser_is_offline_and_goes_to_the_offline_page()
    {
        await using var host = new TestHost();
        // Set up before the app renders, so the layout's first status check answers offline and
        // shows Disconnected.
        host.Context.JSInterop.Setup<bool>("getOnlineStatus").SetResult(false);
        var app = await OpenSignedIn(host, "/BO/Dashboard");

        app.WaitForAssertion(() => Assert.Contains("Disconnected", app.Find(".page-header").TextContent), Wait);
        // What the browser's offline event calls (monitorNetworkStatus).
        await app.InvokeAsync(() => host.Get<Helper.NetworkStatusHelper>().UpdateNetworkStatus(false));
        // The update alone must move the router to the offline page.
        app.WaitForAssertion(() => Assert.EndsWith("/Offline", host.Get<NavigationManager>().Uri), Wait);
    }

    [Fact]
    public async Task The_pages_buttons_still_act_with_the_sidebar_collapsed()
    {
        // A host that is already signed in, so the page opens directly.
        await using var host = await TestHost.SignedIn();
        var app = host.Open("/BO/TaxDeclarationReport");
        app.WaitForAssertion(() => Assert.Contains("TXD-2", app.Markup), Wait);
        // Collapses the sidebar through its service on the renderer's dispatcher, as a component
        // event would.
        await app.InvokeAsync(() => host.Get<Services.BillingServices.SidebarService>().ChangeSidebarCollapse(true));

        app.FindAll("button").Single(b => b.TextContent.Contains("Add New")).Click();

        // The click must still navigate while the sidebar is collapsed.
        app.WaitForAssertion(() => Assert.EndsWith("/BO/TaxDeclarationReport/New", host.Get<NavigationManager>().Uri), Wait);
    }

    [Fact]
    public async Task A_button_that_asks_for_a_reason_passes_the_typed_reason_on()
    {
        await using var host = new TestHost();
        // Stays null unless the callback runs.
        string reason = null;
        // Renders the button on its own, outside the router. SpecifyReason makes a click ask for a
        // reason before OnReasonSpecefied is called.
        var button = host.Context.Render<UIComponents.MdButton>(p => p.Add(b => b.SpecifyReason, true).Add(b => b.OnReasonSpecefied, r => reason = r).AddChildContent("Void"));

        button.Find("button").Click();
        button.WaitForElement(".e-dialog input[placeholder=Reason]").Change("Wrong item");
        // Trimmed, because the dialog's button text may carry whitespace.
        button.FindAll(".e-dialog button").Single(b => b.TextContent.Trim() == "Yes").Click();

        Assert.Equal("Wrong item", reason);
    }

    [Fact]
    public async Task An_unknown_address_shows_the_not_found_page()
    {
        await using var host = new TestHost();
        var app = host.Open("/no/such/page");

        // Checked without any wait, so the not-found content must be in the first render.
        Assert.Contains("Page Not Found", app.Find(".error-message").TextContent);
    }
}
