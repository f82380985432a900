namespace GaldaTra.Common.ViewModels.POS;

public class PrinterView
{
    public bool IsPrintPaperless { get; set; }
    public List<LineView> Lines { get; set; } = new();
    public int Id { get; set; }
    public bool IsPaperlessA4 { get; set; }
    public string PrinterName { get; set; } = string.Empty;
    public decimal? Margins { get; set; }
}
