/*
 * Dashboard row for a product shown by name, barcode and quantity.
 */
namespace GaldaTra.Common.ViewModels.Dashboard
{
    public class ProductOutOfStockView
    {
        public string ProductName { get; set; } = string.Empty;
        public string ProductBarcode { get; set; } = string.Empty;
        public double Qty { get; set; }
    }
}
