/*
 * Names one role by its id.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class RoleView
{
    public int Id { get; set; }
    public string RoleName { get; set; } = string.Empty;

    /// <summary>
    /// Clone is a full copy, since both members are values or strings.
    /// </summary>
    public RoleView Clone() => (RoleView)MemberwiseClone();
}
