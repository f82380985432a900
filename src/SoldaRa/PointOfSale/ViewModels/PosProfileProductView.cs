/*
 * Holds only an id; Clone returns a separate object carrying it.
 */
namespace SoldaRa.PointOfSale.ViewModels;

public class PosProfileProductView
{
    public int Id { get; set; }

    public PosProfileProductView Clone() => (PosProfileProductView)MemberwiseClone();
}
