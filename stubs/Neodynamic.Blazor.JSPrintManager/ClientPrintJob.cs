// Stand-in for the Neodynamic.Blazor JSPrintManager package (not the real one): a print job, the
// printer it goes to, and its content (raw printer commands and files).
namespace Neodynamic.Blazor
{
    public class ClientPrintJob
    {
        public ClientPrinter ClientPrinter { get; set; } = new DefaultPrinter();

        /// <summary>Raw commands sent to the printer as they are, e.g. ZPL or ESC/POS.</summary>
        public string PrinterCommands { get; set; }

        public List<PrintFile> PrintFiles { get; } = new();

        public void GenerateUniqueId()
        {
        }

        internal string Describe()
        {
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(PrinterCommands))
                parts.Add($"{PrinterCommands.Length} characters of printer commands: {PrinterCommands.Split('\n')[0].Trim()}");
            parts.AddRange(PrintFiles.Select(file => file.Describe()));
            return parts.Count == 0 ? "empty" : string.Join("; ", parts);
        }
    }

    public abstract class ClientPrinter
    {
    }

    public class DefaultPrinter : ClientPrinter
    {
    }

    public class InstalledPrinter : ClientPrinter
    {
        public string PrinterName { get; set; } = string.Empty;
    }

    public enum FileSourceType
    {
        Content
    }

    public abstract class PrintFile
    {
        public FileSourceType FileContentType { get; set; }

        /// <summary>The file's bytes in base64.</summary>
        public string FileContent { get; set; } = string.Empty;

        public string FileName { get; set; } = string.Empty;

        public int Copies { get; set; } = 1;

        internal virtual string Describe() => $"{FileName} ({(FileContent ?? string.Empty).Length * 3 / 4} bytes), {Copies} copies";
    }

    public class PrintFilePDF : PrintFile
    {
        public int PrintScale { get; set; } = 100;

        internal override string Describe() => $"PDF {base.Describe()}, scale {PrintScale}%";
    }
}
