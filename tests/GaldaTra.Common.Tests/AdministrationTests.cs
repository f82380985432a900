/*
 * Drives the administration pages end to end through the rendered App. Each test builds its own
 * TestHost, signs in, stores the company and location a normal start would choose, and opens a
 * route. Helpers then find rows and buttons by their visible text, retry until the page has drawn
 * them, and fill dialogs with a bounded retry. Assertions read the rendered text. Where a request
 * must or must not go out, they also read the requests the host records in Sent. Checks that data
 * persists leave a page and come back, so the page is built again and reads from the host.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;

namespace GaldaTra.Common.Tests;

/// <summary>
/// Administration: users, roles, companies, locations, policies, payment types, sticker setup,
/// units and dictionaries, through the app's router as admin or cashier, whose seed is the
/// stand-in's: cashier (user 2) in the Cashiers role at City Branch, three payment types, the
/// inventory and costing policies. Its many screens run by themselves, after the other parts'
/// tests, so that they add no load to those.
/// </summary>
[Collection(nameof(AdministrationTests))]
public class AdministrationTests
{
    /// <summary>
    /// Upper bound for every WaitForAssertion and WaitForElement here; a page that has not drawn
    /// the expected state within 30 seconds fails the test instead of hanging it.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    /// <summary>
    /// Signs in as admin unless told otherwise and renders the App at uri. The caller owns the
    /// returned host and disposes it with await using at the end of the test.
    /// </summary>
    private static async Task<(TestHost Host, IRenderedComponent<App> App)> Open(string uri, string user = "admin", string password = "Admin@123")
    {
        var host = new TestHost();
        await host.SignIn(user, password);
        // The company and location that a real start picks on Home.
        host.Store("CompanyId", "1");
        host.Store("LocationId", "1");
        return (host, host.Open(uri));
    }

    /// <summary>
    /// Routes the already rendered App without building a new host; tests go to another page and
    /// back so the page under test is created again and must reload its data.
    /// </summary>
    private static void Go(TestHost host, string uri) => host.Get<NavigationManager>().NavigateTo(uri);

    /// <summary>
    /// Find throws while .body-wrapper is not drawn yet, so inside WaitForAssertion this keeps
    /// retrying until the layout is there.
    /// </summary>
    private static string Body(IRenderedComponent<App> app) => app.Find(".body-wrapper").TextContent;

    /// <summary>
    /// Last takes the latest matching row in document order, so a row nested inside an outer row
    /// that also contains the text wins; with no match it throws, which WaitForAssertion retries.
    /// </summary>
    private static IElement Row(IRenderedComponent<App> app, string text) => app.FindAll("tr").Last(r => r.TextContent.Contains(text));

    /// <summary>
    /// Matches the trimmed button text exactly, within the given selector; with the default empty
    /// scope the selector is just " button", the whole app.
    /// </summary>
    private static void Click(IRenderedComponent<App> app, string text, string within = "") =>
        app.FindAll($"{within} button").First(b => b.TextContent.Trim() == text).Click();

    /// <summary>
    /// Click throws until the button exists, so this waits for a button the page draws late.
    /// </summary>
    private static void Press(IRenderedComponent<App> app, string text, string within = "") =>
        app.WaitForAssertion(() => Click(app, text, within), Wait);

    /// <summary>
    /// Opens a dialog (when what it shows is missing) once, waits for it, fills and sends it, again
    /// from the start when a page drawn again as it loads dropped the dialog on the way.
    /// </summary>
    private static void Fill(IRenderedComponent<App> app, string shows, Action open, Action fill)
    {
        // Two failed tries are swallowed by the filtered catch; on the third (tries == 2) the
        // filter is false and the exception reaches the test, so there are at most three attempts.
        for (var tries = 0; ; tries++)
        {
            try
            {
                // Opens only when the dialog's marker element is missing, so a dialog still open
                // from a failed try is filled again, not opened a second time.
                if (app.FindAll(shows).Count == 0) app.WaitForAssertion(open, Wait);
                app.WaitForElement(shows, Wait);
                app.WaitForAssertion(fill, Wait);
                return;
            }
            catch (Exception) when (tries < 2) { }
        }
    }

    /// <summary>
    /// Picks the option by its visible text but sends its value attribute, because a select's
    /// change event carries the value, not the label.
    /// </summary>
    private static void Pick(IRenderedComponent<App> app, string selector, string option)
    {
        var select = app.Find(selector);
        select.Change(select.QuerySelectorAll("option").First(o => o.TextContent.Trim() == option).GetAttribute("value"));
    }

    /// <summary>
    /// StartsWith on the path lets callers match a route prefix; the query string is not part of
    /// AbsolutePath, so it never affects the match.
    /// </summary>
    private static IEnumerable<HttpRequestMessage> Sent(TestHost host, HttpMethod method, string path) =>
        host.Sent.Where(r => r.Method == method && r.RequestUri!.AbsolutePath.StartsWith(path));

    /// <summary>
    /// Each route must show one text from the seed once loaded, which proves the page read its
    /// records and not just its layout.
    /// </summary>
    [Theory]
    [InlineData("/BO/Users", "cashier@galdatra.test")]
    [InlineData("/BO/User/2", "Cashiers")]
    [InlineData("/BO/User/2/Locations", "City Branch")]
    [InlineData("/BO/User/2/Modules", "Point of Sale")]
    [InlineData("/BO/User/2/Perms", "Administartion")]
    [InlineData("/USRM/User/2/Companies", "GaldaTra Trading")]
    [InlineData("/BO/Roles", "Cashiers")]
    [InlineData("/BO/Role/2", "cashier@galdatra.test")]
    [InlineData("/BO/Role/2/Modules", "Point of Sale")]
    [InlineData("/BO/ClientArea", "Subscription Status")]
    [InlineData("/BO/CompanyProfile", "US Dollar")]
    [InlineData("/BO/SystemPolicies", "Send stock in batches")]
    [InlineData("/BO/PaymentTypeManagement", "Bank Transfer")]
    [InlineData("/BO/BarcodeSetup", "Add Sticker Field")]
    [InlineData("/BO/UOM", "Box of 12")]
    [InlineData("/BO/Screens", "User Companies and Locations")]
    [InlineData("/BO/ModuleMenuDictionary", "/BO/PaymentTypeManagement")]
    public async Task Each_screen_opens_from_its_route_with_its_records(string uri, string shown)
    {
        var (host, app) = await Open(uri);
        // Disposes the host when the test ends, after every wait has finished.
        await using var _ = host;
        app.WaitForAssertion(() => Assert.Contains(shown, Body(app)), Wait);
    }

    [Theory]
    [InlineData("/BO/Users", "Machines", "GalneZa POS")]
    [InlineData("/BO/CompanyProfile", "Locations", "Warehouse East")]
    public async Task Each_tab_shows_its_records(string uri, string tab, string shown)
    {
        var (host, app) = await Open(uri);
        await using var _ = host;
        // Tab headers render as either .e-tab-text or .e-toolbar-item; the click is retried until
        // the header exists.
        app.WaitForAssertion(() => app.FindAll(".e-tab-text, .e-toolbar-item").First(t => t.TextContent.Contains(tab)).Click(), Wait);
        app.WaitForAssertion(() => Assert.Contains(shown, Body(app)), Wait);
    }

    [Fact]
    public async Task A_user_added_in_the_dialog_opens_at_its_details_and_a_repeated_user_name_is_refused()
    {
        var (host, app) = await Open("/BO/Users");
        await using var _ = host;
        // Both passes use user name omar with different emails: the first must be saved, the
        // second refused for the repeated name.
        foreach (var (name, email) in new[] { ("omar", "omar@galdatra.test"), ("omar", "omar2@galdatra.test") })
        {
            // The first save moves to the new user's details, so each pass returns to the list
            // before opening the dialog.
            Go(host, "/BO/Users");
            Fill(app, ".e-dialog form", () => Click(app, "Add User"), () =>
            {
                // Values go to the dialog's inputs in order: employee name, email, phone, user
                // name, password; Zip stops at the shorter side.
                foreach (var (input, value) in app.FindAll(".e-dialog form input.e-input").Zip(new[] { "Omar Store", email, "0500000003", name, "Omar@1234" }, (i, v) => (i, v)).ToList())
                    input.Change(value);
                app.Find(".e-dialog form input[type=checkbox]").Change(true);
                app.Find(".e-dialog form").Submit();
            });
            // Only the first, accepted user leads to its details route; the seed's users take the
            // earlier ids, so the new one is 3.
            if (email == "omar@galdatra.test")
                app.WaitForAssertion(() => Assert.EndsWith("/BO/User/3", host.Get<NavigationManager>().Uri), Wait);
        }
        // Read from the whole markup, not the body, so the message is found wherever the page
        // shows it.
        app.WaitForAssertion(() => Assert.Contains("omar already exists.", app.Markup), Wait);
    }

    [Fact]
    public async Task A_user_added_with_a_module_and_a_default_location_opens_the_back_office_at_that_location()
    {
        // The user is built through the app's services rather than the pages, and then signs in
        // itself.
        await using var host = new TestHost();
        await host.SignIn();
        host.Store("CompanyId", "1");
        // As the users page, the user's modules tab and their companies page send them.
        var user = (await host.Get<Services.Administration.UserService>().AddUser(new() { EmployeeName = "Omar Store", Phone = "0500000003", UserName = "omar", Password = "Omar@1234", Email = "omar@galdatra.test" })).User;
        await host.Get<Services.Administration.ModuleService>().AddModuleToUser(new() { userId = user.Id, moduleCodes = ["DSBD"] });
        var locations = host.Get<GaldaTra.Blazor.Shared.Services.UserLocationAccessService>();
        // The added location is read back and marked default through UpdateDefaultLocation; Single
        // also checks the new user has exactly one location.
        await locations.AddUserLocatioin(new() { UserId = user.Id, LocationId = 2, LocationName = "City Branch" });
        var location = (await locations.GetLocationsByUserId(user.Id)).Single();
        location.IsDefault = true;
        await locations.UpdateDefaultLocation(location);

        // LocationId is not stored for this session, so City Branch in the home form can only come
        // from the user's default location.
        await host.SignIn("omar", "Omar@1234");
        var app = host.Open("/");
        app.WaitForAssertion(() => Assert.Contains("City Branch", app.Find(".form-container").TextContent), Wait);
        Assert.Contains("GaldaTra Trading", app.Find(".home-navbar").TextContent);
        // The back office only: no POS user, no POS module.
        Assert.DoesNotContain("Point of Sale", app.Find(".home-module").TextContent);
        // Single fails if the home page offers more or fewer than one Back Office block.
        app.FindAll(".home-module .block").Single(b => b.TextContent.Contains("Back Office")).Click();
        app.WaitForAssertion(() => Assert.Contains("City Branch", app.Find(".page-header").TextContent), Wait);
        // The back office opens at its dashboard with the default location in the page header.
        Assert.EndsWith("/BO/Dashboard", host.Get<NavigationManager>().Uri);
        Assert.Contains("Navigate Your Data Universe", Body(app));
    }

    [Fact]
    public async Task A_location_added_to_the_user_is_listed()
    {
        var (host, app) = await Open("/BO/User/2/Locations");
        await using var _ = host;
        Fill(app, ".e-dialog select", () => Click(app, "Add location"), () =>
        {
            Pick(app, ".e-dialog select", "Main Store");
            Click(app, "Save", ".e-dialog");
        });
        app.WaitForAssertion(() => Assert.Contains("Main Store", app.Find(".tab-page-container").TextContent), Wait);
        // Single proves one request went out even if Fill retried the dialog.
        Assert.Single(Sent(host, HttpMethod.Put, "/api/UserLocationAccess/AddUserLocation"));
    }

    [Fact]
    public async Task A_unit_joins_its_category_and_a_second_unit_of_the_same_ratio_is_refused()
    {
        var (host, app) = await Open("/BO/UOM");
        await using var _ = host;
        // The page takes a new unit's type from the category's units, once they are loaded.
        app.WaitForAssertion(() => Assert.Contains("BX12", app.Find("#UnitItem").TextContent), Wait);
        // Both units use ratio 6 in the same category: PK6 must be added, HD6 refused.
        foreach (var (name, code) in new[] { ("Pack of 6", "PK6"), ("Half dozen", "HD6") })
        {
            Fill(app, ".e-dialog #UnitRatio", () => Click(app, "Add", "#UnitItem"), () =>
            {
                app.Find(".e-dialog input[placeholder='Unit Name']").Change(name);
                app.Find(".e-dialog input[placeholder='Unit Code']").Change(code);
                app.Find(".e-dialog #UnitRatio").Change("6");
                Click(app, "Save", ".e-dialog");
            });
            // On the second pass this still finds PK6, the row added on the first.
            app.WaitForAssertion(() => Assert.Contains("Pack of 6", Row(app, "PK6").TextContent), Wait);
        }
        app.WaitForAssertion(() => Assert.Contains("A unit with that ratio already exists", app.Markup), Wait);
        // Exactly one POST: the refused unit never reached the server.
        Assert.Single(Sent(host, HttpMethod.Post, "/api/UnitsOfMeasure/newUnit"));
    }

    [Fact]
    public async Task A_permission_added_to_a_screen_is_listed_with_its_claims()
    {
        var (host, app) = await Open("/BO/Screens");
        await using var _ = host;
        // A local function so the USR row is found afresh after each redraw; it is the row with a
        // cell whose whole text is USR.
        IElement Users() => app.FindAll("tr").First(r => r.Children.Any(c => c.TextContent.Trim() == "USR"));
        Fill(app, ".e-dialog select", () => Users().QuerySelectorAll("button").First(b => b.TextContent.Contains("Add Permission")).Click(), () =>
        {
            app.Find(".e-dialog input[placeholder='Permission Name']").Change("Export Users");
            Pick(app, ".e-dialog select", "EDIT");
            Click(app, "Save", ".e-dialog");
        });
        // The detail row is expanded only after the POST, so it lists the saved permission.
        app.WaitForAssertion(() => Assert.Single(Sent(host, HttpMethod.Post, "/api/Dictionaries/AddNewScreenClaim")), Wait);
        // The collapsed-detail icon expands the USR row to show its permissions.
        app.WaitForAssertion(() => Users().QuerySelector(".e-detailrowcollapse")!.Click(), Wait);
        app.WaitForAssertion(() => Assert.Contains("Export Users", Body(app)), Wait);
    }

    [Fact]
    public async Task A_claim_granted_on_the_user_permissions_page_opens_its_screen_to_the_cashier_and_nothing_more()
    {
        var (host, app) = await Open("/BO/User/2/Perms");
        await using var _ = host;
        // Ticks the VIEW claim in the (USR) row of user 2's permissions, retried until that row
        // and its claims are drawn.
        app.WaitForAssertion(() => Row(app, "(USR)").QuerySelectorAll(".claim-name").First(c => c.TextContent.Contains("VIEW"))
            .QuerySelector("input[type=checkbox]")!.Click(), Wait);
        app.WaitForAssertion(() => Assert.Single(Sent(host, HttpMethod.Put, "/api/Permission/User")), Wait);

        // Signs in as the cashier on the same host and App, so the grant made above is what the
        // cashier now has.
        await host.SignIn("cashier", "Cashier@123");
        Go(host, "/BO/Users");
        app.WaitForAssertion(() => Assert.Contains("cashier@galdatra.test", Body(app)), Wait);
        // VIEW lists the users but does not bring the add button.
        Assert.DoesNotContain("Add User", Body(app));
        Go(host, "/BO/PaymentTypeManagement");
        // A screen without a granted claim sends the cashier to the root URL.
        app.WaitForAssertion(() => Assert.Equal("http://localhost/", host.Get<NavigationManager>().Uri), Wait);
    }

    [Fact]
    public async Task Batches_without_a_size_are_refused_and_tax_inclusive_retail_prices_switch_barcode_prices_on()
    {
        var (host, app) = await Open("/BO/Policies");
        await using var _ = host;
        // Batches are switched on without entering a size.
        app.WaitForAssertion(() => Row(app, "Send stock in batches").QuerySelector("input[type=checkbox]")!.Change(true), Wait);
        app.WaitForAssertion(() => Row(app, "Retail price includes tax").QuerySelector("input[type=checkbox]")!.Change(true), Wait);
        // Switching tax-inclusive retail prices on turns the barcode-price policy to YES before
        // any save.
        app.WaitForAssertion(() => Assert.Contains("YES", Row(app, "Barcode price includes tax").TextContent), Wait);

        Press(app, "Save");
        app.WaitForAssertion(() => Assert.Contains("Please enter number", Row(app, "Send stock in batches").TextContent), Wait);
        // The missing batch size stops the save before any PUT is sent.
        Assert.Empty(Sent(host, HttpMethod.Put, "/api/PolicySetup/UpdatePolicy"));
    }

    [Fact]
    public async Task Policies_hidden_by_a_search_are_listed_again_once_it_is_cleared()
    {
        var (host, app) = await Open("/BO/Policies");
        await using var _ = host;
        // Fires both input and change with the text, so the search box gets it whichever event it
        // binds.
        void Search(string text) { var search = app.Find("input[placeholder='Search Policies']"); search.Input(text); search.Change(text); }
        app.WaitForAssertion(() => Search("batches"), Wait);
        app.WaitForAssertion(() => Assert.DoesNotContain("Retail price includes tax", Body(app)), Wait);
        // An empty search must list every policy again.
        Search("");
        app.WaitForAssertion(() => Assert.Contains("Retail price includes tax", Body(app)), Wait);
    }

    [Fact]
    public async Task A_payment_type_is_added_and_one_without_a_name_is_refused()
    {
        var (host, app) = await Open("/BO/PaymentTypeManagement");
        await using var _ = host;
        void AddPaymentType() => Click(app, "Add New Payment Type");
        // The first save has no name: the dialog shows the required message and no POST is sent.
        Fill(app, ".e-dialog #Name", AddPaymentType, () => Click(app, "Save", ".e-dialog"));
        app.WaitForAssertion(() => Assert.Contains("The payment type name is required.", app.Find(".e-dialog").TextContent), Wait);
        Assert.Empty(Sent(host, HttpMethod.Post, "/api/PosPaymentType/AddPaymentType"));

        Fill(app, ".e-dialog #Name", AddPaymentType, () =>
        {
            app.Find("#Name").Change("Voucher");
            // The second save gives both a name and a foreign name; the Voucher row must then show
            // the foreign name.
            app.Find("#FxName").Change("قسيمة");
            Click(app, "Save", ".e-dialog");
        });
        app.WaitForAssertion(() => Assert.Contains("قسيمة", Row(app, "Voucher").TextContent), Wait);
    }

    [Fact]
    public async Task A_location_payment_deleted_from_its_setup_stays_deleted()
    {
        var (host, app) = await Open("/BO/PaymentTypeManagement");
        await using var _ = host;
        // Single fails if the payment grid holds more than one row mentioning Card.
        app.WaitForAssertion(() => app.FindAll("#PaymentGrid tr").Single(r => r.TextContent.Contains("Card")).QuerySelector("button[title=Delete]")!.Click(), Wait);
        app.WaitForAssertion(() => Assert.Single(Sent(host, HttpMethod.Delete, "/api/PosPaymentType/DeleteV2/2/1")), Wait);
        Go(host, "/BO/Users");
        Go(host, "/BO/PaymentTypeManagement");
        // Waiting for Cash proves the grid has reloaded before the check that Card is gone.
        app.WaitForAssertion(() => Assert.Contains("Cash", app.Find("#PaymentGrid").TextContent), Wait);
        Assert.DoesNotContain("Card", app.Find("#PaymentGrid").TextContent);
    }

    [Fact]
    public async Task Choosing_other_as_the_reason_opens_its_text_box()
    {
        var (host, app) = await Open("/BO/ClientArea");
        await using var _ = host;
        Fill(app, ".e-dialog input[type=radio]", () => Click(app, "Refund Request"), () => app.Find(".e-dialog input[type=radio][value='4']").Change("4"));
        app.WaitForAssertion(() => Assert.False(app.Find(".e-dialog input.e-input").HasAttribute("disabled")), Wait);
        app.Find(".e-dialog input[type=radio][value='1']").Change("1");
        app.WaitForAssertion(() => Assert.True(app.Find(".e-dialog input.e-input").HasAttribute("disabled")), Wait);
    }

    [Fact]
    public async Task A_machine_is_added_only_within_the_plan_which_an_unpaid_upgrade_leaves_as_it_was()
    {
        var (host, app) = await Open("/BO/ClientArea");
        await using var _ = host;
        // The plan's machine count starts full, 2 of 2.
        app.WaitForAssertion(() => Assert.Contains("2/2", Body(app)), Wait);
        var page = app.FindComponent<GaldaTra.Common.Pages.Administration.ClientArea>();
        // InvokeAsync runs on the renderer's dispatcher; the dialog is shown first so the save has
        // its state, and the save's task is awaited.
        await page.InvokeAsync(() => { page.Instance.ShowUpgradeRequestDialogBox(); return page.Instance.SaveUpgradeRequest(); });
        app.WaitForAssertion(() => Assert.Contains("The upgrade could not be paid for", app.Markup), Wait);
        Go(host, "/BO/Machines");
        // The failed upgrade leaves the plan as it was, so the machines page stays full and offers
        // no add.
        app.WaitForAssertion(() => Assert.Contains("2 of 2 Used", Body(app)), Wait);
        Assert.DoesNotContain("Add New Machine", Body(app));
        app.WaitForAssertion(() => Row(app, "Till 2").QuerySelector("button")!.Click(), Wait);
        // Confirms the deletion of Till 2 in the dialog.
        Press(app, "Yes");
        app.WaitForAssertion(() => Assert.Contains("1 of 2 Used", Body(app)), Wait);
        // With one machine slot free, adding is offered again, and the client area shows 1/2.
        Assert.Contains("Add New Machine", Body(app));
        Go(host, "/BO/ClientArea");
        app.WaitForAssertion(() => Assert.Contains("1/2", Body(app)), Wait);
    }

    [Fact]
    public async Task A_category_added_in_the_grid_is_listed_at_once_and_after_a_reload()
    {
        var (host, app) = await Open("/BO/UOM");
        await using var _ = host;
        // #Uom_Add opens an edited row inside the grid rather than a dialog.
        Fill(app, "#Uom .e-editedrow input", () => app.Find("#Uom_Add").Click(), () =>
        {
            app.Find("#Uom .e-editedrow input").Change("Volume");
            app.Find("#Uom .e-editedrow button[title=Save]").Click();
        });
        app.WaitForAssertion(() => Assert.Contains("Volume", app.Find("#Uom > table > tbody").TextContent), Wait);
        // After the save, no row is left in edit mode.
        Assert.Empty(app.FindAll("#Uom .e-editedrow"));
        Go(host, "/BO/Users");
        Go(host, "/BO/UOM");
        app.WaitForAssertion(() => Assert.Contains("Volume", app.Find("#Uom > table > tbody").TextContent), Wait);
    }

    [Fact]
    public async Task A_sticker_field_moved_down_and_deleted_is_the_one_removed()
    {
        var (host, app) = await Open("/BO/BarcodeSetup");
        await using var _ = host;
        // Field names in their displayed order, read afresh on each call.
        string[] Fields() => app.FindAll(".card-body .parent .account-name").Select(f => f.TextContent.Trim()).ToArray();
        app.WaitForAssertion(() => app.Find(".card-body .parent .arrow").Click(), Wait);
        // The first arrow has moved a field down; this fixes the order before the delete.
        app.WaitForAssertion(() => Assert.Equal(new[] { "Barcode", "Product Name", "Product Price" }, Fields()), Wait);
        // The first delete icon belongs to the field listed first, Barcode in the order asserted
        // above.
        app.Find(".card-body .parent .delete-icon").Click();
        app.WaitForAssertion(() => Assert.Equal(new[] { "Product Name", "Product Price" }, Fields()), Wait);
        Go(host, "/BO/Users");
        Go(host, "/BO/BarcodeSetup");
        app.WaitForAssertion(() => Assert.Equal(new[] { "Product Name", "Product Price" }, Fields()), Wait);
    }

    [Fact]
    public async Task Each_permission_tab_lists_the_screens_of_its_module()
    {
        var (host, app) = await Open("/BO/Role/2/Perms");
        await using var _ = host;
        // Each tab of role 2's permissions must list a screen code of its own module, matched by
        // exact tab text.
        foreach (var (tab, screen) in new[] { ("Settings", "(EGTCM)"), ("Reports", "(TXD)"), ("Point of sale", "(RRMEZ)"), ("Orders", "(PGRN)"), ("Products", "(IPRO)"), ("Dashboard", "(DHLT)") })
        {
            app.WaitForAssertion(() => app.FindAll(".tab").First(t => t.TextContent.Trim() == tab).Click(), Wait);
            app.WaitForAssertion(() => Assert.Contains(screen, Body(app)), Wait);
        }
    }

    [Fact]
    public async Task A_menu_added_with_its_translation_lists_the_translation()
    {
        var (host, app) = await Open("/BO/ModuleMenuDictionary");
        await using var _ = host;
        // The menu is saved under the parent Settings with a name, a path and its translation.
        Fill(app, "#AddNewMenu select", () => Click(app, "Add Parent"), () =>
        {
            Pick(app, "#AddNewMenu select", "Settings");
            app.Find("#AddNewMenu input[placeholder='Enter Menu Name']").Change("Locations");
            app.Find("#AddNewMenu input[placeholder='Enter Menu Path']").Change("/BO/Locations");
            app.Find("#AddNewMenu input[placeholder='Enter Arabic Translation']").Change("المواقع");
            Click(app, "Save", "#AddNewMenu");
        });
        // The row is found by its path and must carry the translation, both at once and after a
        // reload.
        app.WaitForAssertion(() => Assert.Contains("المواقع", Row(app, "/BO/Locations").TextContent), Wait);
        Go(host, "/BO/Users");
        Go(host, "/BO/ModuleMenuDictionary");
        app.WaitForAssertion(() => Assert.Contains("المواقع", Row(app, "/BO/Locations").TextContent), Wait);
    }
}

/// <summary>
/// xUnit ties AdministrationTests to this definition by the shared name and runs it without
/// parallel collections.
/// </summary>
[CollectionDefinition(nameof(AdministrationTests), DisableParallelization = true)]
public class AdministrationCollection;
