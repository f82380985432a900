namespace GaldaTra.Common.ViewModels.Partners;

public class CustomerDto
{
    public int Id { get; set; }
    /// <summary>
    /// CustomerName has no initializer, so it stays null until set.
    /// </summary>
    public string CustomerName { get; set; }
}
