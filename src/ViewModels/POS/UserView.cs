namespace GaldaTra.Common.ViewModels.POS;

public class UserView
{
    public int UserId { get; set; }
    public string UserName { get; set; } = string.Empty;
    public int RoleId { get; set; }
    public bool NewAddition { get; set; }

    /// <summary>
    /// All members are value types or strings, so the copy is independent of the original.
    /// </summary>
    public UserView Clone() => (UserView)MemberwiseClone();
}
