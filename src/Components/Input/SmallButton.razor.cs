/*
 * A button that shows a loading state while its awaited click callback runs.
 */
namespace GaldaTra.Common.Components.Input;

public partial class SmallButton
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    [Parameter]
    public bool isSubmit { get; set; } = false;

    public bool Loading { get; set; }

    public async Task HandleClick()
    {
        Loading = true;
        // Renders now so loading shows during the awaited callback.
        StateHasChanged();
        await OnClick.InvokeAsync();
        Loading = false;
    }

}
