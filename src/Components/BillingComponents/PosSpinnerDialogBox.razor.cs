/*
 * Parameters for a spinner dialog whose visibility the parent binds through ShowSpinner and
 * ShowSpinnerChanged, with its text chosen by SetMessage.
 */
using Microsoft.AspNetCore.Components;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.Components.BillingComponents
{
    public partial class PosSpinnerDialogBox
    {

        [Inject]
        public DictionaryService DictionaryService { get; set; }

        [Parameter]
        public bool ShowSpinner { get; set; }

        [Parameter]
        public EventCallback<bool> ShowSpinnerChanged { get; set; }

        [Parameter]
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// Returns the caller's Message when it is not empty. Otherwise it returns a built-in
        /// English text, or the other-language text when DictionaryService.IsEnglish is false.
        /// </summary>
        public string SetMessage
        {
            get
            {
                if (!string.IsNullOrEmpty(Message))
                {
                    return Message;
                }
                else
                {
                    if (DictionaryService.IsEnglish)
                        return "Loading! Please Wait";
                    return "تحميل! يرجى الانتظار";
                }
            }
        }

    }
}
