namespace SoldaRa.Shared.Enums;

public class PrinterStatusCode
{
}
