/*
 * Loads the saved invoice design for a back-office screen, keeps a cloned snapshot of it, and lets
 * the user save or revert edits after confirming. Start-up loads the screen's translations, the
 * company currency and the current design, then allows rendering and takes the snapshot. Save and
 * Discard only raise confirmation flags. ConfirmSave stores the live design and refreshes the
 * snapshot, while ConfirmDiscard rebuilds the live design from the snapshot.
 */
using Blazored.SessionStorage;
using Blazored.Toast;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using QRCoder;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.TreeGrid;
using System.Net.Http.Headers;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.Shared;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;
using SoldaRa.PointOfSale.ViewModels;
namespace GaldaTra.Common.Pages.PointofSales
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/InvoiceDesigner")]

    public partial class PosInvoiceDesigner : ComponentBase
    {
        [CascadingParameter]
        public Error Error { get; set; } = new Error();
        [Inject]
        public DictionaryService DictionaryService { get; set; }
        [Inject] public CurrencyDenominationService currencyDenominationService { get; set; }

        [Inject] public LanguageHelper _languageHelper { get; set; }

        [Inject]
        public IToastService ToastService { get; set; }
        /// <summary>
        /// Translate and OnInitializedAsync both pass this code to the dictionary service, so the
        /// translations loaded and looked up are those of this screen.
        /// </summary>
        public int ScreenCode { get; set; } = 3383;
        /// <summary>
        /// Set true only after the dictionary, currency and design have all been awaited.
        /// </summary>
        public bool IsRender { get; set; } = false;

        public bool ShowSaveConfirmation { get; set; } = false;
        public bool ShowDiscardConfirmation { get; set; } = false;

        public bool ChangeOccured { get; set; } = false;

        [Inject]
        public PosInvoicedesignerService posInvoicedesignerService { get; set; }

        public string Translate(string key)
        {
            return DictionaryService.GetDictionaryValue(key, ScreenCode);
        }

        public PosInvoiceDesignerView PosInvoiceDesign { get; set; } = default;
        /// <summary>
        /// Cloned rather than assigned, so edits made to the live design leave the snapshot
        /// untouched.
        /// </summary>
        public PosInvoiceDesignerView TempPosInvoiceDesign { get; set; } = default;

        public CompanyCurrencyView Currency { get; set; }


        protected override async Task OnInitializedAsync()
        {
            await DictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
            Currency = await currencyDenominationService.GetCompanyCurrrency();
            PosInvoiceDesign = await posInvoicedesignerService.GetDesign();

            IsRender = true;
            // The snapshot is taken only after the design has loaded, so it matches the stored
            // values.
            CopyDesignProfile();
        }
        public void CopyDesignProfile()

        {
            TempPosInvoiceDesign = PosInvoiceDesign.Clone();
        }
        public void ChangeHasOccured()
        {
            ChangeOccured = true;
            // Re-renders so anything bound to ChangeOccured updates at once.
            StateHasChanged();
        }
        public void Save()
        {
            // Only raises the flag, and nothing is stored until ConfirmSave runs.
            ShowSaveConfirmation = true;
        }
        public async Task ConfirmSave()
        {
            await posInvoicedesignerService.UpdateDesignProfile(PosInvoiceDesign);
            // The snapshot is refreshed only once the update has returned, so when it fails a
            // later Discard still reverts to the values last stored.
            CopyDesignProfile();

            ChangeOccured = false;

            ToastService.ShowSuccess(Translate("Changes Have Been Saved Successfully"));
        }

        public void Discard()
        {
            ShowDiscardConfirmation = true;
        }
        public void ConfirmDiscard()
        {
            ChangeOccured = false;
            // Cloned again so the snapshot stays separate, and a second Discard still returns to
            // the last stored values.
            PosInvoiceDesign = TempPosInvoiceDesign.Clone();
        }
    }
}
