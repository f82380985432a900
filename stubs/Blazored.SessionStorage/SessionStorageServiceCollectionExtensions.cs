// Stand-in for the Blazored.SessionStorage package (not the real one): the registration call
// that src/Program.cs makes.
using Microsoft.Extensions.DependencyInjection;

namespace Blazored.SessionStorage
{
    public static class SessionStorageServiceCollectionExtensions
    {
        public static IServiceCollection AddBlazoredSessionStorage(this IServiceCollection services)
        {
            return services.AddScoped<ISessionStorageService, SessionStorageService>();
        }
    }
}
