namespace GaldaTra.Common.ViewModels.Partners;

public class PartnerCurrencyDto
{
    public int CurrencyId { get; set; }
    public int PartnerId { get; set; }
}
