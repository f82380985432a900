/*
 * Holds the data shapes for barcode printing, sticker setup and location printers, and builds
 * label print code in the ZPL printer language. BarcodeStickerSettings serves two roles: it
 * carries one sticker layout, and it reads and saves layouts through HTTP calls. GetFullZpl
 * fetches the ordered field list for a layout from the API and walks it. It sends text fields to
 * GetTextZpl and the barcode to GetBarcodeZpl, and it keeps a running vertical position so each
 * field is placed below the one before. LocationPrinterViewModel uses the same pattern for
 * printers, and in both classes the API methods need an instance built with the constructor that
 * takes the HTTP helper.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace GaldaTra.Common.ViewModels.BarcodePrinting
{
    /// <summary>
    /// A single print request: the barcode value, the weight and scale flag (both default to 1),
    /// the label count, the barcode type and the target printer.
    /// </summary>
    public class BarcodePrintVM
    {
        public string barcode { get; set; } = string.Empty;
        public double weight { get; set; } = 1;
        public byte ScalePrint { get; set; } = 1;
        public double NumOflabels { get; set; }
        public byte BarcodeType { get; set; }
        public LocationPrinterViewModel Printer { get; set; }
    }
    /// <summary>
    /// Result of a print attempt, reported as a flag plus a message, which defaults to empty.
    /// </summary>
    public class BarcodePrintStatus
    {
        public bool status { get; set; }
        public string StatusMessage { get; set; } = string.Empty;
    }
    /// <summary>
    /// Combines generated ZPL with a message and the request that produced it; details starts as a
    /// new empty request, so it is not null by default.
    /// </summary>
    public class PrintDetailsDto
    {
        public string Message { get; set; } = string.Empty;
        public string zpl { get; set; } = string.Empty;
        public BarcodePrintVM details { get; set; } = new();

    }
    /// <summary>
    /// One barcode generation rule, with type and encoding given both as ids (defaulting to 1) and
    /// as the nested lookup objects; NextSequence starts at 1.
    /// </summary>
    public class BarcodeSetupViewModel
    {
        public int Id {  get; set; }
        public string RuleName { get; set; } = string.Empty;
        public byte BarcodeTypeId { get; set; } = 1;
        public string BarcodeTypeName {  get; set; } = string.Empty;
        public string Encoding {  get; set; } = string.Empty;
        public byte BarcodeEncodingId { get; set; } = 1;
        public int NextSequence {  get; set; } = 1;
        public string BarcodePattern { get; set; } = string.Empty;
        public BarcodeTypeDto BarcodeTypeDto { get; set; }
        public BarcodeEncodingDto BarcodeEncodingDto { get; set; }
    }
    public class BarcodeTypeDto
    {
        public byte Id { get; set; }
        public string TypeName { get; set; } = string.Empty;
        public string BarcodePrintType { get; set; } = string.Empty;
    }
    public class BarcodeEncodingDto
    {
        public byte Id { get; set; }
        public string EncodingMethod { get; set; } = string.Empty;
    }
    /// <summary>
    /// A sticker layout, with margins, sizes and flags used directly as ZPL parameters, together
    /// with the API calls that read and write such layouts.
    /// </summary>
    public class BarcodeStickerSettings
    {
        /// <summary>
        /// Set only by the second constructor; the parameterless constructor leaves it null, so
        /// instances made that way can only serve as plain data.
        /// </summary>
        private readonly Helper.HttpClientHelper _httpClientHelper;
        public BarcodeStickerSettings(){ }
        public BarcodeStickerSettings(Helper.HttpClientHelper httpClientHelper){
            _httpClientHelper = httpClientHelper;
        }
        public short Id { get; set; }
        public byte? CompanyId { get; set; }
        public short? LocationId { get; set; }
        public bool? IncludeTax { get; set; }
        public byte? PrinterDensity { get; set; }
        /// <summary>
        /// Sizes and margins are nullable decimals; a null prints as an empty ZPL parameter, and in
        /// GetFullZpl's row arithmetic any null operand makes the running position null.
        /// </summary>
        public decimal? HeightOfSticker { get; set; }
        public decimal? WidthOfSticker { get; set; }
        public decimal? TopMargin { get; set; }
        public decimal? LeftMargin { get; set; }
        public decimal? RowsDistance { get; set; }
        /// <summary>
        /// The letter placed after ^B in the barcode command; GetBarcodeZpl treats "C" and "E"
        /// differently from every other value.
        /// </summary>
        public string? BarcodeType { get; set; }
        public string? BarcodeOrientation { get; set; }
        public decimal? BarcodeHeight { get; set; }
        public decimal? BarcodeWidth { get; set; }
        /// <summary>
        /// Passed unchanged as the human-readable-text flag of the barcode command, and
        /// ShowBarcodeTextAbove as the flag after it.
        /// </summary>
        public string? ShowBarcodeText { get; set; }
        public string? ShowBarcodeTextAbove { get; set; }
        public decimal? BusinessNameWidth { get; set; }
        public decimal? ProductNameWidth { get; set; }
        public decimal? SkuWidth { get; set; }
        public decimal? SupplierCodeWidth { get; set; }
        public decimal? ProductPriceWidth { get; set; }
        public decimal? DateWidth { get; set; }
        public decimal? BusinessNameHeight { get; set; }
        public decimal? ProductNameHeight { get; set; }
        public decimal? SkuHeight { get; set; }
        public decimal? SupplierCodeHeight { get; set; }
        public decimal? ProductPriceHeight { get; set; }
        public decimal? DateHeight { get; set; }
        public List<BarcodeStickerFieldsOrderView> BarcodeStickerFieldOrders { get; set; }

        /// <summary>
        /// Writes the barcode as ^FO position, ^BY module width, then ^B followed by the type,
        /// orientation, height, text flag and above flag, with the data between ^FD and ^FS. A null
        /// BarcodeType matches neither special case and takes the two-comma branch.
        /// </summary>
        public string GetBarcodeZpl(ZplBarcodeWrite barcodeWrite, string barcode)
        {
            string Specificorientation;
            string NietAbove = "";
            if(barcodeWrite.BarcodeType == "C")
            {
                // For Code 128 only, fills the last two ^BC parameters: the check-digit flag N and
                // mode A (automatic).
                NietAbove = ",N,A";
            }
            if(barcodeWrite.BarcodeType == "C" || barcodeWrite.BarcodeType == "E")
            {
                // for ean or code 128 
                Specificorientation = barcodeWrite.orientation + ",";
            }
            else
            {
                // Every other type gets an empty second parameter between orientation and height,
                // so height lands in the third slot.
                Specificorientation = barcodeWrite.orientation + ",,";
            }
            // Example: type "C", orientation "N", margins 10,20, width 2, height 50, flags "Y" and
            // "N", barcode "123" produces ^FO10,20^BY2^BCN,50,Y,N,N,A^FD123^FS.
            string zpl = $"^FO{barcodeWrite.LeftMargin},{barcodeWrite.TopMargin}" +
                $"^BY{barcodeWrite.BarcodeWidth}" +
                $"^B{barcodeWrite.BarcodeType}" +
                Specificorientation +
                $"{barcodeWrite.BarcodeHeight}," +
                $"{barcodeWrite.ShowHumanReadableText}," +
                $"{barcodeWrite.ShowTextAbove}" +
                $"{NietAbove}" +
                $"^FD{barcode}" +
                $"^FS";
            return zpl;
        }
        /// <summary>
        /// Builds one ZPL text field using a scalable font stored on the printer. ^FH turns on hex
        /// escapes inside the data, so each underscore in the text is written as its hex escape. Null
        /// margins or font sizes are written as empty parameters.
        /// </summary>
        public string GetTextZpl(ZplTextWrite textWrite, string text)
        {
            // ^A@N selects a scalable font file stored on the printer, in normal orientation, at
            // the given height and width. For example, "A_B" is sent as A_5FB, and null text gives
            // ^FD^FS.
            string zpl = $"^FO{textWrite.LeftMargin},{textWrite.TopMargin}" +
                $"^A@N,{textWrite.FontHeight},{textWrite.FontWidth},F:TT0003M_.FNT" +
                $"^PA1,1,1,1" +
                $"^FH" +
                $"^FD{text?.Replace("_", "_5F")}" +
                $"^FS";
            return zpl;
        }
        /// <summary>
        /// Assembles a full label between ^XA and ^XZ, stacking the fields from top to bottom in
        /// the order returned by the API. A null stickerSetting returns an empty string without a
        /// request.
        /// </summary>
        public async  Task<string> GetFullZpl(BarcodeFields printDetails, BarcodeStickerSettings stickerSetting)
        {
            if (stickerSetting == null)
                return string.Empty;
            // Must follow the null check, because the route uses stickerSetting.Id. The field
            // order is always fetched from the API here; the BarcodeStickerFieldOrders property is
            // not read.
            var fields = await  _httpClientHelper.Get<IEnumerable<BarcodeStickerFieldsOrderView>>($"api/BarcodeSetup/GetStickerFieldsOrder/{stickerSetting.Id}", true);

            string zpl = string.Empty;
            if (stickerSetting != null)
            {
                zpl = "^XA" +
                    "^CI28"; // use unicode
                // The running Y position starts at the top margin. Each text field is placed at it
                // and then advances it by its own height plus RowsDistance; for example, top 10,
                // height 30 and gap 5 put the next field at 45.
                decimal? newRow = stickerSetting.TopMargin;
                foreach (var item in fields)
                {
                    // Field ids that match no case add nothing and do not move the position. All
                    // fields share the same left margin.
                    switch (item.BarcodeStickerFieldId)
                    {
                        case (byte)BarcodeStickerFieldEnum.BusinessName:
                            ZplTextWrite businessName = new ZplTextWrite()
                            {
                                TopMargin = newRow,
                                LeftMargin = stickerSetting.LeftMargin,
                                FontHeight = stickerSetting.BusinessNameHeight,
                                FontWidth = stickerSetting.BusinessNameWidth
                            };
                            zpl += GetTextZpl(businessName, printDetails.BusinessName);
                            newRow += stickerSetting.BusinessNameHeight + stickerSetting.RowsDistance;
                            break;
                        case (byte)BarcodeStickerFieldEnum.ProductName:
                            ZplTextWrite productName = new ZplTextWrite()
                            {
                                TopMargin = newRow,
                                LeftMargin = stickerSetting.LeftMargin,
                                FontHeight = stickerSetting.ProductNameHeight,
                                FontWidth = stickerSetting.ProductNameWidth
                            };
                            zpl += GetTextZpl(productName, printDetails.ProductName);
                            newRow += stickerSetting.ProductNameHeight + stickerSetting.RowsDistance;
                            break;
                        case (byte)BarcodeStickerFieldEnum.Sku:
                            ZplTextWrite Sku = new ZplTextWrite()
                            {
                                TopMargin = newRow,
                                LeftMargin = stickerSetting.LeftMargin,
                                FontHeight = stickerSetting.SkuHeight,
                                FontWidth = stickerSetting.SkuWidth
                            };
                            zpl += GetTextZpl(Sku, printDetails.SKU);
                            newRow += stickerSetting.SkuHeight + stickerSetting.RowsDistance;
                            break;
                        case (byte)BarcodeStickerFieldEnum.Suppliercode:
                            ZplTextWrite supplier = new ZplTextWrite()
                            {
                                TopMargin = newRow,
                                LeftMargin = stickerSetting.LeftMargin,
                                FontHeight = stickerSetting.SupplierCodeHeight,
                                FontWidth = stickerSetting.SupplierCodeWidth
                            };
                            zpl += GetTextZpl(supplier, printDetails.SupplierCode);
                            newRow += stickerSetting.SupplierCodeHeight + stickerSetting.RowsDistance;
                            break;
                        case (byte)BarcodeStickerFieldEnum.ProductPrice:
                            ZplTextWrite productprice = new ZplTextWrite()
                            {
                                TopMargin = newRow,
                                LeftMargin = stickerSetting.LeftMargin,
                                FontHeight = stickerSetting.ProductPriceHeight,
                                FontWidth = stickerSetting.ProductPriceWidth
                            };
                            zpl += GetTextZpl(productprice, printDetails.ProductPrice);
                            newRow += stickerSetting.ProductPriceHeight + stickerSetting.RowsDistance;
                            break;
                        case (byte)BarcodeStickerFieldEnum.Date:
                            ZplTextWrite dateText = new ZplTextWrite()
                            {
                                TopMargin = newRow,
                                LeftMargin = stickerSetting.LeftMargin,
                                FontHeight = stickerSetting.DateHeight,
                                FontWidth = stickerSetting.DateWidth
                            };
                            zpl += GetTextZpl(dateText, printDetails.Date);
                            newRow += stickerSetting.DateHeight + stickerSetting.RowsDistance;
                            break;
                        case (byte)BarcodeStickerFieldEnum.Barcode:
                            ZplBarcodeWrite barcodeWrite = new ZplBarcodeWrite()
                            {
                                TopMargin = newRow,
                                LeftMargin = stickerSetting.LeftMargin,
                                BarcodeHeight = stickerSetting.BarcodeHeight,
                                BarcodeWidth = stickerSetting.BarcodeWidth,
                                BarcodeType = stickerSetting.BarcodeType,
                                orientation = stickerSetting.BarcodeOrientation,
                                ShowHumanReadableText = stickerSetting.ShowBarcodeText,
                                ShowTextAbove = stickerSetting.ShowBarcodeTextAbove
                            };
                            zpl += GetBarcodeZpl(barcodeWrite, printDetails.Barcode);
                            // The barcode advances by its height plus three row gaps; for example,
                            // height 50 and gap 5 add 65.
                            newRow += stickerSetting.BarcodeHeight + (stickerSetting.RowsDistance * 3);
                            break;

                    }

                }
                // ^XZ closes the label that ^XA opened, so the result is one complete label.
                zpl += "^XZ";
            }


            return zpl ;
        }

        /// <summary>
        /// Fetches the sticker layout for the company; the method depends on the injected helper.
        /// </summary>
        public async Task<BarcodeStickerSettings?> GetCompanyStickerSettings()
        {
            return await _httpClientHelper.Get<BarcodeStickerSettings>("api/BarcodeSetup/GetCompanyBarcodeSticker", true);
        }
        /// <summary>
        /// Fetches the sticker layout stored for one location id.
        /// </summary>
        public async Task<BarcodeStickerSettings?> GetBarcodeStickerSettings(short locationid)
        {
            return await _httpClientHelper.Get<BarcodeStickerSettings>($"api/BarcodeSetup/GetBarcodeStickerByLocation/{locationid}", true);
        }
        public async Task<BarcodeStickerSettings?> UpdateBarcodeStickerSetting(BarcodeStickerSettings settings)
        {
            // The layout's own Id picks the route, and the whole object is sent as the body.
            return await _httpClientHelper.Update<BarcodeStickerSettings, BarcodeStickerSettings>($"api/BarcodeSetup/UpdateSticker/{settings.Id}", settings, true);
        }


        /// <summary>
        /// Uses the same endpoint that GetFullZpl calls internally, returning the fields assigned
        /// to one layout.
        /// </summary>
        public async Task<IEnumerable<BarcodeStickerFieldsOrderView>?> GetStickerFieldsOrder(short Id)
        {
            return await _httpClientHelper.Get<IEnumerable<BarcodeStickerFieldsOrderView>>($"api/BarcodeSetup/GetStickerFieldsOrder/{Id}", true);
        }
        /// <summary>
        /// Lists the available sticker fields that a layout can include.
        /// </summary>
        public async Task<IEnumerable<BarcodeStickerFieldView>?> GetStickerFields()
        {
            return await _httpClientHelper.Get<IEnumerable<BarcodeStickerFieldView>>("api/BarcodeSetup/GetStickerFields", true);
        }
        public async Task<BarcodeStickerFieldsOrderView?> NewStickerFieldsOrder(BarcodeStickerFieldsOrderView fieldOrder)
        {
            // Adds one field to a layout's field order.
            return await _httpClientHelper.Add<BarcodeStickerFieldsOrderView, BarcodeStickerFieldsOrderView>("api/BarcodeSetup/NewBarcodeStickerFieldOrder", fieldOrder, true);
        }
        public async Task<BarcodeStickerFieldsOrderView?> RemoveStickerFieldsOrder(short fieldOrderId)
        {
            // The id is the field-order row's Id, not the field id.
            return await _httpClientHelper.Delete<BarcodeStickerFieldsOrderView>($"api/BarcodeSetup/RemoveBarcodeStickerFieldOrder/{fieldOrderId}", true);
        }
        public async Task<BarcodeStickerFieldsOrderView?> SwitchStickerFieldsOrder(FieldOrderSwitchView switchdto)
        {
            // Sends the pair of ordinals to swap within one layout.
            return await _httpClientHelper.Update<BarcodeStickerFieldsOrderView,FieldOrderSwitchView>($"api/BarcodeSetup/SwitchStickerFieldOrdinals", switchdto, true);
        }
    }
    /// <summary>
    /// One field placed on a sticker; GetFullZpl uses BarcodeStickerFieldId to choose how to render
    /// it, in the order the list arrives.
    /// </summary>
    public class BarcodeStickerFieldsOrderView
    {
        public short Id { get; set; }
        public short BacodeStickerSettingId { get; set; }
        public byte BarcodeStickerFieldId { get; set; }
        public string Fieldname { get; set; } = string.Empty;
        public short Ordinal { get; set; }
        public string? ForeignFieldName { get; set; }
    }
    /// <summary>
    /// A catalog entry for a field that can be placed on a sticker, with an optional
    /// foreign-language name.
    /// </summary>
    public class BarcodeStickerFieldView
    {
        public byte Id { get; set; }

        public string? Fieldname { get; set; }
        public string? ForeignFieldName { get; set; }

    }
    /// <summary>
    /// Names two ordinals within the same layout for SwitchStickerFieldsOrder to exchange.
    /// </summary>
    public class FieldOrderSwitchView
    {
        public short Field1Ordinal { get; set; }
        public short Field2Ordinal { get; set; }
        public short BacodeStickerSettingId { get; set; }
    }
    /// <summary>
    /// Parameters for GetBarcodeZpl. GetFullZpl assigns every property from the layout, so a null
    /// setting replaces these defaults rather than falling back to them.
    /// </summary>
    public class ZplBarcodeWrite
    {

        public decimal? LeftMargin { get; set; }
        public decimal? TopMargin { get; set; }
        public decimal? BarcodeHeight { get; set; }
        public decimal? BarcodeWidth { get; set; }
        public string BarcodeType { get; set; } = "C";
        public string orientation { get; set; } = "N";
        public string ShowHumanReadableText { get; set; } = "Y";
        public string ShowTextAbove { get; set; } = "N";
    }
    /// <summary>
    /// Position and font size for one GetTextZpl field; nulls print as empty parameters.
    /// </summary>
    public class ZplTextWrite
    {

        public decimal? LeftMargin { get; set; }
        public decimal? TopMargin { get; set; }
        public decimal? FontHeight { get; set; }
        public decimal? FontWidth { get; set; }
    }
    /// <summary>
    /// The values printed on a label, each matched to its field case in GetFullZpl; empty defaults
    /// print as empty fields.
    /// </summary>
    public class BarcodeFields
    {
        public string BusinessName { get; set; } = string.Empty;
        public string SupplierCode { get; set; } = string.Empty;
        public string Barcode { get; set; } = string.Empty;
        public string ProductName { get; set; } = string.Empty;
        public string SKU { get; set; } = string.Empty;
        public string ProductPrice { get; set; } = string.Empty;
        public string Date { get; set; } = string.Empty;
    }

    /// <summary>
    /// Printer record with nullable text fields, unlike the defaulted fields of
    /// LocationPrinterViewModel.
    /// </summary>
    public class LocationPrinterDto
    {
        public byte Id { get; set; }
        public short LocationId { get; set; }
        public string? PrinterName { get; set; }
        public string? PrinterIpAdress { get; set; }
        public bool IsDefault { get; set; }
        public string? ConnectionType { get; set; }
    }

    /// <summary>
    /// A printer record that, when built with the HTTP helper, also lists, adds, updates and
    /// deletes printers through the API.
    /// </summary>
    public class LocationPrinterViewModel
    {
        private readonly Helper.HttpClientHelper _httpClientHelper;

        public string PrinterName { get; set; } = "";
        public string PrinterIpAdress { get; set; } = string.Empty;
        /// <summary>
        /// New printers default to USB connection; the name and IP address start empty.
        /// </summary>
        public string ConnectionType { get; set; } = "USB";
        public LocationPrinterViewModel() { }
        public LocationPrinterViewModel(Helper.HttpClientHelper httpClientHelper)
        {
            _httpClientHelper = httpClientHelper;
        }
        public byte Id { get; set; }
        public short LocationId { get; set; }
        public bool IsDefault { get; set; }
        public byte CompanyId { get; set; }
        public async Task<IEnumerable<LocationPrinterViewModel>> GetAll()
        {
            return await _httpClientHelper.Get<IEnumerable<LocationPrinterViewModel>>($"api/LocationPrinter/CompanyPrinters", true);
        }
        public async Task<IEnumerable<LocationPrinterViewModel>> GetPrintersByConnection(string ConnectionType)
        {
            // Filters by connection type, passed as the value of the query string.
            return await _httpClientHelper.Get<IEnumerable<LocationPrinterViewModel>>($"api/LocationPrinter/GetPrintersByConnection?ConnectionType=" + ConnectionType, true);
        }
        public async Task<LocationPrinterViewModel> GetDefaultPrinter()
        {
            return await _httpClientHelper.Get<LocationPrinterViewModel>("api/LocationPrinter/DefaultCompanyPrinter", true);
        }
        public async Task<LocationPrinterViewModel?> Add(LocationPrinterViewModel Printer)
        {
            return await _httpClientHelper.Add<LocationPrinterViewModel, LocationPrinterViewModel>("api/LocationPrinter/AddLocationPrinter", Printer, true);
        }
        public async Task<LocationPrinterViewModel?> Update(LocationPrinterViewModel Printer)
        {
            // The printer's own Id picks the route, and the whole object is sent as the body.
            return await _httpClientHelper.Update<LocationPrinterViewModel, LocationPrinterViewModel>($"api/LocationPrinter/UpdateLocationPrinter/{Printer.Id}", Printer, true);
        }
        public async Task Delete(byte Id)
        {
            // Calls the helper's underlying HttpClient directly, so unlike the other methods it
            // returns nothing to the caller.
            await _httpClientHelper.HttpClient.DeleteAsync($"api/LocationPrinter/DeleteLocationPrinter/{Id}");

        }

    }
}
