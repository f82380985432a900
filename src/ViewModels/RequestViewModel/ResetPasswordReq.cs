/*
 * A new password and the reset token sent with it; both start empty.
 */
namespace GaldaTra.Common.ViewModels.RequestViewModel;

public class ResetPasswordReq
{
	public string Password { get; set; } = string.Empty;
	public string ResetToken { get; set; } = string.Empty;
}
