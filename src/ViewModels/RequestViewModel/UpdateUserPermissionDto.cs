/*
 * Pairs a user id with a claim id for a permission change.
 */
namespace GaldaTra.Common.ViewModels.RequestViewModel;
public class UpdateUserPermissionDto
{
    public int UserId { get; set; }
    public int ClaimId { get; set; }
}
