/*
 * Lays out a transaction detail page from fragments the caller supplies. When IsEmpty is set it
 * renders only EmptyPageContent. Otherwise it renders a PageTemplate: the top left holds a
 * breadcrumb and the left buttons, the top right holds the right buttons, and the body holds a
 * VoucherCard whose slots come from the private render methods. A style element is written after
 * either branch, and its tab rules splice the color and width properties in between fixed CSS
 * chunks.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Navigations;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.UIComponents.Tables;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components
{
    /// <summary>
    /// Builds its render tree in code rather than in Razor markup, so every slot and rule is
    /// assembled by the methods below.
    /// </summary>
    public class TransactionDetailsLayout : ComponentBase
    {
        [Parameter]
        public RenderFragment? LeftButtons { get; set; }
        [Parameter]
        public RenderFragment? RightButtons { get; set; }
        [Parameter]
        public RenderFragment? HeaderLeft { get; set; }
        [Parameter]
        public RenderFragment? HeaderRight { get; set; }
        [Parameter]
        public RenderFragment? HeaderInfo { get; set; }
        [Parameter]
        public RenderFragment? FirstTable { get; set; }
        [Parameter]
        public RenderFragment? SecondTable { get; set; }
        [Parameter]
        public RenderFragment? ThirdTable { get; set; }
        [Parameter]
        public RenderFragment? MenuItems { get; set; }
        [Parameter]
        public RenderFragment? GridDiv { get; set; }
        [Parameter]
        public RenderFragment? FooterTableItems { get; set; }
        [Parameter]
        public RenderFragment? FooterItems { get; set; }
        [Parameter]
        public RenderFragment? ChildContent { get; set; }
        [Parameter]
        public RenderFragment? EmptyPageContent { get; set; }
        /// <summary>
        /// Chooses between the empty-page content and the full layout; the styles are emitted in
        /// both cases.
        /// </summary>
        [Parameter]
        public bool IsEmpty { get; set; }

        [Parameter]
        public string DocumentTypeName { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to the root, so if no list route is given the middle breadcrumb item links to
        /// the same place as the home item.
        /// </summary>
        [Parameter]
        public string ListRoute { get; set; } = "/";
        [Parameter]
        public string RefNo { get; set; } = string.Empty;

        /// <summary>
        /// These four have no [Parameter] attribute, so markup attributes cannot set them; they
        /// keep these defaults unless code sets them on the instance.
        /// </summary>
        public string TabBackgroundColor { get; set; } = "transparent";
        public string NonActiveBackgroundColor { get; set; } = "rgb(66 140 215 / 15%)";
        /// <summary>
        /// Repeated into border-width shorthands; with "1px" the active tab content gets "1px 1px
        /// 1px 1px", the active tab header "1px 1px 0", and the non-active tabs "1px 1px 1px".
        /// </summary>
        public string BorderWidth { get; set; } = "1px";
        public string BorderColor { get; set; } = "rgb(188 224 253)";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (IsEmpty)
            {
                // A null EmptyPageContent adds nothing, so an empty page with no fallback shows
                // only the style element.
                builder.AddContent(0, EmptyPageContent);
            }
            else
            {
                builder.OpenComponent<PageTemplate>(1);
                builder.AddComponentParameter(2, "BodyPadding", "1rem");
                // Method groups are cast to RenderFragment rather than called here, so they run
                // when PageTemplate renders them and read the parameter values current at that
                // moment.
                builder.AddAttribute(3, "TopLeft", (RenderFragment)RenderTopLeft);
                builder.AddAttribute(4, "TopRight", (RenderFragment)RenderTopRight);
                builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderVoucherCard);
                builder.CloseComponent();
            }

            // Sequence numbers inside RenderStyles start at 10, which keeps them apart from the 0
            // to 5 used by the two branches above in the same builder.
            RenderStyles(builder);
        }

        /// <summary>
        /// Always returns a non-null fragment, even when the content is null, in which case that
        /// fragment adds nothing when it runs.
        /// </summary>
        private static RenderFragment Wrap(RenderFragment? content) => inner => inner.AddContent(0, content);

        private void RenderTopLeft(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "left-buttons");
            builder.OpenComponent<SfBreadcrumb>(2);
            builder.AddComponentParameter(3, "OverflowMode", BreadcrumbOverflowMode.None);
            // SfBreadcrumb expects its items nested inside a BreadcrumbItems component, so two
            // fragment levels are built here.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<BreadcrumbItems>(0);
                items.AddAttribute(1, "ChildContent", (RenderFragment)RenderBreadcrumbItems);
                items.CloseComponent();
            }));
            builder.CloseComponent();
            // The caller's left buttons go in the same left-buttons div, after the breadcrumb.
            builder.AddContent(5, LeftButtons);
            builder.CloseElement();
        }

        /// <summary>
        /// Adds three items in order: a home icon linking to "/", the document type name linking to
        /// ListRoute, and RefNo with no Url as the last item.
        /// </summary>
        private void RenderBreadcrumbItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<BreadcrumbItem>(0);
            builder.AddComponentParameter(1, "IconCss", "e-icons e-home");
            builder.AddComponentParameter(2, "Url", "/");
            builder.CloseComponent();

            builder.OpenComponent<BreadcrumbItem>(3);
            builder.AddComponentParameter(4, "Text", DocumentTypeName);
            builder.AddComponentParameter(5, "Url", ListRoute);
            builder.CloseComponent();

            builder.OpenComponent<BreadcrumbItem>(6);
            builder.AddComponentParameter(7, "Text", RefNo);
            builder.CloseComponent();
        }

        private void RenderTopRight(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "right-buttons");
            builder.AddContent(2, RightButtons);
            builder.CloseElement();
        }

        /// <summary>
        /// Header and Grid are composed by methods in this class. The remaining card slots pass the
        /// caller's fragments through Wrap, so each receives a fragment even when the caller
        /// supplied none.
        /// </summary>
        private void RenderVoucherCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<VoucherCard>(0);
            builder.AddAttribute(1, "Header", (RenderFragment)RenderCardHeader);
            builder.AddAttribute(2, "HeaderGrid", Wrap(HeaderInfo));
            builder.AddAttribute(3, "FirstTable", Wrap(FirstTable));
            builder.AddAttribute(4, "SecondTable", Wrap(SecondTable));
            builder.AddAttribute(5, "ThirdTable", Wrap(ThirdTable));
            builder.AddAttribute(6, "MenuItems", Wrap(MenuItems));
            builder.AddAttribute(7, "Grid", (RenderFragment)RenderGrid);
            builder.CloseComponent();
        }

        /// <summary>
        /// A space-between flex row with HeaderLeft in the upper-section div on one side and
        /// HeaderRight in a centered, gapped flex group on the other.
        /// </summary>
        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-between");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "upper-section");
            builder.AddContent(4, HeaderLeft);
            builder.CloseElement();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "d-flex gap-3 align-items-center");
            builder.AddContent(7, HeaderRight);
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// GridDiv is placed before the grid-class div and outside it. ChildContent, the
        /// FooterTable and the footer-items div all sit inside that div, in this order.
        /// </summary>
        private void RenderGrid(RenderTreeBuilder builder)
        {
            builder.AddContent(0, GridDiv);

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "grid-class");
            builder.AddContent(3, ChildContent);

            // FooterTableItems is wrapped so the footer table always receives a ChildContent
            // fragment.
            builder.OpenComponent<FooterTable>(4);
            builder.AddAttribute(5, "ChildContent", Wrap(FooterTableItems));
            builder.CloseComponent();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "footer-items");
            builder.AddContent(8, FooterItems);
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Writes a single style element. Fixed CSS goes in as markup chunks, and the four
        /// appearance properties go in as content between them. The order of the calls forms the
        /// CSS text, so moving one splits a declaration.
        /// </summary>
        private void RenderStyles(RenderTreeBuilder builder)
        {
            builder.OpenElement(10, "style");
            // This chunk ends right after "background: ", and the TabBackgroundColor added next
            // finishes that declaration.
            builder.AddMarkupContent(11, """

    .grid-item {
        flex-direction: row !important;
        gap: 10px;
    }
    /* css for the split action button */
    .e-tooltip-wrap.e-popup {
        background-color: white !important;
        border: 1px solid #d7d6d6 !important;
        opacity: 1 !important;
    }

    .e-tooltip-wrap .e-arrow-tip-outer.e-tip-top {
        border-bottom: 8px solid white !important;
        border-left: 8px solid rgba(0,0,0,0);
        border-right: 8px solid rgba(0,0,0,0);
    }

    .cstsize {
        padding: 5px 12px !important;
    }

    .actionbtnclose {
        box-shadow: none !important;
        background-color: transparent !important;
        color: #000000 !important;
        padding: 0 !important;
    }
    /*------------------------------------------------*/

    .retreive-div {
        gap: 1rem;
        display: flex;
        border: 1px solid #BCE0FD;
        border-radius: 5px;
        padding: 10px;
        justify-content: center;
        align-items: center;
        font-size: 1.6rem;
    }

    .blue-button > * {
        margin-right: 0.3rem;
    }

    .invalid-number {
        padding: 5px;
        color: #DF4949;
        font-weight: bolder;
        border-radius: 10px;
    }

    .invalid-product-code {
        padding: 5px;
        background-color: #df49499e;
        border-radius: 10px;
        display: list-item;
    }

    .voucher-card {
        overflow: unset !important;
    }

    .d-inline-flex {
        width: 100%;
    }

    /*select gid tab background color*/
    .e-tab .e-content > .e-item.e-active {
        padding: 10px;
        background: 
""");
            builder.AddContent(12, TabBackgroundColor);
            // The markup pieces carry the semicolons and property names, and the AddContent calls
            // supply only the values.
            builder.AddMarkupContent(13, ";\n        border: 3px solid ");
            builder.AddContent(14, BorderColor);
            builder.AddMarkupContent(15, ";\n        border-width: ");
            builder.AddContent(16, BorderWidth);
            // The plain spaces between the repeated BorderWidth values make a four-value shorthand
            // for top, right, bottom and left.
            builder.AddContent(17, " ");
            builder.AddContent(18, BorderWidth);
            builder.AddContent(19, " ");
            builder.AddContent(20, BorderWidth);
            builder.AddContent(21, " ");
            builder.AddContent(22, BorderWidth);
            builder.AddMarkupContent(23, """
;
    }

    /*select active grid tab*/
    .e-tab .e-tab-header:not(.e-vertical) .e-toolbar-item.e-active {
        background: 
""");
            builder.AddContent(24, TabBackgroundColor);
            // The later border shorthand resets border-bottom anyway. The bottom edge is cleared
            // by the three-value border-width that follows.
            builder.AddMarkupContent(25, ";\n        border-bottom: 0;\n        border: 3px solid ");
            builder.AddContent(26, BorderColor);
            builder.AddMarkupContent(27, ";\n        border-width: ");
            builder.AddContent(28, BorderWidth);
            builder.AddContent(29, " ");
            builder.AddContent(30, BorderWidth);
            // The chunk begins with " 0", so with "1px" the active header becomes "1px 1px 0": top
            // 1px, left and right 1px, bottom 0.
            builder.AddMarkupContent(31, """
 0;
    }
    /*select non-active grid tab*/
    .e-tab .e-tab-header .e-toolbar-item:not(.e-separator) {
        background: 
""");
            // Non-active tabs use the separate translucent background but the same border color as
            // the active tab.
            builder.AddContent(32, NonActiveBackgroundColor);
            builder.AddMarkupContent(33, ";\n        margin: 0 0px 0px 0px;\n        border: 3px solid ");
            builder.AddContent(34, BorderColor);
            builder.AddMarkupContent(35, ";\n        border-width: ");
            builder.AddContent(36, BorderWidth);
            builder.AddContent(37, " ");
            builder.AddContent(38, BorderWidth);
            builder.AddContent(39, " ");
            builder.AddContent(40, BorderWidth);
            // Three width values are used here, so with "1px" the top is 1px, the left and right
            // 1px, and the bottom 1px.
            builder.AddMarkupContent(41, """
;
    }

    .e-tab .e-tab-header .e-toolbar-items {
        z-index: 1;
        margin-bottom: -12px;
    }

    .e-tab .e-tab-header .e-toolbar-item .e-tab-wrap:hover {
        border: unset;
    }

    .e-tab .e-tab-header:not(.e-vertical)::before {
        border-width: 0 0 0;
    }

    .e-dlg-center-center {
        position: fixed !important;
    }

    .negative-profit {
        background-color: #FB8792 !important;
    }

        .negative-profit:hover {
            background-color: #FB8792 !important;
        }

    .positive-profit {
        background-color: rgba(40, 167, 69, 0.5) !important;
    }

        .positive-profit:hover {
            background-color: rgba(40, 167, 69, 0.5) !important;
        }

    .disc_div {
        display: flex;
        align-items: center;
        gap: 3px;
    }

""");
            // Closes the style element opened at sequence 10; every chunk above lands inside it as
            // one stylesheet.
            builder.CloseElement();
        }
    }
}
