// Stand-in for Syncfusion Blazor (not the real package): the list view (a plain list of its
// data) and the dropdown button with its menu items.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Lists
{
    public class SfListView<TValue> : SfBaseComponent
    {
        [Parameter] public IEnumerable<TValue> DataSource { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "div", "e-listview");
            b.AddContent(10, ChildContent);
            b.OpenElement(20, "ul");
            b.AddAttribute(21, "class", "e-list-parent");
            foreach (var item in DataSource ?? Enumerable.Empty<TValue>())
            {
                b.OpenElement(22, "li");
                b.AddAttribute(23, "class", "e-list-item");
                b.AddContent(24, DataOperations.Text(item));
                b.CloseElement();
            }
            b.CloseElement();
            b.CloseElement();
        }
    }

    /// <summary>
    /// Empty here, so its field mappings are not read and each item shows as DataOperations.Text of
    /// the whole item, whereas the real list view takes item text and ids from these field
    /// settings.
    /// </summary>
    public class ListViewFieldSettings<TValue> : ComponentBase
    {
    }
}

namespace Syncfusion.Blazor.SplitButtons
{
    public class MenuEventArgs
    {
        public DropDownMenuItem Item { get; set; }
    }

    /// <summary>A button that opens a list of items; picking one raises ItemSelected.</summary>
    public class SfDropDownButton : SfBaseComponent
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public bool Disabled { get; set; }

        internal DropDownButtonEvents Events;
        /// <summary>
        /// The popup here closes only on a second button click or a pick, while the real dropdown
        /// button also closes it when the user clicks elsewhere.
        /// </summary>
        private bool _open;

        internal async Task Select(DropDownMenuItem item)
        {
            _open = false;
            if (Events != null) await Events.ItemSelected.InvokeAsync(new MenuEventArgs { Item = item });
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "div", "e-dropdown-btn-wrapper");
            b.OpenElement(10, "button");
            b.AddAttribute(11, "type", "button");
            b.AddAttribute(12, "class", "e-btn e-dropdown-btn");
            if (Disabled) b.AddAttribute(13, "disabled", true);
            b.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _open = !_open));
            b.CloseElement();
            b.OpenElement(20, "ul");
            b.AddAttribute(21, "class", "e-dropdown-popup");
            if (!_open) b.AddAttribute(22, "hidden", true);
            b.OpenComponent<CascadingValue<SfDropDownButton>>(23);
            b.AddAttribute(24, "Value", this);
            b.AddAttribute(25, "IsFixed", true);
            b.AddAttribute(26, "ChildContent", ChildContent);
            b.CloseComponent();
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class DropDownMenuItems : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class DropDownMenuItem : ComponentBase
    {
        [CascadingParameter] internal SfDropDownButton Button { get; set; }
        [Parameter] public string Text { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "li");
            b.AddMultipleAttributes(1, Attributes);
            b.AddAttribute(2, "class", "e-item");
            if (Id != null) b.AddAttribute(3, "id", Id);
            if (Button != null) b.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Button.Select(this)));
            b.AddContent(7, Text);
            b.CloseElement();
        }
    }

    public class DropDownButtonEvents : ComponentBase
    {
        [CascadingParameter] internal SfDropDownButton Button { get; set; }
        [Parameter] public EventCallback<MenuEventArgs> ItemSelected { get; set; }
        protected override void OnInitialized() { if (Button != null) Button.Events = this; }
    }
}
