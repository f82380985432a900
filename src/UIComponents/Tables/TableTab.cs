/*
 * Renders one clickable tab linked to the enclosing TableLayout through a cascading parameter.
 * When parameters are set, it adds its name to the layout's Tabs. A click makes it the layout's
 * ActiveTab before invoking OnClick, and the "active" class appears while its Tab matches
 * ActiveTab.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GaldaTra.Common.UIComponents.Tables
{
    public class TableTab<TItem> : ComponentBase
    {
        [Parameter]
        public string Tab { get; set; } = string.Empty;

        public string PrevTab { get; set; } = string.Empty;

        [CascadingParameter]
        private TableLayout<TItem>? tableLayout { get; set; }

        [Parameter]
        public EventCallback OnClick { get; set; }

        public string Active
        {
            get
            {
                return Tab.Equals(tableLayout.ActiveTab) ? "active" : "";
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "tab " + Active);
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickHandler));
            builder.AddContent(3, Tab);
            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            // PrevTab keeps a re-render with the same name from adding it to Tabs again. An empty
            // name is never added.
            if (string.IsNullOrEmpty(Tab) || PrevTab == Tab)
                return;

            PrevTab = Tab;

            this.tableLayout?.Tabs.Add(Tab);
        }

        [Parameter]
        public RenderFragment ChildContent { get; set; }


        public async Task OnClickHandler()
        {
            // The tab becomes active before OnClick runs, so the callback already sees the new
            // ActiveTab.
            if ((object)tableLayout != null) tableLayout.ActiveTab = Tab;

            await OnClick.InvokeAsync();
        }
    }
}
