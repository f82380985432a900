/*
 * Request models for registration, user activity updates and password change; only registration
 * carries validation attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace SoldaRa.Shared.ResponseViewModel
{
    public class RegistrationRequestViewModel
    {
        /// <summary>
        /// Required rejects the empty-string defaults, so every registration field must be filled
        /// in.
        /// </summary>
        [Required]
        public string UserName { get; set; } = string.Empty;
        [Required]
        public string Password { get; set; } = string.Empty;
        [Required]
        [EmailAddress]
        public string Email { get; set; } = string.Empty;
        /// <summary>
        /// The pattern accepts one or more ASCII digits only: "0501234567" passes, while "+12 345"
        /// fails.
        /// </summary>
        [Required]
        [RegularExpression("(^[0-9]+$)", ErrorMessage = "Please enter valid Number")]
        public string ContactNo { get; set; } = string.Empty;
    }
    public class UpdateUserActivityViewModel
    {
        public List<int> UserId { get; set; } = new List<int>();
        public bool AllPages { get; set; }
        public string? SearchString { get; set; }
    }
    public class ChangePasswordViewModel
    {
        public string CurrentPassword { get; set; } = string.Empty;
        public string NewPassWord { get; set; } = string.Empty;
    }
}
