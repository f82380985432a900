/*
 * This is a Syncfusion data adaptor for incremental loading: each read fetches the next page from
 * Url and adds it to DataList, so the returned list grows across calls. Paging state is kept in
 * paginationParams. The page number goes up after each successful fetch. It goes back to 1, with
 * DataList emptied, when the search text changes, when ResetPageNumber is set, or when ResetData
 * is called. The component cascades itself to its child content, and exceptions are logged and
 * then rethrown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.RequestViewModel;

namespace GaldaTra.Common.Components.SyncfusionAdaptors
{
    public class CustomAdaptor<TItem> : DataAdaptor<TItem>
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<CustomAdaptor<TItem>>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(3, ChildContent)));
            builder.CloseComponent();
        }

        [Parameter]
        [JsonIgnore]
        public RenderFragment? ChildContent { get; set; }

        [Parameter]
        public string Url { get; set; } = string.Empty;

        /// <summary>
        /// This page size is sent on every read, and the request's own Skip and Take are not used.
        /// </summary>
        [Parameter]
        public int Amount { get; set; } = 20;

        [Parameter]
        [Inject]
        public HttpClientHelper httpClientHelper { get; set; }

        [Parameter]
        public bool ExtraParamsIncluded { get; set; } = false;

        /// <summary>
        /// This object keeps the page number and the last search string between reads, and the next
        /// read compares its search text against that string.
        /// </summary>
        public PaginationParams paginationParams { get; set; } = new PaginationParams();

        public SoldaRa.Shared.ResponseDto.MetaData metaData { get; set; } = new();

        public List<TItem> DataList { get; set; } = new List<TItem>();

        [Parameter]
        public bool ResetPageNumber { get; set; }

        public async override Task<object> ReadAsync(DataManagerRequest dm, string key = null!)
        {
            try
            {
                // When ResetPageNumber is set, every read starts again from page 1 with an empty
                // DataList.
                if (ResetPageNumber)
                {
                    paginationParams.PageNumber = 1;
                    DataList = new();
                }

                paginationParams.PageSize = Amount;

                var searchString = string.Empty;

                try
                {
                    if (dm.Where != null)
                        searchString = dm?.Where[0]?.value?.ToString() ?? string.Empty;

                }
                catch (Exception)
                {
                    searchString = string.Empty;
                }


                // A different search text starts paging over: after pages 1 and 2 for "ab", typing
                // "abc" clears DataList and requests page 1.
                if (paginationParams.SearchString != searchString)
                {
                    paginationParams.PageNumber = 1;
                    DataList = new();
                }

                paginationParams.SearchString = searchString;

                var data = await httpClientHelper.Get<Common.ViewModels.ResponseDto.PagedList<TItem>>(
                $"{Url}{(!ExtraParamsIncluded ? "?" : "&")}" +
                $"SearchString={Uri.EscapeDataString(paginationParams.SearchString ?? string.Empty)}" +
                $"&PageNumber={paginationParams.PageNumber}" +
                $"&PageSize={paginationParams.PageSize}"

                , true);

                // The page number goes up only after the fetch succeeds, so a request that throws
                // asks for the same page again on the next read.
                paginationParams.PageNumber++;

                // The rows pile up across reads: with Amount 20, three reads leave up to 60 rows
                // in DataList, while Count reports the server's total.
                DataList.AddRange(data.List);

                // When RequiresCounts is true the result is a DataResult carrying the server
                // total, and otherwise the accumulated list itself is returned.
                return dm?.RequiresCounts == true
                        ? new Syncfusion.Blazor.Data.DataResult { Result = DataList, Count = data.MetaData.TotalCount }
                        :(object)DataList;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }



        /// <summary>
        /// Resets the data list to have dm.Count of 0 so that when you open a new page the old data isnt shown before the new data is loaded
        /// </summary>
        public void ResetData()
        {
            // This is the same reset that ResetPageNumber and a search change perform, so the next
            // read fetches page 1 into an empty list.
            paginationParams.PageNumber = 1;
            DataList = new();
        }
    }

}
