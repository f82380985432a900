/*
 * Backs a point-of-sale invoice report page that only signed-in users can open. Initialization
 * loads the screen's translation dictionary, the payment types and the company currency format,
 * then sets IsRender. GetA4Invoice checks a barcode, fetches that invoice into InvoiceBase64 while
 * a progress box shows status text, and then opens the dialog. AddOrUpdateSessionID gives each
 * session ID a stable 1-based number.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using SoldaRa.Shared.Enums;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels.POS;
using static GaldaTra.Common.UIComponents.MdButton;

namespace GaldaTra.Common.Pages.PointofSales.Reports
{
    [Authorize]
    public partial class AllInvoices : ComponentBase
    {
        [Inject] public PosProfileService posProfileService { get; set; }

        [Inject] public PosShiftService PosShiftService { get; set; }

        [Inject] public DictionaryService dictionaryService { get; set; }

        public List<PaymentType> paymentTypes { get; set; } = new List<PaymentType>();

        /// <summary>
        /// Insertion order here fixes the number that AddOrUpdateSessionID returns for each
        /// session.
        /// </summary>
        public List<int> SessionID { get;set; } = new List<int>();
        public ShiftUserView shiftUser { get; set; } = new ShiftUserView();
        public CompanyCurrencyView CurrencyFormat { get; set; } = new CompanyCurrencyView();

        public string InvoiceBase64 { get; set; } = string.Empty;
        SfDialog Dialog;

        [Inject] public LanguageHelper _languageHelper { get; set; }

        public string Translate(string key)
        {
            // This depends on PrepareScreenDictionaryAsync having loaded the dictionary for
            // ScreenCode during initialization.
            return dictionaryService.GetDictionaryValue(key, this.ScreenCode);
        }

        protected override async Task OnInitializedAsync()
        {
            await dictionaryService.PrepareScreenDictionaryAsync(this.ScreenCode);
            paymentTypes = (await posProfileService.GetPaymentType()).ToList();
            CurrencyFormat = await PosShiftService.GetCurrencyFormat();
            // IsRender becomes true only after all three loads succeed. If any of them throws, it
            // stays false.
            IsRender = true;
        }


        [Inject] public PosInvoiceLookupService posInvoiceLookupService { get; set; }


        public int ScreenCode { get; set; } = 249;
        public SfGrid<ShiftBillView> grid { get; set; }

        public SfGrid<PosUserSessionView> SessionGrid { get; set; }

        /// <summary>
        /// For an empty list, id 42 is added and returns 1, then id 7 returns 2, and 42 again
        /// returns 1. The same id is never added twice.
        /// </summary>
        public int AddOrUpdateSessionID(int id)
        {
            var index = SessionID.IndexOf(id);
            if (index == -1)
            {
                SessionID.Add(id);
                index = SessionID.Count-1;
            }
            return index + 1;
        }

        public string BillsUrl
        {
            get { return "api/Shifts/AllLocationBills"; }
        }

        public async Task GetA4Invoice(string Barcode)
        {
            try
            {

                ShowProgressBox = true;
                DialogContent = dictionaryService.GetDictionaryValue("Loading Invoice.. Just a moment");
                // If CheckBarcode throws, GetInvoice is skipped and control goes to the catch
                // block. ConfigureAwait(true) resumes each step on the component's context.
                await posInvoiceLookupService.CheckBarcode(Barcode).ConfigureAwait(true);
                DialogContent = dictionaryService.GetDictionaryValue("Loading Invoice.. Please wait!");
               string? result = await posInvoiceLookupService.GetInvoice(Barcode).ConfigureAwait(true);
                InvoiceBase64 = result;
                ShowProgressBox = false;
                await Dialog.ShowAsync();
            }
            catch (Exception)
            {
                // The error is swallowed, so no dialog opens and InvoiceBase64 keeps its previous
                // value.
                ShowProgressBox = false; 
            }

        }
        public bool IsRender { get; set; } = false;
        public bool ShowProgressBox { get; set; } = false;
        public string DialogContent { get; set; } = string.Empty;
    }
}
