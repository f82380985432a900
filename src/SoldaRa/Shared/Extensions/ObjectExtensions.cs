namespace SoldaRa.Shared.Extensions;

public static class ObjectExtensions
{
    /// <summary>
    /// The value of a public property read by name; default when the object is null, has no such
    /// property, or the value is not a T.
    /// </summary>
    public static T TryGetValue<T>(this object source, string propertyName)
        => source?.GetType().GetProperty(propertyName)?.GetValue(source) is T value ? value : default;
}
