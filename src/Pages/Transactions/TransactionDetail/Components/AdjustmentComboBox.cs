/*
 * Drop-down of adjustment reasons. The reason types are fetched once on initialization and mapped
 * to id and code pairs, with each reason's text as the shown code. A pick first updates the
 * component's own value, then passes the id up through the two-way binding, and then hands the
 * whole chosen item to OnAdjustmentSelect.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.Services.Documents;
using GaldaTra.Common.ViewModels.Documents;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components
{
    /// <summary>
    /// Picks the adjustment reason of a document line from the reason types.
    /// </summary>
    public class AdjustmentComboBox : ComponentBase
    {
        [Inject] public GrnService GrnService { get; set; }

        [Parameter] public int AdjustmentId { get; set; }
        [Parameter] public EventCallback<int> AdjustmentIdChanged { get; set; }
        [Parameter] public EventCallback<AdjustmentComboBoxList> OnAdjustmentSelect { get; set; }
        [Parameter] public bool EnableFilter { get; set; }
        [Parameter] public StockDetailProduct Product { get; set; }

        /// <summary>
        /// The id and shown text of one reason; Code holds the reason type's Reason text.
        /// </summary>
        public class AdjustmentComboBoxList
        {
            public int Id { get; set; }
            public string Code { get; set; } = string.Empty;
        }

        private List<AdjustmentComboBoxList> Adjustments { get; set; } = new();

        protected override async Task OnInitializedAsync()
        {
            // A null result from GetReasonTypes becomes an empty list, so Adjustments is never
            // null.
            Adjustments = (await GrnService.GetReasonTypes() ?? Enumerable.Empty<ReasonTypes>())
                .Select(x => new AdjustmentComboBoxList { Id = x.Id, Code = x.Reason }).ToList();
        }

        private async Task ValueChange(ChangeEventArgs<int, AdjustmentComboBoxList> args)
        {
            // Set locally first, so the drop-down keeps the new value even when the owner does not
            // bind AdjustmentId back.
            AdjustmentId = args.Value;
            await AdjustmentIdChanged.InvokeAsync(args.Value);
            // Raised after the id has gone up, so a handler finds the owner already holding the
            // new id.
            await OnAdjustmentSelect.InvokeAsync(args.ItemData);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDropDownList<int, AdjustmentComboBoxList>>(0);
            builder.AddComponentParameter(1, "DataSource", Adjustments);
            builder.AddComponentParameter(2, "AllowFiltering", EnableFilter);
            builder.AddComponentParameter(3, "Value", AdjustmentId);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(settings =>
            {
                settings.OpenComponent<DropDownListEvents<int, AdjustmentComboBoxList>>(5);
                settings.AddComponentParameter(6, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<int, AdjustmentComboBoxList>>(this, ValueChange));
                settings.CloseComponent();
                settings.OpenComponent<DropDownListFieldSettings>(7);
                // The list shows each item's Code and matches the Value parameter against Id.
                settings.AddComponentParameter(8, "Text", "Code");
                settings.AddComponentParameter(9, "Value", "Id");
                settings.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
