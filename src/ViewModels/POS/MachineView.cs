/*
 * Names one machine, with remarks and its list of devices.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class MachineView
{
    public int Id { get; set; }
    public string MachineName { get; set; } = string.Empty;
    public string Remarks { get; set; } = string.Empty;
    public List<MachineDeviceView> MachineDevices { get; set; } = new();

    /// <summary>
    /// Shallow copy: the clone shares MachineDevices with the original, so list edits show on both.
    /// </summary>
    public MachineView Clone() => (MachineView)MemberwiseClone();
}
