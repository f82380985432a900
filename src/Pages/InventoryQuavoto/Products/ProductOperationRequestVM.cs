/*
 * Describes a product operation request: its reference, the user who made it and when, its type
 * and status as bytes, who changed the status and when, the company, the total cost, the detail
 * lines and the locations involved. Each location entry carries a quantity, a maximum quantity, a
 * cost and an optional stock header id.
 */
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;

public class ProductOperationRequestVM
{
    public int Id { get; set; }
    public string ReferenceNumber { get; set; } = string.Empty;
    /// <summary>
    /// ProductId is nullable, so a request can exist without a product.
    /// </summary>
    public int? ProductId { get; set;}
    public int RequestUserId { get; set; }
    public string  RequestUserName { get; set; }= string.Empty;
    public DateTime RequestDate { get; set; }
    public byte RequestType { get; set; }
    public byte RequestStatus { get; set; }
    /// <summary>
    /// The status update id and date are null until the status changes. The name defaults to empty.
    /// </summary>
    public int? StatusUpdateUserId { get; set; }
    public string StatusUpdateUserName { get; set; } = string.Empty;
    public DateTime? StatusUpdateDate { get; set; }
    public byte CompanyId { get; set; }
    public double TotalCost { get; set; }
    public List<ProductOperationRequestDetailVM> ProductOperationRequestDetails { get; set; } = new List<ProductOperationRequestDetailVM>();
    /// <summary>
    /// This list is declared nullable but starts as an empty list, so it is null only if something
    /// assigns null.
    /// </summary>
    public List<ProductOperationRequestLocationVM>? ProductOperationRequestLocations { get; set; } = new List<ProductOperationRequestLocationVM>();
    /// <summary>
    /// LocationsNames is a plain string. Nothing in this class builds it from the location list.
    /// </summary>
    public string LocationsNames { get; set; } = string.Empty;
}

public class ProductOperationRequestLocationVM
{
    public int Id { get; set; }
    public int ProductOperationRequestId { get; set; }
    public short LocationId { get; set; }
    public string LocationName { get; set; } = string.Empty;
    public double Quantity { get; set; }
    public int? StockHeaderId { get; set; }
    public double MaxQty { get; set; }
    public double LocationCost { get; set; }
}
