/*
 * Base model for document lines: product, quantity, price, discount and tax fields plus totals
 * derived on each read. FxNet, FxNetAfterDiscount and Net are computed from Amount,
 * DiscountAmount, TaxAmount and HeaderTaxType, and their setters discard the value; Net also
 * scales by CurrencyRate.
 */
using System;
using System.ComponentModel.DataAnnotations;
using GaldaTra.Common.Validation;

namespace GaldaTra.Common.ViewModels.Documents
{
    public class TransactionDetailParentView
    {
        public int Id { get; set; }
        public Guid TempKey { get; set; } = Guid.NewGuid();
        public int Index { get; set; }
        public byte UnitOfMeasuresId { get; set; }

        public byte ProductCodeTypeId { get; set; }

        public string? ProductName { get; set; }
        public string? ProductCode { get; set; }
        /// <summary>
        /// Get-only with no initializer, so it stays null.
        /// </summary>
        public string CategoryName { get; }
        /// <summary>
        /// E.g. "Qty" with LineNumber 3 gives "Qty_3"; a null LineNumber gives "Qty_".
        /// </summary>
        public string GetElementId(string feildName) => feildName + "_" + LineNumber;
        public string UnitName { get; set; } = string.Empty;
        [ValidateNumberTransDetails]
        public double Qty { get; set; }
        public double UnitCost { get; set; }
        public double? FreeOfCost { get; set; } = 0;
        public double? Cost { get; set; }
        public double? Retail { get; set; }
        public int ProductId { get; set; }
        public bool? ExactQty { get; set; } = false;
        [ValidateDiscountAmountPercentageTransDetails]
        public double? Price { get; set; } = 0;//Price After individual Discount
        public byte? HeaderTaxType { get; set; }
        public double? LineNumber { get; set; }
        public double? DiscountAmount { get; set; }
        public double? DiscountPercentage { get; set; }
        public double? TaxAmount { get; set; }
        public double? TaxPercentage { get; set; }
        public double? Amount { get; set; }
        public decimal CurrencyRate { get; set; } = 1;
        public double? FxNetAfterDiscount
        {
            get
            {
                // A zero or null discount leaves Amount unchanged; Inclusive tax is then taken
                // out, so Amount 115 with tax 15 gives 100. A null Amount gives null.
                var net = (DiscountAmount ?? 0) != 0 ? Amount - DiscountAmount : Amount;
                var tax = HeaderTaxType == (int)ServiceTaxTypes.Type.Inclusive ? TaxAmount : 0;
                return net - tax;
            }
            set => _ = value;
        }

        public double? NetOfTax { get; set; }
        [ValidateNumberTransDetails]
        public double? FxNet
        {
            get => _Net;
            set => _ = value;
        }
        private double? _Net
        {
            get
            {
                var type = HeaderTaxType;

                // Non-Inclusive types add tax: Amount 100, tax 15 and discount 10 give 105.
                // Inclusive ignores TaxAmount as it is inside Amount: 115 less 10 gives 105.
                var Net = type != (int)ServiceTaxTypes.Type.Inclusive ? Amount + (TaxAmount ?? 0) - (DiscountAmount ?? 0) : Amount - (DiscountAmount ?? 0);

                return Net;
            }
            set => _ = value;
        }

        public double? Net
        {
            // FxNet 105 at rate 3.75 gives 393.75; the rate defaults to 1.
            get => (double)CurrencyRate * _Net;
            set => _ = value;
        }

        public byte? TaxId { get; set; }
        public bool HasProduct { get; set; } = true;
    }
}
