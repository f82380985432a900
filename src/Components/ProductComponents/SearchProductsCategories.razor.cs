/*
 * Provides a filterable category combo box whose items are loaded in pages from
 * api/Product/SearchCategories through a custom data adaptor, and reports the user's choice to the
 * parent. The selected Id is two-way bound through SelectedCategoryId and
 * SelectedCategoryIdChanged, and IsEditing enables or disables the box. When the value changes,
 * valueChanged looks up the full category among the combo box's items, raises OnCategorySelected
 * and, when the category is found, also raises CategoryChosen.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.ViewModels.Categories;
using GaldaTra.Common.ViewModels.Products;

namespace GaldaTra.Common.Components.ProductComponents
{
    public class SearchProductsCategories : ComponentBase
    {

        [Inject] public DictionaryService DictionarySrv { get; set; }

        [Parameter]
        public int? SelectedCategoryId { get; set; }
        [Parameter]
        public EventCallback<int?> SelectedCategoryIdChanged { get; set; }
        [Parameter]
        public bool IsEditing { get; set; } = true;

        [Parameter]
        public EventCallback<bool> IsEditingChanged { get; set; }



        [Parameter]
        public EventCallback<bool> OnCategorySelected { get; set; }

        [Parameter]
        public EventCallback<SearchCategories> CategoryChosen { get; set; }

        /// <summary>
        /// valueChanged reads items from this reference, which holds the rendered combo box only
        /// after the reference capture in BuildRenderTree has run.
        /// </summary>
        public SfComboBox<int?, SearchCategories> CategoriesComboBox { get; set; } = new SfComboBox<int?, SearchCategories>();

        /// <summary>
        /// The server is asked for the Id and CategoryName fields, 20 items per request, together with
        /// the total count that virtual scrolling needs.
        /// </summary>
        public Query CategoriesQuery = new Query().Select(new List<string>() { "Id", "CategoryName" }).Take(20).RequiresCount();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfComboBox<int?, SearchCategories>>(0);
            builder.AddComponentParameter(1, "Value", SelectedCategoryId);
            // With IsEditing false the box is disabled, so the user cannot change the category.
            builder.AddComponentParameter(2, "Enabled", IsEditing);
            builder.AddComponentParameter(3, "Autofill", true);
            builder.AddComponentParameter(4, "Placeholder", DictionarySrv.GetDictionaryValue("Search Categories By Name"));
            builder.AddComponentParameter(5, "AllowFiltering", true);
            builder.AddComponentParameter(6, "EnableVirtualization", true);
            // Value is passed in one way, and changes come back through valueChanged, which
            // updates the bound Id itself.
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, valueChanged));
            builder.AddComponentParameter(8, "Query", CategoriesQuery);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<SfDataManager>(10);
                content.AddComponentParameter(11, "Adaptor", Adaptors.CustomAdaptor);
                content.AddAttribute(12, "ChildContent", (RenderFragment)(adaptor =>
                {
                    adaptor.OpenComponent<CustomAdaptor<SearchCategories>>(13);
                    adaptor.AddComponentParameter(14, "Url", "api/Product/SearchCategories");
                    adaptor.CloseComponent();
                }));
                content.CloseComponent();
                content.OpenComponent<ComboBoxFieldSettings>(16);
                // The combo box shows CategoryName and stores Id as its value, matching the two
                // fields that CategoriesQuery selects.
                content.AddComponentParameter(17, "Text", "CategoryName");
                content.AddComponentParameter(18, "Value", "Id");
                content.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(19, reference => CategoriesComboBox = (SfComboBox<int?, SearchCategories>)reference);
            builder.CloseComponent();
        }

        /// <summary>
        /// The order matters to the parent: the new Id is pushed through SelectedCategoryIdChanged
        /// first, and the selection events follow. When no item returned by the combo box has the
        /// new Id, only OnCategorySelected(false) is raised and CategoryChosen is not.
        /// </summary>
        public async Task valueChanged(int? value)
        {
            SelectedCategoryId = value;
            await SelectedCategoryIdChanged.InvokeAsync(SelectedCategoryId);

            IEnumerable<SearchCategories> data = await CategoriesComboBox.GetItemsAsync();
            SearchCategories category = data.FirstOrDefault(S => S.Id == value); // Find the category by ID
            if (category != null)
            {
                await OnCategorySelected.InvokeAsync(true); // Notify parent component that a category is selected
                await CategoryChosen.InvokeAsync(category);  // Pass the SearchCategories object to the parent
            }
            else
            {
                await OnCategorySelected.InvokeAsync(false); // Notify parent component that no category is selected
            }



        }
    }
}
