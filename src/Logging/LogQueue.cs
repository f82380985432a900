/*
 * Buffers log messages in memory between the code that writes them and the code that reads them.
 */
using System.Threading.Channels;
using GaldaTra.Common.LogViewModels;

namespace GaldaTra.Common.Logging
{
    public class LogQueue
    {
        /// <summary>
        /// Unbounded, so writes never wait for space; SingleReader promises the channel only one
        /// consumer reads at a time.
        /// </summary>
        readonly Channel<LogMessage> _channel = Channel.CreateUnbounded<LogMessage>(new UnboundedChannelOptions() { SingleReader = true });

        public ValueTask WriteLog(LogMessage message, CancellationToken token = default)
        {
            return _channel.Writer.WriteAsync(message, token);
        }

        public IAsyncEnumerable<LogMessage> ReadLogs(CancellationToken token = default)
        {
            return _channel.Reader.ReadAllAsync(token);
        }
    }
}
