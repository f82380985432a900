namespace GaldaTra.Common.ViewModels.ResponseDto;

public class ClaimDto
{
    public int Id { get; set; }
    public string ClaimType { get; set; } = string.Empty;
    public bool HasPerm { get; set; }
    public string Tooltip { get; set; } = string.Empty;
}
