namespace SoldaRa.Shared.SharedClasses;

/// <summary>
/// A change the server applies in steps: ConfirmationLevel 0 means done, and ObjectToUpdate is then
/// the changed object; a higher level asks the user to confirm first.
/// </summary>
public class ConfirmationObject<T>
{
    public int ConfirmationLevel { get; set; }
    public T ObjectToUpdate { get; set; }
}
