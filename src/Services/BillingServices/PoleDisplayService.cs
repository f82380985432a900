using GaldaTra.Common.Interfaces;

namespace GaldaTra.Common.Services.BillingServices;

/// <summary>
/// Plain stand-in for the customer pole display on a serial port: the two lines it would show are
/// written to the browser console while it is connected.
/// </summary>
public class PoleDisplayService(IJSRuntime jsRuntime) : IPoleDisplayService
{
    private string? _portName;

    public Task<bool> ConnectAsync(string portName)
    {
        _portName = portName;
        return Task.FromResult(true);
    }

    public async Task DisplayTextAsync(string price, string total)
    {
        if (_portName is not null)
        {
            await jsRuntime.InvokeVoidAsync("console.log", $"[pole display {_portName}] {price} | {total}");
        }
    }

    public Task DisconnectAsync()
    {
        _portName = null;
        return Task.CompletedTask;
    }
}
