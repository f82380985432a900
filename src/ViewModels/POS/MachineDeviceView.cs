/*
 * Describes one device of a machine: its type, name, port, number, optional printer id and lines
 * per page, connection state, and an optional margin for each side.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class MachineDeviceView
{
    public int DeviceTypeId { get; set; }
    public bool IsExtended { get; set; }
    public string DeviceName { get; set; } = string.Empty;
    public int Id { get; set; }

    /// <summary>
    /// Every member is a value type or a string, so the clone shares nothing with the original.
    /// </summary>
    public MachineDeviceView Clone() => (MachineDeviceView)MemberwiseClone();
    public string DeviceTypeName { get; set; } = string.Empty;
    public byte? PrinterId { get; set; }
    public int Port { get; set; }
    public int Number { get; set; }
    public short? LinesPerPage { get; set; }
    public bool IsConnected { get; set; }
    public double? TopMargin { get; set; }
    public double? BottomMargin { get; set; }
    public double? LeftMargin { get; set; }
    public double? RightMargin { get; set; }
    public string Message { get; set; } = string.Empty;
}
