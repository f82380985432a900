/*
 * A password hash, keyed in the POS store by PosUserId, so each user has one.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class OfflinePassword
{
    public string PasswordHash { get; set; } = string.Empty;
    public string PosUserId { get; set; } = string.Empty;
}
