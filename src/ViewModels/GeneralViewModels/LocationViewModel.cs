/*
 * Describes one location: a short Id, code and name, a byte type id, an optional price group,
 * contact details, notes, two flags and an EmployeeName. Every string starts empty, so reading one
 * on a new instance never yields null.
 */
namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class LocationViewModel
{
    public short Id { get; set; }
    public string LocationCode { get; set; } = string.Empty;
    public string LocationName { get; set; } = string.Empty;
    public byte LocationTypeId { get; set; }
    public int? PriceGroupId { get; set; }
    public bool IsItOffice { get; set; }
    public string PhoneNumber { get; set; } = string.Empty;
    public string EmailAddress { get; set; } = string.Empty;
    public string Website { get; set; } = string.Empty;
    public string Address { get; set; } = string.Empty;
    public string Notes { get; set; } = string.Empty;
    public bool IsActive { get; set; }
    public string EmployeeName { get; set; } = string.Empty;
}
