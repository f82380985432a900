namespace GaldaTra.Common.Services;

/// <summary>
/// Shared loading state registered for the screens; they add the members they use.
/// </summary>
public class LoadingService
{
}
