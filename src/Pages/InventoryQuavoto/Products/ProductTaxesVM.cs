/*
 * Links a product master to its sales and purchase taxes for one company. It holds the tax ids
 * alongside the tax records.
 */
namespace GaldaTra.Common.Pages.InventoryQuavoto.Products;

public class ProductTaxesVM
{
    public int Id { get; set; }
    public int ProductMasterId { get; set; }
    public byte CompanyId { get; set; }
    /// <summary>
    /// The tax ids and the tax objects are separate members, and nothing here keeps them
    /// consistent.
    /// </summary>
    public byte? SalesTaxId { get; set; }
    public byte? PurchaseTaxId { get; set; }
    public ProductTax? PurchaseTax { get; set; }
    public ProductTax? SalesTax { get; set; }
}

public class ProductTax
{
    public byte Id { get; set; }
    public string TaxName { get; set; } = string.Empty;
    public decimal TaxPercentage { get; set; }
    public byte CompanyId { get; set; }
}
