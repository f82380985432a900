using System;
using System.Collections.Generic;
using System.Linq;
using GaldaTra.Common.ViewModels.Products;
using SoldaRa.Shared.Helpers;
using System.ComponentModel.DataAnnotations;
using GaldaTra.Common.Validation;

namespace GaldaTra.Common.ViewModels.Documents
{
    /// <summary>
    /// Stock line with package units; UnitCost, Price and Qty are per chosen unit.
    /// </summary>
    public class StockDetailParent:TransactionDetailParentView
    {
        public byte? ReasonTypeId { get; set; } = 0;
        /// <summary>
        /// Number of packets in one product, exp: in each Milk Fresh shitto has 27 units in packet (can be used for the first unit like kg)
        /// </summary>
        public decimal PackageUnitRatio { get; set; }
        /// <summary>
        /// The unit of measure primary for the product, this is unit that one buys from suppliers as in 1 Kg, 10g, 1L, 1PCS, 1 CARTON, 1 ML, 1 LT
        /// </summary>
        public byte PackageUnitTypeId { get; set; }
        /// <summary>
        ///  Determines how many consumable units are there in a product as in no. of PCB in Screen shitto
        /// </summary>
        public double PackageUnits { get; set; } = 1;
        public int StockHeaderId { get; set; }
        public short LocationId { get; set; }
        public bool IsFoc { get; set; } = false;
        public double StockQuantity { get; set; }
        /// <summary>
        /// The entire unit of measure that somebody can read as he is at store shelves is the converted unit
        /// </summary>
        public double? StockQuantityConverted => Math.Floor(InventoryUtilities.ConvertUnit(false, StockQuantity, PackageUnitTypeId, PackageUnitRatio).GetValueOrDefault());
        public double? OrderedQty { get; set; }
        public bool? IsNegative { get; set; } = false;
        public double? AdditionalCost { get; set; }
        public double? AvgCost { get; set; }
        /// <summary>
        /// Passes true where StockQuantityConverted passes false, giving the cost for the chosen
        /// unit; null when AvgCost is null.
        /// </summary>
        public double? AvgCostConverted => InventoryUtilities.ConvertUnit(true, AvgCost, PackageUnitTypeId, PackageUnitRatio);
        public double? QtyDifference { get; set; }
        public double TotalCost { get; set; }
        public double? LandingCost { get; set; } = 0;

        /// <summary>
        /// Strips tax from the price; 115 at 15% gives 100, and a null percentage gives the price
        /// unchanged.
        /// </summary>
        public double PriceBeforeTax => Price.GetValueOrDefault() / (1 + (TaxPercentage ?? 0) / 100d);

        public double CostBeforeTax => UnitCost / (1 + (TaxPercentage ?? 0) / 100d);

        /// <summary>
        /// Net and FxNet have ignoring setters, so assigning them here has no effect; both
        /// recompute from the copied fields.
        /// </summary>
        public void CopyStockDetail(StockDetailParent grnDetail)
        {
            this.Qty = grnDetail.Qty;
            this.UnitCost = grnDetail.UnitCost;
            // OrderedQty is set from Qty here, then overwritten with the source's OrderedQty
            // below.
            this.OrderedQty = grnDetail.Qty;
            this.Amount = grnDetail.Amount;
            this.AvgCost = grnDetail.AvgCost;
            this.CurrencyRate = grnDetail.CurrencyRate;
            this.DiscountAmount = grnDetail.DiscountAmount;
            this.DiscountPercentage = grnDetail.DiscountPercentage;
            this.ExactQty = grnDetail.ExactQty;
            this.FreeOfCost = grnDetail.FreeOfCost;
            this.FxNet = grnDetail.FxNet;
            this.ProductName = grnDetail.ProductName;
            this.ProductCode = grnDetail.ProductCode;
            this.ProductCodeTypeId = grnDetail.ProductCodeTypeId;
            this.PackageUnitRatio = grnDetail.PackageUnitRatio;
            this.PackageUnitTypeId = grnDetail.PackageUnitTypeId;
            this.HasProduct = grnDetail.HasProduct;
            this.IsFoc = grnDetail.IsFoc;
            this.PackageUnits = grnDetail.PackageUnits;
            this.LocationId = grnDetail.LocationId;
            this.Net = grnDetail.Net;
            this.OrderedQty = grnDetail.OrderedQty;
            this.PackageUnitRatio = grnDetail.PackageUnitRatio;
            this.PackageUnits = grnDetail.PackageUnits;
            this.PackageUnitTypeId = grnDetail.PackageUnitTypeId;
            this.Price = grnDetail.Price;
            this.ProductCode = grnDetail.ProductCode;
            this.ProductCodeTypeId = grnDetail.ProductCodeTypeId;
            this.ProductId = grnDetail.ProductId;
            this.ProductName = grnDetail.ProductName;
            this.Qty = grnDetail.Qty;
            this.QtyDifference = grnDetail.QtyDifference;
            this.ReasonTypeId = grnDetail.ReasonTypeId;
            this.StockQuantity = grnDetail.StockQuantity;
            this.TaxPercentage = grnDetail.TaxPercentage;
            this.TotalCost = grnDetail.TotalCost;
            this.UnitCost = grnDetail.UnitCost;
            this.UnitOfMeasuresId = grnDetail.UnitOfMeasuresId;
        }
    }
}
