using System.Globalization;
using System.Net.Http.Json;
using Bunit;
using GaldaTra.Common;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Services.Product;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using SoldaRa.PointOfSale.Data;
using SoldaRa.Shared.ViewModels;

namespace GaldaTra.Common.Tests;

/// <summary>
/// The services as the client builds them: RegisterServices plus what the WebAssembly host adds
/// (an HttpClient with a BaseAddress, configuration; bunit gives NavigationManager and IJSRuntime),
/// with the HttpClient talking to stubs/Api in process on a local port (so the SignalR hubs answer
/// too), the browser online and the POS store on a SQLite file of its own. Every request sent is
/// kept in Sent.
/// </summary>
public sealed class TestHost : IAsyncDisposable
{
    public BunitContext Context { get; } = new();
    public List<HttpRequestMessage> Sent { get; } = new();
    /// <summary>Awaited before each request goes out: a test slows an answer with it, as a slow network does.</summary>
    public Func<HttpRequestMessage, Task> BeforeSend { get; set; } = _ => Task.CompletedTask;
    private readonly WebApplicationFactory<global::Program> api;
    private readonly string store = Path.Combine(Path.GetTempPath(), $"pos-{Guid.NewGuid():N}.db");

    // A page waits on the in-process server; under a whole run's load that takes longer than bunit's 1 s.
    static TestHost() => BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(30);

    public TestHost(int tokenMinutes = 30, Action<IServiceCollection> configure = null)
    {
        // Each host starts in the machine's culture, whatever default an earlier test's language switch left.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.InstalledUICulture;
        api = new WebApplicationFactory<global::Program>()
            .WithWebHostBuilder(b => b.UseSetting("TokenMinutes", tokenMinutes.ToString()).UseSetting("Urls", "http://127.0.0.1:0"));
        api.UseKestrel();
        api.StartServer();
        var address = api.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        var http = new HttpClient(new Recorder(this) { InnerHandler = new HttpClientHandler() }) { BaseAddress = new Uri(address + "/") };
        Context.JSInterop.Mode = JSRuntimeMode.Loose;
        Context.JSInterop.Setup<bool>("getOnlineStatus").SetResult(true);
        Context.JSInterop.Setup<string>("getUserTimeZone").SetResult("UTC");
        Context.JSInterop.Setup<IEnumerable<string>>("eval", "Object.keys(localStorage)").SetResult([]);
        Context.Services.AddSingleton(http);
        // bunit's stand-ins for authorization give way to the app's own (AddAuthorizationCore, AuthStateProvider).
        Context.Services.RemoveAll<IAuthorizationService>();
        Context.Services.RemoveAll<AuthenticationStateProvider>();
        Context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
        Context.Services.RegisterServices(new ApplicationSettings());
        Context.Services.AddDbContextFactory<POSDbContext>(o => o.UseSqlite($"Data Source={store};Pooling=false"));
        configure?.Invoke(Context.Services);
    }

    /// <summary>Signs in on the stand-in server and keeps the tokens where the login page keeps them.</summary>
    public async Task<string> SignIn(string user = "admin", string password = "Admin@123")
    {
        var response = await Get<HttpClient>().PostAsJsonAsync("api/Auth/Login", new { Email = user, Password = password });
        var token = response.Headers.GetValues("token").Single();
        Store("token", token);
        Store("refreshToken", response.Headers.GetValues("refreshToken").Single());
        return token;
    }

    /// <summary>Signed in as admin, with the company and location that the home page chooses.</summary>
    public static async Task<TestHost> SignedIn()
    {
        var host = new TestHost();
        await host.SignIn();
        host.Store("CompanyId", "1");
        host.Store("LocationId", "1");
        await host.Get<GaldaTra.Common.Services.AuthproviderServices.SharedAuthService>().GetActiveUserCompany();
        return host;
    }

    /// <summary>Answers localStorage.getItem for a key as the browser would.</summary>
    public void Store(string key, string value) => Context.JSInterop.Setup<string>("localStorage.getItem", key).SetResult(value);

    public T Get<T>() => Context.Services.GetRequiredService<T>();

    /// <summary>A new product of one unit (pieces) with its barcode and its retail price in the main store's price group, as the create dialog sends it.</summary>
    public Task<ProductDetailDto> NewProduct(string name, string barcode, decimal price) => Get<ProductsService>().NewProduct(new ProductDetailDto
    {
        ProductTypeId = 1, ProductTitle = name, CategoryId = 2, UnitCategoryId = 1,
        Products = [new() { ProductName = name, ProductUnits = [new() { UnitOfMeasureId = 1, PackUnits = 1, AllowChanging = false,
            ProductBarcodes = [new() { Barcode = barcode, ShortDescription = name }], ProductRetails = [new() { PriceGroupId = 1, Retail = price }] }] }],
    });

    /// <summary>Opens the whole app at an address, as the browser does.</summary>
    public IRenderedComponent<App> Open(string uri)
    {
        Get<NavigationManager>().NavigateTo(uri);
        return Context.Render<App>();
    }

    /// <summary>
    /// Keeps window.localStorage and window.sessionStorage in memory for the code that reads back
    /// what it stored (getItem, setItem, removeItem, hasOwnProperty, as the storage services call
    /// them); the returned dictionaries are those stores.
    /// </summary>
    public (Dictionary<string, string> Local, Dictionary<string, string> Session) UseBrowserStorage()
    {
        var stores = (Local: new Dictionary<string, string>(), Session: new Dictionary<string, string>());
        foreach (var (area, items) in new[] { ("localStorage", stores.Local), ("sessionStorage", stores.Session) })
        {
            // The pages' timers call in from the thread pool too.
            Context.JSInterop.AddInvocationHandler(new Answer<string>(area + ".getItem", a => { lock (items) return items.GetValueOrDefault((string)a[0]); }));
            Context.JSInterop.AddInvocationHandler(new Answer<bool>(area + ".hasOwnProperty", a => { lock (items) return items.ContainsKey((string)a[0]); }));
            Context.JSInterop.AddInvocationHandler(new Act(area + ".setItem", a => { lock (items) items[(string)a[0]] = (string)a[1]; }));
            Context.JSInterop.AddInvocationHandler(new Act(area + ".removeItem", a => { lock (items) items.Remove((string)a[0]); }));
        }
        return stores;
    }

    private sealed class Answer<T>(string identifier, Func<IReadOnlyList<object>, T> answer)
        : JSRuntimeInvocationHandlerBase<T>(i => i.Identifier == identifier, false)
    {
        protected override Task<T> HandleAsync(JSRuntimeInvocation invocation)
        {
            SetResultBase(answer(invocation.Arguments));
            return base.HandleAsync(invocation);
        }
    }

    private sealed class Act(string identifier, Action<IReadOnlyList<object>> act) : JSRuntimeInvocationHandler(i => i.Identifier == identifier, false)
    {
        protected override Task<Microsoft.JSInterop.Infrastructure.IJSVoidResult> HandleAsync(JSRuntimeInvocation invocation)
        {
            act(invocation.Arguments);
            SetVoidResult();
            return base.HandleAsync(invocation);
        }
    }

    public async ValueTask DisposeAsync()
    {
        await Context.DisposeAsync();
        await api.DisposeAsync();
        File.Delete(store);
    }

    private sealed class Recorder(TestHost host) : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            host.Sent.Add(request);
            await host.BeforeSend(request);
            return await base.SendAsync(request, cancellationToken);
        }
    }
}
