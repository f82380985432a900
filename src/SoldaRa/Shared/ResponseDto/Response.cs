/*
 * Plain data types for result flags with a message, paging metadata, notifications, token refresh
 * pairs, screen claims and user modules. Only MetaData has logic: two properties derived from its
 * page numbers.
 */
namespace SoldaRa.Shared.ResponseDto
{
    public class AuthResponseDto
    {
        /// <summary>
        /// Starts true, so a new result counts as a success until it is set otherwise.
        /// </summary>
        public bool IsSuccessfull { get; set; } = true;
        public string Message { get; set; } = string.Empty;
    }
    
    public class ResponseDto
    {
        /// <summary>
        /// Like AuthResponseDto, this defaults to success, with an empty code and message.
        /// </summary>
        public bool IsSuccessfull { get; set; } = true;
        public string Code { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
    }

    public class MetaData
    {
        public int PageSize { get; set; }
        public int TotalCount { get; set; }
        public int CurrentPage { get; set; } = 1;
        public int TotalPages { get; set; } = 1;
        /// <summary>
        /// With the defaults of page 1 of 1, both flags are false. On page 3 of 5 both are true,
        /// and on page 5 of 5 only HasPrevious is.
        /// </summary>
        public bool HasPrevious => CurrentPage > 1;
        public bool HasNext => CurrentPage < TotalPages;
    }

    public class Notification
    {
        public int Id { get; set; }
        public string UserName { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
        public byte NotificationType { get; set; }
    }

    public class RefreshTokenRequestDto
    {
        public string RefreshToken { get; set; } = string.Empty;
        public string Token { get; set; } = string.Empty;
    }

    public class ScreenClaimDto
    {
        public int Id { get; set; }
        public string ScreenCode { get; set; } = string.Empty;
        public bool IsSelected { get; set; }
        public byte ClaimTypeId { get; set; }
        public string ClaimType { get; set; } = string.Empty;
        public string ClaimName { get; set; } = string.Empty;
        public string FxClaimName { get; set; } = string.Empty;
    }

    public class UserModuleDto
    {
        public int UserId { get; set; }
        public string ModuleCode { get; set; } = string.Empty;
        public string ModuleName { get; set; } = string.Empty;
        public string ModuleArabicName { get; set; } = string.Empty;
        public bool Active { get; set; }
    }



}
