namespace SoldaRa.PointOfSale.ViewModels;

public class PrintType
{
    public bool Both { get; set; }
    public bool Paperless { get; set; }
    public bool Print { get; set; }
}
