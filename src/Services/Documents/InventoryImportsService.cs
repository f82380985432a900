/*
 * Builds column descriptors for spreadsheet imports of inventory documents, with one method per
 * import view model. Each method reads the property names of a fresh instance of its view model
 * through reflection and emits one DataField per property, in the order GetProperties returns
 * them. Names on the method's required list are flagged isrequired and get an index equal to their
 * position in that list; all other properties keep index null. Two methods take a document code
 * that can lengthen the required list before the columns are built.
 */
using System.Reflection;
using GaldaTra.Common.ViewModels.Documents;

namespace GaldaTra.Common.Services.Documents
{
    public class InventoryImportsService
    {

        /// <summary>
        /// The base required list has three entries, and one quantity field may be added depending
        /// on docCode.
        /// </summary>
        public List<DataField> GetGrnProductsProperties(byte docCode)
        {
            List<DataField> columns = new List<DataField>();

            List<string>? requiredFields =
            [
                nameof(ImportGridStockViewModel.ProductCode),
                    nameof(ImportGridStockViewModel.Packing),
                    nameof(ImportGridStockViewModel.Price)
            ];

            // Handle additional required fields based on document code
            if (docCode == 3)
            {
                // For docCode 3, RecievedQty becomes the fourth required entry and so gets index
                // 3, while Price keeps index 2.
                requiredFields.Add(nameof(ImportGridStockViewModel.RecievedQty));
            }
            else if (docCode == 27)
            {
                requiredFields.Add(nameof(ImportGridStockViewModel.OutgoingQty));
            }
            else if (docCode == 19 || docCode == 30)
            {
                requiredFields.Add(nameof(ImportGridStockViewModel.ReturnedQty));
            }

            // Reflection on a new instance returns the view model's public instance properties, so
            // adding a property to ImportGridStockViewModel adds a column here with no other
            // change.
            new ImportGridStockViewModel().GetType().GetProperties()
                .Select(p => p.Name).ToList().ForEach(p =>
                {
                    var isRequired = requiredFields.FirstOrDefault(field => field == p);
                    // The index comes from the required list, not from the property's position.
                    // For example, ProductCode gets index 0 even if it is not the first property,
                    // and a property missing from the list gets isrequired false and index null.
                    columns.Add(new DataField { Field = p, isrequired = isRequired != null, index = isRequired == null ? null : requiredFields.IndexOf(isRequired) });
                });
            return columns;
        }
        /// <summary>
        /// Lists the same ImportGridStockViewModel columns as GetGrnProductsProperties but marks
        /// none as required, so every index is null.
        /// </summary>
        public List<DataField> GetGrnProdProperties()
        {
            List<DataField> columns = new List<DataField>();

            new ImportGridStockViewModel().GetType().GetProperties()
                .Select(p => p.Name).ToList().ForEach(p =>
                {
                    columns.Add(new DataField { Field = p });
                });
            return columns;
        }
        public List<DataField> GetOpenBalProperties()
        {
            List<DataField> columns = new List<DataField>();

            // Opening balances require four fields, and Cost takes the last index, 3.
            List<string>? requiredFields =
            [
                nameof(ImportOpeningBalanceVM.ProductCode),
                    nameof(ImportOpeningBalanceVM.Packing),
                    nameof(ImportOpeningBalanceVM.Qty),
                    nameof(ImportOpeningBalanceVM.Cost)
            ];

            new ImportOpeningBalanceVM().GetType().GetProperties()
                .Select(p => p.Name).ToList().ForEach(p =>
                {
                    var isRequired = requiredFields.FirstOrDefault(field => field == p);
                    columns.Add(new DataField { Field = p, isrequired = isRequired != null, index = isRequired == null ? null : requiredFields.IndexOf(isRequired) });
                });
            return columns;
        }
        public List<DataField> GetSupplyReleaseProperties()
        {
            List<DataField> columns = new List<DataField>();

            List<string>? requiredFields =
            [
                nameof(ImportSupplyReleaseOrderVM.ProductCode),
                    nameof(ImportSupplyReleaseOrderVM.Packing),
                    nameof(ImportSupplyReleaseOrderVM.Qty)
            ];

            new ImportSupplyReleaseOrderVM().GetType().GetProperties()
                .Select(p => p.Name).ToList().ForEach(p =>
                {
                    var isRequired = requiredFields.FirstOrDefault(field => field == p);
                    columns.Add(new DataField { Field = p, isrequired = isRequired != null, index = isRequired == null ? null : requiredFields.IndexOf(isRequired) });
                });
            return columns;
        }
        public List<DataField> GetAdjustmentProperties()
        {
            List<DataField> columns = new List<DataField>();

            // Only the product and its packing are required here; no quantity column is enforced.
            List<string>? requiredFields =
            [
                nameof(ImportAdjustVM.ProductCode),
                    nameof(ImportAdjustVM.Packing),
            ];

            new ImportAdjustVM().GetType().GetProperties()
                .Select(p => p.Name).ToList().ForEach(p =>
                {
                    var isRequired = requiredFields.FirstOrDefault(field => field == p);
                    columns.Add(new DataField { Field = p, isrequired = isRequired != null, index = isRequired == null ? null : requiredFields.IndexOf(isRequired) });
                });
            return columns;
        }
        /// <summary>
        /// Three fields are always required, and Price is added as the fourth for certain document
        /// codes.
        /// </summary>
        public List<DataField> GetPOProperties(byte docCode)
        {
            List<DataField> columns = new List<DataField>();

            List<string>? requiredFields =
            [
                nameof(ImportPOVM.ProductCode),
                    nameof(ImportPOVM.Packing),
                    nameof(ImportPOVM.Qty)
            ];

            // Handle additional required fields based on document code
            if (docCode == 28 ||
                docCode == 2 ||
                docCode == 25 ||
                docCode == 21)
            {
                // Codes 28, 2, 25 and 21 make Price required with index 3. For any other code,
                // Price is still a column but is optional.
                requiredFields.Add(nameof(ImportPOVM.Price));
            }

            new ImportPOVM().GetType().GetProperties()
                .Select(p => p.Name).ToList().ForEach(p =>
                {
                    var isRequired = requiredFields.FirstOrDefault(field => field == p);
                    columns.Add(new DataField { Field = p, isrequired = isRequired != null, index = isRequired == null ? null : requiredFields.IndexOf(isRequired) });
                });
            return columns;
        }
        /// <summary>
        /// Same columns as GetPOProperties, with none marked required.
        /// </summary>
        public List<DataField> GetPOProdProperties()
        {
            List<DataField> columns = new List<DataField>();
            new ImportPOVM().GetType().GetProperties()
                .Select(p => p.Name).ToList().ForEach(p =>
                {
                    columns.Add(new DataField { Field = p });
                });
            return columns;
        }
        public List<DataField> GetPricingEntryProperties()
        {
            List<DataField> columns = new List<DataField>();

            // Pricing entries require the product code and price but not Packing, so Price gets
            // index 1.
            List<string>? requiredFields =
            [
                nameof(ImportPricingEntryVM.ProductCode),
                    nameof(ImportPricingEntryVM.Price),
            ];

            new ImportPricingEntryVM().GetType().GetProperties()
                .Select(p => p.Name).ToList().ForEach(p =>
                {
                    var isRequired = requiredFields.FirstOrDefault(field => field == p);
                    columns.Add(new DataField { Field = p, isrequired = isRequired != null, index = isRequired == null ? null : requiredFields.IndexOf(isRequired) });
                });
            return columns;
        }
        public List<DataField> GetTransferProperties()
        {
            List<DataField> columns = new List<DataField>();

            // Transfers require the product code and quantity only, so Qty gets index 1.
            List<string>? requiredFields =
            [
                nameof(ImportTransferVM.ProductCode),
                    nameof(ImportTransferVM.Qty),
            ];

            new ImportTransferVM().GetType().GetProperties()
                .Select(p => p.Name).ToList().ForEach(p =>
                {
                    var isRequired = requiredFields.FirstOrDefault(field => field == p);
                    columns.Add(new DataField { Field = p, isrequired = isRequired != null, index = isRequired == null ? null : requiredFields.IndexOf(isRequired) });
                });
            return columns;
        }
    }
    /// <summary>
    /// One import column: the property name, whether the column is required, and its position among
    /// the required fields. FieldAR stays empty in every descriptor built above.
    /// </summary>
    public class DataField
    {
        public string Field { get; set; } = string.Empty;
        public string FieldAR { get; set; } = string.Empty;
        /// <summary>
        /// Null for optional columns; otherwise the position in the method's required list,
        /// starting at 0.
        /// </summary>
        public int? index { get; set; }
        public bool isrequired { get; set; }
    }
    /// <summary>
    /// Holds the same data as DataField but with PascalCase names and separate English and
    /// Arabic-suffixed header texts.
    /// </summary>
    public class ExcelDataField
    {
        public string Field { get; set; } = string.Empty;
        public string HeaderTextAR { get; set; } = string.Empty;
        public string HeaderText { get; set; } = string.Empty;
        public int? Index { get; set; }
        public bool IsRequired { get; set; }
    }
}
