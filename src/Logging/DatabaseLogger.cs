using Microsoft.Extensions.Logging;
using System.Text.Json;
using GaldaTra.Common.LogViewModels;

namespace GaldaTra.Common.Logging;
public class DatabaseLogger : ILogger
{
    private readonly LogWriter _logWriter;

    public DatabaseLogger(LogWriter logWriter)
    {
        _logWriter = logWriter;
    }

    IDisposable ILogger.BeginScope<TState>(TState state)
    {
        return null;
    }

    /// <summary>
    /// Only Error and Critical pass; every other level is dropped before any formatting.
    /// </summary>
    public bool IsEnabled(LogLevel logLevel)
    {
        switch (logLevel)
        {
            case LogLevel.Error:
            case LogLevel.Critical:
                return true;
            default:
                return false;
        }
    }

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
    {
        if (!IsEnabled(logLevel)) return;
        // The formatted text is parsed as a JSON LogMessage, so callers must log that shape. Log
        // returns without waiting for the queue write.
        Task.Run(async () => await _logWriter.Write(JsonSerializer.Deserialize<LogMessage>(formatter(state, exception))));
    }
}
