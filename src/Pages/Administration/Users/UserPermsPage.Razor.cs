/*
 * Renders a routed Blazor page that shows screens and their claims as checkboxes for the user
 * named by the route's userId. Checkboxes can be switched on only when the surrounding Perm
 * component hands down the key ADD, and off only when it hands down DELETE. Tab clicks pass a
 * module code to SetModule, and the search bar passes its text to Enter. Header checkboxes read
 * ClaimsSummary and ClaimTypes and report to HasAllPermsChanged and ClaimTypePermChanged, while
 * row checkboxes bind straight onto each ScreenDto and its claims and also call ScreenEnterClicked
 * or ClaimCheckClicked. Every checkbox that is currently on is disabled when userId is 1.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Pages.Administration.Users;

/// <summary>
/// The {userId:int} route constraint lets only an integer segment match, so /BO/User/7/Perms
/// reaches this page while /BO/User/abc/Perms does not match it. The page renders inside the
/// UserDetails layout.
/// </summary>
[Authorize]
[Route("/BO/User/{userId:int}/Perms")]
[Layout(typeof(UserDetails))]
public class UserPerms : UserPermsBase
{
    /// <summary>
    /// Builds the whole page in one pass each time the component renders. The integer first
    /// argument of each call is a sequence number that the renderer uses to match frames between
    /// renders, so each must stay a fixed constant tied to its position. Inside the foreach loops
    /// the same numbers repeat once per item, which the renderer allows.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Everything is wrapped in Perm with screen code USRP, Redirect true and RedirectRoute
        // "/". The table exists only as Perm's child content, so it renders only when Perm renders
        // that content with a permissions dictionary.
        __builder.OpenComponent<GaldaTra.Common.Components.Utilities.Perm>(0);
        __builder.AddComponentParameter(1, "Redirect", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(2, "RedirectRoute", (object)"/");
        __builder.AddComponentParameter(3, "ScreenCode", (object)("USRP"));
        // The child content receives the dictionary as Perms. Only the presence of a key is
        // checked here; no value in the dictionary is ever read.
        __builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)((Dictionary<string, string> Perms) => (__builder2) =>
        {
            // ADD and DELETE are computed once per render of the child content and feed only the
            // header master checkbox. The other checkboxes call Perms.ContainsKey directly, which
            // gives the same answers.
            var ADD  = Perms.ContainsKey("ADD");
            var DELETE = Perms.ContainsKey("DELETE");

            // The table is typed to ScreenDto, so the row template below receives one ScreenDto as
            // context. It is given a page size of 10, DataLink as its Url and Scrollable true.
            __builder2.OpenComponent<GaldaTra.Common.UIComponents.Tables.TableLayout<GaldaTra.Common.ViewModels.ResponseDto.ScreenDto>>(5);
            __builder2.AddComponentParameter(6, "PageSize", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(10));
            // DataLink is read on every render, so a change to it reaches the table as a new Url
            // parameter on the next render.
            __builder2.AddComponentParameter(7, "Url", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(DataLink));
            __builder2.AddComponentParameter(8, "Scrollable", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            // Eight tabs, each with a label looked up through dictionaryService and a click
            // handler that calls SetModule with a fixed code: All passes an empty string,
            // Administartion USRM, Settings STHS, Reports RPTS, Point of sale POS, Orders ORD,
            // Products PRO, Dashboard DSBD.
            __builder2.AddAttribute(9, "TabsTemplate", (RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.Tables.TableTab<GaldaTra.Common.ViewModels.ResponseDto.ScreenDto>>(10);
                // The label key is looked up with new int?(ScreenCode), the integer ScreenCode
                // member of the page, not the USRP string passed to Perm.
                __builder3.AddComponentParameter(11, "Tab", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(dictionaryService.GetDictionaryValue("All", new int?(ScreenCode))));
                // EventCallback.Factory.Create with this as receiver makes the page re-render
                // after the Task from SetModule completes, so the result shows without a manual
                // StateHasChanged.
                __builder3.AddComponentParameter(12, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<System.Threading.Tasks.Task>(() => SetModule("")))));
                __builder3.CloseComponent();
                // The markup strings between tabs are whitespace text nodes only.
                __builder3.AddMarkupContent(13, "\n            ");
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.Tables.TableTab<GaldaTra.Common.ViewModels.ResponseDto.ScreenDto>>(14);
                __builder3.AddComponentParameter(15, "Tab",
                    (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(
                        dictionaryService.GetDictionaryValue("Administartion", new int?(ScreenCode))));
                __builder3.AddComponentParameter(16, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<System.Threading.Tasks.Task>(() => SetModule("USRM")))));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(17, "\n            ");
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.Tables.TableTab<GaldaTra.Common.ViewModels.ResponseDto.ScreenDto>>(18);
                __builder3.AddComponentParameter(19, "Tab",
                    (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(
                        dictionaryService.GetDictionaryValue("Settings", new int?(ScreenCode))));
                __builder3.AddComponentParameter(20, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<System.Threading.Tasks.Task>(() => SetModule("STHS")))));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(21, "\n            ");
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.Tables.TableTab<GaldaTra.Common.ViewModels.ResponseDto.ScreenDto>>(22);
                __builder3.AddComponentParameter(23, "Tab",
                    (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(
                        dictionaryService.GetDictionaryValue("Reports", new int?(ScreenCode))));
                __builder3.AddComponentParameter(24, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<System.Threading.Tasks.Task>(() => SetModule("RPTS")))));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(25, "\n            ");
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.Tables.TableTab<GaldaTra.Common.ViewModels.ResponseDto.ScreenDto>>(26);
                __builder3.AddComponentParameter(27, "Tab",
                    (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(
                        dictionaryService.GetDictionaryValue("Point of sale", new int?(ScreenCode))));
                __builder3.AddComponentParameter(28, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<System.Threading.Tasks.Task>(() => SetModule("POS")))));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(29, "\n            ");
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.Tables.TableTab<GaldaTra.Common.ViewModels.ResponseDto.ScreenDto>>(30);
                __builder3.AddComponentParameter(31, "Tab",
                    (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(
                        dictionaryService.GetDictionaryValue("Orders", new int?(ScreenCode))));
                __builder3.AddComponentParameter(32, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<System.Threading.Tasks.Task>(() => SetModule("ORD")))));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(33, "\n            ");
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.Tables.TableTab<GaldaTra.Common.ViewModels.ResponseDto.ScreenDto>>(34);
                __builder3.AddComponentParameter(35, "Tab",
                    (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(
                        dictionaryService.GetDictionaryValue("Products", new int?(ScreenCode))));
                __builder3.AddComponentParameter(36, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<System.Threading.Tasks.Task>(() => SetModule("PRO")))));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(37, "\n            ");
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.Tables.TableTab<GaldaTra.Common.ViewModels.ResponseDto.ScreenDto>>(38);
                __builder3.AddComponentParameter(39, "Tab",
                    (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(
                        dictionaryService.GetDictionaryValue("Dashboard", new int?(ScreenCode))));
                __builder3.AddComponentParameter(40, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<System.Threading.Tasks.Task>(() => SetModule("DSBD")))));
                __builder3.CloseComponent();
            }));
            // The header has three cells: a checkbox for all screens, one checkbox per claim type,
            // and the search bar.
            __builder2.AddAttribute(41, "TableHeader", (RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.Tables.TableHeaderColumn>(42);
                __builder3.AddComponentParameter(43, "Width", (object)"22.5%");
                __builder3.AddAttribute(44, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenElement(45, "div");
                    __builder4.AddAttribute(46, "class", "d-flex align-items-center gap-3");
                    __builder4.AddContent(48, dictionaryService.GetDictionaryValue("Screen", new int?(ScreenCode)));
                    __builder4.AddMarkupContent(49, "\n                    ");
                    // First header cell: the localized label Screen beside a checkbox that stands
                    // for all screens at once.
                    __builder4.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(50);
                    // Checked is one-way from ClaimsSummary.HasAllPerms, so the box shows whatever
                    // that property holds at the next render; HasAllPermsChanged receives the new
                    // bool.
                    __builder4.AddComponentParameter(51, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ClaimsSummary.HasAllPerms));
                    __builder4.AddComponentParameter(52, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, new System.Func<bool, System.Threading.Tasks.Task>(HasAllPermsChanged))));
                    // Enabled in two cases only: HasAllPerms true with DELETE and userId not 1
                    // (switching off), or HasAllPerms false with ADD (switching on). For example,
                    // with HasAllPerms true, DELETE present and userId 1, the first part (!(true)
                    // || true) is true and the second part !(false & ADD) is true, so the box is
                    // disabled. The single & evaluates both bools but gives the same result as &&.
                    __builder4.AddComponentParameter(53, "Disabled", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>((!(ClaimsSummary.HasAllPerms & DELETE) || userId == 1) && !(!ClaimsSummary.HasAllPerms & ADD)));
                    __builder4.CloseComponent();
                    __builder4.CloseElement();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(54, "\n            ");
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.Tables.TableHeaderColumn>(55);
                __builder3.AddComponentParameter(56, "Width", (object)"60%");
                __builder3.AddAttribute(57, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenElement(58, "div");
                    __builder4.AddAttribute(59, "class", "d-flex flex-wrap gap-2");
                    // One checkbox per entry of ClaimTypes. C# gives each foreach iteration its
                    // own claim variable, so every lambda below captures the claim of its own
                    // item.
                    foreach (var claim in ClaimTypes)
                    {
                        __builder4.OpenElement(61, "span");
                        __builder4.AddAttribute(62, "class", "claim-name");
                        __builder4.OpenElement(64, "span");
                        __builder4.AddContent(66, claim.ClaimName);
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(67, "\n                            ");
                        __builder4.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(68);
                        __builder4.AddComponentParameter(69, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(claim.HasPerm));
                        // The new checked value and the claim item both go to
                        // ClaimTypePermChanged. Checked itself is one-way from claim.HasPerm.
                        __builder4.AddComponentParameter(70, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, new System.Func<bool, System.Threading.Tasks.Task>((bool e) => ClaimTypePermChanged(e, claim)))));
                        // Turning a type off needs claim.HasPerm, DELETE and a user id other than
                        // 1. Turning it on needs ADD and the type not yet granted.
                        __builder4.AddComponentParameter(71, "Disabled", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>((!claim.HasPerm || !Perms.ContainsKey("DELETE") || userId == 1) && (claim.HasPerm || !Perms.ContainsKey("ADD"))));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(72, "\n                            ");
                        __builder4.OpenComponent<GaldaTra.Common.Components.Utilities.Tooltip>(73);
                        __builder4.AddComponentParameter(74, "ToolTipTxt", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(claim.ToolTip));
                        // The tooltip component is rendered for every claim type but made visible
                        // only when ToolTip is neither null nor empty.
                        __builder4.AddComponentParameter(75, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!string.IsNullOrEmpty(claim.ToolTip)));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                    }
                    // The Types toggle appears only when ClaimsSummary.Types has more than four
                    // entries: five entries show it, four do not. The count comes from
                    // ClaimsSummary.Types, not from the ClaimTypes collection iterated above.
                    if (ClaimsSummary.Types.Count > 4)
                    {
                        __builder4.OpenElement(76, "span");
                        __builder4.AddAttribute(77, "style", "cursor:pointer");
                        __builder4.AddAttribute(78, "class", "claim-name");
                        // Each click flips ShowAllClaimTypes. Because the callback has this page
                        // as receiver, a re-render follows, so anything that reads the flag is
                        // evaluated again.
                        __builder4.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(79, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new System.Action(() => ShowAllClaimTypes = !ShowAllClaimTypes)));
                        __builder4.AddMarkupContent(81, "<span>\n                                Types\n                            </span>\n                            <i class=\"fa-solid fa-chevron-down\"></i>");
                        __builder4.CloseElement();
                    }
                    __builder4.CloseElement();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(82, "\n            ");
                __builder3.OpenComponent<GaldaTra.Common.UIComponents.Tables.TableHeaderColumn>(83);
                __builder3.AddComponentParameter(84, "Width", (object)"20%");
                __builder3.AddAttribute(85, "ChildContent", (RenderFragment)((__builder4) =>
                {
                    // Third header cell: the search bar shows PaginationParams.SearchString and
                    // passes the entered text to Enter. Its displayed value is read back from that
                    // property on each render.
                    __builder4.OpenComponent<GaldaTra.Common.Components.Input.SearchBar2>(86);
                    __builder4.AddComponentParameter(87, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(PaginationParams.SearchString));
                    __builder4.AddComponentParameter(88, "OnChange", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, new System.Func<string, System.Threading.Tasks.Task>(Enter))));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            // The row template is invoked once for each ScreenDto the table shows, with that item
            // as context. Its two cells mirror the header: the screen's own all-claims checkbox,
            // then one checkbox per claim of that screen.
            __builder2.AddAttribute(89, "TableRow", (RenderFragment<ScreenDto>)((ScreenDto context) =>
            {
                return (__builder3) =>
                {
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.Tables.TableColumn>(90);
                    __builder3.AddComponentParameter(91, "Width", (object)"20%");
                    __builder3.AddComponentParameter(92, "DataAttr", (object)"Screen Name");
                    __builder3.AddAttribute(93, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenElement(94, "div");
                        __builder4.AddAttribute(95, "class", "d-flex align-items-center gap-2");
                        // Shows the screen name followed by its code in parentheses. For example,
                        // a screen named Users with code USRP reads Users (USRP).
                        __builder4.AddContent(97, context.ScreenName);
                        __builder4.AddContent(98, " (");
                        __builder4.AddContent(99, context.ScreenCode);
                        __builder4.AddMarkupContent(100, ")\n                    ");
                        __builder4.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(101);
                        // Same rule as the header checkbox, written as a conditional. When
                        // context.HasAllPerms is true, the box can be switched off only with
                        // DELETE and a userId other than 1. When it is false, the box can be
                        // switched on only with ADD, so HasAllPerms false and no ADD key gives
                        // Disabled true.
                        __builder4.AddComponentParameter(102, "Disabled", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(context.HasAllPerms ? !Perms.ContainsKey("DELETE") || userId == 1 : !Perms.ContainsKey("ADD")));
                        // A click also calls ScreenEnterClicked with this row's ScreenDto. The
                        // handler is passed to SfCheckBox as a parameter named onclick.
                        __builder4.AddComponentParameter(103, "onclick", (object)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>((object)this, new System.Func<System.Threading.Tasks.Task>(() => ScreenEnterClicked(context))));
                        __builder4.AddComponentParameter(104, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(context.HasAllPerms));
                        // Checked and CheckedChanged form a two-way binding: the callback writes
                        // the new value straight into context.HasAllPerms, so the row object
                        // changes in place. CheckedExpression identifies that bound property to
                        // the component.
                        __builder4.AddComponentParameter(105, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>((object)this, __value => context.HasAllPerms = __value, context.HasAllPerms))));
                        __builder4.AddComponentParameter(106, "CheckedExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<bool>>>((System.Linq.Expressions.Expression<System.Func<bool>>)(() => context.HasAllPerms)));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(107, "\n            ");
                    __builder3.OpenComponent<GaldaTra.Common.UIComponents.Tables.TableColumn>(108);
                    __builder3.AddComponentParameter(109, "Width", (object)"70%");
                    __builder3.AddComponentParameter(110, "DataAttr", (object)"Claim Values");
                    __builder3.AddAttribute(111, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenElement(112, "span");
                        __builder4.AddAttribute(113, "class", "d-flex flex-wrap gap-2");
                        // Loops over the claims of this row's screen. Each iteration has its own
                        // claim variable, so the click and binding lambdas refer to their own
                        // claim.
                        foreach (var claim in context.Claims)
                        {
                            __builder4.OpenElement(115, "span");
                            __builder4.AddAttribute(116, "class", "claim-name");
                            __builder4.OpenElement(118, "span");
                            __builder4.AddContent(120, claim.ClaimType);
                            __builder4.CloseElement();
                            __builder4.AddMarkupContent(121, "\n                            ");
                            __builder4.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(122);
                            // Same enable rule applied to claim.HasPerm. A claim already granted
                            // can be cleared only with DELETE and a userId other than 1, and a
                            // claim not granted can be set only with ADD.
                            __builder4.AddComponentParameter(123, "Disabled", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(claim.HasPerm ? !Perms.ContainsKey("DELETE") || userId == 1 : !Perms.ContainsKey("ADD")));
                            // A click calls ClaimCheckClicked with this claim, and the binding set
                            // up by the next three parameters writes the new value into
                            // claim.HasPerm.
                            __builder4.AddComponentParameter(124, "onclick", (object)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>((object)this, new System.Func<System.Threading.Tasks.Task>(() => ClaimCheckClicked(claim))));
                            __builder4.AddComponentParameter(125, "Checked", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(claim.HasPerm));
                            __builder4.AddComponentParameter(126, "CheckedChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>((object)this, __value => claim.HasPerm = __value, claim.HasPerm))));
                            __builder4.AddComponentParameter(127, "CheckedExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<bool>>>((System.Linq.Expressions.Expression<System.Func<bool>>)(() => claim.HasPerm)));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(128, "\n                            ");
                            __builder4.OpenComponent<GaldaTra.Common.Components.Utilities.Tooltip>(129);
                            // The tooltip is visible only when claim.Tooltip is neither null nor
                            // empty.
                            __builder4.AddComponentParameter(130, "ToolTipTxt", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(claim.Tooltip));
                            __builder4.AddComponentParameter(131, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!string.IsNullOrEmpty(claim.Tooltip)));
                            __builder4.CloseComponent();
                            __builder4.CloseElement();
                        }

                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();
                };
            }));
            // Stores the rendered TableLayout in Grid. Blazor fills component references only
            // after rendering, so Grid is unset until the table has first rendered, and code that
            // uses it must run after that, such as in OnAfterRender or an event handler.
            __builder2.AddComponentReferenceCapture(132, __value => Grid = (GaldaTra.Common.UIComponents.Tables.TableLayout<GaldaTra.Common.ViewModels.ResponseDto.ScreenDto>)__value);
            __builder2.CloseComponent();
        }));
        // Closing Perm ends the tree. Each Open call above is paired with a Close in nesting
        // order, and any added markup must keep that pairing.
        __builder.CloseComponent();
    }
}
