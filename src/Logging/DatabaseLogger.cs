using Microsoft.Extensions.Logging;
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
        // A LogMessage state is queued as it is; any other state becomes an entry holding the
        // formatted text. Log returns without waiting for the queue write.
        Task.Run(async () => await _logWriter.Write(state as LogMessage ?? new LogMessage { LogLevel = logLevel.ToString(), ExceptionMessage = formatter(state, exception), StackTrace = exception?.StackTrace ?? string.Empty, CreatedDate = DateTime.Now.ToString() }));
    }
}
