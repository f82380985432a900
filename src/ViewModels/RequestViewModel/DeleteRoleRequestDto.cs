/*
 * Request that names the role to delete by its id.
 */
namespace GaldaTra.Common.ViewModels.RequestViewModel;
public class DeleteRoleRequestDto
{
    public int RoleId { get; set; }
}
