/*
 * Plugs the shared LogWriter into Microsoft.Extensions.Logging: every category gets a new
 * DatabaseLogger over the same writer, and disposing the provider releases nothing.
 */
using Microsoft.Extensions.Logging;

namespace GaldaTra.Common.Logging
{
    public sealed class ApplicationLoggerProvider : ILoggerProvider
    {
        readonly LogWriter _logWriter;

        public ApplicationLoggerProvider(LogWriter logWriter)
        {
            _logWriter = logWriter;
        }

        public ILogger CreateLogger(string categoryName)
        {
            return new DatabaseLogger(_logWriter);
        }

        public void Dispose()
        {
        }
    }
}
