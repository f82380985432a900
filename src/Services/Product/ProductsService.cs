/*
 * Wraps the product endpoints for details, stock, barcodes, units, retail prices, supplier
 * references, taxes, images and deletion. Every call goes through HttpClientHelper with true as
 * its final argument. Ids go into the path or the query, and request bodies are the DTOs
 * themselves. A few methods add local logic: stock lookup picks between a master and a
 * single-product endpoint, a blank barcode skips its request, and a failed company-stock lookup
 * returns null.
 */
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Text.Json;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.ViewModels.Masters;
using GaldaTra.Common.ViewModels.Products;
namespace GaldaTra.Common.Services.Product;

public class ProductsService
{

    private readonly HttpClientHelper _httpClientHelper;


    public ProductsService(HttpClientHelper httpClientHelper)
    {
        _httpClientHelper = httpClientHelper;
    }

    /// <summary>
    /// Failures are re-raised as a plain Exception with only the message kept.
    /// </summary>
    public async Task<IEnumerable<ProductTypeDto>> GetProductTypes()
    {
        try
        {
            return await _httpClientHelper.Get<IEnumerable<ProductTypeDto>>("api/Product/ProductsTypes", true);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Same message-only rethrow as GetProductTypes; the result is a bare int.
    /// </summary>
    public async Task<int> GetProductMasterId(int ProductId)
    {
        try
        {
            return await _httpClientHelper.Get<int>($"api/Product/GetProductMasterId?productId={ProductId}", true);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    public async Task<ProductDetailDto> GetProductsDetails(int ProductmasterId)
    {
        return await _httpClientHelper.Get<ProductDetailDto>($"api/Product/GetProductDetails/{ProductmasterId}", true);
    }

    public async Task<ProductForSearch> GetProductForSearch(int Id)
    {
        return await _httpClientHelper.Get<ProductForSearch>($"api/Product/GetProductForSearch/{Id}", true);
    }

    /// <summary>
    /// isMaster chooses the master-stock endpoint; otherwise the id is treated as a single
    /// product's id.
    /// </summary>
    public async Task<IEnumerable<ProductStockDto>> GetProductStock(int productId, bool isMaster)
    {
        if (isMaster)
            return await _httpClientHelper.Get<IEnumerable<ProductStockDto>>($"api/Product/GetProductMasterStock/{productId}", true);
        else
            return await _httpClientHelper.Get<IEnumerable<ProductStockDto>>($"api/Product/GetProductStock/{productId}", true);
    }

    /// <summary>
    /// Any exception, whether from the network or from deserialization, makes this return null, so
    /// callers must check for null.
    /// </summary>
    public async Task<CompanyProductStock> CompanyProductStock(int product)
    {
        try
        {
            return await _httpClientHelper.Get<CompanyProductStock>($"api/Product/ProductStockInCompany/{product}", true);
        }
        catch (Exception ex)
        {

            return null;
        }
    }

    /// <summary>
    /// The reference is appended without escaping, so it must already be URL-safe; a '&amp;' in it
    /// would start another query parameter.
    /// </summary>
    public async Task<IEnumerable<ProductSupplierReferenceDto>> GetSupplierReferenceByRef(string refrence)
    {
        return await _httpClientHelper.Get<IEnumerable<ProductSupplierReferenceDto>>($"api/Product/SupplierReference?refrence=" + refrence, true);
    }

    public async Task<BarcodeDto> CheckBarcode(string barcode)
    {
        // The barcode becomes a path segment as given, so characters such as '/' would change the
        // route.
        return await _httpClientHelper.Get<BarcodeDto>("api/Product/CheckBarcodeExist/" + barcode, true);
    }

    public async Task<bool> ProductUnitHasTransaction(int ProductUnitId)
    {
        return await _httpClientHelper.Get<bool>($"api/Product/ProductUnitHasTransaction?ProductUnitId={ProductUnitId}", true);
    }

    public async Task<bool> ReferenceHasTransactions(int referenceId)
    {
        return await _httpClientHelper.Get<bool>($"api/Product/ReferenceHasTransactions/{referenceId}", true);
    }

    public async Task<bool> CanEditProductOB(int ProductId)
    {
        return await _httpClientHelper.Get<bool>($"api/Product/CanEditProductOB/{ProductId}", true);
    }

    public async Task<ProductImageBase64> GetBase64Image(string path)
    {
        // The relative path is appended to the query unescaped, under the same URL-safety
        // precondition as the supplier reference.
        return await _httpClientHelper.Get<ProductImageBase64>($"api/Product/Base64ProductImage?RelativePath=" + path, true);
    }

    public async Task<ProductSupplierReferenceDto> GetSupplierReference(int Id)
    {
        return await _httpClientHelper.Get<ProductSupplierReferenceDto>($"api/Product/ProductSupplierReference/{Id}", true);
    }


    public async Task<ProductDetailDto> NewProduct(ProductDetailDto product)
    {
        return await _httpClientHelper.Add<ProductDetailDto, ProductDetailDto>("api/Product/CreateProduct", product, true);
    }

    public async Task<BarcodeDto> CreateBarcode(BarcodeDto barcode)
    {
        return await _httpClientHelper.Add<BarcodeDto, BarcodeDto>("api/Product/NewBarcode", barcode, true);
    }

    public async Task<RetailDto> CreateRetail(RetailDto retail)
    {
        return await _httpClientHelper.Add<RetailDto, RetailDto>("api/Product/NewProductRetail", retail, true);
    }

    public async Task<RetailDto> UpdateProductRetails(int Id, RetailDto RetailDto)
    {
        return await _httpClientHelper.Update<RetailDto, RetailDto>($"api/Product/UpdateProductRetails/{Id}", RetailDto, true);
    }

    public async Task<ProductUnitsDto> CreateProductUnit(ProductUnitsDto unit)
    {
        return await _httpClientHelper.Add<ProductUnitsDto, ProductUnitsDto>("api/Product/NewProductUnit", unit, true);
    }

    public async Task<SupplierReferenceDto> CreateSupplierReference(SupplierReferenceDto supRef)
    {
        return await _httpClientHelper.Add<SupplierReferenceDto, SupplierReferenceDto>("api/Product/CreateSupplierReference", supRef, true);
    }


    public async Task CreateNewProductStock(int productId, double stock, double cost)
    {
        // The doubles are formatted with the invariant culture, so 1.5 is always sent as "1.5".
        await _httpClientHelper.Post($"api/Product/NewProductStock?productId={productId}&stock={stock.ToString(System.Globalization.CultureInfo.InvariantCulture)}&cost={cost.ToString(System.Globalization.CultureInfo.InvariantCulture)}", true);
    }

    /// <summary>
    /// The helper's response is discarded, and the caller gets back the same DTO it passed in.
    /// </summary>
    public async Task<ProductDetailDto> UpdateProductDetails(int id, ProductDetailDto productDto)
    {
        await _httpClientHelper.Update<ProductDetailDto, ProductDetailDto>($"api/Product/UpdateProductDetails/{id}", productDto, true);

        return productDto;
    }

    public async Task<ProductUnitsDto> UpdateProductUnit(ProductUnitsDto productUnit)
    {
        return await _httpClientHelper.Update<ProductUnitsDto, ProductUnitsDto>($"api/Product/UpdateproductUnit", productUnit, true);
    }

    public async Task<BarcodeDto> UpdateProductBarcode(BarcodeDto barcode)
    {
        return await _httpClientHelper.Update<BarcodeDto, BarcodeDto>($"api/Product/updateProductBarcode/{barcode.Id}", barcode, true);
    }

    public async Task<SupplierReferenceDto> UpdateSupplierRef(SupplierReferenceDto SupplierRef)
    {
        return await _httpClientHelper.Update<SupplierReferenceDto, SupplierReferenceDto>($"api/Product/UpdateSupplierRef", SupplierRef, true);
    }

    public async Task<ProductTaxesVM> UpdateProductTaxes(int ProductMasterId, byte? SalesTaxId, byte? PurchaseTaxId)
    {
        // A null tax id is written as an empty value; for example, SalesTaxId null gives
        // "SalesTaxId=&PurchaseTaxId=3".
        return await _httpClientHelper.Update<ProductTaxesVM>($"api/Product/UpdateProductTaxes?ProductMasterId={ProductMasterId}&SalesTaxId={SalesTaxId}&PurchaseTaxId={PurchaseTaxId}", true);
    }

    public async Task<bool> BarcodeHasTransactions(string barcode)
    {
        // A whitespace-only barcode is answered false without a request. A null barcode throws at
        // Trim.
        if (barcode.Trim().Length == 0)
            return false;

        var result = await _httpClientHelper.Get<bool>($"api/Product/BarcodeHasTransactions/" + barcode, true);

        return result;
    }

    /// <summary>
    /// After the same blank check, the answer comes from whether any shift is active; the barcode
    /// itself is not sent.
    /// </summary>
    public async Task<bool> BarcodeBeingUsedInShift(string barcode)
    {
        if (barcode.Trim().Length == 0)
            return false;

        var result = await _httpClientHelper.Get<bool>($"api/Shifts/IsThereActiveShift", true);

        return result;
    }


    public async Task<bool> ProductHasTransactions(int MasterId)
    {
        return await _httpClientHelper.Get<bool>($"api/Product/ProductHasTransactions/{MasterId}", true);
    }

    public async Task DeleteProductMaster(int id)
    {
        await _httpClientHelper.Delete($"api/Product/DeleteProductMaster/{id}", true);
    }

    public async Task DeleteProductImage(int id)
    {
        await _httpClientHelper.Delete($"api/Product/DeleteProductImage/{id}", true);
    }

    public async Task DeleteProductUnit(int id, bool batch)
    {
        // The bool is written as "True" or "False" in the query.
        await _httpClientHelper.Delete<string>($"api/Product/deleteProductUnit/{id}?batch={batch}", true);
    }

    public async Task DeleteBarcode(int id)
    {
        await _httpClientHelper.Delete($"api/Product/deleteBarcode/{id}", true);
    }

    public async Task DeleteRetail(int id)
    {
        await _httpClientHelper.Delete($"api/Product/deleteProductRetail/{id}", true);
    }

    public async Task DeleteSupplierReference(int id)
    {
        await _httpClientHelper.Delete($"api/Product/DeleteProductReference/{id}", true);
    }

    public async Task ProductActiveState(int ProductMasterId, bool activeState)
    {
        // activeState is sent in the query as "True" or "False", and the call has no body.
        await _httpClientHelper.Update<ProductDetailDto>($"api/Product/DisableProduct/{ProductMasterId}?activeState={activeState}", true);
    }
}
