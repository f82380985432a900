namespace GaldaTra.Common.ViewModels.ResponseDto;

public class NonUserModuleView
{
    public string ModuleCode { get; set; } = string.Empty;
    public string ModuleName { get; set; } = string.Empty;
}
