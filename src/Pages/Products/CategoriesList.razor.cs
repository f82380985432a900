/*
 * Renders the back-office category tree page: it loads all categories into a flat list and hands
 * it to a Syncfusion tree grid, which nests rows by Id and ParentId. The whole markup is built by
 * hand in BuildRenderTree. A Perm component supplies a permission dictionary whose ADD, EDIT and
 * DELETE keys decide which toolbar and row buttons appear and what the grid allows. Adding and
 * editing go through ProductCategoryEditDialog, whose CategorySaved callback reloads the list via
 * Refreshgrid. Deleting takes two steps: onToggleClickDelete_Resolved checks for children and
 * product usages, stores Id and Name, and opens a modal whose OK button runs OkClick on the stored
 * Id.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.TreeGrid;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Buttons;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SoldaRa.PointOfSale;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.ProductComponents;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Shared;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.Categories;
using GaldaTra.Common.Services.Product;
using Syncfusion.Blazor.Popups;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Grids;

namespace GaldaTra.Common.Pages.Products
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/Categories")]
    public class CategoriesList : ComponentBase
    {
        [Inject] public LanguageHelper _languageHelper { get; set; } = default!;

        [Inject] public CategoriesService CategoriesService { get; set; } = default!;

        /// <summary>
        /// Receives the cascading error handler; every catch block on this page passes the
        /// exception to its ProcessError instead of rethrowing.
        /// </summary>
        [CascadingParameter] public Error? Error { get; set; } = new();

        [Inject] public DictionaryService DictionaryService { get; set; } = null!;

        /// <summary>
        /// Flat list of the categories returned by the service. The tree grid builds the hierarchy
        /// from it, and the delete check scans it for rows whose ParentId equals the category being
        /// deleted. Every reload assigns a new list rather than changing this one.
        /// </summary>
        public List<CategoriesDto> CategoriesListDto { get; set; } = new List<CategoriesDto>();

        /// <summary>
        /// Replaced by the rendered grid through the reference capture in BuildCategoriesGrid;
        /// OnSearch and Refreshgrid call methods on it, so they rely on the page having rendered
        /// once.
        /// </summary>
        public SfTreeGrid<CategoriesDto> CategoriesGrid { get; set; } = new SfTreeGrid<CategoriesDto> { };

        /// <summary>
        /// Replaced by the rendered confirmation modal through the reference capture in
        /// BuildDeleteDialog.
        /// </summary>
        public SfDialog Dialog { get; set; } = new SfDialog();

        /// <summary>
        /// Captured from each rendered delete button, so after a render it holds whichever row's
        /// button was captured last.
        /// </summary>
        public SfButton DeleteBtnResolved { get; set; } = new SfButton { };

        /// <summary>
        /// Replaced by the rendered edit dialog through the reference capture in BuildPageContent;
        /// CategoryEditor opens it.
        /// </summary>
        public ProductCategoryEditDialog CategoryEditDialog { get; set; } = new();

        [Inject] public IToastService? ToastService { get; set; }

        /// <summary>
        /// Two-way bound to SpinnerDialogBox; starts true so the spinner shows until
        /// OnInitializedAsync finishes loading.
        /// </summary>
        public bool SpinnerVisible { get; set; } = true;

        public string searchString { get; set; } = string.Empty;

        /// <summary>
        /// Name of the category pending deletion, shown in the confirmation text built by
        /// BuildDeleteDialog.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Stays false until the dictionary and category list have loaded, so BuildRenderTree emits
        /// only the style blocks and no Translate call runs before the screen dictionary is
        /// prepared. It stays false if loading throws.
        /// </summary>
        public bool renderPage { get; set; } = false;

        /// <summary>
        /// Looks up the display string for a key in the dictionary of ScreenCode; the keys used on
        /// this page are the English phrases passed in by the markup.
        /// </summary>
        public string Translate(string key) => DictionaryService.GetDictionaryValue(key, ScreenCode);

        public int ScreenCode { get; set; } = 37;

        #region Initialization

        /// <summary>
        /// Prepares the screen dictionary before loading categories, so translations are ready when
        /// renderPage becomes true. On any failure the spinner stays visible and the exception goes
        /// to the cascading error handler.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                await DictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
                CategoriesListDto = (await CategoriesService.GetCategories()).ToList();
                renderPage = true;
                SpinnerVisible = false;
            }
            catch (Exception ex)
            {
                await Error!.ProcessError(ex);
            }
        }

        #endregion

        #region grid events

        /// <summary>
        /// Picks a cell CSS class per category. A row without ParentId gets main-Category;
        /// otherwise an even CategoryLevel gives sub-Category and an odd one sub-sub-Category. For
        /// example, ParentId set with level 2 gives sub-Category and level 3 gives
        /// sub-sub-Category, while a root row is main-Category whatever its level. The classes'
        /// colours and padding are defined in the style block of BuildRenderTree.
        /// </summary>
        public void QueryCellInfoHandler(QueryCellInfoEventArgs<CategoriesDto> args)
        {
            if (args.Data.ParentId == null)
            {
                args.Cell.AddClass(new string[] { "main-Category" });
            }
            else if (args.Data.ParentId != null && (args.Data.CategoryLevel % 2) == 0)
            {
                args.Cell.AddClass(new string[] { "sub-Category" });
            }
            else if ((args.Data.CategoryLevel % 2) == 1)
            {
                args.Cell.AddClass(new string[] { "sub-sub-Category" });
            }
        }

        #endregion

        #region Category Dialog Logic

        /// <summary>
        /// Single entry point to the edit dialog: (null, null) starts a top-level category, (null,
        /// id) starts a child of that id, and (category, null) edits the given category, matching
        /// the toolbar and row buttons.
        /// </summary>
        public async Task CategoryEditor(CategoriesDto? category, int? ParentId)
        {
            await CategoryEditDialog.OpenDialog(category, ParentId);
        }

        #endregion

        #region Delete Dialog Logic

        /// <summary>
        /// Runs two guards before the confirmation opens. The first checks the loaded list for a
        /// row whose ParentId is this category's Id, so a parent is refused without a service call.
        /// The second asks the service how many products use the category; any count above zero,
        /// say 3, produces a warning stating 3 products. Only when both guards pass are Id and Name
        /// stored and the modal shown.
        /// </summary>
        public async void onToggleClickDelete_Resolved(MouseEventArgs args, CategoriesDto tick)
        {
            try
            {
                if (CategoriesListDto.Any(c => c.ParentId == tick.Id))
                {
                    ToastService!.ShowWarning($"{Translate("Cannot Delete")} {tick.CategoryName}! {Translate("Because it has Sub-Categories")}");
                    return;
                }
                var noUsages = await CategoriesService.CategoryUsage(tick.Id);

                if (noUsages > 0)
                {
                    ToastService!.ShowWarning($"{tick.CategoryName} {Translate("Cannot be Deleted")}, {noUsages} {Translate("products are under this category")}");
                    return;
                }
                // Set before ShowAsync so the dialog text renders this Name and OkClick deletes
                // this Id.
                Id = tick.Id;
                Name = tick.CategoryName;
                await Dialog.ShowAsync(null);
            }
            catch (Exception ex)
            {
                await Error!.ProcessError(ex);
            }
        }

        /// <summary>
        /// Id of the category confirmed for deletion; written by onToggleClickDelete_Resolved and
        /// read by OkClick.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Deletes the stored Id, then reloads the whole list from the service rather than removing
        /// the row locally. StateHasChanged goes through InvokeAsync so the re-render is dispatched
        /// on the renderer's context. The dialog is hidden only after these steps succeed; on
        /// failure it stays open while the error is processed.
        /// </summary>
        public async void OkClick()
        {
            try
            {
                await CategoriesService.DeleteCategory(Id);
                CategoriesListDto = (await CategoriesService.GetCategories()).ToList();
                ToastService!.ShowSuccess(Translate("Category successfully deleted"));
                await InvokeAsync(StateHasChanged);
                await Dialog.HideAsync();
            }
            catch (Exception ex)
            {
                await Error!.ProcessError(ex);
            }
        }

        /// <summary>
        /// Closes the modal without clearing Id or Name; the next delete click overwrites both.
        /// </summary>
        public void CancelClick()
        {
            Dialog.HideAsync();
        }

        #endregion

        #region search

        /// <summary>
        /// Applies the text as a grid search. An empty string also clears filtering and collapses
        /// the tree back to its top rows. Any other text expands every row, so matches nested under
        /// collapsed parents become visible.
        /// </summary>
        public async void OnSearch(string args)
        {
            await CategoriesGrid.SearchAsync(args);
            if (string.IsNullOrEmpty(args))
            {
                await CategoriesGrid.ClearFilteringAsync();
                await CategoriesGrid.CollapseAllAsync();
            }
            else
            {
                await CategoriesGrid.ExpandAllAsync();
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Invoked through the edit dialog's CategorySaved callback. It reloads the list from the
        /// service, asks the grid to refresh, then re-renders the page so the saved category's data
        /// and position appear.
        /// </summary>
        public async Task Refreshgrid()
        {
            try
            {
                CategoriesListDto = (await CategoriesService.GetCategories()).ToList();
                await CategoriesGrid.RefreshAsync();
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {
                await Error!.ProcessError(ex);
            }

        }

        #endregion

        #region Rendering

        /// <summary>
        /// The Perm component, given the screen code ICAT, calls back with a permission dictionary,
        /// and the page content is built inside that callback so every button and grid setting can
        /// read it. The delete dialog and spinner sit outside Perm. The style blocks are emitted on
        /// every render, including before loading finishes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (renderPage)
            {
                builder.OpenComponent<Perm>(0);
                builder.AddAttribute(1, "ScreenCode", "ICAT");
                builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => content => BuildPageContent(content, perms)));
                builder.CloseComponent();

                BuildDeleteDialog(builder);

                builder.OpenComponent<SpinnerDialogBox>(3);
                builder.AddAttribute(4, "ShowSpinner", SpinnerVisible);
                // Writes back the spinner's own visibility change so SpinnerVisible stays in step
                // with the component.
                builder.AddAttribute(5, "ShowSpinnerChanged", EventCallback.Factory.Create<bool>(this, value => SpinnerVisible = value));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(6, "<style>\n\n    .search-bar {\n        width: 23rem;\n    }\n\n    .e-treegrid .e-gridheader .e-columnheader {\n        display: none;\n    }\n\n    .master-grid {\n        white-space: normal;\n        display: grid;\n        grid-template-columns: repeat(3,250px);\n        align-items: baseline;\n        text-align: center;\n    }\n\n    .e-treegrid .e-rowcell:not(.e-gridclip) .e-treecolumn-container span.e-treecell {\n        display: grid !important;\n    }\n\n    .e-treegrid .e-treecolumn-container span {\n        display: inline-grid;\n        align-items: flex-end;\n    }\n\n    .e-treegrid .e-treegridexpand, .e-treegrid .e-treegridcollapse {\n        color: #6c757d;\n        cursor: pointer;\n        font-size: 3rem;\n        height: 2rem;\n        padding: 0;\n        text-align: center;\n        vertical-align: bottom;\n        width: 2rem;\n    }\n\n    .FlexEnd {\n        display: flex;\n        justify-content: flex-end;\n    }\n\n    .FlexStart {\n        display: flex;\n        justify-content: space-around;\n    }\n\n    .FlexCenter {\n        display: flex;\n        justify-content: center;\n        align-items: flex-start;\n        align-content: center;\n        flex-direction: column;\n    }\n\n    .AlignCenter {\n        display: flex;\n        justify-content: center;\n        align-items: center;\n        align-content: center;\n        flex-direction: column;\n    }\n\n    .grid-item {\n        width: 100%;\n    }\n\n    .e-treegrid .e-gridcontent .e-rowcell.main-Category {\n        background-color: white !important;\n    }\n\n    .e-treegrid .e-gridcontent .e-rowcell.sub-Category {\n        background-color: #eaf6ff !important;\n        padding-left: 1rem;\n        padding-right: 1rem;\n    }\n\n    .e-treegrid .e-gridcontent .e-rowcell.sub-sub-Category {\n        background-color: #f5faff !important;\n        padding-left: 1.5rem;\n        padding-right: 1.5rem;\n    }\n\n</style>\n\n");
            // Narrow screens override the three-column master-grid layout from the block above:
            // one column up to 400px wide, and two 200px columns from 401px to 700px.
            builder.AddMarkupContent(7, "<style media=\"only screen and (max-width: 400px)\">\n    .master-grid {\n        grid-template-columns: repeat(1,1fr);\n    }\n</style>\n\n");
            builder.AddMarkupContent(8, "<style media=\"screen and ( max-width: 700px) and (min-width: 401px)\">\n    .master-grid {\n        grid-template-columns: repeat(2,200px);\n    }\n</style>");
        }

        /// <summary>
        /// Fills PageTemplate's three top slots with the add button (ADD permission only), the
        /// title and the search bar, and puts the tree grid in its body. The edit dialog is
        /// rendered after the template, and its captured reference is what CategoryEditor uses.
        /// </summary>
        private void BuildPageContent(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            builder.OpenComponent<PageTemplate>(0);

            builder.AddAttribute(1, "TopLeft", (RenderFragment)(top =>
            {
                if (perms.ContainsKey("ADD"))
                {
                    top.OpenComponent<SfButton>(0);
                    top.AddAttribute(1, "IsPrimary", true);
                    top.AddAttribute(2, "IconCss", "fa-solid fa-plus fa-solid-white");
                    top.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CategoryEditor(null, null)));
                    top.AddAttribute(4, "ChildContent", (RenderFragment)(label => label.AddContent(0, Translate("Add New Category"))));
                    top.CloseComponent();
                }
            }));

            builder.AddAttribute(2, "TopCenter", (RenderFragment)(top =>
            {
                top.OpenElement(0, "h1");
                top.AddContent(1, Translate("Categories"));
                top.CloseElement();
            }));

            builder.AddAttribute(3, "TopRight", (RenderFragment)(top =>
            {
                top.OpenComponent<SearchBar2>(0);
                top.AddAttribute(1, "PlaceHolder", Translate("Search Categories By Name"));
                // Passes each changed search text to OnSearch.
                top.AddAttribute(2, "OnChange", EventCallback.Factory.Create<string>(this, OnSearch));
                top.CloseComponent();
            }));

            builder.AddAttribute(4, "ChildContent", (RenderFragment)(body => BuildCategoriesGrid(body, perms)));
            builder.CloseComponent();

            builder.AddMarkupContent(5, "\n\n        ");
            builder.OpenComponent<ProductCategoryEditDialog>(6);
            builder.AddAttribute(7, "CategorySaved", EventCallback.Factory.Create<CategoriesDto>(this, Refreshgrid));
            builder.AddComponentReferenceCapture(8, value => CategoryEditDialog = (ProductCategoryEditDialog)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Configures the tree grid over CategoriesListDto, nesting rows through the Id and
        /// ParentId mappings. Double-click editing is off, so changes go through the row buttons,
        /// and the edit, add and delete flags follow the permission keys. Pages show 10 rows by
        /// default, with 5 pager buttons and a choice of 5, 10, 20 or 50 rows.
        /// </summary>
        private void BuildCategoriesGrid(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            builder.OpenComponent<SfTreeGrid<CategoriesDto>>(0);
            builder.AddAttribute(1, "DataSource", (IEnumerable<CategoriesDto>)CategoriesListDto);
            builder.AddAttribute(2, "AllowSorting", true);
            builder.AddAttribute(3, "IdMapping", "Id");
            builder.AddAttribute(4, "ParentIdMapping", "ParentId");
            builder.AddAttribute(5, "EnableCollapseAll", true);
            builder.AddAttribute(6, "AllowPaging", true);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<TreeGridEditSettings>(0);
                grid.AddAttribute(1, "AllowEditOnDblClick", false);
                grid.AddAttribute(2, "AllowEditing", perms.ContainsKey("EDIT"));
                grid.AddAttribute(3, "AllowAdding", perms.ContainsKey("ADD"));
                grid.AddAttribute(4, "AllowDeleting", perms.ContainsKey("DELETE"));
                grid.CloseComponent();

                grid.OpenComponent<TreeGridPageSettings>(5);
                grid.AddAttribute(6, "PageCount", 5);
                grid.AddAttribute(7, "PageSize", 10);
                grid.AddAttribute(8, "PageSizes", (object)new string[] { "5", "10", "20", "50" });
                grid.CloseComponent();

                grid.OpenComponent<TreeGridEvents<CategoriesDto>>(9);
                // Runs QueryCellInfoHandler for each cell so rows are styled by their depth.
                grid.AddAttribute(10, "QueryCellInfo", EventCallback.Factory.Create<QueryCellInfoEventArgs<CategoriesDto>>(this, QueryCellInfoHandler));
                grid.CloseComponent();

                grid.OpenComponent<TreeGridSearchSettings>(11);
                // Search is case-insensitive and matches on contains; hierarchy mode Both keeps
                // the parents and children of each matching row in view, which OnSearch's
                // ExpandAllAsync then reveals.
                grid.AddAttribute(12, "HierarchyMode", FilterHierarchyMode.Both);
                grid.AddAttribute(13, "IgnoreCase", true);
                grid.AddAttribute(14, "Operator", Syncfusion.Blazor.Operator.Contains);
                grid.CloseComponent();

                grid.OpenComponent<TreeGridColumns>(15);
                grid.AddAttribute(16, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<TreeGridColumn>(0);
                    columns.AddAttribute(1, "Field", "DisplayName");
                    // The only column shows DisplayName through BuildCategoryCell, with the row
                    // passed in as object.
                    columns.AddAttribute(2, "Template", (RenderFragment<object>)(context => cell => BuildCategoryCell(cell, context, perms)));
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(8, value => CategoriesGrid = (SfTreeGrid<CategoriesDto>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws one row as a three-part master-grid: an image, the bold DisplayName and the action
        /// buttons. A context that is not a CategoriesDto falls back to an empty one. The image
        /// source is ImageBase64 only when ImagePath is non-empty; otherwise it is NoImage.jpg.
        /// </summary>
        private void BuildCategoryCell(RenderTreeBuilder builder, object context, Dictionary<string, string> perms)
        {
            var category = context as CategoriesDto ?? new CategoriesDto();
            var imageSource = "NoImage.jpg";
            if (!string.IsNullOrEmpty(category.ImagePath))
            {
                imageSource = category.ImageBase64;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "master-grid");

            builder.OpenElement(2, "div");
            builder.OpenElement(3, "img");
            builder.AddAttribute(4, "src", imageSource);
            builder.AddAttribute(5, "width", "70");
            builder.AddAttribute(6, "height", "70");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.OpenElement(8, "b");
            builder.AddContent(9, category.DisplayName);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            if (perms.ContainsKey("ADD"))
            {
                builder.OpenComponent<SfButton>(11);
                builder.AddAttribute(12, "CssClass", "e-flat");
                // Passes this row's Id as the parent so the dialog creates a subcategory under it.
                builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CategoryEditor(null, category.Id)));
                builder.AddAttribute(14, "IsToggle", true);
                builder.AddAttribute(15, "IsPrimary", true);
                builder.AddAttribute(16, "ChildContent", (RenderFragment)(label =>
                {
                    label.AddMarkupContent(0, "<span class=\"fas fa-plus\"></span> ");
                    label.AddContent(1, Translate("Add Child"));
                }));
                builder.CloseComponent();
            }
            if (perms.ContainsKey("EDIT"))
            {
                builder.OpenComponent<SfButton>(17);
                builder.AddAttribute(18, "CssClass", "e-flat ");
                builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CategoryEditor(category, null)));
                builder.AddAttribute(20, "IsToggle", true);
                builder.AddAttribute(21, "IsPrimary", true);
                builder.AddAttribute(22, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(0, "<span class=\"fas fa-pen\"></span>")));
                builder.CloseComponent();
            }
            if (perms.ContainsKey("DELETE"))
            {
                builder.OpenComponent<SfButton>(23);
                builder.AddAttribute(24, "CssClass", "e-flat e-danger");
                // The lambda captures this row's category, so the delete guards run on the clicked
                // row.
                builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs args) => onToggleClickDelete_Resolved(args, category)));
                builder.AddAttribute(26, "IsToggle", true);
                builder.AddAttribute(27, "IsPrimary", true);
                builder.AddAttribute(28, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(0, "<i class=\"fa-solid fa-trash-can\"></i>")));
                builder.AddComponentReferenceCapture(29, value => DeleteBtnResolved = (SfButton)value);
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Declares the confirmation modal as hidden; onToggleClickDelete_Resolved opens it through
        /// the captured reference with ShowAsync. Its text reads Name at render time, so it shows
        /// the category stored just before opening. OK runs OkClick and Cancel runs CancelClick.
        /// </summary>
        private void BuildDeleteDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "Width", "250px");
            builder.AddAttribute(2, "Visible", false);
            builder.AddAttribute(3, "ShowCloseIcon", true);
            builder.AddAttribute(4, "IsModal", true);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(0);
                dialog.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(0, Translate("Delete Record"))));
                dialog.AddAttribute(2, "Content", (RenderFragment)(content =>
                {
                    content.AddContent(0, Translate("Are you sure you want to delete"));
                    content.AddContent(1, " ");
                    content.AddContent(2, Name);
                    content.AddContent(3, " ?");
                }));
                dialog.CloseComponent();

                dialog.OpenComponent<DialogButtons>(3);
                dialog.AddAttribute(4, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(0);
                    buttons.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OkClick));
                    buttons.AddAttribute(2, "Content", Translate("OK"));
                    buttons.AddAttribute(3, "IsPrimary", true);
                    buttons.CloseComponent();

                    buttons.OpenComponent<DialogButton>(4);
                    buttons.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelClick));
                    buttons.AddAttribute(6, "Content", Translate("Cancel"));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(6, value => Dialog = (SfDialog)value);
            builder.CloseComponent();
        }

        #endregion

    }
}
