/*
 * Manages screens, module menus, their dictionaries, screen claims and claim types over the remote
 * API. Reads, adds and updates go through HttpClientHelper. The three deletes use the injected
 * HttpClient directly so they can check the response status themselves. AddNewScreenClaim is the
 * one method that makes two requests: it loads the claim types first, then posts the claim.
 */
using System.Net.Http.Json;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.DictionaryViewModels;

namespace GaldaTra.Common.Services.Dictionary
{
    public class ModuleDictionaryService
    {
        private readonly HttpClientHelper httpClientHelper;
        /// <summary>
        /// Only the delete methods use this client, because they need the raw response status
        /// rather than a deserialized body.
        /// </summary>
        private readonly HttpClient httpClient;
        public ModuleDictionaryService(HttpClientHelper httpClientHelper, HttpClient httpClient)
        {
            this.httpClientHelper = httpClientHelper;
            this.httpClient = httpClient;
        }
        /// <summary>
        /// The helper returns a List, which is handed back typed as IEnumerable. The list methods
        /// below follow the same pattern.
        /// </summary>
        public async Task<IEnumerable<ScreenDictionaryViewModel>> GetScreenDictionaries()
        {
            return await httpClientHelper.Get<List<ScreenDictionaryViewModel>>("api/Dictionaries/ScreenDictionaries/", true);
        }
        public async Task<IEnumerable<ModuleMenuDictionaryViewModel>> GetModuleMenuDictionaries()
        {
            return await httpClientHelper.Get<List<ModuleMenuDictionaryViewModel>>("api/Dictionaries/ModuleMenuDictionaries/", true);
        }
        public async Task<IEnumerable<ModelTypeViewModel>> GetModelTypes()
        {
            return await httpClientHelper.Get<List<ModelTypeViewModel>>("api/Dictionaries/GetModelTypes/", true);
        }
        public async Task<ModuleMenuDictionaryViewModel> GetSingleModuleMenuDictionary(int id)
        {
            return await httpClientHelper.Get<ModuleMenuDictionaryViewModel>($"api/Dictionaries/SingleModuleDictionary/{id}", true);
        }
        public async Task<IEnumerable<ModuleMenuViewModel>> GetModuleMenus()
        {
            return await httpClientHelper.Get<List<ModuleMenuViewModel>>("api/Dictionaries/GetAllModuleMenus/", true);
        }
        public async Task<IEnumerable<ScreenViewModel>> GetAllScreens()
        {
            return await httpClientHelper.Get<List<ScreenViewModel>>("api/Dictionaries/GetAllScreens/", true);
        }
        public async Task<IEnumerable<ModuleViewModel>> GetAllModules()
        {
            return await httpClientHelper.Get<List<ModuleViewModel>>("api/Dictionaries/GetAllModules/", true);
        }
        public async Task<IEnumerable<ScreenTypeViewModel>> GetScreenTypes()
        {
            return await httpClientHelper.Get<List<ScreenTypeViewModel>>("api/Dictionaries/GetScreenTypes/", true);
        }
        public async Task<IEnumerable<ScreenClaimTypeViewModel>> GetScreenClaimTypes()
        {
            return await httpClientHelper.Get<List<ScreenClaimTypeViewModel>>("api/Dictionaries/GetAllScreenClaimTypes/", true);
        }
        public async Task<ScreenDictionaryViewModel> AddNewScreenDictionary(ScreenDictionaryViewModel newDictionary)
        {
            return await httpClientHelper.Add<ScreenDictionaryViewModel, ScreenDictionaryViewModel>("api/Dictionaries/AddNewScreenDictionary", newDictionary, true);
        }
        /// <summary>
        /// Loads the full claim-type list on every call so the claim's type name can be filled in
        /// from the chosen id before posting.
        /// </summary>
        public async Task<ScreenClaimDto> AddNewScreenClaim(ScreenClaimDto screenClaim, byte typeId)
        {
            var claimTypes = await httpClientHelper.Get<List<ScreenClaimTypeViewModel>>("api/Dictionaries/GetAllScreenClaimTypes/", true);
            // A typeId of 0 leaves whatever ClaimType and ClaimTypeId the caller already put on
            // screenClaim, and they are sent as is.
            if (typeId != 0)
            {
                // For example, typeId 4 copies the ClaimTypeName of the fetched entry whose Id is
                // 4 and sets ClaimTypeId to 4, so the name and the id sent together match.
                screenClaim.ClaimType = claimTypes.FirstOrDefault(b => b.Id == typeId).ClaimTypeName;
                screenClaim.ClaimTypeId = typeId;
            }
            return await httpClientHelper.Add<ScreenClaimDto, ScreenClaimDto>("api/Dictionaries/AddNewScreenClaim", screenClaim, true);
        }
        public async Task<ModuleMenuDictionaryViewModel> AddNewModuleMenuDictionary(ModuleMenuDictionaryViewModel newDictionary)
        {
            return await httpClientHelper.Add<ModuleMenuDictionaryViewModel, ModuleMenuDictionaryViewModel>("api/Dictionaries/AddNewModuleMenuDictionary", newDictionary, true);
        }
        public async Task<ScreenViewModel> AddNewScreen(ScreenViewModel newScreen)
        {
            return await httpClientHelper.Add<ScreenViewModel, ScreenViewModel>("api/Dictionaries/AddNewScreen", newScreen, true);
        }
        public async Task<ScreenClaimTypeViewModel> AddNewScreenClaimType(ScreenClaimTypeViewModel newScreen)
        {
            return await httpClientHelper.Add<ScreenClaimTypeViewModel, ScreenClaimTypeViewModel>("api/Dictionaries/AddNewScreenClaimType", newScreen, true);
        }
        public async Task<ModuleMenuViewModel> AddNewModuleMenu(ModuleMenuViewModel newModuleMenu)
        {
            return await httpClientHelper.Add<ModuleMenuViewModel, ModuleMenuViewModel>("api/Dictionaries/AddNewModuleMenu", newModuleMenu, true);
        }
        /// <summary>
        /// Unlike the other updates, this one goes to the Screen controller's route and puts no Id
        /// in the path, so the body alone identifies the claim.
        /// </summary>
        public async Task<ScreenClaimDto> UpdateClaim(ScreenClaimDto screenClaimDto)
        {
            return await httpClientHelper.Update<ScreenClaimDto, ScreenClaimDto>("api/Screen/updateclaim", screenClaimDto, true);
        }
        public async Task<ModuleMenuDictionaryViewModel> UpdateModuleMenuDictionary(ModuleMenuDictionaryViewModel newDictionary)
        {
            // The Id is read from the object being sent and placed in the route, so
            // newDictionary.Id must name the existing record to replace. UpdateModuleMenu and
            // UpdateScreen build their routes the same way.
            return await httpClientHelper.Update<ModuleMenuDictionaryViewModel, ModuleMenuDictionaryViewModel>($"api/Dictionaries/updateModuleMenuDictionary/{newDictionary.Id}", newDictionary, true);
        }
        public async Task<ModuleMenuViewModel> UpdateModuleMenu(ModuleMenuViewModel UpdatedMenu)
        {
            return await httpClientHelper.Update<ModuleMenuViewModel, ModuleMenuViewModel>($"api/Dictionaries/updateModuleMenu/{UpdatedMenu.Id}", UpdatedMenu, true);
        }
        public async Task<ScreenViewModel> UpdateScreen(ScreenViewModel UpdateScreen)
        {
            return await httpClientHelper.Update<ScreenViewModel, ScreenViewModel>($"api/Dictionaries/updateScreen/{UpdateScreen.Id}", UpdateScreen, true);
        }
        /// <summary>
        /// DeleteAsync does not throw on an error status, so the status is checked here and a
        /// failed delete throws to the caller.
        /// </summary>
        public async Task DeleteScreenDictionary(int Id)
        {
            (await httpClient.DeleteAsync($"api/Dictionaries/DeleteScreenDictionary/{Id}")).EnsureSuccessStatusCode();
        }
        /// <summary>
        /// As with the screen-dictionary delete, a non-success status raises HttpRequestException
        /// from EnsureSuccessStatusCode. Nothing is returned on success.
        /// </summary>
        public async Task DeleteScreenClaim(int Id)
        {
            (await httpClient.DeleteAsync($"api/Dictionaries/DeleteScreenClaim/{Id}")).EnsureSuccessStatusCode();

        }
        /// <summary>
        /// Same status check as the other deletes; the id is sent only in the route.
        /// </summary>
        public async Task DeleteModuleMenuDictionary(int Id)
        {
            (await httpClient.DeleteAsync($"api/Dictionaries/DeleteModuleMenuDictionary/{Id}")).EnsureSuccessStatusCode();
        }
    }
}
