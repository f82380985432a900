namespace GaldaTra.Common.ViewModels.Partners;

public class PartnerCurrencyDto
{
    public byte CurrencyId { get; set; }
    public int PartnerId { get; set; }
}
