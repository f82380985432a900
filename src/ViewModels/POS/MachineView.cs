namespace GaldaTra.Common.ViewModels.POS;

public class MachineView
{
    public int Id { get; set; }
    public string MachineName { get; set; } = string.Empty;
}
