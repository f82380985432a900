/*
 * Renders a back-office page that lists point-of-sale permissions in a grid and lets users holding
 * the EDIT permission assign roles to each one through an edit dialog. On initialization the
 * screen dictionary is loaded and the first page of permissions is fetched, and only then does
 * IsRender let the body render. Search restarts paging from page one, while an observed sentinel
 * below the grid calls GetNextSet to append later pages. When a dialog opens, the row's roles are
 * snapshotted into Copy. AddRole and RemoveRole change the row directly, Save sends it to the
 * service, and Cancel restores the roles from the snapshot.
 */
using Blazored.Toast.Services;
using Ljbc1994.Blazor.IntersectionObserver;
using Ljbc1994.Blazor.IntersectionObserver.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Linq;
using System.Security.Claims;
using SoldaRa.PointOfSale;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.RequestViewModel;

namespace GaldaTra.Common.Pages.PointofSales;

[Layout(typeof(MainLayout))]
[Route("/BO/Permissions")]

[Authorize]

public class PosPermissions : ComponentBase
{
    /// <summary>
    /// Added as raw markup after the Perm component on every render, so these classes apply across
    /// the page, including user-tag for the role chips in the Roles column.
    /// </summary>
    private const string Styles = "<style>\n    .blue-button {\n        background-color: #2699FB;\n        color: white;\n        border: none;\n        font-size: 1.2rem;\n        padding: 0.8rem 0.8rem;\n        box-shadow: 0px 3px 6px #00000029;\n        border-radius: 0.6rem;\n        font-weight: bold;\n        text-decoration: none;\n    }\n\n        .blue-button:hover {\n            background-color: #0062b5;\n            color: white !important\n        }\n\n    .title {\n        font-weight: bold;\n        color: #606060;\n    }\n\n    .user-tag {\n        font-size: 1.3rem;\n        background-color: #F5F6FA;\n        border-radius: 1rem;\n        word-break: keep-all;\n        word-wrap: normal;\n        margin: 0 0.2rem;\n        padding: 0.2rem 0.3rem;\n        border: 2px solid #BCE0FD;\n    }\n\n    .no-space {\n        margin: 2px 0 !important;\n        padding: 0;\n    }\n</style>";

    [Inject]
    public PosPermissionService PosPermissionService { get; set; }
    
    [Inject]
    public DictionaryService dictionaryService { get; set; }
    
    [Inject]
    public Helper.LanguageHelper _languageHelper { get; set; }
    
    [Inject]
    public IToastService toastService { get; set; }

    public SfGrid<PosPermissionView> Grid { get; set; }
    /// <summary>
    /// Starts with one default entry. GetPosPermissions drops any entry whose PermName and
    /// ForeignPermName are both null or empty, so this entry goes on the first load unless its
    /// defaults set a name.
    /// </summary>
    public List<PosPermissionView> Permissions { get; set; } = new List<PosPermissionView>() { new() };
    /// <summary>
    /// Paging metadata from the most recent response; its HasNext decides whether GetNextSet
    /// fetches anything.
    /// </summary>
    public SoldaRa.Shared.ResponseDto.MetaData metaData { get; set; } = new();
    /// <summary>
    /// Shared request state: GetNextSet advances PageNumber and Search resets it, and the search
    /// bar writes SearchString, so every fetch sends the current filter and page.
    /// </summary>
    public PaginationParams Params { get; set; } = new();
    /// <summary>
    /// Stays false until the first page has loaded, and the Perm content renders nothing while it
    /// is false.
    /// </summary>
    public bool IsRender { get; set; }
    /// <summary>
    /// Snapshot of the row being edited, taken in OnActionComplete; its cloned Roles let Cancel
    /// undo changes made in the dialog.
    /// </summary>
    public PosPermissionView Copy { get; set; } = new();
    /// <summary>
    /// Screen identifier given to the dictionary service when preparing and looking up this page's
    /// translated strings.
    /// </summary>
    public int ScreenCode { get; set; } = 242;
  

    protected override async Task OnInitializedAsync()
    {
        // Prepared before any data is fetched, since every label on the page is looked up through
        // the dictionary.
        await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);

        await GetPosPermissions();

        // The grid is not in the render tree before this point, which is why Grid is still null
        // during the first fetch.
        IsRender = true;
    }

    public async Task Search()
    {
        // Resetting both the page and the list makes a new search replace the results instead of
        // appending page one of the new filter to the old pages.
        Params.PageNumber = 1;
        Permissions = new List<PosPermissionView>();

        await GetPosPermissions();
    }

    public async Task GetNextSet()
    {
        // Runs whenever the sentinel below the grid becomes visible; once the last page is loaded
        // this returns without requesting anything.
        if (!metaData.HasNext) return;

        // For example, with pages 1 and 2 loaded and HasNext true, this requests page 3, and its
        // rows are appended after the existing ones.
        Params.PageNumber++;

        await GetPosPermissions();
    }

    public async Task GetPosPermissions()
    {
        var response = await PosPermissionService.GetPermissions(Params);

        // Guards the AddRange below. The list is normally non-null because it is initialized and
        // Search assigns a new empty one.
        if (Permissions == null)
        {
            Permissions = new List<PosPermissionView>();

        }

        Permissions.AddRange(response.List);

        // Keeps a row when either name is set, so a row with only ForeignPermName still shows.
        // This assigns a new list, which the grid takes as its DataSource on the next render.
        Permissions = Permissions.Where(v => !string.IsNullOrEmpty(v.PermName) || !string.IsNullOrEmpty(v.ForeignPermName)).ToList();

        // Replaced rather than merged, so HasNext reflects the page just fetched.
        metaData = response.MetaData;

        // During OnInitializedAsync the grid has not rendered yet, so Grid is null and Refresh
        // throws. The catch absorbs that case, and the first render shows the loaded data anyway.
        try
        {
            await Grid.Refresh();
        }
        catch (Exception ex) { }
}

    public void HandleAddClicked()
    {
        Grid.AddRecordAsync();
    }

    /// <summary>
    /// Sends the row with its edited roles to the service, then closes the dialog and shows a
    /// translated success toast. If the update throws, the later steps do not run and the dialog
    /// stays open.
    /// </summary>
    public async Task Save(PosPermissionView PosPermission)
    {
        await PosPermissionService.UpdatePermission(PosPermission);

        await Grid.EndEditAsync();

        toastService.ShowSuccess(dictionaryService.GetDictionaryValue("Changes have been saved successfully"));
    }


    /// <summary>
    /// While the dialog is open, AddRole and RemoveRole change the row object directly, so its
    /// roles are rebuilt from fresh clones of the snapshot. Cloning again leaves Copy intact in
    /// case the same row is cancelled again before a new snapshot.
    /// </summary>
    public async Task Cancel(PosPermissionView posPermissionView)
    {
        posPermissionView.Roles = Copy.Roles.Select(v => v.Clone()).ToList();
        await Grid.EndEditAsync();
    }

    public void OnActionComplete(ActionEventArgs<PosPermissionView> args)
    {
        // The snapshot is taken only when an edit or add dialog opens.
        if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.BeginEdit) 
            || args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Add))
        {
            args.PreventRender = false;

            Copy = args.RowData.Clone();

            // Builds a new list from each role's Clone(), so later additions to or removals from
            // the row's list do not reach the snapshot.
            Copy.Roles = args.RowData.Roles.Select(v => v.Clone()).ToList();
        }
    }

    /// <summary>
    /// Called when a role is picked in the dialog's combo box. A role whose Id is already on the
    /// permission is ignored, so picking the same role twice adds it once, carrying only its Id and
    /// RoleName.
    /// </summary>
    private void AddRole(PosPermissionView permission, PosRoleView role)
    {
        if (permission.Roles.Any(u => u.Id == role.Id)) return;

        permission.Roles.Add(new RoleView { Id = role.Id, RoleName = role.RoleName });
    }

    /// <summary>
    /// The role passed in comes from iterating this permission's own Roles in the edit template, so
    /// First finds the entry with that Id.
    /// </summary>
    private void RemoveRole(PosPermissionView permission, RoleView role)
    {
        var existing = permission.Roles.First(v => v.Id == role.Id);

        permission.Roles.Remove(existing);
    }

    /// <summary>
    /// Wraps the page in Perm, which gets a redirect to the root route and hands its permission
    /// dictionary to the child content. The EDIT key there decides whether editing is offered.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Perm>(0);
        builder.AddComponentParameter(1, "Redirect", true);
        builder.AddComponentParameter(2, "RedirectRoute", "/");
        builder.AddComponentParameter(3, "ScreenCode", "WCQAC");
        builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => content =>
        {
            // Computed before the IsRender check and passed down to both the grid edit settings
            // and the command column.
            bool canEdit = perms.ContainsKey("EDIT");

            if (!IsRender) return;

            content.OpenComponent<PageTemplate>(5);
            content.AddComponentParameter(6, "BodyPadding", "1rem");
            content.AddAttribute(7, "TopLeft", (RenderFragment)RenderTopLeft);
            content.AddAttribute(28, "TopRight", (RenderFragment)RenderTopRight);
            content.AddAttribute(36, "BottomLeft", (RenderFragment)RenderBottomLeft);
            content.AddAttribute(41, "ChildContent", (RenderFragment)(body => RenderBody(body, canEdit)));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(150, Styles);
    }

    private void RenderTopLeft(RenderTreeBuilder builder)
    {
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex flex-column gap-1");
        builder.OpenComponent<SfBreadcrumb>(10);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(breadcrumb =>
        {
            breadcrumb.OpenComponent<BreadcrumbItems>(12);
            breadcrumb.AddAttribute(13, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<BreadcrumbItem>(14);
                // The home crumb text depends only on the RTL flag, not on the dictionary.
                items.AddComponentParameter(15, "Text", _languageHelper.IsRTL ? "الصفحة الرئسية" : "Home");
                items.AddComponentParameter(16, "IconCss", "e-icons e-home");
                items.AddComponentParameter(17, "Url", "/");
                items.CloseComponent();
                items.OpenComponent<BreadcrumbItem>(19);
                items.AddComponentParameter(20, "Text", dictionaryService.GetDictionaryValue("POS Machine Permissions", ScreenCode));
                items.AddComponentParameter(21, "Url", "./POS/Category");
                items.CloseComponent();
            }));
            breadcrumb.CloseComponent();
        }));
        builder.CloseComponent();
        builder.OpenComponent<UIComponents.Title>(23);
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(title =>
        {
            title.OpenElement(25, "h1");
            title.AddAttribute(26, "class", "fw-bold");
            title.AddContent(27, dictionaryService.GetDictionaryValue("POS Machine Permissions", ScreenCode));
            title.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderTopRight(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(29);
        // The form model is Params itself, so the search bar edits the same object that every
        // fetch sends.
        builder.AddComponentParameter(30, "Model", Params);
        builder.AddAttribute(31, "ChildContent", (RenderFragment<EditContext>)(context => form =>
        {
            form.OpenComponent<SearchBar2>(32);
            // Submitting runs Search, which restarts from page one with the current SearchString.
            form.AddComponentParameter(33, "HandleSearch", EventCallback.Factory.Create<string>(this, Search));
            form.AddComponentParameter(34, "Value", Params.SearchString);
            // Each change writes straight into Params.SearchString without fetching; results
            // change only on submit.
            form.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Params.SearchString = value));
            form.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderBottomLeft(RenderTreeBuilder builder)
    {
        builder.OpenElement(37, "h3");
        builder.AddAttribute(38, "class", "title");
        builder.AddAttribute(39, "style", "font-weight: normal;");
        builder.AddContent(40, dictionaryService.GetDictionaryValue("This page facilitates the assignment of point-of-sale Billing permissions to roles.", ScreenCode));
        builder.CloseElement();
    }

    private void RenderBody(RenderTreeBuilder builder, bool canEdit)
    {
        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "row-3");
        builder.OpenComponent<SfGrid<PosPermissionView>>(44);
        builder.AddComponentParameter(45, "DataSource", Permissions);
        builder.AddComponentParameter(46, "Height", "100%");
        builder.AddComponentParameter(47, "EnableRtl", _languageHelper.IsRTL);
        builder.AddAttribute(48, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<GridEvents<PosPermissionView>>(49);
            grid.AddComponentParameter(50, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<PosPermissionView>>(this, OnActionComplete));
            grid.CloseComponent();

            grid.OpenComponent<GridEditSettings>(52);
            // Edits happen in a dialog whose header, footer and body are supplied below. Adding
            // and deleting are off, and editing follows the EDIT permission.
            grid.AddComponentParameter(53, "Mode", Syncfusion.Blazor.Grids.EditMode.Dialog);
            grid.AddComponentParameter(54, "AllowAdding", false);
            grid.AddComponentParameter(55, "AllowEditing", canEdit);
            grid.AddComponentParameter(56, "AllowDeleting", false);
            grid.AddComponentParameter(57, "ShowDeleteConfirmDialog", true);
            grid.AddAttribute(58, "HeaderTemplate", (RenderFragment<object>)(context => header =>
            {
                var permission = context as PosPermissionView;
                header.OpenElement(59, "span");
                // The dialog title uses the foreign name in right-to-left mode and the local name
                // otherwise, matching the Name column's field.
                header.AddContent(60, _languageHelper.IsRTL ? permission.ForeignPermName : permission.PermName);
                header.CloseElement();
            }));
            grid.AddAttribute(61, "FooterTemplate", (RenderFragment<object>)(context => footer => RenderEditFooter(footer, context as PosPermissionView)));
            grid.AddAttribute(72, "Template", (RenderFragment<object>)(context => editor => RenderEditTemplate(editor, context as PosPermissionView)));
            grid.CloseComponent();

            grid.OpenComponent<GridColumns>(109);
            grid.AddAttribute(110, "ChildContent", (RenderFragment)(columns => RenderColumns(columns, canEdit)));
            grid.CloseComponent();
        }));
        // Stores the grid instance so Refresh, AddRecordAsync and EndEditAsync can be called on
        // it. It is set only after the grid renders.
        builder.AddComponentReferenceCapture(141, value => Grid = (SfGrid<PosPermissionView>)value);
        builder.CloseComponent();

        if (Permissions != null)
        {
            // An empty padded div below the grid works as an infinite-scroll sentinel. When it
            // intersects the viewport, AsyncOperation is rendered and invokes GetNextSet, which
            // loads and appends the next page.
            builder.OpenComponent<IntersectionObserve>(142);
            builder.AddAttribute(143, "ChildContent", (RenderFragment<IntersectionObserverContext>)(context => observer =>
            {
                observer.OpenElement(144, "div");
                observer.AddAttribute(145, "style", "padding:1rem;");
                // The observer tracks this element, so its reference must be captured into the
                // observer context.
                observer.AddElementReferenceCapture(146, value => context.Ref.Current = value);
                if (context.IsIntersecting)
                {
                    observer.OpenComponent<AsyncOperation>(147);
                    observer.AddComponentParameter(148, "AsyncOpertaion", EventCallback.Factory.Create(this, GetNextSet));
                    observer.CloseComponent();
                }
                observer.CloseElement();
            }));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    private void RenderEditFooter(RenderTreeBuilder builder, PosPermissionView permission)
    {
        builder.OpenComponent<SfButton>(62);
        // Both lambdas capture the row given to the template, so Save and Cancel act on the same
        // object the edit template changes.
        builder.AddComponentParameter(63, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Save(permission)));
        builder.AddComponentParameter(64, "IsPrimary", true);
        builder.AddAttribute(65, "ChildContent", (RenderFragment)(button => button.AddContent(66, dictionaryService.GetDictionaryValue("Save", ScreenCode))));
        builder.CloseComponent();

        builder.OpenComponent<SfButton>(68);
        builder.AddComponentParameter(69, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Cancel(permission)));
        builder.AddAttribute(70, "ChildContent", (RenderFragment)(button => button.AddContent(71, dictionaryService.GetDictionaryValue("Cancel", ScreenCode))));
        builder.CloseComponent();
    }

    private void RenderEditTemplate(RenderTreeBuilder builder, PosPermissionView permission)
    {
        builder.OpenElement(73, "div");
        builder.AddAttribute(74, "class", "d-flex flex-column gap-5");
        builder.OpenElement(75, "div");
        builder.AddAttribute(76, "class", "d-flex flex-column gap-3");
        builder.OpenElement(77, "div");
        builder.OpenElement(78, "div");
        builder.AddContent(79, dictionaryService.GetDictionaryValue("Roles", ScreenCode));
        builder.CloseElement();

        var query = new Query();

        // Roles are loaded from the api/PosRole endpoint through a custom adaptor, with filtering
        // and virtualization. The combo's own value is not bound; it serves only to pick a role.
        builder.OpenComponent<SfComboBox<int?, PosRoleView>>(80);
        builder.AddComponentParameter(81, "Autofill", true);
        builder.AddComponentParameter(82, "Placeholder", dictionaryService.GetDictionaryValue("Search Employees By Name/Code", ScreenCode));
        builder.AddComponentParameter(83, "AllowFiltering", true);
        builder.AddComponentParameter(84, "EnableVirtualization", true);
        builder.AddComponentParameter(85, "Query", query);
        builder.AddAttribute(86, "ChildContent", (RenderFragment)(combo =>
        {
            combo.OpenComponent<SfDataManager>(87);
            combo.AddComponentParameter(88, "Adaptor", Syncfusion.Blazor.Adaptors.CustomAdaptor);
            combo.AddAttribute(89, "ChildContent", (RenderFragment)(manager =>
            {
                manager.OpenComponent<CustomAdaptor<PosRoleView>>(90);
                manager.AddComponentParameter(91, "Url", "api/PosRole");
                manager.CloseComponent();
            }));
            combo.CloseComponent();

            combo.OpenComponent<ComboBoxEvents<int?, PosRoleView>>(93);
            // Selecting an item adds it to the row at once. The change stays local until Save
            // sends the row.
            combo.AddComponentParameter(94, "OnValueSelect", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.SelectEventArgs<PosRoleView>>(this, e => AddRole(permission, e.ItemData)));
            combo.CloseComponent();

            combo.OpenComponent<ComboBoxFieldSettings>(96);
            combo.AddComponentParameter(97, "Text", "RoleName");
            combo.AddComponentParameter(98, "Value", "Id");
            combo.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // Renders one line per assigned role with a delete button. Removal changes the row
        // directly, and Cancel undoes it.
        foreach (var role in permission.Roles)
        {
            builder.OpenElement(99, "div");
            builder.AddAttribute(100, "class", "d-flex justify-content-between align-items-center");
            builder.OpenElement(101, "span");
            builder.AddContent(102, role.RoleName);
            builder.CloseElement();
            builder.OpenComponent<MdButton>(104);
            builder.AddComponentParameter(105, "OnClick", EventCallback.Factory.Create(this, () => RemoveRole(permission, role)));
            builder.AddComponentParameter(106, "Color", MdButton.Colors.Red);
            builder.AddComponentParameter(107, "IconClass", "fa-solid fa-trash fa-solid-white");
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderColumns(RenderTreeBuilder columns, bool canEdit)
    {
        columns.OpenComponent<GridColumn>(111);
        // A hidden primary key that the grid uses to identify the row being edited.
        columns.AddComponentParameter(112, "Field", "TempKey");
        columns.AddComponentParameter(113, "IsPrimaryKey", true);
        columns.AddComponentParameter(114, "Visible", false);
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(116);
        columns.AddComponentParameter(117, "HeaderText", dictionaryService.GetDictionaryValue("Name", ScreenCode));
        // Binds to ForeignPermName in right-to-left mode and PermName otherwise. Cells are centred
        // in right-to-left mode and right-aligned otherwise.
        columns.AddComponentParameter(118, "Field", _languageHelper.IsRTL ? "ForeignPermName" : "PermName");
        columns.AddComponentParameter(119, "ValidationRules", new ValidationRules { Required = true });
        columns.AddComponentParameter(120, "TextAlign", _languageHelper.IsRTL ? Syncfusion.Blazor.Grids.TextAlign.Center : Syncfusion.Blazor.Grids.TextAlign.Right);
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(122);
        columns.AddComponentParameter(123, "Field", "Roles");
        columns.AddComponentParameter(124, "TextAlign", _languageHelper.IsRTL ? Syncfusion.Blazor.Grids.TextAlign.Center : Syncfusion.Blazor.Grids.TextAlign.Right);
        columns.AddComponentParameter(125, "HeaderText", dictionaryService.GetDictionaryValue("Roles", ScreenCode));
        // Shows each assigned role as a user-tag chip styled by the page's Styles block.
        columns.AddAttribute(126, "Template", (RenderFragment<object>)(context => cell =>
        {
            var permission = context as PosPermissionView;
            cell.OpenElement(127, "div");
            cell.AddAttribute(128, "class", "d-flex flex-wrap");
            foreach (var role in permission.Roles)
            {
                cell.OpenElement(129, "span");
                cell.AddAttribute(130, "class", "user-tag");
                cell.AddContent(131, role.RoleName);
                cell.CloseElement();
            }
            cell.CloseElement();
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(133);
        columns.AddComponentParameter(134, "Width", "150");
        columns.AddAttribute(135, "ChildContent", (RenderFragment)(column =>
        {
            column.OpenComponent<GridCommandColumns>(136);
            column.AddAttribute(137, "ChildContent", (RenderFragment)(commands =>
            {
                // Without EDIT no command button is rendered, so the column stays empty, matching
                // AllowEditing being off.
                if (canEdit)
                {
                    commands.OpenComponent<GridCommandColumn>(138);
                    commands.AddComponentParameter(139, "Type", CommandButtonType.Edit);
                    commands.AddComponentParameter(140, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-edit", CssClass = "e-flat" });
                    commands.CloseComponent();
                }
            }));
            column.CloseComponent();
        }));
        columns.CloseComponent();
    }
}
