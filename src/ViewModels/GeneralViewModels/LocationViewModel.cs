namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class LocationViewModel
{
    public int Id { get; set; }
}
