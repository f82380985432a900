/*
 * Role update request; RoleId picks the role to change, and RoleName is required.
 */
using System.ComponentModel.DataAnnotations;
namespace GaldaTra.Common.ViewModels.RequestViewModel;
public class UpdateRoleDetailsDto
{
    public int RoleId { get; set; }
    [Required]
    public string RoleName { get; set; }
    [Required]
    public int DepartmentId { get; set; }
}
