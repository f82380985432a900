/*
 * Extends the stock line model with the entered unit, the product and its units, and cost fields.
 * Unit conversions hand the line's PackageUnitTypeId and PackageUnitRatio to InventoryUtilities,
 * so both must describe the current unit before converting. Small lookup types for products, price
 * retrieval methods and header searches follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldaTra.Common.Validation;
using GaldaTra.Common.ViewModels.Products;
using SoldaRa.Shared.Helpers;

namespace GaldaTra.Common.ViewModels.Documents
{
    public class GrnDetail : StockDetailParent
    {
        public double? EnteredQty { get; set; }
        public int? ProductUnitId { get; set; }
        public ProductUnitPO ProductUnit { get; set; }
        public bool IsSupplierLinked { get; set; }
        public double? OldStockQuantity { get; set; }

        public StockDetailProduct Products { get; set; }
        public double? PrevStockConverted { get; set; }
        public double? QtyInBase { get; set; }

        public double? LatestLandingCost { get; set; }
        public string Sku { get; set; }
        public int AdjustmentId { get; set; }
        public string Adjustments { get; set; }

        /// <summary>
        /// Null when Products or its units are null or none matches UnitOfMeasuresId; the first
        /// match wins.
        /// </summary>
        public ProductUnitPO ChosenProductUnit => Products?.ProductUnits?.FirstOrDefault(x => x.UnitOfMeasureId == UnitOfMeasuresId) ?? null;
        /// <summary>
        /// Shallow copy: Products and ProductUnit are shared with the original.
        /// </summary>
        public GrnDetail GetClone()
        {
            return (GrnDetail)this.MemberwiseClone();
        }
        /// <summary>
        /// Resets product values to zero or null and the unit to type 1 with ratio 1; EnteredQty,
        /// ProductUnitId and Sku are kept.
        /// </summary>
        public void ClearStockDetail()
        {
            Qty = 0;
            UnitCost = 0;
            TaxAmount = 0;
            DiscountAmount = 0;
            Amount = 0;
            FreeOfCost = 0;
            ProductName = null;
            Products = null;
            ProductCode = null;
            ProductId = 0;
            ProductCodeTypeId = 0;
            PackageUnitRatio = 1;
            PackageUnitTypeId = 1;
            HasProduct = false;
            StockQuantity = 0;
            AvgCost = 0;
            LandingCost = 0;
            TaxPercentage = 0;
            OrderedQty = 0;
        }

        /// <summary>
        /// A null result from the helper becomes 0.
        /// </summary>
        public double ConvertPriceFromChosenUnitToBase(double price)
        {
            return InventoryUtilities.ConvertPriceFromChoosenUnitToBaseUnit(price, PackageUnitTypeId, PackageUnitRatio).GetValueOrDefault();
        }

        /// <summary>
        /// The line's unit type and ratio are the target, so set them to the new unit first and
        /// pass the old ones; a null result becomes 0.
        /// </summary>
        public double ConvertPriceFromChoosenUnitToOtherChosenUnit(double price, byte prevUnitTypeId, decimal oldUnitRatio)
        {
            return InventoryUtilities.ConvertPriceFromChoosenUnitToOtherChosenUnit(price, PackageUnitTypeId, PackageUnitRatio, prevUnitTypeId, oldUnitRatio).GetValueOrDefault();
        }

        /// <summary>
        /// Only ProductUnitId is added to the base copy; Products and EnteredQty are not carried
        /// over.
        /// </summary>
        public void CopyStockDetail(GrnDetail grnDetail)
        {
            base.CopyStockDetail(grnDetail);
            ProductUnitId = grnDetail.ProductUnitId;
        }
    }
    public class StockDetailProduct
    {
        public int Id { get; set; }
        public bool Disabled { get; set; }
        public virtual ICollection<ProductUnitPO> ProductUnits { get; set; }
        public string CategoryName { get; set; } = String.Empty;
        public string ParentCategoryName { get; set; } = String.Empty;
    }

    public class PriceRetrieveMethod
    {
        public byte Id { get; set; }
        public string Name { get; set; } = String.Empty;
    }
    public class SearchStockHeaderView
    {
        public int Id { get; set; }
        public string ReferenceNumber { get; set; } = String.Empty;
    }
}
