/*
 * Renders a modal Blazor dialog that creates or edits one product category, with the render tree
 * built by hand instead of from Razor markup. OpenDialog loads the screen translations, the full
 * category list, the code-generation policy and the company VAT flag. It then seeds Category as a
 * new root, a new child of a given parent, or the passed category, and sets DialogOpened so the
 * SfDialog shows. Form inputs write straight into Category, and uploader events hold Save disabled
 * while an image is read into NewImage. SaveCategory validates through CheckSaveCategory, adds or
 * updates through CategoryService, raises CategorySaved and closes, so OpenDialog must run first
 * because the checks depend on Categories and AutogenerateCode.
 */
using System.Linq.Expressions;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Components.SearchBoxes;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.Shared;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Categories;

namespace GaldaTra.Common.Components.ProductComponents;

/// <summary>
/// The SfDialog stays in the render tree at all times; only its Visible parameter, driven by
/// DialogOpened, shows or hides it.
/// </summary>
public class ProductCategoryEditDialog : ComponentBase
{
    #region Parameters

    /// <summary>
    /// Raised only after a successful add or update, carrying the DTO that the service returned
    /// rather than the instance the form edited.
    /// </summary>
    [Parameter]
    public EventCallback<CategoriesDto> CategorySaved { get; set; }
    #endregion

    #region Injections

    /// <summary>
    /// Exceptions from SaveCategory go to ProcessError, while OpenDialog shows its exceptions as a
    /// toast warning instead.
    /// </summary>
    [CascadingParameter]
    public Error Error { get; set; } = new Error();

    [Inject]
    public CategoriesService CategoryService { get; set; }
    [Inject]
    public LanguageHelper languageHelper { get; set; }
    [Inject]
    public DictionaryService Dictionary { get; set; }
    [Inject]
    public IToastService ToastService { get; set; }
    [Inject]
    public AuthService authService { get; set; }
    [Inject]
    public PolicySetupService PolicyService { get; set; }
    [Inject]
    public SharedAuthService _sharedAuthService { get; set; }

    #endregion

    #region Data Structures

    /// <summary>
    /// Reloaded from the user's screen permissions on every OpenDialog call.
    /// </summary>
    public Dictionary<string, string> Perms { get; set; } = new();

    /// <summary>
    /// Screen-specific translations keyed by the English text, replaced on every OpenDialog call
    /// and read through TranslateTxt.
    /// </summary>
    public Dictionary<string, string> CDictionary { get; set; } = new();

    /// <summary>
    /// Snapshot of all categories taken on each open. It feeds the parent lookup, the parent
    /// drop-down and both duplicate checks in CheckSaveCategory.
    /// </summary>
    public List<SearchCategories> Categories { get; set; } = new List<SearchCategories>();


    #endregion

    #region File Properties

    /// <summary>
    /// Falls back to the key itself, so a missing entry for "Save" still renders "Save". Some
    /// labels use Dictionary.GetDictionaryValue instead and do not go through this table.
    /// </summary>
    public string TranslateTxt(string txt) => CDictionary.GetValueOrDefault(txt, txt);


    #endregion

    #region View Properties

    /// <summary>
    /// Null for a root category; the parent drop-down is rendered only when this has a value.
    /// </summary>
    public int? ParentCategory { get; set; }

    /// <summary>
    /// When editing, this is the same object passed to OpenDialog, so field edits reach the
    /// caller's instance even if the dialog is discarded.
    /// </summary>
    public CategoriesDto Category { get; set; } = new CategoriesDto();

    /// <summary>
    /// When true, the code box is disabled and every code check in CheckSaveCategory is skipped.
    /// </summary>
    public bool AutogenerateCode { get; set; } = false;

    public bool DialogOpened { get; set; } = false;

    /// <summary>
    /// Set true when an upload begins and cleared once the file has been read or the upload fails,
    /// so Save cannot send a half-read image.
    /// </summary>
    public bool DisableSave { get; set; } = false;

    /// <summary>
    /// Re-entry guard for SaveCategory; it also swaps the Save label for a spinner.
    /// </summary>
    public bool _IsSavingInProgress { get; set; } = false;

    /// <summary>
    /// Overwritten by the reference capture when the name tooltip renders, so CheckSaveCategory
    /// opens the live component.
    /// </summary>
    public SfTooltip CategoryNameTooltip { get; set; } = new SfTooltip();
    public string CategoryNameErrorMsg { get; set; } = string.Empty;

    /// <summary>
    /// Overwritten by the reference capture on the code tooltip, in the same way as the name
    /// tooltip.
    /// </summary>
    public SfTooltip CategoryCodeTooltip { get; set; } = new SfTooltip();
    public string CategoryCodeErrorMsg { get; set; } = string.Empty;

    public string HeaderText { get; set; } = string.Empty;

    public bool ShowTaxes { get; set; } = true;

    /// <summary>
    /// Passed as HtmlAttributes to the name text boxes, so the browser caps their input at 50
    /// characters.
    /// </summary>
    public Dictionary<string, object> Max50Chars { get; set; } = new()
    {
        { "maxlength", "50"}
    };
    #endregion


    #region Behaviors

    /// <summary>
    /// A null category opens a new category, placed under parentId when one is given; a non-null
    /// category opens that category for editing.
    /// </summary>
    public async Task OpenDialog(CategoriesDto category, int? parentId)
    {
        try
        {
            // Reload the translations first, because HeaderText below is built from them.
            CDictionary = await Dictionary.GetScreenDictionaryAsync(37);

            Categories = (await CategoryService.GetSearchCategories()).ToList();

            AutogenerateCode = (await PolicyService.getSinglePolicy(33)).PolicyValue;

            ShowTaxes = _sharedAuthService.ActiveCompany.VATApplicable;

            // A null category means creation; ParentCategory keeps parentId so the parent
            // drop-down appears for children.
            if (category == null)
            {
                ParentCategory = parentId;
                HeaderText = TranslateTxt("New Category");

                if (parentId == null)
                {
                    // A root starts at level 1 and shows "None" as its parent name.
                    Category = new CategoriesDto
                    {
                        CategoryLevel = 1,
                        ParentName = "None",
                        StockMovementTypeId = 1,
                        PricingMethodId = 1,
                    };
                }
                else
                {
                    // First throws if parentId is not in the freshly loaded list. The catch below
                    // then shows a toast and the dialog stays closed.
                    var parent = Categories.First(c => c.Id == parentId);
                    Category = new CategoriesDto
                    {
                        CategoryLevel = (byte)(parent.CategoryLevel + 1),
                        ParentId = parent.Id,
                        ParentName = parent.CategoryName,
                        StockMovementTypeId = 1,
                        PricingMethodId = 1
                    };
                }
            }
            else
            {
                // The edit header uses the shared dictionary rather than TranslateTxt, for example
                // "Editing [Drinks]".
                HeaderText = Dictionary.GetDictionaryValue("Editing") + " [" + category.CategoryName + "]";
                Category = category;
                ParentCategory = category.ParentId;
            }
            Perms = await authService.GetUserScreenPerms("ICAT");
            // Set last, so a failure in any earlier load leaves the dialog hidden.
            DialogOpened = true;

            // OpenDialog can be called from outside this component's own event handlers, so it
            // requests a render explicitly for the dialog to appear.
            StateHasChanged();
        }
        catch (Exception ex)
        {
            ToastService.ShowWarning(ex.Message);
        }
    }

    /// <summary>
    /// Disables Save as soon as an upload starts; CategoryImageUpload or ImageUploadFailed
    /// re-enables it.
    /// </summary>
    public void BeforeUploadHandler(BeforeUploadEventArgs args)
    {
        DisableSave = true;
    }

    /// <summary>
    /// Logs only; Save is re-enabled after the file has been read, not here.
    /// </summary>
    public void ImageUploadSuccess(SuccessEventArgs args)
    {
        Console.WriteLine("Success");
    }

    /// <summary>
    /// On failure, Save is re-enabled so the user can save without an image.
    /// </summary>
    public void ImageUploadFailed(FailureEventArgs args)
    {
        Console.WriteLine("Failed");
        DisableSave = false;
    }

    /// <summary>
    /// Clearing NewImage makes the preview fall back to the stored image or to NoImage.jpg.
    /// </summary>
    public void ImageRemoved(RemovingEventArgs args)
    {
        Category.NewImage = null;
    }

    /// <summary>
    /// Reads the whole selected file into memory and stores it in NewImage as base64.
    /// </summary>
    public async Task CategoryImageUpload(UploadChangeEventArgs args)
    {
        try
        {
            // Because of the break, only the first file is read, which matches AllowMultiple being
            // false on the uploader.
            foreach (var file in args.Files)
            {
                var memoryStream = new MemoryStream();
                // Passing long.MaxValue lifts the size cap that OpenReadStream applies by default.
                using (var fileStream = file.File.OpenReadStream(long.MaxValue))
                {
                    await fileStream.CopyToAsync(memoryStream);
                    var medbyte = memoryStream.ToArray();
                    Category.NewImage = Convert.ToBase64String(medbyte);
                    break;
                }
            }
            // Save is re-enabled only after the read completes; an exception propagates unchanged
            // through the catch.
            DisableSave = false;
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Runs the validation, normalizes the name, then adds or updates, notifies the parent and
    /// closes.
    /// </summary>
    public async Task SaveCategory()
    {
        try
        {
            // Ignores a second click while a save is still awaiting the service.
            if (_IsSavingInProgress)
            {
                return;
            }
            _IsSavingInProgress = true;

            // A true result means a validation message is already showing. The early return still
            // passes through finally, which clears the guard.
            if (await CheckSaveCategory())
            {
                return;
            }

            // Strips special characters with the same normalization the duplicate-name check uses,
            // so the saved name is the one that was compared.
            Category.CategoryName = Category.CategoryName.RegexRemoveSpecialCharacters();

            // ImageBase64 is blanked before the DTO is sent; any newly chosen image travels in
            // NewImage.
            Category.ImageBase64 = string.Empty;

            // An Id of 0 marks a category that has not been stored yet.
            if (Category.Id == 0)
            {
                // Category is replaced with the service's result, so the toast and CategorySaved
                // use the stored values.
                Category = await CategoryService.AddCategory(Category);
                ToastService.ShowSuccess(Category.CategoryName + " " + Dictionary.GetDictionaryValue("Saved Successfully"));
            }
            else
            {
                Category = await CategoryService.UpdateCategory(Category.Id, Category);
                ToastService.ShowSuccess(Category.CategoryName + " " + Dictionary.GetDictionaryValue("Saved Successfully"));
            }

            // Notify the parent before closing; if a handler throws, the catch reports it and the
            // dialog stays open.
            await CategorySaved.InvokeAsync(Category);

            DialogOpened = false;
        }
        catch (Exception ex)
        {
            await Error.ProcessError(ex);
        }
        finally
        {
            _IsSavingInProgress = false;
        }
    }

    /// <summary>
    /// Runs the checks in order and stops at the first failure. Each failure sets one message,
    /// opens that field's tooltip and closes the other, then returns true to block the save.
    /// </summary>
    public async Task<bool> CheckSaveCategory()
    {
        if (Category.CategoryName.Trim().Length == 0)
        {
            CategoryNameErrorMsg = Dictionary.GetDictionaryValue("Category Name is Required");
            await CategoryNameTooltip.OpenAsync();
            await CategoryCodeTooltip.CloseAsync();
            return true;
        }

        // Unless codes are generated, a trimmed code needs at least 2 characters, and the input
        // allows at most 3.
        if (Category.CategoryCode.Trim().Length < 2 && AutogenerateCode == false)
        {
            CategoryCodeErrorMsg = Dictionary.GetDictionaryValue("Category Code Must at least 2 characters");
            await CategoryCodeTooltip.OpenAsync();
            await CategoryNameTooltip.CloseAsync();
            return true;
        }

        // Names must be unique across every category, not only among siblings. The comparison
        // ignores case and special characters, so "DRINKS" clashes with "Drinks", and the category
        // itself is excluded by Id.
        if (Categories.Any(c => c.CategoryName.RegexRemoveSpecialCharacters().ToLower() == Category.CategoryName.RegexRemoveSpecialCharacters().ToLower() && c.Id != Category.Id)
        )
        {
            CategoryNameErrorMsg = Dictionary.GetDictionaryValue("a category with this name already exists");
            await CategoryNameTooltip.OpenAsync();
            await CategoryCodeTooltip.CloseAsync();
            return true;
        }

        // Code uniqueness is scoped to siblings and the parent. For a child of category 5 with
        // code "AB", a clash is any other category with ParentId 5 and code "ab", or category 5
        // itself with that code. For roots, both ParentIds are null, so only other roots are
        // compared.
        if (AutogenerateCode == false && Categories.Any(c => c.CategoryCode.ToLower() == Category.CategoryCode.ToLower() && c.Id != Category.Id && (c.ParentId == Category.ParentId || c.Id == Category.ParentId)))
        {
            CategoryCodeErrorMsg = Dictionary.GetDictionaryValue("a category with this code already exists under the same parent category") + " (" + Category.ParentName + ")";
            await CategoryCodeTooltip.OpenAsync();
            await CategoryNameTooltip.CloseAsync();
            return true;
        }

        // Checked last, so a duplicate code is reported before a character problem.
        if (AutogenerateCode == false && Category.CategoryCode.englishAndNumbersPattern() == false)
        {
            // The null-coalescing keeps the tooltip content a non-null string.
            CategoryCodeErrorMsg = Dictionary.GetDictionaryValue("English Letters and Numbers Only") ?? "";
            await CategoryCodeTooltip.OpenAsync();
            await CategoryNameTooltip.CloseAsync();
            return true;
        }

        // All checks passed; close any tooltip left open from an earlier attempt.
        await CategoryCodeTooltip.CloseAsync();
        await CategoryNameTooltip.CloseAsync();
        return false;
    }

    #endregion

    #region Layout

    /// <summary>
    /// Emitted as raw markup right after the dialog, supplying the layout classes used in the
    /// content and footer.
    /// </summary>
    private const string DialogStyle = @"<style>

    .property-value {
        padding: 0px !important
    }

    .text-gap {
        gap: 0rem 1rem;
    }

    .blue-color {
        color: var(--sn-primary);
    }

    .border-bottom {
        border-bottom: 1px solid var(--sn-primary);
        border-radius: 0.5rem;
    }

    .padding-1rem {
        padding: 1rem;
    }

    .font-size-1-5rem {
        font-size: 1.5rem;
    }

    .FlexEnd {
        display: flex;
        justify-content: flex-end;
    }

    .FlexStart {
        display: flex;
        justify-content: space-around;
    }

    .FlexCenter {
        display: flex;
        justify-content: center;
        align-items: flex-start;
        align-content: center;
        flex-direction: column;
    }

    .AlignCenter {
        display: flex;
        justify-content: center;
        align-items: center;
        align-content: center;
        flex-direction: column;
    }
</style>";

    /// <summary>
    /// Sequence numbers are fixed per source position and must stay unique across this component,
    /// because Blazor's diffing pairs frames by them. Content uses 12–146, footer 148–163, and the
    /// style 165, so new frames need unused numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfDialog>(0);
        builder.AddComponentParameter(1, "IsModal", true);
        builder.AddComponentParameter(2, "Width", "600");
        builder.AddComponentParameter(3, "ShowCloseIcon", true);
        builder.AddComponentParameter(4, "AllowDragging", true);
        builder.AddComponentParameter(5, "Visible", DialogOpened);
        // Keeps DialogOpened in step when the dialog closes through its close icon or by dragging
        // state changes inside SfDialog.
        builder.AddComponentParameter(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => DialogOpened = value));
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<DialogTemplates>(8);
            dialog.AddAttribute(9, "Header", (RenderFragment)(header => header.AddContent(10, HeaderText)));
            // Content and footer are built by separate methods passed as render fragments.
            dialog.AddAttribute(11, "Content", (RenderFragment)BuildDialogContent);
            dialog.AddAttribute(147, "FooterTemplate", (RenderFragment)BuildDialogFooter);
            dialog.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(165, DialogStyle);
    }

    private void BuildDialogContent(RenderTreeBuilder content)
    {
        // Tooltips open toward the bottom-left in right-to-left languages and toward the
        // bottom-right otherwise.
        var tooltipPosition = languageHelper.IsRTL ? Syncfusion.Blazor.Popups.Position.BottomLeft : Syncfusion.Blazor.Popups.Position.BottomRight;

        content.OpenElement(12, "div");
        content.AddAttribute(13, "class", "grid");

        content.OpenElement(14, "div");
        content.AddAttribute(15, "class", "row border-bottom");

        content.OpenElement(16, "div");
        content.AddAttribute(17, "class", "col-sm-9");
        // Shown only for child categories and disabled, so the parent is display-only and cannot
        // be changed here.
        if (ParentCategory.HasValue)
        {
            content.OpenComponent<PropertyValueComp>(18);
            content.AddAttribute(19, "PropertyLabel", (RenderFragment)(label => label.AddContent(20, TranslateTxt("Parent Category"))));
            content.AddAttribute(21, "ChildContent", (RenderFragment)(parent =>
            {
                parent.OpenComponent<SfDropDownList<int?, SearchCategories>>(22);
                parent.AddComponentParameter(23, "DataSource", Categories);
                parent.AddComponentParameter(24, "Enabled", false);
                parent.AddComponentParameter(25, "Value", ParentCategory);
                parent.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => ParentCategory = value));
                parent.AddComponentParameter(27, "ValueExpression", (Expression<Func<int?>>)(() => ParentCategory));
                parent.AddAttribute(28, "ChildContent", (RenderFragment)(fields =>
                {
                    fields.OpenComponent<DropDownListFieldSettings>(29);
                    // Items show DisplayName and bind by Id, which matches ParentCategory's int?
                    // type.
                    fields.AddComponentParameter(30, "Text", "DisplayName");
                    fields.AddComponentParameter(31, "Value", "Id");
                    fields.CloseComponent();
                }));
                parent.CloseComponent();
            }));
            content.CloseComponent();
        }
        content.CloseElement();

        content.OpenElement(33, "div");
        content.AddAttribute(34, "class", "col-sm-3 d-flex flex-wrap text-gap");
        content.OpenComponent<GridItem>(35);
        content.AddAttribute(36, "NameTemplate", (RenderFragment)(name => name.AddContent(37, TranslateTxt("Level"))));
        content.AddAttribute(38, "ChildContent", (RenderFragment)(level =>
        {
            level.OpenElement(39, "b");
            level.AddAttribute(40, "class", "blue-color");
            // The level is display-only; it is set in OpenDialog from the parent's level or from
            // the edited category.
            level.AddContent(41, Category.CategoryLevel);
            level.CloseElement();
        }));
        content.CloseComponent();
        content.CloseElement();

        content.CloseElement();

        content.OpenElement(43, "div");
        content.AddAttribute(44, "class", "row padding-1rem");

        content.OpenElement(45, "div");
        content.AddAttribute(46, "class", "col-sm-6 AlignCenter");
        // Preview priority: a newly chosen image first, then the stored image when ImagePath is
        // set, otherwise the NoImage.jpg placeholder.
        var imageSource = "NoImage.jpg";
        if (Category.NewImage != null)
        {
            // Wraps the raw base64 from CategoryImageUpload into a data URL so the img tag can
            // show it without a server round trip.
            imageSource = "data:application/octet-stream;base64," + Category.NewImage;
        }
        else if (Category.ImagePath != null)
        {
            imageSource = Category.ImageBase64;
        }
        content.OpenElement(47, "img");
        content.AddAttribute(48, "src", imageSource);
        content.AddAttribute(49, "width", "100");
        content.AddAttribute(50, "height", "100");
        content.CloseElement();
        content.OpenComponent<SfUploader>(52);
        content.AddComponentParameter(53, "AllowMultiple", false);
        content.AddAttribute(54, "ChildContent", (RenderFragment)(events =>
        {
            events.OpenComponent<UploaderEvents>(55);
            events.AddComponentParameter(56, "BeforeUpload", EventCallback.Factory.Create<BeforeUploadEventArgs>(this, BeforeUploadHandler));
            events.AddComponentParameter(57, "OnFailure", EventCallback.Factory.Create<FailureEventArgs>(this, ImageUploadFailed));
            events.AddComponentParameter(58, "Success", EventCallback.Factory.Create<SuccessEventArgs>(this, ImageUploadSuccess));
            events.AddComponentParameter(59, "OnRemove", EventCallback.Factory.Create<RemovingEventArgs>(this, ImageRemoved));
            // ValueChange is where the selected file is actually read; the other events only
            // toggle state.
            events.AddComponentParameter(60, "ValueChange", EventCallback.Factory.Create<UploadChangeEventArgs>(this, CategoryImageUpload));
            events.CloseComponent();
        }));
        content.CloseComponent();
        content.CloseElement();

        content.OpenElement(62, "div");
        content.AddAttribute(63, "class", "col-sm-6");

        content.OpenComponent<GridItem>(64);
        content.AddComponentParameter(65, "Name", TranslateTxt("Name"));
        content.AddAttribute(66, "ChildContent", (RenderFragment)(name =>
        {
            name.OpenElement(67, "div");
            name.AddAttribute(68, "style", "width:100%");
            name.OpenComponent<SfTooltip>(69);
            name.AddComponentParameter(70, "Position", tooltipPosition);
            name.AddComponentParameter(71, "Target", "#refdiv");
            // "Custom" means the tooltip never opens on hover or focus, only through OpenAsync in
            // CheckSaveCategory.
            name.AddComponentParameter(72, "OpensOn", "Custom");
            // CheckSaveCategory sets the message before calling OpenAsync, so the tooltip shows
            // the current error text.
            name.AddComponentParameter(73, "Content", CategoryNameErrorMsg);
            name.AddAttribute(74, "ChildContent", (RenderFragment)(input =>
            {
                input.OpenElement(75, "div");
                input.AddAttribute(76, "id", "refdiv");
                input.OpenComponent<SfTextBox>(77);
                input.AddComponentParameter(78, "HtmlAttributes", Max50Chars);
                input.AddComponentParameter(79, "Placeholder", TranslateTxt("Enter Category Name"));
                input.AddComponentParameter(80, "Value", Category.CategoryName);
                input.AddComponentParameter(81, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Category.CategoryName = value));
                input.AddComponentParameter(82, "ValueExpression", (Expression<Func<string>>)(() => Category.CategoryName));
                input.CloseComponent();
                input.CloseElement();
            }));
            // Captures the rendered tooltip so validation can open and close it.
            name.AddComponentReferenceCapture(83, reference => CategoryNameTooltip = (SfTooltip)reference);
            name.CloseComponent();
            name.CloseElement();
        }));
        content.CloseComponent();

        content.OpenComponent<GridItem>(85);
        content.AddComponentParameter(86, "Name", TranslateTxt("Foreign Name"));
        content.AddAttribute(87, "ChildContent", (RenderFragment)(foreignName =>
        {
            foreignName.OpenComponent<SfTextBox>(88);
            foreignName.AddComponentParameter(89, "HtmlAttributes", Max50Chars);
            foreignName.AddComponentParameter(90, "Placeholder", TranslateTxt("Enter Category Foreign Name"));
            foreignName.AddComponentParameter(91, "Value", Category.ForeignCategoryName);
            foreignName.AddComponentParameter(92, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Category.ForeignCategoryName = value));
            foreignName.AddComponentParameter(93, "ValueExpression", (Expression<Func<string>>)(() => Category.ForeignCategoryName));
            foreignName.CloseComponent();
        }));
        content.CloseComponent();

        content.OpenComponent<GridItem>(95);
        content.AddComponentParameter(96, "Name", TranslateTxt("Category Code"));
        content.AddAttribute(97, "ChildContent", (RenderFragment)(code =>
        {
            code.OpenElement(98, "div");
            code.AddAttribute(99, "style", "width:100%");
            code.OpenComponent<SfTooltip>(100);
            code.AddComponentParameter(101, "Position", tooltipPosition);
            code.AddComponentParameter(102, "Target", "#refdiv");
            code.AddComponentParameter(103, "OpensOn", "Custom");
            code.AddComponentParameter(104, "Content", CategoryCodeErrorMsg);
            code.AddAttribute(105, "ChildContent", (RenderFragment)(input =>
            {
                input.OpenElement(106, "div");
                input.AddAttribute(107, "id", "refdiv");
                // With generated codes, the disabled box only shows a placeholder explaining that
                // the code is assigned on save.
                var codePlaceholder = AutogenerateCode ? TranslateTxt("Code be auto generated after Saving") : TranslateTxt("Category Code");
                input.OpenComponent<SfTextBox>(108);
                input.AddComponentParameter(109, "Enabled", !AutogenerateCode);
                input.AddComponentParameter(110, "Placeholder", codePlaceholder);
                // Caps the code at 3 characters; together with the minimum check, a manual code is
                // 2 or 3 characters long.
                input.AddComponentParameter(111, "maxlength", "3");
                input.AddComponentParameter(112, "Value", Category.CategoryCode);
                input.AddComponentParameter(113, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Category.CategoryCode = value));
                input.AddComponentParameter(114, "ValueExpression", (Expression<Func<string>>)(() => Category.CategoryCode));
                input.CloseComponent();
                input.CloseElement();
            }));
            code.AddComponentReferenceCapture(115, reference => CategoryCodeTooltip = (SfTooltip)reference);
            code.CloseComponent();
            code.CloseElement();
        }));
        content.CloseComponent();

        content.OpenComponent<GridItem>(117);
        content.AddComponentParameter(118, "Name", TranslateTxt("Loyalty Points Percentage"));
        content.AddAttribute(119, "ChildContent", (RenderFragment)(loyalty =>
        {
            loyalty.OpenComponent<SfNumericTextBox<double>>(120);
            // The loyalty percentage is limited to the range 0 to 100.
            loyalty.AddComponentParameter(121, "Min", 0d);
            loyalty.AddComponentParameter(122, "Max", 100d);
            loyalty.AddComponentParameter(123, "Value", Category.RoyalityPtsPercentage);
            loyalty.AddComponentParameter(124, "ValueChanged", EventCallback.Factory.Create<double>(this, value => Category.RoyalityPtsPercentage = value));
            loyalty.AddComponentParameter(125, "ValueExpression", (Expression<Func<double>>)(() => Category.RoyalityPtsPercentage));
            loyalty.CloseComponent();
        }));
        content.CloseComponent();

        content.CloseElement();

        content.CloseElement();

        content.OpenElement(127, "div");
        content.AddAttribute(128, "class", "row");
        content.OpenElement(129, "div");
        content.AddAttribute(130, "class", "col-sm-12 d-flex gap-2");
        // The sales tax picker appears only for VAT-applicable companies, while the purchase tax
        // picker is always shown.
        if (ShowTaxes)
        {
            content.OpenComponent<GridItem>(131);
            content.AddComponentParameter(132, "Name", Dictionary.GetDictionaryValue("Sales Tax"));
            content.AddAttribute(133, "ChildContent", (RenderFragment)(salesTax =>
            {
                salesTax.OpenComponent<SearchTaxes>(134);
                salesTax.AddComponentParameter(135, "AllowNull", false);
                salesTax.AddComponentParameter(136, "TaxType", (byte?)1);
                salesTax.AddComponentParameter(137, "TaxId", Category.SalesTaxId);
                salesTax.AddComponentParameter(138, "TaxIdChanged", EventCallback.Factory.Create<byte?>(this, value => Category.SalesTaxId = value));
                salesTax.CloseComponent();
            }));
            content.CloseComponent();
        }
        content.OpenComponent<GridItem>(139);
        content.AddComponentParameter(140, "Name", Dictionary.GetDictionaryValue("Purchase Tax"));
        content.AddAttribute(141, "ChildContent", (RenderFragment)(purchaseTax =>
        {
            purchaseTax.OpenComponent<SearchTaxes>(142);
            purchaseTax.AddComponentParameter(143, "AllowNull", false);
            purchaseTax.AddComponentParameter(144, "TaxType", (byte?)2);
            purchaseTax.AddComponentParameter(145, "TaxId", Category.PurchaseTaxId);
            purchaseTax.AddComponentParameter(146, "TaxIdChanged", EventCallback.Factory.Create<byte?>(this, value => Category.PurchaseTaxId = value));
            purchaseTax.CloseComponent();
        }));
        content.CloseComponent();
        content.CloseElement();
        content.CloseElement();

        content.CloseElement();
    }

    /// <summary>
    /// The footer holds two buttons: Save, which runs SaveCategory, and Discard, which only hides
    /// the dialog.
    /// </summary>
    private void BuildDialogFooter(RenderTreeBuilder footer)
    {
        footer.OpenElement(148, "div");
        footer.AddAttribute(149, "class", "FlexEnd text-gap");

        footer.OpenComponent<MdButton>(150);
        footer.AddComponentParameter(151, "IconClass", "fa-solid fa-save");
        // Tied to DisableSave for uploads; repeated clicks during a save are stopped by the guard
        // inside SaveCategory instead.
        footer.AddComponentParameter(152, "IsDisabled", DisableSave);
        footer.AddComponentParameter(153, "OnClick", EventCallback.Factory.Create(this, SaveCategory));
        footer.AddAttribute(154, "ChildContent", (RenderFragment)(label =>
        {
            // Replaces the label with a spinner while a save is awaiting the service.
            if (_IsSavingInProgress)
            {
                label.OpenComponent<LoadingSpinner>(155);
                label.CloseComponent();
            }
            else
            {
                label.AddContent(156, TranslateTxt("Save"));
            }
        }));
        footer.CloseComponent();

        footer.OpenComponent<MdButton>(158);
        footer.AddComponentParameter(159, "IconClass", "fa-solid fa-times");
        footer.AddComponentParameter(160, "Color", MdButton.Colors.White);
        // Discard only hides the dialog; edits already written into Category are not reverted.
        footer.AddComponentParameter(161, "OnClick", EventCallback.Factory.Create(this, () => { DialogOpened = false; }));
        footer.AddAttribute(162, "ChildContent", (RenderFragment)(label => label.AddContent(163, TranslateTxt("Discard"))));
        footer.CloseComponent();

        footer.CloseElement();
    }

    #endregion
}
