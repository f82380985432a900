/*
 * Carries only an int Id; no name or other field is declared.
 */
namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class DepartmentView
{
    public int Id { get; set; }
}
