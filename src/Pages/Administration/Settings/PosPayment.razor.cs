/*
 * A Blazor page that shows, adds, edits and deletes POS payment-type setups for the signed-in
 * user's default location, with the whole Syncfusion grid built in code. OnInitializedAsync loads
 * the screen's translation dictionary, the list of payment types and the location's setups, then
 * sets RenderPage so BuildRenderTree starts drawing. The edit template puts a filterable combo box
 * into the edited row. The filtering, select and add-new handlers all work through the captured
 * ComboObj and Grid references and the shared paymentTypes list. Saves run through the Save
 * command button and deletes through the grid's action-complete event, and each ends with a
 * translated toast.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using System.Linq.Expressions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.Administration.Settings
{
    public class PosPayment : ComponentBase
    {
        /// <summary>
        /// Screen identifier passed both when the dictionary is prepared and on every Translate
        /// lookup, so all texts on this page resolve against the same screen's entries.
        /// </summary>
        private const int PageIdn = 1334;

        [Inject]
        public LanguageHelper lang { get; set; }
        [Parameter]
        public Dictionary<string, string> Perms { get; set; } = new();
        [Inject]
        public SharedAuthService SharedAuthService { get; set; }
        [Inject]
        public PosPaymentSetupService PosPaymentSetupService { get; set; }
        [Inject]
        public IToastService toastService { get; set; }
        [Inject]
        public DictionaryService DictionaryService { get; set; }

        // Controller code to translate the word
        public string Translate(string key)
        {
            // The keys are the English sentences themselves, and each is looked up within this
            // page's dictionary.
            return DictionaryService.GetDictionaryValue(key, PageIdn);
        }

        public UserLocationAccessView UserLocation { get; set; } = new();
        public List<PaymentType> paymentTypes { get; set; } = new();
        /// <summary>
        /// Last text typed into the combo filter. It is stored even when empty, and AddNewPayment
        /// uses it as both names of a newly added payment type.
        /// </summary>
        private string Custom { get; set; } = string.Empty;
        /// <summary>
        /// Copied from the default location during initialization. Its only use is to gate adding:
        /// AllowAdding requires it to have a value.
        /// </summary>
        public short? SelectedLocationId { get; set; }
        public List<PosPaymentSetupView> PosPaymentList { get; set; } = new();
        /// <summary>
        /// Filled by the reference capture in BuildRenderTree, so it stays null until the first
        /// render after RenderPage becomes true.
        /// </summary>
        public SfGrid<PosPaymentSetupView> Grid { get; set; }
        /// <summary>
        /// Every rendered editor writes its combo into this one field, so it always points to the
        /// most recently rendered combo box.
        /// </summary>
        private SfComboBox<short?, PaymentType> ComboObj { get; set; }
        /// <summary>
        /// Stays false until every initialization call has finished, so BuildRenderTree outputs
        /// nothing while the data is loading.
        /// </summary>
        public bool RenderPage { get; set; } = false;
        protected async override Task OnInitializedAsync()
        {
            // Prepare screen Dictionary
            await DictionaryService.PrepareScreenDictionaryAsync(PageIdn);
            paymentTypes = await PosPaymentSetupService.GetPaymentTypes();
            UserLocation = await SharedAuthService.GetUserDefaultLocation();
            SelectedLocationId = UserLocation.LocationId;
            //grid
            PosPaymentList = (await PosPaymentSetupService.GetPaymentSetups(UserLocation.LocationId)).ToList();
            RenderPage = true;
        }

        /// <summary>
        /// Builds a case-insensitive "contains" query on the name shown in the current direction.
        /// PreventDefaultAction makes the combo use only this query, and empty text falls back to
        /// an unfiltered query that shows every type. For example, typing "car" in left-to-right
        /// mode matches "Credit Card".
        /// </summary>
        private async Task OnFiltering(Syncfusion.Blazor.DropDowns.FilteringEventArgs args)
        {
            Custom = args.Text;
            args.PreventDefaultAction = true;
            var query = new Syncfusion.Blazor.Data.Query().Where(new Syncfusion.Blazor.Data.WhereFilter() { Field = "PaymentTypeName", Operator = "contains", value = args.Text, IgnoreCase = true });
            if (lang.IsRTL)
            {
                query = new Syncfusion.Blazor.Data.Query().Where(new Syncfusion.Blazor.Data.WhereFilter() { Field = "ForeignName", Operator = "contains", value = args.Text, IgnoreCase = true });
            }
            query = !string.IsNullOrEmpty(args.Text) ? query : new Syncfusion.Blazor.Data.Query();
            // The filter runs over the in-memory paymentTypes list, so types added through
            // AddNewPayment are found as well.
            await ComboObj.FilterAsync(paymentTypes, query);
        }
        /// <summary>
        /// The grid removes the row itself, and once that action completes this handler deletes it
        /// on the server. The action name is compared in lower case, and every other action is
        /// ignored.
        /// </summary>
        public async Task OnActionCompleteHandler(ActionEventArgs<PosPaymentSetupView> args)
        {
            if (args.Action != null && args.Action.ToLower() == "delete")
            {
                await PosPaymentSetupService.DeletePayment(args.RowData);
                toastService.ShowSuccess(Translate("Payment settings was deleted successfully"));
            }
        }
        /// <summary>
        /// Only the Save command is handled here; Edit, Delete and Cancel are left to the grid.
        /// </summary>
        public async Task HandleCommands(CommandClickEventArgs<PosPaymentSetupView> args)
        {
            try
            {
                if (args.CommandColumn.Type == CommandButtonType.Save)
                {
                    // Every saved row is stamped with the user's default location, whatever the
                    // row held before.
                    args.RowData.LocationId = UserLocation.LocationId;
                    // An Id of 0 marks a row that is not stored yet, so it is added; any other Id
                    // is updated.
                    if (args.RowData.Id == 0)
                    {
                        await PosPaymentSetupService.AddPayment(args.RowData);
                    }
                    else
                    {
                        await PosPaymentSetupService.UpdatePayment(args.RowData);
                    }
                    // Reloading from the service, rather than keeping the edited row, makes the
                    // grid show the stored rows, including the Id given to a new one.
                    PosPaymentList = (await PosPaymentSetupService.GetPaymentSetups(UserLocation.LocationId)).ToList();
                    await Grid.Refresh();
                    toastService.ShowSuccess(Translate("Payment settings was saved successfully"));
                }

            }
            catch (Exception ex)
            {
                // Any exception from the service calls or the refresh cancels the command, and no
                // toast is shown.
                args.Cancel = true;
            }

        }

        /// <summary>
        /// Copies the chosen type's id and both names into the edited row. The int Id is cast to
        /// short to fit PosPaymentTypeId, and the row is then pushed back to the grid by its
        /// TempKey, the hidden primary-key column.
        /// </summary>
        private async Task OnPaymentSelected(PosPaymentSetupView item, SelectEventArgs<PaymentType> args)
        {
            item.PosPaymentTypeId = (short)args.ItemData.Id;
            item.PosPaymnetTypeName = args.ItemData.PaymentTypeName;
            item.ForeignName = args.ItemData.ForeignName;
            await Grid.SetRowDataAsync(item.TempKey, item);
        }

        /// <summary>
        /// Called from the combo's "no records" button. It creates a type with Id 0 that uses the
        /// typed text for both names and points the row at it. For example, typing "Voucher" with
        /// no match and clicking the button gives the row type id 0 named "Voucher".
        /// </summary>
        private async Task AddNewPayment(PosPaymentSetupView item)
        {
            var newPayment = new PaymentType { Id = 0, PaymentTypeName = Custom, ForeignName = Custom };
            item.PosPaymentTypeId = 0;
            item.PosPaymnetTypeName = Custom;
            item.ForeignName = Custom;
            // The item goes into both the combo's items and paymentTypes, so it shows up now and
            // also in later filtering.
            await ComboObj.AddItemsAsync(new List<PaymentType> { newPayment });
            paymentTypes.Add(newPayment);
            await ComboObj.HidePopupAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (RenderPage)
            {
                // Permissions depend only on whether a key is present, and a null Perms grants
                // none of them.
                bool canAdd = Perms != null && Perms.ContainsKey("ADD");
                bool canEdit = Perms != null && Perms.ContainsKey("EDIT");
                bool canDelete = Perms != null && Perms.ContainsKey("DELETE");

                // The sequence numbers are fixed constants, which Blazor's render-tree diffing
                // relies on to match frames between renders.
                builder.OpenComponent<SfGrid<PosPaymentSetupView>>(0);
                builder.AddComponentParameter(1, "ID", "PaymentGrid");
                // The Add toolbar button is always listed, but AllowAdding below decides whether
                // adding works.
                builder.AddComponentParameter(2, "Toolbar", new List<string> { "Add" });
                builder.AddComponentParameter(3, "DataSource", PosPaymentList);
                builder.AddComponentParameter(4, "Width", "auto");
                builder.AddComponentParameter(5, "EnableStickyHeader", true);
                builder.AddComponentParameter(6, "AllowResizing", true);
                builder.AddComponentParameter(7, "EnableAdaptiveUI", true);
                builder.AddComponentParameter(8, "AdaptiveUIMode", AdaptiveMode.Desktop);
                builder.AddComponentParameter(9, "RowRenderingMode", RowDirection.Vertical);
                builder.AddAttribute(10, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<GridEditSettings>(11);
                    // Adding needs both a default location and the ADD permission.
                    gridBuilder.AddComponentParameter(12, "AllowAdding", SelectedLocationId.HasValue && canAdd);
                    gridBuilder.AddComponentParameter(13, "AllowEditing", canEdit);
                    gridBuilder.AddComponentParameter(14, "AllowDeleting", canDelete);
                    gridBuilder.AddComponentParameter(15, "ShowConfirmDialog", true);
                    gridBuilder.AddComponentParameter(16, "ShowDeleteConfirmDialog", true);
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<GridEvents<PosPaymentSetupView>>(18);
                    // Save clicks go to HandleCommands, and completed grid actions, deletes among
                    // them, go to OnActionCompleteHandler.
                    gridBuilder.AddComponentParameter(19, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<PosPaymentSetupView>>(this, HandleCommands));
                    gridBuilder.AddComponentParameter(20, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<PosPaymentSetupView>>(this, OnActionCompleteHandler));
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<GridColumns>(22);
                    gridBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(columnsBuilder => BuildColumns(columnsBuilder, canEdit, canDelete)));
                    gridBuilder.CloseComponent();
                }));
                // Captures the grid so HandleCommands and OnPaymentSelected can call Refresh and
                // SetRowDataAsync on it.
                builder.AddComponentReferenceCapture(88, value => Grid = (SfGrid<PosPaymentSetupView>)value);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Adds three columns: a hidden TempKey primary key used to find rows, the payment-type
        /// name column with its combo editor, and the command buttons.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder builder, bool canEdit, bool canDelete)
        {
            builder.OpenComponent<GridColumn>(24);
            builder.AddComponentParameter(25, "Visible", false);
            builder.AddComponentParameter(26, "Field", "TempKey");
            builder.AddComponentParameter(27, "IsPrimaryKey", true);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(29);
            builder.AddComponentParameter(30, "Width", "40%");
            builder.AddComponentParameter(31, "HeaderText", Translate("Payment types"));
            // Shows the foreign name in right-to-left mode, matching the Text field the combo
            // uses.
            builder.AddComponentParameter(32, "Field", lang.IsRTL ? "ForeignName" : "PosPaymnetTypeName");
            builder.AddAttribute(33, "EditTemplate", (RenderFragment<object>)BuildPaymentTypeEditor);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(70);
            builder.AddComponentParameter(71, "Width", "20%");
            builder.AddAttribute(72, "ChildContent", (RenderFragment)(columnBuilder =>
            {
                columnBuilder.OpenComponent<GridCommandColumns>(73);
                columnBuilder.AddAttribute(74, "ChildContent", (RenderFragment)(commandsBuilder => BuildCommandColumns(commandsBuilder, canEdit, canDelete)));
                columnBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Edit and Delete buttons appear only with the matching permission, while Save and Cancel
        /// are always rendered.
        /// </summary>
        private void BuildCommandColumns(RenderTreeBuilder builder, bool canEdit, bool canDelete)
        {
            if (canEdit)
            {
                builder.OpenComponent<GridCommandColumn>(75);
                builder.AddComponentParameter(76, "Type", CommandButtonType.Edit);
                builder.AddComponentParameter(77, "ButtonOption", new CommandButtonOptions() { IconCss = "e-icons e-edit", CssClass = "e-flat", Content = Translate("Edit") });
                builder.CloseComponent();
            }
            if (canDelete)
            {
                builder.OpenComponent<GridCommandColumn>(78);
                builder.AddComponentParameter(79, "Type", CommandButtonType.Delete);
                builder.AddComponentParameter(80, "ButtonOption", new CommandButtonOptions() { IconCss = "e-icons e-delete", CssClass = "e-flat", Content = Translate("Delete") });
                builder.CloseComponent();
            }
            builder.OpenComponent<GridCommandColumn>(81);
            builder.AddComponentParameter(82, "Type", CommandButtonType.Save);
            builder.AddComponentParameter(83, "ButtonOption", new CommandButtonOptions() { IconCss = "e-icons e-save", CssClass = "e-flat", Content = Translate("Save") });
            builder.CloseComponent();

            builder.OpenComponent<GridCommandColumn>(85);
            builder.AddComponentParameter(86, "Type", CommandButtonType.Cancel);
            builder.AddComponentParameter(87, "ButtonOption", new CommandButtonOptions() { IconCss = "e-icons e-cancel-icon", CssClass = "e-flat", Content = Translate("Cancel") });
            builder.CloseComponent();
        }

        /// <summary>
        /// The grid passes the edited row as context. Value, ValueChanged and ValueExpression bind
        /// PosPaymentTypeId in both directions, and AllowCustom lets the user type text that is not
        /// in the list.
        /// </summary>
        private RenderFragment BuildPaymentTypeEditor(object context) => builder =>
        {
            var item = context as PosPaymentSetupView;
            builder.OpenComponent<SfComboBox<short?, PaymentType>>(34);
            builder.AddComponentParameter(35, "AllowCustom", true);
            builder.AddComponentParameter(36, "AllowFiltering", true);
            builder.AddComponentParameter(37, "DataSource", paymentTypes);
            builder.AddComponentParameter(38, "Value", item.PosPaymentTypeId);
            builder.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<short?>(this, value => item.PosPaymentTypeId = value));
            builder.AddComponentParameter(40, "ValueExpression", (Expression<Func<short?>>)(() => item.PosPaymentTypeId));
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(comboBuilder =>
            {
                comboBuilder.OpenComponent<ComboBoxFieldSettings>(42);
                comboBuilder.AddComponentParameter(43, "Text", lang.IsRTL ? "ForeignName" : "PaymentTypeName");
                comboBuilder.AddComponentParameter(44, "Value", "Id");
                comboBuilder.CloseComponent();

                comboBuilder.OpenComponent<ComboBoxEvents<short?, PaymentType>>(46);
                comboBuilder.AddComponentParameter(47, "Filtering", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.FilteringEventArgs>(this, OnFiltering));
                // The callback captures this row, so a selection updates the row being edited.
                comboBuilder.AddComponentParameter(48, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<PaymentType>>(this, args => OnPaymentSelected(item, args)));
                comboBuilder.CloseComponent();

                comboBuilder.OpenComponent<ComboBoxTemplates<PaymentType>>(50);
                // Appears when filtering finds nothing and offers to add the typed text (Custom)
                // as a new type through AddNewPayment.
                comboBuilder.AddAttribute(51, "NoRecordsTemplate", (RenderFragment)(noRecordsBuilder =>
                {
                    noRecordsBuilder.OpenElement(52, "div");
                    noRecordsBuilder.OpenElement(54, "div");
                    noRecordsBuilder.AddContent(56, Translate("No matched item, would you like to add it to the list as a new item?"));
                    noRecordsBuilder.CloseElement();
                    noRecordsBuilder.OpenComponent<SfButton>(58);
                    noRecordsBuilder.AddComponentParameter(59, "id", "btn");
                    noRecordsBuilder.AddComponentParameter(60, "class", "e-control e-btn custom-button");
                    noRecordsBuilder.AddComponentParameter(61, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddNewPayment(item)));
                    noRecordsBuilder.AddAttribute(62, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(63, Translate("Add New Payment"));
                    }));
                    noRecordsBuilder.CloseComponent();
                    noRecordsBuilder.CloseElement();
                }));
                // List entries show the name in the current direction, the same one used for
                // filtering.
                comboBuilder.AddAttribute(64, "ItemTemplate", (RenderFragment<PaymentType>)(payment => itemBuilder =>
                {
                    itemBuilder.OpenElement(65, "span");
                    itemBuilder.AddContent(67, lang.IsRTL ? payment.ForeignName : payment.PaymentTypeName);
                    itemBuilder.CloseElement();
                }));
                comboBuilder.CloseComponent();
            }));
            // Capturing the combo lets OnFiltering and AddNewPayment call FilterAsync,
            // AddItemsAsync and HidePopupAsync on it.
            builder.AddComponentReferenceCapture(68, value => ComboObj = (SfComboBox<short?, PaymentType>)value);
            builder.CloseComponent();
        };
    }
}
