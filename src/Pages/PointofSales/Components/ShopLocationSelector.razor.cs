/*
 * Renders a filterable, virtualized combo box of shop locations loaded from
 * "api/UserLocationAccess/UserShoplocations" through a custom data adaptor. Its placeholder falls
 * back to a default whose text depends on the language direction. BuildRenderTree binds the combo
 * box to the shared Query and stores it in ComboBox. valueChanged then sends the selected short id
 * to the parent and looks it up among the loaded items to report the matching location.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    public class ShopLocationSelector : ComponentBase
    {
        /// <summary>
        /// Requests LocationName, 20 records per page, plus a total count that virtual scrolling
        /// needs.
        /// </summary>
        public Query Query = new Query().Select(new List<string> { "LocationName" }).Take(20).RequiresCount();

        /// <summary>
        /// Null until the first render assigns it through the reference capture; valueChanged reads
        /// it.
        /// </summary>
        public SfComboBox<short?, LocationsView> ComboBox { get; set; }

        [Inject]
        public LanguageHelper  languageHelper { get; set; }

        [Parameter]
        public short? LocationIdValue { get; set; }

        [Parameter]
        public EventCallback<short?> LocationIdValueChanged { get; set; }

        [Parameter]
        public bool IsEditing { get; set; } = true;

        [Parameter]
        public string Placeholder { get; set; } = string.Empty;
        /// <summary>
        /// Chosen by languageHelper.IsRTL: right-to-left languages get the first text and all
        /// others the English one. It depends on the injected languageHelper being present.
        /// </summary>
        public string DefaultPlaceholder
        {
            get
            {
                return languageHelper.IsRTL ? "اختر المواقع" : "Select a Locations" ;
            }
        }
        [Parameter]
        public EventCallback<bool> IsEditingChanged { get; set; }

        [Parameter]
        public EventCallback<bool> OnLocationSelected { get; set; }

        [Parameter]
        public EventCallback<LocationsView> LocationChosen { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfComboBox<short?, LocationsView>>(0);
            builder.AddComponentParameter(1, "Enabled", IsEditing);
            builder.AddComponentParameter(2, "Autofill", true);
            // A null or empty Placeholder falls back to DefaultPlaceholder, so parents can leave
            // the parameter unset.
            builder.AddComponentParameter(3, "Placeholder", string.IsNullOrEmpty(Placeholder) ? DefaultPlaceholder : Placeholder);
            builder.AddComponentParameter(4, "ShowClearButton", true);
            builder.AddComponentParameter(5, "AllowFiltering", true);
            builder.AddComponentParameter(6, "EnableVirtualization", true);
            builder.AddComponentParameter(7, "Value", LocationIdValue);
            // Selection changes go through valueChanged, which updates LocationIdValue and
            // notifies the parent before looking up the item.
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<short?>(this, valueChanged));
            builder.AddComponentParameter(9, "Query", Query);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<SfDataManager>(11);
                content.AddComponentParameter(12, "Adaptor", Syncfusion.Blazor.Adaptors.CustomAdaptor);
                content.AddAttribute(13, "ChildContent", (RenderFragment)(adaptorContent =>
                {
                    adaptorContent.OpenComponent<CustomAdaptor<LocationsView>>(14);
                    adaptorContent.AddComponentParameter(15, "Url", "api/UserLocationAccess/UserShoplocations");
                    adaptorContent.CloseComponent();
                }));
                content.CloseComponent();
                content.AddMarkupContent(16, "\n\n     ");
                content.OpenComponent<ComboBoxFieldSettings>(17);
                // The LocationName field is shown as text, and the Id field is bound as the short?
                // value.
                content.AddComponentParameter(18, "Text", "LocationName");
                content.AddComponentParameter(19, "Value", "Id");
                content.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(20, component => ComboBox = (SfComboBox<short?, LocationsView>)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// The parent is notified first, then the id is matched against items the combo box has
        /// already loaded. Example: picking id 3 when it is in the list raises
        /// OnLocationSelected(true) and then LocationChosen with that location. A cleared (null)
        /// value, or an id not yet loaded, raises OnLocationSelected(false) and no LocationChosen.
        /// </summary>
        public async Task valueChanged(short? value)
        {
            LocationIdValue = value;
            await LocationIdValueChanged.InvokeAsync(LocationIdValue);
            var AllLocations = await ComboBox.GetItemsAsync();
            var Location = AllLocations.FirstOrDefault(S => S.Id == value);
            if (Location != null)
            {
                await OnLocationSelected.InvokeAsync(true);
                await LocationChosen.InvokeAsync(Location);
            }
            else
            {
                await OnLocationSelected.InvokeAsync(false);
            }
        }
    }
}
