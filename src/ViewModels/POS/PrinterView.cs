/*
 * Describes one printer: its id, name, operating system name, optional margins, paperless flags
 * and the lines it prints.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class PrinterView
{
    public bool IsPrintPaperless { get; set; }
    public List<LineView> Lines { get; set; } = new();
    public byte Id { get; set; }
    public bool IsPaperlessA4 { get; set; }
    public string PrinterName { get; set; } = string.Empty;
    public decimal? Margins { get; set; }
    public string OsName { get; set; } = string.Empty;

    /// <summary>
    /// The clone shares the Lines list with the original.
    /// </summary>
    public PrinterView Clone() => (PrinterView)MemberwiseClone();
}
