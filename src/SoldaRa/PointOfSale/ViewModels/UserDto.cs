namespace SoldaRa.PointOfSale.ViewModels;

public class UserDto
{
    public int CompanyId { get; set; }
    public short? DefaultLocationId { get; set; }
    public int Id { get; set; }
}
