/*
 * Adapts the Blazored browser local storage service to IAppLocalStorageService, so callers depend
 * on that interface instead of the library. Each method awaits the matching library call with the
 * same arguments and returns its result unchanged.
 */
using Blazored.LocalStorage;
using GaldaTra.Common.Interfaces;

namespace GaldaTra.Common.Services
{
	public class BlazorLocalStorageService : IAppLocalStorageService
	{
		private readonly ILocalStorageService localStorageService;

		public BlazorLocalStorageService(ILocalStorageService localStorageService)
		{
			this.localStorageService = localStorageService;
		}


		public async Task SetItemAsync<T>(string key, T value)
		{
			await localStorageService.SetItemAsync(key, value);
		}

		public async Task<T?> GetItemAsync<T>(string key)
		{
			return await localStorageService.GetItemAsync<T>(key);
		}

		public async Task RemoveItemAsync(string key)
		{
			await localStorageService.RemoveItemAsync(key);
		}
		public async Task<bool> ContainKeyAsync(string key)
		{
			return await localStorageService.ContainKeyAsync(key);
		}

		/// <summary>
		/// Stores the string exactly as given, whereas SetItemAsync hands the value to the library
		/// to serialize.
		/// </summary>
		public async Task SetItemAsStringAsync(string key, string data)
		{
			await localStorageService.SetItemAsStringAsync(key, data);
		}

		public async Task<IEnumerable<string>> KeysAsync()
		{
			return await localStorageService.KeysAsync();
		}
	}
}
