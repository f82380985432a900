/*
 * Renders a modal dialog that creates a module menu entry with an Arabic translation of its name.
 * The entry is top-level when ParentId is 0, and otherwise a child of the menu whose Id equals
 * ParentId. A caller first invokes OpenDialog, which loads menus, modules and screens from
 * ModuleDictionaryService into the lists the combo boxes bind to, then shows the dialog. Inputs
 * write straight into Module and Translation through ValueChanged callbacks. AddItem can create a
 * missing screen with four claims, and AddProRef saves the menu and its translation, then hands
 * the refreshed menu list to ModulesParameter.
 */
using System.Linq.Expressions;
using System.Text;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Dictionary;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.DictionaryViewModels;
using SoldaRa.Shared.ResponseDto;



namespace GaldaTra.Common.Components.Dictionary;

[Authorize]
public class AddNewModuleMenu : ComponentBase
{
    /// <summary>
    /// Zero selects top-level mode; any other value is the Id of an existing menu that receives the
    /// new child. It drives the header text, the preset module code in OpenDialog and the parent
    /// and ordinal rules in AddProRef.
    /// </summary>
    [Parameter]
    public int ParentId { get; set; }
    /// <summary>
    /// Invoked after a save with the full reloaded menu list so the owning component can redraw its
    /// menus.
    /// </summary>
    [Parameter]
    public EventCallback<IEnumerable<ModuleMenuViewModel>>
        ModulesParameter { get; set; }
    [Inject]
    public ModuleDictionaryService ModuleDictionaryService { get; set; }
    [Inject]
    public DictionaryService DictionaryService { get; set; }
    /// <summary>
    /// Holds the text last typed into the screen filter; AddItem uses it as the new screen's name.
    /// </summary>
    private string Custom {  get; set; } = string.Empty;
    /// <summary>
    /// Replaced by the rendered screen combo through the reference capture, so AddItem can call
    /// AddItemsAsync and HidePopupAsync on the live instance once the dialog has rendered.
    /// </summary>
    SfComboBox<int?, ScreenViewModel> ComboObj = new();
    public bool IsVisible { get; set; }
    /// <summary>
    /// Set to true by CheckNull once menu name, path and module code are all non-null.
    /// </summary>
    private bool ShowAddButtom { get; set; } = false;

    /// <summary>
    /// Existing menus, used for the parent's name in the header, the preset module code and the
    /// ordinal counts.
    /// </summary>
    public IEnumerable<ModuleMenuViewModel> Modules { get; set; } = new List<ModuleMenuViewModel>();
    public List<ModuleViewModel> ParentModules { get; set; } = new List<ModuleViewModel>();
    /// <summary>
    /// The Arabic name bound to the last text box; AddProRef fills Id, ModuleMenuId and Lang just
    /// before saving it.
    /// </summary>
    public ModuleMenuDictionaryViewModel Translation { get; set; } = new ModuleMenuDictionaryViewModel();

    public List<ScreenViewModel> Screens { get; set; } = new List<ScreenViewModel>();
    /// <summary>
    /// The menu being built; its ModuleCode, MenuName, MenuPath and ScreenId are bound to the
    /// dialog inputs.
    /// </summary>
    public ModuleMenuViewModel Module { get; set; } = new ModuleMenuViewModel();

    /// <summary>
    /// Builds the tree by hand, so each sequence number must stay fixed at its call site for Blazor
    /// to diff renders correctly.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfDialog>(0);
        builder.AddComponentParameter(1, "ShowCloseIcon", true);
        builder.AddComponentParameter(2, "IsModal", true);
        builder.AddComponentParameter(3, "ID", "AddNewMenu");
        builder.AddComponentParameter(4, "Width", "300");
        // Visible and VisibleChanged together keep IsVisible in step when the dialog closes
        // itself, for example through the close icon.
        builder.AddComponentParameter(5, "Visible", IsVisible);
        builder.AddComponentParameter(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, VisibleChanged));
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialogBuilder =>
        {
            dialogBuilder.OpenComponent<DialogTemplates>(8);
            dialogBuilder.AddAttribute(9, "Header", (RenderFragment)(headerBuilder =>
            {
                // Top-level mode shows only the localized title. Child mode appends the parent's
                // MenuName looked up in Modules; if no menu matches, that part renders empty.
                if (ParentId == 0)
                {
                    headerBuilder.OpenElement(10, "h1");
                    headerBuilder.AddContent(11, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Add New Parent"));
                    headerBuilder.CloseElement();
                    return;
                }
                headerBuilder.OpenElement(12, "h1");
                headerBuilder.AddContent(13, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Add New Child for"));
                headerBuilder.AddContent(14, " ");
                headerBuilder.AddContent(15, Modules?.FirstOrDefault(b => b.Id == ParentId)?.MenuName);
                headerBuilder.CloseElement();
            }));
            dialogBuilder.AddAttribute(16, "Content", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenElement(17, "div");
                contentBuilder.AddAttribute(18, "class", " p-2 d-flex flex-column gap-4");

                // Module picker: binds the string ModuleCode and shows ModuleName, per the field
                // settings below.
                contentBuilder.OpenComponent<SfComboBox<string, ModuleViewModel>>(19);
                contentBuilder.AddComponentParameter(20, "DataSource", (IEnumerable<ModuleViewModel>)ParentModules);
                contentBuilder.AddComponentParameter(21, "Autofill", true);
                contentBuilder.AddComponentParameter(22, "AllowFiltering", true);
                contentBuilder.AddComponentParameter(23, "Placeholder", DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Select Module"));
                contentBuilder.AddComponentParameter(24, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
                contentBuilder.AddComponentParameter(25, "Value", Module.ModuleCode);
                contentBuilder.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Module.ModuleCode = value));
                contentBuilder.AddComponentParameter(27, "ValueExpression", (Expression<Func<string>>)(() => Module.ModuleCode));
                contentBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(fieldBuilder =>
                {
                    fieldBuilder.OpenComponent<ComboBoxFieldSettings>(29);
                    fieldBuilder.AddComponentParameter(30, "Text", "ModuleName");
                    fieldBuilder.AddComponentParameter(31, "Value", "ModuleCode");
                    fieldBuilder.CloseComponent();
                }));
                contentBuilder.CloseComponent();

                // Each text box runs CheckNull on change, so CheckNull sees whichever fields have
                // been entered by then.
                contentBuilder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(33);
                contentBuilder.AddComponentParameter(34, "Enabled", true);
                contentBuilder.AddComponentParameter(35, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, CheckNull));
                contentBuilder.AddComponentParameter(36, "Placeholder", DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Enter Menu Name"));
                contentBuilder.AddComponentParameter(37, "Value", Module.MenuName);
                contentBuilder.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Module.MenuName = value));
                contentBuilder.AddComponentParameter(39, "ValueExpression", (Expression<Func<string>>)(() => Module.MenuName));
                contentBuilder.CloseComponent();

                contentBuilder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(41);
                contentBuilder.AddComponentParameter(42, "Enabled", true);
                contentBuilder.AddComponentParameter(43, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, CheckNull));
                contentBuilder.AddComponentParameter(44, "Placeholder", DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Enter Menu Path"));
                contentBuilder.AddComponentParameter(45, "Value", Module.MenuPath);
                contentBuilder.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Module.MenuPath = value));
                contentBuilder.AddComponentParameter(47, "ValueExpression", (Expression<Func<string>>)(() => Module.MenuPath));
                contentBuilder.CloseComponent();

                // Screen picker: binds the nullable int Id and shows ScreenName. Filtering stores
                // the typed text, and the no-records template offers a button that turns that text
                // into a new screen through AddItem.
                contentBuilder.OpenComponent<SfComboBox<int?, ScreenViewModel>>(49);
                contentBuilder.AddComponentParameter(50, "Placeholder", DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Select Screen Claim"));
                contentBuilder.AddComponentParameter(51, "DataSource", (IEnumerable<ScreenViewModel>)Screens);
                contentBuilder.AddComponentParameter(52, "Autofill", true);
                contentBuilder.AddComponentParameter(53, "AllowFiltering", true);
                contentBuilder.AddComponentParameter(54, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
                contentBuilder.AddComponentParameter(55, "Value", Module.ScreenId);
                contentBuilder.AddComponentParameter(56, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => Module.ScreenId = value));
                contentBuilder.AddComponentParameter(57, "ValueExpression", (Expression<Func<int?>>)(() => Module.ScreenId));
                contentBuilder.AddAttribute(58, "ChildContent", (RenderFragment)(comboBuilder =>
                {
                    comboBuilder.OpenComponent<ComboBoxFieldSettings>(59);
                    comboBuilder.AddComponentParameter(60, "Text", "ScreenName");
                    comboBuilder.AddComponentParameter(61, "Value", "Id");
                    comboBuilder.CloseComponent();

                    comboBuilder.OpenComponent<ComboBoxEvents<int?, ScreenViewModel>>(63);
                    comboBuilder.AddComponentParameter(64, "Filtering", EventCallback.Factory.Create<FilteringEventArgs>(this, OnFiltering));
                    comboBuilder.CloseComponent();

                    comboBuilder.OpenComponent<ComboBoxTemplates<ScreenViewModel>>(66);
                    comboBuilder.AddAttribute(67, "NoRecordsTemplate", (RenderFragment)(noRecordsBuilder =>
                    {
                        noRecordsBuilder.OpenElement(68, "div");
                        noRecordsBuilder.OpenElement(69, "div");
                        noRecordsBuilder.AddAttribute(70, "id", "nodata");
                        noRecordsBuilder.AddContent(71, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "No matched item, do you want to add it as new item in list?"));
                        noRecordsBuilder.CloseElement();
                        noRecordsBuilder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(73);
                        noRecordsBuilder.AddComponentParameter(74, "id", "btn");
                        noRecordsBuilder.AddComponentParameter(75, "class", "e-control e-btn");
                        noRecordsBuilder.AddComponentParameter(76, "style", "margin-top: 10px");
                        noRecordsBuilder.AddComponentParameter(77, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddItem));
                        noRecordsBuilder.AddAttribute(78, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddContent(79, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Add New Screen"));
                        }));
                        noRecordsBuilder.CloseComponent();
                        noRecordsBuilder.CloseElement();
                    }));
                    comboBuilder.CloseComponent();
                }));
                // Keeps ComboObj pointing at this combo instance after every render.
                contentBuilder.AddComponentReferenceCapture(80, value => ComboObj = (SfComboBox<int?, ScreenViewModel>)value);
                contentBuilder.CloseComponent();

                contentBuilder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(82);
                contentBuilder.AddComponentParameter(83, "Enabled", true);
                contentBuilder.AddComponentParameter(84, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, CheckNull));
                contentBuilder.AddComponentParameter(85, "Placeholder", DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Enter Arabic Translation"));
                contentBuilder.AddComponentParameter(86, "Value", Translation.KeyName);
                contentBuilder.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Translation.KeyName = value));
                contentBuilder.AddComponentParameter(88, "ValueExpression", (Expression<Func<string>>)(() => Translation.KeyName));
                contentBuilder.CloseComponent();

                contentBuilder.OpenElement(90, "div");
                contentBuilder.AddAttribute(91, "class", "d-flex gap-3 flex-row-reverse");

                // Save calls AddProRef. Cancel sets Confirm to true and calls Discard, which only
                // hides the dialog.
                contentBuilder.OpenComponent<MdButton>(92);
                contentBuilder.AddComponentParameter(93, "CssClass", "default-button");
                contentBuilder.AddComponentParameter(94, "IconClass", "fa-solid fa-save");
                contentBuilder.AddComponentParameter(95, "OnClick", EventCallback.Factory.Create(this, AddProRef));
                contentBuilder.AddComponentParameter(96, "Color", MdButton.Colors.Green);
                contentBuilder.AddAttribute(97, "ChildContent", (RenderFragment)(saveBuilder =>
                {
                    saveBuilder.AddContent(98, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Save"));
                }));
                contentBuilder.CloseComponent();

                contentBuilder.OpenComponent<MdButton>(100);
                contentBuilder.AddComponentParameter(101, "IconClass", "fa-solid fa-times");
                contentBuilder.AddComponentParameter(102, "OnClick", EventCallback.Factory.Create(this, Discard));
                contentBuilder.AddComponentParameter(103, "Confirm", true);
                contentBuilder.AddComponentParameter(104, "Color", MdButton.Colors.White);
                contentBuilder.AddAttribute(105, "ChildContent", (RenderFragment)(cancelBuilder =>
                {
                    cancelBuilder.AddContent(106, DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, "Cancel"));
                }));
                contentBuilder.CloseComponent();

                contentBuilder.CloseElement();
                contentBuilder.CloseElement();
            }));
            dialogBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(108, "<style>\n\n     .Add-Button {\n         background-color: #2699FB;\n         color: white;\n         border: none;\n         font-size: 1.4rem;\n         padding: 0.4rem 0.8rem;\n         box-shadow: 0px 3px 6px #00000029;\n         border-radius: 0.6rem;\n         font-weight: bold;\n     }\n\n     .content-grid {\n         display: inline-grid;\n         grid-gap: 10px;\n         margin: 10px;\n     }\n\n </style>");
    }

    /// <summary>
    /// Records the filter text in Custom for AddItem. PreventDefaultAction stays false, so the
    /// combo's own filtering still runs over Screens.
    /// </summary>
    private void OnFiltering(FilteringEventArgs args)
    {
        Custom=args.Text;
        args.PreventDefaultAction = false;
        Query newQuery = new Query().Where(new WhereFilter()
        {
            Field = "Name",
            Operator = "contains",
            value = args.Text,
            IgnoreCase = true
        });


    }
    /// <summary>
    /// Loads the three lists one after another, then shows the dialog. In child mode it copies the
    /// parent menu's ModuleCode into Module so the module picker starts on the parent's module.
    /// StateHasChanged is needed because the parent calls this from outside this component's event
    /// handling.
    /// </summary>
    public async Task OpenDialog()
    {
        Modules = await ModuleDictionaryService.GetModuleMenus();
        ParentModules = (await ModuleDictionaryService.GetAllModules()).ToList();
        Screens = (await ModuleDictionaryService.GetAllScreens()).ToList();
        if (ParentId != 0&& ParentId!=0)
        {
            Module.ModuleCode=Modules.FirstOrDefault(b => b.Id == ParentId)!.ModuleCode!;
        }
        this.IsVisible = true;
        this.StateHasChanged();
    }
    /// <summary>
    /// Builds a code of five letters, each drawn independently from A to Z, giving 26^5 =
    /// 11,881,376 possible codes, for example "QKZAB".
    /// </summary>
    private string GenerateCode()
    {
        string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        int codeLength = 5;

        var random = new Random();

        StringBuilder stringBuilder = new StringBuilder(codeLength);
        for (int i = 0; i < codeLength; i++)
        {
            stringBuilder.Append(chars[random.Next(chars.Length)]);
        }
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Creates a screen from the unmatched filter text with Id 0, a generated code, the currently
    /// chosen module code and screen type 1. It then creates one claim for each of ADD, EDIT, VIEW
    /// and DELETE, and finally selects the saved screen in the picker.
    /// </summary>
    private async Task AddItem()
    {
        ScreenViewModel CustomData = new ScreenViewModel
        {
            ScreenName = Custom,
            Id = 0,
            ScreenCode = GenerateCode(),
            ModuleCode = Module.ModuleCode,
            ScreenTypeId = 1
        };



        // The combo and the local Screens list get the item before the service call runs, so the
        // user sees it at once and the popup closes.
        await ComboObj.AddItemsAsync(new List<ScreenViewModel> { CustomData });
        Screens.Add(CustomData);
        await ComboObj.HidePopupAsync();
        var addedScreen = await ModuleDictionaryService.AddNewScreen(CustomData);
        var claimType = new string[] { "ADD", "EDIT", "VIEW", "DELETE" };
        foreach (var claim in claimType)
        {
            // Claim names come from the screen the service returned, e.g. type "EDIT" with screen
            // "Invoices" gives ClaimName "EDIT Invoices".
            var PerClaim = new ScreenClaimDto
            {
                Id = 0,
                ScreenCode = addedScreen.ScreenCode,
                ClaimName = $"{claim} {addedScreen.ScreenName}",
                FxClaimName = $"{claim} {addedScreen.ScreenName}",
                ClaimType = claim
            };
            // Each claim is awaited in turn, so the claims are saved in the order ADD, EDIT, VIEW,
            // DELETE.
            await ModuleDictionaryService.AddNewScreenClaim(PerClaim, 0);

        }
        // Binds the picker to the Id the service returned rather than the local item's Id of 0.
        Module.ScreenId = addedScreen.Id;
    }
    /// <summary>
    /// Two-way binding target for the dialog's Visible parameter.
    /// </summary>
    public void VisibleChanged(bool args)
    {
        this.IsVisible = args;
    }
    /// <summary>
    /// Hides the dialog without clearing anything, so the typed values are still there when it is
    /// next shown.
    /// </summary>
    public void Discard()
    {
        IsVisible = false;
    }
    /// <summary>
    /// Only null is tested, so a field cleared to an empty string still counts as filled.
    /// </summary>
    public void CheckNull()
    {
        if (Module.MenuName != null && Module.MenuPath != null && Module.ModuleCode != null)
        {
            ShowAddButtom = true;
        }

    }
    /// <summary>
    /// Reloads the menus before counting so the ordinal reflects the current data. The menu is
    /// saved before the translation because the translation needs the new menu's Id.
    /// </summary>
    public async Task AddProRef()
    {

        Modules = await ModuleDictionaryService.GetModuleMenus();
        if (ParentId == 0)
        {
            Module.ParentId = null;
            // For a top-level entry the ordinal is one more than the number of root menus sharing
            // the chosen module code, e.g. 3 such roots give 4. If Modules is null, the ?? makes
            // it 1.
            Module.Ordinal = (byte)(Modules?.Count(b => b.ParentId == null && b.ModuleCode == Module.ModuleCode) + 1 ?? 1);
        }
        else
        {
            Module.ParentId = ParentId;
            // For a child the ordinal is one more than the number of existing children of
            // ParentId, regardless of module code.
            Module.Ordinal = (byte)(Modules?.Count(b => b.ParentId == ParentId) + 1 ?? 1);
        }
        var addedModMenu = await ModuleDictionaryService.AddNewModuleMenu(Module);
        Translation.Id = 0;
        Translation.ModuleMenuId = addedModMenu.Id;
        // The translation is always stored as Arabic, matching the Arabic placeholder on its
        // input.
        Translation.Lang = "AR";
        await ModuleDictionaryService.AddNewModuleMenuDictionary(Translation);
        IsVisible = false;
        // Reloads again so the list passed to ModulesParameter includes the menu just added.
        Modules = await ModuleDictionaryService.GetModuleMenus();
        ModulesParameter.InvokeAsync(Modules);
        this.StateHasChanged();
        // A fresh Module makes the next dialog start with empty menu fields; Translation is not
        // replaced.
        Module = new ModuleMenuViewModel();

        Module = new ModuleMenuViewModel();
    }


}
