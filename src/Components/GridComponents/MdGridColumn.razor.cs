/*
 * Defines one Syncfusion grid column whose header and cells are built from templates: the header
 * shows a GridHeader with an optional tooltip, and each cell is a div showing the edit template,
 * the display template or the reflected field text. Key presses in a cell are bundled into an
 * EventColumn and handled by OnKeyDownEventHandler. That handler moves focus between rows through
 * the onTextFocus script function, opens the product dialog on F10, and then passes the event to
 * the parent's Onkeydown. The dialog is rendered next to the column and captured in
 * ProductMasterDetailsDialog for that purpose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GaldaTra.Common.Pages.Products.ProductDetails;
using SoldaRa.Shared.Extensions;
using System.ComponentModel;
using Microsoft.AspNetCore.Components.CompilerServices;

namespace GaldaTra.Common.Components.GridComponents
{
    public class MdGridColumn : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The header template ignores its context; HeaderText and HeaderToolTip are read when
            // the template runs.
            RenderFragment<object> headerTemplate = context => headerBuilder =>
            {
                headerBuilder.OpenComponent<GridHeader>(16);
                headerBuilder.AddComponentParameter(17, "HeaderTitle", HeaderText);
                headerBuilder.AddComponentParameter(18, "ToolTipTxt", HeaderToolTip);
                headerBuilder.CloseComponent();
            };

            RenderFragment<object> cellTemplate = context => cellBuilder =>
            {
                cellBuilder.OpenElement(20, "div");
                cellBuilder.AddAttribute(21, "class", "template-div");
                // The handler captures this cell's row context and Field, so OnKeyDownEventHandler
                // knows which row and column the key came from.
                cellBuilder.AddAttribute(26, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this,
                    e => OnKeyDownEventHandler(new EventColumn { KeyboardEventArgs = e, Context = context, Field = Field })));
                // With AllowEditing true and an EditTemplate set, the edit template wins;
                // otherwise the display Template is used; otherwise the plain field text.
                // AllowEditing false with only an EditTemplate falls back to the text span.
                if (AllowEditing && EditTemplate != null)
                {
                    cellBuilder.AddContent(22, EditTemplate(context));
                }
                else if (Template != null)
                {
                    cellBuilder.AddContent(23, Template(context));
                }
                else
                {
                    cellBuilder.OpenElement(24, "span");
                    cellBuilder.AddContent(25, GetFieldTxt(context));
                    cellBuilder.CloseElement();
                }
                cellBuilder.CloseElement();
            };

            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "HeaderText", HeaderText);
            builder.AddComponentParameter(2, "Field", Field);
            builder.AddComponentParameter(3, "Index", Index);
            builder.AddComponentParameter(4, "Visible", Visible);
            builder.AddComponentParameter(5, "IsPrimaryKey", IsPrimaryKey);
            // Syncfusion's own editing is turned off for the column; editing happens only through
            // EditTemplate inside the cell template.
            builder.AddComponentParameter(6, "AllowEditing", false);
            builder.AddComponentParameter(7, "AutoFit", true);
            builder.AddComponentParameter(8, "Width", Width);
            builder.AddComponentParameter(9, "MinWidth", Width);
            builder.AddComponentParameter(10, "AllowResizing", true);
            builder.AddComponentParameter(11, "AllowSorting", AllowSorting);
            builder.AddComponentParameter(12, "ShowInColumnChooser", ShowInColumnChooser);
            builder.AddComponentParameter(13, "AllowGrouping", AllowGrouping);
            // Every cell gets tabindex -1 and the disabled-row class; a new dictionary is created
            // on each render.
            builder.AddComponentParameter(14, "CustomAttributes", new Dictionary<string, object>
            {
                { "tabindex", "-1" },
                { "class", "disabled-row" }
            });
            builder.AddAttribute(15, "HeaderTemplate", headerTemplate);
            builder.AddAttribute(19, "Template", cellTemplate);
            builder.CloseComponent();

            builder.AddMarkupContent(26, "\n\n\n");
            // pointer-events: auto on template-div lets the cell content receive mouse input even
            // when an enclosing element sets pointer-events to none.
            builder.AddMarkupContent(27, "<style>\n    \n\n    .template-div {\n        pointer-events: auto;\n    }\n\n</style>\n\n\n");

            // One dialog is rendered per column; the reference capture assigns it after render, so
            // the property is null until then.
            builder.OpenComponent<ProductMasterDetailsDialog>(28);
            builder.AddComponentReferenceCapture(29, value => ProductMasterDetailsDialog = (ProductMasterDetailsDialog)value);
            builder.CloseComponent();
        }

        [Inject]
        public IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// This is used for GridColumn Field
        /// </summary>
        [Parameter]
        public string Field { get; set; } = string.Empty;

        /// <summary>
        /// This is used for GridColumn HeaderText
        /// </summary>
        [Parameter, DefaultValue(null)]
        public string? HeaderText { get; set; }

        [Parameter]
        public string? HeaderToolTip { get; set; }

        /// <summary>
        /// This is used for columns will be disabled for editing if IsPrimaryKey is true
        /// </summary>
        [Parameter, DefaultValue(false)]
        public bool IsPrimaryKey { get; set; }

        [Parameter]
        public RenderFragment<object>? Template { get; set; }

        [Parameter]
        public RenderFragment<object>? EditTemplate { get; set; }

        /// <summary>
        /// This is used for GridColumn Index
        /// </summary>
        [Parameter]
        public int Index { get; set; } = default!;

        /// <summary>
        /// This is used for make GridColumn allowEditing
        /// </summary>
        [Parameter]
        public bool AllowEditing { get; set; } = true;

        /// <summary>
        /// This is used for make GridColumn visible
        /// </summary>
        [Parameter]
        public bool Visible { get; set; } = true;

        [Parameter]
        public string Width { get; set; } = "50";

        [Parameter]
        public string MinWidth { get; set; } = "50";

        /// <summary>
        /// This is used for make GridColumn Autofit
        /// </summary>
        [Parameter, DefaultValue(false)]
        public bool AutoFit { get; set; }

        [Parameter]
        public string MaxWidth { get; set; } = string.Empty;

        /// <summary>
        /// This is used for make allowSorting with default is true
        /// </summary>
        [Parameter, DefaultValue(true)]
        public bool AllowSorting { get; set; } = true;

        [Parameter, DefaultValue(true)]
        public bool AllowGrouping { get; set; } = true;


        [Parameter]
        public TextAlign TextAlign { get; set; } = default!;

        [Parameter]
        public TextAlign HeaderTextAlign { get; set; } = default!;

        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        [Parameter, DefaultValue(true)]
        public bool ShowInColumnChooser { get; set; } = true;

        [Parameter]
        public EventCallback<EventColumn> Onkeydown { get; set; }

        public ProductMasterDetailsDialog ProductMasterDetailsDialog { get; set; } = default!;

        public async Task OnKeyDownEventHandler(EventColumn eventColumn)
        {

            // Row navigation runs only when the row context yields a LineNumber as a double.
            // Example: Field "Qty" and LineNumber 3 give the element id "Qty_4" for ArrowDown or
            // Enter and "Qty_2" for ArrowUp; other keys do nothing here.
            if (eventColumn.Context.TryGetValue<double?>("LineNumber") is double lineNumber)
            {
                // Exceptions from the script call are caught and ignored, so the F10 check and the
                // Onkeydown callback below still run.
                try
                {
                    switch (eventColumn.KeyboardEventArgs.Key)
                    {
                        case "ArrowDown":
                        case "Enter":
                            await JSRuntime.InvokeVoidAsync("onTextFocus", Field + "_" + (lineNumber + 1));
                            break;
                        case "ArrowUp":
                            await JSRuntime.InvokeVoidAsync("onTextFocus", Field + "_" + (lineNumber - 1));
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception)
                {

                }
            }

            // ProductId is read by reflection from the row's runtime type and must be a public
            // property holding an int (a nullable int with a value also matches); 0 counts as no
            // product.
            if (eventColumn.Context.GetType().GetProperty("ProductId")?.GetValue(eventColumn.Context) is int productId)
            {
                if (productId != default)
                {
                    if (eventColumn.KeyboardEventArgs.Key == "F10")
                    {
                        ProductMasterDetailsDialog.Open(productId);
                    }
                }
            }
            // The parent callback fires for every key, after the navigation and dialog handling,
            // including rows without LineNumber or ProductId.
            await Onkeydown.InvokeAsync(eventColumn);
        }

        private string GetFieldTxt(object context)
        {
            // Looks up a public property named by Field on the row's runtime type; a missing
            // property or a null value gives an empty string. Example: Field "Name" on a row whose
            // Name is "Bolt" yields "Bolt".
            return context.GetType().GetProperty(Field)?.GetValue(context, null)?.ToString() ?? string.Empty;
        }
        /// <summary>
        /// Carries the key event, the row object and the column field to OnKeyDownEventHandler and
        /// on to the Onkeydown subscriber.
        /// </summary>
        public class EventColumn
        {
            public KeyboardEventArgs KeyboardEventArgs { get; set; } = new KeyboardEventArgs()!;
            public object Context { get; set; } = new();
            public string Field { get; set; } = string.Empty;
        }


    }
}
