namespace GaldaTra.Common.ViewModels.ResponseDto;

public class NonRoleModuleView
{
}
