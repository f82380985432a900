/*
 * A role id, a screen code and the new set of screen claims for that screen.
 */
using SoldaRa.Shared.ResponseDto;
namespace GaldaTra.Common.ViewModels.RequestViewModel;
public class UpdateRoleScreenClaims
{
    public int RoleId { get; set; }
    public string ScreenCode { get; set; }
    public IEnumerable<ScreenClaimDto> UpdatedScreenClaims { get; set; }
}
