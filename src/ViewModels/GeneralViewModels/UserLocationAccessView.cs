/*
 * Ties a user and a byte company id to one short location id, with the location's name and code
 * copied alongside; the location's price group is optional.
 */
namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class UserLocationAccessView
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public byte CompanyId { get; set; }
    public bool IsInventory { get; set; }
    public short LocationId { get; set; }
    public string LocationName { get; set; } = string.Empty;
    public string LocationCode { get; set; } = string.Empty;
    public bool IsDefault { get; set; }
    public int? LocationPriceGroupId { get; set; }
}
