using SoldaRa.Shared.Enums;

namespace GaldaTra.Common.Interfaces;

/// <summary>
/// Printer operations addressed by printer name, including receipt printing and opening the cash
/// drawer.
/// </summary>
public interface IPrintingService
{
    /// <summary>
    /// Checks if a specified printer is connected to the Clientes device.
    /// </summary>
    /// <param name="printerName">The name of the printer to check.</param>
    /// <returns>True if the printer is connected, otherwise false.</returns>
    bool IsPrinterConnected(string printerName);

    /// <summary>
    /// Prints a receipt on a specified printer using its base64 value.
    /// </summary>
    /// <param name="printerName">The name of the printer to use.</param>
    /// <param name="receiptBase64">The base64 string representing the receipt data.</param>
    /// <param name="numberOfCopies">The number of copies to print.</param>
    Task PrintAsync(string printerName, string receiptBase64, int numberOfCopies, decimal? margin);

    /// <summary>
    /// Prints a receipt on a specified printer using its byte array.
    /// </summary>
    /// <param name="printerName">The name of the printer to use.</param>
    /// <param name="receiptBytes">The bytes of the receipt data.</param>
    /// <param name="numberOfCopies">The number of copies to print.</param>
    Task PrintAsync(string printerName, byte[] receiptBytes, int numberOfCopies, decimal? margin);

    /// <summary>
    /// Opens the drawer with the specified printer name.
    /// </summary>
    /// <param name="printerName">The name of the printer.</param>
    /// <returns>True if the drawer is successfully opened, False otherwise.</returns>
    bool OpenDrawer(string printerName);

    /// <summary>
    /// Asynchronously retrieves a list of available printer names.
    /// </summary>
    /// <returns>A task that represents the asynchronous operation. The task result contains a list of printer names.</returns>
    Task<List<string>> GetAvailablePrintersAsync();

    /// <summary>
    /// Returns the printer's state as a PrinterStatusCode value.
    /// </summary>
    PrinterStatusCode CheckPrinterStatus(string printerName);
}
