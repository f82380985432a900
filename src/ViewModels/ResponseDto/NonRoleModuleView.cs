namespace GaldaTra.Common.ViewModels.ResponseDto;

public class NonRoleModuleView
{
    public string ModuleCode { get; set; } = string.Empty;
    public string ModuleName { get; set; } = string.Empty;
}
