namespace GaldaTra.Common.ViewModels.ResponseDto;

/// <summary>
/// All three lists start empty, never null.
/// </summary>
public class UserExtraDetailsDto
{
    public List<string> Companies { get; set; } = new();
    public List<string> Locations { get; set; } = new();
    public List<string> Roles { get; set; } = new();
}
