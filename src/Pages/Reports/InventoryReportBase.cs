/*
 * Backs an inventory report page. On initialization it loads the screen's translations, then sets
 * the default filter to location 0 and the whole current calendar year. Filtering only refreshes
 * the grid, and a product's history opens in a modal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using SoldaRa.Shared.Enums;
using System;
using System.Collections.Generic;
using GaldaTra.Common.ViewModels.Products;
using GaldaTra.Common.ViewModels.Reports;
using Operator = GaldaTra.Common.ViewModels.Reports.Operator;
using Syncfusion.Blazor.Grids;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Stimulsoft.Data.Extensions;
using GaldaTra.Common.Components.ProductComponents;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.Pages.Reports;

public class InventoryReportBase : ComponentBase
{
    [Inject]
    public DictionaryService Dictionary { get; set; }

    [Parameter]
    public string Path { get; set; } = string.Empty;
    public Dictionary<string, string> PDictionary { get; set; } = new Dictionary<string, string>();

    #region PARAMETERS
    public InventoryReportParameters ReportParameters { get; set; } = new InventoryReportParameters();
    #endregion  

    #region Variable declarations

    public bool SpinnerVisible { get; set; } = true;
    /// <summary>
    /// A missing key falls back to the key itself, so untranslated labels show their raw keys
    /// rather than failing.
    /// </summary>
    public string Translate(string key) => PDictionary.GetValueOrDefault(key, key);

    public SfGrid<InventoryReportView> Grid { get; set; } = new();


    public string Parameter { get; set; } = string.Empty;

    public bool Render { get; set; }

    public string DateFormat { get; set; }


    /// <summary>
    /// The first entry pairs Id 0 with an empty symbol, ahead of the six comparison operators.
    /// </summary>
    public List<Operator> Operators = new()
    {
        new Operator(){ Type = "", Id = 0},
        new Operator(){ Type = ">", Id = 1},
        new Operator(){ Type = ">=", Id = 2},
        new Operator(){ Type = "==", Id = 3},
        new Operator(){ Type = "!=", Id = 4},
        new Operator(){ Type = "<", Id = 5},
        new Operator(){ Type = "<=", Id = 6},
    };
    #endregion

    #region OnInitialized
    protected override async Task OnInitializedAsync()
    {
        // Until this await finishes, PDictionary is empty and Translate echoes keys.
        PDictionary = await Dictionary.GetScreenDictionaryAsync((int)ScreenIds.InventoryReport);

        ReportParameters.LocationId = 0;
        // The year-start and year-end extensions set the range to the whole year containing the
        // current local date.
        ReportParameters.DateFrom = DateTime.Now.FirstDayOfYear();
        ReportParameters.DateTo = DateTime.Now.LastDayOfYear();
        // Both flags change only after the parameters are populated.
        SpinnerVisible = false;
        Render = true;
    }
    #endregion

    #region Filter

    public async Task Filter()
    {

        // ReportParameters is left untouched here; the grid is only refreshed.
        await Grid.Refresh();

    }
    #endregion

    #region Product Details
    public ProductHistoryComponentV2<ProductForSearch> ProductHistoryModal { get; set; }

    public async Task ShowProductHistory(int ProductId)
    {
        // ProductHistoryModal must already be assigned, or this call throws a null reference.
        await ProductHistoryModal.Open(ProductId, false, default(short?));
    }

    #endregion

}
