namespace GaldaTra.Common.ViewModels.POS;

public class WhatsAppConnectionStatusResponseView
{
    public bool Success { get; set; }
    public string State { get; set; } = string.Empty;
    public string SucessSessionId { get; set; } = string.Empty;
}
