// Stand-in for the Toolbelt.Blazor.HttpClientInterceptor package (not the real one): the
// registration call that src/Program.cs makes. Nothing in the app hooks into its requests, so it
// registers nothing.
using Microsoft.Extensions.DependencyInjection;

namespace Toolbelt.Blazor.Extensions.DependencyInjection
{
    public static class HttpClientInterceptorServiceCollectionExtensions
    {
        public static IServiceCollection AddHttpClientInterceptor(this IServiceCollection services)
        {
            return services;
        }
    }
}
