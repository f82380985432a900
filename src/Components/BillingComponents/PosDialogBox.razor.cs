/*
 * A Blazor confirmation dialog whose visibility is two-way bound. The IsVisible setter reports
 * each change through IsVisibleChanged and resets the display settings when the dialog hides.
 * Confirm and cancel each run the parent's callback first, then ask the parent to hide the dialog.
 * Header and Content choose English or alternate text from DictionaryService.IsEnglish.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.Components.BillingComponents
{
    public partial class PosDialogBox : ComponentBase
    {
        [Inject]
        public DictionaryService DictionaryService { get; set; }

        [Parameter] public string HeaderText { get; set; } = string.Empty;

        [Parameter] public string Message { get; set; } = string.Empty;

        [Parameter]
        public bool ShowOkButton { get; set; } = false;

        [Parameter] public string IconClass { get; set; } = "fa-solid fa-check-circle";

        [Parameter] public string IconColor { get; set; } = "green";

        [Parameter] public bool ShowButtons { get; set; } = true;

        private bool _IsVisible;

        [Parameter] public EventCallback OnClickAction { get; set; } = EventCallback.Empty;

        [Parameter] public EventCallback OnCancelAction { get; set; } = EventCallback.Empty;


        [Parameter]
        public bool IsVisible
        {
            get { return _IsVisible; }
            set
            {
                // Re-setting the same value on a parent re-render raises no notification and no
                // reset.
                if (_IsVisible != value)
                {
                    _IsVisible = value;
                    IsVisibleChanged.InvokeAsync(value);
                    if (!value)
                        ResetComponent();
                }
            }
        }



        [Parameter]
        public EventCallback<bool> IsVisibleChanged { get; set; }

        public string Header
        {
            get
            {
                return DictionaryService.IsEnglish ? "Confirmation" : "تأكيد";
            }
        }

        public string Content
        {
            get
            {
                return DictionaryService.IsEnglish ? 
                    "Are You Sure About The Action?" : 
                    "هل أنت متأكد أنك تريد الاستمرار";
            }
        }

        public async Task PerformAction()
        {
            await OnClickAction.InvokeAsync();
            // The dialog is not hidden here. _IsVisible changes only when the parent passes false
            // back as IsVisible, and that is what triggers ResetComponent.
            await IsVisibleChanged.InvokeAsync(false);
        }

        public async Task PerformCancelAction()
        {
            await OnCancelAction.InvokeAsync();
            await IsVisibleChanged.InvokeAsync(false);
        }


        /// <summary>
        /// These values match the property initializers. ShowButtons and the callbacks are left as
        /// the parent set them.
        /// </summary>
        private void ResetComponent()
        {
            HeaderText = string.Empty;
            Message = string.Empty;
            IconClass = "fa-solid fa-check-circle";
            IconColor = "green";
            ShowOkButton = false;
        }
    }
}
