namespace GaldaTra.Common.ViewModels.POS;

public class WhatsAppSessionApiResponseView
{
    public string message { get; set; } = string.Empty;
    public bool success { get; set; }
}
