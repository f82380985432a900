namespace GaldaTra.Common.ViewModels.ResponseDto;

public class RoleDto
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
}
