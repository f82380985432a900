/*
 * Renders an administration page that lists roles in a grid and lets the user add, delete and
 * inspect them. Everything except the trailing style block is nested inside a Perm component,
 * whose child content receives a dictionary of permission keys and builds the page from it. The
 * page template holds an add button, a search form, the grid and an intersection observer that
 * asks for more rows when scrolled into view. Below the template sit a create-role modal and a
 * users dialog, both driven by state fields and handlers that this class uses but does not
 * declare. Button and grid events call back into those handlers, and each callback causes a
 * re-render.
 */
using Blazored.Toast.Services;
using Ljbc1994.Blazor.IntersectionObserver;
using Ljbc1994.Blazor.IntersectionObserver.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using EldeLin.Blazor.Shared.Pages;
using Newtonsoft.Json;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using System;
using System.ComponentModel;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Data;
using System.Net.Http;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http.Connections.Client;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Models;
using NPOI.SS.Formula.Functions;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Pages.Administration.Role_Pages;

/// <summary>
/// Routed at /BO/Role, wrapped in MainLayout, and only reachable by an authorized user; everything
/// it renders depends on state and handlers declared outside this class.
/// </summary>
[Layout(typeof(MainLayout))]
[Route("/BO/Role")]
[Authorize]
public class Role : RoleBase
{
    /// <summary>
    /// Raw CSS emitted as markup at the end of every render. The #Users_table rules target the
    /// users dialog, whose ID is set to Users_table further down.
    /// </summary>
    private const string PageStyles = "<style>\n    form {\n        height: 100%;\n        display: flex;\n        flex-direction: column;\n        gap: 1rem;\n        align-items: flex-end;\n        min-height: inherit;\n    }\n\n    .search-bar {\n        width: 200px;\n        height: 35px;\n    }\n\n        .search-bar input {\n            font-size: 1.5rem;\n        }\n\n    i.fa-solid.fa-magnifying-glass.fa-lg {\n        Ï font-size: 1.5rem;\n    }\n\n    #Users_table td {\n        text-align: center;\n        padding: 1rem 0;\n        border: none;\n        width: 100%;\n    }\n\n    .description {\n        font-size: 1.4rem;\n        color: #606060;\n        text-align: right;\n    }\n\n</style>";

    /// <summary>
    /// Sequence numbers passed to the builder are fixed literals so Blazor can match frames between
    /// renders when it diffs. Reusing a number or generating numbers at run time would break that
    /// matching.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Perm>(0);
        builder.AddComponentParameter(1, "ScreenCode", "RLE");
        builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => permBuilder =>
        {
            // The add button appears only when the permission dictionary has an ADD key. Its value
            // is never read, so any value, even empty, grants the button.
            bool canAdd = perms.ContainsKey("ADD");
            // While IsRender is false nothing inside Perm is drawn: no template, modal or dialog.
            // The style markup after Perm is still emitted.
            if (!IsRender)
                return;

            permBuilder.OpenComponent<PageTemplate>(3);
            permBuilder.AddComponentParameter(4, "BodyPadding", "1rem");
            // An empty fragment is still passed for the top-left slot, so the template gets a
            // non-null fragment that renders nothing.
            permBuilder.AddAttribute(5, "TopLeft", (RenderFragment)(topLeft => { }));
            permBuilder.AddAttribute(6, "BottomLeft", (RenderFragment)(bottomLeft =>
            {
                if (canAdd)
                {
                    bottomLeft.OpenComponent<MdButton>(7);
                    // Passing this as receiver makes Blazor re-render the page after CreateRole
                    // finishes, so a change to isModalVisible shows the modal.
                    bottomLeft.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, CreateRole));
                    bottomLeft.AddComponentParameter(9, "IconClass", "fa-solid fa-plus");
                    bottomLeft.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, langDict["Add Role"])));
                    bottomLeft.CloseComponent();
                }
            }));
            permBuilder.AddAttribute(12, "BottomRight", (RenderFragment)(bottomRight =>
            {
                // EditForm needs a model, so the pagination object is used. The form has no submit
                // handler; searching goes through HandleSearch on the search bar.
                bottomRight.OpenComponent<EditForm>(13);
                bottomRight.AddComponentParameter(14, "Model", pagination);
                bottomRight.AddAttribute(15, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    form.OpenComponent<SearchBar2>(16);
                    form.AddComponentParameter(17, "HandleSearch", EventCallback.Factory.Create<string>(this, HandleSearch));
                    // Value and ValueChanged together form a two-way binding: typing writes
                    // straight into pagination.SearchString, and the next render passes it back.
                    form.AddComponentParameter(18, "Value", pagination.SearchString);
                    form.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => pagination.SearchString = value));
                    form.CloseComponent();
                }));
                bottomRight.CloseComponent();
            }));
            permBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenElement(21, "h4");
                body.AddAttribute(22, "class", "description");
                body.AddMarkupContent(24, "<i class=\"fa fa-mouse-pointer\" aria-hidden=\"true\"></i>\n                    ");
                body.OpenElement(25, "span");
                body.AddAttribute(26, "style", "background-color: #FF4500; color: white; padding: 10px; border-radius: 5px; display: inline-block;");
                // Some labels go through GetValueOrDefault on langDict while others index it
                // directly, so a missing translation is handled differently in the two styles.
                body.AddContent(28, DictionaryExtension.GetValueOrDefault(langDict, "Double Click Entry To View More"));
                body.CloseElement();
                body.CloseElement();

                body.OpenComponent<SfGrid<DetailedRoleDto>>(30);
                // Roles is passed as the grid's data source. Paging is handled by the grid over
                // whatever rows are currently loaded, while more rows come from the observer
                // below.
                body.AddComponentParameter(31, "DataSource", (IEnumerable<DetailedRoleDto>)Roles);
                body.AddComponentParameter(32, "AllowResizing", true);
                body.AddComponentParameter(33, "AllowPaging", true);
                body.AddComponentParameter(34, "AllowTextWrap", true);
                body.AddComponentParameter(35, "EnableAdaptiveUI", true);
                // With the adaptive UI in mobile mode and vertical row direction, the grid shows
                // each record as a vertical block of fields on mobile layouts.
                body.AddComponentParameter(36, "AdaptiveUIMode", AdaptiveMode.Mobile);
                body.AddComponentParameter(37, "RowRenderingMode", RowDirection.Vertical);
                body.AddAttribute(38, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<GridEvents<DetailedRoleDto>>(39);
                    // Double-clicking a row sends the row's DetailedRoleDto to RoleClicked, which
                    // is the action the orange hint above the grid tells the user about.
                    grid.AddComponentParameter(40, "OnRecordDoubleClick", EventCallback.Factory.Create<RecordDoubleClickEventArgs<DetailedRoleDto>>(this, RoleClicked));
                    grid.CloseComponent();

                    grid.OpenComponent<GridColumns>(42);
                    grid.AddAttribute(43, "ChildContent", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<GridColumn>(44);
                        // The Id column is hidden but marked as primary key, so the grid can still
                        // identify rows by Id.
                        columns.AddComponentParameter(45, "Field", "Id");
                        columns.AddComponentParameter(46, "IsPrimaryKey", true);
                        columns.AddComponentParameter(47, "Visible", false);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(49);
                        columns.AddComponentParameter(50, "Field", "Name");
                        columns.AddComponentParameter(51, "HeaderText", langDict["Role Name"]);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(53);
                        columns.AddComponentParameter(54, "Field", "PermissionsCount");
                        columns.AddComponentParameter(55, "HeaderText", langDict["Permissions"]);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(57);
                        columns.AddComponentParameter(58, "Field", "UsersCount");
                        columns.AddComponentParameter(59, "HeaderText", langDict["Users"]);
                        columns.AddComponentParameter(60, "Width", "150");
                        // The cell template gets the row as object and checks that it is a
                        // DetailedRoleDto. For any other type the cell stays empty.
                        columns.AddAttribute(61, "Template", (RenderFragment<object>)(context => cell =>
                        {
                            if (context is DetailedRoleDto role)
                            {
                                cell.OpenElement(62, "div");
                                cell.AddAttribute(63, "style", "display: flex; justify-content: center;");
                                cell.OpenComponent<MdButton>(65);
                                cell.AddComponentParameter(66, "IsWhite", true);
                                // Each cell's lambda captures its own role, so clicking a row's
                                // button passes that row's Id. For a row with Id 7,
                                // HandleUserCountClicked(7) is called.
                                cell.AddComponentParameter(67, "OnClick", EventCallback.Factory.Create(this, () => HandleUserCountClicked(role.Id)));
                                cell.AddComponentParameter(68, "IconClass", "fa-solid fa-users");
                                cell.AddAttribute(69, "ChildContent", (RenderFragment)(content =>
                                {
                                    // The label is the count followed by a space and the
                                    // translated word, for example 3 Users when UsersCount is 3.
                                    content.AddContent(70, role.UsersCount);
                                    content.AddContent(71, " ");
                                    content.AddContent(72, langDict["Users"]);
                                }));
                                cell.CloseComponent();
                                cell.CloseElement();
                            }
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(74);
                        columns.AddComponentParameter(75, "HeaderText", DictionaryExtension.GetValueOrDefault(langDict, "Manage Records"));
                        columns.AddComponentParameter(76, "Width", "150");
                        columns.AddAttribute(77, "Template", (RenderFragment<object>)(context => cell =>
                        {
                            // A row whose Id is 1 gets an empty cell here, so no delete button is
                            // ever drawn for it. All other rows get one.
                            if (context is DetailedRoleDto role && role.Id != 1)
                            {
                                cell.OpenElement(78, "div");
                                cell.AddAttribute(79, "style", "display: flex; justify-content: center;");
                                cell.OpenComponent<MdButton>(81);
                                // Confirm is set on the button and the click handler is
                                // ConfirmDeletion, which receives the whole row object, not only
                                // its Id.
                                cell.AddComponentParameter(82, "Confirm", true);
                                cell.AddComponentParameter(83, "OnClick", EventCallback.Factory.Create(this, () => ConfirmDeletion(role)));
                                cell.AddComponentParameter(84, "Color", MdButton.Colors.Red);
                                cell.AddComponentParameter(85, "IconClass", "fa-solid fa-trash");
                                cell.AddAttribute(86, "ChildContent", (RenderFragment)(content => content.AddContent(87, DictionaryExtension.GetValueOrDefault(langDict, "Delete"))));
                                cell.CloseComponent();
                                cell.CloseElement();
                            }
                        }));
                        columns.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                // After each render the grid instance is stored in Grid so handlers can reach it.
                // The capture is added after all parameters and child content, as reference
                // captures must follow attributes.
                body.AddComponentReferenceCapture(88, value => Grid = (SfGrid<DetailedRoleDto>)value);
                body.CloseComponent();

                // The observer is only added once Roles is non-null, so no further rows are
                // requested before the first set has loaded.
                if (Roles != null)
                {
                    body.OpenComponent<IntersectionObserve>(89);
                    body.AddAttribute(90, "ChildContent", (RenderFragment<IntersectionObserverContext>)(context => observer =>
                    {
                        observer.OpenElement(91, "div");
                        observer.AddAttribute(92, "style", "padding:1rem;");
                        // The div's element reference is stored into the observer's Ref, which
                        // lets the observer watch this padded div at the foot of the list.
                        observer.AddElementReferenceCapture(94, value => context.Ref.Current = value);
                        // The AsyncOperation child exists only while the sentinel div is on screen
                        // and receives GetNextSet as its callback. Scrolling away removes it, and
                        // scrolling back adds a fresh one.
                        if (context.IsIntersecting)
                        {
                            observer.OpenComponent<AsyncOperation>(95);
                            observer.AddComponentParameter(96, "AsyncOpertaion", EventCallback.Factory.Create(this, GetNextSet));
                            observer.CloseComponent();
                        }
                        observer.CloseElement();
                    }));
                    body.CloseComponent();
                }
            }));
            permBuilder.CloseComponent();

            // The create modal exists in the render tree only while isModalVisible is true.
            // Closing it drops the form and its validation state, although createRoleRequestDto
            // itself keeps whatever it held.
            if (isModalVisible)
            {
                permBuilder.OpenComponent<BiggerModal>(97);
                permBuilder.AddComponentParameter(98, "Height", "fit-content");
                permBuilder.AddComponentParameter(99, "HandleCancelClicked", EventCallback.Factory.Create(this, CloseModal));
                permBuilder.AddAttribute(100, "ChildContent", (RenderFragment)(modal =>
                {
                    modal.OpenComponent<EditForm>(101);
                    modal.AddComponentParameter(102, "class", "form");
                    modal.AddComponentParameter(103, "Model", createRoleRequestDto);
                    // DataAnnotationsValidator inside the form makes OnValidSubmit fire only when
                    // createRoleRequestDto passes its attribute checks. If any check fails,
                    // ConfirmRoleCreation is not called.
                    modal.AddComponentParameter(104, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ConfirmRoleCreation));
                    modal.AddAttribute(105, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                    {
                        form.OpenComponent<DataAnnotationsValidator>(106);
                        form.CloseComponent();

                        form.OpenElement(108, "p");
                        // ErrorMessage is shown as plain text above the input, so a message set by
                        // the submit handler appears on the next render.
                        form.AddContent(110, ErrorMessage);
                        form.CloseElement();

                        form.OpenComponent<StyledInput>(112);
                        form.AddComponentParameter(113, "Label", langDict["Role Name"]);
                        // ValidationFor points at RoleName so the input can show that property's
                        // validation messages, while Value and ValueChanged keep the input and the
                        // model in sync.
                        form.AddComponentParameter(114, "ValidationFor", (Expression<Func<object>>)(() => createRoleRequestDto.RoleName));
                        form.AddComponentParameter(115, "Value", createRoleRequestDto.RoleName);
                        form.AddComponentParameter(116, "ValueChanged", EventCallback.Factory.Create<string>(this, value => createRoleRequestDto.RoleName = value));
                        form.CloseComponent();

                        // Messages for DepartmentId are shown here even though the form has no
                        // input for that property.
                        form.OpenComponent<ValidationMessage<int>>(118);
                        form.AddComponentParameter(119, "For", (Expression<Func<int>>)(() => createRoleRequestDto.DepartmentId));
                        form.CloseComponent();

                        // The button is marked as submit, so clicking it submits the EditForm and
                        // triggers validation.
                        form.OpenComponent<Button>(121);
                        form.AddComponentParameter(122, "isSubmit", true);
                        form.AddAttribute(123, "ChildContent", (RenderFragment)(content => content.AddContent(124, langDict["Add"])));
                        form.CloseComponent();
                    }));
                    modal.CloseComponent();
                }));
                permBuilder.CloseComponent();
            }

            // Unlike the modal, this dialog is always in the render tree. Only its Visible value
            // changes, and the close icon sets ShowUsersDialog back to false through
            // VisibleChanged.
            permBuilder.OpenComponent<SfDialog>(125);
            permBuilder.AddComponentParameter(126, "ID", "Users_table");
            permBuilder.AddComponentParameter(127, "IsModal", true);
            permBuilder.AddComponentParameter(128, "AllowDragging", true);
            permBuilder.AddComponentParameter(129, "ShowCloseIcon", true);
            permBuilder.AddComponentParameter(130, "Height", "600px");
            permBuilder.AddComponentParameter(131, "Width", "800px");
            permBuilder.AddComponentParameter(132, "Visible", ShowUsersDialog);
            permBuilder.AddComponentParameter(133, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowUsersDialog = value));
            permBuilder.AddAttribute(134, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(135);
                dialog.AddAttribute(136, "Header", (RenderFragment)(header => header.AddContent(137, langDict["Users"])));
                dialog.AddAttribute(138, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<RoleUsers>(139);
                    content.AddComponentParameter(140, "AllowDeleting", false);
                    content.AddComponentParameter(141, "AllowAdding", false);
                    // RoleUsers receives SelectedRole as its Id and has both deleting and adding
                    // turned off, so the dialog only lists the role's users.
                    content.AddComponentParameter(142, "Id", SelectedRole);
                    content.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            permBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // The style block is added after Perm at the top level, so it is emitted on every render
        // whatever IsRender or the permissions are.
        builder.AddMarkupContent(144, PageStyles);
    }
}
