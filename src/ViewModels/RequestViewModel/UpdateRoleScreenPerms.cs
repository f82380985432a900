/*
 * Same members as UpdateRoleScreenClaims: role, screen code and updated screen claims.
 */
using SoldaRa.Shared.ResponseDto;
namespace GaldaTra.Common.ViewModels.RequestViewModel;
public class UpdateRoleScreenPerms
{
    public int RoleId { get; set; }
    public string ScreenCode { get; set; }
    public IEnumerable<ScreenClaimDto> UpdatedScreenClaims { get; set; }
}
