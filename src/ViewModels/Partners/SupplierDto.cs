namespace GaldaTra.Common.ViewModels.Partners;

public class SupplierDto
{
    public int Id { get; set; }
    public string SupplierName { get; set; } = string.Empty;
}
