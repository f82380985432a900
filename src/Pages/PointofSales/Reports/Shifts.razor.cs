/*
 * Shows shift records in a grid that loads one page at a time. Initialization prepares the
 * screen's dictionary first, then fetches payment types and the first shift page concurrently,
 * then the currency format, and only then sets IsRender. GetUserShifts appends each fetched page
 * to UserShifts and refreshes the grid. HandleSearch restarts from page 1 with an empty list, and
 * GetNextSet advances only while more pages exist.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.RequestViewModel;

namespace GaldaTra.Common.Pages.PointofSales.Reports;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class Shifts : ComponentBase
{
    [Inject]
    public PosShiftService posShiftService { get; set; }

    [Inject]
    public IToastService toastService { get; set; }

    [Inject]
    public PosProfileService posProfileService { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; }
    [Inject]
    public DictionaryService dictionaryService { get; set; }
    [Inject]
    public LanguageHelper _languageHelper { get; set; }
    public List<DetailedUserShiftView> UserShifts { get; set; }= new List<DetailedUserShiftView>();
    public SfGrid<DetailedUserShiftView> Grid { get; set; }
    public SoldaRa.Shared.ResponseDto.MetaData metaData { get; set; } = new SoldaRa.Shared.ResponseDto.MetaData();

    public PaginationParams pagination { get; set; } = new PaginationParams();

    public List<PaymentType> paymentTypes { get; set; } = new();
    public int zero { get; set; } = 0;
    public CompanyCurrencyView CurrencyFormat { get; set; } = new();
    /// <summary>
    /// Keys are resolved against ScreenCode, so the dictionary must be prepared before translating.
    /// </summary>
    public string Translate(string key) => dictionaryService.GetDictionaryValue(key, ScreenCode);
    public int ScreenCode { get; set; } = 243;
    public bool IsRender { get; set; }
    protected override async Task OnInitializedAsync()
    {
        await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);

        // Both tasks start before either is awaited, so the two requests run at the same time.
        var getPaymentTypes = posProfileService.GetPaymentType();
        var shifts = GetUserShifts();

        var typesResult = await getPaymentTypes;
        paymentTypes = typesResult.ToList();
        await shifts;

        CurrencyFormat = await posShiftService.GetCurrencyFormat();
        IsRender = true;
    }

    public async Task GetUserShifts()
    {
        var userShifts = await posShiftService.GetAllShifts(pagination);
        // metaData is replaced on each call, so HasNext always describes the most recently loaded
        // page.
        metaData = userShifts.MetaData;
        if (UserShifts == null)
        {
            UserShifts = new List<DetailedUserShiftView>();
        }
        // Pages accumulate: after loading pages 1 and 2, the list holds the rows of both.
        UserShifts.AddRange(userShifts.List);
        try
        {
            // Grid is unset until the component renders, so the first load during initialization
            // skips the refresh.
            if (Grid is not null)
                await Grid.Refresh();
        }
        catch (System.Exception)
        {
        }

    }

    public async Task HandleSearch()
    {
        pagination.PageNumber = 1;
        // Clearing the list makes GetUserShifts start a new one, which drops the earlier pages.
        UserShifts = null;
        await GetUserShifts();
    }
    public async Task GetNextSet()
    {
        if (metaData.HasNext)
        {
            pagination.PageNumber += 1;
            await GetUserShifts();
        }
    }
    public void GoToPayment(RecordDoubleClickEventArgs<DetailedUserShiftView> recordClickEventArgs)
    {
        // The route segments are the shift id, user id and shift-user id, in that order.
        NavigationManager.NavigateTo($"BO/Shifts/{recordClickEventArgs.RowData.ShiftId}/{recordClickEventArgs.RowData.UserId}/{recordClickEventArgs.RowData.ShiftUserId}");
    }
}
