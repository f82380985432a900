namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class UserLocationAccessView
{
    public int Id { get; set; }
    public bool IsInventory { get; set; }
}
