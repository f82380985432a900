/*
 * Renders a print button, an optional record-count menu and a dialog that shows a PDF supplied as
 * Base64. A click or a menu choice calls Print, which builds a GET URL from URL, the public
 * properties of ObjectPatameter, the filter string from GetGrid and an IsPrint flag with a $top
 * limit. It fetches a string through HttpClientHelper, stores it in Base64 and opens the dialog,
 * whose ViewPdfBase64 child renders that value. IsLoading stops a second request from starting
 * while one is running.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.SplitButtons;
using Syncfusion.Blazor.TreeGrid;
using System.Reflection;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Components.Utilities
{
    public class PrintReportList<TValue> : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "d-flex gap-1");
            __builder.AddAttribute(2, "style", "box-shadow: 0px 3px 6px #00000029; border-radius: 5px;");
            __builder.OpenComponent<MdButton>(3);
            __builder.AddComponentParameter(4, "FontSize", 2d);
            __builder.AddComponentParameter(5, "Color", MdButton.Colors.White);
            __builder.AddComponentParameter(6, "IconClass", "fa-solid fa-print");
            // The plain button always asks for 50 records; the other counts come only from the
            // dropdown.
            __builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, () => Print(50)));
            __builder.AddComponentParameter(8, "IsDisabled", IsDisabled);
            __builder.AddComponentReferenceCapture(9, value => PrintButton = (MdButton)value);
            __builder.CloseComponent();
            if (ShowSelection)
            {
                __builder.OpenComponent<SfDropDownButton>(10);
                __builder.AddComponentParameter(11, "Disabled", IsDisabled);
                __builder.AddAttribute(12, "ChildContent", (RenderFragment)(builder2 =>
                {
                    builder2.OpenComponent<DropDownButtonEvents>(13);
                    builder2.AddComponentParameter(14, "ItemSelected", EventCallback.Factory.Create<MenuEventArgs>(this, ItemSelected));
                    builder2.CloseComponent();
                    builder2.OpenComponent<DropDownMenuItems>(16);
                    builder2.AddAttribute(17, "ChildContent", (RenderFragment)(builder3 =>
                    {
                        builder3.OpenComponent<DropDownMenuItem>(18);
                        builder3.AddComponentParameter(19, "Text", "50 Recored");
                        builder3.AddComponentParameter(20, "Id", "50");
                        builder3.CloseComponent();
                        builder3.OpenComponent<DropDownMenuItem>(22);
                        builder3.AddComponentParameter(23, "Text", "100 Recored");
                        builder3.AddComponentParameter(24, "Id", "100");
                        builder3.CloseComponent();
                        builder3.OpenComponent<DropDownMenuItem>(26);
                        builder3.AddComponentParameter(27, "Text", "All Recored");
                        // ItemSelected parses these Ids as Take. "50" and "100" limit the rows,
                        // and "0" makes GetUrl leave out $top so that all records are requested.
                        builder3.AddComponentParameter(28, "Id", "0");
                        builder3.CloseComponent();
                    }));
                    builder2.CloseComponent();
                }));
                __builder.AddComponentReferenceCapture(29, value => DropdownBtn = (SfDropDownButton)value);
                __builder.CloseComponent();
            }
            __builder.CloseElement();
            __builder.OpenComponent<SfDialog>(31);
            __builder.AddComponentParameter(32, "ShowCloseIcon", true);
            __builder.AddComponentParameter(33, "Visible", false);
            __builder.AddAttribute(34, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<DialogTemplates>(35);
                builder2.AddAttribute(36, "Header", (RenderFragment)(builder3 =>
                {
                    builder3.AddContent(37, " Print Report ");
                }));
                builder2.AddAttribute(38, "Content", (RenderFragment)(builder3 =>
                {
                    builder3.OpenComponent<ViewPdfBase64>(39);
                    // Base64 is read when the dialog content renders, so it shows the value Print
                    // assigned before calling ShowAsync.
                    builder3.AddComponentParameter(40, "Base64", Base64);
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
            }));
            __builder.AddComponentReferenceCapture(41, value => Dialog = (SfDialog)value);
            __builder.CloseComponent();
        }

        [Inject]
        HttpClientHelper httpClientHelper { get; set; }

        [Parameter]
        public Func<SfGrid<TValue>> GetGrid { get; set; }

        [Parameter]
        public EventCallback OnOpenPrintDialog { get; set; }

        [Parameter]
        public string URL { get; set; } = string.Empty;

        [Parameter]
        public object ObjectPatameter { get; set; } = new object();

        [Parameter]
        public string Parameter { get; set; } = string.Empty;

        [Parameter]
        public bool ShowSelection { get; set; } = true;

        [Parameter]
        public string Base64 { get; set; } = string.Empty;

        [Parameter]
        public bool IsDisabled { get; set; }

        public bool IsLoading { get; set; }
        /// <summary>
        /// Dialog, DropdownBtn and PrintButton start as bare instances and are replaced by the
        /// reference captures when the component renders. Print works on the rendered dialog and
        /// button only after the first render.
        /// </summary>
        SfDialog Dialog { get; set; } = new SfDialog();

        SfDropDownButton DropdownBtn { get; set; } = new SfDropDownButton();
        MdButton PrintButton { get; set; } = new MdButton();

        /// <summary>
        /// Parameter is rebuilt from scratch on each call, so any value passed in through the
        /// Parameter parameter is discarded. Example: URL "api/rep", ObjectPatameter new { Id = 5,
        /// Year = 2 }, an empty filter string and Take 100 give
        /// "api/rep?Id=5&amp;Year=2&amp;IsPrint=true&amp;$top=100". With Take 0 the result is
        /// "api/rep?Id=5&amp;Year=2&amp;IsPrint=true".
        /// </summary>
        private string GetUrl(string type, int? Take = 50)
        {
            Parameter = string.Empty;
            foreach (PropertyInfo p in ObjectPatameter.GetType().GetProperties())
            {
                if (Parameter == string.Empty)
                {
                    Parameter += "?";
                }
                else
                {
                    Parameter += "&";
                }
                // Values are inserted in the invariant culture's form without URL encoding; a null value
                // yields an empty value.
                Parameter += $"{p.Name}={Convert.ToString(p.GetValue(ObjectPatameter, null), System.Globalization.CultureInfo.InvariantCulture)}";

            }
            // A separator is always appended after the properties. The default new object() has no
            // public properties, so the query then begins with "?", as in
            // "api/rep?IsPrint=true&$top=50".
            if (Parameter.IsNullOrEmpty())
            {
                Parameter += "?";
            }
            else
            {
                Parameter += "&";
            }
            // When GetGrid is null the null-conditional call yields null, and concatenating it
            // adds nothing.
            Parameter += GetGrid?.GetFilterString();
            // type follows the filter text directly, with no separator of its own. Only a Take of
            // exactly 0 drops the $top clause.
            return Take == 0 ? URL + Parameter + type + "=true" : $"{URL}{Parameter}{type}=true&$top={Take}";
        }
        async Task Print(int? Take = 50)
        {
            // Returns early while a request is pending. IsLoading is set only after the URL is
            // built and the button has started its loading state.
            if (IsLoading) { return; }
            String url = GetUrl("IsPrint", Take);
            PrintButton.StartLoading();
            IsLoading = true;
            string result = await httpClientHelper.Get<string>(url , true);
            Base64 = result;
            // The dialog opens only after the response arrives; the button's loading state and
            // IsLoading are cleared after that.
            await Dialog.ShowAsync();
            PrintButton.EndLoading();
            IsLoading = false;

        }
        async Task PrintByMethod()
        {
            if (IsLoading) { return; }
            PrintButton.StartLoading();
            IsLoading = true;
            await OnOpenPrintDialog.InvokeAsync();
            await Dialog.ShowAsync();
            PrintButton.EndLoading();
            IsLoading = false;

        }
        /// <summary>
        /// The menu Id is parsed to an int and becomes Take, so "0" requests all records. Print
        /// repeats the IsLoading check before it sends anything.
        /// </summary>
        private async void ItemSelected(MenuEventArgs args)
        {

            if (IsLoading) { return; }
            await Print(int.Parse(args.Item.Id));

        }
    }
}
