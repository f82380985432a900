/*
 * Lists user-to-machine assignments in a Syncfusion grid, loading one page at a time and appending
 * each page to machines. GetMachines is the single loader, and it shares the pagination and
 * metaData state with HandleSearch, GetNextSet and RefreshGrid. OnActionBeginHandler takes over
 * the grid's save and delete. Saves go through the service with a required-field check, and
 * deletes are held until ConfirmDelete receives the modal's answer. Texts are translated through
 * the dictionary for screen 7.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using System.Web;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Pages.Administration
{
    public class UserMachines : ComponentBase
    {
        [Inject]
        public UsersMachineService _UsersMachineService { get; set; }
        [Inject]
        public LanguageHelper _languageHelper { get; set; }
        [Inject]
        public DictionaryService DictionarySrv { get; set; }
        [Inject]
        public IToastService ToastService { get; set; }
        public string Translate(string Txt) => DictionarySrv.GetDictionaryValue(Txt, ScreenCode);

        /// <summary>
        /// Holds every page loaded so far, in page order, not just the current page.
        /// </summary>
        public List<UserMachineView> machines { get; set; } = new();
        public SfGrid<UserMachineView> UserMachineGrid { get; set; } = new();
        public PaginationParams pagination { get; set; } = new();
        public MetaData metaData { get; set; } = new();
        public int ScreenCode { get; set; } = 7;
        public bool IsRender { get; set; } = false;
        public DeleteConfirmModal DeleteConfirm { get; set; } = new();
        public UserMachineView UserMachineToDelete { get; set; }
        protected override async Task OnInitializedAsync()
        {
           await DictionarySrv.PrepareScreenDictionaryAsync(ScreenCode);
           await GetMachines();
           IsRender = true;
        }

        /// <summary>
        /// First fetches the page at pagination.PageNumber and takes its MetaData, or an empty one
        /// if none is returned.
        /// </summary>
        public async Task GetMachines(bool IsRefresh = false)
        {
            var result = await _UsersMachineService.GetUsersMachines(pagination);
            metaData = result.MetaData ?? new();
            // HandleSearch sets the list to null, so it is rebuilt here.
            if (machines == null)
            {
                machines = new List<UserMachineView>();
            }
            // A refresh clears the loaded rows and reloads every page up to the current one.
            if (IsRefresh)
            {
                machines.Clear();
                var currentPage = pagination.PageNumber;
                // Example: with currentPage 3 the loop fetches pages 1 and 2 and ends with
                // PageNumber back at 3, and the page-3 result fetched above is then appended after
                // them. With currentPage 1 the loop fetches nothing.
                for (pagination.PageNumber = 1; pagination.PageNumber < currentPage; pagination.PageNumber++)
                {
                    machines.AddRange((await _UsersMachineService.GetUsersMachines(pagination)).List ?? new());
                }
            }
            machines.AddRange(result.List ?? new());
            // A failing grid refresh is ignored, so the loaded data is kept either way.
            try
            {
                await UserMachineGrid.Refresh();
            }
            catch (Exception ex)
            { }
        }
        public async Task RefreshGrid(bool IsRefresh = false)
        {
            await GetMachines(IsRefresh);
            StateHasChanged();
        }
        /// <summary>
        /// Resets to page 1 and drops the loaded rows so the next load starts a fresh list.
        /// </summary>
        public async Task HandleSearch()
        {
            pagination.PageNumber = 1;
            machines = null;
            await GetMachines(false);
        }
        /// <summary>
        /// Works as a "load more" step. It does nothing once metaData reports no next page, and
        /// otherwise appends the following page to the rows already shown.
        /// </summary>
        public async Task GetNextSet()
        {
            if (!metaData.HasNext)
            {
                return;
            }
            pagination.PageNumber++;
            await GetMachines(false);
        }
        public async Task OnActionBeginHandler(ActionEventArgs<UserMachineView> args)
        {
            try
            {
                // IsNew marks whether the row in the editor is being added or edited.
                if (args.RequestType == Syncfusion.Blazor.Grids.Action.Add)
                {
                    args.Data.IsNew = true;
                }
                else if (args.RequestType == Syncfusion.Blazor.Grids.Action.BeginEdit)
                {
                    args.Data.IsNew = false;
                }
                else if (args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
                {
                    // The save is cancelled first, so a row missing a user or machine id stays
                    // cancelled with the warning. Only a row where both ids are above 0 is let
                    // through.
                    args.Cancel = true;
                    if (args.Data.Userid <= 0 || args.Data.MachineId <= 0)
                    {
                        ToastService.ShowWarning(Translate("User and Machine Name is Required"));
                        return;
                    }
                    args.Cancel = false;
                    args.Data.IsNew = false;
                    // args.Action decides between insert and update. The service's returned row
                    // replaces args.Data, so the grid keeps the server's version.
                    if (args.Action == "Add")
                    {
                        args.Data = await _UsersMachineService.AddMachine(args.Data);
                        ToastService.ShowSuccess(Translate("Chnages have been saved successfully"));
                    }
                    else
                    {
                        args.Data = await _UsersMachineService.UpdateMachine(args.Data);
                        ToastService.ShowSuccess(Translate("Chnages have been saved successfully"));
                    }
                }
                else if (args.RequestType == Syncfusion.Blazor.Grids.Action.Delete)
                {
                    // The grid's own delete is stopped, and the row is kept until ConfirmDelete
                    // gets the modal's answer.
                    args.Cancel = true;
                    UserMachineToDelete = args.Data;
                    DeleteConfirm.Show();
                }
            }
            catch (Exception ee)
            {
                // After any failure the rows are reloaded from page 1 through the current page.
                GetMachines(true);
                ToastService.ShowInfo(Translate(ee.Message));
            }
        }

        /// <summary>
        /// Deletes only when the user confirmed, a row is pending and its Userid has a value, and
        /// it passes that Userid to DeleteMachine. The rows are reloaded after both success and
        /// failure, and the modal is closed in every case.
        /// </summary>
        public async Task ConfirmDelete(bool deletConfirmed)
        {
            if (deletConfirmed && UserMachineToDelete != null)
            {
                if (UserMachineToDelete.Userid.HasValue)
                {
                    try
                    {
                        await _UsersMachineService.DeleteMachine(UserMachineToDelete.Userid.Value);
                        GetMachines(IsRefresh: true);
                        ToastService.ShowSuccess(Translate("Chnages have been saved successfully"));
                    }
                    catch (Exception ee)
                    {
                        GetMachines(IsRefresh: true);
                        ToastService.ShowInfo(Translate(ee.Message));
                    }

                }
            }
            DeleteConfirm.close();
        }
    }
}
