/*
 * Pairs a user id with a role id for a role change.
 */
namespace GaldaTra.Common.ViewModels.RequestViewModel;
public class UpdateUserRoleDto
{
    public int UserId { get; set; }
    public int RoleId { get; set; }
}
