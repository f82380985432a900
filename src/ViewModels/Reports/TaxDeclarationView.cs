/*
 * Tax declaration data. TaxDeclarationDto is a flat record with nullable prior-period figures.
 * TaxDeclarationHeaderDto carries the same header fields as non-nullable doubles, plus NetTax and
 * a list of TaxDeclarationDetailDto lines. The header's Clone copies each detail line, so a clone
 * can be edited without changing the original declaration.
 */
using System.Linq;

namespace GaldaTra.Common.ViewModels.Reports
{
    public class TaxDeclarationDto
    {
        public int Id { get; set; }
        public string Code { get; set; } = string.Empty;
        public byte CompanyId { get; set; }
        public byte StatusId { get; set; }
        public string StatusName { get; set; } = string.Empty;
        public DateTime DocumentDate { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string? Description { get; set; }
        public double? PrevPeriodAdjustment { get; set; }
        public double? PrevTaxPaid { get; set; }
    }

    public class TaxDeclarationHeaderDto
    {
        public int Id { get; set; }
        public string Code { get; set; } = string.Empty;
        public byte CompanyId { get; set; }
        public byte StatusId { get; set; }
        public string StatusName { get; set; } = string.Empty;
        public DateTime DocumentDate { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string? Description { get; set; }
        public double PrevPeriodAdjustment { get; set; }
        public double PrevTaxPaid { get; set; }
        public double NetTax { get; set; }
        public List<TaxDeclarationDetailDto> Details { get; set; } = new List<TaxDeclarationDetailDto>();

        /// <summary>
        /// MemberwiseClone alone would share the Details list with the original; replacing it with
        /// cloned lines gives the copy its own list and its own line objects. Details must not be
        /// null here, because Select would throw ArgumentNullException.
        /// </summary>
        public TaxDeclarationHeaderDto Clone()
        {
            var clone = (TaxDeclarationHeaderDto)MemberwiseClone();
            clone.Details = clone.Details.Select(td => td.Clone()).ToList();
            return clone;
        }
    }

    public class TaxDeclarationDetailDto
    {
        public int Id { get; set; }
        public byte TaxId { get; set; }
        public string TaxName { get; set; } = string.Empty;
        public int TaxDeclarationId { get; set; }
        public double Amount { get; set; }
        public double AdjustmentAmount { get; set; }
        public double TaxAmount { get; set; }
        public double CalculatedTaxAmount { get; set; }

        public bool IsSales { get; set; }

        /// <summary>
        /// All members are value types or strings, so this shallow copy is fully independent of the
        /// source line.
        /// </summary>
        public TaxDeclarationDetailDto Clone()
        {
            return (TaxDeclarationDetailDto) MemberwiseClone();
        }

    }
}
