/*
 * Plain pair of module code and module name, both null until assigned.
 */
namespace GaldaTra.Common.ViewModels.ResponseDto
{
    public class Module
    {
        public string ModuleCode { get; set; }
        public string ModuleName { get; set; }
    }
}
