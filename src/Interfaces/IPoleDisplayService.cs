namespace GaldaTra.Common.Interfaces;

/// <summary>
/// Represents an interface for interacting with a Pole Display device.
/// </summary>
public interface IPoleDisplayService
{
    /// <summary>
    /// Connects to the Pole Display asynchronously.
    /// </summary>
    /// <returns>A task representing the asynchronous operation. The task result contains a boolean indicating whether the connection was successful.</returns>
    Task<bool> ConnectAsync(string portName);

    /// <summary>
    /// Displays the specified price and total on the Pole Display asynchronously.
    /// </summary>
    /// <param name="price">The price to be displayed.</param>
    /// <param name="total">The total to be displayed.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    Task DisplayTextAsync(string price, string total);

    /// <summary>
    /// Disconnects from the Pole Display asynchronously.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    Task DisconnectAsync();
}
