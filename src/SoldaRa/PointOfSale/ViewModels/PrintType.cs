namespace SoldaRa.PointOfSale.ViewModels;

/// <summary>
/// How an invoice is printed: PrintTypeId 1 paperless, 2 printed, 3 both (the payment dialog's
/// radio buttons); the flags read and set the same id.
/// </summary>
public class PrintType
{
    public int PrintTypeId { get; set; }
    public bool Paperless { get => PrintTypeId == 1; set { if (value) PrintTypeId = 1; } }
    public bool Print { get => PrintTypeId == 2; set { if (value) PrintTypeId = 2; } }
    public bool Both { get => PrintTypeId == 3; set { if (value) PrintTypeId = 3; } }
}
