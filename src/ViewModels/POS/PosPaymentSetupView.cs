/*
 * Holds one payment type allowed at a location, with its names.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class PosPaymentSetupView
{
    /// <summary>
    /// Each new instance gets its own Guid, so new rows stay distinct while Id is still 0.
    /// </summary>
    public Guid TempKey { get; set; } = Guid.NewGuid();
    public int Id { get; set; }
    public short LocationId { get; set; }
    public short? PosPaymentTypeId { get; set; }
    public string PosPaymnetTypeName { get; set; } = string.Empty;
    public string ForeignName { get; set; } = string.Empty;
}
