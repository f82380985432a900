/*
 * Renders part of the PosProfile page: a switch row for each of a fixed set of profile policies,
 * then an opening-balance section that depends on one of them. BuildShiftPolicies looks up
 * policies 33, 35, 36, 22 and 30 by id in page.posProfile.PosProfilePolicies. It emits a labelled
 * switch for each one it finds, bound two ways to that policy's IsActive flag, and reports every
 * toggle through page.ChangeHasOccured. When policy 30 is present, its IsActive flag selects one
 * of two balance layouts. All callbacks are created against page, so page handles each event and
 * re-renders, and the layout follows the switch.
 */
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
        private sealed partial class PolicyPieces
        {
            internal void BuildShiftPolicies(RenderTreeBuilder builder)
            {
                // Every label and binding below goes through this page instance, and the callbacks
                // use it as their event receiver.
                var page = Markup.PageScope.Page;
                var policies = page.posProfile.PosProfilePolicies;

                // Returns the first policy with a matching PolicyId, or null, so a duplicate id
                // only ever shows its first entry; a null policies collection makes FirstOrDefault
                // throw.
                PosProfilePolicyView FindPolicy(int policyId) =>
                    policies.FirstOrDefault(v => v.PolicyId == policyId);

                // In right-to-left languages the foreign name is shown, otherwise PolicyName; a
                // null policy or a null name gives an empty title instead of null content.
                string PolicyTitle(PosProfilePolicyView policy) =>
                    (page._languageHelper.IsRTL ? policy?.ForeignPolicyName : policy?.PolicyName) ?? string.Empty;

                // Uses the 19 sequence numbers seq through seq+18, so callers space their bases 19
                // apart to keep each row's frame sequence numbers distinct for the renderer's
                // diffing.
                void RenderPolicyRow(int seq, PosProfilePolicyView policy, string title, bool disabled)
                {
                    builder.OpenElement(seq, "div");
                    builder.AddAttribute(seq + 1, "class", "d-flex justify-content-between row-highlight");
                    builder.AddAttribute(seq + 2, "style", "border-bottom: 1px solid #e0e0e0;");
                    builder.OpenElement(seq + 3, "div");
                    builder.AddAttribute(seq + 4, "class", "d-flex gap-3");
                    builder.OpenElement(seq + 5, "h4");
                    builder.AddAttribute(seq + 6, "style", "color: black;");
                    builder.AddContent(seq + 7, title);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(seq + 8, "\n                                    ");
                    builder.OpenElement(seq + 9, "div");
                    builder.OpenComponent<Syncfusion.Blazor.Buttons.SfSwitch<bool>>(seq + 10);
                    builder.AddComponentParameter(seq + 11, "id", "toggle");
                    builder.AddComponentParameter(seq + 12, "Disabled", disabled);
                    builder.AddComponentParameter(seq + 13, "OffLabel", page.DictionaryService.GetDictionaryValue("NO", page.ScreenCode));
                    builder.AddComponentParameter(seq + 14, "OnLabel", page.DictionaryService.GetDictionaryValue("YES", page.ScreenCode));
                    // ValueChange only marks the page as changed; storing the new value is left to
                    // CheckedChanged below.
                    builder.AddComponentParameter(seq + 15, "ValueChange",
                        EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(page, () => page.ChangeHasOccured()));
                    // Checked, CheckedChanged and CheckedExpression together make up the
                    // bind-Checked pattern: the switch shows policy.IsActive, writes each toggle
                    // back to it, and names that property for validation.
                    builder.AddComponentParameter(seq + 16, "Checked", policy.IsActive);
                    builder.AddComponentParameter(seq + 17, "CheckedChanged",
                        EventCallback.Factory.Create<bool>(page, (bool value) => policy.IsActive = value));
                    builder.AddComponentParameter(seq + 18, "CheckedExpression", (Expression<Func<bool>>)(() => policy.IsActive));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // Each lookup may return null, and every use below checks for that, so a profile
                // without some of these ids just shows fewer rows.
                var policyNo22 = FindPolicy(22);
                var policyNo30 = FindPolicy(30);
                var policyNo33 = FindPolicy(33);
                var policyNo35 = FindPolicy(35);
                var policyNo36 = FindPolicy(36);

                if (policyNo33 != null)
                {
                    // Rows appear in this fixed order, 33, 35, 36, 22, then 30, whatever the order
                    // of the policies list.
                    RenderPolicyRow(180, policyNo33, PolicyTitle(policyNo33), Markup.IsDisabled);
                }
                if (policyNo35 != null)
                {
                    // The non-short-circuit & evaluates both sides. The row is disabled only when
                    // policy 33 is missing or inactive and Markup.IsDisabled is true. For example,
                    // with 33 active and IsDisabled true this gives false & true, so the switch
                    // stays enabled.
                    RenderPolicyRow(199, policyNo35, PolicyTitle(policyNo35), !(policyNo33?.IsActive ?? false) & Markup.IsDisabled);
                }
                if (policyNo36 != null)
                {
                    RenderPolicyRow(218, policyNo36, PolicyTitle(policyNo36), Markup.IsDisabled);
                }
                if (policyNo22 != null)
                {
                    RenderPolicyRow(237, policyNo22, PolicyTitle(policyNo22), Markup.IsDisabled);
                }
                // Without policy 30 the method ends here and no opening-balance section is
                // rendered.
                if (policyNo30 == null)
                {
                    return;
                }

                // Base 256 leaves 256 to 274 for this row, which is why the balance blocks below
                // start at 275.
                RenderPolicyRow(256, policyNo30, PolicyTitle(policyNo30), Markup.IsDisabled);

                // Toggling policy 30 changes IsActive through the row above, and the re-render
                // then switches between these two blocks. Their sequence ranges, 275 to 295 and
                // 296 to 320, differ so the renderer treats them as different content.
                if (!policyNo30.IsActive)
                {
                    builder.OpenElement(275, "div");
                    builder.AddAttribute(276, "class", "d-flex flex-column gap-1 row-highlight");
                    builder.AddAttribute(277, "style", "border-bottom: 1px solid #e0e0e0; padding-left: 20px;");
                    builder.OpenElement(278, "div");
                    builder.AddAttribute(279, "class", "d-flex align-items-center gap-3 justify-content-start");
                    builder.OpenElement(280, "h4");
                    builder.AddAttribute(281, "style", "margin-bottom: 0;");
                    builder.AddContent(282, page.DictionaryService.GetDictionaryValue("Default Opening Balance For Cashiers in Native Currency", page.ScreenCode));
                    builder.CloseElement();
                    builder.AddMarkupContent(283, "\n                                            ");
                    builder.OpenComponent<SfNumericTextBox<double>>(284);
                    // The field can be edited only when EDIT is true, and it is read-only when
                    // Markup.IsDisabled is true; Min 0 keeps negative balances out.
                    builder.AddComponentParameter(285, "Enabled", EDIT);
                    builder.AddComponentParameter(286, "Readonly", Markup.IsDisabled);
                    builder.AddComponentParameter(287, "OnChange",
                        EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(page, () => page.ChangeHasOccured()));
                    builder.AddComponentParameter(288, "ValidateDecimalOnType", true);
                    builder.AddComponentParameter(289, "Format", decimalPlacesString);
                    builder.AddComponentParameter(290, "Decimals", (int?)decimalPlaces);
                    builder.AddComponentParameter(291, "Width", "200px");
                    builder.AddComponentParameter(292, "Min", 0d);
                    // Bound two ways to posProfile.DefaultOpeningBalance, so a typed value goes
                    // straight into the profile object.
                    builder.AddComponentParameter(293, "Value", page.posProfile.DefaultOpeningBalance);
                    builder.AddComponentParameter(294, "ValueChanged",
                        EventCallback.Factory.Create<double>(page, (double value) => page.posProfile.DefaultOpeningBalance = value));
                    builder.AddComponentParameter(295, "ValueExpression", (Expression<Func<double>>)(() => page.posProfile.DefaultOpeningBalance));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(296, "div");
                    builder.AddAttribute(297, "class", "d-flex flex-column gap-1 row-highlight");
                    builder.AddAttribute(298, "style", "border-bottom: 1px solid #e0e0e0; padding-left: 20px;");
                    builder.OpenElement(299, "div");
                    builder.AddAttribute(300, "class", "d-flex align-items-center gap-3 justify-content-start");
                    builder.OpenElement(301, "h4");
                    builder.AddAttribute(302, "style", "margin-bottom: 0;");
                    builder.AddContent(303, page.DictionaryService.GetDictionaryValue("Default Opening Balance for Cashiers in Native Currency Segmented by Currency Denomination", page.ScreenCode));
                    builder.CloseElement();
                    builder.AddMarkupContent(304, "\n\n                                            ");
                    builder.OpenComponent<SfNumericTextBox<double>>(305);
                    builder.AddComponentParameter(306, "OnChange",
                        EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(page, () => page.ChangeHasOccured()));
                    // Always read-only here; the total is not typed into this box but shown from
                    // page.TotalOpeningBalance.
                    builder.AddComponentParameter(307, "Readonly", true);
                    builder.AddComponentParameter(308, "ValidateDecimalOnType", true);
                    builder.AddComponentParameter(309, "Format", decimalPlacesString);
                    builder.AddComponentParameter(310, "Decimals", (int?)decimalPlaces);
                    builder.AddComponentParameter(311, "Width", "200px");
                    builder.AddComponentParameter(312, "Min", 0d);
                    builder.AddComponentParameter(313, "Value", page.TotalOpeningBalance);
                    builder.AddComponentParameter(314, "ValueChanged",
                        EventCallback.Factory.Create<double>(page, (double value) => page.TotalOpeningBalance = value));
                    builder.AddComponentParameter(315, "ValueExpression", (Expression<Func<double>>)(() => page.TotalOpeningBalance));
                    builder.CloseComponent();
                    // The Update button exists only in edit mode and calls page.ShowDenominations
                    // to change the total.
                    if (EDIT)
                    {
                        builder.OpenComponent<MdButton>(316);
                        builder.AddComponentParameter(317, "OnClick", EventCallback.Factory.Create(page, () => page.ShowDenominations()));
                        // The button content is an icon followed by the localized "Update" label.
                        builder.AddAttribute(318, "ChildContent", (RenderFragment)(__builder6 =>
                        {
                            __builder6.AddMarkupContent(319, "<i class=\"fa-solid fa-edit\" aria-hidden=\"true\"></i> ");
                            __builder6.AddContent(320, page.DictionaryService.GetDictionaryValue("Update", page.ScreenCode));
                        }));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
        }
    }
}
