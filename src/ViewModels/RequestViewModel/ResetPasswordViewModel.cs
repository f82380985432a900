/*
 * Same two fields as ResetPasswordReq, both starting as empty strings.
 */
namespace GaldaTra.Common.ViewModels.RequestViewModel;

public class ResetPasswordViewModel
{
	public string Password { get; set; } = string.Empty;
	public string ResetToken { get; set; } = string.Empty;
}
