/*
 * One permission held by a user: its name and the user's id.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class UserPermissions
{
    public string PermName { get; set; } = string.Empty;
    public int UserId { get; set; }
}
