// Stand-in for the Blazored.SessionStorage package (not the real one): values are stored in
// window.sessionStorage as JSON, read back by deserialising them.
using System.Text.Json;
using Microsoft.JSInterop;

namespace Blazored.SessionStorage
{
    public class SessionStorageService : ISessionStorageService
    {
        private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);
        private readonly IJSRuntime jsRuntime;

        public SessionStorageService(IJSRuntime jsRuntime)
        {
            this.jsRuntime = jsRuntime;
        }

        public async ValueTask SetItemAsync<T>(string key, T data)
        {
            ArgumentException.ThrowIfNullOrWhiteSpace(key);
            await jsRuntime.InvokeVoidAsync("sessionStorage.setItem", key, JsonSerializer.Serialize(data, JsonOptions));
        }

        /// <summary>
        /// An absent key gives the default of T. A string stored by other code without JSON quotes
        /// is returned as it is when T is string.
        /// </summary>
        public async ValueTask<T> GetItemAsync<T>(string key)
        {
            ArgumentException.ThrowIfNullOrWhiteSpace(key);
            var json = await jsRuntime.InvokeAsync<string>("sessionStorage.getItem", key);
            if (string.IsNullOrEmpty(json))
                return default;
            try
            {
                return JsonSerializer.Deserialize<T>(json, JsonOptions);
            }
            catch (JsonException) when (typeof(T) == typeof(string))
            {
                return (T)(object)json;
            }
        }

        public async ValueTask RemoveItemAsync(string key)
        {
            ArgumentException.ThrowIfNullOrWhiteSpace(key);
            await jsRuntime.InvokeVoidAsync("sessionStorage.removeItem", key);
        }
    }
}
