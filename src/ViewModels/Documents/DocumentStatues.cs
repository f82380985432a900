/*
 * Wraps a byte enum whose only value, Draft, is numbered 1.
 */
namespace GaldaTra.Common.ViewModels.Documents;

public static class DocumentStatues
{
    public enum Type : byte
    {
        Draft = 1,
    }
}
