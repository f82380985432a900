namespace SoldaRa.Shared.Extensions;

/// <summary>
/// Null-or-empty checks written as extension calls on strings and sequences.
/// </summary>
public static class CollectionExtensions
{
    public static bool IsNullOrEmpty(this string? value) => string.IsNullOrEmpty(value);

    public static bool IsNullOrEmpty<T>(this IEnumerable<T>? source) => source is null || !source.Any();

    /// <summary>
    /// Each item with its position, counted from 0.
    /// </summary>
    public static IEnumerable<(T Item, int Index)> Enumerate<T>(this IEnumerable<T> source) => source.Select((item, index) => (item, index));
}
