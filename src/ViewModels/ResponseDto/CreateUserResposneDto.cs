/*
 * User-creation result with a success flag, a message and a UserDto that defaults to a new
 * instance.
 */
using SoldaRa.PointOfSale.ViewModels;

namespace GaldaTra.Common.ViewModels.ResponseDto
{
    public class CreateUserResposneDto
    {
        public bool Success { get; set; }
        public string Message { get; set; } = string.Empty;
        public UserDto User { get; set; } = new UserDto();
    }
}
