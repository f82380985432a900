namespace GaldaTra.Common.Classes.Enums;

public static class Enums
{
    /// <summary>
    /// The documents a posted document can be returned by, as their document type ids.
    /// </summary>
    public enum PartsOfPO : byte
    {
        PiurchaseReturn = 19,
        SalesReturn = 30,
    }
}
