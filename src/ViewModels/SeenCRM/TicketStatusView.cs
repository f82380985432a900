namespace GaldaTra.Common.ViewModels.SeenCRM;

public class TicketStatusView
{
    public string Color { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
}
