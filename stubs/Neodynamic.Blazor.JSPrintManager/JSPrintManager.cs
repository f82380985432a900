// Stand-in for the Neodynamic.Blazor JSPrintManager package (not the real one, and no print
// device): Start "connects" at once, the installed printers are the ones named in the
// JSPrintManager:Printers setting (none when it is not set), and each print job is written to the
// browser console with its printer and a short description of its content.
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Neodynamic.Blazor.Responses;

namespace Neodynamic.Blazor
{
    public enum JSPMWSStatus
    {
        Open,
        Closed,
        Blocked,
        WaitingForUserResponse
    }

    public class JSPrintManager
    {
        private readonly IJSRuntime jsRuntime;
        private readonly IConfiguration configuration;

        public JSPrintManager(IJSRuntime jsRuntime, IConfiguration configuration)
        {
            this.jsRuntime = jsRuntime;
            this.configuration = configuration;
        }

        public event Action OnStatusChanged;

        public event Action OnGetPrinters;

        public JSPMWSStatus Status { get; private set; } = JSPMWSStatus.Closed;

        /// <summary>Null until TryGetPrinters has run.</summary>
        public string[] Printers { get; private set; }

        /// <summary>
        /// The address, port and host would name the print manager to connect to; the stand-in
        /// has none to reach, so it is open as soon as it is started.
        /// </summary>
        public void Start(string licenseUrl, int port, string host, bool secure)
        {
            if (Status == JSPMWSStatus.Open)
                return;
            Status = JSPMWSStatus.Open;
            OnStatusChanged?.Invoke();
        }

        public void TryGetPrinters()
        {
            if (Status != JSPMWSStatus.Open)
                return;
            Printers = PrintersResponse.FromConfiguration(configuration).Printers;
            OnGetPrinters?.Invoke();
        }

        public async Task SendClientPrintJob(ClientPrintJob job)
        {
            ArgumentNullException.ThrowIfNull(job);
            if (Status != JSPMWSStatus.Open)
                throw new InvalidOperationException("The print manager is not connected.");
            var printer = job.ClientPrinter is InstalledPrinter installed && !string.IsNullOrEmpty(installed.PrinterName)
                ? installed.PrinterName
                : "default printer";
            await jsRuntime.InvokeVoidAsync("console.log", $"[JSPrintManager stand-in] print job to {printer}: {job.Describe()}");
        }
    }
}
