/*
 * Renders the administration page that lists which users are assigned to which machines. It builds
 * the render tree in C# by hand rather than from Razor markup. Everything except a trailing style
 * block sits inside a Perm component for screen code USR. Perm hands over the granted permission
 * keys, and the presence of ADD, EDIT and DELETE decides whether the add button, grid editing and
 * per-row command buttons appear. Rows from machines are shown in a Syncfusion grid whose inline
 * edit templates let a new row pick a user through SearchUsers and let any row pick a machine from
 * a combo box fed by api/Machines, with each choice written straight onto the UserMachineView row
 * object. Grid actions go to OnActionBeginHandler, search text to HandleSearch and modal answers
 * to ConfirmDelete, while the grid and modal instances are captured into UserMachineGrid and
 * DeleteConfirm for the handlers that drive them.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.SearchBoxes;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Pages.Administration
{
    /// <summary>
    /// The members this page reads, such as IsRender, pagination, machines, Translate and the event
    /// handlers, are not declared in this class and are reached through the UserMachines base.
    /// </summary>
    public class UsersMachine : UserMachines
    {
        /// <summary>
        /// Raw CSS written out as markup at the end of every render. colorBlue and colorRed tint
        /// the command-button icons, and activeTag combined with isActive or isNotActive styles the
        /// Yes/No badge in the POS user column.
        /// </summary>
        private const string PageStyles = @"<style>
    .colorBlue {
        color: #2699FB;
    }

    .colorRed {
        color: #DE0F0F;
    }

    .activeTag {
        padding: 4px;
        border-radius: 10px;
        text-align: center;
        font-weight: bold;
        color: white;
        cursor: default;
        letter-spacing: 1.5px;
    }

    .isActive {
        background: #32CD32;
    }

    .isNotActive {
        background: #DC143C;
    }
</style>";

        /// <summary>
        /// Every sequence number passed to the builder is a fixed literal so Blazor's diff can
        /// match frames between renders. Numbers may skip values, but they must stay in source
        /// order and must not be computed, so give any new frame its own literal in order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // When IsRender is false, only the style block is produced. The grid and the modal are
            // not rendered, so their reference captures do not run on that pass.
            if (IsRender)
            {
                // Perm wraps the whole page for screen code USR and is given "/" as the route to
                // redirect to. It passes the permissions it resolves into ChildContent as a
                // dictionary keyed by permission code.
                builder.OpenComponent<Perm>(0);
                builder.AddAttribute(1, "Redirect", true);
                builder.AddAttribute(2, "RedirectRoute", "/");
                builder.AddAttribute(3, "ScreenCode", "USR");
                builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => content =>
                {
                    // Only the presence of a key matters, since the dictionary's values are never
                    // read. For example, a dictionary holding just ADD and EDIT shows the add
                    // button and the Edit command but no Delete command.
                    bool canAdd = perms.ContainsKey("ADD");
                    bool canEdit = perms.ContainsKey("EDIT");
                    bool canDelete = perms.ContainsKey("DELETE");

                    // PageTemplate receives four slots: a title area at TopLeft, the search box at
                    // TopRight, the add button at BottomRight, and the grid as its body.
                    content.OpenComponent<PageTemplate>(5);
                    content.AddAttribute(6, "TopLeft", (RenderFragment)(top =>
                    {
                        top.OpenElement(7, "div");
                        top.AddAttribute(8, "class", "d-flex flex-column gap-1");

                        top.OpenComponent<SfBreadcrumb>(9);
                        top.AddAttribute(10, "ChildContent", (RenderFragment)(crumbs =>
                        {
                            // The trail has two items: a home icon linking to "/", then the
                            // translated page name linking to /BO/Users.
                            crumbs.OpenComponent<BreadcrumbItems>(11);
                            crumbs.AddAttribute(12, "ChildContent", (RenderFragment)(items =>
                            {
                                items.OpenComponent<BreadcrumbItem>(13);
                                items.AddAttribute(14, "IconCss", "e-icons e-home");
                                items.AddAttribute(15, "Url", "/");
                                items.CloseComponent();

                                items.OpenComponent<BreadcrumbItem>(17);
                                items.AddAttribute(18, "Text", Translate("Users Machine"));
                                items.AddAttribute(19, "Url", "/BO/Users");
                                items.CloseComponent();
                            }));
                            crumbs.CloseComponent();
                        }));
                        top.CloseComponent();

                        top.OpenComponent<Title>(21);
                        top.AddAttribute(22, "ChildContent", (RenderFragment)(title =>
                        {
                            title.OpenElement(23, "h1");
                            title.AddAttribute(24, "class", "fw-bold");
                            title.AddContent(25, Translate("Machines"));
                            title.CloseElement();
                        }));
                        top.CloseComponent();

                        top.CloseElement();
                    }));

                    content.AddAttribute(26, "TopRight", (RenderFragment)(topRight =>
                    {
                        // The search bar sits inside an EditForm whose model is pagination, which
                        // gives it a form context. SearchBar2 gets its current text from
                        // pagination.SearchString and is handed HandleSearch as the callback that
                        // receives a search string.
                        topRight.OpenComponent<EditForm>(27);
                        topRight.AddAttribute(28, "Model", (object)pagination);
                        topRight.AddAttribute(29, "ChildContent", (RenderFragment<EditContext>)(editContext => form =>
                        {
                            form.OpenComponent<SearchBar2>(30);
                            form.AddAttribute(31, "HandleSearch", EventCallback.Factory.Create<string>(this, HandleSearch));
                            form.AddAttribute(32, "Value", pagination.SearchString);
                            // This is a hand-written two-way binding. The lambda stores the new
                            // text, and because the callback targets this component, Blazor
                            // re-renders the page afterwards so Value shows the stored string.
                            form.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) =>
                            {
                                pagination.SearchString = value;
                            }));
                            form.CloseComponent();
                        }));
                        topRight.CloseComponent();
                    }));

                    content.AddAttribute(34, "BottomRight", (RenderFragment)(bottomRight =>
                    {
                        // The add button exists only with the ADD permission, which matches the
                        // AllowAdding value given to the grid's edit settings.
                        if (canAdd)
                        {
                            bottomRight.OpenComponent<SfButton>(35);
                            bottomRight.AddAttribute(36, "IsPrimary", true);
                            bottomRight.AddAttribute(37, "IconCss", "e-icons e-plus");
                            bottomRight.AddAttribute(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                            {
                                // The task returned by AddRecordAsync is discarded, so the click
                                // handler returns immediately while the grid opens its new-row
                                // editor. UserMachineGrid is filled by the reference capture on
                                // the grid below, which runs once the grid has rendered.
                                _ = UserMachineGrid.AddRecordAsync();
                            }));
                            bottomRight.AddAttribute(39, "ChildContent", (RenderFragment)(button =>
                            {
                                button.AddContent(40, Translate("Add User Machine"));
                            }));
                            bottomRight.CloseComponent();
                        }
                    }));

                    content.AddAttribute(41, "ChildContent", (RenderFragment)(body =>
                    {
                        // The grid takes its rows from machines and allows column sorting. In
                        // adaptive mobile mode with RowDirection.Vertical, each row's cells are
                        // stacked vertically on small screens.
                        body.OpenComponent<SfGrid<UserMachineView>>(42);
                        body.AddAttribute(43, "DataSource", machines);
                        body.AddAttribute(44, "EnableAdaptiveUI", true);
                        body.AddAttribute(45, "AdaptiveUIMode", AdaptiveMode.Mobile);
                        body.AddAttribute(46, "RowRenderingMode", RowDirection.Vertical);
                        body.AddAttribute(47, "AllowSorting", true);
                        body.AddAttribute(48, "ChildContent", (RenderFragment)(grid =>
                        {
                            // OnActionBeginHandler receives the grid's action-begin events.
                            // Syncfusion raises these before it carries out actions such as
                            // starting an add, saving a row or deleting one, so the handler sees
                            // the row data first.
                            grid.OpenComponent<GridEvents<UserMachineView>>(49);
                            grid.AddAttribute(50, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<UserMachineView>>(this, OnActionBeginHandler));
                            grid.CloseComponent();

                            // AllowAdding and AllowEditing follow the permission flags, while
                            // AllowDeleting is fixed to true, so the DELETE permission only
                            // controls whether the Delete command button is shown. Double-click
                            // editing is off, so Normal inline editing starts only from the Edit
                            // command or from AddRecordAsync.
                            grid.OpenComponent<GridEditSettings>(52);
                            grid.AddAttribute(53, "AllowAdding", canAdd);
                            grid.AddAttribute(54, "AllowEditing", canEdit);
                            grid.AddAttribute(55, "AllowDeleting", true);
                            grid.AddAttribute(56, "AllowEditOnDblClick", false);
                            grid.AddAttribute(57, "Mode", Syncfusion.Blazor.Grids.EditMode.Normal);
                            grid.CloseComponent();

                            grid.OpenComponent<GridColumns>(59);
                            grid.AddAttribute(60, "ChildContent", (RenderFragment)(columns =>
                            {
                                // The hidden TempKey column is the grid's primary key. Syncfusion
                                // uses this field to identify the row being edited, saved or
                                // deleted, so each row, including one added in the grid, needs a
                                // distinct TempKey.
                                columns.OpenComponent<GridColumn>(61);
                                columns.AddAttribute(62, "IsPrimaryKey", true);
                                columns.AddAttribute(63, "Field", "TempKey");
                                columns.AddAttribute(64, "Visible", false);
                                columns.CloseComponent();

                                // Userid is display-only here: adding and editing are turned off
                                // for the column, and its edit template just shows a "--"
                                // placeholder. The value is set by the user picker in the UserName
                                // column instead.
                                columns.OpenComponent<GridColumn>(66);
                                columns.AddAttribute(67, "Field", "Userid");
                                columns.AddAttribute(68, "Width", "200px");
                                columns.AddAttribute(69, "HeaderText", Translate("User Id"));
                                columns.AddAttribute(70, "AllowAdding", false);
                                columns.AddAttribute(71, "AllowEditing", false);
                                columns.AddAttribute(72, "EditTemplate", (RenderFragment<object>)(context => cell =>
                                {
                                    cell.AddMarkupContent(73, "<h4> -- </h4>");
                                }));
                                columns.CloseComponent();

                                columns.OpenComponent<GridColumn>(75);
                                columns.AddAttribute(76, "Field", "UserName");
                                columns.AddAttribute(77, "HeaderText", Translate("User Name"));
                                columns.AddAttribute(78, "AllowEditing", false);
                                columns.AddAttribute(79, "EditType", EditType.DropDownEdit);
                                // The edit template depends on IsNew. A new row gets a SearchUsers
                                // picker that writes Userid, UserName and IsPosUser onto the row,
                                // while an existing row shows its name as plain text, so its user
                                // cannot be changed. If the context is not a UserMachineView, a
                                // fresh instance is used, so anything picked there is not stored
                                // on a grid row.
                                columns.AddAttribute(80, "EditTemplate", (RenderFragment<object>)(context => cell =>
                                {
                                    UserMachineView user = context as UserMachineView ?? new UserMachineView();
                                    if (user.IsNew)
                                    {
                                        cell.OpenComponent<SearchUsers>(81);
                                        cell.AddAttribute(82, "ShowUsersEmail", true);
                                        cell.AddAttribute(83, "IsEditing", user.IsNew);
                                        // The callback copies the chosen user's UserName and
                                        // IsPosUser so the name and POS columns reflect the pick.
                                        // The user id arrives separately through
                                        // EmployeeIdValueChanged.
                                        cell.AddAttribute(84, "EmployeeChosen", EventCallback.Factory.Create<UserDto>(this, (UserDto employee) =>
                                        {
                                            user.UserName = employee.UserName;
                                            user.IsPosUser = employee.IsPosUser;
                                        }));
                                        cell.AddAttribute(85, "Placeholder", Translate("Search Employees By Name/Code"));
                                        cell.AddAttribute(86, "EmployeeIdValue", user.Userid);
                                        cell.AddAttribute(87, "EmployeeIdValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) =>
                                        {
                                            user.Userid = value;
                                        }));
                                        cell.CloseComponent();
                                        // Returning here skips the h4 below, so a new row shows
                                        // only the picker and not an empty name heading.
                                        return;
                                    }

                                    cell.OpenElement(88, "h4");
                                    cell.AddContent(89, user.UserName);
                                    cell.CloseElement();
                                }));
                                // This display template is used outside edit mode. It renders
                                // nothing when the context is not a UserMachineView.
                                columns.AddAttribute(90, "Template", (RenderFragment<object>)(context => cell =>
                                {
                                    if (context is UserMachineView row)
                                    {
                                        cell.OpenElement(91, "h4");
                                        cell.AddContent(92, row.UserName);
                                        cell.CloseElement();
                                    }
                                }));
                                columns.CloseComponent();

                                columns.OpenComponent<GridColumn>(94);
                                columns.AddAttribute(95, "Field", "MachineName");
                                columns.AddAttribute(96, "HeaderText", Translate("Machine Name"));
                                columns.AddAttribute(97, "EditType", EditType.DropDownEdit);
                                // The machine editor is a combo box bound to MachineId, whose
                                // items are MachineView records loaded through a custom data
                                // adaptor from api/Machines. The field settings below show
                                // MachineName as the text and use Id as the value.
                                columns.AddAttribute(98, "EditTemplate", (RenderFragment<object>)(context => cell =>
                                {
                                    // A fresh, empty Query is built each time this edit template
                                    // renders and is handed to the combo box.
                                    Query query = new Query();
                                    UserMachineView machine = context as UserMachineView;

                                    cell.OpenComponent<SfComboBox<int?, MachineView>>(99);
                                    cell.AddAttribute(100, "Autofill", true);
                                    cell.AddAttribute(101, "Placeholder", Translate("Search Devices"));
                                    cell.AddAttribute(102, "AllowFiltering", true);
                                    cell.AddAttribute(103, "Query", query);
                                    cell.AddAttribute(104, "Value", machine.MachineId);
                                    // For example, choosing the item whose Id is 12 calls this
                                    // callback with 12, which sets MachineId to 12. OnValueSelect
                                    // then copies that item's MachineName, so the display template
                                    // shows the matching name.
                                    cell.AddAttribute(105, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) =>
                                    {
                                        machine.MachineId = value;
                                    }));
                                    // ValueExpression identifies MachineId as the bound field.
                                    // Blazor input components expect it when Value and
                                    // ValueChanged are wired by hand, as they are here.
                                    cell.AddAttribute(106, "ValueExpression", (Expression<Func<int?>>)(() => machine.MachineId));
                                    cell.AddAttribute(107, "ChildContent", (RenderFragment)(combo =>
                                    {
                                        combo.OpenComponent<SfDataManager>(108);
                                        combo.AddAttribute(109, "Adaptor", Adaptors.CustomAdaptor);
                                        combo.AddAttribute(110, "ChildContent", (RenderFragment)(manager =>
                                        {
                                            manager.OpenComponent<CustomAdaptor<MachineView>>(111);
                                            manager.AddAttribute(112, "Url", "api/Machines");
                                            manager.CloseComponent();
                                        }));
                                        combo.CloseComponent();

                                        combo.OpenComponent<ComboBoxEvents<int?, MachineView>>(114);
                                        // Only the id flows through ValueChanged, so the selected
                                        // item's name must be copied here. Without this, the row
                                        // would keep showing its previous machine name.
                                        combo.AddAttribute(115, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<MachineView>>(this, (SelectEventArgs<MachineView> e) =>
                                        {
                                            machine.MachineName = e.ItemData.MachineName;
                                        }));
                                        combo.CloseComponent();

                                        combo.OpenComponent<ComboBoxFieldSettings>(117);
                                        combo.AddAttribute(118, "Text", "MachineName");
                                        combo.AddAttribute(119, "Value", "Id");
                                        combo.CloseComponent();
                                    }));
                                    cell.CloseComponent();
                                }));
                                columns.AddAttribute(120, "Template", (RenderFragment<object>)(context => cell =>
                                {
                                    if (context is UserMachineView row)
                                    {
                                        cell.OpenElement(121, "h4");
                                        cell.AddContent(122, row.MachineName);
                                        cell.CloseElement();
                                    }
                                }));
                                columns.CloseComponent();

                                columns.OpenComponent<GridColumn>(124);
                                // IsPosUser cannot be added or edited in this column; a new row
                                // gets its value only from the user chosen in the UserName picker.
                                columns.AddAttribute(125, "Field", "IsPosUser");
                                columns.AddAttribute(126, "Width", "150px");
                                columns.AddAttribute(127, "HeaderText", Translate("Is POS User?"));
                                columns.AddAttribute(128, "AllowAdding", false);
                                columns.AddAttribute(129, "AllowEditing", false);
                                columns.AddAttribute(130, "EditTemplate", (RenderFragment<object>)(context => cell =>
                                {
                                    cell.AddMarkupContent(131, "<h4> -- </h4>");
                                }));
                                columns.AddAttribute(132, "Template", (RenderFragment<object>)(context => cell =>
                                {
                                    if (context is UserMachineView row)
                                    {
                                        cell.OpenElement(133, "h4");
                                        // The badge class is activeTag plus isActive for true or
                                        // isNotActive for false, which PageStyles colours green or
                                        // red. The text is the translated Yes or No.
                                        cell.AddAttribute(134, "class", "activeTag " + (row.IsPosUser ? "isActive" : "isNotActive"));
                                        cell.AddContent(135, Translate(row.IsPosUser ? "Yes" : "No"));
                                        cell.CloseElement();
                                    }
                                }));
                                columns.CloseComponent();

                                columns.OpenComponent<GridColumn>(137);
                                columns.AddAttribute(138, "ChildContent", (RenderFragment)(column =>
                                {
                                    column.OpenComponent<GridCommandColumns>(139);
                                    column.AddAttribute(140, "ChildContent", (RenderFragment)(commands =>
                                    {
                                        // Edit and Delete buttons depend on the EDIT and DELETE
                                        // permissions. Save and Cancel are always added because
                                        // they act on a row that is already being edited or added.
                                        if (canEdit)
                                        {
                                            commands.OpenComponent<GridCommandColumn>(141);
                                            commands.AddAttribute(142, "Type", CommandButtonType.Edit);
                                            commands.AddAttribute(143, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-edit colorBlue", CssClass = "e-flat", Content = Translate("Edit") });
                                            commands.CloseComponent();
                                        }

                                        if (canDelete)
                                        {
                                            commands.OpenComponent<GridCommandColumn>(144);
                                            commands.AddAttribute(145, "Type", CommandButtonType.Delete);
                                            commands.AddAttribute(146, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-delete colorRed", CssClass = "e-flat", Content = Translate("Delete") });
                                            commands.CloseComponent();
                                        }

                                        commands.OpenComponent<GridCommandColumn>(147);
                                        commands.AddAttribute(148, "Type", CommandButtonType.Save);
                                        commands.AddAttribute(149, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-save colorBlue", CssClass = "e-flat", Content = Translate("Save") });
                                        commands.CloseComponent();

                                        commands.OpenComponent<GridCommandColumn>(151);
                                        commands.AddAttribute(152, "Type", CommandButtonType.Cancel);
                                        commands.AddAttribute(153, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-cancel-icon colorRed", CssClass = "e-flat", Content = Translate("Cancel") });
                                        commands.CloseComponent();
                                    }));
                                    column.CloseComponent();
                                }));
                                columns.CloseComponent();
                            }));
                            grid.CloseComponent();
                        }));
                        // This captures the grid instance after it renders. The add button uses it
                        // to call AddRecordAsync.
                        body.AddComponentReferenceCapture(154, reference =>
                        {
                            UserMachineGrid = (SfGrid<UserMachineView>)reference;
                        });
                        body.CloseComponent();
                    }));
                    content.CloseComponent();

                    // The delete confirmation modal is rendered after PageTemplate but still
                    // inside Perm, so it exists only when the page itself is rendered. Its
                    // instance goes to DeleteConfirm, and its true/false answer is passed to
                    // ConfirmDelete.
                    content.OpenComponent<DeleteConfirmModal>(156);
                    content.AddAttribute(157, "ConfirmationChanged", EventCallback.Factory.Create<bool>(this, ConfirmDelete));
                    content.AddComponentReferenceCapture(158, reference =>
                    {
                        DeleteConfirm = (DeleteConfirmModal)reference;
                    });
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // This is added outside the IsRender check, so the style block is present on every
            // render, including one where the rest of the page is skipped.
            builder.AddMarkupContent(159, PageStyles);
        }
    }
}
