/*
 * Lets a user pick a point-of-sale report filter and enter its inputs, then sends the filled
 * filter object to the parent through a callback. Initialization loads the dictionary for
 * ScreenCode, which Translate then reads, and preselects filter 6. CheckReportFilter records each
 * new choice, clears all input flags, and sets only those the choice needs. Retrieve passes
 * FilterData to the parent.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Globalization;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;
using PosReportFilter = GaldaTra.Common.Pages.PointofSales.Components.PosReportsV2.PosReportFilter;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    [Authorize]
    public partial class ReportsFilter
    {
        [Inject]
        public DictionaryService DictionaryService { get; set; }

        [Inject]
        private LanguageHelper _languageHelper { get; set; }

        /// <summary>
        /// The Id of each entry is the value stored in SelectReportFilterValue, so
        /// CheckReportFilter's switch relies on these numbers.
        /// </summary>
        private readonly List<PosReportFilter> PosReportFilterList =  new List<PosReportFilter>
        {
            new PosReportFilter{Id=6,Description="All Report",IconClass="fa-solid fa-briefcase",},
            new PosReportFilter{Id=1,Description="Report Of Specific Shift",IconClass="fa-solid fa-briefcase",},
            new PosReportFilter{Id=2,Description="Report Of Specific Day",IconClass="fa-solid fa-sun",},
            new PosReportFilter{Id=3,Description="Report Of Specific Week",IconClass="fa-solid fa-calendar-check",},
            new PosReportFilter{Id=4,Description="Report Of Specific Month",IconClass="fa-solid fa-calendar",},
            new PosReportFilter{Id=5,Description="Report From Specific Date Till Today",IconClass="fa-solid fa-random",}
        };

        public  ReportFilterDataView FilterData { get; set; } = new ReportFilterDataView();

        public string CssClass { get; set; } = "e-popup-expand";

        private bool ShowTextBox;
        private bool ShowCalender;
        private bool ShowWeekCalender;
        private bool ShowMonthCalender;
        private bool ShowFromDateCalender;
        /// <summary>
        /// Both the dictionary preload and every Translate lookup use this code, so it must be set
        /// before initialization runs.
        /// </summary>
        public int ScreenCode { get; set; } = 326;

        [Parameter]
        public EventCallback<ReportFilterDataView> ShowReportGrid { get; set; }

        public bool ShowReportType { get; set; }
        public bool ShowResult { get; set; }

        public bool IsRender {  get; set; }
        public string Translate(string key)
        {
            return DictionaryService.GetDictionaryValue(key, ScreenCode);
        }
        protected override async Task OnInitializedAsync()
        {
            await DictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
            // 6 is the "All Report" entry, which needs no extra input, so every input flag starts
            // false.
            FilterData.SelectReportFilterValue= 6;
            IsRender = true;
        }
        public void CheckReportFilter(int value)
        {
            FilterData.SelectReportFilterValue = value;
            // Without this reset, flags from the previous choice would stay set: switching from 3
            // to 2 would leave ShowWeekCalender true.
            ResetUIStates();
            // 6 and any unlisted value match no case and leave every flag false. Cases 3 to 5 show
            // the shared calendar plus one mode flag.
            switch (value)
            {
                case 1:
                    ShowTextBox = true;
                    break;
                case 2:
                    ShowCalender = true;
                    break;
                case 3:
                    ShowCalender = ShowWeekCalender = true;
                    break;
                case 4:
                    ShowCalender = ShowMonthCalender = true;
                    break;
                case 5:
                    ShowCalender = ShowFromDateCalender = true;
                    break;
            }

            StateHasChanged();
        }
        private void ResetUIStates()
        {
            ShowTextBox = ShowCalender = ShowWeekCalender = ShowMonthCalender = ShowFromDateCalender = false;
        }
        public int GetWeekNumber(DateTime? date)
        {
            if (date == null)
            {
                // -1 marks a missing date, since GetWeekOfYear never returns a week number below
                // 1.
                return -1;
            }
            // The result follows the current culture's week rule and first weekday, so the same
            // date can give different numbers under different cultures.
            return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date.Value, CultureInfo.CurrentCulture.DateTimeFormat.CalendarWeekRule, CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek);
        }
        public void Retrieve()
        {
            // The returned task isn't awaited, so Retrieve returns before the parent's handler
            // finishes.
            ShowReportGrid.InvokeAsync(FilterData);
        }
    }
}
