/*
 * The minimal identity of a POS user: id, user name and email.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosUser
{
    public string Email { get; set; } = string.Empty;
    public int UserId { get; set; }
    public string UserName { get; set; } = string.Empty;
}
