namespace GaldaTra.Common.Helper;

/// <summary>
/// The permission keys of a screen's permission map, as Perm hands it to its content.
/// </summary>
public static class Permissions
{
    public const string Add = "ADD";
    public const string Edit = "EDIT";
    public const string Delete = "DELETE";
}
