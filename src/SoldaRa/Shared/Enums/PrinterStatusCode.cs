namespace SoldaRa.Shared.Enums;

/// <summary>
/// A printer's state as IPrintingService.CheckPrinterStatus reports it.
/// </summary>
public enum PrinterStatusCode
{
    Ready,
    NotConnected,
}
