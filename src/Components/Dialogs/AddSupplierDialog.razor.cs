/*
 * A hand-built Blazor component that shows a modal Syncfusion dialog for entering or viewing a
 * supplier and saving it through SupplierService. On initialization it reads the active company's
 * main currency, loads the currency and country lists and takes the chosen translation dictionary,
 * and it renders nothing until that dictionary is set. A caller fills the form with Open, which
 * fetches the supplier into supplierDto and shows the dialog. Every field writes straight back
 * into that shared DTO through its change callback. Save fills in a currency when none was picked,
 * sends the DTO to AddSupplier, raises OnSave with the result, then resets the form and hides the
 * dialog, while Cancel hides and resets without saving.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.General;
using GaldaTra.Common.ViewModels.Partners;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.Partners;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;

namespace GaldaTra.Common.Components.Dialogs;

public class AddSupplierDialog : ComponentBase
{
    [Inject]
    public IToastService toastService { get; set; } = default!;
    public IEnumerable<Currencies>? currencies { get; set; }
    public IEnumerable<CountryView>? countryViews { get; set; }
    public Dictionary<string, string>? CDictionary { get; set; }
    /// <summary>
    /// Looks the key up in the chosen dictionary and falls back to the key itself, so "Cancel" with
    /// no entry is shown as "Cancel". CDictionary must already be set by OnInitializedAsync, or the
    /// lookup fails on a null dictionary.
    /// </summary>
    public string Translate(string key)
    {
        return CDictionary!.GetValueOrDefault(key, key);
    }

    [Inject]
    public SupplierService SupplierService { get; set; } = default!;
    [Inject]
    public CurrencyService CurrencyService { get; set; } = default!;
    [Inject]
    public CountryService CountryService { get; set; } = default!;
    [Inject]
    public SharedAuthService SharedAuthService { get; set; } = default!;
    [Inject]
    public DictionaryService DictionaryService { get; set; } = default!;
    [Parameter]
    public int? SupplierId { get; set; }

    /// <summary>
    /// Gets or sets value of MainCurrencyId. 
    /// </summary>
    public byte? MainCurrencyId { get; set; }
    
    /// <summary>
    /// Gets or sets value of _visible. 
    /// </summary>
    private bool _visible { get; set; } = false;
    
    /// <summary>
    /// Gets or sets value of VisibleChanged. 
    /// </summary>
	[Parameter]
	public EventCallback<bool> VisibleChanged { get; set; }
    
    /// <summary>
    /// Gets or sets value of Visible. 
    /// </summary>
	[Parameter]
	public bool Visible
	{
		get
		{
			return _visible;
		}
		// The early return stops VisibleChanged from firing when the dialog echoes back the value
		// it already has.
		set
		{
            if (_visible == value)
            {
                return;
            }
			_visible = value;
            // The callback is started but not awaited, so the setter returns before the parent has
            // handled the change.
            _ = VisibleChanged.InvokeAsync(value);
		}
	}

    /// <summary>
    /// Gets or sets value of OnSave. 
    /// </summary>
	[Parameter]
	public EventCallback<SupplierDto> OnSave { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Requires an active company; its main currency is the first fallback Save uses when the
        // form has no currency.
        MainCurrencyId = SharedAuthService.ActiveCompany!.MainCurrencyId;
        currencies = await CurrencyService.GetCurrencies();
        countryViews = await CountryService.GetCountries();
        // Assigned after both lists have loaded; because BuildRenderTree returns early while this
        // is null, the dialog is not drawn until the lists are in place.
        CDictionary = DictionaryService.ChosenDictionary;
    }

    /// <summary>
    /// Loads the supplier by id and shows it. When none is found, only an info toast appears and
    /// the current form and visibility stay as they were. The enable flag decides whether the Save
    /// and Cancel buttons are rendered; the fields themselves stay editable either way.
    /// </summary>
    public async Task Open(int supplierId, bool enable = false)
    {
        SupplierDto? SupplierDto = await SupplierService.GetSupplier(supplierId);
        if (SupplierDto == null)
        {
            toastService.ShowInfo(Translate("Supplier Not Found"));
            return;
        }
        supplierDto = SupplierDto;
        Visible = true;
        Enabled = enable;
        // Open is a plain public method rather than one of this component's event callbacks, so it
        // asks for a render itself.
        StateHasChanged();
    }

    /// <summary>
    /// Gets or sets value of CallerId. 
    /// </summary>
    [Parameter]
    public int CallerId { get; set; } = 2;

    /// <summary>
    /// Hides the dialog and replaces the DTO with an empty one, so the next header render shows the
    /// "add" texts.
    /// </summary>
    public void Cancel()
    {
        Visible = false;
        supplierDto = new();
    }

    /// <summary>
    /// Gets or sets value of Enabled. 
    /// </summary>
    [Parameter]
    public bool Enabled { get; set; } = true;
    public async Task Save()
    {
        try
        {
            // Currency fallback chain: the DTO's own choice, then the company's main currency,
            // then the first loaded currency. For example, a null CurrencyId with main currency 3
            // saves 3; if both are null and the list is empty, the thrown message is translated by
            // the first catch.
            supplierDto.CurrencyId = supplierDto.CurrencyId ?? MainCurrencyId ?? currencies?.FirstOrDefault()?.Id ?? throw new ApplicationException("Currency can not be null");
            // AddSupplier is called for both new and existing suppliers, whatever the DTO's Id is,
            // and its returned DTO is what OnSave receives.
            var _supplierDto = await SupplierService.AddSupplier(supplierDto);
            await OnSave.InvokeAsync(_supplierDto);
            // The form is reset only after a successful save, so on any error the user's entries
            // stay in place.
            supplierDto = new();
            toastService.ShowSuccess(Translate("Supplier was added successfully"));
            Visible = false;
        }
        catch (ApplicationException ex)
        {
            // ApplicationException messages are treated as dictionary keys and translated, while
            // other exceptions below show their raw message.
            toastService.ShowError(Translate(ex.Message));
        }
        catch (Exception ex)
        {
            toastService.ShowError(ex.Message);
        }
    }

    /// <summary>
    /// Gets or sets value of SaveButtonText. 
    /// </summary>
    public string SaveButtonText { get; set; } = string.Empty;

    /// <summary>
    /// An Id of 0 means a new supplier: the button text becomes "Add" and the header "Add New
    /// Supplier". Otherwise the button reads "Update" and the header is "Edit " plus the name. As a
    /// side effect it sets SaveButtonText, which stays empty until this runs during a header
    /// render.
    /// </summary>
    public string GetHeaderText(SupplierDto SupplierDto)
    {
        if (SupplierDto.Id == 0)
        {
            SaveButtonText = Translate("Add");
            return Translate("Add New Supplier");
        }

        SaveButtonText = Translate("Update");
        return Translate("Edit ") + SupplierDto.SupplierName;
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the diff can match nodes between renders. Each nested
    /// RenderFragment has its own numbering and restarts at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (CDictionary == null)
        {
            return;
        }

        builder.OpenComponent<SfDialog>(0);
        builder.AddComponentParameter(1, "ShowCloseIcon", true);
        builder.AddComponentParameter(2, "AllowDragging", true);
        builder.AddComponentParameter(3, "IsModal", true);
        builder.AddComponentParameter(4, "Width", "900");
        builder.AddComponentParameter(5, "Height", "fit-content");
        builder.AddComponentParameter(6, "Visible", Visible);
        // Closing through the close icon sends false back here, and the Visible setter then passes
        // it on to the parent.
        builder.AddComponentParameter(7, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { Visible = value; }));
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<DialogTemplates>(0);
            dialog.AddAttribute(1, "Header", (RenderFragment)(header =>
            {
                header.OpenElement(0, "span");
                header.AddContent(1, GetHeaderText(supplierDto));
                header.CloseElement();
            }));
            dialog.AddAttribute(2, "Content", (RenderFragment)RenderContent);
            dialog.CloseComponent();

            // The button bar is left out entirely when Enabled is false, which leaves the dialog
            // without Save or Cancel.
            if (Enabled)
            {
                dialog.OpenComponent<DialogButtons>(3);
                dialog.AddAttribute(4, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(0);
                    buttons.AddComponentParameter(1, "IsPrimary", true);
                    buttons.AddComponentParameter(2, "Content", SaveButtonText);
                    // Wrapping Save as a Func<Task> lets the EventCallback await the save before
                    // it re-renders, so the toast and the hidden dialog show together.
                    buttons.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(Save)));
                    buttons.CloseComponent();
                    buttons.OpenComponent<DialogButton>(4);
                    buttons.AddComponentParameter(5, "Content", Translate("Cancel"));
                    buttons.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(Cancel)));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays the form out as rows of one or two columns. The helper calls take one sequence number
    /// each, because they open their own regions.
    /// </summary>
    private void RenderContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col gap-1 pt-2 mt-2 d-flex align-items-center  flex-item-detail");
        builder.OpenComponent<SfSwitch<bool?>>(4);
        builder.AddComponentParameter(5, "Checked", supplierDto.IsActive);
        builder.AddComponentParameter(6, "CheckedChanged", EventCallback.Factory.Create<bool?>(this, value => { supplierDto.IsActive = value; }));
        // The expression mirrors @bind-Checked and tells the switch which property it is bound to.
        builder.AddComponentParameter(7, "CheckedExpression", (Expression<Func<bool?>>)(() => supplierDto.IsActive));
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
        RenderTextField(builder, 14, "Supplier Name", MaxLength100, supplierDto.SupplierName, value => { supplierDto.SupplierName = value; });
        RenderTextField(builder, 15, "Email", MaxLength100, supplierDto.Email, value => { supplierDto.Email = value; });
        builder.CloseElement();

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "row");
        RenderTextField(builder, 18, "phone", MaxLength20, supplierDto.Phone, value => { supplierDto.Phone = value; });
        RenderTextField(builder, 19, "Mobile", MaxLength20, supplierDto.Mobile, value => { supplierDto.Mobile = value; });
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "row");
        RenderTextField(builder, 22, "Address", MaxLength200, supplierDto.Address, value => { supplierDto.Address = value; }, true);
        builder.CloseElement();

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "row");
        RenderTextField(builder, 25, "Website", MaxLength200, supplierDto.WebSite, value => { supplierDto.WebSite = value; });
        // CountryId is a nullable byte, matching the drop-down's value type, so an unselected
        // country stays null.
        RenderDropDownField(builder, 26, "Country", countryViews, supplierDto.CountryId, value => { supplierDto.CountryId = value; }, () => supplierDto.CountryId, "CountryName");
        builder.CloseElement();

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "row");
        RenderTextField(builder, 29, "Commercial Registration", MaxLength50, supplierDto.CommercialRegistration, value => { supplierDto.CommercialRegistration = value; });
        RenderTextField(builder, 30, "Tax Registration Number", MaxLength20, supplierDto.Trn, value => { supplierDto.Trn = value; });
        builder.CloseElement();

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "row");
        // This currency choice is the one Save falls back from when it is null.
        RenderDropDownField(builder, 33, "Default Currency", currencies, supplierDto.CurrencyId, value => { supplierDto.CurrencyId = value; }, () => supplierDto.CurrencyId, "CurrencyName");
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "col flex-item-detail");
        builder.OpenComponent<GridItem>(36);
        builder.AddAttribute(37, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<SupplierCurrencies>(0);
            item.AddComponentParameter(1, "currencies", currencies);
            item.AddComponentParameter(2, "Id", supplierDto.Id);
            // The child component receives only the currency list and the supplier Id; whatever
            // list it reports is stored on the DTO and sent with the next save.
            item.AddComponentParameter(3, "OnCurrencyListChange", EventCallback.Factory.Create<List<PartnerCurrencyDto>>(this, currencyList => { supplierDto.partnerCurrencyDto = currencyList; }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// OpenRegion gives each call its own sequence space, so the inner numbers 0 to 4 can repeat
    /// across calls without clashing. The Multiline parameter is only added when requested, and its
    /// sequence number is simply skipped otherwise.
    /// </summary>
    private void RenderTextField(RenderTreeBuilder builder, int sequence, string caption, int maxLength, string? value, Action<string> setValue, bool multiline = false)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col flex-item-detail");
        builder.OpenComponent<GridItem>(2);
        // Captions are translated here, so callers pass dictionary keys such as "phone" as they
        // stand.
        builder.AddAttribute(3, "NameTemplate", (RenderFragment)(name => name.AddContent(0, Translate(caption))));
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MdTextBox>(0);
            item.AddComponentParameter(1, "MaxLength", maxLength);
            if (multiline)
            {
                item.AddComponentParameter(2, "Multiline", true);
            }
            item.AddComponentParameter(3, "Value", value);
            item.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Each TItem must have a property named by textField for the display text and an "Id" property
    /// holding the byte value. A null dataSource is passed through unchanged.
    /// </summary>
    private void RenderDropDownField<TItem>(RenderTreeBuilder builder, int sequence, string caption, IEnumerable<TItem>? dataSource, byte? value, Action<byte?> setValue, Expression<Func<byte?>> valueExpression, string textField)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col flex-item-detail");
        builder.OpenComponent<GridItem>(2);
        builder.AddAttribute(3, "NameTemplate", (RenderFragment)(name => name.AddContent(0, Translate(caption))));
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<SfDropDownList<byte?, TItem>>(0);
            item.AddComponentParameter(1, "DataSource", dataSource);
            item.AddComponentParameter(2, "Value", value);
            // Setting the value through the callback changes supplierDto directly, so there is no
            // separate edit model to copy back.
            item.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<byte?>(this, setValue));
            item.AddComponentParameter(4, "ValueExpression", valueExpression);
            item.AddAttribute(5, "ChildContent", (RenderFragment)(settings =>
            {
                settings.OpenComponent<DropDownListFieldSettings>(0);
                settings.AddComponentParameter(1, "Text", textField);
                settings.AddComponentParameter(2, "Value", "Id");
                settings.CloseComponent();
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// This is the single shared form state that the render code reads and the field callbacks
    /// write. Save and Cancel replace it with a fresh instance, and a new instance has Id 0, which
    /// the header treats as a new supplier.
    /// </summary>
    public SupplierDto supplierDto { get; set; } = new();
    // validation attributes
    public int MaxLength20 { get; set; } = 20;
    /// <summary>
    /// These values are passed as MaxLength to the text boxes. For example, phone and mobile are
    /// limited to 20 characters and the address to 200.
    /// </summary>
    public int MaxLength50 { get; set; } = 50;
    public int MaxLength100 { get; set; } = 100;
    public int MaxLength200 { get; set; } = 200;
}
