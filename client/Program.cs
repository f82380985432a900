using GaldaTra.Common;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using SoldaRa.Shared.ViewModels;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// wwwroot/appsettings.json, section "ApplicationSettings"; the services take IOptions<ApplicationSettings>.
var settingsSection = builder.Configuration.GetSection("ApplicationSettings");
var applicationSettings = settingsSection.Get<ApplicationSettings>();
builder.Services.Configure<ApplicationSettings>(settingsSection);

builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(applicationSettings.BaseAddress) });
builder.Services.RegisterServices(applicationSettings);

await builder.Build().RunAsync();
