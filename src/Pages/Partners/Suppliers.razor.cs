/*
 * A Blazor page that lists suppliers in a Syncfusion grid and lets users add, edit and delete them
 * through a dialog form, with its whole render tree built in code. On init it loads the screen's
 * dictionary, the supplier list, the active company's main currency, the countries and the
 * currencies, and only then sets IsRender so the body appears. Grid actions go through
 * ActionBeginHandler, which cancels the grid's own save and delete, checks the data, calls
 * SupplierService, reloads SupplierDtos and then updates the grid. Deletes wait for
 * DeleteConfirmModal, whose answer comes back to ConfirmDelete. The permission keys supplied by
 * the Perm wrapper decide whether adding, editing and deleting are allowed and which command
 * buttons appear.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Blazored.Toast.Services;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.Partners;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.General;
using GaldaTra.Common.Shared;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.Partners;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services.AuthproviderServices;
using Action = Syncfusion.Blazor.Grids.Action;
using EditMode = Syncfusion.Blazor.Grids.EditMode;

namespace GaldaTra.Common.Pages.Partners
{
    /// <summary>
    /// Served at /BO/Suppliers inside MainLayout, and only to authorized users because of the
    /// Authorize attribute.
    /// </summary>
    [Layout(typeof(MainLayout))]
    [Route("/BO/Suppliers")]
    [Authorize]
    public class Suppliers : ComponentBase
    {
        #region Properties
        [Inject] public DictionaryService DictionaryService { get; set; }
        [Inject] public SupplierService SupplierService { get; set; }
        [Inject] public IToastService toastService { get; set; }
        [Inject] public LanguageHelper _languageHelper { get; set; }
        [Inject] public CountryService CountryService { get; set; }
        [Inject] public SharedAuthService SharedAuthService { get; set; }
        [Inject] public CurrencyService CurrencyService { get; set; }
        /// <summary>
        /// Every label and toast message goes through this lookup, so it depends on
        /// OnInitializedAsync having prepared the dictionary for ScreenCode first.
        /// </summary>
        public string Translate(string key)
        {
            return DictionaryService.GetDictionaryValue(key, ScreenCode);
        }

        /// <summary>
        /// Stays false until every load in OnInitializedAsync has succeeded. If any load throws, it
        /// stays false and the Perm content renders nothing.
        /// </summary>
        public bool IsRender { get; set; }
        /// <summary>
        /// Set by the component reference capture in RenderGrid, so it is null until the grid has
        /// rendered once.
        /// </summary>
        public SfGrid<SupplierDto> SupplierGrid { get; set; }
        /// <summary>
        /// Captured in RenderGrid in the same way. ActionBeginHandler calls Show on it and
        /// ConfirmDelete calls close on it.
        /// </summary>
        public DeleteConfirmModal DeleteConfirmation { get; set; }
        /// <summary>
        /// Serves as both the grid's DataSource and the list SupplierExists checks for duplicate
        /// names. UpdateList replaces it after every add, update and delete.
        /// </summary>
        public IEnumerable<SupplierDto> SupplierDtos { get; set; }
        /// <summary>
        /// Holds the row taken from a Delete action until the user answers the confirmation modal.
        /// </summary>
        public SupplierDto DataToDelete { get; set; }
        public IEnumerable<CountryView> Countries { get; set; }
        public IEnumerable<Currencies> Currencies { get; set; }
        /// <summary>
        /// The initializer gives the page its own instance if no Error value is cascaded. Every
        /// catch block sends its exception here.
        /// </summary>
        [CascadingParameter] public Error Error { get; set; } = new();
        /// <summary>
        /// The dictionary screen id passed to PrepareScreenDictionaryAsync and GetDictionaryValue.
        /// Permissions use the separate code "PSUP" in BuildRenderTree.
        /// </summary>
        public int ScreenCode { get; set; } = 12;
        /// <summary>
        /// Written by GetHeaderText and read by RenderDialogFooter, so the Save button shows "Add"
        /// or "Update" to match the dialog header.
        /// </summary>
        public string SaveButtonText { get; set; } = string.Empty;
        /// <summary>
        /// Character limits passed to the dialog text boxes: 20 for phone, mobile and tax number;
        /// 50 for commercial registration; 100 for name and email; 200 for address and website.
        /// </summary>
        public int MaxLength20 { get; set; } = 20;
        public int MaxLength50 { get; set; } = 50;
        public int MaxLength100 { get; set; } = 100;
        public int MaxLength200 { get; set; } = 200;
        /// <summary>
        /// The active company's main currency. It is put on every new supplier, both when the Add
        /// dialog opens and again at save if the currency was cleared.
        /// </summary>
        public byte? MainCurrencyId { get; set; }
        #endregion
        #region Methods        
        /// <summary>
        /// The dictionary is prepared before anything else so that Translate works during the first
        /// render. The supplier list and lookups are loaded before IsRender flips, so the grid and
        /// dropdowns never render with missing data.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                await DictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
                await UpdateList();
                MainCurrencyId = SharedAuthService.ActiveCompany.MainCurrencyId;
                Countries = await CountryService.GetCountries();
                Currencies = await CurrencyService.GetCurrencies();
                // Set last. If an earlier await throws, control jumps to the catch and the page
                // body stays hidden.
                IsRender = true;
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }
        /// <summary>
        /// Passes each change from the search bar to the grid's search. By then SupplierGrid has
        /// been captured, because the search bar only renders alongside the grid.
        /// </summary>
        public async void OnInput(string args)
        {
            await SupplierGrid.SearchAsync(args);
        }
        /// <summary>
        /// Called by the modal with the user's answer. A false answer, or no pending DataToDelete,
        /// does nothing. On confirmation it deletes through the service, reloads SupplierDtos,
        /// calls the grid's DeleteRecordAsync and closes the modal, then shows the service's
        /// message as an error or a success depending on response.Status. The list is reloaded
        /// before the status is checked, so the grid data follows the server even when the delete
        /// fails.
        /// </summary>
        public async Task ConfirmDelete(bool deletConfirmed)
        {
            try
            {
                if (deletConfirmed)
                {
                    if (DataToDelete != null)
                    {
                        var response = await SupplierService.DeleteSupplier(DataToDelete.Id);
                        await UpdateList();
                        await SupplierGrid.DeleteRecordAsync();
                        DeleteConfirmation.close();
                        if (response.Status == false)
                        {
                            toastService.ShowError(Translate(response.Message));
                            return;
                        }
                        toastService.ShowSuccess(Translate(response.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }
        /// <summary>
        /// Id 0 marks a record that has not been saved, so a new row gives the header "Add New
        /// Supplier" and the button text "Add". An existing row with Id 5 named "Alpha" gives the
        /// translation of "Edit " followed by "Alpha", and the button text "Update". The trailing
        /// space is part of the dictionary key.
        /// </summary>
        public string GetHeaderText(SupplierDto SupplierDto)
        {
            if (SupplierDto.Id == 0)
            {
                SaveButtonText = Translate("Add");
                return Translate("Add New Supplier");
            }
            else
            {
                SaveButtonText = Translate("Update");
                return Translate("Edit ") + SupplierDto.SupplierName;
            }
        }

        /// <summary>
        /// Ending the edit makes the grid raise a Save action, which ActionBeginHandler intercepts
        /// to do the real work.
        /// </summary>
        public async Task Save()
        {
            await SupplierGrid.EndEditAsync();
        }

        /// <summary>
        /// Closes the dialog without raising Save, so any edits in the form are discarded and no
        /// service is called.
        /// </summary>
        public async Task Cancel()
        {
            await SupplierGrid.CloseEditAsync();
        }
        /// <summary>
        /// Add only pre-fills the currency. For Save and Delete, Args.Cancel is set so the grid
        /// does not commit the change itself. The page persists through SupplierService, reloads
        /// the list and then pushes the result to the grid. A failed duplicate-name or country
        /// check returns without calling any service. The success toasts appear whenever the
        /// service calls do not throw; their return values are not read.
        /// </summary>
        public async void ActionBeginHandler(ActionEventArgs<SupplierDto> Args)
        {
            try
            {
                // Defaulting the currency here means the Default Currency dropdown opens with the
                // company's main currency already selected.
                if (Args.RequestType.Equals(Action.Add))
                {
                    Args.Data!.CurrencyId = MainCurrencyId;
                }
                if (Args.RequestType.Equals(Action.Save))
                {
                    // Must be set before the checks, so that a rejected save is also cancelled and
                    // nothing unchecked reaches the grid's own data.
                    Args.Cancel = true;
                    if (SupplierExists(Args.Data!))
                        return;
                    if (CountrySelected(Args.Data!))
                    {
                        // Id 0 marks a new supplier, matching the same test in GetHeaderText.
                        if (Args.Data.Id == 0)
                        {
                            // Covers a user who cleared the Default Currency dropdown in the Add
                            // dialog. A new supplier is still saved with the main currency.
                            if (!Args.Data.CurrencyId.HasValue)
                            {
                                Args.Data.CurrencyId = MainCurrencyId;
                            }
                            await SupplierService.AddSupplier(Args.Data!);
                            await UpdateList();
                            // Called after the list reload so that the grid works against the
                            // refreshed DataSource; Refresh then redraws it.
                            await SupplierGrid.AddRecordAsync();
                            await SupplierGrid.Refresh();
                            toastService.ShowSuccess(Translate("Supplier was added successfully"));
                        }
                        else
                        {
                            await SupplierService.UpdateSupplier(Args.Data!);
                            await UpdateList();
                            // Args.RowIndex places the edited data on the same grid row the edit
                            // started from.
                            await SupplierGrid.UpdateRowAsync(Args.RowIndex, Args.Data);
                            toastService.ShowSuccess(Translate("Supplier was updated successfully"));
                        }
                    }
                }
                if (Args.RequestType.Equals(Action.Delete))
                {
                    // The actual deletion waits for the modal's answer, which arrives in
                    // ConfirmDelete.
                    Args.Cancel = true;
                    DataToDelete = Args.Data!;
                    DeleteConfirmation.Show();
                }
            }
            catch (HttpRequestException ex)
            {
                await Error.ProcessError(ex);
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }
        #endregion
        #region Helpers
        /// <summary>
        /// Returns true and shows a warning when another supplier already uses the same name. Rows
        /// with the same Id are skipped, so saving an edit without renaming passes. The comparison
        /// is exact and case-sensitive: with an existing {Id 3, "Alpha"}, a new {Id 0, "Alpha"} is
        /// rejected, while {Id 3, "Alpha"} and {Id 0, "alpha"} both pass.
        /// </summary>
        public bool SupplierExists(SupplierDto supp)
        {
            if (SupplierDtos.Any(x => x.SupplierName == supp.SupplierName && x.Id != supp.Id))
            {
                toastService.ShowWarning(Translate("Supplier already exists"));
                return true;
            }
            return false;
        }
        /// <summary>
        /// A country is required for every save; with no CountryId it warns and returns false. The
        /// warning text is read straight from ChosenDictionary by its key, not through Translate.
        /// </summary>
        public bool CountrySelected(SupplierDto supp)
        {
            if (!supp.CountryId.HasValue)
            {
                toastService.ShowWarning(DictionaryService.ChosenDictionary["Please select a country"]);
                return false;
            }

            return true;
        }
        /// <summary>
        /// A null result from the service becomes an empty list, so SupplierExists and the grid
        /// never see null. ToList takes a snapshot, so repeated Any calls do not enumerate the
        /// service result again.
        /// </summary>
        async Task UpdateList()
        {

            SupplierDtos = (await SupplierService.GetSuppliers())?.ToList() ?? new List<SupplierDto>();

        }
        #endregion
        #region Layout
        /// <summary>
        /// Added after the Perm component, so these rules are emitted even while the body is
        /// hidden. The EmpActive and EmpNActive id rules style the badges drawn by the Is Active
        /// column template in RenderColumns.
        /// </summary>
        private const string PageStyles = "<style>\n    .e-dialog .e-btn.e-flat, .e-css.e-btn.e-flat {\n        background-color: transparent;\n        border-color: transparent;\n        color: blue;\n    }\n\n    .e-dlg-overlay {\n        display: flex;\n        flex-direction: row;\n        justify-content: space-around;\n        align-items: baseline;\n        align-content: space-between;\n        flex-wrap: wrap;\n        gap: 12px;\n        background: #FFFFFF 0% 0% no-repeat padding-box;\n        box-shadow: 0px 3px 6px #00000029;\n        border: 2px solid #BCE0FD;\n        border-radius: 11px;\n        opacity: 0.6;\n    }\n\n    .form-row {\n        display: flex;\n        gap: 12px;\n    }\n\n    .flex-item-detail {\n        flex-grow: 6;\n        margin: 5px;\n    }\n\n    .Address {\n        height: 200px;\n    }\n\n    fieldset {\n        border: solid 0.1rem #2699FB;\n        border-radius: 0.6rem;\n        display: block;\n        margin-left: 2px;\n        margin-right: 2px;\n        padding-top: 0.35em;\n        padding-bottom: 0.625em;\n        padding-left: 0.75em;\n        padding-right: 0.75em;\n    }\n\n    legend {\n        float: none;\n        width: auto;\n        padding-left: 3px;\n        padding-right: 2px;\n        margin-bottom: unset;\n        font-size: unset;\n        line-height: unset;\n    }\n\n    #EmpActive {\n        width: fit-content;\n        padding: 0.1rem 1rem;\n        border-radius: 5px;\n        background-color: #79dba6;\n        display: flex;\n        gap: 3px;\n    }\n\n    #EmpNActive {\n        width: fit-content;\n        padding: 0.1rem 1rem;\n        border-radius: 5px;\n        background-color: #fb8792;\n        display: flex;\n        gap: 3px;\n    }\n</style>";

        /// <summary>
        /// Perm receives the permission code "PSUP" and calls the child fragment with a dictionary
        /// of permission keys. That dictionary is passed down to RenderGrid and RenderColumns to
        /// switch editing features on or off. Nothing inside Perm renders until IsRender is true.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "ScreenCode", "PSUP");
            builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => page =>
            {
                if (!IsRender)
                    return;
                page.OpenComponent<PageTemplate>(0);
                page.AddAttribute(1, "TopCenter", (RenderFragment)(top =>
                {
                    top.OpenElement(0, "h1");
                    top.AddContent(1, Translate("Suppliers"));
                    top.CloseElement();
                }));
                // The search bar and Excel export sit in the template's top-right slot. The grid
                // fills the main body.
                page.AddAttribute(2, "TopRight", (RenderFragment)RenderTopRight);
                page.AddAttribute(3, "ChildContent", (RenderFragment)(body => RenderGrid(body, perms)));
                page.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(3, PageStyles);
        }

        /// <summary>
        /// The export receives a Func instead of the grid itself. SupplierGrid is therefore read
        /// when the export runs, not at this render, when it may still be null.
        /// </summary>
        private void RenderTopRight(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SearchBar2>(0);
            builder.AddComponentParameter(1, "PlaceHolder", Translate("Search"));
            builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<string>(this, OnInput));
            builder.CloseComponent();
            builder.OpenComponent<ExcelExport<SupplierDto>>(3);
            builder.AddComponentParameter(4, "GetGrid", new Func<SfGrid<SupplierDto>>(() => SupplierGrid));
            builder.AddComponentParameter(5, "FileName", "Suppliers");
            builder.AddComponentParameter(6, "URL", "api/Supplier/GetAllSuppliers");
            builder.CloseComponent();
        }

        private void RenderGrid(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            builder.OpenComponent<SfGrid<SupplierDto>>(0);
            // The current SupplierDtos reference is passed on each render, so once UpdateList
            // replaces the list, the next render hands the grid the new one.
            builder.AddComponentParameter(1, "DataSource", SupplierDtos);
            builder.AddComponentParameter(2, "AllowPaging", true);
            builder.AddComponentParameter(3, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddComponentParameter(4, "ShowColumnChooser", true);
            builder.AddComponentParameter(5, "AllowGrouping", true);
            builder.AddComponentParameter(6, "Height", "100%");
            builder.AddComponentParameter(7, "ID", "Suppliers");
            builder.AddComponentParameter(8, "Toolbar", new List<string>() { "Add", "ColumnChooser" });
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridEvents<SupplierDto>>(0);
                // Routes every grid action (Add, Save, Delete and others) through
                // ActionBeginHandler before the grid acts on it.
                grid.AddComponentParameter(1, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<SupplierDto>>(this, ActionBeginHandler));
                grid.CloseComponent();

                grid.OpenComponent<GridEditSettings>(2);
                // Dialog mode with custom header, footer and form templates. The grid's default
                // editors are replaced by RenderDialogForm, and its Save and Cancel buttons are
                // replaced by RenderDialogFooter.
                grid.AddComponentParameter(3, "Mode", EditMode.Dialog);
                grid.AddComponentParameter(4, "Dialog", new DialogSettings() { Width = "900px" });
                // Each allowance depends only on whether the permission dictionary contains that
                // key. Its value is not read.
                grid.AddComponentParameter(5, "AllowAdding", perms.ContainsKey("ADD"));
                grid.AddComponentParameter(6, "AllowEditing", perms.ContainsKey("EDIT"));
                grid.AddComponentParameter(7, "AllowDeleting", perms.ContainsKey("DELETE"));
                grid.AddAttribute(8, "HeaderTemplate", (RenderFragment<object>)(context => header =>
                {
                    header.OpenElement(0, "span");
                    // A context that is not a SupplierDto is replaced with a blank one. Its Id of
                    // 0 produces the "Add" header.
                    header.AddContent(1, GetHeaderText(context as SupplierDto ?? new SupplierDto()));
                    header.CloseElement();
                }));
                grid.AddAttribute(9, "FooterTemplate", (RenderFragment<object>)(context => RenderDialogFooter));
                // The form edits the SupplierDto passed as context, through setter lambdas. A
                // non-SupplierDto context gets a throwaway blank object instead.
                grid.AddAttribute(10, "Template", (RenderFragment<object>)(context => form => RenderDialogForm(form, context as SupplierDto ?? new SupplierDto())));
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(11);
                grid.AddAttribute(12, "ChildContent", (RenderFragment)(columns => RenderColumns(columns, perms)));
                grid.CloseComponent();
            }));
            // This is where SupplierGrid gets its value. It is reassigned whenever the grid
            // instance is captured.
            builder.AddComponentReferenceCapture(10, value => SupplierGrid = (SfGrid<SupplierDto>)value);
            builder.CloseComponent();

            builder.OpenComponent<DeleteConfirmModal>(11);
            // The modal reports the user's choice to ConfirmDelete as a bool.
            builder.AddComponentParameter(12, "ConfirmationChanged", EventCallback.Factory.Create<bool>(this, ConfirmDelete));
            builder.AddComponentParameter(13, "ConfirmationMessage", Translate("Are you sure you want to delete this supplier?"));
            builder.AddComponentReferenceCapture(14, value => DeleteConfirmation = (DeleteConfirmModal)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Save calls EndEditAsync, and Cancel calls CloseEditAsync. SaveButtonText must already
        /// have been set by GetHeaderText, or the button shows an empty label.
        /// </summary>
        private void RenderDialogFooter(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfButton>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
            builder.AddComponentParameter(2, "IsPrimary", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, SaveButtonText)));
            builder.CloseComponent();
            builder.OpenComponent<SfButton>(4);
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, Translate("Cancel"))));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the edit dialog as rows of fields, each bound by getter and setter lambdas on the
        /// passed SupplierDto. Each helper call gets its own outer sequence number because the
        /// helpers open a region.
        /// </summary>
        private void RenderDialogForm(RenderTreeBuilder builder, SupplierDto suppliersdetails)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col gap-1 pt-2 mt-2 d-flex align-items-center  flex-item-detail");
            builder.OpenComponent<SfSwitch<bool?>>(4);
            builder.AddComponentParameter(5, "Checked", suppliersdetails.IsActive);
            // IsActive is a nullable bool, so the switch is typed SfSwitch<bool?>. The expression
            // lets the switch take part in form validation.
            builder.AddComponentParameter(6, "CheckedChanged", EventCallback.Factory.Create<bool?>(this, value => suppliersdetails.IsActive = value));
            builder.AddComponentParameter(7, "CheckedExpression", (Expression<Func<bool?>>)(() => suppliersdetails.IsActive));
            builder.CloseComponent();
            builder.AddContent(8, " ");
            builder.OpenElement(9, "label");
            builder.AddAttribute(10, "class", "dialogheader");
            builder.AddContent(11, Translate("Is Active"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "row");
            AddTextField(builder, 14, "Supplier Name", MaxLength100, () => suppliersdetails.SupplierName, value => suppliersdetails.SupplierName = value);
            AddTextField(builder, 15, "Email", MaxLength100, () => suppliersdetails.Email, value => suppliersdetails.Email = value);
            builder.CloseElement();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "row");
            AddTextField(builder, 18, "phone", MaxLength20, () => suppliersdetails.Phone, value => suppliersdetails.Phone = value);
            AddTextField(builder, 19, "Mobile", MaxLength20, () => suppliersdetails.Mobile, value => suppliersdetails.Mobile = value);
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "row");
            AddTextField(builder, 22, "Address", MaxLength200, () => suppliersdetails.Address, value => suppliersdetails.Address = value, true);
            builder.CloseElement();

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "row");
            AddTextField(builder, 25, "Website", MaxLength200, () => suppliersdetails.WebSite, value => suppliersdetails.WebSite = value);
            // Country values are byte? ids. A missing country is caught at save by
            // CountrySelected, not by the form.
            AddDropDownField<CountryView>(builder, 26, "Country", Countries, "CountryName",
                () => suppliersdetails.CountryId, value => suppliersdetails.CountryId = value, () => suppliersdetails.CountryId);
            builder.CloseElement();

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "row");
            AddTextField(builder, 29, "Commercial Registration", MaxLength50, () => suppliersdetails.CommercialRegistration, value => suppliersdetails.CommercialRegistration = value);
            AddTextField(builder, 30, "Tax Registration Number", MaxLength20, () => suppliersdetails.Trn, value => suppliersdetails.Trn = value);
            builder.CloseElement();

            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "row");
            AddDropDownField<Currencies>(builder, 33, "Default Currency", Currencies, "CurrencyName",
                () => suppliersdetails.CurrencyId, value => suppliersdetails.CurrencyId = value, () => suppliersdetails.CurrencyId);
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col flex-item-detail");
            builder.OpenComponent<GridItem>(36);
            builder.AddAttribute(37, "ChildContent", (RenderFragment)(item =>
            {
                // SupplierCurrencies receives the supplier's Id and the currency list. Every
                // change it reports replaces partnerCurrencyDto on the edited supplier.
                item.OpenComponent<SupplierCurrencies>(0);
                item.AddComponentParameter(1, "currencies", Currencies);
                item.AddComponentParameter(2, "Id", suppliersdetails.Id);
                item.AddComponentParameter(3, "OnCurrencyListChange", EventCallback.Factory.Create<List<PartnerCurrencyDto>>(this, currencyList => suppliersdetails.partnerCurrencyDto = currencyList));
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// OpenRegion gives each call its own sequence space, so the fixed numbers 0 to 4 inside
        /// can repeat across calls without clashing in the diff. getValue is evaluated at render
        /// time. Multiline is added only when requested, leaving the text box default otherwise.
        /// Labels are translated here, so callers pass dictionary keys.
        /// </summary>
        private void AddTextField(RenderTreeBuilder builder, int sequence, string label, int maxLength, Func<string> getValue, Action<string> setValue, bool multiline = false)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col flex-item-detail");
            builder.OpenComponent<GridItem>(2);
            builder.AddAttribute(3, "NameTemplate", (RenderFragment)(name => name.AddContent(0, Translate(label))));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(input =>
            {
                input.OpenComponent<MdTextBox>(0);
                input.AddComponentParameter(1, "MaxLength", maxLength);
                if (multiline)
                    input.AddComponentParameter(2, "Multiline", true);
                input.AddComponentParameter(3, "Value", getValue());
                input.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
                input.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same region pattern as AddTextField. The list's value field is fixed to "Id" and its
        /// value type is byte?, so every data source given must expose a byte-compatible Id plus
        /// the named text field.
        /// </summary>
        private void AddDropDownField<TItem>(RenderTreeBuilder builder, int sequence, string label, IEnumerable<TItem> dataSource, string textField,
            Func<byte?> getValue, Action<byte?> setValue, Expression<Func<byte?>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col flex-item-detail");
            builder.OpenComponent<GridItem>(2);
            builder.AddAttribute(3, "NameTemplate", (RenderFragment)(name => name.AddContent(0, Translate(label))));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(input =>
            {
                input.OpenComponent<SfDropDownList<byte?, TItem>>(0);
                input.AddComponentParameter(1, "DataSource", dataSource);
                input.AddComponentParameter(2, "Value", getValue());
                input.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<byte?>(this, setValue));
                input.AddComponentParameter(4, "ValueExpression", valueExpression);
                input.AddAttribute(5, "ChildContent", (RenderFragment)(fields =>
                {
                    fields.OpenComponent<DropDownListFieldSettings>(0);
                    fields.AddComponentParameter(1, "Text", textField);
                    fields.AddComponentParameter(2, "Value", "Id");
                    fields.CloseComponent();
                }));
                input.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// WebSite, Address and Trn pass visible false, so they start hidden but can be shown
        /// through the column chooser. SupplierName carries Required and MinLength 2 rules. The Is
        /// Active and Operations columns are built by hand because they use templates and are left
        /// out of the column chooser.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            AddColumn(builder, 0, "SupplierCode", "Supplier Code");
            AddColumn(builder, 1, "SupplierName", "Supplier Name", validationRules: new ValidationRules() { Required = true, MinLength = 2 });
            AddColumn(builder, 2, "Mobile", "Mobile");
            AddColumn(builder, 3, "Phone", "phone");
            AddColumn(builder, 4, "Email", "Email");
            AddColumn(builder, 5, "WebSite", "Website", false, new ValidationRules() { MaxLength = 200 });
            AddColumn(builder, 6, "Address", "Address", false, new ValidationRules() { MaxLength = 200 });
            AddColumn(builder, 7, "Trn", "Tax Registration Number", false, new ValidationRules() { MaxLength = 20 });

            builder.OpenComponent<GridColumn>(8);
            builder.AddComponentParameter(9, "ShowInColumnChooser", false);
            builder.AddComponentParameter(10, "Field", "IsActive");
            builder.AddComponentParameter(11, "HeaderText", Translate("Is Active"));
            builder.AddAttribute(12, "Template", (RenderFragment<object>)(context => cell =>
            {
                var supplier = context as SupplierDto ?? new SupplierDto();
                cell.OpenElement(0, "div");
                // A null IsActive counts as inactive through GetValueOrDefault. Each branch has
                // its own sequence numbers, so the diff can tell the two badges apart.
                if (supplier.IsActive.GetValueOrDefault())
                {
                    cell.OpenElement(1, "h5");
                    cell.AddAttribute(2, "id", "EmpActive");
                    cell.AddContent(3, Translate("Active"));
                    cell.CloseElement();
                }
                else
                {
                    cell.OpenElement(4, "h5");
                    cell.AddAttribute(5, "id", "EmpNActive");
                    cell.AddContent(6, Translate("Not Active"));
                    cell.CloseElement();
                }
                cell.CloseElement();
            }));
            builder.CloseComponent();

            // These show the CurrencyName and CountryName text on the row, while editing happens
            // through the dialog template's dropdowns bound to the ids.
            AddColumn(builder, 13, "CurrencyName", "Currency", editType: EditType.DropDownEdit);
            AddColumn(builder, 14, "CountryName", "Country", editType: EditType.DropDownEdit);

            builder.OpenComponent<GridColumn>(15);
            builder.AddComponentParameter(16, "ShowInColumnChooser", false);
            builder.AddComponentParameter(17, "HeaderText", Translate("Operations"));
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(commands =>
            {
                commands.OpenComponent<GridCommandColumns>(0);
                commands.AddAttribute(1, "ChildContent", (RenderFragment)(buttons =>
                {
                    // Each command button renders only when its permission key is present,
                    // matching AllowEditing and AllowDeleting in GridEditSettings. The fixed
                    // sequences 0 and 3 keep each button's identity stable whichever of them are
                    // shown.
                    if (perms.ContainsKey("EDIT"))
                    {
                        buttons.OpenComponent<GridCommandColumn>(0);
                        buttons.AddComponentParameter(1, "Type", CommandButtonType.Edit);
                        buttons.AddComponentParameter(2, "ButtonOption", new CommandButtonOptions() { IconCss = "e-icons e-edit", CssClass = "e-flat" });
                        buttons.CloseComponent();
                    }
                    if (perms.ContainsKey("DELETE"))
                    {
                        buttons.OpenComponent<GridCommandColumn>(3);
                        buttons.AddComponentParameter(4, "Type", CommandButtonType.Delete);
                        buttons.AddComponentParameter(5, "ButtonOption", new CommandButtonOptions() { IconCss = "e-icons e-delete", CssClass = "e-flat" });
                        buttons.CloseComponent();
                    }
                }));
                commands.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Visible, ValidationRules and EditType are emitted only when they differ from their
        /// defaults, so omitted arguments leave the grid's own defaults in place. The header text
        /// is translated here, so callers pass dictionary keys.
        /// </summary>
        private void AddColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, bool visible = true, ValidationRules validationRules = null, EditType? editType = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            if (!visible)
                builder.AddComponentParameter(1, "Visible", false);
            builder.AddComponentParameter(2, "Field", field);
            builder.AddComponentParameter(3, "HeaderText", Translate(headerText));
            if (validationRules != null)
                builder.AddComponentParameter(4, "ValidationRules", validationRules);
            if (editType.HasValue)
                builder.AddComponentParameter(5, "EditType", editType.Value);
            builder.CloseComponent();
            builder.CloseRegion();
        }
        #endregion
    }
}
