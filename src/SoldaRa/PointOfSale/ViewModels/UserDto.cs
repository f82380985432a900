/*
 * A user account: identity and contact fields, company and default location, admin, active, POS
 * and back-office flags, and an optional machine and shift start date. Unlike most views here, its
 * strings have no initial value, so they are null until set.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class UserDto
{
    public int CompanyId { get; set; }
    /// <summary>
    /// DefaultLocationId is a nullable short, so a user may have no default location.
    /// </summary>
    public short? DefaultLocationId { get; set; }
    public int Id { get; set; }
    public string UserName { get; set; }
    public string Email { get; set; }
    public string CompanyName { get; set; }
    public string DefaultLocationName { get; set; }
    public string MachineName { get; set; }
    public bool IsAdmin { get; set; }
    public bool POSAccess { get; set; }
    public bool BackOfficeAccess { get; set; }
    public DateTime? ShiftStartDate { get; set; }
    public string EmployeeName { get; set; }
    public string DisplayName { get; set; }
    /// <summary>
    /// Phone and PhoneNumber are separate properties, and nothing here copies one into the other.
    /// </summary>
    public string Phone { get; set; }
    public string PhoneNumber { get; set; }
    public bool Active { get; set; }
    public bool IsPosUser { get; set; }
    public bool HasTransaction { get; set; }
    public bool Selected { get; set; }
    public int? MachineId { get; set; }
}
