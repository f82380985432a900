/*
 * Agent picker. It wraps a Syncfusion combo box whose items load through a custom adaptor from the
 * api/Agent endpoint, with filtering and virtualization. The selected agent's UserId is two-way
 * bound through EmployeeIdValue and EmployeeIdValueChanged. After each change, the selected item
 * is found in the combo's items and reported through OnEmployeeSelected and EmployeeChosen. Each
 * agent is drawn with a desktop icon, coloured green when AgentSessions holds a session with that
 * UserId and red otherwise. The sessions load at initialisation and reload whenever
 * OnNewSessionReceived is called.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Services.CRMServices;
using GaldaTra.Common.ViewModels.SeenCRM;

namespace GaldaTra.Common.Pages.HelpandSupport
{
    public class SearchAgents : ComponentBase
    {
        /// <summary>
        /// Set by the reference capture during rendering, so it is null until the first render has
        /// completed. valueChanged depends on it.
        /// </summary>
        public SfComboBox<int?, SupportAgentView> ComboBox { get; set; }
        /// <summary>
        /// Passed to the combo as Enabled, so false makes the picker read-only.
        /// </summary>
        [Parameter] public bool IsEditing { get; set; } = true;
        [Inject] public CRMAgentsService CrmAgentService { get; set; }

        /// <summary>
        /// Holds the selected agent's UserId, or null when cleared. The field settings below map
        /// Value to UserId.
        /// </summary>
        [Parameter] public int? EmployeeIdValue { get; set; }
        [Parameter] public EventCallback<int?> EmployeeIdValueChanged { get; set; }
        [Parameter] public string Placeholder { get; set; } = "Search Agent By Name/Code";
        [Parameter] public EventCallback<bool> IsEditingChanged { get; set; }
        /// <summary>
        /// Receives true when the new value matches a loaded agent, and false otherwise, including
        /// after a clear.
        /// </summary>
        [Parameter] public EventCallback<bool> OnEmployeeSelected { get; set; }
        [Parameter] public EventCallback<SupportAgentView> EmployeeChosen { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfComboBox<int?, SupportAgentView>>(0);
            builder.AddComponentParameter(1, "Enabled", IsEditing);
            builder.AddComponentParameter(2, "ShowClearButton", true);
            builder.AddComponentParameter(3, "Autofill", true);
            builder.AddComponentParameter(4, "Placeholder", Placeholder);
            builder.AddComponentParameter(5, "AllowFiltering", true);
            builder.AddComponentParameter(6, "EnableVirtualization", true);
            builder.AddComponentParameter(7, "Value", EmployeeIdValue);
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<int?>(this, valueChanged));
            // The Query field supplies a page size of 20 and asks for a total count, which
            // virtualization uses for paging.
            builder.AddComponentParameter(9, "Query", Query);
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(comboContent =>
            {
                comboContent.OpenComponent<SfDataManager>(11);
                // CustomAdaptor mode makes the data manager delegate loading to the CustomAdaptor
                // child component, which is given the api/Agent URL.
                comboContent.AddComponentParameter(12, "Adaptor", Adaptors.CustomAdaptor);
                comboContent.AddComponentParameter(13, "ChildContent", (RenderFragment)(managerContent =>
                {
                    managerContent.OpenComponent<CustomAdaptor<SupportAgentView>>(14);
                    managerContent.AddComponentParameter(15, "Url", "api/Agent");
                    managerContent.CloseComponent();
                }));
                comboContent.CloseComponent();

                comboContent.OpenComponent<DropDownListTemplates<SupportAgentView>>(17);
                comboContent.AddComponentParameter(18, "ItemTemplate", (RenderFragment<SupportAgentView>)(agentInfo => itemContent =>
                {
                    // Online status is a linear search of AgentSessions for each rendered item.
                    // The colour names match the .red and .green rules in the style block below.
                    var status = AgentSessions.Any(item => item.UserId == agentInfo.UserId) ? "green" : "red";
                    itemContent.OpenElement(19, "h4");
                    if (!string.IsNullOrEmpty(status))
                    {
                        itemContent.OpenElement(20, "i");
                        itemContent.AddAttribute(21, "class", "fa fa-desktop " + status);
                        itemContent.AddAttribute(22, "style", "padding: 0px 8px;");
                        itemContent.CloseElement();
                    }
                    itemContent.AddContent(23, agentInfo.UserName);
                    itemContent.AddContent(24, " - ");
                    itemContent.AddContent(25, agentInfo.UserEmail);
                    itemContent.CloseElement();
                }));
                // The selected value shows the same status icon but only the name, without the
                // email.
                comboContent.AddComponentParameter(26, "ValueTemplate", (RenderFragment<SupportAgentView>)(agentInfo => valueContent =>
                {
                    var status = AgentSessions.Any(item => item.UserId == agentInfo.UserId) ? "green" : "red";
                    valueContent.OpenElement(27, "sp");
                    if (!string.IsNullOrEmpty(status))
                    {
                        valueContent.OpenElement(28, "i");
                        valueContent.AddAttribute(29, "class", "fa fa-desktop " + status);
                        valueContent.AddAttribute(30, "style", "padding: 3px 8px;");
                        valueContent.CloseElement();
                    }
                    valueContent.AddContent(31, agentInfo.UserName);
                    valueContent.CloseElement();
                }));
                comboContent.CloseComponent();

                // Text maps to UserName for display and filtering, and Value maps to UserId, which
                // becomes EmployeeIdValue.
                comboContent.OpenComponent<ComboBoxFieldSettings>(33);
                comboContent.AddComponentParameter(34, "Text", "UserName");
                comboContent.AddComponentParameter(35, "Value", "UserId");
                comboContent.CloseComponent();
            }));
            // Captures the live combo instance into ComboBox so valueChanged can read its items.
            builder.AddComponentReferenceCapture(36, reference => ComboBox = (SfComboBox<int?, SupportAgentView>)reference);
            builder.CloseComponent();

            // Defines the status colours used by the templates. As a style element, these rules
            // apply page-wide.
            builder.AddMarkupContent(38, "<style>\n" +
                "    .red {\n" +
                "        color: red;\n" +
                "    }\n" +
                "\n" +
                "    .green {\n" +
                "        color: green;\n" +
                "    }\n" +
                "\n" +
                "    .e-dropdownbase .e-list-item\n" +
                "    {\n" +
                "        text-indent: 2px !important;\n" +
                "        padding: 9px 0;\n" +
                "    }\n" +
                "</style>");
        }

        /// <summary>
        /// Updates the local value first and notifies the parent, then resolves the full agent
        /// record for the extra callbacks. Example: picking UserId 7 raises
        /// EmployeeIdValueChanged(7). If an item with UserId 7 is in the list,
        /// OnEmployeeSelected(true) and EmployeeChosen are then raised with that item.
        /// </summary>
        public async Task valueChanged(int? value)
        {
            EmployeeIdValue = value;
            await EmployeeIdValueChanged.InvokeAsync(EmployeeIdValue);

            // The lookup runs against whatever GetItemsAsync returns, so the two extra callbacks
            // fire only when the chosen id appears there.
            var employeeList = await ComboBox.GetItemsAsync();
            var employee = employeeList.FirstOrDefault(S => S.UserId == value);
            if (employee != null)
            {
                await OnEmployeeSelected.InvokeAsync(true);
                await EmployeeChosen.InvokeAsync(employee);
            }
            else
            {
                // A null value after a clear never matches an item, so clearing always ends here
                // and EmployeeChosen is not raised.
                await OnEmployeeSelected.InvokeAsync(false);

            }
        }

        public Query Query = new Query()
            .Select(new List<string> { "EmployeeName" })
                                .Take(20).RequiresCount();

        /// <summary>
        /// Starts empty, so every icon is red until OnInitializedAsync has loaded the sessions.
        /// </summary>
        public List<CrmAgentSessionView> AgentSessions {  get; set; } = new List<CrmAgentSessionView>();
        /// <summary>
        /// Runs once before the first render completes, filling the sessions used for the status
        /// colours.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            AgentSessions =await CrmAgentService.GetAgentSessions();

        }

        /// <summary>
        /// Reloads sessions, whatever the bool argument, then calls StateHasChanged so the
        /// templates redraw their icon colours. Being async void, it cannot be awaited by the
        /// caller, and its exceptions are not returned to it.
        /// </summary>
        public async void OnNewSessionReceived(bool State)
        {
            AgentSessions = await CrmAgentService.GetAgentSessions();
            StateHasChanged();
        }
    }
}
