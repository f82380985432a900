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

// The POS store's SQLite is sql.js here (stubs/SQLitePCLRaw.provider.sqljs). Frozen, so that the
// e_sqlite3 bundle, which SqliteConnection initializes when first used, does not replace it with
// its native library, which this build lacks.
if (OperatingSystem.IsBrowser())
{
    SQLitePCL.raw.SetProvider(await SQLitePCL.SQLite3Provider_sqljs.LoadAsync());
    SQLitePCL.raw.FreezeProvider();
}

await builder.Build().RunAsync();
