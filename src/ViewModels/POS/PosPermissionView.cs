/*
 * Names one permission, with a foreign name and its list of roles.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class PosPermissionView
{
    public int Id { get; set; }
    public string PermName { get; set; } = string.Empty;
    public string ForeignPermName { get; set; } = string.Empty;
    public List<RoleView> Roles { get; set; } = new();

    /// <summary>
    /// The clone shares the Roles list with the original.
    /// </summary>
    public PosPermissionView Clone() => (PosPermissionView)MemberwiseClone();
}
