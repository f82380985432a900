/*
 * Sends stock document data to the server's Grn, Product, DocumentTypes and Dictionaries endpoints
 * through HttpClientHelper and returns what the server sends back. Before a header is created,
 * saved and posted, or updated, each detail's LocationId is overwritten with the header's
 * TargetLocationId, so details always travel with the header's location. The list of document
 * types is the only data kept between calls: it is fetched once and reused while it is non-empty.
 * Two methods make no request: ValidateAdjustmentDetail checks a detail against a reason type, and
 * ConvertFromUnitToBase rescales a quantity or price by a unit ratio.
 */
using Microsoft.IdentityModel.Tokens;
using System.Globalization;
using System.Net.Http.Json;
using SoldaRa.Application.Shared;
using SoldaRa.Application.Shared.Custom_Exceptions;
using SoldaRa.Shared;
using SoldaRa.Shared.SharedClasses;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Services.Documents;

public class GrnService
{
    /// <summary>
    /// Shared by every request method here; the instance is supplied by the caller through the
    /// constructor.
    /// </summary>
    private readonly HttpClientHelper httpClientHelper;
    private IEnumerable<GrnHeader> GrnHeaders;
    /// <summary>
    /// Per-instance cache for getDocumentTypes; it stays null until the first fetch.
    /// </summary>
    private IEnumerable<DocumentTypeViewModel> DocumentTypes;
    public GrnService(HttpClientHelper httpClientHelper)
    {
        this.httpClientHelper = httpClientHelper;
    }

    public async Task<Dictionary<string, string>?> GetDictionary(int screenid)
    {
        try
        {
            // The exception message is written to the console, and the original exception is then
            // rethrown unchanged.
            return await httpClientHelper.Get<Dictionary<string, string>?>($"api/Dictionaries/ScreenDictionary/{screenid}", true);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
            throw;
        }
    }

    public async Task<GrnHeader> getSingleGrnHeader(int Id)
    {
        return await httpClientHelper.Get<GrnHeader>($"api/Grn/Header/{Id}", true);
    }

    public async Task<GrnHeader> getGrnByRefNumber(string refNo)
    {
        return await httpClientHelper.Get<GrnHeader>($"api/Grn/HeaderByReferneceNumber?referenceNumber=" + refNo, true);
    }

    public async Task<GrnHeader> CreateGrnHeader(GrnHeader newGrn)
    {
        // StockDetails must not be null, or the loop throws before any request is sent.
        foreach (var detail in newGrn.StockDetails)
        {
            detail.LocationId = newGrn.TargetLocationId;
        }

        return await httpClientHelper.Add<GrnHeader, GrnHeader>($"api/Grn/v2", newGrn, true);
    }

    public async Task<GrnHeader> SaveAndPost(GrnHeader GrnHeader)
    {
        foreach (var detail in GrnHeader.StockDetails)
        {
            detail.LocationId = GrnHeader.TargetLocationId;
        }

        return await httpClientHelper.Update<GrnHeader, GrnHeader>("api/Grn/v2/SaveAndPost", GrnHeader, true);
    }

    public async Task<GrnHeader> UpdateGrnHeaderAndDetails(GrnHeader GrnHeader)
    {
        foreach (var detail in GrnHeader.StockDetails)
        {
            detail.LocationId = GrnHeader.TargetLocationId;
        }

        // With status 8 only the Id goes to the post endpoint, so the edited header and details
        // are not sent in that call; any other status sends the whole header.
        if (GrnHeader.DocumentStatusId == 8)
        {
            return await httpClientHelper.Update<GrnHeader>($"api/Grn/V2/Post?Id={GrnHeader.Id}", true);
        }

        return await httpClientHelper.Update<GrnHeader, GrnHeader>("api/Grn/v2", GrnHeader, true);

    }

    public async Task<GrnHeader> UpdateHeaderStatus(int Id, byte StatusId)
    {
        return await httpClientHelper.Update<GrnHeader>($"api/Grn/V2/UpdateStatus?Id={Id}&Status={StatusId}", true);
    }

    public async Task<GrnHeader> UnPostStockHeader(GrnHeader GrnHeader)
    {
        // The parameter is replaced by the server's response, so the header object the caller
        // passed in is left as it was.
        GrnHeader = await httpClientHelper.Update<GrnHeader>($"api/Grn/V2/UnPost?Id={GrnHeader.Id}", true);
        return GrnHeader;
    }

    public async Task DeleteGrnHeader(int Id)
    {
        try
        {
            // Any failure is passed on to the caller, so the caller can tell the document was not deleted.
            await httpClientHelper.Delete<object>($"api/Grn/v2/{Id}", true);
        }
        catch (Exception)
        {
            throw;
        }
    }

    public async Task<TaxesView> GetProductPurchaseAndSaleTaxPercentage(int productId, bool isPurchase)
    {
        return await httpClientHelper.Get<TaxesView>($"api/Product/GetProductTaxes?productId={productId}&isPurchase={isPurchase}", true);
    }

    public async Task<StockSummary> GetProductStockSummary(int productId, short? locationid, DateTime? dateTime, int? headerId = null, int? ExcludeHeaderId = null, int? supplierId = null)
    {
        // A null date falls back to the local current date; only year, month and day are sent.
        // Null optional ids appear as empty query values.
        var dateTime1 = Uri.EscapeDataString((dateTime ?? DateTime.Now).ToString("yyyyMMdd"));

        return await httpClientHelper.Get<StockSummary>($"api/Grn/GetProductStockSummary?productId={productId}&locationid={locationid}&dateTime={dateTime1}&headerId={headerId}&ExcludeHeaderId={ExcludeHeaderId}&supplierId={supplierId}", true);

    }

    public async Task<GrnHeader> DuplicateStockHeader(int stockHeaderId)
    {
        return await httpClientHelper.Get<GrnHeader>($"api/Grn/DuplicateStockHeader?headerId={stockHeaderId}", true);
    }

    public async Task<IEnumerable<GrnHeader>> GetAllHeadersUseReference(string documentReferenceNumber)
    {
        return await httpClientHelper.Get<IEnumerable<GrnHeader>>($"api/Grn/V2/GetAllHeadersUseReference?documentReferenceNumber=" + documentReferenceNumber, true);
    }

    public async Task<ConfirmationObject<GrnHeader>> ChangeDocumentSupplier(GrnHeader header, int newSupplierId, int confirmationLevel = 0)
    {
        return await httpClientHelper.Update<ConfirmationObject<GrnHeader>, GrnHeader>($"api/Grn/V2/ChangeDocumentSupplier?newSupplierId={newSupplierId}&confirmationLevel={confirmationLevel}", header, true);
    }

    public async Task<GrnHeader> ChangeDocumentHeaderInfo(GrnHeader header, DateTime? NewDate = null, short? LocationId = null)
    {
        // A null NewDate gives an empty newDate value, and a null LocationId an empty LocationId
        // value; a given date goes out in invariant sortable form.
        var newDate = Uri.EscapeDataString(NewDate?.ToString("s", CultureInfo.InvariantCulture) ?? string.Empty);
        return await httpClientHelper.Update<GrnHeader, GrnHeader>($"api/Grn/V2/ChangeDocumentHeaderInfo?newDate={newDate}&LocationId={LocationId}", header, true);
    }

    public async Task<IEnumerable<DocumentTypeViewModel>> getDocumentTypes()
    {
        // A null or empty cache triggers a fetch, so an empty reply is fetched again on the next
        // call instead of being kept.
        if (DocumentTypes.IsNullOrEmpty())
        {
            DocumentTypes = await httpClientHelper.Get<IEnumerable<DocumentTypeViewModel>>($"api/DocumentTypes/Types", true);
        }

        // Callers get an empty list rather than null when the server returned nothing.
        return DocumentTypes ?? new List<DocumentTypeViewModel>();
    }

    public async Task<DocumentTypeViewModel> GetSingleType(byte typeId)
    {
        return await httpClientHelper.Get<DocumentTypeViewModel>($"api/DocumentTypes/GetSingleType?typeId={typeId}", true);
    }

    public async Task<IEnumerable<DocumentStatus>> getAllDocumentStatus()
    {
        return await httpClientHelper.Get<IEnumerable<DocumentStatus>>($"api/Grn/GetAllDocumentStatus", true);
    }

    public async Task<IEnumerable<ReasonTypes>> GetReasonTypes()
    {
        return await httpClientHelper.Get<IEnumerable<ReasonTypes>>($"api/Grn/ReasonTypes", true);
    }

    public async Task DeleteDetails(List<GrnDetail> details)
    {
        // Only the Id of each detail is sent, as a list of integers.
        await httpClientHelper.Update<IEnumerable<int>>($"api/Grn/v2/details/delete", details.Select(v => v.Id), true);
    }

    public void ValidateAdjustmentDetail(GrnDetail detail, ReasonTypes reasonType)
    {
        // A missing product code is rejected whatever the reason type allows.
        if (detail.ProductCode == null)
        {
            throw new InventoryDetailException("Product Code", nameof(detail.ProductCode));
        }
        // A negative quantity is rejected only when the reason type's Qty flag is true; a zero
        // quantity always passes. For example, Qty -2 passes when Qty is false.
        if (detail.Qty < 0)
        {
            if (reasonType.Qty == true)
            {
                throw new InventoryDetailException("Qty", nameof(GrnDetail.Qty));
            }
        }
        // Unlike quantity, a zero cost also counts, so UnitCost 0 fails when the reason type's
        // Cost flag is true.
        if (detail.UnitCost <= 0)
        {
            if (reasonType.Cost == true)
            {
                throw new InventoryDetailException("Cost", nameof(detail.UnitCost));
            }
        }

    }

    public async Task UpdateAdjustments(GrnHeader GrnHeader)
    {
        await httpClientHelper.Update<GrnHeader>("api/Grn/v2/header", GrnHeader, true);
    }

    public double? ConvertFromUnitToBase(double? qtyOrPrice, byte unitTypeId, decimal unitRatio)
    {
        // Type 1 returns the value as is, type 2 multiplies and type 3 divides by the ratio; with
        // quantity 3 and ratio 12 that gives 3, 36 and 0.25. A null value stays null except for
        // type 3 with a zero ratio or an unknown type, which both give 0.
        return unitTypeId switch
        {
            1 => qtyOrPrice,
            2 => qtyOrPrice * (double)unitRatio,
            3 => unitRatio != 0 ? qtyOrPrice / (double)unitRatio : 0,
            _ => 0
        };
    }
}
