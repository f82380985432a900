namespace GaldaTra.Common.Services;

/// <summary>
/// Whether a screen is busy loading, for the duration between ShowLoading and HideLoading.
/// </summary>
public class LoadingService
{
    public bool IsLoading { get; private set; }

    public void ShowLoading() => IsLoading = true;

    public void HideLoading() => IsLoading = false;
}
