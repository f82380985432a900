/*
 * Code-behind for a dashboard card that takes title, amount, currency and link parameters and
 * keeps a local flag deciding whether the amount is shown.
 */
using Microsoft.AspNetCore.Components;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.UIComponents.Cards
{
    public partial class DashboardCard
    {
        [Inject] private LanguageHelper _languageHelper { get; set; }
        [Parameter] public string Title { get; set; } = string.Empty;
        [Parameter] public string Amount { get; set; } = string.Empty;
        [Parameter] public string curr { get; set; } = string.Empty;
        [Parameter] public string URL { get; set; } = "#";
        [Parameter] public bool HaveMore { get; set; }
        [Parameter] public string BackgroundColor { get; set; } = "#349884";
        [Parameter] public string TextColor { get; set; } = "white";
        [Parameter] public string ButtonTitle { get; set; } = string.Empty;
        [Parameter] public string SubTitle { get; set; } = string.Empty;
        /// <summary>
        /// Bound to the cascade named IsRTL, so it only receives a value that a parent cascades
        /// under that name.
        /// </summary>
        [CascadingParameter(Name = "IsRTL")] public bool IsRTL { get; set; }
        /// <summary>
        /// Starts false, so the amount stays hidden until showamount runs; hideamount sets it back.
        /// </summary>
        public bool showamt { get; set; } = false;
        public void showamount()
        {
            showamt = true;
        }
        public void hideamount()
        {
            showamt = false;
        }
         
    }
}
