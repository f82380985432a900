using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales;

/// <summary>
/// What joins the render pieces of the page (PosProfile.cs, .ShiftPolicies.cs, .GridsAndPaymentTypes.cs,
/// .TechnicalSettings.cs, .SettingsFragments.cs):
/// the policy grids' contents, the policy name cell, and the scope that the PolicyPieces read.
/// </summary>
public partial class PosProfile
{
    // What DataBoundPaymentType (PosProfile.GridsAndPaymentTypes.cs) sets.
    private bool spinnerVisible;
    private bool ButtonDisable;

    private void BuildPolicyGridContent(RenderTreeBuilder builder) => BuildEditableGrid(builder, EDIT, BuildPolicyColumns);

    private void BuildConfigurationGridContent(RenderTreeBuilder builder) => BuildEditableGrid(builder, EDIT, BuildConfigurationColumns);

    private void BuildInvoiceDesignerGridContent(RenderTreeBuilder builder) => BuildEditableGrid(builder, EDIT, BuildPolicyColumns);

    /// <summary>The policy's name in the page's language; policy 9 is marked as coming soon.</summary>
    private RenderFragment PolicyNameTemplate(object context) => builder =>
    {
        if (context is not PosProfilePolicyView policy) return;
        var name = _languageHelper.IsRTL ? policy.ForeignPolicyName : policy.PolicyName;
        builder.OpenElement(0, "h5");
        if (policy.PolicyId == 9)
        {
            builder.AddAttribute(1, "style", "font-weight: normal; margin: 0; font-style: italic;");
            builder.AddContent(2, name + " - " + DictionaryService.GetDictionaryValue("Coming Soon in Next Release", ScreenCode));
        }
        else
        {
            builder.AddAttribute(3, "style", "font-weight: normal; margin: 0;");
            builder.AddContent(4, name);
        }
        builder.CloseElement();
    };

    /// <summary>The PolicyPieces for this render: the markup's IsDisabled (not EDIT) and the page.</summary>
    private PolicyPieces Pieces => new() { Markup = new(new(this), !EDIT) };

    private sealed record PageScope(PosProfile Page);

    private sealed record MarkupScope(PageScope PageScope, bool IsDisabled);

    private sealed partial class PolicyPieces
    {
        internal MarkupScope Markup { get; init; } = default!;

        private bool EDIT => Markup.PageScope.Page.EDIT;
        private int decimalPlaces => Markup.PageScope.Page.decimalPlaces;
        private string decimalPlacesString => Markup.PageScope.Page.decimalPlacesString;

        private void BuildCurrencies(RenderTreeBuilder builder) => Markup.PageScope.Page.RenderCurrencies(EDIT, Markup.IsDisabled)(builder);
    }
}
