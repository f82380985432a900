/*
 * Builds the technical-settings and foreign-currency cards of the POS profile page by writing
 * Blazor render frames directly. RenderTechnicalSettings lays out five bordered rows. Each row
 * pairs a translated heading with a Syncfusion numeric box bound two-way to a field of
 * page.posProfile, and some rows add a unit label or a bold note. AddHeading, AddNote and
 * AddNumericBox each take one caller sequence number and wrap their output in a region. All
 * visible text except the percent sign is looked up through the page's DictionaryService using its
 * ScreenCode.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.Inputs;

namespace GaldaTra.Common.Pages.PointofSales;

/// <summary>
/// POSProfile Page
/// </summary>
public partial class PosProfile : PosProfileBase
{
    private sealed partial class PolicyPieces
    {
        /// <summary>
        /// Inline style giving every settings row the same bottom rule, so the rows read as a list.
        /// </summary>
        private const string RowBorderStyle = "border-bottom: 1px solid #e0e0e0;";

        /// <summary>
        /// The method group converts to a RenderFragment, so the rows are written only when the
        /// card content renders.
        /// </summary>
        internal void BuildTechnicalSettingsCard(RenderTreeBuilder builder)
        {
            AddCard(builder, "Technical Settings", RenderTechnicalSettings);
        }

        /// <summary>
        /// Sequence numbers 0–46 are literal and strictly increasing here; a helper call uses just
        /// one of them because it opens its own region.
        /// </summary>
        internal void RenderTechnicalSettings(RenderTreeBuilder builder)
        {
            // The page is captured by the lambdas below, so each setter writes to the posProfile
            // of the page that rendered it.
            var page = Markup.PageScope.Page;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column gap-1 row-highlight");
            builder.AddAttribute(2, "style", RowBorderStyle);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex align-items-center gap-3 justify-content-start");
            AddHeading(builder, 5, "Number of Copies required for Each Invoice");
            // The setter stores the edited value and the expression names the bound field; Min 1
            // and Max 5 limit the box to one to five copies.
            AddNumericBox<int>(builder, 6, page.posProfile.NumberOfPrints,
                value => page.posProfile.NumberOfPrints = value,
                () => page.posProfile.NumberOfPrints,
                min: 1, max: 5);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "d-flex flex-column gap-1 row-highlight");
            builder.AddAttribute(9, "style", RowBorderStyle);
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "d-flex align-items-center gap-3 justify-content-start");
            AddHeading(builder, 12, "Technical Configuration: Duration in Minutes for POS Connection Monitoring");
            // Only a lower bound of 10 minutes is set; no Max parameter is emitted for this box.
            AddNumericBox<int>(builder, 13, page.posProfile.PosConnectionChecksIntervarl,
                value => page.posProfile.PosConnectionChecksIntervarl = value,
                () => page.posProfile.PosConnectionChecksIntervarl,
                min: 10);
            AddHeading(builder, 14, "Minutes");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "d-flex flex-column gap-1 row-highlight");
            builder.AddAttribute(17, "style", RowBorderStyle);
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "d-flex align-items-center gap-4 justify-content-start");
            AddHeading(builder, 20, "Maximum Quantity Permissible Without Supervision");
            // Neither Min nor Max is passed, so only the component's own defaults limit the value.
            AddNumericBox<short>(builder, 21, page.posProfile.MaximumQtyPermissible,
                value => page.posProfile.MaximumQtyPermissible = value,
                () => page.posProfile.MaximumQtyPermissible);
            builder.CloseElement();
            // The note sits after the inner flex row but inside the flex-column wrapper, so it
            // shows on its own line beneath the heading and box.
            AddNote(builder, 22, "Imagine a world without limits - that's exactly what a quantity of '0' means for our products!");
            builder.CloseElement();

            builder.OpenElement(23, "div");
            // This row has no note, so heading, box and percent sign share one flex container with
            // no inner div.
            builder.AddAttribute(24, "class", "d-flex gap-4 align-items-center justify-content-start row-highlight");
            builder.AddAttribute(25, "style", RowBorderStyle);
            AddHeading(builder, 26, "Maximum Allowed Discount");
            // The format pattern shows at least two integer digits and two decimals, e.g. 5 is
            // displayed as 05.00; values are held to 0–100.
            AddNumericBox<short>(builder, 27, page.posProfile.MaxDiscountPermissible,
                value => page.posProfile.MaxDiscountPermissible = value,
                () => page.posProfile.MaxDiscountPermissible,
                min: 0, max: 100, format: "#00.00");
            // The percent sign is raw markup with the heading style, and it does not go through
            // the dictionary lookup.
            builder.AddMarkupContent(28, "<h4 style=\"margin-bottom: 0;\">% </h4>");
            builder.CloseElement();

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "d-flex flex-column gap-1 row-highlight");
            builder.AddAttribute(31, "style", RowBorderStyle);
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "d-flex gap-4 align-items-center justify-content-start");
            AddHeading(builder, 34, "Replacement Expiry Period");
            // Limited to 0–30 days; the note below explains that 0 means no replacement.
            AddNumericBox<short>(builder, 35, page.posProfile.ReplacementExpiryPeriod,
                value => page.posProfile.ReplacementExpiryPeriod = value,
                () => page.posProfile.ReplacementExpiryPeriod,
                min: 0, max: 30);
            AddHeading(builder, 36, "Days");
            builder.CloseElement();
            AddNote(builder, 37, "A replacement will not be provided if the expiry period is set to 0");
            builder.CloseElement();

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "d-flex flex-column gap-1 row-highlight");
            builder.AddAttribute(40, "style", RowBorderStyle);
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "d-flex gap-4 align-items-center justify-content-start");
            AddHeading(builder, 43, "Refund Expiry Period");
            // Only a minimum of 0 is set, and 0 means no cash refunds, per the note.
            AddNumericBox<short>(builder, 44, page.posProfile.RefundExpiryPeriod,
                value => page.posProfile.RefundExpiryPeriod = value,
                () => page.posProfile.RefundExpiryPeriod,
                min: 0);
            AddHeading(builder, 45, "Days");
            builder.CloseElement();
            AddNote(builder, 46, "Setting the refund expiry period to ZERO indicates that no cash refunds will be given.");
            builder.CloseElement();
        }

        internal void BuildForeignCurrenciesCard(RenderTreeBuilder builder)
        {
            AddCard(builder, "Accepted Foreign Currencies at the Point of Sale", BuildCurrencies);
        }

        /// <summary>
        /// Emits a CardHeader with the translated title and a CardContent whose ChildContent is the
        /// given fragment, both directly into the caller's builder at sequences 0–3.
        /// </summary>
        private void AddCard(RenderTreeBuilder builder, string title, RenderFragment content)
        {
            var page = Markup.PageScope.Page;
            builder.OpenComponent<CardHeader>(0);
            builder.AddComponentParameter(1, "Title", page.DictionaryService.GetDictionaryValue(title, page.ScreenCode));
            builder.CloseComponent();
            builder.OpenComponent<CardContent>(2);
            builder.AddAttribute(3, "ChildContent", content);
            builder.CloseComponent();
        }

        private void AddHeading(RenderTreeBuilder builder, int sequence, string text)
        {
            var page = Markup.PageScope.Page;
            // The region gives the inner frames their own sequence scope, so the helper can number
            // from 0 wherever it is called without clashing with the caller's numbers.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "h4");
            builder.AddAttribute(1, "style", "margin-bottom: 0;");
            builder.AddContent(2, page.DictionaryService.GetDictionaryValue(text, page.ScreenCode));
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void AddNote(RenderTreeBuilder builder, int sequence, string text)
        {
            var page = Markup.PageScope.Page;
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "p");
            builder.AddAttribute(2, "class", "fw-bold");
            builder.AddAttribute(3, "style", "margin-bottom: 0;");
            builder.AddContent(4, page.DictionaryService.GetDictionaryValue(text, page.ScreenCode));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void AddNumericBox<TValue>(RenderTreeBuilder builder, int sequence, TValue value,
            Action<TValue> setValue, Expression<Func<TValue>> valueExpression,
            TValue? min = null, TValue? max = null, string? format = null)
            where TValue : struct
        {
            var page = Markup.PageScope.Page;
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfNumericTextBox<TValue>>(0);
            builder.AddComponentParameter(1, "Enabled", EDIT);
            builder.AddComponentParameter(2, "Readonly", Markup.IsDisabled);
            // OnChange only tells the page that something changed; storing the new value is left
            // to ValueChanged below.
            builder.AddComponentParameter(3, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(page, () => page.ChangeHasOccured()));
            builder.AddComponentParameter(4, "Width", "200px");
            // Optional parameters are emitted only when supplied, but each keeps a fixed sequence
            // number, so skipping one leaves the numbering stable across renders.
            if (min.HasValue)
            {
                builder.AddComponentParameter(5, "Min", min.Value);
            }
            if (max.HasValue)
            {
                builder.AddComponentParameter(6, "Max", max.Value);
            }
            if (format != null)
            {
                builder.AddComponentParameter(7, "Format", format);
            }
            // Value, ValueChanged and ValueExpression together form the binding trio that
            // @bind-Value would generate. The callback is created with the page as receiver, so
            // the page is the component notified when setValue runs.
            builder.AddComponentParameter(8, "Value", value);
            builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<TValue>(page, setValue));
            builder.AddComponentParameter(10, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
