/*
 * Drives the product, category, tag and barcode pages with bUnit on a signed-in TestHost. Each
 * test finds elements by CSS and visible text, acts on them, then checks both the rendered markup
 * and the HTTP requests recorded in host.Sent. The helpers build on one another: Button,
 * RowButtons and TagRow locate elements; On waits for an element and then acts on the renderer's
 * thread; Click, Change and Pick are built on On; NewCategory, NewTag and FillNewProduct chain
 * those into whole dialog flows. Toasts only records toasts shown after it is called, so tests
 * call it before rendering. Each test creates its own host and disposes it when it ends.
 */
using AngleSharp.Dom;
using Blazored.Toast.Services;
using Bunit;
using EldeLin.Blazor.Shared.Services.InventoryServices.ProductSetups;
using GaldaTra.Common.Components.ProductComponents;
using GaldaTra.Common.Pages.Products;
using GaldaTra.Common.Pages.Products.ProductDetails;
using GaldaTra.Common.Pages.Products.ProductLists;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Product;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.AspNetCore.Components.Web;

namespace GaldaTra.Common.Tests;

/// <summary>
/// Products: list and search, creation, details, categories, tags and barcode printing, as admin
/// with the seed company: categories Beverages (Water, Juices) and Grocery (Rice), tags Sale (on
/// product 1), New (on product 2) and Imported, and the barcode 6281001000011 on product 1.
/// </summary>
public class ProductsTests
{
    /// <summary>
    /// One timeout shared by every WaitForAssertion here, so slow renders or HTTP round trips get
    /// up to 30 seconds before an assertion fails.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    /// <summary>The text of the toasts shown from now on.</summary>
    private static Func<string> Toasts(TestHost host)
    {
        // Filled from the toast event, which may run off the test thread, so every read and write
        // holds a lock on the list.
        var shown = new List<string>();
        host.Get<IToastService>().OnShow += (_, message, _) =>
        {
            // The toast message is a RenderFragment, so it is rendered into a private builder and
            // only its text frames are kept; element and attribute frames contribute an empty
            // string.
            var text = new RenderTreeBuilder();
            message(text);
            var frames = text.GetFrames();
            // The frame array can be longer than Count, so only the first Count frames are read
            // and stale entries past the end are ignored.
            lock (shown) shown.Add(string.Concat(frames.Array.Take(frames.Count).Select(f => f.FrameType == RenderTreeFrameType.Text ? f.TextContent : "")));
        };
        // Returns a reader rather than a snapshot, so each call sees toasts added since; all of
        // them are joined with " | ", which lets Assert.Contains match any single toast.
        return () => { lock (shown) return string.Join(" | ", shown); };
    }

    /// <summary>The barcode printing component with the address that the app cascades to it.</summary>
    private static IRenderedComponent<BarcodePrintComponent2> Printing(TestHost host) =>
        host.Context.Render<CascadingValue<string>>(p => p.Add(c => c.Name, "ApiAddress")
            .Add(c => c.Value, host.Get<HttpClient>().BaseAddress!.ToString())
            .AddChildContent<BarcodePrintComponent2>(b => b.Add(c => c.Barcode, "6281001000011")))
        .FindComponent<BarcodePrintComponent2>();

    /// <summary>
    /// Counts the recorded requests whose verb and path both match exactly; the query string is not
    /// compared because only AbsolutePath is used.
    /// </summary>
    private static int Sent(TestHost host, string method, string path) =>
        host.Sent.Count(r => r.Method.Method == method && r.RequestUri!.AbsolutePath == path);

    /// <summary>
    /// within is a CSS prefix that scopes the search, for example ".e-dialog" to avoid a Save
    /// button outside the dialog; with the default empty string any button matches. First throws
    /// when nothing matches, and the wait in On relies on that to retry.
    /// </summary>
    private static IElement Button<T>(IRenderedComponent<T> page, string text, string within = "") where T : IComponent =>
        page.FindAll($"{within} button").First(b => b.TextContent.Trim() == text);

    /// <summary>Waits for the element, then finds it again and acts on it on the renderer's thread, so that no render replaces it in between.</summary>
    private static void On<T>(IRenderedComponent<T> page, Func<IElement> find, Action<IElement> act) where T : IComponent
    {
        // The element found here is discarded; this call only retries until find stops throwing or
        // the timeout is reached.
        page.WaitForAssertion(() => find(), Wait);
        // Blocking on the result makes any exception thrown by act surface in the test at this
        // point.
        page.InvokeAsync(() => act(find())).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Each click waits until its target is present, so a sequence of Click calls can follow a
    /// dialog as it opens.
    /// </summary>
    private static void Click<T>(IRenderedComponent<T> page, Func<IElement> find) where T : IComponent => On(page, find, e => e.Click());

    /// <summary>
    /// Raises the change event with the value, which is how the bound inputs and selects here
    /// receive new values.
    /// </summary>
    private static void Change<T>(IRenderedComponent<T> page, Func<IElement> find, string value) where T : IComponent => On(page, find, e => e.Change(value));

    /// <summary>The buttons of the category row that shows the text.</summary>
    private static IReadOnlyList<IElement> RowButtons(IRenderedComponent<CategoriesList> page, string text) =>
        page.FindAll(".master-grid").First(r => r.TextContent.Contains(text)).QuerySelectorAll("button").ToList();

    /// <summary>
    /// The Save click is scoped to the dialog, and every step waits for its own element, so the
    /// inputs are filled only after the dialog has rendered.
    /// </summary>
    private static void NewCategory(IRenderedComponent<CategoriesList> page, string name, string code)
    {
        Click(page, () => Button(page, "Add New Category"));
        Change(page, () => page.Find("input[placeholder='Enter Category Name']"), name);
        Change(page, () => page.Find("input[placeholder='Category Code']"), code);
        Click(page, () => Button(page, "Save", ".e-dialog"));
    }

    [Fact]
    public async Task Categories_add_a_category_and_delete_it()
    {
        // The host is disposed by await using at the end of the test.
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<CategoriesList>();
        // Waits until the seed categories are drawn so the later clicks act on a loaded list.
        page.WaitForAssertion(() => Assert.Contains("Beverages", page.Markup), Wait);

        NewCategory(page, "Snacks", "SN");
        page.WaitForAssertion(() => Assert.Contains(page.FindAll(".master-grid"), r => r.TextContent.Contains("Snacks")), Wait);
        // Exactly one POST: the new category is saved once, not repeated.
        Assert.Equal(1, Sent(host, "POST", "/api/Categories/AddCategory"));
        // The dialog closes once the list has been read again.
        page.WaitForAssertion(() => Assert.Empty(page.FindAll("input[placeholder='Enter Category Name']")), Wait);

        // The last button in the category's row is taken as its delete action; it opens a
        // confirmation that OK accepts.
        Click(page, () => RowButtons(page, "Snacks").Last());
        Click(page, () => Button(page, "OK", ".e-dialog"));
        page.WaitForAssertion(() => Assert.DoesNotContain(page.FindAll(".master-grid"), r => r.TextContent.Contains("Snacks")), Wait);
        // The seed has five categories (Beverages, Water, Juices, Grocery, Rice), and the test
        // expects the new one to take id 6.
        Assert.Equal(1, Sent(host, "DELETE", "/api/Categories/DeleteCategory/6"));
    }

    [Fact]
    public async Task Categories_refuse_a_repeated_name_and_keep_a_category_with_sub_categories_or_products()
    {
        await using var host = await TestHost.SignedIn();
        var toasts = Toasts(host);
        var page = host.Context.Render<CategoriesList>();
        page.WaitForAssertion(() => Assert.Contains("Beverages", page.Markup), Wait);

        // "WATER" differs from the seed "Water" only in case, yet the dialog refuses it, so the
        // name check ignores case.
        NewCategory(page, "WATER", "WT");
        page.WaitForAssertion(() => Assert.Contains("a category with this name already exists", page.Find(".e-dialog").TextContent), Wait);
        // No POST at all: the duplicate is caught in the dialog before anything is sent.
        Assert.Equal(0, Sent(host, "POST", "/api/Categories/AddCategory"));

        // Beverages holds Water and Juices, so the delete is refused with a toast.
        Click(page, () => RowButtons(page, "Beverages").Last());
        page.WaitForAssertion(() => Assert.Contains("Cannot Delete Beverages! Because it has Sub-Categories", toasts()), Wait);
        // No usage request for category 1, so the sub-category refusal happens before the server
        // is asked about products.
        Assert.Equal(0, Sent(host, "GET", "/api/Categories/CategoryUsage/1"));
    }

    [Fact]
    public async Task The_category_dialog_offers_the_sales_taxes_for_sales_and_the_purchase_taxes_for_purchases()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<CategoriesList>();
        // The tax selects belong to the add dialog, so it is opened first.
        Click(page, () => Button(page, "Add New Category"));
        // VAT is a sales and purchase tax, Zero rated a sales tax.
        string Offered(string field) => string.Join(",", page.FindAll(".field-name").Single(n => n.TextContent.Trim() == field)
            .NextElementSibling!.QuerySelectorAll("option:not([value=''])").Select(o => o.TextContent.Trim()));
        // Finds the field label by its exact text and reads the select in the element after it,
        // skipping the option with an empty value; "VAT,Zero rated" is the text of the remaining
        // options joined in order.
        page.WaitForAssertion(() => Assert.Equal("VAT,Zero rated", Offered("Sales Tax")), Wait);
        // Zero rated is absent here, so the purchase select lists only purchase taxes.
        page.WaitForAssertion(() => Assert.Equal("VAT", Offered("Purchase Tax")), Wait);
    }

    /// <summary>
    /// Returns the first grid row containing the text as a substring; throwing when there is none
    /// lets the waits retry.
    /// </summary>
    private static IElement TagRow(IRenderedComponent<Tags> page, string text) =>
        page.FindAll("tr.e-row").First(r => r.TextContent.Contains(text));

    /// <summary>
    /// Tags are edited inline: the Add button opens an edit row (tr.e-editedrow), whose name input
    /// and Save button are found inside that row.
    /// </summary>
    private static void NewTag(IRenderedComponent<Tags> page, string name)
    {
        Click(page, () => Button(page, "Add a Tag"));
        Change(page, () => page.Find("tr.e-editedrow input[name=TagName]"), name);
        Click(page, () => page.Find("tr.e-editedrow button[title=Save]"));
    }

    [Fact]
    public async Task Tags_add_a_tag_and_delete_an_unused_one()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<Tags>();
        // Waits for the last seed tag before acting.
        page.WaitForAssertion(() => Assert.Contains("Imported", page.Markup), Wait);

        NewTag(page, "Organic");
        page.WaitForAssertion(() => TagRow(page, "Organic"), Wait);
        // The tag name travels in the URL path, so the expected path is built from "Organic".
        Assert.Equal(1, Sent(host, "POST", "/api/Tags/NewTag/Organic"));

        // Imported is on no product, so its delete goes ahead after the Yes confirmation.
        Click(page, () => TagRow(page, "Imported").QuerySelector("button[title=Delete]")!);
        Click(page, () => Button(page, "Yes", ".e-dialog"));
        page.WaitForAssertion(() => Assert.DoesNotContain(page.FindAll("tr.e-row"), r => r.TextContent.Contains("Imported")), Wait);
        // Imported is the third seed tag and is deleted as id 3.
        Assert.Equal(1, Sent(host, "DELETE", "/api/Tags/DeleteTag/3"));
    }

    [Fact]
    public async Task Tags_refuse_an_empty_or_repeated_name_and_keep_a_tag_that_products_use()
    {
        await using var host = await TestHost.SignedIn();
        var toasts = Toasts(host);
        var page = host.Context.Render<Tags>();
        page.WaitForAssertion(() => Assert.Contains("Imported", page.Markup), Wait);

        // Saving an empty name keeps the edit row open with a required-field message.
        NewTag(page, "");
        page.WaitForAssertion(() => Assert.Contains("This field is required.", page.Find("tr.e-editedrow").TextContent), Wait);
        // "sale" differs from the seed "Sale" only in case and is refused with an "Already Exists"
        // toast.
        Change(page, () => page.Find("tr.e-editedrow input[name=TagName]"), "sale");
        Click(page, () => page.Find("tr.e-editedrow button[title=Save]"));
        page.WaitForAssertion(() => Assert.Contains("Already Exists", toasts()), Wait);
        // StartsWith covers any name in the path, so neither the empty nor the repeated name
        // reached the server.
        Assert.DoesNotContain(host.Sent, r => r.RequestUri!.AbsolutePath.StartsWith("/api/Tags/NewTag"));
        // Cancel closes the edit row before the delete step.
        Click(page, () => page.Find("tr.e-editedrow button[title=Cancel]"));

        Click(page, () => TagRow(page, "Sale").QuerySelector("button[title=Delete]")!);
        // Sale is on product 1, so the toast reports one product and the tag is kept.
        page.WaitForAssertion(() => Assert.Contains("Cannot Delete \"Sale\", it is used with 1 products", toasts()), Wait);
        // No DELETE for tag 1 is sent, so the refusal happens before any request.
        Assert.Equal(0, Sent(host, "DELETE", "/api/Tags/DeleteTag/1"));
    }

    [Fact]
    public async Task Product_tags_add_a_tag_to_a_product_and_its_link_lists_the_product()
    {
        await using var host = await TestHost.SignedIn();
        // Perms carries an EDIT entry, and the test then uses the page's add button.
        var page = host.Context.Render<ProductTags>(p => p.Add(c => c.ProductMasterId, 2).Add(c => c.Perms, new Dictionary<string, string> { ["EDIT"] = "EDIT" }));
        // Product 2 starts with its single seed tag, New.
        page.WaitForAssertion(() => Assert.Equal(["New"], page.FindAll(".tag a").Select(a => a.TextContent)), Wait);

        Click(page, () => page.Find(".AddButton button"));
        // The option is chosen by its visible text, then the select is changed to that option's
        // value attribute, so the test needs no tag id.
        On(page, () => page.FindAll("select option").First(o => o.TextContent == "Imported"), o => page.Find("select").Change(o.GetAttribute("value")));
        Click(page, () => Button(page, "Save"));
        // The new tag is drawn after the existing one.
        page.WaitForAssertion(() => Assert.Equal(["New", "Imported"], page.FindAll(".tag a").Select(a => a.TextContent)), Wait);

        // Read back through the service, so the tag was saved and not just drawn.
        Assert.Contains(await host.Get<TagsService>().GetProductTags(2), t => t.TagName == "Imported");

        // A list rendered with a tag filter: product 2's barcode appears and product 1's does not.
        var byTag = host.Context.Render<ProductsListComp>(p => p.Add(c => c.Tag, "Imported"));
        byTag.WaitForAssertion(() => Assert.Contains("6281001000028", byTag.Markup), Wait);
        Assert.DoesNotContain("6281001000011", byTag.Markup);
    }

    /// <summary>The print button beside the number of labels (the one with the icon alone).</summary>
    private static IElement PrintButton(IRenderedComponent<BarcodePrintComponent2> page) =>
        page.FindAll("button").First(b => b.QuerySelector(".e-print") != null && b.TextContent.Trim() == "");

    [Fact]
    public async Task Barcode_printing_sends_the_label_of_the_barcode_to_the_connected_or_the_picked_printer()
    {
        await using var host = await TestHost.SignedIn();
        var toasts = Toasts(host);
        // Rendered inside a CascadingValue named "ApiAddress" holding the host's base address.
        var page = Printing(host);
        // Connect first, then the icon-only print button; the toast names the label printer as the
        // target.
        Click(page, () => Button(page, "Connect Printer"));
        Click(page, () => PrintButton(page));

        page.WaitForAssertion(() => Assert.Contains("Added To Label printer Print Queue", toasts()), Wait);
        // One POST for print details per print.
        Assert.Equal(1, Sent(host, "POST", "/api/PrintBarcode/GetPrintDetails"));

        // #btn opens a picker that renders in a tooltip, so Pick is scoped to [role=tooltip].
        Click(page, () => page.Find("#btn"));
        Pick(page, "Office printer", "[role=tooltip]");
        Click(page, () => PrintButton(page));
        // The second print goes to the picked printer, not the label printer.
        page.WaitForAssertion(() => Assert.Contains("Added To Office printer Print Queue", toasts()), Wait);
    }

    [Fact]
    public async Task Barcode_validation_finds_a_barcode_in_use_and_lets_a_new_one_pass()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<BarcodeValidationComponent>();

        // Product 1's barcode, so the lookup reports it taken.
        Change(page, () => page.Find("input"), "6281001000011");
        // Waits for the lookup request itself, since the change only starts it.
        page.WaitForAssertion(() => Assert.Equal(1, Sent(host, "GET", "/api/Product/CheckBarcodeExist/6281001000011")), Wait);
        // The tooltip first shows the message and then is removed, as the next wait expects.
        page.WaitForAssertion(() => Assert.Equal("Barcode Already Exists", page.Find("[role=tooltip]").TextContent), Wait);
        page.WaitForAssertion(() => Assert.Empty(page.FindAll("[role=tooltip]")), Wait);
        // Called on the renderer's thread; it reports the last entered barcode as a duplicate.
        Assert.True(await page.InvokeAsync(page.Instance.IsDuplicateBarcode));

        // A barcode no product has, so the check returns false.
        Change(page, () => page.Find("input"), "6281000099999");
        Assert.False(await page.InvokeAsync(page.Instance.IsDuplicateBarcode));
    }

    [Fact]
    public async Task Barcode_validation_takes_english_letters_and_digits_only_and_does_not_look_up_short_codes()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<BarcodeValidationComponent>();

        // The # sign is refused by the letters-and-digits rule.
        Change(page, () => page.Find("input"), "628100#");
        page.WaitForAssertion(() => Assert.Equal("English Letters and Numbers Only", page.Find("[role=tooltip]").TextContent), Wait);

        // For "123" the check returns false and no lookup request is recorded for it.
        Change(page, () => page.Find("input"), "123");
        Assert.False(await page.InvokeAsync(page.Instance.IsDuplicateBarcode));
        Assert.DoesNotContain(host.Sent, r => r.RequestUri!.AbsolutePath == "/api/Product/CheckBarcodeExist/123");
    }

    /// <summary>Picks the option that shows the text in whichever select of the page holds it.</summary>
    private static void Pick<T>(IRenderedComponent<T> page, string text, string within = "") where T : IComponent =>
        On(page, () => page.FindAll($"{within} select option").First(o => o.TextContent == text), o => o.ParentElement!.Change(o.GetAttribute("value")));

    [Fact]
    public async Task Product_list_shows_the_products_and_by_tag_only_the_tagged_ones()
    {
        await using var host = await TestHost.SignedIn();
        // The unfiltered list shows both seed products' barcodes.
        var page = host.Context.Render<ProductsListComp>();
        page.WaitForAssertion(() => Assert.Contains("6281001000028", page.Markup), Wait);
        Assert.Contains("6281001000011", page.Markup);

        // Filtered by Sale, only product 1 remains.
        var byTag = host.Context.Render<ProductsListComp>(p => p.Add(c => c.Tag, "Sale"));
        byTag.WaitForAssertion(() => Assert.Contains("6281001000011", byTag.Markup), Wait);
        Assert.DoesNotContain("6281001000028", byTag.Markup);
    }

    /// <summary>Fills the create dialog's required fields, the main unit's barcode and its retail price.</summary>
    internal static void FillNewProduct(IRenderedComponent<ProductsListComp> page, string name, string barcode, string price)
    {
        // Water is a sub-category of Beverages, so the category is picked first; Pick waits until
        // the sub-category option exists.
        Pick(page, "BV - Beverages", ".e-dialog");
        Pick(page, "WA - Water", ".e-dialog");
        // The name field takes an input event rather than a change.
        On(page, () => page.Find(".e-dialog input[placeholder='Select a Name']"), e => e.Input(name));
        // Picks the "Count" option, the main unit.
        Pick(page, "Count", ".e-dialog");
        // The placeholder is matched by its prefix.
        Change(page, () => page.Find(".e-dialog input[placeholder^='Barcodes with less']"), barcode);
        // The second decimal input in the dialog is taken as the retail price, so this depends on
        // the order of the inputs.
        Change(page, () => page.FindAll(".e-dialog input[inputmode=decimal]")[1], price);
    }

    /// <summary>
    /// A single card must hold every text, so a price shown on another product's card does not
    /// match.
    /// </summary>
    private static void ShowsCard<T>(IRenderedComponent<T> page, params string[] texts) where T : IComponent =>
        page.WaitForAssertion(() => Assert.Contains(page.FindAll(".product-card"), c => texts.All(c.TextContent.Contains)), Wait);

    [Fact]
    public async Task Create_product_saves_the_product_with_its_barcode_and_price_and_refuses_its_barcode_to_the_next()
    {
        await using var host = await TestHost.SignedIn();
        var page = host.Context.Render<ProductsListComp>();
        Click(page, () => Button(page, "Create Product"));
        // Saving the empty dialog shows the required-fields message.
        Click(page, () => Button(page, "Save", ".e-dialog"));
        page.WaitForAssertion(() => Assert.Contains("All Fields With (*) Are Required", page.Find(".e-dialog").TextContent), Wait);

        // Reuses product 1's barcode so the save is refused.
        FillNewProduct(page, "Sparkling Water 330ml", "6281001000011", "3.75");
        Click(page, () => Button(page, "Save", ".e-dialog"));
        page.WaitForAssertion(() => Assert.Contains("[6281001000011] Barcode Already Exists", page.Find("[role=tooltip]").TextContent), Wait);
        // No create request is sent while the barcode is taken.
        Assert.Equal(0, Sent(host, "POST", "/api/Product/CreateProduct"));

        Change(page, () => page.Find(".e-dialog input[placeholder^='Barcodes with less']"), "6281001000110");
        Click(page, () => Button(page, "Save", ".e-dialog"));
        // The save navigates to the new product, which the test expects to get id 4.
        page.WaitForAssertion(() => Assert.EndsWith("/BO/Products/4", host.Get<NavigationManager>().Uri), Wait);

        // A second product may not take the first one's barcode; with a barcode of its own it is saved apart.
        Click(page, () => Button(page, "Create Product"));
        // Takes the barcode just saved on product 4, so the second product must be refused too.
        FillNewProduct(page, "Still Water 330ml", "6281001000110", "2.5");
        Click(page, () => Button(page, "Save", ".e-dialog"));
        page.WaitForAssertion(() => Assert.Contains("[6281001000110] Barcode Already Exists", page.Find("[role=tooltip]").TextContent), Wait);
        Change(page, () => page.Find(".e-dialog input[placeholder^='Barcodes with less']"), "6281001000127");
        Click(page, () => Button(page, "Save", ".e-dialog"));
        // With its own barcode the second product gets id 5.
        page.WaitForAssertion(() => Assert.EndsWith("/BO/Products/5", host.Get<NavigationManager>().Uri), Wait);

        // Each tuple is id, name, barcode and price as a decimal, checked against what the service
        // returns.
        foreach (var (id, name, barcode, price) in new[] { (4, "Sparkling Water 330ml", "6281001000110", 3.75m), (5, "Still Water 330ml", "6281001000127", 2.5m) })
        {
            // Assert.Single checks that exactly one unit, one barcode and one retail price were
            // saved.
            var unit = Assert.Single((await host.Get<ProductsService>().GetProductsDetails(id)).Products![0].ProductUnits!);
            Assert.Equal((barcode, price), (Assert.Single(unit.ProductBarcodes!).Barcode, Assert.Single(unit.ProductRetails!).Retail));
            // N2 formats the price with two decimals, such as 2.5m as 2.50, to match the card's
            // text.
            ShowsCard(host.Context.Render<ProductsListComp>(), name, barcode, price.ToString("N2"));
        }

        // Quick search opens the new product's card with its unit's price and barcode.
        var search = host.Context.Render<ProductQuickSearch>();
        // The click goes to the card's inner element, which opens the product's dialog.
        On(search, () => search.FindAll(".product-card").First(c => c.TextContent.Contains("Still Water 330ml")).QuerySelector(".card-inner")!, e => e.Click());
        // The dialog shows the product's code, P-5 for id 5.
        search.WaitForAssertion(() => Assert.Contains("P-5", search.Find(".e-dialog").TextContent), Wait);
        Assert.Contains("2.5", search.Find(".e-dialog #retails").TextContent);
        Assert.Contains("6281001000127", search.Find(".e-dialog #barcodes").TextContent);
    }

    /// <summary>The edit button of the retail row that shows the price.</summary>
    private static IElement EditRetail(IRenderedComponent<ProductMasterDetailsPage> page, string price) =>
        page.FindAll("tr.e-row").First(r => r.TextContent.Contains("Retail") && r.QuerySelectorAll("td").Any(td => td.TextContent.Trim() == price)).QuerySelector("button[title=Edit]")!;

    private static void SupplierRow(IRenderedComponent<ProductMasterDetailsPage> page, string supplier, string reference) =>
        Assert.Contains(page.FindAll("tr.e-row"), r => r.TextContent.Contains(supplier) && r.TextContent.Contains(reference));

    [Fact]
    public async Task Product_details_keep_a_changed_price_and_a_new_supplier_reference_after_a_reload_and_the_list_shows_the_price()
    {
        await using var host = await TestHost.SignedIn();
        // The page is used once it shows both units' barcodes, the last it reads.
        IRenderedComponent<ProductMasterDetailsPage> Open()
        {
            // Each call renders a new page instance, so it reads the product from the server
            // again.
            var page = host.Context.Render<ProductMasterDetailsPage>(p => p.Add(c => c.ProductMasterId, 2).Add(c => c.Product, 2));
            page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("button").Count(b => b.TextContent.Trim() == "Connect Printer")), Wait);
            return page;
        }
        var page = Open();
        // Edits the retail row that shows 7.5.
        Click(page, () => EditRetail(page, "7.5"));
        // Several dialogs can be in the markup, so the one with "Retail Price" is chosen before
        // its decimal input is changed.
        Change(page, () => page.FindAll(".e-dialog").First(d => d.TextContent.Contains("Retail Price")).QuerySelector("input[inputmode=decimal]")!, "8.25");
        Click(page, () => Button(page, "Save", ".e-dialog"));
        // The row now shows 8.25, so the grid was redrawn with the saved price.
        page.WaitForAssertion(() => EditRetail(page, "8.25"), Wait);

        // Supplier references sit on a separate tab that must be opened first.
        Click(page, () => page.FindAll("button[role=tab]").First(b => b.TextContent == "Suppliers"));
        Click(page, () => Button(page, "New Reference"));
        Pick(page, "Gulf Foods Trading", ".e-dialog");
        Change(page, () => page.Find(".e-dialog input[placeholder='Product Reference']"), "GF-OJ1");
        Click(page, () => Button(page, "Save", ".e-dialog"));
        page.WaitForAssertion(() => SupplierRow(page, "Gulf Foods Trading", "GF-OJ1"), Wait);

        // A freshly rendered page must still show both changes, so they were saved, not only
        // drawn.
        var reloaded = Open();
        reloaded.WaitForAssertion(() => EditRetail(reloaded, "8.25"), Wait);
        Click(reloaded, () => reloaded.FindAll("button[role=tab]").First(b => b.TextContent == "Suppliers"));
        reloaded.WaitForAssertion(() => SupplierRow(reloaded, "Gulf Foods Trading", "GF-OJ1"), Wait);
        // The list card for product 2's barcode shows the new price.
        ShowsCard(host.Context.Render<ProductsListComp>(), "6281001000028", "8.25");
    }

    [Fact]
    public async Task An_opening_balance_in_fractions_is_stored_as_entered_in_a_decimal_comma_culture()
    {
        await using var host = await TestHost.SignedIn();
        var products = host.Get<ProductsService>();
        // Creates a product through the host's helper and takes the id of its first product.
        var id = (await host.NewProduct("Sparkling Water 330ml", "6281001000110", 3.75m)).Products![0].Id;
        // de-DE writes 1.5 as "1,5", so any value passed through culture-dependent text would not
        // come back as 1.5.
        System.Globalization.CultureInfo.CurrentCulture = new("de-DE");
        await products.CreateNewProductStock(id, 1.5, 2.25);
        var stock = await products.CompanyProductStock(id);
        // Both quantity and average cost must come back exactly as entered.
        Assert.Equal((1.5, 2.25), (stock.StockQty, stock.AvgCost));
    }

    /// <summary>A button of the supplier reference row that shows the reference.</summary>
    private static IElement ReferenceButton(IRenderedComponent<ProductMasterDetailsPage> page, string reference, string title) =>
        page.FindAll("tr.e-row").First(r => r.TextContent.Contains(reference)).QuerySelector($"button[title={title}]")!;

    [Fact]
    public async Task Product_details_keep_an_edited_supplier_reference_and_drop_one_deleted_after_its_confirmation()
    {
        await using var host = await TestHost.SignedIn();
        // Two references are created on product 2 through the service, one for each of suppliers 1
        // and 2, before any page is rendered.
        foreach (var (supplier, reference) in new[] { (1, "AQ-OJ1"), (2, "GF-OJ1") })
            await host.Get<ProductsService>().CreateSupplierReference(new() { ProductId = 2, SupplierId = supplier, ProductReference = reference });
        IRenderedComponent<ProductMasterDetailsPage> Suppliers(string shown)
        {
            // Each call renders a new page, opens the Suppliers tab and waits for the second
            // supplier's row with the expected reference.
            var page = host.Context.Render<ProductMasterDetailsPage>(p => p.Add(c => c.ProductMasterId, 2).Add(c => c.Product, 2));
            Click(page, () => page.FindAll("button[role=tab]").First(b => b.TextContent == "Suppliers"));
            page.WaitForAssertion(() => SupplierRow(page, "Gulf Foods Trading", shown), Wait);
            return page;
        }
        var page = Suppliers("GF-OJ1");
        // Edits GF-OJ1 into GF-OJ2 in the reference dialog.
        Click(page, () => ReferenceButton(page, "GF-OJ1", "Edit"));
        Change(page, () => page.Find(".e-dialog input[placeholder='Product Reference']"), "GF-OJ2");
        Click(page, () => Button(page, "Save", ".e-dialog"));
        page.WaitForAssertion(() => SupplierRow(page, "Gulf Foods Trading", "GF-OJ2"), Wait);

        // Deleting needs the Yes confirmation.
        Click(page, () => ReferenceButton(page, "AQ-OJ1", "Delete"));
        Click(page, () => Button(page, "Yes", ".e-dialog"));
        page.WaitForAssertion(() => Assert.DoesNotContain("AQ-OJ1", page.Markup), Wait);

        // A new page no longer lists the deleted reference, so the delete was saved.
        Assert.DoesNotContain("AQ-OJ1", Suppliers("GF-OJ2").Markup);
    }

    [Fact]
    public async Task Product_details_opened_by_a_link_to_another_product_show_its_barcodes_and_save_a_new_name_but_not_an_empty_one()
    {
        await using var host = await TestHost.SignedIn();
        var toasts = Toasts(host);
        // Opens product 1 and waits for its barcode.
        var page = host.Context.Render<ProductMasterDetailsPage>(p => p.Add(c => c.ProductMasterId, 1).Add(c => c.Product, 1));
        page.WaitForAssertion(() => Assert.Contains("6281001000011", page.Markup), Wait);
        // A link to another product gives the open page its ids: it shows (and prints) that product's units and barcodes.
        page.Render(p => p.Add(c => c.ProductMasterId, 2).Add(c => c.Product, 2));
        // Two print components, one per barcode of product 2, in this order.
        page.WaitForAssertion(() => Assert.Equal(["6281001000028", "6281001000029"], page.FindComponents<BarcodePrintComponent2>().Select(c => c.Instance.Barcode)), Wait);

        Click(page, () => Button(page, "Edit"));
        // An empty name is refused with a toast.
        On(page, () => page.Find("input[placeholder='Select a Name']"), e => e.Input(""));
        Click(page, () => Button(page, "Save"));
        page.WaitForAssertion(() => Assert.Contains("You must Enter the Product Name in the Main Language of the company", toasts()), Wait);

        On(page, () => page.Find("input[placeholder='Select a Name']"), e => e.Input("Orange Juice 1 L"));
        Click(page, () => Button(page, "Save"));
        // Exactly one PUT for product 2, so the name was saved under the ids given by the last
        // render, not product 1.
        page.WaitForAssertion(() => Assert.Equal(1, Sent(host, "PUT", "/api/Product/UpdateProductDetails/2")), Wait);
    }

    [Fact]
    public async Task A_product_whose_delete_fails_stays_open_shows_the_error_and_draws_again()
    {
        await using var host = await TestHost.SignedIn();
        var toasts = Toasts(host);
        // Every DELETE throws before it completes; other requests go through.
        host.BeforeSend = r => r.Method == HttpMethod.Delete ? throw new HttpRequestException("The server cannot be reached") : Task.CompletedTask;
        // Opens the app at the route rather than rendering the page alone.
        var app = host.Open("/ProductDetails/1");
        Click(app, () => Button(app, "Edit"));
        Click(app, () => Button(app, "Delete"));
        Click(app, () => Button(app, "Yes", ".e-dialog"));
        // The failed delete shows a generic error toast.
        app.WaitForAssertion(() => Assert.Contains("Oops, something has gone wrong", toasts()), Wait);
        // The page still draws: Cancel leaves edit mode.
        Click(app, () => Button(app, "Cancel"));
        app.WaitForAssertion(() => Button(app, "Edit"), Wait);
        // The delete request still counts as sent once.
        Assert.Equal(1, Sent(host, "DELETE", "/api/Product/DeleteProductMaster/1"));
        // The address is unchanged, so the app did not leave the product's page.
        Assert.EndsWith("/ProductDetails/1", host.Get<NavigationManager>().Uri);
    }
}
