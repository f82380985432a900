/*
 * Adapts the Blazored session storage service to IAppSessionStorageService, forwarding set, get
 * and remove calls with unchanged arguments and results. Entries live in browser session storage,
 * so unlike the local storage adapter they last only for the tab's session.
 */
using Blazored.SessionStorage;
using GaldaTra.Common.Interfaces;

namespace GaldaTra.Common.Services
{
	public class BlazorSessionStorageService : IAppSessionStorageService
	{
		private readonly ISessionStorageService sessionStorageService;

		public BlazorSessionStorageService(ISessionStorageService sessionStorageService)
		{
			this.sessionStorageService = sessionStorageService;
		}


		public async Task SetItemAsync<T>(string key, T value)
		{
			await sessionStorageService.SetItemAsync(key, value);
		}

		public async Task<T?> GetItemAsync<T>(string key)
		{
			return await sessionStorageService.GetItemAsync<T>(key);
		}

		public async Task RemoveItemAsync(string key)
		{
			await sessionStorageService.RemoveItemAsync(key);
		}
	}
}
