/*
 * Immutable record holding one error log entry; Error.ProcessError fills it and serializes it to
 * JSON as logger state, with CreatedDate stored as preformatted text.
 */
namespace GaldaTra.Common.LogViewModels
{
    public sealed record LogMessage
    {
        public long LogId { get; init; }
        public string LogLevel { get; init; } = string.Empty;
        public string Source { get; init; } = string.Empty;
        public string ExceptionMessage { get; init; } = string.Empty;
        public string StackTrace { get; init; } = string.Empty;
        public string CreatedDate { get; init; } = string.Empty;
        public long? UserId { get; init; } 
    }
}
