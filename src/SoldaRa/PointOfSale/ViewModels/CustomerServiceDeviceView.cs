/*
 * A named device and its IP address.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class CustomerServiceDeviceView
{
    public int Id { get; set; }
    public string DeviceName { get; set; } = string.Empty;
    public string DeviceIpAddress { get; set; } = string.Empty;

    /// <summary>
    /// Holds only an int and strings, so the copy shares nothing with the original.
    /// </summary>
    public CustomerServiceDeviceView Clone() => (CustomerServiceDeviceView)MemberwiseClone();
}
