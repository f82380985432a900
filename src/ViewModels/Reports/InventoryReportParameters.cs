/*
 * Holds the filters and options for inventory reports, and the row shape those reports return.
 * Multi-select filters are kept in internal typed lists, settable only from code in the same
 * assembly. Each list is exposed read-only as a comma-joined string, and a second set of lists
 * does the same for the display text of the chosen filters. Scalar fields hold the single-value
 * filters, date range, grouping, sort and view choices, most with a default.
 */
namespace GaldaTra.Common.ViewModels.Reports
{
    /// <summary>
    /// One row of an inventory report: stock quantities for a product with its cost, supplier,
    /// location and currency text. Opening, In, Out and Closing are nullable doubles and can be
    /// null where no value was supplied.
    /// </summary>
    public class InventoryReportView
    {
        public string? SKU { get; set; } = string.Empty;
        public string? Category { get; set; }
        public int? CategoryId { get; set; }
        public int? ProductId { get; set; }
        public short? LocationId { get; set; }
        public int? SupplierId { get; set; }
        public double? Opening { get; set; }
        public double? In { get; set; }
        public double? Out { get; set; }
        public double? Closing { get; set; }
        public decimal UnitCost { get; set; }
        public decimal TotalCost { get; set; }
        public string? Reference { get; set; }
        public string ProductName { get; set; } = string.Empty;
        public string? SupplierName { get; set; }
        public DateTime? TransactionDate { get; set; }
        public string Unit { get; set; } = string.Empty;
        public string? LocationName { get; set; }
        public string CurrencyFormat { get; set; } = string.Empty;
        public string CurrencyName { get; set; } = string.Empty;

    }

    public class InventoryReportParameters
    {
        /// <summary>
        /// Each Id list feeds one joined-string property below and starts empty, so a filter left
        /// untouched joins to an empty string.
        /// </summary>
        internal List<short> LocationsId { get; set; } = new List<short>();
        internal List<int> SuppliersId { get; set; } = new List<int>();
        internal List<byte> StatusId { get; set; } = new List<byte>();
        internal List<int> CategoriesId { get; set; } = new List<int>();
        internal List<int> BrandsId { get; set; } = new List<int>();
        internal List<short> ManufacturersId { get; set; } = new List<short>();
        internal List<int> ProductsId { get; set; } = new List<int>();
        /// <summary>
        /// grnId holds strings while GRNsId below holds ints; each feeds its own joined property,
        /// grns and GRNstring.
        /// </summary>
        internal List<string> grnId { get; set; } = new List<string>();
        internal List<string> BarcodesId { get; set; } = new List<string>();
        internal List<int> TagsId { get; set; } = new List<int>();

        internal List<int> GRNsId { get; set; } = new List<int>();

        /// <summary>
        /// These are separate lists from the Id lists, so whoever fills them must keep them in step
        /// with the matching Id list.
        /// </summary>
        internal List<string> LocationsIdDisplay { get; set; } = new List<string>();
        internal List<string> SuppliersIdDisplay { get; set; } = new List<string>();
        internal List<string> CategoriesIdDisplay { get; set; } = new List<string>();
        internal List<string> BrandsIdDisplay { get; set; } = new List<string>();
        internal List<string> ManufacturersIdDisplay { get; set; } = new List<string>();
        internal List<string> ProductsIdDisplay { get; set; } = new List<string>();
        internal List<string> TagsIdDisplay { get; set; } = new List<string>();

        public string? SKU { get; set; }
        public int CategoryId { get; set; }
        public string? CategoryDisplay { get; set; }
        public int ParentCategoryId { get; set; }
        public short? LocationId { get; set; }

        public int? SupplierId { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public int? Qty { get; set; }
        public byte Operator { get; set; }
        /// <summary>
        /// Evaluated when the object is created, so Date holds the construction time until set, not
        /// the time the report runs.
        /// </summary>
        public DateTime Date { get; set; } = DateTime.Now;
        public int Period { get; set; } = 30;
        public byte Unit { get; set; } = 1;
        public byte View { get; set; } = 1;
        public byte ViewReport { get; set; }
        public byte DocumentType { get; set; } = 1;
        public byte Status { get; set; } = 1;
        public byte CostCalculation { get; set; } = 2;
        public byte ReportType { get; set; } = 1;
        public byte GroupBy { get; set; } = 1;
        /// <summary>
        /// Both default to true, so the sort is descending and zero-stock rows are included unless
        /// the caller turns them off.
        /// </summary>
        public bool IsDescending { get; set; } = true;
        public bool ShowZeroStock { get; set; } = true;
        public bool SeveralCategories { get; set; }
        public byte FilterByMovement { get; set; }

        /// <summary>
        /// Joins the values with commas and no spaces: LocationsId [3, 7] gives "3,7", a single
        /// item gives "3", and an empty list gives an empty string. The ?? branch matters only if
        /// the list was set to null, which also yields an empty string.
        /// </summary>
        public string Locations => string.Join(",", LocationsId ?? new List<short>());
        public string Suppliers => string.Join(",", SuppliersId ?? new List<int>());
        public string StatusList => string.Join(",", StatusId ?? new List<byte>());
        public string Categories => string.Join(",", CategoriesId ?? new List<int>());
        public string Brands => string.Join(",", BrandsId ?? new List<int>());
        public string Manufacturers => string.Join(",", ManufacturersId ?? new List<short>());
        public string Barcodes => string.Join(",", BarcodesId ?? new List<string>());
        public string Products => string.Join(",", ProductsId ?? new List<int>());
        public string grns => string.Join(",", grnId ?? new List<string>());
        public string Tags => string.Join(",", TagsId ?? new List<int>());
        public string GRNstring => string.Join(",", GRNsId ?? new List<int>());

        /// <summary>
        /// Same joining rule applied to the display text lists, so BrandsIdDisplay ["A", "B"] gives
        /// "A,B".
        /// </summary>
        public string BrandsDisplay => string.Join(",", BrandsIdDisplay ?? new List<string>());
        public string ManufacturersDisplay => string.Join(",", ManufacturersIdDisplay ?? new List<string>());
        public string LocationsDisplay => string.Join(",", LocationsIdDisplay ?? new List<string>());
        public string SuppliersDisplay => string.Join(",", SuppliersIdDisplay ?? new List<string>());
        public string ProductsDisplay => string.Join(",", ProductsIdDisplay ?? new List<string>());
        public string CategoriesDisplay => string.Join(",", CategoriesIdDisplay ?? new List<string>());
        public string TagsDisplay => string.Join(",", TagsIdDisplay ?? new List<string>());

    }
}
