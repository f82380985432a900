/*
 * A simpler paged table than TableLayout, with no tabs, no scroll mode and no cascade. Nothing in
 * it loads data when parameters change; Items is filled by Search, by GetNextItems, or by the
 * parent. Rows are TableBody components that pass double clicks up through RowClicked. The last
 * row fetches the next page from Url once it becomes visible, with paginationParams and metaData
 * tracking the cursor.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.UIComponents.Tables
{
    public class TableLayout2<TItem> : ComponentBase
    {
        [Parameter]
        public RenderFragment? TableHeader { get; set; }

        [Parameter]
        public RenderFragment<TItem>? TableRow { get; set; }

        [Parameter]
        public RenderFragment<TItem>? TableRow2 { get; set; }

        [Parameter]
        public bool NestedRow { get; set; } = false;

        [Inject]
        public HttpClientHelper httpClientHelper { get; set; }

        /// <summary>
        /// Because Items is a parameter, the list the parent passes is the same one that
        /// GetNextItems appends to and Search clears.
        /// </summary>
        [Parameter]
        public List<TItem>? Items { get; set; }

        [Parameter]
        public string Url { get; set; } = string.Empty;

        [Parameter]
        public int PageSize { get; set; } = 20;

        public PaginationParams paginationParams { get; set; } = new PaginationParams();
        [Parameter]
        public EventCallback<TItem> RowClicked { get; set; }

        public MetaData? metaData { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "table-container");
            builder.OpenElement(2, "table");

            builder.OpenElement(3, "thead");
            builder.OpenElement(4, "tr");
            // A blank leading header cell is added whenever TableRow2 is set, while rows add their
            // toggle cell based on NestedRow.
            if (TableRow2 != null)
            {
                builder.OpenComponent<TableHeaderColumn>(5);
                builder.CloseComponent();
            }
            builder.AddContent(6, TableHeader);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(7, "tbody");
            builder.AddAttribute(8, "class", "curved-bottom curved-top");
            // Items must be non-null when rendering. Each item's index marks the final row as the
            // one that loads more.
            foreach (var row in Items!.Select((value, i) => new { value, i }))
            {
                builder.OpenComponent<TableBody<TItem>>(9);
                // Each row's double click is wrapped for this component and passed up through
                // RowClicked with that row's item.
                builder.AddComponentParameter(10, "RowClicked", EventCallback.Factory.Create<TItem>(this, RowClicked));
                builder.AddComponentParameter(11, "value", row.value);
                builder.AddComponentParameter(12, "TableRow", TableRow);
                builder.AddComponentParameter(13, "TableRow2", TableRow2);
                builder.AddComponentParameter(14, "GetNextItems", EventCallback.Factory.Create(this, GetNextItems));
                builder.AddComponentParameter(15, "HasNestedData", NestedRow);
                builder.AddComponentParameter(16, "IsLastRow", row.i == Items.Count - 1);
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        public async Task GetNextItems()
        {
            if (String.IsNullOrEmpty(Url))
                return;

            // After the last page, a false HasNext blocks further requests until Search resets
            // metaData.
            if (metaData != null && !metaData.HasNext)
                return;

            // The paging fields are appended with "&", so Url needs its own query string. The
            // search text is escaped, and null is sent as empty.
            var result = await this.httpClientHelper.Get<PagedList<TItem>?>($"{Url}&PageNumber={paginationParams.PageNumber}&PageSize={PageSize}&SearchString={Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}");


            if (this.Items == null)
            {
                // When no list was passed in, the first page's list becomes Items.
                Items = result.List;
            }
            else
            {
                this.Items.AddRange(result.List);
            }

            this.metaData = result.MetaData;
            this.paginationParams.PageNumber++;
        }

        public async Task Search(string SearchString)
        {
            // Restarts at page 1 with the new text, then clears metaData and Items before
            // fetching.
            this.paginationParams.PageNumber = 1;
            this.paginationParams.SearchString = SearchString;
            this.metaData = null;
            Items.Clear();

            await GetNextItems();
        }
    }
}
