namespace GaldaTra.Common.ViewModels.GeneralViewModels;

public class Policy
{
    public int Id { get; set; }
    public bool PolicyValue { get; set; }
    public double? BatchSize { get; set; }
}
