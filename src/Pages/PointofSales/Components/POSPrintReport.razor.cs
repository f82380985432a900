/*
 * A Blazor component that prints a POS report, first logging a retrieval record and, in some
 * cases, asking the user for a reason. Print asks the retrieval service whether a record already
 * exists for this shift, report type and user. If one exists, it opens the reason box. If not, it
 * saves a record with reason type 7 and no text, then fetches the report. The report is fetched as
 * a Base64 string from Url and shown in a dialog. The ShowReasonBox setter and the finally block
 * in FetchReport both reset the reason state, so each print starts from the same defaults.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Helper;
using Syncfusion.Blazor.SplitButtons;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels.POS;
using Syncfusion.Blazor.Buttons;
using GaldaTra.Common.Services;
using GaldaTra.Common.Components.Input;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    public partial class PosPrintReport : ComponentBase
    {
        [Parameter]
        public string Url { get; set; } = string.Empty;

        [Parameter]
        public string UrlName { get; set; } = string.Empty;
        [Parameter]
        public string PdfDialogBosHeader { get; set; } = string.Empty;

        [Parameter]
        public string PlaceHolder { get; set; } = string.Empty;

        [Parameter]
        public double FontSize { get; set; } = 1.50;

        [Parameter]
        public bool IsEnglish { get; set; } = true;
        [Parameter]
        public bool ShowPrintButton { get; set; } = true;

        private bool _showReasonBox;

        #region Retrival Record Params
        [Parameter]
        public int ShiftId { get; set; }
        [Parameter]
        public int ReportType { get; set; }
        [Parameter]
        public int UserId_XReport { get; set; }

        public bool ShowReasonBox
        {
            get => _showReasonBox;
            // Only a change to false runs the reset; the nested assignment of false does nothing
            // because the field is already false by then.
            set
            {
                if (_showReasonBox != value)
                {
                    _showReasonBox = value;
                    if (!_showReasonBox)
                    {
                        IsLoading = false;
                        ShowReasonBox = false;
                        PrintReason = string.Empty;
                        reasonChecked = 7;
                    }
                }
            }
        }
        public string ToolTip
        {
            get
            {

                // When the language helper reports right-to-left, this returns the Arabic label;
                // otherwise it returns "Print".
                if (!_languageHelper.IsRTL)
                {
                    return "Print";
                }
                else
                {
                    return "طباعة";
                }
            }
        }
        public bool IsLoading { get; set; }
        public bool EnableReasonBox { get; set; }

        private int reasonChecked { get; set; }
        public bool IsRender { get; set; }
        #endregion


        #region Dependency Injections
        [Inject]
        public HttpClientHelper httpClient { get; set; }
        [Inject]
        public LanguageHelper _languageHelper { get; set; }
        [Inject]
        public PosReportRetrivalRecService posReportRetrivalRecService { get; set; }
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        #endregion
        #region Properties

        public string Base64 { get; set; } = string.Empty;

        public string PrintReason { get; set; } = string.Empty;

        private SfDialog Dialog { get; set; } = new SfDialog();

        private SfDropDownButton DropdownBtn { get; set; } = new SfDropDownButton();

        private MdButton PrintButton { get; set; } = new MdButton();

        #endregion
        #region RetrivalRecords

        public List<ReportRetrivalRznTypeView> ReasonTypes { get; set; } = new List<ReportRetrivalRznTypeView>();
        protected override async Task OnInitializedAsync()
        {
            // IsRender turns true only after the reason types have loaded.
            ReasonTypes = await posReportRetrivalRecService.GetReportRetrivalRznTypes();
            IsRender = true;
        }
        private void ValueChange(ChangeEventArgs args)
        {
            // int.Parse throws if the selected value is not numeric.
            var val = args.Value.ToString();
            reasonChecked = int.Parse(val);
            // Only reason type 6 enables the free-text box; any other choice also clears text
            // typed earlier.
            if (reasonChecked == 6)
            {
                EnableReasonBox = true;
            }
            else
            {
                EnableReasonBox = false;
                PrintReason = string.Empty;
            }
        }
        public async Task Print()
        {
            PrintButton.StartLoading();

            var valResult = await posReportRetrivalRecService.CheckretrivalRecordExsistance(ShiftId, ReportType, UserId_XReport);
            // When a record already exists, this sets reasonChecked to 0 and stops the button
            // spinner before opening the reason box, so the user must pick a reason type.
            if (valResult)
            {
                reasonChecked = 0;
                PrintButton.EndLoading();
                ShowReasonBox = true;
            }
            else
            {
                reasonChecked = 7;
                PrintReason = string.Empty;
                await savePrintReason();
            }
        }
        public async Task savePrintReason()
        {
            // UserAssociationId is filled only for report type 1; for example, ReportType 2 sends
            // null even when UserId_XReport is set.
            var retrivalRecord = new ReportRetrivalHistoryView
            {
                Id = 0,
                ReportTypeid = ReportType,
                ReportName = string.Empty,
                UserId = 0,
                UserName = string.Empty,
                UserAssociationId = ReportType == 1 ? UserId_XReport : null,
                RetrivalDate = DateTime.Now,
                Reason = PrintReason,
                ReasonTypeid = reasonChecked,
                ReasonTypeName = string.Empty,
                ShiftAssocationId = ShiftId,
            };
            // The record is saved before the report is fetched, so a failed save keeps the report
            // from being fetched.
            await posReportRetrivalRecService.AddNewretrivalRecord(retrivalRecord);
            await FetchReport();

        }
        #endregion
        public async Task FetchReport()
        {
            // The guard stops overlapping fetches while one is still in flight.
            if (IsLoading) return;
            // Closing the box here runs the setter's reset, but PrintReason has already gone into
            // the saved record.
            ShowReasonBox = false;
            PrintButton.StartLoading();

            IsLoading = true;
            try
            {
                Base64 = await httpClient.Get<string>(Url, true);

                await Dialog.ShowAsync();
            }
            finally
            {
                PrintButton.EndLoading();

                IsLoading = false;
                ShowReasonBox = false;
                reasonChecked = 7;
            }

        }

    }
}
