namespace GaldaTra.Common.ViewModels.POS;

public class WhatsAppSessionQrApiResponseView
{
    public string sessionId { get; set; } = string.Empty;
    public string qr { get; set; } = string.Empty;
}
