using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Shared;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Layouts
{
    /// <summary>
    /// Base for grid screens with two load modes. With AllowPagination the grid query carries the
    /// search, and with infinite scroll pages are appended into Items by GetBills.
    /// </summary>
    public class PagedListTemplateBase<TValue> : ComponentBase
    {
        [Inject]
        public LanguageHelper languageHelper { get; set; }
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        [Inject]
        public NavigationManager navManager { get; set; }
        [Inject]
        public ConfirmationService confirmationService { get; set; }
        [CascadingParameter] public Error Error { get; set; }

        [Inject] public LanguageHelper _languageHelper { get; set; }
        [Parameter] public RenderFragment<Dictionary<string, string>>? PlGridColumns { get; set; }
        [Parameter] public RenderFragment<Dictionary<string, string>>? PlGridAggregates { get; set; }
        [Parameter] public RenderFragment GridSettings { get; set; }
        [Parameter] public RenderFragment<Dictionary<string, string>>? BottomRight { get; set; }

        [Parameter] public EventCallback<TValue> OnDelete { get; set; }
        [Parameter] public EventCallback AddButtonClicked { get; set; } 
        
        /// <summary>
        /// Method called to get items created by the caller component
        /// </summary>
        [Parameter] public Func<PaginationParams, Task<PagedList<TValue>>> GetItems { get; set; }

        /// <summary>
        /// Unique Identifier for each screen
        /// <para>excluded from this list (Login-Register-..) mainly since they don't require translation</para>
        /// <para>they are usually screens that don't render in layouts which translation mechanism is currently dependant on</para>
        /// </summary>
        [Parameter] public int ScreenId { get; set; }

        private int? PrevScreenId { get; set; }


        /// <summary>
        /// Determines whether pagination is displayed on the screen
        /// use infinite scroll with true allow pagination
        /// </summary>
        [Parameter] public bool AllowPagination { get; set; }

        /// <summary>
        /// to be used in the desktop layout
        /// </summary>
        [Parameter] public bool AllowDeleting { get; set; }

        /// <summary>
        /// List of items to be used in the entity grid
        /// </summary>
        public List<TValue> Items { get; set; }

        /// <summary>
        /// Holds the screen mode: to be used with Grid
        /// </summary>
        public SfGrid<TValue> Grid { get; set; }

        /// <summary>
        /// Holds the CRUD Permissions for the current Screen
        /// </summary>
        public Dictionary<string, string> Perms { get; set; } = null;

        protected override async Task OnInitializedAsync()
        {
            // Only infinite-scroll mode loads the first page here; with pagination nothing is
            // fetched at init.
            if (AllowInfiniteScroll && !AllowPagination)
            {
                await GetBills();
            }
        }

        /// <summary>
        /// Title of the page to be shown in nav bar
        /// </summary>
        [Parameter]
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// Crud route to add new items.. Settings page reads the value of this parameter
        /// </summary>
        [Parameter]
        public string Route { get; set; } = string.Empty;

        [Parameter]
        public string DataRoute { get; set; } = string.Empty;

        /// <summary>
        /// Screen Code used to check for permissions
        /// </summary>
        [Parameter]
        public string ScreenCode { get; set; } = string.Empty;

        /// <summary>
        /// Determines whether Infinite scroll is allowed
        /// </summary>
        [Parameter]
        public bool AllowInfiniteScroll { get; set; } = true;

        /// <summary>
        /// Parameters to be used for filtering from server
        /// </summary>
        public PaginationParams Params { get; set; } = new PaginationParams() { PageSize = 30 };

        /// <summary>
        /// Holds meta data of returned from the server to manage infinite scroll
        /// </summary>
        public SoldaRa.Shared.ResponseDto.MetaData metaData { get; set; } = new SoldaRa.Shared.ResponseDto.MetaData();

        /// <summary>
        /// Holds lang dictionary to be used in displaying customized information
        /// </summary>
        public Dictionary<string, string> langDictionary { get; set; } = new Dictionary<string, string>();
        protected override async Task OnParametersSetAsync()
        {
            // PrevScreenId starts null, so the first call always loads; after that the dictionary
            // reloads only when ScreenId changes.
            if (ScreenId == PrevScreenId)
            {
                return;
            }

            langDictionary = await dictionaryService.GetScreenDictionaryAsync(ScreenId);
            // Set after the await, so a failed load leaves it unchanged and the next parameter set
            // retries.
            PrevScreenId = ScreenId;
        }

        public TValue ItemToDelete { get; set; }
        /// <summary>
        /// Deletes ItemToDelete, which OnCommandClicked must set before the confirmation is shown.
        /// The grid refresh runs only after OnDelete completes.
        /// </summary>
        public async Task ConfirmDelete()
        {
            try
            {
                await OnDelete.InvokeAsync(ItemToDelete);
                await Grid.Refresh();
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
            }
            catch (Exception ex)
            {
            }
        }
        public async void OnAdd()
        {

            await AddButtonClicked.InvokeAsync();
        }
        /// <summary>
        /// To be used with desktop layout.. Method to be called on grid command clicked event
        /// </summary>
        /// <param name="args"></param>
        public void OnCommandClicked(CommandClickEventArgs<TValue> args)
        {
            // The delete command is recognised only by this exact IconCss string, so changing the
            // column's icon classes disables this path.
            if (args.CommandColumn.ButtonOption.IconCss == "e-icons e-delete colorRed")
            {
                // Stops the grid's own delete, so the row is removed only through OnDelete after
                // confirmation.
                args.Cancel = true;
                ItemToDelete = args.RowData;
                string deletemsg = "Are you sure you want to delete the entry";
                confirmationService.ShowConfirmation(ConfirmDelete, deletemsg, "", "Confirm", "Cancel");
            }
        }

        /// <summary>
        /// Mobile layout use the method to get next set of items for infinite scroll
        /// </summary>
        /// <returns></returns>
        public async Task GetNextSet()
        {
            // Stops once the last fetch reported no next page. Otherwise the page advances before
            // fetching, e.g. PageNumber 1 becomes 2 and the next 30-row page is appended.
            if (!metaData.HasNext)
            {
                return;
            }
            Params.PageNumber++;
            await GetBills();
        }

        /// <summary>
        /// Method to compile ParmsQueryString and assign result the PagedList
        /// </summary>
        /// <returns></returns>
        public async Task GetBills()
        {
            try
            {
                PagedList<TValue> result = await GetItems(Params);
                // Results are appended, not replaced. A fresh list needs Items and PageNumber
                // reset first, as Search does.
                if (Items == null)
                {
                    Items = new List<TValue>();
                }
                Items.AddRange(result.List);
                // Replaced by the latest page, so HasNext always reflects the most recent fetch.
                metaData = result.MetaData;

                // Grid is null until the component reference is assigned after first render, e.g.
                // during the initial load.
                if (Grid is not null)
                {
                    await Grid.Refresh();
                }
            }
            catch (Exception ex)
            {
                // Steps back, so the next GetNextSet fetches the failed page again.
                Params.PageNumber--;
                await Error.ProcessError(ex);
            }
        }

        /// <summary>
        /// To be used with desktop layout
        /// </summary>
        /// <param name="args"></param>
        public void ViewBill(RecordDoubleClickEventArgs<TValue> args)
        {
            if (!string.IsNullOrEmpty(Route))
            {
                // The row type must expose a public Id property. Route "/bills" with Id 5
                // navigates to "/bills/5".
                this.navManager.NavigateTo(Route + "/" + args.RowData.GetType().GetProperty("Id").GetValue(args.RowData), false, false);
            }
        }

        public List<object> CustomIDOperator
        {
            get
            {
                // Builds a new list on each get, offering only an equal operator with a label
                // chosen by IsRTL.
                return new List<object>() {
                    new Operators(){Text = languageHelper.IsRTL ? "يساوي" : "Equal" ,Value = "equal"}
                };
            }
        }
        public Syncfusion.Blazor.Data.Query GridQuery { get; set; }

        public async Task ClearFiltering()
        {
            await Grid.ClearFilteringAsync();
        }
        public async Task Search()
        {
            if (AllowPagination)
            {
                // A fresh Query per search keeps earlier parameters from accumulating.
                GridQuery = new();
                GridQuery.AddParams("searchString", Params.SearchString);
                await Grid.Refresh();
            }
            else if (AllowInfiniteScroll)
            {
                // Restarts at page 1 with an empty list, because GetBills appends.
                Params.PageNumber = 1;
                Items = new();
                await GetBills();
            }
        }
        /// <summary>
        /// Replaces the grid's default filtering with one column filter whose value comes from
        /// CustomFilters.
        /// </summary>
        async Task CreateNewFilter(object value, ActionEventArgs<TValue> args)
        {
            // cancel default filtering
            args.Cancel = true;
            if (Grid.FilterSettings.Columns == null)
            {
                Grid.FilterSettings.Columns = new List<GridFilterColumn>();
            }
            if (Grid.FilterSettings.Columns.Count > 0)
            {
                // Drops any earlier filter on this column, so each column holds at most one.
                Grid.FilterSettings.Columns.RemoveAll(c => c.Field == args.CurrentFilteringColumn);
            }
            var gridColumns = await Grid.GetColumnsAsync();
            // Uid is empty when no grid column has this field.
            var uid = gridColumns.FirstOrDefault(x => x.Field == args.CurrentFilteringColumn)?.Uid ?? "";
            var Operator = Syncfusion.Blazor.Operator.Equal;
            // A date value is moved forward one day, e.g. midnight of day D becomes midnight of
            // D+1. The dialog's chosen operator is kept, and the filter object must then be a
            // PredicateModel<object>.
            if (value is DateTime || value is DateTime?)
            {
                // search the filtered date Range,
                //since filtered date will have midnight time, add a day to it..
                var date = (DateTime)value;
                value = date.AddDays(1);
                Operator = ((PredicateModel<object>)args.CurrentFilterObject).Operator;
            }
            Grid.FilterSettings.Columns.Add(new GridFilterColumn()
            {
                Field = args.CurrentFilteringColumn,
                Operator = Operator,
                Predicate = "and",
                Value = value,
                Uid = uid,
            });
            // refresh grid after new filter created
            await Grid.Refresh();
        }
        /// <summary>
        /// Public property names must match grid field names; each property's value is used as that
        /// column's filter value.
        /// </summary>
        [Parameter]
        public object CustomFilters { get; set; } = new();
        /// <summary>
        /// Only a property named exactly like the filtered column produces a filter.
        /// </summary>
        async Task FilterGrid(ActionEventArgs<TValue> args)
        {
            // searching matching column to the filtered column
            foreach (var property in CustomFilters.GetType().GetProperties())
            {
                var PropertyValue = property.GetValue(CustomFilters);
                if (property.Name.Equals(args.CurrentFilteringColumn))
                {
                    await CreateNewFilter(PropertyValue, args);
                }
            }
        }
        public async Task OnActionBeginHandler(ActionEventArgs<TValue> args)
        {
            // Check Filter mode for Foreign Key Custom Columns
            var properties = CustomFilters.GetType().GetProperties();
            // The Any check runs first, so GetProperty below is reached only for an existing name.
            // Non-date custom columns are limited to the equal operator, while date columns keep
            // the grid's operators.
            if (args.RequestType == Syncfusion.Blazor.Grids.Action.BeforeFilter &&
                properties.Any(v => v.Name.Equals(args.ColumnName)) &&
                !(CustomFilters.GetType().GetProperty(args.ColumnName).GetValue(CustomFilters) is DateTime))
            {
                args.FilterOperators = CustomIDOperator;
            }

            // Columns with no matching CustomFilters property are not cancelled and keep the
            // grid's default filtering.
            if (args.RequestType == Syncfusion.Blazor.Grids.Action.Filtering)
            {
                await FilterGrid(args);
            }
        }
    }
}
