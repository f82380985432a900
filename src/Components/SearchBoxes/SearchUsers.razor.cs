/*
 * Provides an employee search combo box that loads UserDto rows from api/User through a custom
 * data adaptor, with filtering and virtual scrolling. The combo instance is captured into ComboBox
 * during rendering, and valueChanged later uses it to look up the chosen Id among the loaded
 * items. A change raises EmployeeIdValueChanged first, then OnEmployeeSelected with whether a
 * matching user was found, and EmployeeChosen with that user when one exists.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Components.SearchBoxes;

public class SearchUsers : ComponentBase
{
    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree; valueChanged dereferences it, so it
    /// only holds the combo once that has rendered.
    /// </summary>
    public SfComboBox<int?, UserDto> ComboBox { get; set; }
    [Inject]
    public LanguageHelper languageHelper { get; set; } = default!;

    [Parameter]
    public string Placeholder { get; set; } = string.Empty;
    /// <summary>
    /// Used whenever the Placeholder parameter is null or empty; IsRTL picks the Arabic or the
    /// English text.
    /// </summary>
    public string DefaultPlaceholder => languageHelper.IsRTL ? "البحث عن الموظفين بالاسم / الرمز" : "Search Employees By Name/Code";

    [Parameter]
    public int? EmployeeIdValue { get; set; }
    [Parameter]
    public EventCallback<int?> EmployeeIdValueChanged { get; set; }

    [Parameter]
    public bool IsEditing { get; set; } = true;

    [Parameter]
    public bool ShowUsersEmail { get; set; } = false;

    [Parameter]
    public EventCallback<bool> IsEditingChanged { get; set; }

    [Parameter]
    public EventCallback<bool> OnEmployeeSelected { get; set; }

    [Parameter]
    public EventCallback<UserDto> EmployeeChosen { get; set; }

    /// <summary>
    /// One Query instance serves every render: it asks for EmployeeName, takes 20 rows per request
    /// and requests a total count from the data source.
    /// </summary>
    public Query Query = new Query().Select(new List<string> { "EmployeeName" }).Take(20).RequiresCount();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfComboBox<int?, UserDto>>(0);
        builder.AddComponentParameter(1, "Enabled", IsEditing);
        builder.AddComponentParameter(2, "Autofill", true);
        builder.AddComponentParameter(3, "Placeholder", string.IsNullOrEmpty(Placeholder) ? DefaultPlaceholder : Placeholder);
        builder.AddComponentParameter(4, "ShowClearButton", true);
        builder.AddComponentParameter(5, "AllowFiltering", true);
        builder.AddComponentParameter(6, "EnableVirtualization", true);
        builder.AddComponentParameter(7, "Value", EmployeeIdValue);
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<int?>(this, valueChanged));
        builder.AddComponentParameter(9, "Query", Query);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<SfDataManager>(11);
            content.AddComponentParameter(12, "Adaptor", Adaptors.CustomAdaptor);
            content.AddAttribute(13, "ChildContent", (RenderFragment)(adaptorContent =>
            {
                adaptorContent.OpenComponent<CustomAdaptor<UserDto>>(14);
                adaptorContent.AddComponentParameter(15, "Url", "api/User");
                adaptorContent.CloseComponent();
            }));
            content.CloseComponent();
            content.AddMarkupContent(16, "\n     ");
            content.OpenComponent<DropDownListTemplates<UserDto>>(17);
            // Each row shows UserName and a space, plus " - " and the email when ShowUsersEmail is
            // set, so with emails on there are two spaces before the dash.
            content.AddAttribute(18, "ItemTemplate", (RenderFragment<UserDto>)(user => itemBuilder =>
            {
                itemBuilder.OpenElement(19, "span");
                itemBuilder.AddContent(20, user.UserName);
                itemBuilder.AddContent(21, " ");
                itemBuilder.AddContent(22, ShowUsersEmail ? " - " + user.Email : "");
                itemBuilder.CloseElement();
            }));
            content.AddAttribute(23, "ValueTemplate", (RenderFragment<UserDto>)(user => valueBuilder =>
            {
                valueBuilder.OpenElement(24, "span");
                valueBuilder.AddContent(25, user.UserName);
                valueBuilder.AddContent(26, " ");
                valueBuilder.AddContent(27, ShowUsersEmail ? " - " + user.Email : "");
                valueBuilder.CloseElement();
            }));
            content.CloseComponent();
            content.AddMarkupContent(28, "\n    ");
            content.OpenComponent<ComboBoxFieldSettings>(29);
            // UserName is the shown text, and Id supplies the int? value bound to EmployeeIdValue.
            content.AddComponentParameter(30, "Text", "UserName");
            content.AddComponentParameter(31, "Value", "Id");
            content.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(32, component => ComboBox = (SfComboBox<int?, UserDto>)component);
        builder.CloseComponent();
    }

    public async Task valueChanged(int? value)
    {
        // Updates the local copy before notifying the parent, so the next render passes the new
        // value back to the combo.
        EmployeeIdValue = value;
        await EmployeeIdValueChanged.InvokeAsync(EmployeeIdValue);

        // Searches only the items the combo currently holds, so an Id outside the loaded rows is
        // not found. A cleared (null) value matches nothing and reports false.
        var employeesData = await ComboBox.GetItemsAsync();
        var employee = employeesData.FirstOrDefault(S => S.Id == value);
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
