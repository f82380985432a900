/*
 * A login request: user name, password, an id, device info and a ByPassSessionValidation flag sent
 * along with them.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class userAuth
{
    public string DeviceInfo { get; set; } = string.Empty;
    public string Id { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string Username { get; set; } = string.Empty;
    public bool ByPassSessionValidation { get; set; }
}
