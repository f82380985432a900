/*
 * A generic list selector that remembers the clicked item and reports it through OnSelect; each
 * item renders through the supplied template.
 */
namespace GaldaTra.Common.Components.Input;

public partial class Selector<TItem>
{
    [Parameter]
    public string DefaultMessage { get; set; }

    [Parameter]
    public EventCallback<TItem> OnSelect { get; set; }

    [Parameter]
    public IEnumerable<TItem> Items { get; set; }

    [Parameter]
    public RenderFragment<TItem> ItemComp { get; set; }

    public TItem Selecteditem { get; set; }

    public void ItemClicked(TItem item)
    {
        Selecteditem = item;
        OnSelect.InvokeAsync(Selecteditem);
    }
}
