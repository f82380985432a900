namespace GaldaTra.Common.ViewModels.Partners;

public class SupplierActionResponseView
{
    public bool Status { get; set; }
    /// <summary>
    /// Message has no initializer, so it stays null until set.
    /// </summary>
    public string Message { get; set; }
}
