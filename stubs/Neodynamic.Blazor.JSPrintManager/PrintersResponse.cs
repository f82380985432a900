// Stand-in for the Neodynamic.Blazor JSPrintManager package (not the real one): the printers
// reply, read from the JSPrintManager:Printers setting in place of a print manager.
using Microsoft.Extensions.Configuration;

namespace Neodynamic.Blazor.Responses
{
    internal class PrintersResponse
    {
        public string[] Printers { get; init; } = Array.Empty<string>();

        public static PrintersResponse FromConfiguration(IConfiguration configuration)
        {
            var printers = configuration?.GetSection("JSPrintManager:Printers").GetChildren()
                .Select(printer => printer.Value)
                .Where(name => !string.IsNullOrWhiteSpace(name))
                .ToArray();
            return new PrintersResponse { Printers = printers ?? Array.Empty<string>() };
        }
    }
}
