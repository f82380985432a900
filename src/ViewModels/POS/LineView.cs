/*
 * Describes one printed line: its text, font, size, bold flag and line type.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class LineView
{
    public string Font { get; set; } = string.Empty;
    public double FontSize { get; set; }
    public int Id { get; set; }
    public bool IsBold { get; set; }
    public string LineText { get; set; } = string.Empty;
    public int LineTypeId { get; set; }
    public string LineTypeName { get; set; } = string.Empty;

    /// <summary>
    /// Clone is a full copy, since every member is a value type or an immutable string.
    /// </summary>
    public LineView Clone() => (LineView)MemberwiseClone();
}
