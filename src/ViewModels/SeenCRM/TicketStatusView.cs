namespace GaldaTra.Common.ViewModels.SeenCRM;

public class TicketStatusView
{
}
