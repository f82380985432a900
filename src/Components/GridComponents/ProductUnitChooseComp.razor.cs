/*
 * Lets a user pick one of a product's units in a Syncfusion dropdown and pushes that choice back
 * to the parent through two-way bindings. On first render it finds the unit whose Id equals
 * ProductUnitId and reports that unit's name. On every parameter update it recomputes BaseUnit
 * from the same unit list. When the selection changes, it updates its local copies of the unit id,
 * measure id, ratio, type and name, and raises each matching Changed callback. It then raises the
 * choice callbacks with both the previous and the new unit. Exceptions in the two lifecycle
 * methods are written to the console and not rethrown.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.Products;
using GaldaTra.Common.ViewModels.UOM;

namespace GaldaTra.Common.Components.GridComponents;
public partial class ProductUnitChooseComp
{
    [Parameter] public bool OnlyText { get; set; } = false;
    [Parameter] public StockDetailProduct ProductPO { get; set; }
    [Parameter] public int? ProductUnitId { get; set; }
    [Parameter] public EventCallback<int?> ProductUnitIdChanged { get; set; }
    [Parameter] public byte UoMId { get; set; }
    [Parameter] public EventCallback<byte> UoMIdChanged { get; set; }
    [Parameter] public EventCallback<string> UnitNameChanged { get; set; }
    [Parameter] public decimal Ratio { get; set; }
    [Parameter] public EventCallback<decimal> RatioChanged { get; set; }
    [Parameter] public byte TypeId { get; set; }
    [Parameter] public EventCallback<byte> TypeIdChanged { get; set; }
    public ProductUnitPO CurrentChosenUnit { get; set; }
    public UnitOfMeasureDto BaseUnit { get; set; }
    [Parameter] public EventCallback<ProductUnitPO> OnChoseUnit { get; set; }
    [Parameter] public EventCallback<UOMChooseArgs> OnChoseUnitWithArgs { get; set; }
    [Parameter] public string UnitName { get; set; } = string.Empty;
    protected override void OnInitialized()
    {
        try
        {
            // If ProductPO or its unit list is null this throws, the catch logs it, and
            // CurrentChosenUnit stays null.
            var list = ProductPO.ProductUnits.ToList();
            CurrentChosenUnit = list
                .FirstOrDefault(x => x.Id == this.ProductUnitId);

            // When no unit matches, including a null ProductUnitId, the name falls back to empty.
            UnitName = CurrentChosenUnit?.UnitOfMeasure.UnitName ?? string.Empty;

            // The callback is not awaited, so OnInitialized finishes before the parent has handled
            // it.
            UnitNameChanged.InvokeAsync(UnitName);
        }
        catch (Exception ex)
        {
            Console.WriteLine("--------------------------------------");
            Console.WriteLine("Error in Method OnInitialized");
            Console.WriteLine($"Error message : {ex.Message}");
            Console.WriteLine($"Inner Exception : {ex.InnerException}");
            Console.WriteLine("--------------------------------------");
        }
    }

    protected override void OnParametersSet()
    {
        try
        {
            var units = ProductPO.ProductUnits.ToList()
                                  .Select(a => a.UnitOfMeasure);
            // The first unit whose UnitTypeId is 1 becomes BaseUnit, or null if there is none.
            this.BaseUnit = units.FirstOrDefault(a => a.UnitTypeId == 1);
        }
        catch (Exception ex)
        {
            Console.WriteLine("--------------------------------------");
            Console.WriteLine("Error in Method OnParametersSet");
            Console.WriteLine($"Error message : {ex.Message}");
            Console.WriteLine($"Inner Exception : {ex.InnerException}");
            Console.WriteLine("--------------------------------------");
        }
    }

    #region UnitChange
    public void ValueChange(ChangeEventArgs<int?, ProductUnitPO> e)
    {
        // Choosing the already-bound unit returns here, so no callbacks fire for it.
        if (e.Value == ProductUnitId) return;
        ProductUnitId = e.Value;
        ProductUnitIdChanged.InvokeAsync(e.Value);

        UoMId = e.ItemData.UnitOfMeasureId;
        UoMIdChanged.InvokeAsync(e.ItemData.UnitOfMeasureId);

        Ratio = e.ItemData.PackUnits;
        RatioChanged.InvokeAsync(e.ItemData.PackUnits);

        TypeId = e.ItemData.UnitOfMeasure.UnitTypeId;
        TypeIdChanged.InvokeAsync(e.ItemData.UnitOfMeasure.UnitTypeId);

        UnitName = e.ItemData.UnitOfMeasure.UnitName;
        UnitNameChanged.InvokeAsync(e.ItemData.UnitOfMeasure.UnitName);

        OnChoseUnit.InvokeAsync(e.ItemData);
        // PrevChosenUnit is read before the next line replaces CurrentChosenUnit, so this order
        // must stay.
        OnChoseUnitWithArgs.InvokeAsync(new UOMChooseArgs()
        {
            ChosenUnit = e.ItemData,
            PrevChosenUnit = CurrentChosenUnit
        });

        this.CurrentChosenUnit = e.ItemData;
    }
    #endregion

    public class UOMChooseArgs
    {
        public ProductUnitPO PrevChosenUnit { get; set; }
        /// <summary>
        /// ChosenUnit starts as a new empty unit, while PrevChosenUnit starts as null.
        /// </summary>
        public ProductUnitPO ChosenUnit { get; set; } = new ProductUnitPO();
    }
}
