/*
 * Shows the machines list as a grid that fills one page at a time, with a dialog for creating or
 * editing a machine and a confirm box for deleting one. OnInitializedAsync loads the screen's
 * translations, the allowed-machines figures and page one. After that, GetMachines is the single
 * loader: it fetches the page named by pagination and appends it to machines, or replaces the list
 * when asked to refresh. Paging, searching, closing the dialog and deleting all change pagination
 * or machines, then go through that loader or edit the list directly.
 */
using Blazored.Toast.Services;

using Ljbc1994.Blazor.IntersectionObserver.Components;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

using Syncfusion.Blazor.Grids;

using SoldaRa.Shared.ResponseDto;

using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Models;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.RequestViewModel;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GaldaTra.Common.Pages.PointofSales;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/BO/Machines")]
public partial class Machines : ComponentBase
{
    #region Injected Services

    [Inject] public MachineService machineService { get; set; }
    [Inject] public NavigationManager NavigationManager { get; set; }
    [Inject] public DictionaryService dictionaryService { get; set; }
    [Inject] public LanguageHelper _languageHelper { get; set; }
    [Inject] public IToastService toastService { get; set; }

    #endregion

    #region Components References
    public SfGrid<MachineView> Grid { get; set; }

    #endregion

    #region Properties

    public bool ShowAlertDialogBox { get; set; } = false;
    public string AlertMessage { get; set; } = "No Alert Found";
    public int TempId { get; set; }
    public int SelectedMachine { get; set; }
    public List<MachineView> machines { get; set; } = new List<MachineView>();
    private bool _ShowMachineInfo = false;
    /// <summary>
    /// Set only once the first page has loaded, so the reload on closing the dialog can run only
    /// after initialization.
    /// </summary>
    public bool IsRendered { get; set; } = false;
    /// <summary>
    /// On closing the info dialog after the first render, reload every page loaded so far into a
    /// cleared list, so the current page is fetched again and edits show without
    /// duplicate rows.
    /// </summary>
    public bool ShowMachineInfo { get => _ShowMachineInfo; set { if (_ShowMachineInfo == value) return; _ShowMachineInfo = value; if (value == false && IsRendered) { _ = ReloadLoadedPages(); } } }

    /// <summary>
    /// Rebuilds the list up to the page the user had reached. Example: with pages 1–3 loaded,
    /// lastPage is 3; page 1 is fetched into a cleared list, then pages 2 and 3 are appended. The
    /// loop stops early if fewer pages now exist. PageNumber ends on the last page fetched, so
    /// GetNextSet carries on from there.
    /// </summary>
    private async Task ReloadLoadedPages()
    {
        var lastPage = pagination.PageNumber;
        pagination.PageNumber = 1;
        await GetMachines(true);
        while (pagination.PageNumber < lastPage && metaData.HasNext)
        {
            pagination.PageNumber += 1;
            await GetMachines();
        }
        StateHasChanged();
    }
    public AllowedMachinesView AllowedMachines { get; set; } = new AllowedMachinesView();

    #endregion

    #region RenderData

    #region Datamembers

    public MetaData metaData { get; set; } = new MetaData();
    public PaginationParams pagination { get; set; } = new PaginationParams();
    public int pageSize { get; set; } = 10;
    public int ScreenCode { get; set; } = 239;
    public Dictionary<string, string> langDictionary { get; set; } = new Dictionary<string, string>();

    #endregion

    #region JS Invokable

    /// <summary>
    /// Looks keys up in the dictionary loaded for ScreenCode; until OnInitializedAsync has loaded
    /// it, the dictionary is empty.
    /// </summary>
    public string Translate(string key) => DictionaryExtension.GetValueOrDefault(langDictionary, key);

    #endregion

    #endregion

    #region For Initial Data

    protected override async Task OnInitializedAsync()
    {
        langDictionary = await dictionaryService.GetScreenDictionaryAsync(ScreenCode);
        AllowedMachines = await machineService.GetAllowedMachines();
        await GetMachines();
        IsRendered = true;
    }

    public async Task GetMachines(bool IsRefresh = false)
    {
        // Fetched again on every load so the allowed figures match the list after edits or
        // deletes.
        AllowedMachines = await machineService.GetAllowedMachines();
        var model = await machineService.GetMachines(pagination);
        metaData = model.MetaData;
        // HandleSearch sets machines to null, so the list is recreated empty here and fresh
        // results are not appended to old rows.
        machines ??= new();
        if (IsRefresh)
            machines.Clear();
        machines.AddRange(model.List);
        // Grid is only assigned after the first render, so this call can fail during
        // initialization; the failure is ignored.
        try
        {
            await Grid.Refresh();
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Also asks for a re-render, for callers that run outside the component's own event handling.
    /// </summary>
    public async Task RefreshGrid(bool IsRefresh = false)
    {
        await GetMachines(IsRefresh);
        StateHasChanged();
    }

    #endregion

    #region Search & Pagination


    /// <summary>
    /// Starts again from page one and drops every row loaded so far.
    /// </summary>
    public async Task HandleSearch()
    {
        pagination.PageNumber = 1;
        machines = null;
        await GetMachines();
    }

    public async Task GetNextSet()
    {
        // Does nothing once the server reports no further page.
        if (metaData.HasNext)
        {
            pagination.PageNumber += 1;
            await GetMachines();
        }
    }

    #endregion

    #region Delete Operation

    public void GoToMachine(RecordDoubleClickEventArgs<MachineView> recordClickEventArgs)
    {
        // Passes the clicked row's id to the dialog; CreateNewMachine passes 0 instead.
        SelectedMachine = recordClickEventArgs.RowData.Id;
        ShowMachineInfo = true;
    }

    public void CreateNewMachine()
    {
        SelectedMachine = 0;
        ShowMachineInfo = true;
    }

    /// <summary>
    /// Only records which machine to delete and opens the confirm box; ConfirmDeleteMachine does
    /// the delete.
    /// </summary>
    public void DeleteMachine(MachineView args)
    {
        TempId = args.Id;
        AlertMessage = "Are You Sure? You Want To Delete The Machine.";
        ShowAlertDialogBox = true;
    }

    public async Task ConfirmDeleteMachine()
    {
        try
        {
            await machineService.DeleteMachine(TempId);
            // Removes the row from the local list instead of reloading pages; if no row matches,
            // nothing is removed.
            machines.Remove(machines.Where(v => v.Id == TempId).FirstOrDefault());
            await Grid.Refresh();
            AllowedMachines = await machineService.GetAllowedMachines();
            toastService.ShowSuccess(dictionaryService.GetDictionaryValue("Machine Has been Deleted"));
            ShowAlertDialogBox = false;
            AlertMessage = "No Alert Found";
        }
        catch (Exception ex)
        {
            // On failure the confirm box stays open and TempId is kept, so the delete can be
            // confirmed again.
            toastService.ShowError(dictionaryService.GetDictionaryValue(ex.Message));
        }
    }

    #endregion
}
