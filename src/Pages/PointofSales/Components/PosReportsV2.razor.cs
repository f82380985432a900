/*
 * Drives a point-of-sale report screen. The user picks a report (Z report or invoice details),
 * then for invoice details a detail type, then a filter such as shift, day, week, month or
 * from-date. Each choice resets and then sets the Show flags that record which inputs and results
 * are visible. ShowGrid turns the chosen values into the Url of a shifts-history API call, picks a
 * print header, refreshes the grid and marks the result as visible. The screen's translation
 * dictionary is loaded once during initialisation, and isRender is set when that load ends.
 */
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales.Components
{

    [Authorize]
    public partial class PosReportsV2
    {
        [Inject] public DictionaryService dictionaryService { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }
        /// <summary>
        /// Ids follow the PosReports enum and the SelectReportValue cases in ShowGrid: 1 is the Z
        /// report and 2 is invoice details.
        /// </summary>
        private List<PosReport> PosReportList = new List<PosReport>() { new PosReport { Id = 1, Description = "Z Report", ForeignDescription = "تقرير نهاية اليوم (Z)" }, new PosReport { Id = 2, Description = "Invoice Details", ForeignDescription = "تفاصيل الفاتورة" } };
        /// <summary>
        /// Ids 1 to 5 equal the ReportFilterType values, because CheckReportFilter casts the chosen
        /// Id straight to that enum.
        /// </summary>
        private List<PosReportFilter> PosReportFilterList = new List<PosReportFilter>()
        {
            new PosReportFilter { Id = 1, Description = "Report Of Specific Shift", IconClass= "fa-solid fa-briefcase"},
            new PosReportFilter { Id = 2, Description = "Report Of Specific Day" , IconClass="fa-solid fa-sun"},
            new PosReportFilter { Id = 3, Description = "Report Of Specific Week", IconClass="fa-solid fa-calendar-check"},
            new PosReportFilter { Id = 4, Description = "Report Of Specific Month" , IconClass ="fa-solid fa-calendar" },
            new PosReportFilter { Id = 5, Description = "Report From Specific Date Till Today", IconClass="fa-solid fa-random"} 
        };
        [Inject] public LanguageHelper _languageHelper { get; set; }
        [Parameter] public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();
        [Parameter] public CompanyCurrencyView CurrencyFormat { get; set; } = new CompanyCurrencyView();
        [Parameter] public int SelectReportValue { get; set; }
        public string TextboxValue { get; set; } = string.Empty;
        public string PrintHeaderText { get; set; } = string.Empty;
        public int SelectInvoiceDetailsTypeValue { get; set; } = 0;
        public int SelectReportFilterValue { get; set; } = 0;
        public DateTime DateSelectionValue { get; set; } = DateTime.Now;
        public bool ShowFilterType { get; set; } = false;
        public bool ShowTextBox { get; set; } = false;
        public bool ShowCalender { get; set; } = false;
        public bool ShowWeekCalender { get; set; } = false;
        public bool ShowMonthCalender { get; set; } = false;
        public bool ShowFromDateCalender { get; set; } = false;
        public bool ShowResult { get; set; } = false;
        public bool isRender { get; set; } = false;
        public string CssClass { get; set; } = "e-popup-expand";
        public SfGrid<ShiftView>? ReportGrid { get; set; }
        public string Url { get; set; } = string.Empty;
        /// <summary>
        /// Used as the key when the dictionary is prepared in OnInitializedAsync and when Translate
        /// looks up a value.
        /// </summary>
        public int ScreenCode { get; set; } = 303;


        /// <summary>
        /// Passes ScreenCode with the key, whereas the header lookups in ShowGrid pass only the
        /// key.
        /// </summary>
        public string Translate(string key)
        {
            return dictionaryService.GetDictionaryValue(key, ScreenCode);
        }
        protected override async Task OnInitializedAsync()
        {
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
            // Set only after the awaited dictionary preparation, so it marks that the screen's
            // translations are loaded.
            isRender = true;
        }
        public void CheckInvoiceDetailsReportType(int value)
        {
            // The full reset also hides the filter choice and clears the earlier filter and
            // result, so a new detail type starts from a blank filter.
            ResetDisplayFlags(false);
            SelectInvoiceDetailsTypeValue = value;
            ShowFilterType= true;
        }
        public void CheckReportFilter(int value)
        {
            // The selective reset keeps ShowFilterType on so the filter list stays visible, but it
            // hides the old inputs and any stale result until ShowGrid runs again.
            ResetDisplayFlags(true);
            SelectReportFilterValue = value;
            // A value outside 1 to 5 reaches the default case, which leaves every input hidden
            // after the reset.
            UpdateDisplayFlagsForFilter((ReportFilterType)value);
            StateHasChanged();
        }

        // Reset all visibility flags
        private void ResetDisplayFlags(bool SelectiveReset = false)
        {
            if (!SelectiveReset)
            {
                ShowFilterType = false;
            }
            ShowTextBox = false;
            ShowCalender = false;
            ShowWeekCalender = false;
            ShowMonthCalender = false;
            ShowFromDateCalender = false;
            ShowResult= false;
            // Because this clears the filter value, CheckReportFilter has to assign
            // SelectReportFilterValue after calling the reset, as it does.
            SelectReportFilterValue = 0;
        }

        // Update visibility flags based on the report filter type
        private void UpdateDisplayFlagsForFilter(ReportFilterType filterType)
        {
            switch (filterType)
            {
                case ReportFilterType.ByShift:
                    ShowTextBox = true;
                    break;

                case ReportFilterType.SpecificDay:
                    ShowCalender = true;
                    break;

                case ReportFilterType.SpecificWeek:
                    ShowCalender = true; // Week selection needs the calendar as well
                    ShowWeekCalender = true;
                    break;

                case ReportFilterType.SpecificMonth:
                    ShowCalender = true; // Month selection needs the calendar as well
                    ShowMonthCalender = true;
                    break;

                case ReportFilterType.FromSpecificDate:
                    ShowCalender = true; // Date range selection needs the calendar as well
                    ShowFromDateCalender = true;
                    break;

                default:
                    break;
            }
        }

        public int GetWeekNumber(DateTime? date)
        {

            if (!date.HasValue)
            {
                // -1 stands for no date, since a real week of the year is always 1 or more.
                return -1;
            }

            // The week number depends on the current culture's week rule and first day of the
            // week, so the same date can get different numbers under different cultures.
            CultureInfo currentCulture = CultureInfo.CurrentCulture;

            return currentCulture.Calendar.GetWeekOfYear(
                date.Value,
                currentCulture.DateTimeFormat.CalendarWeekRule,
                currentCulture.DateTimeFormat.FirstDayOfWeek
            );
        }

        public async Task ShowGrid()
        {

            // An empty textbox sends "SH" instead, so the text segment of the route is never
            // empty.
            string textValue = string.IsNullOrEmpty(TextboxValue) ? "SH" : TextboxValue;
            // The invariant format gives eight digits, for example 5 March 2024 becomes
            // "20240305", whatever the current culture is.
            string escapedDate = Uri.EscapeDataString(DateSelectionValue.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
            string escapedTextValue = Uri.EscapeDataString(textValue);

            // If the report or detail type matches no case, the previous header text is kept.
            PrintHeaderText = SelectReportValue switch
            {
                1 => dictionaryService.GetDictionaryValue("Print Z Report"),
                2 => SelectInvoiceDetailsTypeValue switch
                {
                    (int)InvoiceDetailsType.SoldAndReturnItems => dictionaryService.GetDictionaryValue("Print Sold & Return items Report"),
                    (int)InvoiceDetailsType.CanceledInvoices => dictionaryService.GetDictionaryValue("Print Canceled Invoices Report"),
                    (int)InvoiceDetailsType.VoidedItems => dictionaryService.GetDictionaryValue("Print Voided Items Report"),
                    _ => PrintHeaderText
                },
                _ => PrintHeaderText
            };
            // The segment order is filter, report, text, date. For example filter 2, report 1, an
            // empty textbox and 5 March 2024 give api/Shifts/ShiftsHistory/2/1/SH/20240305.
            Url = $"api/Shifts/ShiftsHistory/{SelectReportFilterValue}/{SelectReportValue}/{escapedTextValue}/{escapedDate}";
            try
            {
                // If no grid reference exists, a new grid is created so that Refresh can be
                // awaited. Any exception from Refresh is discarded, and ShowResult is still set
                // below.
                ReportGrid ??= new SfGrid<ShiftView>();
                await ReportGrid.Refresh();
            }
            catch (Exception) { }
            ShowResult = true;
        }

        public class PosReport
        {
            public int Id { get; set; }
            public string Description { get; set; } = string.Empty;
            public string ForeignDescription { get; set; } = string.Empty;
        }

        public class PosReportFilter
        {
            public int Id { get; set; }
            public string Description { get; set; } = string.Empty;
            public string IconClass { get; set; } = string.Empty;
        }

        /// <summary>
        /// Values match the PosReportList Ids and the SelectReportValue cases in ShowGrid.
        /// </summary>
        public enum PosReports
        {
            ZReport = 1,
            InvoiceDetails = 2,
        }

        /// <summary>
        /// Report numbers PosPrintReport records in the retrieval history (1 is the X report).
        /// </summary>
        public enum PosReportType
        {
            XReport = 1,
            /// <summary>
            /// ZReport is 2 here, while PosReports.ZReport and the Z Report list entry are 1, so
            /// values from the two enums cannot be swapped.
            /// </summary>
            ZReport = 2,
            InvoicesDetailsReport = 3,
            InvoicesCancelledReport = 4,
            InvoicesVoidedReport = 5,
        }

        /// <summary>
        /// Compared with SelectInvoiceDetailsTypeValue in ShowGrid. That value starts at 0, which
        /// matches no member, so the header stays unchanged until a type is chosen.
        /// </summary>
        public enum InvoiceDetailsType
        {
            SoldAndReturnItems = 1,
            CanceledInvoices = 2,
            VoidedItems = 3,
        }

        /// <summary>
        /// Values match the PosReportFilterList Ids, and UpdateDisplayFlagsForFilter switches on
        /// them. Every member except ByShift also turns on the shared calendar.
        /// </summary>
        public enum ReportFilterType
        {
            ByShift = 1,
            SpecificDay = 2,
            SpecificWeek = 3,
            SpecificMonth = 4,
            FromSpecificDate = 5,
        }
    }
}
