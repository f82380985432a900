/*
 * Renders a table of users from the cascaded User container. Each user gets a row with a selection
 * checkbox and five columns whose labels come from DictionaryService, plus a nested row that shows
 * ExtraUserDetails. Selection lives in container.SelectedUserIds, which the container shares with
 * other code. The header checkbox adds or removes every listed user's id, and each row checkbox
 * toggles one id. Clicking a row opens the user page only when Permissions contains an "EDIT" key.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Services;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Tables;

namespace GaldaTra.Common.Pages.Administration.Users;

public class UsersTable : ComponentBase
{
    /// <summary>
    /// Provides usersList and SelectedUserIds, and selection handlers change this object directly
    /// rather than keeping a local copy.
    /// </summary>
    [CascadingParameter]
    public User container { get; set; } = new();

    [Parameter]
    public Dictionary<string, string> Permissions { get; set; } = new();

    /// <summary>
    /// Header checkbox state, which is set only by HandleSelectAll and SetSelectAll and is not
    /// derived from the row selections.
    /// </summary>
    public bool selectAllUsers = false;

    [Inject]
    public NavigationManager NavManager { get; set; }

    [Inject]
    public DictionaryService DictionaryService { get; set; }

    /// <summary>
    /// Screen identifier passed to every dictionary lookup for labels and status text.
    /// </summary>
    public int ScreenCode { get; set; } = (int)ScreenList.Users;

    public bool HoverOverCheckBox { get; set; } = false;



    /// <summary>
    /// Prepares the screen dictionary in the background without awaiting it, then applies the new
    /// header state to the selection.
    /// </summary>
    public void HandleSelectAll(bool state)
    {
        Task.Run(async () => await DictionaryService.PrepareScreenDictionaryAsync(ScreenCode));

        selectAllUsers = state;

        if (selectAllUsers)
        {
            // Union skips duplicates and builds a new list. For example, selected [1, 5] with
            // listed ids [5, 7] becomes [1, 5, 7].
            container.SelectedUserIds = container.SelectedUserIds.Union(container.usersList.Select(u => u.Id)).ToList();
        }
        else
        {
            // Removes only the ids of users in the current list and keeps the others. For example,
            // [1, 5, 7] with listed ids [5, 7] becomes [1].
            container.SelectedUserIds.RemoveAll(su => container.usersList.Any(u => u.Id == su));
        }
    }

    public void HandleHoverOverCheckBox(bool value)
    {
        HoverOverCheckBox = value;
    }

    /// <summary>
    /// Lets other code set the header checkbox state and forces a re-render, because the change
    /// does not come from a UI event on this component.
    /// </summary>
    public void SetSelectAll(bool value)
    {
        selectAllUsers = value;

        StateHasChanged();
    }


    /// <summary>
    /// Toggles a single id: it is removed if already selected and added otherwise.
    /// </summary>
    public void selectUser(UserDto user)
    {

        if (container.SelectedUserIds.Contains(user.Id))
        {
            container.SelectedUserIds.Remove(user.Id);

        }
        else
        {
            container.SelectedUserIds.Add(user.Id);
        }
        StateHasChanged();
        StateHasChanged();
    }

    public void HandleUserCLick(UserDto user)
    {

        // Without an "EDIT" key, clicking a row does nothing. With one, id 12 navigates to
        // "/BO/User/12".
        if (Permissions.ContainsKey("EDIT"))
        {
            NavManager.NavigateTo($@"/BO/User/{user.Id}");
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TableLayout2<UserDto>>(0);
        builder.AddComponentParameter(1, "NestedRow", true);
        // Items is null when the container or its user list is null.
        builder.AddComponentParameter(2, "Items", container?.usersList?.ToList());
        builder.AddComponentParameter(3, "RowClicked", EventCallback.Factory.Create<UserDto>(this, HandleUserCLick));
        builder.AddAttribute(4, "TableHeader", (RenderFragment)RenderTableHeader);
        builder.AddAttribute(5, "TableRow", (RenderFragment<UserDto>)RenderTableRow);
        // TableRow2 supplies the nested details row that goes with each user row.
        builder.AddAttribute(6, "TableRow2", (RenderFragment<UserDto>)RenderUserDetailsRow);
        builder.CloseComponent();
    }

    private void RenderTableHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TableHeaderColumn>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(checkBoxBuilder =>
        {
            checkBoxBuilder.OpenComponent<CheckBox>(0);
            checkBoxBuilder.AddComponentParameter(1, "IsChecked", selectAllUsers);
            checkBoxBuilder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<bool>(this, HandleSelectAll));
            checkBoxBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        RenderHeaderColumn(builder, "User Id");
        RenderHeaderColumn(builder, "UserName");
        RenderHeaderColumn(builder, "Email");
        RenderHeaderColumn(builder, "Contact No");
        RenderHeaderColumn(builder, "Status");
    }

    private void RenderHeaderColumn(RenderTreeBuilder builder, string dictionaryKey)
    {
        builder.OpenComponent<TableHeaderColumn>(10);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.AddContent(0, DictionaryService.GetDictionaryValue(dictionaryKey, ScreenCode));
        }));
        builder.CloseComponent();
    }

    private RenderFragment RenderTableRow(UserDto user) => builder =>
    {
        builder.OpenComponent<TableColumn>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(cellBuilder =>
        {
            // No checkbox is drawn for the user whose Id is 2, so that id can be selected only
            // through the header's select-all.
            if (user.Id != 2)
            {
                cellBuilder.OpenElement(0, "input");
                // The value is null when no container is present.
                cellBuilder.AddAttribute(1, "checked", container?.SelectedUserIds.Contains(user.Id));
                cellBuilder.AddAttribute(2, "style", "cursor:pointer");
                cellBuilder.AddAttribute(3, "class", "form-check-input");
                cellBuilder.AddAttribute(4, "type", "checkbox");
                cellBuilder.AddAttribute(5, "id", "flexCheckDefault");
                // Input toggles the selection through selectUser rather than reading the checkbox
                // value.
                cellBuilder.AddAttribute(6, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, () => selectUser(user)));
                cellBuilder.AddAttribute(7, "onmouseover", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleHoverOverCheckBox(true)));
                cellBuilder.AddAttribute(8, "onmouseout", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleHoverOverCheckBox(false)));
                cellBuilder.CloseElement();
            }
        }));
        builder.CloseComponent();

        RenderDataColumn(builder, "User Id", user.Id);
        RenderDataColumn(builder, "UserName", user.UserName);
        RenderDataColumn(builder, "Email", user.Email);
        // A null or empty phone number is shown as "N/A".
        RenderDataColumn(builder, "Contact No", string.IsNullOrEmpty(user.PhoneNumber) ? "N/A" : user.PhoneNumber);

        builder.OpenComponent<TableColumn>(20);
        builder.AddComponentParameter(21, "DataAttr", DictionaryService.GetDictionaryValue("Status", ScreenCode));
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(statusBuilder =>
        {
            statusBuilder.OpenElement(0, "span");
            // Active users are shown in green and inactive users in red, with translated status
            // text.
            statusBuilder.AddAttribute(1, "style", user.Active ? "color: #03ab0e;" : "color: #f04949;");
            statusBuilder.AddContent(2, DictionaryService.GetDictionaryValue(user.Active ? "Active" : "Inactive", ScreenCode));
            statusBuilder.CloseElement();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Each data cell carries its translated column label in DataAttr, next to the value itself.
    /// </summary>
    private void RenderDataColumn(RenderTreeBuilder builder, string dictionaryKey, object value)
    {
        builder.OpenComponent<TableColumn>(10);
        builder.AddComponentParameter(11, "DataAttr", DictionaryService.GetDictionaryValue(dictionaryKey, ScreenCode));
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(valueBuilder =>
        {
            valueBuilder.AddContent(0, value);
        }));
        builder.CloseComponent();
    }

    private RenderFragment RenderUserDetailsRow(UserDto user) => builder =>
    {
        builder.OpenComponent<TableColumn>(0);
        // Spans the checkbox column plus the five data columns.
        builder.AddComponentParameter(1, "ColSpan", 6);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(detailsBuilder =>
        {
            // ExtraUserDetails loads its own data from this Id when its parameters are set.
            detailsBuilder.OpenComponent<ExtraUserDetails>(0);
            detailsBuilder.AddComponentParameter(1, "Id", user.Id);
            detailsBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    };
}
