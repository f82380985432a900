/*
 * Runs a modal that lets the user pick or create a barcode for one product unit by expiry date.
 * Open stores the product, preselects its last unit and sets the earliest allowed date.
 * AddNewBarcode reuses that unit's barcode whose expiry falls on the chosen day, or posts a new
 * one to the server. Every path reports the barcode text through BarcodeSelected and then closes,
 * which resets the product, unit and date.
 */
using Microsoft.AspNetCore.Components;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.ViewModels.Products;

namespace GaldaTra.Common.Components.ProductComponents
{
    public partial class ExpiryProductBarcodeSelect
    {

        [Inject]
        HttpClientHelper httpClientHelper { get; set; }
        DateTime ExpiryDate { get; set; }
        int ProductUnitId { get; set; }
        bool ShowModal { get; set; }
        ProductForSearch Product { get; set; }
        [Parameter]
        public EventCallback<string> BarcodeSelected { get; set; }
        DateTime MinDate { get; set; }

        [Parameter]
        public Dictionary<string, string> PODictionary { get; set; }

        public string TranslateTxt(string Txt)
        {
            // Gives null when the key is absent.
            return PODictionary.GetValueOrDefault(Txt);
        }
        public void Open(ProductForSearch Product , bool allowPrevDate = false)
        {
            // Without this flag MinDate is today, so the picker and the listed barcodes
            // are limited to today and later.
            if (allowPrevDate)
            {
                MinDate = new DateTime(1900, 1, 1);
            }
            else
            {
                MinDate = DateTime.Today;
            }
            ShowModal = true;
            this.Product = Product;
            // The product needs at least one unit, since Last throws on an empty list.
            ProductUnitId = Product.ProductUnits.Last().Id;
        }
        public void Close()
        {
            ShowModal = false;
            OnClose();
        }
        public void OnClose()
        {
            Product = new ProductForSearch();
            ProductUnitId = 0;
            ExpiryDate = DateTime.Now;
        }
        private async Task AddNewBarcode()
        {
            // Only the calendar day is compared, so a stored expiry at 17:00 matches a picked date
            // on that day. First throws if no unit has ProductUnitId, and null ProductBarcodes
            // leads to creating a new barcode.
            ProductSearchBarcodeDto barcode = Product.ProductUnits.First(x => x.Id == ProductUnitId).ProductBarcodes?.FirstOrDefault(x => x.ExpiryDate?.Date == ExpiryDate.Date);
            if (barcode != null)
            {
                await BarcodeSelected.InvokeAsync(barcode.Barcode);
                Close();
                return;
            }
            BarcodeDto dto = new BarcodeDto()
            {
                ExpiryDate = ExpiryDate,
                ProductUnitId = ProductUnitId,
                ShortDescription = Product.ProductName,
                ForeignDescription = Product.ProductName2,
            };
            var r = await httpClientHelper.Add<BarcodeDto, BarcodeDto>("api/Product/NewBarcode", dto, true);
            // The barcode text comes from the server's reply, not from the dto that was sent.
            await BarcodeSelected.InvokeAsync(r.Barcode);
            Close();
        }
        public async Task BarcodeClicked(ProductSearchBarcodeDto barcode)
        {
            await BarcodeSelected.InvokeAsync(barcode.Barcode);
            Close();
        }
    }
}
