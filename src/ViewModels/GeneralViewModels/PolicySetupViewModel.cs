namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class PolicySetupViewModel
{
    public int Id { get; set; }
    public List<Policy> Policies { get; set; } = new();
}
