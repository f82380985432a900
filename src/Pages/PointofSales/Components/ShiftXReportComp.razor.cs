/*
 * Shows the X report of one shift as a modal dialog bound two-way to the parent through
 * ShowDialogBox. When Id changes, OnParametersSetAsync loads the currency format and the shift,
 * and IsRender keeps the dialog hidden until that load succeeds. The render tree is wrapped in
 * Perm, and whether its permission set contains PRINT decides if the grid gets a print column.
 * RenderDialog, RenderGrid, RenderColumns and RenderPrintCell nest one inside the next, and
 * RenderFooter adds the close button. The print cell picks one of three outputs from each row's
 * StatusId.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.EntityFrameworkCore;
using Microsoft.JSInterop;
using Stimulsoft.Base.Drawing;
using Stimulsoft.Shared.Design;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.QueryBuilder;
using System.Drawing;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    [Authorize]
    public class ShiftXReportComp : ComponentBase
    {
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        [Inject]
        public LanguageHelper _languageHelper { get; set; }
        [Inject]
        public PosShiftService shiftService { get; set; }
        [Parameter]
        public int Id { get; set; }
        /// <summary>
        /// Replaced by the reference captured in RenderGrid once the grid renders; the initial
        /// instance is never the one on screen.
        /// </summary>
        public SfGrid<ShiftUserView> Grid { get; set; } = new SfGrid<ShiftUserView>();
        public ShiftView shift { get; set; } = new ShiftView();


        public CompanyCurrencyView CurrencyFormat { get; set; } = new CompanyCurrencyView();

        /// <summary>
        /// Bound with ShowDialogBoxChanged; both the dialog's VisibleChanged and the footer's close
        /// button write through this setter.
        /// </summary>
        [Parameter]
        public bool ShowDialogBox
        {
            get { return _ShowDialogBox; }
            set
            {
                // Skipping unchanged values keeps the parent from being notified again for a value
                // it already holds, which would otherwise echo back and forth through the binding.
                if (_ShowDialogBox == value)
                    return;
                _ShowDialogBox = value;

                // The returned task is not awaited, so the parent is notified without the setter
                // waiting for it.
                ShowDialogBoxChanged.InvokeAsync(value);
            }
        }

        private bool _ShowDialogBox;
        [Parameter]
        public EventCallback<bool> ShowDialogBoxChanged { get; set; }


        /// <summary>
        /// OnParametersSetAsync runs right after this and clears the flag again before loading, so
        /// this value matters only until that point.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            IsRender = true;
           
        }

        protected override async Task OnParametersSetAsync()
        {
            try
            {
                // Cleared first so the dialog is not drawn with stale data while a new shift
                // loads, and stays hidden if loading fails.
                IsRender = false;
                // Until a shift is chosen (Id 0) there is none to load; asking for it leads to the
                // not-found page.
                if (Id == 0) return;
                // The currency format is needed by the opening balance cells, so it is loaded
                // along with the shift.
                CurrencyFormat = await shiftService.GetCurrencyFormat();
                shift = await shiftService.GetShift(Id);
                // Reached only when both loads succeed; if either call throws, the catch below
                // leaves IsRender false and the dialog is not drawn.
                IsRender = true;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Perm receives the screen code and a redirect to "/". It hands its child content a
            // dictionary of permissions, and only the presence of the PRINT key is checked here,
            // not its value.
            __builder.OpenComponent<Perm>(0);
            __builder.AddComponentParameter(1, "Redirect", true);
            __builder.AddComponentParameter(2, "RedirectRoute", "/");
            __builder.AddComponentParameter(3, "ScreenCode", "SBZLF");
            __builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => permBuilder =>
            {
                bool canPrint = perms.ContainsKey("PRINT");
                RenderDialog(permBuilder, canPrint);
            }));
            __builder.CloseComponent();
            // Sequence numbers are fixed per call site across all the render methods, so the diff
            // stays stable. Any new frame should take a number not used elsewhere in this tree.
            __builder.AddMarkupContent(105, "\n\n\n");
            // The attribute on this style tag matches the b-8mzkc0xypc attribute added to the
            // elements below, which scopes these rules. The selectors target the XReportInfo ID
            // given to the dialog.
            __builder.AddMarkupContent(106, @"<style b-8mzkc0xypc>
    div#XReportInfo_dialog-header {
        background-color: #e63611; /* Fallback color */
        background-image: linear-gradient(to bottom right, #e63611, #fa6e00);
    }


    div#XReportInfo_title {
        font-size: 2rem;
        color: white;
    }

    div#XReportInfo span.e-icon-dlg-close.e-icons.e-btn-icon {
        font-size: 2rem !important;
        color: white !important;
    }
</style>");
        }

        private void RenderDialog(RenderTreeBuilder builder, bool canPrint)
        {
            // With IsRender false, nothing at all is drawn inside Perm, which covers Id 0, a load
            // in progress or a failed load.
            if (!IsRender)
                return;

            builder.OpenComponent<SfDialog>(5);
            builder.AddComponentParameter(6, "ID", "XReportInfo");
            builder.AddComponentParameter(7, "IsModal", true);
            builder.AddComponentParameter(8, "Width", "80%");
            builder.AddComponentParameter(9, "Height", "80%");
            // The built-in close icon is hidden, so the footer button and the parent's bound value
            // are the ways to close the dialog.
            builder.AddComponentParameter(10, "ShowCloseIcon", false);
            builder.AddComponentParameter(11, "AllowDragging", true);
            builder.AddComponentParameter(12, "Visible", ShowDialogBox);
            // Changes made by the dialog itself go through the ShowDialogBox setter, so the parent
            // hears about them as well.
            builder.AddComponentParameter(13, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { ShowDialogBox = value; }));
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(15);
                dialogBuilder.AddAttribute(16, "Header", (RenderFragment)(headerBuilder =>
                {
                    // The header reads as the shift's SequenceName, then " -  ", then the
                    // translated "X Report".
                    headerBuilder.AddContent(17, shift.SequenceName);
                    headerBuilder.AddContent(18, " -  ");
                    headerBuilder.AddContent(19, dictionaryService.GetDictionaryValue("X Report"));
                }));
                dialogBuilder.AddAttribute(20, "Content", (RenderFragment)(contentBuilder => RenderGrid(contentBuilder, canPrint)));
                // Uses sequence 94, after the numbers taken by the grid and its cells.
                dialogBuilder.AddAttribute(94, "FooterTemplate", (RenderFragment)RenderFooter);
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderGrid(RenderTreeBuilder builder, bool canPrint)
        {
            builder.OpenComponent<SfGrid<ShiftUserView>>(21);
            builder.AddComponentParameter(22, "AllowPaging", true);
            builder.AddComponentParameter(23, "AllowTextWrap", true);
            builder.AddComponentParameter(24, "Height", "100%");
            builder.AddComponentParameter(25, "AllowResizing", true);
            // One grid row per entry in shift.ShiftUsers of the shift loaded in
            // OnParametersSetAsync.
            builder.AddComponentParameter(26, "DataSource", shift.ShiftUsers);
            builder.AddComponentParameter(27, "EnableRtl", _languageHelper.IsRTL);
            builder.AddComponentParameter(28, "EnableAdaptiveUI", true);
            builder.AddComponentParameter(29, "AdaptiveUIMode", Syncfusion.Blazor.Grids.AdaptiveMode.Desktop);
            // Together with the adaptive desktop mode, this lays each row's fields out vertically
            // instead of as a single horizontal line.
            builder.AddComponentParameter(30, "RowRenderingMode", Syncfusion.Blazor.Grids.RowDirection.Vertical);
            builder.AddAttribute(31, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridPageSettings>(32);
                // "All" is offered next to the numeric sizes, and pageSize sets the size used at
                // first.
                gridBuilder.AddComponentParameter(33, "PageSizes", new string[] { "10", "20", "50", "70", "90", "All" });
                gridBuilder.AddComponentParameter(34, "PageSize", pageSize);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(35, "\n                         ");
                gridBuilder.OpenComponent<GridColumns>(36);
                gridBuilder.AddAttribute(37, "ChildContent", (RenderFragment)(columnsBuilder => RenderColumns(columnsBuilder, canPrint)));
                gridBuilder.CloseComponent();
            }));
            // Keeps Grid pointing at the live grid instance after each render.
            builder.AddComponentReferenceCapture(93, value => { Grid = (SfGrid<ShiftUserView>)value; });
            builder.CloseComponent();
        }

        private void RenderColumns(RenderTreeBuilder builder, bool canPrint)
        {
            // TempKey is the row key the grid uses to tell rows apart; it is hidden from view.
            builder.OpenComponent<GridColumn>(38);
            builder.AddComponentParameter(39, "Field", "TempKey");
            builder.AddComponentParameter(40, "IsPrimaryKey", true);
            builder.AddComponentParameter(41, "Visible", false);
            builder.CloseComponent();
            builder.AddMarkupContent(42, "\n                             ");

            builder.OpenComponent<GridColumn>(43);
            builder.AddComponentParameter(44, "Field", "UserId");
            builder.AddComponentParameter(45, "HeaderText", dictionaryService.GetDictionaryValue("Id"));
            builder.AddComponentParameter(46, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
            builder.AddComponentParameter(47, "Width", "100");
            builder.CloseComponent();
            builder.AddMarkupContent(48, "\n                             ");

            builder.OpenComponent<GridColumn>(49);
            builder.AddComponentParameter(50, "ValidationRules", new Syncfusion.Blazor.Grids.ValidationRules { Required = true });
            builder.AddComponentParameter(51, "Field", "UserName");
            builder.AddComponentParameter(52, "HeaderText", dictionaryService.GetDictionaryValue("Name"));
            builder.AddComponentParameter(53, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
            builder.CloseComponent();
            builder.AddMarkupContent(54, "\n                             ");

            builder.OpenComponent<GridColumn>(55);
            builder.AddComponentParameter(56, "Field", "MachineName");
            builder.AddComponentParameter(57, "HeaderText", dictionaryService.GetDictionaryValue("Device"));
            builder.AddComponentParameter(58, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
            builder.CloseComponent();
            builder.AddMarkupContent(59, "\n                             ");

            builder.OpenComponent<GridColumn>(60);
            builder.AddComponentParameter(61, "Field", "OpeningBalance");
            builder.AddComponentParameter(62, "HeaderText", dictionaryService.GetDictionaryValue("Opening Balance"));
            builder.AddComponentParameter(63, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
            builder.AddAttribute(64, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                // If the row is not a ShiftUserView, user is null and the null-conditional call
                // yields null, so the cell stays empty.
                var user = context as ShiftUserView;
                cellBuilder.OpenElement(65, "h4");
                cellBuilder.AddAttribute(66, "style", "font-weight: normal;font-weight: normal; font-size: 1.4rem; margin: 0;");
                cellBuilder.AddAttribute(67, "b-8mzkc0xypc");
                // The balance is formatted with the company's DecimalPlacesString as a .NET
                // numeric format string, which fixes the number of decimals shown.
                cellBuilder.AddContent(68, user?.OpeningBalance.ToString(CurrencyFormat.DecimalPlacesString));
                cellBuilder.CloseElement();
            }));
            builder.CloseComponent();

            // The print column exists only for users whose permissions contain PRINT; without it,
            // the grid shows the four visible data columns only.
            if (canPrint)
            {
                builder.OpenComponent<GridColumn>(69);
                builder.AddComponentParameter(70, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                builder.AddComponentParameter(71, "HeaderText", "");
                // RenderPrintCell reads the row's fields directly, so each row reaching it must be
                // a non-null ShiftUserView.
                builder.AddAttribute(72, "Template", (RenderFragment<object>)(context => cellBuilder => RenderPrintCell(cellBuilder, context as ShiftUserView)));
                builder.CloseComponent();
            }
        }

        private void RenderPrintCell(RenderTreeBuilder builder, ShiftUserView user)
        {
            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "d-flex align-items-center justify-content-end gap-3");
            builder.AddAttribute(75, "b-8mzkc0xypc");
            // StatusId 3 shows the print control, 4 shows a pending reconciliation notice, and any
            // other value, for example 1 or 2, falls to the ongoing-shift notice.
            if (user.StatusId == 3)
            {
                builder.OpenComponent<PosPrintReport>(76);
                builder.AddComponentParameter(77, "ShiftId", user.ShiftId);
                // The report language follows the UI direction: any right-to-left layout counts as
                // not English.
                builder.AddComponentParameter(78, "IsEnglish", !_languageHelper.IsRTL);
                builder.AddComponentParameter(79, "PlaceHolder", dictionaryService.GetDictionaryValue("Print X Report"));
                builder.AddComponentParameter(80, "PdfDialogBosHeader", dictionaryService.GetDictionaryValue("Print X Report"));
                builder.AddComponentParameter(81, "ReportType", 1);
                // The report URL carries the shift id, the user id and the row's own Id as
                // UserShiftId. For ShiftId 7, UserId 12 and Id 30 it becomes
                // api/PosReports/UserXReport?ShiftID=7&UserID=12&UserShiftId=30.
                builder.AddComponentParameter(82, "Url", $"api/PosReports/UserXReport?ShiftID={user.ShiftId}&UserID={user.UserId}&UserShiftId={user.Id}");
                // UserId is read through Value, so rows with StatusId 3 must have a UserId set.
                builder.AddComponentParameter(83, "UserId_XReport", user.UserId.Value);
                builder.AddComponentParameter(84, "UrlName", "Print X Report");
                builder.CloseComponent();
            }
            else if (user.StatusId == 4)
            {
                builder.OpenElement(85, "span");
                builder.AddAttribute(86, "class", "status4-span");
                builder.AddAttribute(87, "b-8mzkc0xypc");
                builder.AddContent(88, dictionaryService.GetDictionaryValue("User Funds Reconciliation Pending"));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(89, "span");
                builder.AddAttribute(90, "class", "closed");
                builder.AddAttribute(91, "b-8mzkc0xypc");
                builder.AddContent(92, dictionaryService.GetDictionaryValue("Unavailable Due to Ongoing User Shift"));
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private void RenderFooter(RenderTreeBuilder builder)
        {
            builder.OpenElement(95, "div");
            // In right-to-left layouts start alignment puts the button on the visual right, so the
            // button sits on the right side in both directions.
            builder.AddAttribute(96, "class", "d-flex gap-3 " + (_languageHelper.IsRTL ? "justify-content-start" : "justify-content-end"));
            builder.AddAttribute(97, "b-8mzkc0xypc");
            builder.OpenComponent<MdButton>(98);
            builder.AddComponentParameter(99, "IconClass", "fa-solid fa-window-close");
            builder.AddComponentParameter(100, "Color", MdButton.Colors.Red);
            builder.AddComponentParameter(101, "FontSize", 1.5);
            // Closing goes through the ShowDialogBox setter, which hides the dialog on the next
            // render and tells the parent.
            builder.AddComponentParameter(102, "OnClick", EventCallback.Factory.Create(this, () => { ShowDialogBox = false; }));
            builder.AddAttribute(103, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(104, dictionaryService.GetDictionaryValue("Close"));
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Initial page size of the grid; it matches the first entry in the offered page sizes.
        /// </summary>
        public int pageSize { get; set; } = 10;

        /// <summary>
        /// Gates RenderDialog: the dialog is drawn only while a shift has been loaded successfully
        /// for the current Id.
        /// </summary>
        public bool IsRender { get; set; }
    }
}
