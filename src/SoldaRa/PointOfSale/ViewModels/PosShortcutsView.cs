/*
 * One keyboard shortcut: a key, which of Ctrl, Alt and Shift must be held with it, and the command
 * name and action mapped to that combination.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosShortcutsView
{
    public int Id { get; set; }
    public bool AltPressed { get; set; }
    public string CommandName { get; set; } = string.Empty;
    public bool CtrlPressed { get; set; }
    public string KeyboardKey { get; set; } = string.Empty;
    public bool ShiftPressed { get; set; }
    public string Action { get; set; } = string.Empty;
}
