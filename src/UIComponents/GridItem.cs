/*
 * Renders one labelled grid cell. An outer div carries Class and a grid-placement style, a
 * "field-name" div shows Name or NameTemplate, a "field" div holds ChildContent, and an optional
 * footer label comes from FooterNameTemplate. The label and field divs get "rtl" whenever the
 * injected LanguageHelper reports IsRTL.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.UIComponents
{
    public class GridItem : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public RenderFragment? NameTemplate { get; set; }
        [Parameter] public RenderFragment? FooterNameTemplate { get; set; }

        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public string Name { get; set; } = string.Empty;
        [Parameter] public string Class { get; set; } = string.Empty;
        [Parameter] public bool SpanAll { get; set; } = false;

        [Parameter] public int? Row { get; set; } = null;
        [Parameter] public int? Column { get; set; } = null;

        [Inject] public LanguageHelper languageHelper { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before any frame is written leaves the component with no output. Setting
            // Visible back to true renders it again on the next pass.
            if (!Visible) return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", Class);
            builder.AddAttribute(2, "style", GetStyle());

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "field-name " + Rtl);
            // NameTemplate wins when both it and Name are set. The two branches use separate
            // sequence numbers, 5 and 6.
            if (NameTemplate == null)
            {
                builder.AddContent(5, Name);
            }
            else
            {
                builder.AddContent(6, NameTemplate);
            }
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "field " + Rtl);
            builder.AddContent(9, ChildContent);
            builder.CloseElement();

            // The footer label renders only when a template is given. No plain-text footer exists.
            if (FooterNameTemplate != null)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "field-name " + Rtl);
                builder.AddContent(12, FooterNameTemplate);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        public string Rtl
        {
            get
            {
                if (!languageHelper.IsRTL) return  "";
                return "rtl";
            }
        }


        public string SetClass
        {
            get
            {
                return "grid-item " + this.Class;
            }
        }

        public string SpanStyle
        {
            get
            {
                // Stretches the cell from the first to the last grid line of its row.
                return SpanAll ? @"grid-column: 1/-1;" : "";
            }
        }

        public string GetStyle()
        {

            // Null and zero both mean no explicit start. For example, SpanAll true with Column 2
            // gives "grid-column: 1/-1;grid-column-start:  2;", and the later start declaration
            // overrides the shorthand's start.
            string s1 = Column == null || Column == 0 ? "" : $"grid-column-start:  {Column};";
            string s2 = Row == null || Row == 0 ? "" : $"grid-row-start:  {Row};";

            return this.SpanStyle + s1 + s2;
        }


    }
}
