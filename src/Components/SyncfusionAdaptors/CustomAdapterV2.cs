/*
 * This is a Syncfusion data adaptor that turns each read request into one HTTP GET against URl and
 * returns the page the server sends back. ReadAsync builds the query from the request's first
 * sort, its first filter value or an external search string, and every public property of
 * ObjectPatameter. It then shapes the PagedList response into a DataResult, with the count and any
 * aggregates, or into a bare list. The component also cascades itself to its child content. Any
 * exception is written to the console and the read returns an empty DataResult instead of
 * throwing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using GaldaTra.Common.Helper;


namespace GaldaTra.Common.Components.SyncfusionAdaptors
{
    public class CustomAdapterV2<TItem> : DataAdaptor<TItem>
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // This instance is cascaded to the child content so nested components can receive the
            // adaptor.
            builder.OpenComponent<CascadingValue<CustomAdapterV2<TItem>>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(3, ChildContent)));
            builder.CloseComponent();
        }

        [Parameter]
        [JsonIgnore]
        public RenderFragment? ChildContent { get; set; }

        [Inject]
        public HttpClientHelper HttpClient { get; set; }

        [Parameter]
        public string URl { get; set; } = string.Empty;
        [Parameter]
        public bool UseExternalSearchString { get; set; } = false;
        [Parameter]
        public string ExternalSearchString { get; set; } = string.Empty;
        [Parameter]
        public bool ExtraParamsIncluded { get; set; } = false;

        [Parameter]
        public object ObjectPatameter { get; set; } = new();
        public string Parameter { get; set; } = string.Empty;

        public async override Task<object> ReadAsync(DataManagerRequest dm, string key = null!)
        {
            // Parameter is cleared both before and after building the request so query pieces from
            // an earlier read never pile up.
            Parameter = string.Empty;
            try
            {
                string filter = "";
                string sorter = "";
                if (dm.Sorted != null && dm.Sorted.Any())
                {
                    // Only the first sort column is sent, written as the name, a space, then the
                    // direction.
                    sorter = dm.Sorted.Select(v => v.Name + " " + v.Direction).FirstOrDefault() ?? "";
                }

                if (dm.Where != null)
                    filter = dm.Where[0]?.value.ToString() ?? string.Empty;

                // Each public property is added as &Name=value using the invariant culture, so
                // numbers and dates look the same on every locale; for example, BranchId = 5 adds
                // "&BranchId=5".
                foreach (var prop in ObjectPatameter.GetType().GetProperties())
                {
                    Parameter += $"&{prop.Name}={Convert.ToString(prop.GetValue(ObjectPatameter, null), System.Globalization.CultureInfo.InvariantCulture)}";
                }

                int pageNumber = 0;
                // The page number is one-based and comes from Skip and Take: Skip 40 with Take 20
                // gives (40+20)/20 = 3, and a Take of 0 leaves it at 0, avoiding division by zero.
                if (dm.Take != 0)
                    pageNumber = (dm.Skip + dm.Take) / dm.Take;

                var data = await HttpClient.Get<Common.ViewModels.ResponseDto.PagedList<TItem>>
                (
                    $"{URl}{(!ExtraParamsIncluded ? "?" : "&")}Skip={dm.Skip}" +
                    $"&Take={dm.Take}" +
                    $"&PageSize={dm.Take}" +
                    $"&PageNumber={pageNumber}" +
                    $"&OrderBy={sorter}" +
                    $"&Filter={Uri.EscapeDataString((!UseExternalSearchString ? filter : ExternalSearchString) ?? string.Empty)}{Parameter}", true
                );

                Parameter = string.Empty;

                // The aggregates are computed only over the rows of this page, not over TotalCount
                // rows, and when RequiresCounts is false they are dropped and the bare list is
                // returned.
                if (dm.Aggregates != null)
                {
                    var aggregateObj = new Syncfusion.Blazor.Data.DataResult
                    {
                        Result = data.List,
                        Count = data.MetaData.TotalCount,
                        Aggregates = Syncfusion.Blazor.Data.DataUtil.PerformAggregation(data.List, dm.Aggregates),
                    };
                    return dm.RequiresCounts ? aggregateObj : (object)data.List;
                }
                else
                {
                    return dm.RequiresCounts
                      ? new Syncfusion.Blazor.Data.DataResult { Result = data.List, Count = data.MetaData.TotalCount }
                      : (object)data.List;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return new Syncfusion.Blazor.Data.DataResult();
            }
        }
    }

}
