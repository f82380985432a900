using System.Net.Http.Json;
using Bunit;
using GaldaTra.Common;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SoldaRa.Shared.ViewModels;

namespace GaldaTra.Common.Tests;

/// <summary>
/// The services as the client builds them: RegisterServices plus what the WebAssembly host adds
/// (an HttpClient with a BaseAddress, configuration; bunit gives NavigationManager and IJSRuntime),
/// with the HttpClient talking to stubs/Api in process. Every request sent is kept in Sent.
/// </summary>
public sealed class TestHost : IAsyncDisposable
{
    public BunitContext Context { get; } = new();
    public List<HttpRequestMessage> Sent { get; } = new();
    private readonly WebApplicationFactory<global::Program> api;

    public TestHost(int tokenMinutes = 30, Action<IServiceCollection> configure = null)
    {
        api = new WebApplicationFactory<global::Program>()
            .WithWebHostBuilder(b => b.UseSetting("TokenMinutes", tokenMinutes.ToString()));
        var http = api.CreateDefaultClient(new Recorder(Sent));
        Context.JSInterop.Mode = JSRuntimeMode.Loose;
        Context.Services.AddSingleton(http);
        Context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
        Context.Services.RegisterServices(new ApplicationSettings());
        configure?.Invoke(Context.Services);
    }

    /// <summary>Signs in on the stand-in server and keeps the tokens where the login page keeps them.</summary>
    public async Task<string> SignIn()
    {
        var response = await Get<HttpClient>().PostAsJsonAsync("api/Auth/Login", new { Email = "admin", Password = "Admin@123" });
        var token = response.Headers.GetValues("token").Single();
        Store("token", token);
        Store("refreshToken", response.Headers.GetValues("refreshToken").Single());
        return token;
    }

    /// <summary>Answers localStorage.getItem for a key as the browser would.</summary>
    public void Store(string key, string value) => Context.JSInterop.Setup<string>("localStorage.getItem", key).SetResult(value);

    public T Get<T>() => Context.Services.GetRequiredService<T>();

    public async ValueTask DisposeAsync()
    {
        await Context.DisposeAsync();
        await api.DisposeAsync();
    }

    private sealed class Recorder(List<HttpRequestMessage> sent) : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            sent.Add(request);
            return base.SendAsync(request, cancellationToken);
        }
    }
}
