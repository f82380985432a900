namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class LocationsView
{
}
