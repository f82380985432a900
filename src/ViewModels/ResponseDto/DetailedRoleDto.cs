namespace GaldaTra.Common.ViewModels.ResponseDto;

public class DetailedRoleDto
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public int DepartmentId { get; set; }
    public int PermissionsCount { get; set; }
    public int UsersCount { get; set; }
}
