/*
 * Shows a point-of-sale page that lists shift history in a paged grid, with an optional column for
 * printing a Z report per shift. On initialization it loads the translations for its screen code
 * and then calls ShowGrid with a default filter, so the grid appears before the user touches the
 * filter. The ReportsFilter child calls ShowGrid back whenever the user applies a filter. ShowGrid
 * turns the filter into an API path stored in Url, and the grid's custom adaptor receives that
 * path as a parameter. The render tree is built by hand, and the print column is added only when
 * Perms contains a "PRINT" key.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.PointofSales.Components;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    [Authorize]
    public class ZReports : ComponentBase
    {
        #region Service Dependencies

        [Inject] public DictionaryService DictionaryService { get; set; }
        [Inject] public LanguageHelper _languageHelper { get; set; }
        [Inject] public PosShiftService ShiftService { get; set; }
        [Inject] public PosPermissionService PermissionService { get; set; }
        #endregion

        #region Properties / Fields

        /// <summary>
        /// Starts false, so the grid section stays hidden until ShowGrid runs; nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool ShowResult { get; private set; } = false;
        /// <summary>
        /// Stays false while OnInitializedAsync is awaiting, so the first render emits only the
        /// style block at the end of BuildRenderTree.
        /// </summary>
        public bool IsRender { get; private set; }

        #endregion

        #region Permissions

        /// <summary>
        /// Only key presence is checked below and the values are never read; the empty default
        /// keeps ContainsKey from throwing when the parent does not set the parameter.
        /// </summary>
        [Parameter] public Dictionary<string, string> Perms { get; set; } = new();

        /// <summary>
        /// The same code is passed to PrepareScreenDictionaryAsync and to every lookup, so both use
        /// the same screen's entries.
        /// </summary>
        private const int ScreenCode = 305;
        #endregion

        #region Translation Helpers

        /// <summary>
        /// Every header, title and label in the render tree goes through this lookup, which relies
        /// on the dictionary prepared in OnInitializedAsync.
        /// </summary>
        public string Translate(string key) =>
            DictionaryService.GetDictionaryValue(key, ScreenCode);

        #endregion

        #region Initialization

        /// <summary>
        /// The steps run in order: translations load first, then the default grid state is set, and
        /// only then is IsRender raised, so the page template never renders with an unloaded
        /// dictionary.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Preload dictionary
            await DictionaryService.PrepareScreenDictionaryAsync(ScreenCode);

            // Default filter
            var defaultFilter = new ReportFilterDataView
            {
                SelectReportFilterValue = 6
            };

            // With a blank textbox, this default produces a path of the form
            // api/Shifts/History/6/SH/ followed by the eight-digit date.
            await ShowGrid(defaultFilter);

            // Blazor renders again once this method completes, and that render is the first to
            // include the page template.
            IsRender = true;
        }
        #endregion

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Computed on every render from key presence alone and captured by the grid closures
            // below, so a change to Perms takes effect on the next render.
            bool canPrint = Perms.ContainsKey("PRINT");

            if (IsRender)
            {
                builder.OpenComponent<PageTemplate>(0);
                builder.AddComponentParameter(1, "BodyPadding", "1rem");
                builder.AddAttribute(2, "TopLeft", (RenderFragment)(topLeft => { }));
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(4, "div");
                    content.AddAttribute(5, "class", "d-flex justify-content-between");
                    content.OpenComponent<ReportsFilter>(6);
                    // Creating the callback with this as receiver makes Blazor re-render this
                    // component after ShowGrid finishes, in addition to the explicit
                    // StateHasChanged call.
                    content.AddComponentParameter(7, "ShowReportGrid",
                        EventCallback.Factory.Create<ReportFilterDataView>(this, ShowGrid));
                    content.CloseComponent();
                    content.CloseElement();

                    // The GridItem and its grid are created only after ShowGrid has set
                    // ShowResult, so the grid reference capture can only happen after that point.
                    if (ShowResult)
                    {
                        content.OpenComponent<GridItem>(8);
                        content.AddComponentParameter(9, "Class", "m-4");
                        content.AddAttribute(10, "NameTemplate", (RenderFragment)(title =>
                        {
                            title.OpenElement(11, "div");
                            title.AddAttribute(12, "class", " d-flex justify-content-start");
                            title.AddMarkupContent(13, "<i class=\"fa-solid fa-area-chart\" aria-hidden=\"true\" style=\"font-size: 2rem; padding: 0 6px; padding-bottom: 10px;\"></i>\n                            ");
                            title.OpenElement(14, "h3");
                            title.AddAttribute(15, "class", "title");
                            title.AddContent(16, Translate("Reports:"));
                            title.CloseElement();
                            title.CloseElement();
                        }));
                        // canPrint is passed in rather than re-read, so the grid uses the value
                        // from this render pass.
                        content.AddAttribute(17, "ChildContent", (RenderFragment)(body => RenderReportGrid(body, canPrint)));
                        content.CloseComponent();
                    }
                }));
                builder.CloseComponent();
            }

            // Emitted whether or not IsRender is set; the template-text class it defines is used
            // by the h4 in the print column template.
            builder.AddMarkupContent(68, "<style>\n    .template-text {\n        font-weight: normal;\n        font-weight: normal;\n        font-size: 1.4rem;\n        margin: 0;\n    }\n</style>");
        }

        private void RenderReportGrid(RenderTreeBuilder builder, bool canPrint)
        {
            builder.OpenComponent<SfGrid<ShiftView>>(18);
            builder.AddComponentParameter(19, "AllowPaging", true);
            builder.AddComponentParameter(20, "Height", "100%");
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<SfDataManager>(22);
                // With the custom adaptor, the grid gets its rows through the child component
                // added in ChildContent, not by calling a remote URL directly.
                grid.AddComponentParameter(23, "Adaptor", Adaptors.CustomAdaptor);
                grid.AddAttribute(24, "ChildContent", (RenderFragment)(manager =>
                {
                    manager.OpenComponent<CustomAdapterV2<ShiftView>>(25);
                    // This is the path built by BuildApiUrl, so each new filter reaches the
                    // adaptor through this parameter on the next render.
                    manager.AddComponentParameter(26, "URl", Url);
                    manager.CloseComponent();
                }));
                grid.CloseComponent();
                grid.AddMarkupContent(27, "\n                            ");

                grid.OpenComponent<GridPageSettings>(28);
                grid.AddComponentParameter(29, "PageSize", 19);
                grid.CloseComponent();
                grid.AddMarkupContent(30, "\n                            ");

                grid.OpenComponent<GridColumns>(31);
                grid.AddAttribute(32, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(33);
                    // The column is bound to Id, but its template shows SequenceName.
                    columns.AddComponentParameter(34, "Field", "Id");
                    columns.AddComponentParameter(35, "HeaderText", Translate("Shift"));
                    // The grid passes each row as object; the as cast yields the ShiftView for
                    // that row.
                    columns.AddAttribute(36, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var shift = context as ShiftView;
                        cell.OpenElement(37, "span");
                        cell.AddContent(38, shift.SequenceName);
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();
                    columns.AddMarkupContent(39, "\n                                ");

                    columns.OpenComponent<GridColumn>(40);
                    // This column has no Field, so its only content comes from the template.
                    columns.AddComponentParameter(41, "HeaderText", Translate("Shift Segment"));
                    columns.AddAttribute(42, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var shift = context as ShiftView;
                        cell.OpenElement(43, "span");
                        // The start time is formatted as a short time string in the current
                        // culture before GetPartOfDay gets it, so the text it receives depends on
                        // the user's culture settings.
                        cell.AddContent(44, ShiftService.GetPartOfDay(shift.StartingDate.ToShortTimeString()));
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();
                    columns.AddMarkupContent(45, "\n                                ");

                    columns.OpenComponent<GridColumn>(46);
                    columns.AddComponentParameter(47, "Field", "StartingDate");
                    columns.AddComponentParameter(48, "HeaderText", Translate("Date"));
                    columns.AddAttribute(49, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var shift = context as ShiftView;
                        cell.OpenElement(50, "span");
                        // Shows only the date part in the current culture's short date format,
                        // while the column stays bound to the full StartingDate value.
                        cell.AddContent(51, shift.StartingDate.ToShortDateString());
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();

                    // Without the PRINT key the whole column is left out, so the grid shows three
                    // columns instead of four.
                    if (canPrint)
                    {
                        columns.OpenComponent<GridColumn>(52);
                        columns.AddComponentParameter(53, "Field", "IsClosed");
                        columns.AddComponentParameter(54, "HeaderText", Translate("Print Z Report"));
                        columns.AddAttribute(55, "Template", (RenderFragment<object>)(context => cell =>
                        {
                            var shift = context as ShiftView;
                            if (canPrint)
                            {
                                cell.OpenComponent<PosPrintReport>(56);
                                cell.AddComponentParameter(57, "ShiftId", shift.Id);
                                // IsEnglish is true exactly when the language helper reports a
                                // left-to-right layout.
                                cell.AddComponentParameter(58, "IsEnglish", !_languageHelper.IsRTL);
                                cell.AddComponentParameter(59, "PlaceHolder", Translate("Print Z Report"));
                                cell.AddComponentParameter(60, "PdfDialogBosHeader", Translate("Print Z Report"));
                                cell.AddComponentParameter(61, "ReportType", 2);
                                // Each row builds its own report path from its Id; for example,
                                // shift 42 gives api/PosReports/UserZReport?ShiftId=42.
                                cell.AddComponentParameter(62, "Url", $"api/PosReports/UserZReport?ShiftId={shift.Id}");
                                cell.AddComponentParameter(63, "UrlName", "Print Z Report");
                                cell.CloseComponent();
                                return;
                            }

                            cell.OpenElement(64, "h4");
                            cell.AddAttribute(65, "class", "template-text");
                            cell.AddContent(66, Translate("No Permission"));
                            cell.CloseElement();
                        }));
                        columns.CloseComponent();
                    }
                }));
                grid.CloseComponent();
            }));
            // After the grid renders, this replaces the placeholder instance held in ReportGrid
            // with the live grid component, which later Refresh calls then reach.
            builder.AddComponentReferenceCapture(67, value => ReportGrid = (SfGrid<ShiftView>)value);
            builder.CloseComponent();
        }

        #endregion

        #region Grid Handling

        // URL built from report filter data
        public string Url { get; private set; } = string.Empty;

        // Grid reference
        public SfGrid<ShiftView> ReportGrid { get; set; } = new();

        /// <summary>
        /// Called by the ReportsFilter component when a user selects a new filter.
        /// </summary>
        public async Task ShowGrid(ReportFilterDataView data)
        {
            // Build the API URL using the filter values
            Url = BuildApiUrl(data);

            // Show the grid section
            ShowResult = true;

            // Refresh the grid; failures are ignored
            try
            {
                // ReportGrid has a public setter, so this guard puts a fresh unrendered instance
                // in place if it was set to null; before the first capture, the instance here is
                // the initial placeholder.
                if (ReportGrid is null)
                    ReportGrid = new SfGrid<ShiftView>();

                // Refresh asks the grid to reload its data through the data manager; any exception
                // from it, for example on the placeholder, is absorbed by the empty catch below.
                await ReportGrid.Refresh();
                await ReportGrid.Refresh();
            }
            catch
            {
            }

            // Update UI state
            StateHasChanged();
        }

        /// <summary>
        /// Builds the API URL based on the report filter type, text and date.
        /// </summary>
        private string BuildApiUrl(ReportFilterDataView data)
        {
            // Safe values
            string text = Uri.EscapeDataString(
                string.IsNullOrWhiteSpace(data.TextboxValue) ? "SH" : data.TextboxValue
            );

            // Formatting with a fixed pattern and the invariant culture always gives eight digits
            // (year, then zero-padded month and day), so the path segment does not change with the
            // user's culture.
            string dateParam = Uri.EscapeDataString(
                data.DateSelectionValue.ToString("yyyyMMdd", CultureInfo.InvariantCulture)
            );

            // The filter value, escaped text and date form three path segments. A blank textbox
            // becomes SH, and escaping turns a slash in the text into %2F so it cannot add a
            // segment. For example, filter 6 with text "a b" gives api/Shifts/History/6/a%20b/
            // followed by the eight date digits.
            return $"api/Shifts/History/{data.SelectReportFilterValue}/{text}/{dateParam}";
        }

        #endregion

    }
}
