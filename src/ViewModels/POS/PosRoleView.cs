/*
 * Names one role together with its list of users.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class PosRoleView
{
    public int Id { get; set; }
    public string RoleName { get; set; } = string.Empty;
    public List<UserView> RoleUsers { get; set; } = new();

    /// <summary>
    /// The clone shares RoleUsers with the original.
    /// </summary>
    public PosRoleView Clone() => (PosRoleView)MemberwiseClone();
}
