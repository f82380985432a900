/*
 * Renders the detail page for one role, wrapped in a Perm component for screen code "RLE". Perm
 * hands a dictionary of permission codes to the child content, and that dictionary is passed down
 * to the header so the Edit button shows only when "EDIT" is present. BuildPage renders nothing
 * until Role and langDict are loaded. It then fills a PageTemplate with three slots: breadcrumbs
 * and a title (BuildTopLeft), an EditForm for the role name with edit, save and discard buttons
 * (BuildHeader and BuildForm), and a tab strip with the nested Body (BuildTabs). All of these read
 * shared state inherited from RoleDetailsBase: updateRoleDetailsDto, InEditMode, isSaving,
 * ErrorMessage, Screens, RoleId and langDict.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using EldeLin.Blazor.Shared.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Syncfusion.Blazor.Navigations;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Pages.Administration.Role_Pages
{
    /// <summary>
    /// The attribute makes the router render this page inside MainLayout.
    /// </summary>
    [Layout(typeof(MainLayout))]
    public class RoleDetails : RoleDetailsBase
    {
        /// <summary>
        /// This attribute is added with no value to each element this class renders, so styles
        /// keyed on that attribute apply only here.
        /// </summary>
        private const string CssScope = "b-qff39yjinh";

        /// <summary>
        /// Sequence numbers run from 0 to 117 across this method and its helpers, and each call
        /// site keeps its own fixed number. Blazor's diffing matches render frames by these
        /// numbers, so reusing a number at another call site could make unrelated frames be treated
        /// as the same.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "ScreenCode", "RLE");
            // The fragment gets the permission dictionary from Perm and forwards it to BuildPage,
            // which is the only way perms reaches BuildForm.
            builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => pageBuilder => BuildPage(pageBuilder, perms)));
            builder.CloseComponent();
        }

        private void BuildPage(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            // Nothing is rendered until both the role and the language dictionary are present.
            // This keeps the indexer lookups on langDict further down from running against an
            // empty dictionary.
            if (Role == null || !(langDict?.Count > 0))
            {
                // Returning here renders an empty fragment, so neither PageTemplate nor any of its
                // slots exists until both values load.
                return;
            }

            builder.OpenComponent<PageTemplate>(3);
            builder.AddComponentParameter(4, "BodyPadding", "1rem");
            builder.AddAttribute(5, "TopLeft", (RenderFragment)BuildTopLeft);
            // The lambda captures perms so the header's Edit button can check for the "EDIT" key.
            builder.AddAttribute(32, "HeaderChildContent", (RenderFragment)(header => BuildHeader(header, perms)));
            builder.AddAttribute(80, "ChildContent", (RenderFragment)BuildTabs);
            builder.CloseComponent();
        }

        private void BuildTopLeft(RenderTreeBuilder builder)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "d-flex flex-column gap-1");
            builder.AddAttribute(8, CssScope);

            builder.OpenComponent<SfBreadcrumb>(9);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(breadcrumb =>
            {
                breadcrumb.OpenComponent<BreadcrumbItems>(11);
                breadcrumb.AddAttribute(12, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<BreadcrumbItem>(13);
                    items.AddComponentParameter(14, "IconCss", "e-icons e-home");
                    items.AddComponentParameter(15, "Url", "/");
                    items.CloseComponent();
                    items.AddMarkupContent(16, "\n                            ");

                    items.OpenComponent<BreadcrumbItem>(17);
                    // Only the breadcrumb and title use this helper; every other label uses the
                    // Dictionary indexer, which throws KeyNotFoundException when the key is
                    // absent.
                    items.AddComponentParameter(18, "Text", DictionaryExtension.GetValueOrDefault(langDict, "Roles"));
                    items.AddComponentParameter(19, "Url", "/BO/Role");
                    items.CloseComponent();
                    items.AddMarkupContent(20, "\n                            ");

                    items.OpenComponent<BreadcrumbItem>(21);
                    // This item has no Url, so it stands for the current page. Its text is the
                    // DTO's RoleName, so it follows the name field as the user types, before
                    // anything is saved.
                    items.AddComponentParameter(22, "Text", updateRoleDetailsDto.RoleName);
                    items.CloseComponent();
                }));
                breadcrumb.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(23, "\n\n                    ");

            builder.OpenComponent<Title>(24);
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenElement(26, "h1");
                title.AddAttribute(27, "class", "fw-bold");
                title.AddAttribute(28, CssScope);
                title.AddContent(29, DictionaryExtension.GetValueOrDefault(langDict, "Role"));
                title.AddContent(30, ": ");
                // Because this reads the same DTO that the input edits, the heading also shows the
                // unsaved name.
                title.AddContent(31, updateRoleDetailsDto.RoleName);
                title.CloseElement();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildHeader(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            // The form's model is the DTO that the name input writes into.
            builder.OpenComponent<EditForm>(33);
            builder.AddComponentParameter(34, "Model", (object)updateRoleDetailsDto);
            // OnValidSubmit runs HandleSave only after DataAnnotationsValidator reports no errors
            // for the model, so an invalid name never reaches HandleSave.
            builder.AddComponentParameter(35, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSave));
            // The EditContext argument is ignored; the form body is built from perms alone.
            builder.AddAttribute(36, "ChildContent", (RenderFragment<EditContext>)(context => form => BuildForm(form, perms)));
            builder.CloseComponent();
        }

        private void BuildForm(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            builder.OpenComponent<DataAnnotationsValidator>(37);
            builder.CloseComponent();
            builder.AddMarkupContent(38, "\n\n                    ");

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "d-flex flex-row gap-3 flex-wrap justify-content-end");
            builder.AddAttribute(41, CssScope);

            // In edit mode the user gets Save and Discard. Otherwise, the Edit button appears only
            // if the permission dictionary has the key "EDIT". If it is absent, this div stays
            // empty and the field remains disabled.
            if (InEditMode)
            {
                builder.OpenComponent<MdButton>(42);
                // As a submit button inside the EditForm, Save starts validation and then
                // OnValidSubmit, rather than calling a handler directly.
                builder.AddComponentParameter(43, "Type", "submit");
                builder.AddComponentParameter(44, "IconClass", "fa-solid fa-save");
                builder.AddComponentParameter(45, "Color", MdButton.Colors.Green);
                builder.AddComponentParameter(46, "FontSize", 1.5);
                builder.AddAttribute(47, "ChildContent", (RenderFragment)(content =>
                {
                    // While isSaving is true, the spinner replaces the "Save" label.
                    if (isSaving)
                    {
                        content.OpenComponent<LoadingSpinner>(48);
                        content.CloseComponent();
                        return;
                    }
                    content.OpenElement(49, "span");
                    content.AddAttribute(50, CssScope);
                    content.AddContent(51, langDict["Save"]);
                    content.CloseElement();
                }));
                builder.CloseComponent();

                builder.OpenComponent<MdButton>(52);
                // Discard only calls ToggleEditMode; this method does not itself put back any
                // edits made to the DTO.
                builder.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create(this, ToggleEditMode));
                builder.AddComponentParameter(54, "Color", MdButton.Colors.Red);
                builder.AddComponentParameter(55, "IconClass", "fa-solid fa-times");
                builder.AddComponentParameter(56, "FontSize", 1.5);
                builder.AddAttribute(57, "ChildContent", (RenderFragment)(content => content.AddContent(58, langDict["Discard"])));
                builder.CloseComponent();
            }
            else if (perms.ContainsKey("EDIT"))
            {
                builder.OpenComponent<MdButton>(59);
                builder.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create(this, ToggleEditMode));
                builder.AddComponentParameter(61, "IsWhite", true);
                builder.AddComponentParameter(62, "IconClass", "fa-solid fa-pencil");
                builder.AddComponentParameter(63, "FontSize", 1.5);
                builder.AddAttribute(64, "ChildContent", (RenderFragment)(content => content.AddContent(65, langDict["Edit"])));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.AddMarkupContent(66, "\n\n                    ");

            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "role-details");
            builder.AddAttribute(69, CssScope);

            builder.OpenElement(70, "p");
            builder.AddAttribute(71, CssScope);
            // The paragraph is rendered every time, even when ErrorMessage is empty.
            builder.AddContent(72, ErrorMessage);
            builder.CloseElement();
            builder.AddMarkupContent(73, "\n\n                        ");

            builder.OpenComponent<StyledInput>(74);
            // The input is disabled whenever the page is not in edit mode.
            builder.AddComponentParameter(75, "isDisabled", !InEditMode);
            builder.AddComponentParameter(76, "Label", langDict["Name"]);
            // The expression points at RoleName, so validation for that property can be tied to
            // this input.
            builder.AddComponentParameter(77, "ValidationFor", (Expression<Func<object>>)(() => updateRoleDetailsDto.RoleName));
            builder.AddComponentParameter(78, "Value", updateRoleDetailsDto.RoleName);
            // The callback is created with this component as receiver, so the page re-renders
            // after each change, which refreshes the breadcrumb and title.
            builder.AddComponentParameter(79, "ValueChanged", EventCallback.Factory.Create<string>(this, value => updateRoleDetailsDto.RoleName = value));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildTabs(RenderTreeBuilder builder)
        {
            // The URLs have no leading slash, so NavLink resolves them against the app's base
            // href. The Users tab uses the role's base path itself.
            string usersUrl = $"BO/Role/{RoleId}";
            string permsUrl = $"BO/Role/{RoleId}/Perms";
            string modulesUrl = $"BO/Role/{RoleId}/Modules";

            builder.OpenElement(81, "section");
            builder.AddAttribute(82, "class", "Tab-pages");
            builder.AddAttribute(83, CssScope);

            builder.OpenElement(84, "div");
            builder.AddAttribute(85, "class", "Tab-links");
            builder.AddAttribute(86, CssScope);

            // Each tab is shown only if its screen code is a key in Screens. They always appear in
            // the order Users, Modules, Permissions.
            if (Screens.ContainsKey("RUSR"))
            {
                builder.OpenElement(87, "div");
                builder.AddAttribute(88, "class", "Tab-link");
                builder.AddAttribute(89, CssScope);
                builder.OpenComponent<NavLink>(90);
                builder.AddComponentParameter(91, "href", usersUrl);
                builder.AddAttribute(92, "ChildContent", (RenderFragment)(link => link.AddContent(93, langDict["Users"])));
                builder.CloseComponent();
                builder.CloseElement();
            }

            if (Screens.ContainsKey("RLEM"))
            {
                builder.OpenElement(94, "div");
                builder.AddAttribute(95, "class", "Tab-link");
                builder.AddAttribute(96, CssScope);
                builder.OpenComponent<NavLink>(97);
                builder.AddComponentParameter(98, "href", modulesUrl);
                builder.AddAttribute(99, "ChildContent", (RenderFragment)(link => link.AddContent(100, langDict["Modules"])));
                builder.CloseComponent();
                builder.CloseElement();
            }

            if (Screens.ContainsKey("RLEP"))
            {
                builder.OpenElement(101, "div");
                builder.AddAttribute(102, "class", "Tab-link");
                builder.AddAttribute(103, CssScope);
                builder.OpenComponent<NavLink>(104);
                builder.AddComponentParameter(105, "href", permsUrl);
                // Only this link requires an exact match; the others use NavLink's default prefix
                // matching. For example, with RoleId 5, "BO/Role/5" is a prefix of
                // "BO/Role/5/Modules", so the Users link is also marked active on that page.
                builder.AddComponentParameter(106, "Match", NavLinkMatch.All);
                builder.AddAttribute(107, "ChildContent", (RenderFragment)(link => link.AddContent(108, langDict["Permissions"])));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(109, "\n                    ");

            builder.OpenElement(110, "div");
            builder.AddAttribute(111, "class", "tab-page-container");
            builder.AddAttribute(112, CssScope);

            // Body is rendered inside this cascading value, so components within it can receive
            // the language dictionary by the name "langDict".
            builder.OpenComponent<CascadingValue<Dictionary<string, string>>>(113);
            builder.AddComponentParameter(114, "Value", langDict);
            builder.AddComponentParameter(115, "Name", "langDict");
            builder.AddComponentParameter(116, "ChildContent", (RenderFragment)(inner => inner.AddContent(117, Body)));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
