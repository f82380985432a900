/*
 * Whether one policy, identified by PolicyId, is active.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosProfilePolicyView
{
    public int PolicyId { get; set; }
    public bool IsActive { get; set; }

    public PosProfilePolicyView Clone() => (PosProfilePolicyView)MemberwiseClone();
    public int Id { get; set; }
}
