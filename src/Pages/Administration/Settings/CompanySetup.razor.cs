/*
 * Serves an authorized company profile page: it loads the default company, its currencies,
 * languages, tax types and taxes, then lets the user edit the company record and manage currencies
 * and taxes in grids. OnInitializedAsync fetches everything in order, because later calls need
 * company.Id, and sets RenderPage last. Until then BuildPermittedContent renders nothing. The
 * render tree is built by hand inside a Perm component, whose permissions dictionary (keys EDIT,
 * ADD, DELETE) decides which inputs, buttons and grid commands appear. Grid action handlers catch
 * save and delete requests and call the services. Deletes wait in a confirmation modal whose
 * callback does the real delete and reloads the shared lists.
 */
using Blazored.Toast.Configuration;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.TreeGrid;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Models;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.General;
using GaldaTra.Common.Services.Settings;
using GaldaTra.Common.Shared;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.Pages.Administration.Settings;

/// <summary>
/// Only signed-in users can reach this routed page, and it renders inside MainLayout. Every data
/// call runs from OnInitializedAsync or from user events, and every handler sends its exceptions to
/// the cascaded Error component.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/BO/CompanyProfile")]
public class CompanySetup : ComponentBase
{
    /// <summary>
    /// Holds the same text as the name of the Body parameter declared below, so that parameter can
    /// be referred to by a string constant.
    /// </summary>
    internal const string BodyPropertyName = "Body";

    //repeated Needed steps for localization in razor file
    [Inject] public IToastService ToastService { get; set; } = null!;
    /// <summary>
    /// Supplies the translated text behind Translate. Its lookups depend on
    /// PrepareScreenDictionaryAsync having run for the screen code first.
    /// </summary>
    [Inject] public DictionaryService DictionaryService { get; set; } = null!;
    /// <summary>
    /// IsRTL from this helper picks the tax type column's display property in SetTypeAndScope and
    /// sets the tab strip's right-to-left mode.
    /// </summary>
    [Inject] public LanguageHelper _languageHelper { get; set; } = null!;
    /// <summary>
    /// Loads the default company and the language list, and stores the edited company in
    /// SaveCompany.
    /// </summary>
    [Inject] public CompanyService CompanyService { get; set; } = null!;
    /// <summary>
    /// This currency service instance fills CurrenciesList for the current company and, through
    /// AddItem, stores new currencies created without a company. The same instance sets the company
    /// on the new currency in SaveCompany.
    /// </summary>
    [Inject] public CurrencyService CurrenciesService { get; set; } = null!;
    /// <summary>
    /// Reads the tax types and the company taxes, and adds, updates and deletes taxes for the taxes
    /// grid.
    /// </summary>
    [Inject] public TaxesService TaxesService { get; set; } = null!;
    /// <summary>
    /// SaveCompany calls it after the company update so that the active user company is requested
    /// again after the changes are stored.
    /// </summary>
    [Inject] public SharedAuthService sharedAuthService { get; set; } = null!;
    /// <summary>
    /// This second property of the same service type feeds the currencies grid. It also checks
    /// whether a currency has transactions and deletes currencies.
    /// </summary>
    [Inject] public CurrencyService CurrencyService { get; set; } = null!;
    /// <summary>
    /// The grid handlers, delete confirmations and AddItem show their messages through this toast
    /// property. SaveCompany uses the ToastService property above.
    /// </summary>
    [Inject] public IToastService toastService { get; set; } = null!;
    /// <summary>
    /// Asked once during initialization whether the user is an admin. The answer controls the Admin
    /// Config Tools button.
    /// </summary>
    [Inject] public AuthService authService { get; set; } = null!;
    /// <summary>
    /// Every catch block hands its exception to ProcessError on this cascaded component. The new()
    /// default gives the property a value even when no Error is cascaded.
    /// </summary>
    [CascadingParameter] public Error Error { get; set; } = new();

    /// <summary>
    /// Looks up key in the dictionary prepared for ScreenCode. The keys are English phrases, so a
    /// changed phrase must also be changed in the dictionary data.
    /// </summary>
    public string Translate(string key) => DictionaryService.GetDictionaryValue(key, ScreenCode);
    /// <summary>
    /// Stays false until every load in OnInitializedAsync has finished. BuildPermittedContent
    /// returns early while it is false, so the form never binds to half-loaded lists. If any load
    /// throws, it stays false and only the page styles render.
    /// </summary>
    public bool RenderPage { get; set; } = false;
    /// <summary>
    /// Optional child content parameter. Nothing in the page's own render tree reads it.
    /// </summary>
    [Parameter] public RenderFragment? Body { get; set; }
    //start Variable

    public int ScreenCode { get; set; } = 250;
    /// <summary>
    /// The model that the EditForm and every two-way binding write into. It starts as an empty
    /// instance so bindings have a target before loading. GetDefaultCompany then replaces it. An Id
    /// of 0 makes SaveCompany refuse to save.
    /// </summary>
    public CompaniesView company { get; set; } = new();
    /// <summary>
    /// Data source of the currencies grid. It is null until OnInitializedAsync assigns it, and it
    /// is reassigned after currency edits and deletions so the grid shows stored data.
    /// </summary>
    public IEnumerable<Currencies> CurrencyViewModel { get; set; } = null!;
    /// <summary>
    /// Filled by the reference capture in BuildCurrenciesGrid. OnInput and ActionBeginHandler use
    /// it, so it is only valid after the first render of the currencies tab.
    /// </summary>
    public SfGrid<Currencies> CurrencyGrid { get; set; } = null!;

    public Dictionary<string, string> CDictionary { get; set; } = null!;
    /// <summary>
    /// Filled by reference capture in BuildPermittedContent. ActionBeginHandler opens it and
    /// Confirmdelete closes it.
    /// </summary>
    public DeleteConfirmModal DeleteConfirmation { get; set; } = null!;
    /// <summary>
    /// Caps input at 49 characters. It applies to the company name, foreign company name,
    /// registration number and admin file path boxes.
    /// </summary>
    public Dictionary<string, object> htmlattribute = new Dictionary<string, object>()
	{
		{ "maxlength", "49" },
	};
    /// <summary>
    /// Caps input at 99 characters. It applies to the address, foreign address, phone, website and
    /// unified telephone boxes.
    /// </summary>
    public Dictionary<string, object> htmlattribute2 = new Dictionary<string, object>()
     {
         { "maxlength", "99" },
     };
    /// <summary>
    /// Caps the mobile box at 19 characters.
    /// </summary>
    public Dictionary<string, object> htmlattribute3 = new Dictionary<string, object>()
     {
         { "maxlength", "19" },
     };
    /// <summary>
    /// Caps the TRN box at 29 characters.
    /// </summary>
    public Dictionary<string, object> htmlattribute4 = new Dictionary<string, object>()
     {
         { "maxlength", "29" },
     };
    /// <summary>
    /// Source of the main currency combobox, loaded for company.Id. AddItem appends new entries so
    /// the list stays in step with the combobox's own items.
    /// </summary>
    public List<Currencies> CurrenciesList { get; set; } = [];
    /// <summary>
    /// Source of the main language dropdown. Its Id values match company.LanguageId.
    /// </summary>
    public List<LanguagesView> Languages { get; set; } = [];
    /// <summary>
    /// Toolbar items shared by both the currencies grid and the taxes grid. Initialization sets it
    /// to the column chooser only. BuildPermittedContent adds Add on each render when the ADD
    /// permission is present.
    /// </summary>
    public List<string> ToolbarAdd { get; set; } = [];
    /// <summary>
    /// Controls whether the admin dialog is visible. The admin button sets it to true, and the
    /// Close button or the dialog's own VisibleChanged callback sets it to false.
    /// </summary>
    public bool AdminConfigTools { get; set; } = false;
    /// <summary>
    /// Holds the currency record returned by AddItem. SaveCompany checks its Id, and only a
    /// positive Id links it to the company as the main currency.
    /// </summary>
    public Currencies NewCurrency { get; set; } = new();
    /// <summary>
    /// The last text typed into the main currency combobox's filter. AddItem uses it as both names
    /// of a new currency, and an empty string blocks creation.
    /// </summary>
    public string CurrencySearchString { get; set; } = string.Empty;
    /// <summary>
    /// Replaced at render time by the reference capture on the main currency combobox. AddItem adds
    /// items to it and hides its popup.
    /// </summary>
    SfComboBox<byte?, Currencies> CurrencyCombobox = new SfComboBox<byte?, Currencies>();
	/// <summary>
	/// Set once from authService during initialization. When true, the general info card shows the
	/// Admin Config Tools button.
	/// </summary>
	public bool IsAdmin { get; set; } = false;
	/// <summary>
	/// The currency row waiting between the grid's delete request and the user's answer in the
	/// confirmation modal. Confirmdelete reads its Id.
	/// </summary>
	public Currencies DataToDelete { get; set; } = default!;
	/// <summary>
	/// Index bound two-way to the date format dropdown. It starts at 0, the position of
	/// "dd-MM-yyyy" in Formats.
	/// </summary>
	public int? DateFormatIndex { get; set; } = 0;
    /// <summary>
    /// Holds the text of the last chosen date format. FormatOnChange overwrites it whenever the
    /// dropdown value changes.
    /// </summary>
    public string FormatString { get; set; } = "dd-MM-yyyy";

    //finish variables

    protected override async Task OnInitializedAsync()
    {
        // The loads run one after another. The first exception skips the rest, including
        // RenderPage = true, and goes to Error.
        try
        {
            //prepare current screen and used in it static lists
            await DictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
            // Two more screen dictionaries are prepared besides this screen's own, so their
            // entries are loaded before the first render.
            await DictionaryService.PrepareScreenDictionaryAsync(65);
            await DictionaryService.PrepareScreenDictionaryAsync(69);

            // Checked before any rendering, so the admin button appears or stays hidden from the
            // first visible render.
            IsAdmin = await authService.IsAdmin();

            //Call Geting needed data
            company = await CompanyService.GetDefaultCompany();
            // Must run after GetDefaultCompany, because it needs company.Id. Materialized to a
            // List so AddItem can append to it.
            CurrenciesList = (await CurrenciesService.GetAllCurrencies(company.Id)).ToList();
            // Also materialized to a List, which becomes the data source of the main language
            // dropdown.
            Languages = (await CompanyService.GetLanguages()).ToList();
            // Runs before the taxes grid is ever rendered, so the foreign column receives a
            // display property name instead of an empty string.
            SetTypeAndScope();
            // Foreign data for the Tax Type column. TaxTypeId on each tax is matched against Id in
            // this list.
            TaxTypesView = (await TaxesService.GetTaxTypes()).ToList();
            // Also depends on company.Id. It fills the full tax list and the sales and purchase
            // subsets used by the taxation card.
            await SetTaxes();
            // Loaded through the second currency service property without a company id. This list
            // feeds the currencies grid, while CurrenciesList feeds the combobox.
            CurrencyViewModel = await CurrencyService.GetCurrencies();

            // Starts with the column chooser only. The Add item is added later during rendering,
            // depending on permissions.
            ToolbarAdd = new List<string>() { "ColumnChooser" };

            // Set last so the page renders only after every list above has been assigned.
            RenderPage = true;
        }
        catch (Exception ex)
        {
            // Forwards the exception to the cascaded Error component. RenderPage stays false, so
            // the form is not shown.
            await Error.ProcessError(ex);
        }
    }

    /// <summary>
    /// Fires on each filter keystroke in the main currency combobox. It stores the text for AddItem
    /// and lets the combobox run its own filtering.
    /// </summary>
    private void OnFiltering(FilteringEventArgs args)
    {
        CurrencySearchString = args.Text;
        // False keeps the combobox's built-in filtering running, so the NoRecordsTemplate appears
        // when nothing matches.
        args.PreventDefaultAction = false;
        var query = new Syncfusion.Blazor.Data.Query()
                                  .Where(new Syncfusion.Blazor.Data.WhereFilter
                                  {
                                      Field = "Name",
                                      Operator = "contains",
                                      value = args.Text,
                                      IgnoreCase = true
                                  });
    }

    /// <summary>
    /// Runs from the button in the combobox's no-records template. It turns the current filter text
    /// into a new currency, shows it in the combobox and local list, and stores it through the
    /// service. NewCurrency gets the returned record, and SaveCompany later links it to the
    /// company.
    /// </summary>
    private async void AddItem()
    {
        // An empty filter text creates nothing and only shows an info toast.
        if (CurrencySearchString != "")
        {
            // Example: a filter text of "ABC" gives CurrencyName "ABC" and CurrencyFullName "ABC",
            // with rate 1, base unit set, symbol "AUTO", 0 decimal places and 0 rounding.
            // CompanyId stays null until SaveCompany assigns it.
            var customData = new Currencies()
            {
                //get the value of new data from search
                CurrencyName = CurrencySearchString,
                CurrencyFullName = CurrencySearchString,
                Rate = 1,
                BaseUnit = true,
                Symbol = "AUTO",
                DecimalPlaces = 0,
                Rounding = 0,
                CompanyId = null,
            };
            // AddItemsAsync takes a list of items, so the single new currency is wrapped in a
            // one-element list.
            List<Currencies> casted = new[] { customData }.ToList();
            await CurrencyCombobox.AddItemsAsync(casted);
            // Keeps the bound DataSource in step with the combobox's added item, so a later
            // re-render still offers it.
            CurrenciesList.Add(customData);

            // Closes the popup that showed the no-records template now that the item exists.
            await CurrencyCombobox.HidePopupAsync();
            // The stored record replaces NewCurrency. Its Id is the value SaveCompany tests before
            // linking the currency to the company.
            NewCurrency = await CurrenciesService.AddCurrencyWOCompany(customData);
        }
        else
        {
			// Shown when the button is pressed with no filter text.
			toastService.ShowInfo(Translate("Please Write the new curenccy in the combobox to be created"));

		}
    }
    /// <summary>
    /// Wraps a format string in an object so the dropdown can map its Text property as both display
    /// text and value.
    /// </summary>
    public class DateFormat
    {
        public string Text { get; set; } = string.Empty;
    }
    /// <summary>
    /// The three selectable formats. Because Text is both text and value, company.DateFormat
    /// receives the same string, for example "MM-dd-yyyy".
    /// </summary>
    public List<DateFormat> Formats { get; set; } = new()
    {
        new DateFormat(){Text="dd-MM-yyyy" },
        new DateFormat(){Text="MM-dd-yyyy" },
        new DateFormat(){Text="yyyy-MM-dd" },
    };
    /// <summary>
    /// Called from the dropdown's ValueChange event. It copies the chosen entry's Text into
    /// FormatString, alongside the two-way binding that already sets company.DateFormat.
    /// </summary>
    public void FormatOnChange(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, DateFormat> args)
    {
        FormatString = args.ItemData.Text;
    }

    /// <summary>
    /// Flag touched only by TaxSwitchOnChange. The switch itself binds company.VATApplicable.
    /// </summary>
    public bool TaxSwitchValues { get; set; } = false;
    /// <summary>
    /// All taxes of the company, used as the taxes grid source. SetTaxes refreshes it after every
    /// add, update or delete.
    /// </summary>
    public List<TaxesView> TaxList { get; set; } = new();
    /// <summary>
    /// Subset of TaxList offered in the Sales Tax dropdown. SetTaxes rebuilds it.
    /// </summary>
    public List<TaxesView> SalesTaxList { get; set; } = new();
    /// <summary>
    /// Subset of TaxList offered in the Purchase Tax dropdown. SetTaxes rebuilds it.
    /// </summary>
    public List<TaxesView> PurchaseTaxList { get; set; } = new();
    /// <summary>
    /// Foreign data source for the Tax Type column, loaded once at initialization.
    /// </summary>
    public List<TaxTypesView> TaxTypesView { get; set; } = new();
    /// <summary>
    /// The tax row waiting between the grid's delete request and confirmation. ConfirmTaxDelete
    /// deletes it by Id.
    /// </summary>
    public TaxesView TaxToDelete { get; set; } = null!;
    /// <summary>
    /// Starts as a new instance and is replaced by the reference capture in BuildTaxesGrid.
    /// SaveTax, CancelTaxEdit and ActionSaveHandler call into the captured grid.
    /// </summary>
    public SfGrid<TaxesView> TaxesGrid { get; set; } = new SfGrid<TaxesView>();
    /// <summary>
    /// Filled by reference capture in BuildPermittedContent. ActionSaveHandler opens it and
    /// ConfirmTaxDelete closes it.
    /// </summary>
    public DeleteConfirmModal TaxesDeleteConfirmation { get; set; } = null!;
    /// <summary>
    /// Written as a side effect of GetHeaderText, which is "Add" for new taxes and "Update" for
    /// existing ones. The dialog footer's save button shows whatever was last stored here.
    /// </summary>
    public string TaxEditDialogButtonText { get; set; } = string.Empty;
    /// <summary>
    /// Bound to the tax switch's click. When the flag is true it becomes false; otherwise nothing
    /// changes.
    /// </summary>
    public void TaxSwitchOnChange()
    {
        if (TaxSwitchValues == true)
        {
            TaxSwitchValues = false;
        }
    }
    /// <summary>
    /// OnActionBegin handler of the taxes grid. On Save it stores the tax through the service and
    /// then rebuilds the tax lists. On Delete it cancels the grid's own removal and asks for
    /// confirmation first.
    /// </summary>
    public async Task ActionSaveHandler(ActionEventArgs<TaxesView> Args)
    {
        try
        {
            // Other request types, such as starting an edit, pass through untouched.
            if (Args.RequestType is Syncfusion.Blazor.Grids.Action.Save)
            {
                // The grid reports a new row with the action text "Add". Any other save is treated
                // as an edit.
                if (Args.Action == "Add")
                {
                    // Cancelling stops the grid from inserting its own unsaved copy. The stored
                    // row appears when SetTaxes reloads TaxList and the grid re-renders.
                    Args.Cancel = true;
                    // Every tax added here gets TaxScopeId 3 before it is sent, whatever the
                    // dialog held.
                    Args.Data.TaxScopeId = 3;
                    // Keeps the record returned by the service in the event data.
                    Args.Data = (await TaxesService.AddTax(Args.Data, company.Id))!;

                    // Redraws the grid before the success toast is shown.
                    await TaxesGrid.Refresh();
                    toastService.ShowSuccess(Translate("New Vat has been Added successfully"));
                }
                else
                {
                    // Unlike the add path, the event is not cancelled, so the grid finishes its
                    // own save as well. The service's returned record replaces the edited data.
                    Args.Data = (await TaxesService.UpdateTax(Args.Data))!;
                    // Writes the stored record back into the edited row.
                    await TaxesGrid.UpdateRowAsync(Args.RowIndex, Args.Data);
                    await TaxesGrid.Refresh();
                    toastService.ShowSuccess(Translate("Selected Vat Updated successfully"));

                }
                // Runs after both add and edit, so the grid and the sales and purchase dropdowns
                // reflect the change.
                await SetTaxes();
            }
            else if (Args.RequestType is Syncfusion.Blazor.Grids.Action.Delete)
            {
                // The grid's own delete is cancelled. ConfirmTaxDelete performs the real delete
                // only after the user confirms.
                Args.Cancel = true;
                TaxToDelete = Args.Data;
                TaxesDeleteConfirmation.Show();
            }
        }
        catch (Exception ex)
        {
            await Error.ProcessError(ex);
        }
    }
    /// <summary>
    /// Reloads the company's taxes and splits them by TaxTypeId. Example: taxes of types 1, 2 and 3
    /// give SalesTaxList {1, 3} and PurchaseTaxList {2, 3}, so type 3 appears in both. Any other
    /// type appears only in the grid.
    /// </summary>
    public async Task SetTaxes()
    {
        TaxList = (await TaxesService.GetTaxesForCompany(company.Id)).ToList();
        SalesTaxList = TaxList.Where(x => x.TaxTypeId == 1 || x.TaxTypeId == 3).ToList();
        PurchaseTaxList = TaxList.Where(x => x.TaxTypeId == 2 || x.TaxTypeId == 3).ToList();
    }
    /// <summary>
    /// Callback of the tax delete modal. A false answer does nothing here. A true answer deletes
    /// TaxToDelete, reloads the lists and closes the modal. It relies on ActionSaveHandler having
    /// set TaxToDelete before the modal opened.
    /// </summary>
    public async Task ConfirmTaxDelete(bool deletConfirmed)
    {
        try
        {
            if (deletConfirmed)
            {
                // Deletes by the Id stored when the grid raised the delete request.
                await TaxesService.DeleteTax(TaxToDelete.Id);
                // Reloading removes the deleted tax from the grid and both dropdown lists.
                await SetTaxes();

                toastService.ShowSuccess(Translate("One Vat has been Deleted successfully"));
                // Only reached after a successful delete and reload. On an exception, control goes
                // to the catch block instead.
                TaxesDeleteConfirmation.close();
            }
        }
        catch (Exception ex)
        {
            await Error.ProcessError(ex);
        }
    }

    /// <summary>
    /// Builds the tax edit dialog's title and sets the footer button text as a side effect. A null
    /// tax or one with Id 0 is treated as new and gives "Add New Tax" with an "Add" button.
    /// Otherwise the title is the translated prefix, a space and the tax name, and the button says
    /// "Update".
    /// </summary>
    public string GetHeaderText(TaxesView taxesView)
    {
        if (taxesView is null || taxesView.Id == 0)
        {
            TaxEditDialogButtonText = Translate("Add");
            return Translate("Add New Tax");
        }
        else
        {
            TaxEditDialogButtonText = Translate("Update");
            return Translate("Edit Details of ") + " " + taxesView.TaxName;

        }

    }
    /// <summary>
    /// Footer save button. EndEditAsync makes the grid raise a Save action, which ActionSaveHandler
    /// then handles.
    /// </summary>
    public async Task SaveTax()
    {
        await TaxesGrid.EndEditAsync();
    }
    /// <summary>
    /// Footer cancel button. It closes the edit dialog without a Save action.
    /// </summary>
    public async Task CancelTaxEdit()
    {
        await TaxesGrid.CloseEditAsync();
    }


    /// <summary>
    /// Name of the TaxTypesView property shown in the Tax Type column. SetTypeAndScope sets it.
    /// </summary>
    public string Type { get; set; } = string.Empty;
    public string Scope { get; set; } = string.Empty;
    /// <summary>
    /// Picks display property names by text direction: "TypeName2" and "ScopeName2" for
    /// right-to-left, otherwise "TypeName" and "ScopeName". It must run before the taxes grid
    /// renders.
    /// </summary>
    public void SetTypeAndScope()
    {
        if (_languageHelper.IsRTL)
        {
            Type = "TypeName2";
            Scope = "ScopeName2";
        }
        else
        {
            Type = "TypeName";
            Scope = "ScopeName";
        }
    }
    /// <summary>
    /// Callback from the logo upload component. The new path is only stored in the model, and it
    /// reaches the database when SaveCompany runs. StateHasChanged re-renders so the upload
    /// component receives the new CompanyLogo value.
    /// </summary>
    public void ChangeCompanyLogoPath(string companyLogoPath)
    {
        company.CompanyLogo = companyLogoPath;
        StateHasChanged();
    }
    // end commun variables
    public async Task SaveCompany()
    {
        // Saves the company profile. It refuses when no company is loaded or the unified telephone
        // is invalid. It attaches a currency created through AddItem as the main currency, updates
        // the company, and then asks for the active user company again.
        try
        {
            // An Id of 0 means no stored company was loaded. This page only updates an existing
            // company and never creates one.
            if (company.Id == 0)
            {
				ToastService.ShowError(Translate("You do not have permission to create a new company! Contact IT"));
			}
            else
            {
                // The check runs before any service call, so an invalid unified telephone stops
                // the save with nothing written.
                if (!company.UnifiedPhone.ValidPhoneNumber())
                {
					ToastService.ShowInfo(Translate("Please enter a valid unified telephone"));
					return;
                }
                // A currency created through AddItem was stored without a company. Here it gets
                // this company's Id, is updated, and becomes MainCurrencyId before the company
                // update, so that update carries the new main currency.
                if (NewCurrency.Id > 0)
                {
                    NewCurrency.CompanyId = company.Id;
                    await CurrenciesService.UpdateCurrency(NewCurrency);
                    company.MainCurrencyId = NewCurrency.Id;
                }
                // Sends the whole bound model, including admin file path, tax settings, date
                // format and logo path.
                await CompanyService.UpdateCompany(company);
                // Called after the update has finished, so the requested active company is fetched
                // after the new values are stored.
                await sharedAuthService.GetActiveUserCompany(true);

				ToastService.ShowSuccess(Translate("The Company has been saved successfully"));
			}
        }
        catch (Exception ex)
        {
            await Error.ProcessError(ex);
        }
    }
    /// <summary>
    /// Fired on each keystroke in the currencies grid toolbar's search box. It passes the current
    /// text to the grid's search.
    /// </summary>
    public async void OnInput(Syncfusion.Blazor.Inputs.InputEventArgs args)
    {
        await CurrencyGrid.SearchAsync(args.Value);
    }
    /// <summary>
    /// Callback of the currency delete modal. A true answer first checks for transactions: a
    /// currency with transactions only gets a warning, and otherwise it is deleted. In both cases
    /// the modal closes and the grid source reloads.
    /// </summary>
    public async Task Confirmdelete(bool deletConfirmed)
    {
        try
        {
            if (deletConfirmed)
            {
                // Checked before deleting, so a currency with transactions is never sent to
                // DeleteCurrency.
                bool HasTransactions = await CurrencyService.CurrencyHasTransactions(DataToDelete.Id);
                if (HasTransactions)
                {
                    toastService.ShowWarning(Translate("Currency cannot be deleted as it has transaction"));
                }
                else
                {
                    var deletedSuccessfully = await CurrencyService.DeleteCurrency(DataToDelete.Id);
                    // A false result from DeleteCurrency shows no toast, but the modal still
                    // closes and the grid still reloads.
                    if (deletedSuccessfully)
                        toastService.ShowSuccess(Translate("One Currency has been Deleted successfully"));
                }
                // Closes the modal whether the currency was deleted or kept.
                DeleteConfirmation.close();
                // Reloading replaces the grid's data, so a deleted row disappears.
                CurrencyViewModel = await CurrencyService.GetCurrencies();
            }
        }
        catch (Exception ex)
        {
            await Error.ProcessError(ex);
        }
    }
    /// <summary>
    /// OnActionBegin handler of the currencies grid. Saves are stored through the service. Deletes
    /// are cancelled and sent through the confirmation modal, where Confirmdelete does the real
    /// delete.
    /// </summary>
    public async Task ActionBeginHandler(ActionEventArgs<Currencies> Args)
    {
        try
        {
            if (Args.RequestType is Syncfusion.Blazor.Grids.Action.Save)
            {
                // The grid reports a new row with the action text "Add".
                if (Args.Action == "Add")
                {
                    // The event is not cancelled, so the grid inserts the record returned by the
                    // service, which carries its stored Id.
                    Args.Data = (await CurrencyService.AddCurrency(Args.Data))!;

                    toastService.ShowSuccess(Translate("New Currency has been Added successfully"));
                }
                else
                {
                    // Stores the edit, reloads the grid's data source, and then writes the edited
                    // data into its row and redraws the grid.
                    await CurrencyService.UpdateCurrency(Args.Data);
                    CurrencyViewModel = await CurrencyService.GetCurrencies();
                    await CurrencyGrid.UpdateRowAsync(Args.RowIndex, Args.Data);
                    await CurrencyGrid.Refresh();

                    toastService.ShowSuccess(Translate("Selected Currency Updated successfully"));

                }

            }
            else if (Args.RequestType is Syncfusion.Blazor.Grids.Action.Delete)
            {
                //allow us to control the deletion after Dilog confirmation
                Args.Cancel = true;
                // The row waits here until the user answers the modal. Confirmdelete reads its Id.
                DataToDelete = Args.Data;
                DeleteConfirmation.Show();
            }
        }
        catch (Exception ex)
        {
            await Error.ProcessError(ex);
        }
    }

    //page layout
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Perm receives a screen code string and passes a permissions dictionary to its child
        // content. All page content is built inside it by BuildPermittedContent. The numbers given
        // to each builder call are sequence numbers the renderer uses to compare renders, so each
        // one must stay unique and fixed to its position.
        __builder.OpenComponent<Perm>(0);
        __builder.AddComponentParameter(1, "ScreenCode", "EGFGE");
        // Each render passes the dictionary Perm supplies on to BuildPermittedContent.
        __builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)(Perms => __builder2 => BuildPermittedContent(__builder2, Perms)));
        __builder.CloseComponent();
        // Added outside Perm, so this style is emitted even while RenderPage is false. Below 700px
        // screen width the percentage fields get no extra top margin.
        __builder.AddMarkupContent(713, "<style media=\"only screen  and (min-width:700px)\">\n    .percentmargin {\n        margin-top: 2.5rem !important;\n    }\n</style>\n");
        // Page-wide card, tab, button and float label styling. These rules target the element ids
        // and classes used in the builders below, such as socialCard and Add-Button.
        __builder.AddMarkupContent(714, "<style>\n    div#socialCard .e-card-content {\n        padding-bottom: 4rem;\n    }\n\n    div#Social_toolbarItems {\n        flex-direction: row-reverse;\n        display: flex;\n    }\n\n    .card {\n        background-color: transparent;\n    }\n\n    .e-card {\n        background-color: unset;\n    }\n\n        .e-card .e-card-header {\n            padding: 0.5rem;\n            padding-bottom: 0.5rem;\n            background-color: rgb(225 235 255);\n            border-bottom: 1px solid rgba(0,0,0,.125);\n        }\n\n    .card-header {\n        background-color: rgb(225 235 255);\n    }\n\n    .e-btn.e-danger {\n        margin-left: 1rem;\n        margin-right: 1rem;\n    }\n\n    .e-btn {\n        margin-bottom: 0.5rem;\n    }\n\n    .Add-Button {\n        background-color: #2699FB;\n        color: white;\n        border: none;\n        font-size: 1.4rem;\n        padding: 0.4rem 0.8rem;\n        box-shadow: 0px 3px 6px #00000029;\n        border-radius: 0.6rem;\n        font-weight: bold;\n    }\n\n    .content-grid {\n        display: inline-grid;\n        grid-gap: 10px;\n        margin: 10px;\n    }\n\n    .dialogheader {\n        display: inline-block;\n        font-size: medium;\n    }\n\n    .e-float-input.e-control-wrapper:not(.e-error) input:valid ~ label.e-float-text, .e-float-input.e-control-wrapper:not(.e-error) input ~ label.e-label-top.e-float-text {\n        color: #343a40;\n        font-size: small;\n    }\n\n        .e-float-input.e-control-wrapper:not(.e-error) input:valid ~ label.e-float-text textarea, .e-float-input.e-control-wrapper:not(.e-error) input ~ label.e-label-top.e-float-text textarea {\n            color: #343a40;\n            font-size: medium;\n        }\n\n    .e-tab .e-tab-header .e-toolbar-item.e-active {\n        border: solid 2px #2699FB;\n    }\n</style>");
    }

    /// <summary>
    /// Renders everything that needs both loaded data and permissions: the company EditForm, both
    /// delete modals and the admin dialog. EnableEdit comes from the EDIT key and is passed down to
    /// disable inputs.
    /// </summary>
    private void BuildPermittedContent(RenderTreeBuilder __builder, Dictionary<string, string> Perms)
    {
        // Only the presence of the key matters, not its value.
        bool EnableEdit = Perms.ContainsKey("EDIT");
        // Nothing renders before OnInitializedAsync finishes, because the controls below read
        // lists that are not yet loaded.
        if (!RenderPage)
            return;

        // Changes the shared toolbar list during render, so both grids get the Add toolbar item
        // when ADD is present. Without ADD the list keeps only the column chooser.
        if (Perms.ContainsKey("ADD"))
        {
            ToolbarAdd = new List<string>() { "ColumnChooser", "Add" };
        }

        // The EditForm validates and edits the single company instance. Its EditContext is not
        // passed on. BuildForm gets the permissions and edit flag instead.
        __builder.OpenComponent<EditForm>(3);
        __builder.AddComponentParameter(4, "Model", company);
        __builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => __builder3 => BuildForm(__builder3, Perms, EnableEdit)));
        __builder.CloseComponent();

        // Currency delete modal. Its answer goes to Confirmdelete, and the reference capture gives
        // ActionBeginHandler something to Show.
        __builder.OpenComponent<DeleteConfirmModal>(660);
        __builder.AddComponentParameter(661, "ConfirmationChanged", EventCallback.Factory.Create<bool>(this, Confirmdelete));
        __builder.AddComponentParameter(662, "ConfirmationMessage", Translate("Are you sure you want to delete this currency?"));
        __builder.AddComponentReferenceCapture(663, __value => DeleteConfirmation = (DeleteConfirmModal)__value);
        __builder.CloseComponent();

        // Tax delete modal. Its answer goes to ConfirmTaxDelete, and the reference capture fills
        // TaxesDeleteConfirmation.
        __builder.OpenComponent<DeleteConfirmModal>(664);
        __builder.AddComponentParameter(665, "ConfirmationChanged", EventCallback.Factory.Create<bool>(this, ConfirmTaxDelete));
        __builder.AddComponentParameter(666, "ConfirmationMessage", Translate("Are you sure you want to delete this tax?"));
        __builder.AddComponentReferenceCapture(667, __value => TaxesDeleteConfirmation = (DeleteConfirmModal)__value);
        __builder.CloseComponent();

        // Modal admin dialog whose visibility is bound two-way to AdminConfigTools. Closing it
        // with its close icon writes false back through VisibleChanged.
        __builder.OpenComponent<SfDialog>(668);
        __builder.AddComponentParameter(669, "Width", "450px");
        __builder.AddComponentParameter(670, "ShowCloseIcon", true);
        __builder.AddComponentParameter(671, "AllowPrerender", true);
        __builder.AddComponentParameter(672, "IsModal", true);
        __builder.AddComponentParameter(673, "Visible", AdminConfigTools);
        __builder.AddComponentParameter(674, "VisibleChanged", EventCallback.Factory.Create<bool>(this, __value => { AdminConfigTools = __value; }));
        __builder.AddAttribute(675, "ChildContent", (RenderFragment)(__builder3 =>
        {
            __builder3.OpenComponent<DialogTemplates>(676);
            __builder3.AddAttribute(677, "Header", (RenderFragment)(__builder4 =>
            {
                __builder4.AddContent(678, Translate("Admin Config Tools"));
            }));
            __builder3.AddAttribute(679, "Content", (RenderFragment)(__builder4 =>
            {
                // Dialog body with a single file path input and a reminder to save.
                __builder4.OpenElement(680, "div");
                __builder4.AddAttribute(681, "class", "d-flex flex-column gap-5");
                __builder4.OpenElement(683, "div");
                __builder4.OpenElement(685, "h4");
                __builder4.AddAttribute(686, "class", "fw-bold");
                __builder4.AddContent(688, Translate("Company File Path"));
                __builder4.CloseElement();
                // Bound to company.FilePath and capped at 49 characters. The value changes only
                // the model until SaveCompany sends it.
                __builder4.OpenComponent<SfTextBox>(690);
                __builder4.AddComponentParameter(691, "HtmlAttributes", htmlattribute);
                __builder4.AddComponentParameter(692, "Placeholder", Translate("File Path"));
                __builder4.AddComponentParameter(693, "Value", company.FilePath);
                __builder4.AddComponentParameter(694, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { company.FilePath = __value; }));
                __builder4.AddComponentParameter(695, "ValueExpression", (Expression<Func<string>>)(() => company.FilePath));
                __builder4.CloseComponent();
                __builder4.OpenElement(697, "h4");
                __builder4.AddAttribute(698, "class", "fw-bold");
                __builder4.AddAttribute(699, "style", "margin-top: 0.5rem;");
                // Warning icon shown in front of the translated save reminder.
                __builder4.AddMarkupContent(701, "<i style=\"color: #ffb818\" class=\"fa-solid fa-warning\" aria-hidden=\"true\"></i> ");
                __builder4.AddContent(702, Translate("Please Don't Forget to Save Your Changes"));
                __builder4.CloseElement();
                __builder4.CloseElement();
                __builder4.CloseElement();
            }));
            __builder3.CloseComponent();
            __builder3.OpenComponent<DialogButtons>(704);
            __builder3.AddAttribute(705, "ChildContent", (RenderFragment)(__builder4 =>
            {
                // The Close button sets AdminConfigTools to false, which hides the dialog on the
                // next render.
                __builder4.OpenComponent<DialogButton>(706);
                __builder4.AddComponentParameter(707, "CssClass", "default-button");
                __builder4.AddComponentParameter(708, "IconCss", "fa-solid fa-times fa-solid-white");
                __builder4.AddComponentParameter(709, "IsPrimary", true);
                __builder4.AddComponentParameter(710, "Content", Translate("Close"));
                __builder4.AddComponentParameter(711, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => { AdminConfigTools = false; }));
                __builder4.CloseComponent();
            }));
            __builder3.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    private void BuildForm(RenderTreeBuilder __builder, Dictionary<string, string> Perms, bool EnableEdit)
    {
        // Enables data-annotation validation on the company model, so the company name's
        // ValidationMessage can show errors.
        __builder.OpenComponent<DataAnnotationsValidator>(6);
        __builder.CloseComponent();

        // PageTemplate supplies named slots. The left top slot stays empty, the centre shows the
        // page title, the right holds the save button, and the body holds the profile layout.
        __builder.OpenComponent<PageTemplate>(8);
        __builder.AddAttribute(9, "TopLeft", (RenderFragment)(__builder4 => { }));
        __builder.AddAttribute(10, "TopCenter", (RenderFragment)(__builder4 =>
        {
            __builder4.OpenElement(11, "h1");
            __builder4.AddAttribute(12, "class", "fw-bold fs-2 ");
            __builder4.AddContent(14, Translate("Company Profile"));
            __builder4.CloseElement();
        }));
        __builder.AddAttribute(15, "TopRight", (RenderFragment)(__builder4 =>
        {
            // The save button only renders with the EDIT permission, so users without it cannot
            // start SaveCompany from this page.
            if (EnableEdit)
            {
                __builder4.OpenComponent<MdButton>(16);
                __builder4.AddComponentParameter(17, "Type", "submit");
                __builder4.AddComponentParameter(18, "IconClass", "fa-solid fa-save");
                // Clicking runs SaveCompany directly through OnClick.
                __builder4.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create(this, SaveCompany));
                __builder4.AddAttribute(20, "ChildContent", (RenderFragment)(__builder5 =>
                {
                    __builder5.AddContent(21, Translate("Save Changes"));
                }));
                __builder4.CloseComponent();
            }
        }));
        // The template body holds the profile cards and the tabs.
        __builder.AddAttribute(22, "ChildContent", (RenderFragment)(__builder4 => BuildProfileBody(__builder4, Perms, EnableEdit)));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Lays out the profile: a narrow left column with the logo upload and the taxation card, a
    /// wide right column with general information, and a full-width tab strip below for currencies,
    /// taxes and locations.
    /// </summary>
    private void BuildProfileBody(RenderTreeBuilder __builder, Dictionary<string, string> Perms, bool EnableEdit)
    {
        __builder.OpenElement(23, "div");
        __builder.AddAttribute(24, "class", "card p-3");
        __builder.OpenElement(26, "div");
        __builder.AddAttribute(27, "class", "row");
        __builder.OpenElement(29, "div");
        __builder.AddAttribute(30, "class", "row");
        __builder.OpenElement(32, "div");
        __builder.AddAttribute(33, "class", "col-sm-4 pe-xl-5");
        __builder.OpenElement(35, "div");
        __builder.AddAttribute(36, "class", "row py-4");
        __builder.OpenElement(38, "div");
        __builder.AddAttribute(39, "class", "col-sm-12 mt-sm-1 text-center");
        // The upload component receives the company's Id and current logo. It reports a new path
        // through ChangeCompanyLogoPath.
        __builder.OpenComponent<UploadCompanyLogo>(41);
        __builder.AddComponentParameter(42, "NewCompanyLogoPath", EventCallback.Factory.Create<string>(this, ChangeCompanyLogoPath));
        __builder.AddComponentParameter(43, "CompanyId", company.Id);
        __builder.AddComponentParameter(44, "CompanyLogo", company.CompanyLogo);
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.OpenElement(46, "div");
        __builder.AddAttribute(47, "class", "row py-4");
        __builder.OpenElement(49, "div");
        __builder.AddAttribute(50, "class", "col-sm-12 mt-sm-1");
        __builder.OpenComponent<SfCard>(52);
        __builder.AddComponentParameter(53, "ID", "Card");
        // The taxation card's content depends on company.VATApplicable and on the SalesTaxList and
        // PurchaseTaxList built by SetTaxes.
        __builder.AddAttribute(54, "ChildContent", (RenderFragment)(__builder5 => BuildTaxationCard(__builder5, EnableEdit)));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();

        __builder.OpenElement(147, "div");
        __builder.AddAttribute(148, "class", "col-sm-8 mt-sm-1 ps-xl-4");
        __builder.OpenElement(150, "div");
        __builder.AddAttribute(151, "class", "row form-row");
        __builder.OpenElement(153, "div");
        __builder.AddAttribute(154, "class", "col-sm-12");
        __builder.OpenComponent<SfCard>(156);
        __builder.AddComponentParameter(157, "ID", "CompanyGeneralInfoCard");
        // General information card holding the company, contact, legal and localization fields.
        __builder.AddAttribute(158, "ChildContent", (RenderFragment)(__builder5 => BuildGeneralInfoCard(__builder5, EnableEdit)));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();

        __builder.OpenElement(438, "div");
        __builder.AddAttribute(439, "class", "row p-3");
        // The tab strip follows the page's text direction.
        __builder.OpenComponent<SfTab>(441);
        __builder.AddComponentParameter(442, "EnableRtl", _languageHelper.IsRTL);
        __builder.AddAttribute(443, "ChildContent", (RenderFragment)(__builder5 => BuildTabs(__builder5, Perms)));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
    }

    /// <summary>
    /// Builds the taxation card: a switch bound to company.VATApplicable and, while it is on, sales
    /// and purchase tax pickers with read-only percentage boxes.
    /// </summary>
    private void BuildTaxationCard(RenderTreeBuilder __builder, bool EnableEdit)
    {
        __builder.OpenComponent<CardHeader>(55);
        __builder.AddComponentParameter(56, "Title", Translate("Taxation Policy"));
        __builder.CloseComponent();
        __builder.OpenComponent<CardContent>(58);
        __builder.AddAttribute(59, "ChildContent", (RenderFragment)(__builder6 =>
        {
            __builder6.OpenElement(60, "div");
            __builder6.AddAttribute(61, "class", "row2 material");
            __builder6.OpenElement(63, "div");
            __builder6.AddAttribute(64, "class", "row mt-2");
            __builder6.OpenElement(66, "div");
            __builder6.AddAttribute(67, "class", "switch-control");
            __builder6.OpenElement(69, "div");
            __builder6.AddAttribute(70, "class", "mt-2");
            // The switch is disabled without the EDIT permission. Its two-way binding writes
            // company.VATApplicable.
            __builder6.OpenComponent<SfSwitch<bool>>(72);
            __builder6.AddComponentParameter(73, "Disabled", !EnableEdit);
            // A click also runs TaxSwitchOnChange, alongside the binding's own update.
            __builder6.AddComponentParameter(74, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, TaxSwitchOnChange));
            __builder6.AddComponentParameter(75, "Checked", company.VATApplicable);
            __builder6.AddComponentParameter(76, "CheckedChanged", EventCallback.Factory.Create<bool>(this, __value => { company.VATApplicable = __value; }));
            __builder6.AddComponentParameter(77, "CheckedExpression", (Expression<Func<bool>>)(() => company.VATApplicable));
            __builder6.CloseComponent();
            __builder6.OpenElement(79, "label");
            __builder6.AddAttribute(80, "class", "m-md-3");
            __builder6.AddContent(82, Translate("Tax Applicable"));
            __builder6.CloseElement();
            __builder6.CloseElement();
            __builder6.CloseElement();
            __builder6.CloseElement();
            // The tax pickers render only while VAT applies. Switching it off hides them but
            // leaves SalesTaxId and PurchaseTaxId unchanged on the model.
            if (company.VATApplicable)
            {
                __builder6.OpenElement(83, "div");
                __builder6.AddAttribute(84, "class", "row");
                __builder6.OpenElement(86, "div");
                __builder6.AddAttribute(87, "class", " col-sm-12 col-md-8  mb-2");
                // Offers SalesTaxList, showing TaxName and binding the chosen tax's Id into
                // company.SalesTaxId.
                __builder6.OpenComponent<SfDropDownList<byte?, TaxesView>>(89);
                __builder6.AddComponentParameter(90, "Enabled", EnableEdit);
                __builder6.AddComponentParameter(91, "DataSource", (IEnumerable<TaxesView>)SalesTaxList);
                __builder6.AddComponentParameter(92, "Placeholder", Translate("Sales Tax"));
                __builder6.AddComponentParameter(93, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
                __builder6.AddComponentParameter(94, "Value", company.SalesTaxId);
                __builder6.AddComponentParameter(95, "ValueChanged", EventCallback.Factory.Create<byte?>(this, __value => { company.SalesTaxId = __value; }));
                __builder6.AddComponentParameter(96, "ValueExpression", (Expression<Func<byte?>>)(() => company.SalesTaxId));
                __builder6.AddAttribute(97, "ChildContent", (RenderFragment)(__builder7 =>
                {
                    __builder7.OpenComponent<DropDownListFieldSettings>(98);
                    __builder7.AddComponentParameter(99, "Text", "TaxName");
                    __builder7.AddComponentParameter(100, "Value", "Id");
                    __builder7.CloseComponent();
                }));
                __builder6.CloseComponent();
                __builder6.CloseElement();
                __builder6.OpenElement(102, "div");
                __builder6.AddAttribute(103, "class", "col-sm-12 col-md-4 percentmargin");
                // Read-only, no spin buttons. It shows company.SalesTaxPercentage, and choosing a
                // tax above changes only SalesTaxId.
                __builder6.OpenComponent<SfNumericTextBox<decimal>>(105);
                __builder6.AddComponentParameter(106, "CssClass", "e-outline");
                __builder6.AddComponentParameter(107, "Placeholder", Translate("Percentage"));
                __builder6.AddComponentParameter(108, "ShowSpinButton", false);
                __builder6.AddComponentParameter(109, "Readonly", true);
                __builder6.AddComponentParameter(110, "Value", company.SalesTaxPercentage);
                __builder6.AddComponentParameter(111, "ValueChanged", EventCallback.Factory.Create<decimal>(this, __value => { company.SalesTaxPercentage = __value; }));
                __builder6.AddComponentParameter(112, "ValueExpression", (Expression<Func<decimal>>)(() => company.SalesTaxPercentage));
                __builder6.AddAttribute(113, "ChildContent", (RenderFragment)(__builder7 =>
                {
                    __builder7.OpenComponent<NumericTextBoxEvents<decimal>>(114);
                    __builder7.CloseComponent();
                }));
                __builder6.CloseComponent();
                __builder6.CloseElement();
                __builder6.CloseElement();

                __builder6.OpenElement(116, "div");
                __builder6.AddAttribute(117, "class", "row mt-2");
                __builder6.OpenElement(119, "div");
                __builder6.AddAttribute(120, "class", "  col-sm-12 col-md-8  mb-2");
                // Offers PurchaseTaxList, showing TaxName and binding the chosen Id into
                // company.PurchaseTaxId.
                __builder6.OpenComponent<SfDropDownList<byte?, TaxesView>>(122);
                __builder6.AddComponentParameter(123, "Enabled", EnableEdit);
                __builder6.AddComponentParameter(124, "DataSource", (IEnumerable<TaxesView>)PurchaseTaxList);
                __builder6.AddComponentParameter(125, "Placeholder", Translate("Purchase Tax"));
                __builder6.AddComponentParameter(126, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
                __builder6.AddComponentParameter(127, "Value", company.PurchaseTaxId);
                __builder6.AddComponentParameter(128, "ValueChanged", EventCallback.Factory.Create<byte?>(this, __value => { company.PurchaseTaxId = __value; }));
                __builder6.AddComponentParameter(129, "ValueExpression", (Expression<Func<byte?>>)(() => company.PurchaseTaxId));
                __builder6.AddAttribute(130, "ChildContent", (RenderFragment)(__builder7 =>
                {
                    __builder7.OpenComponent<DropDownListFieldSettings>(131);
                    __builder7.AddComponentParameter(132, "Text", "TaxName");
                    __builder7.AddComponentParameter(133, "Value", "Id");
                    __builder7.CloseComponent();
                }));
                __builder6.CloseComponent();
                __builder6.CloseElement();
                __builder6.OpenElement(135, "div");
                __builder6.AddAttribute(136, "class", " col-sm-12 col-md-4 percentmargin ");
                // Read-only display of company.PurchaseTaxPercentage, given as a one-way Value.
                __builder6.OpenComponent<SfNumericTextBox<decimal>>(138);
                __builder6.AddComponentParameter(139, "CssClass", "e-outline");
                __builder6.AddComponentParameter(140, "Placeholder", Translate("Percentage"));
                __builder6.AddComponentParameter(141, "Value", company.PurchaseTaxPercentage);
                __builder6.AddComponentParameter(142, "ShowSpinButton", false);
                __builder6.AddComponentParameter(143, "Readonly", true);
                __builder6.AddAttribute(144, "ChildContent", (RenderFragment)(__builder7 =>
                {
                    __builder7.OpenComponent<NumericTextBoxEvents<decimal>>(145);
                    __builder7.CloseComponent();
                }));
                __builder6.CloseComponent();
                __builder6.CloseElement();
                __builder6.CloseElement();
            }
            __builder6.CloseElement();
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Builds the general information card: company names, contact details, legal numbers and
    /// localization settings. Every editable field binds two-way to the company model and is
    /// disabled without the EDIT permission.
    /// </summary>
    private void BuildGeneralInfoCard(RenderTreeBuilder __builder, bool EnableEdit)
    {
        __builder.OpenComponent<CardHeader>(159);
        __builder.AddComponentParameter(160, "Title", Translate("General Information"));
        __builder.CloseComponent();
        __builder.OpenComponent<CardContent>(162);
        __builder.AddAttribute(163, "ChildContent", (RenderFragment)(__builder6 =>
        {
            __builder6.OpenElement(164, "div");
            __builder6.AddAttribute(165, "class", "row form-row  ");
            __builder6.OpenElement(167, "div");
            __builder6.AddAttribute(168, "class");
            __builder6.OpenElement(170, "div");
            __builder6.AddAttribute(171, "class", "row material");
            __builder6.OpenElement(173, "div");
            __builder6.AddAttribute(174, "class", "form-group col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-2");
            // The company name is the only field here with ValidateOnInput and a
            // ValidationMessage, so its data-annotation errors show as the user types.
            __builder6.OpenComponent<SfTextBox>(176);
            __builder6.AddComponentParameter(177, "Enabled", EnableEdit);
            __builder6.AddComponentParameter(178, "HtmlAttributes", htmlattribute);
            __builder6.AddComponentParameter(179, "CssClass", "e-outline");
            __builder6.AddComponentParameter(180, "ValidateOnInput", true);
            __builder6.AddComponentParameter(181, "Placeholder", Translate("Company Name"));
            __builder6.AddComponentParameter(182, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder6.AddComponentParameter(183, "Value", company.CompanyName);
            __builder6.AddComponentParameter(184, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { company.CompanyName = __value; }));
            __builder6.AddComponentParameter(185, "ValueExpression", (Expression<Func<string>>)(() => company.CompanyName));
            __builder6.CloseComponent();
            // Shows validation messages for company.CompanyName from the DataAnnotationsValidator.
            __builder6.OpenComponent<ValidationMessage<string>>(187);
            __builder6.AddComponentParameter(188, "For", (Expression<Func<string>>)(() => company.CompanyName));
            __builder6.CloseComponent();
            __builder6.CloseElement();
            __builder6.OpenElement(190, "div");
            __builder6.AddAttribute(191, "class", "form-group col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-2");
            // Foreign company name, capped at 49 characters, with no validation message.
            __builder6.OpenComponent<SfTextBox>(193);
            __builder6.AddComponentParameter(194, "Enabled", EnableEdit);
            __builder6.AddComponentParameter(195, "HtmlAttributes", htmlattribute);
            __builder6.AddComponentParameter(196, "CssClass", "e-outline");
            __builder6.AddComponentParameter(197, "Placeholder", Translate("Foreign Company Name"));
            __builder6.AddComponentParameter(198, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder6.AddComponentParameter(199, "Value", company.ForeignCompanyName);
            __builder6.AddComponentParameter(200, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { company.ForeignCompanyName = __value; }));
            __builder6.AddComponentParameter(201, "ValueExpression", (Expression<Func<string>>)(() => company.ForeignCompanyName));
            __builder6.CloseComponent();
            __builder6.CloseElement();
            __builder6.CloseElement();

            __builder6.OpenElement(203, "div");
            __builder6.AddAttribute(204, "class", "row material mt-2");
            __builder6.OpenElement(206, "h4");
            __builder6.AddAttribute(207, "class", "mb-0 card-header ");
            __builder6.AddContent(209, Translate("Contact Information"));
            __builder6.CloseElement();
            __builder6.CloseElement();
            __builder6.OpenElement(211, "div");
            __builder6.AddAttribute(212, "class", "row material");
            __builder6.OpenElement(214, "div");
            __builder6.AddAttribute(215, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-2 ");
            // Multiline address capped at 99 characters.
            __builder6.OpenComponent<SfTextBox>(217);
            __builder6.AddComponentParameter(218, "Enabled", EnableEdit);
            __builder6.AddComponentParameter(219, "Multiline", true);
            __builder6.AddComponentParameter(220, "HtmlAttributes", htmlattribute2);
            __builder6.AddComponentParameter(221, "CssClass", "e-outline");
            __builder6.AddComponentParameter(222, "Placeholder", Translate("Address"));
            __builder6.AddComponentParameter(223, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder6.AddComponentParameter(224, "Value", company.CompanyAddress);
            __builder6.AddComponentParameter(225, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { company.CompanyAddress = __value; }));
            __builder6.AddComponentParameter(226, "ValueExpression", (Expression<Func<string>>)(() => company.CompanyAddress));
            __builder6.CloseComponent();
            __builder6.CloseElement();
            __builder6.OpenElement(228, "div");
            __builder6.AddAttribute(229, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-2");
            // Multiline foreign address, also capped at 99 characters.
            __builder6.OpenComponent<SfTextBox>(231);
            __builder6.AddComponentParameter(232, "Enabled", EnableEdit);
            __builder6.AddComponentParameter(233, "Multiline", true);
            __builder6.AddComponentParameter(234, "HtmlAttributes", htmlattribute2);
            __builder6.AddComponentParameter(235, "CssClass", "e-outline");
            __builder6.AddComponentParameter(236, "Placeholder", Translate("Foreign Address"));
            __builder6.AddComponentParameter(237, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder6.AddComponentParameter(238, "Value", company.ForeignCompanyAddress);
            __builder6.AddComponentParameter(239, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { company.ForeignCompanyAddress = __value; }));
            __builder6.AddComponentParameter(240, "ValueExpression", (Expression<Func<string>>)(() => company.ForeignCompanyAddress));
            __builder6.CloseComponent();
            __builder6.CloseElement();
            __builder6.CloseElement();

            __builder6.OpenElement(242, "div");
            __builder6.AddAttribute(243, "class", "row material");
            __builder6.OpenElement(245, "div");
            __builder6.AddAttribute(246, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-2");
            // Phone, capped at 99 characters, with no format check on save.
            __builder6.OpenComponent<SfTextBox>(248);
            __builder6.AddComponentParameter(249, "Enabled", EnableEdit);
            __builder6.AddComponentParameter(250, "CssClass", "e-outline");
            __builder6.AddComponentParameter(251, "HtmlAttributes", htmlattribute2);
            __builder6.AddComponentParameter(252, "Placeholder", Translate("Phone"));
            __builder6.AddComponentParameter(253, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder6.AddComponentParameter(254, "Value", company.Phone);
            __builder6.AddComponentParameter(255, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { company.Phone = __value; }));
            __builder6.AddComponentParameter(256, "ValueExpression", (Expression<Func<string>>)(() => company.Phone));
            __builder6.CloseComponent();
            __builder6.CloseElement();
            __builder6.OpenElement(258, "div");
            __builder6.AddAttribute(259, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-2");
            // Website, capped at 99 characters.
            __builder6.OpenComponent<SfTextBox>(261);
            __builder6.AddComponentParameter(262, "Enabled", EnableEdit);
            __builder6.AddComponentParameter(263, "CssClass", "e-outline");
            __builder6.AddComponentParameter(264, "HtmlAttributes", htmlattribute2);
            __builder6.AddComponentParameter(265, "Placeholder", Translate("Website"));
            __builder6.AddComponentParameter(266, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder6.AddComponentParameter(267, "Value", company.Website);
            __builder6.AddComponentParameter(268, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { company.Website = __value; }));
            __builder6.AddComponentParameter(269, "ValueExpression", (Expression<Func<string>>)(() => company.Website));
            __builder6.CloseComponent();
            __builder6.CloseElement();
            __builder6.CloseElement();

            __builder6.OpenElement(271, "div");
            __builder6.AddAttribute(272, "class", "row material");
            __builder6.OpenElement(274, "div");
            __builder6.AddAttribute(275, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-2");
            // Mobile, capped at 19 characters.
            __builder6.OpenComponent<SfTextBox>(277);
            __builder6.AddComponentParameter(278, "Enabled", EnableEdit);
            __builder6.AddComponentParameter(279, "CssClass", "e-outline");
            __builder6.AddComponentParameter(280, "HtmlAttributes", htmlattribute3);
            __builder6.AddComponentParameter(281, "Placeholder", Translate("Mobile"));
            __builder6.AddComponentParameter(282, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder6.AddComponentParameter(283, "Value", company.Mobile);
            __builder6.AddComponentParameter(284, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { company.Mobile = __value; }));
            __builder6.AddComponentParameter(285, "ValueExpression", (Expression<Func<string>>)(() => company.Mobile));
            __builder6.CloseComponent();
            __builder6.CloseElement();
            __builder6.OpenElement(287, "div");
            __builder6.AddAttribute(288, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-2");
            // Unified telephone, capped at 99 characters. SaveCompany rejects the whole save if
            // this value fails ValidPhoneNumber.
            __builder6.OpenComponent<SfTextBox>(290);
            __builder6.AddComponentParameter(291, "Enabled", EnableEdit);
            __builder6.AddComponentParameter(292, "CssClass", "e-outline");
            __builder6.AddComponentParameter(293, "HtmlAttributes", htmlattribute2);
            __builder6.AddComponentParameter(294, "Placeholder", Translate("Unified telephone"));
            __builder6.AddComponentParameter(295, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder6.AddComponentParameter(296, "Value", company.UnifiedPhone);
            __builder6.AddComponentParameter(297, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { company.UnifiedPhone = __value; }));
            __builder6.AddComponentParameter(298, "ValueExpression", (Expression<Func<string>>)(() => company.UnifiedPhone));
            __builder6.CloseComponent();
            __builder6.CloseElement();
            __builder6.CloseElement();

            __builder6.OpenElement(300, "div");
            __builder6.AddAttribute(301, "class", "row material mt-2");
            __builder6.OpenElement(303, "h4");
            __builder6.AddAttribute(304, "class", "mb-0 card-header ");
            __builder6.AddContent(306, Translate("Legal Information"));
            __builder6.CloseElement();
            __builder6.CloseElement();
            __builder6.OpenElement(308, "div");
            __builder6.AddAttribute(309, "class", "row material");
            __builder6.OpenElement(311, "div");
            __builder6.AddAttribute(312, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-2");
            // Registration number, capped at 49 characters.
            __builder6.OpenComponent<SfTextBox>(314);
            __builder6.AddComponentParameter(315, "Enabled", EnableEdit);
            __builder6.AddComponentParameter(316, "HtmlAttributes", htmlattribute);
            __builder6.AddComponentParameter(317, "CssClass", "e-outline");
            __builder6.AddComponentParameter(318, "Placeholder", Translate("Registration #"));
            __builder6.AddComponentParameter(319, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder6.AddComponentParameter(320, "Value", company.RegistrationNumber);
            __builder6.AddComponentParameter(321, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { company.RegistrationNumber = __value; }));
            __builder6.AddComponentParameter(322, "ValueExpression", (Expression<Func<string>>)(() => company.RegistrationNumber));
            __builder6.CloseComponent();
            __builder6.CloseElement();
            __builder6.OpenElement(324, "div");
            __builder6.AddAttribute(325, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-2");
            // TRN, capped at 29 characters.
            __builder6.OpenComponent<SfTextBox>(327);
            __builder6.AddComponentParameter(328, "Enabled", EnableEdit);
            __builder6.AddComponentParameter(329, "CssClass", "e-outline");
            __builder6.AddComponentParameter(330, "Placeholder", Translate("TRN #"));
            __builder6.AddComponentParameter(331, "HtmlAttributes", htmlattribute4);
            __builder6.AddComponentParameter(332, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder6.AddComponentParameter(333, "Value", company.TRN);
            __builder6.AddComponentParameter(334, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { company.TRN = __value; }));
            __builder6.AddComponentParameter(335, "ValueExpression", (Expression<Func<string>>)(() => company.TRN));
            __builder6.CloseComponent();
            __builder6.CloseElement();
            __builder6.CloseElement();

            __builder6.OpenElement(337, "div");
            __builder6.AddAttribute(338, "class", "row material mt-2");
            __builder6.OpenElement(340, "h4");
            __builder6.AddAttribute(341, "class", "mb-0 card-header ");
            __builder6.AddContent(343, Translate("Localization Settings"));
            __builder6.CloseElement();
            __builder6.CloseElement();
            __builder6.OpenElement(345, "div");
            __builder6.AddAttribute(346, "class", "row material");
            __builder6.OpenElement(348, "div");
            __builder6.AddAttribute(349, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-2");
            // Always disabled, so the main language is shown but cannot be changed here. It maps
            // LanguageName to text and Id to company.LanguageId.
            __builder6.OpenComponent<SfDropDownList<byte, LanguagesView>>(351);
            __builder6.AddComponentParameter(352, "CssClass", "e-outline");
            __builder6.AddComponentParameter(353, "DataSource", (IEnumerable<LanguagesView>)Languages);
            __builder6.AddComponentParameter(354, "Placeholder", Translate("Main Language"));
            __builder6.AddComponentParameter(355, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder6.AddComponentParameter(356, "Enabled", false);
            __builder6.AddComponentParameter(357, "Value", company.LanguageId);
            __builder6.AddComponentParameter(358, "ValueChanged", EventCallback.Factory.Create<byte>(this, __value => { company.LanguageId = __value; }));
            __builder6.AddComponentParameter(359, "ValueExpression", (Expression<Func<byte>>)(() => company.LanguageId));
            __builder6.AddAttribute(360, "ChildContent", (RenderFragment)(__builder7 =>
            {
                __builder7.OpenComponent<DropDownListFieldSettings>(361);
                __builder7.AddComponentParameter(362, "Text", "LanguageName");
                __builder7.AddComponentParameter(363, "Value", "Id");
                __builder7.CloseComponent();
            }));
            __builder6.CloseComponent();
            __builder6.CloseElement();
            __builder6.OpenElement(365, "div");
            __builder6.AddAttribute(366, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-2");
            // Main currency combobox, rendered disabled. It shows CurrencyName from
            // CurrenciesList, binds Id to company.MainCurrencyId, and carries the filtering hook
            // and no-records template that drive AddItem.
            __builder6.OpenComponent<SfComboBox<byte?, Currencies>>(368);
            __builder6.AddComponentParameter(369, "Enabled", false);
            __builder6.AddComponentParameter(370, "DataSource", (IEnumerable<Currencies>)CurrenciesList);
            __builder6.AddComponentParameter(371, "Autofill", true);
            __builder6.AddComponentParameter(372, "AllowFiltering", true);
            __builder6.AddComponentParameter(373, "Placeholder", Translate("Main Currency"));
            __builder6.AddComponentParameter(374, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder6.AddComponentParameter(375, "Value", company.MainCurrencyId);
            __builder6.AddComponentParameter(376, "ValueChanged", EventCallback.Factory.Create<byte?>(this, __value => { company.MainCurrencyId = __value; }));
            __builder6.AddComponentParameter(377, "ValueExpression", (Expression<Func<byte?>>)(() => company.MainCurrencyId));
            __builder6.AddAttribute(378, "ChildContent", (RenderFragment)(__builder7 =>
            {
                __builder7.OpenComponent<ComboBoxFieldSettings>(379);
                __builder7.AddComponentParameter(380, "Text", "CurrencyName");
                __builder7.AddComponentParameter(381, "Value", "Id");
                __builder7.CloseComponent();
                __builder7.OpenComponent<ComboBoxEvents<byte?, Currencies>>(383);
                // Each filter keystroke goes to OnFiltering, which keeps the text AddItem needs.
                __builder7.AddComponentParameter(384, "Filtering", EventCallback.Factory.Create<FilteringEventArgs>(this, OnFiltering));
                __builder7.CloseComponent();
                __builder7.OpenComponent<ComboBoxTemplates<Currencies>>(386);
                // Shown when the filter text matches no currency. Its button runs AddItem to
                // create a currency from that text.
                __builder7.AddAttribute(387, "NoRecordsTemplate", (RenderFragment)(__builder8 =>
                {
                    __builder8.OpenElement(388, "div");
                    __builder8.OpenElement(390, "div");
                    __builder8.AddAttribute(391, "id", "nodata");
                    __builder8.AddContent(393, Translate("No matched item, do you want to add it as new item in list?"));
                    __builder8.CloseElement();
                    __builder8.OpenComponent<SfButton>(395);
                    __builder8.AddComponentParameter(396, "id", "btn");
                    __builder8.AddComponentParameter(397, "class", "e-control e-btn");
                    __builder8.AddComponentParameter(398, "style", "margin-top: 10px");
                    __builder8.AddComponentParameter(399, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddItem));
                    __builder8.AddAttribute(400, "ChildContent", (RenderFragment)(__builder9 =>
                    {
                        __builder9.AddContent(401, Translate("Add New Currency"));
                    }));
                    __builder8.CloseComponent();
                    __builder8.CloseElement();
                }));
                __builder7.CloseComponent();
            }));
            // AddItem needs this captured instance to add items and hide the popup.
            __builder6.AddComponentReferenceCapture(402, __value => CurrencyCombobox = (SfComboBox<byte?, Currencies>)__value);
            __builder6.CloseComponent();
            __builder6.CloseElement();
            __builder6.CloseElement();

            __builder6.OpenElement(404, "div");
            __builder6.AddAttribute(405, "class", "row material");
            __builder6.OpenElement(407, "div");
            __builder6.AddAttribute(408, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-2");
            // Date format picker. Text serves as both display and value, so company.DateFormat
            // receives the format string itself. Index is bound to DateFormatIndex, and
            // ValueChange also updates FormatString through FormatOnChange.
            __builder6.OpenComponent<SfDropDownList<string, DateFormat>>(410);
            __builder6.AddComponentParameter(411, "CssClass", "e-outline");
            __builder6.AddComponentParameter(412, "Enabled", EnableEdit);
            __builder6.AddComponentParameter(413, "Placeholder", Translate("Choose Date Format"));
            __builder6.AddComponentParameter(414, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder6.AddComponentParameter(415, "PopupHeight", "230px");
            __builder6.AddComponentParameter(416, "DataSource", (IEnumerable<DateFormat>)Formats);
            __builder6.AddComponentParameter(417, "Value", company.DateFormat);
            __builder6.AddComponentParameter(418, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { company.DateFormat = __value; }));
            __builder6.AddComponentParameter(419, "ValueExpression", (Expression<Func<string>>)(() => company.DateFormat));
            __builder6.AddComponentParameter(420, "Index", DateFormatIndex);
            __builder6.AddComponentParameter(421, "IndexChanged", EventCallback.Factory.Create<int?>(this, __value => { DateFormatIndex = __value; }));
            __builder6.AddAttribute(422, "ChildContent", (RenderFragment)(__builder7 =>
            {
                __builder7.OpenComponent<DropDownListEvents<string, DateFormat>>(423);
                __builder7.AddComponentParameter(424, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, DateFormat>>(this, FormatOnChange));
                __builder7.CloseComponent();
                __builder7.OpenComponent<DropDownListFieldSettings>(426);
                __builder7.AddComponentParameter(427, "Text", "Text");
                __builder7.AddComponentParameter(428, "Value", "Text");
                __builder7.CloseComponent();
            }));
            __builder6.CloseComponent();
            __builder6.CloseElement();
            // Only admins see the button that opens the admin config dialog.
            if (IsAdmin)
            {
                __builder6.OpenElement(429, "div");
                __builder6.AddAttribute(430, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-2 d-flex align-items-center justify-content-center");
                __builder6.OpenComponent<MdButton>(432);
                __builder6.AddComponentParameter(433, "IconClass", "fa-solid fa-eye");
                // Opening the dialog only sets the flag. The dialog's Visible parameter reads it
                // on the next render.
                __builder6.AddComponentParameter(434, "OnClick", EventCallback.Factory.Create(this, () => { AdminConfigTools = true; }));
                __builder6.AddAttribute(435, "ChildContent", (RenderFragment)(__builder7 =>
                {
                    __builder7.AddContent(436, Translate("Admin Config Tools"));
                }));
                __builder6.CloseComponent();
                __builder6.CloseElement();
            }
            __builder6.CloseElement();
            __builder6.CloseElement();
            __builder6.CloseElement();
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Builds three tabs: the currencies grid, the taxes grid, and a Locations component that gets
    /// the same permissions dictionary.
    /// </summary>
    private void BuildTabs(RenderTreeBuilder __builder, Dictionary<string, string> Perms)
    {
        __builder.OpenComponent<TabItems>(444);
        __builder.AddAttribute(445, "ChildContent", (RenderFragment)(__builder6 =>
        {
            __builder6.OpenComponent<TabItem>(446);
            __builder6.AddAttribute(447, "HeaderTemplate", (RenderFragment)(__builder7 =>
            {
                __builder7.OpenElement(448, "b");
                __builder7.AddContent(450, Translate("Currencies"));
                __builder7.CloseElement();
            }));
            // Content of the first tab, the currencies grid.
            __builder6.AddAttribute(451, "ContentTemplate", (RenderFragment)(__builder7 => BuildCurrenciesGrid(__builder7, Perms)));
            __builder6.CloseComponent();

            __builder6.OpenComponent<TabItem>(551);
            __builder6.AddAttribute(552, "HeaderTemplate", (RenderFragment)(__builder7 =>
            {
                __builder7.OpenElement(553, "b");
                __builder7.AddContent(555, Translate("Taxes"));
                __builder7.CloseElement();
            }));
            // Content of the second tab, the taxes grid.
            __builder6.AddAttribute(556, "ContentTemplate", (RenderFragment)(__builder7 => BuildTaxesGrid(__builder7, Perms)));
            __builder6.CloseComponent();

            __builder6.OpenComponent<TabItem>(652);
            __builder6.AddAttribute(653, "HeaderTemplate", (RenderFragment)(__builder7 =>
            {
                __builder7.OpenElement(654, "b");
                __builder7.AddContent(656, Translate("Locations"));
                __builder7.CloseElement();
            }));
            __builder6.AddAttribute(657, "ContentTemplate", (RenderFragment)(__builder7 =>
            {
                // Locations receives Perms, so it applies the same permission keys as this page.
                __builder7.OpenComponent<Locations>(658);
                __builder7.AddComponentParameter(659, "Perms", Perms);
                __builder7.CloseComponent();
            }));
            __builder6.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Currencies grid with inline editing, sorted by CurrencyName, and a search box in its
    /// toolbar. Save and delete requests go through ActionBeginHandler. Editing and deleting follow
    /// the EDIT and DELETE permissions, while adding is always allowed at grid level.
    /// </summary>
    private void BuildCurrenciesGrid(RenderTreeBuilder __builder, Dictionary<string, string> Perms)
    {
        __builder.OpenComponent<SfGrid<Currencies>>(452);
        __builder.AddComponentParameter(453, "ID", "Currencies");
        __builder.AddComponentParameter(454, "DataSource", CurrencyViewModel);
        __builder.AddComponentParameter(455, "AllowSorting", true);
        __builder.AddComponentParameter(456, "Toolbar", ToolbarAdd);
        __builder.AddComponentParameter(457, "ShowColumnChooser", true);
        __builder.AddAttribute(458, "ChildContent", (RenderFragment)(__builder8 =>
        {
            __builder8.OpenComponent<SfToolbar>(459);
            __builder8.AddAttribute(460, "ChildContent", (RenderFragment)(__builder9 =>
            {
                __builder9.OpenComponent<ToolbarItems>(461);
                __builder9.AddAttribute(462, "ChildContent", (RenderFragment)(__builder10 =>
                {
                    __builder10.OpenComponent<ToolbarItem>(463);
                    // An input-type toolbar item on the right that hosts the search box, whose
                    // Input event runs OnInput.
                    __builder10.AddComponentParameter(464, "Type", ItemType.Input);
                    __builder10.AddComponentParameter(465, "Align", ItemAlign.Right);
                    __builder10.AddAttribute(466, "Template", (RenderFragment)(__builder11 =>
                    {
                        __builder11.OpenComponent<SfTextBox>(467);
                        __builder11.AddComponentParameter(468, "Placeholder", Translate("Search"));
                        __builder11.AddComponentParameter(469, "Input", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.InputEventArgs>(this, OnInput));
                        __builder11.CloseComponent();
                    }));
                    __builder10.CloseComponent();
                }));
                __builder9.CloseComponent();
            }));
            __builder8.CloseComponent();

            __builder8.OpenComponent<GridSortSettings>(471);
            __builder8.AddAttribute(472, "ChildContent", (RenderFragment)(__builder9 =>
            {
                __builder9.OpenComponent<GridSortColumns>(473);
                __builder9.AddAttribute(474, "ChildContent", (RenderFragment)(__builder10 =>
                {
                    // Sorted by CurrencyName when first shown.
                    __builder10.OpenComponent<GridSortColumn>(475);
                    __builder10.AddComponentParameter(476, "Field", "CurrencyName");
                    __builder10.CloseComponent();
                }));
                __builder9.CloseComponent();
            }));
            __builder8.CloseComponent();

            __builder8.OpenComponent<GridEvents<Currencies>>(478);
            // All save and delete requests of this grid pass through ActionBeginHandler first.
            __builder8.AddComponentParameter(479, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<Currencies>>(this, ActionBeginHandler));
            __builder8.CloseComponent();

            __builder8.OpenComponent<GridEditSettings>(481);
            // Adding is always enabled here. The Add toolbar button is present only when the ADD
            // permission put it into ToolbarAdd.
            __builder8.AddComponentParameter(482, "AllowAdding", true);
            __builder8.AddComponentParameter(483, "AllowEditing", Perms.ContainsKey("EDIT"));
            __builder8.AddComponentParameter(484, "AllowDeleting", Perms.ContainsKey("DELETE"));
            __builder8.AddComponentParameter(485, "Mode", Syncfusion.Blazor.Grids.EditMode.Normal);
            __builder8.CloseComponent();

            __builder8.OpenComponent<GridColumns>(487);
            __builder8.AddAttribute(488, "ChildContent", (RenderFragment)(__builder9 =>
            {
                __builder9.OpenComponent<GridColumn>(489);
                __builder9.AddComponentParameter(490, "Field", "CurrencyName");
                __builder9.AddComponentParameter(491, "HeaderText", Translate("Currency Name"));
                // A currency name is required and may have at most 10 characters.
                __builder9.AddComponentParameter(492, "ValidationRules", new Syncfusion.Blazor.Grids.ValidationRules { Required = true, MaxLength = 10 });
                __builder9.CloseComponent();

                __builder9.OpenComponent<GridColumn>(494);
                __builder9.AddComponentParameter(495, "Field", "CurrencyFullName");
                __builder9.AddComponentParameter(496, "HeaderText", Translate("Currency Full Name"));
                __builder9.CloseComponent();

                __builder9.OpenComponent<GridColumn>(498);
                __builder9.AddComponentParameter(499, "Field", "Rate");
                __builder9.AddComponentParameter(500, "HeaderText", Translate("Rate"));
                // Custom rate editor. It is disabled when the row being edited is the company's
                // main currency, so that rate cannot be changed here. Example: with MainCurrencyId
                // 4, the row with Id 4 gets a disabled box, and every other row stays editable. A
                // context that is not a Currencies falls back to a fresh instance.
                __builder9.AddAttribute(501, "EditTemplate", (RenderFragment<object>)(CurrencyEdit => __builder10 =>
                {
                    var EditingCurrency = CurrencyEdit as Currencies ?? new Currencies();
                    __builder10.OpenComponent<SfNumericTextBox<decimal>>(502);
                    __builder10.AddComponentParameter(503, "Enabled", !(EditingCurrency.Id == company.MainCurrencyId));
                    __builder10.AddComponentParameter(504, "ShowSpinButton", false);
                    __builder10.AddComponentParameter(505, "Value", EditingCurrency.Rate);
                    __builder10.AddComponentParameter(506, "ValueChanged", EventCallback.Factory.Create<decimal>(this, __value => { EditingCurrency.Rate = __value; }));
                    __builder10.AddComponentParameter(507, "ValueExpression", (Expression<Func<decimal>>)(() => EditingCurrency.Rate));
                    __builder10.CloseComponent();
                }));
                __builder9.CloseComponent();

                __builder9.OpenComponent<GridColumn>(509);
                __builder9.AddComponentParameter(510, "Field", "Symbol");
                __builder9.AddComponentParameter(511, "HeaderText", Translate("Symbol"));
                __builder9.CloseComponent();

                __builder9.OpenComponent<GridColumn>(513);
                __builder9.AddComponentParameter(514, "Field", "DecimalPlaces");
                __builder9.AddComponentParameter(515, "HeaderText", Translate("Decimal Places"));
                __builder9.CloseComponent();

                __builder9.OpenComponent<GridColumn>(517);
                __builder9.AddComponentParameter(518, "Field", "IsRight");
                __builder9.AddComponentParameter(519, "HeaderText", Translate("Is Right"));
                // IsRight shows as a checkbox instead of text.
                __builder9.AddComponentParameter(520, "DisplayAsCheckBox", true);
                __builder9.AddComponentParameter(521, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
                __builder9.CloseComponent();

                __builder9.OpenComponent<GridColumn>(523);
                __builder9.AddComponentParameter(524, "Field", "Label");
                __builder9.AddComponentParameter(525, "HeaderText", Translate("Label"));
                __builder9.CloseComponent();

                __builder9.OpenComponent<GridColumn>(527);
                __builder9.AddComponentParameter(528, "Field", "LabelSubUnit");
                __builder9.AddComponentParameter(529, "HeaderText", Translate("Label Sub Unit"));
                __builder9.CloseComponent();

                // The command column exists when any of EDIT, DELETE or ADD is present.
                if (Perms.ContainsKey("EDIT") || Perms.ContainsKey("DELETE") || Perms.ContainsKey("ADD"))
                {
                    __builder9.OpenComponent<GridColumn>(530);
                    __builder9.AddComponentParameter(531, "HeaderText", Translate("Manage Records"));
                    __builder9.AddComponentParameter(532, "Width", "150");
                    __builder9.AddAttribute(533, "ChildContent", (RenderFragment)(__builder10 =>
                    {
                        __builder10.OpenComponent<GridCommandColumns>(534);
                        __builder10.AddAttribute(535, "ChildContent", (RenderFragment)(__builder11 =>
                        {
                            // Save and Cancel buttons need EDIT or ADD. The Delete button sits
                            // inside this block too, so a user with only DELETE gets the column
                            // with no buttons in it.
                            if (Perms.ContainsKey("EDIT") || Perms.ContainsKey("ADD"))
                            {
                                // The Edit button needs EDIT. With only ADD, the buttons shown are
                                // Save and Cancel.
                                if (Perms.ContainsKey("EDIT"))
                                {
                                    __builder11.OpenComponent<GridCommandColumn>(536);
                                    __builder11.AddComponentParameter(537, "Type", Syncfusion.Blazor.Grids.CommandButtonType.Edit);
                                    __builder11.AddComponentParameter(538, "ButtonOption", new Syncfusion.Blazor.Grids.CommandButtonOptions() { IconCss = "e-icons e-edit", CssClass = "e-flat" });
                                    __builder11.CloseComponent();
                                }
                                __builder11.OpenComponent<GridCommandColumn>(539);
                                __builder11.AddComponentParameter(540, "Type", Syncfusion.Blazor.Grids.CommandButtonType.Save);
                                __builder11.AddComponentParameter(541, "ButtonOption", new Syncfusion.Blazor.Grids.CommandButtonOptions() { IconCss = "e-icons e-save", CssClass = "e-flat" });
                                __builder11.CloseComponent();
                                __builder11.OpenComponent<GridCommandColumn>(543);
                                __builder11.AddComponentParameter(544, "Type", Syncfusion.Blazor.Grids.CommandButtonType.Cancel);
                                __builder11.AddComponentParameter(545, "ButtonOption", new Syncfusion.Blazor.Grids.CommandButtonOptions() { IconCss = "e-icons e-cancel-icon", CssClass = "e-flat" });
                                __builder11.CloseComponent();
                                // Delete renders only with DELETE, and its request is sent to the
                                // confirmation modal by ActionBeginHandler.
                                if (Perms.ContainsKey("DELETE"))
                                {
                                    __builder11.OpenComponent<GridCommandColumn>(546);
                                    __builder11.AddComponentParameter(547, "Type", Syncfusion.Blazor.Grids.CommandButtonType.Delete);
                                    __builder11.AddComponentParameter(548, "ButtonOption", new Syncfusion.Blazor.Grids.CommandButtonOptions() { IconCss = "e-icons e-delete", CssClass = "e-flat" });
                                    __builder11.CloseComponent();
                                }
                            }
                        }));
                        __builder10.CloseComponent();
                    }));
                    __builder9.CloseComponent();
                }
            }));
            __builder8.CloseComponent();
        }));
        // Fills CurrencyGrid for OnInput and ActionBeginHandler.
        __builder.AddComponentReferenceCapture(549, __value => CurrencyGrid = (SfGrid<Currencies>)__value);
        __builder.CloseComponent();
    }

    /// <summary>
    /// Taxes grid over TaxList, editing in a dialog. Adding, editing and deleting each follow their
    /// own permission. Save and delete requests go through ActionSaveHandler, and the dialog's
    /// title and buttons come from custom templates.
    /// </summary>
    private void BuildTaxesGrid(RenderTreeBuilder __builder, Dictionary<string, string> Perms)
    {
        __builder.OpenComponent<SfGrid<TaxesView>>(557);
        __builder.AddComponentParameter(558, "DataSource", (IEnumerable<TaxesView>)TaxList);
        __builder.AddComponentParameter(559, "Toolbar", ToolbarAdd);
        __builder.AddComponentParameter(560, "ShowColumnChooser", true);
        __builder.AddAttribute(561, "ChildContent", (RenderFragment)(__builder8 =>
        {
            __builder8.OpenComponent<GridEvents<TaxesView>>(562);
            // All save and delete requests of this grid pass through ActionSaveHandler.
            __builder8.AddComponentParameter(563, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<TaxesView>>(this, ActionSaveHandler));
            __builder8.CloseComponent();

            __builder8.OpenComponent<GridEditSettings>(565);
            __builder8.AddComponentParameter(566, "AllowAdding", Perms.ContainsKey("ADD"));
            __builder8.AddComponentParameter(567, "AllowEditing", Perms.ContainsKey("EDIT"));
            __builder8.AddComponentParameter(568, "AllowDeleting", Perms.ContainsKey("DELETE"));
            // Dialog mode opens add and edit in a popup whose header and footer are the templates
            // below.
            __builder8.AddComponentParameter(569, "Mode", Syncfusion.Blazor.Grids.EditMode.Dialog);
            // The title comes from GetHeaderText, which also sets TaxEditDialogButtonText for the
            // footer. A context that is not a TaxesView reaches it as null and is treated as a new
            // tax.
            __builder8.AddAttribute(570, "HeaderTemplate", (RenderFragment<object>)(EditTaxContext => __builder9 =>
            {
                __builder9.OpenElement(571, "span");
                __builder9.AddContent(573, GetHeaderText((EditTaxContext as TaxesView)!));
                __builder9.CloseElement();
            }));
            // The primary button ends the edit through SaveTax, which raises the grid's Save
            // action. The other button closes the dialog through CancelTaxEdit.
            __builder8.AddAttribute(574, "FooterTemplate", (RenderFragment<object>)(EditTaxContext => __builder9 =>
            {
                __builder9.OpenComponent<SfButton>(575);
                __builder9.AddComponentParameter(576, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SaveTax));
                __builder9.AddComponentParameter(577, "IsPrimary", true);
                __builder9.AddAttribute(578, "ChildContent", (RenderFragment)(__builder10 =>
                {
                    __builder10.AddContent(579, TaxEditDialogButtonText);
                }));
                __builder9.CloseComponent();
                __builder9.OpenComponent<SfButton>(581);
                __builder9.AddComponentParameter(582, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CancelTaxEdit));
                __builder9.AddAttribute(583, "ChildContent", (RenderFragment)(__builder10 =>
                {
                    __builder10.AddContent(584, Translate("Cancel"));
                }));
                __builder9.CloseComponent();
            }));
            __builder8.CloseComponent();

            __builder8.OpenComponent<GridColumns>(586);
            __builder8.AddAttribute(587, "ChildContent", (RenderFragment)(__builder9 =>
            {
                __builder9.OpenComponent<GridColumn>(588);
                __builder9.AddComponentParameter(589, "Field", "TaxName");
                __builder9.AddComponentParameter(590, "HeaderText", Translate("Tax Name"));
                __builder9.AddComponentParameter(591, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
                // A tax name is required.
                __builder9.AddComponentParameter(592, "ValidationRules", new Syncfusion.Blazor.Grids.ValidationRules { Required = true });
                __builder9.CloseComponent();

                // Shows each tax's type by matching TaxTypeId against TaxTypesView.Id and
                // displaying the property named by Type. The Min 1 rule rejects a TaxTypeId of 0
                // with "This field is required".
                __builder9.OpenComponent<GridForeignColumn<TaxTypesView>>(594);
                __builder9.AddComponentParameter(595, "Field", "TaxTypeId");
                __builder9.AddComponentParameter(596, "ForeignKeyField", "Id");
                __builder9.AddComponentParameter(597, "ForeignKeyValue", Type);
                __builder9.AddComponentParameter(598, "ForeignDataSource", TaxTypesView);
                __builder9.AddComponentParameter(599, "HeaderText", Translate("Tax Type"));
                __builder9.AddComponentParameter(600, "ValidationRules", new Syncfusion.Blazor.Grids.ValidationRules
                {
                    Required = true,
                    Min = 1,
                    Messages = new Dictionary<string, object>() { { "min", "This field is required" } }
                });
                __builder9.CloseComponent();

                __builder9.OpenComponent<GridColumn>(602);
                __builder9.AddComponentParameter(603, "Field", "TaxLabel");
                __builder9.AddComponentParameter(604, "HeaderText", Translate("Tax Label"));
                __builder9.AddComponentParameter(605, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
                __builder9.AddComponentParameter(606, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
                // A tax label is required.
                __builder9.AddComponentParameter(607, "ValidationRules", new Syncfusion.Blazor.Grids.ValidationRules { Required = true });
                __builder9.CloseComponent();

                __builder9.OpenComponent<GridColumn>(609);
                // Required numeric percentage. Its editor limits input to 0 through 100 and
                // formats it with three decimals, so 5.5 shows as 5.500. A context that is not a
                // TaxesView falls back to a fresh instance.
                __builder9.AddComponentParameter(610, "Field", "TaxPercentage");
                __builder9.AddComponentParameter(611, "HeaderText", Translate("Percentage"));
                __builder9.AddComponentParameter(612, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
                __builder9.AddComponentParameter(613, "ValidationRules", new Syncfusion.Blazor.Grids.ValidationRules { Required = true, Number = true });
                __builder9.AddAttribute(614, "EditTemplate", (RenderFragment<object>)(PercentageContext => __builder10 =>
                {
                    var EditingTax = PercentageContext as TaxesView ?? new TaxesView();
                    __builder10.OpenComponent<SfNumericTextBox<decimal>>(615);
                    __builder10.AddComponentParameter(616, "CssClass", "e-outline");
                    __builder10.AddComponentParameter(617, "Format", "n3");
                    __builder10.AddComponentParameter(618, "Max", 100m);
                    __builder10.AddComponentParameter(619, "Min", 0m);
                    __builder10.AddComponentParameter(620, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
                    __builder10.AddComponentParameter(621, "Placeholder", Translate("Percentage"));
                    __builder10.AddComponentParameter(622, "ShowSpinButton", false);
                    __builder10.AddComponentParameter(623, "Value", EditingTax.TaxPercentage);
                    __builder10.AddComponentParameter(624, "ValueChanged", EventCallback.Factory.Create<decimal>(this, __value => { EditingTax.TaxPercentage = __value; }));
                    __builder10.AddComponentParameter(625, "ValueExpression", (Expression<Func<decimal>>)(() => EditingTax.TaxPercentage));
                    __builder10.CloseComponent();
                }));
                __builder9.CloseComponent();

                __builder9.OpenComponent<GridColumn>(627);
                __builder9.AddComponentParameter(628, "Field", "Remarks");
                __builder9.AddComponentParameter(629, "HeaderText", Translate("Remarks"));
                // Remarks are optional but limited to 200 characters.
                __builder9.AddComponentParameter(630, "ValidationRules", new Syncfusion.Blazor.Grids.ValidationRules { MaxLength = 200 });
                __builder9.CloseComponent();

                // The command column appears with EDIT or DELETE. Inside it, Save and Cancel
                // always render, while Edit and Delete each need their own permission.
                if (Perms.ContainsKey("EDIT") || Perms.ContainsKey("DELETE"))
                {
                    __builder9.OpenComponent<GridColumn>(631);
                    __builder9.AddComponentParameter(632, "HeaderText", Translate("Manage Records"));
                    __builder9.AddComponentParameter(633, "Width", "150");
                    __builder9.AddAttribute(634, "ChildContent", (RenderFragment)(__builder10 =>
                    {
                        __builder10.OpenComponent<GridCommandColumns>(635);
                        __builder10.AddAttribute(636, "ChildContent", (RenderFragment)(__builder11 =>
                        {
                            if (Perms.ContainsKey("EDIT"))
                            {
                                __builder11.OpenComponent<GridCommandColumn>(637);
                                __builder11.AddComponentParameter(638, "Type", Syncfusion.Blazor.Grids.CommandButtonType.Edit);
                                __builder11.AddComponentParameter(639, "ButtonOption", new Syncfusion.Blazor.Grids.CommandButtonOptions() { IconCss = "e-icons e-edit", CssClass = "e-flat" });
                                __builder11.CloseComponent();
                            }
                            if (Perms.ContainsKey("DELETE"))
                            {
                                __builder11.OpenComponent<GridCommandColumn>(640);
                                __builder11.AddComponentParameter(641, "Type", Syncfusion.Blazor.Grids.CommandButtonType.Delete);
                                __builder11.AddComponentParameter(642, "ButtonOption", new Syncfusion.Blazor.Grids.CommandButtonOptions() { IconCss = "e-icons e-delete", CssClass = "e-flat" });
                                __builder11.CloseComponent();
                            }
                            __builder11.OpenComponent<GridCommandColumn>(643);
                            __builder11.AddComponentParameter(644, "Type", Syncfusion.Blazor.Grids.CommandButtonType.Save);
                            __builder11.AddComponentParameter(645, "ButtonOption", new Syncfusion.Blazor.Grids.CommandButtonOptions() { IconCss = "e-icons e-save", CssClass = "e-flat" });
                            __builder11.CloseComponent();
                            __builder11.OpenComponent<GridCommandColumn>(647);
                            __builder11.AddComponentParameter(648, "Type", Syncfusion.Blazor.Grids.CommandButtonType.Cancel);
                            __builder11.AddComponentParameter(649, "ButtonOption", new Syncfusion.Blazor.Grids.CommandButtonOptions() { IconCss = "e-icons e-cancel-icon", CssClass = "e-flat" });
                            __builder11.CloseComponent();
                        }));
                        __builder10.CloseComponent();
                    }));
                    __builder9.CloseComponent();
                }
            }));
            __builder8.CloseComponent();
        }));
        // Fills TaxesGrid, replacing the placeholder instance, for SaveTax, CancelTaxEdit and
        // ActionSaveHandler.
        __builder.AddComponentReferenceCapture(650, __value => TaxesGrid = (SfGrid<TaxesView>)__value);
        __builder.CloseComponent();
    }
}
