/*
 * User module update by userId, with one module code and a list of codes, both starting empty.
 */
namespace GaldaTra.Common.ViewModels.RequestViewModel;
public class UpdateUserModulesRequestDto
{

    public int userId { get; set; }
    public string moduleCode { get; set; } = string.Empty;
    public List<string> moduleCodes { get; set; } = new List<string>();

}
