/*
 * Renders a permission-gated back-office page that shows each parent module as a heading followed
 * by a Syncfusion tree grid of that module's menu entries. The markup is built by hand with
 * RenderTreeBuilder rather than Razor. BuildRenderTree wraps everything in Perm, whose child
 * content renders BuildPage. BuildPage lays out the page template, the add-parent dialog and a
 * spinner, and hands the body to BuildModules, which emits one grid per module. The chained Build
 * methods below produce each grid's toolbar, columns, screen editor and reorder buttons, passing
 * the current module down so that each row can be compared with its siblings.
 */
using GaldaTra.Common.Components.Dictionary;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.TreeGrid;
using Microsoft.AspNetCore.Components;
using System.ComponentModel.DataAnnotations;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.SignalR.Client;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Components.Utilities;
using System.Collections.Generic;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.DictionaryViewModels;

namespace GaldaTra.Common.Pages.Dictionaries
{
    /// <summary>
    /// Reachable at /BO/ModuleMenuDictionary inside MainLayout. The class is not partial, so every
    /// field, service and handler used here but not declared here is inherited from the base page,
    /// and this class only describes the markup.
    /// </summary>
    [Layout(typeof(MainLayout))]
    [Route("/BO/ModuleMenuDictionary")]
    public class ModuleMenuDictionary : EldeLin.Blazor.Shared.Pages.ModuleMenuDictionaryBase
    {
        /// <summary>
        /// Gates the page behind Perm with ScreenCode GTCBW, Redirect set to true and RedirectRoute
        /// "/", so the page content is produced only through Perm's ChildContent.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "Redirect", true);
            builder.AddComponentParameter(2, "RedirectRoute", "/");
            builder.AddComponentParameter(3, "ScreenCode", "GTCBW");
            // The permission dictionary Perm passes in is ignored; the lambda just returns
            // BuildPage as the fragment to render.
            builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => BuildPage));
            builder.CloseComponent();
        }

        /// <summary>
        /// Looks up the English text as a key in the currently chosen dictionary through the
        /// GetValueOrDefault extension. It is used for the page title, the subtitle and the button
        /// label, but not for the grid column headers.
        /// </summary>
        private string Translate(string text)
        {
            return DictionaryExtension.GetValueOrDefault(dictionaryService.ChosenDictionary, text);
        }

        private void BuildPage(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTemplate>(5);
            builder.AddComponentParameter(6, "BodyPadding", "1rem");
            builder.AddAttribute(7, "TopLeft", (RenderFragment)(top =>
            {
                top.OpenElement(8, "h1");
                top.AddContent(9, Translate("Module Menu Dictionary"));
                top.CloseElement();
            }));
            builder.AddAttribute(10, "TopRight", (RenderFragment)(top =>
            {
                top.OpenComponent<MdButton>(11);
                top.AddComponentParameter(12, "IconClass", "fa-solid fa-plus");
                // Creating the callback with this as receiver makes Blazor re-render this page
                // after the AddParent task completes.
                top.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(AddParent)));
                top.AddComponentParameter(14, "Width", "170px !important");
                top.AddAttribute(15, "ChildContent", (RenderFragment)(content => content.AddContent(16, Translate("Add Parent"))));
                top.CloseComponent();
            }));
            builder.AddAttribute(17, "BottomLeft", (RenderFragment)(bottom =>
            {
                bottom.OpenElement(18, "h3");
                bottom.AddContent(19, Translate("The following offers a convenient and efficient method to Add Menu Items."));
                bottom.CloseElement();
            }));
            // The body is delegated so that the module grids sit inside the template's content
            // area, below the title and the Add Parent button.
            builder.AddAttribute(20, "ChildContent", (RenderFragment)BuildModules);
            builder.CloseComponent();

            // The dialog is rendered after the page template, outside it. The reference capture
            // stores the instance in AddModuleMenu so the page can call into it. Through
            // ModulesParameter the dialog hands a fresh module menu list back to ReloadList.
            builder.OpenComponent<AddNewModuleMenu>(123);
            builder.AddComponentParameter(124, "ParentId", ParentId);
            builder.AddComponentParameter(125, "ModulesParameter",
                EventCallback.Factory.Create<IEnumerable<ModuleMenuViewModel>>(this, new Func<IEnumerable<ModuleMenuViewModel>, Task>(ReloadList)));
            builder.AddComponentReferenceCapture(126, component => AddModuleMenu = (AddNewModuleMenu)component);
            builder.CloseComponent();

            builder.OpenComponent<SpinnerDialogBox>(128);
            builder.AddComponentParameter(129, "ShowSpinner", SpinnerVisible);
            // This is two-way binding written out by hand: when the dialog changes its own
            // visibility, SpinnerVisible is updated, so the next render does not push the old
            // value back.
            builder.AddComponentParameter(130, "ShowSpinnerChanged",
                EventCallback.Factory.Create<bool>(this, (bool value) => { SpinnerVisible = value; }));
            builder.CloseComponent();
        }

        private void BuildModules(RenderTreeBuilder builder)
        {
            // Until IsRender is true, the body stays empty and ParentModules is not read.
            if (!IsRender)
            {
                return;
            }

            // Each iteration reuses the same sequence numbers. Blazor's diff treats these as
            // repeated siblings, so one heading and one grid appear per module in list order.
            foreach (var module in ParentModules)
            {
                builder.OpenElement(21, "h3");
                builder.AddAttribute(22, "style", "margin-top: 15px;");
                builder.AddContent(23, module.ModuleName);
                builder.CloseElement();

                builder.OpenComponent<SfTreeGrid<ModuleMenuViewModel>>(24);
                builder.AddComponentParameter(25, "AllowPaging", true);
                builder.AddComponentParameter(26, "DataSource", module.ModuleMenus);
                builder.AddComponentParameter(27, "AllowFiltering", true);
                // The flat ModuleMenus list becomes a tree by matching each row's ParentId to
                // another row's Id. TreeColumnIndex 0 puts the expand icons in the first column,
                // Name.
                builder.AddComponentParameter(28, "IdMapping", "Id");
                builder.AddComponentParameter(29, "ParentIdMapping", "ParentId");
                builder.AddComponentParameter(30, "TreeColumnIndex", 0);
                builder.AddComponentParameter(31, "AllowSorting", true);
                builder.AddComponentParameter(32, "AllowTextWrap", true);
                // The module is captured in the closure, so each grid's toolbar, columns and row
                // buttons work against their own module rather than the last one in the loop.
                builder.AddAttribute(33, "ChildContent", (RenderFragment)(grid => BuildGridContent(grid, module)));
                // Every grid in the loop assigns its reference to the same
                // ModuleMenuDictionaryGrid field.
                builder.AddComponentReferenceCapture(121, grid => ModuleMenuDictionaryGrid = (SfTreeGrid<ModuleMenuViewModel>)grid);
                builder.CloseComponent();
            }
        }

        private void BuildGridContent(RenderTreeBuilder builder, ModuleViewModel module)
        {
            // Right-aligned search toolbar; each keystroke in the text box raises Input, which
            // goes to OnInput.
            builder.OpenComponent<Syncfusion.Blazor.Navigations.SfToolbar>(34);
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItems>(36);
                toolbar.AddAttribute(37, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(38);
                    items.AddComponentParameter(39, "Type", Syncfusion.Blazor.Navigations.ItemType.Input);
                    items.AddComponentParameter(40, "Align", Syncfusion.Blazor.Navigations.ItemAlign.Right);
                    items.AddAttribute(41, "Template", (RenderFragment)(item =>
                    {
                        item.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(42);
                        item.AddComponentParameter(43, "Placeholder", "Search");
                        item.AddComponentParameter(44, "Input",
                            EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.InputEventArgs>(this, new Action<Syncfusion.Blazor.Inputs.InputEventArgs>(OnInput)));
                        item.CloseComponent();
                    }));
                    items.CloseComponent();
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();

            // Batch mode with editing turned on. Cell changes are handled through
            // CellSaved, which calls SaveCell.
            builder.OpenComponent<TreeGridEditSettings>(46);
            builder.AddComponentParameter(47, "AllowEditing", true);
            builder.AddComponentParameter(48, "AllowAdding", true);
            builder.AddComponentParameter(49, "AllowDeleting", true);
            builder.AddComponentParameter(50, "Mode", Syncfusion.Blazor.TreeGrid.EditMode.Batch);
            builder.CloseComponent();

            builder.OpenComponent<TreeGridPageSettings>(52);
            // In Root mode, only top-level rows count toward the page size, so a parent's child
            // rows stay on the same page as that parent.
            builder.AddComponentParameter(53, "PageSizeMode", Syncfusion.Blazor.TreeGrid.PageSizeMode.Root);
            builder.CloseComponent();

            builder.OpenComponent<TreeGridEvents<ModuleMenuViewModel>>(55);
            builder.AddComponentParameter(56, "CellSaved",
                EventCallback.Factory.Create<CellSavedArgs<ModuleMenuViewModel>>(this, new Func<CellSavedArgs<ModuleMenuViewModel>, Task>(SaveCell)));
            builder.CloseComponent();

            builder.OpenElement(58, "div");
            builder.OpenComponent<TreeGridColumns>(59);
            builder.AddAttribute(60, "ChildContent", (RenderFragment)(columns => BuildColumns(columns, module)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildColumns(RenderTreeBuilder builder, ModuleViewModel module)
        {
            // Column widths add up to the full grid: 10 + 10 + 5 + 10 + 10 + 55 = 100 percent.
            builder.OpenComponent<TreeGridColumn>(61);
            builder.AddComponentParameter(62, "Field", "MenuName");
            builder.AddComponentParameter(63, "HeaderText", "Name");
            builder.AddComponentParameter(64, "Width", "10%");
            builder.CloseComponent();

            builder.OpenComponent<TreeGridColumn>(66);
            builder.AddComponentParameter(67, "Field", "MenuPath");
            builder.AddComponentParameter(68, "HeaderText", "Path");
            builder.AddComponentParameter(69, "Width", "10%");
            builder.CloseComponent();

            builder.OpenComponent<TreeGridColumn>(71);
            builder.AddComponentParameter(72, "Field", "ModuleCode");
            builder.AddComponentParameter(73, "HeaderText", "Module");
            builder.AddComponentParameter(74, "Width", "5%");
            builder.CloseComponent();

            builder.OpenComponent<TreeGridColumn>(76);
            builder.AddComponentParameter(77, "Field", "TranslatedName");
            builder.AddComponentParameter(78, "HeaderText", "Translation");
            builder.AddComponentParameter(79, "Width", "10%");
            // Translation can neither be edited nor entered on a new row, so it only displays what
            // the view model already holds.
            builder.AddComponentParameter(80, "AllowEditing", false);
            builder.AddComponentParameter(81, "AllowAdding", false);
            builder.CloseComponent();

            builder.OpenComponent<TreeGridColumn>(83);
            builder.AddComponentParameter(84, "Field", "ScreenName");
            builder.AddComponentParameter(85, "HeaderText", "Screen");
            builder.AddComponentParameter(86, "Width", "10%");
            // In batch edit, the Screen cell is replaced by the combo box from BuildScreenEditor,
            // which receives the row being edited as context.
            builder.AddAttribute(87, "EditTemplate", (RenderFragment<object>)(context => editor => BuildScreenEditor(editor, context)));
            builder.CloseComponent();

            builder.OpenComponent<TreeGridColumn>(104);
            builder.AddComponentParameter(105, "TextAlign", TextAlign.Center);
            builder.AddComponentParameter(106, "HeaderText", "Manage Categories");
            builder.AddComponentParameter(107, "Width", "55%");
            // This column has no Field, so it binds to no data; it only shows the reorder buttons,
            // which need the owning module to find the row's siblings.
            builder.AddAttribute(108, "Template", (RenderFragment<object>)(context => cell => BuildOrdinalButtons(cell, context, module)));
            builder.CloseComponent();
        }

        private void BuildScreenEditor(RenderTreeBuilder builder, object context)
        {
            // If the context is not a ModuleMenuViewModel, a blank instance is used, and the
            // combo's changes then go to that throwaway object instead of a grid row.
            var menu = context as ModuleMenuViewModel ?? new ModuleMenuViewModel();

            builder.OpenComponent<SfComboBox<int?, ScreenViewModel>>(88);
            builder.AddComponentParameter(89, "DataSource", (IEnumerable<ScreenViewModel>)Screens);
            builder.AddComponentParameter(90, "Autofill", true);
            builder.AddComponentParameter(91, "AllowFiltering", true);
            builder.AddComponentParameter(92, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            // Value, ValueChanged and ValueExpression together are the expanded form of binding
            // Value. Picking a screen writes its Id straight into the row's ScreenId, and
            // ValueExpression tells the component which field is bound.
            builder.AddComponentParameter(93, "Value", menu.ScreenId);
            builder.AddComponentParameter(94, "ValueChanged",
                EventCallback.Factory.Create<int?>(this, (int? value) => { menu.ScreenId = value; }));
            builder.AddComponentParameter(95, "ValueExpression", (Expression<Func<int?>>)(() => menu.ScreenId));
            builder.AddAttribute(96, "ChildContent", (RenderFragment)(combo =>
            {
                combo.OpenComponent<ComboBoxFieldSettings>(97);
                // The list shows ScreenName, while the selected value stored is the screen's Id,
                // matching the int? value type.
                combo.AddComponentParameter(98, "Text", "ScreenName");
                combo.AddComponentParameter(99, "Value", "Id");
                combo.CloseComponent();

                combo.OpenComponent<ComboBoxEvents<int?, ScreenViewModel>>(101);
                // Besides the ScreenId binding, selecting an item passes the full ScreenViewModel
                // and the row to ChangeValueForScreen.
                combo.AddComponentParameter(102, "OnValueSelect",
                    EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.SelectEventArgs<ScreenViewModel>>(this,
                        new Func<Syncfusion.Blazor.DropDowns.SelectEventArgs<ScreenViewModel>, Task>(args => ChangeValueForScreen(args.ItemData, menu))));
                combo.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildOrdinalButtons(RenderTreeBuilder builder, object context, ModuleViewModel module)
        {
            var parent = context as ModuleMenuViewModel ?? new ModuleMenuViewModel();

            // Ordinals start at 1 among siblings, so the first row gets no Move Up button.
            if (parent.Ordinal != 1)
            {
                builder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(109);
                builder.AddComponentParameter(110, "Content", "Move Up");
                builder.AddComponentParameter(111, "CssClass", "e-flat");
                builder.AddComponentParameter(112, "OnClick",
                    EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Func<Task>(() => OrdinalUp(parent))));
                builder.AddComponentParameter(113, "IsToggle", true);
                builder.AddComponentParameter(114, "IsPrimary", true);
                builder.CloseComponent();
            }

            // The last entry in ModuleMenus with the same ParentId is taken as the last sibling;
            // the row itself matches, so a row from the list always finds at least itself. For
            // example, with siblings ordered 1, 2, 3, the row with ordinal 2 sees 3 > 2 and gets
            // Move Down, while row 3 sees 3, which is not greater, and gets none. This relies on
            // list order following ordinal order.
            var lastOrdinal = module.ModuleMenus.LastOrDefault(sibling => sibling.ParentId == parent.ParentId).Ordinal;
            if (lastOrdinal > parent.Ordinal)
            {
                builder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(115);
                builder.AddComponentParameter(116, "Content", "Move Down");
                builder.AddComponentParameter(117, "CssClass", "e-flat");
                builder.AddComponentParameter(118, "OnClick",
                    EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Func<Task>(() => OrdinalDown(parent))));
                builder.AddComponentParameter(119, "IsToggle", true);
                builder.AddComponentParameter(120, "IsPrimary", true);
                builder.CloseComponent();
            }
        }
    }
}
