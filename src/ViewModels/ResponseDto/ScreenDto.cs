namespace GaldaTra.Common.ViewModels.ResponseDto;

public class ScreenDto
{
    public string ScreenCode { get; set; } = string.Empty;
    public string ScreenName { get; set; } = string.Empty;
    public bool HasAllPerms { get; set; }
    /// <summary>
    /// Claims starts as an empty list, never null.
    /// </summary>
    public List<ClaimDto> Claims { get; set; } = new();
}
