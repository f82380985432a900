/*
 * Carries two device counts and a bool set by whoever fills it, not computed here.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class AllowedMachinesView
{
    public int AllowedNumberofDevices { get; set; }
    public int ExistingMachines { get; set; }
    public bool IsWithinAllowedLimit { get; set; }
}
