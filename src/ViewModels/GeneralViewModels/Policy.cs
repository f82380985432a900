namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class Policy
{
    /// <summary>The policy that, while on, sends stock in batches of BatchSize.</summary>
    public const byte BatchPolicyId = 5;

    public byte Id { get; set; }
    public byte FeatureId { get; set; }
    public string PolicyName { get; set; } = string.Empty;
    public bool PolicyValue { get; set; }
    public double? BatchSize { get; set; }

    /// <summary>
    /// Throws ValidationException when the batch policy is switched on without a batch size above
    /// zero; the page then saves none of its queued policies.
    /// </summary>
    public void ValidatePolicy()
    {
        if (Id == BatchPolicyId && PolicyValue && !(BatchSize > 0))
            throw new ValidationException("Please enter number");
    }
}
