namespace GaldaTra.Common.ViewModels.POS;

/// <summary>
/// One policy of a location's POS profile as the back office shows and saves it, with its names
/// (the billing side keeps its own copy in the POS store). Id is the server's row, sent back on save.
/// </summary>
public class PosProfilePolicyView
{
    public int Id { get; set; }
    public int PolicyId { get; set; }
    public string PolicyName { get; set; } = string.Empty;
    public string ForeignPolicyName { get; set; } = string.Empty;
    public bool IsActive { get; set; }

    public PosProfilePolicyView Clone() => (PosProfilePolicyView)MemberwiseClone();
}
