/*
 * One row of an invoicing profit report: per-invoice total, tax, discount, additional charges,
 * net, cost, profit and ratios, all as decimal, plus the customer and the currency name and format
 * text. The values arrive already computed; the class derives none of them.
 */
namespace GaldaTra.Common.ViewModels.Reports
{
    public class InvoicingProfitReportView
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public decimal Total { get; set; }
        public decimal Tax { get; set; }
        public decimal Discount { get; set; }
        public decimal Additional { get; set; }
        public decimal NetBill { get; set; }
        public decimal Cost { get; set; }
        public decimal Profit { get; set; }
        public decimal NetBeforeTax { get; set; }
        public decimal TotalPercentage { get; set; }
        public decimal CostRatio { get; set; }
        public string Invoice { get; set; } = string.Empty;
        public string CustomerName { get; set; } = string.Empty;
        public string CurrencyFormat { get; set; } = string.Empty;
        public string CurrencyName { get; set; } = string.Empty;

    }
}
