/*
 * Renders a filterable, virtualized combo box of users and passes the chosen user id back to the
 * parent. The users come from the "api/PosRole/UserWithRoles" endpoint through a custom data
 * adaptor. BuildRenderTree connects the combo box to the shared Query, the data manager, the item
 * and value templates and the field mappings, then stores the rendered combo box in ComboBox. When
 * the selection changes, valueChanged sends the new id through the two-way binding callback. It
 * then looks the id up among the loaded items to report whether a user matched and which one.
 */
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Components.SyncfusionAdaptors;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    public class SearchPosUsers : ComponentBase
    {
        /// <summary>
        /// Sent with every data request: selects the EmployeeName field, fetches 20 records per
        /// page and asks for a total count, which the virtualized list uses to size its scroll
        /// area.
        /// </summary>
        public Query Query = new Query().Select(new List<string> { "EmployeeName" }).Take(20).RequiresCount();

        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it stays null until the first
        /// render finishes; valueChanged relies on it.
        /// </summary>
        public SfComboBox<int?, UserDto> ComboBox { get; set; }

        [Parameter]
        public int? EmployeeIdValue { get; set; }

        [Parameter]
        public EventCallback<int?> EmployeeIdValueChanged { get; set; }

        [Parameter]
        public bool ShowUsersEmail { get; set; }

        [Parameter]
        public bool ShowUsersId { get; set; }

        /// <summary>
        /// Passed as the combo box's Enabled flag, so false makes the control read-only.
        /// </summary>
        [Parameter]
        public bool IsEditing { get; set; } = true;

        [Parameter]
        public string Placeholder { get; set; } = "Search Employees By Name/Code";

        [Parameter]
        public EventCallback<bool> IsEditingChanged { get; set; }

        [Parameter]
        public EventCallback<bool> OnEmployeeSelected { get; set; }

        [Parameter]
        public EventCallback<UserDto> EmployeeChosen { get; set; }

        /// <summary>
        /// The combo box is built by hand, and Blazor's diffing matches nodes between renders by
        /// these sequence numbers, so they must stay unique, constant literals when this method is
        /// edited.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfComboBox<int?, UserDto>>(0);
            builder.AddComponentParameter(1, "Enabled", IsEditing);
            builder.AddComponentParameter(2, "Autofill", true);
            builder.AddComponentParameter(3, "Placeholder", Placeholder);
            builder.AddComponentParameter(4, "ShowClearButton", true);
            builder.AddComponentParameter(5, "AllowFiltering", true);
            builder.AddComponentParameter(6, "EnableVirtualization", true);
            builder.AddComponentParameter(7, "Value", EmployeeIdValue);
            // Selection changes go to valueChanged instead of writing EmployeeIdValue directly, so
            // the parent notification and the item lookup both run.
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<int?>(this, valueChanged));
            builder.AddComponentParameter(9, "Query", Query);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<SfDataManager>(11);
                // CustomAdaptor mode makes the nested CustomAdaptor component answer the query by
                // fetching from its Url.
                content.AddComponentParameter(12, "Adaptor", Syncfusion.Blazor.Adaptors.CustomAdaptor);
                content.AddAttribute(13, "ChildContent", (RenderFragment)(adaptorContent =>
                {
                    adaptorContent.OpenComponent<CustomAdaptor<UserDto>>(14);
                    adaptorContent.AddComponentParameter(15, "Url", "api/PosRole/UserWithRoles");
                    adaptorContent.CloseComponent();
                }));
                content.CloseComponent();
                content.AddMarkupContent(16, "\n    ");
                content.OpenComponent<DropDownListTemplates<UserDto>>(17);
                // Example: UserName "Ann", Id 7, ShowUsersId true and ShowUsersEmail false renders
                // "Ann  (7) ". The fixed spaces are written even when the optional parts are
                // empty.
                content.AddAttribute(18, "ItemTemplate", (RenderFragment<UserDto>)(user => item =>
                {
                    item.OpenElement(19, "span");
                    item.AddContent(20, user.UserName);
                    item.AddContent(21, " ");
                    item.AddContent(22, ShowUsersId ? $" ({user.Id})" : "");
                    item.AddContent(23, " ");
                    item.AddContent(24, ShowUsersEmail ? " - " + user.Email : "");
                    item.CloseElement();
                }));
                // Same layout as the item template, except that two spaces follow the name.
                content.AddAttribute(25, "ValueTemplate", (RenderFragment<UserDto>)(user => item =>
                {
                    item.OpenElement(26, "span");
                    item.AddContent(27, user.UserName);
                    item.AddContent(28, "  ");
                    item.AddContent(29, ShowUsersId ? $" ({user.Id})" : "");
                    item.AddContent(30, " ");
                    item.AddContent(31, ShowUsersEmail ? " - " + user.Email : "");
                    item.CloseElement();
                }));
                content.CloseComponent();
                content.AddMarkupContent(32, "\n    ");
                content.OpenComponent<ComboBoxFieldSettings>(33);
                // Display text comes from UserName and the bound value from Id, which has to fit
                // the int? value type.
                content.AddComponentParameter(34, "Text", "UserName");
                content.AddComponentParameter(35, "Value", "Id");
                content.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(36, component => ComboBox = (SfComboBox<int?, UserDto>)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// The order matters: the parent learns the new id first, and only then are the loaded
        /// items searched for it. A null value from the clear button, or an id that is not among
        /// the items fetched so far, matches nothing. In that case OnEmployeeSelected receives
        /// false and EmployeeChosen is not raised.
        /// </summary>
        public async Task valueChanged(int? value)
        {
            EmployeeIdValue = value;
            await EmployeeIdValueChanged.InvokeAsync(EmployeeIdValue);
            // Only items the combo box already holds are searched; no new server request is built
            // here.
            var AllEmployees = await ComboBox.GetItemsAsync();
            var employee = AllEmployees.FirstOrDefault(S => S.Id == value);
            if (employee != null)
            {
                await OnEmployeeSelected.InvokeAsync(true);
                await EmployeeChosen.InvokeAsync(employee);
            }
            else
            {
                await OnEmployeeSelected.InvokeAsync(false);
            }
        }
    }
}
