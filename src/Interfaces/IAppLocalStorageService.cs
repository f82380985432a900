namespace GaldaTra.Common.Interfaces;

/// <summary>
/// Provides operations for accessing the browser's localStorage
/// </summary>
public interface IAppLocalStorageService
{
    /// <summary>
    /// Adds a key and value to the localStorage, overwriting the existing value if the key already exists
    /// </summary>
    /// <param name="key">The key to be added</param>
    /// <param name="value">The value of the key to be added</param>
    Task SetItemAsync<T>(string key, T value);

    /// <summary>
    /// Returns the value of a given key from the localStorage
    /// </summary>
    /// <param name="key">The key whose value is to be returned</param>
    /// <returns>The value of the key in localStorage</returns>
    Task<T> GetItemAsync<T>(string key);

    /// <summary>
    /// Removes a item with a given key and its value from the localStorage
    /// </summary>
    /// <param name="key">The key to be removed</param>
    Task RemoveItemAsync(string key);

    /// <summary>
    /// Determines whether the storage contains an item with a given key
    /// </summary>
    /// <param name="key">The key to locate in the localStorage</param>

    Task<bool> ContainKeyAsync(string key);

    /// <summary>
    /// Sets a value with a given key to be a string
    /// No data type conversion will be done on the value set
    /// </summary>
    /// <param name="key">The key to be set</param>
    /// <param name="data">String data to be saved</param>
    Task SetItemAsStringAsync(string key, string data);

    /// <summary>
    /// When it returns it will contain all the keys as a string in the localstorage
    /// </summary>
    Task<IEnumerable<string>> KeysAsync();
}

/// <summary>
/// Represents a service for accessing data stored in the session storage of the browser.
/// </summary>
public interface IAppSessionStorageService
{
    /// <summary>
    /// Adds or replaces a key/value pair in the session storage.
    /// </summary>
    /// <typeparam name="T">The type of the data to add.</typeparam>
    /// <param name="key">The key of the data to add.</param>
    /// <param name="value">The data to add.</param>
    /// <returns>An awaitable <see cref="Task"/>.</returns>

    Task SetItemAsync<T>(string key, T value);
    /// <summary>
    /// Gets the data with the specified key from the session storage.
    /// </summary>
    /// <typeparam name="T">The type of the data to return.</typeparam>
    /// <param name="key">The key of the data to return.</param>
    /// <returns>An awaitable <see cref="Task"/> containing the data.</returns>
    Task<T> GetItemAsync<T>(string key);
    /// <summary>
    /// Deletes the data with the specified key from the session storage.
    /// </summary>
    /// <param name="key">The key of the data to delete.</param>
    /// <returns>An awaitable <see cref="Task"/>.</returns>
    Task RemoveItemAsync(string key);
}
