/*
 * Request to remove one screen, given by ScreenCode, from the user with userId.
 */
namespace GaldaTra.Common.ViewModels.RequestViewModel;
public class RemoveScreenFromUserRequestDto
{
    public int userId { get; set; }
    public string ScreenCode { get; set; }
}
