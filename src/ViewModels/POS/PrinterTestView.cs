/*
 * Groups printed lines into header, footer and replacement footer lists, each empty at first.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class PrinterTestView
{
    public List<LineView> HeaderLines { get; set; } = new();
    public List<LineView> FooterLines { get; set; } = new();
    public List<LineView> ReplacementFooterLines { get; set; } = new();
}
