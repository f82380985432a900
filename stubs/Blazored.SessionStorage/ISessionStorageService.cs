// Stand-in for the Blazored.SessionStorage package (not the real one): the session storage
// service that src/ calls, kept in window.sessionStorage through IJSRuntime.
namespace Blazored.SessionStorage
{
    public interface ISessionStorageService
    {
        ValueTask SetItemAsync<T>(string key, T data);

        ValueTask<T> GetItemAsync<T>(string key);

        ValueTask RemoveItemAsync(string key);
    }
}
