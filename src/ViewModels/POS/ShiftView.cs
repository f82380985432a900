namespace GaldaTra.Common.ViewModels.POS;

public class ShiftView
{
    public bool IsClosed { get; set; }
}
