/*
 * Backs a Blazor dialog that edits an invoice's comment and reference and saves them through the
 * shift invoice service. Visibility is two-way bound: its setter raises VisibilityChanged only on
 * a real change, so every path that closes the dialog notifies the parent. ConfirmSave runs from a
 * direct call or an Enter key press, shows a localized toast, and closes the dialog on both the
 * success and warning outcomes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Blazored.Toast.Services;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;

namespace GaldaTra.Common.Components.BillingComponents;

public partial class InvoiceComments
{
    [Inject]
    public IToastService toastService { get; set; }

    [Inject]
    public DictionaryService DictionaryService { get; set; }

    [Inject]
    public PosShiftInvoiceService posShiftInvoiceService { get; set; }

    private bool _Visibility;

    [Parameter]
    public bool Visibility
    {
        get => _Visibility;
        set
        {
            // The equality guard keeps a parent re-render that passes the same value from raising
            // VisibilityChanged again; the callback is not awaited.
            if (_Visibility == value)
            {
                return;
            }
            _Visibility = value;
            VisibilityChanged.InvokeAsync(value);
        }
    }

    [Parameter] public EventCallback<bool> VisibilityChanged { get; set; }

    private InvoiceHeaderViewModel _InvoiceHeader = new();

    [Parameter]
    public InvoiceHeaderViewModel InvoiceHeader
    {
        get => _InvoiceHeader;
        set
        {
            if (_InvoiceHeader == value)
            {
                return;
            }
            _InvoiceHeader = value;
        }
    }

    [Parameter]
    public EventCallback<InvoiceHeaderViewModel> InvoiceHeaderChanged { get; set; }

    public int SelectedOption { get; set; } = 1;
    public bool ShowKeyboardOnDevice { get; set; } = false;
    /// <summary>
    /// Records which input the on-screen keyboard targets and shows it; SelectedOption starts at 1.
    /// </summary>
    public void Showkeyboard(int Option)
    {
        SelectedOption = Option;
        ShowKeyboardOnDevice = true;
    }

    public void CancelClick()
    {
        Visibility = false;
        // A fresh header discards the edits, but InvoiceHeaderChanged is not raised, so the parent
        // is not told.
        InvoiceHeader = new InvoiceHeaderViewModel();
    }
    public async Task keyboardEnterClicked(KeyboardEventArgs e)
    {
        string key = e.Code;
        // e.Code names the physical key, so the main Enter key and the keypad Enter key both save.
        if (key is "Enter" or "NumpadEnter")
        {
            await ConfirmSave();
        }
    }
    public async Task ConfirmSave()
    {
        try
        {
            // When both fields are null or empty nothing is saved and the dialog stays open.
            if (string.IsNullOrEmpty(InvoiceHeader.Comment) && string.IsNullOrEmpty(InvoiceHeader.Reference))
            {
                return;
            }
            var result = await posShiftInvoiceService.AddorUpdateInvoiceReference(InvoiceHeader);
            // Any non-null result counts as success.
            if (result is not null)
            {
                InvoiceHeaderChanged.InvokeAsync(InvoiceHeader);
                toastService.ShowSuccess(DictionaryService.ChosenDictionary.GetValueOrDefault("Reference Has Been Added Successfully"));
                Visibility = false;
                return;

            }

            toastService.ShowWarning(DictionaryService.ChosenDictionary.GetValueOrDefault("Unable To Add Reference! Please Try Again"));
            Visibility = false;
        }
        catch (Exception ex)
        {
            // An exception leaves the dialog open and shows the raw, untranslated message.
            toastService.ShowError(ex.Message);
        }
    }
}
