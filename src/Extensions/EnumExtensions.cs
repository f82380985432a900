namespace GaldaTra.Common.Extensions;

public static class EnumExtensions
{
    /// <summary>
    /// The id an enum value stands for; the callers compare and assign it as a byte id.
    /// </summary>
    public static byte ToInt(this Enum value) => Convert.ToByte(value);
}
