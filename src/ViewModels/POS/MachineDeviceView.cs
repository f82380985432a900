namespace GaldaTra.Common.ViewModels.POS;

public class MachineDeviceView
{
    public int DeviceTypeId { get; set; }
    public bool IsExtended { get; set; }
    public string DeviceName { get; set; } = string.Empty;
    public int Id { get; set; }
}
