namespace GaldaTra.Common.Helper;

/// <summary>
/// Screen codes of the screens whose dictionary is read by name rather than by number.
/// </summary>
public static class OpenScreenID
{
    public const int WhatsAppLink = 250;
}
