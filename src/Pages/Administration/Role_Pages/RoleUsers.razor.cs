/*
 * Shows the users assigned to one role at /BO/Role/{Id}, inside the RoleDetails layout, and lets
 * the user add a user to the role or remove one. A Perm component for screen code "RLE" hands a
 * permission dictionary to the content. Its "ADD" and "DELETE" keys, together with the AllowAdding
 * and AllowDeleting flags, decide whether the add button and the Manage column appear. The
 * TableLayout loads pages of users from the role's users URL and is captured into Grid. The add
 * button only sets AddUser, and the resulting re-render opens a SearchAndAddModal whose confirm
 * and cancel callbacks go back to the base class.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Models;
using GaldaTra.Common.UIComponents.Tables;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;
using SoldaRa.PointOfSale.ViewModels;
using EldeLin.Blazor.Shared.Pages.Role_Pages;

namespace GaldaTra.Common.Pages.Administration.Role_Pages;

/// <summary>
/// Authorization is checked before the page renders, and the int route constraint means a
/// non-numeric segment never matches this page; the bound Id feeds both the table URL and the
/// delete guard below.
/// </summary>
[Authorize]
[Route("/BO/Role/{Id:int}")]
[Layout(typeof(RoleDetails))]
public class RoleUsers : RoleUsersBase
{
    /// <summary>
    /// Each sequence number marks a fixed position in the tree that Blazor's diff uses to match
    /// frames between renders, so numbers must stay unique and constant when the markup is edited.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Perm>(0);
        __builder.AddComponentParameter(1, "ScreenCode", "RLE");
        // Perm supplies Perms as a string dictionary; only key presence is tested here and the
        // values are never read.
        __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<System.Collections.Generic.Dictionary<string, string>>)((Perms) => delegate(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) {
            // While IsRender is false nothing inside Perm renders, not even the table, so no user
            // page is requested.
            if (IsRender)
            {
                // Both conditions are needed: a user holding "ADD" still sees no button when
                // AllowAdding is false, and the reverse.
                if (Perms.ContainsKey("ADD") && AllowAdding)
                {
                    __builder2.OpenElement(3, "div");
                    __builder2.AddAttribute(4, "class", "d-flex flex-row gap-3 flex-wrap justify-content-end");
                    __builder2.AddAttribute(5, "style", "margin: 10px 0;");
                    __builder2.OpenComponent<MdButton>(6);
                    // Creating the callback with this as receiver makes Blazor re-render the page
                    // after the handler, which is what brings the AddUser block at the bottom into
                    // the tree.
                    __builder2.AddComponentParameter(7, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () =>
                    {
                        AddUser = true;
                    })));
                    __builder2.AddComponentParameter(8, "IconClass", "fa-solid fa-plus");
                    __builder2.AddComponentParameter(9, "FontSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(1.5));
                    __builder2.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(11, Translate("Add User"));
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                }
                // The table fetches and pages its own rows from Url, ten per page, instead of
                // taking a list from this page.
                __builder2.OpenComponent<TableLayout<UserDto>>(12);
                __builder2.AddComponentParameter(13, "PageSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(10));
                // With Id 7 the table requests "api/Role/7/Users?extra=" and adds its own paging
                // on top.
                __builder2.AddComponentParameter(14, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>($"api/Role/{Id}/Users?extra="));
                __builder2.AddComponentParameter(15, "Scrollable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                // The header columns must match the row cells one to one, so the optional Manage
                // header uses the same condition as the optional Manage cell.
                __builder2.AddAttribute(16, "TableHeader", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<TableHeaderColumn>(17);
                    __builder3.AddAttribute(18, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(19, Translate("UserName"));
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(20, "\n                ");
                    __builder3.OpenComponent<TableHeaderColumn>(21);
                    __builder3.AddAttribute(22, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(23, Translate("Email"));
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(24, "\n                ");
                    __builder3.OpenComponent<TableHeaderColumn>(25);
                    __builder3.AddAttribute(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(27, Translate("Status"));
                    }
                    ));
                    __builder3.CloseComponent();
                    // This is the same test as the one guarding the Manage cell in TableRow; if
                    // one changes without the other, headers and cells fall out of line.
                    if (AllowDeleting && Perms.ContainsKey("DELETE"))
                    {
                        __builder3.OpenComponent<TableHeaderColumn>(28);
                        __builder3.AddComponentParameter(29, "Width", "100px");
                        __builder3.AddAttribute(30, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(31, Translate("Manage"));
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                }
                ));
                // The table calls this template once per loaded UserDto, and context is that row's
                // item.
                __builder2.AddAttribute(32, "TableRow", (Microsoft.AspNetCore.Components.RenderFragment<UserDto>)((context) => delegate(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) {
                    __builder3.OpenComponent<TableColumn>(33);
                    // Each cell gets the same translated label as its header through DataAttr, so
                    // the label and the header text stay in step.
                    __builder3.AddComponentParameter(34, "DataAttr", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("UserName")));
                    __builder3.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(36, context.UserName);
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(37, "\n                ");
                    __builder3.OpenComponent<TableColumn>(38);
                    __builder3.AddComponentParameter(39, "DataAttr", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Email")));
                    __builder3.AddAttribute(40, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(41, context.Email);
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(42, "\n                ");
                    __builder3.OpenComponent<TableColumn>(43);
                    __builder3.AddComponentParameter(44, "DataAttr", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Status")));
                    __builder3.AddAttribute(45, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // The status text is fixed HTML and is not passed through Translate,
                        // unlike the other labels on the page.
                        if (context.Active)
                        {
                            __builder4.AddMarkupContent(46, "<span style=\"color: #03ab0e;\">active</span>");
                        }
                        else
                        {
                            __builder4.AddMarkupContent(47, "<span style=\"color: #dfa60a;\">unactive</span>");
                        }
                    }
                    ));
                    __builder3.CloseComponent();
                    // The Manage cell is rendered for every row whenever the column exists, even
                    // when its content is empty, so the column count stays equal to the header's.
                    if (AllowDeleting && Perms.ContainsKey("DELETE"))
                    {
                        __builder3.OpenComponent<TableColumn>(48);
                        __builder3.AddComponentParameter(49, "Width", "100px");
                        __builder3.AddComponentParameter(50, "DataAttr", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Translate("Manage")));
                        __builder3.AddAttribute(51, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                        {
                            // The button is left out only for user 1 in role 1: on role 1, user 3
                            // still gets a button, and so does user 1 on role 2.
                            if (!(Id == 1 && context.Id == 1))
                            {
                                if (AllowDeleting)
                                {
                                __builder4.OpenElement(52, "div");
                                __builder4.AddAttribute(53, "style", "display: flex; justify-content: center;");
                                __builder4.OpenComponent<MdButton>(54);
                                __builder4.AddComponentParameter(55, "Confirm", true);
                                // The lambda captures this row's context.Id, so each button passes
                                // its own user's Id to HandleDeleteConfirmed.
                                __builder4.AddComponentParameter(56, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => HandleDeleteConfirmed(context.Id))));
                                __builder4.AddComponentParameter(57, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MdButton.Colors>(MdButton.Colors.Red));
                                __builder4.AddComponentParameter(58, "IconClass", "fa-solid fa-trash");
                                __builder4.AddAttribute(59, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                                {
                                    __builder5.AddContent(60, Translate("Delete"));
                                }
                                ));
                                __builder4.CloseComponent();
                                __builder4.CloseElement();
                            }
                            }
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                }
                ));
                // Grid is assigned only once the table component exists, so it is null until the
                // first render that reaches this point; base-class code must not use it earlier.
                __builder2.AddComponentReferenceCapture(61, (__value) => {
                    Grid = (TableLayout<UserDto>)__value;
                }
                );
                __builder2.CloseComponent();
                // Removing the modal from the tree when AddUser goes false discards its instance,
                // so each opening starts with a fresh modal and no earlier selection.
                if (AddUser)
                {
                    // PrimaryField names the UserDto property "Id", which the modal is given to
                    // identify items.
                    __builder2.OpenComponent<SearchAndAddModal<UserDto>>(62);
                    __builder2.AddComponentParameter(63, "PrimaryField", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Id"));
                    // GetUsers is passed as a method group with the modal's expected signature,
                    // and the modal calls it with its own paging parameters to get the candidates.
                    __builder2.AddComponentParameter(64, "ItemsProvider", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Func<PaginationParams, System.Threading.Tasks.Task<PagedList<UserDto>>>>(GetUsers));
                    __builder2.AddComponentParameter(65, "HandleCancelClicked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () =>
                    {
                        AddUser = false;
                    })));
                    // HandleAddConfirmed receives the selected users as a list; with MaxItems set
                    // to 1 below, the modal is told it may hold at most one.
                    __builder2.AddComponentParameter(66, "ConfirmAdd", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Collections.Generic.List<UserDto>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<UserDto>>(this, HandleAddConfirmed)));
                    // The message is read again on every render, so a value the base class sets
                    // after a failed add reaches the open modal on the next render.
                    __builder2.AddComponentParameter(67, "ErrorMessage", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(AddUserErrorMessage));
                    __builder2.AddComponentParameter(68, "MaxItems", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int?>(1));
                    // Each candidate in the modal is shown only by its UserName.
                    __builder2.AddAttribute(69, "Item", (Microsoft.AspNetCore.Components.RenderFragment<UserDto>)((context) => (__builder3) =>
                    {
                        __builder3.AddContent(70, context.UserName);
                    }));
                    __builder2.CloseComponent();
                }
            }
        }
        ));
        // This closes the Perm component, so all of the page's content, including the modal, sits
        // inside the permission check.
        __builder.CloseComponent();
    }
}
