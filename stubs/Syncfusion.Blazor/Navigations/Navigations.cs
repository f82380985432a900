// Stand-in for Syncfusion Blazor (not the real package): tabs, toolbar, breadcrumb and carousel,
// rendered as plain HTML (a tab strip with the selected item's content, a row of item templates, a list
// of links, one slide at a time).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Navigations
{
    public enum ItemType { Button, Input }
    public enum ItemAlign { Left, Center, Right }
    public enum ContentLoad { Dynamic, Demand }
    public enum BreadcrumbOverflowMode { Hidden, Scroll, None }

    public class ItemModel
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string PrefixIcon { get; set; }
        public string TooltipText { get; set; }
        public ItemAlign Align { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class MenuItem
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string IconCss { get; set; }
        public bool Separator { get; set; }
        public bool Disabled { get; set; }
    }

    public class ClickEventArgs
    {
        public ItemModel Item { get; set; }
        public bool Cancel { get; set; }
    }

    public class SelectingEventArgs
    {
        public bool IsSwiped { get; set; }
        public bool Cancel { get; set; }
    }

    // ---- Tabs ----

    public class SfTab : SfBaseComponent
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public int SelectedItem { get; set; }
        [Parameter] public EventCallback<int> SelectedItemChanged { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public ContentLoad LoadOn { get; set; }

        internal readonly List<TabItem> Items = new();
        internal TabEvents Events;

        internal void Changed() => StateHasChanged();

        private async Task SelectAsync(int index)
        {
            // Only a Selecting event is raised, and it comes before the change; TabEvents here has
            // no Selected event, which Syncfusion raises after a tab has been selected.
            if (index == SelectedItem || index < 0 || index >= Items.Count) return;
            var args = new SelectingEventArgs();
            if (Events != null) await Events.Selecting.InvokeAsync(args);
            if (args.Cancel) return;
            SelectedItem = index;
            await SelectedItemChanged.InvokeAsync(index);
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "div", "e-tab", Height != null ? $"height:{Height}" : null);
            b.OpenComponent<CascadingValue<SfTab>>(10);
            b.AddAttribute(11, "Value", this);
            b.AddAttribute(12, "IsFixed", true);
            b.AddAttribute(13, "ChildContent", ChildContent);
            b.CloseComponent();
            b.OpenElement(20, "div");
            b.AddAttribute(21, "class", "e-tab-header");
            b.AddAttribute(22, "role", "tablist");
            foreach (var item in Items)
            {
                var index = Items.IndexOf(item);
                b.OpenElement(23, "button");
                b.AddAttribute(24, "type", "button");
                b.AddAttribute(25, "role", "tab");
                b.AddAttribute(26, "class", index == SelectedItem ? "e-toolbar-item e-active" : "e-toolbar-item");
                b.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectAsync(index)));
                if (item.HeaderTemplate != null) b.AddContent(29, item.HeaderTemplate);
                else b.AddContent(30, item.Header?.Text);
                b.CloseElement();
            }
            b.CloseElement();
            b.OpenElement(40, "div");
            b.AddAttribute(41, "class", "e-content");
            // LoadOn is ignored, so only the selected item's content is ever in the page, as with
            // Dynamic; with Demand, Syncfusion keeps the content of tabs already visited loaded.
            for (int i = 0; i < Items.Count; i++)
            {
                if (i != SelectedItem) continue;
                b.OpenElement(42, "div");
                b.SetKey(Items[i]);
                b.AddAttribute(43, "class", i == SelectedItem ? "e-item e-active" : "e-item");
                b.AddAttribute(44, "role", "tabpanel");
                b.OpenComponent<TabContent>(45);
                b.AddAttribute(46, nameof(TabContent.Item), Items[i]);
                b.CloseComponent();
                b.CloseElement();
            }
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class TabItems : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class TabItem : ComponentBase, IDisposable
    {
        [CascadingParameter] internal SfTab Tab { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public RenderFragment HeaderTemplate { get; set; }
        [Parameter] public RenderFragment ContentTemplate { get; set; }
        [Parameter] public TabHeader Header { get; set; }

        private string _shape;
        internal TabContent Content;

        protected override void OnInitialized() { Tab?.Items.Add(this); }

        // The tab re-renders only when what it shows of the item changed (not on every pass, which would loop).
        // The tab draws the content before its items take their parameters, so the content is drawn again
        // here with the ContentTemplate just given.
        protected override void OnParametersSet()
        {
            var shape = $"{HeaderTemplate != null}|{Header?.Text}";
            if (shape != _shape) { _shape = shape; Tab?.Changed(); }
            else Content?.Changed();
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<TabItem>>(0);
            b.AddAttribute(1, "Value", this);
            b.AddAttribute(2, "IsFixed", true);
            b.AddAttribute(3, "ChildContent", ChildContent);
            b.CloseComponent();
        }

        public void Dispose() { Tab?.Items.Remove(this); Tab?.Changed(); }
    }

    /// <summary>The selected item's ContentTemplate, which the item draws again when it changes.</summary>
    internal class TabContent : ComponentBase
    {
        [Parameter] public TabItem Item { get; set; }
        protected override void OnParametersSet() => Item.Content = this;
        internal void Changed() => StateHasChanged();
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, Item.ContentTemplate);
    }

    public class TabHeader : ComponentBase
    {
        [CascadingParameter] internal TabItem Item { get; set; }
        [Parameter] public string Text { get; set; }

        protected override void OnParametersSet()
        {
            if (Item != null && Item.Header?.Text != Text) { Item.Header = this; Item.Tab?.Changed(); }
        }
    }

    public class TabEvents : ComponentBase
    {
        [CascadingParameter] internal SfTab Tab { get; set; }
        [Parameter] public EventCallback<SelectingEventArgs> Selecting { get; set; }
        protected override void OnInitialized() { if (Tab != null) Tab.Events = this; }
    }

    public class TabAnimationSettings : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class TabAnimationNext : ComponentBase
    {
        [Parameter] public AnimationEffect Effect { get; set; }
    }

    public class TabAnimationPrevious : ComponentBase
    {
        [Parameter] public AnimationEffect Effect { get; set; }
    }

    // ---- Toolbar ----

    public class SfToolbar : SfBaseComponent
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal readonly List<ToolbarItem> Items = new();
        internal void Changed() => StateHasChanged();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "div", "e-toolbar");
            b.AddAttribute(6, "role", "toolbar");
            b.OpenComponent<CascadingValue<SfToolbar>>(10);
            b.AddAttribute(11, "Value", this);
            b.AddAttribute(12, "IsFixed", true);
            b.AddAttribute(13, "ChildContent", ChildContent);
            b.CloseComponent();
            // Each item shows only its Template. Type is ignored, so a Button item gets no button
            // of its own, whereas Syncfusion draws a button for it.
            foreach (var align in new[] { ItemAlign.Left, ItemAlign.Center, ItemAlign.Right })
            {
                b.OpenElement(20, "div");
                b.AddAttribute(21, "class", $"e-toolbar-{align.ToString().ToLowerInvariant()}");
                foreach (var item in Items.Where(i => i.Align == align))
                {
                    b.OpenElement(22, "div");
                    b.SetKey(item);
                    b.AddAttribute(23, "class", "e-toolbar-item");
                    if (item.Template != null) b.AddContent(25, item.Template);
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    public class ToolbarItems : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class ToolbarItem : ComponentBase, IDisposable
    {
        [CascadingParameter] internal SfToolbar Toolbar { get; set; }
        [Parameter] public ItemType Type { get; set; }
        [Parameter] public ItemAlign Align { get; set; }
        [Parameter] public RenderFragment Template { get; set; }

        private string _shape;

        protected override void OnInitialized() => Toolbar?.Items.Add(this);

        protected override void OnParametersSet()
        {
            var shape = $"{Align}";
            if (shape != _shape) { _shape = shape; Toolbar?.Changed(); }
        }
        public void Dispose() => Toolbar?.Items.Remove(this);
    }

    // ---- Breadcrumb ----

    public class SfBreadcrumb : SfBaseComponent
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public BreadcrumbOverflowMode OverflowMode { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "nav", "e-breadcrumb");
            b.AddAttribute(6, "aria-label", "breadcrumb");
            b.OpenElement(10, "ol");
            // OverflowMode is ignored and no separators are drawn between the items; Syncfusion
            // places a separator between breadcrumb items.
            b.AddContent(11, ChildContent);
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class BreadcrumbItems : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class BreadcrumbItem : ComponentBase
    {
        [Parameter] public string Text { get; set; }
        [Parameter] public string Url { get; set; }
        [Parameter] public string IconCss { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "li");
            b.AddAttribute(1, "class", "e-breadcrumb-item");
            b.OpenElement(2, Url != null ? "a" : "span");
            if (Url != null) b.AddAttribute(3, "href", Url);
            if (IconCss != null) { b.OpenElement(4, "span"); b.AddAttribute(5, "class", IconCss); b.CloseElement(); }
            b.AddContent(6, Text);
            b.CloseElement();
            b.CloseElement();
        }
    }

    // ---- Carousel ----

    public class SfCarousel : SfBaseComponent
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public RenderFragment CarouselItems { get; set; }
        [Parameter] public bool ShowIndicators { get; set; } = true;
        [Parameter] public int SelectedIndex { get; set; }

        internal readonly List<CarouselItem> Items = new();
        internal void Changed() => StateHasChanged();

        /// <summary>
        /// Go wraps around past either end and sets SelectedIndex without raising any change event.
        /// No timer advances the slides, whereas Syncfusion's carousel plays automatically by
        /// default.
        /// </summary>
        private void Go(int index)
        {
            if (Items.Count == 0) return;
            SelectedIndex = (index + Items.Count) % Items.Count;
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "div", "e-carousel");
            b.OpenComponent<CascadingValue<SfCarousel>>(10);
            b.AddAttribute(11, "Value", this);
            b.AddAttribute(12, "IsFixed", true);
            b.AddAttribute(13, "ChildContent", ChildContent + CarouselItems);
            b.CloseComponent();
            if (Items.Count > 0)
            {
                var index = Math.Clamp(SelectedIndex, 0, Items.Count - 1);
                b.OpenElement(20, "div");
                b.AddAttribute(21, "class", "e-carousel-item e-active");
                b.AddContent(22, Items[index].ItemTemplate?.Invoke(Items[index].Content) ?? Items[index].ChildContent);
                b.CloseElement();
                b.OpenElement(23, "button");
                b.AddAttribute(24, "type", "button");
                b.AddAttribute(25, "class", "e-previous");
                b.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Go(index - 1)));
                b.AddContent(27, "‹");
                b.CloseElement();
                b.OpenElement(28, "button");
                b.AddAttribute(29, "type", "button");
                b.AddAttribute(30, "class", "e-next");
                b.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Go(index + 1)));
                b.AddContent(32, "›");
                b.CloseElement();
                if (ShowIndicators)
                    for (int i = 0; i < Items.Count; i++)
                    {
                        var target = i;
                        b.OpenElement(33, "button");
                        b.AddAttribute(34, "type", "button");
                        b.AddAttribute(35, "class", i == index ? "e-indicator e-active" : "e-indicator");
                        b.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Go(target)));
                        b.CloseElement();
                    }
            }
            b.CloseElement();
        }
    }

    public class CarouselItem : ComponentBase, IDisposable
    {
        [CascadingParameter] internal SfCarousel Carousel { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        /// <summary>The item's data, handed to ItemTemplate as its context.</summary>
        [Parameter] public object Content { get; set; }
        [Parameter] public RenderFragment<object> ItemTemplate { get; set; }

        protected override void OnInitialized() { Carousel?.Items.Add(this); Carousel?.Changed(); }
        public void Dispose() { Carousel?.Items.Remove(this); Carousel?.Changed(); }
    }
}
