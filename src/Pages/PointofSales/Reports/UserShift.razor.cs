/*
 * A Blazor page for one user's shift, reached by shift, user and shift-user ids. It shows a header
 * of shift details and two tabs, one for bills and one for sessions, each a Syncfusion grid that a
 * custom adaptor fills from an API URL built from those ids. OnInitializedAsync loads the screen
 * dictionary, payment types, the shift-user record and the currency format, then sets IsRender;
 * until then only the spinner and the invoice dialog are built. The bills grid gets one amount
 * column per loaded payment type. Its View button runs GetA4Invoice, which fetches the invoice as
 * base64 and opens it in the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.ViewModels.POS;
using POSServices = GaldaTra.Common.Services.POSServices;
using Newtonsoft.Json;
using GaldaTra.Common.ViewModels;
using Microsoft.AspNetCore.Components.Forms;
using static Microsoft.AspNetCore.Components.Web.RenderMode;
using static System.Net.WebRequestMethods;
using Syncfusion.Blazor.Data;
using Newtonsoft.Json.Linq;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using Syncfusion.Blazor;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Navigations;
using System.Drawing;
using System.Numerics;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using System.Data;
using System.IO;
using GaldaTra.Common.UIComponents;
using System.Net.Http.Json;
using Syncfusion.Blazor.Buttons;
using Ljbc1994.Blazor.IntersectionObserver;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using SoldaRa.Shared.Enums;

namespace GaldaTra.Common.Pages.PointofSales.Reports;

/// <summary>
/// The int constraints in the route mean a URL with a non-integer segment does not match this page.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/BO/Shifts/{ShiftId:int}/{UserId:int}/{ShiftUserId:int}")]
public class UserShift : ComponentBase
{
    /// <summary>
    /// These three route values also build the API URLs and the breadcrumb link below.
    /// </summary>
    [Parameter] public int ShiftId { get; set; }
    [Parameter] public int UserId { get; set; }
    [Parameter] public int ShiftUserId { get; set; }
    #region Injects
    [Inject] public POSServices.PosProfileService posProfileService { get; set; }
    [Inject] public POSServices.PosShiftService PosShiftService { get; set; }
    [Inject] public DictionaryService dictionaryService { get; set; }
    [Inject] public LanguageHelper _languageHelper { get; set; }
    [Inject] public POSServices.PosInvoiceLookupService posInvoiceLookupService { get; set; }

    #endregion

    /// <summary>
    /// Set by the reference capture in RenderBillsGrid once the bills grid has rendered; null
    /// before that.
    /// </summary>
    public SfGrid<ShiftBillView>? grid { get; set; }
    public SfGrid<PosUserSessionView>? SessionGrid { get; set; }
    /// <summary>
    /// The ids go in user, shift, shift-user order, unlike the route's shift, user, shift-user
    /// order. For example, the route /BO/Shifts/5/7/9 gives api/Shifts/Session/7/5/9. BillsUrl uses
    /// the same order.
    /// </summary>
    public string SessionsUrl => $"api/Shifts/Session/{UserId}/{ShiftId}/{ShiftUserId}";
    public string BillsUrl => $"api/Shifts/Bills/{UserId}/{ShiftId}/{ShiftUserId}";
    /// <summary>
    /// RenderBillColumns adds one column per entry, so an empty list means the bills grid has no
    /// payment columns.
    /// </summary>
    public List<PaymentType> paymentTypes { get; set; } = new List<PaymentType>();
    /// <summary>
    /// Session ids in the order they were first rendered; an id's position plus one is the number
    /// shown in the sessions grid's No column.
    /// </summary>
    public List<int> SessionID { get; set; } = new List<int>();
    public ShiftUserView shiftUser { get; set; } = new ShiftUserView();
    /// <summary>
    /// Its DecimalPlacesString is the format string for every payment amount in the bills grid.
    /// </summary>
    public CompanyCurrencyView CurrencyFormat { get; set; } = new CompanyCurrencyView();
    public string InvoiceBase64 { get; set; } = string.Empty;
    /// <summary>
    /// Assigned by the reference capture in RenderContent; it stays null until the first render.
    /// </summary>
    private SfDialog? Dialog;
    /// <summary>
    /// Stays false until OnInitializedAsync finishes, which keeps the page template from rendering
    /// with default data.
    /// </summary>
    public bool IsRender { get; set; }
    public bool ShowProgressBox { get; set; }
    public string DialogContent { get; set; } = string.Empty;
    public int ScreenCode { get; set; } = 243;
    /// <summary>
    /// Looks up the key in the dictionary prepared for ScreenCode, so it depends on
    /// PrepareScreenDictionaryAsync having completed.
    /// </summary>
    public string Translate(string key) => dictionaryService.GetDictionaryValue(key, ScreenCode);
    protected override async Task OnInitializedAsync()
    {
        // Awaited first so the dictionary is loaded before IsRender lets the header and grids call
        // Translate.
        await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
        // The shift request starts here without an await, so it runs at the same time as the
        // payment-type request and is awaited two lines later.
        var shift = PosShiftService.GetUserShift(UserId, ShiftId ,ShiftUserId);
        paymentTypes = (await posProfileService.GetPaymentType()).ToList();
        shiftUser = await shift;
        CurrencyFormat = await PosShiftService.GetCurrencyFormat();
        // Set last, because the header needs shiftUser and the bill columns need paymentTypes and
        // CurrencyFormat. If any call above throws, IsRender stays false and only the spinner and
        // dialog render.
        IsRender = true;
    }
    /// <summary>
    /// Returns the 1-based position of id and appends it if new. Starting empty, id 42 gives 1 and
    /// id 17 gives 2; id 42 again gives 1. The list persists across re-renders and paging, so
    /// numbers follow first-render order.
    /// </summary>
    public int AddOrUpdateSessionID(int id)
    {
        var indexFound = SessionID.IndexOf(id);
        if (indexFound == -1)
        {
            SessionID.Add(id);
            indexFound = SessionID.Count - 1;
        }
        return indexFound + 1;
    }
    /// <summary>
    /// Shows the spinner with a message, checks the barcode, then fetches the invoice. It stores
    /// the base64 result for the dialog's ViewPdfBase64, hides the spinner and opens the dialog. On
    /// any exception it only hides the spinner: the dialog stays closed and no error is shown.
    /// </summary>
    public async Task GetA4Invoice(string Barcode)
    {
        try
        {
            ShowProgressBox = true;
            DialogContent = Translate("Loading Invoice.. Just a moment");
            // ConfigureAwait(true) resumes on the captured context, so the property changes after
            // each await stay on the renderer's synchronization context.
            await posInvoiceLookupService.CheckBarcode(Barcode).ConfigureAwait(true);

            DialogContent = Translate("Loading Invoice.. Please wait!");

            // The invoice is fetched only after CheckBarcode returns; if CheckBarcode throws,
            // control skips straight to the catch block.
            var invoice = await posInvoiceLookupService.GetInvoice(Barcode).ConfigureAwait(true);
            InvoiceBase64 = invoice;


            ShowProgressBox = false;
            // The dialog is rendered whether or not IsRender is set, so Dialog has been captured
            // by the time a grid button can call this.
            await Dialog.ShowAsync();
        }
        catch (Exception)
        {
            ShowProgressBox = false;
        }
    }

    #region Layout

    /// <summary>
    /// Raw style markup that BuildRenderTree adds after the Perm component on every render; the
    /// PrintInvoice rule targets the dialog's ID.
    /// </summary>
    private const string PageStyle = """
        <style>
            #PrintInvoice {
                left: 0 !important;
                top: 0 !important;
            }

            .heaing-title {
                font-weight: bold;
                color: #606060;
            }

            .title {
                font-weight: bold;
                color: #606060;
            }

            .details {
                width: 100%;
                display: grid;
                grid-template-columns: repeat(4,1fr);
                justify-items: center;
            }

            .e-tab .e-tab-header .e-toolbar-item.e-active.e-ileft .e-tab-text, .e-tab .e-tab-header .e-toolbar-item.e-active.e-iright .e-tab-text {
                color: #a21f5a !important;
                font-weight: 500;
            }

            .e-tab .e-tab-header .e-toolbar-item.e-active.e-ileft .e-tab-text, .e-tab .e-tab-header .e-toolbar-item.e-active.e-iright .e-tab-text {
                font-size: 1.6rem !important
            }

            .e-toolbar.e-control, .e-toolbar-items {
                background-color: transparent !important
            }

            .tab-row {
                margin-top: 2rem;
            }

            .e-tab-text {
                color: black !important;
                font-size: 1.6rem !important;
            }

        </style>
        """;

    /// <summary>
    /// Wraps the whole page in Perm, which takes redirect settings and a screen code. Its child
    /// content ignores the permission dictionary passed in and renders RenderContent. The style
    /// block sits outside Perm, so it is emitted in every case.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Perm>(0);
        builder.AddComponentParameter(1, "Redirect", true);
        builder.AddComponentParameter(2, "RedirectRoute", "/");
        builder.AddComponentParameter(3, "ScreenCode", "UNZIR");
        builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => RenderContent));
        builder.CloseComponent();
        builder.AddMarkupContent(5, PageStyle);
    }

    /// <summary>
    /// Only the page template waits for IsRender. The spinner and dialog always render, so
    /// GetA4Invoice can use them.
    /// </summary>
    private void RenderContent(RenderTreeBuilder builder)
    {
        if (IsRender)
        {
            builder.OpenComponent<PageTemplate>(0);
            builder.AddComponentParameter(1, "BodyPadding", "1rem");
            builder.AddAttribute(2, "TopLeft", (RenderFragment)RenderHeader);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderBody);
            builder.CloseComponent();
        }

        builder.OpenComponent<SpinnerDialogBox>(4);
        builder.AddComponentParameter(5, "Message", DialogContent);
        builder.AddComponentParameter(6, "ShowSpinner", ShowProgressBox);
        // Passes the new value back into ShowProgressBox, so a spinner closed from inside
        // SpinnerDialogBox stays in sync with this page's state.
        builder.AddComponentParameter(7, "ShowSpinnerChanged", EventCallback.Factory.Create<bool>(this, (bool value) => ShowProgressBox = value));
        builder.CloseComponent();

        builder.OpenComponent<SfDialog>(8);
        builder.AddComponentParameter(9, "ID", "PrintInvoice");
        builder.AddComponentParameter(10, "ShowCloseIcon", true);
        // Starts hidden and is opened only by ShowAsync in GetA4Invoice.
        builder.AddComponentParameter(11, "Visible", false);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(templates =>
        {
            templates.OpenComponent<DialogTemplates>(0);
            templates.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(0, Translate("Print Invoice"))));
            templates.AddAttribute(2, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<ViewPdfBase64>(0);
                // InvoiceBase64 is read at render time; it is an empty string until an invoice has
                // been loaded.
                content.AddComponentParameter(1, "Base64", InvoiceBase64);
                content.CloseComponent();
            }));
            templates.CloseComponent();
        }));
        // Stores the dialog instance in Dialog so GetA4Invoice can call ShowAsync on it.
        builder.AddComponentReferenceCapture(13, value => Dialog = (SfDialog)value);
        builder.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        // Rebuilt in route order so the last breadcrumb item links back to this same page.
        var url = $"./BO/Shifts/{ShiftId}/{UserId}/{ShiftUserId}";

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column gap-1");

        builder.OpenComponent<SfBreadcrumb>(2);
        builder.AddComponentParameter(3, "OverflowMode", BreadcrumbOverflowMode.None);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(breadcrumb =>
        {
            breadcrumb.OpenComponent<BreadcrumbItems>(0);
            breadcrumb.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<BreadcrumbItem>(0);
                // The Home label depends on IsRTL and not on the dictionary, unlike the other
                // breadcrumb items.
                items.AddComponentParameter(1, "Text", _languageHelper.IsRTL ? "الصفحة الرئسية" : "Home");
                items.AddComponentParameter(2, "IconCss", "e-icons e-home");
                items.AddComponentParameter(3, "Url", "/");
                items.CloseComponent();

                items.OpenComponent<BreadcrumbItem>(4);
                items.AddComponentParameter(5, "Text", Translate("All Shifts"));
                items.AddComponentParameter(6, "Url", "/BO/Shifts");
                items.CloseComponent();

                items.OpenComponent<BreadcrumbItem>(7);
                items.AddComponentParameter(8, "Text", Translate("User Shift Breakdown"));
                items.AddComponentParameter(9, "Url", url);
                items.CloseComponent();
            }));
            breadcrumb.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex justify-content-start align-items-center gap-2");
        builder.AddAttribute(7, "style", "padding-bottom: 2rem");

        builder.OpenComponent<NavigationButton>(8);
        builder.AddComponentParameter(9, "Url", "/BO/Shifts");
        builder.CloseComponent();

        builder.OpenComponent<Title>(10);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(title =>
        {
            title.OpenElement(0, "h1");
            title.AddAttribute(1, "class", "fw-bold");
            title.AddContent(2, Translate("User Shift Breakdown"));
            title.CloseElement();
        }));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex");
        builder.AddAttribute(2, "style", "background: #f6d3bc29;");
        // shiftUser starts as a new instance, so it is null here only if GetUserShift returned
        // null; in that case the details row is left empty.
        if (shiftUser != null)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "details");
            AddDetail(builder, 5, Translate("Shift"), " : ", shiftUser.SequenceName);
            AddDetail(builder, 6, Translate("User"), " : ", shiftUser.UserName);
            AddDetail(builder, 7, Translate("Device"), " : ", shiftUser.MachineName);
            // The day-name part of this format follows the current culture.
            AddDetail(builder, 8, Translate("Date"), ": ", shiftUser.Date.ToString("ddd, dd/MM/yyyy"));
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenComponent<BreakLine>(9);
        builder.CloseComponent();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "tab-row");
        builder.OpenComponent<SfTab>(12);
        builder.AddComponentParameter(13, "Height", "100%");
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(tab =>
        {
            tab.OpenComponent<TabItems>(0);
            tab.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
            {
                // Each tab item goes in its own region, so the sequence numbers inside AddTabItem
                // do not clash between the two tabs.
                AddTabItem(items, 0, Translate("Bills"), RenderBillsGrid);
                AddTabItem(items, 1, Translate("Sessions"), RenderSessionsGrid);
            }));
            tab.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The region keeps the inner sequence numbers 0 to 4 local, so callers can reuse this helper
    /// with different region numbers.
    /// </summary>
    private static void AddDetail(RenderTreeBuilder builder, int region, string label, string separator, string? value)
    {
        builder.OpenRegion(region);
        builder.OpenElement(0, "h2");
        builder.AddAttribute(1, "class", "title");
        builder.AddContent(2, label);
        builder.AddContent(3, separator);
        builder.AddContent(4, value);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The header text goes into TabHeader through ChildContent, and the grid fragment becomes the
    /// tab's ContentTemplate.
    /// </summary>
    private static void AddTabItem(RenderTreeBuilder builder, int region, string headerText, RenderFragment content)
    {
        builder.OpenRegion(region);
        builder.OpenComponent<TabItem>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<TabHeader>(0);
            item.AddComponentParameter(1, "Text", headerText);
            item.CloseComponent();
        }));
        builder.AddAttribute(2, "ContentTemplate", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Without a template the column shows the Field value; with one, the template draws each cell
    /// and Field still names the column.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int region, string field, string headerText, RenderFragment<object>? template = null)
    {
        builder.OpenRegion(region);
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", field);
        builder.AddComponentParameter(2, "HeaderText", headerText);
        if (template != null)
        {
            builder.AddAttribute(3, "Template", template);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void RenderBillsGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfGrid<ShiftBillView>>(0);
        builder.AddComponentParameter(1, "Width", "auto");
        builder.AddComponentParameter(2, "EnableRtl", _languageHelper.IsRTL);
        builder.AddComponentParameter(3, "AllowPaging", true);
        builder.AddComponentParameter(4, "AllowResizing", true);
        builder.AddComponentParameter(5, "ShowColumnChooser", true);
        builder.AddComponentParameter(6, "Toolbar", new string[] { "ColumnChooser", "Search" });
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<SfDataManager>(0);
            // The custom adaptor delegates to CustomAdapterV2, which receives BillsUrl, so paging
            // and search for this grid go through that component.
            content.AddComponentParameter(1, "Adaptor", Adaptors.CustomAdaptor);
            content.AddAttribute(2, "ChildContent", (RenderFragment)(manager =>
            {
                manager.OpenComponent<CustomAdapterV2<ShiftBillView>>(0);
                manager.AddComponentParameter(1, "URl", BillsUrl);
                manager.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<GridPageSettings>(3);
            // Both grids show 19 rows per page.
            content.AddComponentParameter(4, "PageSize", 19);
            content.CloseComponent();

            content.OpenComponent<GridColumns>(5);
            content.AddAttribute(6, "ChildContent", (RenderFragment)RenderBillColumns);
            content.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(8, value => grid = (SfGrid<ShiftBillView>)value);
        builder.CloseComponent();
    }

    private void RenderBillColumns(RenderTreeBuilder builder)
    {
        AddColumn(builder, 0, "InvoiceCode", Translate("Code"));
        AddColumn(builder, 1, "InvoiceDate", Translate("Date"));
        AddColumn(builder, 2, "Quantity", Translate("Quantity"));

        // Every payment column reuses region 3; Blazor accepts repeated sequence numbers made in a
        // loop. Field is Quantity for each one, but PaymentTemplate draws the cell. The header
        // uses ForeignName when LangCode is "ar" and PaymentTypeName otherwise.
        foreach (var paymentType in paymentTypes)
        {
            var headerText = _languageHelper.LangCode == "ar" ? paymentType.ForeignName : paymentType.PaymentTypeName;
            AddColumn(builder, 3, "Quantity", headerText, PaymentTemplate(paymentType));
        }

        // The column is bound to StatusName, but the text shown comes from InvoiceStatuses by
        // StatusId, in English or Arabic according to dictionaryService.IsEnglish.
        AddColumn(builder, 4, "StatusName", Translate("Status"), context => status =>
        {
            if (context is ShiftBillView bill)
            {
                status.OpenElement(0, "h5");
                status.AddContent(1, dictionaryService.IsEnglish ? InvoiceStatuses.GetStatusName(bill.StatusId) : InvoiceStatuses.GetStatusNameAr(bill.StatusId));
                status.CloseElement();
            }
        });

        // This column has no Field. The View button appears only for rows with a non-empty
        // InvoiceBarcode.
        builder.OpenComponent<GridColumn>(5);
        builder.AddComponentParameter(6, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
        builder.AddComponentParameter(7, "HeaderText", Translate("Actions"));
        builder.AddAttribute(8, "Template", (RenderFragment<object>)(context => actions =>
        {
            var invoice = context as ShiftBillView;
            if (!string.IsNullOrEmpty(invoice.InvoiceBarcode))
            {
                actions.OpenElement(0, "div");
                actions.AddAttribute(1, "style", "display: flex; justify-content: center;");
                actions.OpenComponent<MdButton>(2);
                // The lambda captures this row's invoice, so each button loads its own barcode.
                actions.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, () => GetA4Invoice(invoice.InvoiceBarcode)));
                actions.AddComponentParameter(4, "Color", MdButton.Colors.Green);
                actions.AddComponentParameter(5, "IconClass", "fa-solid fa-eye");
                actions.AddAttribute(6, "ChildContent", (RenderFragment)(button => button.AddContent(0, Translate("View"))));
                actions.CloseComponent();
                actions.CloseElement();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Works out one payment type's amount for a bill. Type Id 1 sums every payment with TypeId 1
    /// or 20; any other type takes only the first matching payment. With payments (1: 10), (20: 5),
    /// (3: 7) and (3: 2), column 1 shows 15, column 3 shows 7 and other columns show 0.
    /// </summary>
    private RenderFragment<object> PaymentTemplate(PaymentType paymentType) => context => builder =>
    {
        if (context is not ShiftBillView bill)
        {
            return;
        }

        // Stays 0 when no payment matches, and is then formatted like any other amount.
        double amount = 0;
        if (paymentType.Id == 1)
        {
            var payments = bill.InvoicePayments.Where(v => v.TypeId == 1 || v.TypeId == 20).ToList();
            amount = payments.Sum(v => v.amount);
        }
        else
        {
            var payment = bill.InvoicePayments.FirstOrDefault(v => v.TypeId == paymentType.Id);
            if (payment != null)
            {
                amount = payment.amount;
            }
        }

        builder.OpenElement(0, "span");
        // Formatted with the company's decimal-places string, so the precision follows
        // CurrencyFormat and not this code.
        builder.AddContent(1, amount.ToString(CurrencyFormat.DecimalPlacesString));
        builder.CloseElement();
    };

    /// <summary>
    /// Built like the bills grid, with edit settings that turn off double-click editing, adding,
    /// editing and deleting, so the sessions grid is read-only.
    /// </summary>
    private void RenderSessionsGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfGrid<PosUserSessionView>>(0);
        builder.AddComponentParameter(1, "Width", "auto");
        builder.AddComponentParameter(2, "EnableRtl", _languageHelper.IsRTL);
        builder.AddComponentParameter(3, "AllowPaging", true);
        builder.AddComponentParameter(4, "AllowResizing", true);
        builder.AddComponentParameter(5, "ShowColumnChooser", true);
        builder.AddComponentParameter(6, "Toolbar", new string[] { "ColumnChooser", "Search" });
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<SfDataManager>(0);
            content.AddComponentParameter(1, "Adaptor", Adaptors.CustomAdaptor);
            content.AddAttribute(2, "ChildContent", (RenderFragment)(manager =>
            {
                manager.OpenComponent<CustomAdapterV2<PosUserSessionView>>(0);
                // Uses SessionsUrl, whose id order matches BillsUrl, so both tabs request data for
                // the same user, shift and shift-user.
                manager.AddComponentParameter(1, "URl", SessionsUrl);
                manager.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<GridEditSettings>(3);
            content.AddComponentParameter(4, "AllowEditOnDblClick", false);
            content.AddComponentParameter(5, "AllowAdding", false);
            content.AddComponentParameter(6, "AllowEditing", false);
            content.AddComponentParameter(7, "AllowDeleting", false);
            content.AddComponentParameter(8, "ShowConfirmDialog", false);
            content.CloseComponent();

            content.OpenComponent<GridPageSettings>(9);
            content.AddComponentParameter(10, "PageSize", 19);
            content.CloseComponent();

            content.OpenComponent<GridColumns>(11);
            content.AddAttribute(12, "ChildContent", (RenderFragment)RenderSessionColumns);
            content.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(8, value => SessionGrid = (SfGrid<PosUserSessionView>)value);
        builder.CloseComponent();
    }

    private void RenderSessionColumns(RenderTreeBuilder builder)
    {
        // The number comes from AddOrUpdateSessionID, so it stays stable for a session across
        // re-renders; a context that is not a session shows 0.
        AddColumn(builder, 0, "ShiftId", Translate("No"), context => number =>
        {
            var session = context as PosUserSessionView;
            int sessionNumber = session != null ? AddOrUpdateSessionID(session.Id) : 0;
            number.OpenElement(0, "span");
            number.AddContent(1, sessionNumber);
            number.CloseElement();
        });

        AddColumn(builder, 1, "StartDate", Translate("Start Date"), context => start =>
        {
            if (context is not PosUserSessionView session)
            {
                return;
            }
            // A missing start date renders an empty span. A present one uses a 12-hour
            // month/day/year format with an AM/PM marker.
            if (!session.StartDate.HasValue)
            {
                start.AddMarkupContent(0, "<span></span>");
                return;
            }
            start.OpenElement(1, "span");
            start.AddContent(2, session.StartDate.Value.ToString("MM/dd/yyyy hh:mm tt"));
            start.CloseElement();
        });

        AddColumn(builder, 2, "EndDate", Translate("End Date"), context => end =>
        {
            if (context is not PosUserSessionView session)
            {
                return;
            }
            // A missing end date is shown as the translated word Current; otherwise the same
            // 12-hour format as the start date is used.
            if (!session.EndDate.HasValue)
            {
                end.OpenElement(0, "span");
                end.AddContent(1, Translate("Current"));
                end.CloseElement();
                return;
            }
            end.OpenElement(2, "span");
            end.AddContent(3, session.EndDate.Value.ToString("MM/dd/yyyy hh:mm tt"));
            end.CloseElement();
        });
    }

    #endregion
}
