/*
 * Pairs a role id with a claim id for a permission change.
 */
namespace GaldaTra.Common.ViewModels.RequestViewModel;
public class UpdateRolePermissionDto
{
    public int RoleId { get; set; }
    public int ClaimId { get; set; }
}
