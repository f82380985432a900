namespace GaldaTra.Common.ViewModels.POS;

public class PrinterView
{
    public bool IsPrintPaperless { get; set; }
    public List<LineView> Lines { get; set; } = new();
    public int Id { get; set; }
}
