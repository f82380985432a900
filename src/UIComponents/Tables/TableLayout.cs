/*
 * Renders a paged table whose rows are fetched from Url through HttpClientHelper and appended to
 * Items one page at a time. OnParametersSetAsync starts a fresh search whenever Url changes. Each
 * item becomes a TableBody, and the last one calls GetNextItems when scrolled into view, so
 * loading continues as the user scrolls. The component cascades itself so that TableTab children
 * can add to Tabs and set ActiveTab. paginationParams and metaData hold the paging cursor shared
 * by Search and GetNextItems.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.UIComponents.Tables
{
    public class TableLayout<TItem> : ComponentBase
    {
        [Parameter]
        public List<TItem> Items { get; set; } = new List<TItem>();

        [Inject]
        public HttpClientHelper httpClientHelper { get; set; }


        [Parameter]
        public string Url { get; set; } = string.Empty;

        /// <summary>
        /// Holds the Url used for the last search; comparing against it keeps each parameter update
        /// from refetching.
        /// </summary>
        string PrevUrl = string.Empty;

        [Parameter]
        public int PageSize { get; set; } = 20;

        /// <summary>
        /// Paging metadata from the latest response. Null means no page has loaded since the last
        /// search, so GetNextItems skips the HasNext check.
        /// </summary>
        public MetaData? metaData { get; set; }

        public PaginationParams paginationParams { get; set; } = new PaginationParams();

        public List<string> Tabs { get; set; } = new List<string>();

        [Parameter]
        public bool Scrollable { get; set; } = false;

        [Parameter]
        public RenderFragment? TabsTemplate { get; set; }

        [Parameter]
        public RenderFragment? TableHeader { get; set; }

        [Parameter]
        public bool NestedRow { get; set; } = false;

        [Parameter]
        public RenderFragment<TItem>? TableRow { get; set; }

        [Parameter]
        public RenderFragment<TItem>? TableRow2 { get; set; }

        public bool HasExtraParams { get; set; } = false;
        public string? ActiveTab { get; set; } 

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The cascade has no name, so any descendant with a cascading TableLayout<TItem>
            // parameter, such as TableTab, receives this instance.
            builder.OpenComponent<CascadingValue<TableLayout<TItem>>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(layoutBuilder =>
            {
                var scrollClass = Scrollable ? "scroll" : "";

                layoutBuilder.OpenElement(3, "section");
                layoutBuilder.AddAttribute(4, "class", "table-container " + scrollClass);
                layoutBuilder.OpenElement(5, "table");
                layoutBuilder.AddAttribute(6, "class", scrollClass);
                layoutBuilder.OpenElement(7, "thead");
                layoutBuilder.AddAttribute(8, "class", scrollClass);

                if (TabsTemplate != null)
                {
                    layoutBuilder.OpenElement(9, "tr");
                    layoutBuilder.OpenElement(10, "td");
                    layoutBuilder.AddAttribute(11, "style", "width:100%");
                    layoutBuilder.AddAttribute(12, "class", "d-flex gap-2");
                    layoutBuilder.AddContent(13, TabsTemplate);
                    layoutBuilder.CloseElement();
                    layoutBuilder.CloseElement();
                }

                layoutBuilder.OpenElement(14, "tr");
                // With nested rows, an empty 5% header cell comes first, above each row's toggle
                // column.
                if (NestedRow)
                {
                    layoutBuilder.OpenComponent<TableHeaderColumn>(15);
                    layoutBuilder.AddComponentParameter(16, "Width", "5%");
                    layoutBuilder.CloseComponent();
                }
                layoutBuilder.AddContent(17, TableHeader);
                layoutBuilder.CloseElement();
                layoutBuilder.CloseElement();

                layoutBuilder.OpenElement(18, "tbody");
                layoutBuilder.AddAttribute(19, "class", Scrollable ? "scroll" : "curved-bottom");
                // Pairs each item with its index so the final item, at Items.Count - 1, is flagged
                // as the row that loads the next page. With 20 items, only index 19 gets
                // IsLastRow.
                foreach (var row in Items.Select((value, i) => new { value, i }))
                {
                    layoutBuilder.OpenComponent<TableBody<TItem>>(20);
                    layoutBuilder.AddComponentParameter(21, "value", row.value);
                    layoutBuilder.AddComponentParameter(22, "TableRow", TableRow);
                    layoutBuilder.AddComponentParameter(23, "TableRow2", TableRow2);
                    layoutBuilder.AddComponentParameter(24, "GetNextItems", EventCallback.Factory.Create(this, GetNextItems));
                    layoutBuilder.AddComponentParameter(25, "HasNestedData", NestedRow);
                    layoutBuilder.AddComponentParameter(26, "IsLastRow", row.i == Items.Count - 1);
                    layoutBuilder.CloseComponent();
                }
                layoutBuilder.CloseElement();

                layoutBuilder.CloseElement();
                layoutBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnParametersSetAsync()
        {
            await InvokeAsync(async () =>
            {
                // An unchanged Url stops here, so new values for other parameters, such as
                // PageSize, do not trigger a reload.
                if (PrevUrl == Url) return;

                PrevUrl = Url;

                this.paginationParams.PageSize = PageSize;

                // Restarts from page 1 using the current search string.
                await Search(paginationParams.SearchString);

                StateHasChanged();
            });
        }

        public async Task GetNextItems()
        {
            if (String.IsNullOrEmpty(Url))
                return;

            // Once the server reports no next page, further calls do nothing until Search clears
            // metaData.
            if (metaData != null && !metaData.HasNext)
                return;

            // The paging fields are appended with "&", so Url must already carry a query string.
            // The search text is escaped, and null is sent as empty.
            var result = await this.httpClientHelper.Get<PagedList<TItem>?>($"{Url}&PageNumber={paginationParams.PageNumber}&PageSize={PageSize}&SearchString={Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}");


            if (this.Items == null)
            {
                Items = result.List;
            }
            else
            {
                this.Items.AddRange(result.List);
            }

            this.metaData = result.MetaData;
            // Advances the cursor only after appending, so the next call requests the following
            // page; once page 1 is loaded, PageNumber becomes 2.
            this.paginationParams.PageNumber++;
        }

        public async Task Search(string SearchString)
        {
            this.paginationParams.PageNumber = 1;
            this.paginationParams.SearchString = SearchString;
            this.metaData = null;
            // Clearing Items and metaData before fetching makes the results start over instead of
            // appending to the old list.
            Items.Clear();

            await GetNextItems();
        }
    }
}
