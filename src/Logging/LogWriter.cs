/*
 * Exposes the producing side, so loggers can add messages to the shared LogQueue without seeing
 * its reader.
 */
using GaldaTra.Common.LogViewModels;

namespace GaldaTra.Common.Logging
{
    public class LogWriter
    {
        readonly LogQueue _queue;

        public LogWriter(LogQueue queue)
        {
            _queue = queue;
        }

        public ValueTask Write(LogMessage message, CancellationToken token = default)
        {
            return _queue.WriteLog(message, token);
        }
    }
}
