/*
 * Renders a customer picker. While editing, it shows a filterable, virtualized combo box that
 * loads customers through a custom data adaptor, asking for active customers only and at most 20
 * rows per request. Otherwise it shows a disabled text box holding CustomerName. A chosen id is
 * written back through the two-way CustomerIdValue binding and then looked up among the combo's
 * items, and the result is reported through OnCustomerSelected and CustomerChosen. An empty search
 * offers an add button that checks permissions loaded on first use; a customer created in that
 * dialog refreshes the list and is selected through the same path. An eye icon beside a chosen
 * customer opens the edit dialog, which is captured during rendering like the combo and the add
 * dialog.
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
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Pages.PointofSales.Components;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Partners;

namespace GaldaTra.Common.Components.SearchBoxes
{
	public class SearchCustomers : ComponentBase
	{
		[Parameter] public int? CustomerIdValue { get; set; }
		[Parameter] public string CustomerName { get; set; } = string.Empty;
		[Parameter] public EventCallback<int?> CustomerIdValueChanged { get; set; }
        [Parameter] public bool IsEditing { get; set; } = true;
        [Inject] public AuthService authService { get; set; }
        [Parameter] public EventCallback<bool> OnCustomerSelected { get; set; }
        [Parameter] public EventCallback<CustomerDto> CustomerChosen { get; set; }
		[Inject] public DictionaryService DictionarySrv { get; set; }
		[Inject] public IToastService toastService { get; set; }
        /// <summary>
        /// Screen permissions keyed by permission code. The map is empty until OpenAddDialog first
        /// loads it, and only the presence of the "ADD" key is checked.
        /// </summary>
        public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// BuildRenderTree's reference capture replaces this with the rendered combo box.
        /// valueChanged reads its items to turn a chosen id into a full customer.
        /// </summary>
        public SfComboBox<int?, CustomerDto> ComboBox { get; set; } = new SfComboBox<int?, CustomerDto>();
        [Parameter] public EventCallback<bool> IsEditingChanged { get; set; }
        /// <summary>
        /// Looks up display text through DictionarySrv. It supplies the placeholder, the add button
        /// caption and the permission toast.
        /// </summary>
        public string TranslateTxt(string Txt)
        {
            return DictionarySrv.GetDictionaryValue(Txt);
        }

        public bool ShowAddNew { get; set; } = false;

		/// <summary>
		/// Bound to the combo's OnValueSelect event. It forwards the picked item's data to
		/// CustomerChosen directly, without the id lookup that valueChanged does.
		/// </summary>
		public void ClientChosen(CustomerDto customerDTO)
		{
                CustomerChosen.InvokeAsync(customerDTO);
        }
		/// <summary>
		/// The query sent with every adaptor request: it selects the CustomerName column, limits
		/// each request to 20 records and asks for the total count alongside them.
		/// </summary>
		public Query Query = new Query()
         .Select(new List<string> {"CustomerName"})
         .Take(20)
         .RequiresCount();
        /// <summary>
        /// Both dialog instances are replaced by the rendered components captured in
        /// BuildRenderTree. The eye icon and OpenAddDialog call into those captured instances.
        /// </summary>
        public EditExsistingCustomer EditComp { get; set; } = new EditExsistingCustomer();
        public AddNewCustomer NewCustomerDialog { get; set; } = new AddNewCustomer();
         

		/// <summary>
		/// Handles both a user pick and the selection made after adding a customer. It stores the
		/// id and notifies the parent through the binding callback, then searches the combo's
		/// current items for that id. A match raises OnCustomerSelected(true) and then
		/// CustomerChosen; a cleared value (null) or an id not among the items raises only
		/// OnCustomerSelected(false).
		/// </summary>
		public async Task valueChanged(int? value)
		{
            CustomerIdValue = value;
            await CustomerIdValueChanged.InvokeAsync(CustomerIdValue);
            var items = await ComboBox.GetItemsAsync();
            var customer = items.FirstOrDefault(S => S.Id == value);
            if(customer != null)
            {
                await OnCustomerSelected.InvokeAsync(true);
                await CustomerChosen.InvokeAsync(customer);
            }
            else
            {
                await OnCustomerSelected.InvokeAsync(false);
            }
		}

		/// <summary>
		/// Permissions for the "SCUS" screen code are fetched only while Perms is null or empty, so
		/// a non-empty result is reused on later clicks and an empty one is fetched again. An "ADD"
		/// entry opens the add dialog; without it a translated info toast appears instead.
		/// </summary>
		public async Task OpenAddDialog()
		{
			if (Perms.IsNullOrEmpty())
			{
                Perms = await authService.GetUserScreenPerms("SCUS");
            }
			if (Perms.ContainsKey("ADD"))
			{
				await NewCustomerDialog.OpenDialog();
			}
			else
			{
                toastService.ShowInfo(TranslateTxt("You don't have the permission to add a customer"), null);
            }
		}

		/// <summary>
		/// Called back by the add dialog. It first refreshes the combo's data so the new record can
		/// be among its items, then passes the new PartnerId to valueChanged, so the parent binding
		/// and the selection events fire as they do for a manual pick.
		/// </summary>
		public async void NewCustomer(ViewModels.POS.PosCustomerView newCustomer)
		{
			await ComboBox.RefreshDataAsync();
			await valueChanged(newCustomer.PartnerId);
		}

        /// <summary>
        /// Sequence numbers are fixed per call site so the renderer can match frames between
        /// renders. The combo, and with it the ComboBox capture, exists only while IsEditing is
        /// true.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "search-sup-container");
            if (IsEditing)
            {
                builder.OpenComponent<SfComboBox<int?, CustomerDto>>(2);
                builder.AddComponentParameter(3, "Enabled", IsEditing);
                builder.AddComponentParameter(4, "Autofill", true);
                builder.AddComponentParameter(5, "Placeholder", TranslateTxt("Search Customers By Name/Code"));
                builder.AddComponentParameter(6, "AllowFiltering", true);
                builder.AddComponentParameter(7, "EnableVirtualization", true);
                // Value and ValueChanged form the two-way binding. A change made in the combo goes
                // through valueChanged rather than straight into CustomerIdValue.
                builder.AddComponentParameter(8, "Value", CustomerIdValue);
                builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<int?>(this, valueChanged));
                builder.AddComponentParameter(10, "Query", Query);
                // The data manager fetches rows through the custom adaptor from the customer list
                // endpoint with IsActive=true. The field settings map each CustomerDto's
                // CustomerName to the shown text and its Id to the bound value.
                builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(comboContent =>
                {
                    comboContent.OpenComponent<SfDataManager>(12);
                    comboContent.AddComponentParameter(13, "Adaptor", Adaptors.CustomAdaptor);
                    comboContent.AddComponentParameter(14, "ChildContent", (RenderFragment)(managerContent =>
                    {
                        managerContent.OpenComponent<SyncfusionAdaptors.CustomAdaptor<CustomerDto>>(15);
                        managerContent.AddComponentParameter(16, "ExtraParamsIncluded", true);
                        managerContent.AddComponentParameter(17, "Url", "api/Helper/GetCustomersList?IsActive=true");
                        managerContent.CloseComponent();
                    }));
                    comboContent.CloseComponent();

                    comboContent.OpenComponent<ComboBoxEvents<int?, CustomerDto>>(19);
                    comboContent.AddComponentParameter(20, "OnValueSelect",
                        EventCallback.Factory.Create<SelectEventArgs<CustomerDto>>(this, e => ClientChosen(e.ItemData)));
                    comboContent.CloseComponent();

                    comboContent.OpenComponent<ComboBoxFieldSettings>(22);
                    comboContent.AddComponentParameter(23, "Text", "CustomerName");
                    comboContent.AddComponentParameter(24, "Value", "Id");
                    comboContent.CloseComponent();

                    comboContent.OpenComponent<ComboBoxTemplates<CustomerDto>>(26);
                    // Shown when filtering finds no customer. The button is always rendered here;
                    // the permission check happens only on click, inside OpenAddDialog.
                    comboContent.AddComponentParameter(27, "NoRecordsTemplate", (RenderFragment)(templateContent =>
                    {
                        templateContent.OpenElement(28, "div");
                        templateContent.AddAttribute(29, "class", "d-flex justify-content-center align-items-center flex-column");
                        templateContent.OpenComponent<MdButton>(30);
                        templateContent.AddComponentParameter(31, "IconClass", "fa-solid fa-plus");
                        templateContent.AddComponentParameter(32, "OnClick", EventCallback.Factory.Create(this, OpenAddDialog));
                        templateContent.AddComponentParameter(33, "ChildContent", (RenderFragment)(buttonContent =>
                        {
                            buttonContent.AddContent(34, TranslateTxt("Add New Customer"));
                        }));
                        templateContent.CloseComponent();
                        templateContent.CloseElement();
                    }));
                    comboContent.CloseComponent();
                }));
                builder.AddComponentReferenceCapture(35, component => ComboBox = (SfComboBox<int?, CustomerDto>)component);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MdTextBox>(36);
                builder.AddComponentParameter(37, "Value", CustomerName);
                builder.AddComponentParameter(38, "Enabled", false);
                builder.CloseComponent();
            }
            // The eye icon appears whenever an id is set, in read-only mode too, and opens the
            // captured edit dialog for that id. The dialogs are rendered outside the container
            // div, so they exist in both modes.
            if (CustomerIdValue.HasValue)
            {
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                    () => EditComp.OpenEditDialogWithPartnerId(CustomerIdValue.Value, true)));
                builder.AddAttribute(41, "class", "icon_style");
                builder.AddMarkupContent(42, "<i class=\"fa-solid fa-eye\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenComponent<EditExsistingCustomer>(44);
            builder.AddComponentReferenceCapture(45, component => EditComp = (EditExsistingCustomer)component);
            builder.CloseComponent();

            builder.OpenComponent<AddNewCustomer>(47);
            builder.AddComponentParameter(48, "NewCustomerCreated", EventCallback.Factory.Create<ViewModels.POS.PosCustomerView>(this, NewCustomer));
            builder.AddComponentReferenceCapture(49, component => NewCustomerDialog = (AddNewCustomer)component);
            builder.CloseComponent();

            builder.AddMarkupContent(51, "<style>\n    .search-sup-container {\n        display: flex;\n        width: 100%;\n        align-items: center;\n        gap: 10px;\n    }\n\n    .icon_style {\n        cursor: pointer;\n        color: #2699FB;\n        font-size: 1.8rem;\n    }\n</style>");
        }
	}
}
