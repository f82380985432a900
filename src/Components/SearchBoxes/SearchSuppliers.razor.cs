/*
 * Renders a supplier picker: a filterable combo box that matches on "contains" and loads 20
 * records per request through a custom adaptor, plus an eye icon and a supplier dialog. When not
 * editing, the combo is disabled rather than hidden, and its endpoint drops the IsActive filter.
 * On initialization the component reads the active company's main currency and loads the "PSUP"
 * screen permissions, which decide whether an empty search offers an add button. A selection flows
 * through valueChanged, which updates the bound id, refreshes the list and reports the matching
 * supplier through OnSupplierSelected and SupplierChosen. A supplier saved in the dialog is
 * selected through that same path.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.Components.Dialogs;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Partners;
using static GaldaTra.Common.UIComponents.MdButton;

namespace GaldaTra.Common.Components.SearchBoxes
{
	public class SearchSuppliers : ComponentBase
	{
		public SfComboBox<int?, SupplierDto> ComboBox { get; set; }
		[Parameter] public int? SupplierIdValue { get; set; }
		[Parameter] public EventCallback<int?> SupplierIdValueChanged { get; set; }
		[Parameter] public bool IsEditing { get; set; } = true;
		[Parameter] public EventCallback<bool> IsEditingChanged { get; set; }
		/// <summary>
		/// Forwarded to AddSupplierDialog widened to int; the default value is 2.
		/// </summary>
		[Parameter] public byte CallerId { get; set; } = 2;
		[Parameter] public bool AllowAdding { get; set; } = true;
        [Parameter] public EventCallback<bool> OnSupplierSelected { get; set; }
        [Parameter]  public EventCallback<SupplierDto> SupplierChosen { get; set; }
        [Inject] public AuthService authService { get; set; }
        [Inject] public SharedAuthService SharedAuthService { get; set; }
        [Inject] public LanguageHelper _languageHelper { get; set; }
        /// <summary>
        /// Set by the reference capture during rendering. The eye icon calls Open on this instance,
        /// while adding is driven through the Visible binding instead.
        /// </summary>
        public AddSupplierDialog AddSupplierDialog { get; set; }
        public bool ShowAddtionDialog { get; set; }
        public byte? MainCurrencyId { get; set; }
		/// <summary>
		/// Starts with the active-only filter. OnParametersSet replaces it with the unfiltered list
		/// URL whenever IsEditing is false.
		/// </summary>
		private string AdaptorUrl { get; set; } = "api/Helper/GetSuppliersList?IsActive=true";
        public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();
        public Query Query = new Query()
         .Select(new List<string> { "SupplierName"})
         .Take(20)
         .RequiresCount();
        /// <summary>
        /// Blazor renders once at the first await, so the combo can appear before the permissions
        /// arrive. While Perms is still empty, the no-records template shows nothing.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            MainCurrencyId = SharedAuthService.ActiveCompany.MainCurrencyId;
            Perms = await authService.GetUserScreenPerms("PSUP");
        }
        protected override void OnParametersSet()
		{
			if (!IsEditing)
				AdaptorUrl = "api/Helper/GetSuppliersList?";
		}

		/// <summary>
		/// Stores the id and publishes it to the parent, then refreshes the combo's data so a newly
		/// saved supplier can be among its items before the id is looked up. If the item list is
		/// null, the method ends without raising either event. A match raises
		/// OnSupplierSelected(true) and then SupplierChosen; no match, including a cleared null
		/// value, raises OnSupplierSelected(false).
		/// </summary>
		public async Task valueChanged(int? value)
		{
            SupplierIdValue = value;
			await SupplierIdValueChanged.InvokeAsync(SupplierIdValue);
            await ComboBox.RefreshDataAsync();
            var items = await ComboBox.GetItemsAsync();
            if (items == null) return;
            var supplier = items.FirstOrDefault(S => S.Id == value);
            if (supplier != null)
            {
                await OnSupplierSelected.InvokeAsync(true);
                await SupplierChosen.InvokeAsync(supplier);
            }
            else
            {
                await OnSupplierSelected.InvokeAsync(false);
            }
		}
		/// <summary>
		/// Only sets the flag. The dialog opens on the re-render that follows the button's event
		/// callback, through its Visible parameter.
		/// </summary>
		public void AddNewClicked()
		{
			ShowAddtionDialog = true;
		}
		/// <summary>
		/// The dialog's OnSave hands back the saved supplier, and its Id is selected exactly as a
		/// user pick would be.
		/// </summary>
		public async Task HandleNewSupplierAdded(SupplierDto supplierDTO)
		{
			await valueChanged(supplierDTO.Id);
		}

        /// <summary>
        /// Unlike the customer search, the combo is always rendered and only disabled when not
        /// editing, so ComboBox is captured in both modes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "search-sup-container");

            builder.OpenComponent<SfComboBox<int?, SupplierDto>>(2);
            builder.AddComponentParameter(3, "Value", SupplierIdValue);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<int?>(this, valueChanged));
            // The placeholder, the prompt and the button caption all switch on the language
            // helper's right-to-left flag rather than on a dictionary lookup.
            builder.AddComponentParameter(5, "Placeholder", !_languageHelper.IsRTL ? "Search Suppliers By Name/Code" : "البحث عن الموردين بالاسم / الرمز");
            builder.AddComponentParameter(6, "AllowFiltering", true);
            builder.AddComponentParameter(7, "FilterType", FilterType.Contains);
            builder.AddComponentParameter(8, "Enabled", IsEditing);
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(comboContent =>
            {
                comboContent.OpenComponent<SfDataManager>(10);
                comboContent.AddComponentParameter(11, "Adaptor", Adaptors.CustomAdaptor);
                comboContent.AddComponentParameter(12, "ChildContent", (RenderFragment)(managerContent =>
                {
                    managerContent.OpenComponent<SyncfusionAdaptors.CustomAdaptor<SupplierDto>>(13);
                    managerContent.AddComponentParameter(14, "ExtraParamsIncluded", true);
                    managerContent.AddComponentParameter(15, "Url", AdaptorUrl);
                    managerContent.CloseComponent();
                }));
                comboContent.CloseComponent();

                comboContent.OpenComponent<ComboBoxFieldSettings>(17);
                comboContent.AddComponentParameter(18, "Text", "SupplierName");
                comboContent.AddComponentParameter(19, "Value", "Id");
                comboContent.CloseComponent();

                comboContent.OpenComponent<ComboBoxTemplates<SupplierDto>>(21);
                comboContent.AddComponentParameter(22, "NoRecordsTemplate", (RenderFragment)(templateContent =>
                {
                    // The add prompt appears only when the parent allows adding and the loaded
                    // permissions contain "ADD"; otherwise the template renders empty.
                    if (AllowAdding && Perms.ContainsKey("ADD"))
                    {
                        templateContent.OpenElement(23, "div");
                        templateContent.AddAttribute(24, "class", "d-flex justify-content-center align-items-center flex-column");
                        templateContent.OpenElement(25, "div");
                        templateContent.AddContent(26, !_languageHelper.IsRTL ? "No matched Supplier, do you want to add the Supplier in list?" : "لا يوجد مورد مطابق ، هل تريد إضافة المورد في القائمة؟");
                        templateContent.CloseElement();
                        templateContent.OpenComponent<MdButton>(28);
                        templateContent.AddComponentParameter(29, "IconClass", "fa-solid fa-plus");
                        templateContent.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create(this, AddNewClicked));
                        templateContent.AddComponentParameter(31, "ChildContent", (RenderFragment)(buttonContent =>
                        {
                            buttonContent.AddContent(32, !_languageHelper.IsRTL ? "ADD NEW" : "اضف جديد");
                        }));
                        templateContent.CloseComponent();
                        templateContent.CloseElement();
                    }
                }));
                comboContent.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(33, component => ComboBox = (SfComboBox<int?, SupplierDto>)component);
            builder.CloseComponent();

            // Shown only while an id is bound. It opens the captured dialog with the selected
            // supplier id and false.
            if (SupplierIdValue.HasValue)
            {
                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                    () => AddSupplierDialog.Open(SupplierIdValue.Value, false)));
                builder.AddAttribute(36, "class", "icon_style");
                builder.AddMarkupContent(37, "<i class=\"fa-solid fa-eye\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenComponent<AddSupplierDialog>(39);
            builder.AddComponentParameter(40, "CallerId", (int)CallerId);
            builder.AddComponentParameter(41, "OnSave", EventCallback.Factory.Create<SupplierDto>(this, HandleNewSupplierAdded));
            builder.AddComponentParameter(42, "Visible", ShowAddtionDialog);
            // Copies the dialog's own visibility changes, such as closing, back into
            // ShowAddtionDialog, so the next render does not pass Visible=true again.
            builder.AddComponentParameter(43, "VisibleChanged", EventCallback.Factory.Create<bool>(this, visible => ShowAddtionDialog = visible));
            builder.AddComponentReferenceCapture(44, component => AddSupplierDialog = (AddSupplierDialog)component);
            builder.CloseComponent();

            builder.AddMarkupContent(46, "<style>\n\t.search-sup-container {\n\t\tdisplay: flex;\n\t\twidth: 100%;\n\t\talign-items: center;\n\t\tgap:10px;\n\t}\n\n\t.icon_style {\n\t\tcursor: pointer;\n\t\tcolor: #2699FB;\n\t\tfont-size: 1.8rem;\n\t}\n</style>");
        }
	}
}
