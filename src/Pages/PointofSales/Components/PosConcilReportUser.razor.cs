/*
 * Loads one cashier's reconciliation lines for a shift and lets the user enter the counted amount
 * for each payment line, either typed directly or built from denomination counts in a dialog. Each
 * edit recomputes that line's difference and the total difference in local currency.
 * OnParametersSetAsync fetches and prepares all data, then snapshots the lines into
 * TempCashHandoverRecord. ConfirmDiscard restores that snapshot, and ConfirmSave replaces it after
 * saving. Edits pass through Changehappend, which sets ChangeOccured; together with SavedStatus
 * this decides which buttons the header shows. A Perm wrapper supplies the permission dictionary
 * that decides whether fields are editable and whether book values and differences appear.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using System.Linq.Expressions;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Models;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    /// <summary>
    /// Requires an authenticated user through ASP.NET Core authorization. The Perm wrapper in
    /// BuildRenderTree adds a screen-level permission check on top of it.
    /// </summary>
    [Authorize]

    public class PosConcilReportUser : ComponentBase
    {
        /// <summary>
        /// Id, ShiftId and ShiftUserId together identify the user, shift and shift-user entry being
        /// reconciled. They go into every service call and URL here, and ValidateParameters
        /// redirects to /POS when any of them is 0.
        /// </summary>
        [Parameter] public int Id { set; get; }
        [Parameter] public int ShiftId { get; set; }
        [Parameter] public int ShiftUserId { get; set; }
        [Inject] public NavigationManager NavigationManager { get; set; }
        [Inject] public ConcilReportService concilReportService { get; set; }
        [Inject] public LanguageHelper _languageHelper { get; set; }
        [Inject] public DictionaryService dictionaryService { get; set; }
        [Inject] public PosShiftService posShiftService { get; set; }
        [Inject] public PosProfileService posProfileService { get; set; }
        [Inject] public CurrencyDenominationService currencyDenominationService { get; set; }
        [Inject] public IToastService toastService { get; set; }
        /// <summary>
        /// POS currencies together with their denominations. Loading aborts unless this list is
        /// non-empty and contains the company's main currency. Later lookups use First on it, so
        /// every record's CurrencyId must appear here.
        /// </summary>
        public IEnumerable<GaldaTra.Common.ViewModels.POS.CurrencyView> Currencies { get; set; } = default!;
        /// <summary>
        /// Row object handed back to the parent by FundsSave, with StatusId set to 3 first.
        /// </summary>
        [Parameter] public ShiftUserView SelectedRow { get; set; } = new ShiftUserView();
        /// <summary>
        /// When the parent binds this callback, the top-left area shows only a single "Save and
        /// Close User Shift" button, which runs FundsSave. Without a binding it shows breadcrumbs
        /// plus Save and Discard.
        /// </summary>
        [Parameter] public EventCallback<ShiftUserView> ShiftUser { get; set; } = new EventCallback<ShiftUserView>();
        /// <summary>
        /// Aggregated shift totals from GetUserConcilreport. Discount and Returns are rounded into
        /// TotalDiscount and TotalReturns. Cash plus OpeningBalance is the comparison base for
        /// local cash lines that have no ExchangeRate.
        /// </summary>
        public ConcilReportView ConcilReportData { get; set; } = new ConcilReportView();
        public CompanyCurrencyView CompanyInfo { get; set; } = new CompanyCurrencyView();
        public ShiftView ShiftInfo { get; set; } = new ShiftView();
        public PosProfileView Profile { get; set; } = new PosProfileView();
        public List<CurrencyView> ActivePosDenominations { get; set; } = new List<CurrencyView>();
        /// <summary>
        /// Only its CurrencyName is read, in the denomination dialog caption; the null-conditional
        /// there tolerates a null value.
        /// </summary>
        public CurrencyView SelectedPosDenomination { get; set; } = new CurrencyView();

        public ShiftUserView CashierInfo { get; set; } = new();
        /// <summary>
        /// The editable lines shown as table rows. Row handlers and SelectedIndex address lines by
        /// their position in this list, so it must not be reordered while the page is open.
        /// </summary>
        public List<UserReconciliation> CashHandoverRecord { get; set; } = new();
        /// <summary>
        /// Baseline built from each line's Clone() result, taken after loading and after each save.
        /// ConfirmDiscard restores from it with fresh Clone() calls, so the baseline itself stays
        /// unedited and can be discarded to again.
        /// </summary>
        public List<UserReconciliation> TempCashHandoverRecord { get; set; } = new();
        public CurrencyView SelectedCurrency { get; set; } = new CurrencyView();
        /// <summary>
        /// Sum of every line's GainLoss in local currency. Lines with payment type 20 are
        /// multiplied by their ExchangeRate first. Changehappend rounds it to the company's decimal
        /// places.
        /// </summary>
        public double TotalGainLoss { get; set; }
        /// <summary>
        /// Value of the counted denominations for the line at SelectedIndex. It is written into
        /// that line's ActualValue and shown in the dialog caption.
        /// </summary>
        public double TotalSelectedCurrency { get; set; }
        public double TotalDiscount { get; set; }
        public double TotalReturns { get; set; }
        /// <summary>
        /// Set by each edit and cleared by save or discard. While true, the header offers Discard
        /// and hides the saved notice.
        /// </summary>
        public bool ChangeOccured { get; set; }
        /// <summary>
        /// True once ConfirmSave has completed. Along with IsEditPage it reveals the print button.
        /// </summary>
        public bool SavedStatus { get; set; } = false;
        /// <summary>
        /// True when every loaded line already has a nonzero Id, or after the first save. It routes
        /// ConfirmSave to EditUserData rather than SaveUserData.
        /// </summary>
        public bool IsEditPage { get; set; }
        /// <summary>
        /// Denomination mode. When it is on, payment-type 1 and 20 lines get their Actual Value
        /// from the denomination dialog instead of a typed entry.
        /// </summary>
        public bool OpeningBalnaceBydenomination { get; set; }
        public bool ShowCurrencyDenominationDialogBox { get; set; } = false;
        public bool ShowDiscardDialogBox { get; set; } = false;
        public bool ShowConfirmationDialog { get; set; } = false;
        /// <summary>
        /// Position in CashHandoverRecord of the line the denomination dialog edits.
        /// ShowDenomination sets it before opening the dialog, and CountDenomination and
        /// RenderDenominationContent index with it.
        /// </summary>
        public int SelectedIndex { get; set; } = 1;
        /// <summary>
        /// Set during loading, but RenderPermittedContent overwrites it on every permitted render
        /// from the "VIEW SALES INSIGHTS" permission.
        /// </summary>
        public bool PopulateActualValue { get; set; } = true;
        public string ShiftSequence { get; set; } = string.Empty;
        /// <summary>
        /// Stays false until loading completes. While false, RenderPermittedContent renders
        /// nothing, dialogs included, so no markup reads half-loaded data.
        /// </summary>
        public bool IsRender { get; set; } = false;
        /// <summary>
        /// Shift-level page that back buttons use. The currency guard in OnParametersSetAsync also
        /// redirects there.
        /// </summary>
        public string NavgationUrl => $"BO/ConcilReport/{ShiftId}";
        /// <summary>
        /// Shared by both confirmation dialogs and passed through Translate, so its text also works
        /// as a dictionary key.
        /// </summary>
        public string ConfirmationMessage { get; set; } = "Are You Sure? You Want To Discard The Changes.";
        /// <summary>
        /// Screen translations keyed by English text; OnParametersSetAsync replaces it before
        /// anything is rendered.
        /// </summary>
        public Dictionary<string, string> langDictionary { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// CSS emitted as markup after the Perm wrapper on every render. It styles the
        /// DenominationBox dialog header, the white and blue buttons, the card title, the saved
        /// notice and the tables.
        /// </summary>
        private const string PageStyle = "<style>\n    .header {\n        border-bottom: 1px solid #f96b0152 !important;\n        background-color: #f5f6fa !important;\n    }\n\n    .e-dialog .e-btn .e-btn-icon.e-icon-dlg-close {\n        font-size: 24px !important;\n        width: 12px;\n        font-weight: bold;\n    }\n\n    div#DenominationBox_dialog-header {\n        background-image: linear-gradient(to bottom right, #e63611, #fa6e00);\n    }\n\n    div#DenominationBox_title {\n        color: white !important;\n    }\n\n    .e-input[disabled], .e-input-group .e-input[disabled], .e-input-group.e-control-wrapper .e-input[disabled], .e-input-group.e-disabled, .e-input-group.e-control-wrapper.e-disabled, .e-float-input input[disabled], .e-float-input.e-control-wrapper input[disabled], .e-float-input textarea[disabled], .e-float-input.e-control-wrapper textarea[disabled], .e-float-input.e-disabled, .e-float-input.e-control-wrapper.e-disabled {\n        -webkit-text-fill-color: #808080 !important;\n    }\n\n    .e-card .e-card-header .e-card-header-caption .e-card-header-title {\n        font-size: calc(1.275rem + .3vw) !important;\n        line-height: 1.5 !important;\n        font-weight: bold !important;\n        color: #3e3221 !important;\n    }\n\n    .white-button {\n        background-color: white;\n        color: #2699FB;\n        font-size: 1.4rem;\n        box-shadow: 0px 3px 6px #00000029;\n        border: 1px solid #BCE0FD;\n        border-radius: 5px;\n        padding: 0.4rem 1rem;\n        font-weight: bold;\n    }\n\n        .white-button:hover {\n            background-color: #eaf6ff;\n        }\n\n    .blue-button {\n        background-color: #2699FB;\n        color: white;\n        border: none;\n        font-size: 1.4rem;\n        padding: 0.4rem 1.4rem;\n        box-shadow: 0px 3px 6px #00000029;\n        border-radius: 0.6rem;\n        font-weight: bold;\n    }\n\n        .blue-button:hover {\n            background-color: #0062b5;\n            color: white !important\n        }\n\n\n    .yellow-button button {\n        background-color: #ffeb3b !important;\n        color: black !important;\n    }\n\n        .yellow-button button:hover {\n            background-color: #ffca3b !important;\n            color: black !important;\n        }\n\n    .property {\n        flex: 0 0 auto;\n        width: 35%;\n        font-size: 1.45rem;\n        text-align: left;\n    }\n\n    .align-fields-center {\n        text-align: center;\n    }\n\n    .saved {\n        color: GREEN !important;\n        padding-top: 1rem !important;\n    }\n\n    table {\n        border: 1px solid #ccc;\n        border-collapse: collapse;\n        margin: 0;\n        padding: 0;\n        width: 100%;\n        table-layout: fixed;\n        color: black;\n    }\n\n        table caption {\n            font-size: 1.5em;\n            margin: .5em 0 .75em;\n        }\n\n        table tr {\n            background-color: #f8f8f8;\n            border: 1px solid #ddd;\n            padding: .35em;\n        }\n\n        table th,\n        table td {\n            padding: .625em;\n            text-align: center;\n            font-size: 1.7rem;\n        }\n\n    }\n\n    table th {\n        font-size: .85em;\n        letter-spacing: .1em;\n        text-transform: uppercase;\n    }\n\n    button.e-control.e-btn.e-lib.e-flat.Cancel-button.e-primary {\n        width: 100px !important;\n    }\n\n    div#DenominationBox {\n        background-image: linear-gradient(to bottom right, #e63611, #fa6e00);\n    }\n</style>\n\n";

        /// <summary>
        /// Carries a media attribute naming a 600px maximum width. Its rules hide the table header
        /// and stack each cell as a block labelled from its data-label attribute, which is why the
        /// denomination rows set data-label.
        /// </summary>
        private const string SmallScreenTableStyle = "<style media=\"media screen and (max-width: 600px)\">\n    table {\n        border: 0;\n    }\n\n        table caption {\n            font-size: 1.3em;\n        }\n\n        table thead {\n            border: none;\n            clip: rect(0 0 0 0);\n            height: 1px;\n            margin: -1px;\n            overflow: hidden;\n            padding: 0;\n            position: absolute;\n            width: 1px;\n        }\n\n        table tr {\n            border-bottom: 3px solid #ddd;\n            display: block;\n            margin-bottom: .625em;\n        }\n\n        table td {\n            border-bottom: 1px solid #ddd;\n            display: block;\n            font-size: .8em;\n            text-align: right;\n        }\n\n            table td::before {\n                content: attr(data-label);\n                float: left;\n                font-weight: bold;\n                text-transform: uppercase;\n            }\n\n            table td:last-child {\n                border-bottom: 0;\n            }\n</style>";

        /// <summary>
        /// Missing keys give null from GetValueOrDefault. Content built from them renders as empty
        /// text rather than showing the key.
        /// </summary>
        public string Translate(string key)
        {
            return langDictionary.GetValueOrDefault(key);
        }

        /// <summary>
        /// Runs on every parameter change, so each new Id, ShiftId or ShiftUserId rebuilds all
        /// state from the services. Order matters: translations come first, then the cashier,
        /// company, shift, profile and currencies, then the lines, and the header totals and
        /// baseline last.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {

                // Loaded first so that every Translate call made while rendering has a dictionary.
                langDictionary = await dictionaryService.GetScreenDictionaryAsync(244);
                ValidateParameters();
                // Clears state from any earlier parameter set so a different user's lines or flags
                // do not carry over.
                SavedStatus = false;
                ActivePosDenominations = new List<CurrencyView>();
                ConcilReportData = new ConcilReportView();
                CashHandoverRecord = new List<UserReconciliation>();
                TempCashHandoverRecord = new List<UserReconciliation>();
                PopulateActualValue = true;
                this.CashierInfo = await posShiftService.GetUserShift(Id, ShiftId, ShiftUserId);

                CompanyInfo = await concilReportService.GetCompanyInfo();
                ShiftInfo = await posShiftService.GetShift(ShiftId);
                ShiftSequence = ShiftInfo.SequenceName;
                Profile = await posProfileService.GetUserLocationProfile();
                this.Currencies = await currencyDenominationService.GetPosCurrencies();

                // Without POS currencies including the main one, rows and denominations cannot be
                // formatted. The method navigates back to the shift page and returns before
                // IsRender is set, so the body stays blank.
                if (Currencies.IsNullOrEmpty() || !Currencies.Any(v => v.Id == CompanyInfo.MainCurrencyId))
                {
                    this.NavigationManager.NavigateTo(NavgationUrl, false, false);
                    this.toastService.ShowWarning("Please First Import Currencies to the Point-of-Sale");
                    return;
                }
                // Lines for this user and shift. A line with Id 0 has not been stored yet.
                this.CashHandoverRecord = (await concilReportService.GetUserReconciliation(ShiftId, Id, ShiftUserId)).ToList();
                // initialize  editable Form *

                if (!this.CashHandoverRecord.Any(v => v.Id == 0))
                {
                    // Reached when no line has Id 0, which also includes an empty list, since Any
                    // on an empty list is false. Denomination mode is then inferred from stored
                    // data: any line with saved denomination entries turns it on and clears
                    // PopulateActualValue.
                    this.IsEditPage = true;
                    if (this.CashHandoverRecord.Any(v => v.ActualValueDenomination.Any()))
                    {
                        OpeningBalnaceBydenomination = true;
                        PopulateActualValue = false;
                    }
                }
                else
                {
                    // New reconciliation: denomination mode comes from the profile instead,
                    // switched on by an active policy with PolicyId 30.
                    if (Profile.PosProfilePolicies.Any(V => V.PolicyId == 30 && V.IsActive))
                    {
                        this.OpeningBalnaceBydenomination = true;
                    }

                    // Only payment-type 1 and 20 lines get prefilled. Other lines keep the values
                    // the service returned.
                    foreach (var item in this.CashHandoverRecord.Where(v => v.PaymentTypeId == 1 || v.PaymentTypeId == 20))
                    {
                        // In denomination mode the actual value starts at 0 until counts are
                        // entered; otherwise it starts at the book value. For example, a book
                        // value of 150 gives actual 150 and difference 0, or actual 0 and
                        // difference -150 in denomination mode.
                        item.ActualValue = this.OpeningBalnaceBydenomination ? 0 : item.BookValue;
                        // Ensures the list exists before AddRange, since a new line may arrive
                        // without denomination entries.
                        item.ActualValueDenomination ??= new List<UserReconciliationDenominationView>();
                        if (OpeningBalnaceBydenomination)
                        {
                            // Adds one zero-count entry per denomination of the line's currency,
                            // copying value, unit and payment type. These entries become the
                            // dialog rows, and the currency id is narrowed to byte to fit
                            // PosCurrenciesId.
                            item.ActualValueDenomination.AddRange(Currencies.Where(v => v.Id == item.CurrencyId).SelectMany(v => v.PosCurrencyDenominations).Select(v => new UserReconciliationDenominationView
                            {
                                Id = 0,
                                UserReconciliationId = item.Id,
                                PosCurrenciesId = (byte)(item.CurrencyId!),
                                PosCurrencyDenominationsId = v.Id,
                                DenominationValue = v.DenominationValue,
                                DenominationUnit = v.DenominationUnit,
                                PaymentTypeId = item.PaymentTypeId!.Value,
                                Count = 0
                            }));
                        }
                        item.GainLoss = item.ActualValue - item.BookValue;
                    }

                }


                // Header totals; discounts and returns are rounded to the company's configured
                // decimal places.
                ConcilReportData = await concilReportService.GetUserConcilreport(ShiftId, ShiftUserId);
                TotalDiscount = Math.Round(ConcilReportData.Discount, (int)CompanyInfo.DecimalPlaces);
                TotalReturns = Math.Round(ConcilReportData.Returns, (int)CompanyInfo.DecimalPlaces);
                // Triger Base Value
                IsRender = true;
                CloneData();
                TotalGainLossCalculation();
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Only navigates; it neither throws nor returns a value.
        /// </summary>
        private void ValidateParameters()
        {
            if (Id == 0 || ShiftId == 0 || ShiftUserId == 0)
            {
                NavigationManager.NavigateTo("/POS");

            }

        }
        /// <summary>
        /// Replaces the discard baseline with Clone() results of the current lines.
        /// </summary>
        public void CloneData()
        {

            TempCashHandoverRecord = CashHandoverRecord.Select(v => v.Clone()).ToList();
        }

        /// <summary>
        /// Only opens the discard dialog; the actual restore happens in ConfirmDiscard. The message
        /// is reset because both dialogs share ConfirmationMessage.
        /// </summary>
        public void Discard()
        {
            ConfirmationMessage = "Are You Sure? You Want To Discard The Changes.";
            ShowDiscardDialogBox = true;

        }

        /// <summary>
        /// Restores fresh clones rather than the baseline list itself, so later edits never touch
        /// the baseline. Totals are then recomputed for the restored values.
        /// </summary>
        public void ConfirmDiscard()
        {
            CashHandoverRecord = TempCashHandoverRecord.Select(v => v.Clone()).ToList();
            TotalGainLossCalculation();
            StateHasChanged();

            ChangeOccured = false;

        }

        /// <summary>
        /// Both branches first store the lines through the service. A first save swaps the list for
        /// the server's copy of this ShiftUserId's lines, which carry their new Ids, and flips
        /// IsEditPage so the next save goes through EditUserData.
        /// </summary>
        public async Task ConfirmSave()
        {
            if (this.IsEditPage)
            {

                await concilReportService.EditUserData(CashHandoverRecord, ShiftId, Id);

            }
            else
            {

                var rh = await concilReportService.SaveUserData(CashHandoverRecord, ShiftId);
                CashHandoverRecord = rh.UserReconciliations.Where(v => v.ShiftUserId == ShiftUserId).ToList();
                IsEditPage = true;

            }

            // The saved state becomes the new discard baseline, and the header switches to the
            // saved notice.
            CloneData();
            SavedStatus = true;
            ChangeOccured = false;
        }

        /// <summary>
        /// Order matters: the parent is notified only after ConfirmSave has finished.
        /// </summary>
        public async Task FundsSave()
        {
            await ConfirmSave();

            SelectedRow.StatusId = 3;
            await ShiftUser.InvokeAsync(SelectedRow);

        }

        /// <summary>
        /// Recomputes one line's difference, then the total. A local-cash line (type 1) with no
        /// ExchangeRate is compared with ConcilReportData.Cash + OpeningBalance; every other line
        /// uses ActualValue - BookValue. For example, actual 500 against book 480 gives 20.
        /// </summary>
        public void Changehappend(int i)
        {
            if (this.CashHandoverRecord[i].PaymentTypeId == 1 && this.CashHandoverRecord[i].ExchangeRate == null)
            {
                this.CashHandoverRecord[i].GainLoss = this.CashHandoverRecord[i].ActualValue - (ConcilReportData.Cash + ConcilReportData.OpeningBalance);
            }
            else if (this.CashHandoverRecord[i].PaymentTypeId == 1 && this.CashHandoverRecord[i].ExchangeRate != null)
            {
                this.CashHandoverRecord[i].GainLoss = this.CashHandoverRecord[i].ActualValue - this.CashHandoverRecord[i].BookValue;
            }
            else
            {
                this.CashHandoverRecord[i].GainLoss = this.CashHandoverRecord[i].ActualValue - this.CashHandoverRecord[i].BookValue;
            }

            // Recalculates the total across all lines, then rounds only the total; per-line
            // GainLoss values stay unrounded.
            TotalGainLossCalculation();
            TotalGainLoss = Math.Round(TotalGainLoss, (int)CompanyInfo.DecimalPlaces);
            ChangeOccured = true;
        }
        /// <summary>
        /// Type-20 lines are converted with their ExchangeRate, and the null case contributes 0
        /// through GetValueOrDefault. For example, a local line at -5 plus a type-20 line at 2 with
        /// rate 3.5 gives -5 + 7 = 2.
        /// </summary>
        public void TotalGainLossCalculation()
        {
            TotalGainLoss = 0;
            foreach (var item in this.CashHandoverRecord)
            {
                if (item.PaymentTypeId == 20)
                {
                    TotalGainLoss += (item.GainLoss * item.ExchangeRate).GetValueOrDefault();
                }
                else
                {
                    TotalGainLoss += item.GainLoss;

                }
            }
        }
        /// <summary>
        /// A CurrencyId of 0 falls back to the company's main currency. First throws if no currency
        /// has the resulting id. The counts are recomputed before opening so the caption and the
        /// line's value match the current counts.
        /// </summary>
        public void ShowDenomination(int CurrencyId, int index)
        {

            byte Currencyid = CurrencyId == 0 ? CompanyInfo.MainCurrencyId!.Value : (byte)CurrencyId;
            this.SelectedCurrency = this.Currencies.First(v => v.Id == Currencyid);
            SelectedIndex = index;
            this.CountDenomination();
            this.ShowCurrencyDenominationDialogBox = true;
        }

        /// <summary>
        /// For example, 3 × 50 + 4 × 10 gives 190. That becomes the line's ActualValue and flows
        /// through Changehappend, so the line difference, the total and ChangeOccured all update.
        /// </summary>
        public void CountDenomination()
        {
            TotalSelectedCurrency = 0;
            foreach (var item in this.CashHandoverRecord[SelectedIndex].ActualValueDenomination)
            {
                TotalSelectedCurrency += item.DenominationValue * item.Count;
            }
            this.CashHandoverRecord[SelectedIndex].ActualValue = TotalSelectedCurrency;
            Changehappend(SelectedIndex);
            StateHasChanged();
        }

        /// <summary>
        /// Recounts on either the main Enter key or the keypad Enter key.
        /// </summary>
        public void Enter(KeyboardEventArgs e)
        {
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                this.CountDenomination();
            }
        }

        /// <summary>
        /// Adds value (the buttons pass -1 or 1) directly to the count, then recounts so the line
        /// and totals stay in step.
        /// </summary>
        public void MinusorPlusCurrencyCount(GaldaTra.Common.ViewModels.POS.UserReconciliationDenominationView Currency, int value)
        {
            Currency.Count += value;
            this.CountDenomination();
            StateHasChanged();
        }

        /// <summary>
        /// Everything except the styles is wrapped in Perm, which gets a screen code and a redirect
        /// to "/". Its child content receives the permission dictionary that drives
        /// RenderPermittedContent.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Perm>(0);
            __builder.AddComponentParameter(1, "Redirect", true);
            __builder.AddComponentParameter(2, "RedirectRoute", "/");
            __builder.AddComponentParameter(3, "ScreenCode", "IVVHU");
            __builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(Perms => __builder2 => RenderPermittedContent(__builder2, Perms)));
            __builder.CloseComponent();
            __builder.AddMarkupContent(314, PageStyle);
            __builder.AddMarkupContent(315, SmallScreenTableStyle);
        }

        /// <summary>
        /// The permission keys decide everything shown. EDIT also requires a loaded shift that is
        /// not closed, and the editable flag passed on is ADD or EDIT. Nothing renders until
        /// IsRender is true.
        /// </summary>
        private void RenderPermittedContent(RenderTreeBuilder __builder, Dictionary<string, string> Perms)
        {
            bool ADD = Perms.ContainsKey("ADD");
            bool EDIT = Perms.ContainsKey("EDIT") && ShiftInfo != null && !ShiftInfo.IsClosed;
            bool VIEWSALESINSIGHTS = Perms.ContainsKey("VIEW SALES INSIGHTS");
            PopulateActualValue = Perms.ContainsKey("VIEW SALES INSIGHTS");
            if (!IsRender)
            {
                return;
            }

            __builder.OpenComponent<PageTemplate>(5);
            __builder.AddComponentParameter(6, "BodyPadding", "1rem");
            __builder.AddAttribute(7, "TopLeft", (RenderFragment)RenderTopLeft);
            __builder.AddAttribute(64, "BottomLeft", (RenderFragment)RenderBottomLeft);
            __builder.AddAttribute(70, "BottomRight", (RenderFragment)RenderBottomRight);
            __builder.AddAttribute(75, "ChildContent", (RenderFragment)(__builder2 => RenderBody(__builder2, ADD | EDIT, VIEWSALESINSIGHTS)));
            __builder.CloseComponent();

            // Modal denomination dialog bound two-way to ShowCurrencyDenominationDialogBox, so
            // closing it from its icon clears the flag. Its content comes from
            // RenderDenominationContent.
            __builder.OpenComponent<SfDialog>(236);
            __builder.AddComponentParameter(237, "ID", "DenominationBox");
            __builder.AddComponentParameter(238, "ShowCloseIcon", true);
            __builder.AddComponentParameter(239, "Width", "500px");
            __builder.AddComponentParameter(240, "AllowDragging", true);
            __builder.AddComponentParameter(241, "IsModal", true);
            __builder.AddComponentParameter(242, "Visible", ShowCurrencyDenominationDialogBox);
            __builder.AddComponentParameter(243, "VisibleChanged", EventCallback.Factory.Create<bool>(this, __value => ShowCurrencyDenominationDialogBox = __value));
            __builder.AddAttribute(244, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<DialogTemplates>(245);
                __builder2.AddAttribute(246, "Header", (RenderFragment)(__builder3 => __builder3.AddContent(247, Translate("Currency Denomination"))));
                __builder2.AddAttribute(248, "Content", (RenderFragment)RenderDenominationContent);
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();

            // Confirmation dialog that runs ConfirmSave when accepted; its visibility is bound to
            // ShowConfirmationDialog.
            __builder.OpenComponent<PosDialogBox>(297);
            __builder.AddComponentParameter(298, "HeaderText", Translate("Confirmation"));
            __builder.AddComponentParameter(299, "IconClass", "fa-solid fa-check-circle");
            __builder.AddComponentParameter(300, "Message", Translate(ConfirmationMessage));
            __builder.AddComponentParameter(301, "OnClickAction", EventCallback.Factory.Create(this, ConfirmSave));
            __builder.AddComponentParameter(302, "IconColor", "green");
            __builder.AddComponentParameter(303, "IsVisible", ShowConfirmationDialog);
            __builder.AddComponentParameter(304, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, __value => ShowConfirmationDialog = __value));
            __builder.CloseComponent();

            // Discard dialog opened by Discard; accepting it runs ConfirmDiscard.
            __builder.OpenComponent<PosDialogBox>(305);
            __builder.AddComponentParameter(306, "HeaderText", Translate("Discard Confirmation"));
            __builder.AddComponentParameter(307, "IconClass", "fa-solid fa-warning");
            __builder.AddComponentParameter(308, "Message", Translate(ConfirmationMessage));
            __builder.AddComponentParameter(309, "OnClickAction", EventCallback.Factory.Create(this, ConfirmDiscard));
            __builder.AddComponentParameter(310, "IconColor", "#ffb818");
            __builder.AddComponentParameter(311, "IsVisible", ShowDiscardDialogBox);
            __builder.AddComponentParameter(312, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, __value => ShowDiscardDialogBox = __value));
            __builder.CloseComponent();
        }

        /// <summary>
        /// Chooses between three layouts. A closed or missing shift shows only a back button. An
        /// open shift without a parent callback shows breadcrumbs, a back button and save controls.
        /// An open shift with a callback shows only the save-and-close button.
        /// </summary>
        private void RenderTopLeft(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "d-flex gap-3");
            if (ShiftInfo != null && !ShiftInfo.IsClosed)
            {
                if (!ShiftUser.HasDelegate)
                {
                    __builder.OpenElement(10, "div");
                    __builder.AddAttribute(11, "class", "d-flex flex-column gap-1");
                    string Shifturl = $"./BO/ConcilReport/{ShiftId}";
                    string url = $"./BO/ConcilReport/{Id}/{ShiftId}/{ShiftUserId}";
                    __builder.OpenComponent<SfBreadcrumb>(12);
                    __builder.AddAttribute(13, "ChildContent", (RenderFragment)(__builder2 =>
                    {
                        __builder2.OpenComponent<BreadcrumbItems>(14);
                        __builder2.AddAttribute(15, "ChildContent", (RenderFragment)(__builder3 =>
                        {
                            __builder3.OpenComponent<BreadcrumbItem>(16);
                            // Uses a fixed right-to-left label when the language helper reports
                            // RTL, and "Home" otherwise.
                            __builder3.AddComponentParameter(17, "Text", _languageHelper.IsRTL ? "الصفحة الرئسية" : "Home");
                            __builder3.AddComponentParameter(18, "IconCss", "e-icons e-home");
                            __builder3.AddComponentParameter(19, "Url", "/");
                            __builder3.CloseComponent();
                            __builder3.OpenComponent<BreadcrumbItem>(21);
                            __builder3.AddComponentParameter(22, "Text", Translate("Cash Handover Dashboard"));
                            __builder3.AddComponentParameter(23, "Url", "./BO/AllConcilReport");
                            __builder3.CloseComponent();
                            __builder3.OpenComponent<BreadcrumbItem>(25);
                            __builder3.AddComponentParameter(26, "Text", Translate("Shift Cash Handover"));
                            __builder3.AddComponentParameter(27, "Url", Shifturl);
                            __builder3.CloseComponent();
                            __builder3.OpenComponent<BreadcrumbItem>(29);
                            __builder3.AddComponentParameter(30, "Text", Translate("User Cash Handover"));
                            __builder3.AddComponentParameter(31, "Url", url);
                            __builder3.CloseComponent();
                        }));
                        __builder2.CloseComponent();
                    }));
                    __builder.CloseComponent();

                    __builder.OpenElement(33, "div");
                    __builder.AddAttribute(34, "class", "d-flex gap-2");
                    __builder.OpenComponent<NavigationButton>(35);
                    __builder.AddComponentParameter(36, "Url", NavgationUrl);
                    __builder.CloseComponent();
                    // The saved notice appears only when a save has happened and nothing has been
                    // edited since. Otherwise Save is offered, and Discard as well once there is
                    // an edit.
                    if (SavedStatus && !ChangeOccured)
                    {
                        __builder.OpenElement(37, "h6");
                        __builder.AddAttribute(38, "class", "saved");
                        __builder.AddContent(39, Translate("Cash Handover Fields Saved"));
                        __builder.CloseElement();
                    }
                    else
                    {
                        __builder.OpenComponent<MdButton>(40);
                        __builder.AddComponentParameter(41, "FontSize", 1.6);
                        __builder.AddComponentParameter(42, "IconClass", "fa-solid fa-save");
                        __builder.AddComponentParameter(43, "Color", MdButton.Colors.Green);
                        __builder.AddComponentParameter(44, "Confirm", true);
                        __builder.AddComponentParameter(45, "OnClick", EventCallback.Factory.Create(this, ConfirmSave));
                        __builder.AddAttribute(46, "ChildContent", (RenderFragment)(__builder2 => __builder2.AddContent(47, Translate("Save"))));
                        __builder.CloseComponent();
                        if (ChangeOccured)
                        {
                            __builder.OpenComponent<MdButton>(48);
                            __builder.AddComponentParameter(49, "FontSize", 1.6);
                            __builder.AddComponentParameter(50, "IconClass", "fa-solid fa-times");
                            __builder.AddComponentParameter(51, "Color", MdButton.Colors.Red);
                            __builder.AddComponentParameter(52, "OnClick", EventCallback.Factory.Create(this, Discard));
                            __builder.AddAttribute(53, "ChildContent", (RenderFragment)(__builder2 => __builder2.AddContent(54, Translate("Discard"))));
                            __builder.CloseComponent();
                        }
                    }
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                else
                {
                    __builder.OpenComponent<MdButton>(55);
                    __builder.AddComponentParameter(56, "FontSize", 1.6);
                    __builder.AddComponentParameter(57, "IconClass", "fa-solid fa-save");
                    __builder.AddComponentParameter(58, "Color", MdButton.Colors.Green);
                    __builder.AddComponentParameter(59, "OnClick", EventCallback.Factory.Create(this, FundsSave));
                    __builder.AddAttribute(60, "ChildContent", (RenderFragment)(__builder2 => __builder2.AddContent(61, Translate("Save and Close User Shift"))));
                    __builder.CloseComponent();
                }
            }
            else
            {
                __builder.OpenComponent<NavigationButton>(62);
                __builder.AddComponentParameter(63, "Url", NavgationUrl);
                __builder.CloseComponent();
            }
            __builder.CloseElement();
        }

        private void RenderBottomLeft(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<GaldaTra.Common.UIComponents.Title>(65);
            __builder.AddAttribute(66, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenElement(67, "h1");
                __builder2.AddAttribute(68, "class", "fw-bold");
                __builder2.AddContent(69, Translate("User Cash Handover"));
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }

        /// <summary>
        /// Print is offered only once the lines exist on the server. ByDenomination is sent as "1"
        /// or "0" following the current denomination mode.
        /// </summary>
        private void RenderBottomRight(RenderTreeBuilder __builder)
        {
            if (SavedStatus || IsEditPage)
            {
                string byDenomination = OpeningBalnaceBydenomination ? "1" : "0";
                __builder.OpenComponent<PrintReportV2>(71);
                __builder.AddComponentParameter(72, "PlaceHolder", Translate("Print Report"));
                __builder.AddComponentParameter(73, "Url", $"api/CashHandoverReport?ShiftId={ShiftId}&UserId={Id}&ShiftUserId={ShiftUserId}&ByDenomination={byDenomination}");
                __builder.AddComponentParameter(74, "UrlName", "Cash Handover Report");
                __builder.CloseComponent();
            }
        }

        /// <summary>
        /// Renders the details row, the discount and returns row (sales-insight permission only),
        /// the lines card, and the total difference (sales-insight permission and at least one
        /// line).
        /// </summary>
        private void RenderBody(RenderTreeBuilder __builder, bool canEdit, bool viewSalesInsights)
        {
            __builder.OpenElement(76, "section");
            __builder.AddAttribute(77, "class", "container-fuid d-flex flex-column gap-4");
            if (CashHandoverRecord != null)
            {
                __builder.OpenElement(78, "div");
                __builder.AddAttribute(79, "class", "d-flex flex-column gap-3");
                __builder.OpenElement(80, "h4");
                __builder.AddAttribute(81, "class", "fw-bold");
                __builder.AddContent(82, Translate("Details"));
                __builder.CloseElement();
                __builder.OpenElement(84, "div");
                __builder.AddAttribute(85, "class", "row row-cols-1 row-cols-sm-2 row-cols-lg-3");

                __builder.OpenElement(86, "div");
                __builder.AddAttribute(87, "class", "col d-flex align-items-center gap-3 p-2");
                __builder.OpenElement(88, "span");
                __builder.AddAttribute(89, "class", "property align-fields-center");
                __builder.AddContent(90, Translate("Cashier Id:"));
                __builder.CloseElement();
                __builder.OpenComponent<SfTextBox>(92);
                // The cashier id is shown read-only; only the name and shift fields use two-way
                // bindings.
                __builder.AddComponentParameter(93, "Value", CashierInfo.UserId.ToString());
                __builder.AddComponentParameter(94, "Enabled", false);
                __builder.CloseComponent();
                __builder.CloseElement();

                __builder.OpenElement(96, "div");
                __builder.AddAttribute(97, "class", "col d-flex align-items-center gap-3 p-2");
                __builder.OpenElement(98, "span");
                __builder.AddAttribute(99, "class", "property align-fields-center");
                __builder.AddContent(100, Translate("Cashier Name:"));
                __builder.CloseElement();
                __builder.OpenComponent<SfTextBox>(102);
                __builder.AddComponentParameter(103, "Enabled", false);
                __builder.AddComponentParameter(104, "Value", CashierInfo.UserName);
                __builder.AddComponentParameter(105, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => CashierInfo.UserName = __value));
                __builder.AddComponentParameter(106, "ValueExpression", (Expression<Func<string>>)(() => CashierInfo.UserName));
                __builder.CloseComponent();
                __builder.CloseElement();

                __builder.OpenElement(108, "div");
                __builder.AddAttribute(109, "class", "col d-flex align-items-center gap-3 p-2");
                __builder.OpenElement(110, "span");
                __builder.AddAttribute(111, "class", "property align-fields-center");
                __builder.AddContent(112, Translate("Shift Id:"));
                __builder.CloseElement();
                __builder.OpenComponent<SfTextBox>(114);
                __builder.AddComponentParameter(115, "Enabled", false);
                __builder.AddComponentParameter(116, "Value", ShiftSequence);
                __builder.AddComponentParameter(117, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => ShiftSequence = __value));
                __builder.AddComponentParameter(118, "ValueExpression", (Expression<Func<string>>)(() => ShiftSequence));
                __builder.CloseComponent();
                __builder.CloseElement();

                __builder.CloseElement();
                __builder.CloseElement();

                if (viewSalesInsights)
                {
                    __builder.OpenElement(119, "div");
                    __builder.AddAttribute(120, "class", "d-flex flex-column gap-3");
                    __builder.OpenElement(121, "h4");
                    __builder.AddAttribute(122, "class", "fw-bold");
                    __builder.AddContent(123, Translate("Discounts and Returns"));
                    __builder.CloseElement();
                    __builder.OpenElement(125, "div");
                    __builder.AddAttribute(126, "class", "row row-cols-1 row-cols-sm-2 row-cols-lg-3");

                    __builder.OpenElement(127, "div");
                    __builder.AddAttribute(128, "class", "col d-flex align-items-center gap-3 p-2");
                    __builder.OpenElement(129, "span");
                    __builder.AddAttribute(130, "class", "property align-fields-center");
                    __builder.AddContent(131, Translate("Discount Amount:"));
                    __builder.CloseElement();
                    __builder.AddContent(132, " ");
                    __builder.OpenComponent<SfNumericTextBox<double>>(133);
                    __builder.AddComponentParameter(134, "Enabled", false);
                    __builder.AddComponentParameter(135, "Value", TotalDiscount);
                    __builder.AddComponentParameter(136, "ValueChanged", EventCallback.Factory.Create<double>(this, __value => TotalDiscount = __value));
                    __builder.AddComponentParameter(137, "ValueExpression", (Expression<Func<double>>)(() => TotalDiscount));
                    __builder.CloseComponent();
                    __builder.CloseElement();

                    __builder.OpenElement(139, "div");
                    __builder.AddAttribute(140, "class", "col d-flex align-items-center gap-3 p-2");
                    __builder.OpenElement(141, "span");
                    __builder.AddAttribute(142, "class", "property align-fields-center");
                    __builder.AddContent(143, Translate("Return Amount:"));
                    __builder.CloseElement();
                    __builder.AddContent(144, " ");
                    __builder.OpenComponent<SfNumericTextBox<double>>(145);
                    __builder.AddComponentParameter(146, "Enabled", false);
                    __builder.AddComponentParameter(147, "Value", TotalReturns);
                    __builder.AddComponentParameter(148, "ValueChanged", EventCallback.Factory.Create<double>(this, __value => TotalReturns = __value));
                    __builder.AddComponentParameter(149, "ValueExpression", (Expression<Func<double>>)(() => TotalReturns));
                    __builder.CloseComponent();
                    __builder.CloseElement();

                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                __builder.OpenElement(150, "div");
                __builder.AddAttribute(151, "class", "d-flex flex-column gap-3");
                __builder.OpenComponent<SfCard>(152);
                __builder.AddComponentParameter(153, "ID", "HugeImage");
                __builder.AddAttribute(154, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<CardHeader>(155);
                    __builder2.AddComponentParameter(156, "Title", Translate("Sales Insights"));
                    __builder2.CloseComponent();
                    __builder2.OpenComponent<CardContent>(158);
                    __builder2.AddAttribute(159, "ChildContent", (RenderFragment)(__builder3 => RenderInsightsTable(__builder3, canEdit, viewSalesInsights)));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
                // Skipped for an empty list, where the table already shows its no-transactions
                // row.
                if (viewSalesInsights && CashHandoverRecord.Any())
                {
                    __builder.OpenElement(226, "div");
                    __builder.AddAttribute(227, "class", "d-flex flex-column gap-3");
                    __builder.OpenElement(228, "h2");
                    __builder.AddAttribute(229, "class", "fw-bold");
                    __builder.AddAttribute(230, "style", "text-align: center;");
                    __builder.AddContent(231, Translate("Total Difference in Local Currency:"));
                    __builder.AddContent(232, "  ");
                    // Uses the company's own format string and currency name, which makes this a
                    // local-currency figure.
                    __builder.AddContent(233, TotalGainLoss.ToString(CompanyInfo.DecimalPlacesString));
                    __builder.AddContent(234, " ");
                    __builder.AddContent(235, CompanyInfo.CurrencyName);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }

        /// <summary>
        /// Book Value and Difference columns are added only with the sales-insight permission. The
        /// same flag guards their cells in each row so header and body columns line up.
        /// </summary>
        private void RenderInsightsTable(RenderTreeBuilder __builder, bool canEdit, bool viewSalesInsights)
        {
            __builder.OpenElement(160, "table");
            __builder.OpenElement(161, "thead");
            __builder.OpenElement(162, "tr");
            __builder.OpenElement(163, "th");
            __builder.OpenElement(164, "h4");
            __builder.AddAttribute(165, "class", "fw-bold");
            __builder.AddContent(166, Translate("Transaction Type"));
            __builder.CloseElement();
            __builder.CloseElement();
            if (viewSalesInsights)
            {
                __builder.OpenElement(167, "th");
                __builder.OpenElement(168, "h4");
                __builder.AddAttribute(169, "class", "fw-bold");
                __builder.AddContent(170, Translate("Book Value"));
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.OpenElement(171, "th");
            __builder.OpenElement(172, "h4");
            __builder.AddAttribute(173, "class", "fw-bold");
            __builder.AddContent(174, Translate("Actual Value"));
            __builder.CloseElement();
            __builder.CloseElement();
            if (viewSalesInsights)
            {
                __builder.OpenElement(175, "th");
                __builder.OpenElement(176, "h4");
                __builder.AddAttribute(177, "class", "fw-bold");
                __builder.AddContent(178, Translate("Difference"));
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.OpenElement(180, "tbody");
            // Each record is paired with its position, so the change and denomination handlers
            // captured per row address the right entry in CashHandoverRecord.
            foreach (var header in CashHandoverRecord.Select((value, index) => new { value, index }))
            {
                // Decimals come from the record's own currency, so its CurrencyId must match a
                // loaded currency. For example, 2 gives the format "#0.00" and 0 gives "#0".
                int decimalPlaces = Currencies.First(v => v.Id == header.value.CurrencyId.Value).DecimalPlaces;
                string format = decimalPlaces > 0 ? "#0." + new string('0', decimalPlaces) : "#0";
                bool isCashOrForeign = header.value.PaymentTypeId == 1 || header.value.PaymentTypeId == 20;

                __builder.OpenElement(181, "tr");
                if (header.value.PaymentTypeId == 1)
                {
                    __builder.OpenElement(182, "td");
                    __builder.AddContent(183, header.value.PaymentTypeName);
                    __builder.AddContent(184, " (Local)");
                    __builder.CloseElement();
                }
                else
                {
                    __builder.OpenElement(185, "td");
                    __builder.AddContent(186, header.value.PaymentTypeName);
                    if (header.value.PaymentTypeId == 20)
                    {
                        __builder.OpenElement(187, "span");
                        __builder.AddContent(188, "- ");
                        __builder.AddContent(189, header.value.CurrencyFullName);
                        __builder.CloseElement();
                    }
                    __builder.CloseElement();
                }

                if (viewSalesInsights)
                {
                    __builder.OpenElement(190, "td");
                    // The "N" format adds group separators; for example, 1234.5 with two decimals
                    // shows as 1,234.50 under an invariant-style culture.
                    __builder.AddContent(191, header.value.BookValue.ToString($"N{decimalPlaces}"));
                    __builder.AddContent(192, " ");
                    __builder.AddContent(193, header.value.CurrencyName);
                    __builder.CloseElement();
                }

                __builder.OpenElement(194, "td");
                __builder.OpenElement(195, "div");
                __builder.AddAttribute(196, "style", "display: flex; flex-direction: column;");
                __builder.OpenComponent<SfNumericTextBox<double>>(197);
                // Editable only with edit rights, and for payment-type 1 and 20 lines only outside
                // denomination mode. In that mode those lines are filled from the dialog.
                __builder.AddComponentParameter(198, "Enabled", canEdit && (!OpeningBalnaceBydenomination || !isCashOrForeign));
                __builder.AddComponentParameter(199, "Width", "100%");
                // Recomputes the difference and totals for this row's position after a typed
                // change.
                __builder.AddComponentParameter(200, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, () => Changehappend(header.index)));
                __builder.AddComponentParameter(201, "ValidateDecimalOnType", true);
                __builder.AddComponentParameter(202, "Format", format);
                __builder.AddComponentParameter(203, "Decimals", (int?)decimalPlaces);
                __builder.AddComponentParameter(204, "Value", header.value.ActualValue);
                __builder.AddComponentParameter(205, "ValueChanged", EventCallback.Factory.Create<double>(this, __value => header.value.ActualValue = __value));
                __builder.AddComponentParameter(206, "ValueExpression", (Expression<Func<double>>)(() => header.value.ActualValue));
                __builder.CloseComponent();
                // The denomination button replaces typing for payment-type 1 and 20 lines in
                // denomination mode. It always passes the main currency id along with the row
                // position.
                if (canEdit && OpeningBalnaceBydenomination && isCashOrForeign)
                {
                    __builder.OpenComponent<MdButton>(207);
                    __builder.AddComponentParameter(208, "Width", "100%");
                    __builder.AddComponentParameter(209, "OnClick", EventCallback.Factory.Create(this, () => ShowDenomination(CompanyInfo.MainCurrencyId.Value, header.index)));
                    __builder.AddAttribute(210, "ChildContent", (RenderFragment)(__builder2 =>
                    {
                        __builder2.AddMarkupContent(211, "<i class=\"fa-solid fa-save \" aria-hidden=\"true\"></i> ");
                        __builder2.AddContent(212, Translate("Show Denomination"));
                    }));
                    __builder.CloseComponent();
                }
                __builder.CloseElement();
                __builder.CloseElement();

                if (viewSalesInsights)
                {
                    __builder.OpenElement(213, "td");
                    __builder.OpenComponent<SfNumericTextBox<double>>(214);
                    __builder.AddComponentParameter(215, "ValidateDecimalOnType", true);
                    __builder.AddComponentParameter(216, "Format", format);
                    __builder.AddComponentParameter(217, "Decimals", (int?)decimalPlaces);
                    __builder.AddComponentParameter(218, "Width", "90%");
                    __builder.AddComponentParameter(219, "Enabled", false);
                    __builder.AddComponentParameter(220, "Value", header.value.GainLoss);
                    __builder.AddComponentParameter(221, "ValueChanged", EventCallback.Factory.Create<double>(this, __value => header.value.GainLoss = __value));
                    __builder.AddComponentParameter(222, "ValueExpression", (Expression<Func<double>>)(() => header.value.GainLoss));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
            }
            // Placeholder row so an empty list still renders a table body.
            if (!CashHandoverRecord.Any())
            {
                __builder.OpenElement(223, "tr");
                __builder.OpenElement(224, "td");
                __builder.AddContent(225, Translate("No Transactions Occurred."));
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Lists the denomination entries of the line at SelectedIndex with minus/plus buttons and
        /// a count box. Values use the selected currency's decimals; for example, 2 decimals shows
        /// 5 as "5.00".
        /// </summary>
        private void RenderDenominationContent(RenderTreeBuilder __builder)
        {
            int decimalPlaces = SelectedCurrency.DecimalPlaces;
            __builder.OpenElement(249, "div");
            __builder.AddAttribute(250, "class", " d-flex justify-content-start opening-balance-table");
            __builder.OpenElement(251, "table");
            __builder.OpenElement(252, "caption");
            __builder.AddContent(253, Translate("Total Amount:"));
            __builder.AddContent(254, " ");
            __builder.AddContent(255, string.Format("{0:F" + decimalPlaces + "}", TotalSelectedCurrency));
            __builder.AddContent(256, " ");
            __builder.AddContent(257, SelectedPosDenomination?.CurrencyName);
            __builder.CloseElement();
            __builder.OpenElement(259, "thead");
            __builder.OpenElement(260, "tr");
            __builder.OpenElement(261, "th");
            __builder.AddAttribute(262, "scope", "col");
            __builder.AddContent(263, Translate("Monetary"));
            __builder.CloseElement();
            __builder.OpenElement(265, "th");
            __builder.AddAttribute(266, "scope", "col");
            __builder.AddContent(267, Translate("Count"));
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.OpenElement(269, "tbody");
            // The loop enumerates the same list that the counting methods sum, so each count box
            // and button changes the entry that CountDenomination reads.
            foreach (var currency in CashHandoverRecord[SelectedIndex].ActualValueDenomination)
            {
                string denominationValue = string.Format("{0:F" + decimalPlaces + "}", currency.DenominationValue);
                __builder.OpenElement(270, "tr");
                __builder.OpenElement(271, "td");
                __builder.AddAttribute(272, "data-label", Translate("Monetary"));
                __builder.AddContent(273, denominationValue + " " + currency.DenominationUnit);
                __builder.CloseElement();
                __builder.OpenElement(275, "td");
                __builder.AddAttribute(276, "data-label", Translate("Count"));
                __builder.OpenElement(277, "div");
                __builder.AddAttribute(278, "class", "d-flex flex-row gap-1");
                __builder.OpenComponent<MdButton>(279);
                __builder.AddComponentParameter(280, "IconClass", "fa-solid fa-minus");
                __builder.AddComponentParameter(281, "OnClick", EventCallback.Factory.Create(this, () => MinusorPlusCurrencyCount(currency, -1)));
                __builder.CloseComponent();
                __builder.OpenComponent<SfNumericTextBox<int>>(283);
                // Counts are re-totalled on Enter and when the box loses focus, so a typed count
                // updates the caption and line without any button press.
                __builder.AddComponentParameter(284, "onkeypress", EventCallback.Factory.Create<KeyboardEventArgs>(this, Enter));
                __builder.AddComponentParameter(285, "OnBlur", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, CountDenomination));
                __builder.AddComponentParameter(286, "Placeholder", Translate("Count"));
                __builder.AddComponentParameter(287, "ShowSpinButton", false);
                __builder.AddComponentParameter(288, "ShowClearButton", false);
                __builder.AddComponentParameter(289, "Min", 0);
                __builder.AddComponentParameter(290, "Value", currency.Count);
                __builder.AddComponentParameter(291, "ValueChanged", EventCallback.Factory.Create<int>(this, __value => currency.Count = __value));
                __builder.AddComponentParameter(292, "ValueExpression", (Expression<Func<int>>)(() => currency.Count));
                __builder.CloseComponent();
                __builder.OpenComponent<MdButton>(294);
                __builder.AddComponentParameter(295, "IconClass", "fa-solid fa-plus");
                __builder.AddComponentParameter(296, "OnClick", EventCallback.Factory.Create(this, () => MinusorPlusCurrencyCount(currency, 1)));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
