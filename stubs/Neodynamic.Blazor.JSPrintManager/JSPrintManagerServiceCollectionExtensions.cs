// Stand-in for the Neodynamic.Blazor JSPrintManager package (not the real one): the registration
// call that src/Program.cs makes.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Neodynamic.Blazor
{
    public static class JSPrintManagerServiceCollectionExtensions
    {
        /// <summary>The configuration is optional: without it no printers are listed.</summary>
        public static IServiceCollection AddJSPrintManager(this IServiceCollection services)
        {
            return services.AddScoped(provider => new JSPrintManager(provider.GetRequiredService<IJSRuntime>(), provider.GetService<IConfiguration>()));
        }
    }
}
