/*
 * Renders the back-office page for one user's details with hand-written RenderTreeBuilder calls
 * rather than markup. BuildRenderTree wraps everything in a Perm component with screen code "USR",
 * and Perm's child content receives a permission dictionary. RenderContent turns that dictionary
 * into a canEdit flag and passes it down through RenderDetails into RenderForm. The page shows a
 * back button, an EditForm bound to NewDetails that saves through HandleSave, tab links filtered
 * by Screens, the Body content, and a modal change-password dialog. The state it reads and writes
 * (user, NewDetails, InEditMode, ShowChangePasswordDialog, NewPassword, Screens, userId) lives in
 * UserDetailsBase.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http.Json;

using Blazored.LocalStorage;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

using Stimulsoft.Report.Components.TextFormats;

using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;

using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.ViewModels.RequestViewModel;

namespace GaldaTra.Common.Pages.Administration.Users
{
    /// <summary>
    /// The page needs an authenticated user, and the route's userId segment is also used to build
    /// every tab link below.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout ))]
    [Route("/BO/User/{userId}")]
    public class UserDetails: UserDetailsBase
    { 
        /// <summary>
        /// Added as a bare attribute to each HTML element this page opens, so the component's
        /// scoped CSS rules match those elements; components opened here do not receive it.
        /// </summary>
        private const string ScopeAttribute = "b-slf427ma1z";

        /// <summary>
        /// Perm's ChildContent is typed RenderFragment&lt;Dictionary&lt;string, string&gt;&gt;, so
        /// the whole page body is produced from whatever permission dictionary Perm passes in.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "Redirect", true);
            builder.AddComponentParameter(2, "RedirectRoute", "/");
            builder.AddComponentParameter(3, "ScreenCode", "USR");
            builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => content => RenderContent(content, perms)));
            builder.CloseComponent();
        }

        private void RenderContent(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            // Only the presence of the "EDIT" key matters and its value is ignored; without it,
            // RenderForm emits an empty button row, so Edit, Save and Change password never
            // appear.
            bool canEdit = perms.ContainsKey("EDIT");

            // While user is null, only the password dialog below is rendered, because it sits
            // outside this check.
            if (user != null)
            {
                builder.OpenComponent<PageTemplate>(5);
                builder.AddComponentParameter(6, "BodyPadding", "1rem");
                builder.AddAttribute(7, "TopLeft", (RenderFragment)RenderTopLeft);
                // Sequence numbers 8–13 are used inside RenderTopLeft, so this frame continues at
                // 14. Keeping each call site's number constant lets Blazor's diff match frames
                // between renders.
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(details => RenderDetails(details, canEdit)));
                builder.CloseComponent();
            }

            builder.OpenComponent<SfDialog>(155);
            builder.AddComponentParameter(156, "Width", "335px");
            builder.AddComponentParameter(157, "IsModal", true);
            builder.AddComponentParameter(158, "ShowCloseIcon", true);
            builder.AddComponentParameter(159, "Visible", ShowChangePasswordDialog);
            // VisibleChanged writes the dialog's state back, so closing it with the close icon
            // clears ShowChangePasswordDialog; otherwise the next render would pass Visible = true
            // again.
            builder.AddComponentParameter(160, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => ShowChangePasswordDialog = value));
            builder.AddAttribute(161, "ChildContent", (RenderFragment)RenderPasswordDialog);
            builder.CloseComponent();
        }

        private void RenderTopLeft(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MdButton>(8);
            builder.AddComponentParameter(9, "Type", "submit");
            // The arrow points left when dictionaryService.IsEnglish is true and right otherwise.
            // The click runs HandleNavBack from the base class.
            builder.AddComponentParameter(10, "IconClass", dictionaryService.IsEnglish ? "fa-solid  fa-arrow-left fa-solid-white" : "fa-solid  fa-arrow-right fa-solid-white");
            builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create(this, HandleNavBack));
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(13, dictionaryService.GetDictionaryValue("Go Back"))));
            builder.CloseComponent();
        }

        private void RenderDetails(RenderTreeBuilder builder, bool canEdit)
        {
            builder.OpenElement(15, "section");
            builder.AddAttribute(16, "class", "details-container");
            builder.AddAttribute(17, ScopeAttribute);
            if (user != null)
            {
                builder.OpenComponent<EditForm>(18);
                // OnValidSubmit fires only after the form's EditContext validates NewDetails
                // without errors. HandleSave then receives that EditContext.
                builder.AddComponentParameter(19, "Model", NewDetails);
                builder.AddComponentParameter(20, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSave));
                // The EditContext argument is not used; the form body depends only on canEdit and
                // the page's own fields.
                builder.AddAttribute(21, "ChildContent", (RenderFragment<EditContext>)(context => form => RenderForm(form, canEdit)));
                builder.CloseComponent();

                builder.OpenElement(115, "section");
                builder.AddAttribute(116, "class", "Tab-pages");
                builder.AddAttribute(117, ScopeAttribute);
                builder.OpenElement(118, "div");
                builder.AddAttribute(119, "class", "Tab-links");
                builder.AddAttribute(120, ScopeAttribute);

                // Each tab appears only when its screen code is a key in Screens. Only the Roles
                // tab uses NavLinkMatch.All: at /BO/User/7/Modules, prefix matching would also
                // mark /BO/User/7 as active, so exact matching keeps Roles highlighted only on the
                // base route.
                if (Screens.ContainsKey("USRR"))
                {
                    // Each tab link uses sequence to sequence+6 in this builder and sequence+7
                    // inside its own child fragment, so bases 121, 129, 136 and 143 do not collide
                    // here.
                    RenderTabLink(builder, 121, $"/BO/User/{userId}", true, "Roles");
                }
                if (Screens.ContainsKey("USRM"))
                {
                    RenderTabLink(builder, 129, $"/BO/User/{userId}/Modules", false, "Modules");
                }
                if (Screens.ContainsKey("USRP"))
                {
                    RenderTabLink(builder, 136, $"/BO/User/{userId}/Perms", false, "Permissions");
                }
                if (Screens.ContainsKey("USRC"))
                {
                    RenderTabLink(builder, 143, $"/BO/User/{userId}/Locations", false, "Locations");
                }

                builder.CloseElement();
                // Preserves the whitespace between the tab links and the page container as literal
                // markup.
                builder.AddMarkupContent(150, "\n\n\n                            ");
                builder.OpenElement(151, "div");
                builder.AddAttribute(152, "class", "tab-page-container");
                builder.AddAttribute(153, ScopeAttribute);
                // Body is rendered in the container below the tab links.
                builder.AddContent(154, Body);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Emits one wrapper div with a NavLink inside. The title is translated under ScreenCode.
        /// Sequence+5 is skipped when matchAll is false, which leaves the NavLink's default
        /// matching in place.
        /// </summary>
        private void RenderTabLink(RenderTreeBuilder builder, int sequence, string href, bool matchAll, string title)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "Tab-link");
            builder.AddAttribute(sequence + 2, ScopeAttribute);
            builder.OpenComponent<NavLink>(sequence + 3);
            builder.AddComponentParameter(sequence + 4, "href", href);
            if (matchAll)
            {
                builder.AddComponentParameter(sequence + 5, "Match", NavLinkMatch.All);
            }
            builder.AddAttribute(sequence + 6, "ChildContent", (RenderFragment)(text => text.AddContent(sequence + 7, dictionaryService.GetDictionaryValue(title, ScreenCode))));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderForm(RenderTreeBuilder builder, bool canEdit)
        {
            // The validator attaches data-annotation rules to the EditForm's EditContext; without
            // it, validation reports no errors, so Save would always reach HandleSave.
            builder.OpenComponent<DataAnnotationsValidator>(22);
            builder.CloseComponent();
            builder.AddMarkupContent(23, "\n\n                            ");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "row-2");
            builder.AddAttribute(26, ScopeAttribute);
            if (canEdit)
            {
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "buttons");
                builder.AddAttribute(29, ScopeAttribute);
                // In edit mode, Save is a submit button that goes through form validation, and
                // Discard calls ToggleEditMode. Outside edit mode, a single non-submit Edit button
                // calls ToggleEditMode.
                if (InEditMode)
                {
                    builder.OpenComponent<MdButton>(30);
                    builder.AddComponentParameter(31, "Type", "submit");
                    builder.AddComponentParameter(32, "IconClass", "fa-solid fa-save fa-solid-white");
                    builder.AddComponentParameter(33, "FontSize", 1.5);
                    builder.AddComponentParameter(34, "Color", MdButton.Colors.Blue);
                    builder.AddAttribute(35, "ChildContent", (RenderFragment)(text => text.AddContent(36, dictionaryService.GetDictionaryValue("Save", ScreenCode))));
                    builder.CloseComponent();

                    builder.OpenComponent<MdButton>(37);
                    builder.AddComponentParameter(38, "IconClass", "fa-solid fa-chevron-left fa-solid-white");
                    builder.AddComponentParameter(39, "FontSize", 1.5);
                    builder.AddComponentParameter(40, "OnClick", EventCallback.Factory.Create(this, ToggleEditMode));
                    builder.AddComponentParameter(41, "Color", MdButton.Colors.Red);
                    builder.AddAttribute(42, "ChildContent", (RenderFragment)(text => text.AddContent(43, dictionaryService.GetDictionaryValue("Discard", ScreenCode))));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<MdButton>(44);
                    builder.AddComponentParameter(45, "IconClass", "fa-solid fa-save fa-solid-white");
                    builder.AddComponentParameter(46, "FontSize", 1.5);
                    builder.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create(this, ToggleEditMode));
                    builder.AddComponentParameter(48, "Color", MdButton.Colors.Blue);
                    builder.AddAttribute(49, "ChildContent", (RenderFragment)(text => text.AddContent(50, dictionaryService.GetDictionaryValue("Edit", ScreenCode))));
                    builder.CloseComponent();
                }

                builder.OpenComponent<MdButton>(51);
                builder.AddComponentParameter(52, "IconClass", "fa-solid fa-key");
                builder.AddComponentParameter(53, "FontSize", 1.5);
                // The click only sets the flag. Because the callback targets this component, the
                // component re-renders afterwards, and RenderContent then passes Visible = true to
                // the dialog.
                builder.AddComponentParameter(54, "OnClick", EventCallback.Factory.Create(this, () => ShowChangePasswordDialog = true));
                builder.AddComponentParameter(55, "Color", MdButton.Colors.White);
                builder.AddAttribute(56, "ChildContent", (RenderFragment)(text => text.AddContent(57, dictionaryService.GetDictionaryValue("Change password", ScreenCode))));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.AddMarkupContent(58, "\n\n                            ");
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "user-info");
            builder.AddAttribute(61, ScopeAttribute);

            // user is non-null here, because RenderDetails only reaches this form inside its user
            // check. Example: InEditMode true with HasTransaction true gives false, so all four
            // text boxes stay disabled even in edit mode.
            bool fieldsEnabled = InEditMode && !user.HasTransaction;

            // Each text box takes nine sequence numbers, so base 62 uses 62–70, the markup after
            // it takes 71, and the next box starts at 72.
            RenderTextBox(builder, 62, fieldsEnabled, "Employee Name", "100", NewDetails.EmployeeName, value => NewDetails.EmployeeName = value, () => NewDetails.EmployeeName);
            builder.AddMarkupContent(71, "\n\n                                ");
            RenderTextBox(builder, 72, fieldsEnabled, "Email Address", "200", NewDetails.Email, value => NewDetails.Email = value, () => NewDetails.Email);
            builder.AddMarkupContent(81, "\n\n                                ");
            RenderTextBox(builder, 82, fieldsEnabled, "Phone", "20", NewDetails.Phone, value => NewDetails.Phone = value, () => NewDetails.Phone);
            builder.AddMarkupContent(91, "\n\n                                ");
            RenderTextBox(builder, 92, fieldsEnabled, "User Name", "100", NewDetails.UserName, value => NewDetails.UserName = value, () => NewDetails.UserName);
            builder.AddMarkupContent(101, "\n\n                                ");

            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "d-flex flex-row align-items-center gap-4 w-100");
            builder.AddAttribute(104, ScopeAttribute);
            builder.OpenElement(105, "h4");
            builder.AddAttribute(106, "style", "font-weight: bold; margin: 0;");
            builder.AddAttribute(107, ScopeAttribute);
            builder.AddContent(108, dictionaryService.GetDictionaryValue("Is POS User?"));
            builder.CloseElement();
            builder.AddMarkupContent(109, "\n                                    ");
            builder.OpenComponent<SfCheckBox<bool>>(110);
            // Uses the same rule as fieldsEnabled, in negated form: the checkbox is disabled
            // whenever fieldsEnabled would be false.
            builder.AddComponentParameter(111, "Disabled", !InEditMode || user.HasTransaction);
            builder.AddComponentParameter(112, "Checked", NewDetails.IsPosUser);
            builder.AddComponentParameter(113, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => NewDetails.IsPosUser = value));
            // CheckedExpression tells the form's validation which model property this checkbox
            // edits, so messages and field state attach to IsPosUser.
            builder.AddComponentParameter(114, "CheckedExpression", (Expression<Func<bool>>)(() => NewDetails.IsPosUser));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Supplies the Value, ValueChanged and ValueExpression trio that two-way binding needs.
        /// value is read once per render, setValue writes the typed text back into NewDetails, and
        /// valueExpression names the property for the EditContext. maxLength is passed through as a
        /// string.
        /// </summary>
        private void RenderTextBox(RenderTreeBuilder builder, int sequence, bool enabled, string placeholder, string maxLength, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenComponent<SfTextBox>(sequence);
            builder.AddComponentParameter(sequence + 1, "Enabled", enabled);
            builder.AddComponentParameter(sequence + 2, "CssClass", "e-outline");
            builder.AddComponentParameter(sequence + 3, "Placeholder", dictionaryService.GetDictionaryValue(placeholder, ScreenCode));
            builder.AddComponentParameter(sequence + 4, "FloatLabelType", FloatLabelType.Auto);
            builder.AddComponentParameter(sequence + 5, "maxlength", maxLength);
            builder.AddComponentParameter(sequence + 6, "Value", value);
            builder.AddComponentParameter(sequence + 7, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(sequence + 8, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the dialog's header, a body holding one text box bound two-way to NewPassword,
        /// and a button row holding a single OK button.
        /// </summary>
        private void RenderPasswordDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DialogTemplates>(162);
            builder.AddAttribute(163, "Header", (RenderFragment)(header => header.AddContent(164, dictionaryService.GetDictionaryValue("Password", ScreenCode))));
            builder.AddAttribute(165, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<SfTextBox>(166);
                content.AddComponentParameter(167, "CssClass", "e-outline");
                content.AddComponentParameter(168, "Placeholder", dictionaryService.GetDictionaryValue("New password", ScreenCode));
                content.AddComponentParameter(169, "FloatLabelType", FloatLabelType.Auto);
                content.AddComponentParameter(170, "maxlength", "200");
                content.AddComponentParameter(171, "Value", NewPassword);
                content.AddComponentParameter(172, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => NewPassword = value));
                content.AddComponentParameter(173, "ValueExpression", (Expression<Func<string>>)(() => NewPassword));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(174, "\n        ");
            builder.OpenComponent<DialogButtons>(175);
            builder.AddAttribute(176, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<DialogButton>(177);
                buttons.AddComponentParameter(178, "Content", dictionaryService.GetDictionaryValue("Ok", ScreenCode));
                buttons.AddComponentParameter(179, "IsPrimary", true);
                // ChangePassword runs only from this button. Closing the dialog with its close
                // icon just hides it through VisibleChanged, and NewPassword keeps whatever was
                // typed.
                buttons.AddComponentParameter(180, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ChangePassword));
                buttons.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
