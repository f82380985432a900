using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.DropDowns;
using System.Linq;
using System.Linq.Expressions;
using System.Dynamic;
using Newtonsoft.Json;
using Stimulsoft.Report;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.UIComponents;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Grids;


namespace GaldaTra.Common.Pages.PointofSales
{
    public partial class PosProfile : PosProfileBase
    {
        private sealed partial class bhy
        {
            internal void skk(RenderTreeBuilder __builder5)
            {
                var page = skb.siu.sis;
                var policies = page.posProfile.PosProfilePolicies;

                // Returns null when the profile has no policy with this id. If there are
                // duplicates, the first one wins.
                PosProfilePolicyView FindPolicy(int policyId) =>
                    policies.FirstOrDefault(v => v.PolicyId == policyId);

                // Right-to-left languages show the foreign name and all others show PolicyName. A
                // missing policy or name gives an empty title.
                string PolicyTitle(PosProfilePolicyView policy) =>
                    (page._languageHelper.IsRTL ? policy?.ForeignPolicyName : policy?.PolicyName) ?? string.Empty;

                // Each row takes sequence numbers seq through seq + 18, which is 19 slots. The
                // call sites are spaced exactly 19 apart, so the row at 180 uses 180–198 and the
                // next starts at 199. The last row, at 256, ends at 274, and the balance block
                // starts at 275. Every call must pass a fixed constant with no overlap, so the
                // renderer can match rows across renders. Adding an attribute here means shifting
                // every start value and the numbers after them.
                void RenderPolicyRow(int seq, PosProfilePolicyView policy, string title, bool disabled)
                {
                    __builder5.OpenElement(seq, "div");
                    __builder5.AddAttribute(seq + 1, "class", "d-flex justify-content-between row-highlight");
                    __builder5.AddAttribute(seq + 2, "style", "border-bottom: 1px solid #e0e0e0;");
                    __builder5.OpenElement(seq + 3, "div");
                    __builder5.AddAttribute(seq + 4, "class", "d-flex gap-3");
                    __builder5.OpenElement(seq + 5, "h4");
                    __builder5.AddAttribute(seq + 6, "style", "color: black;");
                    __builder5.AddContent(seq + 7, title);
                    __builder5.CloseElement();
                    __builder5.CloseElement();
                    __builder5.AddMarkupContent(seq + 8, "\n                                    ");
                    __builder5.OpenElement(seq + 9, "div");
                    __builder5.OpenComponent<Syncfusion.Blazor.Buttons.SfSwitch<bool>>(seq + 10);
                    __builder5.AddComponentParameter(seq + 11, "id", "toggle");
                    __builder5.AddComponentParameter(seq + 12, "Disabled", disabled);
                    __builder5.AddComponentParameter(seq + 13, "OffLabel", page.DictionaryService.GetDictionaryValue("NO", page.ScreenCode));
                    __builder5.AddComponentParameter(seq + 14, "OnLabel", page.DictionaryService.GetDictionaryValue("YES", page.ScreenCode));
                    // ValueChange only marks the page as changed. The new value itself is stored
                    // by CheckedChanged, which writes straight into the policy view.
                    __builder5.AddComponentParameter(seq + 15, "ValueChange",
                        EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(page, () => page.ChangeHasOccured()));
                    __builder5.AddComponentParameter(seq + 16, "Checked", policy.IsActive);
                    __builder5.AddComponentParameter(seq + 17, "CheckedChanged",
                        EventCallback.Factory.Create<bool>(page, (bool value) => policy.IsActive = value));
                    // Checked, CheckedChanged and CheckedExpression together form the two-way
                    // binding to policy.IsActive.
                    __builder5.AddComponentParameter(seq + 18, "CheckedExpression", (Expression<Func<bool>>)(() => policy.IsActive));
                    __builder5.CloseComponent();
                    __builder5.CloseElement();
                    __builder5.CloseElement();
                }

                var policyNo22 = FindPolicy(22);
                var policyNo30 = FindPolicy(30);
                var policyNo33 = FindPolicy(33);
                var policyNo35 = FindPolicy(35);
                var policyNo36 = FindPolicy(36);

                // The rows render in the order 33, 35, 36, 22, 30, not in policy-id order. Any
                // policy missing from the profile is simply left out.
                if (policyNo33 != null)
                {
                    RenderPolicyRow(180, policyNo33, PolicyTitle(policyNo33), skb.IsDisabled);
                }
                if (policyNo35 != null)
                {
                    // Policy 35's switch is locked only when the page is disabled and policy 33 is
                    // off. While policy 33 is on, policy 35 stays editable even on a disabled
                    // page. The single & evaluates both operands.
                    RenderPolicyRow(199, policyNo35, PolicyTitle(policyNo35), !(policyNo33?.IsActive ?? false) & skb.IsDisabled);
                }
                if (policyNo36 != null)
                {
                    RenderPolicyRow(218, policyNo36, PolicyTitle(policyNo36), skb.IsDisabled);
                }
                if (policyNo22 != null)
                {
                    RenderPolicyRow(237, policyNo22, PolicyTitle(policyNo22), skb.IsDisabled);
                }
                // Without policy 30 the opening-balance section is not rendered at all. The rows
                // above still appear.
                if (policyNo30 == null)
                {
                    return;
                }

                RenderPolicyRow(256, policyNo30, PolicyTitle(policyNo30), skb.IsDisabled);

                // Policy 30 chooses how the opening balance is set. When it is off, the balance is
                // typed straight into DefaultOpeningBalance. When it is on, a read-only total is
                // shown and changed only through the denominations dialog.
                if (!policyNo30.IsActive)
                {
                    __builder5.OpenElement(275, "div");
                    __builder5.AddAttribute(276, "class", "d-flex flex-column gap-1 row-highlight");
                    __builder5.AddAttribute(277, "style", "border-bottom: 1px solid #e0e0e0; padding-left: 20px;");
                    __builder5.OpenElement(278, "div");
                    __builder5.AddAttribute(279, "class", "d-flex align-items-center gap-3 justify-content-start");
                    __builder5.OpenElement(280, "h4");
                    __builder5.AddAttribute(281, "style", "margin-bottom: 0;");
                    __builder5.AddContent(282, page.DictionaryService.GetDictionaryValue("Default Opening Balance For Cashiers in Native Currency", page.ScreenCode));
                    __builder5.CloseElement();
                    __builder5.AddMarkupContent(283, "\n                                            ");
                    // The box is enabled only in edit mode, and it is read-only whenever the page
                    // is disabled.
                    __builder5.OpenComponent<SfNumericTextBox<double>>(284);
                    __builder5.AddComponentParameter(285, "Enabled", EDIT);
                    __builder5.AddComponentParameter(286, "Readonly", skb.IsDisabled);
                    __builder5.AddComponentParameter(287, "OnChange",
                        EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(page, () => page.ChangeHasOccured()));
                    __builder5.AddComponentParameter(288, "ValidateDecimalOnType", true);
                    __builder5.AddComponentParameter(289, "Format", decimalPlacesString);
                    __builder5.AddComponentParameter(290, "Decimals", (int?)decimalPlaces);
                    __builder5.AddComponentParameter(291, "Width", "200px");
                    // Min 0 keeps the opening balance from going negative. Decimals and Format
                    // follow the shared decimal-place settings.
                    __builder5.AddComponentParameter(292, "Min", 0d);
                    __builder5.AddComponentParameter(293, "Value", page.posProfile.DefaultOpeningBalance);
                    __builder5.AddComponentParameter(294, "ValueChanged",
                        EventCallback.Factory.Create<double>(page, (double value) => page.posProfile.DefaultOpeningBalance = value));
                    __builder5.AddComponentParameter(295, "ValueExpression", (Expression<Func<double>>)(() => page.posProfile.DefaultOpeningBalance));
                    __builder5.CloseComponent();
                    __builder5.CloseElement();
                    __builder5.CloseElement();
                }
                else
                {
                    __builder5.OpenElement(296, "div");
                    __builder5.AddAttribute(297, "class", "d-flex flex-column gap-1 row-highlight");
                    __builder5.AddAttribute(298, "style", "border-bottom: 1px solid #e0e0e0; padding-left: 20px;");
                    __builder5.OpenElement(299, "div");
                    __builder5.AddAttribute(300, "class", "d-flex align-items-center gap-3 justify-content-start");
                    __builder5.OpenElement(301, "h4");
                    __builder5.AddAttribute(302, "style", "margin-bottom: 0;");
                    __builder5.AddContent(303, page.DictionaryService.GetDictionaryValue("Default Opening Balance for Cashiers in Native Currency Segmented by Currency Denomination", page.ScreenCode));
                    __builder5.CloseElement();
                    // The markup strings are whitespace only. They give separate sequence numbers
                    // for the text between elements.
                    __builder5.AddMarkupContent(304, "\n\n                                            ");
                    __builder5.OpenComponent<SfNumericTextBox<double>>(305);
                    __builder5.AddComponentParameter(306, "OnChange",
                        EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(page, () => page.ChangeHasOccured()));
                    // This box is always read-only. TotalOpeningBalance is filled from the
                    // denominations, not typed in.
                    __builder5.AddComponentParameter(307, "Readonly", true);
                    __builder5.AddComponentParameter(308, "ValidateDecimalOnType", true);
                    __builder5.AddComponentParameter(309, "Format", decimalPlacesString);
                    __builder5.AddComponentParameter(310, "Decimals", (int?)decimalPlaces);
                    __builder5.AddComponentParameter(311, "Width", "200px");
                    __builder5.AddComponentParameter(312, "Min", 0d);
                    __builder5.AddComponentParameter(313, "Value", page.TotalOpeningBalance);
                    __builder5.AddComponentParameter(314, "ValueChanged",
                        EventCallback.Factory.Create<double>(page, (double value) => page.TotalOpeningBalance = value));
                    __builder5.AddComponentParameter(315, "ValueExpression", (Expression<Func<double>>)(() => page.TotalOpeningBalance));
                    __builder5.CloseComponent();
                    // The Update button, which opens the denominations, appears only in edit mode.
                    // Outside edit mode the total can only be viewed.
                    if (EDIT)
                    {
                        __builder5.OpenComponent<MdButton>(316);
                        __builder5.AddComponentParameter(317, "OnClick", EventCallback.Factory.Create(page, () => page.ShowDenominations()));
                        __builder5.AddAttribute(318, "ChildContent", (RenderFragment)(__builder6 =>
                        {
                            __builder6.AddMarkupContent(319, "<i class=\"fa-solid fa-edit\" aria-hidden=\"true\"></i> ");
                            __builder6.AddContent(320, page.DictionaryService.GetDictionaryValue("Update", page.ScreenCode));
                        }));
                        __builder5.CloseComponent();
                    }
                    __builder5.CloseElement();
                    __builder5.CloseElement();
                }
            }
        }
    }
}
