/*
 * Lists a print template by int id and name, with a default flag.
 */
namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class ReportTemplatePrintView
{
    public int Id { get; set; }
    public string TemplateName { get; set; } = string.Empty;
    public bool IsDefault { get; set; }
}
