// Stand-in for Syncfusion Blazor (not the real package): the data manager that a grid or dropdown
// reads its rows through (a custom adaptor component, a web address, or a local list) and saves a
// grid's added and edited rows through (its CrudUrl), and the base of custom adaptors.
using System.Collections;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor
{
    /// <summary>Base of a custom adaptor: placed inside SfDataManager, it answers its reads.</summary>
    public abstract class DataAdaptor<T> : ComponentBase, IDataAdaptor
    {
        [CascadingParameter] protected SfDataManager DataManagerHost { get; set; }

        protected override void OnInitialized()
        {
            if (DataManagerHost != null) DataManagerHost.AdaptorInstance = this;
        }

        public virtual Task<object> ReadAsync(DataManagerRequest dataManagerRequest, string key = null)
            => Task.FromResult<object>(new DataResult { Result = new List<T>() });
    }

    internal interface IDataAdaptor
    {
        Task<object> ReadAsync(DataManagerRequest dataManagerRequest, string key = null);
    }

    /// <summary>A component that reads its rows through an SfDataManager child.</summary>
    internal interface IDataManagerHost
    {
        void SetDataManager(SfDataManager manager);
    }
}

namespace Syncfusion.Blazor.Data
{
    public class SfDataManager : ComponentBase
    {
        [Inject] private IServiceProvider Services { get; set; }
        [CascadingParameter] private IDataManagerHost Host { get; set; }

        [Parameter] public Adaptors Adaptor { get; set; }
        [Parameter] public string Url { get; set; }
        [Parameter] public string CrudUrl { get; set; }
        [Parameter] public IEnumerable<object> Data { get; set; }
        [Parameter] public bool Offline { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal IDataAdaptor AdaptorInstance { get; set; }

        protected override void OnInitialized() => Host?.SetDataManager(this);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfDataManager>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
        }

        /// <summary>Reads one request: through the adaptor component, the web address, or the local list.</summary>
        internal async Task<DataResult> ReadAsync<T>(DataManagerRequest dm)
        {
            if (AdaptorInstance != null)
                return Normalize<T>(await AdaptorInstance.ReadAsync(dm));
            // A web address, when given, is read in place of a local list.
            if (Data != null && string.IsNullOrEmpty(Url))
                return DataOperations.Execute(Data.OfType<T>(), dm);
            if (string.IsNullOrEmpty(Url))
                return new DataResult { Result = new List<T>() };

            var http = Services.GetRequiredService<HttpClient>();
            var url = Url;
            foreach (var p in dm.Params ?? new Dictionary<string, object>())
                url += (url.Contains('?') ? "&" : "?") + Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value?.ToString() ?? "");
            HttpResponseMessage response;
            if (Adaptor == Adaptors.UrlAdaptor)
                response = await http.PostAsJsonAsync(url, new { dm.Skip, dm.Take, dm.RequiresCounts, dm.Where, dm.Search, dm.Sorted, dm.Params });
            else
            {
                if (dm.Take > 0) url += (url.Contains('?') ? "&" : "?") + $"$skip={dm.Skip}&$top={dm.Take}";
                response = await http.GetAsync(url);
            }
            response.EnsureSuccessStatusCode();
            using var doc = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
            return Parse<T>(doc.RootElement, dm);
        }

        /// <summary>Sends an added record (POST) or an edited one (PUT) to the CrudUrl, when there is one.</summary>
        internal async Task SaveAsync<T>(T record, bool isAdd)
        {
            if (string.IsNullOrEmpty(CrudUrl)) return;
            var http = Services.GetRequiredService<HttpClient>();
            var response = isAdd ? await http.PostAsJsonAsync(CrudUrl, record) : await http.PutAsJsonAsync(CrudUrl, record);
            response.EnsureSuccessStatusCode();
        }

        private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

        /// <summary>A plain list is filtered and paged here; an object with Items/result and Count is taken as given.</summary>
        private static DataResult Parse<T>(JsonElement root, DataManagerRequest dm)
        {
            if (root.ValueKind == JsonValueKind.Array)
                return DataOperations.Execute(root.Deserialize<List<T>>(Json), dm);
            JsonElement items = default, count = default;
            foreach (var p in root.EnumerateObject())
            {
                var n = p.Name.ToLowerInvariant();
                if (n is "items" or "result" or "list") items = p.Value;
                else if (n is "count" or "totalcount") count = p.Value;
            }
            var list = items.ValueKind == JsonValueKind.Array ? items.Deserialize<List<T>>(Json) : new List<T>();
            return new DataResult { Result = list, Count = count.ValueKind == JsonValueKind.Number ? count.GetInt32() : list.Count };
        }

        /// <summary>Accepts what an adaptor returns: a DataResult or a plain list.</summary>
        internal static DataResult Normalize<T>(object read)
        {
            if (read is DataResult r) return new DataResult { Result = r.Result ?? new List<T>(), Count = r.Count, Aggregates = r.Aggregates };
            var list = (read as IEnumerable)?.Cast<object>().OfType<T>().ToList() ?? new List<T>();
            return new DataResult { Result = list, Count = list.Count };
        }
    }
}
