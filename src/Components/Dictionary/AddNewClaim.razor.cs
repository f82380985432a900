/*
 * Shows a draggable dialog where the user names a new screen claim and picks or creates its claim
 * type, then saves it through ModuleDictionaryService. OpenDialog has to run first: it copies
 * ScreenCode into screenClaimDto, loads the claim types that feed the combo box, and makes the
 * dialog visible. Once a name is entered, Save and Discard appear. Filter text that matches no
 * type can be added as a new type, which is stored through the service and then selected. Save
 * stores the claim with TypeId, reloads every screen and passes the list to the parent through
 * ScreenViewModelParameter.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Syncfusion.Blazor.Data;
using System.Linq;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Dictionary;
using SoldaRa.Shared.ResponseDto;
using GaldaTra.Common.ViewModels.DictionaryViewModels;
using GaldaTra.Common.Extensions;

namespace GaldaTra.Common.Components.Dictionary
{
    /// <summary>
    /// The route makes this a page, but IsVisible starts false, so nothing shows until OpenDialog
    /// runs.
    /// </summary>
    [Authorize]
    [Route("/AddNewClaim") ]
    public class AddNewClaim : ComponentBase
    {
        /// <summary>
        /// AddProRef invokes this with the freshly reloaded screen list.
        /// </summary>
        [Parameter]
        public EventCallback<IEnumerable<ScreenViewModel>> ScreenViewModelParameter { get; set; }
        /// <summary>
        /// Loads claim types, creates new types and claims, and reloads screens.
        /// </summary>
        [Inject] public ModuleDictionaryService? _ModuleDictionaryService { get; set; }
        /// <summary>
        /// Its ChosenDictionary is passed, with an English text, to
        /// DictionaryExtension.GetValueOrDefault for every translated label in the dialog.
        /// </summary>
        [Inject] public DictionaryService? _DictionaryService { get; set; }
        public bool IsVisible { get; set; }
        /// <summary>
        /// CheckNull sets this once a claim name exists, and nothing in this class sets it back to
        /// false, so Save and Discard stay rendered afterwards.
        /// </summary>
        private bool ShowAddButtom { get; set; }
        public int DictionaryId { get; set; }


        public string ScreenCode { get; set; } = "";
        /// <summary>
        /// The selected claim type Id, bound two ways to the combo box. It starts at 1 and is
        /// overwritten with the Id the service returns when a new type is added.
        /// </summary>
        public byte TypeId { get; set; } = 1 ;
        /// <summary>
        /// The reference capture replaces this at render time; AddItem uses it to push a new item
        /// into the combo and close its popup.
        /// </summary>
        private SfComboBox<byte, ScreenClaimTypeViewModel> ComboObj = new();
        public List<ScreenViewModel> screens { get; set; } = new();
        public ScreenClaimDto screenClaimDto { get; set; } = new();
        public List<ScreenClaimTypeViewModel> ScreenTypes { get; set; } = new();
        /// <summary>
        /// The last text typed into the combo filter, which AddItem uses as the new type's name; it
        /// is null until a filtering event fires.
        /// </summary>
        private string Custom { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match nodes across renders, and
        /// any added node needs its own unique number. The nested RenderFragments build the header,
        /// the form and the combo templates each time the dialog renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "ShowCloseIcon", true);
            builder.AddAttribute(2, "Width", "100");
            builder.AddAttribute(3, "AllowDragging", true);
            builder.AddAttribute(4, "Visible", IsVisible);
            // When the dialog closes itself, VisibleChanged writes the new state back, so
            // IsVisible matches what is on screen.
            builder.AddAttribute(5, "VisibleChanged", EventCallback.Factory.Create<bool>(this, VisibleChanged));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(7);
                dialog.AddAttribute(8, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(9, DictionaryExtension.GetValueOrDefault(_DictionaryService.ChosenDictionary, "Add Claim"));
                }));
                dialog.AddAttribute(10, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(11, "div");
                    content.AddAttribute(12, "class", " p-2 d-flex flex-column gap-4");

                    content.OpenComponent<SfTextBox>(13);
                    content.AddAttribute(14, "Enabled", true);
                    // CheckNull runs on the text box's change event and decides whether the Save
                    // and Discard buttons appear.
                    content.AddAttribute(15, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, CheckNull));
                    content.AddAttribute(16, "Placeholder", "Permission Name");
                    content.AddAttribute(17, "Value", screenClaimDto.ClaimName);
                    // Value, ValueChanged and ValueExpression together are the manual form of a
                    // two-way @bind-Value on ClaimName.
                    content.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { screenClaimDto.ClaimName = value; }));
                    content.AddAttribute(19, "ValueExpression", (Expression<Func<string>>)(() => screenClaimDto.ClaimName));
                    content.CloseComponent();

                    content.OpenComponent<SfComboBox<byte, ScreenClaimTypeViewModel>>(20);
                    content.AddAttribute(21, "DataSource", (IEnumerable<ScreenClaimTypeViewModel>)ScreenTypes);
                    content.AddAttribute(22, "Autofill", true);
                    content.AddAttribute(23, "AllowFiltering", true);
                    // Together with the Filtering event, custom values let unmatched text stay in
                    // the box, and the no-records template then offers to add it.
                    content.AddAttribute(24, "AllowCustom", true);
                    content.AddAttribute(25, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
                    content.AddAttribute(26, "Value", TypeId);
                    content.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<byte>(this, (byte value) => { TypeId = value; }));
                    content.AddAttribute(28, "ValueExpression", (Expression<Func<byte>>)(() => TypeId));
                    content.AddAttribute(29, "ChildContent", (RenderFragment)(combo =>
                    {
                        combo.OpenComponent<ComboBoxFieldSettings>(30);
                        // Each item displays its ClaimTypeName and binds its Id as the byte value.
                        combo.AddAttribute(31, "Text", "ClaimTypeName");
                        combo.AddAttribute(32, "Value", "Id");
                        combo.CloseComponent();

                        combo.OpenComponent<ComboBoxEvents<byte, ScreenClaimTypeViewModel>>(33);
                        combo.AddAttribute(34, "Filtering", EventCallback.Factory.Create<FilteringEventArgs>(this, OnFiltering));
                        combo.CloseComponent();

                        combo.OpenComponent<ComboBoxTemplates<ScreenClaimTypeViewModel>>(35);
                        // This template shows when filtering matches nothing; its button calls
                        // AddItem with the text held in Custom.
                        combo.AddAttribute(36, "NoRecordsTemplate", (RenderFragment)(noRecords =>
                        {
                            noRecords.OpenElement(37, "div");
                            noRecords.OpenElement(38, "div");
                            noRecords.AddAttribute(39, "id", "nodata");
                            noRecords.AddContent(40, DictionaryExtension.GetValueOrDefault(_DictionaryService.ChosenDictionary, "No matched item, do you want to add it as new item in list?"));
                            noRecords.CloseElement();
                            noRecords.OpenComponent<SfButton>(41);
                            noRecords.AddAttribute(42, "id", "btn");
                            noRecords.AddAttribute(43, "class", "e-control e-btn");
                            noRecords.AddAttribute(44, "style", "margin-top: 10px");
                            noRecords.AddAttribute(45, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddItem));
                            noRecords.AddAttribute(46, "ChildContent", (RenderFragment)(button =>
                            {
                                button.AddContent(47, DictionaryExtension.GetValueOrDefault(_DictionaryService.ChosenDictionary, "Add New Type"));
                            }));
                            noRecords.CloseComponent();
                            noRecords.CloseElement();
                        }));
                        combo.CloseComponent();
                    }));
                    // Captures the rendered combo box so AddItem can call AddItemsAsync and
                    // HidePopupAsync on it.
                    content.AddComponentReferenceCapture(48, value => ComboObj = (SfComboBox<byte, ScreenClaimTypeViewModel>)value);
                    content.CloseComponent();

                    // These buttons are emitted only after CheckNull has seen a name; they save
                    // through AddProRef or hide the dialog through Discard.
                    if (ShowAddButtom)
                    {
                        content.OpenElement(49, "button");
                        content.AddAttribute(50, "class", "Add-Button");
                        content.AddAttribute(51, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddProRef));
                        content.AddContent(52, "Save");
                        content.CloseElement();
                        content.AddMarkupContent(53, "\n");
                        content.OpenElement(54, "button");
                        content.AddAttribute(55, "class", "Add-Button");
                        content.AddAttribute(56, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Discard));
                        content.AddContent(57, "Discard");
                        content.CloseElement();
                    }
                    content.CloseElement();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
            // Styles the Add-Button class used by the Save and Discard buttons; it is emitted
            // once, after the dialog.
            builder.AddMarkupContent(58, "<style>\n\n    .Add-Button {\n        background-color: #2699FB;\n        color: white;\n        border: none;\n        font-size: 1.4rem;\n        padding: 0.4rem 0.8rem;\n        box-shadow: 0px 3px 6px #00000029;\n        border-radius: 0.6rem;\n        font-weight: bold;\n    }\n\n    .content-grid {\n        display: inline-grid;\n        grid-gap: 10px;\n        margin: 10px;\n    }\n\n</style>");
        }

        /// <summary>
        /// Types are reloaded on every open, so the list reflects the service's current state.
        /// StateHasChanged is needed because callers run this from outside the component's own
        /// event handlers, where no re-render happens automatically.
        /// </summary>
        public async Task OpenDialog()
        {
            screenClaimDto.ScreenCode = ScreenCode;
            ScreenTypes = (await _ModuleDictionaryService.GetScreenClaimTypes()).ToList();
            IsVisible = true;
            StateHasChanged();
        }
        public void VisibleChanged(bool args)
        {
            IsVisible = args;
        }

        /// <summary>
        /// Only hides the dialog. The typed name and TypeId stay in place and appear again on the
        /// next OpenDialog.
        /// </summary>
        public void Discard()
        {
            IsVisible = false;
        }

        /// <summary>
        /// Records the typed text for AddItem; PreventDefaultAction false keeps the combo's
        /// built-in filtering on.
        /// </summary>
        private async Task OnFiltering(FilteringEventArgs args)
        {
            Custom = args.Text;
            args.PreventDefaultAction = false;
            Query query = new Query().Where(new WhereFilter() { Field = "Name", Operator = "contains", value = args.Text, IgnoreCase = true });
        }
        /// <summary>
        /// When the user types a name that matches nothing and clicks the button, an item with that
        /// name and Id 0 is added to the combo and to ScreenTypes, and the popup closes. The type
        /// is then stored through the service, and TypeId becomes the Id it returns.
        /// </summary>
        private async Task AddItem()
        {
            ScreenClaimTypeViewModel customData = new ScreenClaimTypeViewModel()
            {
                ClaimTypeName = Custom,
                Id = 0
            };

            await ComboObj.AddItemsAsync(new List<ScreenClaimTypeViewModel>{ customData });
            ScreenTypes.Add(customData);
            await ComboObj.HidePopupAsync();
            var container = await _ModuleDictionaryService.AddNewScreenClaimType(customData);
            TypeId = container.Id;
        }

        /// <summary>
        /// Only null is rejected, so an empty string still counts as a name and shows the buttons.
        /// </summary>
        public void CheckNull()
        {
            if (screenClaimDto.ClaimName != null)
            {
                ShowAddButtom = true;
            }
        }
        /// <summary>
        /// The steps run in order: save the claim under TypeId, reload every screen, notify the
        /// parent, then hide. The callback is not awaited, so the dialog hides without waiting for
        /// the parent's handler.
        /// </summary>
        public async Task AddProRef()
        {
            await _ModuleDictionaryService.AddNewScreenClaim(screenClaimDto, TypeId);
            screens = (await _ModuleDictionaryService.GetAllScreens()).ToList();
            ScreenViewModelParameter.InvokeAsync(screens);
            IsVisible = false;
        }
    }
}
