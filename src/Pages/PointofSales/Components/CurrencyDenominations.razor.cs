/*
 * Backs a Blazor dialog for editing the denominations of each point-of-sale currency. On
 * initialisation it prepares the screen dictionary, calls AddCurrency, and loads the company
 * currency format and the POS currencies, sorting each currency's denominations ascending.
 * EditCurrency deep-copies a grid row into SelectedCurrency, which the dialog edits, and into
 * TempSelectedCurrency, a snapshot that a discard restores. Add and remove calls change only the
 * working copy and set ChangeOccured. SaveDenomination sends the copy to the service and copies
 * the returned denominations back into the matching PosCurrencies row.
 */
using GaldaTra.Common.Services;
using GaldaTra.Common.ViewModels.POS;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Services.POSServices;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Components.Utilities;
using Syncfusion.Blazor.Popups;
using Blazored.Toast.Services;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.Helper;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Authorization;
using Syncfusion.Blazor.DropDowns;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    [Authorize]
    public partial class CurrencyDenominations : ComponentBase
    {
        [Inject] public NavigationManager NavigationManager { get; set; } = default!;
        [Inject] public DictionaryService dictionaryService { get; set; } = default!;
        [Inject] public CurrencyDenominationService currencyDenominationService { get; set; } = default!;
        [Inject] public IToastService toastService { get; set; } = default!;
        [Inject] public LanguageHelper _languageHelper { get; set; } = default!;
        public CompanyCurrencyView CurrencyFormat { get; set; } = new CompanyCurrencyView();
        [Parameter] public string Module { get; set; } = "POS";
        public SfGrid<CurrencyView> CurrencyGrid { get; set; } = new SfGrid<CurrencyView>();
        private bool ShowCurrencyDialogBox { get; set; }
        public List<CurrencyView> PosCurrencies { get; set; } = new List<CurrencyView>();
        public CurrencyView SelectedCurrency { get; set; } = new CurrencyView();

        public CurrencyView TempSelectedCurrency { get; set; } = new CurrencyView();

        /// <summary>
        /// Shown by the discard confirmation; ClearDenomination resets it to this same text each
        /// time it opens the dialog.
        /// </summary>
        public string ConfirmationMessage { get; set; } = "Are You Sure? You Want To Discard The Changes.";
        public bool ChangeOccured { get; set; } = false;
        public bool ShowDiscardDialogBox { get; set; } = false;
        /// <summary>
        /// Scopes every Translate lookup and the dictionary preparation in OnInitializedAsync to
        /// this screen's entries.
        /// </summary>
        public int ScreenCode { get; set; } = 307;

        /// <summary>
        /// Becomes true only after all loading in OnInitializedAsync has finished.
        /// </summary>
        public bool IsRender { get; set; } = false;
        public string Translate(string key)
        {
            return dictionaryService.GetDictionaryValue(key, ScreenCode);
        }
        protected override async Task OnInitializedAsync()
        {
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);

            await currencyDenominationService.AddCurrency();
            CurrencyFormat = await currencyDenominationService.GetCompanyCurrrency();
            var localData = await currencyDenominationService.GetPosCurrencies();
            PosCurrencies = localData.ToList();

            foreach (var currency in PosCurrencies)
            {
                // The null-conditional keeps a null list null rather than replacing it with an
                // empty one. For example, values 10, 1, 5 become 1, 5, 10.
                currency.PosCurrencyDenominations = currency.PosCurrencyDenominations?.OrderBy(v => v.DenominationValue).ToList();
            }
            IsRender = true;

        }

        /// <summary>
        /// Rebuilt on each EditCurrency call, with at most two entries: the main label, then the
        /// sub-unit label, each added only when non-empty.
        /// </summary>
        List<CurrencyLabel> CurrencyLabelData = new List<CurrencyLabel>();
        public class CurrencyLabel
        {
            public string label { get; set; } = string.Empty;
        }

        public void EditCurrency(CurrencyView recordClickEventArgs)
        {
            SelectedCurrency = new CurrencyView();
            TempSelectedCurrency = new CurrencyView();

            CurrencyLabelData = new List<CurrencyLabel>();

            // Denominations are cloned one by one, so dialog edits never reach the grid's row
            // until a save copies results back.
            SelectedCurrency = recordClickEventArgs.Clone();
            SelectedCurrency.PosCurrencyDenominations = recordClickEventArgs.PosCurrencyDenominations?.Select(v => v.Clone()).ToList();

            TempSelectedCurrency = SelectedCurrency.Clone();
            // A second independent copy, so editing SelectedCurrency cannot alter the snapshot
            // that ConfirmClearDenomination restores. A null list becomes empty here.
            TempSelectedCurrency.PosCurrencyDenominations = SelectedCurrency.PosCurrencyDenominations == null ? new List<PosCurrencyDenominationView>() : SelectedCurrency.PosCurrencyDenominations.Select(v => v.Clone()).ToList();


            if (!String.IsNullOrEmpty(SelectedCurrency.Label))
            {
                CurrencyLabelData.Add(new CurrencyLabel { label = SelectedCurrency.Label });
            }

            if (!String.IsNullOrEmpty(SelectedCurrency.LabelSubUnit))
            {
                CurrencyLabelData.Add(new CurrencyLabel { label = SelectedCurrency.LabelSubUnit });
            }

            ShowCurrencyDialogBox = true;
        }

        public void Changehappend()
        {
            ChangeOccured = true;
        }

        public void AddNewDenomination()
        {
            Changehappend();
            if (SelectedCurrency.PosCurrencyDenominations == null)
            {
                SelectedCurrency.PosCurrencyDenominations = new List<PosCurrencyDenominationView>();
            }
            // The new line starts at value 0, so SaveDenomination's filter drops it unless the
            // user enters a positive value.
            SelectedCurrency.PosCurrencyDenominations.Add(new PosCurrencyDenominationView
            {
                Id = 0,
                PosCurrenciesId = SelectedCurrency.Id,
                DenominationValue = 0,
                DenominationUnit = SelectedCurrency.Label
            });
        }
        public void RemoveDenomination(PosCurrencyDenominationView line)
        {
            Changehappend();
            SelectedCurrency.PosCurrencyDenominations?.Remove(line);
        }

        public async void SaveDenomination()
        {
            // Drops lines whose value is zero or negative before sending. For example, values 0,
            // 5, 10 are sent as 5, 10.
            SelectedCurrency.PosCurrencyDenominations = SelectedCurrency.PosCurrencyDenominations?
                .Where(v => v.DenominationValue > 0).ToList();
            var ret = await currencyDenominationService.AddorUpdateDenominations(SelectedCurrency, SelectedCurrency.Id);
            // On a null result the grid row is left as it was and the dialog stays open with an
            // error toast.
            if (ret == null)
            {
                StateHasChanged();
                toastService.ShowError(dictionaryService.GetDictionaryValue("Changes Could Not Be Saved"));
                return;
            }
            else
            {
                // Finds the grid row by Id and replaces only its denominations with the list the
                // service returned. That list is not re-sorted here, unlike on load.
                var tCurrency = PosCurrencies.FirstOrDefault(v => v.Id == SelectedCurrency.Id);
                tCurrency.PosCurrencyDenominations = ret.PosCurrencyDenominations?.ToList();
            }

            await this.CurrencyGrid.Refresh();
            // Clearing the flag and closing the dialog happen only on the success path.
            ChangeOccured = false;
            ShowCurrencyDialogBox = false;
            StateHasChanged();
            toastService.ShowSuccess(dictionaryService.GetDictionaryValue("Changes Have Been Saved Successfully"));
        }

        public void ClearDenomination()
        {
            ConfirmationMessage = "Are You Sure? You Want To Discard The Changes.";
            ShowDiscardDialogBox = true;

        }
        public void ConfirmClearDenomination()
        {
            // Restores the working copy from the snapshot with fresh clones, so the snapshot stays
            // usable for a later discard.
            SelectedCurrency = TempSelectedCurrency.Clone();
            SelectedCurrency.PosCurrencyDenominations = TempSelectedCurrency.PosCurrencyDenominations == null ? new List<PosCurrencyDenominationView>() : TempSelectedCurrency.PosCurrencyDenominations.Select(v => v.Clone()).ToList();
            StateHasChanged();
            ChangeOccured = false;
        }
        /// <summary>
        /// Expects a non-null list and formats each value with the standard "N" format in the
        /// current culture. With DecimalPlaces 2 and values 5 and 10 under an English culture, the
        /// result is "[5.00, 10.00]".
        /// </summary>
        public string FormatCurrencyDenominations(List<PosCurrencyDenominationView> currencyDenominations, int DecimalPlaces)
        {
            var format = $"N{DecimalPlaces}";
            var formattedValues = new List<string>();
            foreach (var denomination in currencyDenominations)
            {
                var denominationValue = denomination.DenominationValue.ToString(format);
                formattedValues.Add(denominationValue);
            }
            var formattedList = string.Join(", ", formattedValues);
            formattedList = "[" + formattedList + "]";
            return formattedList;
        }

        /// <summary>
        /// Edits were made on clones, so closing the dialog leaves PosCurrencies as it was. The
        /// grid is refreshed before the dialog closes.
        /// </summary>
        public async void Cancel()
        {
            await this.CurrencyGrid.Refresh();
            ShowCurrencyDialogBox = false;
            StateHasChanged();
        }
    }
}
