/*
 * Lists tax declarations page by page and guards the creation of a new one. GetItems passes the
 * paging parameters to the tax declaration service, while AddValidation checks the most recent
 * declaration before it navigates to the new-report page. Creation is blocked, with an info toast,
 * while that latest declaration still has an open status.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Authorization;
using Blazored.Toast.Services;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services.General;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;
using GaldaTra.Common.ViewModels.Reports;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.Pages.Reports
{
    [Authorize]

    public partial class TaxDeclarationsList
    {
        #region Services

        [Inject]
        public TaxDeclarationService taxDeclarationService { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public IToastService toastService { get; set; }

        [Inject]
        public DictionaryService dictionaryService { get; set; }
        #endregion
        public async Task<PagedList<TaxDeclarationDto>> GetItems(PaginationParams paginationParams)
        {
            return await taxDeclarationService.GetTaxDeclaration(paginationParams);
        }

        public async Task AddValidation()
        {
            var lastTaxDeclaration = await taxDeclarationService.GetLastTaxDeclaration();
            // Status ids 1 and 2 are the ones treated as unresolved, and any other id, or no
            // previous declaration at all, lets creation go ahead.
            var openStatus = new[] { 1, 2 };

            if (lastTaxDeclaration != null && openStatus.Contains(lastTaxDeclaration.StatusId))
            {
                toastService.ShowInfo(dictionaryService.GetDictionaryValue("Cannot Create a new Tax Declaration Report because the Last Entry " + lastTaxDeclaration.Code + " was not resolved. please update its status to Paid/unpaid or deleted if you want to recreate it", 313));
                return;
            }
            // Plain client-side navigation with no forced reload, which adds a history entry
            // rather than replacing the current one.
            NavigationManager.NavigateTo("/BO/TaxDeclarationReport/New", false, false);
        }
    }
}
