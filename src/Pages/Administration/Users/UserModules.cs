/*
 * Builds a user's module-assignment page by hand as a render tree. The whole page is wrapped in a
 * Perm component, which receives a screen code and calls back with a dictionary of permission
 * keys. Only when the inherited module list and that dictionary are both present does it draw
 * three things: an add button (with the ADD key), a paged grid of modules that gains an Active
 * switch column with the EDIT key, and a modal add dialog. The grid reference, the dialog
 * visibility flag, the candidate and selected module lists and the error text all live in
 * UserModulesBase, and the callbacks built here write back into them.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Services;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.ResponseDto;
using SwitchChangeEventArgs = Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>;

namespace GaldaTra.Common.Pages.Administration.Users
{
    [Authorize]
    [Layout(typeof(UserDetails))]
    [Route("/BO/User/{userId:int}/Modules")]
    public class UserModules : UserModulesBase
    {
        /// <summary>
        /// Added with no value to each plain element this class emits, which is the form Blazor CSS
        /// isolation uses to match scoped styles; child components such as the grid and dialog do
        /// not receive it.
        /// </summary>
        private const string ScopeAttribute = "b-n29d51jl1v";

        /// <summary>
        /// Every sequence number is a literal tied to its call site, because the renderer diffs
        /// successive renders by these numbers and needs them to stay the same between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The page body is not built here but deferred: Perm invokes this fragment with the
            // permission dictionary, and only then is BuildPageContent run against Perm's own
            // builder.
            RenderFragment<Dictionary<string, string>> permittedContent = perms => content => BuildPageContent(content, perms);

            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "Redirect", true);
            builder.AddComponentParameter(2, "RedirectRoute", "/");
            builder.AddComponentParameter(3, "ScreenCode", "USRM");
            builder.AddAttribute(4, "ChildContent", permittedContent);
            builder.CloseComponent();
        }

        private void BuildPageContent(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            // Until the base class has loaded the modules, nothing renders inside Perm; the
            // content appears on the re-render that follows loading.
            if (userModuleDtos == null || perms == null)
                return;

            // Only the presence of the key matters; its value is never read.
            if (perms.ContainsKey("ADD"))
                BuildAddButton(builder);

            BuildModulesGrid(builder, perms);
            BuildAddModuleDialog(builder);
        }

        private void BuildAddButton(RenderTreeBuilder builder)
        {
            RenderFragment buttonText = content => content.AddContent(14, Translate("Add Module"));

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "d-flex flex-row gap-3 flex-wrap justify-content-end");
            builder.AddAttribute(7, "style", "margin: 10px 0;");
            builder.AddAttribute(8, ScopeAttribute);
            builder.OpenComponent<MdButton>(9);
            // Passing this as receiver makes the component re-render after HandleAddClicked
            // completes.
            builder.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create(this, HandleAddClicked));
            builder.AddComponentParameter(11, "IconClass", "fa-solid fa-plus");
            builder.AddComponentParameter(12, "FontSize", 1.5);
            builder.AddAttribute(13, "ChildContent", buttonText);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildModulesGrid(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            RenderFragment columns = gridContent =>
            {
                RenderFragment columnList = columnsContent => BuildGridColumns(columnsContent, perms);

                gridContent.OpenComponent<GridColumns>(23);
                gridContent.AddAttribute(24, "ChildContent", columnList);
                gridContent.CloseComponent();
            };

            builder.OpenComponent<SfGrid<UserModuleDto>>(15);
            // The cast gives the value the declared IEnumerable type that the grid's DataSource
            // parameter expects.
            builder.AddComponentParameter(16, "DataSource", (IEnumerable<UserModuleDto>)userModuleDtos);
            builder.AddComponentParameter(17, "AllowPaging", true);
            builder.AddComponentParameter(18, "AllowTextWrap", true);
            builder.AddComponentParameter(19, "EnableAdaptiveUI", true);
            builder.AddComponentParameter(20, "AdaptiveUIMode", AdaptiveMode.Desktop);
            builder.AddComponentParameter(21, "RowRenderingMode", RowDirection.Vertical);
            builder.AddAttribute(22, "ChildContent", columns);
            // The capture must come after every attribute call, since attributes are accepted only
            // directly after OpenComponent; Grid is assigned once the grid instance exists and
            // stays null before the first render.
            builder.AddComponentReferenceCapture(50, value => Grid = (SfGrid<UserModuleDto>)value);
            builder.CloseComponent();
        }

        private void BuildGridColumns(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            RenderFragment<object> moduleNameTemplate = context => content =>
            {
                // The grid hands each row over as object; an unexpected context falls back to an
                // empty DTO, so an empty span is rendered instead of a null dereference.
                var module = context as UserModuleDto ?? new UserModuleDto();
                // Example: with a right-to-left language active the Arabic name is shown,
                // otherwise ModuleName, even though the column's Field is ModuleName in both
                // cases.
                string moduleName = _languageHelper.IsRTL ? module.ModuleArabicName : module.ModuleName;

                content.OpenElement(35, "span");
                content.AddAttribute(36, ScopeAttribute);
                content.AddContent(37, moduleName);
                content.CloseElement();
            };

            builder.OpenComponent<GridColumn>(25);
            builder.AddComponentParameter(26, "Field", "ModuleCode");
            builder.AddComponentParameter(27, "IsPrimaryKey", true);
            builder.AddComponentParameter(28, "HeaderText", Translate("Module Code"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(30);
            builder.AddComponentParameter(31, "Field", "ModuleName");
            builder.AddComponentParameter(32, "IsPrimaryKey", true);
            builder.AddComponentParameter(33, "HeaderText", Translate("Module Name"));
            builder.AddAttribute(34, "Template", moduleNameTemplate);
            builder.CloseComponent();

            if (perms.ContainsKey("EDIT"))
            {
                // A context that is not a UserModuleDto becomes null here, and BuildActiveSwitch
                // then renders an empty cell.
                RenderFragment<object> activeTemplate = context => content => BuildActiveSwitch(content, context as UserModuleDto);

                builder.OpenComponent<GridColumn>(38);
                builder.AddComponentParameter(39, "HeaderText", Translate("Active"));
                builder.AddComponentParameter(40, "Width", "150");
                builder.AddAttribute(41, "Template", activeTemplate);
                builder.CloseComponent();
            }
        }

        private void BuildActiveSwitch(RenderTreeBuilder builder, UserModuleDto module)
        {
            if (module == null)
                return;

            builder.OpenComponent<SfSwitch<bool>>(42);
            builder.AddComponentParameter(43, "id", "toggle");
            builder.AddComponentParameter(44, "OffLabel", Translate("NO"));
            builder.AddComponentParameter(45, "OnLabel", Translate("YES"));
            // The lambda closes over this row's DTO, so each switch reports its own module to
            // HandleToggleSwitch; the event arguments are ignored.
            builder.AddComponentParameter(46, "ValueChange", EventCallback.Factory.Create<SwitchChangeEventArgs>(this, () => HandleToggleSwitch(module)));
            builder.AddComponentParameter(47, "Checked", module.Active);
            // Together with Checked and CheckedExpression this reproduces @bind-Checked: toggling
            // writes the new state straight into the row object held in userModuleDtos.
            builder.AddComponentParameter(48, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => { module.Active = value; }));
            // The expression identifies the bound member for the component, as the compiler would
            // generate for a bind directive.
            builder.AddComponentParameter(49, "CheckedExpression", (Expression<System.Func<bool>>)(() => module.Active));
            builder.CloseComponent();
        }

        private void BuildAddModuleDialog(RenderTreeBuilder builder)
        {
            RenderFragment dialogContent = content =>
            {
                RenderFragment header = headerContent => headerContent.AddContent(60, Translate("Add Module"));
                // A method group with the RenderTreeBuilder signature converts directly to a
                // RenderFragment.
                RenderFragment body = BuildAddModuleDialogBody;
                RenderFragment buttons = buttonsContent =>
                {
                    buttonsContent.OpenComponent<DialogButton>(82);
                    buttonsContent.AddComponentParameter(83, "IconCss", "fa-solid fa-save");
                    buttonsContent.AddComponentParameter(84, "Content", Translate("Save"));
                    buttonsContent.AddComponentParameter(85, "IsPrimary", true);
                    // Pressing Save hands control to HandleAddConfirmed, which works from
                    // SelectedNonUserRoleModules as set by the multi-select's ValueChanged.
                    buttonsContent.AddComponentParameter(86, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddConfirmed));
                    buttonsContent.CloseComponent();
                };

                // Header and body go through DialogTemplates, while the buttons are declared
                // separately in DialogButtons; both sit inside the same dialog.
                content.OpenComponent<DialogTemplates>(58);
                content.AddAttribute(59, "Header", header);
                content.AddAttribute(61, "Content", body);
                content.CloseComponent();

                content.OpenComponent<DialogButtons>(80);
                content.AddAttribute(81, "ChildContent", buttons);
                content.CloseComponent();
            };

            builder.OpenComponent<SfDialog>(51);
            builder.AddComponentParameter(52, "Width", "335px");
            builder.AddComponentParameter(53, "IsModal", true);
            builder.AddComponentParameter(54, "ShowCloseIcon", true);
            // This is a two-way binding on AddModule: closing the dialog with the close icon
            // writes false back through VisibleChanged, so the next render does not reopen it.
            builder.AddComponentParameter(55, "Visible", AddModule);
            builder.AddComponentParameter(56, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { AddModule = value; }));
            builder.AddAttribute(57, "ChildContent", dialogContent);
            builder.CloseComponent();
        }

        private void BuildAddModuleDialogBody(RenderTreeBuilder builder)
        {
            RenderFragment fieldSettings = settings =>
            {
                settings.OpenComponent<MultiSelectFieldSettings>(76);
                // Items are displayed by ModuleName and told apart by ModuleCode.
                settings.AddComponentParameter(77, "Text", "ModuleName");
                settings.AddComponentParameter(78, "Value", "ModuleCode");
                settings.CloseComponent();
            };

            builder.OpenElement(62, "h5");
            builder.AddAttribute(63, "style", "color: red;");
            builder.AddAttribute(64, ScopeAttribute);
            // The error text sits above the selector; when AddModuleErrorMessage is null or empty,
            // an empty heading is rendered.
            builder.AddContent(65, AddModuleErrorMessage);
            builder.CloseElement();

            // Because TValue is a list of NonUserModuleView, the selection holds whole view
            // objects rather than module codes.
            builder.OpenComponent<SfMultiSelect<List<NonUserModuleView>, NonUserModuleView>>(67);
            builder.AddComponentParameter(68, "AllowFiltering", true);
            builder.AddComponentParameter(69, "ShowDropDownIcon", true);
            builder.AddComponentParameter(70, "DataSource", (IEnumerable<NonUserModuleView>)NonUserRoleModules);
            builder.AddComponentParameter(71, "Placeholder", Translate("Please Select Module From The List."));
            builder.AddComponentParameter(72, "Value", SelectedNonUserRoleModules);
            builder.AddComponentParameter(73, "ValueChanged", EventCallback.Factory.Create<List<NonUserModuleView>>(this, value => { SelectedNonUserRoleModules = value; }));
            // Pairs with Value and ValueChanged as the expression a bind directive would supply,
            // so that selections made in the dialog update SelectedNonUserRoleModules.
            builder.AddComponentParameter(74, "ValueExpression", (Expression<System.Func<List<NonUserModuleView>>>)(() => SelectedNonUserRoleModules));
            builder.AddAttribute(75, "ChildContent", fieldSettings);
            builder.CloseComponent();
        }
    }
}
