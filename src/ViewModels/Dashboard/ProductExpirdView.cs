/*
 * Dashboard row for a product with its barcode, quantity and expiry date.
 */
using System;

namespace GaldaTra.Common.ViewModels.Dashboard
{
    public class ProductExpirdView
    {
        public string ProductName { get; set; } = string.Empty;
        public string ProductBarcode { get; set; } = string.Empty;
        public double Qty { get; set; }
        public DateTime ExpireDate { get; set; }
    }
}
