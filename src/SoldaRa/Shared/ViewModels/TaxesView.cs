/*
 * Tax definition row: its type and scope, each as an id plus a name and an optional second name, a
 * label, an active flag and remarks, alongside a general rate and separate sale and purchase
 * rates.
 */
namespace SoldaRa.Shared.ViewModels
{
    public class TaxesView
    {
        public byte Id { get; set; }
        public string TaxName { get; set; } = string.Empty;
        public int TaxTypeId { get; set; }
        public string TypeName { get; set; } = string.Empty;
        public string? TypeName2 { get; set; }
        public int TaxScopeId { get; set; }
        public string ScopeName { get; set; }=string.Empty;
        public string? ScopeName2 { get; set; }
        public string TaxLabel { get; set; } = string.Empty;
        public decimal TaxPercentage { get; set; }
        public decimal SaleTaxPercentage { get; set; }
        public decimal PurchaseTaxPercentage { get; set; }
        public bool IsActive { get; set; }
        public string Remarks { get; set; } = string.Empty;
    }

}
