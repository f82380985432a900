/*
 * Describes one user's place in a shift: ids and names for the shift, user and machine, plus the
 * location, date, status and opening balance, and that balance broken down by denomination.
 */
using GaldaTra.Common.Models.POS;

namespace GaldaTra.Common.ViewModels.POS;

public class ShiftUserView
{
    /// <summary>
    /// A fresh Guid for each new instance keeps new rows apart while Id is still 0.
    /// </summary>
    public Guid TempKey { get; set; } = Guid.NewGuid();
    public int Id { get; set; }
    public int ShiftId { get; set; }
    public int? UserId { get; set; }
    public string UserName { get; set; } = string.Empty;
    public int? MachineId { get; set; }
    public string MachineName { get; set; } = string.Empty;
    public string SequenceName { get; set; } = string.Empty;
    public string ShiftLocation { get; set; } = string.Empty;
    public DateTime Date { get; set; }
    public byte StatusId { get; set; }
    public double OpeningBalance { get; set; }
    public List<ShiftUsersOpeningBalanceView> OpeningBalaceByDenomination { get; set; } = new();

    /// <summary>
    /// Shallow copy: the clone keeps the same TempKey and shares the OpeningBalaceByDenomination
    /// list with the original.
    /// </summary>
    public ShiftUserView Clone() => (ShiftUserView)MemberwiseClone();
}
