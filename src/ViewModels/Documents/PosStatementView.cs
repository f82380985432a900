/*
 * One typed amount tied to a stock header, with the type's display name.
 */
namespace GaldaTra.Common.ViewModels.Documents
{
    public class PosStatementView
    {
        public int Id { get; set; }
        public byte PosStatementTypeId { get; set; }
        public int StockHeaderId { get; set; }
        public double Amount { get; set; }
        public string TypeName { get; set; }
    }
}
