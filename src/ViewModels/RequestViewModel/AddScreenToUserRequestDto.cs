/*
 * Request payload carrying a screen code and a user id.
 */
namespace GaldaTra.Common.ViewModels.RequestViewModel
{
    public class AddScreenToUserRequestDto
    {
        public string? ScreenCode { get; set; }
        public int UserId { get; set; }

    }
}
