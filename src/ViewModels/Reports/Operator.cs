/*
 * A selectable option: a byte Id paired with its Type text, with no logic.
 */
namespace GaldaTra.Common.ViewModels.Reports;

public class Operator
{
    public byte Id { get; set; }

    public string Type { get; set; } = string.Empty;
}
