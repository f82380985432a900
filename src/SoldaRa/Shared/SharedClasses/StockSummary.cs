namespace SoldaRa.Shared.SharedClasses;

public class StockSummary
{
}
