namespace GaldaTra.Common.ViewModels.GeneralViewModels;

/// <summary>
/// One feature and its policies. DisplayType 1 shows independent switches, 2 one choice among
/// them.
/// </summary>
public class PolicySetupViewModel
{
    public byte Id { get; set; }
    public string FeatureName { get; set; } = string.Empty;
    public byte DisplayType { get; set; }
    public List<Policy> Policies { get; set; } = new();
}
