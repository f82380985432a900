/*
 * Describes one shift: its id, closed flag, sequence and location names, start date and users.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class ShiftView
{
    public int Id { get; set; }
    public bool IsClosed { get; set; }
    public string SequenceName { get; set; } = string.Empty;
    public string LocationName { get; set; } = string.Empty;
    public DateTime StartingDate { get; set; }
    public List<ShiftUserView> ShiftUsers { get; set; } = new();
}
