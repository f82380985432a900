/*
 * Blazor page, built in code rather than markup, that lists point-of-sale roles in a Syncfusion
 * grid and lets users add, view, edit and delete them and manage each role's users. On start it
 * loads the screen's text dictionary, the user-admin permissions and the first page of roles.
 * Further pages are appended whenever a sentinel below the grid scrolls into view. Each dialog
 * opens and closes through its own boolean flag, and Reset closes most of them at once. Viewing a
 * role edits a deep copy in SelectedPosRole, which reaches the server and the grid list only
 * through Update.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using Ljbc1994.Blazor.IntersectionObserver;
using Ljbc1994.Blazor.IntersectionObserver.Components;
using System.Linq.Expressions;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.ResponseDto;
using GaldaTra.Common.Layouts;
using Blazored.Toast.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Helper;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Models;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.SearchBoxes;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Pages.Administration.Users;
using MouseEventArgs = Microsoft.AspNetCore.Components.Web.MouseEventArgs;

namespace GaldaTra.Common.Pages.PointofSales
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/POS/Roles")]
	public class PosUserRoles : ComponentBase
	{
        /// <summary>
        /// Raw HTML asterisk. It is added with AddMarkupContent after a field label, and in the
        /// view dialog only when the user may edit.
        /// </summary>
        private const string RequiredMark = "<span style=\"color:red;\">*</span>";
        /// <summary>
        /// Emitted once after the permission wrapper. The PosDialogeBox rules apply to all three
        /// SfDialogs, which share that ID. The dialog content is made position: relative so that
        /// the absolutely positioned .User-list ul stays inside the view dialog and scrolls there.
        /// </summary>
        private const string PageStyles = """
            <style>
                div#PosDialogeBox_dialog-content {
                    position: relative;
                }

                button.e-control.e-btn.e-lib.e-flat.Confirm-button.e-primary {
                    background: green !important;
                    color: white !important;
                    border-radius: 6px;
                    font-size: 1.5rem;
                    width: 80px;
                }

                button.e-control.e-btn.e-lib.e-flat.Cancel-button.e-primary {
                    background: #808080 !important;
                    color: white !important;
                    border-radius: 6px;
                    font-size: 1.5rem;
                    width: 80px;
                }

                .title {
                    font-weight: bold;
                    color: #606060;
                }


                .role-field {
                    font-weight: bold;
                    font-size: 1.4rem;
                }

                .form-field-title {
                    font-weight: normal;
                    font-size: 1.6rem;
                }

                .error-message {
                    color: red !important;
                    text-align: center;
                }

                * {
                    box-sizing: border-box;
                }


                .User-list ul {
                    position: absolute;
                    top: 190px;
                    bottom: 5px;
                    left: 18px;
                    right: 18px;
                    overflow: scroll;
                    margin: 0;
                    padding: 0;
                    border: 2px solid #ccc;
                    font-size: 16px;
                    font-family: Arial, sans-serif;
                    -webkit-overflow-scrolling: touch;
                }

                    .User-list ul li {
                        padding: 6px 20px;
                        border-bottom: 1px solid #ccc;
                        display: flex;
                        justify-content: space-between;
                    }

                        .User-list ul li:last-child {
                            border-bottom: none;
                        }

                        .User-list ul li:nth-child(even) {
                            background: #f8f8f8;
                        }

                .new-user {
                    background: lightgreen;
                }

                .header {
                    border-bottom: 1px solid #f96b0152 !important;
                    background-color: #f5f6fa !important;
                }

                .no-space {
                    margin: 2px 0 !important;
                    padding: 0;
                }

            </style>
            """;

        /// <summary>
        /// Services injected by the framework. None of them is null-checked before use.
        /// </summary>
        [Inject] public PosRoleService PosRoleService { get; set; }
        [Inject] public DictionaryService dictionaryService { get; set; } = null!;
        [Inject] public LanguageHelper _languageHelper { get; set; }
        [Inject] public IToastService toastService { get; set; }
        [Inject] public AuthService AuthService { get; set; }
        /// <summary>
        /// The flags below each drive the visibility of one dialog. Dialogs write the flag back
        /// through their IsVisibleChanged or VisibleChanged callbacks when they close themselves.
        /// </summary>
        public bool ShowNoDeleteDialogBox { get; set; }
        public bool ShowDeleteConfirmation { get; set; }
        public bool ShowCancelConfirmation { get; set; }
        public bool ShowAddNew { get; set; }
        public bool IsRender { get; set; }
        public bool ViewRoleInfo { get; set; }
        public bool ChangeOccured { get; set; }
        public bool AddNewUser { get; set; }
        public bool ConfirmAddNewUser { get; set; }
        /// <summary>
        /// Backing field, so that closing the add-existing-user dialog can also clear the shared
        /// error text.
        /// </summary>
        private bool _addExistingUser;
        public bool AddExistingUser
        {
            get => _addExistingUser;
            set
            {
                _addExistingUser = value;
                // ErrorMessage is also shown by the add-role and view-role dialogs. Clearing it
                // here stops a "User Already Possesses a Role" error from appearing in them after
                // this dialog closes.
                if (!_addExistingUser)
                {
                    ErrorMessage = string.Empty;
                }
            }
        }
        /// <summary>
        /// Dictionary key, not display text. Every message dialog passes it through Translate, so
        /// it must match a key in langDictionary. All four dialogs share it, so the last handler to
        /// set it decides what any of them shows.
        /// </summary>
        public string Message { get; set; } = string.Empty;
        /// <summary>
        /// Also a dictionary key, translated at render time. An empty value renders as an empty
        /// heading.
        /// </summary>
        public string ErrorMessage { get; set; } = string.Empty;
        /// <summary>
        /// Working role for the open dialog. It is a new role with Id 0 when adding, a deep copy
        /// when viewing, and the grid's own instance when deleting.
        /// </summary>
        public PosRoleView SelectedPosRole { get; set; } = new PosRoleView();
        public Dictionary<string, string> langDictionary { get; set; } = new();
        public Dictionary<string, string> AdminPermissions { get; set; } = new();
        /// <summary>
        /// All roles loaded so far. Pages are appended, and only Search clears the list.
        /// </summary>
        public List<PosRoleView> posRoles { get; set; } = new();
        /// <summary>
        /// Paging metadata from the last fetch. Its HasNext flag decides whether GetNextSet loads
        /// another page.
        /// </summary>
        public SoldaRa.Shared.ResponseDto.MetaData metaData { get; set; } = new();
        /// <summary>
        /// Holds the page number and the search text. The search bar binds the text and the paging
        /// methods move the page number.
        /// </summary>
        public PaginationParams Params { get; set; } = new PaginationParams();
        public PosRoleView Copy { get; set; } = new PosRoleView();
        /// <summary>
        /// Filled by the component reference capture in RenderRolesGrid. It stays null until the
        /// grid has rendered once.
        /// </summary>
        public Syncfusion.Blazor.Grids.SfGrid<PosRoleView> Grid { get; set; }
        /// <summary>
        /// The dictionary loads first, because the render code reads many keys with the indexer,
        /// and the indexer throws on a missing key. IsRender is set last, so RenderPage draws
        /// nothing until the dictionary, permissions and first page are all in place.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Numeric screen identifier passed as the service expects it.
            langDictionary = await dictionaryService.GetScreenDictionaryAsync(241);
            AdminPermissions = await AuthService.GetUserScreenPerms("USR");
            await GetPosRoles();
            IsRender = true;
        }
        /// <summary>
        /// Clears the list and returns to page 1 before fetching, because GetPosRoles appends.
        /// Without the reset, results for the new search text would be added below the old ones.
        /// The text itself is already in Params.SearchString through the search bar's ValueChanged.
        /// </summary>
        public async Task Search()
        {
            Params.PageNumber = 1;
            posRoles = new List<PosRoleView>();
            await GetPosRoles();
        }
        /// <summary>
        /// Called when the scroll sentinel becomes visible. Example: after pages 1 and 2 with
        /// HasNext true, PageNumber becomes 3 and page 3 is appended. Once HasNext is false,
        /// further calls do nothing.
        /// </summary>
        public async Task GetNextSet()
        {
            if (!metaData.HasNext) return;
            Params.PageNumber++;
            await GetPosRoles();
        }
        /// <summary>
        /// Fetches the page described by Params, appends its items to posRoles and replaces
        /// metaData with the new paging state.
        /// </summary>
        public async Task GetPosRoles()
        {
            var rolesRecived = await PosRoleService.GetRoles(Params);
            if (posRoles == null)
            {
                posRoles = new List<PosRoleView>();
            }
            posRoles.AddRange(rolesRecived.List);
            metaData = rolesRecived.MetaData;
            // During the first load the grid has not rendered, so Grid is null and Refresh throws.
            // The catch lets that load finish. Later calls refresh the grid so that it shows the
            // appended rows.
            try
            {
                await Grid.Refresh();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Closes other dialogs and opens the add dialog with a blank role. Id 0 marks a role that
        /// is not yet on the server.
        /// </summary>
        public void HandleAddClicked()
        {
            Reset();
            SelectedPosRole = new PosRoleView
            {
                Id = 0
            };
            ShowAddNew = true;
            ViewRoleInfo = false;
        }
        /// <summary>
        /// Hides the view dialog while the confirmation is up. SelectedPosRole is left as it is, so
        /// a new user can be added to it afterwards.
        /// </summary>
        public void HandleAddNewUser()
        {
            Message = "Are you certain you wish to add a new user? This action is irreversible once completed.";
            AddNewUser = true;
            ViewRoleInfo = false;
        }
        /// <summary>
        /// Returns from the confirmation to the view dialog, with the same working copy and any
        /// unsaved changes.
        /// </summary>
        public void HandleCancelNewUser()
        {
            ViewRoleInfo = true;
            Message = string.Empty;
            AddNewUser = false;
        }
        /// <summary>
        /// Shows AddUserModal, which is rendered with IsPosUser set and reports back through
        /// OnUserCreatedHandler.
        /// </summary>
        public void ConfirmHandleAddNewUser()
        {
            ConfirmAddNewUser = true;
        }
        /// <summary>
        /// Adds the created user to the working copy only. The role link is saved when Update sends
        /// SelectedPosRole. NewAddition highlights the row in the list.
        /// </summary>
        public void OnUserCreatedHandler(UserDto user)
        {
            ConfirmAddNewUser = false;
            ViewRoleInfo = true;
            SelectedPosRole.RoleUsers.Add(new UserView
            {
                RoleId = SelectedPosRole.Id,
                UserId = user.Id,
                UserName = user.UserName,
                NewAddition = true
            });
            // Makes the view dialog show Save and Cancel, so the new link can be saved.
            ChangeHasOccured();
            toastService.ShowSuccess(langDictionary.GetValueOrDefault("A New User Has Been Added Successfully"));
        }
        /// <summary>
        /// Opens the search dialog on top of the view dialog. Each user picked there goes to
        /// AddChosenUser.
        /// </summary>
        public void HandleAddExistingUser()
        {
            AddExistingUser = true;
        }
        /// <summary>
        /// Rejects a null or empty name and keeps the add dialog open with the error. Otherwise it
        /// creates the role on the server, stores the returned role and appends it to the list.
        /// Reset then closes the dialog.
        /// </summary>
        public async Task Save()
        {
            if (string.IsNullOrEmpty(SelectedPosRole.RoleName))
            {
                ErrorMessage = "All Fields With (*) Are Required";
                return;
            }
            SelectedPosRole = await PosRoleService.CreateRole(SelectedPosRole);
            // Appended at the end, but the grid still places it by name because DataSource is
            // ordered by RoleName on every render.
            posRoles.Add(SelectedPosRole);
            try
            {
                await Grid.Refresh();
            }
            catch (Exception ex)
            {
            }
            Reset();
            toastService.ShowSuccess(langDictionary.GetValueOrDefault("A New Role Have Been Added Successfully"));
        }
        /// <summary>
        /// Same name check as Save. On success it sends the working copy and swaps the server's
        /// response into the list at the role's position.
        /// </summary>
        public async Task Update()
        {
            if (string.IsNullOrEmpty(SelectedPosRole.RoleName))
            {
                ErrorMessage = "All Fields With (*) Are Required";
                return;
            }
            var response = await PosRoleService.UpdateRole(SelectedPosRole);
            // The role is found by Id, not by reference, because the working copy is a clone of
            // the list entry. If the role is no longer in the list, for example after a new
            // search, the list is left unchanged.
            var role = posRoles.FirstOrDefault(v => v.Id == SelectedPosRole.Id);
            if(role != null)
            {
                var index = posRoles.IndexOf(role);
                posRoles[index] = response;
            }
            try
            {
                await Grid.Refresh();
            }
            catch (Exception ex)
            {
            }
            Reset();
            toastService.ShowSuccess(langDictionary.GetValueOrDefault("Changes Have Been Saved Successfully"));
        }
        /// <summary>
        /// Hides the add, view, delete, no-delete and discard dialogs and the new-user
        /// confirmation, and clears the change flag. ConfirmAddNewUser, AddExistingUser, Message,
        /// ErrorMessage and SelectedPosRole keep their values.
        /// </summary>
        public void Reset()
        {
            ShowNoDeleteDialogBox = false;
            ShowDeleteConfirmation = false;
            ShowCancelConfirmation = false;
            ShowAddNew = false;
            ViewRoleInfo = false;
            AddNewUser = false;
            ChangeOccured = false;
        }
        /// <summary>
        /// Switches the view dialog's buttons from Cancel only to Save and Cancel. It is also wired
        /// to the name box's OnChange, and the ChangeEventArgs it receives is ignored.
        /// </summary>
        public void ChangeHasOccured()
        {
            ChangeOccured = true;
        }
        /// <summary>
        /// The role and its user list are copied separately, so that edits, added users and removed
        /// users in the dialog leave the grid row and its user count unchanged until Update.
        /// </summary>
        public void ViewRole(PosRoleView posRole)
        {
            Reset();
            SelectedPosRole = posRole.Clone();
            SelectedPosRole.RoleUsers = posRole.RoleUsers.Select(v => v.Clone()).ToList();
            ViewRoleInfo = true;
        }
        /// <summary>
        /// A role with any users is blocked and only the warning dialog is shown. Otherwise
        /// SelectedPosRole holds the grid's own instance rather than a copy, so that
        /// ConfirmDeleteRole's Remove finds it by reference.
        /// </summary>
        public void DeleteRole(PosRoleView posRole)
        {
            Reset();
            if (posRole.RoleUsers.Any())
            {
                Message = "The role cannot be deleted as it is assigned to users.";
                ShowNoDeleteDialogBox = true;
                return;
            }
            SelectedPosRole = posRole;
            Message = "Are You Sure? You Want To Delete The Role.";
            ShowDeleteConfirmation = true;
        }
        /// <summary>
        /// Runs when the delete confirmation's action is clicked. It deletes the role on the server
        /// by Id, then drops the same instance from the list and refreshes the grid.
        /// </summary>
        public async Task ConfirmDeleteRole()
        {
            await PosRoleService.DeleteRole(SelectedPosRole.Id);
            posRoles.Remove(SelectedPosRole);
            try
            {
                await Grid.Refresh();
            }
            catch(Exception ex) { }
        }
        /// <summary>
        /// Only opens the discard confirmation. The add or view dialog stays open underneath until
        /// ConfirmCancel.
        /// </summary>
        public void Cancel()
        {
            Message = "Are You Sure? You Want To Discard The Changes.";
            ShowCancelConfirmation = true;
        }
        /// <summary>
        /// Closes the dialogs and drops the change flag. Unsaved edits exist only in
        /// SelectedPosRole, so they are never sent and the grid keeps its earlier data.
        /// </summary>
        public void ConfirmCancel()
        {
            Reset();
        }
        private void AddChosenUser(UserDto employeeView)
        {
            // The error is cleared before each pick, so it only ever describes the latest user
            // chosen.
            ErrorMessage = string.Empty;
            // The search covers the roles loaded so far and the edited copy, whose new users are
            // in SelectedPosRole, not in posRoles.
            if (posRoles.Any(record => record.RoleUsers.Any(roleUser => roleUser.UserId == employeeView.Id))
                || SelectedPosRole.RoleUsers.Any(roleUser => roleUser.UserId == employeeView.Id))
            {
                // A user removed from the working copy but still listed under this role in
                // posRoles is still reported here until Update replaces that entry.
                ErrorMessage = Translate("The User Already Possesses a Role");
                return;
            }
            // Example: picking user 15, who is in no loaded role, adds a highlighted row and turns
            // on Save. The search dialog stays open for more picks.
            SelectedPosRole.RoleUsers.Add(new UserView
            {
                RoleId = SelectedPosRole.Id,
                UserId = employeeView.Id,
                UserName = employeeView.UserName,
                NewAddition = true
            });
            ChangeHasOccured();
        }
        private void RemoveRoleUser(UserView employeeView)
        {
            // Removes by reference from the working copy's list only. The row comes from the same
            // list, so the exact element is found.
            SelectedPosRole.RoleUsers.Remove(employeeView);
            ChangeHasOccured();
        }
        /// <summary>
        /// Lookup for the keys held in Message, ErrorMessage and several label texts. The many
        /// direct langDictionary[...] lookups elsewhere throw KeyNotFoundException when a key is
        /// missing.
        /// </summary>
        private string Translate(string key)
        {
            return GaldaTra.Common.Extensions.DictionaryExtension.GetValueOrDefault(langDictionary, key);
        }
        /// <summary>
        /// Wraps the whole page in Perm and passes this screen's permission dictionary into
        /// RenderPage. The page styles follow as static markup.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Perm>(0);
            builder.AddAttribute(1, "Redirect", true);
            builder.AddAttribute(2, "RedirectRoute", "/");
            // Screen code passed to Perm as given.
            builder.AddAttribute(3, "ScreenCode", "ILLBB");
            builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => page => RenderPage(page, perms)));
            builder.CloseComponent();
            builder.AddMarkupContent(5, PageStyles);
        }
        /// <summary>
        /// Draws nothing until OnInitializedAsync has finished. ADD, EDIT and DELETE keys in perms
        /// decide which buttons appear, and the name field is read-only without EDIT.
        /// </summary>
        private void RenderPage(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            if (!IsRender)
            {
                return;
            }
            var canAdd = perms.ContainsKey("ADD");
            var canEdit = perms.ContainsKey("EDIT");
            var canDelete = perms.ContainsKey("DELETE");
            var readOnly = !canEdit;

            // Page frame with named slots. The roles grid fills its body.
            builder.OpenComponent<PageTemplate>(0);
            builder.AddAttribute(1, "BodyPadding", "1rem");
            // Empty fragment, so nothing appears in that slot.
            builder.AddAttribute(2, "TopLeft", (RenderFragment)(topLeft => { }));
            builder.AddAttribute(3, "BottomLeft", (RenderFragment)(bottomLeft =>
            {
                // Without ADD permission the Add New Role button is not rendered at all.
                if (!canAdd)
                {
                    return;
                }
                bottomLeft.OpenElement(0, "div");
                bottomLeft.AddAttribute(1, "class", "row-2");
                bottomLeft.OpenComponent<MdButton>(2);
                bottomLeft.AddAttribute(3, "OnClick", EventCallback.Factory.Create(this, HandleAddClicked));
                bottomLeft.AddAttribute(4, "Color", MdButton.Colors.Navy);
                bottomLeft.AddAttribute(5, "IconClass", "fa-solid fa-plus");
                bottomLeft.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, langDictionary["Add New Role"])));
                bottomLeft.CloseComponent();
                bottomLeft.CloseElement();
            }));
            builder.AddAttribute(4, "BottomRight", (RenderFragment)(bottomRight =>
            {
                // EditForm over Params hosts the search bar. Its ValueChanged writes the text into
                // Params, and HandleSearch runs Search, which ignores the string argument and
                // reads Params.
                bottomRight.OpenComponent<EditForm>(0);
                bottomRight.AddAttribute(1, "Model", Params);
                bottomRight.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => search =>
                {
                    search.OpenComponent<SearchBar2>(0);
                    search.AddAttribute(1, "HandleSearch", EventCallback.Factory.Create<string>(this, Search));
                    search.AddAttribute(2, "Value", Params.SearchString);
                    search.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Params.SearchString = value));
                    search.CloseComponent();
                }));
                bottomRight.CloseComponent();
            }));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(body => RenderRolesGrid(body, canDelete)));
            builder.CloseComponent();

            // Each region gives a helper its own sequence-number space, so the dialog helpers can
            // start at 0 without clashing with the page template's numbers.
            builder.OpenRegion(6);
            RenderMessageDialogs(builder);
            builder.CloseRegion();

            builder.OpenRegion(7);
            RenderAddRoleDialog(builder);
            builder.CloseRegion();

            builder.OpenRegion(8);
            // canEdit only decides whether the required mark shows in the user search dialog.
            RenderAddExistingUserDialog(builder, canEdit);
            builder.CloseRegion();

            builder.OpenRegion(9);
            RenderViewRoleDialog(builder, canEdit, readOnly);
            builder.CloseRegion();
        }
        /// <summary>
        /// Grid plus a scroll sentinel. DataSource is re-sorted by name on every render, so pages
        /// appended later are merged in order instead of shown at the end.
        /// </summary>
        private void RenderRolesGrid(RenderTreeBuilder builder, bool canDelete)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row-3");
            builder.OpenComponent<SfGrid<PosRoleView>>(2);
            builder.AddAttribute(3, "DataSource", posRoles.OrderBy(v => v.RoleName));
            builder.AddAttribute(4, "Height", "100%");
            builder.AddAttribute(5, "EnableRtl", _languageHelper.IsRTL);
            builder.AddAttribute(6, "AllowTextWrap", true);
            builder.AddAttribute(7, "EnableAdaptiveUI", true);
            // Mobile adaptive mode with vertical row layout. Each record is shown as a stacked
            // card rather than a horizontal row.
            builder.AddAttribute(8, "AdaptiveUIMode", Syncfusion.Blazor.Grids.AdaptiveMode.Mobile);
            builder.AddAttribute(9, "RowRenderingMode", Syncfusion.Blazor.Grids.RowDirection.Vertical);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridColumns>(0);
                grid.AddAttribute(1, "ChildContent", (RenderFragment)(columns => RenderGridColumns(columns, canDelete)));
                grid.CloseComponent();
            }));
            // Stores the grid instance so that data-changing methods can call Grid.Refresh.
            builder.AddComponentReferenceCapture(11, reference => Grid = (SfGrid<PosRoleView>)reference);
            builder.CloseComponent();
            if (posRoles != null)
            {
                // Sentinel div below the grid. Its element is handed to the observer through
                // context.Ref, and while it is in view an AsyncOperation is rendered with
                // GetNextSet as its callback, which loads the next page.
                builder.OpenComponent<IntersectionObserve>(12);
                builder.AddAttribute(13, "ChildContent", (RenderFragment<IntersectionObserverContext>)(context => observer =>
                {
                    observer.OpenElement(0, "div");
                    observer.AddAttribute(1, "style", "padding:1rem;");
                    observer.AddElementReferenceCapture(2, element => context.Ref.Current = element);
                    if (context.IsIntersecting)
                    {
                        observer.OpenComponent<AsyncOperation>(3);
                        observer.AddAttribute(4, "AsyncOpertaion", EventCallback.Factory.Create(this, GetNextSet));
                        observer.CloseComponent();
                    }
                    observer.CloseElement();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }
        private void RenderGridColumns(RenderTreeBuilder columns, bool canDelete)
        {
            // Hidden TempKey column used as the grid's primary key.
            columns.OpenComponent<GridColumn>(0);
            columns.AddAttribute(1, "Field", "TempKey");
            columns.AddAttribute(2, "IsPrimaryKey", true);
            columns.AddAttribute(3, "Visible", false);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(4);
            columns.AddAttribute(5, "Field", "RoleName");
            columns.AddAttribute(6, "HeaderText", langDictionary["Role Name"]);
            columns.AddAttribute(7, "Template", (RenderFragment<object>)(context => cell =>
            {
                // The template context arrives as object and is cast to the row type.
                var role = context as PosRoleView;
                cell.OpenElement(0, "span");
                cell.AddAttribute(1, "class", "role-field");
                cell.AddContent(2, role.RoleName);
                cell.CloseElement();
            }));
            columns.CloseComponent();

            // Bound to RoleUsers but shows its count followed by the translated "User(s)" word,
            // for example "3 User(s)".
            columns.OpenComponent<GridColumn>(8);
            columns.AddAttribute(9, "Field", "RoleUsers");
            columns.AddAttribute(10, "HeaderText", langDictionary["Number of Users"]);
            columns.AddAttribute(11, "Template", (RenderFragment<object>)(context => cell =>
            {
                var role = context as PosRoleView;
                cell.OpenElement(0, "span");
                cell.AddAttribute(1, "class", "role-field");
                cell.AddContent(2, role.RoleUsers.Count());
                cell.AddContent(3, " ");
                cell.AddContent(4, Translate("User(s)"));
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(12);
            columns.AddAttribute(13, "HeaderText", langDictionary["Manage Records"]);
            columns.AddAttribute(14, "Width", "200");
            columns.AddAttribute(15, "Template", (RenderFragment<object>)(context => cell =>
            {
                var role = context as PosRoleView;
                // Rows that are not roles get an empty actions cell.
                if (role == null)
                {
                    return;
                }
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "d-flex justify-content-center gap-3");
                // Delete is shown only with DELETE permission. View is always shown, and editing
                // inside it is limited by EDIT.
                if (canDelete)
                {
                    cell.OpenComponent<MdButton>(2);
                    cell.AddAttribute(3, "OnClick", EventCallback.Factory.Create(this, () => DeleteRole(role)));
                    cell.AddAttribute(4, "Height", "2.5rem");
                    cell.AddAttribute(5, "Color", MdButton.Colors.Red);
                    cell.AddAttribute(6, "IconClass", "fa-solid fa-trash");
                    cell.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, langDictionary["Delete"])));
                    cell.CloseComponent();
                }
                cell.OpenComponent<MdButton>(8);
                cell.AddAttribute(9, "OnClick", EventCallback.Factory.Create(this, () => ViewRole(role)));
                cell.AddAttribute(10, "Height", "2.5rem");
                cell.AddAttribute(11, "Color", MdButton.Colors.Green);
                cell.AddAttribute(12, "IconClass", "fa-solid fa-eye");
                cell.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddContent(0, langDictionary["View"])));
                cell.CloseComponent();
                cell.CloseElement();
            }));
            columns.CloseComponent();
        }
        /// <summary>
        /// Four message dialogs share the translated Message text, and each is shown only while its
        /// own flag is set. The delete, discard and new-user confirmations run their handlers from
        /// OnClickAction. The last one also has a cancel action that returns to the view dialog.
        /// </summary>
        private void RenderMessageDialogs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PosDialogBox>(0);
            builder.AddAttribute(1, "HeaderText", langDictionary["Warning"]);
            builder.AddAttribute(2, "IconClass", "fa-solid fa-warning");
            builder.AddAttribute(3, "Message", Translate(Message));
            builder.AddAttribute(4, "ShowOkButton", true);
            builder.AddAttribute(5, "IconColor", "#ffb818");
            builder.AddAttribute(6, "IsVisible", ShowNoDeleteDialogBox);
            builder.AddAttribute(7, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowNoDeleteDialogBox = value));
            builder.CloseComponent();

            builder.OpenComponent<PosDialogBox>(8);
            builder.AddAttribute(9, "HeaderText", langDictionary["Confirmation"]);
            builder.AddAttribute(10, "IconClass", "fa-solid fa-trash");
            builder.AddAttribute(11, "Message", Translate(Message));
            builder.AddAttribute(12, "OnClickAction", EventCallback.Factory.Create(this, ConfirmDeleteRole));
            builder.AddAttribute(13, "IconColor", "green");
            builder.AddAttribute(14, "IsVisible", ShowDeleteConfirmation);
            builder.AddAttribute(15, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowDeleteConfirmation = value));
            builder.CloseComponent();

            builder.OpenComponent<PosDialogBox>(16);
            builder.AddAttribute(17, "HeaderText", langDictionary["Confirmation"]);
            builder.AddAttribute(18, "IconClass", "fa-solid fa-check-circle");
            builder.AddAttribute(19, "Message", Translate(Message));
            builder.AddAttribute(20, "OnClickAction", EventCallback.Factory.Create(this, ConfirmCancel));
            builder.AddAttribute(21, "IconColor", "green");
            builder.AddAttribute(22, "IsVisible", ShowCancelConfirmation);
            builder.AddAttribute(23, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowCancelConfirmation = value));
            builder.CloseComponent();

            builder.OpenComponent<PosDialogBox>(24);
            builder.AddAttribute(25, "HeaderText", langDictionary["Confirmation"]);
            builder.AddAttribute(26, "IconClass", "fa-solid fa-user-plus");
            builder.AddAttribute(27, "Message", Translate(Message));
            builder.AddAttribute(28, "OnClickAction", EventCallback.Factory.Create(this, ConfirmHandleAddNewUser));
            builder.AddAttribute(29, "OnCancelAction", EventCallback.Factory.Create(this, HandleCancelNewUser));
            builder.AddAttribute(30, "IconColor", "green");
            builder.AddAttribute(31, "IsVisible", AddNewUser);
            builder.AddAttribute(32, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, value => AddNewUser = value));
            builder.CloseComponent();

            // User-creation modal opened after the new-user confirmation. Created users come back
            // through OnUserCreatedHandler.
            builder.OpenComponent<AddUserModal>(33);
            builder.AddAttribute(34, "OnUserCreated", EventCallback.Factory.Create<UserDto>(this, OnUserCreatedHandler));
            builder.AddAttribute(35, "IsPosUser", true);
            builder.AddAttribute(36, "Visible", ConfirmAddNewUser);
            builder.AddAttribute(37, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ConfirmAddNewUser = value));
            builder.CloseComponent();
        }
        /// <summary>
        /// Dialog for creating a role. Its name box writes straight into SelectedPosRole, Save runs
        /// Save, and Cancel opens the discard confirmation.
        /// </summary>
        private void RenderAddRoleDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "ID", "PosDialogeBox");
            builder.AddAttribute(2, "Width", "500px");
            builder.AddAttribute(3, "IsModal", true);
            builder.AddAttribute(4, "ShowCloseIcon", true);
            builder.AddAttribute(5, "Visible", ShowAddNew);
            builder.AddAttribute(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowAddNew = value));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(0);
                dialog.AddAttribute(1, "Header", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "h6");
                    header.AddContent(1, langDictionary["Add New Role"]);
                    header.CloseElement();
                }));
                dialog.AddAttribute(2, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(0, "div");
                    content.AddAttribute(1, "class", "d-flex flex-column gap-2");
                    content.OpenElement(2, "div");
                    content.OpenElement(3, "h6");
                    content.AddAttribute(4, "class");
                    content.AddContent(5, Translate(ErrorMessage));
                    content.CloseElement();
                    content.CloseElement();
                    content.OpenElement(6, "label");
                    content.AddAttribute(7, "class", "form-field-title");
                    content.AddContent(8, Translate("Name"));
                    content.AddContent(9, ": ");
                    content.AddMarkupContent(10, RequiredMark);
                    content.CloseElement();
                    content.OpenComponent<SfTextBox>(11);
                    // Limits typed input to 50 characters in the browser.
                    content.AddAttribute(12, "maxlength", "50");
                    content.AddAttribute(13, "Placeholder", Translate("Please Write Role Name Here"));
                    content.AddAttribute(14, "Readonly", false);
                    content.AddAttribute(15, "Width", "100%");
                    content.AddAttribute(16, "Value", SelectedPosRole.RoleName);
                    content.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedPosRole.RoleName = value));
                    content.AddAttribute(18, "ValueExpression", (Expression<Func<string>>)(() => SelectedPosRole.RoleName));
                    content.CloseComponent();
                    content.CloseElement();
                }));
                dialog.CloseComponent();
                dialog.OpenComponent<DialogButtons>(3);
                dialog.AddAttribute(4, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(0);
                    buttons.AddAttribute(1, "IsPrimary", true);
                    buttons.AddAttribute(2, "CssClass", "Confirm-button");
                    // Caption picked by layout direction: the right-to-left caption when IsRTL is
                    // set, otherwise English.
                    buttons.AddAttribute(3, "Content", _languageHelper.IsRTL ? "حفظ" : "Save");
                    buttons.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
                    buttons.CloseComponent();
                    buttons.OpenComponent<DialogButton>(5);
                    buttons.AddAttribute(6, "IsPrimary", true);
                    buttons.AddAttribute(7, "CssClass", "Cancel-button");
                    buttons.AddAttribute(8, "Content", _languageHelper.IsRTL ? "إلغاء" : "Cancel");
                    buttons.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }
        /// <summary>
        /// Search dialog for adding existing users to the working copy. It is rendered above the
        /// view dialog because its region comes first.
        /// </summary>
        private void RenderAddExistingUserDialog(RenderTreeBuilder builder, bool canEdit)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "ID", "PosDialogeBox");
            builder.AddAttribute(2, "Width", "500px");
            builder.AddAttribute(3, "IsModal", true);
            builder.AddAttribute(4, "ShowCloseIcon", true);
            builder.AddAttribute(5, "Visible", AddExistingUser);
            builder.AddAttribute(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => AddExistingUser = value));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(0);
                dialog.AddAttribute(1, "Header", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "h6");
                    header.AddContent(1, langDictionary["Add Existing User"]);
                    header.CloseElement();
                }));
                dialog.AddAttribute(2, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(0, "div");
                    content.AddAttribute(1, "class", "d-flex flex-column gap-2");
                    content.OpenElement(2, "div");
                    content.OpenElement(3, "h6");
                    content.AddAttribute(4, "class", "error-message");
                    content.AddContent(5, Translate(ErrorMessage));
                    content.CloseElement();
                    content.CloseElement();
                    content.OpenElement(6, "div");
                    content.OpenElement(7, "label");
                    content.AddAttribute(8, "class", "form-field-title");
                    content.AddContent(9, Translate("Role Users"));
                    content.AddContent(10, ":");
                    if (canEdit)
                    {
                        content.AddMarkupContent(11, RequiredMark);
                    }
                    content.CloseElement();
                    content.OpenComponent<SearchUsers>(12);
                    // Each chosen user goes to AddChosenUser, which either adds it or sets the
                    // duplicate error shown above.
                    content.AddAttribute(13, "EmployeeChosen", EventCallback.Factory.Create<UserDto>(this, AddChosenUser));
                    content.CloseComponent();
                    content.CloseElement();
                    content.CloseElement();
                }));
                dialog.CloseComponent();
                dialog.OpenComponent<DialogButtons>(3);
                dialog.AddAttribute(4, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<DialogButton>(0);
                    buttons.AddAttribute(1, "IsPrimary", true);
                    buttons.AddAttribute(2, "CssClass", "Confirm-button");
                    buttons.AddAttribute(3, "Content", _languageHelper.IsRTL ? "حسنا" : "Ok");
                    // Closes through the AddExistingUser setter, which also clears ErrorMessage.
                    buttons.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddExistingUser = false));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }
        /// <summary>
        /// Dialog showing the working copy. Its buttons depend on ChangeOccured: Save and Cancel
        /// after any edit, otherwise a Cancel that just closes the dialog without Reset.
        /// </summary>
        private void RenderViewRoleDialog(RenderTreeBuilder builder, bool canEdit, bool readOnly)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "ID", "PosDialogeBox");
            builder.AddAttribute(2, "Width", "500px");
            builder.AddAttribute(3, "Height", "600px");
            builder.AddAttribute(4, "IsModal", true);
            builder.AddAttribute(5, "ShowCloseIcon", true);
            builder.AddAttribute(6, "Visible", ViewRoleInfo);
            builder.AddAttribute(7, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ViewRoleInfo = value));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(0);
                dialog.AddAttribute(1, "Header", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "h6");
                    header.AddContent(1, langDictionary["Roles"]);
                    header.CloseElement();
                }));
                dialog.AddAttribute(2, "Content", (RenderFragment)(content => RenderRoleInfo(content, canEdit, readOnly)));
                dialog.CloseComponent();
                dialog.OpenComponent<DialogButtons>(3);
                dialog.AddAttribute(4, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenElement(0, "div");
                    buttons.AddAttribute(1, "class", "d-flex justify-content-center gap-3");
                    if (ChangeOccured)
                    {
                        buttons.OpenComponent<DialogButton>(2);
                        buttons.AddAttribute(3, "IsPrimary", true);
                        buttons.AddAttribute(4, "CssClass", "Confirm-button");
                        buttons.AddAttribute(5, "Content", _languageHelper.IsRTL ? "حفظ" : "Save");
                        buttons.AddAttribute(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Update));
                        buttons.CloseComponent();
                        buttons.OpenComponent<DialogButton>(7);
                        buttons.AddAttribute(8, "IsPrimary", true);
                        buttons.AddAttribute(9, "CssClass", "Cancel-button");
                        buttons.AddAttribute(10, "Content", _languageHelper.IsRTL ? "إلغاء" : "Cancel");
                        buttons.AddAttribute(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                        buttons.CloseComponent();
                    }
                    else
                    {
                        buttons.OpenComponent<DialogButton>(12);
                        buttons.AddAttribute(13, "IsPrimary", true);
                        buttons.AddAttribute(14, "CssClass", "Cancel-button");
                        buttons.AddAttribute(15, "Content", _languageHelper.IsRTL ? "إلغاء" : "Cancel");
                        // Nothing has changed at this point, so closing needs no discard
                        // confirmation.
                        buttons.AddAttribute(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ViewRoleInfo = false));
                        buttons.CloseComponent();
                    }
                    buttons.CloseElement();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }
        /// <summary>
        /// Body of the view dialog: error line, name box, user action buttons, and the user list or
        /// a no-users message.
        /// </summary>
        private void RenderRoleInfo(RenderTreeBuilder content, bool canEdit, bool readOnly)
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "d-flex flex-column gap-2");
            content.OpenElement(2, "h6");
            content.AddAttribute(3, "class", "error-message");
            content.AddContent(4, Translate(ErrorMessage));
            content.CloseElement();

            content.OpenElement(5, "div");
            content.OpenElement(6, "label");
            content.AddAttribute(7, "class", "form-field-title");
            content.AddContent(8, Translate("Name"));
            content.AddContent(9, ":");
            if (canEdit)
            {
                content.AddMarkupContent(10, RequiredMark);
            }
            content.CloseElement();
            content.OpenComponent<SfTextBox>(11);
            content.AddAttribute(12, "maxlength", "50");
            // Any committed change to the name marks the role as changed, so Save appears.
            content.AddAttribute(13, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangeHasOccured));
            content.AddAttribute(14, "Placeholder", Translate("Please Write Role Name Here"));
            // Read-only when the page's perms lack EDIT.
            content.AddAttribute(15, "Readonly", readOnly);
            content.AddAttribute(16, "Width", "100%");
            content.AddAttribute(17, "Value", SelectedPosRole.RoleName);
            content.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedPosRole.RoleName = value));
            content.AddAttribute(19, "ValueExpression", (Expression<Func<string>>)(() => SelectedPosRole.RoleName));
            content.CloseComponent();
            content.CloseElement();

            content.OpenElement(20, "div");
            content.AddAttribute(21, "class", "User-list");
            content.AddAttribute(22, "style", "padding-top: 1rem;");
            content.OpenElement(23, "label");
            content.AddAttribute(24, "class", "form-field-title");
            content.AddContent(25, Translate("Role Users"));
            content.AddContent(26, ":");
            if (canEdit)
            {
                content.AddMarkupContent(27, RequiredMark);
            }
            content.CloseElement();

            content.OpenElement(28, "div");
            content.AddAttribute(29, "class", "d-flex justify-content-start gap-3");
            content.AddAttribute(30, "style", "padding: 5px;");
            if (canEdit)
            {
                content.OpenComponent<MdButton>(31);
                content.AddAttribute(32, "FontSize", 1.5);
                content.AddAttribute(33, "OnClick", EventCallback.Factory.Create(this, HandleAddExistingUser));
                content.AddAttribute(34, "Color", MdButton.Colors.Blue);
                content.AddAttribute(35, "IconClass", "fa-solid fa-plus");
                content.AddAttribute(36, "ChildContent", (RenderFragment)(text => text.AddContent(0, langDictionary["Add Existing User"])));
                content.CloseComponent();
            }
            // Add New User is gated by the user-admin permissions loaded at startup, not by this
            // page's perms. A user may see it even without EDIT here.
            if (AdminPermissions.ContainsKey("ADD"))
            {
                content.OpenComponent<MdButton>(37);
                content.AddAttribute(38, "FontSize", 1.5);
                content.AddAttribute(39, "OnClick", EventCallback.Factory.Create(this, HandleAddNewUser));
                content.AddAttribute(40, "Color", MdButton.Colors.White);
                content.AddAttribute(41, "IconClass", "fa-solid fa-user");
                content.AddAttribute(42, "ChildContent", (RenderFragment)(text => text.AddContent(0, langDictionary["Add New User"])));
                content.CloseComponent();
            }
            content.CloseElement();

            if (SelectedPosRole.RoleUsers.Count() > 0)
            {
                content.OpenElement(43, "ul");
                // Sorted by user name for display only. The underlying list keeps its insertion
                // order.
                foreach (var user in SelectedPosRole.RoleUsers.OrderBy(v => v.UserName))
                {
                    content.OpenElement(44, "li");
                    // Users added in this session get the new-user class, shown with a light green
                    // background.
                    content.AddAttribute(45, "class", user.NewAddition ? "new-user" : "");
                    content.OpenElement(46, "span");
                    content.AddContent(47, user.UserName);
                    content.AddContent(48, " (");
                    content.AddContent(49, user.UserId);
                    content.AddContent(50, ")");
                    content.CloseElement();
                    if (canEdit)
                    {
                        content.OpenElement(51, "span");
                        // Each row's lambda captures its own loop variable, so each delete icon
                        // removes the user on its row.
                        content.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRoleUser(user)));
                        content.OpenComponent<DeleteIcon>(53);
                        content.CloseComponent();
                        content.CloseElement();
                    }
                    content.CloseElement();
                }
                content.CloseElement();
            }
            else
            {
                // Shown when the working copy has no users, including after every user has been
                // removed.
                content.OpenElement(54, "div");
                content.AddAttribute(55, "class", "error-message");
                content.OpenElement(56, "label");
                content.AddContent(57, Translate("Roles Has No Users!"));
                content.CloseElement();
                content.CloseElement();
            }
            content.CloseElement();
            content.CloseElement();
        }
    }
}
