/*
 * Declares no members, so an instance of it carries no data.
 */
namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class LocationsTypesView
{
}
