/*
 * A Blazor page for viewing and editing loyalty-program point settings. On start it loads the
 * screen's text dictionary, the company currency and the current settings, then clones the
 * settings into a snapshot. Edits set ChangeOccured. Discard restores the snapshot, while save
 * sends the settings to the service and takes a new snapshot. Two helpers build the labels that
 * convert points into currency.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.ViewModels.POS;



namespace GaldaTra.Common.Pages.PointofSales;
[Layout(typeof(Layouts.MainLayout)),
    Route("/BO/PassBook"),
    Authorize
]
public partial class PosPassBookSetup: ComponentBase
{
    #region Injections
    [Inject]
    public GaldaTra.Common.Services.DictionaryService dictionaryService { get; set; }
    [Inject]
    public GaldaTra.Common.Services.AuthproviderServices.SharedAuthService sharedAuthService { get; set; }
    [Inject]
    public GaldaTra.Common.Helper.LanguageHelper _languageHelper { get; set; }
    [Inject]
    public GaldaTra.Common.Services.POSServices.PosLoyaltyPgrmService posLoyaltyPgrmService { get; set; }
    [Inject]
    public Blazored.Toast.Services.IToastService toastService { get; set; }
    [Inject]
    public GaldaTra.Common.Services.POSServices.CurrencyDenominationService currencyDenominationService { get; set; }
    #endregion

    #region Variables
    public bool ShowNoDenominations { get; set; }
    public bool ShowDiscardDialogBox { get; set; }
    public bool ChangeOccured { get; set; }
    public bool IsRender { get; set; }
    public bool IsRenderSettings { get; set; }
    public GaldaTra.Common.ViewModels.POS.CompanyCurrencyView CompanyCurrency { get; set; }
    #endregion
    #region DataStructures
    public string Message { get; set; } = string.Empty;
    public Dictionary<string, string> langDictionary { get; set; } = new Dictionary<string, string>();
    public LoyaltyPgrmSettingsView LoyaltyPgrmSettings { get; set; } = new LoyaltyPgrmSettingsView();
    /// <summary>
    /// Snapshot of the settings as last loaded or saved. Only CopySettings replaces it, and
    /// ConfirmDiscard restores from it.
    /// </summary>
    public LoyaltyPgrmSettingsView TempLoyaltyPgrmSettings { get; set; } = new LoyaltyPgrmSettingsView();
    public CurrencyView MainCurrencyDenominations { get; set; } = new CurrencyView();
    public IsocurrencyView ISOCurrency { get; set; } = new IsocurrencyView();
    #endregion
    #region ComponentFunctions
    protected override async Task OnInitializedAsync()
    {
        try
        {
            langDictionary = await dictionaryService.GetScreenDictionaryAsync(1333);
            // Both point-label methods read CompanyCurrency for their number format, so it must be
            // loaded before they run.
            CompanyCurrency = await posLoyaltyPgrmService.GetCompanyCurrrency();
            LoyaltyPgrmSettings = await posLoyaltyPgrmService.GetLoyaltyPgrmSettings();
            IsRenderSettings = true;
            CopySettings();
        }
        catch (Exception ex)
        {
            toastService.ShowError(ex.Message);
            return;
        }
        // This is set only when loading succeeds, so the page never renders or saves partly loaded
        // values.
        IsRender = true;
    }
    /// <summary>
    /// Cloning keeps the snapshot separate from the edited object, so later edits do not change the
    /// values that discard returns to.
    /// </summary>
    public void CopySettings()
    {
        TempLoyaltyPgrmSettings = LoyaltyPgrmSettings.Clone();
    }
    public void Discard()
    {
        Message = langDictionary.GetValueOrDefault("Are You Sure? You Want To Discard The Changes.");
        ShowDiscardDialogBox = true;
    }
    /// <summary>
    /// Restores a clone rather than the snapshot itself, so a second round of edits and discard
    /// still returns to the saved values.
    /// </summary>
    public void ConfirmDiscard()
    {
        ChangeOccured = false;
        LoyaltyPgrmSettings = TempLoyaltyPgrmSettings.Clone();
        StateHasChanged();
    }
    public async Task ConfirmSave()
    {
        // Cleared before saving. The catch sets it back to true on any failure, so unsaved edits
        // stay flagged.
        ChangeOccured = false;
        try
        {
            // A CompanyId of zero is taken as unset and is filled from the active company before
            // sending.
            if (LoyaltyPgrmSettings.CompanyId == 0)
            {
                LoyaltyPgrmSettings.CompanyId = sharedAuthService.ActiveCompany.Id;
            }
            // The returned object replaces the edited one, and the snapshot is taken again
            // afterwards, so a later discard returns to what was saved.
            LoyaltyPgrmSettings = await posLoyaltyPgrmService.UpdateLoyaltyPgrmSettings(LoyaltyPgrmSettings);
            toastService.ShowSuccess(langDictionary.GetValueOrDefault("Changes has been Saved Successfully"));
            CopySettings();
            StateHasChanged();
        }
        catch
        {
            ChangeOccured = true;
        }
    }
    public void ChangeHasOccured()
    {
        ChangeOccured = true;
        CalcualtePoints();
        CalcualteRedeemablePoints();
        StateHasChanged();
    }
    public string CalcualtePoints()
    {
        // The currency value of the base points, rounded to three decimals and then formatted. For
        // example, BaseDenominationValue 10 and CurrencyEquivBase 100 give 0.1.
        double calculatepoints = Math.Round(LoyaltyPgrmSettings.BaseDenominationValue / LoyaltyPgrmSettings.CurrencyEquivBase, 3);
        string formattedValue = calculatepoints.ToString(CompanyCurrency.DecimalPlacesString);
        return $"{LoyaltyPgrmSettings.BasePoint} {langDictionary.GetValueOrDefault("Point")} = {formattedValue} {LoyaltyPgrmSettings.Currencylabel}";
    }
    public string CalcualteRedeemablePoints()
    {
        // Rounding happens before multiplying by the minimum redeem limit. For example, 1 / 3
        // rounds to 0.333, and 0.333 × 300 gives 99.9 rather than 100.
        double calculatepoints = Math.Round(LoyaltyPgrmSettings.BaseDenominationValue / LoyaltyPgrmSettings.CurrencyEquivBase, 3) * LoyaltyPgrmSettings.MinRedeemLimit;
        string formattedValue = calculatepoints.ToString(CompanyCurrency.DecimalPlacesString);
        return $"{LoyaltyPgrmSettings.MinRedeemLimit} {langDictionary.GetValueOrDefault("Point")} = {formattedValue} {LoyaltyPgrmSettings.Currencylabel}";
    }
    #endregion
}
