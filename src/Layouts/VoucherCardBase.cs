/*
 * Supplies a voucher card view with content slots, a submission status, tab names and CSS class
 * names that switch with the text direction reported by LanguageHelper.IsRTL. The active tab is
 * set again from Tabs each time parameters arrive.
 */
using Microsoft.AspNetCore.Components;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Layouts
{
    public class VoucherCardBase : ComponentBase
    {
        [Inject]
        public LanguageHelper languageHelper { get; set; }
        [Parameter]
        public RenderFragment Header { get; set; }
        [Parameter]
        public RenderFragment HeaderGrid { get; set; }
        [Parameter]
        public RenderFragment FirstTable { get; set; }
        [Parameter]
        public RenderFragment SecondTable { get; set; }
        [Parameter]
        public RenderFragment ThirdTable { get; set; }
        [Parameter]
        public string SubmissionStatusMessage { get; set; } = String.Empty;
        [Parameter]
        public bool Submitted { get; set; } = false;
        [Parameter]
        public RenderFragment MenuItems { get; set; }
        [Parameter]
        public RenderFragment Grid { get; set; }
        [Parameter]
        public RenderFragment Footer { get; set; }
        [Parameter]
        public List<string> Tabs { get; set; } = new List<string>();


        public string ActiveTab { get; set; } = String.Empty;


        protected override void OnParametersSet()
        {
            // Each parameter update resets ActiveTab to the first tab, so a tab picked earlier is
            // replaced when the parent re-renders; with an empty list ActiveTab keeps its previous
            // value.
            if (Tabs.Count > 0)
            {
                ActiveTab = Tabs[0];
            }
        }

        public string rtl
        {
            get
            {
                // Gives rtl for right-to-left text and an empty string otherwise, so the value
                // adds nothing in left-to-right languages.
                if (this.languageHelper.IsRTL)
                {
                    return "rtl";
                }
                else
                {
                    return "";
                }
            }
        }

        public String PostedClass
        {
            get
            {
                // Picks the right-hand variant of the posted flag class when text runs right to
                // left.
                if (this.languageHelper.IsRTL)
                {
                    return "posted-flag-right";
                }
                return "posted-flag";
            }
            // The setter discards any assigned value, so the getter's IsRTL check always decides
            // the class.
            set { }
        }
    }
}
