/*
 * Role module update; ModuleCode is optional, and ModuleCodes starts as an empty list.
 */
namespace GaldaTra.Common.ViewModels.RequestViewModel;
public class UpdateRoleModuleRequestDto
{

    public int RoleId { get; set; }
    public string? ModuleCode { get; set; }
    public List<string> ModuleCodes { get; set; } = new List<string>();

}
