/*
 * Renders a coloured dashboard tile entirely in code: a column wrapper holds a card with a title
 * heading, a figure heading, and then either a clickable "more" row or a subtitle. Every colour,
 * font size and text comes from a parameter and is written straight into inline style attributes.
 * Clicking the "more" row passes the card's Input number back through OnClickAction, so one parent
 * handler can serve several cards. A style block is also emitted after the card.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Pages.HelpandSupport
{
    public class CrmDashboardCard : ComponentBase
    {
        [Inject] private LanguageHelper _languageHelper { get; set; }
        [Parameter] public string Title { get; set; } = string.Empty;
        [Parameter] public string Figure { get; set; } = string.Empty;
        /// <summary>
        /// When true, the card also gets the card-height class; when false, only dashboard-card is
        /// applied.
        /// </summary>
        [Parameter] public bool FixedHeight { get; set; } = true;
        [Parameter] public string TitleFontSize { get; set; } = "2.75rem";
        [Parameter] public string URL { get; set; } = "#";
        /// <summary>
        /// The number handed to OnClickAction when the "more" row is clicked. It lets a parent that
        /// renders several cards tell them apart.
        /// </summary>
        [Parameter] public int Input { get; set; } = 1;
        [Parameter] public string BackgroundColor { get; set; } = "#349884";
        [Parameter] public string TextColor { get; set; } = "white";
        [Parameter] public bool HaveMore { get; set; } = false;
        [Parameter] public string ButtonTitle { get; set; } = string.Empty;
        /// <summary>
        /// Supplied by an ancestor's cascading value named IsRTL, not by an attribute. It only
        /// chooses the arrow direction in the "more" row.
        /// </summary>
        [CascadingParameter(Name = "IsRTL")] public bool IsRTL { get; set; }
        [Parameter] public string SubTitle { get; set; } = string.Empty;
        [Parameter] public bool FigureIsBold { get; set; } = true;
        [Parameter] public string SubtitleFontSize { get; set; } = "2.3rem";
        [Parameter] public string FigureFontSize { get; set; } = "calc(1.35rem + 1vw)";
        [Parameter] public EventCallback<int> OnClickAction { get; set; } = EventCallback<int>.Empty;

        /// <summary>
        /// Sequence numbers are fixed literals, one per call site, so Blazor's diff can match
        /// elements between renders. Keep them constant, and unique within this method, when
        /// editing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "dashboard-card " + (FixedHeight ? "card-height" : ""));
            // Values are pasted in unescaped. BackgroundColor "#349884" and TextColor "white" give
            // "background:#349884;color:white;".
            builder.AddAttribute(5, "style", "background:" + BackgroundColor + ";color:" + TextColor + ";");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "d-flex justify-content-left");
            builder.OpenElement(10, "h2");
            builder.AddAttribute(11, "style", "font-size: " + TitleFontSize + "; ");
            builder.AddContent(13, Title);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(15, "h1");
            builder.AddAttribute(16, "style", "font-weight: " + (FigureIsBold ? "bold" : "normal") + "; font-size: " + FigureFontSize + ";");
            // The outer h1 and its style are always rendered. The inner h1 holding the figure
            // appears only when Figure is non-empty, so a null or empty Figure leaves an empty
            // styled heading.
            if (!string.IsNullOrEmpty(Figure))
            {
                builder.OpenElement(18, "h1");
                builder.AddContent(20, Figure);
                builder.CloseElement();
            }
            builder.CloseElement();

            // HaveMore swaps the subtitle for the clickable row, so the two are never shown
            // together.
            if (HaveMore)
            {
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClick));
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "more-details");
                builder.OpenElement(27, "span");
                builder.AddContent(29, ButtonTitle);
                builder.CloseElement();
                builder.OpenElement(31, "i");
                // The arrow points left when IsRTL is set and right otherwise, following the
                // reading direction.
                builder.AddAttribute(32, "class", "fa-solid " + (IsRTL ? "fa-arrow-left" : "fa-arrow-right"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(34, "h2");
                builder.AddAttribute(35, "style", "font-size: " + SubtitleFontSize + "; text-align: left;");
                builder.AddContent(37, SubTitle);
                builder.CloseElement();
            }

            // Closes the card div and then the outer column div, in reverse order of opening.
            builder.CloseElement();
            builder.CloseElement();

            // A style element applies to the whole page, not just this card. It is emitted once
            // per card instance and restyles Syncfusion round small icon buttons everywhere.
            builder.AddMarkupContent(39, "<style>\n" +
                "    button.e-control.e-btn.e-lib.e-round.e-small.e-icon-btn {\n" +
                "        border: none;\n" +
                "        background-color: transparent !important;\n" +
                "        box-shadow: none !important;\n" +
                "        color: white;\n" +
                "    }\n" +
                "</style>");
        }

        /// <summary>
        /// Passes Input to the parent. With the default empty callback, nothing is invoked.
        /// </summary>
        public async Task HandleClick()
        {
            await OnClickAction.InvokeAsync(Input);
        }
    }
}
