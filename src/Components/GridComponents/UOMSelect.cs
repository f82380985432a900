/*
 * Drop-down for picking a unit of measure, with the unit's name shown in a span beside it. The
 * unit list is fetched once when the component initializes. Each pick passes the unit's id, type,
 * ratio and name up through the two-way bound callbacks, clears ProductUnitId, and raises
 * ObjectChanged last. The owner feeds UomId and UnitName back in as parameters, so the drop-down
 * and the name span show what the owner holds.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.Services.Settings;
using GaldaTra.Common.ViewModels.UOM;

namespace GaldaTra.Common.Components.GridComponents
{
    /// <summary>
    /// Where the name span goes relative to the drop-down; Left is the enum's default value, so an
    /// owner that sets nothing gets the name first.
    /// </summary>
    public enum UnitNamePosition
    {
        Left,
        Right,
    }

    /// <summary>
    /// Chooses a unit of measure for a line: its id, type (PackageId), ratio and name come from the
    /// chosen unit, and ObjectChanged follows each choice.
    /// </summary>
    public class UOMSelect : ComponentBase
    {
        [Inject] public UnitsOfMeasureService UnitsOfMeasureService { get; set; }

        [Parameter] public byte UomId { get; set; }
        [Parameter] public EventCallback<byte> UomIdChanged { get; set; }
        [Parameter] public byte PackageId { get; set; }
        [Parameter] public EventCallback<byte> PackageIdChanged { get; set; }
        [Parameter] public decimal Ratio { get; set; }
        [Parameter] public EventCallback<decimal> RatioChanged { get; set; }
        [Parameter] public string UnitName { get; set; }
        [Parameter] public EventCallback<string> UnitNameChanged { get; set; }
        [Parameter] public int? ProductUnitId { get; set; }
        [Parameter] public EventCallback<int?> ProductUnitIdChanged { get; set; }
        [Parameter] public bool HasProduct { get; set; }
        [Parameter] public bool UoMNullable { get; set; }
        [Parameter] public UnitNamePosition UnitNamePosition { get; set; }
        [Parameter] public string NameStyle { get; set; }
        [Parameter] public string UoMTextBoxStyle { get; set; }
        [Parameter] public string ddlStyle { get; set; }
        [Parameter] public EventCallback ObjectChanged { get; set; }

        private List<UnitOfMeasureDto> Units { get; set; } = new();

        protected override async Task OnInitializedAsync()
        {
            // A null result from the service becomes an empty list, so Units is never null when
            // the drop-down is rendered.
            Units = (await UnitsOfMeasureService.GetUnits())?.ToList() ?? new();
        }

        private async Task Chosen(ChangeEventArgs<byte, UnitOfMeasureDto> args)
        {
            var unit = args.ItemData;
            // When the change carries no item, as with a cleared selection, nothing is passed up
            // and the bound values keep the earlier unit; the clear button only exists when
            // UoMNullable is set.
            if (unit == null)
                return;
            await UomIdChanged.InvokeAsync(unit.Id);
            await PackageIdChanged.InvokeAsync(unit.UnitTypeId);
            await RatioChanged.InvokeAsync(unit.UnitRatio);
            await UnitNameChanged.InvokeAsync(unit.UnitName);
            // A unit of measure chosen here is not one of the product's own units.
            await ProductUnitIdChanged.InvokeAsync(null);
            // Raised after every bound value has been passed up, so a handler that recalculates
            // the line sees the new id, type, ratio and name together.
            await ObjectChanged.InvokeAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", UoMTextBoxStyle);
            // Both position checks test the same parameter, so with Left or Right exactly one of
            // them renders the name span.
            if (UnitNamePosition == UnitNamePosition.Left)
                RenderName(builder, 2);
            builder.OpenComponent<SfDropDownList<byte, UnitOfMeasureDto>>(5);
            builder.AddComponentParameter(6, "CssClass", ddlStyle);
            // The drop-down stays disabled until the owner reports that the line has a product.
            builder.AddComponentParameter(7, "Enabled", HasProduct);
            builder.AddComponentParameter(8, "ShowClearButton", UoMNullable);
            builder.AddComponentParameter(9, "DataSource", Units);
            builder.AddComponentParameter(10, "Value", UomId);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(settings =>
            {
                settings.OpenComponent<DropDownListEvents<byte, UnitOfMeasureDto>>(12);
                settings.AddComponentParameter(13, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<byte, UnitOfMeasureDto>>(this, Chosen));
                settings.CloseComponent();
                settings.OpenComponent<DropDownListFieldSettings>(14);
                settings.AddComponentParameter(15, "Text", "UnitName");
                settings.AddComponentParameter(16, "Value", "Id");
                settings.CloseComponent();
            }));
            builder.CloseComponent();
            if (UnitNamePosition == UnitNamePosition.Right)
                RenderName(builder, 17);
            builder.CloseElement();
        }

        /// <summary>
        /// Uses three sequence numbers from the given start: 2 to 4 on the left and 17 to 19 on the
        /// right, so the two call sites never share numbers.
        /// </summary>
        private void RenderName(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenElement(sequence, "span");
            builder.AddAttribute(sequence + 1, "class", NameStyle);
            builder.AddContent(sequence + 2, UnitName);
            builder.CloseElement();
        }
    }
}
