/*
 * Links a role to a module code, with a default name, an Arabic name and an active flag.
 */
namespace GaldaTra.Common.ViewModels.ResponseDto
{
    public class RoleModuleDto
    {
        public int RoleId { get; set; }
        public string ModuleCode { get; set; }

        public string ModuleName { get; set; } = string.Empty;

        public string ModuleArabicName { get; set; } = string.Empty;

        public bool Active { get; set; }
    }
}
