/*
 * Code-behind for the back-office printer list. It loads the screen's text dictionary, then
 * fetches printers one page at a time through PrinterService, appending each page to a shared list
 * that backs the grid, with pagination and metaData tracking the current page and whether more
 * exist. Double-clicking a row or creating a new printer opens the printer dialog, and closing it
 * reloads every page loaded so far. Deleting takes two steps: Remove stores the id and shows a
 * confirmation, and ConfirmRemove performs the delete.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json;
using Stimulsoft.Report.Components;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.TreeGrid;
using SoldaRa.Shared.Extensions;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.PointofSales.Components;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Models;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Pages.PointofSales;

[Authorize]
[Route("/BO/Printers")]
[Layout(typeof(MainLayout))]
public partial class Printers
{
    [Inject]
    public PrinterService PrinterService { get; set; }
    [Inject]
    public NavigationManager navigationManager { get; set; }
    [Inject]
    public DictionaryService dictionaryService { get; set; }
    [Inject]
    public LanguageHelper _languageHelper { get; set; }
    [Inject]
    public IToastService toastService { get; set; }
    public Dictionary<string, string> langDictionary { get; set; } = new Dictionary<string, string>();
    public List<PrinterView> printers { get; set; } = new List<PrinterView>();
    /// <summary>
    /// PageNumber holds the last page loaded, not the first; GetNextSet, HandleSearch and
    /// ReloadLoadedPages all move it before calling GetPrinters.
    /// </summary>
    public PaginationParams pagination { get; set; } = new PaginationParams();
    /// <summary>
    /// Replaced by each response, so HasNext always describes the most recently fetched page.
    /// </summary>
    public MetaData metaData { get; set; } = new MetaData();
    public SfGrid<PrinterView> Grid { get; set; } = new SfGrid<PrinterView>();
    public int pageSize { get; set; } = 10;

    public bool ShowAlertDialogBox { get; set; } = false;
    public string AlertMessage { get; set; } = "No Alert Found";
    public bool IsRendered { get; set; } = false;
    private bool _ShowPrinterInfo = false;
    public bool ShowPrinterInfo
    {
        get => _ShowPrinterInfo;
        set
        {
            // Only a real change acts, so setting false while already closed triggers no reload.
            if (value != _ShowPrinterInfo)
            {
                _ShowPrinterInfo = value;
                // IsRendered keeps a close before the first load from starting a reload.
                if (value == false && IsRendered == true)
                {
                    // Closing the dialog reloads every page shown so far into a cleared list, so
                    // edits show and no row is dropped or repeated. The reload is not awaited
                    // from this setter, so it runs after the setter returns.
                    _ = ReloadLoadedPages();
                }
            }
        }
    }

    /// <summary>
    /// With three pages loaded (PageNumber 3), page 1 is fetched with a clear and pages 2 and 3 are
    /// appended; if deletions left only two pages, HasNext ends the loop after page 2.
    /// StateHasChanged is needed because the render after the closing event can run before this
    /// unawaited reload finishes.
    /// </summary>
    private async Task ReloadLoadedPages()
    {
        var lastPage = pagination.PageNumber;
        pagination.PageNumber = 1;
        await GetPrinters(true);
        while (pagination.PageNumber < lastPage && metaData.HasNext)
        {
            pagination.PageNumber += 1;
            await GetPrinters();
        }
        StateHasChanged();
    }
    /// <summary>
    /// Carries the id from Remove to ConfirmRemove while the confirmation is shown.
    /// </summary>
    public byte TempId { get; set; } = 0;
    /// <summary>
    /// The id the dialog opens with; CreatenewPrinter sets 0 for a new printer.
    /// </summary>
    public int SelectedPrinter { get; set; }
    public bool IsRender { get; set; } = false;
    protected override async Task OnInitializedAsync()
    {
        // The dictionary is loaded before the first page, so later toasts can look up their text.
        langDictionary = await dictionaryService.GetScreenDictionaryAsync(240);
        await GetPrinters();
        IsRendered = true;
        IsRender = true;
    }

    /// <summary>
    /// Fetches the page named by pagination.PageNumber and either replaces the list (IsRefresh) or
    /// appends to it.
    /// </summary>
    public async Task GetPrinters(bool IsRefresh = false)
    {
        var response = await PrinterService.GetPrinters(pagination);
        metaData = response.MetaData;
        if (printers == null)
        {
            printers = new List<PrinterView>();
        }
        if (IsRefresh)
        {
            printers.Clear();
        } 
        // Without IsRefresh the rows are appended, so PageNumber must move forward between such
        // calls or a page would be listed twice.
        printers.AddRange(response.List);
        try
        {
            await Grid.Refresh();
        }
        catch (Exception)
        {

        }
    }
    public async Task RefreshGrid(bool IsRefresh = false)
    {
        await GetPrinters(IsRefresh);

    }
    public async Task HandleSearch()
    {
        // A new search starts again from page 1, in place of the rows shown.
        pagination.PageNumber = 1;
        await GetPrinters(true);
    }
    public async Task GetNextSet()
    {
        // Called when the sentinel below the grid scrolls into view; each call fetches and appends
        // the next page, while the server reports one.
        if (!metaData.HasNext) return;
        pagination.PageNumber = pagination.PageNumber + 1;
        await GetPrinters();
    }
    public void GoToPrinter(RecordDoubleClickEventArgs<PrinterView> args)
    {
        SelectedPrinter = args.RowData.Id;
        ShowPrinterInfo = true;
    }
    public void CreatenewPrinter()
    {
        SelectedPrinter = 0;
        ShowPrinterInfo = true;
    }

    public void Remove(PrinterView args)
    {
        TempId = args.Id;
        AlertMessage = "Are You Sure? You Want To Delete The Printer.";
        ShowAlertDialogBox = true;
    }
    /// <summary>
    /// The row is removed from the loaded list instead of reloading. The dialog closes and the
    /// message resets only when the row is found there.
    /// </summary>
    public async Task ConfirmRemove()
    {
        try
        {
            await PrinterService.DeletePrinter(TempId);
            var ProductCategory = printers.SingleOrDefault(v => v.Id == TempId);
            if (ProductCategory != null)
            {
                printers.Remove(ProductCategory);
                await Grid.Refresh();
                toastService.ShowSuccess(langDictionary["Printer Has been Deleted"]);
                ShowAlertDialogBox = false;
                AlertMessage = "No Alert Found";
            }
        }
        catch (Exception ex)
        {
            // The exception message is used as the dictionary key, so a message with no entry
            // gives a null toast text.
            toastService.ShowError(langDictionary.GetValueOrDefault(ex.Message));
        }
    }
}
