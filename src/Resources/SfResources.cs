namespace GaldaTra.Common.Resources;

/// <summary>
/// The resource set that SyncfusionLocalizer reads component text from (SfResources.resx beside
/// this file); a key it does not hold falls back to the key itself.
/// </summary>
public static class SfResources
{
    public static System.Resources.ResourceManager ResourceManager { get; } =
        new("GaldaTra.Common.Resources.SfResources", typeof(SfResources).Assembly);
}
