/*
 * Wraps a Syncfusion multi-select over the current user's accessible locations, which are loaded
 * from UserLocationAccessService each time parameters are set. The parent passes Locations (ids)
 * and, optionally, LocationsDisplay (names). The select and remove handlers edit those same list
 * instances in place and then raise the change and refresh callbacks, so the parent's lists and
 * the control's Value share one object. The placeholder is translated only when the language code
 * is Arabic.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Blazor.Shared.Services;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.Components.ReportComponents.FilterComponents;

public class LocationMultiSelection:ComponentBase
{
    [Inject] private LanguageHelper languageHelper { get; set; } = default!;
    [Inject]
    public UserLocationAccessService UserLocationAccessService { get; set; } = default!;

    /// <summary>
    /// Replaced as a whole on every OnParametersSetAsync and handed to the dropdown as its
    /// DataSource.
    /// </summary>
    public List<UserLocationAccessView> UserLocations { get; set; } = new();
    [Parameter] 
    public bool? enable { get; set; } = true;
  
    [Parameter]
    public List<short> Locations { get; set; } = new();

    [Parameter]
    public List<string> LocationsDisplay { get; set; } = new();

    [Parameter]
    public EventCallback<List<short>> LocationsChanged { get; set; }

    [Parameter]
    public EventCallback<List<string>> LocationsDisplayChanged { get; set; }

    [Parameter]
    public EventCallback<List<short>> LocationsRefresh { get; set; }
    
    /// <summary>
    /// Keys are the English texts passed to Translate; in Arabic mode a key not listed here yields
    /// null.
    /// </summary>
    public Dictionary<string, string> Lang { get; set; } = new()
    {
        {"Select a Locations", "اختر المواقع"}
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfMultiSelect<List<short>, UserLocationAccessView>>(0);
        builder.AddComponentParameter(1, "Enabled", enable.Value);
        builder.AddComponentParameter(2, "Placeholder", Translate("Select a Locations"));
        builder.AddComponentParameter(3, "DataSource", (IEnumerable<UserLocationAccessView>)UserLocations);
        // Given the very list object that HandleSelect and HandleRemoveSelect edit in place, so
        // the next render shows their changes.
        builder.AddComponentParameter(24, "Value", Locations);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MultiSelectFieldSettings>(5);
            // Maps each row's LocationName to the shown text and its LocationId to the short
            // values collected in Locations.
            content.AddComponentParameter(6, "Text", "LocationName");
            content.AddComponentParameter(7, "Value", "LocationId");
            content.CloseComponent();
            content.AddMarkupContent(8, "\n    ");
            content.OpenComponent<MultiSelectEvents<List<short>, UserLocationAccessView>>(9);
            content.AddComponentParameter(10, "OnValueRemove", EventCallback.Factory.Create<RemoveEventArgs<UserLocationAccessView>>(this, HandleRemoveSelect));
            content.AddComponentParameter(11, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<UserLocationAccessView>>(this, HandleSelect));
            content.CloseComponent();
            content.AddMarkupContent(12, "\n    ");
            content.OpenComponent<MultiSelectTemplates<UserLocationAccessView>>(13);
            content.AddAttribute(14, "ItemTemplate", (RenderFragment<UserLocationAccessView>)(location => itemBuilder =>
            {
                // A location whose Id is 0 shows its name alone; any other shows code and name, so
                // code A1 and name Main appear as "A1 - Main".
                if (location.Id == 0)
                {
                    itemBuilder.OpenElement(15, "span");
                    itemBuilder.AddContent(16, location.LocationName);
                    itemBuilder.CloseElement();
                    return;
                }
                itemBuilder.OpenElement(17, "span");
                itemBuilder.AddContent(18, location.LocationCode + " - " + location.LocationName);
                itemBuilder.CloseElement();
            }));
            content.AddAttribute(19, "ValueTemplate", (RenderFragment<UserLocationAccessView>)(location => valueBuilder =>
            {
                // Applies the same Id 0 rule as the item template, here to the chips of selected
                // values.
                if (location.Id == 0)
                {
                    valueBuilder.OpenElement(20, "span");
                    valueBuilder.AddContent(21, location.LocationName);
                    valueBuilder.CloseElement();
                    return;
                }
                valueBuilder.OpenElement(22, "span");
                valueBuilder.AddContent(23, location.LocationCode + " - " + location.LocationName);
                valueBuilder.CloseElement();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Runs on every parameter update, so each re-render by the parent fetches the list again;
        // ToList materialises it for DataSource.
        UserLocations = (await UserLocationAccessService.GetUserLocations(true)).ToList();
    }

    public async Task HandleRemoveSelect(RemoveEventArgs<UserLocationAccessView> args)
    {
        // List.Remove drops only the first matching id; LocationsChanged and LocationsRefresh then
        // both receive the same edited list.
        Locations.Remove(args.ItemData.LocationId);
        await LocationsChanged.InvokeAsync(Locations);
        await LocationsRefresh.InvokeAsync(Locations);
        // LocationsDisplay is optional: when the parent binds it as null, only the id list is
        // kept. Names are removed by text, so when two locations share a name, the first match
        // goes.
        if (LocationsDisplay != null)
        {
            LocationsDisplay.Remove(args.ItemData.LocationName);
            await LocationsDisplayChanged.InvokeAsync(LocationsDisplay);
        }
    }

    public async Task HandleSelect(SelectEventArgs<UserLocationAccessView> args)
    {
        // Appends the id without a duplicate check, then passes the same list to the parent
        // through both callbacks.
        Locations.Add(args.ItemData.LocationId);
        await LocationsChanged.InvokeAsync(Locations);
        await LocationsRefresh.InvokeAsync(Locations);
        if (LocationsDisplay != null)
        {
            LocationsDisplay.Add(args.ItemData.LocationName);
            await LocationsDisplayChanged.InvokeAsync(LocationsDisplay);
        }
   }
    private string Translate(string key)
    {
        // ToLower makes the comparison ignore case, so "AR" also selects the Arabic text.
        if (languageHelper.LangCode.ToLower() == "ar")
            return Lang.GetValueOrDefault(key);
        return key;
    }
}
