/*
 * Service lines share ServiceDetailParent's fields; StockServiceDetailView derives discount, tax
 * and total from Price, Qty and DiscountPercentage, using GetTaxAmount to split out the tax.
 * ServiceTaxTypes lists the three tax types, each with two display names.
 */
using System;
using System.Collections.Generic;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.ViewModels.Documents
{
    public class ServiceDetailParent
    {
        public int Id { get; set; }
        public Guid TempKey { get; set; } = Guid.NewGuid();
        public int? ServiceId { get; set; }
        public double Qty { get; set; }
        public double DiscountAmount { get; set; }
        public double DiscountPercentage { get; set; }
        public double Price { get; set; }//Price After individual Discount
        public double TotalAmount { get; set; }
        public byte? TaxId { get; set; }
        public byte? TaxType { get; set; }
        public double TaxAmount { get; set; }
        public double TaxPercentage { get; set; }
        public string Description { get; set; }
    }

    public class StockServiceDetailView : ServiceDetailParent
    {
        /// <summary>
        /// DiscountAmount is always recomputed from DiscountPercentage. Exclusive example: price
        /// 10, qty 3, 10% off and 15% tax give 30, discount 3, net 27, tax 4.05, total 31.05.
        /// </summary>
        public void CalculateValues(byte TaxType, double taxPercentage)
        {
            // The parameter hides the property, so this.TaxType is the line's own type; the passed
            // value applies only when that is null.
            byte headerTaxType = this.TaxType ?? TaxType;
            var lineTotalAmount = Price * Qty;
            DiscountAmount = lineTotalAmount * (DiscountPercentage * 0.01);
            double amountAfterDiscount = lineTotalAmount - DiscountAmount;
            TaxPercentage = taxPercentage;

            // The None check tests the line's resolved type.
            TaxAmount = headerTaxType == (byte)ServiceTaxTypes.Type.None ? 0 : GetTaxAmount(amountAfterDiscount, TaxPercentage, headerTaxType);
            // Inclusive tax already sits inside the discounted amount, so only Exclusive tax is
            // added to the total.
            TotalAmount = amountAfterDiscount + (headerTaxType == (byte)ServiceTaxTypes.Type.Exclusive ? TaxAmount : 0);

        }
        /// <summary>
        /// Exclusive adds the percentage: 100 at 15% gives 15. Inclusive extracts it: 115 at 15%
        /// gives 115 - 100 = 15. Other ids give 0.
        /// </summary>
        public static double GetTaxAmount(double amount, double taxPercentage, byte taxType)
        {
            double taxAmount = 0;
            switch (taxType)
            {
                case (int)ServiceTaxTypes.Type.Exclusive:
                    taxAmount = amount * (taxPercentage / 100);
                    break;
                case (int)ServiceTaxTypes.Type.Inclusive:
                    taxAmount = amount - (amount / (1 + (taxPercentage / 100)));
                    break;
            }
            return taxAmount;

        }
        /// <summary>
        /// Shallow copy, so the clone keeps the same TempKey as the original.
        /// </summary>
        public StockServiceDetailView GetClone()
        {
            return (StockServiceDetailView)MemberwiseClone();
        }
    }


    public static partial class ServiceTaxTypes
    {
        public static List<TaxTypesView> TaxTypes { get; set; } = new List<TaxTypesView>()
        {
            new TaxTypesView()
            {
                Id=(byte)ServiceTaxTypes.Type.Inclusive,
                TypeName = "Inclusive",
                TypeName2 = "شامل"
            },
            new TaxTypesView()
            {
                Id=(byte)ServiceTaxTypes.Type.Exclusive,
                TypeName = "Exclusive",
                TypeName2 = "غير شامل"
            },
            new TaxTypesView()
            {
                Id=(byte)ServiceTaxTypes.Type.None,
                TypeName = "None",
                TypeName2 = "بدون"
            }
        };
    }
}
