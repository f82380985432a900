namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class LocationsView
{
    public int Id { get; set; }
}
