/*
 * A Blazor page that lists screens in a Syncfusion grid, lets users add or edit them in batch
 * mode, and shows each screen's claims in a nested detail grid. OnInitializedAsync loads screens,
 * screen types and modules from moduleDictionaryService, and nothing inside the Perm component
 * renders until that load succeeds. Cell saves in the screen grid go to BeforeBatchAddHandler,
 * which either creates a screen with four default claims or updates an existing one. Cell saves in
 * a claims grid go to UpdateClaim. Adding or deleting a claim refetches the whole screen list, and
 * the permission dictionary from Perm decides which edit actions and button columns appear.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.Components.Dictionary;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Dictionary;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.DictionaryViewModels;

namespace GaldaTra.Common.Pages.Dictionaries;
/// <summary>
/// The page uses MainLayout and is reached at /BO/Screens.
/// </summary>
[Layout(typeof(MainLayout))]
[Route("/BO/Screens")]
public class Screens : ComponentBase
{
    [Inject]
    public ModuleDictionaryService moduleDictionaryService { get; set; } = null!;
 
    [Inject]
    public DictionaryService dictionaryService { get; set; } = null!;
    /// <summary>
    /// Data source of the screen grid. Reloads assign a new list rather than changing this one, so
    /// the grid sees a new reference on the next render.
    /// </summary>
    public List<ScreenViewModel> screens { get; set; } = new List<ScreenViewModel>();
    /// <summary>
    /// The screen most recently created by BeforeBatchAddHandler. Its ScreenCode is compared with
    /// incoming saves so that repeated cell saves of the same new row do not create the screen
    /// twice.
    /// </summary>
    public ScreenViewModel AddedScreen { get; set; } = new ScreenViewModel();
    /// <summary>
    /// Foreign data source for the Module column, matched on ModuleCode.
    /// </summary>
    public  List<ModuleViewModel> screenModules { get; set; } = new List<ModuleViewModel>();
    /// <summary>
    /// Foreign data source for the Screen Type column, matched on Id.
    /// </summary>
    public  List<ScreenTypeViewModel> screenTypes { get; set; } = new List<ScreenTypeViewModel>();
    /// <summary>
    /// Stays false until all three loads in OnInitializedAsync succeed. While it is false, the Perm
    /// child content renders nothing.
    /// </summary>
    public bool IsRender { get; set; } = false;
    /// <summary>
    /// The reference capture in BuildScreensGrid replaces this with the rendered grid. OnInput
    /// searches through that instance.
    /// </summary>
    public SfGrid<ScreenViewModel> SfGrid { get; set; } = new SfGrid<ScreenViewModel>();
    /// <summary>
    /// Every detail grid's reference capture writes here, so it ends up holding whichever claims
    /// grid rendered last.
    /// </summary>
    public SfGrid<ScreenClaimDto> ClaismGrid { get; set; } = new SfGrid<ScreenClaimDto>();
    /// <summary>
    /// Starts true so the spinner shows during loading. SpinnerDialogBox can change it back through
    /// ShowSpinnerChanged.
    /// </summary>
    public bool SpinnerVisible { get; set; } = true;

    /// <summary>
    /// The three loads run one after another. If any of them throws, only the message is written to
    /// the console: the spinner stays visible and IsRender stays false, so the page body never
    /// appears.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            screens = (await moduleDictionaryService.GetAllScreens()).ToList();
            screenTypes = (await moduleDictionaryService.GetScreenTypes()).ToList();
            screenModules = (await moduleDictionaryService.GetAllModules()).ToList();

            SpinnerVisible = false;
            IsRender = true;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
    }

    /// <summary>
    /// Runs on every keystroke in the toolbar search box and passes the current text to the grid's
    /// built-in search.
    /// </summary>
    public async void OnInput(InputEventArgs args)
    {
        await SfGrid.SearchAsync(args.Value);
    }


    /// <summary>
    /// Callback given to AddNewClaim. A null sequence becomes an empty list, so the grid always
    /// gets a non-null data source.
    /// </summary>
    public void ReloadList(IEnumerable<ScreenViewModel> NewScreens)
    {
        screens = (NewScreens ?? new List<ScreenViewModel>()).ToList();
    }
    /// <summary>
    /// Filled by the reference capture in BuildRenderTree. It is null until the first render
    /// completes.
    /// </summary>
    public AddNewClaim AddClaim { get; set; } = null!;
    /// <summary>
    /// Tells the dialog which screen the new claim belongs to before opening it. Once OpenDialog's
    /// task completes, all screens are refetched so the detail grids show the claims as stored.
    /// </summary>
    public async Task AddClaimCall(string ScreenCode)
    {
        AddClaim.ScreenCode = ScreenCode;
        await AddClaim.OpenDialog();
        screens = (await moduleDictionaryService.GetAllScreens()).ToList();
        
    }
    /// <summary>
    /// Removes the claim by its Id. It then reloads every screen, because each detail grid reads
    /// its rows from the parent's ScreenClaims.
    /// </summary>
    public async Task Delete(ScreenClaimDto screenClaim)
    {
        await moduleDictionaryService.DeleteScreenClaim(screenClaim.Id);
        screens = (await moduleDictionaryService.GetAllScreens()).ToList();
    }
    /// <summary>
    /// Sends the edited claim row as is and does not reload the screen list.
    /// </summary>
    public async Task UpdateClaim(CellSaveArgs<ScreenClaimDto> args)
    {
        await moduleDictionaryService.UpdateClaim(args.Data);
    }
    /// <summary>
    /// Called for each cell save in the screen grid. Nothing is stored unless ModuleCode,
    /// ScreenCode and ScreenName are all non-null and ScreenTypeId is 1 or 2, so a half-filled row
    /// is ignored until its last required cell is saved. Id below 1 selects creation and Id of 1 or
    /// more selects update. Example: a new row gets module, code "ABC", name "Orders" and type 1.
    /// The save that completes it creates the screen and writes back, say, Id 15, and later saves
    /// of that row take the update branch.
    /// </summary>
    public async Task BeforeBatchAddHandler(CellSaveArgs<ScreenViewModel> args)
    {
        if (args.Data.ModuleCode != null && args.Data.ScreenCode != null && args.Data.ScreenName != null && (args.Data.ScreenTypeId == 1 || args.Data.ScreenTypeId == 2) && args.Data.Id < 1)
        
        {
            // A save carrying the same code as the last created screen is skipped. This also means
            // a second new row with that same code is not created.
            if (AddedScreen.ScreenCode != args.Data.ScreenCode)
            {
                // Resets any negative placeholder Id to 0 before sending.
                args.Data.Id = 0;
                AddedScreen = await moduleDictionaryService.AddNewScreen(args.Data);
                // Later cell saves of this row then update the stored screen.
                args.Data.Id = AddedScreen.Id;


                // Builds the four default claims VIEW, ADD, EDIT and DELETE with ClaimTypeId 1 to
                // 4, each named after the screen, so "Orders" gives "View Orders", "Add Orders"
                // and so on. The local AddClaim here hides the AddClaim dialog property inside
                // this block.
                var ViewClaim = new ScreenClaimDto { Id = 0, ScreenCode = args.Data.ScreenCode, ClaimName = "View " + args.Data.ScreenName, ClaimType = "VIEW", ClaimTypeId = 1 };
                var AddClaim = new ScreenClaimDto { Id = 0, ScreenCode = args.Data.ScreenCode, ClaimName = "Add " + args.Data.ScreenName, ClaimType = "ADD", ClaimTypeId = 2 };
                var EditClaim = new ScreenClaimDto { Id = 0, ScreenCode = args.Data.ScreenCode, ClaimName = "Edit " + args.Data.ScreenName, ClaimType = "EDIT", ClaimTypeId = 3 };
                var DeleteClaim = new ScreenClaimDto { Id = 0, ScreenCode = args.Data.ScreenCode, ClaimName = "Delete " + args.Data.ScreenName, ClaimType = "DELETE", ClaimTypeId = 4 };

                // The four claims are added one after another, each awaited before the next.
                await moduleDictionaryService.AddNewScreenClaim(ViewClaim, 0);
                await moduleDictionaryService.AddNewScreenClaim(AddClaim, 0);
                await moduleDictionaryService.AddNewScreenClaim(EditClaim, 0);
                await moduleDictionaryService.AddNewScreenClaim(DeleteClaim, 0);
            }
        }
        else if (args.Data.ModuleCode != null && args.Data.ScreenCode != null && args.Data.ScreenName != null && (args.Data.ScreenTypeId == 1 || args.Data.ScreenTypeId == 2) && args.Data.Id >= 1)
        {
            // Sends the whole row to the service, not just the cell that changed.
            await moduleDictionaryService.UpdateScreen(args.Data);
        }
    }

    /// <summary>
    /// Renders three top-level components: the Perm wrapper around the page, the AddNewClaim dialog
    /// and the spinner.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Perm>(0);
        // Perm is given this screen code and passes a permission dictionary to its child content.
        // The keys EDIT, ADD and DELETE in that dictionary drive the grids below.
        builder.AddAttribute(1, "ScreenCode", "MVFHB");
        builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => pageBuilder =>
        {
            // Keeps the grids out of the tree until the data has loaded.
            if (!IsRender)
            {
                return;
            }
            pageBuilder.OpenComponent<PageTemplate>(3);
            pageBuilder.AddAttribute(4, "BodyPadding", "1rem");
            pageBuilder.AddAttribute(5, "TopLeft", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenElement(6, "h1");
                // The heading text is passed with the chosen dictionary to
                // DictionaryExtension.GetValueOrDefault, and whatever that returns is shown.
                headerBuilder.AddContent(7, DictionaryExtension.GetValueOrDefault(dictionaryService.ChosenDictionary, "Screens Claims"));
                headerBuilder.CloseElement();
            }));
            pageBuilder.AddAttribute(8, "BottomLeft", (RenderFragment)(subHeaderBuilder =>
            {
                subHeaderBuilder.OpenElement(9, "h3");
                subHeaderBuilder.AddContent(10, DictionaryExtension.GetValueOrDefault(dictionaryService.ChosenDictionary, "The following offers a convenient and efficient method to define page permissions."));
                subHeaderBuilder.CloseElement();
            }));
            // The page body is built by BuildScreensGrid, which receives the same permission
            // dictionary.
            pageBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(contentBuilder => BuildScreensGrid(contentBuilder, perms)));
            pageBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // The dialog sits outside Perm and the IsRender check, so its reference is captured even
        // before the data loads.
        builder.OpenComponent<AddNewClaim>(20);
        builder.AddAttribute(21, "ScreenViewModelParameter", EventCallback.Factory.Create<IEnumerable<ScreenViewModel>>(this, ReloadList));
        builder.AddComponentReferenceCapture(22, value => AddClaim = (AddNewClaim)value);
        builder.CloseComponent();

        builder.OpenComponent<SpinnerDialogBox>(30);
        // Two-way binding: the current flag is passed in, and changes from the dialog come back
        // through ShowSpinnerChanged.
        builder.AddAttribute(31, "ShowSpinner", SpinnerVisible);
        builder.AddAttribute(32, "ShowSpinnerChanged", EventCallback.Factory.Create<bool>(this, value => { SpinnerVisible = value; }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the screen grid with paging, sorting, Excel-style filtering, a column chooser and a
    /// search box. Each row expands into a claims grid.
    /// </summary>
    private void BuildScreensGrid(RenderTreeBuilder builder, Dictionary<string, string> perms)
    {
        builder.OpenComponent<SfGrid<ScreenViewModel>>(0);
        builder.AddAttribute(1, "DataSource", screens);
        builder.AddAttribute(2, "AllowPaging", true);
        builder.AddAttribute(3, "AllowSorting", true);
        builder.AddAttribute(4, "AllowFiltering", true);
        builder.AddAttribute(5, "ShowColumnChooser", true);
        // These are the grid's built-in toolbar items. The search box is added separately through
        // the SfToolbar below.
        builder.AddAttribute(6, "Toolbar", new List<string> { "Add", "ColumnChooser" });
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<GridFilterSettings>(10);
            gridBuilder.AddAttribute(11, "Type", Syncfusion.Blazor.Grids.FilterType.Excel);
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<SfToolbar>(20);
            gridBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(toolbarBuilder =>
            {
                toolbarBuilder.OpenComponent<ToolbarItems>(22);
                toolbarBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(itemsBuilder =>
                {
                    itemsBuilder.OpenComponent<ToolbarItem>(24);
                    itemsBuilder.AddAttribute(25, "Type", Syncfusion.Blazor.Navigations.ItemType.Input);
                    itemsBuilder.AddAttribute(26, "Align", ItemAlign.Right);
                    itemsBuilder.AddAttribute(27, "Template", (RenderFragment)(searchBuilder =>
                    {
                        searchBuilder.OpenComponent<SfTextBox>(28);
                        searchBuilder.AddAttribute(29, "Placeholder", "Search");
                        searchBuilder.AddAttribute(30, "Input", EventCallback.Factory.Create<InputEventArgs>(this, OnInput));
                        searchBuilder.CloseComponent();
                    }));
                    itemsBuilder.CloseComponent();
                }));
                toolbarBuilder.CloseComponent();
            }));
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridEditSettings>(40);
            // Each edit action is enabled only if its key is in perms. Batch mode with OnCellSave
            // means saving happens cell by cell in BeforeBatchAddHandler.
            gridBuilder.AddAttribute(41, "AllowEditing", perms.ContainsKey("EDIT"));
            gridBuilder.AddAttribute(42, "AllowAdding", perms.ContainsKey("ADD"));
            gridBuilder.AddAttribute(43, "AllowDeleting", perms.ContainsKey("DELETE"));
            gridBuilder.AddAttribute(44, "AllowEditOnDblClick", perms.ContainsKey("EDIT"));
            gridBuilder.AddAttribute(45, "Mode", Syncfusion.Blazor.Grids.EditMode.Batch);
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridEvents<ScreenViewModel>>(50);
            gridBuilder.AddAttribute(51, "OnCellSave", EventCallback.Factory.Create<CellSaveArgs<ScreenViewModel>>(this, BeforeBatchAddHandler));
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridColumns>(60);
            gridBuilder.AddAttribute(61, "ChildContent", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<GridColumn>(62);
                columnsBuilder.AddAttribute(63, "Field", "Id");
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(64);
                columnsBuilder.AddAttribute(65, "Field", "ScreenCode");
                columnsBuilder.AddAttribute(66, "HeaderText", "Screen Code");
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(67);
                columnsBuilder.AddAttribute(68, "Field", "ScreenName");
                columnsBuilder.AddAttribute(69, "HeaderText", "Screen Name");
                columnsBuilder.AddAttribute(70, "Visible", true);
                columnsBuilder.CloseComponent();

                // The row stores ModuleCode and the column shows the matching ModuleName from
                // screenModules.
                columnsBuilder.OpenComponent<GridForeignColumn<ModuleViewModel>>(71);
                columnsBuilder.AddAttribute(72, "HeaderText", "Module");
                columnsBuilder.AddAttribute(73, "ForeignDataSource", (IEnumerable<ModuleViewModel>)screenModules);
                columnsBuilder.AddAttribute(74, "ForeignKeyField", "ModuleCode");
                columnsBuilder.AddAttribute(75, "ForeignKeyValue", "ModuleName");
                columnsBuilder.AddAttribute(76, "Field", "ModuleCode");
                columnsBuilder.CloseComponent();

                // The row's ScreenTypeId is matched to ScreenTypeViewModel.Id, and the column
                // shows ScreenTypeName.
                columnsBuilder.OpenComponent<GridForeignColumn<ScreenTypeViewModel>>(77);
                columnsBuilder.AddAttribute(78, "HeaderText", "Screen Type");
                columnsBuilder.AddAttribute(79, "ForeignDataSource", (IEnumerable<ScreenTypeViewModel>)screenTypes);
                columnsBuilder.AddAttribute(80, "ForeignKeyField", "Id");
                columnsBuilder.AddAttribute(81, "ForeignKeyValue", "ScreenTypeName");
                columnsBuilder.AddAttribute(82, "Field", "ScreenTypeId");
                columnsBuilder.CloseComponent();

                // The Add Permission column exists only when the user holds ADD.
                if (perms.ContainsKey("ADD"))
                {
                    columnsBuilder.OpenComponent<GridColumn>(83);
                    columnsBuilder.AddAttribute(84, "Template", (RenderFragment<object>)(context => buttonBuilder =>
                    {
                        // If the template context is not a ScreenViewModel, an empty model is used
                        // instead, and the button then passes that model's default ScreenCode.
                        var screen = context as ScreenViewModel ?? new ScreenViewModel();
                        buttonBuilder.OpenComponent<SfButton>(85);
                        buttonBuilder.AddAttribute(86, "CssClass", "e-flat");
                        // The lambda captures this row's screen, so each button opens the dialog
                        // for its own screen code.
                        buttonBuilder.AddAttribute(87, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddClaimCall(screen.ScreenCode)));
                        buttonBuilder.AddAttribute(88, "IsToggle", true);
                        buttonBuilder.AddAttribute(89, "IsPrimary", true);
                        buttonBuilder.AddAttribute(90, "ChildContent", (RenderFragment)(labelBuilder =>
                        {
                            labelBuilder.AddMarkupContent(91, "<span class=\"fas fa-plus\"></span> Add Permission");
                        }));
                        buttonBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();
                }
            }));
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridTemplates>(100);
            // Each expanded row gets its own claims grid built from that row's screen.
            gridBuilder.AddAttribute(101, "DetailTemplate", (RenderFragment<object>)(context => detailBuilder =>
            {
                var screen = context as ScreenViewModel ?? new ScreenViewModel();
                BuildClaimsGrid(detailBuilder, screen, perms);
            }));
            gridBuilder.CloseComponent();
        }));
        // Keeps the rendered grid in SfGrid so that OnInput can search it.
        builder.AddComponentReferenceCapture(8, value => SfGrid = (SfGrid<ScreenViewModel>)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the claims grid for one screen from screen.ScreenClaims. Edit rights come from the
    /// same perms as the parent grid, and each cell save is sent to UpdateClaim.
    /// </summary>
    private void BuildClaimsGrid(RenderTreeBuilder builder, ScreenViewModel screen, Dictionary<string, string> perms)
    {
        builder.OpenComponent<SfGrid<ScreenClaimDto>>(0);
        builder.AddAttribute(1, "AllowSorting", true);
        builder.AddAttribute(2, "DataSource", (IEnumerable<ScreenClaimDto>)screen.ScreenClaims);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<GridEditSettings>(10);
            gridBuilder.AddAttribute(11, "AllowEditing", perms.ContainsKey("EDIT"));
            gridBuilder.AddAttribute(12, "AllowAdding", perms.ContainsKey("ADD"));
            gridBuilder.AddAttribute(13, "AllowDeleting", perms.ContainsKey("DELETE"));
            gridBuilder.AddAttribute(14, "AllowEditOnDblClick", perms.ContainsKey("EDIT"));
            gridBuilder.AddAttribute(15, "Mode", Syncfusion.Blazor.Grids.EditMode.Batch);
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridEvents<ScreenClaimDto>>(20);
            gridBuilder.AddAttribute(21, "OnCellSave", EventCallback.Factory.Create<CellSaveArgs<ScreenClaimDto>>(this, UpdateClaim));
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridColumns>(30);
            gridBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<GridColumn>(32);
                columnsBuilder.AddAttribute(33, "Field", "ClaimType");
                // Claim type is fixed when the claim is created and cannot be edited here.
                columnsBuilder.AddAttribute(34, "AllowEditing", false);
                columnsBuilder.AddAttribute(35, "HeaderText", "Claim Type");
                columnsBuilder.AddAttribute(36, "Visible", true);
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(40);
                columnsBuilder.AddAttribute(41, "Field", "ClaimName");
                columnsBuilder.AddAttribute(42, "HeaderText", "Claim Name");
                columnsBuilder.AddAttribute(43, "Visible", true);
                // The edit template writes typed text straight into the row's ClaimName.
                // UpdateClaim then sends that row when the cell is saved.
                columnsBuilder.AddAttribute(44, "EditTemplate", (RenderFragment<object>)(editContext => editBuilder =>
                {
                    var claim = editContext as ScreenClaimDto ?? new ScreenClaimDto();
                    editBuilder.OpenComponent<SfTextBox>(45);
                    editBuilder.AddAttribute(46, "Value", claim.ClaimName);
                    editBuilder.AddAttribute(47, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { claim.ClaimName = value; }));
                    editBuilder.AddAttribute(48, "ValueExpression", (Expression<Func<string>>)(() => claim.ClaimName));
                    editBuilder.CloseComponent();
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(50);
                columnsBuilder.AddAttribute(51, "Field", "FxClaimName");
                columnsBuilder.AddAttribute(52, "HeaderText", "Fx Claim Name");
                columnsBuilder.AddAttribute(53, "Visible", true);
                // Same binding as ClaimName, applied to FxClaimName.
                columnsBuilder.AddAttribute(54, "EditTemplate", (RenderFragment<object>)(editContext => editBuilder =>
                {
                    var claim = editContext as ScreenClaimDto ?? new ScreenClaimDto();
                    editBuilder.OpenComponent<SfTextBox>(55);
                    editBuilder.AddAttribute(56, "Value", claim.FxClaimName);
                    editBuilder.AddAttribute(57, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { claim.FxClaimName = value; }));
                    editBuilder.AddAttribute(58, "ValueExpression", (Expression<Func<string>>)(() => claim.FxClaimName));
                    editBuilder.CloseComponent();
                }));
                columnsBuilder.CloseComponent();

                // The delete button column appears only when the user holds DELETE.
                if (perms.ContainsKey("DELETE"))
                {
                    columnsBuilder.OpenComponent<GridColumn>(60);
                    columnsBuilder.AddAttribute(61, "Field", "Id");
                    columnsBuilder.AddAttribute(62, "AllowEditing", false);
                    columnsBuilder.AddAttribute(63, "Template", (RenderFragment<object>)(rowContext => deleteBuilder =>
                    {
                        var claim = rowContext as ScreenClaimDto ?? new ScreenClaimDto();
                        deleteBuilder.OpenComponent<SfButton>(64);
                        // Each button deletes its own row's claim, which then triggers a full
                        // screen reload.
                        deleteBuilder.AddAttribute(65, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Delete(claim)));
                        deleteBuilder.AddAttribute(66, "IconCss", "e-icons e-delete colorBlue");
                        deleteBuilder.AddAttribute(67, "CssClass", "e-flat");
                        deleteBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();
                }
            }));
            gridBuilder.CloseComponent();
        }));
        // This runs for every expanded row, so ClaismGrid is overwritten by the last claims grid
        // rendered.
        builder.AddComponentReferenceCapture(4, value => ClaismGrid = (SfGrid<ScreenClaimDto>)value);
        builder.CloseComponent();
    }
}
