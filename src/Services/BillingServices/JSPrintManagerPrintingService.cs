using Neodynamic.Blazor;
using SoldaRa.Shared.Enums;
using GaldaTra.Common.Interfaces;

namespace GaldaTra.Common.Services.BillingServices;

/// <summary>
/// Plain stand-in for the till's printer device behind IPrintingService: the printers are the ones
/// the print manager lists, and each receipt or drawer kick goes to it as a print job.
/// </summary>
public class JSPrintManagerPrintingService(JSPrintManager printManager) : IPrintingService
{
    public bool IsPrinterConnected(string printerName)
        => printManager.Printers?.Contains(printerName) == true;

    public Task PrintAsync(string printerName, byte[] receiptBytes, int numberOfCopies, decimal? margin)
        => PrintAsync(printerName, Convert.ToBase64String(receiptBytes), numberOfCopies, margin);

    public async Task PrintAsync(string printerName, string receiptBase64, int numberOfCopies, decimal? margin)
    {
        var file = new PrintFilePDF { FileContentType = FileSourceType.Content, FileContent = receiptBase64, FileName = "Invoice.pdf", Copies = numberOfCopies };
        if (margin > 0)
        {
            file.PrintScale = (int)Math.Round(100 - margin.Value);
        }
        var job = new ClientPrintJob { ClientPrinter = new InstalledPrinter { PrinterName = printerName } };
        job.PrintFiles.Add(file);
        await printManager.SendClientPrintJob(job);
    }

    /// <summary>
    /// Sends the ESC/POS drawer kick to the printer the drawer hangs on.
    /// </summary>
    public bool OpenDrawer(string printerName)
    {
        if (!IsPrinterConnected(printerName))
        {
            return false;
        }
        _ = printManager.SendClientPrintJob(new ClientPrintJob { ClientPrinter = new InstalledPrinter { PrinterName = printerName }, PrinterCommands = "\x1B\x70\x00\x19\xFA" });
        return true;
    }

    public Task<List<string>> GetAvailablePrintersAsync()
        => Task.FromResult(printManager.Printers?.ToList() ?? new List<string>());

    public PrinterStatusCode CheckPrinterStatus(string printerName)
        => IsPrinterConnected(printerName) ? PrinterStatusCode.Ready : PrinterStatusCode.NotConnected;
}
