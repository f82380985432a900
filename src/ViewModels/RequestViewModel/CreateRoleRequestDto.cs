/*
 * Role creation request: a department id and a role name, which Required rejects when it is null,
 * empty or whitespace.
 */
using System.ComponentModel.DataAnnotations;
namespace GaldaTra.Common.ViewModels.RequestViewModel;
public class CreateRoleRequestDto
{
    [Required]
    public string RoleName { get; set; }
    [Required]
    public int DepartmentId { get; set; }
}
