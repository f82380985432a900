/*
 * Payload pairing a role id with a screen code that defaults to empty.
 */
namespace GaldaTra.Common.ViewModels.ResponseDto
{
    public class UpdateRoleScreenDto
    {
        public int RoleId { get; set; }

        public string ScreenCode { get; set; } = string.Empty;
    }
}
