using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Logging;

/// <summary>
/// Background job that App starts: it reads the log entries DatabaseLogger queues and posts each
/// one to the server, until App stops it.
/// </summary>
public class LoggerJob(LogReader logReader, HttpClientHelper httpClientHelper)
{
    private CancellationTokenSource? _cancellation;

    public Task Start()
    {
        _cancellation = new CancellationTokenSource();
        _ = Run(_cancellation.Token);
        return Task.CompletedTask;
    }

    public void Stop() => _cancellation?.Cancel();

    private async Task Run(CancellationToken token)
    {
        try
        {
            await foreach (var log in logReader.Read(token))
            {
                try
                {
                    await httpClientHelper.Add("api/Logs", log);
                }
                catch (Exception ex)
                {
                    // A log that cannot be sent is dropped, so logging never fails the app.
                    Console.WriteLine(ex.Message);
                }
            }
        }
        catch (OperationCanceledException)
        {
        }
    }
}
