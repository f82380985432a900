/*
 * A named machine and its devices; in the POS store, deleting a machine also deletes its devices.
 */
using GaldaTra.Common.ViewModels.POS;

namespace SoldaRa.PointOfSale.ViewModels;

public class PosMachineView
{
    public int Id { get; set; }
    public string MachineName { get; set; } = string.Empty;
    public List<MachineDeviceView> MachineDevices { get; set; } = new();
}
