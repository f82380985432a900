namespace GaldaTra.Common.ViewModels.Documents;

public class GrnHeader
{
    public int DocumentStatusId { get; set; }
    public int Id { get; set; }
    public List<GrnDetail> StockDetails { get; set; } = new();
    public short TargetLocationId { get; set; }
}
