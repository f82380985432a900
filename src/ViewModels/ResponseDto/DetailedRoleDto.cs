namespace GaldaTra.Common.ViewModels.ResponseDto;

public class DetailedRoleDto
{
}
