/*
 * Backs a Blazor settings page that lists and edits locations in a Syncfusion grid. On
 * initialization it loads locations, location types, price groups and a screen text dictionary in
 * parallel, then sets Render. ActionBeginHandler cancels the grid's own single-row save and delete
 * and calls LocationService itself, after checking for duplicate names or, for deletes, existing
 * reports. After each such change it reloads the local location list from the server. OPDictionary
 * supplies the displayed text for headers, buttons and toasts, so those lookups depend on
 * initialization having finished. BeforeBatchSaveHandler handles batch edits by creating, then
 * deleting, then updating.
 */
using System.Text.RegularExpressions;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using GaldaTra.Common.Helper;
using Syncfusion.Blazor.Buttons;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Settings;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.Shared;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.Products.Pricing;

namespace GaldaTra.Common.Pages.Administration.Settings;

public class LocationsBase : ComponentBase
{
    [Inject] public LocationsService LocationService { get; set; }
    [Inject] public PriceGroupService PriceGroupService { get; set; }
    [Inject] public DictionaryService DictionaryService { get; set; }
    [Inject] public IToastService ToastService { get; set; }

    [Parameter] public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();
    [CascadingParameter] public Error Error { get; set; } = new Error();

    /// <summary>
    /// Screen text keyed by its default wording, filled from the screen dictionary during
    /// initialization and empty until then.
    /// </summary>
    public Dictionary<string, string> OPDictionary { get; set; } = new Dictionary<string, string>();
    /// <summary>
    /// The grid toolbar offers only the column chooser.
    /// </summary>
    public List<string> Toolbar { get; set; } = new() { "ColumnChooser" };

    /// <summary>
    /// Local copy of the locations, used for the duplicate-name check and replaced with a fresh
    /// server list after each add, update or delete made through ActionBeginHandler.
    /// </summary>
    public List<LocationViewModel> locationDtos { get; set; } = new List<LocationViewModel>();
    public List<PriceGroups> PriceGroupDto { get; set; } = new List<PriceGroups>();
    public List<LocationTypeDto> locationTypeDtos { get; set; } = new List<LocationTypeDto>();
    
    public DialogSettings DialogParams = new()
    {
        Width = "50%",
        Height = "auto"
    };
    public SfGrid<LocationViewModel> LocationGrid { get; set; } = new SfGrid<LocationViewModel>();

    public SfComboBox<int?, PriceGroups> PriceGroup = new SfComboBox<int?, PriceGroups>();

    /// <summary>
    /// Holds the locations whose IsItOffice flag is false, as a deferred query over the list loaded
    /// at startup, so reassigning locationDtos later does not change it.
    /// </summary>
    public IEnumerable<LocationViewModel> LocationsDropdown { get; set; }

    /// <summary>
    /// Attribute map that sets maxlength to 20; the two maps below do the same for 50 and 200.
    /// </summary>
    public Dictionary<string, object> MaxChars20 = new()
    {
        { "maxlength", "20" }
    };
    public Dictionary<string, object> MaxChars50 = new()
    {
        { "maxlength", "50" }
    };
    public Dictionary<string, object> MaxChars200 = new()
    {
        { "maxlength", "200" }
    };

    /// <summary>
    /// Set as a side effect of GetHeaderText, so the save button label follows whether the row is
    /// new or existing.
    /// </summary>
    public string SaveButtonText { get; set; } = string.Empty;

    /// <summary>
    /// Stays false until all startup data has loaded, and is never set if loading throws.
    /// </summary>
    public bool Render { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Make them fly...
            var locationTask = LocationService.ReturnLocations();
            var locationTypesTask = LocationService.GetAllLocationTypes();
            var priceGroupsTask = PriceGroupService.getPriceGroups();
            var dictionaryTask = DictionaryService.GetScreenDictionaryAsync(29);

            // All four requests run concurrently; awaiting WhenAll rethrows a failure, which the
            // catch hands to the cascading error handler, leaving Render false.
            await Task.WhenAll(locationTask, locationTypesTask, priceGroupsTask, dictionaryTask);

            this.locationDtos = locationTask.Result.ToList();
            LocationsDropdown = locationDtos.Where(x => !x.IsItOffice);
            // Only location types with Id 3 are kept.
            this.locationTypeDtos = locationTypesTask.Result.Where(v => v.Id == 3).ToList();
            // A null price-group result becomes an empty list, unlike the other results.
            this.PriceGroupDto = priceGroupsTask.Result?.ToList() ?? new List<PriceGroups>();
            OPDictionary = dictionaryTask.Result;
            
            Render = true;
        }
        catch (Exception ex)
        {
            await Error.ProcessError(ex);
        }
    }

    public async void OnInput(InputEventArgs args)
    {
        // Each typed value goes straight to the grid's search, so filtering runs on every input
        // event.
        await LocationGrid.SearchAsync(args.Value);
    }

    public async Task Cancel()
    {
        await LocationGrid.CloseEditAsync();
    }

    public async Task Save(LocationViewModel location)
    {
        // A location of type 3 needs a price group. For example, type 3 with a null PriceGroupId
        // shows a warning and returns before EndEditAsync, leaving the edit open.
        if (location.LocationTypeId == 3)
        {
            if (location.PriceGroupId == null)
            {
                // The indexer throws if the dictionary lacks this key, whereas the
                // GetValueOrDefault lookups below return null.
                ToastService.ShowWarning(OPDictionary["You cant save a shop with no piricing group."]);
                return;
            }
        }
      await LocationGrid.EndEditAsync();
    }

    public string GetHeaderText(LocationViewModel location)
    {
        if (location != null)
        {
            // An Id of 0 marks a row not yet saved, so it gets the add texts; any other Id gets
            // the edit texts.
            if (location.Id == 0)
            {
                SaveButtonText = OPDictionary.GetValueOrDefault("Add");
                return OPDictionary.GetValueOrDefault("Add New Location");
            }
            
            SaveButtonText = OPDictionary.GetValueOrDefault("Update");
            return OPDictionary.GetValueOrDefault("Edit Location");
        }

        // With no row, the header is empty and SaveButtonText keeps its last value.
        return "";
    }

    public async Task BeforeBatchSaveHandler(BeforeBatchSaveArgs<LocationViewModel> args)
    {
        try
        {
            var updates = args.BatchChanges.ChangedRecords;
            var adds = args.BatchChanges.AddedRecords;
            var deletes = args.BatchChanges.DeletedRecords;
            LocationGrid.PreventRender(false);
            // Adds run first, then deletes, then updates, each awaited in turn. If one call
            // throws, the remaining calls are skipped and the error goes to the handler.
            foreach (var added in adds)
            {
                await LocationService.CreateLocation(added);
            }
            foreach (var deleted in deletes)
            {
                await LocationService.DeleteLocation(deleted.Id);
            }
            foreach (var updated in updates)
            {
                await LocationService.UpdateLocation(updated);
            }
        }
        catch (Exception exp)
        {   
            await Error.ProcessError(exp);
        }
       
    }

    /// <summary>
    /// Runs as async void, so the grid does not await it. Every exception is caught and passed to
    /// the cascading error handler.
    /// </summary>
    public async void ActionBeginHandler(ActionEventArgs<LocationViewModel> Args)
    {
        try
        {
            LocationGrid.PreventRender(false);
           
            if (Args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Save))
            {
              
                Console.WriteLine("Id =" + Args.Data.Id);
                // Cancelling stops the grid's own save, so the location is persisted only through
                // the service calls below.
                Args.Cancel = true;
                
                Args.Data.LocationName = StringExtensions.RemoveSpecialCharacters(Args.Data.LocationName);
                
                // A duplicate is a row with the same location type and a different Id whose name,
                // lowercased and trimmed, equals the new name after the same steps plus removal of
                // characters in the regex range. For example, " Depot " matches an existing
                // "depot" of the same type. Existing names do not go through the regex.
                if (locationDtos.Any(b => b.LocationName.ToLower().Trim() == Regex.Replace(Args.Data.LocationName.ToLower().Trim(), "[ً-ْ]", "") && b.LocationTypeId == Args.Data.LocationTypeId && b.Id != Args.Data.Id))
                {
                    ToastService.ShowWarning("Location Already Exists");
                }
                else
                {
                    // An Action of "Add" creates the location and refreshes the whole grid. Any
                    // other action is treated as an update of the row at RowIndex.
                    if (Args.Action == "Add")
                    {
                        await LocationService.CreateLocation( Args.Data);

                        locationDtos = (await LocationService.ReturnLocations()).ToList();
                        await LocationGrid.Refresh();
                    }
                    else
                    {
                        await LocationService.UpdateLocation(Args.Data);

                        locationDtos = (await LocationService.ReturnLocations()).ToList();
                        await LocationGrid.UpdateRowAsync(Args.RowIndex, Args.Data);
                    }

                }
            }

            if (Args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Delete))
            {   
                Args.Cancel = true;
               
                // A location is deleted only when getAllReports returns nothing for its Id;
                // otherwise a warning is shown.
                if ((await LocationService.getAllReports(Args.Data.Id)).ToList().Count() <= 0)
                {
                    // If DeleteLocation returns false, no toast is shown and the local list keeps
                    // its old contents.
                    if(await LocationService.DeleteLocation(Args.Data.Id))
                    {
                        ToastService.ShowSuccess(OPDictionary["Location is Deleted."]);
                        locationDtos = (await LocationService.ReturnLocations()).ToList();
                        StateHasChanged();
                    }
                }
                else
                {
                    ToastService.ShowWarning(OPDictionary["You cant Delete a Location with transactions."]);
                }
            }

        }
        catch (ApplicationException ex)
        {
            await Error.ProcessError(ex);
        }
        catch (Exception ex)
        {
            await Error.ProcessError(ex);
        }
    }

    public void RowDataBoundHandler(RowDataBoundEventArgs<LocationViewModel> args)
    {
        var x = LocationsDropdown.Where(x => x.Id != args.Data.Id);
    }

}
