/*
 * Renders a user's location-access page inside the UserDetails layout: a permission-gated add
 * button, a table of the user's current locations, and a modal dialog for assigning more. The Perm
 * component passes a permission dictionary to all of the content, and the page reads only its
 * "ADD" key. Table rows come from Locations. The dialog picks from NonUserLocations and writes the
 * selection into SelectedNonUserLocations. The base class holds this data and the add, delete and
 * save handlers the buttons call, and labels are translated through dictionaryService with
 * ScreenCode.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Tables;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.Pages.Administration.Users
{
    /// <summary>
    /// The ":int" route constraint makes userId parse as an integer, so a non-numeric segment does
    /// not match this page at all.
    /// </summary>
    [Authorize]
    [Layout(typeof(UserDetails))]
    [Route("/BO/User/{userId:int}/Locations")]
    public class UserLocations : UserLocationsBase
    {
        /// <summary>
        /// The render tree is built by hand with fixed literal sequence numbers so Blazor's diff
        /// can match frames across renders, and each nested RenderFragment numbers its own frames.
        /// Computing or reusing these numbers would make diffing rebuild elements instead of
        /// updating them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Everything below is child content of Perm for screen code USRC, so nothing on the
            // page appears unless Perm renders its ChildContent with a permission dictionary.
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "ScreenCode", "USRC");
            builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => page =>
            {
                // Only the presence of the "ADD" key matters, not its value. Without it the add
                // button is left out, but the table and dialog are still built.
                if (perms.ContainsKey("ADD"))
                {
                    page.OpenElement(3, "div");
                    page.AddAttribute(4, "class", "d-flex flex-row gap-3 flex-wrap justify-content-end");
                    page.AddAttribute(5, "style", "margin: 10px 0;");
                    page.OpenComponent<MdButton>(6);
                    // Passing this as the receiver makes the component re-render after
                    // HandleAddClicked completes, so any state the handler changes is reflected.
                    page.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(HandleAddClicked)));
                    page.AddComponentParameter(8, "Color", MdButton.Colors.Navy);
                    page.AddComponentParameter(9, "IconClass", "fa-solid fa-plus");
                    page.AddAttribute(10, "ChildContent", (RenderFragment)(label =>
                        label.AddContent(11, dictionaryService.GetDictionaryValue("Add location", ScreenCode))));
                    page.CloseComponent();
                    page.CloseElement();
                }

                // The table has one row per item in Locations, the user's current location
                // assignments.
                page.OpenComponent<TableLayout<UserLocationAccessView>>(12);
                page.AddComponentParameter(13, "Scrollable", true);
                page.AddComponentParameter(14, "Items", Locations);
                page.AddAttribute(15, "TableHeader", (RenderFragment)(header =>
                {
                    header.OpenComponent<TableHeaderColumn>(16);
                    header.AddAttribute(17, "ChildContent", (RenderFragment)(text =>
                        text.AddContent(18, dictionaryService.GetDictionaryValue("Default location", ScreenCode))));
                    header.CloseComponent();
                    header.AddMarkupContent(19, "\n            ");
                    header.OpenComponent<TableHeaderColumn>(20);
                    header.AddAttribute(21, "ChildContent", (RenderFragment)(text =>
                        text.AddContent(22, dictionaryService.GetDictionaryValue("location Name", ScreenCode))));
                    header.CloseComponent();
                    header.AddMarkupContent(23, "\n            ");
                    // This header column has no text and lines up with the FunctionsTableColumn
                    // that holds each row's delete button.
                    header.OpenComponent<TableHeaderColumn>(24);
                    header.CloseComponent();
                }));
                page.AddAttribute(25, "TableRow", (RenderFragment<UserLocationAccessView>)(context => row =>
                {
                    row.OpenComponent<TableColumn>(26);
                    row.AddAttribute(27, "ChildContent", (RenderFragment)(cell =>
                    {
                        // The checkbox only displays IsDefault: Disabled blocks toggling and no
                        // change callback is wired.
                        cell.OpenComponent<SfCheckBox<bool>>(28);
                        cell.AddComponentParameter(29, "Disabled", true);
                        cell.AddComponentParameter(30, "Checked", context.IsDefault);
                        cell.CloseComponent();
                    }));
                    row.CloseComponent();
                    row.AddMarkupContent(31, "\n            ");
                    row.OpenComponent<TableColumn>(32);
                    row.AddAttribute(33, "ChildContent", (RenderFragment)(cell =>
                        cell.AddContent(34, context.LocationName)));
                    row.CloseComponent();
                    row.AddMarkupContent(35, "\n            ");
                    row.OpenComponent<FunctionsTableColumn>(36);
                    row.AddAttribute(37, "ChildContent", (RenderFragment)(cell =>
                    {
                        // Default locations get no delete button, so the default assignment cannot
                        // be removed here. Unlike adding, deleting is not gated on a permission
                        // key.
                        if (!context.IsDefault)
                        {
                            cell.OpenComponent<MdButton>(38);
                            // The lambda captures this row's item, so each button passes its own
                            // row to HandleDeleteClicked.
                            cell.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create(this, () => HandleDeleteClicked(context)));
                            cell.AddComponentParameter(40, "Color", MdButton.Colors.Red);
                            cell.AddComponentParameter(41, "Confirm", true);
                            cell.AddComponentParameter(42, "IconClass", "fa-solid fa-trash fa-solid-white");
                            cell.AddAttribute(43, "ChildContent", (RenderFragment)(label =>
                                label.AddContent(44, dictionaryService.GetDictionaryValue("Delete", ScreenCode))));
                            cell.CloseComponent();
                        }
                    }));
                    row.CloseComponent();
                }));
                page.CloseComponent();
                page.AddMarkupContent(45, "\n\n\n    ");

                // Visible and VisibleChanged give a two-way binding on Addlocation. When the
                // dialog closes itself, for example through its close icon, false is written back
                // so the next render does not reopen it.
                page.OpenComponent<SfDialog>(46);
                page.AddComponentParameter(47, "Width", "335px");
                page.AddComponentParameter(48, "IsModal", true);
                page.AddComponentParameter(49, "ShowCloseIcon", true);
                page.AddComponentParameter(50, "Visible", Addlocation);
                page.AddComponentParameter(51, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => Addlocation = value));
                page.AddAttribute(52, "ChildContent", (RenderFragment)(dialog =>
                {
                    dialog.OpenComponent<DialogTemplates>(53);
                    dialog.AddAttribute(54, "Header", (RenderFragment)(title =>
                        title.AddContent(55, dictionaryService.GetDictionaryValue("Add Location", ScreenCode))));
                    dialog.AddAttribute(56, "Content", (RenderFragment)(body =>
                    {
                        body.OpenElement(57, "h5");
                        body.AddAttribute(58, "style", "color: red;");
                        // The message renders above the picker. A null or empty message leaves the
                        // h5 empty but still present.
                        body.AddContent(59, AddModuleErrorMessage);
                        body.CloseElement();
                        body.AddMarkupContent(60, "\n\n                ");
                        // Value, ValueChanged and ValueExpression are the expanded form of a
                        // two-way binding, so each change in the picker is written back to
                        // SelectedNonUserLocations.
                        body.OpenComponent<SfMultiSelect<List<LocationsView>, LocationsView>>(61);
                        body.AddComponentParameter(62, "AllowFiltering", true);
                        body.AddComponentParameter(63, "ShowDropDownIcon", true);
                        body.AddComponentParameter(64, "EnableVirtualization", true);
                        body.AddComponentParameter(65, "DataSource", (IEnumerable<LocationsView>)NonUserLocations);
                        body.AddComponentParameter(66, "Placeholder", dictionaryService.GetDictionaryValue("Please Select Location(s) From The List.", ScreenCode));
                        body.AddComponentParameter(67, "Value", SelectedNonUserLocations);
                        body.AddComponentParameter(68, "ValueChanged", EventCallback.Factory.Create<List<LocationsView>>(this, value => SelectedNonUserLocations = value));
                        body.AddComponentParameter(69, "ValueExpression", (Expression<Func<List<LocationsView>>>)(() => SelectedNonUserLocations));
                        body.AddAttribute(70, "ChildContent", (RenderFragment)(fields =>
                        {
                            // These strings name LocationsView properties: options are grouped by
                            // CompanyName, show LocationName and are identified by Id. Renaming
                            // those properties breaks the mapping without any compile error.
                            fields.OpenComponent<MultiSelectFieldSettings>(71);
                            fields.AddComponentParameter(72, "GroupBy", "CompanyName");
                            fields.AddComponentParameter(73, "Text", "LocationName");
                            fields.AddComponentParameter(74, "Value", "Id");
                            fields.CloseComponent();
                        }));
                        body.CloseComponent();
                    }));
                    dialog.CloseComponent();
                    dialog.AddMarkupContent(75, "\n        ");
                    dialog.OpenComponent<DialogButtons>(76);
                    dialog.AddAttribute(77, "ChildContent", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<DialogButton>(78);
                        buttons.AddComponentParameter(79, "IconCss", "fa-solid fa-save");
                        // This label is looked up without ScreenCode, unlike every other label on
                        // this page.
                        buttons.AddComponentParameter(80, "Content", dictionaryService.GetDictionaryValue("Save"));
                        buttons.AddComponentParameter(81, "IsPrimary", true);
                        // OnClick supplies MouseEventArgs but HandleAddConfirmed takes no
                        // argument, so it is wrapped as a parameterless Func<Task>.
                        buttons.AddComponentParameter(82, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(HandleAddConfirmed)));
                        buttons.CloseComponent();
                    }));
                    dialog.CloseComponent();
                }));
                page.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
