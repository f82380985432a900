/*
 * Exposes the consuming side: enumerating Read takes each message off the shared LogQueue as it
 * arrives.
 */
using GaldaTra.Common.LogViewModels;

namespace GaldaTra.Common.Logging
{
    public class LogReader
    {
        readonly LogQueue _queue;

        public LogReader(LogQueue queue)
        {
            _queue = queue;
        }

        public IAsyncEnumerable<LogMessage> Read(CancellationToken token = default)
        {
            return _queue.ReadLogs(token);
        }
    }
}
