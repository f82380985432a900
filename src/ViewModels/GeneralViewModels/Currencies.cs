namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class Currencies
{
    public int Id { get; set; }
}
