// Stand-in for the Toolbelt.Blazor.HttpClientInterceptor package (not the real one): the
// registration call that src/Program.cs makes.
using Microsoft.Extensions.DependencyInjection;
using Toolbelt.Blazor;

namespace Toolbelt.Blazor.Extensions.DependencyInjection
{
    public static class HttpClientInterceptorServiceCollectionExtensions
    {
        public static IServiceCollection AddHttpClientInterceptor(this IServiceCollection services)
        {
            services.AddScoped<HttpClientInterceptor>();
            services.AddTransient<HttpClientInterceptorHandler>();
            return services;
        }
    }
}
