/*
 * Holds the signed-in user's session data as nullable properties: modules keyed by string, menus,
 * companies with one active company, location access entries and user details.
 */
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.ViewModels.DictionaryViewModels;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.Helper;

public class UserDataHelper

{
	public Dictionary<string, ModuleViewModel>? UserModules { get; set; }
	public List<UserMenuViewModel>? UserMenus { get; set; }
	public List<CompaniesViewModel>? UserCompanies { get; set; }
	public CompaniesViewModel? ActiveCompany { get; set; }
	public IEnumerable<UserLocationAccessView>? UserLocations { get; set; }
	public UserDto? CurrentUserDetails { get; set; }
}
