/*
 * Three strings, a claim, an id and a password, each starting empty rather than null.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class CheckPermView
{
    public string Claim { get; set; } = string.Empty;
    public string Id { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
}
